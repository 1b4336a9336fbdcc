/*
 * Plain data holder pairing a MAC address string with a user name; neither property is validated.
 */
namespace MiriRen.Entities
{
    public class Connection
    {
        public string MACAddress { get; set; }
        public string UserName { get; set; }
    }
}
