/*
 * One order-book level, giving the price and size at a given index on one side of a symbol. Key,
 * hash and the topic attribute use symbol, side and index, while equality also compares price and
 * size, so an updated level hashes alike but is unequal.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Realtime
{
    [Topic(new[] {"Symbol", "Side", "Index"})]
    [BsonIgnoreExtraElements]
    public class OrderBook: TopicBase
    {
        public Double Price { get; set; }
        public Double Size { get; set; }
        public String Side { get; set; }
        public Int32 Index { get; set; }

        public override bool Equals(Object obj)
        {
            if (obj != null && obj is OrderBook)
            {
                var p = (OrderBook)obj;
                return Symbol == p.Symbol && Side == p.Side && Index == p.Index && this.Price == p.Price && Size == p.Size;
            }
            return false;
        }

        // Symbol X, side B, index 0 gives "Symbol-X-Side-B-Index-0".
        public override string GetKey()
        {
            return $"{nameof(Symbol)}-{Symbol}-{nameof(Side)}-{Side}-{nameof(Index)}-{Index}";
        }

        public override int GetHashCode()
        {
            return GetKey().GetHashCode();
        }
    }
}
