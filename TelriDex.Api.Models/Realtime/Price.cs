/*
 * A quote snapshot for one symbol: last trade price and size, bid and ask with sizes, open, high
 * and low, volume and value. The symbol is its only key, so every snapshot of a symbol shares a
 * hash, while equality needs the symbol and all eleven numeric fields to match exactly.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Realtime
{
    [Topic(new[] {"Symbol"})]    
    [BsonIgnoreExtraElements]
    public class Price:TopicBase
    {
        public Double Last { get; set; }
        public Double LastSize { get; set; }
        public Double Volume { get; set; }
        public Double Value { get; set; }
        public Double Bid { get; set; }
        public Double BidSize { get; set; }
        public Double Ask { get; set; }
        public Double AskSize { get; set; }
        public Double High { get; set; }
        public Double Open { get; set; }
        public Double Low { get; set; }

        // Same value as the base key; the topic attribute lists Symbol as the sole key field.
        public override string GetKey()
        {
            return Symbol;
        }

        public override bool Equals(Object obj)
        {
            if (obj != null && obj is Price)
            {
                var p = (Price)obj;
                return Symbol == p.Symbol && Last == p.Last && Ask == p.Ask && AskSize == p.AskSize && Bid == p.Bid && BidSize == p.BidSize && High == p.High && LastSize == p.LastSize && Low == p.Low && Open == p.Open
                    && Value == p.Value && Volume == p.Volume;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return GetKey().GetHashCode();
        }
    }
}
