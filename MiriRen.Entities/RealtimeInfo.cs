/*
 * Holds a live snapshot for one symbol: the reference prices, the last trade, three bid and ask
 * levels with their sizes, and the trade and total volumes.
 */
namespace MiriRen.Entities
{
    public class RealtimeInfo
    {
        public string Symbol { get; set; }
        public int Unit { get; set; }
        /// <summary>
        /// Prices are nullable floats and sizes are nullable longs, so a value that was never set
        /// stays null instead of reading as zero.
        /// </summary>
        public float? Ceiling { get; set; }
        public float? Floor { get; set; }
        public float? Prev { get; set; }
        public float? Last { get; set; }
        public float? Bid { get; set; }
        public float? Bid2 { get; set; }
        public float? Bid3 { get; set; }
        public float? Ask { get; set; }
        public float? Ask2 { get; set; }
        public float? Ask3 { get; set; }
        public long? BidSize { get; set; }
        public long? BidSize2 { get; set; }
        public long? BidSize3 { get; set; }
        public long? AskSize { get; set; }
        public long? AskSize2 { get; set; }
        public long? AskSize3 { get; set; }
        public long? TradeVol { get; set; }
        public long? TotalVol { get; set; }
    }
}
