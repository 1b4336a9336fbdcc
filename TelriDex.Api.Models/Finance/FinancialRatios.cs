/*
 * Holds one row of a listed company's financial data: identifying keys (symbol, fiscal year, year,
 * quarter, trade date), per-share and valuation figures, and profitability, liquidity, leverage
 * and turnover ratios. It also holds growth rates over several horizons, three-year averages, and
 * raw balance-sheet and income-statement amounts. Every numeric member is nullable, so a figure
 * that was never supplied stays null rather than reading as zero. Each property carries a
 * Vietnamese label in a System.ComponentModel Description attribute, which other code can read
 * through reflection. The only logic is in PE and EPS, which forward to their diluted
 * counterparts.
 */
using System;
using System.ComponentModel;
using MongoDB.Bson.Serialization.Attributes;

namespace TelriDex.Api.Models.Finance
{
    /// <summary>
    /// Plain property bag with no constructor or validation, so any combination of members may be
    /// null; C# lifted operators propagate null, so arithmetic that involves a missing figure
    /// yields null rather than throwing.
    /// </summary>
    public class FinancialRatios
    {
        /// <summary>
        /// Symbol is the only reference-typed key and is not checked, so it may be null or empty on
        /// a record built by hand.
        /// </summary>
        [Description("Mã chứng khoán")]
        public string Symbol { get; set; }

        /// <summary>
        /// LFY, Year and Quarter are nullable ints with no range checks, so a Quarter outside 1 to
        /// 4 is not rejected here.
        /// </summary>
        [Description("Năm tài chính")]
        public int? LFY { get; set; }

        [Description("Năm")]
        public int? Year { get; set; }

        [Description("Quý")]
        public int? Quarter { get; set; }

        /// <summary>
        /// Date is stored independently and is not derived from Year or Quarter, so the two can
        /// disagree if they are set inconsistently.
        /// </summary>
        [Description("Ngày giao dịch")]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Per-share figures, share counts and market capitalization are stored as supplied;
        /// MarketCapitalization is not computed from SharesOutstanding or any price in this class.
        /// </summary>
        [Description("Giá trị sổ sách trên cổ phiếu")]
        public double? BookValuePerShare { get; set; }

        [Description("Doanh thu trên cổ phiếu")]
        public double? SalesPerShare { get; set; }

        [Description("Số lượng cổ phiếu lưu hành")]
        public double? SharesOutstanding { get; set; }

        [Description("Vốn hóa thị trường")]
        public double? MarketCapitalization { get; set; }

        /// <summary>
        /// PE has only a getter that returns DilutedPE, so it has no storage of its own. Setting
        /// DilutedPE to 12.5 makes PE read 12.5, and a null DilutedPE makes PE null even when
        /// BasicPE has a value.
        /// </summary>
        [Description("P/E")]
        public double? PE { get { return DilutedPE; } }

        /// <summary>
        /// BasicPE is separate storage and never feeds PE.
        /// </summary>
        [Description("P/E cơ bản")]
        public double? BasicPE { get; set; }

        [Description("P/E điều chỉnh")]
        public double? DilutedPE { get; set; }

        [Description("P/B")]
        public double? PB { get; set; }

        [Description("P/S")]
        public double? PS { get; set; }

        /// <summary>
        /// EPS works the same way as PE: it is a read-only alias of DilutedEPS, so DilutedEPS =
        /// 3200 gives EPS = 3200 and BasicEPS is ignored. To change what EPS reports, set
        /// DilutedEPS, because EPS itself cannot be assigned.
        /// </summary>
        [Description("EPS")]
        public double? EPS { get { return DilutedEPS; } }

        [Description("EPS cơ bản")]
        public double? BasicEPS { get; set; }

        [Description("EPS điều chỉnh")]
        public double? DilutedEPS { get; set; }

