/*
 * Keeps one static SignalR hub connection and turns its callbacks into static events for the UI.
 * Connect builds a fresh connection with the login token, wires the close, state and
 * server-message handlers, and starts it. Only after a successful start does it register the quote
 * handlers that raise QuoteChanged, IntradayQuoteChanged and MinutelyIntradayQuoteChanged. Shared
 * flags steer every path: isConnecting blocks overlapping connects, bDisconnect marks a stop as
 * intended, and _dtDisconnected makes the next successful start raise RecoveryRequired. Failed
 * starts and unintended closes both retry after three seconds.
 */
using Microsoft.AspNet.SignalR.Client;
using MiriRen.Entities;
using MiriRen.Models;
using MiriRen.Properties;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiriRen.Services
{
    public class QuoteService
    {
        public delegate void StateChangedHandler(string state);
        public static event StateChangedHandler StateChanged;

        public delegate void QuoteChangedHandler(string type, Quote[] quotes);
        public static event QuoteChangedHandler QuoteChanged;

        public delegate void IntradayQuoteChangedHandler(string type, Quote[] quotes);
        public static event IntradayQuoteChangedHandler IntradayQuoteChanged;

        public static event QuoteChangedHandler MinutelyIntradayQuoteChanged;

        public delegate void RecoveryRequiredHandler();
        public static event RecoveryRequiredHandler RecoveryRequired;

        private static IHubProxy _hubProxy = null;
        private static HubConnection _hubConnection = null;
        /// <summary>
        /// True while a stop is intended, which happens through Disconnect or the server's
        /// LoggedOut message; the close handler then skips its reconnect. Each Connect clears it.
        /// </summary>
        private static bool bDisconnect = false;
        private static bool isConnecting = false;
        private static readonly object oConnectLock = new object();
        private static System.Threading.SynchronizationContext oContext = System.Threading.SynchronizationContext.Current;
        private static String _strStatus = Resources.Text_Info_Idle;
        /// <summary>
        /// Set only by the close handler after an unintended close, and cleared after each
        /// successful start.
        /// </summary>
        private static DateTime? _dtDisconnected = null;

        /// <summary>
        /// The id of the current hub connection, which the server reports for this user through
        /// AuthService.GetConnection; null before the first connect.
        /// </summary>
        public static string ConnectionId
        {
            get { return _hubConnection != null ? _hubConnection.ConnectionId : null; }
        }

        /// <summary>
        /// Leaves bDisconnect as it is, so after a Connect the close handler treats this stop as
        /// unintended and reconnects after three seconds. Any exception from Stop is swallowed.
        /// </summary>
        public static void Stop()
        {
            if (_hubConnection != null)
            {
                if (_hubConnection.State != ConnectionState.Disconnected)
                {
                    try
                    {
                        _hubConnection.Stop();
                    }
                    catch { }
                }
            }
        }
        
        public static void OnStateChanged(String state)
        {
            if (StateChanged != null)
                StateChanged(state);
        }

        public static void OnRecoveryRequired()
        {
            if (RecoveryRequired != null)
                RecoveryRequired();
        }

        public static void OnQuoteChanged(String type, Quote[] quotes)
        {
            if (QuoteChanged != null)
                QuoteChanged(type, quotes);
        }

        public static void OnIntradayQuoteChanged(String type, Quote[] quotes)
        {
            if (IntradayQuoteChanged != null)
                IntradayQuoteChanged(type, quotes);
        }

        public static void OnMinutelyIntradayQuoteChanged(String type, Quote[] quotes)
        {
            if (MinutelyIntradayQuoteChanged != null)
                MinutelyIntradayQuoteChanged(type, quotes);
        }

        /// <summary>
        /// The flag is set before Stop so that the Closed handler raised by Stop already sees it
        /// and does not reconnect.
        /// </summary>
        public static void Disconnect()
        {
            bDisconnect = true;
            if (_hubConnection != null)
            {
                if (_hubConnection.State != ConnectionState.Disconnected)
                {
                    try
                    {
                        _hubConnection.Stop();
                    }
                    catch { }
                }
            }
        }

        public static async Task Connect()
        {
            // Returns at once while another Connect is still between its start and its end, so
            // retries and close-triggered calls do not build two connections.
            lock (oConnectLock)
            {
                if (isConnecting)
                    return;
                isConnecting = true;
            }
            bDisconnect = false; 
            if (_hubConnection != null)
            {
                if (_hubConnection.State != ConnectionState.Disconnected)
                {
                    // Stops the old connection before it is replaced so that only one connection
                    // stays live; its close handler is taken off first, as this stop is intended.
                    _hubConnection.Closed -= _hubConnection_Closed;
                    _hubConnection.Stop();
                }
            }
            // The query string is LoginResult.Current followed directly by the login token, with
            // no separator.
            _hubConnection = new HubConnection(Settings.Default.ServerBaseUrl, LoginResult.Current + Services.AuthService.GetLoginToken());
            // Two Closed handlers are attached; only _hubConnection_Closed does any work.
            _hubConnection.Closed += _hubConnection_Closed;
            _hubConnection.Closed += OnConnectionClosed;
            _hubConnection.Error += new Action<Exception>(ConnectionError);
            _hubConnection.StateChanged += new Action<StateChange>(ConnectionStateChanged);
            _hubConnection.Reconnecting += OnConnectionReconnecting;
            _hubConnection.Reconnected += OnConnectionReconnected;

            //Proxy signalr
            _hubProxy = AuthService.CreateHubProxy(_hubConnection);
            _hubProxy.On("LoggedOut", () =>
            {
                bDisconnect = true;
                _hubConnection.Stop();
            });
            // If the connection id the server sends differs from this connection's id, the session
            // is treated as taken over. The client logs out, disconnects, shows the warning on the
            // UI thread and exits the application.
            _hubProxy.On<string>("Error", (msg) =>
            {
                if (_hubConnection.ConnectionId != msg)
                {
                    AuthService.Logout();
                    Disconnect();
                    MainForm.Instance.Invoke(new MethodInvoker(() =>
                    {
                        // An owner form with TopMost set keeps the warning above other windows.
                        // Invoke waits until the dialog closes, so Exit runs only after the user
                        // presses OK.
                        Form dummyForm = new Form();
                        dummyForm.TopMost = true;
                        System.Windows.Forms.MessageBox.Show(dummyForm, Resources.Text_User_Logout_Prompt, Resources.Text_Info_Warning,
                                              System.Windows.Forms.MessageBoxButtons.OK,
                                              System.Windows.Forms.MessageBoxIcon.Warning);
                    }));
                    Application.Exit();
                }
            });
            try
            {
                await _hubConnection.Start();
            }
            catch (Exception)
            {
                // Cleared before the retry is scheduled so that the retried Connect gets past the
                // guard. Retries repeat every three seconds until a start succeeds.
                isConnecting = false;
                Task.Run(async () =>
                {
                    await Task.Delay(3000);
                    Connect();
                });
                return;
            }

            // The first connect finds no timestamp and raises nothing. A start that follows an
            // unintended close raises RecoveryRequired once and then clears the timestamp.
            if (_dtDisconnected != null)
            {
                OnRecoveryRequired();
            }
            _dtDisconnected = null;
            _hubProxy.On<String, Quote[]>(NameConstants.QuoteChange_Normal, (type, quotes) =>
            {
                // Updates with a null quote array are dropped without raising the event.
                if (quotes != null)
                    OnQuoteChanged(type, quotes);
            });
            _hubProxy.On<String, Quote[]>(NameConstants.IntradayQuoteChange, (type, quotes) =>
            {
                if (quotes != null)
                    OnIntradayQuoteChanged(type, quotes);
            });
            _hubProxy.On<String, Quote[]>(NameConstants.MinutelyIntradayQuoteChange, (type, quotes) =>
            {
                if (quotes != null)
                    OnMinutelyIntradayQuoteChanged(type, quotes);
            });
            isConnecting = false;
        }

        private static void OnConnectionClosed()
        {
        }

        private static void OnConnectionReconnecting()
        {
        }

        /// <summary>
        /// Each new state is mapped to a status text, stored in _strStatus, and raised through
        /// StateChanged. A state outside these four re-sends the previous text.
        /// </summary>
        private static void ConnectionStateChanged(StateChange StateChanged)
        {
            if (StateChanged.NewState == ConnectionState.Connected)
            {
                _strStatus = Resources.Text_Info_Connected;
            }
            else if (StateChanged.NewState == ConnectionState.Disconnected)
            {
                _strStatus = Resources.Text_Info_Disconnected;
            }
            else if (StateChanged.NewState == ConnectionState.Reconnecting)
            {
                _strStatus = Resources.Text_Info_Reconnecting;
            }
            else if (StateChanged.NewState == ConnectionState.Connecting)
            {
                _strStatus = Resources.Text_Info_Connecting;
            }

            OnStateChanged(_strStatus);
        }

        private static void ConnectionError(Exception error)
        {
        }

        private static void OnConnectionReconnected()
        {
        }

        /// <summary>
        /// Runs on every close of the connection. When the close was not intended, it records the
        /// time, blocks the calling thread for three seconds, and then calls Connect without
        /// awaiting it.
        /// </summary>
        private static void _hubConnection_Closed()
        {
            if (bDisconnect)
                return;
            _dtDisconnected = DateTime.Now;
            System.Threading.Thread.Sleep(3000);
            Connect();
        }
    }
}
