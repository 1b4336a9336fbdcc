// Stand-in for AmiBroker, the plug-in's host: it does AmiBroker's part with the MiriRen data
// plug-in, calling its entry points directly (no native exports here). It loads the plug-in, asks
// for its info, starts it, loads a database, asks for the quotes of a few tickers and prints them,
// reads them again when the plug-in says a file changed, and unloads. With --form it opens a trading
// form the way the plug-in's right-click menu does (the menu itself is WPF, which Mono lacks).
//
//   mono AmiBrokerHost.exe [--data DIR] [--wait SECONDS] [--form PlaceOrder|AccountInfo|Accounts] [TICKER ...]
//
// --data writes DIR to the registry value DataDir, as MiriRen's settings do; without it the plug-in
// reads the folder MiriRen set.
using AmiBroker.Plugin;
using AmiBroker.Plugin.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace AmiBrokerHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var tickers = new List<string>();
            string form = null;
            int wait = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data")
                    using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TelriDex\MiriRen"))
                        key.SetValue("DataDir", args[++i]);
                else if (args[i] == "--wait") wait = int.Parse(args[++i]);
                else if (args[i] == "--form") form = args[++i];
                else tickers.Add(args[i]);
            }
            if (tickers.Count == 0) tickers.AddRange(new[] { "VNINDEX", "FTX" });

            var info = new PluginInfo();
            Plugin.GetPluginInfo(ref info);
            Console.WriteLine("Plug-in: {0} ({1}), version {2}, type {3}, id 0x{4:X8}", info.Name, info.Vendor, info.Version, info.Type, info.IDCode);
            Console.WriteLine("Init: {0}", Plugin.Init());

            var notification = new PluginNotification { Reason = PluginNotificationReason.DatabaseLoaded, DatabasePath = Environment.CurrentDirectory };
            Notify(notification);
            Plugin.RefreshRequired += ticker =>
            {
                Console.WriteLine("Refresh asked for {0}", ticker);
                PrintQuotes(ticker, Periodicity.EndOfDay);
            };

            foreach (var ticker in tickers)
            {
                PrintQuotes(ticker, Periodicity.EndOfDay);
                PrintQuotes(ticker, Periodicity.OneSecond);
                PrintQuotes(ticker, Periodicity.OneMinute);
            }
            Thread.Sleep(wait * 1000);
            var status = new PluginStatus();
            Plugin.GetStatus(ref status);
            Console.WriteLine("Status: {0}", status.LongMessage);

            if (form != null)
            {
                // AmiBroker's right mouse click on the plug-in's status: the current symbol goes with it.
                var stock = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(StockInfo)));
                Marshal.StructureToPtr(new StockInfo { ShortName = tickers[0], LastSplitFactor = new short[2], ReservedInternal = new float[28], UserData = new float[100] }, stock, false);
                Notify(new PluginNotification { Reason = PluginNotificationReason.StatusRightMouseButtonClick, CurrentSINew = stock });
                // What the menu's items do (RightClickMenu.xaml.cs).
                if (!TradingService.IsTradingEnable)
                    MessageBox.Show("Bạn hãy đăng nhập lại MiriRen để mở tính năng giao dịch trực tuyến.", "Giao dich");
                else if (form == "PlaceOrder") new AmiBroker.Plugin.Forms.PlaceOrder().ShowDialog();
                else if (form == "AccountInfo") new AmiBroker.Plugin.Forms.AccountInfo().ShowDialog();
                else new AmiBroker.Plugin.Forms.Accounts().ShowDialog();
            }

            Notify(new PluginNotification { Reason = PluginNotificationReason.DatabaseUnloaded });
            Console.WriteLine("Release: {0}", Plugin.Release());
        }

        private static void Notify(PluginNotification notification)
        {
            notification.StructSize = Marshal.SizeOf(typeof(PluginNotification));
            try
            {
                Console.WriteLine("Notify {0}: {1}", notification.Reason, Plugin.Notify(ref notification));
            }
            catch (Exception e) when (e is System.IO.FileNotFoundException || e is TypeLoadException)
            {
                // The plug-in's menu is a WPF control; its part of the notification stops here on Mono.
                Console.WriteLine("Notify {0}: plug-in menu not shown ({1})", notification.Reason, e.GetType().Name);
            }
        }

        private static void PrintQuotes(string ticker, Periodicity periodicity)
        {
            var buffer = new Quotation[5];
            var count = Plugin.GetQuotesEx(ticker, periodicity, -1, buffer.Length, buffer, IntPtr.Zero);
            Console.WriteLine("{0} {1}: {2} quotes", ticker, periodicity, count);
            for (int i = 0; i < count; i++)
            {
                var q = buffer[i];
                Console.WriteLine("  {0:yyyy-MM-dd HH:mm}  O {1}  H {2}  L {3}  C {4}  V {5}", q.DateTime.ToDateTime(), q.Open, q.High, q.Low, q.Price, q.Volume);
            }
        }
    }
}
