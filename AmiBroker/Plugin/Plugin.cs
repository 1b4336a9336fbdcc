using AmiBroker.Plugin.Controls;
using AmiBroker.Plugin.Models;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace AmiBroker.Plugin
{
    /// <summary>
    /// The entry points AmiBroker calls (the ADK's data plug-in functions). Init starts the live
    /// quotes, the order polling and the order notices; a loaded database gets its DataSource and
    /// the plug-in's menu; GetQuotesEx fills the host's buffer from the files MiriRen wrote.
    /// </summary>
    public static class Plugin
    {
        private static DataSource _dataSource;
        private static DispatcherObject _menu;
        private static string _status = "Chưa kết nối";

        /// <summary>
        /// Raised with the ticker whose file changed: the host reads its quotes again. (AmiBroker
        /// itself is told by a streaming-update message to its main window, which needs the native
        /// exports this build cannot make.)
        /// </summary>
        public static event Action<string> RefreshRequired;

        public static int GetPluginInfo(ref PluginInfo info)
        {
            info.StructSize = Marshal.SizeOf(typeof(PluginInfo));
            info.Type = 2; // data plug-in
            info.Version = 10000; // 1.0.0
            info.IDCode = new PluginID("MIRI");
            info.Name = "MiriRen data plug-in";
            info.Vendor = "TelriDex";
            info.Certificate = 0;
            info.MinAmiVersion = 530000;
            return 1;
        }

        public static int Init()
        {
            RealtimeService.StateChanged += state => _status = state;
            RealtimeService.Connect();
            TradingService.Start();
            NotificationService.Start();
            return 1;
        }

        public static int Release()
        {
            RealtimeService.Disconnect();
            return 1;
        }

        public static int Notify(ref PluginNotification notification)
        {
            switch (notification.Reason)
            {
                case PluginNotificationReason.DatabaseLoaded:
                    _dataSource = new DataSource(notification.DatabasePath);
                    _dataSource.DataSourceChanged += ticker => RefreshRequired?.Invoke(ticker);
                    CreatePluginMenu();
                    break;
                case PluginNotificationReason.DatabaseUnloaded:
                    _dataSource?.Dispose();
                    _dataSource = null;
                    break;
                case PluginNotificationReason.StatusRightMouseButtonClick:
                    if (notification.CurrentSINew != IntPtr.Zero)
                    {
                        TradingService.CurrentSymbol = ((StockInfo)Marshal.PtrToStructure(notification.CurrentSINew, typeof(StockInfo))).ShortName;
                    }
                    ShowPluginMenu();
                    break;
            }
            return 1;
        }

        /// <summary>
        /// Fills the host's buffer with the newest quotes of the ticker, at most size of them, oldest
        /// first, and returns how many it wrote.
        /// </summary>
        public static int GetQuotesEx(string ticker, Periodicity periodicity, int lastValid, int size, Quotation[] quotes, IntPtr context)
        {
            var data = _dataSource.GetQuotes(ticker, periodicity, size, quotes);
            var count = Math.Min(size, data.Length);
            Array.Copy(data, data.Length - count, quotes, 0, count);
            return count;
        }

        public static int GetStatus(ref PluginStatus status)
        {
            status.StructSize = Marshal.SizeOf(typeof(PluginStatus));
            status.StatusCode = 0;
            status.ShortMessage = _status;
            status.LongMessage = "MiriRen: " + _status;
            return 1;
        }

        public static int Configure(string path, ref InfoSite site)
        {
            var window = new Window
            {
                Title = "MiriRen",
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = new ConfigureWindow(_dataSource ?? new DataSource(path), site)
            };
            window.ShowDialog();
            return 1;
        }

        /// <summary>
        /// The menu lives on the host's UI thread; NotificationService shows its notices through the
        /// menu's Dispatcher.
        /// </summary>
        public static DispatcherObject GetPluginMenu()
        {
            return _menu;
        }

        private static void CreatePluginMenu()
        {
            _menu = new RightClickMenu(_dataSource);
        }

        private static void ShowPluginMenu()
        {
            var popup = new Popup { Child = (UIElement)_menu, Placement = PlacementMode.MousePoint, StaysOpen = false };
            popup.Closed += (s, e) => popup.Child = null;
            popup.IsOpen = true;
        }
    }
}