        /// <summary>
        /// The margin, liquidity, leverage, return and turnover ratios are stored values only. None
        /// is recomputed from the raw amounts further down, so they stay as delivered even if those
        /// amounts change.
        /// </summary>
        [Description("Hệ số biên lợi nhuận gộp")]
        public double? GrossMargin { get; set; }

        [Description("Hệ số biên lợi nhuận trước thuế và lãi vay")]
        public double? EBITMargin { get; set; }

        [Description("Hệ số lợi nhuận hoạt động")]
        public double? OperatingMargin { get; set; }

        [Description("Hệ số khả năng thanh toán nhanh")]
        public double? QuickRatio { get; set; }

        [Description("Hệ số khả năng thanh toán hiện thời")]
        public double? CurrentRatio { get; set; }

        [Description("Hệ số khả năng thanh toán lãi vay")]
        public double? InterestCoverageRatio { get; set; }

        [Description("Hệ số nợ dài hạn trên vốn chủ sở hữu")]
        public double? LongtermDebtOverEquity { get; set; }

        [Description("Hệ số tổng nợ trên vốn chủ sở hữu")]
        public double? TotalDebtOverEquity { get; set; }

        [Description("Hệ số tổng nợ trên tổng tài sản")]
        public double? TotalDebtOverAssets { get; set; }

        [Description("Hệ số biên lợi nhuận trước thuế")]
        public double? PreTaxMargin { get; set; }

        [Description("Hệ số biên lợi nhuận ròng")]
        public double? NetProfitMargin { get; set; }

        [Description("ROE")]
        public double? ROE { get; set; }

        [Description("ROA")]
        public double? ROA { get; set; }

        [Description("ROIC")]
        public double? ROIC { get; set; }

        /// <summary>
        /// EBIT and EBITDA are absolute amounts rather than ratios, although they sit among the
        /// ratio members.
        /// </summary>
        [Description("Thu nhập trước lãi vay và thuế")]
        public double? EBIT { get; set; }

        [Description("Thu nhập trước thuế, trả lãi và khấu hao")]
        public double? EBITDA { get; set; }

        [Description("Hệ số thu nhập trên vốn sử dụng")]
        public double? ROCE { get; set; }

        [Description("Vòng quay tài sản lưu động")]
        public double? CurrentAssetsTurnover { get; set; }

        [Description("Vòng quay hàng tồn kho")]
        public double? InventoryTurnover { get; set; }

        [Description("Vòng quay phải thu khách hàng")]
        public double? ReceivablesTurnover { get; set; }

        [Description("Vòng quay tổng tài sản")]
        public double? TotalAssetsTurnover { get; set; }

        /// <summary>
        /// The growth members share one suffix scheme, matched by their Description labels: _MRQ is
        /// the latest quarter, _MRQ2 the quarter before it, _TTM four quarters, _LFY the latest
        /// year and _03Yr three years. Not every metric has every suffix; the equity, charter
        /// capital and stockholder equity groups have no _MRQ2 or _LFY member.
        /// </summary>
        [Description("Tăng trưởng doanh thu quý gần nhất")]
        public double? SalesGrowth_MRQ { get; set; }

        [Description("Tăng trưởng doanh thu quý gần nhì")]
        public double? SalesGrowth_MRQ2 { get; set; }

        [Description("Tăng trưởng doanh thu 4 quý")]
        public double? SalesGrowth_TTM { get; set; }

        [Description("Tăng trưởng doanh thu năm gần nhất")]
        public double? SalesGrowth_LFY { get; set; }

        [Description("Tăng trưởng doanh thu 3 năm")]
        public double? SalesGrowth_03Yr { get; set; }

        [Description("Tăng trưởng lợi nhuận quý gần nhất")]
        public double? ProfitGrowth_MRQ { get; set; }

        [Description("Tăng trưởng lợi nhuận quý gần nhì")]
        public double? ProfitGrowth_MRQ2 { get; set; }

