/*
 * Holds one trading day's quote for a single symbol: prices, volumes, foreign and order-book
 * flows, valuation ratios and share count. Each stored value sits in a private field behind a
 * plain get/set property. A few values are not stored but worked out on each read from the stored
 * ones: per-order average sizes, prices scaled by the adjustment ratio, and market capitalisation.
 * These derived properties read other properties when called, so they always reflect whatever was
 * last assigned, and no call order is needed.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using System.ComponentModel;
using MongoDB.Bson.Serialization.Options;
using TelriDex.Api.Models;

namespace TelriDex.Api.Models.Company
{
    public class HistoricalQuote
    {
        /// <summary>
        /// Each private field backs exactly one property of the same name without the underscore,
        /// and nothing else reads or writes it. Setting the property is the only way to change the
        /// field.
        /// </summary>
        private DateTime _Date;
        private string _Symbol;
        private double _PriceHigh;
        private double _PriceLow;
        private double _PriceOpen;
        private double _PriceAverage;
        private double _PriceClose;
        private double _PricePreviousClose;
        private double _PriceBasic;
        private double _TotalVolume;
        private double _DealVolume;
        private double _Volume;
        private double _PutthroughVolume;
        private double _TotalValue;
        private double _PutthroughValue;
        private double _BuyForeignQuantity;
        private double _BuyForeignValue;
        private double _SellForeignQuantity;
        private double _SellForeignValue;
        private double _BuyCount;
        private double _BuyQuantity;
        private double _SellCount;
        private double _SellQuantity;
        private double _AdjRatio;
        private double _CurrentForeignRoom;
        private double _Shares;
        private string _Exchange;
        /// <summary>
        /// The three ratio fields and the update time are nullable, so a missing ratio or time
        /// stays null instead of defaulting to 0 like the other numeric fields.
        /// </summary>
        private double? _PE;
        private double? _PS;
        private double? _PB;
        private DateTime? _LastUpdated;

        [Description("Ngày giao dịch")]
        public DateTime Date { get => _Date; set => _Date = value; }

        [Description("Mã chứng khoán")]
        public string Symbol { get => _Symbol; set => _Symbol = value; }

        [Description("Giá cao nhất")]
        public double PriceHigh { get => _PriceHigh; set => _PriceHigh = value; }

        [Description("Giá thấp nhất")]
        public double PriceLow { get => _PriceLow; set => _PriceLow = value; }

        [Description("Giá mở cửa")]
        public double PriceOpen { get => _PriceOpen; set => _PriceOpen = value; }

        [Description("Giá trung bình")]
        public double PriceAverage { get => _PriceAverage; set => _PriceAverage = value; }

        [Description("Giá đóng cửa")]
        public double PriceClose { get => _PriceClose; set => _PriceClose = value; }

        [Description("Giá đóng cửa phiên trước")]
        public double PricePreviousClose { get => _PricePreviousClose; set => _PricePreviousClose = value; }

        [Description("Giá tham chiếu")]
        public double PriceBasic { get => _PriceBasic; set => _PriceBasic = value; }

        [Description("Tổng khối lượng")]
        public double TotalVolume { get => _TotalVolume; set => _TotalVolume = value; }

        [Description("Khối lượng khớp lệnh")]
        public double DealVolume { get => _DealVolume; set => _DealVolume = value; }

        [Description("Khối lượng")]
        public double Volume { get => _Volume; set => _Volume = value; }

        [Description("Khối lượng thỏa thuận")]
        public double PutthroughVolume { get => _PutthroughVolume; set => _PutthroughVolume = value; }

        [Description("Tổng giá trị giao dịch")]
        public double TotalValue { get => _TotalValue; set => _TotalValue = value; }

        [Description("Giá trị thỏa thuận")]
        public double PutthroughValue { get => _PutthroughValue; set => _PutthroughValue = value; }

        [Description("Khối lượng NĐT nước ngoài mua")]
        public double BuyForeignQuantity { get => _BuyForeignQuantity; set => _BuyForeignQuantity = value; }

        [Description("Giá trị NĐT nước ngoài mua")]
        public double BuyForeignValue { get => _BuyForeignValue; set => _BuyForeignValue = value; }

        [Description("Khối lượng NĐT nước ngoài bán")]
        public double SellForeignQuantity { get => _SellForeignQuantity; set => _SellForeignQuantity = value; }

        [Description("Giá trị NĐT nước ngoài bán")]
        public double SellForeignValue { get => _SellForeignValue; set => _SellForeignValue = value; }

        [Description("Số lệnh mua")]
        public double BuyCount { get => _BuyCount; set => _BuyCount = value; }

        [Description("Khối lượng mua")]
        public double BuyQuantity { get => _BuyQuantity; set => _BuyQuantity = value; }

        [Description("Số lệnh bán")]
        public double SellCount { get => _SellCount; set => _SellCount = value; }

        [Description("Khối lượng bán")]
        public double SellQuantity { get => _SellQuantity; set => _SellQuantity = value; }

        /// <summary>
        /// Average volume per buy order is recomputed on every read as BuyQuantity divided by
        /// BuyCount, so 1200 shares over 4 orders gives 300. A count of 0 returns 0 instead of
        /// dividing by zero. The setter body is empty, so any value assigned here is discarded.
        /// </summary>
        [Description("Khối lượng trung bình 1 lệnh mua")]
        public double BuyAvg { get => BuyCount != 0 ? BuyQuantity / BuyCount : 0; set { } }

        /// <summary>
        /// Follows the same rule for sells: SellQuantity divided by SellCount, 0 when there are no
        /// sell orders, and assignments are discarded.
        /// </summary>
        [Description("Khối lượng trung bình 1 lệnh bán")]
        public double SellAvg { get => SellCount != 0 ? SellQuantity / SellCount : 0; set { } }

        [Description("Tỉ lệ điều chỉnh")]
        public double AdjRatio { get => _AdjRatio; set => _AdjRatio = value; }

        /// <summary>
        /// Each adjusted price divides the raw price by AdjRatio, so a close of 50 with a ratio of
        /// 2 gives 25. There is no zero check, so while AdjRatio keeps its default of 0 these read
        /// as infinity, or NaN when the price is also 0. None of the four adjusted properties has a
        /// setter.
        /// </summary>
        [Description("Giá đóng cửa điều chỉnh")]
        public double AdjClose => PriceClose / AdjRatio;

        [Description("Giá mở cửa điều chỉnh")]
        public double AdjOpen => PriceOpen / AdjRatio;

        /// <summary>
        /// Shares the AdjRatio divisor with the other adjusted prices, so all four keep the same
        /// proportions to one another as the raw prices.
        /// </summary>
        [Description("Giá cao nhất điều chỉnh")]
        public double AdjHigh => PriceHigh / AdjRatio;

        [Description("Giá thấp nhất điều chỉnh")]
        public double AdjLow => PriceLow / AdjRatio;

        [Description("Sở hữu nước ngoài")]
        public double CurrentForeignRoom { get => _CurrentForeignRoom; set => _CurrentForeignRoom = value; }

        [Description("Số lượng cổ phiếu lưu hành")]
        public double Shares { get => _Shares; set => _Shares = value; }

        [Description("Sàn niêm yết")]
        public string Exchange { get => _Exchange; set => _Exchange = value; }

        [Description("P/E")]
        public double? PE { get => _PE; set => _PE = value; }

        [Description("P/S")]
        public double? PS { get => _PS; set => _PS = value; }

        [Description("P/B")]
        public double? PB { get => _PB; set => _PB = value; }

        /// <summary>
        /// Market capitalisation is recomputed as PriceClose times Shares, so a close of 25 with
        /// 1,000,000 shares gives 25,000,000. It reads 0 until both are set, and it has no setter.
        /// </summary>
        [Description("Vốn hóa thị trường")]
        public double MarketCap => PriceClose * Shares;

        [Description("Cập nhật gần nhất")]
        public DateTime? LastUpdated { get => _LastUpdated; set => _LastUpdated = value; }
    }
}
