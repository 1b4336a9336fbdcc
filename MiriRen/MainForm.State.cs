/*
 * Main tray-resident window that gates startup on sign-in, then holds the in-memory symbol items,
 * symbol types, custom indexes and download queue state shared by its background work. Every read
 * of SymbolItems, SymbolTypes and customIndexes goes through syncLock, and callers get copies
 * built by the snapshot helpers, so the lists can be used outside the lock. SaveSymbolList
 * joins the item and type snapshots and passes them to Helpers.DataStore. The start methods launch
 * async work on the thread pool without awaiting it. RefreshDownloadStatus checks the shared
 * DownloadStatus under its own lock and only moves on to the waiting symbol types when nothing is
 * downloading or queued.
 */
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Models;
using MiriRen.Services;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiriRen
{
    public partial class MainForm : MetroForm
    {
        #region Constructors

        /// <summary>
        /// Builds the controls first, because the later steps attach menus and the tray icon to
        /// fields that InitializeComponents creates. A user who is not signed in gets the modal
        /// LoginForm. Only a DialogResult.OK counts as a successful sign-in.
        /// </summary>
        public MainForm()
        {
            this.InitializeComponents();

            var isLoggedIn = AuthService.IsLoggedIn();

            if (!isLoggedIn)
            {
                // Passes this form to QueuedDownload.HideControl before the login dialog opens.
                QueuedDownload.HideControl(this, 751, 647);
                var frmLogin = new LoginForm();
                if(frmLogin.ShowDialog() == DialogResult.OK)
                {
                    isLoggedIn = true;
                }
            }

            if (!isLoggedIn)
            {
                // If sign-in still failed, a running message loop leads to
                // Helpers.FormHelper.RunStartup, and with no loop the process ends with exit code
                // 0. After the RunStartup call, execution falls through to the rest of the
                // constructor.
                if (Application.MessageLoop)
                {
                    global::Helpers.FormHelper.RunStartup(5, 122);
                }
                else
                {
                    Environment.Exit(0);
                }
            }

            // The tree and the tray icon each get their own context menu, so right-clicking the
            // symbol tree and right-clicking the tray icon show different menus.
            this.symbolTree.ContextMenuStrip = this.TreeContextMenu;

            this.TrayIcon.ContextMenuStrip = this.TrayContextMenu;

            this.TrayIcon.BalloonTipText = AmiBrokerFolderForm.DecodeStringD(971963438);
            this.TrayIcon.BalloonTipTitle = "Application is minimized at system tray...";
            // The argument 1 is the balloon timeout in milliseconds, and Windows applies its own
            // minimum display time to it.
            this.TrayIcon.ShowBalloonTip(1);

            // Registers this application with the MetaStock MetaLib COM library before any MetaLib
            // object is used to write symbol data.
            var reg = new METALIBLib.MLRegistrationClass() as METALIBLib.IMLRegistration;
            reg.SetRegistrationInfo("MiriRen", "YOUR_METALIB_REGISTRATION_KEY");

            // Raises the minimum worker and I/O completion thread counts to 100. A burst of queued
            // download tasks can then start at once instead of waiting for the pool to add threads
            // gradually.
            ThreadPool.SetMinThreads(100, 100);

            // Set last, so Instance stays null until a MainForm constructor has finished.
            SharedInstance = this;

        }
        #endregion

        #region Public Members

        /// <summary>
        /// Gives other classes access to the most recently constructed main form through a static
        /// property. It returns null before that.
        /// </summary>
        public static Form Instance
        {
            get { return SharedInstance; }
        }

        #endregion

        #region Private Members

        private static Form SharedInstance;

        private String dataFolder;
        /// <summary>
        /// Starts with an empty waiting list and no downloading type, so RefreshDownloadStatus
        /// counts the form as idle until a download is recorded.
        /// </summary>
        private ApplicationStatus DownloadStatus = new ApplicationStatus() { WaitingDownloadSymbolTypes = new List<string>(), StatusText = String.Empty };

        private List<SymbolItem> SymbolItems = new List<SymbolItem>();
        private List<SymbolType> SymbolTypes = new List<SymbolType>();
        private Boolean IsBusy;
        private Boolean IsRefreshing;
        private DataStatus dataStatus;
        /// <summary>
        /// Thread-safe map of quotes keyed by string, so background tasks can read and write it
        /// without taking syncLock.
        /// </summary>
        private ConcurrentDictionary<String, Quote> QuoteCache = new ConcurrentDictionary<String, Quote>();
        /// <summary>
        /// Guards SymbolItems, SymbolTypes and customIndexes. All the Find and snapshot helpers
        /// below lock on it.
        /// </summary>
        private object syncLock = new object();
        private List<QueuedQuoteItem> QueuedItems = new List<QueuedQuoteItem>();
        private List<QueuedQuoteRequest> QueuedRequests = new List<QueuedQuoteRequest>();
        private List<CustomIndex> customIndexes;
        private Boolean IsInitialized;
        private object[] CachedArguments;
        private Dictionary<string, long> LastTimestamps = new Dictionary<string, long>();

        private List<SymbolInfo> SymbolInfos = new List<SymbolInfo>();

        private List<Quote> Quotes = new List<Quote>();

        private IContainer Components;
        private NotifyIcon TrayIcon;
        private Label ServerLabel;
        private Label LastCalculatedLabel;
        private TabPageAdv SettingsTab;
        private Label LastUpdateLabel;
        private Label SymbolCountLabel;
        private Label FolderLabel;
        private Label PathLabel;
        private Label TimeLabel;
        private Label VersionLabel;
        private Label ExpiryLabel;
        private Label UserLabel;
        private Label LicenseLabel;
        private Label ModeLabel;
        private TabPageAdv LogTab;
        private Label LogLabel;
        private ToolStripMenuItem ExitMenuItem;
        private ToolStripMenuItem RestoreMenuItem;
        private ContextMenuStrip TrayContextMenu;
        private FolderBrowserDialog FolderDialog;
        private ToolStripSeparator TrayMenuSeparator;
        private TabControlAdv MainTabs;
        private TabPageAdv SymbolsTab;
        private TabPageAdv QuotesTab;
        private Panel ContentPanel;
        private ToolStrip MainToolStrip;
        private ToolStripDropDownButton OpenFolderDropDown;
        private ToolStripButton RefreshButton;
        private ToolStripSeparator ToolbarSeparator;
        private ToolStripLabel SearchLabel;
        private ToolStripTextBox FromDateBox;
        private ToolStripLabel FilterLabel;
        private ToolStripTextBox ToDateBox;
        private ToolStripLabel CountLabel;
        private Label NoteLabel;
        private TabPageAdv InfoTab;
        private GroupBox InfoGroup;
        private ToolStripStatusLabel StatusMessageLabel;
        private ToolStripStatusLabel StatusCountLabel;
        private StatusStrip StatusBar;
        private GradientPanel HeaderPanel;
        private LinkLabel BrowseDataFolderLink;
        private TextBox DataFolderTextBox;
        private Label EmailLabel;
        private DateTimePicker BaseDatePicker;
        private Label StartLabel;
        private TextBox BaseValueTextBox;
        private Label EndLabel;
        private Label PeriodLabel;
        private ContextMenuStripEx TreeContextMenu;
        private ToolStripMenuItem CopyMenuItem;
        private DataGridViewTextBoxColumn SymbolColumn;
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewTextBoxColumn TypeColumn;
        private DataGridViewTextBoxColumn FolderColumn;
        private DataGridViewTextBoxColumn PriceColumn;
        private DataGridViewTextBoxColumn DateColumn;
        private DataGridViewTextBoxColumn VolumeColumn;
        private DataGridViewTextBoxColumn OpenColumn;
        private DataGridViewTextBoxColumn HighColumn;
        private DataGridViewTextBoxColumn LowColumn;
        private DataGridView IndexGrid;
        private DataGridViewLinkColumn DeleteLinkColumn;
        private DataGridViewLinkColumn EditLinkColumn;
        private DataGridViewTextBoxColumn IndexSymbolColumn;
        private DataGridViewTextBoxColumn IndexNameColumn;
        private DataGridViewTextBoxColumn IndexSymbolsColumn;
        private LinkLabel ResetLink;
        private GroupBox FilterGroup;
        private SplitContainer MainSplitter;
        private TextBoxExt SymbolSearchBox;
        private AutoLabel PathAutoLabel;
        private PictureBox LogoPicture;
        private TreeViewAdv symbolTree;
        private Panel TreePanel;
        private ToolStripStatusLabel ProgressStatusLabel;
        private Label ProgressLabel;
        private Label DetailLabel;
        private Button SaveSettingsButton;
        private GroupBox OptionsGroup;
        private Label OptionsLabel;
        private LinkLabel OptionsLink;
        private TextBox Mt4FolderTextBox;
        private Button UpdateMt4Button;
        private Button CaptureButton;
        private Label HostLabel;
        private Label TimeoutLabel;
        private Label RetryLabel;
        private TextBox Mt4SymbolsTextBox;
        private Label DelayLabel;
        private LinkLabel ProxyLink;
        private GroupBox DataStatusGroup;
        private Label ProxyHostLabel;
        private Label ProxyPortLabel;
        private Label ProxyUserLabel;
        private Label ProxyPasswordLabel;
        private Label ProxyDomainLabel;
        private LinkLabel TestLink;
        private Button CalculateButton;
        private Button ResetButton;
        private DataGridView QuoteGrid;
        private LinkLabel SelectAllLink;
        private LinkLabel ClearLink;
        private RadioButton AmiBrokerRadio;
        private RadioButton MetaStockRadio;
        private RadioButton BothPlatformsRadio;
        private DataGridViewTextBoxColumn QuoteSymbolColumn;
        private DataGridViewTextBoxColumn QuoteDateColumn;
        private DataGridViewTextBoxColumn QuoteOpenColumn;
        private DataGridViewTextBoxColumn QuoteHighColumn;
        private DataGridViewTextBoxColumn QuoteLowColumn;
        private DataGridViewTextBoxColumn QuoteCloseColumn;
        private DataGridViewTextBoxColumn QuoteVolumeColumn;
        private DataGridViewTextBoxColumn QuoteStatusColumn;
        private Label SoftwareVersionLabel;
        private CheckBox GroupInFoldersCheckBox;
        private LinkLabel ReportLink;

        #endregion

        #region Private Methods

        /// <summary>
        /// Passes this form and RefreshAccountInfo, wrapped as a MethodInvoker, to
        /// ApplicationStatus.InvokeOnControl.
        /// </summary>
        private void ScheduleUiRefresh()
        {
            ApplicationStatus.InvokeOnControl(this, new MethodInvoker(this.RefreshAccountInfo), 172, 218);
        }

        /// <summary>
        /// Saves SymbolInfos through Helpers.DataStore unless LoginForm.IsValidPath returns true
        /// for dataFolder. Any exception from the check or the save is caught and dropped, so the
        /// caller never sees a failure.
        /// </summary>
        private void SaveSymbolInfos()
        {
            try
            {
                if (LoginForm.IsValidPath(this.dataFolder, 816, 777)) return;

                global::Helpers.DataStore.SaveSymbolInfos(this.SymbolInfos);
            }
            catch (Exception)
            {

            }
        }

        private void SaveSymbolList()
        {
            // The same early-return check on dataFolder runs here before anything is copied.
            if (LoginForm.IsValidPath(this.dataFolder, 500, 461)) return;

            try
            {
                // The items snapshot already contains one extra CINDEX entry per custom index, so
                // those entries are saved together with the ordinary symbols.
                var symbolItems = this.GetSymbolItemsSnapshot();
                var symbolTypes = this.GetSymbolTypesSnapshot();

                global::Helpers.DataStore.SaveSymbols(symbolItems, symbolTypes);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Handler shared by the folder menu items. Each item's Tag must hold an object array with
        /// a SymbolType at index 0 and a DataType at index 1. Any other Tag makes a cast throw
        /// InvalidOperationException or InvalidCastException.
        /// </summary>
        private void OnFolderMenuItemClick(object sender, EventArgs e)
        {
            var toolStripItem = (ToolStripItem)sender;

            object[] param = (object[])toolStripItem.Tag;
            SymbolType symbolType = (SymbolType)param[0];
            DataType dataType = (DataType)param[1];

            PopulateSymbolTree(symbolType, dataType);
        }

        /// <summary>
        /// Returns true only when both lists exist and each has at least one entry. For example,
        /// with 10 items and no types it returns false.
        /// </summary>
        private bool HasSymbolTypes()
        {
            lock (syncLock)
            {
                return SymbolItems != null && SymbolItems.Count > 0 &&
                    SymbolTypes != null && SymbolTypes.Count > 0;
            }
        }

        /// <summary>
        /// Matches Alias by ordinal, case-sensitive comparison. It returns null when nothing
        /// matches and throws when two types share the alias.
        /// </summary>
        private SymbolType FindSymbolType(string typeName)
        {
            lock (syncLock)
            {
                var symbolType = SymbolTypes.SingleOrDefault(f => String.Equals(f.Alias, typeName));
                // When the GroupMetaStockInAlphabeticalFolders setting is off, ApplySymbolTypeFlag
                // is called with false on the found type. This changes the shared object inside
                // SymbolTypes, not a copy.
                if (!MiriRen.Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders)
                {
                    global::Helpers.Program.ApplySymbolTypeFlag(symbolType, false, 960, 953);
                }
                return symbolType;
            }
        }

        /// <summary>
        /// Returns a new list, so callers can enumerate it without the lock. ToList copies
        /// references only, so the SymbolType objects are still the ones held in SymbolTypes.
        /// </summary>
        private List<SymbolType> GetSymbolTypesSnapshot()
        {
            List<SymbolType> symbolTypes;

            lock (syncLock)
            {
                symbolTypes = SymbolTypes.ToList();
                if (!MiriRen.Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders)
                {
                    // Applies the same setting-driven flag as FindSymbolType to every type in the
                    // copy, which also affects the stored objects.
                    symbolTypes.ForEach(s => global::Helpers.Program.ApplySymbolTypeFlag(s, false, 960, 953));
                }
            }

            return symbolTypes;
        }

        /// <summary>
        /// Same as the snapshot, but leaves out types whose IsParent is true. For example, 8 types
        /// with 2 parents return 6.
        /// </summary>
        private List<SymbolType> GetSymbolTypesWithoutParents()
        {
            List<SymbolType> symbolTypes;

            lock (syncLock)
            {
                symbolTypes = SymbolTypes.ToList();
                symbolTypes.RemoveAll((f) => f.IsParent);
                if (!MiriRen.Properties.Settings.Default.GroupMetaStockInAlphabeticalFolders)
                {
                    symbolTypes.ForEach(s => global::Helpers.Program.ApplySymbolTypeFlag(s, false, 960, 953));
                }
            }

            return symbolTypes;
        }

        /// <summary>
        /// Copies SymbolItems without its index items and appends a built item for each custom
        /// index. For example, 50 symbols and 3 indexes return 53 items, while SymbolItems itself
        /// keeps 50 symbols plus the index items RebuildSymbolItems merged in.
        /// </summary>
        private List<SymbolItem> GetSymbolItemsSnapshot()
        {
            List<SymbolItem> symbolItems;

            lock (syncLock)
            {
                symbolItems = SymbolItems.ToList();
                symbolItems.RemoveAll(DelegateCache.Instance2.IsItemMatching);
                // The indexes are copied with ToList before the loop, so the loop walks a separate
                // list.
                if (customIndexes != null && customIndexes.Count > 0)
                {
                    var items = customIndexes.ToList();
                    foreach (var item in items)
                    {
                        SymbolItem symbolItem = new SymbolItem();
                        QueuedQuoteItem.SetSymbolExchange(symbolItem, String.Empty, 791, 810);
                        global::Helpers.ResourceStrings.SetSymbolName(symbolItem, String.Empty, 262, 258);
                        global::Helpers.ResourceStrings.SetSymbolName(symbolItem, global::Helpers.CommonHelper.NormalizeText(LoginResult.GetIndexName(item, 777, 777), 1009, 1004), 96, 101);
                        // Each built item takes its name from the index's normalized index name
                        // and its symbol from ApplicationStatus.GetSymbol. All of this is set
                        // through helper calls.
                        global::Helpers.FormHelper.SetSymbolOrType(symbolItem, ApplicationStatus.GetSymbol(item, 731, 671), 539, 578);
                        // The fixed CINDEX type keeps these built entries apart from real symbol
                        // types in lookups by Type.
                        symbolItem.Type = "CINDEX";

                        symbolItems.Add(symbolItem);

                    }
                }
            }

            return symbolItems;
        }

        /// <summary>
        /// Returns a new list of the items whose Type equals typeName exactly. An unknown type
        /// gives an empty list, never null.
        /// </summary>
        private List<SymbolItem> FindSymbolItems(string typeName)
        {
            lock (syncLock)
            {
                return SymbolItems.Where(f => String.Equals(f.Type, typeName)).ToList();
            }
        }

        /// <summary>
        /// Looks up by both symbol and type, so the same ticker can exist under several types. It
        /// returns null when nothing matches and throws if the pair appears twice.
        /// </summary>
        private SymbolItem FindSymbolItem(string symbol, string typeName)
        {
            lock (syncLock)
            {
                return SymbolItems.SingleOrDefault(f => String.Equals(f.Symbol, symbol) && String.Equals(f.Type, typeName));
            }
        }

        /// <summary>
        /// Starts SyncQuotesAsync on the thread pool and returns at once. The Func&lt;Task&gt;
        /// overload unwraps the inner task, but that task is discarded, so its exceptions never
        /// reach this caller.
        /// </summary>
        private void StartSymbolTypeRefresh()
        {
            Task.Run(new Func<Task>(this.SyncQuotesAsync));
        }

        /// <summary>
        /// Starts ValidateLicenseAsync in the same way, without awaiting it.
        /// </summary>
        private void StartQuoteRefresh()
        {
            Task.Run(new Func<Task>(this.ValidateLicenseAsync));
        }

        private void RefreshDownloadStatus()
        {
            bool isIdle = false;
            // Locks on the status object itself instead of syncLock, so any code that changes
            // DownloadStatus must take the same lock for this check to be consistent.
            lock (this.DownloadStatus)
            {
                isIdle = (this.DownloadStatus.DownloadingSymbolType == null &&
                    (this.DownloadStatus.WaitingDownloadSymbolTypes == null ||
                     this.DownloadStatus.WaitingDownloadSymbolTypes.Count == 0));
            }

            // The refresh runs outside the lock, so RefreshWaitingSymbolTypes can take the status
            // lock itself without this method still holding it.
            if (isIdle)
            {
                this.RefreshWaitingSymbolTypes();
            }
        }
        #endregion
    }
}
