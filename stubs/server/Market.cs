// Stand-in for the vendor's server: its data (from data.json), the market data routes, the two
// SignalR hubs and the timer that moves the last quotes. See Program.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin;
using MiriRen.Entities;
using Newtonsoft.Json;

namespace StubServer
{
    public class User
    {
        public string Email;
        public string Password;
        public string Phone;
        public bool PhoneConfirmed;
        public string PhoneCode;
        /// <summary>The user's current QuoteHub connection, or null.</summary>
        public string ConnectionId;
    }

    public class Adjustment
    {
        public string Symbol;
        public long Date;
    }

    public class DataFile
    {
        public List<User> Users;
        public List<SymbolType> SymbolTypes;
        public Dictionary<string, int> Units;
        public int IntradayDays;
        public List<SymbolItem> Symbols;
        public List<SymbolInfo> SymbolInfo;
        public List<Adjustment> Adjustments;
        /// <summary>Symbol -> rows of [yyyyMMdd, open, high, low, close, volume].</summary>
        public Dictionary<string, List<double[]>> Eod;
        public TradingData Trading;
    }

    public class Series
    {
        public List<Quote> Eod = new List<Quote>();
        public List<Quote> Ticks = new List<Quote>();
        public List<Quote> Minutes = new List<Quote>();
    }

    public static class Store
    {
        /// <summary>Every read and change of the data below holds this lock.</summary>
        public static readonly object Sync = new object();
        public static DataFile Data;
        public static Dictionary<string, Series> Quotes;
        public static string Dir;
        public static string BaseUrl;

        public static void Load(string dir, string baseUrl)
        {
            lock (Sync)
            {
                Dir = dir;
                BaseUrl = baseUrl;
                Data = JsonConvert.DeserializeObject<DataFile>(File.ReadAllText(Path.Combine(dir, "data.json")));
                Quotes = new Dictionary<string, Series>(StringComparer.OrdinalIgnoreCase);
                foreach (var symbol in Data.Symbols)
                {
                    var series = Quotes[symbol.Symbol] = new Series();
                    foreach (var row in Data.Eod[symbol.Symbol])
                        series.Eod.Add(new Quote { Symbol = symbol.Symbol, Date = (int)row[0], Open = (float)row[1], High = (float)row[2], Low = (float)row[3], Close = (float)row[4], Volume = (float)row[5] });
                    if (!TypeOf(symbol.Symbol).HasIntraday) continue;
                    foreach (var day in series.Eod.Skip(series.Eod.Count - Data.IntradayDays))
                        series.Ticks.AddRange(Market.DayTicks(day, Data.Symbols.IndexOf(symbol)));
                    series.Minutes.AddRange(series.Ticks.GroupBy(q => q.Date * 10000L + q.Time / 100).Select(g => Market.Bar(g.ToList())));
                }
                Trading.Load(Data.Trading);
            }
        }

        public static SymbolItem Symbol(string symbol)
        {
            return Data.Symbols.FirstOrDefault(s => string.Equals(s.Symbol, symbol, StringComparison.OrdinalIgnoreCase));
        }

        public static SymbolType TypeOf(string symbol)
        {
            return Data.SymbolTypes.First(t => t.Type == Symbol(symbol).Type);
        }

        public static int Unit(string symbol)
        {
            return Data.Units[Symbol(symbol).Type];
        }

        public static float Last(string symbol)
        {
            return Quotes[symbol].Eod.Last().Close;
        }
    }

    public static class Market
    {
        static float Round(double price)
        {
            return (float)Math.Round(price, 2);
        }

        static long Key(Quote q)
        {
            return q.Date * 1000000L + q.Time;
        }

        public static Quote Copy(Quote q)
        {
            return new Quote { Symbol = q.Symbol, Date = q.Date, Time = q.Time, Open = q.Open, High = q.High, Low = q.Low, Close = q.Close, Volume = q.Volume, OpenInt = q.OpenInt };
        }

