/*
 * Signs the user in to the web API, then asks a separate token endpoint for access and refresh
 * tokens, and stores the results in application settings and under a current-user registry key.
 * The login token kept in settings is sent as the Authorization header by the subscription,
 * phone-number, verification and trial calls. Those calls can only authenticate after Login has
 * stored that token, and Logout blanks it again. Each network method builds its own HttpClient on
 * the configured base URL. A non-success status, an unreadable body or an exception becomes a
 * default failure value instead of propagating, so callers always get a result object or false.
 */
using IdentityModel.Client;
using MiriRen.Entities;
using MiriRen.Models;
using MiriRen.Properties;
using MiriRen.Trading;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiriRen.Services
{
    /// <summary>
    /// Every member is static and the class holds no fields. Shared state lives only in
    /// Settings.Default and the registry key, so every caller reads the same login.
    /// </summary>
    public class AuthService
    {
        /// <summary>
		/// Sunucuya kullanıcı adı ve şifre post eder. webapi den Token bilgileri döner
		/// </summary>
		public static async Task<LoginResult> Login(LoginInput input)
        {
			// The setting is process-wide and replaces the enabled protocol list, so it affects
			// every later HTTP call in the process. The other methods here do not set it
			// themselves.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            LoginResult result = null;

            try
            {
                using (var httpClient = new HttpClient())
                {
                    // Relative paths such as "account/login" are resolved against this URI by the
                    // usual Uri rules. If the configured URL does not end in a slash, its last
                    // path segment is replaced instead of extended.
                    httpClient.BaseAddress = new Uri(Settings.Default.ServerBaseApiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // PostAsJsonAsync serializes the whole LoginInput object as the JSON request
                    // body.
                    using (HttpResponseMessage response = await httpClient.PostAsJsonAsync("account/login", input))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                // A body that the JSON formatter cannot turn into a LoginResult
                                // throws here and falls to the generic failure below.
                                result = await response.Content.ReadAsAsync<LoginResult>();
                            }
                            catch
                            {
                                // Every failure result carries a non-null SubscribedService with
                                // Version 0 and no expiry. Callers can therefore read
                                // result.SubscribedService without a null check on these paths.
                                result = new LoginResult()
                                {
                                    Succeeded = false,
                                    ErrorMessage = "Login failed!",
                                    SubscribedService = new SubscribedService() { ExpiredDate = null, Version = 0 },
                                    Token = null
                                };
                            }
                        }
                        else
                        {
                            // Any non-2xx status is reported as a credentials problem, with a
                            // different message from the transport and parse failures.
                            result = new LoginResult()
                            {
                                Succeeded = false,
                                ErrorMessage = "The login attempt was unsuccessful. Check your username and password. If this problem persists, please contact us.",
                                SubscribedService = new SubscribedService() { ExpiredDate = null, Version = 0 },
                                Token = null
                            };
                        }
                    }
                }
            }
            catch
            {
                result = new LoginResult()
                {
                    Succeeded = false,
                    ErrorMessage = "Login failed!",
                    SubscribedService = new SubscribedService() { ExpiredDate = null, Version = 0 },
                    Token = null
                };
            }

            // The token request and all persistence run only after the server has accepted the
            // login. A failed login leaves settings and registry untouched.
            if (!result.Succeeded)
            {
                return result;
            }
            try
            {
                // A second, independent request sends the same email and password to the token
                // endpoint. Its access and refresh tokens are stored separately from result.Token,
                // which is what GetLoginToken later returns.
                var tokenResponse = await TokenManager.RequestToken(Settings.Default.TokenEndpoint, input.Email, input.Password);

                if (!tokenResponse.IsError)
                {
                    // Settings are written before the registry. If the registry write throws, the
                    // settings are already saved even though the catch below reports failure.
                    Settings.Default.UserName = input.Email;
                    Settings.Default.Token = result.Token;
                    Settings.Default.Version = result.SubscribedService.Version;
                    Settings.Default.ExpiredDate = result.SubscribedService.ExpiredDate;
                    Settings.Default.AccessToken = tokenResponse.AccessToken;
                    Settings.Default.RefreshToken = tokenResponse.RefreshToken;
                    Settings.Default.Save();

                    // CreateSubKey opens the key if it exists or creates it, so repeated logins
                    // overwrite the same values.
                    var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\TelriDex\\MiriRen");
                    regKey.SetValue("Token", result.Token);
                    regKey.SetValue("AccessToken", tokenResponse.AccessToken);
                    regKey.SetValue("RefreshToken", tokenResponse.RefreshToken);
                    regKey.SetValue("TradingApiUrl", Settings.Default.TradingApiUrl);
                    regKey.SetValue("ServerBaseUrl", Settings.Default.ServerBaseUrl);
                    regKey.Close();
                }
                else
                {
                    // A token-endpoint error still counts as a successful login. The user name,
                    // login token and subscription are saved, so IsLoggedIn returns true, but both
                    // access and refresh tokens are stored as empty strings.
                    Settings.Default.UserName = input.Email;
                    Settings.Default.Token = result.Token;
                    Settings.Default.Version = result.SubscribedService.Version;
                    Settings.Default.ExpiredDate = result.SubscribedService.ExpiredDate;
                    Settings.Default.AccessToken = string.Empty;
                    Settings.Default.RefreshToken = string.Empty;
                    Settings.Default.Save();

                    var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\TelriDex\\MiriRen");
                    regKey.SetValue("Token", result.Token);
                    regKey.SetValue("AccessToken", "");
                    regKey.SetValue("RefreshToken", "");
                    regKey.SetValue("TradingApiUrl", Settings.Default.TradingApiUrl);
                    regKey.SetValue("ServerBaseUrl", Settings.Default.ServerBaseUrl);
                    regKey.Close();
                }
            }
            catch
            {
                // Any exception from the token request or from saving turns the whole result into
                // a failure, even though the server login itself succeeded.
                result = new LoginResult()
                {
                    Succeeded = false,
                    ErrorMessage = "Failed to get a sample token from Supabase.",
                    SubscribedService = new SubscribedService() { ExpiredDate = null, Version = 0 },
                    Token = null
                };
            }
            return result;
        }

        /// <summary>
        /// Abonelik bitiş tarihini alır
        /// </summary>
        public static async Task<SubscribedService> GetSubscribedService()
        {
            // A zero Version and null ExpiredDate come back alike for bad status, bad body and
            // exceptions. Callers cannot tell these cases apart from the result.
            SubscribedService subscribedService = null;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(Settings.Default.ServerBaseApiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The stored login token is sent as the whole header value, with no scheme
                    // prefix added here.
                    httpClient.DefaultRequestHeaders.Add("Authorization", GetLoginToken());
                    using (HttpResponseMessage response = await httpClient.GetAsync("account/GetSubscribedService/"))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                subscribedService = await response.Content.ReadAsAsync<SubscribedService>();
                            }
                            catch
                            {
                                subscribedService = new SubscribedService() { Version = 0, ExpiredDate = null };
                            }
                        }
                        else
                        {
                            subscribedService = new SubscribedService() { Version = 0, ExpiredDate = null };
                        }
                    }
                }
            }
            catch
            {
                subscribedService = new SubscribedService() { Version = 0, ExpiredDate = null };
            }
            return subscribedService;
        }

        /// <summary>
        /// Returns the user's membership level and end date, or null when the server cannot be
        /// read, so the caller keeps what it has.
        /// </summary>
        public static async Task<UserMembership> GetMembership()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(Settings.Default.ServerBaseApiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpClient.DefaultRequestHeaders.Add("Authorization", GetLoginToken());
                    using (HttpResponseMessage response = await httpClient.GetAsync("account/GetMembership/"))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return await response.Content.ReadAsAsync<UserMembership>();
                        }
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the user's current quote-hub connection as the server knows it (its id in
        /// MACAddress), or null when the server cannot be read.
        /// </summary>
        public static async Task<Connection> GetConnection()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(Settings.Default.ServerBaseApiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpClient.DefaultRequestHeaders.Add("Authorization", GetLoginToken());
                    using (HttpResponseMessage response = await httpClient.GetAsync("account/GetConnection/"))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            return await response.Content.ReadAsAsync<Connection>();
                        }
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Kullanıcın MAC Adreslerini alıp listeye atar
        /// </summary>
        private static string[] GetMacAddresses()
        {
            var addressLst = new List<string>();
            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Each byte becomes two upper-case hex digits joined by colons. For example, bytes
                // 00 1A 2B 3C 4D 5E give "00:1A:2B:3C:4D:5E".
                var macAddress = string.Join(":", networkInterface.GetPhysicalAddress().GetAddressBytes().Select(x => x.ToString("X2")));
                // An interface with no physical address yields an empty byte array and so an empty
                // string. It is skipped and never reaches the list.
                if (string.IsNullOrWhiteSpace(macAddress))
                {
                    continue;
                }
                addressLst.Add(macAddress);
            }
            return addressLst.ToArray();
        }

        /// <summary>
        /// Returns the server's phone-number record. Every failure path yields Succeeded and
        /// Confirmed false with a null number.
        /// </summary>
        public static async Task<PhoneNumberResult> GetPhoneNumber()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(Settings.Default.ServerBaseApiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpClient.DefaultRequestHeaders.Add("Authorization", GetLoginToken());
                    using (HttpResponseMessage response = await httpClient.GetAsync("account/PhoneNumber/"))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                var phNumber = await response.Content.ReadAsAsync<PhoneNumberResult>();
                                // ReadAsAsync returns null when the body deserializes to nothing,
                                // for example a JSON null. That case is folded into the same
                                // failure object.
                                if (phNumber == null)
                                {
                                    phNumber = new PhoneNumberResult() { Succeeded = false, PhoneNumber = null, Confirmed = false };
                                }
                                return phNumber;
                            }
                            catch
                            {
                                return new PhoneNumberResult() { Succeeded = false, PhoneNumber = null, Confirmed = false };
                            }
                        }
                        else
                        {
                            return new PhoneNumberResult() { Succeeded = false, PhoneNumber = null, Confirmed = false };
                        }
                    }
                }
            }
            catch
            {
                return new PhoneNumberResult() { Succeeded = false, PhoneNumber = null, Confirmed = false };
            }
        }

        /// <summary>
        /// The server's reply is read as a bare JSON boolean. Anything else, including a
        /// non-success status, gives false.
        /// </summary>
        public static async Task<bool> AddPhoneNumber(string phoneNumber)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(Settings.Default.ServerBaseApiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpClient.DefaultRequestHeaders.Add("Authorization", GetLoginToken());
                    // The request is a GET that carries the number in the query string rather than
                    // in a body.
                    using (HttpResponseMessage response = await httpClient.GetAsync($"account/AddPhoneNumber/?phoneNumber={Uri.EscapeDataString(phoneNumber)}"))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                return await response.Content.ReadAsAsync<bool>();
                            }
                            catch
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the number and the code the user received. The server's boolean reply is returned
        /// as is, and every failure gives false.
        /// </summary>
        public static async Task<bool> VerifyPhoneNumber(string phoneNumber, string code)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(Settings.Default.ServerBaseApiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpClient.DefaultRequestHeaders.Add("Authorization", GetLoginToken());
                    using (HttpResponseMessage response = await httpClient.GetAsync($"account/VerifyPhoneNumber/?phoneNumber={Uri.EscapeDataString(phoneNumber)}&code={code}"))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                return await response.Content.ReadAsAsync<bool>();
                            }
                            catch
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the server for a trial tied to this machine. Transport, status and parse failures
        /// all return the same failure message with no end date.
        /// </summary>
        public static async Task<RequestTrialResult> RequestTrial()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(Settings.Default.ServerBaseApiUrl);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpClient.DefaultRequestHeaders.Add("Authorization", GetLoginToken());
                    // All non-empty interface addresses are sent comma-separated, for example
                    // "00:1A:2B:3C:4D:5E,00:1B:2C:3D:4E:5F". With no usable interface, the
                    // deviceCode parameter is empty.
                    using (HttpResponseMessage response = await httpClient.GetAsync("account/RequestTrial/?deviceCode=" + string.Join(",", GetMacAddresses())))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                return await response.Content.ReadAsAsync<RequestTrialResult>();
                            }
                            catch
                            {
                                return new RequestTrialResult() { Succeeded = false, ErrorMessage = "A failure occurred while editing. Please try again.", EndDate = null };
                            }
                        }
                        else
                        {
                            return new RequestTrialResult() { Succeeded = false, ErrorMessage = "A failure occurred while editing. Please try again.", EndDate = null };
                        }
                    }
                }
            }
            catch
            {
                return new RequestTrialResult() { Succeeded = false, ErrorMessage = "A failure occurred while editing. Please try again.", EndDate = null }; ;
            }
        }

        /// <summary>
        /// Clears the user name, login token and subscription fields in settings, which makes
        /// IsLoggedIn return false. In the registry it blanks the login, access and refresh tokens
        /// and the trading URL, and writes -1 under Version.
        /// </summary>
        public static void Logout()
        {
            Settings.Default.UserName = null;
            Settings.Default.Token = null;
            Settings.Default.Version = 0;
            Settings.Default.ExpiredDate = null;
            Settings.Default.Save();

            // The same key Login writes, which the AmiBroker plug-in reads.
            var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\TelriDex\\MiriRen");
            regKey.SetValue("Token", "");
            regKey.SetValue("AccessToken", "");
            regKey.SetValue("RefreshToken", "");
            regKey.SetValue("TradingApiUrl", "");
            regKey.SetValue("Version", -1);
            regKey.Close();
        }

        /// <summary>
        /// Only the login token is checked, so a login whose token request failed still counts as
        /// logged in. A whitespace-only token counts as logged out.
        /// </summary>
        public static bool IsLoggedIn()
        {
            return !string.IsNullOrWhiteSpace(Settings.Default.Token);
        }

        /// <summary>
        /// Returns the token saved by Login, or null after Logout. The authenticated requests above
        /// send this value as their Authorization header.
        /// </summary>
        public static string GetLoginToken()
        {
            return Settings.Default.Token;
        }

        /// <summary>
        /// Returns the access token from the token endpoint saved by Login; MarketService sends it
        /// as a Bearer token.
        /// </summary>
        public static string GetAccessToken()
        {
            return Settings.Default.AccessToken;
        }

        /// <summary>
        /// The quote hub that QuoteService listens to on the given connection.
        /// </summary>
        public static Microsoft.AspNet.SignalR.Client.IHubProxy CreateHubProxy(Microsoft.AspNet.SignalR.Client.HubConnection connection)
        {
            return connection.CreateHubProxy("QuoteHub");
        }

        internal static byte[] GetBytes(System.Text.Encoding encoding, string text, int key1, int key2)
        {
            return encoding.GetBytes(text);
        }

        /// <summary>
        /// Returns the email saved at login, or null after Logout.
        /// </summary>
        public static string GetLoggedInUserName()
        {
            return Settings.Default.UserName;
        }
    }
}
