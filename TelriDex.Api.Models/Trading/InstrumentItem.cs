/*
 * Listing details for a tradable item: instrument and symbol strings, name, exchange, an integer
 * unit, a type, and a flag for stop-order support.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Trading
{
    public class InstrumentItem
    {
        public string Instrument { get; set; }
        public String Symbol { get; set; }
        public String Name { get; set; }
        public String Exchange { get; set; }
        public int Unit { get; set; }
        public String Type { get; set; }
        public Boolean SupportStopOrder { get; set; }
    }
}
