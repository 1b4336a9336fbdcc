/*
 * Queues downloaded quotes for the export and keeps a saved cache of the latest quote and last
 * adjustment date per symbol type. Both queue methods group quotes by calendar day before handing
 * them to EnqueueQuoteRequest, and both stop early while IsBusy is set. Quote and adjustment state
 * lives in the shared dataStatus object, guarded by syncLock and written through
 * DataStore.SaveDataStatus after each change, with QuoteCache as its in-memory copy.
 * ConfirmAndReloadData sets IsBusy while it clears the queue and the cache, so queueing and saving are
 * skipped during a reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Models;
using MiriRen.Properties;
using Helpers;
using Syncfusion.Windows.Forms;

namespace MiriRen
{
    public partial class MainForm : MetroForm
    {
        private void QueueIntradayQuotes(string symbolTypeName, Quote[] quotes)
        {
            // Returns when LoginForm.IsValidPath reports true for dataFolder.
            if (LoginForm.IsValidPath(dataFolder, 366, 343)) return;

            if (IsBusy) return;

            var symbolType = FindSymbolType(symbolTypeName);

            if (symbolType == null) return;

            // Quotes are grouped by q.Date.Date, which drops the time of day. For example, quotes
            // at 09:30 and 16:00 on one day and one quote on the next give two entries, holding 2
            // and 1 quotes in their original order. An empty array still queues a request with an
            // empty dictionary. If Levels.DateFormats["D"] formats two days to the same text,
            // ToDictionary throws.
            this.EnqueueQuoteRequest(new QueuedQuoteRequest
            {
                DataType = DataType.Intraday,
                Overwrite = true,
                Quotes = quotes
                .GroupBy(q => q.Date.Date).Select(r => r)
                .ToDictionary(q => q.Key.ToString(Levels.DateFormats["D"]), q => q.ToList()),
                SymbolType = symbolType
            });
        }

        private void QueueDailyQuotes(string symbolTypeName, Quote[] quotes)
        {
            if (LoginForm.IsValidPath(dataFolder, 987, 994)) return;

            if (IsBusy) return;

            // Each quote is changed in place before the symbol type is looked up, so the caller's
            // quotes are altered even when the method later returns without queueing.
            foreach (var quote in quotes)
            {
                LoginResult.SetQuoteTime(quote, 0, 67, 18);
            }

            var symbolType = FindSymbolType(symbolTypeName);

            if (symbolType == null) return;

            this.EnqueueQuoteRequest(new QueuedQuoteRequest
            {
                DataType = DataType.Eod,
                Overwrite = true,
                Quotes = quotes
                .GroupBy(q => q.Date.Date).Select(r => r)
                .ToDictionary(q => q.Key.ToString(Levels.DateFormats["D"]), q => q.ToList()),
                SymbolType = symbolType
            });
        }

        private void ClearQueuedItems()
        {
            // Locks the list itself, so other code that clears or reads it must lock the same
            // object.
            lock (QueuedItems)
            {
                QueuedItems.Clear();
            }
        }

        private void ResetQuoteCache()
        {
            // The in-memory cache is cleared even when no dataStatus exists. In that case nothing
            // is saved.
            QuoteCache.Clear();

            lock (syncLock)
            {
                if (dataStatus == null)
                    return;

                dataStatus.LastUpdated = new Dictionary<string, Quote>();

                DataStore.SaveDataStatus(dataStatus);
            }
        }

        private void LoadQuoteCache()
        {
            lock (syncLock)
            {
                if (dataStatus == null || dataStatus.LastUpdated == null)
                    QuoteCache = new System.Collections.Concurrent.ConcurrentDictionary<string, Quote>();
                else
                    QuoteCache = new System.Collections.Concurrent.ConcurrentDictionary<string, Quote>(dataStatus.LastUpdated);
            }
        }

        private void SaveQuoteCache()
        {
            // Saving is skipped while IsBusy is set, for example during a reset from
            // ConfirmAndReloadData.
            if (IsBusy)
                return;

            lock (syncLock)
            {
                if (dataStatus == null)
                    dataStatus = new DataStatus();

                // The concurrent cache is copied into a plain dictionary, so the saved state
                // doesn't change if the cache is updated afterwards.
                dataStatus.LastUpdated = QuoteCache.ToDictionary(k => k.Key, v => v.Value);

                DataStore.SaveDataStatus(dataStatus);
            }
        }

        private void RunInBackground()
        {
            // The task is not awaited, so its result and any exception are not observed here.
            Task.Run(() => DownloadSymbolsAsync());
        }

        private void AddOrUpdateQuote(SymbolItem symbol, DataType dataType, Quote quote)
        {
            // Builds the cache key by joining five strings. GetLastQuotesBySymbol rebuilds the
            // leading part as its prefix, so the two key layouts must stay in step.
            var key = string.Concat(new string[]
            {
                dataType.ToString(CreateEditIndex.DecodeString(1731071269)),
                AmiBrokerFolderForm.DecodeStringC(785570374),
                LoginResult.GetItemType(symbol, 537, 625),
                CreateEditIndex.DecodeString(1731071268),
                Helpers.Program.GetDisplayText(symbol, 462, 489)
            });

            // The newest quote always replaces any earlier one under the same key.
            QuoteCache.AddOrUpdate(key, quote, (k, v) => quote);
        }

        private Dictionary<string, Quote> GetLastQuotesBySymbol(SymbolType symbolType, DataType dataType)
        {
            var prefix = string.Concat(
                dataType.ToString(AmiBrokerFolderForm.DecodeStringC(785570384)),
                AmiBrokerFolderForm.DecodeStringC(785570374),
                QueuedQuoteItem.GetSymbolTypeName(symbolType, 675, 705),
                AmiBrokerFolderForm.DecodeStringB(248887337));

            var subset = new Dictionary<string, Quote>();

            // Takes a snapshot of the keys, so entries added during the loop are ignored. The
            // prefix is stripped, so the returned dictionary is keyed by the key's remainder.
            var symbolKeys = QuoteCache.Keys.ToList()
                .Where(s => s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(s => s.Substring(prefix.Length))
                .ToList();

            foreach (var key in symbolKeys)
            {
                Quote value;
                // The lookup rebuilds the key with prefix's own casing. A key that matched only
                // case-insensitively, or that was removed after the snapshot, is left out.
                if (QuoteCache.TryGetValue(string.Concat(prefix, key), out value))
                {
                    subset.Add(key, value);
                }
            }

            return subset;
        }

        private void SetLastAdjustedDate(SymbolType symbolType, long adjustedDate)
        {
            lock (syncLock)
            {
                if (dataStatus == null)
                    dataStatus = new DataStatus();

                if (dataStatus.LastAdjustedDate == null)
                    dataStatus.LastAdjustedDate = new Dictionary<string, long>();

                // Adds the date or overwrites the existing one, then saves the whole status on
                // every call.
                if (!dataStatus.LastAdjustedDate.ContainsKey(QueuedQuoteItem.GetSymbolTypeName(symbolType, 650, 744)))
                    dataStatus.LastAdjustedDate.Add(QueuedQuoteItem.GetSymbolTypeName(symbolType, 756, 662), adjustedDate);
                else
                    dataStatus.LastAdjustedDate[QueuedQuoteItem.GetSymbolTypeName(symbolType, 723, 689)] = adjustedDate;

                DataStore.SaveDataStatus(dataStatus);
            }
        }

        private long? GetLastAdjustedDate(SymbolType symbolType)
        {
            lock (syncLock)
            {
                if (dataStatus == null)
                    return null;

                if (dataStatus.LastAdjustedDate == null)
                    return null;

                // Returns null when no status, no date map, or no entry for this symbol type
                // exists.
                return dataStatus.LastAdjustedDate.ContainsKey(QueuedQuoteItem.GetSymbolTypeName(symbolType, 127, 29)) ? 
                        dataStatus.LastAdjustedDate[QueuedQuoteItem.GetSymbolTypeName(symbolType, 798, 892)] :
                        (long?) null;
            }
        }

        private void RestoreWindow()
        {
            // Show must come before restoring the state. A window hidden while minimized would
            // otherwise reappear still minimized.
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        private void HideWhenMinimized(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                // Once hidden, the window is brought back only through RestoreWindow.
                this.Hide();
            }
        }

        private void InitializeForm(object Sender, EventArgs Args)
        {
            FingerprintRegistry.SetControlNameOrText(SoftwareVersionLabel,
                string.Concat(CreateEditIndex.DecodeString(1731071271), Settings.Default.SoftwareVersionCode), 914, 1022);

            var today = PluginUpdater.GetToday(972, 1002);
            // ToDateBox gets today's date and FromDateBox the date one month earlier, each with its
            // own format.
            ToDateBox.Text = today.ToString(AmiBrokerFolderForm.DecodeStringB(248887338));

            var monthAgo = PluginUpdater.GetToday(350, 376).AddMonths(-1);
            FromDateBox.Text = monthAgo.ToString(AmiBrokerFolderForm.DecodeStringD(971963437));

            // Status and indexes are loaded before LoadSettings and the grid refresh, which come
            // after them in this method.
            dataStatus = DataStore.LoadDataStatus();

            customIndexes = DataStore.LoadIndexes();

            LoadSettings();

            RefreshIndexGrid();

            ScheduleUiRefresh();

            // Handlers are attached only after the fields above are filled, so those initial
            // changes don't raise OnSettingsChanged.
            DataFolderTextBox.TextChanged += OnSettingsChanged;
            AmiBrokerRadio.CheckedChanged += OnSettingsChanged;
            MetaStockRadio.CheckedChanged += OnSettingsChanged;
            BothPlatformsRadio.CheckedChanged += OnSettingsChanged;
            GroupInFoldersCheckBox.CheckedChanged += OnSettingsChanged;

            StartQuoteRefresh();

            UpdateRunner.StartUpdateCheck();
        }

        private void MarkExiting(object Sender, FormClosingEventArgs Args)
        {
            this.IsRefreshing = true;
        }

        private void HandleFormClosed(object Sender, FormClosedEventArgs Args)
        {
            // Disposing the tray icon removes it from the notification area once the form has
            // closed.
            TrayIcon.Dispose();
        }

        private void HandleTrayOpen(object Sender, EventArgs Args)
        {
            RestoreWindow();
        }

        private void HandleTrayMenuClick(object Sender, ToolStripItemClickedEventArgs Args)
        {
            // In code, ExitMenuItem exits the application and RestoreMenuItem restores the window.
            if (Args.ClickedItem == ExitMenuItem)
            {
                UpdateForm.ExitApplication(0, 998, 1011);

                return;
            }

            if (Args.ClickedItem == RestoreMenuItem)
            {
                RestoreWindow();

                return;
            }
        }

        private void OpenPurchasePage(object Sender, LinkLabelLinkClickedEventArgs Args)
        {
            Process.Start(Settings.Default.PurchaseUrl);
        }

        private void ConfirmAndReloadData(object sender, EventArgs e)
        {
            // Unlike the queue methods, this returns when IsValidPath reports false.
            if (!LoginForm.IsValidPath(ValidateDataFolder(false), 746, 723))
                return;

            // Anything other than Yes leaves the queue and the cache untouched.
            if (DialogResult.Yes !=
                ResourceStrings.ShowMessage(CreateEditIndex.DecodeString(1731071270),
                                CreateEditIndex.DecodeString(1731071321),
                                MessageBoxButtons.YesNo, 118, 20))
            {
                return;
            }

            IsBusy = true;

            // The queue is emptied before the cache is reset, with IsBusy set for the whole
            // sequence.
            ClearQueuedItems();

            ResetQuoteCache();

            RefreshWaitingSymbolTypes();

            IsBusy = false;
        }
    }
}
