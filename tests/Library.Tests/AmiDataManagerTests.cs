/*
 * Tests AmiDataManager's per-symbol quote files and its custom index calculation, and how the
 * MetaTrader exporter merges new bars into history it exported before. Each test works in a fresh
 * random folder from NewDir, so runs never see each other's quote files. The MetaTrader tests also
 * write history CSV files into one fixed folder outside it, so they use random symbol names and
 * delete the files they created.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiriRen.Entities;
using MiriRen.Lib;
using Xunit;

namespace Library.Tests
{
    public class AmiDataManagerTests
    {
        /// <summary>
        /// Builds a bar with high = close + 1, low = open − 1 and volume 10, so the index volumes
        /// below add up in tens.
        /// </summary>
        private static Quote Q(string symbol, int date, float open, float close)
        {
            return new Quote { Symbol = symbol, Date = date, Open = open, High = close + 1, Low = open - 1, Close = close, Volume = 10 };
        }

        private static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void WritesAndReadsPerSymbolAndType()
        {
            var manager = new AmiDataManager(NewDir());
            var fpt = new SymbolItem { Symbol = "FPT", Type = "stock" };
            manager.Write(fpt, DataType.EOD, new List<Quote> { Q("FPT", 20240102, 1, 2), Q("FPT", 20240103, 2, 3) }, false);
            // The date is that of the stored last bar, so UpdateLast replaces it: the closes read
            // back are 2 and 4, not 2, 3 and 4.
            manager.UpdateLast(fpt, DataType.EOD, Q("FPT", 20240103, 2, 4));

            Assert.Equal(new[] { 2f, 4f }, manager.GetQuotes("FPT", "stock", DataType.EOD, 10).Select(q => q.Close));
            // A limit of 1 returns only the newest bar.
            Assert.Equal(new[] { 4f }, manager.GetQuotes(fpt, DataType.EOD, 1).Select(q => q.Close));
            // A type or DataType that was never written gives null here, not an empty list.
            Assert.Null(manager.GetQuotes("FPT", "index", DataType.EOD, 10));
            Assert.Null(manager.GetQuotes("FPT", "stock", DataType.Intraday, 10));
        }

        [Fact]
        public void CalculatesACustomIndexFromItsSymbolsFiles()
        {
            var manager = new AmiDataManager(NewDir());
            manager.Write(new SymbolItem { Symbol = "AAA", Type = "stock" }, DataType.EOD, new List<Quote> { Q("AAA", 20240101, 5, 5), Q("AAA", 20240102, 10, 10), Q("AAA", 20240103, 10, 12), Q("AAA", 20240104, 12, 15) }, false);
            manager.Write(new SymbolItem { Symbol = "BBB", Type = "stock" }, DataType.EOD, new List<Quote> { Q("BBB", 20240102, 30, 30), Q("BBB", 20240103, 30, 36), Q("BBB", 20240104, 0, 40) }, false);
            var index = new CustomIndex { ID = "1", Symbol = "MYIDX", Name = "Mine", SymbolsInIndex = new[] { "AAA", "BBB" } };

            // The calculation runs twice over the same base date. The dates asserted below show
            // that the second run leaves one bar per date (three, not six) and that AAA's bar
            // before the base date is not used.
            manager.CalculateIndexes(100f, 20240102, new List<CustomIndex> { index }, new SymbolType { Type = "stock" });
            manager.CalculateIndexes(100f, 20240102, new List<CustomIndex> { index }, new SymbolType { Type = "stock" });

            var quotes = manager.GetQuotes(new SymbolItem { Symbol = "MYIDX", Type = CustomIndex.DecodeString(1497171631) }, DataType.EOD, 10);
            // base date: 10 + 30 = 40 -> 100; next day 12 + 36 = 48 -> 120; BBB's zero-open bar is skipped, so AAA alone: 120 * 15 / 12
            Assert.Equal(new[] { 20240102, 20240103, 20240104 }, quotes.Select(q => q.Date));
            Assert.Equal(new[] { 100f, 120f, 150f }, quotes.Select(q => q.Close));
            // Volume sums the member bars that count: 10 + 10 = 20 while both symbols count, then
            // 10 once BBB's zero-open bar is skipped.
            Assert.Equal(new[] { 20f, 20f, 10f }, quotes.Select(q => q.Volume));
        }

        [Fact]
        public void MetaTraderExportKeepsTheHistoryExportedBefore()
        {
            var dir = NewDir();
            // The name is random because the history CSV goes to a fixed folder that every run
            // shares.
            var symbol = "MT" + Path.GetRandomFileName().Substring(0, 8);
            var csv = @"c:\MiriRen\temp\" + symbol + ".csv";
            var hst = dir + @"\" + symbol + "1440.hst";
            new MetaTrader().Export(dir, new Dictionary<string, Quote[]> { { symbol, new[] { Q(symbol, 20240102, 1, 2), Q(symbol, 20240103, 2, 3) } } });
            // This export overlaps the first by one bar, whose close 4 replaces the saved 3, and
            // adds one new bar. The next export passes an empty array, which must leave the saved
            // history as it is.
            new MetaTrader().Export(dir, new Dictionary<string, Quote[]> { { symbol, new[] { Q(symbol, 20240103, 2, 4), Q(symbol, 20240104, 4, 5) } } });
            new MetaTrader().Export(dir, new Dictionary<string, Quote[]> { { symbol, new Quote[0] } });

            // the saved history (date,open,high,low,close,volume) keeps 2 Jan, 3 Jan as exported again and 4 Jan, also after an export of no quotes
            Assert.Equal(new[] { "2", "4", "5" }, File.ReadAllLines(csv).Select(l => l.Split(',')[4]));
            // The .hst file is checked against the same three bars that the CSV keeps.
            Assert.Equal(148 + 3 * 44, new FileInfo(hst).Length);
            // Both files are deleted because the CSV's folder is shared across runs.
            File.Delete(csv);
            File.Delete(hst);
        }

        [Fact]
        public void MetaTraderExportGoesOnPastASymbolItCannotExport()
        {
            var dir = NewDir();
            var bad = "MT" + Path.GetRandomFileName().Substring(0, 8);
            var good = "MT" + Path.GetRandomFileName().Substring(0, 8);
            var metaTrader = new MetaTrader();
            var csv = @"c:\MiriRen\temp\" + bad + ".csv";
            // A history file saved beforehand in a date form the exporter cannot read makes only
            // this symbol's export fail.
            File.WriteAllText(csv, "2024-01-02 00:00:00,1,3,0,2,10\n"); // history saved in another date form: this symbol fails

            // The failing symbol is listed first, so a .hst file for the good one shows that the
            // export carried on past the failure.
            metaTrader.Export(dir, new Dictionary<string, Quote[]> { { bad, new[] { Q(bad, 20240103, 2, 3) } }, { good, new[] { Q(good, 20240103, 2, 3) } } });

            var hst = dir + @"\" + good + "1440.hst";
            Assert.True(File.Exists(hst));
            File.Delete(csv);
            File.Delete(hst);
            // The good symbol's history CSV was also written to the shared folder, so it is
            // removed too.
            File.Delete(@"c:\MiriRen\temp\" + good + ".csv");
        }
    }
}
