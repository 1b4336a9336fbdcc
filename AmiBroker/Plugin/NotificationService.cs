/*
 * Turns order-change events from the trading service into desktop popups. Start subscribes a
 * static handler; each event that carries orders builds one Notification per order, titled and
 * colored by order status, and a background task then shows them one by one on the plugin menu's
 * dispatcher thread, 300 ms apart.
 */
using TelriDex.Api.Models.Trading;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Tulpep.NotificationWindow;

namespace AmiBroker.Plugin
{
    public class NotificationService
    {
        /// <summary>
        /// Subscribes without checking for an earlier subscription, so each extra call makes every
        /// change show one more time.
        /// </summary>
        public static void Start()
        {
            TradingService.OrdersChanged += TradingService_OrdersChanged;
        }

        private static void TradingService_OrdersChanged(object sender, OrdersChangedEventArgs e)
        {
            if (e.ChangedOrders == null || e.ChangedOrders.Count == 0)
            {
                return;
            }
            // Notifications are built on the event's thread before the background task starts, so
            // the task only reads finished objects.
            var notifications = new List<Notification>();
            foreach (var order in e.ChangedOrders)
            {
                var notification = GetNotification(order);
                notifications.Add(notification);
            }

            Task.Run(async () =>
            {
                foreach (var notification in notifications)
                {
                    var pluginMenu = Plugin.GetPluginMenu();
                    // The popup is created and shown on the plugin menu's dispatcher thread;
                    // Invoke waits until that is done, so the delay below spaces the popups 300 ms
                    // apart.
                    pluginMenu.Dispatcher.Invoke(() =>
                    {
                        var popup = new PopupNotifier
                        {
                            ContentPadding = new System.Windows.Forms.Padding(6),
                            TitlePadding = new System.Windows.Forms.Padding(6),
                            TitleText = notification.Title.ToUpper(),
                            TitleColor = notification.Color,
                            ContentText = notification.Content,
                            HeaderColor = notification.Color
                        };
                        popup.Popup();
                    });
                    await Task.Delay(300);
                };
            });
        }

        private static Notification GetNotification(Order order)
        {
            var notification = new Notification();
            notification.Title = GetNotificationTitle(order);
            // Uses the buy phrase when Side is "buy" and the sell phrase for any other side, and
            // appends the limit price with group separators and no decimals (25000 becomes
            // "25,000" under en-US) only for limit orders.
            notification.Content = $"{(order.Side == "buy" ? "Đặt mua" : "Đặt bán")} (lệnh {order.Type}) khối lượng {order.Qty} mã {order.Instrument}. {(order.Type == "limit" ? $"Giá limit: {order.LimitPrice.ToString("N0")}" : string.Empty)}";
            notification.Color = GetNotificationColor(order);
            return notification;
        }

        private static Color GetNotificationColor(Order order)
        {
            // Rejected and cancelled are red, filled is green, and placing, inactive and working
            // are black; any other status, including expired, is gray.
            switch (order.Status)
            {
                // Placing, Inactive, Working, Cancelled, Rejected, Expired, Filled
                case "placing":
                    return Color.Black;
                case "inactive":
                    return Color.Black;
                case "working":
                    return Color.Black;
                case "rejected":
                    return Color.Red;
                case "filled":
                    return Color.Green;
                case "cancelled":
                    return Color.Red;
                default:
                    return Color.Gray;
            }
        }

        private static string GetNotificationTitle(Order order)
        {
            // Statuses not listed here, such as expired, get an empty title.
            switch (order.Status)
            {
                // Placing, Inactive, Working, Cancelled, Rejected, Expired, Filled
                case "placing":
                    return "Lệnh đã đặt";
                case "inactive":
                    return "Lệnh không hoạt động";
                case "working":
                    return "Lệnh chờ khớp";
                case "rejected":
                    return "Lệnh bị từ chối";
                case "filled":
                    return "Lệnh đã khớp";
                case "cancelled":
                    return "Lệnh đã hủy";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Holds one popup's title, body text and header color.
    /// </summary>
    public class Notification
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public Color Color { get; set; }
    }
}
