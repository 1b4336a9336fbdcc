using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AmiBroker.Plugin;
using AmiBroker.Plugin.Controls.Trading;
using AmiBroker.Plugin.Forms;
using AmiBroker.Plugin.Models;
using Microsoft.Win32;
using MiriRen.Entities;
using MiriRen.Lib;
using Newtonsoft.Json.Linq;
using TelriDex.Api.Models.Trading;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// What MiriRen leaves for the plug-in: AmiBroker files written by its own writer and the lists,
    /// under a data folder named in the registry; and, for trading, the stand-in server with the
    /// sign-in values in the registry.
    /// </summary>
    public class Env : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public readonly AmiDataManager Writer;
        public readonly string Account = "0580000011";
        private readonly IDisposable _server;

        public Env()
        {
            Directory.CreateDirectory(Path.Combine(DataDir, "Extra"));
            var symbols = new List<SymbolItem>
            {
                new SymbolItem { Symbol = "VNINDEX", Type = "index" },
                new SymbolItem { Symbol = "HNXINDEX", Type = "index" },
                new SymbolItem { Symbol = "FTX", Type = "stock" },
                new SymbolItem { Symbol = "EVF", Type = "fund" }
            };
            Save("symbols.dat", symbols.Concat(new[] { new SymbolItem { Symbol = "MYIDX", Type = "custom" } }).ToList());
            Save("types.dat", new List<SymbolType> { new SymbolType { Type = "index" }, new SymbolType { Type = "stock" }, new SymbolType { Type = "fund" }, new SymbolType { Type = "custom" } });
            Save("symbolInfo.dat", new List<SymbolInfo>());
            Writer = new AmiDataManager(Path.Combine(DataDir, "AmiBroker"));
            foreach (var s in symbols)
            {
                Writer.Write(s, DataType.EOD, Enumerable.Range(2, 5).Select(d => new Quote { Date = 20240100 + d, Open = d, High = d, Low = d, Close = d, Volume = 10 }).ToList(), true);
                Writer.Write(s, DataType.IntradayOneMinuteBar, Enumerable.Range(0, 3).Select(m => new Quote { Date = 20240106, Time = 90000 + m * 100, Close = 7 + m }).ToList(), true);
                Writer.Write(s, DataType.IntradayTick, new List<Quote> { new Quote { Date = 20240106, Time = 90001, Close = 20 } }, true);
            }
            Writer.CalculateIndexes(100, 20240102, new List<CustomIndex> { new CustomIndex { Symbol = "MYIDX", SymbolsInIndex = new[] { "VNINDEX", "HNXINDEX" } } }, new SymbolType { Type = "index" });

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = StubServer.Program.Start(port);
            var url = "http://127.0.0.1:" + port + "/";
            var token = new WebClient().UploadValues(url + "connect/token", new System.Collections.Specialized.NameValueCollection
            {
                { "grant_type", "password" }, { "username", "demo@miriren.test" }, { "password", "demo123" }, { "client_id", "miriren" }
            });
            var login = new WebClient();
            login.Headers[HttpRequestHeader.ContentType] = "application/json";
            var loginToken = (string)JObject.Parse(login.UploadString(url + "api/account/login", "{\"Email\":\"demo@miriren.test\",\"Password\":\"demo123\"}"))["Token"];
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TelriDex\MiriRen"))
            {
                key.SetValue("DataDir", DataDir);
                key.DeleteValue("License", false);
                key.SetValue("TradingApiUrl", url + "api/trading/");
                key.SetValue("AccessToken", (string)JObject.Parse(System.Text.Encoding.UTF8.GetString(token))["access_token"]);
                key.SetValue("DefaultUserId", 1);
                key.SetValue("Token", loginToken);
                key.SetValue("ServerBaseUrl", url);
            }
        }

        private void Save(string name, object list)
        {
            using (var fs = File.Create(Path.Combine(DataDir, "Extra", name)))
            {
                new BinaryFormatter().Serialize(fs, list);
            }
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }

    public class PluginTests : IClassFixture<Env>
    {
        private readonly Env env;

        public PluginTests(Env env)
        {
            this.env = env;
        }

        private static Quotation[] Quotes(DataSource source, string ticker, Periodicity periodicity, int limit)
        {
            return source.GetQuotes(ticker, periodicity, limit, null);
        }

        // Quotes come from MiriRen's files, newest last, as many as asked, one-minute bars and ticks each from
        // their own file; GetQuotesEx fills no more than the host's buffer; at the free level only index symbols get any.
        [Fact]
        public void ServesTheNewestQuotesOfAnIndexAndNoneOfAStockAtTheFreeLevel()
        {
            var source = new DataSource("db");

            Assert.Equal(0, source.License.Version);
            Assert.Equal(new[] { 4, 5, 6 }, Quotes(source, "VNINDEX", Periodicity.EndOfDay, 3).Select(q => q.DateTime.ToDateTime().Day));
            Assert.Equal(new[] { 7f, 8f, 9f }, Quotes(source, "VNINDEX", Periodicity.OneMinute, 10).Select(q => q.Price));
            Assert.Equal(new[] { 20f }, Quotes(source, "VNINDEX", Periodicity.OneSecond, 10).Select(q => q.Price));
            typeof(AmiBroker.Plugin.Plugin).GetField("_dataSource", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, source);
            var buffer = new Quotation[2];
            Assert.Equal(2, AmiBroker.Plugin.Plugin.GetQuotesEx("VNINDEX", Periodicity.EndOfDay, 0, 2, buffer, IntPtr.Zero));
            Assert.Equal(new[] { 5, 6 }, buffer.Select(q => q.DateTime.ToDateTime().Day));
            Assert.Empty(Quotes(source, "FTX", Periodicity.EndOfDay, 3));
        }

        // A file that MiriRen's writer rewrites drops the cached quotes and raises DataSourceChanged.
        [Fact]
        public void ARewrittenFileDropsTheCacheAndAsksForARefresh()
        {
            var source = new DataSource("db");
            Assert.Equal(5, Quotes(source, "HNXINDEX", Periodicity.EndOfDay, 10).Length);
            var changed = new ManualResetEventSlim();
            source.DataSourceChanged += ticker => { if (ticker == "HNXINDEX") changed.Set(); };

            env.Writer.Write(new SymbolItem { Symbol = "HNXINDEX", Type = "index" }, DataType.EOD, new List<Quote> { new Quote { Date = 20240108, Close = 8 } }, true);

            Assert.True(changed.Wait(10000));
            Assert.Equal(8, Quotes(source, "HNXINDEX", Periodicity.EndOfDay, 10).Last().DateTime.ToDateTime().Day);
        }

        // A file that can't be read at the moment (another program holds it) gives no quotes now, but is read
        // again at the next request.
        [Fact]
        public void AFileThatCannotBeReadNowIsReadAtTheNextRequest()
        {
            var source = new DataSource("db");
            using (File.Open(env.Writer.GetQuotePath("VNINDEX", "index", DataType.EOD), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.Empty(Quotes(source, "VNINDEX", Periodicity.EndOfDay, 3));
            }
            Assert.Equal(3, Quotes(source, "VNINDEX", Periodicity.EndOfDay, 3).Length);
        }

        // The realtime service connects to the hub at the registry's address with the user's token,
        // subscribes symbols and keeps each symbol's latest quote as the server's timer pushes new ones.
        [Fact]
        public void LiveQuotesKeepTheLatestPushOfEachSymbol()
        {
            Task.Run(() => RealtimeService.Connect()).Wait();
            try
            {
                RealtimeService.Subscribe(new[] { "ftx", "VNINDEX" });
                PumpUntil(() => RealtimeService.GetRealtimeInfo("FTX") != null && RealtimeService.GetRealtimeInfo("VNINDEX") != null);
                var first = RealtimeService.GetRealtimeInfo("FTX");
                Assert.NotNull(first);
                PumpUntil(() => RealtimeService.GetRealtimeInfo("FTX").TotalVol != first.TotalVol);

                Assert.NotEqual(first.TotalVol, RealtimeService.GetRealtimeInfo("FTX").TotalVol);
                Assert.Equal("VNINDEX", RealtimeService.GetRealtimeInfo("VNINDEX").Symbol);
            }
            finally
            {
                RealtimeService.Disconnect();
            }
        }

        // The licence levels: with no key to open the registry's licence the level stays free;
        // level 1 serves stocks and indexes but not funds; higher levels serve every type, the indexes MiriRen calculates too.
        [Fact]
        public void TheLicenceLevelDecidesWhichTypesGetQuotes()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TelriDex\MiriRen"))
            {
                key.SetValue("License", new byte[] { 1, 2, 3 });
            }
            var source = new DataSource("db");
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TelriDex\MiriRen"))
            {
                key.DeleteValue("License");
            }
            Assert.Equal(0, source.License.Version);

            source.License = new LicenseInfo { Version = 1 };
            Assert.NotEmpty(Quotes(source, "FTX", Periodicity.EndOfDay, 3));
            Assert.Empty(Quotes(source, "EVF", Periodicity.EndOfDay, 3));
            source.License = new LicenseInfo { Version = 2 };
            Assert.NotEmpty(Quotes(source, "EVF", Periodicity.EndOfDay, 3));
            Assert.NotEmpty(Quotes(source, "MYIDX", Periodicity.EndOfDay, 3)); // the index MiriRen calculated
        }

        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Runs the action on this (UI) thread and returns the texts of the message boxes it shows,
        /// closing each one (with the answer, when one is given).
        /// </summary>
        private static List<string> MessagesOf(Action action, DialogResult answer = DialogResult.None)
        {
            var messages = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    messages.AddRange(box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).Where(t => t != null));
                    if (answer != DialogResult.None) box.DialogResult = answer;
                    box.Close();
                }
            };
            timer.Start();
            action();
            timer.Dispose();
            return messages;
        }

        private static void PumpUntil(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        // The order form refuses a missing symbol, quantity, stop or limit price with its message.
        [Theory]
        [InlineData("", "", "market", "Thiếu mã chứng khoán.")]
        [InlineData("FTX", "", "market", "Thiếu khối lượng giao dịch.")]
        [InlineData("FTX", "100", "stoplimit", "Thiếu giá stop.")]
        [InlineData("FTX", "100", "limit", "Thiếu giá limit.")]
        public void TheOrderFormRefusesMissingValues(string symbol, string qty, string type, string message)
        {
            using (var form = new PlaceOrder())
            {
                Field<TextBox>(form, "txtSymbol").Text = symbol;
                Field<TextBox>(form, "txtQty").Text = qty;
                Field<ComboBox>(form, "cbType").SelectedItem = type;
                var click = typeof(PlaceOrder).GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic);

                Assert.Contains(message, MessagesOf(() => click.Invoke(form, new object[] { null, EventArgs.Empty })));
            }
        }

        // The order form, opened with a symbol and quantity, sends the order to the default
        // user's account, and the account's orders list it.
        [Fact]
        public void AnOrderSentFromTheFormIsListed()
        {
            using (var form = new PlaceOrder { InitialSymbol = "FTX", InitialQty = 100 })
            {
                form.Show();
                var ok = Field<Button>(form, "btnOK");
                PumpUntil(() => ok.Enabled && (string)Field<ComboBox>(form, "cbType").SelectedItem == "market");
                Assert.Equal("FTX", Field<TextBox>(form, "txtSymbol").Text);

                var messages = MessagesOf(() =>
                {
                    ok.PerformClick();
                    PumpUntil(() => form.DialogResult == DialogResult.OK);
                });

                Assert.Contains("Đặt lệnh thành công", messages);
            }
            var order = Task.Run(() => TradingService.GetTradingClient().GetOrders(1, env.Account)).Result.Data.Last();
            Assert.Equal(new object[] { "FTX", 100.0, "buy", "market" }, new object[] { order.Instrument, order.Qty, order.Side, order.Type });
        }

        // After the first read, each order that is new or changed since the last read comes once
        // in OrdersChanged; an unchanged book raises nothing.
        [Fact]
        public async Task EachChangedOrderIsReportedOnce()
        {
            var client = TradingService.GetTradingClient();
            await TradingService.RefreshOrders();
            var reported = new List<OrdersChangedEventArgs>();
            EventHandler<OrdersChangedEventArgs> handler = (s, e) => reported.Add(e);
            TradingService.OrdersChanged += handler;
            try
            {
                var first = (await client.CreateOrder(1, env.Account, new CreateOrderRequest { Instrument = "FTX", Qty = 100, Side = "buy", Type = "limit", LimitPrice = 1000 })).Data;
                var second = (await client.CreateOrder(1, env.Account, new CreateOrderRequest { Instrument = "FTX", Qty = 200, Side = "buy", Type = "limit", LimitPrice = 1000 })).Data;
                await TradingService.RefreshOrders();
                await client.DeleteOrder(1, env.Account, first);
                await TradingService.RefreshOrders();
                await TradingService.RefreshOrders();
            }
            finally
            {
                TradingService.OrdersChanged -= handler;
            }

            Assert.Equal(2, reported.Count);
            Assert.Equal(2, reported[0].ChangedOrders.Count);
            Assert.Equal("cancelled", reported[1].ChangedOrders.Single().Status);
            Assert.Equal(env.Account, reported[1].AccountId);
        }

        // In the account form, a working order cancelled from the order list shows as cancelled once
        // the orders are polled, and a position closed from the position list leaves it. (Everything
        // runs inside MessagesOf so that an unexpected message box fails the test instead of hanging it.)
        [Fact]
        public void TheAccountFormCancelsAnOrderAndClosesAPosition()
        {
            var id = Task.Run(() => TradingService.GetTradingClient().CreateOrder(1, env.Account, new CreateOrderRequest { Instrument = "FTX", Qty = 100, Side = "buy", Type = "limit", LimitPrice = 1000 })).Result.Data;
            var form = new AccountInfo();
            Func<List<Position>> positions = () => Field<List<Position>>(Field<PositionList>(form, "positionList"), "_positions");
            Func<List<Order>> orders = () => Field<List<Order>>(Field<OrderList>(form, "orderList"), "_orders");
            var messages = MessagesOf(() =>
            {
                form.Show();
                PumpUntil(() => positions().Any(p => p.Instrument == "FTX"));
                var position = positions().FirstOrDefault(p => p.Instrument == "FTX");
                typeof(AccountInfo).GetMethod("orderList_CancelOrderClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, new OrderActionEventArgs { Order = new Order { Id = id } } });
                typeof(AccountInfo).GetMethod("positionList_ClosePositionClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, new PositionActionEventArgs { Position = position } });
                PumpUntil(() => !positions().Any(p => p.Instrument == "FTX"));
                var poll = Task.Run(() => TradingService.RefreshOrders());
                PumpUntil(() => poll.IsCompleted && orders().Any(o => o.Id == id && o.Status == "cancelled"));
            }, DialogResult.Yes);
            form.Close();

            Assert.Contains("Lệnh đã được hủy thành công", messages);
            Assert.Contains("Vị thế đóng thành công", messages);
            Assert.DoesNotContain(positions(), p => p.Instrument == "FTX");
            Assert.Equal("cancelled", orders().Single(o => o.Id == id).Status);
        }

        // A broker user linked through the server's address joins the Accounts form's list of the
        // signed-in user's broker users ("Làm mới"); made the default there, it is the user trading
        // uses; deleted there, it leaves the list and is the default no longer.
        [Fact]
        public void TheAccountsFormChoosesAndDeletesALinkedUser()
        {
            new WebClient().DownloadString(Task.Run(() => TradingService.GetTradingClient().GetLinkUserUrl("MRS")).Result.Data);
            var form = new Accounts();
            var users = Field<ListView>(form, "lvUsers");
            Func<string[]> brokers = () => users.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();
            string[] listed = null;
            int linked = 0, chosen = 0;
            try
            {
                MessagesOf(() =>
                {
                    form.Show();
                    PumpUntil(() => users.Items.Count > 0);
                    Field<Button>(form, "btnRefresh").PerformClick();
                    PumpUntil(() => users.Items.Count == 2);
                    listed = brokers();
                    users.Items[users.Items.Count - 1].Selected = true;
                    linked = Field<List<BrokerUser>>(form, "_users").Last().UserId;
                    Field<Button>(form, "btnDefault").PerformClick();
                    chosen = TradingService.GetDefaultUserId();
                    Field<Button>(form, "btnDelete").PerformClick();
                    PumpUntil(() => users.Items.Count == 1);
                }, DialogResult.Yes);

                Assert.Equal(new[] { "Chứng khoán Ví dụ", "Chứng khoán MiriRen" }, listed);
                Assert.Equal(linked, chosen);
                Assert.Equal(new[] { "Chứng khoán Ví dụ" }, brokers());
                Assert.Equal(-1, TradingService.GetDefaultUserId());
            }
            finally
            {
                form.Close();
                TradingService.SetDefaultUserId(1);
            }
        }

        // The quote panel offers a clicked price of the shown security (times its unit); switched to a security
        // that has no quote yet, its blanked labels offer none of the old one's prices.
        [Fact]
        public void TheQuotePanelOffersNoPriceOfTheSecurityShownBefore()
        {
            RealtimeService.OnRealtimeInfoChanged(new RealtimeInfo { Symbol = "BKA", Last = 25.5f, Unit = 1000 });
            using (var detail = new InstrumentDetail())
            {
                var selected = new List<PriceSelectedEventArgs>();
                detail.PriceSelected += (s, e) => selected.Add(e);
                var click = typeof(InstrumentDetail).GetMethod("OnPriceClick", BindingFlags.Instance | BindingFlags.NonPublic);

                detail.Instrument = "BKA";
                click.Invoke(detail, new object[] { Field<Label>(detail, "lblLast"), EventArgs.Empty });
                detail.Instrument = "MLK";
                click.Invoke(detail, new object[] { Field<Label>(detail, "lblLast"), EventArgs.Empty });

                Assert.Equal(new object[] { "BKA", 25500f }, selected.SelectMany(e => new object[] { e.Instrument, e.Price }));
            }
        }

        // An empty stop price box, stepped down, starts from the last price times the quote's unit, as
        // stepping up does, in the order form and in the edit form.
        [Fact]
        public void AnEmptyStopPriceStepsFromTheLastPriceTimesTheUnit()
        {
            RealtimeService.OnRealtimeInfoChanged(new RealtimeInfo { Symbol = "BKA", Last = 25.5f, Unit = 1000 });
            var forms = new Form[] { new PlaceOrder { InitialSymbol = "BKA" }, new EditOrder { AccountId = env.Account, Order = new Order { Instrument = "BKA", Side = "buy", Type = "stop", Status = "placing", Qty = 100 } } };
            foreach (var form in forms)
            {
                using (form)
                {
                    form.Show();
                    PumpUntil(() => Field<InstrumentItem>(form, "_instrument") != null);
                    Field<TextBox>(form, "txtStopPrice").Text = string.Empty;
                    form.GetType().GetMethod("btnPrevStopPriceStep_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

                    Assert.Equal("25500", Field<TextBox>(form, "txtStopPrice").Text);
                }
            }
        }

        // The lot and price steps of the order forms.
        [Theory]
        [InlineData("HOSE", "stock", 150f, 200f, 100f, 9990f, 10000f, 9980f)]
        [InlineData("HOSE", "stock", 0f, 100f, 0f, 10000f, 10050f, 9990f)]
        [InlineData("HOSE", "stock", 100f, 200f, 0f, 50000f, 50100f, 49950f)]
        [InlineData("HOSE", "fund", 100f, 200f, 0f, 12340f, 12350f, 12330f)]
        [InlineData("HNX", "stock", 100f, 200f, 0f, 12340f, 12400f, 12300f)]
        public void LotAndPriceSteps(string exchange, string type, float qty, float nextQty, float prevQty, float price, float nextPrice, float prevPrice)
        {
            var instrument = new InstrumentItem { Exchange = exchange, Type = type };

            Assert.Equal(new[] { nextQty, prevQty, nextPrice, prevPrice },
                new[] { TradingService.NextLotQty(qty, instrument), TradingService.PrevLotQty(qty, instrument), TradingService.NextPriceStep(price, instrument), TradingService.PrevPriceStep(price, instrument) });
        }
    }
}
