/*
 * Checks the user's login and phone number, requests a trial, and keeps quote data fresh through
 * background loops. ConfirmAndSync checks the login via the phone-number lookup and asks for a
 * number when none is confirmed. It then requests a trial and, if that succeeds, runs startup work
 * and a one-time queue pass. ConnectQuoteServiceAsync drains the queue and loads the cache, then
 * hooks quote-service events to this form before connecting and starts the ongoing loops. The
 * loops run until IsRefreshing is true, except autosave, which never stops.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using MiriRen.Services;
using MiriRen.Entities;
using MiriRen.Models;

namespace MiriRen
{
    public partial class MainForm : MetroForm
    {
        private async void ConfirmAndSync(object sender, EventArgs e)
        {
            // The link is turned off while the check runs; the early return on a failed login and
            // the end of the method both turn it back on.
            QueuedQuoteItem.ApplyControlFlag(this.ReportLink, false, 247, 217);
            PhoneNumberResult phone = await AuthService.GetPhoneNumber();
            if (!LoginResult.IsSuccessful(phone, 135, 222))
            {
                MessageBox.Show("Anda belum login, atau login di perangkat lain. Silahkan login ulang.",
                    "Login", MessageBoxButtons.OK, MessageBoxIcon.Error);
                QueuedQuoteItem.ApplyControlFlag(this.ReportLink, true, 828, 786);
                return;
            }

            // Both tests must pass; if the dialog returns OK, the flow goes on without reading the
            // number again.
            bool hasPhone = !LoginForm.IsValidPath(global::Helpers.UpdateRunner.GetPhoneNumber(phone, 262, 336), 420, 413)
                && AmiBrokerFolderForm.IsConfirmed(phone, 777, 769);
            if (!hasPhone)
            {
                AddPhoneNumberForm addPhoneNumberForm = new AddPhoneNumberForm();
                if (DialogResult.OK == addPhoneNumberForm.ShowDialog())
                {
                    hasPhone = true;
                }
            }

            if (hasPhone)
            {
                TrialContext trialContext = new TrialContext();
                trialContext.Form = this;
                trialContext.TrialResult = await AuthService.RequestTrial();
                // TrialContext carries the form and the trial result into the parameterless
                // delegate that InvokeOnControl runs.
                global::Helpers.Program.InvokeOnControl(this, new MethodInvoker(trialContext.ShowTrialStatus), 309, 281);
                if (global::Helpers.ResourceStrings.IsTrialRequestSucceeded(trialContext.TrialResult, 285, 359))
                {
                    await this.RunStartupAsync();
                    if (!LoginForm.IsValidPath(this.ValidateDataFolder(true), 279, 302))
                    {
                        // IsBusy is set only around the one-time queue pass and cleared once its
                        // follow-up steps finish.
                        this.IsBusy = true;
                        await this.ProcessQuoteQueueAsync();
                        this.ClearQueuedItems();
                        this.RefreshWaitingSymbolTypes();
                        this.IsBusy = false;
                    }
                }
            }

            this.ReportLink.Enabled = true;
        }

        private async Task RunPeriodicSyncAsync()
        {
            // IsRefreshing is checked only between passes; each pass ends with a 600000 ms (ten
            // minute) wait.
            while (!this.IsRefreshing)
            {
                await this.ProcessQuoteQueueAsync();
                await this.StartBackgroundAsync();
                await this.RunStartupAsync();
                await Task.Delay(600000);
            }
        }

        private async Task RefreshQueueCountsAsync()
        {
            while (!this.IsRefreshing)
            {
                // Counts are refreshed once a second until IsRefreshing becomes true.
                this.CountQuotesBySymbolType();
                await Task.Delay(1000);
            }
        }

        private async Task ConnectQuoteServiceAsync()
        {
            await this.ProcessQuoteQueueAsync();
            this.LoadQuoteCache();
            if (this.ValidateDataFolder(true) == null)
            {
                this.RefreshWaitingSymbolTypes();
            }

            // Handlers are attached before Connect so that events raised while connecting reach
            // this form; calling this method twice attaches them twice.
            QuoteService.RecoveryRequired += this.RefreshDownloadStatus;
            QuoteService.QuoteChanged += this.QueueDailyQuotes;
            QuoteService.IntradayQuoteChanged += this.QueueIntradayQuotes;
            QuoteService.StateChanged += this.ShowStatusMessage;

            await QuoteService.Connect();

            this.StartBackgroundDownloads();
            this.ReloadData();
            this.StartSymbolTypeRefresh();
            // The task is not awaited, so this method returns while the loop keeps running.
            Task.Run(new Func<Task>(this.RefreshQueueCountsAsync));
            this.RunInBackground();
        }

        private async Task AutoSaveQuoteCacheAsync()
        {
            while (true)
            {
                // The first save happens ten seconds after start, then every ten seconds.
                await Task.Delay(10000);
                this.SaveQuoteCache();
            }
        }
    }
}
