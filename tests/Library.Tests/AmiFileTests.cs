/*
 * Tests AmiWriter and AmiReader on a single file. The cases cover replacing bars from a date or
 * time on, updating or appending the last bar, clearing the file, and reading only the newest
 * bars. Each test takes a temp file name and deletes that file first, so the writer has to create
 * it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiriRen.AmiLib;
using MiriRen.Entities;
using Xunit;

namespace Library.Tests
{
    public class AmiFileTests
    {
        private static Quote Q(int date, int time, float close)
        {
            // All four prices equal the close, so the close alone identifies each bar in the
            // assertions.
            return new Quote { Date = date, Time = time, Open = close, High = close, Low = close, Close = close, Volume = 100 };
        }

        private static List<Quote> Read(string file, int limit)
        {
            // Disposing the reader releases the file before the next test step touches it.
            using (var reader = new AmiReader(file))
            {
                return reader.ReadQuotes(limit);
            }
        }

        [Fact]
        public void WritesAppendsInOrderUpdatesLastAndReadsLastN()
        {
            var file = Path.GetTempFileName();
            File.Delete(file);
            using (var writer = new AmiWriter(file))
            {
                writer.WriteQuotes(new List<Quote> { Q(20240102, 0, 1), Q(20240103, 0, 2), Q(20240105, 0, 4) }, false);
                // a sorted write starting before the last stored date replaces everything from that date on
                writer.WriteQuotes(new List<Quote> { Q(20240104, 0, 3), Q(20240105, 0, 5) }, true);
                // The date matches the last stored bar, so that bar is replaced and its close goes
                // from 5 to 6.
                writer.UpdateLastQuote(Q(20240105, 0, 6));
                // The date is later than every stored bar, so this one is appended.
                writer.UpdateLastQuote(Q(20240108, 0, 7));
            }

            // The file is checked to hold exactly five records: four dates after the replacing
            // write, plus the appended one.
            Assert.Equal(32 + 5 * 32, new FileInfo(file).Length);
            var all = Read(file, 100);
            Assert.Equal(new[] { 20240102, 20240103, 20240104, 20240105, 20240108 }, all.Select(q => q.Date));
            Assert.Equal(new[] { 1f, 2f, 3f, 6f, 7f }, all.Select(q => q.Close));
            // A limit of 2 gives the last two bars, oldest first.
            Assert.Equal(new[] { 20240105, 20240108 }, Read(file, 2).Select(q => q.Date));
        }

        [Fact]
        public void IntradayRecordsOfOneDayAreOrderedByTime()
        {
            var file = Path.GetTempFileName();
            File.Delete(file);
            using (var writer = new AmiWriter(file))
            {
                writer.WriteQuotes(new List<Quote> { Q(20240102, 90000, 1), Q(20240102, 90100, 2), Q(20240102, 90200, 3) }, false);
                // On the same day, the write at time 90100 replaces every bar from that time on:
                // 90200 is dropped and the closes are 1 and 9.
                writer.WriteQuotes(new List<Quote> { Q(20240102, 90100, 9) }, true);
            }

            Assert.Equal(new[] { 1f, 9f }, Read(file, 10).Select(q => q.Close));
        }

        [Fact]
        public void DeleteAllQuotesEmptiesTheFile()
        {
            var file = Path.GetTempFileName();
            File.Delete(file);
            using (var writer = new AmiWriter(file))
            {
                writer.WriteQuotes(new List<Quote> { Q(20240102, 0, 1) }, false);
                writer.DeleteAllQuotes();
            }

            Assert.Empty(Read(file, 10));
        }
    }
}
