/*
 * Trading rules for one instrument: quantity bounds and step, pip size and value, minimum tick,
 * lot size, margin rate, base and quote currencies, and a type string. The quantity fields are
 * doubles, so bounds and steps may be fractional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Trading
{
    public class Instrument
    {
        public String Name { get; set; }
        public String Description { get; set; }
        public double MinQty { get; set; }
        public double MaxQty { get; set; }
        public double QtyStep { get; set; }
        public double PipSize { get; set; }
        public double PipValue { get; set; }
        public double MinTick { get; set; }
        public double LotSize { get; set; }
        public double MarginRate { get; set; }
        public string BaseCurrency { get; set; }
        public string QuoteCurrency { get; set; }
        public string Type { get; set; }
    }
}
