/*
 * Runs a tray-resident desktop client that logs the user in, keeps symbol lists and membership
 * status in step with the market service, and writes EOD, tick and one-minute quotes into
 * per-symbol chart files under the chosen data folder. Quotes arrive two ways: full downloads per
 * symbol type and data type, and real-time pushes from QuoteService. Both become
 * QueuedQuoteRequest objects, which a collector thread merges into _queuedQuotes, and five writer
 * threads take items from there and write them through AmiDataManager. _applicationStatus records
 * which "type_DataType" keys are downloading or waiting, so writers hold back items with those
 * keys and adjusted-data refreshes wait until downloads end. The newest written quote per symbol
 * is kept in _symbolLastUpdated, saved every 10 seconds and sent back as the start point of the
 * next download.
 */
namespace MiriRen
{
    using MiriRen.Entities;
    using MiriRen.Lib;
    using MiriRen.Models;
    using MiriRen.Properties;
    using MiriRen.Services;
    using MiriRen.Utils;
    using Microsoft.Win32;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Set at the end of the constructor, after the login check and tray setup, so Instance
        /// returns null before then.
        /// </summary>
        private static Form _instance = null;

        /// <summary>
        /// Shared download state, and also the lock object that every reader and writer of it
        /// takes. WaitingDownloadSymbolTypes holds keys such as "stock_EOD", built as category
        /// type, "_" and data type name. It starts as an empty list so DequeueQuotesToUpdate can
        /// call ToList on it without a null check.
        /// </summary>
        private ApplicationStatus _applicationStatus = new ApplicationStatus() { WaitingDownloadSymbolTypes = new List<string>(), StatusText = string.Empty };
        /// <summary>
        /// This list and _symbolTypes below are read and replaced only under _lockObj, and a fetch
        /// that returns nothing leaves both as they were.
        /// </summary>
        private List<SymbolItem> _symbols = new List<SymbolItem>();
        private List<SymbolType> _symbolTypes = new List<SymbolType>();
        /// <summary>
        /// Adjusted dates already fetched from the server but not yet saved, keyed by category type
        /// and locked on the dictionary itself. UpdateDataLastAdjustedDates moves them into
        /// _dataStatus only once the write queue is empty.
        /// </summary>
        private Dictionary<string, long> _processingLastAdjustedDate = new Dictionary<string, long>();
        /// <summary>
        /// Newest written quote per symbol, keyed as data type name, category type and symbol
        /// joined with "_", for example "EOD_stock_ABC". Writer threads update it without _lockObj,
        /// which is why it is a concurrent dictionary. Loading and saving copy it from and to
        /// _dataStatus.LastUpdated.
        /// </summary>
        private ConcurrentDictionary<string, Quote> _symbolLastUpdated = new ConcurrentDictionary<string, Quote>();
        /// <summary>
        /// Guards _symbols, _symbolTypes, _dataStatus and the joint save of the Version and
        /// ExpiredDate settings.
        /// </summary>
        private object _lockObj = new object();
        /// <summary>
        /// Null or empty means no data folder is set. ValidateSettings and the real-time handlers
        /// check it before any file work.
        /// </summary>
        private string _dataDir;
        /// <summary>
        /// While true, incoming real-time quotes are dropped and the periodic save of last-updated
        /// quotes is skipped, so a reset that is under way is neither refilled nor overwritten.
        /// </summary>
        private bool _preventUpdateRTData = false;
        /// <summary>
        /// Set in FormClosing; the polling, progress and writer loops test it and stop once it is
        /// set.
        /// </summary>
        private bool _appIsClosing = false;
        private List<SymbolInfo> _allSymbolInfo = new List<SymbolInfo>();
        private DataStatus _dataStatus;
        private List<CustomIndex> _userIndices;
        private List<Quote> _viewingQuotes = new List<Quote>();
        /// <summary>
        /// Becomes true after the renewal prompt has been shown once, so later membership polls do
        /// not show it again.
        /// </summary>
        private bool _notifyExpiredService = false;
        /// <summary>
        /// Pending writes. EnqueueQuotesToUpdate merges into an existing item, so there is at most
        /// one item per data type, category and symbol. Locked on the list itself.
        /// </summary>
        private List<QueuedQuoteItem> _queuedQuotes = new List<QueuedQuoteItem>();
        /// <summary>
        /// Inbox filled by the download and real-time handlers. The collector thread in UpdateData
        /// empties it every 100 ms into _queuedQuotes, so producers hold this lock only briefly.
        /// </summary>
        private List<QueuedQuoteRequest> _queuedQuoteRequests = new List<QueuedQuoteRequest>();
        /// <summary>
        /// Tag of the last selected tree node. Refresh uses it when the rebuilt tree has no
        /// selection.
        /// </summary>
        private object[] _selectedNodeTag;
        private System.ComponentModel.IContainer components = null;
        private NotifyIcon notifyIcon;
        private ToolStripMenuItem tsMenuItemExit;
        private ToolStripMenuItem tsMenuItemRestore;
        private ContextMenuStrip ctxMenu;
        private FolderBrowserDialog folderBrowser;
        private ToolStripStatusLabel tssStatus;
        private ToolStripStatusLabel tssUpdatingStatus;
        private StatusStrip statusStrip;
        private Panel pnTop;
        private ContextMenuStrip ctxTreeViewSymbolsMenu;
        private ToolStripMenuItem tsDeleteSymbolData;
        private DataGridViewTextBoxColumn orderIDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn ColOrderID;
        private DataGridViewTextBoxColumn ColPackageID;
        private DataGridViewTextBoxColumn packageNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn ColPackageName;
        private DataGridViewTextBoxColumn paymentMethodDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn orderDateDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn startDateDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn endDateDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn statusDataGridViewTextBoxColumn;
        private ToolStripStatusLabel tssProgress;
        private LinkLabel lnkLogout;
        private Label lblExpireDate;
        private Label lblProductDesc;
        private Label lblOnlineSupporter;
        private Label lblSoftwareVersion;
        private LinkLabel lnkHelp;
        private Label lblUserName;
        private Label label2;
        private Label label1;
        private Label lblExpiredDate;
        private Label lblLicensedTo;
        private Label lblVersion;
        private Label lblProductEdition;
        private LinkLabel lnkUpgradeService;
        private TabPage tabPageSettings;
        private GroupBox groupBox1;
        private LinkLabel lnkInstallAmiScripts;
        private LinkLabel lnkInstallAmiPlugin;
        private Label lblDataDir;
        private LinkLabel lnkBrowseDataDir;
        private TextBox txtDataDir;
        private Label label15;
        private Button btnSaveSettings;
        private TabPage tabPageIndex;
        private Button btnCreateCustomIndex;
        private DataGridView dgvCustomIndices;
        private DataGridViewLinkColumn ColDeleteCustomIndex;
        private DataGridViewLinkColumn ColEditCustomIndex;
        private DataGridViewTextBoxColumn ColCustomIndex;
        private DataGridViewTextBoxColumn ColCustomIndexName;
        private DataGridViewTextBoxColumn ColCustomIndexSymbols;
        private Label label30;
        private Label label14;
        private GroupBox gbCalculateIndex;
        private Button btnCalculate;
        private TextBox txtBaseIndexValue;
        private Label label28;
        private DateTimePicker dpBaseIndexDate;
        private Label label27;
        private Label lblLastCalculated;
        private Label lblLastCalculatedDate;
        private TabPage tabPageView;
        private Panel panel3;
        private SplitContainer splitContainer1;
        private TreeView tvSecurities;
        private Panel panel1;
        private TextBox txtSymbolToSearch;
        private PictureBox picSearchSymbol;
        private Label autoLabel1;
        private DataGridView dgvQuotes;
        private DataGridViewTextBoxColumn Date;
        private DataGridViewTextBoxColumn Time;
        private DataGridViewTextBoxColumn Open;
        private DataGridViewTextBoxColumn High;
        private DataGridViewTextBoxColumn Low;
        private DataGridViewTextBoxColumn Close;
        private DataGridViewTextBoxColumn Volume;
        private DataGridViewTextBoxColumn OpenInt;
        private ToolStrip toolStrip1;
        private ToolStripDropDownButton tsbOpenDirectory;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbRefresh;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripLabel toolStripLabel1;
        private ToolStripTextBox txtFromDate;
        private ToolStripLabel toolStripLabel2;
        private ToolStripTextBox txtToDate;
        private ToolStripLabel tsbDateFormat;
        private Label label18;
        private ToolStrip miniToolStrip;
        private TabPage tabPageUpdate;
        private Label label6;
        private GroupBox groupBoxDataStatus;
        private Label label9;
        private Label label33;
        private Label label7;
        private Button btnUpdateData;
        private TabControl tabMain;
        private CheckBox chkUpdateMetaStock;

        public MainForm()
        {
            InitializeComponent();

            // Without a saved session the form hides and shows the login dialog, and only an OK
            // result counts as success.
            bool loginSuccess = AuthService.IsLoggedIn();
            if (loginSuccess == false)
            {
                Hide();
                var loginDlg = new LoginForm();
                loginSuccess = loginDlg.ShowDialog() == DialogResult.OK;
            }
            // On failure, Application.Exit ends a message loop that is already running. With no
            // loop to end, the tray icon is disposed and Environment.Exit stops the process at
            // once.
            if (loginSuccess == false)
            {
                if (Application.MessageLoop)
                {
                    Application.Exit();
                }
                else
                {
                    this.notifyIcon.Dispose();
                    Environment.Exit(0);
                }
            }

            // Assigns the tree's delete menu and the tray menu, which InitializeComponent creates
            // but does not attach.
            tvSecurities.ContextMenuStrip = ctxTreeViewSymbolsMenu;
            notifyIcon.ContextMenuStrip = ctxMenu;

            // The balloon is shown on every start, right after the login succeeds.
            this.notifyIcon.BalloonTipText = "Phần mềm cập nhật dữ liệu phân tích kỹ thuật.";
            this.notifyIcon.BalloonTipTitle = "TelriDex MiriRen";
            this.notifyIcon.ShowBalloonTip(1);
            // The chkUpdateMetaStock box stays hidden, yet LoadSettings still sets it from the
            // saved setting and SaveSettings still stores its state.
            chkUpdateMetaStock.Visible = false;
            // Raises the thread-pool minimum so the many Task.Run loops and write tasks get
            // threads at once instead of waiting for the pool to grow.
            ThreadPool.SetMinThreads(100, 100);
            _instance = this;
        }

        public static Form Instance => _instance;

