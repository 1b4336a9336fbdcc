// Stand-in for the vendor's server (placeholder until written).
namespace StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
