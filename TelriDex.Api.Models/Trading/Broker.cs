/*
 * Describes a broker by identifier, name, description and a logo string.
 */
using System;

namespace TelriDex.Api.Models.Trading
{
    public class Broker
    {
        public String BrokerId { get; set; }
        public String Name { get; set; }
        public string Description { get; set; }
        public string Logo { get; set; }
    }
}
