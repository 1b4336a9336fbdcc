/*
 * Fetches the subscription status, shows the account details and download progress, and runs two
 * worker loops: one takes queued quote requests and the other writes downloaded quotes into the
 * configured chart data folders. LoadApplicationStatus stores the returned version and expiry in
 * settings, schedules a UI refresh and prompts to renew or buy at most once per session. Both
 * worker loops run until IsRefreshing becomes true and share DownloadStatus, which every reader
 * and writer locks first. While RunUpdateWorkflow writes a symbol it records that symbol in
 * DownloadStatus so UpdateStatusText can show it, and clears it when the writes finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Properties;
using MiriRen.Services;

namespace MiriRen
{
    public partial class MainForm : Syncfusion.Windows.Forms.MetroForm
    {
        private async Task LoadApplicationStatus()
        {
            // A null result leaves the stored settings untouched and skips both prompts, but the
            // UI refresh below still runs.
            SubscribedService e = await AuthService.GetSubscribedService();
            if (e != null)
            {
                // Version and expiry are written and saved together under syncLock, so other code
                // holding that lock never sees one updated without the other.
                lock (this.syncLock)
                {
                    Settings.Default.Version = e.Version;
                    Settings.Default.ExpiredDate = e.ExpiredDate;
                    Settings.Default.Save();
                }
                global::Helpers.FingerprintRegistry.SaveFingerprint(e.Version, e.ExpiredDate);
            }
            this.ScheduleUiRefresh();
            // IsInitialized is set only after a prompt has been shown, so a call where neither
            // branch matches leaves it false and a later call may still prompt.
            if (e == null || this.IsInitialized)
            {
                return;
            }
            // Applies only to paid accounts with a version above zero whose expiry is less than 15
            // days from now. Expiry in 10 days prompts, expiry in 20 days does not, and a date
            // already past also prompts. A null ExpiredDate makes the lifted comparison false.
            if (!e.IsTrial && e.Version > 0 && e.ExpiredDate < DateTime.Now.AddDays(15))
            {
                // Invoke runs the dialog on the form's thread and waits until the user answers, so
                // IsInitialized is set only after the dialog closes.
                this.Invoke((MethodInvoker)(() =>
                {
                    if (MessageBox.Show($"您的帳號將於{e.ExpiredDate.Value:yyyy年MM月dd日}到期。", "帳號即將到期",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) ==
                        DialogResult.Yes)
                    {
                        // Opens the purchase address with the shell's default handler.
                        Process.Start(Settings.Default.PurchaseUrl);
                    }
                }));
                this.IsInitialized = true;
            }
            else if (e.IsTrial)
            {
                // Trial accounts get this purchase prompt whatever their version or date.
                this.Invoke((MethodInvoker)(() =>
                {
                    if (MessageBox.Show($"您的帳號已經於{e.ExpiredDate.Value:yyyy年MM月dd日}過期，請繼續購買服務。", "帳號已過期",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) ==
                        DialogResult.Yes)
                    {
                        Process.Start(Settings.Default.PurchaseUrl);
                    }
                }));
                this.IsInitialized = true;
            }
        }

        /// <summary>
        /// Reads only the locally saved settings, not the server. Going by the code, DelayLabel
        /// shows the user name, TimeLabel the version text and SymbolCountLabel the expiry date.
        /// </summary>
        private void RefreshAccountInfo()
        {
            int version = Settings.Default.Version;
            DateTime? expiredDate = Settings.Default.ExpiredDate;
            this.DelayLabel.Text = Settings.Default.UserName;
            string versionText;
            // Version 0, version 1 and every other value each map to their own label text.
            switch (version)
            {
                case 0:
                    versionText = CreateEditIndex.DecodeString(1731071328);
                    break;
                case 1:
                    versionText = AmiBrokerFolderForm.DecodeStringC(785570329);
                    break;
                default:
                    versionText = AmiBrokerFolderForm.DecodeStringA(1054843942);
                    break;
            }
            this.TimeLabel.Text = versionText;
            // A missing expiry shows fallback text instead of a formatted date.
            this.SymbolCountLabel.Text = expiredDate.HasValue
                ? expiredDate.Value.ToString(AmiBrokerFolderForm.DecodeStringD(971963437))
                : CreateEditIndex.DecodeString(1731071331);
            // ReportLink is visible only for versions below 2.
            this.ReportLink.Visible = version < 2;
        }

        private void ResetUpdateButton()
        {
            this.UpdateMt4Button.Enabled = true;
            this.UpdateMt4Button.Text = "登入帳號";
        }

        /// <summary>
        /// Status is refreshed both before and after the pending downloads, so the labels show the
        /// state on each side of that call.
        /// </summary>
        private void RefreshControls()
        {
            this.RefreshDownloadStatusUi();
            this.DownloadPendingSymbols();
            this.RefreshDownloadStatusUi();
        }

        /// <summary>
        /// The capture button switches to its stop caption but stays disabled along with the other
        /// inputs. EnableControls restores the start caption and re-enables everything.
        /// </summary>
        private void DisableControls()
        {
            this.CaptureButton.Text = "停止擷取";
            this.CaptureButton.Enabled = false;
            this.DataFolderTextBox.Enabled = false;
            this.BrowseDataFolderLink.Enabled = false;
            this.AmiBrokerRadio.Enabled = false;
            this.MetaStockRadio.Enabled = false;
            this.BothPlatformsRadio.Enabled = false;
            this.GroupInFoldersCheckBox.Enabled = false;
            this.SaveSettingsButton.Enabled = false;
        }

        private void EnableControls()
        {
            this.CaptureButton.Text = "啟動擷取";
            this.CaptureButton.Enabled = true;
            this.DataFolderTextBox.Enabled = true;
            this.AmiBrokerRadio.Enabled = true;
            this.MetaStockRadio.Enabled = true;
            this.BothPlatformsRadio.Enabled = true;
            this.GroupInFoldersCheckBox.Enabled = true;
            this.BrowseDataFolderLink.Enabled = true;
            this.SaveSettingsButton.Enabled = true;
        }

        private void UpdateStatusText()
        {
            // Locks the same object as the worker loops, so the symbol and queue fields are read
            // as one consistent state.
            lock (this.DownloadStatus)
            {
                // A null waiting list counts as empty.
                bool hasWork = !string.IsNullOrEmpty(this.DownloadStatus.DownloadingSymbolType)
                    || (this.DownloadStatus.WaitingDownloadSymbolTypes != null
                        && this.DownloadStatus.WaitingDownloadSymbolTypes.Count != 0);
                bool isUpdating = !string.IsNullOrEmpty(this.DownloadStatus.UpdatingSymbol);
                // A symbol being written takes priority over the general busy text, and with no
                // work at all the label is cleared.
                if (isUpdating)
                {
                    this.ProgressStatusLabel.Text = AmiBrokerFolderForm.DecodeStringD(971963499) + this.DownloadStatus.UpdatingSymbol;
                }
                else if (hasWork)
                {
                    this.ProgressStatusLabel.Text = AmiBrokerFolderForm.DecodeStringA(1054843943);
                }
                else
                {
                    this.ProgressStatusLabel.Text = string.Empty;
                }
            }
        }

        private void ProcessPendingRequests()
        {
            // Each pass snapshots and empties the queue under its monitor, then handles the
            // requests outside the lock, so producers can keep enqueuing while requests are
            // processed.
            while (!this.IsRefreshing)
            {
                object syncRootObject = this.QueuedRequests;
                bool lockTaken = false;
                List<QueuedQuoteRequest> list;
                try
                {
                    // The flag becomes true only if the lock is actually taken, so the finally
                    // block releases only a lock this thread holds.
                    Monitor.Enter(syncRootObject, ref lockTaken);
                    list = this.QueuedRequests.ToList<QueuedQuoteRequest>();
                    this.QueuedRequests.Clear();
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(syncRootObject);
                    }
                }
                foreach (QueuedQuoteRequest item in list)
                {
                    this.ProcessQuoteRequest(item);
                }
                // Polls every 100 ms until IsRefreshing is set.
                Thread.Sleep(100);
            }
        }

        private void RunUpdateWorkflow()
        {
            // The two writers are created once and reused on every pass, and each pass wraps them
            // in a new context.
            DataWriterHolder writers = new DataWriterHolder();
            writers.Writer = new MLDataWriter(Path.Combine(this.dataFolder, CreateEditIndex.DecodeString(1731071275)));
            writers.AmiManager = new AmiDataManager(Path.Combine(this.dataFolder, AmiBrokerFolderForm.DecodeStringD(971963429)));
            while (!this.IsRefreshing)
            {
                // Work proceeds only when ValidateDataFolder(true) returns null. Otherwise the loop
                // sleeps 500 ms and checks again.
                bool ready = this.ValidateDataFolder(true) == null;
                if (ready)
                {
                    QuoteSaveContext context = new QuoteSaveContext();
                    context.Writers = writers;
                    // Base directories are reapplied to both writers on every pass before an item
                    // is taken.
                    global::Helpers.DecompressingHttpHandler.ApplyBaseDirectory(context.Writers.Writer,
                        Path.Combine(this.dataFolder, AmiBrokerFolderForm.DecodeStringA(1054844009)), 753, 680);
                    AuthService.SetBaseDirectory(context.Writers.AmiManager,
                        Path.Combine(this.dataFolder, AmiBrokerFolderForm.DecodeStringC(785570331)), 174, 242);
                    // A null item means nothing is queued, so control falls through to the sleep.
                    context.Item = this.DequeueNextQuoteItem();
                    if (context.Item != null)
                    {
                        // An item with no quotes, or with both outputs turned off, skips writing
                        // but still flushes the cache and loops at once.
                        if (context.Item.Quotes != null && context.Item.Quotes.Count > 0
                            && (Settings.Default.UpdateMetaStock || Settings.Default.UpdateAmiBroker))
                        {
                            lock (this.DownloadStatus)
                            {
                                this.DownloadStatus.UpdatingSymbol = global::Helpers.Program.GetDisplayText(context.Item.Symbol, 395, 428);
                            }
                            this.RefreshDownloadStatusUi();
                            List<Task> tasks = new List<Task>();
                            if (Settings.Default.UpdateMetaStock)
                            {
                                // The two outputs are written in parallel, and WaitAll holds the
                                // loop until every started write ends.
                                tasks.Add(Task.Run(new Action(context.SaveQuotes)));
                            }
                            if (Settings.Default.UpdateAmiBroker)
                            {
                                tasks.Add(Task.Run(new Action(context.WriteData)));
                            }
                            if (tasks.Count > 0)
                            {
                                Task.WaitAll(tasks.ToArray());
                            }
                            lock (this.DownloadStatus)
                            {
                                // The field is cleared only if it still names this symbol, so a
                                // value set elsewhere in the meantime is kept.
                                if (this.DownloadStatus.UpdatingSymbol == global::Helpers.Program.GetDisplayText(context.Item.Symbol, 773, 802))
                                {
                                    this.DownloadStatus.UpdatingSymbol = null;
                                }
                            }
                            this.RefreshDownloadStatusUi();
                            // The list is known to be non-empty from the check above, and only its
                            // newest quote is recorded for the symbol.
                            Quote lastQuote = context.Item.Quotes[context.Item.Quotes.Count - 1];
                            this.AddOrUpdateQuote(context.Item.Symbol, context.Item.DataType, lastQuote);
                        }
                        this.SaveLastAdjustedDates();
                        // Skipping the sleep lets a backlog of items drain without delay.
                        continue;
                    }
                }
                Thread.Sleep(500);
            }
        }

        private void RepopulateSymbolTree()
        {
            // The node tag must be an object array holding the symbol type at index 1 and the data
            // type at index 2.
            object[] tag = (object[])this.symbolTree.SelectedNode.Tag;
            SymbolType symbolType = (SymbolType)tag[1];
            DataType dataType = (DataType)tag[2];
            this.PopulateSymbolTree(symbolType, dataType);
        }

        private void OnCalculationComplete()
        {
            this.ShowCalculationComplete();
        }
    }
}
