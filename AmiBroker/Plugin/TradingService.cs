using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelriDex.Api.Client;
using TelriDex.Api.Models.Trading;

namespace AmiBroker.Plugin
{
    /// <summary>
    /// Trading for the forms: the client made from the address and token that MiriRen writes to the
    /// registry when the user signs in, the default broker user, cached lookups, the lot and price
    /// steps, and the orders of the default user's accounts, polled so that a change raises
    /// OrdersChanged.
    /// </summary>
    public static class TradingService
    {
        private const string RegistryPath = @"SOFTWARE\TelriDex\MiriRen";
        private static readonly Dictionary<string, DataCache> _cache = new Dictionary<string, DataCache>();
        private static readonly Dictionary<string, List<Order>> _orders = new Dictionary<string, List<Order>>();
        private static bool _started;
        private static readonly object _registryLock = new object();

        public static event EventHandler<OrdersChangedEventArgs> OrdersChanged;

        /// <summary>
        /// Set by the host's plug-in entry (Plugin) to the symbol of the chart the user works on.
        /// </summary>
        internal static string CurrentSymbol { get; set; }

        public static bool IsTradingEnable
        {
            get { return !string.IsNullOrEmpty(GetValue("TradingApiUrl")) && !string.IsNullOrEmpty(GetValue("AccessToken")); }
        }

        private static string GetValue(string name)
        {
            // Mono's registry mixes up a key opened on two threads at once (closing one leaves the
            // other reading nothing), and the forms read from several tasks, so reads take turns.
            lock (_registryLock)
            using (var key = Registry.CurrentUser.OpenSubKey(RegistryPath))
            {
                return key?.GetValue(name)?.ToString();
            }
        }

        public static TradingClient GetTradingClient()
        {
            return new TradingClient(GetValue("TradingApiUrl"), GetValue("AccessToken"));
        }

        /// <summary>
        /// The broker user chosen in the Accounts form, or -1 when none is chosen.
        /// </summary>
        public static int GetDefaultUserId()
        {
            int userId;
            return int.TryParse(GetValue("DefaultUserId"), out userId) ? userId : -1;
        }

