/*
 * Builds the host's symbol database from the data source when the retrieve button is clicked. It
 * loads the symbol list and the per-symbol details, then registers industry, exchange and group
 * category names on the info site. It then adds each symbol and fills in its unmanaged stock
 * record. Industries come from four-digit codes whose trailing zeros give the level: level-1 codes
 * become category 2, and level-3 codes become category 3, each linked to its level-1 parent. Any
 * exception during retrieval is shown in a message box.
 */
using AmiBroker.Plugin.Models;
using MiriRen.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace AmiBroker.Plugin.Controls
{
    /// <summary>
    /// Interaction logic for ConfigureWindow.xaml
    /// </summary>
    public partial class ConfigureWindow : UserControl
    {
        /// <summary>
        /// Supplies the symbol list, the symbol details and the symbol types; both load calls must
        /// report success before any record is written.
        /// </summary>
        private readonly DataSource dataSource;
        /// <summary>
        /// Receives category names, industry-sector links and the new stock records built by the
        /// click handler.
        /// </summary>
        private readonly InfoSite infoSite;
        public ConfigureWindow(DataSource dataSource, InfoSite infoSite)
        {
            this.dataSource = dataSource;
            this.infoSite = infoSite;
            this.InitializeComponent();
        }
        /// <summary>
        /// Reads icbMap.txt from the process's current directory, taking each line as key;number
        /// with the number parsed in invariant culture, so "2353;1.5" maps "2353" to 1.5. A missing
        /// file, a line without a semicolon, a bad number or a repeated key throws, and the click
        /// handler's catch turns that into a message box.
        /// </summary>
        private Dictionary<string, float> ReadICBMap()
        {
            var lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "icbMap.txt"));
            var map = new Dictionary<string, float>();
            foreach (var line in lines)
            {
                var parts = line.Split(';');
                map.Add(parts[0], float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
            }
            return map;
        }
        private void btnRetrieveSymbols_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Load data
                var symbolsLoaded = dataSource.LoadSymbolList();
                // Both loads run even if the first fails; records are only built when both
                // succeed.
                var symbolInfoLoaded = dataSource.LoadSymbolInfo();
                if (!symbolsLoaded || !symbolInfoLoaded)
                {
                    MessageBox.Show("Không tải được danh sách mã. Bạn hãy thử lại sau.", "Lỗi");
                    return;
                }
                // Clone data
                var symbols = dataSource.Symbols.ToList();
                var symbolInfos = dataSource.SymbolInfo.ToList();
                // The map is read before any category or stock is written, so a bad map file stops
                // the run before anything is added.
                var icbMap = ReadICBMap();
                // Process symbols
                var exchanges = new Dictionary<string, int>();
                // Index 0 is reserved for symbols with no exchange; each new exchange gets the
                // current count, so the first one seen becomes 1 and is named in category 0.
                exchanges.Add(string.Empty, 0);
                var types = dataSource.SymbolTypes.ToList();
                // Types are sorted by ascending Priority, and each type's position in this order
                // becomes the group ID used in category 1.
                types = types.OrderBy(t => t.Priority).ToList();

                infoSite.SetCategoryName(0, 0, "None");
                int groupID = 0;
                // Industry codes arrive as ordinary symbols of type "industry"; their Symbol is
                // the four-digit code that GetIndustryLevel reads.
                var icbs = symbols.Where(s => s.Type == "industry").ToList();
                infoSite.SetCategoryName(2, 0, "None");
                infoSite.SetCategoryName(3, 0, "None");
                // Slot 0 in categories 2 and 3 is named "None", and sector 0 is linked to industry
                // 0, so stocks without a known industry still point at a named entry.
                infoSite.SetIndustrySector(0, 0);
                var level1Industries = GetICBIndustries(icbs, 1);
                var industryCount = 0;
                var industrySectorCount = 0;
                var industrySectors = new Dictionary<string, int>();
                foreach (var i in level1Industries)
                {
                    industryCount++;
                    infoSite.SetCategoryName(2, industryCount, i.Name);
                    // Passing subLevel 3 collects the level-3 codes whose first digit, padded to a
                    // level-1 code, equals this industry's code; level-2 codes are never listed.
                    // Sector numbers keep counting across industries, so if the first industry has
                    // two sectors, the next industry's first sector is 3.
                    var level2Industries = GetICBSubIndustries(icbs, i.Symbol, 3);
                    foreach (var i2 in level2Industries)
                    {
                        industrySectorCount++;
                        infoSite.SetCategoryName(3, industrySectorCount, i2.Name);
                        infoSite.SetIndustrySector(industrySectorCount, industryCount);
                        // Keyed by the level-3 code so that a stock's own code can be matched
                        // after it is rounded up to level 3; a code listed twice makes Add throw.
                        industrySectors.Add(i2.Symbol, industrySectorCount);
                    }
                }

                foreach (var type in types)
                {
                    
                    // Group names have their diacritics removed before they are handed to the
                    // host.
                    infoSite.SetCategoryName(1, groupID, ConvertVietnameseTextToUnsignText(type.Name));
                    foreach (var symbol in symbols.Where(s => s.Type == type.Type).ToList())
                    {
                        // Only the first detail row with the same symbol and type is used; when
                        // there is none, only the fields set before the detail block are written.
                        var symbolInfo = symbolInfos.Where(i => i.Symbol == symbol.Symbol && i.Type == type.Type).FirstOrDefault();
                        var stock = infoSite.AddStockNew(symbol.Symbol);
                        // PtrToStructure gives a managed copy, so the changes below only reach the
                        // host once the copy is written back at the end of this loop.
                        var stockInfo = (StockInfo)Marshal.PtrToStructure(stock, typeof(StockInfo));
                        stockInfo.GroupID = groupID;
                        if (string.IsNullOrEmpty(symbol.Exchange))
                            stockInfo.MarketID = 0;
                        else
                        {
                            if (!exchanges.ContainsKey(symbol.Exchange))
                            {
                                var index = exchanges.Count;
                                exchanges.Add(symbol.Exchange, index);
                                infoSite.SetCategoryName(0, index, symbol.Exchange);
                            }
                            stockInfo.MarketID = exchanges[symbol.Exchange];
                        }
                        // A stock code such as "2353" becomes "2350", its level-3 parent, which is
                        // then looked up among the sector numbers assigned above; empty or unknown
                        // codes fall back to sector 0.
                        var industryCode = string.IsNullOrEmpty(symbol.ICBIndustry) ? null : this.GetUpperIndustryCode(symbol.ICBIndustry, 3);
                        if (industryCode == null || !industrySectors.ContainsKey(industryCode))
                            stockInfo.IndustryID = 0;
                        else
                            stockInfo.IndustryID = industrySectors[industryCode];
                        // Slot 4 of ReservedInternal gets the map value for the stock's own full
                        // code, or 0 when that code is empty or absent from the map.
                        if (!string.IsNullOrEmpty(symbol.ICBIndustry))
                            stockInfo.ReservedInternal[4] = icbMap.ContainsKey(symbol.ICBIndustry) ? icbMap[symbol.ICBIndustry] : 0;
                        else
                            stockInfo.ReservedInternal[4] = 0;
                        stockInfo.FullName = symbol.Name;
                        // Only non-null detail fields overwrite the record, so fields without data
                        // keep what AddStockNew returned. Text fields have their diacritics
                        // removed, while WebID is copied as is.
                        if (symbolInfo != null)
                        {
                            if (symbolInfo.Address != null)
                                stockInfo.Address = ConvertVietnameseTextToUnsignText(symbolInfo.Address);
                            if (symbolInfo.AliasName != null)
                                stockInfo.AliasName = ConvertVietnameseTextToUnsignText(symbolInfo.AliasName);
                            if (symbolInfo.Country != null)
                                stockInfo.Country = ConvertVietnameseTextToUnsignText(symbolInfo.Country);
                            if (symbolInfo.Currency != null)
                                stockInfo.Currency = ConvertVietnameseTextToUnsignText(symbolInfo.Currency);
                            if (symbolInfo.WebID != null)
                                stockInfo.WebID = symbolInfo.WebID;
                            if (symbolInfo.Beta != null)
                                stockInfo.Beta = (symbolInfo.Beta.Value);
                            if (symbolInfo.BookValuePerShare != null)
                                stockInfo.BookValuePerShare = (symbolInfo.BookValuePerShare.Value);
                            // Dates are stored in the record as the 64-bit form produced by
                            // AmiDate.
                            if (symbolInfo.DividendPayDate != null)
                                stockInfo.DividendPayDate = (UInt64)(new AmiDate(symbolInfo.DividendPayDate.Value));
                            if (symbolInfo.DividendPerShare != null)
                                stockInfo.DividendPerShare = (symbolInfo.DividendPerShare.Value);
                            if (symbolInfo.EBITDAPerShare != null)
                                stockInfo.EBITDAPerShare = (symbolInfo.EBITDAPerShare.Value);
                            if (symbolInfo.EPS != null)
                                stockInfo.EPS = (symbolInfo.EPS.Value);
                            if (symbolInfo.EPSEstCurrentYear != null)
                                stockInfo.EPSEstCurrentYear = (symbolInfo.EPSEstCurrentYear.Value);
                            if (symbolInfo.EPSEstNextQuarter != null)
                                stockInfo.EPSEstNextQuarter = (symbolInfo.EPSEstNextQuarter.Value);
                            if (symbolInfo.EPSEstNextYear != null)
                                stockInfo.EPSEstNextYear = (symbolInfo.EPSEstNextYear.Value);
                            if (symbolInfo.ForwardDividendPerShare != null)
                                stockInfo.ForwardDividendPerShare = (symbolInfo.ForwardDividendPerShare.Value);
                            if (symbolInfo.ForwardEPS != null)
                                stockInfo.ForwardEPS = (symbolInfo.ForwardEPS.Value);
                            if (symbolInfo.GrossProfitPerShare != null)
                                stockInfo.GrossProfitPerShare = (symbolInfo.GrossProfitPerShare.Value);
                            if (symbolInfo.InsiderHoldPercent != null)
                                stockInfo.InsiderHoldPercent = (symbolInfo.InsiderHoldPercent.Value);
                            if (symbolInfo.InstitutionHoldPercent != null)
                                stockInfo.InstitutionHoldPercent = (symbolInfo.InstitutionHoldPercent.Value);
                            if (symbolInfo.LastSplitDate != null)
                                stockInfo.LastSplitDate = (UInt64)(new AmiDate(symbolInfo.LastSplitDate.Value));
                            if (symbolInfo.LeveredFreeCashFlow != null)
                                stockInfo.LeveredFreeCashFlow = (symbolInfo.LeveredFreeCashFlow.Value);
                            if (symbolInfo.OneYearTargetPrice != null)
                                stockInfo.OneYearTargetPrice = (symbolInfo.OneYearTargetPrice.Value);
                            if (symbolInfo.OperatingCashFlow != null)
                                stockInfo.OperatingCashFlow = (symbolInfo.OperatingCashFlow.Value);
                            if (symbolInfo.OperatingMargin != null)
                                stockInfo.OperatingMargin = (symbolInfo.OperatingMargin.Value);
                            if (symbolInfo.PEGRatio != null)
                                stockInfo.PEGRatio = (symbolInfo.PEGRatio.Value);
                            if (symbolInfo.ProfitMargin != null)
                                stockInfo.ProfitMargin = (symbolInfo.ProfitMargin.Value);
                            if (symbolInfo.QtrlyEarningsGrowth != null)
                                stockInfo.QtrlyEarningsGrowth = (symbolInfo.QtrlyEarningsGrowth.Value);
                            if (symbolInfo.QtrlyRevenueGrowth != null)
                                stockInfo.QtrlyRevenueGrowth = (symbolInfo.QtrlyRevenueGrowth.Value);
                            if (symbolInfo.ReturnOnAssets != null)
                                stockInfo.ReturnOnAssets = (symbolInfo.ReturnOnAssets.Value);
                            if (symbolInfo.ReturnOnEquity != null)
                                stockInfo.ReturnOnEquity = (symbolInfo.ReturnOnEquity.Value);
                            if (symbolInfo.SalesPerShare != null)
                                stockInfo.SalesPerShare = (symbolInfo.SalesPerShare.Value);
                            if (symbolInfo.SharesFloat != null)
                                stockInfo.SharesFloat = (symbolInfo.SharesFloat.Value);
                            if (symbolInfo.SharesOut != null)
                                stockInfo.SharesOut = (symbolInfo.SharesOut.Value);
                            if (symbolInfo.SharesShort != null)
                                stockInfo.SharesShort = (symbolInfo.SharesShort.Value);
                            if (symbolInfo.SharesShortPrevMonth != null)
                                stockInfo.SharesShortPrevMonth = (symbolInfo.SharesShortPrevMonth.Value);
                        }

                        // Copies the edited record back into host memory; passing true makes the
                        // marshaller release what the old unmanaged copy held before overwriting
                        // it.
                        Marshal.StructureToPtr(stockInfo, stock, true);

                    }
                    // Incremented for every type, even one with no symbols, so group IDs always
                    // match the type's position in the sorted list.
                    groupID++;
                }

                // Reads the total back from the host instead of counting the loop, shows it, then
                // closes the window that hosts this control.
                var stockQty = infoSite.GetStockQty();
                this.lblStockQty.Content = string.Format("Hiện có {0} mã.", stockQty);
                MessageBox.Show(string.Format("Đã cập nhật xong danh sách mã ({0} mã).", stockQty), "Thông báo");
                Window.GetWindow(this).Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Lỗi");
            }

        }
        /// <summary>
        /// Shows the host's current stock count as soon as the control is displayed.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            int stockQty = infoSite.GetStockQty();
            this.lblStockQty.Content = string.Format("Hiện có {0} mã.", stockQty);
        }
        /// <summary>
        /// Derives the level from trailing zeros: "0001" and codes ending in 000 such as "2000" are
        /// level 1, "2300" is 2, "2350" is 3 and "2353" is 4.
        /// </summary>
        private int GetIndustryLevel(string industryCode)
        {
            if (industryCode == "0001" || industryCode.EndsWith("000"))
                return 1;

            if (industryCode.EndsWith("00"))
                return 2;

            if (industryCode.EndsWith("0"))
                return 3;

            return 4;
        }
        /// <summary>
        /// Keeps the first level digits and pads with zeros to four characters, so ("2353", 3)
        /// gives "2350" and ("2353", 1) gives "2000". A result of "0000" is changed to "0001" so
        /// that it matches the code GetIndustryLevel treats as level 1.
        /// </summary>
        private string GetUpperIndustryCode(string subIndustryCode, int level)
        {
            if (string.IsNullOrEmpty(subIndustryCode))
                return null;

            var parentIndustryCode = new StringBuilder();
            parentIndustryCode.Append(subIndustryCode.Substring(0, level));
            for (int i = 0; i < 4 - level; i++)
            {
                parentIndustryCode.Append("0");
            }
            var code = parentIndustryCode.ToString();
            if (code == "0000")
                return "0001";
            else
                return code;
        }
        /// <summary>
        /// Filters the industry symbols to those whose code is at the given level.
        /// </summary>
        private List<SymbolItem> GetICBIndustries(List<SymbolItem> allIndustries, int level)
        {
            return allIndustries.Where(i => GetIndustryLevel(i.Symbol) == level).ToList();
        }
        /// <summary>
        /// Returns the codes at subLevel whose prefix, cut to this code's own level and padded,
        /// equals industryCode; for "2000" and subLevel 3 this picks "2350" but not "3350". A
        /// level-4 code yields null rather than an empty list.
        /// </summary>
        private List<SymbolItem> GetICBSubIndustries(List<SymbolItem> allIndustries, string industryCode, int subLevel)
        {
            var level = GetIndustryLevel(industryCode);
            if (level == 4)
                return null;

            return allIndustries.Where(i => GetIndustryLevel(i.Symbol) == subLevel && GetUpperIndustryCode(i.Symbol, level) == industryCode).ToList();
        }

        /// <summary>
        /// Canonical decomposition splits accented letters into a base letter plus combining marks,
        /// and the regex deletes those marks. Because đ and Đ have no decomposition, they are
        /// replaced by hand, so "Đà Nẵng" becomes "Da Nang".
        /// </summary>
        private string ConvertVietnameseTextToUnsignText(string text)
        {

            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\p{IsCombiningDiacriticalMarks}+");
            string strFormD = text.Normalize(System.Text.NormalizationForm.FormD);
            return regex.Replace(strFormD, String.Empty).Replace('\u0111', 'd').Replace('\u0110', 'D');

        }
    }
}
