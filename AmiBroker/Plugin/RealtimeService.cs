/*
 * Keeps a single static SignalR connection to a realtime hub, caches the latest info per symbol,
 * and raises events for status text and incoming updates. Connect builds the connection from a
 * server URL and a token read from the current user's registry, and subscribes the remembered
 * symbols once the connection starts. If starting fails, it retries after three seconds. The
 * Closed handler reconnects the same way unless a stop without retry was requested. Subscribe only
 * records symbols while connected, and every later connect replays that list.
 */
using AmiBroker.Plugin.Controls;
using MiriRen.AmiLib;
using MiriRen.Entities;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace AmiBroker.Plugin
{
    public class RealtimeService
    {
        public delegate void StateChangedHandler(string state);
        public delegate void RealtimeInfoChangedHandler(RealtimeInfo info);

        public static event StateChangedHandler StateChanged;
        public static event RealtimeInfoChangedHandler RealtimeInfoChanged;

        /// <summary>
        /// Stops without setting the no-retry flag, so ConnectionClosed starts a new connection
        /// three seconds later; errors from stopping are swallowed.
        /// </summary>
        public static void Stop()
        {
            if (_hubConnection != null && _hubConnection.State != ConnectionState.Disconnected)
            {
                try
                {
                    _hubConnection.Stop();
                }
                catch
                {
                }
            }
        }

        public static void OnStateChanged(string state)
        {
            if (StateChanged != null)
                StateChanged(state);
        }
        /// <summary>
        /// Stores the newest info for the symbol, replacing any older entry, before listeners are
        /// told, so a handler that calls GetRealtimeInfo already sees it.
        /// </summary>
        public static void OnRealtimeInfoChanged(RealtimeInfo info)
        {

            _realtimeInfo.AddOrUpdate(info.Symbol, info, (k, v) =>
            {
                return info;
            });

            if (RealtimeInfoChanged != null)
                RealtimeInfoChanged(info);

        }
        /// <summary>
        /// Sets the no-retry flag before stopping, which makes ConnectionClosed return without
        /// reconnecting.
        /// </summary>
        public static void Disconnect()
        {
            _noRetry = true;
            if (_hubConnection != null && _hubConnection.State != ConnectionState.Disconnected)
            {
                try
                {
                    _hubConnection.Stop();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Returns null when the key or value is absent; Connect passes the token to the hub as a
        /// query string.
        /// </summary>
        private static string GetUserToken()
        {
            string token = null;
            var keyUser = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\TelriDex\MiriRen");
            if (keyUser != null)
            {
                token = keyUser.GetValue("Token") as string;
                keyUser.Close();
            }
            return token;
        }
        private static string GetServerBaseUrl()
        {
            string url = null;
            var keyUser = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\TelriDex\MiriRen");
            if (keyUser != null)
            {
                url = keyUser.GetValue("ServerBaseUrl") as string;
                keyUser.Close();
            }
            // Falls back to a built-in default address when no URL is configured or it is empty.
            return string.IsNullOrEmpty(url) ? "https://miriren.example/" : url;
        }
        public static RealtimeInfo GetRealtimeInfo(string symbol)
        {
            RealtimeInfo info = null;
            // A symbol that has never received an update gives null.
            _realtimeInfo.TryGetValue(symbol, out info);
            return info;

        }
        public static void Subscribe(string[] symbols)
        {
            // Calls made while not connected are dropped entirely, so those symbols are not
            // remembered for the next connect.
            if (_hubConnection != null && _hubConnection.State == ConnectionState.Connected)
            {
                lock (_subscribedSymbols)
                {
                    // Symbols are upper-cased and de-duplicated, and those already subscribed are
                    // skipped, so "abc", "ABC", "xyz" sends "ABC,XYZ" once and a repeat call sends
                    // nothing.
                    var newSymbols = symbols.Select(s => s.ToUpper()).Distinct().Where(s => !_subscribedSymbols.Contains(s)).ToList();
                    if (newSymbols != null && newSymbols.Count > 0)
                    {
                        _subscribedSymbols.AddRange(newSymbols);
                        // Wait blocks the caller, still inside the lock, until the server call
                        // completes.
                        _hubProxy.Invoke("Subscribe", string.Join(",", newSymbols)).Wait();
                    }
                }
            }
        }
        private static IHubProxy _hubProxy = null;
        private static HubConnection _hubConnection = null;
        private static bool _noRetry = false;
        /// <summary>
        /// Keeps Connect runs from overlapping; it is reset both after a failed start and after a
        /// successful one.
        /// </summary>
        private static bool _connecting = false;
        private static SynchronizationContext synchronizationContext = SynchronizationContext.Current;
        private static string _state = "Chưa kết nối";
        private static DateTime? _disconnectedDate = null;
        /// <summary>
        /// Every symbol subscribed while connected; it is replayed on each connect and guarded by
        /// locking the list itself.
        /// </summary>
        private static List<string> _subscribedSymbols = new List<string>();
        private static ConcurrentDictionary<string, RealtimeInfo> _realtimeInfo = new ConcurrentDictionary<string, RealtimeInfo>();
        public async static Task Connect()
        {
            if (_connecting)
                return;
            _connecting = true;
            _noRetry = false;
            if (_hubConnection != null && _hubConnection.State != ConnectionState.Disconnected)
            {
                _hubConnection.Stop();
            }
            _hubConnection = new HubConnection(GetServerBaseUrl(), "Token=" + GetUserToken());
            _hubConnection.Closed += ConnectionClosed;
            _hubConnection.ConnectionSlow += ConnectionSlow;
            _hubConnection.Error += ConnectionError;
            _hubConnection.StateChanged += ConnectionStateChanged;
            _hubConnection.Reconnecting += ConnectionReconnecting;
            _hubConnection.Reconnected += ConnectionReconnected;
            _hubProxy = _hubConnection.CreateHubProxy("RealtimeHub");
            // A disconnect sent by the server sets the no-retry flag, so the close that follows
            // does not trigger a reconnect.
            _hubProxy.On("disconnect", () =>
            {
                _noRetry = true;
                _hubConnection.Stop();
            });
            try
            {
                await _hubConnection.Start();
            }
            catch (Exception)
            {
                _connecting = false;
                // The retry runs in the background after three seconds and is not awaited, so this
                // call returns at once; _connecting is cleared first so that the retry is not
                // skipped.
                Task.Run(async () =>
                {
                    await Task.Delay(3000);
                    Connect();
                });
                return;
            }
            _hubProxy.On<RealtimeInfo>("updateRealtime", info =>
            {
                if (info != null)
                    OnRealtimeInfoChanged(info);
            });
            lock (_subscribedSymbols)
            {
                if (_subscribedSymbols.Count > 0)
                {
                    // Resends the whole remembered list in one call; unlike Subscribe, this call
                    // is not waited on.
                    _hubProxy.Invoke("Subscribe", string.Join(",", _subscribedSymbols));
                }
            }

            _connecting = false;
        }

        private static void ConnectionReconnecting()
        {
        }

        private static void ConnectionReconnected()
        {
        }

        /// <summary>
        /// Translates the new connection state into a Vietnamese status string and raises
        /// StateChanged with it.
        /// </summary>
        private static void ConnectionStateChanged(StateChange change)
        {
            if (change.NewState == ConnectionState.Connected)
                _state = "Đã kết nối.";
            else if (change.NewState == ConnectionState.Connecting)
                _state = "Đang kết nối...";
            else if (change.NewState == ConnectionState.Disconnected)
                _state = "Đứt kết nối.";
            else if (change.NewState == ConnectionState.Reconnecting)
                _state = "Đang kết nối lại...";

            OnStateChanged(_state);
        }

        private static void ConnectionError(Exception error)
        {
        }

        private static void ConnectionSlow()
        {
        }


        /// <summary>
        /// Unless a stop without retry was requested, records the time, blocks the thread raising
        /// the event for three seconds, then starts a new connection without awaiting it.
        /// </summary>
        private static void ConnectionClosed()
        {
            if (_noRetry)
                return;

            _disconnectedDate = DateTime.Now;
            System.Threading.Thread.Sleep(3000);
            Connect();
        }

    }

}
