/*
 * Holds the main form's nested helper objects, each carrying captured state for a predicate or a
 * background task. Mt4ExportJob gathers end-of-day quotes for the Forex and Stocks categories from
 * one of two stores, chosen by the UpdateAmiBroker setting. It passes them all to
 * MetaTrader.Export and then asks the UI thread to reset the update button. The filter and matcher
 * classes hold a target, bounds or keys set by the caller and expose methods used as LINQ
 * predicates over quotes and queued items. SymbolCountCollector walks the symbol types and creates
 * or refreshes per-type count labels inside the form's DataStatusGroup, one row per type.
 */
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Models;
using MiriRen.Properties;
using MiriRen.Services;
using Syncfusion.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MiriRen
{
  public partial class MainForm : MetroForm
  {
    /// <summary>
    /// Pairs a stored Key with two string helpers: StartsWithKey tests a value against Key through
    /// QueuedDownload.StartsWithPrefix, and SkipPrefix cuts from value the number of leading
    /// characters that LoginResult.GetStringLength reports for Key. Substring throws
    /// ArgumentOutOfRangeException when that count exceeds value's length, so SkipPrefix belongs
    /// after a StartsWithKey check succeeds.
    /// </summary>
    private sealed class KeyPrefixContext
    {
      public string Key;

      internal bool StartsWithKey(string value)
      {
          return QueuedDownload.StartsWithPrefix(value, this.Key, 479, 400);
      }

      internal string SkipPrefix(string value)
      {
          return value.Substring(LoginResult.GetStringLength(this.Key, 655, 652));
      }
    }

        /// <summary>
        /// Owner must be set before ExportQuotes runs, since every lookup goes through it. A null
        /// or empty SymbolNames means every item of both categories is exported.
        /// </summary>
        private sealed class Mt4ExportJob
        {
            public string[] SymbolNames;

            public MainForm Owner;

            internal void ExportQuotes()
            {
                Dictionary<string, Quote[]> quotes = new Dictionary<string, Quote[]>();
                MetaTrader metaTrader = new MetaTrader();
                // Both stores are rooted under Owner.dataFolder: the manager reads the EOD
                // subfolder and the reader the Intraday subfolder. Both are built even though each
                // run reads from only one.
                AmiDataManager dataManager = new AmiDataManager(global::Helpers.DecompressingHttpHandler.CombinePath(Owner.dataFolder, "EOD", 871, 795));
                MLDataReader dataReader = new MLDataReader(global::Helpers.DecompressingHttpHandler.CombinePath(Owner.dataFolder, "Intraday", 327, 315));
                // The setting is read once, so a single run never mixes quotes from the two
                // stores.
                bool updateAmiBroker;
                if (global::MiriRen.Properties.Settings.Default.UpdateAmiBroker)
                {
                    updateAmiBroker = true;
                }
                else
                {
                    updateAmiBroker = false;
                }
                // Only these two categories are searched. For named symbols the array order
                // decides priority: a symbol found in Forex is never looked up in Stocks.
                string[] symbolTypes = new string[]
                {
          "Forex",
          "Stocks"
                };
                // Explicit symbol list: each name is resolved against the categories in order.
                // Otherwise every item of every known category is taken.
                if (SymbolNames != null && SymbolNames.Length != 0)
                {
                    foreach (string symbol in SymbolNames)
                    {
                        foreach (string typeName in symbolTypes)
                        {
                            // A category the form does not know is skipped rather than treated as
                            // an error.
                            SymbolType type = Owner.FindSymbolType(typeName);
                            if (type == null)
                            {
                                continue;
                            }
                            SymbolItem item = Owner.FindSymbolItem(symbol, typeName);
                            if (item == null)
                            {
                                continue;
                            }
                            List<Quote> list = null;
                            if (updateAmiBroker)
                            {
                                // The manager takes the SymbolItem itself, while the reader below
                                // takes the item's display text plus its SymbolType. Both ask for
                                // end-of-day data.
                                list = dataManager.GetQuotes(item, DataType.EndOfDay, 65000);
                            }
                            else
                            {
                                list = dataReader.GetQuotes(global::Helpers.Program.GetDisplayText(item, 638, 601), type, DataType.EndOfDay);
                            }
                            if (list != null && list.Count > 0)
                            {
                                // Keys are display texts, and Dictionary.Add throws
                                // ArgumentException on a repeated key, so each exported symbol
                                // must map to a distinct display text. An empty or null result
                                // adds nothing.
                                quotes.Add(global::Helpers.Program.GetDisplayText(item, 479, 504), list.ToArray());
                            }
                            // Leaves the category loop once the item is found, even when it
                            // yielded no quotes. A symbol empty in Forex therefore is not retried
                            // in Stocks.
                            break;
                        }
                    }
                }
                else
                {
                    foreach (string typeName in symbolTypes)
                    {
                        SymbolType type = Owner.FindSymbolType(typeName);
                        if (type == null)
                        {
                            continue;
                        }
                        // Takes every item the form lists for this category. There is no break
                        // here, so both categories contribute.
                        foreach (SymbolItem item in Owner.FindSymbolItems(typeName))
                        {
                            List<Quote> list = null;
                            if (updateAmiBroker)
                            {
                                list = dataManager.GetQuotes(item, DataType.EndOfDay, 65000);
                            }
                            else
                            {
                                list = dataReader.GetQuotes(global::Helpers.Program.GetDisplayText(item, 143, 168), type, DataType.EndOfDay);
                            }
                            if (list != null && list.Count > 0)
                            {
                                quotes.Add(global::Helpers.Program.GetDisplayText(item, 994, 965), list.ToArray());
                            }
                        }
                    }
                }
                // Runs even when no quotes were gathered, handing Export an empty dictionary.
                metaTrader.Export(Settings.Default.MT4DataDir, quotes);
                // Invoke runs ResetUpdateButton on the form's UI thread and waits for it. It is
                // reached only if nothing above threw, so a failed run leaves the button unreset.
                Owner.Invoke(new MethodInvoker(Owner.ResetUpdateButton));
            }
        }

    /// <summary>
    /// Inclusive range test on the value GetQuoteDate returns. With LowerBound 5 and UpperBound 10,
    /// dates 5 and 10 pass and 11 fails. If LowerBound exceeds UpperBound, nothing passes.
    /// </summary>
    private sealed class QuoteDateFilter
    {
      public int LowerBound;

      public int UpperBound;

      internal bool IsWithinRange(Quote quote)
      {
          return global::Helpers.FingerprintRegistry.GetQuoteDate(quote, 703, 675) >= this.LowerBound && global::Helpers.FingerprintRegistry.GetQuoteDate(quote, 738, 766) <= this.UpperBound;
      }
    }

        /// <summary>
        /// Decides whether a queued item should be counted as new. Key is the key to exclude, and
        /// ExistingKeys holds keys already seen. Both must be set before IsNewQuote is used.
        /// </summary>
        private sealed class DownloadStatusState
        {
            public string Key;

            public List<string> ExistingKeys;

            internal bool IsNewQuote(QueuedQuoteItem item)
            {
                // Builds a key of the type name, the separator and the DataType's enum member
                // name. A type name T with EndOfDay gives T§EndOfDay.
                string typeName = QueuedQuoteItem.GetSymbolTypeName(item.SymbolType, 703, 733);
                string separator = "§";
                DataType dataType = item.DataType;
                // An item whose key does not differ from Key, as judged by StringsDiffer, is
                // rejected before the list lookup.
                if (!QueuedDownload.StringsDiffer(global::Helpers.CommonHelper.ConcatThree(typeName, separator, dataType.ToString(), 738, 709), this.Key, 110, 98))
                {
                    return false;
                }
                // The list check uses plain concatenation and List.Contains, so matching is exact
                // and case-sensitive.
                return !ExistingKeys.Contains(QueuedQuoteItem.GetSymbolTypeName(item.SymbolType, 685, 719) + separator + dataType.ToString());
            }
        }

    /// <summary>
    /// Carries a single request so several filters can share it. Request must be non-null before
    /// any filter reads it.
    /// </summary>
    private sealed class QuoteRequestContext
    {
      public QueuedQuoteRequest Request;
    }

        /// <summary>
        /// Matches queued items that have the request's DataType, the request's symbol type name
        /// (compared through AuthService.AreEqual) and a symbol equal to SymbolCode. The checks run
        /// cheapest first and stop at the first mismatch.
        /// </summary>
        private sealed class SymbolMatchFilter
        {
            public string SymbolCode;

            public MainForm.QuoteRequestContext Context;

            internal bool MatchesSymbol(QueuedQuoteItem item)
            {
                if (item.DataType != this.Context.Request.DataType)
                {
                    return false;
                }
                if (!AuthService.AreEqual(QueuedQuoteItem.GetSymbolTypeName(item.SymbolType, 703, 733), QueuedQuoteItem.GetSymbolTypeName(this.Context.Request.SymbolType, 738, 640), 110, 49))
                {
                    return false;
                }
                // String == is ordinal and case-sensitive, so a symbol code differing only in case
                // does not match.
                return item.Symbol.Symbol == this.SymbolCode;
            }
        }

        /// <summary>
        /// Tests whether a quote already has a twin with the same date and time, either in Quotes
        /// or in Item.Quotes. Each call creates a fresh matcher, so no state leaks between calls,
        /// and either list being null throws inside Any.
        /// </summary>
        private sealed class QuoteMatchGroup
        {
            public List<Quote> Quotes;

            public QueuedQuoteItem Item;

            internal bool ContainsInList(Quote quote)
            {
                MainForm.QuoteTimeMatcher matcher = new MainForm.QuoteTimeMatcher();
                matcher.Target = quote;
                return this.Quotes.Any(new Func<Quote, bool>(matcher.HasSameTime));
            }

            internal bool ContainsInItemQuotes(Quote quote)
            {
                MainForm.QuoteTimeFilter filter = new MainForm.QuoteTimeFilter();
                filter.Target = quote;
                return this.Item.Quotes.Any(new Func<Quote, bool>(filter.HasSameTime));
            }
        }

        /// <summary>
        /// Two quotes count as the same bar when GetQuoteDate agrees for both and the candidate's
        /// GetQuoteTime equals the target's Time field. Target must be set first.
        /// </summary>
        private sealed class QuoteTimeMatcher
        {
            public Quote Target;

            internal bool HasSameTime(Quote quote)
            {
                return global::Helpers.FingerprintRegistry.GetQuoteDate(quote, 703, 675) == global::Helpers.FingerprintRegistry.GetQuoteDate(this.Target, 738, 766) && QueuedQuoteItem.GetQuoteTime(quote, 110, 47) == this.Target.Time;
            }
        }

        /// <summary>
        /// Applies the same rule as QuoteTimeMatcher. The two are kept as separate types, one for
        /// each QuoteMatchGroup predicate.
        /// </summary>
        private sealed class QuoteTimeFilter
        {
            public Quote Target;

            internal bool HasSameTime(Quote quote)
            {
                return global::Helpers.FingerprintRegistry.GetQuoteDate(quote, 703, 675) == global::Helpers.FingerprintRegistry.GetQuoteDate(this.Target, 738, 766) && QueuedQuoteItem.GetQuoteTime(quote, 110, 47) == this.Target.Time;
            }
        }

        /// <summary>
        /// Both predicates compare symbol type names against Type. IsEndOfDayOfType keeps only EndOfDay
        /// items and IsIntradayOfType only Intraday items, so each item lands in at most one of the two.
        /// </summary>
        private sealed class SymbolCountContext
        {
            public SymbolType Type;

            internal bool IsEndOfDayOfType(QueuedQuoteItem item)
            {
                return item.DataType == DataType.EndOfDay && QueuedQuoteItem.GetSymbolTypeName(item.SymbolType, 703, 733) == QueuedQuoteItem.GetSymbolTypeName(this.Type, 738, 640);
            }

            internal bool IsIntradayOfType(QueuedQuoteItem item)
            {
                return item.DataType == DataType.Intraday && QueuedQuoteItem.GetSymbolTypeName(item.SymbolType, 110, 12) == QueuedQuoteItem.GetSymbolTypeName(this.Type, 685, 719);
            }
        }

        /// <summary>
        /// Form, SymbolTypes and both dictionaries must be set before BuildSymbolLabels runs.
        /// EndOfDayCounts feeds the end-of-day column and IntradayCounts the intraday column, both
        /// keyed by symbol type name.
        /// </summary>
        private sealed class SymbolCountCollector
        {
            public List<SymbolType> SymbolTypes;

            public Dictionary<string, int> EndOfDayCounts;

            public Dictionary<string, int> IntradayCounts;

            public MainForm Form;

            internal void BuildSymbolLabels()
            {
                // Rows are 25 pixels apart, starting at y 100. The columns sit at x 42 and 192 for
                // end-of-day and at x 257 and 407 for intraday. The third type (row 2) is
                // therefore placed at y 150.
                int left = 42;
                int top = 100;
                int row = 0;
                using (List<SymbolType>.Enumerator enumerator = this.SymbolTypes.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SymbolType type = enumerator.Current;
                        // Looks in DataStatusGroup for an existing count label keyed by this type's
                        // name. A hit only gets its text refreshed, so repeated calls update
                        // rather than duplicate. A miss builds a plain name label and a bold count
                        // label for this row.
                        if (global::Helpers.ResourceStrings.HasEodSymbol(type, 703, 733))
                        {
                            Label eodLabel = AmiBrokerFolderForm.FindControls(LoginForm.GetControls(this.Form.DataStatusGroup, 738, 762), global::Helpers.CommonHelper.ConcatThree(AmiBrokerFolderForm.DecodeStringB(248887329), QueuedQuoteItem.GetSymbolTypeName(type, 110, 12), AmiBrokerFolderForm.DecodeStringA(1054844007), 685, 650), true, 169, 201).FirstOrDefault() as Label;
                            if (eodLabel != null)
                            {
                                string countText;
                                // A type absent from EndOfDayCounts shows 0 instead of throwing
                                // KeyNotFoundException.
                                if (!this.EndOfDayCounts.ContainsKey(QueuedQuoteItem.GetSymbolTypeName(type, 987, 953)))
                                {
                                    countText = "0";
                                }
                                else
                                {
                                    countText = this.EndOfDayCounts[QueuedQuoteItem.GetSymbolTypeName(type, 351, 317)].ToString();
                                }
                                global::Helpers.FingerprintRegistry.SetControlNameOrText(eodLabel, countText, 644, 744);
                            }
                            else
                            {
                                Label label = new Label();
                                QueuedQuoteItem.ApplyControlFlag(label, true, 734, 753);
                                QueuedQuoteRequest.SetControlLocation(label, new Point(left, top + row * 25), 563, 561);
                                global::Helpers.FingerprintRegistry.SetControlNameOrText(label, QueuedQuoteItem.GetSymbolName(type, 638, 552), 169, 197);
                                QueuedQuoteRequest.AddControl(LoginForm.GetControls(this.Form.DataStatusGroup, 417, 441), label, 110, 22);
                                label = new Label();
                                // This count label gets the same key the lookup above searches
                                // for, which lets the next call find it.
                                global::Helpers.FingerprintRegistry.SetControlNameOrText(label, global::Helpers.CommonHelper.ConcatThree(AmiBrokerFolderForm.DecodeStringB(248887329), QueuedQuoteItem.GetSymbolTypeName(type, 572, 606), AmiBrokerFolderForm.DecodeStringA(1054844007), 353, 326), 414, 501);
                                QueuedQuoteItem.ApplyControlFlag(label, true, 58, 21);
                                QueuedQuoteRequest.SetControlLocation(label, new Point(left + 150, top + row * 25), 765, 767);
                                string countText;
                                if (!this.EndOfDayCounts.ContainsKey(QueuedQuoteItem.GetSymbolTypeName(type, 130, 224)))
                                {
                                    countText = "0";
                                }
                                else
                                {
                                    countText = this.EndOfDayCounts[QueuedQuoteItem.GetSymbolTypeName(type, 901, 999)].ToString();
                                }
                                global::Helpers.FingerprintRegistry.SetControlNameOrText(label, countText, 825, 853);
                                global::Helpers.ResourceStrings.SetControlFont(label, new Font("Microsoft Sans Serif", 7.8f, FontStyle.Bold, GraphicsUnit.Point, 0), 44, 116);
                                QueuedQuoteRequest.AddControl(LoginForm.GetControls(this.Form.DataStatusGroup, 706, 730), label, 947, 971);
                            }
                        }
                        // The intraday column is handled independently, so a type may show one
                        // column, both or neither.
                        if (global::Helpers.DecompressingHttpHandler.HasIntradayData(type, 853, 809))
                        {
                            Label intradayLabel = AmiBrokerFolderForm.FindControls(LoginForm.GetControls(this.Form.DataStatusGroup, 343, 335), global::Helpers.CommonHelper.ConcatThree(AmiBrokerFolderForm.DecodeStringA(1054844005), QueuedQuoteItem.GetSymbolTypeName(type, 805, 839), AmiBrokerFolderForm.DecodeStringC(785570375), 652, 683), true, 833, 801).FirstOrDefault() as Label;
                            if (intradayLabel != null)
                            {
                                string countText;
                                // A type absent from IntradayCounts shows a fixed fallback text
                                // rather than throwing.
                                if (!this.IntradayCounts.ContainsKey(QueuedQuoteItem.GetSymbolTypeName(type, 546, 576)))
                                {
                                    countText = AmiBrokerFolderForm.DecodeStringD(971963440);
                                }
                                else
                                {
                                    countText = this.IntradayCounts[QueuedQuoteItem.GetSymbolTypeName(type, 360, 266)].ToString();
                                }
                                global::Helpers.FingerprintRegistry.SetControlNameOrText(intradayLabel, countText, 917, 1017);
                            }
                            else
                            {
                                Label label = new Label();
                                label.AutoSize = true;
                                label.Location = new Point(left + 215, top + row * 25);
                                label.Text = type.Name;
                                this.Form.DataStatusGroup.Controls.Add(label);
                                label = new Label();
                                // The name is built from the same kind of pieces the lookup in
                                // this branch searches with, so later calls can find and refresh
                                // this label.
                                label.Name = AmiBrokerFolderForm.DecodeStringD(971963443) + type.Type + AmiBrokerFolderForm.DecodeStringB(248887330);
                                label.AutoSize = true;
                                label.Location = new Point(left + 365, top + row * 25);
                                string countText;
                                if (!this.IntradayCounts.ContainsKey(type.Type))
                                {
                                    countText = AmiBrokerFolderForm.DecodeStringB(248887331);
                                }
                                else
                                {
                                    countText = this.IntradayCounts[type.Type].ToString();
                                }
                                label.Text = countText;
                                label.Font = new Font(CreateEditIndex.DecodeString(1731071283), 7.8f, FontStyle.Bold, GraphicsUnit.Point, 0);
                                this.Form.DataStatusGroup.Controls.Add(label);
                            }
                        }
                        // The row advances for every type, even one that got no labels, which
                        // leaves a blank 25-pixel gap for it.
                        row++;
                    }
                }
            }
        }
    }
}
