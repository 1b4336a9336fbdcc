/*
 * Fetches quotes, symbols, symbol types, symbol info and last adjusted dates from the data API
 * through one static HttpClient, and turns the JSON replies into dictionaries and lists. The
 * static constructor sets the base address and the default headers once, including the bearer
 * token, so all requests carry the same headers. Each quote method streams its reply into
 * DeserializeQuotes, which uppercases the tickers and passes the dictionary to GetOrderedQuotes to
 * set the key order. The synchronous methods block on .Result around the same calls that the async
 * methods await.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MiriRen.Entities;
using Newtonsoft.Json;

namespace MiriRen.Services
{
    public class MarketService
    {
        /// <summary>
        /// Shared by all methods and created once; its default headers are changed only in the
        /// static constructor, because changing them while requests run would affect every caller.
        /// </summary>
        private static HttpClient _client = null;

        /// <summary>
        /// Runs once, before the class is first used, so the token from AuthService.GetAccessToken
        /// is read at that moment and sent with all later requests from this class.
        /// </summary>
        static MarketService()
        {
            _client = new HttpClient(new HttpClientHandler() { AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate });

            // The request paths below have no leading slash, so each is resolved against this base
            // address's path up to its last '/'. A base URL without a trailing slash therefore
            // loses its final segment.
            _client.BaseAddress = new Uri(Properties.Settings.Default.DataApiUrl);
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            _client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
            _client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("br"));

            // The value is the scheme word, one space, then the token.
            _client.DefaultRequestHeaders.Add("Authorization", $"Bearer {AuthService.GetAccessToken()}");
        }

        /// <summary>
        /// Reads the stream through a JsonTextReader, so the body is parsed as it arrives instead
        /// of first being loaded into one string. The JSON is an object that maps each ticker to
        /// its list of quotes.
        /// </summary>
        private static Dictionary<string, List<Quote>> DeserializeQuotes(Stream stream)
        {
            Dictionary<string, List<Quote>> quotes = null;

            using (var sr = new StreamReader(stream))
            {
                using (var jsonTextReader = new JsonTextReader(sr))
                {
                    var serializer = new JsonSerializer();
                    quotes = serializer.Deserialize<Dictionary<string, List<Quote>>>(jsonTextReader);

                    // Rebuilds the dictionary with keys uppercased in the current culture.
                    // ToDictionary throws ArgumentException when two keys differ only in case,
                    // such as fpt and FPT. A JSON null body leaves quotes null, and then
                    // ToDictionary throws ArgumentNullException.
                    quotes = quotes.ToDictionary(q => q.Key.ToUpper(), q => q.Value);
                }
            }

            // Callers enumerate the returned dictionary in its insertion order, and
            // GetOrderedQuotes sets that order.
            return GetOrderedQuotes(quotes);
        }

        /// <summary>
        /// Interleaves tickers by first character. In each round it takes, for each letter in
        /// sorted order, the first remaining ticker that starts with that letter. Example: AAA,
        /// ACB, BID gives the letters A and B; index 0 picks AAA, index 1 picks BID, then index 0
        /// picks ACB, so the order is AAA, BID, ACB.
        /// </summary>
        private static Dictionary<string, List<Quote>> GetOrderedQuotes(Dictionary<string, List<Quote>> quotes)
        {
            var orderedQuotes = new Dictionary<string, List<Quote>>();
            var tickers = quotes.Keys.ToList();
            var orderedTickers = new List<string>();

            // Holds the distinct first characters in sorted order. An empty-string key would make
            // s[0] throw IndexOutOfRangeException.
            var groups = tickers.Select(s => s[0].ToString()).Distinct().OrderBy(s => s).ToList();
            var groupIndex = 0;

            // With no keys the loop is skipped and groups.Count is never used as a divisor, so an
            // empty dictionary comes back. Each full cycle through groups removes at least one
            // ticker, so the loop ends.
            while (tickers.Count > 0)
            {
                var ticker = tickers.Where(s => s[0].ToString() == groups[groupIndex]).FirstOrDefault();
                // When a letter's tickers are used up, ticker is null, nothing is removed, and the
                // turn passes to the next letter.
                if (ticker != null)
                {
                    orderedTickers.Add(ticker);
                    tickers.Remove(ticker);
                }

                groupIndex = (groupIndex + 1) % groups.Count;
            }

            // Fills the new dictionary in the interleaved order, reusing the same List instances
            // as the input.
            foreach (var ticker in orderedTickers)
            {
                orderedQuotes.Add(ticker, quotes[ticker]);
            }

            return orderedQuotes;
        }

        /// <summary>
        /// Blocks the caller until the whole reply is parsed. Returns null for a non-success
        /// status. Network errors surface wrapped in AggregateException by .Result, while JSON
        /// errors from DeserializeQuotes propagate directly.
        /// </summary>
        public static Dictionary<string, List<Quote>> GetHistoricalQuotes(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> quotes = null;
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, "Data/HistoricalQuotes");
            requestMessage.Content = content;

            // ResponseHeadersRead completes as soon as the headers arrive, so the parser reads the
            // body as a stream instead of after it is buffered.
            using (var response = _client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead).Result)
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = response.Content.ReadAsStreamAsync().Result)
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }


        /// <summary>
        /// Same request and result as GetHistoricalQuotes, but awaited, so errors propagate
        /// unwrapped.
        /// </summary>
        public static async Task<Dictionary<string, List<Quote>>> GetHistoricalQuotesAsync(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> quotes = null;
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, "Data/HistoricalQuotes");
            requestMessage.Content = content;

            using (var response = await _client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }

        /// <summary>
        /// Same blocking flow as GetHistoricalQuotes, against the intraday endpoint.
        /// </summary>
        public static Dictionary<string, List<Quote>> GetIntradayQuotes(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> quotes = null;
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, "Data/IntradayQuotes");
            requestMessage.Content = content;

            using (var response = _client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead).Result)
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = response.Content.ReadAsStreamAsync().Result)
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }

        public static async Task<Dictionary<string, List<Quote>>> GetIntradayQuotesAsync(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> quotes = null;
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, "Data/IntradayQuotes");
            requestMessage.Content = content;

            using (var response = await _client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }

        /// <summary>
        /// Same blocking flow, against the minutely intraday endpoint; returns null on a
        /// non-success status.
        /// </summary>
        public static Dictionary<string, List<Quote>> GetMinutelyIntradayQuotes(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> quotes = null;
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, "Data/MinutelyIntradayQuotes");
            requestMessage.Content = content;

            using (var response = _client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead).Result)
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = response.Content.ReadAsStreamAsync().Result)
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }

        public static async Task<Dictionary<string, List<Quote>>> GetMinutelyIntradayQuotesAsync(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> quotes = null;
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
            var requestMessage = new HttpRequestMessage(HttpMethod.Post, "Data/MinutelyIntradayQuotes");
            requestMessage.Content = content;

            using (var response = await _client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }

        /// <summary>
        /// Returns null both when the request throws and when the status is not a success, so
        /// callers cannot tell the two cases apart.
        /// </summary>
        public static async Task<List<SymbolItem>> GetSymbolsAsync()
        {
            List<SymbolItem> symbols = null;

            try
            {
                using (var response = await _client.GetAsync("Data/Symbols"))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        symbols = await response.Content.ReadAsAsync<List<SymbolItem>>();
                    }
                }
            }
            catch { symbols = null; }

            return symbols;
        }

        public static async Task<List<SymbolType>> GetSymbolTypesAsync()
        {
            List<SymbolType> types = null;

            try
            {
                using (var response = await _client.GetAsync("Data/SymbolTypes"))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        types = await response.Content.ReadAsAsync<List<SymbolType>>();

                        // Appends a fixed entry with Type custom and HasEOD true after the
                        // server's list, only after a successful read. A JSON null body makes Add
                        // throw, and the catch turns that into null.
                        types.Add(new SymbolType { Type = "custom", Name = "Index tự tạo", HasEOD = true });
                    }
                }
            }
            catch { types = null; }

            return types;
        }

        /// <summary>
        /// Null means either that the server sent no value or that the request failed; callers see
        /// the two cases the same way.
        /// </summary>
        public static async Task<long?> GetLastAdjustedDateAsync(string type)
        {
            long? date = null;

            try
            {
                // The type value goes into the query string exactly as given, without escaping.
                using (var response = await _client.GetAsync($"Data/LastAdjustedDate?type={type}"))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        date = await response.Content.ReadAsAsync<long?>();
                    }
                }
            }
            catch { date = null; }

            return date;
        }

        /// <summary>
        /// Unlike the list lookups, this method does not catch exceptions. A null
        /// clientLastAdjustedDate interpolates as an empty string, so the parameter is sent with no
        /// value.
        /// </summary>
        public static async Task<Dictionary<string, List<Quote>>> GetAdjustedHistoricalQuotesAsync(string type, long? clientLastAdjustedDate)
        {
            Dictionary<string, List<Quote>> quotes = null;

            using (var response = await _client.GetAsync($"Data/AdjustedHistoricalQuotes?type={type}&clientLastAdjustedDate={clientLastAdjustedDate}", HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }


        /// <summary>
        /// Same flow as GetAdjustedHistoricalQuotesAsync, against the adjusted intraday endpoint.
        /// </summary>
        public static async Task<Dictionary<string, List<Quote>>> GetAdjustedIntradayQuotesAsync(string type, long? clientLastAdjustedDate)
        {
            Dictionary<string, List<Quote>> quotes = null;

            using (var response = await _client.GetAsync($"Data/AdjustedIntradayQuotes?type={type}&clientLastAdjustedDate={clientLastAdjustedDate}", HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }


        /// <summary>
        /// Same flow as GetAdjustedHistoricalQuotesAsync, against the adjusted minutely intraday
        /// endpoint.
        /// </summary>
        public static async Task<Dictionary<string, List<Quote>>> GetAdjustedMinutelyIntradayQuotesAsync(string type, long? clientLastAdjustedDate)
        {
            Dictionary<string, List<Quote>> quotes = null;

            using (var response = await _client.GetAsync($"Data/AdjustedMinutelyIntradayQuotes?type={type}&clientLastAdjustedDate={clientLastAdjustedDate}", HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        quotes = DeserializeQuotes(stream);
                    }
                }
            }

            return quotes;
        }

        /// <summary>
        /// Returns null on any exception or non-success status, like GetSymbolsAsync.
        /// </summary>
        public static async Task<List<SymbolInfo>> GetSymbolInfoAsync()
        {
            List<SymbolInfo> info = null;

            try
            {
                using (var response = await _client.GetAsync("Data/SymbolInfo"))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        info = await response.Content.ReadAsAsync<List<SymbolInfo>>();
                    }
                }
            }
            catch { info = null; }

            return info;
        }
    }
}
