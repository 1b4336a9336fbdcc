/*
 * Fetches quote, symbol and adjustment data from the server API over one shared HttpClient and
 * turns the replies into dictionaries and lists. The client is built once in the static
 * constructor with the base address, a JSON Accept header and the login token as Authorization, so
 * every call sends the same headers. Quote endpoints stream the body into ParseQuotes, which
 * deserializes, normalizes the keys and hands off to SortQuotes to set the key order. Synchronous
 * variants block on the same calls the async ones await.
 */
using MiriRen.Entities;
using MiriRen.Models;
using Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace MiriRen.Services
{
    public class MarketService
    {
        /// <summary>
        /// Shared by all methods; its default headers are set only here, so changing them while
        /// requests run would affect every caller.
        /// </summary>
        private static HttpClient client;

        /// <summary>
        /// Runs once, before first use of the class, so the token from AuthService.GetLoginToken is
        /// captured at that moment and reused for all later requests.
        /// </summary>
        static MarketService()
        {
            client = new HttpClient(new DecompressingHttpHandler());
            client.BaseAddress = new Uri(Properties.Settings.Default.ServerBaseApiUrl);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(@"application/json"));
            client.DefaultRequestHeaders.Add("Authorization", AuthService.GetLoginToken());
        }

        /// <summary>
        /// Reads the stream straight into a JsonTextReader without loading it as a string first.
        /// </summary>
        private static Dictionary<string, List<Quote>> ParseQuotes(System.IO.Stream stream)
        {
            Dictionary<string, List<Quote>> result = null;
            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
            using (JsonTextReader jsonReader = new JsonTextReader(reader))
            {
                JsonSerializer deserializer = new JsonSerializer();
                result = deserializer.Deserialize<Dictionary<string, List<Quote>>>(jsonReader);
                // Rebuilds the dictionary with keys passed through CommonHelper.NormalizeText;
                // ToDictionary throws if two keys normalize to the same text.
                result = result.ToDictionary(x => CommonHelper.NormalizeText(x.Key, 247, 235), x => x.Value);
            }

            // The returned dictionary relies on insertion order for its enumeration order, which
            // SortQuotes sets.
            return SortQuotes(result);
        }

        /// <summary>
        /// Round-robins the keys by first character: each pass takes the next unused key for each
        /// letter in sorted order. Example: AB, AC, BX gives letters A, B, then AB, BX, AC.
        /// </summary>
        private static Dictionary<string, List<Quote>> SortQuotes(Dictionary<string, List<Quote>> quotes)
        {
            List<string> letters;
            int currentIndex;

            List<string> keys = quotes.Keys.ToList();
            List<string> orderedKeys = new List<string>();

            // Distinct first characters, sorted; currentIndex cycles through this list.
            letters = keys
                .Select(x => x[0].ToString())
                .Distinct()
                .OrderBy(x => x)
                .ToList();

            currentIndex = 0;

            // An empty input skips the loop, so an empty dictionary comes back.
            while (keys.Count > 0)
            {
                var item = keys
                    .Where(x => x[0].ToString() == letters[currentIndex])
                    .FirstOrDefault();

                // When a letter has no keys left, item is null, nothing is added or removed, and
                // the turn passes to the next letter.
                if (item != null)
                    orderedKeys.Add(item);

                keys.Remove(item);

                currentIndex = (currentIndex + 1) % letters.Count;
            }

            Dictionary<string, List<Quote>> rlt = new Dictionary<string, List<Quote>>();

            // Copies the lists into a new dictionary in the round-robin order, reusing the same
            // List instances.
            foreach (var item in orderedKeys)
                rlt.Add(item, quotes[item]);

            return rlt;
        }

        /// <summary>
        /// Blocks the caller on .Result; returns null for a non-success status, while network or
        /// JSON errors propagate.
        /// </summary>
        public static Dictionary<string, List<Quote>> GetHistoricalQuotes(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> rlt = null;

            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(request), Encoding.UTF8, @"application/json");
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, @"/api/marketondemand/historical");
            message.Content = content;

            // ResponseHeadersRead returns once headers arrive so the body is streamed into the
            // parser rather than buffered.
            using (var response = client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead).Result)
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = response.Content.ReadAsStreamAsync().Result)
                    {
                        rlt = ParseQuotes(stream);
                    }
                }
            }

            return rlt;
        }

        /// <summary>
        /// Same request and result as GetHistoricalQuotes but awaited; errors still propagate
        /// rather than being caught.
        /// </summary>
        public async static Task<Dictionary<string, List<Quote>>> GetHistoricalQuotesAsync(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> rlt = null;

            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(request), Encoding.UTF8, @"application/json");
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, @"/api/marketondemand/historical");
            message.Content = content;

            using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        rlt = ParseQuotes(stream);
                    }
                }
            }

            return rlt;
        }

        /// <summary>
        /// Same flow as GetHistoricalQuotes against the intraday endpoint: blocking, null on
        /// non-success status.
        /// </summary>
        public static Dictionary<string, List<Quote>> GetIntradayQuotes(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> rlt = null;

            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(request), Encoding.UTF8, @"application/json");
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, @"/api/marketondemand/intraday");
            message.Content = content;

            using (var response = client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead).Result)
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = response.Content.ReadAsStreamAsync().Result)
                    {
                        rlt = ParseQuotes(stream);
                    }
                }
            }

            return rlt;
        }

        public async static Task<Dictionary<string, List<Quote>>> GetIntradayQuotesAsync(QuoteRequest request)
        {
            Dictionary<string, List<Quote>> rlt = null;

            HttpContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(request), Encoding.UTF8, @"application/json");
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, @"/api/marketondemand/intraday");
            message.Content = content;

            using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        rlt = ParseQuotes(stream);
                    }
                }
            }

            return rlt;
        }

        /// <summary>
        /// Any failure, thrown or a non-success status, yields null, so callers cannot tell an
        /// error from a missing reply.
        /// </summary>
        public async static Task<List<SymbolItem>> GetSymbolsAsync()
        {
            List<SymbolItem> rlt = null;

            try
            {
                using (var response = await client.GetAsync(@"/api/marketondemand/symbols"))
                {
                    if (response.IsSuccessStatusCode)
                        rlt = await response.Content.ReadAsAsync<List<SymbolItem>>();
                }
            }
            catch
            {
                rlt = null;
            }

            return rlt;
        }

        public async static Task<List<SymbolType>> GetSymbolTypesAsync()
        {
            List<SymbolType> rlt = null;

            try
            {
                using (var response = await client.GetAsync(@"/api/marketondemand/types"))
                {
                    if (response.IsSuccessStatusCode)
                        rlt = await response.Content.ReadAsAsync<List<SymbolType>>();
                }

                // add Commodity manually
                rlt.Add(new SymbolType() { name = "Commodity", available = true });
            }
            catch
            {
                rlt = null;
            }

            return rlt;
        }

        /// <summary>
        /// A null result means either no value from the server or a failed request.
        /// </summary>
        public async static Task<long?> GetLastAdjustedDateAsync(string type)
        {
            long? rlt = null;

            try
            {
                // The type value is placed into the query string exactly as given.
                using (var response = await client.GetAsync($@"/api/marketondemand/LastAdjustedDate?type={type}"))
                {
                    if (response.IsSuccessStatusCode)
                        rlt = await response.Content.ReadAsAsync<long?>();
                }
            }
            catch
            {
                rlt = null;
            }

            return rlt;
        }

        /// <summary>
        /// A null clientLastAdjustedDate is interpolated as an empty string, so the parameter is
        /// sent with no value. Unlike the other lookups, exceptions are not caught here.
        /// </summary>
        public async static Task<Dictionary<string, List<Quote>>> GetAdjustedHistoricalQuotesAsync(string type, long? clientLastAdjustedDate)
        {
            Dictionary<string, List<Quote>> rlt = null;

            using (var response = await client.GetAsync($@"/api/marketondemand/adjustedhistorical?type={type}&clientLastAdjustedDate={clientLastAdjustedDate}", HttpCompletionOption.ResponseHeadersRead))
            {
                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        rlt = ParseQuotes(stream);
                    }
                }
            }

            return rlt;
        }

        /// <summary>
        /// Same null-on-failure pattern as GetSymbolsAsync, reading a list of SymbolInfo.
        /// </summary>
        public async static Task<List<SymbolInfo>> GetSymbolInfoAsync()
        {
            List<SymbolInfo> rlt = null;

            try
            {
                using (var response = await client.GetAsync($@"/api/marketondemand/symbolinfo"))
                {
                    if (response.IsSuccessStatusCode)
                        rlt = await response.Content.ReadAsAsync<List<SymbolInfo>>();
                }
            }
            catch
            {
                rlt = null;
            }

            return rlt;
        }
    }
}
