/*
 * Pairs a numeric user id and a username with a broker id and name, plus a linked username.
 */
namespace TelriDex.Api.Models.Trading {
    public class BrokerUser {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string BrokerId { get; set; }
        public string BrokerName { get; set; }
        public string LinkedUserName { get; set; }
    }
}
