/*
 * Downloads adjusted daily quotes for one symbol type and passes them to the form's quote
 * processing, and defines small context classes whose methods save quotes, recalculate indexes,
 * remove an index symbol, update plugins and scripts, and report a trial request. The download
 * method uses DownloadStatus as a shared flag under a lock. It refuses to start while another
 * symbol type is downloading or queued, sets its own marker, and clears the marker when it is
 * done. The context classes hold the form and their inputs as fields, so their methods can be
 * passed as parameterless delegates, and any UI work goes back through Invoke or InvokeOnControl.
 */
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Properties;
using MiriRen.Services;
using Syncfusion.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiriRen
{
	public partial class MainForm : MetroForm
	{
		/// <summary>
		/// Returns true when the service call did not throw, even if it returned no quotes; every
		/// early exit returns false.
		/// </summary>
		private async Task<bool> TryToDownloadAndSaveAdjustedQuotes(SymbolType type, long? since = null)
		{
			if (this.ValidateDataFolder(true) != null)
			{
				return false;
			}
			if (!this.HasSymbolTypes())
			{
				return false;
			}
			// The marker joins the symbol type name with DataType.Daily, and the guard below tests
			// whether it is non-null.
			string downloadingSymbolType = global::Helpers.CommonHelper.ConcatThree(QueuedQuoteItem.GetSymbolTypeName(type, 487, 389), AmiBrokerFolderForm.DecodeStringD(971963435), DataType.Daily.ToString(), 512, 551);
			// An active download or any queued symbol type makes this call back off instead of
			// starting a second download. The marker is set under the same lock as the check, so
			// two calls cannot both pass it.
			lock (this.DownloadStatus)
			{
				if (this.DownloadStatus.DownloadingSymbolType != null)
				{
					return false;
				}
				if (this.DownloadStatus.WaitingDownloadSymbolTypes != null && this.DownloadStatus.WaitingDownloadSymbolTypes.Count > 0)
				{
					return false;
				}
				this.DownloadStatus.DownloadingSymbolType = downloadingSymbolType;
			}
			Dictionary<string, List<Quote>> result = null;
			bool ok = true;
			// Any exception from the service or from processing the quotes only sets ok to false,
			// so the marker below is still cleared.
			try
			{
				result = await MarketService.GetAdjustedHistoricalQuotesAsync(QueuedQuoteItem.GetSymbolTypeName(type, 90, 56), since);
				// An empty dictionary is skipped too, so ProcessQuoteRequest only receives at least
				// one symbol.
				if (result != null && result.Count > 0)
				{
					this.ProcessQuoteRequest(new QueuedQuoteRequest
					{
						DataType = DataType.Daily,
						Overwrite = false,
						Quotes = result,
						SymbolType = type
					});
				}
			}
			catch
			{
				ok = false;
			}
			// Clearing the marker lets the next call pass the guard.
			lock (this.DownloadStatus)
			{
				this.DownloadStatus.DownloadingSymbolType = null;
			}
			return ok;
		}

		/// <summary>
		/// Pairs one queued item with its writers: SaveQuotes uses Writer and WriteData uses
		/// AmiManager, and each chooses by DataType and Append.
		/// </summary>
		private sealed class QuoteSaveContext
		{
			public QueuedQuoteItem Item;
			public DataWriterHolder Writers;

			internal void SaveQuotes()
			{
				if (this.Item.DataType == DataType.Daily)
				{
					// Appending writes only the last quote, at index Count - 1, so Item.Quotes
					// must hold at least one quote; otherwise the whole list is written as an
					// array.
					if (this.Item.Append)
					{
						AddPhoneNumberForm.SetLastEod(this.Writers.Writer, this.Item.Symbol, this.Item.SymbolType, this.Item.Quotes[this.Item.Quotes.Count - 1], 224, 235);
						return;
					}
					UpdateForm.WriteEodRecord(this.Writers.Writer, this.Item.Symbol, this.Item.SymbolType, this.Item.Quotes.ToArray(), true, 512, 572);
					return;
				}
				// Intraday data is split the same way: AppendIntraday gets the whole array when
				// appending, and otherwise a full record is written.
				if (this.Item.Append)
				{
					this.Writers.Writer.AppendIntraday(this.Item.Symbol, this.Item.SymbolType, this.Item.Quotes.ToArray());
					return;
				}
				UpdateForm.WriteIntradayRecord(this.Writers.Writer, this.Item.Symbol, this.Item.SymbolType, this.Item.Quotes.ToArray(), true, 716, 726);
			}

			internal void WriteData()
			{
				if (this.Item.DataType == DataType.Daily)
				{
					// A daily append again passes only the last quote, so one bar is updated
					// instead of the whole series being rewritten.
					if (this.Item.Append)
					{
						QueuedQuoteRequest.UpdateLastQuote(this.Writers.AmiManager, this.Item.Symbol, this.Item.DataType, this.Item.Quotes[this.Item.Quotes.Count - 1], 401, 473);
						return;
					}
					this.Writers.AmiManager.Write(this.Item.Symbol, this.Item.DataType, this.Item.Quotes, true);
					return;
				}
				// Passes the negation of Append, so a non-append intraday write gets true, as the
				// full daily write above does.
				this.Writers.AmiManager.Write(this.Item.Symbol, this.Item.DataType, this.Item.Quotes, !this.Item.Append);
			}
		}

		private sealed class DataWriterHolder
		{
			public MLDataWriter Writer;
			public AmiDataManager AmiManager;
		}

		private sealed class IndexErrorContext
		{
			public CustomIndex Index;
			public MainForm Form;
			/// <summary>
			/// Created on first use and then reused by every later failure.
			/// </summary>
			public MethodInvoker Invoker;

			internal void ShowDeleteError()
			{
				MessageBox.Show(MiriRen.Models.LoginResult.ConcatStrings(AmiBrokerFolderForm.DecodeStringD(971963434), ApplicationStatus.GetSymbol(this.Index, 414, 474), 113, 98), AmiBrokerFolderForm.DecodeStringC(785570393), MessageBoxButtons.OK);
			}
		}

		private sealed class IndexDeleteContext
		{
			public SymbolType SymbolType;
			public IndexErrorContext Context;

			internal void DeleteIndexData()
			{
				// Opens a writer on a folder under dataFolder and tries to delete this index's
				// daily data for the symbol type.
				MLDataWriter writer = new MLDataWriter(global::Helpers.DecompressingHttpHandler.CombinePath(this.Context.Form.dataFolder, AmiBrokerFolderForm.DecodeStringC(785570394), 414, 482));
				if (global::Helpers.ResourceStrings.DeleteSymbolFromWriter(writer, ApplicationStatus.GetSymbol(this.Context.Index, 113, 53), this.SymbolType, DataType.Daily, 45, 3))
				{
					// On success, RepopulateSymbolTree runs on the form's thread. On failure, the
					// message is shown through Invoke, which waits until the dialog closes.
					ApplicationStatus.InvokeOnControl(this.Context.Form, new MethodInvoker(this.Context.Form.RepopulateSymbolTree), 146, 228);
					return;
				}
				if (this.Context.Invoker == null)
				{
					this.Context.Invoker = new MethodInvoker(this.Context.ShowDeleteError);
				}
				this.Context.Form.Invoke(this.Context.Invoker);
			}
		}

		private sealed class IndexCalculationContext
		{
			public SymbolType SymbolType;
			public MainForm Form;

			/// <summary>
			/// Each target runs only when its setting is on, and both read the same text box value
			/// and start date, turned into an integer with one format pattern.
			/// </summary>
			internal void RunCalculations()
			{
				DateTime startDate;
				try
				{
					if (Settings.Default.UpdateMetaStock)
					{
						MLDataWriter writer = new MLDataWriter(global::Helpers.DecompressingHttpHandler.CombinePath(this.Form.dataFolder, CreateEditIndex.DecodeString(1731071275), 414, 482));
						float baseValue = global::Helpers.ResourceStrings.ParseFloat(QueuedQuoteItem.GetControlText(this.Form.BaseValueTextBox, 113, 95), 45, 3);
						startDate = ApplicationStatus.GetPickerValue(this.Form.BaseDatePicker, 146, 228);
						writer.CalculateIndexes(baseValue, global::Helpers.ResourceStrings.ParseInt(QueuedQuoteItem.FormatDate(ref startDate, CreateEditIndex.DecodeString(1731071274), 209, 255), 578, 608), this.Form.customIndexes, this.SymbolType);
					}
					if (Settings.Default.UpdateAmiBroker)
					{
						AmiDataManager manager = new AmiDataManager(global::Helpers.DecompressingHttpHandler.CombinePath(this.Form.dataFolder, CreateEditIndex.DecodeString(1731071280), 401, 493));
						float baseValue = global::Helpers.ResourceStrings.ParseFloat(QueuedQuoteItem.GetControlText(this.Form.BaseValueTextBox, 572, 530), 408, 438);
						startDate = ApplicationStatus.GetPickerValue(this.Form.BaseDatePicker, 217, 175);
						manager.CalculateIndexes(baseValue, Convert.ToInt32(startDate.ToString(CreateEditIndex.DecodeString(1731071274))), this.Form.customIndexes, this.SymbolType);
					}
				}
				catch (Exception ex)
				{
					// A base value that is no number, or a failed calculation, restores the run
					// button and shows the error; the timestamp is left as it was.
					this.Form.Invoke(new MethodInvoker(() =>
					{
						this.Form.CalculateButton.Text = AmiBrokerFolderForm.DecodeStringD(971963430);
						this.Form.CalculateButton.Enabled = true;
						MessageBox.Show(ex.Message, AmiBrokerFolderForm.DecodeStringB(248887306), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}));
					return;
				}
				// The timestamp is saved and the symbols are reloaded even when neither setting is
				// on.
				Settings.Default.LastCalculateUserIndexes = DateTime.Now.ToString(CreateEditIndex.DecodeString(1731071277));
				Settings.Default.Save();
				this.Form.Invoke(new MethodInvoker(this.Form.OnCalculationComplete));
			}
		}

		private sealed class ScriptsInstallWorker
		{
			public string Folder;
			public MainForm Form;

			internal async Task RunAsync()
			{
				// Scripts are updated only after plugins succeed. A plugin failure shows the error
				// dialog on the form's thread and returns.
				bool pluginsUpdated = await global::Helpers.PluginUpdater.UpdatePluginsAsync(this.Folder);
				if (!pluginsUpdated)
				{
					ApplicationStatus.InvokeOnControl(this.Form, new MethodInvoker(MainForm.DelegateCache.Instance2.ShowErrorDialog), 247, 129);
					return;
				}
				bool scriptsUpdated = await global::Helpers.PluginUpdater.UpdateScriptsAsync(this.Folder);
				if (scriptsUpdated)
				{
					ApplicationStatus.InvokeOnControl(this.Form, new MethodInvoker(MainForm.DelegateCache.Instance2.ShowInfo), 524, 634);
				}
				else
				{
					// A script failure shows its message through QueuedDownload.ShowMessage rather
					// than through the form.
					QueuedDownload.ShowMessage(AmiBrokerFolderForm.DecodeStringC(785570396), AmiBrokerFolderForm.DecodeStringC(785570393), MessageBoxButtons.OK, MessageBoxIcon.Hand, 983, 996);
				}
			}
		}

		private sealed class TrialContext
		{
			public RequestTrialResult TrialResult;
			public MainForm Form;

			internal void ShowTrialStatus()
			{
				// A successful result reads EndDate.Value, so it must carry an end date, which is
				// formatted into the message.
				if (global::Helpers.ResourceStrings.IsTrialRequestSucceeded(this.TrialResult, 718, 692))
				{
					string format = CreateEditIndex.DecodeString(1731071279);
					DateTime endDate = this.TrialResult.EndDate.Value;
					QueuedDownload.ShowMessage(global::Helpers.FingerprintRegistry.FormatText(format, QueuedQuoteItem.FormatDate(ref endDate, AmiBrokerFolderForm.DecodeStringD(971963437), 135, 169), 156, 194), AmiBrokerFolderForm.DecodeStringD(971963416), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, 828, 783);
				}
				else
				{
					MessageBox.Show(global::Helpers.UpdateRunner.GetErrorMessage(this.TrialResult, 262, 336), AmiBrokerFolderForm.DecodeStringB(248887306), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				// Runs after either branch, so the link is enabled again whatever the outcome.
				this.Form.ReportLink.Enabled = true;
			}
		}
	}
}