        [Description("Tăng trưởng lợi nhuận 4 quý")]
        public double? ProfitGrowth_TTM { get; set; }

        [Description("Tăng trưởng lợi nhuận năm gần nhất")]
        public double? ProfitGrowth_LFY { get; set; }

        [Description("Tăng trưởng lợi nhuận 3 năm")]
        public double? ProfitGrowth_03Yr { get; set; }

        /// <summary>
        /// Basic and diluted EPS growth are kept as two parallel sets, and no growth member aliases
        /// another the way EPS aliases DilutedEPS.
        /// </summary>
        [Description("Tăng trưởng EPS cơ bản quý gần nhất")]
        public double? BasicEPSGrowth_MRQ { get; set; }

        [Description("Tăng trưởng EPS cơ bản quý gần nhì")]
        public double? BasicEPSGrowth_MRQ2 { get; set; }

        [Description("Tăng trưởng EPS cơ bản 4 quý")]
        public double? BasicEPSGrowth_TTM { get; set; }

        [Description("Tăng trưởng EPS cơ bản năm gần nhất")]
        public double? BasicEPSGrowth_LFY { get; set; }

        [Description("Tăng trưởng EPS cơ bản 3 năm")]
        public double? BasicEPSGrowth_03Yr { get; set; }

        [Description("Tăng trưởng EPS điều chỉnh quý gần nhất")]
        public double? DilutedEPSGrowth_MRQ { get; set; }

        [Description("Tăng trưởng EPS điều chỉnh quý gần nhì")]
        public double? DilutedEPSGrowth_MRQ2 { get; set; }

        [Description("Tăng trưởng EPS điều chỉnh 4 quý")]
        public double? DilutedEPSGrowth_TTM { get; set; }

        [Description("Tăng trưởng EPS điều chỉnh năm gần nhất")]
        public double? DilutedEPSGrowth_LFY { get; set; }

        [Description("Tăng trưởng EPS điều chỉnh 3 năm")]
        public double? DilutedEPSGrowth_03Yr { get; set; }

        [Description("Tăng trưởng vốn chủ sở hữu quý gần nhất")]
        public double? EquityGrowth_MRQ { get; set; }

        [Description("Tăng trưởng vốn chủ sở hữu 4 quý")]
        public double? EquityGrowth_TTM { get; set; }

        [Description("Tăng trưởng vốn chủ sở hữu 3 năm")]
        public double? EquityGrowth_03Yr { get; set; }

        [Description("Tăng trưởng tổng tài sản quý gần nhất")]
        public double? TotalAssetsGrowth_MRQ { get; set; }

        [Description("Tăng trưởng tổng tài sản quý gần nhì")]
        public double? TotalAssetsGrowth_MRQ2 { get; set; }

        [Description("Tăng trưởng tổng tài sản 4 quý")]
        public double? TotalAssetsGrowth_TTM { get; set; }

        [Description("Tăng trưởng tổng tài sản năm gần nhất")]
        public double? TotalAssetsGrowth_LFY { get; set; }

        [Description("Tăng trưởng tổng tài sản 3 năm")]
        public double? TotalAssetsGrowth_03Yr { get; set; }

        [Description("Tăng trưởng vốn điều lệ quý gần nhất")]
        public double? CharterCapitalGrowth_MRQ { get; set; }

        [Description("Tăng trưởng vốn điều lệ 4 quý")]
        public double? CharterCapitalGrowth_TTM { get; set; }

        [Description("Tăng trưởng vốn điều lệ 3 năm")]
        public double? CharterCapitalGrowth_03Yr { get; set; }

        /// <summary>
        /// The StockHolderEquityGrowth members carry the same Description text as the EquityGrowth
        /// ones, so a listing built from Description labels alone shows two identical headings;
        /// tell them apart by property name.
        /// </summary>
        [Description("Tăng trưởng vốn chủ sở hữu quý gần nhất")]
        public double? StockHolderEquityGrowth_MRQ { get; set; }

