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
            manager.UpdateLast(fpt, DataType.EOD, Q("FPT", 20240103, 2, 4));

            Assert.Equal(new[] { 2f, 4f }, manager.GetQuotes("FPT", "stock", DataType.EOD, 10).Select(q => q.Close));
            Assert.Equal(new[] { 4f }, manager.GetQuotes(fpt, DataType.EOD, 1).Select(q => q.Close));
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

            manager.CalculateIndexes(100f, 20240102, new List<CustomIndex> { index }, new SymbolType { Type = "stock" });
            manager.CalculateIndexes(100f, 20240102, new List<CustomIndex> { index }, new SymbolType { Type = "stock" });

            var quotes = manager.GetQuotes(new SymbolItem { Symbol = "MYIDX", Type = CustomIndex.DecodeString(1497171631) }, DataType.EOD, 10);
            // base date: 10 + 30 = 40 -> 100; next day 12 + 36 = 48 -> 120; BBB's zero-open bar is skipped, so AAA alone: 120 * 15 / 12
            Assert.Equal(new[] { 20240102, 20240103, 20240104 }, quotes.Select(q => q.Date));
            Assert.Equal(new[] { 100f, 120f, 150f }, quotes.Select(q => q.Close));
            Assert.Equal(new[] { 20f, 20f, 10f }, quotes.Select(q => q.Volume));
        }
    }
}
