using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Models;
using MiriRen.Properties;
using MiriRen.Services;
using Xunit;

// The program's settings, registry and QuoteService are process-wide, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriRen.Tests
{
    /// <summary>The stand-in server and one signed-in MainForm with its message loop on its own thread, started
    /// the way MainForm_Load starts its data (settings, then InitData), without showing the window.</summary>
    public class MainFormFixture : IDisposable
    {
        public readonly IDisposable Server;
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public readonly int Today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
        public MainForm Form;

        public MainFormFixture()
        {
            Server = StandIn.Start(out _);
            Assert.True(AuthService.Login(new LoginInput { Email = "demo@miriren.test", Password = "demo123" }).Result.Succeeded);
            Settings.Default.DataDir = DataDir;

            var ready = new ManualResetEventSlim();
            var ui = new Thread(() => { Form = new MainForm(); Form.Handle.ToString(); ready.Set(); Application.Run(); }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ready.Wait(60000), "MainForm was not created");
            Form.Invoke(new MethodInvoker(() =>
            {
                Set("_dataStatus", new DataStatus { LastUpdated = new Dictionary<string, Quote>(), LastAdjustedDate = new Dictionary<string, long>() });
                Set("_userIndices", new List<CustomIndex>());
                Call("LoadSettings");
                Call("InitData");
            }));
            // every symbol's EOD and every intraday symbol's ticks and minute bars written: 7 + 6 + 6
            WaitIdle(() => Get<ConcurrentDictionary<string, Quote>>("_symbolLastUpdated").Count == 19);
        }

        public object Call(string name, params object[] args) { return CallOn(Form, name, args); }
        public static object CallOn(MainForm form, string name, params object[] args) { return typeof(MainForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args); }
        public T Get<T>(string field, MainForm form = null) { return (T)typeof(MainForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form ?? Form); }
        public void Set(string field, object value, MainForm form = null) { typeof(MainForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form ?? Form, value); }
        public void OnUi(Action action) { Form.Invoke(new MethodInvoker(action)); }
        public AmiDataManager Files { get { return new AmiDataManager(Path.Combine(DataDir, "AmiBroker")); } }

        /// <summary>Waits until nothing is downloading, waiting or queued (and the extra condition holds).</summary>
        public void WaitIdle(Func<bool> also = null)
        {
            Func<bool> idle = () =>
            {
                var status = Get<ApplicationStatus>("_applicationStatus");
                lock (status)
                    if (status.DownloadingSymbolType != null || status.WaitingDownloadSymbolTypes.Count > 0) return false;
                return Get<List<QueuedQuoteRequest>>("_queuedQuoteRequests").Count == 0 && Get<List<QueuedQuoteItem>>("_queuedQuotes").Count == 0 && (also == null || also());
            };
            for (int i = 0; i < 600 && !idle(); i++) Thread.Sleep(100);
            Assert.True(idle(), "the download did not finish");
        }

        public void Dispose()
        {
            Set("_appIsClosing", true);
            Set("_preventUpdateRTData", true);
            foreach (var name in new[] { "RecoveryRequired", "QuoteChanged", "IntradayQuoteChanged", "MinutelyIntradayQuoteChanged", "StateChanged" })
                typeof(QuoteService).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            QuoteService.Disconnect();
            Server.Dispose();
        }
    }

    public class DataJobsTests : IClassFixture<MainFormFixture>
    {
        private readonly MainFormFixture f;

        public DataJobsTests(MainFormFixture fixture) { f = fixture; }

        private static long Key(Quote q) { return q.Date * 1000000L + q.Time; }
        private static readonly DataType[] Kinds = { DataType.EOD, DataType.IntradayTick, DataType.IntradayOneMinuteBar };

        private static List<Quote> ServerSeries(string symbol, DataType dataType)
        {
            lock (StubServer.Store.Sync)
                return (dataType == DataType.EOD ? StubServer.Store.Quotes[symbol].Eod : dataType == DataType.IntradayTick ? StubServer.Store.Quotes[symbol].Ticks : StubServer.Store.Quotes[symbol].Minutes).ToList();
        }

        // A file holds each quote once, in order, and before today exactly the server's quotes of its own kind
        // (ticks and one-minute bars do not share a file).
        private void AssertFileMatchesServer(string symbol, string type, DataType dataType)
        {
            var written = f.Files.GetQuotes(symbol, type, dataType, 100000);
            Assert.True(written != null && written.Count > 0, symbol + " " + dataType + " has no file");
            Assert.Equal(written.Select(Key).Distinct().OrderBy(k => k), written.Select(Key));
            Assert.Equal(ServerSeries(symbol, dataType).Where(q => q.Date < f.Today).Select(q => Key(q) + ":" + q.Close), written.Where(q => q.Date < f.Today).Select(q => Key(q) + ":" + q.Close));
        }

        // Symbol lists, then EOD, tick and one-minute quotes of every type written as AmiBroker files; the
        // next run asks the server only for quotes after the last one written.
        [Fact]
        public void UpdateDataWritesEveryTypeAndASecondRunOnlyFetchesWhatIsNew()
        {
            foreach (var name in new[] { "symbols.dat", "types.dat", "symbolInfo.dat" })
                Assert.True(File.Exists(Path.Combine(f.DataDir, "Extra", name)), name);
            foreach (var symbol in StubServer.Store.Data.Symbols)
                foreach (var dataType in StubServer.Store.TypeOf(symbol.Symbol).HasIntraday ? Kinds : Kinds.Take(1))
                    AssertFileMatchesServer(symbol.Symbol, symbol.Type, dataType);

            foreach (var type in f.Get<List<SymbolType>>("_symbolTypes").Where(t => t.Type != "custom"))
                foreach (var dataType in type.HasIntraday ? Kinds : Kinds.Take(1))
                {
                    var lastUpdated = (Dictionary<string, Quote>)f.Call("GetSymbolLastUpdated", type, dataType);
                    Assert.Equal(StubServer.Store.Data.Symbols.Count(s => s.Type == type.Type), lastUpdated.Count);
                    var request = new QuoteRequest { Type = type.Type, SymbolStartQuotes = lastUpdated };
                    var again = dataType == DataType.EOD ? MarketService.GetHistoricalQuotes(request) : dataType == DataType.IntradayTick ? MarketService.GetIntradayQuotes(request) : MarketService.GetMinutelyIntradayQuotes(request);
                    Assert.All(again, pair => Assert.All(pair.Value, q => Assert.True(q.Date == f.Today && Key(q) >= Key(lastUpdated[pair.Key]))));
                }
        }

        // A download that fails (here the server drops every connection) is tried again after a pause, not at once.
        [Fact]
        public void AFailedDownloadIsTriedAgainAfterAPause()
        {
            MainForm form = null;
            f.OnUi(() =>
            {
                form = new MainForm(); // not started: only the download below runs
                form.Handle.ToString();
                typeof(MainForm).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, f.Form);
            });
            f.Set("_symbols", f.Get<List<SymbolItem>>("_symbols").ToList(), form);
            f.Set("_symbolTypes", f.Get<List<SymbolType>>("_symbolTypes").Where(t => t.Type == "index").ToList(), form);
            var dropping = new TcpListener(IPAddress.Loopback, 0);
            dropping.Start();
            int tries = 0;
            Task.Run(() => { while (true) using (dropping.AcceptTcpClient()) tries++; });
            var client = typeof(MarketService).GetField("_client", BindingFlags.Static | BindingFlags.NonPublic);
            var server = client.GetValue(null);
            client.SetValue(null, new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + ((IPEndPoint)dropping.LocalEndpoint).Port + "/api/") });
            var download = new Thread(() => MainFormFixture.CallOn(form, "DownloadAllData")) { IsBackground = true };
            download.Start();
            Thread.Sleep(2000);
            client.SetValue(null, server);
            dropping.Stop();
            Assert.InRange(tries, 1, 3);
            Assert.True(download.Join(30000), "the download did not finish once the server answered");
            f.OnUi(() => form.Dispose());
        }

        // Quotes the server pushes over the quote hub are queued and written to the same files; the status
        // bar shows the connection; a recovery after a reconnect downloads again.
        [Fact]
        public void RealTimeQuotesAreWrittenAndARecoveryDownloadsAgain()
        {
            Assert.Equal("Đã kết nối", f.Get<ToolStripStatusLabel>("tssStatus").Text);
            var lastTick = Key(f.Files.GetQuotes("BKA", "stock", DataType.IntradayTick, 1).Last());
            Thread.Sleep(7000);
            foreach (var dataType in Kinds)
            {
                var last = f.Files.GetQuotes("BKA", "stock", dataType, 1).Last();
                Assert.Equal(f.Today, last.Date);
                Assert.True(dataType != DataType.IntradayTick || Key(last) > lastTick, "no new tick");
                AssertFileMatchesServer("BKA", "stock", dataType);
            }

            QuoteService.OnRecoveryRequired();
            Assert.NotEmpty(f.Get<ApplicationStatus>("_applicationStatus").WaitingDownloadSymbolTypes);
            f.WaitIdle();
        }

        // Adjusted quotes of the adjusted symbol (BKA) are fetched again and overwrite what was written; a
        // symbol without an adjustment (FTX) is left as it is.
        [Fact]
        public async Task AdjustedQuotesOverwriteTheOldOnes()
        {
            var stock = f.Get<List<SymbolType>>("_symbolTypes").Single(t => t.Type == "stock");
            foreach (var symbol in new[] { "BKA", "FTX" })
            {
                var spoiled = f.Files.GetQuotes(symbol, "stock", DataType.EOD, 100000).Where(q => q.Date < f.Today).ToList();
                spoiled.ForEach(q => q.Close = 1);
                f.Files.Write(new SymbolItem { Symbol = symbol, Type = "stock" }, DataType.EOD, spoiled, true);
            }

            Assert.True(await (Task<bool>)f.Call("DownloadAdjustedData", stock, null));
            f.WaitIdle();
            AssertFileMatchesServer("BKA", "stock", DataType.EOD);
            Assert.All(f.Files.GetQuotes("FTX", "stock", DataType.EOD, 100000).Where(q => q.Date < f.Today), q => Assert.Equal(1f, q.Close));

            // a symbol that the list holds twice cannot be queued: the call fails and frees its download marker
            MainForm form = null;
            f.OnUi(() =>
            {
                form = new MainForm(); // not started: no download, no writer threads
                typeof(MainForm).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, f.Form);
            });
            f.Set("_dataDir", f.DataDir, form);
            f.Set("_symbols", f.Get<List<SymbolItem>>("_symbols").Concat(new[] { new SymbolItem { Symbol = "BKA", Type = "stock" } }).ToList(), form);
            f.Set("_symbolTypes", f.Get<List<SymbolType>>("_symbolTypes").ToList(), form);
            Assert.False(await (Task<bool>)MainFormFixture.CallOn(form, "DownloadAdjustedData", stock, null));
            Assert.Null(f.Get<ApplicationStatus>("_applicationStatus", form).DownloadingSymbolType);
            f.OnUi(() => form.Dispose());
        }

        // A type's data folder fills the tree; a search selects the symbol, whose minute bars fill the grid;
        // refresh reloads them, also after the symbol list was fetched again.
        [Fact]
        public void ViewDataFindsASymbolAndShowsItsQuotes()
        {
            var stock = f.Get<List<SymbolType>>("_symbolTypes").Single(t => t.Type == "stock");
            List<Quote> shown = null;
            f.OnUi(() =>
            {
                f.Get<TreeView>("tvSecurities").Handle.ToString();
                f.Get<ToolStripTextBox>("txtFromDate").Text = "01/01/2024";
                f.Get<ToolStripTextBox>("txtToDate").Text = DateTime.Today.ToString("dd/MM/yyyy");
                f.Call("OpenDataFolder", stock, DataType.IntradayOneMinuteBar);
                f.Get<TextBox>("txtSymbolToSearch").Text = "ftx";
                f.Call("picSearchSymbol_Click", null, EventArgs.Empty);
                shown = f.Get<List<Quote>>("_viewingQuotes");
                Assert.Equal(4, f.Get<TreeView>("tvSecurities").Nodes.Count);
                Assert.StartsWith("FTX-", f.Get<TreeView>("tvSecurities").SelectedNode.Text);
                Assert.Equal(shown.Count, f.Get<DataGridView>("dgvQuotes").RowCount);
            });
            var minutes = f.Files.GetQuotes("FTX", "stock", DataType.IntradayOneMinuteBar, 65000);
            Assert.NotEmpty(shown);
            Assert.Equal(minutes.Take(shown.Count).Select(Key), shown.Select(Key));

            ((Task)f.Call("UpdateSymbolList")).Wait(); // the periodic refresh of the symbol list
            f.OnUi(() => f.Call("tsbRefresh_Click", null, EventArgs.Empty));
            Assert.StartsWith("FTX-", f.Get<TreeView>("tvSecurities").SelectedNode.Text);
            Assert.NotSame(shown, f.Get<List<Quote>>("_viewingQuotes"));
        }

        // The queueing rule: quotes are queued per symbol, type and data type; a later batch of the same kind
        // merges into the queued one (a pushed bar replaces the downloaded one, a download adds only missing bars);
        // a type that is still downloading is not written yet.
        [Fact]
        public void QuotesAreQueuedByTypeAndDataTypeAndMerged()
        {
            f.OnUi(() =>
            {
                var form = new MainForm(); // not started: no download, no writer threads
                typeof(MainForm).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, f.Form);
                f.Set("_symbols", new List<SymbolItem> { new SymbolItem { Symbol = "VNINDEX", Type = "index" } }, form);
                Action<DataType, bool, int, float[]> queue = (dataType, pushed, date, closes) => MainFormFixture.CallOn(form, "EnqueueQuotesToUpdate", new QueuedQuoteRequest { SymbolType = new SymbolType { Type = "index" }, DataType = dataType, Overwrite = pushed, Quotes = new Dictionary<string, List<Quote>> { { "VNINDEX", closes.Select((c, i) => new Quote { Date = date + i, Close = c }).ToList() } } });
                Func<QueuedQuoteItem> next = () => (QueuedQuoteItem)MainFormFixture.CallOn(form, "DequeueQuotesToUpdate");
                queue(DataType.EOD, false, 20240102, new[] { 1f, 2f });
                queue(DataType.EOD, true, 20240103, new[] { 5f });
                queue(DataType.EOD, false, 20240103, new[] { 9f, 3f });
                queue(DataType.IntradayTick, true, 20240103, new[] { 7f });

                var waiting = f.Get<ApplicationStatus>("_applicationStatus", form).WaitingDownloadSymbolTypes;
                waiting.Add("index_EOD");
                Assert.Equal(DataType.IntradayTick, next().DataType);
                Assert.Null(next());
                waiting.Clear();
                var eod = next();
                Assert.Equal(new[] { 1f, 5f, 3f }, eod.Quotes.Select(q => q.Close));
                Assert.False(eod.Append);
                Assert.Null(next());
                form.Dispose();
            });
        }

        // From a base value and date, the index of the chosen symbols is computed from their files and
        // written as an AmiBroker file; the last calculation date is shown; the view tab shows it, and a
        // right-clicked index's "Xóa dữ liệu" deletes that index's file, not the selected one's.
        [Fact]
        public void CalculateIndexesWritesTheIndexFile()
        {
            var indexes = new[] { "MYIDX", "MY2" }.Select(s => new CustomIndex { ID = s, Symbol = s, Name = s, SymbolsInIndex = new[] { "BKA", "MLK" } }).ToList();
            Settings.Default.LastCalculateUserIndexes = "";
            System.Windows.Forms.Timer answer = null; // clicks the first button of a message: OK, or Yes
            f.OnUi(() =>
            {
                answer = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
                answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(m => m.Modal).ToList().ForEach(m => m.Controls.OfType<Button>().First().PerformClick());
                f.Set("_userIndices", indexes);
                f.Get<TextBox>("txtBaseIndexValue").Text = "1O0";
                f.Get<DateTimePicker>("dpBaseIndexDate").Value = new DateTime(2024, 1, 3);
                f.Call("btnCalculate_Click", null, EventArgs.Empty);
            });
            // a mistyped base value calculates nothing and gives the button back (its error is answered OK)
            for (int i = 0; i < 100 && !f.Get<Button>("btnCalculate").Enabled; i++) Thread.Sleep(100);
            Thread.Sleep(500);
            Assert.True(f.Get<Button>("btnCalculate").Enabled, "the calculate button stayed disabled");
            Assert.Equal("", Settings.Default.LastCalculateUserIndexes);
            f.OnUi(() =>
            {
                f.Get<TextBox>("txtBaseIndexValue").Text = "100";
                f.Call("btnCalculate_Click", null, EventArgs.Empty);
            });
            for (int i = 0; i < 100 && Settings.Default.LastCalculateUserIndexes == ""; i++) Thread.Sleep(100);
            Thread.Sleep(500);
            Assert.Equal(Settings.Default.LastCalculateUserIndexes, f.Get<Label>("lblLastCalculatedDate").Text);

            var custom = f.Get<List<SymbolType>>("_symbolTypes").Single(t => t.Type == "custom");
            var bka = f.Files.GetQuotes("BKA", "stock", DataType.EOD, 1000).Where(q => q.Date >= 20240103).ToList();
            List<Quote> shown = null;
            f.OnUi(() =>
            {
                f.Set("_viewingQuotes", null);
                f.Get<ToolStripTextBox>("txtFromDate").Text = "01/01/2024";
                f.Get<ToolStripTextBox>("txtToDate").Text = DateTime.Today.ToString("dd/MM/yyyy");
                f.Call("LoadCustomIndexSymbols");
                f.Call("OpenDataFolder", custom, DataType.EOD);
                var tree = f.Get<TreeView>("tvSecurities");
                tree.Handle.ToString();
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith("MYIDX-"));
                shown = f.Get<List<Quote>>("_viewingQuotes");
                typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(tree.Nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith("MY2-")), MouseButtons.Right, 1, 0, 0) });
                f.Call("tsDeleteSymbolData_Click", null, EventArgs.Empty);
                answer.Dispose();
            });
            Assert.Equal(bka.Select(q => q.Date), shown.Select(q => q.Date));
            Assert.Equal(100f, shown[0].Close);
            Assert.NotNull(f.Files.GetQuotes(new SymbolItem { Symbol = "MYIDX", Type = CustomIndex.DecodeString(1497171631) }, DataType.EOD, 1000));
            Assert.Null(f.Files.GetQuotes(new SymbolItem { Symbol = "MY2", Type = CustomIndex.DecodeString(1497171631) }, DataType.EOD, 1000));
        }

        // The symbol list that is saved holds each custom index once, and deleting the last index (answered Yes)
        // takes its symbol out of the symbol list.
        [Fact]
        public void DeletingTheLastCustomIndexRemovesItsSymbol()
        {
            f.OnUi(() =>
            {
                f.Set("_userIndices", new List<CustomIndex> { new CustomIndex { ID = "ONE", Symbol = "ONE", Name = "One", SymbolsInIndex = new[] { "BKA" } } });
                f.Call("LoadCustomIndicesTab");
                f.Call("LoadCustomIndexSymbols");
                Assert.Single(((List<SymbolItem>)f.Call("GetAllSymbols")).Where(s => s.Type == "custom"));
                var answer = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
                answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(m => m.Modal).ToList().ForEach(m => m.Controls.OfType<Button>().First().PerformClick());
                f.Call("dgvCustomIndices_CellContentClick", null, new DataGridViewCellEventArgs(f.Get<DataGridViewLinkColumn>("ColDeleteCustomIndex").Index, 0));
                answer.Dispose();
            });
            Assert.Empty(f.Get<List<CustomIndex>>("_userIndices"));
            Assert.Empty((List<SymbolItem>)f.Call("GetSymbolsByType", "custom"));
        }
    }
}
