/*
 * Extra per-symbol data kept beside the quote: floor, ceiling, previous close, active and foreign
 * buy and sell volumes, and foreign buy and sell values. It is keyed and hashed by symbol alone,
 * and it equals another only when the symbol and all nine numeric fields match exactly, so any
 * change yields an unequal object with the same hash.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Realtime
{
    [Topic(new[] {"Symbol"})]
    [BsonIgnoreExtraElements]
    public class PriceExtra:TopicBase
    {
        public Double Floor { get; set; }
        public Double Ceiling { get; set; }
        public Double PreviousClose { get; set; }
        public Double ActiveBuyVolume { get; set; }
        public Double ActiveSellVolume { get; set; }
        public Double ForeignBuyVolume { get; set; }
        public Double ForeignSellVolume { get; set; }
        public Double ForeignBuyValue { get; set; }
        public Double ForeignSellValue { get; set; }

        // Returns the symbol, as the base does.
        public override string GetKey()
        {
            return Symbol;
        }

        public override bool Equals(Object obj)
        {
            if (obj != null && obj is PriceExtra)
            {
                var p = (PriceExtra)obj;
                return Symbol == p.Symbol && Floor == p.Floor && ActiveBuyVolume == p.ActiveBuyVolume && ActiveSellVolume == p.ActiveSellVolume && Ceiling == p.Ceiling && ForeignBuyVolume == p.ForeignBuyVolume
                    && ForeignSellVolume == p.ForeignSellVolume && ForeignBuyValue == p.ForeignBuyValue && ForeignSellValue == p.ForeignSellValue && PreviousClose == p.PreviousClose;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return GetKey().GetHashCode();
        }
    }
}