        [Description("Tăng trưởng vốn chủ sở hữu 4 quý")]
        public double? StockHolderEquityGrowth_TTM { get; set; }

        [Description("Tăng trưởng vốn chủ sở hữu 3 năm")]
        public double? StockHolderEquityGrowth_03Yr { get; set; }

        /// <summary>
        /// The three-year averages are stored figures; nothing here derives them from the
        /// current-period margins or returns.
        /// </summary>
        [Description("Thu nhập trước lãi vay và thuế trung bình 3 năm")]
        public double? EBITMargin_03YrAvg { get; set; }

        [Description("Tỉ suất lợi nhuận gộp trung bình 3 năm")]
        public double? GrossMargin_03YrAvg { get; set; }

        [Description("Lợi nhuận thuần trung bình 3 năm")]
        public double? NetProfitMargin_03YrAvg { get; set; }

        [Description("Hệ số lợi nhuận hoạt động trung bình 3 năm")]
        public double? OperatingMargin_03YrAvg { get; set; }

        [Description("Hệ số biên lợi nhuận trước thuế trung bình 3 năm")]
        public double? PreTaxMargin_03YrAvg { get; set; }

        [Description("ROA trung bình 3 năm")]
        public double? ROA_03YrAvg { get; set; }

        [Description("ROE trung bình 3 năm")]
        public double? ROE_03YrAvg { get; set; }

        [Description("ROIC trung bình 3 năm")]
        public double? ROIC_03YrAvg { get; set; }

        [Description("Cổ tức bằng tiền trung bình 3 năm")]
        public double? DividendInCash_03YrAvg { get; set; }

        [Description("Cổ tức bằng cổ phiếu trung bình 3 năm")]
        public double? DividendInShares_03YrAvg { get; set; }

        /// <summary>
        /// From FreeShares onward the members are raw amounts from the balance sheet and income
        /// statement rather than ratios, stored on the same record as the ratios.
        /// </summary>
        [Description("Cổ phiếu tự do")]
        public double? FreeShares { get; set; }

        [Description("Tiền")]
        public double? Cash { get; set; }

        [Description("Tài sản ngắn hạn")]
        public double? TotalCurrentAssets { get; set; }

        [Description("Tài sản cố định")]
        public double? FixedAssets { get; set; }

        [Description("Tổng tài sản")]
        public double? TotalAssets { get; set; }

        /// <summary>
        /// TotalLiabilities is stored separately and is not checked against
        /// TotalShortTermLiabilities plus TotalLongTermLiabilities.
        /// </summary>
        [Description("Nợ ngắn hạn")]
        public double? TotalShortTermLiabilities { get; set; }

        [Description("Tổng nợ")]
        public double? TotalLiabilities { get; set; }

        [Description("Nợ dài hạn")]
        public double? TotalLongTermLiabilities { get; set; }

        [Description("Tổng hàng tồn kho")]
        public double? TotalInventories { get; set; }

        [Description("Vốn chủ sở hữu")]
        public double? StockHolderEquity { get; set; }

        [Description("Lợi nhuận gộp")]
        public double? GrossProfit { get; set; }

        [Description("Lợi nhuận từ hoạt động tài chính")]
        public double? ProfitFromFinancialActivities { get; set; }

        [Description("Lợi nhuận khác")]
        public double? OtherProfit { get; set; }

        /// <summary>
        /// NetSales, ProfitBeforeIncomeTaxes and ProfitAfterIncomeTaxes are independent values; no
        /// tax amount or margin is derived from them in this class.
        /// </summary>
        [Description("Doanh thu")]
        public double? NetSales { get; set; }

        [Description("Lợi nhuận sau thuế")]
        public double? ProfitAfterIncomeTaxes { get; set; }

        [Description("Lợi nhuận trước thuế")]
        public double? ProfitBeforeIncomeTaxes { get; set; }
    }
}
