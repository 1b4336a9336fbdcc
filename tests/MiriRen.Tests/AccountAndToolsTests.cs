using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Win32;
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Models;
using MiriRen.Properties;
using MiriRen.Services;
using Xunit;

namespace MiriRen.Tests
{
    /// <summary>Account, settings, custom index, install and update jobs through the program's own classes, against the stand-in server.</summary>
    public class AccountAndToolsTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The program's internal services and private members.
        private static object Service(string type, string method, params object[] args)
        {
            return typeof(MainForm).Assembly.GetType("MiriRen.Services." + type).GetMethod(method, Any).Invoke(null, args);
        }

        private static object Call(object target, string method, params object[] args) { return target.GetType().GetMethod(method, Any).Invoke(target, args); }

        private static T Field<T>(object target, string name) { return (T)target.GetType().GetField(name, Any).GetValue(target); }

        /// <summary>Runs the body on a UI thread of its own that closes each message box it shows (as "No" or
        /// "Cancel" would) and returns their captions.</summary>
        private static List<string> OnUi(Action<List<string>> body)
        {
            var captions = new List<string>();
            Exception error = null;
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.Modal && !form.InvokeRequired) { captions.Add(form.Text); form.Close(); return; }
                };
                timer.Start();
                try { body(captions); } catch (Exception e) { error = e; }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw new Exception(error.ToString());
            return captions;
        }

        // A second quote-hub connection of the same user (a sign-in elsewhere) makes the server tell this one,
        // which signs out: token gone from the settings and from the registry key the plug-in reads.
        [Fact]
        public async Task ASessionTakenOverElsewhereSignsOut()
        {
            using (StandIn.Start(out _))
            {
                Assert.True((await AuthService.Login(new LoginInput { Email = "second@miriren.test", Password = "second123" })).Succeeded);
                await QuoteService.Connect();
                // A start that fails is retried every three seconds; then the server knows this connection as the user's.
                for (int i = 0; i < 300 && (QuoteService.ConnectionId == null || (await AuthService.GetConnection()).MACAddress != QuoteService.ConnectionId); i++) await Task.Delay(100);
                Assert.Equal(QuoteService.ConnectionId, (await AuthService.GetConnection()).MACAddress);
                var elsewhere = new HubConnection(Settings.Default.ServerBaseUrl, LoginResult.Current + AuthService.GetLoginToken());
                AuthService.CreateHubProxy(elsewhere);
                await elsewhere.Start();
                for (int i = 0; i < 100 && AuthService.IsLoggedIn(); i++) await Task.Delay(100);
                elsewhere.Stop();
                Assert.False(AuthService.IsLoggedIn());
                using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\TelriDex\MiriRen"))
                    Assert.Equal("", key.GetValue("Token"));
            }
        }

        // A phone number in international form reaches the server as typed, and the account reads it back.
        [Fact]
        public async Task AnInternationalPhoneNumberIsSavedAsTyped()
        {
            using (StandIn.Start(out _))
            {
                Assert.True((await AuthService.Login(new LoginInput { Email = "demo@miriren.test", Password = "demo123" })).Succeeded);
                Assert.True(await AuthService.AddPhoneNumber("+84901234567"));
                Assert.Equal("+84901234567", (await AuthService.GetPhoneNumber()).PhoneNumber);
            }
        }

        // Saving settings refuses an empty data folder and a relative one (even one that exists) with the
        // error message, and keeps the folder it had.
        [Fact]
        public void SettingsRefuseAnEmptyOrRelativeDataFolder()
        {
            var dataDir = TempDir();
            Settings.Default.DataDir = dataDir;
            Settings.Default.Token = "signed-in";
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.GetDirectoryName(dataDir);
            try
            {
                var captions = OnUi(_ =>
                {
                    using (var form = new MainForm())
                        foreach (var folder in new[] { "", Path.GetFileName(dataDir) })
                        {
                            Field<TextBox>(form, "txtDataDir").Text = folder;
                            Call(form, "btnSaveSettings_Click", null, EventArgs.Empty);
                        }
                });
                Assert.Equal(new[] { "Lỗi", "Lỗi" }, captions);
                Assert.Equal(dataDir, Settings.Default.DataDir);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        private static CreateEditIndex SaveIndex(List<SymbolItem> symbols, List<CustomIndex> indices, string id, string symbol, params string[] chosen)
        {
            var dialog = new CreateEditIndex { AllSymbols = symbols, UserIndices = indices, IndexID = id };
            Call(dialog, "CreateEditIndex_Load", null, EventArgs.Empty);
            Field<TextBox>(dialog, "symbolTextBox").Text = symbol;
            foreach (ListViewItem item in Field<ListView>(dialog, "symbolsListView").Items)
                item.Checked = chosen.Contains(item.Text);
            Call(dialog, "saveButton_Click", null, EventArgs.Empty);
            return dialog;
        }

        // CreateEditIndex adds an index of the chosen symbols and edits it; it refuses an empty symbol and,
        // with its message, a duplicate one; LocalDataService saves the list and reads it back.
        [Fact]
        public void CustomIndexesAreCreatedEditedAndSavedButEmptyOrDuplicateSymbolsAreRefused()
        {
            Settings.Default.DataDir = TempDir();
            var symbols = new List<SymbolItem> { new SymbolItem { Symbol = "BKA", Name = "Bank" }, new SymbolItem { Symbol = "FTX", Name = "Tech" }, new SymbolItem { Symbol = "MLK", Name = "Milk" } };
            var indices = new List<CustomIndex>();
            bool emptyRefused = false;
            var captions = OnUi(_ =>
            {
                Assert.Equal(DialogResult.OK, SaveIndex(symbols, indices, null, "vn2", "BKA", "FTX").DialogResult);
                Assert.NotEqual(DialogResult.OK, SaveIndex(symbols, indices, null, "VN2", "MLK").DialogResult);
                Assert.Equal(DialogResult.OK, SaveIndex(symbols, indices, indices[0].ID, "VN2", "FTX", "MLK").DialogResult);
                using (var dialog = new CreateEditIndex { AllSymbols = symbols, UserIndices = indices })
                {
                    Field<TextBox>(dialog, "symbolTextBox").Text = "  ";
                    var e = new CancelEventArgs();
                    Call(dialog, "symbolTextBox_Validating", null, e);
                    emptyRefused = e.Cancel;
                }
            });
            Assert.True(emptyRefused);
            Assert.Single(captions);
            var index = Assert.Single(indices);
            Assert.EndsWith("VN2", index.Symbol);
            Assert.Equal(new[] { "FTX", "MLK" }, index.SymbolsInIndex);

            Service("LocalDataService", "SaveUserIndices", indices);
            var saved = Assert.Single((List<CustomIndex>)Service("LocalDataService", "LoadUserIndices"));
            Assert.Equal(new[] { index.ID, index.Symbol, index.Name }, new[] { saved.ID, saved.Symbol, saved.Name });
            Assert.Equal(index.SymbolsInIndex, saved.SymbolsInIndex);
        }

        // The AFL plug-in and the formula scripts come from the server's download addresses into the chosen
        // AmiBroker folder (the scripts from "[x64/]Formulas.zip" beside AmiScriptsUrl, whose default names the
        // archive itself, unpacked under Formulas).
        [Fact]
        public async Task AflPluginAndScriptsAreInstalledFromTheServer()
        {
            var amiBroker = TempDir();
            Directory.CreateDirectory(Path.Combine(amiBroker, "Plugins"));
            using (StandIn.Start(out _))
            {
                Assert.True(await (Task<bool>)Service("AmiBrokerService", "InstallAFLPlugin", amiBroker));
                Assert.True(await (Task<bool>)Service("AmiBrokerService", "InstallScripts", amiBroker));
            }
            Assert.True(File.Exists(Path.Combine(amiBroker, @"Plugins\TelriDex.dll")));
            Assert.True(File.Exists(Path.Combine(amiBroker, "Formulas", "MiriRen", "MACross.afl")));
        }

        // The server's version file names a newer version than SoftwareVersion, so the download is offered.
        [Fact]
        public void UpdateCheckOffersTheNewerVersion()
        {
            using (StandIn.Start(out _))
            {
                var captions = OnUi(shown =>
                {
                    using (var owner = new Form())
                    {
                        owner.Handle.ToString();
                        typeof(MainForm).GetField("_instance", Any).SetValue(null, owner);
                        Service("AutoUpdateService", "Start");
                        for (int i = 0; i < 200 && shown.Count == 0; i++) { Application.DoEvents(); Thread.Sleep(100); }
                    }
                });
                Assert.Equal(new[] { "Phiên bản mới" }, captions);
            }
        }
    }
}
