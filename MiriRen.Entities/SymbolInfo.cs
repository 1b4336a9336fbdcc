/*
 * Carries the descriptive details and fundamental figures for one symbol. It is serializable so
 * that DataStore.SaveSymbolInfos can write lists of it with BinaryFormatter, which stores each
 * property's backing field by name.
 */
using System;

namespace MiriRen.Entities
{
    [Serializable]
    public class SymbolInfo
    {
        /// <summary>
        /// The text fields default to null, and nothing here checks whether they are set.
        /// </summary>
        public string Symbol { get; set; }
        public string Type { get; set; }
        public string Address { get; set; }
        public string AliasName { get; set; }
        public string Country { get; set; }
        public string Currency { get; set; }
        public string WebID { get; set; }
        /// <summary>
        /// The dates are nullable DateTime values, so an unknown date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DividendPayDate { get; set; }
        public DateTime? LastSplitDate { get; set; }
        /// <summary>
        /// Every figure from here down is a nullable float, so null marks a missing figure and is
        /// distinct from a real zero. Renaming, removing or retyping any property changes the
        /// stored field layout, and files saved earlier may then fail to deserialize.
        /// </summary>
        public float? Beta { get; set; }
        public float? BookValuePerShare { get; set; }
        public float? DividendPerShare { get; set; }
        public float? EBITDAPerShare { get; set; }
        public float? EPS { get; set; }
        public float? EPSEstCurrentYear { get; set; }
        public float? EPSEstNextQuarter { get; set; }
        public float? EPSEstNextYear { get; set; }
        public float? ForwardDividendPerShare { get; set; }
        public float? ForwardEPS { get; set; }
        public float? GrossProfitPerShare { get; set; }
        public float? InsiderHoldPercent { get; set; }
        public float? InstitutionHoldPercent { get; set; }
        public float? LeveredFreeCashFlow { get; set; }
        public float? OneYearTargetPrice { get; set; }
        public float? OperatingCashFlow { get; set; }
        public float? OperatingMargin { get; set; }
        public float? PEGRatio { get; set; }
        public float? ProfitMargin { get; set; }
        public float? QtrlyEarningsGrowth { get; set; }
        public float? QtrlyRevenueGrowth { get; set; }
        public float? ReturnOnAssets { get; set; }
        public float? ReturnOnEquity { get; set; }
        public float? SalesPerShare { get; set; }
        public float? SharesFloat { get; set; }
        public float? SharesOut { get; set; }
        public float? SharesShort { get; set; }
        public float? SharesShortPrevMonth { get; set; }
    }
}
