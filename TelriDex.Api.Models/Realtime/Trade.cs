/*
 * Represents one trade as a topic item keyed by symbol and sequence, matching the names in its
 * Topic attribute.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Realtime
{
    [BsonIgnoreExtraElements, Topic("Symbol", "Sequence")]
    public class Trade : TopicBase
    {
        public double Price { get; set; }
        public double Size { get; set; }
        public string Side { get; set; }
        public long Sequence { get; set; }

        public override bool Equals(object obj)
        {
            // Equals compares all five fields while the hash uses only the key, so equal trades
            // always share a key and hashing stays consistent.
            if (obj == null || !(obj is Trade))
                return false;
            var other = (Trade)obj;
            return (this.Symbol == other.Symbol)
                && (this.Sequence == other.Sequence)
                && (this.Price == other.Price)
                && (this.Size == other.Size)
                && (this.Side == other.Side);
        }

        public override string GetKey()
        {
            // For Symbol ABC and Sequence 42, the key is ABC-42.
            return string.Format("{0}-{1}", Symbol, Sequence);
        }

        public override int GetHashCode()
        {
            return GetKey().GetHashCode();
        }
    }
}
