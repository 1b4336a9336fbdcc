// Stand-in for AmiBroker, the plug-in's host (placeholder until written).
namespace AmiBrokerHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