        public static void SetDefaultUserId(int userId)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RegistryPath))
            {
                key.SetValue("DefaultUserId", userId);
            }
        }

        public static string GetCurrentSymbol()
        {
            return CurrentSymbol;
        }

        /// <summary>
        /// Answers from the cache for five minutes unless refresh is asked; errors are not cached. The
        /// request runs on the thread pool, so a caller that blocks the UI thread on the result
        /// does not wait on itself.
        /// </summary>
        private static async Task<Response<T>> GetCached<T>(string key, bool refresh, Func<TradingClient, Task<Response<T>>> request)
        {
            DataCache cache;
            lock (_cache)
            {
                _cache.TryGetValue(key, out cache);
            }
            if (!refresh && cache != null && cache.ExpiredDate > DateTime.Now)
            {
                return (Response<T>)cache.Data;
            }
            var client = GetTradingClient();
            var response = await Task.Run(() => request(client)).ConfigureAwait(false);
            if (!response.IsError)
            {
                lock (_cache)
                {
                    _cache[key] = new DataCache { ExpiredDate = DateTime.Now.AddMinutes(5), Data = response };
                }
            }
            return response;
        }

        public static Task<Response<List<Broker>>> GetBrokers()
        {
            return GetCached("brokers", false, c => c.GetBrokers());
        }

        public static Task<Response<List<BrokerUser>>> GetBrokerUsers(bool refresh)
        {
            return GetCached("brokerUsers", refresh, c => c.GetBrokerUsers());
        }

        public static Task<Response<List<Account>>> GetAccounts(int userId, bool refresh)
        {
            return GetCached("accounts_" + userId, refresh, c => c.GetAccounts(userId));
        }

        public static Task<Response<List<Instrument>>> GetInstruments(int userId, string accountId, bool refresh)
        {
            return GetCached("instruments_" + userId + "_" + accountId, refresh, c => c.GetInstruments(userId, accountId));
        }

        /// <summary>
        /// Finds an instrument by its AmiBroker symbol or its broker name; null when none matches or
        /// the list cannot be had.
        /// </summary>
        public static async Task<InstrumentItem> GetInstrument(string symbol)
        {
            var response = await GetCached("allInstruments", false, c => c.GetAllInstruments()).ConfigureAwait(false);
            if (response.IsError || string.IsNullOrEmpty(symbol))
            {
                return null;
            }
            return response.Data.FirstOrDefault(i => string.Equals(i.Symbol, symbol, StringComparison.OrdinalIgnoreCase))
                ?? response.Data.FirstOrDefault(i => string.Equals(i.Instrument, symbol, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The orders of an account as last polled; the first call for an account asks the server.
        /// </summary>
        public static List<Order> GetOrders(string accountId)
        {
            lock (_orders)
            {
                if (_orders.ContainsKey(accountId))
                {
                    return _orders[accountId];
                }
            }
            var userId = GetDefaultUserId();
            var response = Task.Run(() => GetTradingClient().GetOrders(userId, accountId)).Result;
            if (response.IsError)
            {
                return null;
            }
            lock (_orders)
            {
                _orders[accountId] = response.Data;
            }
            return response.Data;
        }

        /// <summary>
        /// Polls the orders every few seconds while the plug-in is loaded.
        /// </summary>
        public static void Start()
        {
            if (_started)
            {
                return;
            }
            _started = true;
            Task.Run(async () =>
            {
                while (true)
                {
                    await RefreshOrders();
                    await Task.Delay(3000);
                }
            });
        }

        /// <summary>
        /// Reads the orders of every account of the default user and compares them with the last
        /// read: orders that are new or whose status, quantities or prices differ are the changed
        /// ones, and OrdersChanged carries them with the account's new list. The first read of an
        /// account only sets what later reads are compared with.
        /// </summary>
        public static async Task RefreshOrders()
        {
            var userId = GetDefaultUserId();
            if (!IsTradingEnable || userId < 0)
            {
                return;
            }
            var accounts = await GetAccounts(userId, false);
            if (accounts.IsError)
            {
                return;
            }
            var client = GetTradingClient();
            foreach (var account in accounts.Data)
            {
                var response = await client.GetOrders(userId, account.Id);
                if (response.IsError)
                {
                    continue;
                }
                List<Order> oldOrders;
                lock (_orders)
                {
                    _orders.TryGetValue(account.Id, out oldOrders);
                    _orders[account.Id] = response.Data;
                }
                if (oldOrders == null)
                {
                    continue;
                }
                var changedOrders = response.Data.Where(o => !oldOrders.Any(p => p.Id == o.Id && p.Status == o.Status && p.Qty == o.Qty
                    && p.FilledQty == o.FilledQty && p.LimitPrice == o.LimitPrice && p.StopPrice == o.StopPrice)).ToList();
                if (changedOrders.Count > 0)
                {
                    OrdersChanged?.Invoke(null, new OrdersChangedEventArgs { AccountId = account.Id, NewOrders = response.Data, ChangedOrders = changedOrders });
                }
            }
        }

        /// <summary>
        /// Shares and fund certificates trade on the Vietnamese exchanges in lots of 100.
        /// </summary>
        private static float GetLotSize(InstrumentItem instrument)
        {
            return 100;
        }

        /// <summary>
        /// The price tick at a price in VND (prices times Unit): on HOSE, fund certificates move by
        /// 10 and shares by 10 below 10,000, 50 below 50,000 and 100 above; on HNX and UPCOM by 100.
        /// </summary>
        private static float GetPriceStep(float price, InstrumentItem instrument)
        {
            if (instrument.Exchange == "HOSE")
            {
                return instrument.Type == "fund" || price < 10000 ? 10 : price < 50000 ? 50 : 100;
            }
            return 100;
        }

        public static float NextLotQty(float qty, InstrumentItem instrument)
        {
            var lot = GetLotSize(instrument);
            return (float)(Math.Floor(qty / lot) + 1) * lot;
        }

        public static float PrevLotQty(float qty, InstrumentItem instrument)
        {
            var lot = GetLotSize(instrument);
            return Math.Max(0, (float)(Math.Ceiling(qty / lot) - 1) * lot);
        }

        public static float NextPriceStep(float price, InstrumentItem instrument)
        {
            var step = GetPriceStep(price, instrument);
            return (float)Math.Round((Math.Floor(Math.Round(price / step, 4)) + 1) * step, 2);
        }

        /// <summary>
        /// Steps with the tick of the range just below the price, so 10,000 on HOSE goes to 9,990.
        /// </summary>
        public static float PrevPriceStep(float price, InstrumentItem instrument)
        {
            var step = GetPriceStep(price - 0.01f, instrument);
            return Math.Max(0, (float)Math.Round((Math.Ceiling(Math.Round(price / step, 4)) - 1) * step, 2));
        }
    }

    public class OrdersChangedEventArgs : EventArgs
    {
        public string AccountId { get; set; }
        public List<Order> NewOrders { get; set; }
        public List<Order> ChangedOrders { get; set; }
    }
}
