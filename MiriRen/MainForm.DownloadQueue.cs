/*
 * Keeps a shared queue of downloaded quote batches per symbol and runs the downloads that fill it.
 * A download worker walks every historical and intraday job for each symbol type, moving failed
 * jobs to the back of its list, and each result with quotes is wrapped as a request and added to
 * QueuedRequests. ProcessQuoteRequest later merges a request into QueuedItems by symbol type, data
 * type and symbol name. DequeueNextQuoteItem hands out one item at a time, ranked by the waiting
 * list in DownloadStatus. Each shared collection is read or changed only under its own lock, and
 * SaveLastAdjustedDates saves pending timestamps only once QueuedItems is empty.
 */
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Services;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Newtonsoft.Json;
using Syncfusion.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiriRen
{
    public partial class MainForm
    {
        #region Queued quote

        /// <summary>
        /// Removes and returns the best queued item, or null when the queue is empty or every item
        /// is filtered out.
        /// </summary>
        private QueuedQuoteItem DequeueNextQuoteItem()
        {
            QueuedQuoteItem queuedQuoteItem = null;

            string downloadingSymbolType;
            List<string> waitingDownloadSymbolTypes;

            // Both values are copied under the DownloadStatus lock and the lock is released before
            // QueuedItems is locked, so the two locks are never held together here.
            lock (DownloadStatus)
            {
                downloadingSymbolType = DownloadStatus.DownloadingSymbolType;
                // ToList takes a snapshot, so the sort below reads a private copy and not the
                // shared list.
                waitingDownloadSymbolTypes = DownloadStatus.WaitingDownloadSymbolTypes.ToList();
            }

            lock (QueuedItems)
            {
                if (QueuedItems.Count == 0)
                {
                    return null;
                }

                // Skips items whose symbol type name and data type make the DownloadingSymbolType
                // key, then orders by position in the waiting list. IndexOf returns -1 for names
                // not in that list, so such items sort before waiting ones. Ties are broken by the
                // DataType enum value.
                queuedQuoteItem = QueuedItems.Where(q => string.Concat(q.SymbolType.Name, " ", q.DataType.ToString()) != downloadingSymbolType)
                                             .OrderBy(q => waitingDownloadSymbolTypes.IndexOf(q.SymbolType.Name))
                                             .ThenBy(q => q.DataType)
                                             .FirstOrDefault();

                if (queuedQuoteItem == null)
                {
                    return null;
                }

                QueuedItems.Remove(queuedQuoteItem);
            }

            return queuedQuoteItem;
        }

        private void EnqueueQuoteRequest(QueuedQuoteRequest queuedQuoteRequest)
        {
            lock (QueuedRequests)
            {
                QueuedRequests.Add(queuedQuoteRequest);
            }
        }

        /// <summary>
        /// Merges each symbol's quotes from the request into QueuedItems, creating a new item for a
        /// symbol that has none yet.
        /// </summary>
        private void ProcessQuoteRequest(QueuedQuoteRequest queuedQuoteRequest)
        {
            lock (QueuedItems)
            {
                foreach (string symbol in queuedQuoteRequest.Quotes.Keys)
                {
                    // At most one queued item is expected per symbol type, data type and symbol
                    // name, and this lookup finds it.
                    QueuedQuoteItem queuedQuoteItem = QueuedItems.Where(q => q.SymbolType == queuedQuoteRequest.SymbolType &&
                                                                             q.DataType == queuedQuoteRequest.DataType &&
                                                                             q.Symbol.Name == symbol)
                                                                 .FirstOrDefault();

                    SymbolItem symbolItem = FindSymbolItem(symbol, queuedQuoteRequest.SymbolType.Name);

                    // Quotes for a symbol that FindSymbolItem cannot resolve are dropped without
                    // being queued.
                    if (symbolItem == null)
                    {
                        continue;
                    }

                    if (queuedQuoteItem == null)
                    {
                        // The new item takes the request's own quote list as its Quotes, not a
                        // copy, and Append copies the request's Overwrite flag.
                        queuedQuoteItem = new QueuedQuoteItem()
                        {
                            Append = queuedQuoteRequest.Overwrite,
                            DataType = queuedQuoteRequest.DataType,
                            Symbol = symbolItem,
                            SymbolType = queuedQuoteRequest.SymbolType,
                            Quotes = queuedQuoteRequest.Quotes[symbol]
                        };

                        QueuedItems.Add(queuedQuoteItem);
                        continue;
                    }

                    // With Overwrite, incoming quotes win: for existing 10:00 and 10:01 and
                    // incoming 10:01 and 10:02, the old 10:01 is removed and the result holds the
                    // old 10:00 plus the new 10:01 and 10:02.
                    if (queuedQuoteRequest.Overwrite)
                    {
                        queuedQuoteItem.Quotes.RemoveAll(q =>
                        {
                            return queuedQuoteRequest.Quotes[symbol].Select(qq => qq.DateTime)
                                                   .Contains(q.DateTime);
                        });

                        queuedQuoteItem.Quotes.AddRange(queuedQuoteRequest.Quotes[symbol]);
                    }
                    else
                    {
                        // Without Overwrite, queued quotes win: incoming quotes whose DateTime is
                        // already queued are removed from the request's list before the rest are
                        // appended.
                        queuedQuoteRequest.Quotes[symbol].RemoveAll(q =>
                        {
                            return queuedQuoteItem.Quotes.Select(qq => qq.DateTime)
                                                   .Contains(q.DateTime);
                        });

                        queuedQuoteItem.Quotes.AddRange(queuedQuoteRequest.Quotes[symbol]);
                        queuedQuoteItem.Append = false;
                    }

                    // Rebuilds the list ordered by DataType, then DateTime, so quotes appended
                    // above fall back into time order.
                    queuedQuoteItem.Quotes = queuedQuoteItem.Quotes.OrderBy(q => q.DataType)
                                                            .ThenBy(q => q.DateTime)
                                                            .ToList();
                }
            }
        }
        #endregion

        #region Quote downloader

        /// <summary>
        /// Rebuilds the waiting list from the symbol types without parents, names with Order 1 first, then
        /// Order 2. Types with any other Order are left out, and each group keeps the order
        /// GetSymbolTypesWithoutParents returned.
        /// </summary>
        private void RefreshWaitingSymbolTypes()
        {
            List<SymbolType> symbolTypes = GetSymbolTypesWithoutParents();

            lock (DownloadStatus)
            {
                DownloadStatus.WaitingDownloadSymbolTypes.Clear();

                DownloadStatus.WaitingDownloadSymbolTypes.AddRange(symbolTypes.Where(s => s.Order == 1)
                                                                              .Select(s => s.Name)
                                                                              .ToList());

                DownloadStatus.WaitingDownloadSymbolTypes.AddRange(symbolTypes.Where(s => s.Order == 2)
                                                                              .Select(s => s.Name)
                                                                              .ToList());
            }
            // RefreshControls runs on its own background thread after the lock is released, so
            // this method does not wait for it, and the thread does not keep the process alive on
            // exit.
            Thread thread = new Thread(RefreshControls)
            {
                IsBackground = true
            };

            thread.Start();
        }

        private void StartBackgroundDownloads()
        {
            // The task is not awaited, so this returns at once and any exception from
            // LoadSubscriptionAsync is not observed here.
            Task.Run(() => LoadSubscriptionAsync());
        }

        /// <summary>
        /// Runs every download job one at a time, with controls disabled until all of them have
        /// succeeded.
        /// </summary>
        private void DownloadPendingSymbols()
        {
            if (!HasSymbolTypes())
            {
                // Invoke runs the label update on the UI thread and blocks until it is done.
                Invoke(new MethodInvoker(() => { lblPairQuotes.Text = "Downloader is not working!"; }));
                return;
            }

            Invoke(new MethodInvoker(DisableControls));

            List<SymbolType> waitingDownloadSymbolTypes = GetSymbolTypesWithoutParents();
            List<QueuedDownload> downloadsSymbolType = new List<QueuedDownload>();

            // Each symbol type adds a historical job, an intraday job, both or neither, depending
            // on its flags.
            foreach (SymbolType symbolType in waitingDownloadSymbolTypes)
            {
                if (symbolType.IsHistoricalQuote)
                {
                    downloadsSymbolType.Add(new QueuedDownload()
                    {
                        SymbolType = symbolType,
                        DataType = DataType.Historical
                    });
                }

                if (symbolType.IsIntradayQuote)
                {
                    downloadsSymbolType.Add(new QueuedDownload()
                    {
                        SymbolType = symbolType,
                        DataType = DataType.Intraday
                    });
                }
            }

            // A failed job is added again at the end before the head is removed: jobs A, B, C with
            // A failing become B, C, A, tried again after a pause. The loop ends only when every
            // job has succeeded.
            while (downloadsSymbolType.Count > 0)
            {
                QueuedDownload queuedDownload = downloadsSymbolType[0];
                Dictionary<string, Quote> symbolQuotes = GetLastQuotesBySymbol(queuedDownload.SymbolType, queuedDownload.DataType);

                if (TryDownloadSymbol(queuedDownload.SymbolType, queuedDownload.DataType, symbolQuotes) == false)
                {
                    downloadsSymbolType.Add(queuedDownload);
                    Thread.Sleep(3000);
                }

                downloadsSymbolType.RemoveAt(0);
            }

            // Reached only after the job list is empty.
            base.Invoke(new MethodInvoker(EnableControls));
        }

        private void RefreshDownloadStatusUi()
        {
            Invoke(new MethodInvoker(UpdateStatusText));
        }

        /// <summary>
        /// Saves the cached timestamps for each symbol, but only while no quote items are queued.
        /// </summary>
        private void SaveLastAdjustedDates()
        {
            bool isQueueEmpty = false;

            lock (QueuedItems)
            {
                // isQueueEmpty is true only when QueuedItems is empty at the time of this check.
                isQueueEmpty = QueuedItems.Count == 0;
            }

            if (!isQueueEmpty)
            {
                return;
            }

            lock (LastTimestamps)
            {
                if (LastTimestamps.Count > 0)
                {
                    // Iterates over a copy of the keys because entries are removed inside the
                    // loop, and removing from a Dictionary while enumerating its keys throws.
                    foreach (string symbol in LastTimestamps.Keys.ToList())
                    {
                        SymbolType symbolType = FindSymbolType(symbol);

                        if (symbolType == null)
                        {
                            // Symbols with no known symbol type stay in LastTimestamps and are
                            // tried again on the next flush.
                            continue;
                        }

                        SetLastAdjustedDate(symbolType, LastTimestamps[symbol]);

                        LastTimestamps.Remove(symbol);
                    }
                }
            }
        }

        /// <summary>
        /// Downloads one symbol type and data type, queues any quotes returned, and returns false
        /// only when there are no symbol types or the service call throws.
        /// </summary>
        private bool TryDownloadSymbol(SymbolType symbolType, DataType dataType, Dictionary<string, Quote> symbolQuotes)
        {
            if (!HasSymbolTypes())
            {
                return false;
            }

            QuoteRequest quoteRequest = new QuoteRequest();

            quoteRequest.SymbolType = symbolType.Name;
            quoteRequest.SymbolStartQuotes = symbolQuotes;
            // Forms the key used in DownloadStatus, for example "Forex Historical" for type Forex
            // and historical data.
            string downloadingSymbolType = string.Concat(symbolType.Name, " ", dataType.ToString());

            bool status = true;

            lock (DownloadStatus)
            {
                DownloadStatus.DownloadingSymbolType = downloadingSymbolType;
            }

            FindSymbolItems(symbolType.Name);

            Dictionary<string, List<Quote>> quotes = null;

            // A data type other than Historical or Intraday leaves quotes null, and the call still
            // counts as a success.
            try
            {
                if (dataType == DataType.Historical)
                {
                    quotes = MarketService.GetHistoricalQuotes(quoteRequest);
                }

                if (dataType == DataType.Intraday)
                {
                    quotes = MarketService.GetIntradayQuotes(quoteRequest);
                }
            }
            catch
            {
                // Any exception from the service counts as a failure, and quotes stays null.
                status = false;   
            }

            lock (DownloadStatus)
            {
                // Cleared whether the call succeeded or not.
                DownloadStatus.DownloadingSymbolType = null;

                if (quotes != null)
                {
                    if (quotes.Count > 0)
                    {
                        QueuedQuoteRequest queuedQuoteRequest = new QueuedQuoteRequest
                        {
                            DataType = dataType,
                            Overwrite = false,
                            Quotes = quotes,
                            SymbolType = symbolType
                        };

                        // EnqueueQuoteRequest takes the QueuedRequests lock while DownloadStatus
                        // is still locked, so other code must not take these two locks in the
                        // reverse order. With Overwrite false, quotes already queued for the same
                        // timestamp are kept when the request is merged.
                        EnqueueQuoteRequest(queuedQuoteRequest);
                    }
                }

                // Only a successful call removes the type's name from the waiting list, so a failed
                // type stays there for the retry.
                if (status)
                {
                    if (DownloadStatus.WaitingDownloadSymbolTypes.Contains(symbolType.Name))
                    {
                        DownloadStatus.WaitingDownloadSymbolTypes.Remove(symbolType.Name);
                    }
                }
            }
            return status;
        }
        #endregion
    }
}