        /// <summary>Ticks every 20 seconds of a trading day (09:15-11:30, 13:00-14:45) that open at the
        /// day's open, pass its low and high (high first on a falling day), close at its close and
        /// share its volume.</summary>
        public static List<Quote> DayTicks(Quote day, int seed)
        {
            var times = new List<int>();
            for (int s = 9 * 3600 + 15 * 60; s < 14 * 3600 + 45 * 60; s += 20)
                if (s < 11 * 3600 + 30 * 60 || s >= 13 * 3600) times.Add(s / 3600 * 10000 + s / 60 % 60 * 100 + s % 60);
            int n = times.Count;
            bool up = day.Close >= day.Open;
            float[] way = { day.Open, up ? day.Low : day.High, up ? day.High : day.Low, day.Close };
            int[] at = { 0, n / 3, 2 * n / 3, n - 1 };
            float volume = (float)Math.Floor(day.Volume / n);
            var ticks = new List<Quote>();
            for (int i = 0; i < n; i++)
            {
                int k = i < at[1] ? 0 : i < at[2] ? 1 : 2;
                double price = way[k] + (way[k + 1] - way[k]) * (i - at[k]) / (at[k + 1] - at[k]);
                if (!at.Contains(i)) price += ((i * 37 + seed) % 7 - 3) * (day.High - day.Low) / 40;
                var p = Round(Math.Max(day.Low, Math.Min(day.High, price)));
                ticks.Add(new Quote { Symbol = day.Symbol, Date = day.Date, Time = times[i], Open = p, High = p, Low = p, Close = p, Volume = i == n - 1 ? day.Volume - volume * (n - 1) : volume });
            }
            return ticks;
        }

        /// <summary>The one-minute bar of the ticks of one minute.</summary>
        public static Quote Bar(List<Quote> ticks)
        {
            return new Quote { Symbol = ticks[0].Symbol, Date = ticks[0].Date, Time = ticks[0].Time / 100 * 100, Open = ticks[0].Close, High = ticks.Max(q => q.Close), Low = ticks.Min(q => q.Close), Close = ticks.Last().Close, Volume = ticks.Sum(q => q.Volume) };
        }

        public static object Data(IOwinContext c, string route, string body)
        {
            var header = c.Request.Headers["Authorization"] ?? "";
            if (!header.StartsWith("Bearer ") || Program.UserOf("access", header.Substring(7)) == null) throw new HttpError(401, "Unauthorized");
            var query = c.Request.Query;
            switch (route)
            {
                case "symbols": return AsWebApi(Store.Data.Symbols);
                case "symboltypes": return AsWebApi(Store.Data.SymbolTypes);
                case "symbolinfo": return AsWebApi(Store.Data.SymbolInfo);
                case "lastadjusteddate": return Adjusted(query["type"], null).Select(a => (long?)a.Date).Max();
                case "historicalquotes": return Newer(body, s => s.Eod);
                case "intradayquotes": return Newer(body, s => s.Ticks);
                case "minutelyintradayquotes": return Newer(body, s => s.Minutes);
                case "adjustedhistoricalquotes": return AdjustedQuotes(query, s => s.Eod);
                case "adjustedintradayquotes": return AdjustedQuotes(query, s => s.Ticks);
                case "adjustedminutelyintradayquotes": return AdjustedQuotes(query, s => s.Minutes);
            }
            throw new HttpError(404, "Not found: Data/" + route);
        }

