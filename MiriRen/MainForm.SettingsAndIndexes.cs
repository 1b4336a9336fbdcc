/*
 * Holds the main window's handlers for the data folder, the charting-platform choice and the
 * user's custom indexes. LoadSettings fills the controls from application settings, and
 * OnSaveClicked checks the folder and calls SaveSettings. SaveSettings writes the settings and the
 * registry, then reloads indexes, symbols and the quote cache. Adding, editing or deleting an
 * index saves the shared customIndexes list, redraws the grid and rebuilds the index symbols in
 * SymbolItems under syncLock. Background threads and Task.Run carry out downloads, refreshes and
 * index calculations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Models;
using MiriRen.Services;
using Syncfusion.Windows.Forms;

namespace MiriRen
{
    /// <summary>
    /// Main form for application.
    /// </summary>
    public partial class MainForm : MetroForm
    {
        /// <summary>
        /// Starts one thread on ProcessPendingRequests and five more that all run RunUpdateWorkflow
        /// at the same time. IsBackground means none of them keeps the process alive after the form
        /// closes.
        /// </summary>
        private void StartWorkerThreads()
        {
            Thread requestThread = new Thread(new ThreadStart(ProcessPendingRequests));
            requestThread.IsBackground = true;
            requestThread.Start();

            for (int i = 0; i < 5; i++)
            {
                Thread updateThread = new Thread(new ThreadStart(RunUpdateWorkflow));
                updateThread.IsBackground = true;
                updateThread.Start();
            }
        }

        /// <summary>
        /// The text box must be non-empty and name an existing directory before anything is saved;
        /// otherwise an error box is shown and nothing changes.
        /// </summary>
        private void OnSaveClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(DataFolderTextBox.Text))
            {
                MessageBox.Show(AmiBrokerFolderForm.DecodeStringB(248887349), AmiBrokerFolderForm.DecodeStringB(248887306), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (!Directory.Exists(DataFolderTextBox.Text))
            {
                MessageBox.Show(CreateEditIndex.DecodeString(1731071327), CreateEditIndex.DecodeString(1731071292), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            IsBusy = true;

            // The old folder and platform flags are captured before SaveSettings, because
            // SaveSettings overwrites both dataFolder and the settings.
            string folder = dataFolder;
            bool updateMetaStock = Properties.Settings.Default.UpdateMetaStock;
            bool updateAmiBroker = Properties.Settings.Default.UpdateAmiBroker;
            bool groupInFolders = Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders;

            SaveSettings();

            // A sync is needed only if at least one platform is still enabled and something
            // relevant changed: the folder, the grouping option, or a platform that was off is now
            // on. For example, going from MetaStock only to both platforms sets needsSync.
            bool needsSync;
            if (!Properties.Settings.Default.UpdateMetaStock && !Properties.Settings.Default.UpdateAmiBroker)
                needsSync = false;
            else if (folder != dataFolder)
                needsSync = true;
            else if (groupInFolders != Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders)
                needsSync = true;
            else if (!updateMetaStock && Properties.Settings.Default.UpdateMetaStock)
                needsSync = true;
            else
                needsSync = !updateAmiBroker && Properties.Settings.Default.UpdateAmiBroker;

            // A reset of the quote cache ignores the folder: a folder change alone (for example,
            // MetaStock kept on and the path changed) syncs without resetting.
            bool needsReset = groupInFolders != Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders ||
                (!updateMetaStock && Properties.Settings.Default.UpdateMetaStock) ||
                (!updateAmiBroker && Properties.Settings.Default.UpdateAmiBroker);

            if (needsSync)
            {
                // Queued items are cleared before the optional cache reset and the symbol-type
                // refresh, so work queued for the old configuration is dropped.
                ClearQueuedItems();
                if (needsReset)
                    ResetQuoteCache();

                MessageBox.Show(AmiBrokerFolderForm.DecodeStringC(785570391), AmiBrokerFolderForm.DecodeStringC(785570410), MessageBoxButtons.OK);
                RefreshWaitingSymbolTypes();
            }
            else
            {
                MessageBox.Show(AmiBrokerFolderForm.DecodeStringC(785570344), AmiBrokerFolderForm.DecodeStringC(785570410));
            }

            IsBusy = false;
        }

        /// <summary>
        /// MetaStockRadio and BothPlatformsRadio are the choices that include MetaStock, so only they show the
        /// grouping checkbox. This matches LoadSettings, which shows the checkbox only when
        /// UpdateMetaStock is on.
        /// </summary>
        private void OnSettingsChanged(object sender, EventArgs e)
        {
            if (MetaStockRadio.Checked || BothPlatformsRadio.Checked)
                GroupInFoldersCheckBox.Visible = true;
            else
                GroupInFoldersCheckBox.Visible = false;

            SaveSettingsButton.Enabled = true;

            // Compares the saved grouping setting with the unsaved checkbox. The message appears
            // when grouping is stored as on but the box is now unchecked.
            if (Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders && !GroupInFoldersCheckBox.Checked)
            {
                MessageBox.Show(AmiBrokerFolderForm.DecodeStringA(1054844022), AmiBrokerFolderForm.DecodeStringA(1054844023));
            }
        }

        /// <summary>
        /// Returns null whenever a data folder is set. silent only suppresses the message box; the
        /// returned string is the same either way.
        /// </summary>
        private string ValidateDataFolder(bool silent = false)
        {
            if (!string.IsNullOrEmpty(dataFolder))
                return null;

            if (!silent)
            {
                MessageBox.Show(AmiBrokerFolderForm.DecodeStringB(248887350), AmiBrokerFolderForm.DecodeStringB(248887306), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return AmiBrokerFolderForm.DecodeStringC(785570345);
        }

        /// <summary>
        /// Loads the setting from the app config and tees up the current 
        /// values on the start page.
        /// </summary>
        private void LoadSettings()
        {
            dataFolder = Properties.Settings.Default.DataDir;

            DataFolderTextBox.Text = dataFolder;

            Mt4FolderTextBox.Text = Properties.Settings.Default.MT4DataDir;

            // The two platform flags map onto the three radios: AmiBroker alone is AmiBrokerRadio,
            // MetaStock alone is MetaStockRadio, and both is BothPlatformsRadio. With both flags off, no radio is
            // checked.
            AmiBrokerRadio.Checked = (Properties.Settings.Default.UpdateAmiBroker &&
                !Properties.Settings.Default.UpdateMetaStock);

            MetaStockRadio.Checked = (Properties.Settings.Default.UpdateMetaStock &&
                !Properties.Settings.Default.UpdateAmiBroker);

            BothPlatformsRadio.Checked = (Properties.Settings.Default.UpdateAmiBroker &&
                Properties.Settings.Default.UpdateMetaStock);

            GroupInFoldersCheckBox.Checked = Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders;

            if (Properties.Settings.Default.UpdateMetaStock)
            {
                GroupInFoldersCheckBox.Visible = true;
            }
            else
            {
                GroupInFoldersCheckBox.Visible = false;
            }

            // Shows the time of the last index calculation, or a fixed text when it has never run.
            string dt = Properties.Settings.Default.LastCalculateUserIndexes;
            if (string.IsNullOrEmpty(dt))
            {
                LastCalculatedLabel.Text = CreateEditIndex.DecodeString(1731071326);
            }
            else
            {
                LastCalculatedLabel.Text = dt;
            }

            // With no data folder configured, the user is warned and sent to the Settings tab so a
            // folder can be chosen first.
            if (string.IsNullOrEmpty(dataFolder))
            {
                MessageBox.Show(AmiBrokerFolderForm.DecodeStringC(785570346), AmiBrokerFolderForm.DecodeStringC(785570410), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                SaveSettingsButton.Enabled = true;
                MainTabs.SelectedTab = SettingsTab;
            }
        }

        /// <summary>
        /// To save the setting in the app config.
        /// </summary>
        private void SaveSettings()
        {
            Properties.Settings.Default.DataDir = DataFolderTextBox.Text;

            // This is the inverse of the radio mapping in LoadSettings: BothPlatformsRadio turns both
            // platforms on.
            Properties.Settings.Default.UpdateMetaStock = (MetaStockRadio.Checked || BothPlatformsRadio.Checked);
            Properties.Settings.Default.UpdateAmiBroker = (AmiBrokerRadio.Checked || BothPlatformsRadio.Checked);
            Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders = GroupInFoldersCheckBox.Checked;

            Properties.Settings.Default.Save();

            SaveSettingsButton.Enabled = false;

            dataFolder = DataFolderTextBox.Text;

            // CreateSubKey opens the key under HKEY_CURRENT_USER or creates it if missing. The
            // data folder is also stored there, in addition to the application settings.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(CreateEditIndex.DecodeString(1731071313));
            rk.SetValue(AmiBrokerFolderForm.DecodeStringA(1054844020), dataFolder);
            rk.Close();

            // customIndexes is replaced by a fresh load here, so any earlier references to the old
            // list no longer match the grid.
            dataStatus = global::Helpers.DataStore.LoadDataStatus();
            customIndexes = global::Helpers.DataStore.LoadIndexes();

            // Runs after the reload because folder sync, symbol validation, the quote cache and
            // the grid all depend on the new data folder and index list.
            SaveSymbolList();
            SaveSymbolInfos();
            LoadQuoteCache();
            RefreshIndexGrid();
        }

        private void RebuildSymbolItems()
        {
            List<SymbolItem> symbolsList = new List<SymbolItem>();

            // Builds one SymbolItem per custom index. The numeric arguments are passed through
            // unchanged.
            foreach (CustomIndex ci in customIndexes)
            {
                SymbolItem si = new SymbolItem();
                QueuedQuoteItem.SetSymbolExchange(si, null, 823, 778);
                global::Helpers.ResourceStrings.SetSymbolName(si, LoginResult.GetIndexName(ci, 640, 640), 482, 487);
                global::Helpers.FormHelper.SetSymbolOrType(si, ApplicationStatus.GetSymbol(ci, 147, 215), 810, 883);
                global::Helpers.FormHelper.SetSymbolOrType(si, AmiBrokerFolderForm.DecodeStringD(971963399), 76, 22);
                symbolsList.Add(si);
            }

            // The removal and the append happen inside one lock, so code that locks syncLock never
            // sees the list without index items; empty customIndexes only removes the old ones.
            lock (syncLock)
            {
                //Remove all old index symbols
                SymbolItems.RemoveAll(DelegateCache.Instance2.IsItemMatching);

                SymbolItems.AddRange(symbolsList);
            }
        }

        private void RefreshIndexGrid()
        {
            //First Time Run
            if (Properties.Settings.Default.Version < 2)
            {
                // Settings Version below 2 hides InfoTab.
                InfoTab.TabVisible = false;
            }

            // Layout is suspended while every row is rebuilt, so the grid redraws once instead of
            // once per row.
            IndexGrid.SuspendLayout();

            //Clear all the indexes
            IndexGrid.Rows.Clear();

            //Add the indexes
            foreach (CustomIndex ci in customIndexes)
            {
                int r = IndexGrid.Rows.Add();
                IndexGrid[DeleteLinkColumn.Index, r].Value = AmiBrokerFolderForm.DecodeStringB(248887351);
                IndexGrid[EditLinkColumn.Index, r].Value = AmiBrokerFolderForm.DecodeStringD(971963428);
                IndexGrid[IndexSymbolColumn.Index, r].Value = ApplicationStatus.GetSymbol(ci, 634, 574);

                // The Tag keeps the index ID, which the cell-click handler uses to find the
                // matching CustomIndex. The displayed name is not unique enough for that.
                IndexGrid[IndexSymbolColumn.Index, r].Tag = ci.ID;
                IndexGrid[IndexNameColumn.Index, r].Value = ci.Name;
                IndexGrid[IndexSymbolsColumn.Index, r].Value = string.Join(AmiBrokerFolderForm.DecodeStringD(971963431), ci.SymbolsInIndex);
            }
            IndexGrid.ResumeLayout();
        }

        private void OnIndexGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report a row or column index of -1 and are ignored.
            if (e.RowIndex <= -1 || e.ColumnIndex <= -1)
                return;

            // Tag and Value are read before the column is checked, so every data row must have
            // been filled by RefreshIndexGrid.
            string idxID = IndexGrid[IndexSymbolColumn.Index, e.RowIndex].Tag.ToString();
            string indexName = IndexGrid[IndexSymbolColumn.Index, e.RowIndex].Value.ToString();

            // A click in this column opens the CreateEditIndex dialog for the row's IndexID. It
            // gets the same customIndexes list object, and on OK that list is saved and the grid,
            // symbols and folders are refreshed.
            if (e.ColumnIndex == EditLinkColumn.Index)
            {
                CreateEditIndex dialog = new CreateEditIndex
                {
                    AllSymbols = FindSymbolItems(AmiBrokerFolderForm.DecodeStringA(1054844021)),
                    IndexID = idxID,
                    UserIndices = customIndexes
                };

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    global::Helpers.DataStore.SaveIndexes(customIndexes);
                    RefreshIndexGrid();
                    RebuildSymbolItems();
                    SaveSymbolList();
                }
                return;
            }

            // Any other column except DeleteLinkColumn does nothing. A click in DeleteLinkColumn
            // removes the index after a Yes/No confirmation.
            if (e.ColumnIndex != DeleteLinkColumn.Index)
                return;

            //Delete confirm message box
            if (MessageBox.Show(string.Concat(AmiBrokerFolderForm.DecodeStringC(785570347), indexName, AmiBrokerFolderForm.DecodeStringB(248887344)), AmiBrokerFolderForm.DecodeStringB(248887345), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            IndexErrorContext context = new IndexErrorContext();
            context.Form = this;
            context.Index = null;

            // A linear search by ID takes the first match. If no index has this ID, nothing is
            // removed.
            foreach (CustomIndex tmpci in customIndexes)
            {
                if (tmpci.ID == idxID)
                {
                    context.Index = tmpci;
                    break;
                }
            }

            if (context.Index == null)
                return;

            IndexDeleteContext deleteContext = new IndexDeleteContext();
            deleteContext.Context = context;

            // Removes the index, then persists the list and refreshes the views in the same order
            // as the add and edit paths.
            customIndexes.Remove(deleteContext.Context.Index);

            global::Helpers.DataStore.SaveIndexes(customIndexes);
            RefreshIndexGrid();
            RebuildSymbolItems();
            SaveSymbolList();

            // The refresh runs on the thread pool after the UI has already been updated. The
            // symbol type is not checked for null here.
            deleteContext.SymbolType = FindSymbolType(CreateEditIndex.DecodeString(1731071312));
            Task.Run(new Action(deleteContext.DeleteIndexData));
        }

        private void OnAddIndexClicked(object sender, EventArgs e)
        {
            // Same as editing, but without an IndexID, so the dialog works on a new index in the
            // shared list.
            CreateEditIndex dialog = new CreateEditIndex
            {
                AllSymbols = FindSymbolItems(AmiBrokerFolderForm.DecodeStringA(1054844021)),
                UserIndices = customIndexes
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                global::Helpers.DataStore.SaveIndexes(customIndexes);
                RefreshIndexGrid();
                RebuildSymbolItems();
                SaveSymbolList();
            }
        }

        private void OnRunUpdateClicked(object sender, EventArgs e)
        {
            IndexCalculationContext context = new IndexCalculationContext();
            context.Form = this;

            // With no custom indexes, the user is told and no calculation starts.
            if (customIndexes.Count == 0)
            {
                MessageBox.Show(AmiBrokerFolderForm.DecodeStringA(1054844018), AmiBrokerFolderForm.DecodeStringA(1054843972));
                return;
            }

            context.SymbolType = FindSymbolType(CreateEditIndex.DecodeString(1731071315));
            // A missing symbol type ends the handler silently, before the button is touched.
            if (context.SymbolType == null)
                return;

            // The button is disabled during the background calculation so it cannot be started
            // twice. ShowCalculationComplete restores it.
            CalculateButton.Text = CreateEditIndex.DecodeString(1731071314);
            CalculateButton.Enabled = false;
            Task.Run(new Action(context.RunCalculations));
        }

        /// <summary>
        /// Restores the run button and shows the new last-calculation time. It touches controls
        /// directly, so it must run on the UI thread.
        /// </summary>
        private void ShowCalculationComplete()
        {
            CalculateButton.Text = AmiBrokerFolderForm.DecodeStringD(971963430);
            CalculateButton.Enabled = true;
            LastCalculatedLabel.Text = Properties.Settings.Default.LastCalculateUserIndexes;
            MessageBox.Show(CreateEditIndex.DecodeString(1731071317), CreateEditIndex.DecodeString(1731071256));
        }

        /// <summary>
        /// Logout link clicked to logout the user.
        /// </summary>
        private void OnLogoutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Logs out first, then calls RunStartup with the two numeric arguments.
            AuthService.Logout();
            global::Helpers.FormHelper.RunStartup(879, 784);
        }
    }
}
