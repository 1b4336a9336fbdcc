/*
 * Counts queued historical and intraday items for each symbol type while holding the QueuedItems
 * lock, then writes the counts into the symbol list view on the UI thread. The list view is
 * updated only after the lock is released.
 */
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MiriRen
{
    public partial class MainForm
    {
        #region Pair listing

        private void CountQuotesBySymbolType()
        {
            Dictionary<string, int> historicalCounts = new Dictionary<string, int>();
            Dictionary<string, int> intradayCounts = new Dictionary<string, int>();

            List<SymbolType> symbolTypes = GetSymbolTypesWithoutParents();

            // Same lock object as ClearQueuedItems, so a reset can't empty the list mid-count.
            lock (QueuedItems)
            {
                foreach (SymbolType symbolType in symbolTypes)
                {
                    if (symbolType.IsHistoricalQuote)
                    {
                        // Add throws if two symbol types share a Name.
                        historicalCounts.Add(symbolType.Name,
                                             QueuedItems.Where(q => q.SymbolType == symbolType && q.DataType == DataType.Historical)
                                                        .Count());
                    }

                    if (symbolType.IsIntradayQuote)
                    {
                        intradayCounts.Add(symbolType.Name,
                                                 QueuedItems.Where(q => q.SymbolType == symbolType && q.DataType == DataType.Intraday)
                                                            .Count());
                    }
                }
            }

            // Invoke blocks the calling thread until the UI thread has run the update.
            Invoke(new MethodInvoker(delegate ()
            {
                foreach (ListViewItem item in lvSymbols.Items)
                {
                    // Rows whose text matches no counted name show "0". Example: "Forex" with 3
                    // queued historical items shows "3". Find(...)[0] throws if the sub-item key
                    // is missing.
                    item.SubItems.Find("quoteNumber",true)[0].Text = historicalCounts.ContainsKey(item.Text) ? historicalCounts[item.Text].ToString() : "0";
                    item.SubItems.Find("ticklyQuoteNumber", true)[0].Text = intradayCounts.ContainsKey(item.Text) ? intradayCounts[item.Text].ToString() : "0";
                }
            }));
        }
        #endregion
    }
}