        /// <summary>Written the way a Web API server writes [Serializable] entities (their fields), which is how MarketService reads these lists.</summary>
        static Reply AsWebApi(object value)
        {
            var settings = new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver { IgnoreSerializableAttribute = false } };
            return new Reply { Bytes = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, settings)), Type = "application/json; charset=utf-8" };
        }

        /// <summary>For each symbol of the request's type, the quotes after the one the client has (all when it has none).</summary>
        static Dictionary<string, List<Quote>> Newer(string body, Func<Series, List<Quote>> pick)
        {
            var request = JsonConvert.DeserializeObject<QuoteRequest>(body);
            var starts = new Dictionary<string, Quote>(request.SymbolStartQuotes ?? new Dictionary<string, Quote>(), StringComparer.OrdinalIgnoreCase);
            var result = new Dictionary<string, List<Quote>>();
            foreach (var symbol in Store.Data.Symbols.Where(s => s.Type == request.Type))
            {
                Quote start;
                starts.TryGetValue(symbol.Symbol, out start);
                var quotes = pick(Store.Quotes[symbol.Symbol]).Where(q => start == null || Key(q) > Key(start)).ToList();
                if (quotes.Count > 0) result[symbol.Symbol] = quotes;
            }
            return result;
        }

        static IEnumerable<Adjustment> Adjusted(string type, long? after)
        {
            return Store.Data.Adjustments.Where(a => Store.Symbol(a.Symbol).Type == type && (after == null || a.Date > after));
        }

        /// <summary>All quotes of the type's symbols adjusted after the client's last adjustment date.</summary>
        static Dictionary<string, List<Quote>> AdjustedQuotes(IReadableStringCollection query, Func<Series, List<Quote>> pick)
        {
            long after;
            var symbols = Adjusted(query["type"], long.TryParse(query["clientLastAdjustedDate"], out after) ? after : (long?)null).Select(a => Store.Symbol(a.Symbol).Symbol).Distinct();
            return symbols.Where(s => pick(Store.Quotes[s]).Count > 0).ToDictionary(s => s, s => pick(Store.Quotes[s]));
        }
    }

    public interface IQuoteClient
    {
        Task QuoteChange(string type, Quote[] quotes);
        Task IntradayQuoteChange(string type, Quote[] quotes);
        Task MinutelyIntradayQuoteChange(string type, Quote[] quotes);
        Task LoggedOut();
        Task Error(string connectionId);
    }

    /// <summary>MiriRen's QuoteService: query Token=login token (an unknown one gets LoggedOut). A user's newer
    /// connection replaces the older one, which gets Error(new id).</summary>
    public class QuoteHub : Hub<IQuoteClient>
    {
        public override Task OnConnected()
        {
            Record();
            return base.OnConnected();
        }

        /// <summary>A reconnect (after a short server restart, say) keeps the same id: record it again, notice to no one but an older connection.</summary>
        public override Task OnReconnected()
        {
            Record();
            return base.OnReconnected();
        }

        private void Record()
        {
            lock (Store.Sync)
            {
                var user = Program.UserOf("login", Context.QueryString["Token"]);
                if (user == null)
                {
                    Clients.Caller.LoggedOut();
                }
                else
                {
                    if (user.ConnectionId != null && user.ConnectionId != Context.ConnectionId) Clients.Client(user.ConnectionId).Error(Context.ConnectionId);
                    user.ConnectionId = Context.ConnectionId;
                }
            }
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            lock (Store.Sync)
                foreach (var user in Store.Data.Users.Where(u => u.ConnectionId == Context.ConnectionId))
                    user.ConnectionId = null;
            return base.OnDisconnected(stopCalled);
        }
    }

    public interface IRealtimeClient
    {
        Task updateRealtime(RealtimeInfo info);
        Task disconnect();
    }

    /// <summary>The plug-in's RealtimeService: query Token=login token; Subscribe("A,B") sends each symbol's quote now and on every move.</summary>
    public class RealtimeHub : Hub<IRealtimeClient>
    {
        public override Task OnConnected()
        {
            lock (Store.Sync)
                if (Program.UserOf("login", Context.QueryString["Token"]) == null) Clients.Caller.disconnect();
            return base.OnConnected();
        }

        public async Task Subscribe(string symbols)
        {
            foreach (var symbol in symbols.Split(',').Select(s => s.Trim().ToUpperInvariant()))
            {
                RealtimeInfo info;
                lock (Store.Sync)
                    info = Store.Symbol(symbol) == null ? null : Live.Info(Store.Symbol(symbol));
                if (info == null) continue;
                await Groups.Add(Context.ConnectionId, symbol);
                await Clients.Caller.updateRealtime(info);
            }
        }
    }

    /// <summary>The timer's work: today's quote of every symbol moves a little, one tick is added and
    /// the minute bar updated, and the changes go out on both hubs; then working orders are checked.</summary>
    public static class Live
    {
        static int step;

        public static void Move()
        {
            var eod = new Dictionary<string, List<Quote>>();
            var ticks = new Dictionary<string, List<Quote>>();
            var minutes = new Dictionary<string, List<Quote>>();
            var infos = new List<RealtimeInfo>();
            lock (Store.Sync)
            {
                step++;
                var now = DateTime.Now;
                int date = now.Year * 10000 + now.Month * 100 + now.Day, time = now.Hour * 10000 + now.Minute * 100 + now.Second;
                for (int i = 0; i < Store.Data.Symbols.Count; i++)
                {
                    var symbol = Store.Data.Symbols[i];
                    var series = Store.Quotes[symbol.Symbol];
                    var day = series.Eod.Last();
                    if (day.Date < date)
                        series.Eod.Add(day = new Quote { Symbol = symbol.Symbol, Date = date, Open = day.Close, High = day.Close, Low = day.Close, Close = day.Close });
                    var prev = Prev(series);
                    var price = (float)Math.Round(Math.Max(prev * 0.93, Math.Min(prev * 1.07, day.Close * (1 + ((step * 7 + i * 3) % 9 - 4) * 0.0005))), 2);
                    float volume = 100 * (1 + (step + i) % 5) * (Store.Unit(symbol.Symbol) == 1 ? 1000 : 1);
                    day.Close = price;
                    day.High = Math.Max(day.High, price);
                    day.Low = Math.Min(day.Low, price);
                    day.Volume += volume;
                    Add(eod, symbol.Type, Market.Copy(day));
                    if (Store.TypeOf(symbol.Symbol).HasIntraday)
                    {
                        var tick = new Quote { Symbol = symbol.Symbol, Date = date, Time = time, Open = price, High = price, Low = price, Close = price, Volume = volume };
                        series.Ticks.Add(tick);
                        Add(ticks, symbol.Type, Market.Copy(tick));
                        var bar = series.Minutes.LastOrDefault();
                        if (bar == null || bar.Date != date || bar.Time != time / 100 * 100)
                            series.Minutes.Add(bar = new Quote { Symbol = symbol.Symbol, Date = date, Time = time / 100 * 100, Open = price, High = price, Low = price });
                        bar.High = Math.Max(bar.High, price);
                        bar.Low = Math.Min(bar.Low, price);
                        bar.Close = price;
                        bar.Volume += volume;
                        Add(minutes, symbol.Type, Market.Copy(bar));
                    }
                    infos.Add(Info(symbol));
                }
                Trading.FillWorking();
            }
            var quoteHub = GlobalHost.ConnectionManager.GetHubContext<QuoteHub, IQuoteClient>();
            foreach (var pair in eod) quoteHub.Clients.All.QuoteChange(pair.Key, pair.Value.ToArray());
            foreach (var pair in ticks) quoteHub.Clients.All.IntradayQuoteChange(pair.Key, pair.Value.ToArray());
            foreach (var pair in minutes) quoteHub.Clients.All.MinutelyIntradayQuoteChange(pair.Key, pair.Value.ToArray());
            var realtimeHub = GlobalHost.ConnectionManager.GetHubContext<RealtimeHub, IRealtimeClient>();
            foreach (var info in infos) realtimeHub.Clients.Group(info.Symbol).updateRealtime(info);
        }

        static void Add(Dictionary<string, List<Quote>> byType, string type, Quote quote)
        {
            if (!byType.ContainsKey(type)) byType[type] = new List<Quote>();
            byType[type].Add(quote);
        }

        static float Prev(Series series)
        {
            return series.Eod.Count > 1 ? series.Eod[series.Eod.Count - 2].Close : series.Eod.Last().Open;
        }

        /// <summary>The quote panel's data: last, reference, ceiling and floor (+-7%) and, for traded
        /// symbols, three price steps of bids and asks with sizes taken from the day's volume.</summary>
        public static RealtimeInfo Info(SymbolItem symbol)
        {
            var series = Store.Quotes[symbol.Symbol];
            var day = series.Eod.Last();
            var prev = Prev(series);
            int unit = Store.Unit(symbol.Symbol);
            bool book = unit > 1;
            float tick = (float)(Store.Data.Trading.Lot.MinTick / unit);
            long size = 100 * (1 + (long)day.Volume % 97);
            return new RealtimeInfo
            {
                Symbol = symbol.Symbol,
                Unit = unit,
                Prev = prev,
                Ceiling = (float)Math.Round(prev * 1.07, 2),
                Floor = (float)Math.Round(prev * 0.93, 2),
                Last = day.Close,
                Bid = book ? (float?)Math.Round(day.Close - tick, 2) : null,
                Bid2 = book ? (float?)Math.Round(day.Close - 2 * tick, 2) : null,
                Bid3 = book ? (float?)Math.Round(day.Close - 3 * tick, 2) : null,
                Ask = book ? (float?)Math.Round(day.Close + tick, 2) : null,
                Ask2 = book ? (float?)Math.Round(day.Close + 2 * tick, 2) : null,
                Ask3 = book ? (float?)Math.Round(day.Close + 3 * tick, 2) : null,
                BidSize = book ? size : (long?)null,
                BidSize2 = book ? size * 2 : (long?)null,
                BidSize3 = book ? size * 3 : (long?)null,
                AskSize = book ? size + 100 : (long?)null,
                AskSize2 = book ? size * 2 + 100 : (long?)null,
                AskSize3 = book ? size * 3 + 100 : (long?)null,
                TradeVol = (long?)series.Ticks.LastOrDefault()?.Volume,
                TotalVol = (long)day.Volume,
            };
        }
    }
}
