/*
 * Converts per-symbol quote arrays into MetaTrader 4 daily history files. Export stores the
 * dictionary and, when the target folder exists, ExportInternal merges each symbol's new quotes
 * with a CSV history kept under a fixed temp folder, rewrites that CSV and then calls Write to
 * produce a binary .hst file. Because the CSV persists between runs, older bars survive even when
 * a later export carries only recent ones. Timestamps travel as int seconds from the 1970 base
 * through the two conversion helpers.
 */
using MiriRen.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MiriRen.Lib
{
    public class MetaTrader
    {
        /// <summary>
        /// Set by Export and read by ExportInternal, so Export must run first.
        /// </summary>
        private Dictionary<string, Quote[]> _dicQuotes;
        readonly DateTime _dateBase = new DateTime(1970, 1, 1, 0, 0, 0);
        /// <summary>
        /// Holds one CSV history file per symbol; the constructor creates the folder if it is
        /// absent.
        /// </summary>
        private string _sBasePath = @"c:\MiriRen\temp";

        public MetaTrader()
        {
            if (!Directory.Exists(_sBasePath))
            {

                Directory.CreateDirectory(_sBasePath);
            }
        }

        /// <summary>
        /// If the path does not exist, nothing is stored or written and no error is raised.
        /// </summary>
        public void Export(string path, Dictionary<string, Quote[]> dicQuotes)
        {
            if (Directory.Exists(path))
            {
                this._dicQuotes = dicQuotes;

                ExportInternal(path);
            }
        }


        /// <summary>
        /// Writes a 148-byte header (4 + 64 + 12 + 4 × 4 + 13 × 4), then 44 bytes per quote. Any
        /// exception is swallowed, so a failed write can leave a partial file behind.
        /// </summary>
        private void Write(IList<MT4Quote> quotes, string symbol, string exportPath)
        {
            try
            {
                #region
                MT4Header header;

                header.version = 400;
                header.copyright = new char[64];
                header.symbol = new char[12];
                // Minutes per bar; this matches the "1440" suffix that ExportInternal puts in the
                // file name.
                header.period = 1440;
                header.digits = 2;
                // Uses local time, with no time-zone conversion.
                header.timesign = DateTimeToUnixTimestamp(DateTime.Now);
                header.last_sync = 0;
                header.unused = new int[13];

                string copyright = "(C)opy Right";
                for (int i = 0; i < copyright.Length && i < 64; i++)
                {
                    header.copyright[i] = copyright[i];
                }
                // The char arrays already start as '\0', and these loops write the same value
                // explicitly. When the source is longer than the array, this loop does not run.
                for (int i = copyright.Length; i < 64; i++)
                {
                    header.copyright[i] = '\0';
                }

                // Symbols longer than 12 characters are cut to their first 12.
                for (int i = 0; i < symbol.Length && i < 12; i++)
                {
                    header.symbol[i] = symbol[i];
                }
                for (int i = symbol.Length; i < 12; i++)
                {
                    header.symbol[i] = '\0';
                }

                for (int i = 0; i < 13; i++)
                {
                    header.unused[i] = 0;
                }
                #endregion

                using (BinaryWriter writer = new BinaryWriter(File.Open(exportPath, FileMode.Create)))
                {
                    #region Write head
                    writer.Write(header.version);
                    for (int i = 0; i < header.copyright.Length; i++)
                    {
                        // Casting each char to byte keeps only its low 8 bits, so non-ASCII
                        // characters change.
                        writer.Write((byte)header.copyright[i]);
                    }
                    for (int i = 0; i < header.symbol.Length; i++)
                    {
                        writer.Write((byte)header.symbol[i]);
                    }
                    writer.Write(header.period);
                    writer.Write(header.digits);
                    writer.Write(header.timesign);
                    writer.Write(header.last_sync);
                    for (int i = 0; i < header.unused.Length; i++)
                    {
                        writer.Write(header.unused[i]);
                    }
                    #endregion Write head

                    // Each record is the int ctm plus five doubles, written as open, low, high,
                    // close, vol. Note that low comes before high, which differs from the struct's
                    // field order.
                    foreach (var quote in quotes)
                    {
                        writer.Write(quote.ctm);
                        writer.Write(quote.open);
                        writer.Write(quote.low);
                        writer.Write(quote.high);
                        writer.Write(quote.close);
                        writer.Write(quote.vol);

                    }
                }
            }
            catch (Exception)
            {
            }
        }


        private void ExportInternal(string filePath)
        {
            // Numbers are read and written with en-US, so decimals always use '.' and never clash
            // with the CSV commas.
            var ic = new System.Globalization.CultureInfo("en-US");

            foreach (var kvp in _dicQuotes)
            {
                // A failure on one symbol abandons only that symbol; the loop goes on with the
                // next.
                try
                {
                    string symbol = kvp.Key;
                    // An entry keyed "MT5" is never exported.
                    if (symbol == "MT5") continue;
                    var quotes = kvp.Value;

                    // Stays -1 when the symbol has no quotes. Otherwise it holds the ctm of the
                    // first quote in array order, which is not necessarily the smallest.
                    int lastCtm = -1;
                    List<MT4Quote> exportQuotes = new List<MT4Quote>();

                    foreach (var source in quotes)
                    {
                        // Date is read as a yyyyMMdd integer. Time is hhmmss with its leading
                        // zeros lost, so padding restores them: for example, 93000 becomes
                        // "093000", which is 09:30:00.
                        DateTime time = DateTime.ParseExact(source.Date.ToString(), "yyyyMMdd", null)
                            .Add(TimeSpan.ParseExact(source.Time.ToString().PadLeft(6, '0'), "hhmmss", null));
                        var quote = new MT4Quote()
                        {
                            
                            close = source.Close,
                            high = source.High,
                            low = source.Low,
                            open = source.Open,
                            vol = source.Volume,                            
                            ctm = DateTimeToUnixTimestamp(time)
                        };

                        if (lastCtm == -1)
                        {
                            lastCtm = quote.ctm;
                        }
                        exportQuotes.Add(quote);
                    }

                    List<MT4Quote> historyQuotes = new List<MT4Quote>();

                    string historyFile = _sBasePath + @"\" + symbol + ".csv";
                    if (File.Exists(historyFile))
                    {
                        string[] lines = File.ReadAllLines(historyFile);
                        foreach (var line in lines)
                        {
                            // Any line containing a letter, such as a header row, is skipped.
                            if (Regex.IsMatch(line, @"[a-zA-Z]")) continue;
                            var data = line.Split(',');
                            if (data.Length != 6) continue;

                            // In the format, "/" stands for the current culture's date separator,
                            // both here and in the ToString call below. The file therefore reads
                            // back only under a culture with the same separator.
                            DateTime time = DateTime.ParseExact(data[0], "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat);
                            double open = Convert.ToDouble(data[1], ic);
                            double high = Convert.ToDouble(data[2], ic);
                            double low = Convert.ToDouble(data[3], ic);
                            double close = Convert.ToDouble(data[4], ic);
                            double volume = Convert.ToDouble(data[5], ic);

                            var quote = new MT4Quote
                            {
                                open = open,
                                high = high,
                                low = low,
                                close = close,
                                vol = volume,
                                ctm = DateTimeToUnixTimestamp(time),
                            };

                            // Keeps only history rows strictly older than the first new quote. For
                            // example, with lastCtm 86400, a row at 86400 is dropped and a row at
                            // 0 is kept. When there are no new quotes, every row is kept.
                            if (lastCtm != -1 && quote.ctm >= lastCtm)
                            {
                                continue;
                            }
                            historyQuotes.Add(quote);
                        }
                    }

                    if (exportQuotes.Count > 0)
                    {
                        // Each pass tests the current last element and removes it while it is not
                        // older than the first new quote. The loop stops at the first older row.
                        for (int i = historyQuotes.Count - 1; i >= 0; i--)
                        {
                            if (historyQuotes[historyQuotes.Count - 1].ctm >= exportQuotes[0].ctm)
                            {
                                historyQuotes.RemoveAt(historyQuotes.Count - 1);
                            }
                            else
                            {
                                break;
                            }
                        }

                        // New quotes are appended in the order they arrived.
                        historyQuotes.AddRange(exportQuotes);
                    }

                    StringBuilder sb = new StringBuilder();
                    foreach (var content in historyQuotes)
                    {
                        sb
                            .Append(UnixTimestampToDateTime(content.ctm).ToString("dd/MM/yyyy HH:mm:ss"))
                            .Append(",")
                            .Append(content.open.ToString(ic))
                            .Append(",")
                            .Append(content.high.ToString(ic))
                            .Append(",")
                            .Append(content.low.ToString(ic))
                            .Append(",")
                            .Append(content.close.ToString(ic))
                            .Append(",")
                            .AppendLine(content.vol.ToString(ic))
                            ;
                    }
                    // Overwrites the CSV with the merged list, even when no new quotes were added.
                    File.WriteAllText(historyFile, sb.ToString());

                    // For example, symbol "ABC" gives "ABC1440.hst" inside the export folder.
                    string hstPath = filePath + @"\" + symbol + "1440.hst";

                    Write(historyQuotes, symbol, hstPath);

                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The int cast drops fractional seconds, and DateTimeKind is ignored. For example, one day
        /// after the base gives 86400.
        /// </summary>
        private int DateTimeToUnixTimestamp(DateTime dateTime)
        {
            return (int)(dateTime - _dateBase).TotalSeconds;
        }

        private DateTime UnixTimestampToDateTime(int unixTimestamp)
        {
            return _dateBase.AddSeconds(unixTimestamp);
        }
        #region Stuct MT4

        /// <summary>
        /// One daily bar; ctm holds seconds since the 1970 base.
        /// </summary>
        struct MT4Quote
        {
            public double open;
            public double high;
            public double low;
            public double close;
            public double vol;

            public int ctm;
        }

        /// <summary>
        /// The arrays are sized in Write to 64, 12 and 13 elements.
        /// </summary>
        struct MT4Header
        {
            public int version;
            public char[] copyright;
            public char[] symbol;
            public int period;
            public int digits;
            public int timesign;
            public int last_sync;
            public int[] unused;
        }

        #endregion Stuct MT4
    

        /// <summary>
        /// For example, key1 40 and key2 6 give 40 ^ 6 = 46, which returns the lowercased path. Any
        /// other result returns the directory part of the path.
        /// </summary>
        internal static string ApplyStringOperation(string path, int key1, int key2)
        {
            return (key2 ^ key1) == 46 ? path.ToLowerInvariant() : Path.GetDirectoryName(path);
        }

        /// <summary>
        /// For example, key1 100 and key2 11 give 111, which sets Exchange. Any value other than
        /// 111, 112 or 113, including 0, sets Type.
        /// </summary>
        internal static void SetSymbolField(SymbolItem symbol, string value, int key1, int key2)
        {
            switch (key2 ^ key1) { case 111: symbol.Exchange = value; break; case 112: symbol.Name = value; break; case 113: symbol.Symbol = value; break; default: symbol.Type = value; break; }
        }
    }
}
