/*
 * Mirrors the host's record for one symbol, and Plugin reads its ShortName from the pointer in
 * PluginNotification.CurrentSINew. The whole struct is copied to and from host memory byte for
 * byte. Every field's type, order and size must therefore match the host's record exactly, or all
 * later fields land at the wrong offsets. Text fields are inline ANSI buffers of fixed length, and
 * arrays are inline with fixed element counts.
 */
using System.Runtime.InteropServices;

namespace AmiBroker.Plugin.Models
{
    /// <summary>
    /// The ADK's StockInfo: AmiBroker owns it (InfoSite.AddStockNew, PluginNotification), the plug-in
    /// copies it in and out with Marshal.PtrToStructure / StructureToPtr.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct StockInfo
    {
        /// <summary>
        /// SizeConst 48 leaves room for 47 characters and a terminating zero; longer text is cut
        /// when the struct is written back.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string ShortName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string AliasName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string WebID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string FullName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string Address;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string Country;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)] public string Currency;
        public int DataSource;
        public int DataLocalMode;
        public int MarketID;
        public int GroupID;
        public int IndustryID;
        public int GICS;
        public int Flags;
        public int MoreFlags;
        public float MarginDeposit;
        public float PointValue;
        public float RoundLotSize;
        public float TickSize;
        public int Decimals;
        /// <summary>
        /// Inline arrays come back from PtrToStructure with exactly SizeConst elements. An array
        /// built in managed code should have the same length before StructureToPtr writes it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public short[] LastSplitFactor;
        /// <summary>
        /// The three dates stay as raw ulong values. AmiDate has a single ulong field, so its
        /// explicit conversion gives a value that fits here.
        /// </summary>
        public ulong LastSplitDate;
        public ulong DividendPayDate;
        public ulong ExDividendDate;
        public float SharesFloat;
        public float SharesOut;
        public float DividendPerShare;
        public float BookValuePerShare;
        public float PEGRatio;
        public float ProfitMargin;
        public float OperatingMargin;
        public float OneYearTargetPrice;
        public float ReturnOnAssets;
        public float ReturnOnEquity;
        public float QtrlyRevenueGrowth;
        public float GrossProfitPerShare;
        public float SalesPerShare;
        public float EBITDAPerShare;
        public float QtrlyEarningsGrowth;
        public float InsiderHoldPercent;
        public float InstitutionHoldPercent;
        public float SharesShort;
        public float SharesShortPrevMonth;
        public float ForwardDividendPerShare;
        public float ForwardEPS;
        public float EPS;
        public float EPSEstCurrentYear;
        public float EPSEstNextYear;
        public float EPSEstNextQuarter;
        public float OperatingCashFlow;
        public float LeveredFreeCashFlow;
        public float Beta;
        /// <summary>
        /// ReservedInternal is never read by name, but its 28 floats keep UserData at the host's
        /// offset.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)] public float[] ReservedInternal;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)] public float[] UserData;
    }
}
