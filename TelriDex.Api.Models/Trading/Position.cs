/*
 * A holding in one instrument, with quantity, side, average price and unrealized profit or loss,
 * and the instrument given both as a name and as item details.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Trading
{
    public class Position
    {
        public String Id { get; set; }
        public String Instrument { get; set; }
        public InstrumentItem InstrumentItem { get; set; }
        public double Qty { get; set; }
        public String Side { get; set; }
        public double AvgPrice { get; set; }
        public double UnrealizedPl { get; set; }
    }
}