        private async Task UpdateSubscribedService()
        {
            // A null membership leaves the stored settings unchanged, but the labels are still
            // refreshed from them below.
            var membership = await AuthService.GetMembership();
            if (membership != null)
            {
                // Version and expiry are saved together under _lockObj, and a license is then
                // generated from the same two values.
                lock (_lockObj)
                {
                    Settings.Default.Version = membership.Level;
                    Settings.Default.ExpiredDate = membership.EndDate;
                    Settings.Default.Save();
                }
                LicensingUtil.GenerateLicense(membership.Level, membership.EndDate);
            }
            this.ShowSubscribedService();
            // Prompts at most once per run, and only for levels above zero that have an end date
            // less than 15 days away, including one already past. An end date 10 days out prompts;
            // one 20 days out does not.
            if (!_notifyExpiredService && membership != null && membership.Level > 0 && membership.EndDate != null)
            {
                if ((DateTime)membership.EndDate < DateTime.Now.AddDays(15))
                {
                    // Invoke waits for the user's answer, so the flag below is set only after the
                    // dialog closes.
                    Invoke(new MethodInvoker(() =>
                    {
                        // Hiện thông báo hết hạn
                        if (DialogResult.Yes == MessageBox.Show(String.Format("TelriDex MiriRen của bạn hết hạn vào ngày {0}. Bạn có muốn gia hạn sử dụng phần mềm không?", membership.EndDate.Value.ToString("dd/MM/yyyy")), "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1))
                        {
                            System.Diagnostics.Process.Start(MiriRen.Properties.Settings.Default.PurchaseUrl);
                        }
                    }));
                    _notifyExpiredService = true;
                }
            }

            // Compares the connection that the server records for the account with this client's
            // ConnectionId. A different value means another machine holds the session, so the
            // client logs out, shows the warning on a topmost owner form and exits. A null
            // connection skips the check.
            var connection = await AuthService.GetConnection();
            if (connection != null && connection.MACAddress != QuoteService.ConnectionId)
            {
                AuthService.Logout();
                Invoke(new MethodInvoker(() =>
                {
                    MessageBox.Show(new Form() { TopMost = true }, "Tài khoản của bạn đã đăng nhập trên 1 máy khác. Bản quyền phần mềm TelriDex MiriRen chỉ cho phép dùng trên 1 máy đồng thời.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }));
                Application.Exit();
            }
        }

        private void ShowSubscribedService()
        {
            // Goes through Invoke because polling tasks call it as well as Load. Level 0 shows
            // FREE, 1 shows BASIC and every other value shows PROFESSIONAL; a missing expiry shows
            // N/A.
            Invoke(new MethodInvoker(() =>
            {
                int version = 0;
                DateTime? expiredDate = null;
                version = Settings.Default.Version;
                expiredDate = Settings.Default.ExpiredDate;
                this.lblUserName.Text = Settings.Default.UserName;
                this.lblVersion.Text = version == 1 ? "BASIC" : (version == 0 ? "FREE" : "PROFESSIONAL");
                this.lblExpiredDate.Text = expiredDate != null ? ((DateTime)expiredDate).ToString("dd/MM/yyyy") : "N/A";
            }));
        }

        private void PersistSymbolInfo()
        {
            try
            {
                // Nothing is saved until a data folder is set, and any save error is swallowed so
                // the polling loop that calls this keeps running.
                if (string.IsNullOrEmpty(_dataDir)) { return; }
                LocalDataService.SaveSymbolInfo(_allSymbolInfo);
            }
            catch (Exception)
            {
            }
        }

        private async Task UpdateSymbolInfo()
        {
            // Unlike the symbol lists, the fetched result replaces _allSymbolInfo even when it is
            // null or empty.
            _allSymbolInfo = await MarketService.GetSymbolInfoAsync();
            this.PersistSymbolInfo();
        }

        private void PersistSymbolList()
        {
            // Skipped until a data folder exists, and save errors are swallowed.
            if (string.IsNullOrEmpty(_dataDir)) { return; }
            try
            {
                // Saves the server symbols together with custom-index entries rebuilt from
                // _userIndices, as GetAllSymbols assembles them.
                var symbols = GetAllSymbols();
                var symbolTypes = GetSymbolTypes();
                LocalDataService.SaveSymbolList(symbols, symbolTypes);
            }
            catch (Exception)
            {
            }
        }

        private async Task UpdateSymbolList()
        {
            // The two fetches run one after the other. A null or empty result keeps the list
            // already held rather than clearing it.
            var items = await MarketService.GetSymbolsAsync();
            var types = await MarketService.GetSymbolTypesAsync();

            lock (_lockObj)
            {
                if (items != null && items.Count > 0)
                {
                    _symbols = items;
                }
                if (types != null && types.Count > 0)
                {
                    _symbolTypes = types;
                }
            }

            // Runs outside the lock. LoadCustomIndexSymbols then removes any custom entries from
            // _symbols and re-adds one per user index.
            this.PersistSymbolList();
            this.LoadCustomIndexSymbols();
            // Update data cho window giao diện chính
            if (types != null)
            {
                // Rebuilds the drop-down on the UI thread in three groups: EOD buttons for
                // categories with HasEOD, then tick buttons and one-minute buttons for categories
                // with HasIntraday. Each button's Tag holds the category and data type that
                // OnOpenDataItemClick reads. Clearing first keeps repeated polls from stacking
                // duplicate buttons.
                Invoke(new MethodInvoker(() =>
                {
                    var dropdown = (ToolStripDropDownMenu)this.tsbOpenDirectory.DropDown;
                    dropdown.ShowCheckMargin = dropdown.ShowImageMargin = false;

                    this.tsbOpenDirectory.DropDownItems.Clear();

                    var stockText = new ToolStripLabel("Dữ liệu EOD");
                    stockText.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    stockText.Font = new Font(stockText.Font, FontStyle.Bold);
                    this.tsbOpenDirectory.DropDownItems.Add(stockText);

                    foreach (var type in types.Where(t => t.HasEOD).ToList())
                    {
                        var eodItem = new ToolStripButton("   " + type.Name);
                        eodItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        eodItem.Tag = new object[] { type, DataType.EOD };
                        eodItem.Click += this.OnOpenDataItemClick;
                        this.tsbOpenDirectory.DropDownItems.Add(eodItem);
                    }

                    var eodSeparator = new ToolStripSeparator();
                    eodSeparator.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    this.tsbOpenDirectory.DropDownItems.Add(eodSeparator);

                    var intradayText = new ToolStripLabel("Dữ liệu Tick");
                    intradayText.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    intradayText.Font = new Font(intradayText.Font, FontStyle.Bold);
                    this.tsbOpenDirectory.DropDownItems.Add(intradayText);

                    var intradayTypes = types.Where(t => t.HasIntraday).ToList();
                    foreach (var type in intradayTypes)
                    {
                        var intradayItem = new ToolStripButton("   " + type.Name);
                        intradayItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        intradayItem.Tag = new object[] { type, DataType.IntradayTick };
                        intradayItem.Click += this.OnOpenDataItemClick;
                        this.tsbOpenDirectory.DropDownItems.Add(intradayItem);
                    }

                    var intradaySeparator = new ToolStripSeparator();
                    intradaySeparator.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    this.tsbOpenDirectory.DropDownItems.Add(intradaySeparator);

                    var timeBarText = new ToolStripLabel("Dữ liệu phút");
                    timeBarText.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    timeBarText.Font = new Font(intradayText.Font, FontStyle.Bold);
                    this.tsbOpenDirectory.DropDownItems.Add(timeBarText);

                    foreach (var type in intradayTypes)
                    {
                        var timeBarItem = new ToolStripButton("   " + type.Name);
                        timeBarItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        timeBarItem.Tag = new object[] { type, DataType.IntradayOneMinuteBar };
                        timeBarItem.Click += this.OnOpenDataItemClick;
                        this.tsbOpenDirectory.DropDownItems.Add(timeBarItem);
                    }
                }));
            }
        }

        private void OnOpenDataItemClick(object sender, EventArgs e)
        {
            // The Tag must be {SymbolType, DataType}, as set when the drop-down is built.
            var tag = (object[])((ToolStripItem)sender).Tag;
            var symbolType = (SymbolType)tag[0];
            var dataType = (DataType)tag[1];
            this.OpenDataFolder(symbolType, dataType);
        }

        private bool IsDataReady
        {
            get
            {
                // True only when both the symbol list and the category list are non-empty. The
                // download methods return early while it is false.
                lock (_lockObj)
                {
                    return (_symbols != null && _symbols.Count > 0 && _symbolTypes != null && _symbolTypes.Count > 0);
                }
            }
        }

        private SymbolType GetSymbolType(string type)
        {
            lock (_lockObj)
            {
                // SingleOrDefault returns null for an unknown type and throws if two categories
                // share the same Type.
                return _symbolTypes.SingleOrDefault(t => t.Type == type);
            }
        }

        private List<SymbolType> GetSymbolTypes()
        {
            lock (_lockObj)
            {
                // Returns a copy so callers can enumerate it after the lock is released, even
                // while a poll swaps in a new list.
                return _symbolTypes.ToList();
            }
        }

        private List<SymbolType> GetMainSymbolTypes()
        {
            lock (_lockObj)
            {
                // Same copy without the "custom" category. The download, adjusted-data and
                // progress methods all take their categories from this list.
                var result = _symbolTypes.ToList();
                result.RemoveAll(t => t.Type == "custom");
                return result;
            }
        }

        private List<SymbolItem> GetAllSymbols()
        {
            lock (_lockObj)
            {
                // Drops any "custom" entries held in _symbols and appends one entry per user
                // index, with the name passed through ConvertVietnameseTextToUnsignText. This is
                // the list that PersistSymbolList saves.
                var result = _symbols.ToList();
                result.RemoveAll(s => s.Type == "custom");
                if (_userIndices != null && _userIndices.Count > 0)
                {
                    var userIndices = _userIndices.ToList();
                    foreach (var userIndex in userIndices)
                    {
                        var symbol = new SymbolItem()
                        {
                            Exchange = string.Empty,
                            ICBIndustry = string.Empty,
                            Name = Lib.Util.ConvertVietnameseTextToUnsignText(userIndex.Name),
                            Symbol = userIndex.Symbol,
                            Type = "custom"
                        };
                        result.Add(symbol);
                    }
                }
                return result;
            }
        }

        private List<SymbolItem> GetSymbolsByType(string type)
        {
            lock (_lockObj)
            {
                return _symbols.Where(s => s.Type == type).ToList();
            }
        }

        private List<SymbolItem> GetOrderedSymbolsByType(string type)
        {
            lock (_lockObj)
            {
                // Interleaves symbols by their first character. The groups are the distinct first
                // characters in sorted order, each pass takes the next remaining symbol from the
                // next group, and an exhausted group is passed over. For AAA, ABB and BCC the
                // groups are A and B, and the result is AAA, BCC, ABB.
                var symbols = _symbols.Where(s => s.Type == type).ToList();
                var result = new List<SymbolItem>();
                var groups = symbols.Select(s => s.Symbol.First().ToString()).Distinct().OrderBy(s => s).ToList();
                int groupIndex = 0;
                while (symbols.Count > 0)
                {
                    var symbol = symbols.Where(s => s.Symbol.First().ToString() == groups[groupIndex]).FirstOrDefault();
                    if (symbol != null)
                    {
                        result.Add(symbol);
                        symbols.Remove(symbol);
                    }
                    groupIndex = (groupIndex + 1) % groups.Count;
                }
                return result;
            }
        }

        private SymbolItem GetSymbol(string symbol, string type)
        {
            lock (_lockObj)
            {
                // Returns null when the symbol is absent for that type and throws if two entries
                // match.
                return _symbols.SingleOrDefault(s => s.Symbol == symbol && s.Type == type);
            }
        }

        private void PollServerData()
        {
            // Refreshes the symbol list and then symbol info every 10 minutes until closing; the
            // first pass runs at once.
            Task.Run(async () =>
            {
                while (!_appIsClosing)
                {
                    await this.UpdateSymbolList();
                    await this.UpdateSymbolInfo();
                    await Task.Delay(10 * 60 * 1000);
                }
            });
        }

        private void PollMembership()
        {
            // Checks membership and the single-machine rule once a minute until closing.
            Task.Run(async () =>
            {
                while (!_appIsClosing)
                {
                    await this.UpdateSubscribedService();
                    await Task.Delay(1 * 60 * 1000);
                }
            });
        }

        private void InitData()
        {
            // Runs the start-up sequence off the UI thread. The symbol list comes first because
            // later steps resolve categories and symbols from it. Last-updated quotes are loaded
            // before the first download so it can resume from them.
            Task.Run(async () =>
            {
                await UpdateSymbolList();
                this.LoadSymbolsLastUpdated();

                // A full download starts only when a data folder is set.
                if (this.ValidateSettings(true) == null)
                {
                    this.StartDownloadingData();
                }

                // Connect tới signalR để lấy giá thời gian thực
                QuoteService.RecoveryRequired += QuoteService_RecoveryRequired;
                // The handlers are subscribed before Connect so that no pushed quote arrives
                // unhandled.
                QuoteService.QuoteChanged += QuoteService_QuoteChanged;
                QuoteService.IntradayQuoteChanged += QuoteService_IntradayQuoteChanged;
                QuoteService.MinutelyIntradayQuoteChanged += QuoteService_MinutelyIntradayQuoteChanged;
                QuoteService.StateChanged += QuoteService_StateChanged;
                await QuoteService.Connect();
                // Hết phần kết nối với signalR

                this.StartDownloadingAdjustedData();
                // Starts the collector and the five writer threads; each call after this starts
                // its own loop.
                this.StartUpdatingData();
                // Polling membership information
                this.PollMembership();

                PollServerData();

                // Refreshes the per-category queue counts once a second until closing.
                Task.Run(async () =>
                {
                    while (!_appIsClosing)
                    {
                        UpdateProgress();
                        await Task.Delay(1000);
                    }
                });

                // Starts the 10-second save of last-updated quotes.
                StartSavingSymbolsLastUpdated();
            });
        }

        private void QuoteService_RecoveryRequired()
        {
            // A recovery request starts a full download only when none is running or waiting, so
            // repeated requests do not start overlapping downloads.
            bool shouldUpdate = false;
            lock (_applicationStatus)
            {
                shouldUpdate = _applicationStatus.DownloadingSymbolType == null
                    && (_applicationStatus.WaitingDownloadSymbolTypes == null || _applicationStatus.WaitingDownloadSymbolTypes.Count == 0);
            }

            if (shouldUpdate)
            {
                this.StartDownloadingData();
            }
        }

        private void QuoteService_StateChanged(string state)
        {
            // The state text can come from a non-UI thread, so it is set through Invoke.
            Invoke(new MethodInvoker(() =>
            {
                this.tssStatus.Text = state;
            }));
        }

        private void QuoteService_IntradayQuoteChanged(string type, Quote[] quotes)
        {
            // Pushed quotes are dropped while no data folder is set or a reset is under way, and
            // also for categories missing from the current list.
            if (string.IsNullOrEmpty(_dataDir) || _preventUpdateRTData) return;

            var symbolType = GetSymbolType(type);
            if (symbolType == null) return;

            // Groups the quotes by symbol and sorts each group by date, then time. The request has
            // Overwrite true, so pushed values replace queued quotes with the same date and time.
            var groupedQuotes = quotes.GroupBy(quote => quote.Symbol).ToDictionary(g => g.Key, g => g.OrderBy(q => q.Date).ThenBy(q => q.Time).ToList());
            this.AddQueuedQuoteRequest(new QueuedQuoteRequest() { DataType = DataType.IntradayTick, Overwrite = true, Quotes = groupedQuotes, SymbolType = symbolType, });
        }

        private void QuoteService_MinutelyIntradayQuoteChanged(string type, Quote[] quotes)
        {
            if (string.IsNullOrEmpty(_dataDir) || _preventUpdateRTData) return;

            var symbolType = GetSymbolType(type);
            if (symbolType == null) return;

            // Same handling as tick pushes, but the request is tagged as one-minute bars.
            var groupedQuotes = quotes.GroupBy(quote => quote.Symbol).ToDictionary(g => g.Key, g => g.OrderBy(q => q.Date).ThenBy(q => q.Time).ToList());
            this.AddQueuedQuoteRequest(new QueuedQuoteRequest() { DataType = DataType.IntradayOneMinuteBar, Overwrite = true, Quotes = groupedQuotes, SymbolType = symbolType, });
        }

        private void QuoteService_QuoteChanged(string type, Quote[] quotes)
        {
            if (string.IsNullOrEmpty(_dataDir) || _preventUpdateRTData) return;

            // EOD pushes get a zero time so that each day has one date-and-time key when merged
            // with downloaded EOD quotes. The array is changed before the category check.
            foreach (var quote in quotes) quote.Time = 0;
            var symbolType = GetSymbolType(type);
            if (symbolType == null) return;

            var groupedQuotes = quotes.GroupBy(quote => quote.Symbol).ToDictionary(g => g.Key, g => g.OrderBy(q => q.Date).ToList());
            this.AddQueuedQuoteRequest(new QueuedQuoteRequest() { DataType = DataType.EOD, Overwrite = true, Quotes = groupedQuotes, SymbolType = symbolType, });
        }

        private void ResetDataQueue()
        {
            lock (_queuedQuotes)
            {
                // Drops all pending writes; writes already taken by a writer still finish.
                _queuedQuotes.Clear();
            }
        }

        private void ResetDataStatus()
        {
            // Clears the in-memory and the saved last-updated quotes, so the next download sends
            // no start point for any symbol. When no status was loaded, only the in-memory copy is
            // cleared.
            _symbolLastUpdated.Clear();
            lock (_lockObj)
            {
                if (_dataStatus == null) { return; }
                _dataStatus.LastUpdated = new Dictionary<string, Quote>();
                LocalDataService.SaveDataStatus(_dataStatus);
            }
        }

        private void ResetSymbolsLastUpdated(List<string> symbols, string type, DataType dataType)
        {
            lock (_lockObj)
            {
                if (_dataStatus == null) { return; }
                if (_dataStatus.LastUpdated == null) { return; }

                foreach (var symbol in symbols)
                {
                    // Same key format as UpdateSymbolLastUpdated, for example "EOD_stock_ABC".
                    // Without its key, the next download sends no start point for that symbol.
                    // When no status or map exists, the method returns without saving.
                    string key = dataType.ToString("g") + "_" + type + "_" + symbol;
                    if (_dataStatus.LastUpdated.ContainsKey(key))
                    {
                        _dataStatus.LastUpdated.Remove(key);
                    }
                }
                LocalDataService.SaveDataStatus(_dataStatus);
            }
        }

        private void LoadSymbolsLastUpdated()
        {
            lock (_lockObj)
            {
                // Replaces the concurrent dictionary with a copy of the saved map, or with an
                // empty one. Entries not yet saved are lost, which is why the delete handler saves
                // first.
                if (_dataStatus == null || _dataStatus.LastUpdated == null)
                {
                    _symbolLastUpdated = new ConcurrentDictionary<string, Quote>();
                    return;
                }
                _symbolLastUpdated = new ConcurrentDictionary<string, Quote>(_dataStatus.LastUpdated);
            }
        }

        private void SaveSymbolsLastUpdated()
        {
            // Skipped during a reset, so cleared data is not written back.
            if (_preventUpdateRTData) return;

            lock (_lockObj)
            {
                if (_dataStatus == null)
                {
                    _dataStatus = new DataStatus();
                }
                // Snapshots the concurrent dictionary into a plain one under _lockObj and creates
                // the status object on the first save.
                _dataStatus.LastUpdated = _symbolLastUpdated.ToDictionary(p => p.Key, p => p.Value);
                LocalDataService.SaveDataStatus(_dataStatus);
            }
        }

        private void StartSavingSymbolsLastUpdated()
        {
            Task.Run(async () =>
            {
                // Saves every 10 seconds for as long as the process runs.
                while (true)
                {
                    await Task.Delay(10 * 1000);
                    SaveSymbolsLastUpdated();
                }
            });
        }

        private void UpdateSymbolLastUpdated(SymbolItem symbol, DataType dataType, Quote quote)
        {
            string key = dataType.ToString("g") + "_" + symbol.Type + "_" + symbol.Symbol;
            // Stores this quote whether or not the key already exists.
            _symbolLastUpdated.AddOrUpdate(key, quote, (k, v) => { return quote; });
        }

        private Dictionary<string, Quote> GetSymbolLastUpdated(SymbolType symbolType, DataType dataType)
        {
            Dictionary<string, Quote> result = new Dictionary<string, Quote>();
            var keyPrefix = dataType.ToString("g") + "_" + symbolType.Type + "_";
            // Keeps the keys with the given data type and category prefix and strips that prefix,
            // so "EOD_stock_ABC" becomes "ABC". TryGetValue skips any key removed between the scan
            // and the lookup.
            var keys = _symbolLastUpdated.Keys.ToList().Where(s => s.StartsWith(keyPrefix)).Select(s => s.Substring(keyPrefix.Length)).ToList();
            foreach (var key in keys)
            {
                var prefixedKey = keyPrefix + key;
                Quote initialQuote = null;
                if (_symbolLastUpdated.TryGetValue(prefixedKey, out initialQuote))
                {
                    result.Add(key, initialQuote);
                }
            }
            return result;
        }

        private void UpdateDataLastAdjustedDate(SymbolType symbolType, long date)
        {
            // Adds or overwrites the category's date, creating the containers when missing, and
            // saves the status at once.
            lock (_lockObj)
            {
                if (_dataStatus == null)
                {
                    _dataStatus = new DataStatus();
                }
                if (_dataStatus.LastAdjustedDate == null)
                {
                    _dataStatus.LastAdjustedDate = new Dictionary<string, long>();
                }
                if (_dataStatus.LastAdjustedDate.ContainsKey(symbolType.Type) == false)
                {
                    _dataStatus.LastAdjustedDate.Add(symbolType.Type, date);
                }
                else
                {
                    _dataStatus.LastAdjustedDate[symbolType.Type] = date;
                }
                LocalDataService.SaveDataStatus(_dataStatus);
            }
        }

        private long? GetDataLastAdjustedDate(SymbolType symbolType)
        {
            lock (_lockObj)
            {
                // Null means no adjusted date is recorded for the category, and that null is
                // passed on to the adjusted download.
                if (_dataStatus == null || _dataStatus.LastAdjustedDate == null)
                {
                    return null;
                }
                if (_dataStatus.LastAdjustedDate.ContainsKey(symbolType.Type))
                {
                    return _dataStatus.LastAdjustedDate[symbolType.Type];
                }
                return null;
            }
        }

        private void ShowWindowInNormalState()
        {
            // Show alone leaves a minimized form minimized; setting Normal restores it.
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window, which leaves the tray icon as the way back.
            if (FormWindowState.Minimized == this.WindowState)
            {
                Hide();
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            this.lblSoftwareVersion.Text = "ver. " + Settings.Default.SoftwareVersionCode;
            // The default viewing range runs from one month ago to today, in the dd/MM/yyyy form
            // that LoadQuotes parses.
            this.txtToDate.Text = (DateTime.Today).ToString("dd/MM/yyyy");
            this.txtFromDate.Text = DateTime.Today.AddMonths(-1).ToString("dd/MM/yyyy");

            // Status and user indices are loaded before LoadSettings and InitData, which read
            // them.
            _dataStatus = LocalDataService.LoadDataStatus();
            _userIndices = LocalDataService.LoadUserIndices();
            LoadSettings();
            LoadCustomIndicesTab();
            ShowSubscribedService();
            // The change handlers are attached after LoadSettings fills the controls, so that
            // filling neither enables Save nor shows the warning.
            this.txtDataDir.TextChanged += this.userSettings_Changed;
            this.chkUpdateMetaStock.CheckedChanged += this.userSettings_Changed;
            InitData();
            AutoUpdateService.Start();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only sets the flag; each loop stops at its next check.
            _appIsClosing = true;
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.notifyIcon.Dispose();
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            ShowWindowInNormalState();
        }

        private void ctxMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == tsMenuItemExit)
            {
                // The tray icon is disposed before Environment.Exit so it is removed from the
                // notification area.
                this.notifyIcon.Dispose();
                Environment.Exit(0);
            }
            else if (e.ClickedItem == tsMenuItemRestore)
            {
                ShowWindowInNormalState();
            }
        }

        private void lnkUpgradeService_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(MiriRen.Properties.Settings.Default.PurchaseUrl);
        }

        private void btnUpdateData_Click(object sender, EventArgs e)
        {
            // Without silent, ValidateSettings shows the error itself.
            if (!string.IsNullOrEmpty(this.ValidateSettings()))
            {
                return;
            }
            if (MessageBox.Show("Bạn có chắc muốn tải lại toàn bộ dữ liệu?", "Tải lại dữ liệu", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }
            // The flag is on only while the queue and status are reset and the download is
            // started; the download itself runs on its own thread after this call returns.
            _preventUpdateRTData = true;
            ResetDataQueue();
            ResetDataStatus();
            StartDownloadingData();
            _preventUpdateRTData = false;
        }

        private void btnUpdateDataMT4_Click(object sender, EventArgs e)
        {
        }

        private void lnkBuy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(@"http://shop.example/Members");
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(@"http://shop.example/Members");
        }

        private void lblLaunchSkype_Click(object sender, EventArgs e)
        {
            // The label's Tag holds the contact name. Opening the chat URI throws Win32Exception
            // when no handler is registered, and that exception is ignored.
            var skypeName = (string)((Label)sender).Tag;
            if (!string.IsNullOrEmpty(skypeName))
            {
                try
                {
                    System.Diagnostics.Process.Start("skype:" + skypeName + "?chat");
                }
                catch (System.ComponentModel.Win32Exception) { }
            }
        }

        private void lnkBrowseDataDir_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens at the current text, and only an OK result copies the choice back, which fires
            // TextChanged and enables Save.
            this.folderBrowser.SelectedPath = this.txtDataDir.Text;
            if (this.folderBrowser.ShowDialog() == DialogResult.OK)
            {
                this.txtDataDir.Text = this.folderBrowser.SelectedPath;
            }
        }

        private void picSearchSymbol_Click(object sender, EventArgs e)
        {
            // Case-insensitive prefix search over node text of the form "symbol-name". Each root
            // node is checked before its children, and the first match is selected, which fires
            // AfterSelect and loads its quotes. Empty search text matches the first node.
            foreach (TreeNode rootNode in this.tvSecurities.Nodes)
            {
                if (rootNode.Text.ToUpper().IndexOf(this.txtSymbolToSearch.Text.ToUpper()) == 0)
                {
                    this.tvSecurities.SelectedNode = rootNode;
                    return;
                }
                if (rootNode.Nodes.Count > 0)
                {
                    foreach (TreeNode node in rootNode.Nodes)
                    {
                        if (node.Text.ToUpper().IndexOf(this.txtSymbolToSearch.Text.ToUpper()) == 0)
                        {
                            this.tvSecurities.SelectedNode = node;
                            return;
                        }
                    }
                }
            }
        }

        private void txtSymbolToSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.picSearchSymbol_Click(this, new EventArgs());
            }
        }

        private void txtViewDataDateTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter in either date box reloads the selected symbol for the new range; the
                // handler does not read the null event arguments.
                this.tvSecurities_AfterSelect(sender, null);
            }
        }

        private void tvSecurities_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The Tag layout is {SymbolItem, SymbolType, DataType}, set by OpenDataFolder. It is
            // remembered so Refresh can reopen the same category after the tree is cleared.
            if (tvSecurities.SelectedNode == null || tvSecurities.SelectedNode.Tag == null) return;
            var tag = (object[])tvSecurities.SelectedNode.Tag;
            var symbolItem = (SymbolItem)tag[0];
            var symbolType = (SymbolType)tag[1];
            var dataType = (DataType)tag[2];
            _selectedNodeTag = tag;
            this.LoadQuotes(symbolItem.Symbol, symbolType, dataType);
        }

        private void tsDeleteSymbolData_Click(object sender, EventArgs e)
        {
            if (tvSecurities.SelectedNode == null || tvSecurities.SelectedNode.Tag == null) return;
            var tag = (object[])tvSecurities.SelectedNode.Tag;
            var symbolItem = (SymbolItem)tag[0];
            var symbolType = (SymbolType)tag[1];
            var dataType = (DataType)tag[2];
            if (MessageBox.Show("Bạn có muốn xóa dữ liệu của mã '" + symbolItem.Symbol + "' ?", "Xóa dữ liệu", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Deletes the symbol's data file, whose path AmiDataManager builds under the data
            // folder.
            File.Delete(new AmiDataManager(Path.Combine(_dataDir, "AmiBroker")).GetQuotePath(symbolItem.Symbol, symbolType.Type, dataType));
            // The order matters. Saving first writes any newer in-memory quotes. Removing the key
            // then edits the saved map. Reloading copies that map back, so the periodic save does
            // not restore the deleted key.
            this.SaveSymbolsLastUpdated();
            this.ResetSymbolsLastUpdated(new List<string>() { symbolItem.Symbol }, symbolType.Type, dataType);
            this.LoadSymbolsLastUpdated();
            // Reloads the view, which is now empty for this symbol.
            this.tvSecurities_AfterSelect(sender, null);
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            // Falls back to the remembered tag when nothing is selected.
            var tag = (object[])(this.tvSecurities.SelectedNode != null ? this.tvSecurities.SelectedNode.Tag : _selectedNodeTag);
            if (tag == null) return;

            var symbolItem = (SymbolItem)tag[0];
            var symbolType = (SymbolType)tag[1];
            var dataType = (DataType)tag[2];
            this.OpenDataFolder(symbolType, dataType);
            // Rebuilding the tree clears its selection, so the root node with the same symbol is
            // found and selected again, which reloads its quotes.
            for (int i = 0; i < this.tvSecurities.Nodes.Count; i++)
            {
                tag = (object[])this.tvSecurities.Nodes[i].Tag;
                if (((SymbolItem)tag[0]).Symbol == symbolItem.Symbol)
                {
                    this.tvSecurities.SelectedNode = this.tvSecurities.Nodes[i];
                    return;
                }
            }
        }

        private void OpenDataFolder(SymbolType symbolType, DataType dataType)
        {
            // Lists every symbol of the category as flat root nodes titled "symbol-name", each
            // tagged with the item, the category and the data type; the previous tree is
            // discarded.
            var securityItems = this.GetSymbolsByType(symbolType.Type);

            // Cập nhật cây
            this.tvSecurities.Nodes.Clear();
            foreach (var securityItem in securityItems)
            {
                var node = new TreeNode(securityItem.Symbol + "-" + securityItem.Name);
                node.Tag = new object[] { securityItem, symbolType, dataType };
                this.tvSecurities.Nodes.Add(node);
            }
        }

        private TimeSpan ParseTime(string value)
        {
            // Left-pads a numeric time to six digits and splits it into hours, minutes and
            // seconds, so "93015" becomes "093015", which is 9:30:15. Input longer than six
            // characters takes the hour from its first two characters and the rest from its last
            // four.
            var stringBuilder = new StringBuilder();
            for (int i = 0; i < 6 - value.Length; i++)
            {
                stringBuilder.Append("0");
            }
            stringBuilder.Append(value);
            value = stringBuilder.ToString();
            string second = value.Substring(value.Length - 2, 2);
            string minute = value.Substring(value.Length - 4, 2);
            string hour = value.Substring(0, 2);
            return new TimeSpan(int.Parse(hour), int.Parse(minute), int.Parse(second));
        }

        private void dgvQuotes_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            string dateFormat = "dd/MM/yyyy";
            // Virtual-mode cell provider: rows past the loaded list get null, and each of the
            // eight columns replaces this placeholder text.
            e.Value = "Row=" + e.RowIndex.ToString() + ", Column=" + e.ColumnIndex.ToString();

            if (e.RowIndex >= _viewingQuotes.Count)
            {
                e.Value = null;
                return;
            }
            var quote = _viewingQuotes[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case 0:
                    // Dates are stored as yyyyMMdd integers and shown as dd/MM/yyyy.
                    var dateString = quote.Date.ToString();
                    var qDate = DateTime.ParseExact(dateString, "yyyyMMdd", null);
                    e.Value = qDate.ToString(dateFormat);
                    break;
                case 1:
                    // Times are stored as hhmmss integers, so 93015 is padded to 093015 and shown
                    // as 09:30:15.
                    var qTime = TimeSpan.ParseExact(quote.Time.ToString().PadLeft(6, '0'), "hhmmss", null);
                    e.Value = qTime.ToString();
                    break;
                case 2:
                    // Prices show two decimals; volume and open interest below show none.
                    e.Value = quote.Open.ToString("N2");
                    break;
                case 3:
                    e.Value = quote.High.ToString("N2");
                    break;
                case 4:
                    e.Value = quote.Low.ToString("N2");
                    break;
                case 5:
                    e.Value = quote.Close.ToString("N2");
                    break;
                case 6:
                    e.Value = quote.Volume.ToString("N0");
                    break;
                case 7:
                    e.Value = quote.OpenInt.ToString("N0");
                    break;
            }
        }

        private void LoadQuotes(string symbol, SymbolType symbolType, DataType dataType)
        {
            List<Quote> lstResult = null;

            // Đẩy xuống file local được ghi bởi AmiBroker
            AmiDataManager manager = new AmiDataManager(Path.Combine(_dataDir, "AmiBroker"));
            // Reads at most 65000 quotes for the symbol.
            lstResult = manager.GetQuotes(symbol, symbolType.Type, dataType, 65000);
            _viewingQuotes = new List<Quote>();
            // The grid is emptied before any check, so a failed load never leaves old rows behind.
            this.dgvQuotes.Rows.Clear();
            this.dgvQuotes.RowCount = 0;
            if (lstResult == null || lstResult.Count == 0)
            {
                MessageBox.Show(string.Format("{0} không có dữ liệu.", symbol), "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                var dtFormat = "dd/MM/yyyy";
                DateTime fromDate, toDate;
                // Both boxes must parse as dd/MM/yyyy. The dates become yyyyMMdd integers, which
                // sort in the same order as the dates, and the filter includes both ends.
                if (DateTime.TryParseExact(this.txtFromDate.Text, dtFormat, null, System.Globalization.DateTimeStyles.None, out fromDate) && DateTime.TryParseExact(this.txtToDate.Text, dtFormat, null, System.Globalization.DateTimeStyles.None, out toDate))
                {
                    int iFromDate = Convert.ToInt32(fromDate.ToString("yyyyMMdd"));
                    int iToDate = Convert.ToInt32(toDate.ToString("yyyyMMdd"));
                    lstResult = lstResult.Where(q => q.Date >= iFromDate && q.Date <= iToDate).ToList();
                    _viewingQuotes = lstResult;
                    // Setting RowCount makes the grid call CellValueNeeded for each visible cell.
                    this.dgvQuotes.RowCount = lstResult.Count;
                }
                else
                {
                    MessageBox.Show("Định dạng ngày tháng không chính xác.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void StartUpdatingData()
        {
            this.UpdateData();
        }

        private QueuedQuoteItem DequeueQuotesToUpdate()
        {
            string downloadingSymbolType;
            List<string> waitingDownloadSymbolTypes;
            // Snapshots the download keys first, then chooses under the queue lock. Items whose
            // "type_DataType" key is downloading or waiting are held back until that download
            // finishes. Among the rest, the lowest category Priority wins, then the lower DataType
            // value. Null means the queue is empty or every item is held back.
            lock (_applicationStatus)
            {
                downloadingSymbolType = _applicationStatus.DownloadingSymbolType;
                waitingDownloadSymbolTypes = _applicationStatus.WaitingDownloadSymbolTypes.ToList();
            }

            lock (_queuedQuotes)
            {
                if (_queuedQuotes.Count == 0)
                {
                    return null;
                }
                var item = _queuedQuotes
                    .Where(q => q.SymbolType.Type + "_" + q.DataType.ToString() != downloadingSymbolType && !waitingDownloadSymbolTypes.Contains(q.SymbolType.Type + "_" + q.DataType.ToString()))
                    .OrderBy(q => q.SymbolType.Priority)
                    .ThenBy(q => q.DataType)
                    .FirstOrDefault();
                if (item == null) return null;

                if (item != null)
                {
                    _queuedQuotes.Remove(item);
                }
                return item;
            }
        }

        private void AddQueuedQuoteRequest(QueuedQuoteRequest request)
        {
            lock (_queuedQuoteRequests)
            {
                _queuedQuoteRequests.Add(request);
            }
        }

        private void EnqueueQuotesToUpdate(QueuedQuoteRequest request)
        {
            // Merges each symbol's quotes into the write queue under one lock.
            var keys = request.Quotes.Keys;
            lock (_queuedQuotes)
            {
                foreach (var symbol in keys)
                {
                    // Looks for a queued item with the same data type, category and symbol.
                    // Symbols unknown to the current list are skipped.
                    var queuedQuote = _queuedQuotes.Where(q => q.DataType == request.DataType && q.SymbolType.Type == request.SymbolType.Type && q.Symbol.Symbol == symbol).FirstOrDefault();
                    var newQuotes = request.Quotes[symbol];
                    var symbolItem = this.GetSymbol(symbol, request.SymbolType.Type);
                    if (symbolItem == null) continue;

                    if (queuedQuote == null)
                    {
                        // For a new item, Append copies request.Overwrite, so pushed quotes
                        // (Overwrite true) become append items and downloaded quotes (false)
                        // become full writes.
                        queuedQuote = new QueuedQuoteItem()
                        {
                            Append = request.Overwrite,
                            DataType = request.DataType,
                            Symbol = symbolItem,
                            SymbolType = request.SymbolType,
                            Quotes = newQuotes,
                        };
                        _queuedQuotes.Add(queuedQuote);
                    }
                    else
                    {
                        // With Overwrite, queued quotes that share a date and time with new ones
                        // are removed and the new ones added, so pushed values win. Otherwise new
                        // quotes already queued are dropped, so queued values win, and the item
                        // becomes a full write. Queued 10:00 and 10:01 merged with new 10:01 and
                        // 10:02 under Overwrite gives 10:00, the new 10:01, then 10:02.
                        if (request.Overwrite)
                        {
                            queuedQuote.Quotes.RemoveAll(q => newQuotes.Any(nq => nq.Date == q.Date && nq.Time == q.Time));
                            queuedQuote.Quotes.AddRange(newQuotes);
                        }
                        else
                        {
                            newQuotes.RemoveAll(q => queuedQuote.Quotes.Any(nq => nq.Date == q.Date && nq.Time == q.Time));
                            queuedQuote.Quotes.AddRange(newQuotes);
                            queuedQuote.Append = false;
                        }
                        // Either way the merged list is sorted by date, then time.
                        queuedQuote.Quotes = queuedQuote.Quotes.OrderBy(q => q.Date).ThenBy(q => q.Time).ToList();
                    }
                }
            }
        }

        private void StartDownloadingData()
        {
            var symbolTypes = GetMainSymbolTypes();
            lock (_applicationStatus)
            {
                // Resets the waiting list to the keys of every main category: "_EOD" for HasEOD,
                // and the tick and one-minute keys for HasIntraday. Writers hold back these keys
                // until each download completes.
                _applicationStatus.WaitingDownloadSymbolTypes.Clear();
                _applicationStatus.WaitingDownloadSymbolTypes.AddRange(symbolTypes.Where(t => t.HasEOD).Select(t => t.Type + "_EOD").ToList());
                _applicationStatus.WaitingDownloadSymbolTypes.AddRange(symbolTypes.Where(t => t.HasIntraday).Select(t => t.Type + "_" + DataType.IntradayTick).ToList());
                _applicationStatus.WaitingDownloadSymbolTypes.AddRange(symbolTypes.Where(t => t.HasIntraday).Select(t => t.Type + "_" + DataType.IntradayOneMinuteBar).ToList());
            }

            // The download runs on a background thread, and the status label is refreshed before
            // and after it.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                UpdateStatus();
                DownloadAllData();
                UpdateStatus();
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        private void StartDownloadingAdjustedData()
        {
            Task.Run(async () =>
            {
                while (!_appIsClosing)
                {
                    // Every 30 seconds each main category's server adjusted date is compared with
                    // the saved one, or with the pending value from _processingLastAdjustedDate
                    // when there is one.
                    await Task.Delay(30000);
                    var symbolTypes = GetMainSymbolTypes();
                    foreach (var type in symbolTypes)
                    {
                        var serverLastAdjustedDate = await MarketService.GetLastAdjustedDateAsync(type.Type);
                        var clientLastAdjustedDate = GetDataLastAdjustedDate(type);
                        lock (_processingLastAdjustedDate)
                        {
                            if (_processingLastAdjustedDate.ContainsKey(type.Type))
                            {
                                clientLastAdjustedDate = _processingLastAdjustedDate[type.Type];
                            }
                        }

                        // A newer server date triggers an adjusted download from the older date,
                        // and on success the server date becomes the pending value. With saved 100
                        // and server 105, quotes are fetched from 100 and 105 becomes pending, so
                        // the next cycle compares 105 with 105 and skips. A failed download leaves
                        // the pending value as it was, so the next cycle tries again.
                        if (serverLastAdjustedDate.HasValue && (!clientLastAdjustedDate.HasValue || serverLastAdjustedDate.Value > clientLastAdjustedDate.Value))
                        {
                            if (await DownloadAdjustedData(type, clientLastAdjustedDate))
                            {
                                lock (_processingLastAdjustedDate)
                                {
                                    if (_processingLastAdjustedDate.ContainsKey(type.Type))
                                    {
                                        _processingLastAdjustedDate[type.Type] = serverLastAdjustedDate.Value;
                                    }
                                    else
                                    {
                                        _processingLastAdjustedDate.Add(type.Type, serverLastAdjustedDate.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        private void DownloadAllData()
        {
            if (!this.IsDataReady)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    MessageBox.Show("Chưa kết nối được với server, vui lòng thử lại sau.", "Thông báo");
                }));
                return;
            }

            // Disables the download and settings controls for the whole download and restores them
            // at the end.
            this.Invoke(new MethodInvoker(() =>
            {
                this.btnUpdateData.Text = "Đang tải dữ liệu...";
                this.btnUpdateData.Enabled = false;
                this.txtDataDir.Enabled = false;
                this.lnkBrowseDataDir.Enabled = false;
                this.btnSaveSettings.Enabled = false;
                this.chkUpdateMetaStock.Enabled = false;
            }));

            var symbolTypes = GetMainSymbolTypes();

            // One entry per category and data type: EOD for HasEOD, and tick plus one-minute for
            // HasIntraday.
            var downloadingQueue = new List<QueuedDownload>();
            foreach (var symbolType in symbolTypes)
            {
                if (symbolType.HasEOD) downloadingQueue.Add(new QueuedDownload() { SymbolType = symbolType, DataType = DataType.EOD, });
                if (symbolType.HasIntraday)
                {
                    downloadingQueue.Add(new QueuedDownload() { SymbolType = symbolType, DataType = DataType.IntradayTick, });
                    downloadingQueue.Add(new QueuedDownload() { SymbolType = symbolType, DataType = DataType.IntradayOneMinuteBar, });
                }
            }

            // Entries are taken from the front. A failed one goes to the back after a 3-second
            // pause, so the loop repeats until every entry has succeeded.
            while (downloadingQueue.Count > 0)
            {
                var status = downloadingQueue[0];
                // Start points are read for each entry, so each download resumes from the newest
                // written quote of each symbol.
                Dictionary<string, Quote> lastUpdated = this.GetSymbolLastUpdated(status.SymbolType, status.DataType);
                bool success = this.DownloadData(status.SymbolType, status.DataType, lastUpdated);
                // Xóa item ra khỏi mảng
                downloadingQueue.RemoveAt(0);
                if (!success)
                {
                    // Nếu lỗi down lại sẽ phải down lại
                    downloadingQueue.Add(status);
                    Thread.Sleep(3000);
                }
            }

            this.Invoke(new MethodInvoker(() =>
            {
                this.btnUpdateData.Text = "Tải toàn bộ dữ liệu";
                this.btnUpdateData.Enabled = true;
                this.txtDataDir.Enabled = true;
                this.lnkBrowseDataDir.Enabled = true;
                this.btnSaveSettings.Enabled = true;
                this.chkUpdateMetaStock.Enabled = true;
            }));
        }

        private void UpdateStatus()
        {
            // Runs on the UI thread and reads the state under its lock. A symbol being written
            // takes priority, any downloading or waiting key shows the download text, and
            // otherwise the label is cleared.
            this.Invoke(new MethodInvoker(() =>
            {
                bool isDownloadingSymbols = false;
                bool isUpdatingSymbols = false;
                lock (_applicationStatus)
                {
                    isDownloadingSymbols = !string.IsNullOrEmpty(_applicationStatus.DownloadingSymbolType) || (_applicationStatus.WaitingDownloadSymbolTypes != null && _applicationStatus.WaitingDownloadSymbolTypes.Count > 0);
                    isUpdatingSymbols = !string.IsNullOrEmpty(_applicationStatus.UpdatingSymbol);
                    if (isDownloadingSymbols && !isUpdatingSymbols)
                    {
                        this.tssProgress.Text = "Đang tải dữ liệu...";
                    }
                    else if (isUpdatingSymbols)
                    {
                        this.tssProgress.Text = "Đang cập nhật " + (string.IsNullOrEmpty(_applicationStatus.UpdatingSymbol) ? string.Empty : _applicationStatus.UpdatingSymbol);
                    }
                    else
                    {
                        this.tssProgress.Text = string.Empty;
                    }
                }
            }));
        }

        private void UpdateDataLastAdjustedDates()
        {
            bool isUpdating = false;
            lock (_queuedQuotes)
            {
                // Pending adjusted dates are saved only when the write queue is empty, so the
                // saved date moves forward only after the writers have taken the adjusted quotes
                // queued for it. Categories that are no longer listed stay pending.
                isUpdating = _queuedQuotes.Count > 0;
            }
            if (isUpdating == false)
            {
                lock (_processingLastAdjustedDate)
                {
                    if (_processingLastAdjustedDate.Count > 0)
                    {
                        var symbolTypes = _processingLastAdjustedDate.Keys.ToList();
                        foreach (var symbolType in symbolTypes)
                        {
                            var type = GetSymbolType(symbolType);
                            if (type != null)
                            {
                                UpdateDataLastAdjustedDate(type, _processingLastAdjustedDate[symbolType]);
                                _processingLastAdjustedDate.Remove(symbolType);
                            }
                        }
                    }
                }
            }
        }

        private void UpdateProgress()
        {
            Dictionary<string, int> totalEODs = new Dictionary<string, int>();
            Dictionary<string, int> totalIntradays = new Dictionary<string, int>();
            var symbolTypes = GetMainSymbolTypes();
            // Counts pending items per category under the queue lock, adding tick and one-minute
            // items into one intraday count.
            lock (_queuedQuotes)
            {
                foreach (var type in symbolTypes)
                {
                    if (type.HasEOD)
                    {
                        int totalEOD = _queuedQuotes.Where(q => q.DataType == DataType.EOD && q.SymbolType.Type == type.Type).Count();
                        totalEODs.Add(type.Type, totalEOD);
                    }

                    if (type.HasIntraday)
                    {
                        int totalTicks = _queuedQuotes.Where(q => q.DataType == DataType.IntradayTick && q.SymbolType.Type == type.Type).Count();
                        int totalOneMinuteBar = _queuedQuotes.Where(q => q.DataType == DataType.IntradayOneMinuteBar && q.SymbolType.Type == type.Type).Count();
                        totalIntradays.Add(type.Type, totalTicks + totalOneMinuteBar);
                    }
                }
            }

            // Labels are found by name, for example "lblQueued_stock_EOD", and created on first
            // use: a name label and a count label per kind. Rows are 25 pixels apart starting at y
            // 100, with EOD labels at x 42 and 192 and intraday labels at 257 and 407, so the
            // third category lands at y 150. A category with neither flag still takes up a row.
            this.Invoke(new MethodInvoker(() =>
            {
                int startX = 42;
                int startY = 100;
                int index = 0;
                foreach (var type in symbolTypes)
                {
                    if (type.HasEOD)
                    {
                        var labels = this.groupBoxDataStatus.Controls.Find("lblQueued_" + type.Type + "_EOD", true);
                        Label label = labels.FirstOrDefault() as Label;
                        if (label != null)
                        {
                            label.Text = totalEODs.ContainsKey(type.Type) ? totalEODs[type.Type].ToString() : "0";
                        }
                        else
                        {
                            // Thêm mới 
                            label = new Label();
                            label.AutoSize = true;
                            label.Location = new System.Drawing.Point(startX, startY + index * 25);
                            label.Text = type.Name;
                            this.groupBoxDataStatus.Controls.Add(label);

                            label = new Label();
                            label.Name = "lblQueued_" + type.Type + "_EOD";
                            label.AutoSize = true;
                            label.Location = new System.Drawing.Point(startX + 150, startY + index * 25);
                            label.Text = totalEODs.ContainsKey(type.Type) ? totalEODs[type.Type].ToString() : "0";
                            label.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                            this.groupBoxDataStatus.Controls.Add(label);
                        }
                    }
                    if (type.HasIntraday)
                    {
                        var labels = this.groupBoxDataStatus.Controls.Find("lblQueued_" + type.Type + "_Intraday", true);
                        Label label = labels.FirstOrDefault() as Label;
                        if (label != null)
                        {
                            label.Text = totalIntradays.ContainsKey(type.Type) ? totalIntradays[type.Type].ToString() : "0";
                        }
                        else
                        {
                            // Thêm mới 
                            label = new Label();
                            label.AutoSize = true;
                            label.Location = new System.Drawing.Point(startX + 215, startY + index * 25);
                            label.Text = type.Name;
                            this.groupBoxDataStatus.Controls.Add(label);

                            label = new Label();
                            label.Name = "lblQueued_" + type.Type + "_Intraday";
                            label.AutoSize = true;
                            label.Location = new System.Drawing.Point(startX + 365, startY + index * 25);
                            label.Text = totalIntradays.ContainsKey(type.Type) ? totalIntradays[type.Type].ToString() : "0";
                            label.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                            this.groupBoxDataStatus.Controls.Add(label);
                        }
                    }
                    index++;
                }
            }));
        }

        private bool DownloadData(SymbolType symbolType, DataType dataType, Dictionary<string, Quote> lastUpdated)
        {
            // Returns false without a request while the lists are not loaded.
            if (!this.IsDataReady)
            {
                return false;
            }
            // The request carries the start quote for each symbol, taken from
            // GetSymbolLastUpdated.
            var request = new QuoteRequest()
            {
                Type = symbolType.Type,
                SymbolStartQuotes = lastUpdated,
            };
            Dictionary<string, List<Quote>> quotes = null;

            bool canDownload = true;
            // Marks this key as downloading so the writers hold it back.
            lock (_applicationStatus)
            {
                _applicationStatus.DownloadingSymbolType = symbolType.Type + "_" + dataType.ToString();
            }
            var symbols = this.GetSymbolsByType(symbolType.Type);
            // Any exception counts as a failure, and the result stays null.
            try
            {
                if (dataType == DataType.EOD)
                {
                    quotes = MarketService.GetHistoricalQuotes(request);
                }
                else if (dataType == DataType.IntradayTick)
                {
                    quotes = MarketService.GetIntradayQuotes(request);
                }
                else if (dataType == DataType.IntradayOneMinuteBar)
                {
                    quotes = MarketService.GetMinutelyIntradayQuotes(request);
                }
            }
            catch
            {
                canDownload = false;
            }

            // Under one lock the downloading mark is cleared, results are queued through the
            // request inbox with Overwrite false, and the waiting key is removed only on success.
            // A failed key keeps its items held back until a retry succeeds. An empty result still
            // counts as success.
            lock (_applicationStatus)
            {
                _applicationStatus.DownloadingSymbolType = null;
                if (quotes != null && quotes.Count > 0)
                {
                    AddQueuedQuoteRequest(new QueuedQuoteRequest()
                    {
                        DataType = dataType,
                        Overwrite = false,
                        Quotes = quotes,
                        SymbolType = symbolType,
                    });
                }
                
                if (canDownload && _applicationStatus.WaitingDownloadSymbolTypes.Contains(symbolType.Type + "_" + dataType.ToString()))
                {
                    _applicationStatus.WaitingDownloadSymbolTypes.Remove(symbolType.Type + "_" + dataType.ToString());
                }
            }
            return canDownload;
        }

        private async Task<bool> DownloadAdjustedData(SymbolType type, long? clientLastAdjustedDate)
        {
            // Skips when no folder is set, the lists are not loaded, or a full download is running
            // or waiting; false makes the caller try again next cycle.
            if (this.ValidateSettings(true) != null)
            {
                return false;
            }
            if (!this.IsDataReady)
            {
                return false;
            }
            lock (_applicationStatus)
            {
                if (_applicationStatus.DownloadingSymbolType != null || (_applicationStatus.WaitingDownloadSymbolTypes != null && _applicationStatus.WaitingDownloadSymbolTypes.Count > 0))
                {
                    return false;
                }
            }
            bool result = true;
            var dataTypes = new DataType[] { DataType.EOD, DataType.IntradayTick, DataType.IntradayOneMinuteBar };
            // Fetches the three data types in turn, marking each key as downloading, and puts
            // results straight into the write queue with Overwrite false. A failure for one data
            // type makes the result false, but the other types are still fetched.
            foreach (var dataType in dataTypes)
            {
                Dictionary<string, List<Quote>> quotes = null;
                lock (_applicationStatus)
                {
                    _applicationStatus.DownloadingSymbolType = type.Type + "_" + dataType.ToString();
                }
                try
                {
                    if (dataType == DataType.EOD)
                    {
                        quotes = await MarketService.GetAdjustedHistoricalQuotesAsync(type.Type, clientLastAdjustedDate);
                    }
                    else if (dataType == DataType.IntradayTick)
                    {
                        quotes = await MarketService.GetAdjustedIntradayQuotesAsync(type.Type, clientLastAdjustedDate);
                    }
                    else if (dataType == DataType.IntradayOneMinuteBar)
                    {
                        quotes = await MarketService.GetAdjustedMinutelyIntradayQuotesAsync(type.Type, clientLastAdjustedDate);
                    }

                    if (quotes != null && quotes.Count > 0)
                    {
                        EnqueueQuotesToUpdate(new QueuedQuoteRequest()
                        {
                            DataType = dataType,
                            Overwrite = false,
                            Quotes = quotes,
                            SymbolType = type,
                        });
                    }
                }
                catch
                {
                    result = false;
                }
                lock (_applicationStatus)
                {
                    _applicationStatus.DownloadingSymbolType = null;
                }
            }
            return result;
        }

        private void UpdateData()
        {
            // Gom request thêm vào queue
            Thread getRequestThread = new Thread(new ThreadStart(() =>
            {
                // The collector copies and empties the inbox under its lock, then merges outside
                // that lock, polling every 100 ms.
                while (!_appIsClosing)
                {
                    List<QueuedQuoteRequest> currentQueuedRequests = null;
                    lock (_queuedQuoteRequests)
                    {
                        currentQueuedRequests = _queuedQuoteRequests.ToList();
                        _queuedQuoteRequests.Clear();
                    }

                    foreach (var request in currentQueuedRequests)
                    {
                        EnqueueQuotesToUpdate(request);
                    }
                    Thread.Sleep(100);
                }
            }));
            getRequestThread.IsBackground = true;
            getRequestThread.Start();

            // Starts five writer threads, each with its own AmiDataManager, so several symbols are
            // written at the same time.
            for (int taskIndex = 0; taskIndex < 5; taskIndex++)
            {
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    var amiWriter = new AmiDataManager(Path.Combine(_dataDir, "AmiBroker"));
                    while (!_appIsClosing)
                    {
                        bool canUpdate = true;
                        if (this.ValidateSettings(true) != null)
                        {
                            canUpdate = false;
                        }

                        if (canUpdate)
                        {
                            // The base directory is reset on every pass, so a changed data folder
                            // takes effect without new threads.
                            amiWriter.SetBaseDirectory(Path.Combine(_dataDir, "AmiBroker"));
                            var queuedQuote = this.DequeueQuotesToUpdate();
                            if (queuedQuote != null)
                            {
                                if (queuedQuote.Quotes != null && queuedQuote.Quotes.Count > 0)
                                {
                                    // With five writers, the label shows whichever symbol was set
                                    // last.
                                    lock (_applicationStatus)
                                    {
                                        _applicationStatus.UpdatingSymbol = queuedQuote.Symbol.Symbol;
                                    }
                                    this.UpdateStatus();

                                    var tasks = new List<Task>();

                                    // The write runs as a task that this thread waits on. EOD
                                    // items call Write with the last argument true when Append is
                                    // false, and otherwise UpdateLast with only the newest quote.
                                    // Tick items call Write with !Append. One-minute items call
                                    // Write with true when Append is false, and otherwise
                                    // UpdateLast for each quote in time order.
                                    var t = Task.Run(() =>
                                    {
                                        if (queuedQuote.DataType == DataType.EOD)
                                        {
                                            if (!queuedQuote.Append)
                                            {
                                                amiWriter.Write(queuedQuote.Symbol, queuedQuote.DataType, queuedQuote.Quotes, true);
                                            }
                                            else
                                            {
                                                amiWriter.UpdateLast(queuedQuote.Symbol, queuedQuote.DataType, queuedQuote.Quotes[queuedQuote.Quotes.Count - 1]);
                                            }
                                        }
                                        else if (queuedQuote.DataType == DataType.IntradayTick)
                                        {
                                            amiWriter.Write(queuedQuote.Symbol, queuedQuote.DataType, queuedQuote.Quotes, !queuedQuote.Append);
                                        }
                                        else if (queuedQuote.DataType == DataType.IntradayOneMinuteBar)
                                        {
                                            if (!queuedQuote.Append)
                                            {
                                                amiWriter.Write(queuedQuote.Symbol, queuedQuote.DataType, queuedQuote.Quotes, true);
                                            }
                                            else
                                            {
                                                for (int i = 0; i < queuedQuote.Quotes.Count; i++)
                                                {
                                                    amiWriter.UpdateLast(queuedQuote.Symbol, queuedQuote.DataType, queuedQuote.Quotes[i]);
                                                }
                                            }
                                        }
                                    });
                                    tasks.Add(t);
                                    if (tasks.Count > 0)
                                    {
                                        Task.WaitAll(tasks.ToArray());
                                    }
                                    // Cleared only if the field still names this symbol, since
                                    // another writer may have set its own symbol in the meantime.
                                    lock (_applicationStatus)
                                    {
                                        if (_applicationStatus.UpdatingSymbol == queuedQuote.Symbol.Symbol)
                                        {
                                            _applicationStatus.UpdatingSymbol = null;
                                        }
                                    }
                                    this.UpdateStatus();

                                    // The list is known to be non-empty here; its newest quote
                                    // becomes the symbol's start point for later downloads.
                                    var lastQuote = queuedQuote.Quotes[queuedQuote.Quotes.Count - 1];
                                    UpdateSymbolLastUpdated(queuedQuote.Symbol, queuedQuote.DataType, lastQuote);
                                }
                                // Runs after every dequeued item, even one with no quotes.
                                this.UpdateDataLastAdjustedDates();
                            }
                            else
                            {
                                // Wait for a while
                                Thread.Sleep(500);
                            }
                        }
                        else
                        {
                            // Wait for a while
                            Thread.Sleep(500);
                        }
                    }
                }));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtDataDir.Text))
            {
                MessageBox.Show("Bạn phải chọn thư mục lưu trữ dữ liệu.", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The folder must exist and be a rooted path.
            if (!Directory.Exists(this.txtDataDir.Text) || !Path.IsPathRooted(this.txtDataDir.Text))
            {
                MessageBox.Show("Thư mục không tồn tại.", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _preventUpdateRTData = true;
            var oldDataDir = _dataDir;
            var oldUpdateMetaStock = MiriRen.Properties.Settings.Default.UpdateMetaStock;
            this.SaveSettings();
            // Changing the folder, or turning chkUpdateMetaStock on, clears the queue and starts a
            // full download. Only turning that box on also clears the last-updated quotes, so
            // everything is fetched again. Turning it off counts as no change.
            bool hasChanges = oldDataDir != _dataDir || (!oldUpdateMetaStock && MiriRen.Properties.Settings.Default.UpdateMetaStock);
            bool forceUpdate = !oldUpdateMetaStock && MiriRen.Properties.Settings.Default.UpdateMetaStock;
            if (hasChanges)
            {
                ResetDataQueue();
                if (forceUpdate) ResetDataStatus();
                MessageBox.Show("Thiết lập đã thay đổi, phần mềm sẽ tự động tải lại dữ liệu.", "Thông báo", MessageBoxButtons.OK);
                this.StartDownloadingData();
            }
            else
            {
                MessageBox.Show("Đã lưu thiết lập thành công", "Thông báo");
            }
            _preventUpdateRTData = false;
        }

        private void userSettings_Changed(object sender, EventArgs e)
        {
            // Any edit enables Save. The warning appears when the box is ticked while the saved
            // setting is off.
            this.btnSaveSettings.Enabled = true;
            if (!Settings.Default.UpdateMetaStock && this.chkUpdateMetaStock.Checked)
            {
                MessageBox.Show("Do hạn chế của MetaStock, tốc độ cập nhật dữ liệu sẽ bị chậm hơn nếu bật tùy chọn này. Hãy tắt tùy chọn này nếu không bắt buộc.", "Lưu ý");
            }
        }

        private string ValidateSettings(bool silent = false)
        {
            // Returns null when a data folder is set and the error text otherwise, showing it
            // first unless silent. Background callers pass true.
            if (string.IsNullOrEmpty(this._dataDir))
            {
                if (!silent)
                {
                    MessageBox.Show("Bạn chưa thiết lập đường dẫn lưu trữ dữ liệu", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return "Bạn chưa thiết lập đường dẫn lưu trữ dữ liệu";
            }
            return null;
        }

        private void LoadSettings()
        {
            this._dataDir = Settings.Default.DataDir;
            this.txtDataDir.Text = _dataDir;
            chkUpdateMetaStock.Checked = Settings.Default.UpdateMetaStock;
            string lastUpdate = Settings.Default.LastCalculateUserIndexes;
            if (!string.IsNullOrEmpty(lastUpdate))
            {
                this.lblLastCalculatedDate.Text = lastUpdate;
            }
            else
            {
                this.lblLastCalculatedDate.Text = "Ngày tính chỉ số";
            }

            // On first run without a folder, the user is warned, Save is enabled and the settings
            // tab is shown.
            if (String.IsNullOrEmpty(_dataDir))
            {
                MessageBox.Show("Bạn cần thiết lập thư mục lưu trữ dữ liệu cho lần đầu tiên sử dụng Miriren", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                btnSaveSettings.Enabled = true;
                tabMain.SelectedTab = tabPageSettings;
            }
        }

        private void SaveSettings()
        {
            MiriRen.Properties.Settings.Default.UpdateMetaStock = this.chkUpdateMetaStock.Checked;
            MiriRen.Properties.Settings.Default.DataDir = this.txtDataDir.Text;
            MiriRen.Properties.Settings.Default.Save();
            this.btnSaveSettings.Enabled = false;
            _dataDir = this.txtDataDir.Text;
            // The folder is also written to a per-user registry key.
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TelriDex\MiriRen");
            regKey.SetValue("DataDir", _dataDir);
            regKey.Close();

            // After the folder changes, status, indices and last-updated quotes are reloaded and
            // the symbol lists and info are saved.
            _dataStatus = LocalDataService.LoadDataStatus();
            _userIndices = LocalDataService.LoadUserIndices();
            this.PersistSymbolList();
            this.PersistSymbolInfo();
            this.LoadSymbolsLastUpdated();
            this.LoadCustomIndicesTab();
        }

        private void LoadCustomIndexSymbols()
        {
            // Replaces every "custom" entry in _symbols with one entry per user index. Unlike
            // GetAllSymbols, names are kept as they are and Exchange is null.
            var customSymbols = new List<SymbolItem>();
            foreach (var index in _userIndices)
            {
                customSymbols.Add(new SymbolItem()
                {
                    Exchange = null,
                    Name = index.Name,
                    Symbol = index.Symbol,
                    Type = "custom",
                });
            }

            lock (_lockObj)
            {
                _symbols.RemoveAll(i => i.Type == "custom");
                _symbols.AddRange(customSymbols);
            }
        }

        private void LoadCustomIndicesTab()
        {
            // Below version 2 the index tab page is hidden.
            if (Settings.Default.Version < 2)
            {
                this.tabPageIndex.Hide();
            }

            this.dgvCustomIndices.SuspendLayout();
            this.dgvCustomIndices.Rows.Clear();
            foreach (var index in _userIndices)
            {
                int idx = this.dgvCustomIndices.Rows.Add();
                this.dgvCustomIndices[ColDeleteCustomIndex.Index, idx].Value = "Xóa";
                this.dgvCustomIndices[ColEditCustomIndex.Index, idx].Value = "Sửa";
                this.dgvCustomIndices[ColCustomIndex.Index, idx].Value = index.Symbol;
                // The index ID goes into the Tag of the symbol cell, where the click handler reads
                // it.
                this.dgvCustomIndices[ColCustomIndex.Index, idx].Tag = index.ID;
                this.dgvCustomIndices[ColCustomIndexName.Index, idx].Value = index.Name;
                this.dgvCustomIndices[ColCustomIndexSymbols.Index, idx].Value = string.Join(",", index.SymbolsInIndex);
            }
            this.dgvCustomIndices.ResumeLayout();
        }

        private void dgvCustomIndices_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks, which have index -1, are ignored, and only the edit and delete
            // columns act.
            if (e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                string indexId = dgvCustomIndices[ColCustomIndex.Index, e.RowIndex].Tag.ToString();
                string indexName = dgvCustomIndices[ColCustomIndex.Index, e.RowIndex].Value.ToString();

                if (e.ColumnIndex == this.ColEditCustomIndex.Index)
                {
                    // The dialog is given the shared _userIndices list. On OK the list is saved
                    // and the tab, the custom symbols and the saved symbol list are refreshed.
                    var dialog = new CreateEditIndex();
                    dialog.AllSymbols = this.GetSymbolsByType("stock");
                    dialog.IndexID = indexId;
                    dialog.UserIndices = _userIndices;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        LocalDataService.SaveUserIndices(_userIndices);
                        this.LoadCustomIndicesTab();
                        this.LoadCustomIndexSymbols();
                        this.PersistSymbolList();
                    }
                }
                else if (e.ColumnIndex == this.ColDeleteCustomIndex.Index)
                {
                    if (MessageBox.Show("Bạn có muốn xóa chỉ số '" + indexName + "' ?", "Xóa chỉ số", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Finds the index by ID. After it is removed, an open category view is
                        // rebuilt so the deleted symbol leaves the tree.
                        CustomIndex customIndex = null;
                        foreach (var index in _userIndices)
                        {
                            if (index.ID == indexId)
                            {
                                customIndex = index;
                                break;
                            }
                        }
                        if (customIndex != null)
                        {
                            _userIndices.Remove(customIndex);
                            LocalDataService.SaveUserIndices(_userIndices);
                            this.LoadCustomIndicesTab();
                            this.LoadCustomIndexSymbols();
                            this.PersistSymbolList();
                            if (this.tvSecurities.SelectedNode != null && this.tvSecurities.SelectedNode.Tag != null)
                            {
                                var tag = (object[])this.tvSecurities.SelectedNode.Tag;
                                var symbolType = (SymbolType)tag[1];
                                var dataType = (DataType)tag[2];
                                this.OpenDataFolder(symbolType, dataType);
                            }
                        }
                    }
                }
            }
        }

        private void btnOpenIndexBuilder_Click(object sender, EventArgs e)
        {
            // The dialog is given the shared _userIndices list; on OK the list is saved and the
            // tab and symbol lists are refreshed.
            var dialog = new CreateEditIndex();
            dialog.AllSymbols = this.GetSymbolsByType("stock");
            dialog.UserIndices = _userIndices;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                LocalDataService.SaveUserIndices(_userIndices);
                this.LoadCustomIndicesTab();
                this.LoadCustomIndexSymbols();
                this.PersistSymbolList();
            }
        }

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            // Needs at least one user index and a "stock" category before it starts.
            if (_userIndices.Count == 0)
            {
                MessageBox.Show("Bạn chưa tạo chỉ số nào.", "Thông báo");
                return;
            }
            var stockType = GetSymbolType("stock");
            if (stockType == null)
            {
                return;
            }
            btnCalculate.Text = "Đang tính toán...";
            btnCalculate.Enabled = false;
            // Runs off the UI thread, parsing the base value with Convert.ToSingle and turning the
            // base date into a yyyyMMdd integer. An exception restores the button and shows the
            // message. Success stores the timestamp and shows completion through Invoke.
            Task.Run(() =>
            {
                try
                {
                    var writer = new AmiDataManager(Path.Combine(_dataDir, "AmiBroker"));
                    writer.CalculateIndexes(Convert.ToSingle(this.txtBaseIndexValue.Text), Convert.ToInt32(dpBaseIndexDate.Value.ToString("yyyyMMdd")), _userIndices, stockType);
                }
                catch (Exception ex)
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        btnCalculate.Text = "Tính chỉ số";
                        btnCalculate.Enabled = true;
                        MessageBox.Show(ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                    return;
                }
                Settings.Default.LastCalculateUserIndexes = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                Settings.Default.Save();
                Invoke(new MethodInvoker(() =>
                {
                    this.ShowCalculateComplete();
                }));
            });
        }

        private void ShowCalculateComplete()
        {
            // Restores the button and shows the stored timestamp of this calculation.
            btnCalculate.Text = "Tính chỉ số";
            btnCalculate.Enabled = true;
            lblLastCalculatedDate.Text = Settings.Default.LastCalculateUserIndexes;
            MessageBox.Show("Đã tính xong chỉ số.", "Thông báo");
        }

        private void lnkLogout_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clears the session and then ends the application.
            AuthService.Logout();
            Application.Exit();
        }

        private void lnkInstallAmiPlugin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The dialog opens at the detected install folder, and the plugin is installed only
            // when a folder comes back.
            var currentInstallDir = AmiBrokerService.GetAmiBrokerDirectory();
            var dlg = new AmiBrokerFolderForm();
            dlg.SelectedFolder = currentInstallDir;
            if (DialogResult.OK == dlg.ShowDialog())
            {
                if (!string.IsNullOrEmpty(dlg.SelectedFolder))
                {
                    AmiBrokerService.InstallDataPlugin(dlg.SelectedFolder);
                }
            }
        }

        private void lnkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(MiriRen.Properties.Settings.Default.HelpUrl);
        }

        private void lnkInstallAmiScripts_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var currentInstallDir = AmiBrokerService.GetAmiBrokerDirectory();
            var dlg = new AmiBrokerFolderForm();
            dlg.SelectedFolder = currentInstallDir;
            if (DialogResult.OK == dlg.ShowDialog())
            {
                if (!string.IsNullOrEmpty(dlg.SelectedFolder))
                {
                    string targetDir = dlg.SelectedFolder;
                    // Runs on a pool thread. The library is installed first, and the scripts only
                    // if that step succeeds.
                    Task.Run(async () =>
                    {
                        if (!await AmiBrokerService.InstallAFLPlugin(targetDir))
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                MessageBox.Show("Có lỗi khi cài thư viện script TelriDex cho AmiBroker. Hãy thử lại sau.", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }));
                            return;
                        }
                        if (await AmiBrokerService.InstallScripts(targetDir))
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                MessageBox.Show("Đã cài đặt thư viện script TelriDex cho AmiBroker. Bạn hãy mở phần mềm AmiBroker để sử dụng.", "Thành công");
                            }));
                        }
                        else
                        {
                            MessageBox.Show("Có lỗi khi tải thư viện script TelriDex cho AmiBroker. Hãy thử lại sau", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    });
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the tray icon and context menus created
            // with it.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their handlers. A right-click on a tree node also selects
        /// that node, so the delete menu acts on the node under the cursor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.orderIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColOrderID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColPackageID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.packageNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColPackageName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.paymentMethodDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.orderDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.startDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.endDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tsMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemRestore = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.tssStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssUpdatingStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.tssProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.ctxTreeViewSymbolsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsDeleteSymbolData = new System.Windows.Forms.ToolStripMenuItem();
            this.pnTop = new System.Windows.Forms.Panel();
            this.lnkLogout = new System.Windows.Forms.LinkLabel();
            this.lblExpireDate = new System.Windows.Forms.Label();
            this.lblProductDesc = new System.Windows.Forms.Label();
            this.lblOnlineSupporter = new System.Windows.Forms.Label();
            this.lblSoftwareVersion = new System.Windows.Forms.Label();
            this.lnkHelp = new System.Windows.Forms.LinkLabel();
            this.lblUserName = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblExpiredDate = new System.Windows.Forms.Label();
            this.lblLicensedTo = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblProductEdition = new System.Windows.Forms.Label();
            this.lnkUpgradeService = new System.Windows.Forms.LinkLabel();
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkUpdateMetaStock = new System.Windows.Forms.CheckBox();
            this.lnkInstallAmiScripts = new System.Windows.Forms.LinkLabel();
            this.lnkInstallAmiPlugin = new System.Windows.Forms.LinkLabel();
            this.lblDataDir = new System.Windows.Forms.Label();
            this.lnkBrowseDataDir = new System.Windows.Forms.LinkLabel();
            this.txtDataDir = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.btnSaveSettings = new System.Windows.Forms.Button();
            this.tabPageIndex = new System.Windows.Forms.TabPage();
            this.btnCreateCustomIndex = new System.Windows.Forms.Button();
            this.dgvCustomIndices = new System.Windows.Forms.DataGridView();
            this.ColDeleteCustomIndex = new System.Windows.Forms.DataGridViewLinkColumn();
            this.ColEditCustomIndex = new System.Windows.Forms.DataGridViewLinkColumn();
            this.ColCustomIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColCustomIndexName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColCustomIndexSymbols = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label30 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.gbCalculateIndex = new System.Windows.Forms.GroupBox();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.txtBaseIndexValue = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.dpBaseIndexDate = new System.Windows.Forms.DateTimePicker();
            this.label27 = new System.Windows.Forms.Label();
            this.lblLastCalculated = new System.Windows.Forms.Label();
            this.lblLastCalculatedDate = new System.Windows.Forms.Label();
            this.tabPageView = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tvSecurities = new System.Windows.Forms.TreeView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtSymbolToSearch = new System.Windows.Forms.TextBox();
            this.picSearchSymbol = new System.Windows.Forms.PictureBox();
            this.autoLabel1 = new System.Windows.Forms.Label();
            this.dgvQuotes = new System.Windows.Forms.DataGridView();
            this.Date = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Open = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.High = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Low = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Close = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Volume = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OpenInt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbOpenDirectory = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.txtFromDate = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.txtToDate = new System.Windows.Forms.ToolStripTextBox();
            this.tsbDateFormat = new System.Windows.Forms.ToolStripLabel();
            this.label18 = new System.Windows.Forms.Label();
            this.miniToolStrip = new System.Windows.Forms.ToolStrip();
            this.tabPageUpdate = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBoxDataStatus = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnUpdateData = new System.Windows.Forms.Button();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.ctxMenu.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.ctxTreeViewSymbolsMenu.SuspendLayout();
            this.pnTop.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPageIndex.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustomIndices)).BeginInit();
            this.gbCalculateIndex.SuspendLayout();
            this.tabPageView.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSearchSymbol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvQuotes)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.tabPageUpdate.SuspendLayout();
            this.groupBoxDataStatus.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon"))) ?? System.Drawing.SystemIcons.Application;
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // orderIDDataGridViewTextBoxColumn
            // 
            this.orderIDDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.orderIDDataGridViewTextBoxColumn.DataPropertyName = "OrderID";
            this.orderIDDataGridViewTextBoxColumn.Frozen = true;
            this.orderIDDataGridViewTextBoxColumn.HeaderText = "Mã đơn hàng";
            this.orderIDDataGridViewTextBoxColumn.MinimumWidth = 10;
            this.orderIDDataGridViewTextBoxColumn.Name = "orderIDDataGridViewTextBoxColumn";
            this.orderIDDataGridViewTextBoxColumn.Visible = false;
            this.orderIDDataGridViewTextBoxColumn.Width = 70;
            // 
            // ColOrderID
            // 
            this.ColOrderID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColOrderID.Frozen = true;
            this.ColOrderID.HeaderText = "Mã đơn hàng";
            this.ColOrderID.MinimumWidth = 10;
            this.ColOrderID.Name = "ColOrderID";
            this.ColOrderID.Width = 70;
            // 
            // ColPackageID
            // 
            this.ColPackageID.DataPropertyName = "PackageID";
            this.ColPackageID.HeaderText = "PackageID";
            this.ColPackageID.MinimumWidth = 10;
            this.ColPackageID.Name = "ColPackageID";
            this.ColPackageID.Visible = false;
            this.ColPackageID.Width = 200;
            // 
            // packageNameDataGridViewTextBoxColumn
            // 
            this.packageNameDataGridViewTextBoxColumn.DataPropertyName = "PackageName";
            this.packageNameDataGridViewTextBoxColumn.HeaderText = "PackageName";
            this.packageNameDataGridViewTextBoxColumn.MinimumWidth = 10;
            this.packageNameDataGridViewTextBoxColumn.Name = "packageNameDataGridViewTextBoxColumn";
            this.packageNameDataGridViewTextBoxColumn.Visible = false;
            this.packageNameDataGridViewTextBoxColumn.Width = 200;
            // 
            // ColPackageName
            // 
            this.ColPackageName.HeaderText = "Gói sản phẩm";
            this.ColPackageName.MinimumWidth = 10;
            this.ColPackageName.Name = "ColPackageName";
            this.ColPackageName.Width = 437;
            // 
            // paymentMethodDataGridViewTextBoxColumn
            // 
            this.paymentMethodDataGridViewTextBoxColumn.DataPropertyName = "PaidByText";
            this.paymentMethodDataGridViewTextBoxColumn.HeaderText = "Phương thức thanh toán";
            this.paymentMethodDataGridViewTextBoxColumn.MinimumWidth = 10;
            this.paymentMethodDataGridViewTextBoxColumn.Name = "paymentMethodDataGridViewTextBoxColumn";
            this.paymentMethodDataGridViewTextBoxColumn.Visible = false;
            this.paymentMethodDataGridViewTextBoxColumn.Width = 200;
            // 
            // orderDateDataGridViewTextBoxColumn
            // 
            this.orderDateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.orderDateDataGridViewTextBoxColumn.DataPropertyName = "OrderDate";
            dataGridViewCellStyle1.Format = "dd/MM/yyyy HH:mm";
            this.orderDateDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.orderDateDataGridViewTextBoxColumn.HeaderText = "Ngày đăng ký mua";
            this.orderDateDataGridViewTextBoxColumn.MinimumWidth = 10;
            this.orderDateDataGridViewTextBoxColumn.Name = "orderDateDataGridViewTextBoxColumn";
            this.orderDateDataGridViewTextBoxColumn.Width = 200;
            // 
            // startDateDataGridViewTextBoxColumn
            // 
            this.startDateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.startDateDataGridViewTextBoxColumn.DataPropertyName = "StartDate";
            dataGridViewCellStyle2.Format = "dd/MM/yyyy";
            this.startDateDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.startDateDataGridViewTextBoxColumn.HeaderText = "Hạn dùng từ ngày";
            this.startDateDataGridViewTextBoxColumn.MinimumWidth = 10;
            this.startDateDataGridViewTextBoxColumn.Name = "startDateDataGridViewTextBoxColumn";
            this.startDateDataGridViewTextBoxColumn.Width = 80;
            // 
            // endDateDataGridViewTextBoxColumn
            // 
            this.endDateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.endDateDataGridViewTextBoxColumn.DataPropertyName = "EndDate";
            dataGridViewCellStyle3.Format = "dd/MM/yyyy";
            this.endDateDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.endDateDataGridViewTextBoxColumn.HeaderText = "Đến ngày";
            this.endDateDataGridViewTextBoxColumn.MinimumWidth = 10;
            this.endDateDataGridViewTextBoxColumn.Name = "endDateDataGridViewTextBoxColumn";
            this.endDateDataGridViewTextBoxColumn.Width = 75;
            // 
            // statusDataGridViewTextBoxColumn
            // 
            this.statusDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.statusDataGridViewTextBoxColumn.DataPropertyName = "StatusText";
            this.statusDataGridViewTextBoxColumn.HeaderText = "Trạng thái";
            this.statusDataGridViewTextBoxColumn.MinimumWidth = 10;
            this.statusDataGridViewTextBoxColumn.Name = "statusDataGridViewTextBoxColumn";
            this.statusDataGridViewTextBoxColumn.Width = 200;
            // 
            // tsMenuItemExit
            // 
            this.tsMenuItemExit.Name = "tsMenuItemExit";
            this.tsMenuItemExit.Size = new System.Drawing.Size(186, 38);
            this.tsMenuItemExit.Text = "Đóng";
            // 
            // tsMenuItemRestore
            // 
            this.tsMenuItemRestore.Name = "tsMenuItemRestore";
            this.tsMenuItemRestore.Size = new System.Drawing.Size(186, 38);
            this.tsMenuItemRestore.Text = "Phóng to";
            // 
            // ctxMenu
            // 
            this.ctxMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemRestore,
            this.tsMenuItemExit});
            this.ctxMenu.Name = "ctxMenu";
            this.ctxMenu.Size = new System.Drawing.Size(187, 80);
            this.ctxMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ctxMenu_ItemClicked);
            // 
            // folderBrowser
            // 
            this.folderBrowser.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // tssStatus
            // 
            this.tssStatus.BackColor = System.Drawing.Color.Transparent;
            this.tssStatus.ForeColor = System.Drawing.Color.White;
            this.tssStatus.Name = "tssStatus";
            this.tssStatus.Size = new System.Drawing.Size(155, 32);
            this.tssStatus.Text = "Chưa kết nối.";
            this.tssStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tssUpdatingStatus
            // 
            this.tssUpdatingStatus.BackColor = System.Drawing.Color.Transparent;
            this.tssUpdatingStatus.ForeColor = System.Drawing.Color.White;
            this.tssUpdatingStatus.Name = "tssUpdatingStatus";
            this.tssUpdatingStatus.Size = new System.Drawing.Size(0, 32);
            this.tssUpdatingStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // statusStrip
            // 
            this.statusStrip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(57)))), ((int)(((byte)(85)))));
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssStatus,
            this.tssUpdatingStatus,
            this.tssProgress});
            this.statusStrip.Location = new System.Drawing.Point(0, 1087);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Padding = new System.Windows.Forms.Padding(2, 0, 28, 0);
            this.statusStrip.Size = new System.Drawing.Size(1854, 42);
            this.statusStrip.TabIndex = 20;
            this.statusStrip.Text = "statusStrip1";
            // 
            // tssProgress
            // 
            this.tssProgress.ForeColor = System.Drawing.Color.White;
            this.tssProgress.Name = "tssProgress";
            this.tssProgress.Size = new System.Drawing.Size(1669, 32);
            this.tssProgress.Spring = true;
            this.tssProgress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctxTreeViewSymbolsMenu
            // 
            this.ctxTreeViewSymbolsMenu.DropShadowEnabled = false;
            this.ctxTreeViewSymbolsMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.ctxTreeViewSymbolsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsDeleteSymbolData});
            this.ctxTreeViewSymbolsMenu.Name = "ctxTreeViewSymbolsMenu";
            this.ctxTreeViewSymbolsMenu.Size = new System.Drawing.Size(210, 42);
            // 
            // tsDeleteSymbolData
            // 
            this.tsDeleteSymbolData.Name = "tsDeleteSymbolData";
            this.tsDeleteSymbolData.Size = new System.Drawing.Size(209, 38);
            this.tsDeleteSymbolData.Text = "Xóa dữ liệu";
            this.tsDeleteSymbolData.Click += new System.EventHandler(this.tsDeleteSymbolData_Click);
            // 
            // pnTop
            // 
            this.pnTop.BackColor = System.Drawing.Color.Transparent;
            this.pnTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnTop.BackgroundImage")));
            this.pnTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnTop.Controls.Add(this.lnkLogout);
            this.pnTop.Controls.Add(this.lblExpireDate);
            this.pnTop.Controls.Add(this.lblProductDesc);
            this.pnTop.Controls.Add(this.lblOnlineSupporter);
            this.pnTop.Controls.Add(this.lblSoftwareVersion);
            this.pnTop.Controls.Add(this.lnkHelp);
            this.pnTop.Controls.Add(this.lblUserName);
            this.pnTop.Controls.Add(this.label2);
            this.pnTop.Controls.Add(this.label1);
            this.pnTop.Controls.Add(this.lblExpiredDate);
            this.pnTop.Controls.Add(this.lblLicensedTo);
            this.pnTop.Controls.Add(this.lblVersion);
            this.pnTop.Controls.Add(this.lblProductEdition);
            this.pnTop.Controls.Add(this.lnkUpgradeService);
            this.pnTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnTop.Location = new System.Drawing.Point(0, 0);
            this.pnTop.Margin = new System.Windows.Forms.Padding(6);
            this.pnTop.Name = "pnTop";
            this.pnTop.Size = new System.Drawing.Size(1854, 217);
            this.pnTop.TabIndex = 19;
            // 
            // lnkLogout
            // 
            this.lnkLogout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lnkLogout.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkLogout.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(106)))), ((int)(((byte)(178)))));
            this.lnkLogout.Location = new System.Drawing.Point(1080, 119);
            this.lnkLogout.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lnkLogout.Name = "lnkLogout";
            this.lnkLogout.Size = new System.Drawing.Size(274, 27);
            this.lnkLogout.TabIndex = 48;
            this.lnkLogout.TabStop = true;
            this.lnkLogout.Text = "Đăng xuất";
            this.lnkLogout.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLogout_LinkClicked);
            // 
            // lblExpireDate
            // 
            this.lblExpireDate.AutoSize = true;
            this.lblExpireDate.BackColor = System.Drawing.Color.Transparent;
            this.lblExpireDate.Font = new System.Drawing.Font("Arial", 8.25F);
            this.lblExpireDate.ForeColor = System.Drawing.Color.Black;
            this.lblExpireDate.Location = new System.Drawing.Point(1386, 78);
            this.lblExpireDate.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblExpireDate.Name = "lblExpireDate";
            this.lblExpireDate.Size = new System.Drawing.Size(144, 25);
            this.lblExpireDate.TabIndex = 40;
            this.lblExpireDate.Text = "Hết hạn ngày:";
            // 
            // lblProductDesc
            // 
            this.lblProductDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblProductDesc.Font = new System.Drawing.Font("Arial", 11.25F);
            this.lblProductDesc.Location = new System.Drawing.Point(836, 8);
            this.lblProductDesc.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblProductDesc.Name = "lblProductDesc";
            this.lblProductDesc.Size = new System.Drawing.Size(864, 41);
            this.lblProductDesc.TabIndex = 36;
            this.lblProductDesc.Text = "Phần mềm cập nhật dữ liệu AmiBroker";
            // 
            // lblOnlineSupporter
            // 
            this.lblOnlineSupporter.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblOnlineSupporter.Image = global::MiriRen.Properties.Resources.support24;
            this.lblOnlineSupporter.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblOnlineSupporter.Location = new System.Drawing.Point(11, 156);
            this.lblOnlineSupporter.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblOnlineSupporter.Name = "lblOnlineSupporter";
            this.lblOnlineSupporter.Size = new System.Drawing.Size(238, 50);
            this.lblOnlineSupporter.TabIndex = 42;
            this.lblOnlineSupporter.Text = "Hỗ trợ trực tuyến:";
            this.lblOnlineSupporter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSoftwareVersion
            // 
            this.lblSoftwareVersion.AutoSize = true;
            this.lblSoftwareVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblSoftwareVersion.Font = new System.Drawing.Font("Arial", 8.25F);
            this.lblSoftwareVersion.Location = new System.Drawing.Point(77, 100);
            this.lblSoftwareVersion.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblSoftwareVersion.Name = "lblSoftwareVersion";
            this.lblSoftwareVersion.Size = new System.Drawing.Size(53, 25);
            this.lblSoftwareVersion.TabIndex = 51;
            this.lblSoftwareVersion.Text = "v4.0";
            // 
            // lnkHelp
            // 
            this.lnkHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkHelp.LinkColor = System.Drawing.Color.Black;
            this.lnkHelp.Location = new System.Drawing.Point(692, 167);
            this.lnkHelp.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lnkHelp.Name = "lnkHelp";
            this.lnkHelp.Size = new System.Drawing.Size(306, 39);
            this.lnkHelp.TabIndex = 50;
            this.lnkHelp.TabStop = true;
            this.lnkHelp.Text = "Hướng dẫn sử dụng";
            this.lnkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHelp_LinkClicked);
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblUserName.ForeColor = System.Drawing.Color.Black;
            this.lblUserName.Location = new System.Drawing.Point(1080, 80);
            this.lblUserName.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(0, 26);
            this.lblUserName.TabIndex = 49;
            // 
            // label2
            // 
            this.label2.Cursor = System.Windows.Forms.Cursors.Default;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Chocolate;
            this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Location = new System.Drawing.Point(449, 164);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(174, 36);
            this.label2.TabIndex = 47;
            this.label2.Tag = "";
            this.label2.Text = "012.345.6789";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Cursor = System.Windows.Forms.Cursors.Default;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Location = new System.Drawing.Point(263, 164);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(174, 36);
            this.label1.TabIndex = 44;
            this.label1.Tag = "";
            this.label1.Text = "Phone + Zalo:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblExpiredDate
            // 
            this.lblExpiredDate.AutoSize = true;
            this.lblExpiredDate.BackColor = System.Drawing.Color.Transparent;
            this.lblExpiredDate.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblExpiredDate.ForeColor = System.Drawing.Color.Red;
            this.lblExpiredDate.Location = new System.Drawing.Point(1537, 78);
            this.lblExpiredDate.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblExpiredDate.Name = "lblExpiredDate";
            this.lblExpiredDate.Size = new System.Drawing.Size(0, 26);
            this.lblExpiredDate.TabIndex = 41;
            // 
            // lblLicensedTo
            // 
            this.lblLicensedTo.AutoSize = true;
            this.lblLicensedTo.BackColor = System.Drawing.Color.Transparent;
            this.lblLicensedTo.Font = new System.Drawing.Font("Arial", 8.25F);
            this.lblLicensedTo.ForeColor = System.Drawing.Color.Black;
            this.lblLicensedTo.Location = new System.Drawing.Point(836, 80);
            this.lblLicensedTo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblLicensedTo.Name = "lblLicensedTo";
            this.lblLicensedTo.Size = new System.Drawing.Size(203, 25);
            this.lblLicensedTo.TabIndex = 39;
            this.lblLicensedTo.Text = "Cấp bản quyền cho:";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblVersion.ForeColor = System.Drawing.Color.SaddleBrown;
            this.lblVersion.Location = new System.Drawing.Point(954, 47);
            this.lblVersion.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(139, 26);
            this.lblVersion.TabIndex = 38;
            this.lblVersion.Text = "Professional";
            // 
            // lblProductEdition
            // 
            this.lblProductEdition.AutoSize = true;
            this.lblProductEdition.BackColor = System.Drawing.Color.Transparent;
            this.lblProductEdition.Font = new System.Drawing.Font("Arial", 8.25F);
            this.lblProductEdition.Location = new System.Drawing.Point(836, 47);
            this.lblProductEdition.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblProductEdition.Name = "lblProductEdition";
            this.lblProductEdition.Size = new System.Drawing.Size(113, 25);
            this.lblProductEdition.TabIndex = 37;
            this.lblProductEdition.Text = "Phiên bản:";
            // 
            // lnkUpgradeService
            // 
            this.lnkUpgradeService.AutoSize = true;
            this.lnkUpgradeService.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.lnkUpgradeService.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(106)))), ((int)(((byte)(178)))));
            this.lnkUpgradeService.Location = new System.Drawing.Point(1548, 116);
            this.lnkUpgradeService.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lnkUpgradeService.Name = "lnkUpgradeService";
            this.lnkUpgradeService.Size = new System.Drawing.Size(231, 30);
            this.lnkUpgradeService.TabIndex = 45;
            this.lnkUpgradeService.TabStop = true;
            this.lnkUpgradeService.Text = "Gia hạn/Nâng cấp";
            this.lnkUpgradeService.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUpgradeService_LinkClicked);
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.tabPageSettings.Controls.Add(this.groupBox1);
            this.tabPageSettings.Controls.Add(this.label15);
            this.tabPageSettings.Controls.Add(this.btnSaveSettings);
            this.tabPageSettings.Location = new System.Drawing.Point(8, 39);
            this.tabPageSettings.Margin = new System.Windows.Forms.Padding(6);
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.Size = new System.Drawing.Size(1838, 823);
            this.tabPageSettings.TabIndex = 3;
            this.tabPageSettings.Text = "Thiết lập";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkUpdateMetaStock);
            this.groupBox1.Controls.Add(this.lnkInstallAmiScripts);
            this.groupBox1.Controls.Add(this.lnkInstallAmiPlugin);
            this.groupBox1.Controls.Add(this.lblDataDir);
            this.groupBox1.Controls.Add(this.lnkBrowseDataDir);
            this.groupBox1.Controls.Add(this.txtDataDir);
            this.groupBox1.Location = new System.Drawing.Point(38, 61);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox1.Size = new System.Drawing.Size(1672, 360);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Thiết lập thông số phần mềm";
            // 
            // chkUpdateMetaStock
            // 
            this.chkUpdateMetaStock.AutoSize = true;
            this.chkUpdateMetaStock.Location = new System.Drawing.Point(406, 220);
            this.chkUpdateMetaStock.Name = "chkUpdateMetaStock";
            this.chkUpdateMetaStock.Size = new System.Drawing.Size(403, 29);
            this.chkUpdateMetaStock.TabIndex = 35;
            this.chkUpdateMetaStock.Text = "Cập nhật thêm dữ liệu cho MetaStock";
            this.chkUpdateMetaStock.UseVisualStyleBackColor = true;
            // 
            // lnkInstallAmiScripts
            // 
            this.lnkInstallAmiScripts.AutoSize = true;
            this.lnkInstallAmiScripts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lnkInstallAmiScripts.Location = new System.Drawing.Point(648, 152);
            this.lnkInstallAmiScripts.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lnkInstallAmiScripts.Name = "lnkInstallAmiScripts";
            this.lnkInstallAmiScripts.Size = new System.Drawing.Size(331, 26);
            this.lnkInstallAmiScripts.TabIndex = 34;
            this.lnkInstallAmiScripts.TabStop = true;
            this.lnkInstallAmiScripts.Text = "Tải thư viện script cho AmiBroker";
            this.lnkInstallAmiScripts.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInstallAmiScripts_LinkClicked);
            // 
            // lnkInstallAmiPlugin
            // 
            this.lnkInstallAmiPlugin.AutoSize = true;
            this.lnkInstallAmiPlugin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lnkInstallAmiPlugin.Location = new System.Drawing.Point(404, 152);
            this.lnkInstallAmiPlugin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lnkInstallAmiPlugin.Name = "lnkInstallAmiPlugin";
            this.lnkInstallAmiPlugin.Size = new System.Drawing.Size(221, 26);
            this.lnkInstallAmiPlugin.TabIndex = 33;
            this.lnkInstallAmiPlugin.TabStop = true;
            this.lnkInstallAmiPlugin.Text = "Cài AmiBroker Plugin";
            this.lnkInstallAmiPlugin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInstallAmiPlugin_LinkClicked);
            // 
            // lblDataDir
            // 
            this.lblDataDir.AutoSize = true;
            this.lblDataDir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblDataDir.ForeColor = System.Drawing.Color.Black;
            this.lblDataDir.Location = new System.Drawing.Point(38, 86);
            this.lblDataDir.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblDataDir.Name = "lblDataDir";
            this.lblDataDir.Size = new System.Drawing.Size(207, 26);
            this.lblDataDir.TabIndex = 12;
            this.lblDataDir.Text = "Thư mục lưu dữ liệu:";
            // 
            // lnkBrowseDataDir
            // 
            this.lnkBrowseDataDir.AutoSize = true;
            this.lnkBrowseDataDir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lnkBrowseDataDir.Location = new System.Drawing.Point(1096, 86);
            this.lnkBrowseDataDir.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lnkBrowseDataDir.Name = "lnkBrowseDataDir";
            this.lnkBrowseDataDir.Size = new System.Drawing.Size(166, 26);
            this.lnkBrowseDataDir.TabIndex = 13;
            this.lnkBrowseDataDir.TabStop = true;
            this.lnkBrowseDataDir.Text = "Chọn thư mục...";
            this.lnkBrowseDataDir.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkBrowseDataDir_LinkClicked);
            // 
            // txtDataDir
            // 
            this.txtDataDir.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtDataDir.Location = new System.Drawing.Point(406, 78);
            this.txtDataDir.Margin = new System.Windows.Forms.Padding(6);
            this.txtDataDir.Name = "txtDataDir";
            this.txtDataDir.Size = new System.Drawing.Size(674, 32);
            this.txtDataDir.TabIndex = 11;
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(227)))), ((int)(((byte)(255)))));
            this.label15.Dock = System.Windows.Forms.DockStyle.Top;
            this.label15.Location = new System.Drawing.Point(0, 0);
            this.label15.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(1838, 6);
            this.label15.TabIndex = 23;
            // 
            // btnSaveSettings
            // 
            this.btnSaveSettings.Location = new System.Drawing.Point(784, 463);
            this.btnSaveSettings.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnSaveSettings.Name = "btnSaveSettings";
            this.btnSaveSettings.Size = new System.Drawing.Size(174, 53);
            this.btnSaveSettings.TabIndex = 29;
            this.btnSaveSettings.Text = "Lưu thiết lập";
            this.btnSaveSettings.UseVisualStyleBackColor = true;
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            // 
            // tabPageIndex
            // 
            this.tabPageIndex.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.tabPageIndex.Controls.Add(this.btnCreateCustomIndex);
            this.tabPageIndex.Controls.Add(this.dgvCustomIndices);
            this.tabPageIndex.Controls.Add(this.label30);
            this.tabPageIndex.Controls.Add(this.label14);
            this.tabPageIndex.Controls.Add(this.gbCalculateIndex);
            this.tabPageIndex.Location = new System.Drawing.Point(8, 39);
            this.tabPageIndex.Margin = new System.Windows.Forms.Padding(6);
            this.tabPageIndex.Name = "tabPageIndex";
            this.tabPageIndex.Size = new System.Drawing.Size(1838, 823);
            this.tabPageIndex.TabIndex = 2;
            this.tabPageIndex.Text = "Tính chỉ số";
            // 
            // btnCreateCustomIndex
            // 
            this.btnCreateCustomIndex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateCustomIndex.Location = new System.Drawing.Point(782, 706);
            this.btnCreateCustomIndex.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnCreateCustomIndex.Name = "btnCreateCustomIndex";
            this.btnCreateCustomIndex.Size = new System.Drawing.Size(200, 61);
            this.btnCreateCustomIndex.TabIndex = 176;
            this.btnCreateCustomIndex.Text = "Tạo chỉ số mới";
            this.btnCreateCustomIndex.UseVisualStyleBackColor = true;
            this.btnCreateCustomIndex.Click += new System.EventHandler(this.btnOpenIndexBuilder_Click);
            // 
            // dgvCustomIndices
            // 
            this.dgvCustomIndices.AllowUserToAddRows = false;
            this.dgvCustomIndices.AllowUserToDeleteRows = false;
            this.dgvCustomIndices.AllowUserToResizeRows = false;
            this.dgvCustomIndices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvCustomIndices.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvCustomIndices.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvCustomIndices.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCustomIndices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColDeleteCustomIndex,
            this.ColEditCustomIndex,
            this.ColCustomIndex,
            this.ColCustomIndexName,
            this.ColCustomIndexSymbols});
            this.dgvCustomIndices.GridColor = System.Drawing.Color.LightGray;
            this.dgvCustomIndices.Location = new System.Drawing.Point(44, 316);
            this.dgvCustomIndices.Margin = new System.Windows.Forms.Padding(6);
            this.dgvCustomIndices.Name = "dgvCustomIndices";
            this.dgvCustomIndices.ReadOnly = true;
            this.dgvCustomIndices.RowHeadersVisible = false;
            this.dgvCustomIndices.RowHeadersWidth = 82;
            this.dgvCustomIndices.Size = new System.Drawing.Size(1648, 304);
            this.dgvCustomIndices.TabIndex = 28;
            this.dgvCustomIndices.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCustomIndices_CellContentClick);
            // 
            // ColDeleteCustomIndex
            // 
            this.ColDeleteCustomIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColDeleteCustomIndex.HeaderText = "";
            this.ColDeleteCustomIndex.MinimumWidth = 10;
            this.ColDeleteCustomIndex.Name = "ColDeleteCustomIndex";
            this.ColDeleteCustomIndex.ReadOnly = true;
            this.ColDeleteCustomIndex.Width = 40;
            // 
            // ColEditCustomIndex
            // 
            this.ColEditCustomIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColEditCustomIndex.HeaderText = "";
            this.ColEditCustomIndex.MinimumWidth = 10;
            this.ColEditCustomIndex.Name = "ColEditCustomIndex";
            this.ColEditCustomIndex.ReadOnly = true;
            this.ColEditCustomIndex.Width = 40;
            // 
            // ColCustomIndex
            // 
            this.ColCustomIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColCustomIndex.HeaderText = "Mã chỉ số";
            this.ColCustomIndex.MinimumWidth = 10;
            this.ColCustomIndex.Name = "ColCustomIndex";
            this.ColCustomIndex.ReadOnly = true;
            this.ColCustomIndex.Width = 90;
            // 
            // ColCustomIndexName
            // 
            this.ColCustomIndexName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColCustomIndexName.HeaderText = "Tên chỉ số";
            this.ColCustomIndexName.MinimumWidth = 10;
            this.ColCustomIndexName.Name = "ColCustomIndexName";
            this.ColCustomIndexName.ReadOnly = true;
            this.ColCustomIndexName.Width = 200;
            // 
            // ColCustomIndexSymbols
            // 
            this.ColCustomIndexSymbols.HeaderText = "Mã trong rổ chỉ số";
            this.ColCustomIndexSymbols.MinimumWidth = 10;
            this.ColCustomIndexSymbols.Name = "ColCustomIndexSymbols";
            this.ColCustomIndexSymbols.ReadOnly = true;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(38, 286);
            this.label30.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(238, 25);
            this.label30.TabIndex = 24;
            this.label30.Text = "Danh sách chỉ số tự tạo";
            // 
            // label14
            // 
            this.label14.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(227)))), ((int)(((byte)(255)))));
            this.label14.Dock = System.Windows.Forms.DockStyle.Top;
            this.label14.Location = new System.Drawing.Point(0, 0);
            this.label14.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(1838, 6);
            this.label14.TabIndex = 23;
            // 
            // gbCalculateIndex
            // 
            this.gbCalculateIndex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCalculateIndex.Controls.Add(this.btnCalculate);
            this.gbCalculateIndex.Controls.Add(this.txtBaseIndexValue);
            this.gbCalculateIndex.Controls.Add(this.label28);
            this.gbCalculateIndex.Controls.Add(this.dpBaseIndexDate);
            this.gbCalculateIndex.Controls.Add(this.label27);
            this.gbCalculateIndex.Controls.Add(this.lblLastCalculated);
            this.gbCalculateIndex.Controls.Add(this.lblLastCalculatedDate);
            this.gbCalculateIndex.Location = new System.Drawing.Point(44, 34);
            this.gbCalculateIndex.Margin = new System.Windows.Forms.Padding(6);
            this.gbCalculateIndex.Name = "gbCalculateIndex";
            this.gbCalculateIndex.Padding = new System.Windows.Forms.Padding(6);
            this.gbCalculateIndex.Size = new System.Drawing.Size(1636, 219);
            this.gbCalculateIndex.TabIndex = 6;
            this.gbCalculateIndex.TabStop = false;
            this.gbCalculateIndex.Text = "Tính toán chỉ số";
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new System.Drawing.Point(804, 34);
            this.btnCalculate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(172, 50);
            this.btnCalculate.TabIndex = 175;
            this.btnCalculate.Text = "Tính chỉ số";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // txtBaseIndexValue
            // 
            this.txtBaseIndexValue.Location = new System.Drawing.Point(636, 42);
            this.txtBaseIndexValue.Margin = new System.Windows.Forms.Padding(6);
            this.txtBaseIndexValue.Name = "txtBaseIndexValue";
            this.txtBaseIndexValue.Size = new System.Drawing.Size(104, 31);
            this.txtBaseIndexValue.TabIndex = 6;
            this.txtBaseIndexValue.Text = "100";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(450, 48);
            this.label28.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(174, 25);
            this.label28.TabIndex = 5;
            this.label28.Text = "Giá trị Index gốc:";
            // 
            // dpBaseIndexDate
            // 
            this.dpBaseIndexDate.CustomFormat = "dd/MM/yyyy";
            this.dpBaseIndexDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dpBaseIndexDate.Location = new System.Drawing.Point(204, 42);
            this.dpBaseIndexDate.Margin = new System.Windows.Forms.Padding(6);
            this.dpBaseIndexDate.Name = "dpBaseIndexDate";
            this.dpBaseIndexDate.Size = new System.Drawing.Size(196, 31);
            this.dpBaseIndexDate.TabIndex = 4;
            this.dpBaseIndexDate.Value = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(28, 48);
            this.label27.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(163, 25);
            this.label27.TabIndex = 3;
            this.label27.Text = "Chọn ngày gốc:";
            // 
            // lblLastCalculated
            // 
            this.lblLastCalculated.AutoSize = true;
            this.lblLastCalculated.Location = new System.Drawing.Point(28, 141);
            this.lblLastCalculated.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblLastCalculated.Name = "lblLastCalculated";
            this.lblLastCalculated.Size = new System.Drawing.Size(262, 25);
            this.lblLastCalculated.TabIndex = 2;
            this.lblLastCalculated.Text = "Ngày tính chỉ số gần nhất:";
            // 
            // lblLastCalculatedDate
            // 
            this.lblLastCalculatedDate.AutoSize = true;
            this.lblLastCalculatedDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblLastCalculatedDate.Location = new System.Drawing.Point(306, 141);
            this.lblLastCalculatedDate.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblLastCalculatedDate.Name = "lblLastCalculatedDate";
            this.lblLastCalculatedDate.Size = new System.Drawing.Size(184, 26);
            this.lblLastCalculatedDate.TabIndex = 0;
            this.lblLastCalculatedDate.Text = "Chưa tính chỉ số";
            // 
            // tabPageView
            // 
            this.tabPageView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.tabPageView.Controls.Add(this.panel3);
            this.tabPageView.Controls.Add(this.toolStrip1);
            this.tabPageView.Controls.Add(this.label18);
            this.tabPageView.Location = new System.Drawing.Point(8, 39);
            this.tabPageView.Margin = new System.Windows.Forms.Padding(6);
            this.tabPageView.Name = "tabPageView";
            this.tabPageView.Size = new System.Drawing.Size(1838, 823);
            this.tabPageView.TabIndex = 5;
            this.tabPageView.Text = "Xem dữ liệu";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.splitContainer1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 48);
            this.panel3.Margin = new System.Windows.Forms.Padding(6);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1838, 775);
            this.panel3.TabIndex = 27;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tvSecurities);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Controls.Add(this.autoLabel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgvQuotes);
            this.splitContainer1.Size = new System.Drawing.Size(1836, 773);
            this.splitContainer1.SplitterDistance = 409;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 32;
            // 
            // tvSecurities
            // 
            this.tvSecurities.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvSecurities.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvSecurities.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvSecurities.FullRowSelect = true;
            this.tvSecurities.HideSelection = false;
            this.tvSecurities.ItemHeight = 23;
            this.tvSecurities.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.tvSecurities.Location = new System.Drawing.Point(0, 61);
            this.tvSecurities.Margin = new System.Windows.Forms.Padding(6);
            this.tvSecurities.Name = "tvSecurities";
            this.tvSecurities.Size = new System.Drawing.Size(409, 712);
            this.tvSecurities.TabIndex = 34;
            this.tvSecurities.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvSecurities_AfterSelect);
            this.tvSecurities.NodeMouseClick += (s, e) => { if (e.Button == MouseButtons.Right) this.tvSecurities.SelectedNode = e.Node; };
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.txtSymbolToSearch);
            this.panel1.Controls.Add(this.picSearchSymbol);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(409, 61);
            this.panel1.TabIndex = 33;
            // 
            // txtSymbolToSearch
            // 
            this.txtSymbolToSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSymbolToSearch.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtSymbolToSearch.Location = new System.Drawing.Point(20, 14);
            this.txtSymbolToSearch.Margin = new System.Windows.Forms.Padding(6);
            this.txtSymbolToSearch.Name = "txtSymbolToSearch";
            this.txtSymbolToSearch.Size = new System.Drawing.Size(322, 31);
            this.txtSymbolToSearch.TabIndex = 33;
            this.txtSymbolToSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSymbolToSearch_KeyDown);
            // 
            // picSearchSymbol
            // 
            this.picSearchSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picSearchSymbol.BackColor = System.Drawing.Color.Transparent;
            this.picSearchSymbol.Image = ((System.Drawing.Image)(resources.GetObject("picSearchSymbol.Image")));
            this.picSearchSymbol.Location = new System.Drawing.Point(355, 8);
            this.picSearchSymbol.Margin = new System.Windows.Forms.Padding(6);
            this.picSearchSymbol.Name = "picSearchSymbol";
            this.picSearchSymbol.Size = new System.Drawing.Size(48, 47);
            this.picSearchSymbol.TabIndex = 34;
            this.picSearchSymbol.TabStop = false;
            this.picSearchSymbol.Click += new System.EventHandler(this.picSearchSymbol_Click);
            // 
            // autoLabel1
            // 
            this.autoLabel1.BackColor = System.Drawing.Color.Transparent;
            this.autoLabel1.Location = new System.Drawing.Point(-270, -8);
            this.autoLabel1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.autoLabel1.Name = "autoLabel1";
            this.autoLabel1.Size = new System.Drawing.Size(48, 25);
            this.autoLabel1.TabIndex = 32;
            this.autoLabel1.Text = "Mã:";
            // 
            // dgvQuotes
            // 
            this.dgvQuotes.AllowUserToAddRows = false;
            this.dgvQuotes.AllowUserToDeleteRows = false;
            this.dgvQuotes.AllowUserToResizeRows = false;
            this.dgvQuotes.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvQuotes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvQuotes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Date,
            this.Time,
            this.Open,
            this.High,
            this.Low,
            this.Close,
            this.Volume,
            this.OpenInt});
            this.dgvQuotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvQuotes.GridColor = System.Drawing.SystemColors.Control;
            this.dgvQuotes.Location = new System.Drawing.Point(0, 0);
            this.dgvQuotes.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvQuotes.Name = "dgvQuotes";
            this.dgvQuotes.ReadOnly = true;
            this.dgvQuotes.RowHeadersVisible = false;
            this.dgvQuotes.RowHeadersWidth = 82;
            this.dgvQuotes.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvQuotes.RowTemplate.Height = 24;
            this.dgvQuotes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvQuotes.Size = new System.Drawing.Size(1421, 773);
            this.dgvQuotes.TabIndex = 0;
            this.dgvQuotes.VirtualMode = true;
            this.dgvQuotes.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvQuotes_CellValueNeeded);
            // 
            // Date
            // 
            this.Date.FillWeight = 70F;
            this.Date.HeaderText = "Ngày";
            this.Date.MinimumWidth = 10;
            this.Date.Name = "Date";
            this.Date.ReadOnly = true;
            this.Date.Width = 70;
            // 
            // Time
            // 
            this.Time.FillWeight = 70F;
            this.Time.HeaderText = "Giờ";
            this.Time.MinimumWidth = 10;
            this.Time.Name = "Time";
            this.Time.ReadOnly = true;
            this.Time.Width = 70;
            // 
            // Open
            // 
            this.Open.FillWeight = 70F;
            this.Open.HeaderText = "Mở";
            this.Open.MinimumWidth = 10;
            this.Open.Name = "Open";
            this.Open.ReadOnly = true;
            this.Open.Width = 70;
            // 
            // High
            // 
            this.High.FillWeight = 70F;
            this.High.HeaderText = "Cao";
            this.High.MinimumWidth = 10;
            this.High.Name = "High";
            this.High.ReadOnly = true;
            this.High.Width = 70;
            // 
            // Low
            // 
            this.Low.FillWeight = 70F;
            this.Low.HeaderText = "Thấp";
            this.Low.MinimumWidth = 10;
            this.Low.Name = "Low";
            this.Low.ReadOnly = true;
            this.Low.Width = 70;
            // 
            // Close
            // 
            this.Close.FillWeight = 70F;
            this.Close.HeaderText = "Đóng";
            this.Close.MinimumWidth = 10;
            this.Close.Name = "Close";
            this.Close.ReadOnly = true;
            this.Close.Width = 70;
            // 
            // Volume
            // 
            this.Volume.FillWeight = 80F;
            this.Volume.HeaderText = "KL";
            this.Volume.MinimumWidth = 10;
            this.Volume.Name = "Volume";
            this.Volume.ReadOnly = true;
            this.Volume.Width = 80;
            // 
            // OpenInt
            // 
            this.OpenInt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.OpenInt.FillWeight = 80F;
            this.OpenInt.HeaderText = "Open Int.";
            this.OpenInt.MinimumWidth = 10;
            this.OpenInt.Name = "OpenInt";
            this.OpenInt.ReadOnly = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbOpenDirectory,
            this.toolStripSeparator1,
            this.tsbRefresh,
            this.toolStripSeparator2,
            this.toolStripLabel1,
            this.txtFromDate,
            this.toolStripLabel2,
            this.txtToDate,
            this.tsbDateFormat});
            this.toolStrip1.Location = new System.Drawing.Point(0, 6);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1838, 42);
            this.toolStrip1.TabIndex = 26;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbOpenDirectory
            // 
            this.tsbOpenDirectory.Image = global::MiriRen.Properties.Resources.Folder_o;
            this.tsbOpenDirectory.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOpenDirectory.Name = "tsbOpenDirectory";
            this.tsbOpenDirectory.Size = new System.Drawing.Size(180, 36);
            this.tsbOpenDirectory.Text = "Loại dữ liệu";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 42);
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Image = global::MiriRen.Properties.Resources.refresh;
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(117, 36);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 42);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(236, 36);
            this.toolStripLabel1.Text = "Xem dữ liệu từ ngày:";
            // 
            // txtFromDate
            // 
            this.txtFromDate.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtFromDate.Name = "txtFromDate";
            this.txtFromDate.Size = new System.Drawing.Size(196, 42);
            this.txtFromDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtViewDataDateTime_KeyDown);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(122, 36);
            this.toolStripLabel2.Text = "Đến ngày:";
            // 
            // txtToDate
            // 
            this.txtToDate.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.txtToDate.Name = "txtToDate";
            this.txtToDate.Size = new System.Drawing.Size(196, 42);
            this.txtToDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtViewDataDateTime_KeyDown);
            // 
            // tsbDateFormat
            // 
            this.tsbDateFormat.Name = "tsbDateFormat";
            this.tsbDateFormat.Size = new System.Drawing.Size(324, 36);
            this.tsbDateFormat.Text = "(Định dạng:ngày/tháng/năm)";
            // 
            // label18
            // 
            this.label18.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(227)))), ((int)(((byte)(255)))));
            this.label18.Dock = System.Windows.Forms.DockStyle.Top;
            this.label18.Location = new System.Drawing.Point(0, 0);
            this.label18.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(1838, 6);
            this.label18.TabIndex = 23;
            // 
            // miniToolStrip
            // 
            this.miniToolStrip.AccessibleName = "New item selection";
            this.miniToolStrip.AccessibleRole = System.Windows.Forms.AccessibleRole.ButtonDropDown;
            this.miniToolStrip.AutoSize = false;
            this.miniToolStrip.CanOverflow = false;
            this.miniToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.miniToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.miniToolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.miniToolStrip.Location = new System.Drawing.Point(1409, 2);
            this.miniToolStrip.Name = "miniToolStrip";
            this.miniToolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.miniToolStrip.Size = new System.Drawing.Size(1838, 42);
            this.miniToolStrip.TabIndex = 26;
            // 
            // tabPageUpdate
            // 
            this.tabPageUpdate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.tabPageUpdate.Controls.Add(this.label6);
            this.tabPageUpdate.Controls.Add(this.groupBoxDataStatus);
            this.tabPageUpdate.Controls.Add(this.btnUpdateData);
            this.tabPageUpdate.Location = new System.Drawing.Point(8, 39);
            this.tabPageUpdate.Margin = new System.Windows.Forms.Padding(6);
            this.tabPageUpdate.Name = "tabPageUpdate";
            this.tabPageUpdate.Size = new System.Drawing.Size(1838, 823);
            this.tabPageUpdate.TabIndex = 1;
            this.tabPageUpdate.Text = "Cập nhật dữ liệu";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(56, 144);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(530, 178);
            this.label6.TabIndex = 176;
            this.label6.Text = resources.GetString("label6.Text");
            // 
            // groupBoxDataStatus
            // 
            this.groupBoxDataStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDataStatus.Controls.Add(this.label9);
            this.groupBoxDataStatus.Controls.Add(this.label33);
            this.groupBoxDataStatus.Controls.Add(this.label7);
            this.groupBoxDataStatus.Location = new System.Drawing.Point(746, 52);
            this.groupBoxDataStatus.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBoxDataStatus.Name = "groupBoxDataStatus";
            this.groupBoxDataStatus.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBoxDataStatus.Size = new System.Drawing.Size(1042, 696);
            this.groupBoxDataStatus.TabIndex = 175;
            this.groupBoxDataStatus.TabStop = false;
            this.groupBoxDataStatus.Text = "Trạng thái cập nhật dữ liệu";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(82, 53);
            this.label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(611, 25);
            this.label9.TabIndex = 177;
            this.label9.Text = "* Hiển thị số lượng mã đang chờ cập nhật của từng loại dữ liệu.";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label33.Location = new System.Drawing.Point(512, 114);
            this.label33.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(185, 25);
            this.label33.TabIndex = 13;
            this.label33.Text = "Dữ liệu Intraday:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(82, 114);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(148, 25);
            this.label7.TabIndex = 0;
            this.label7.Text = "Dữ liệu EOD:";
            // 
            // btnUpdateData
            // 
            this.btnUpdateData.Location = new System.Drawing.Point(60, 52);
            this.btnUpdateData.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnUpdateData.Name = "btnUpdateData";
            this.btnUpdateData.Size = new System.Drawing.Size(232, 59);
            this.btnUpdateData.TabIndex = 174;
            this.btnUpdateData.Text = "Tải toàn bộ dữ liệu";
            this.btnUpdateData.UseVisualStyleBackColor = true;
            this.btnUpdateData.Click += new System.EventHandler(this.btnUpdateData_Click);
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabPageUpdate);
            this.tabMain.Controls.Add(this.tabPageView);
            this.tabMain.Controls.Add(this.tabPageIndex);
            this.tabMain.Controls.Add(this.tabPageSettings);
            this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabMain.Location = new System.Drawing.Point(0, 217);
            this.tabMain.Margin = new System.Windows.Forms.Padding(6);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(1854, 870);
            this.tabMain.TabIndex = 21;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1854, 1129);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.pnTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "MainForm";
            this.Text = " ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.ctxMenu.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ctxTreeViewSymbolsMenu.ResumeLayout(false);
            this.pnTop.ResumeLayout(false);
            this.pnTop.PerformLayout();
            this.tabPageSettings.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPageIndex.ResumeLayout(false);
            this.tabPageIndex.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustomIndices)).EndInit();
            this.gbCalculateIndex.ResumeLayout(false);
            this.gbCalculateIndex.PerformLayout();
            this.tabPageView.ResumeLayout(false);
            this.tabPageView.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSearchSymbol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvQuotes)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabPageUpdate.ResumeLayout(false);
            this.groupBoxDataStatus.ResumeLayout(false);
            this.groupBoxDataStatus.PerformLayout();
            this.tabMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
