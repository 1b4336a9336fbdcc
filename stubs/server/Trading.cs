// Stand-in for the vendor's server: the trading API that TelriDex.Api.Client.TradingClient calls
// (base .../api/trading/, header "Authorization: Bearer:<access token>", errors as {"Message"}).
// Orders, positions and balances live in memory, starting from data.json. See Program.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Owin;
using MiriRen.Entities;
using Newtonsoft.Json;
using TelriDex.Api.Models.Trading;

namespace StubServer
{
    public class TradingData
    {
        public List<Broker> Brokers;
        public List<Link> Links;
        public double NewAccountBalance;
        public List<string> TradedTypes;
        public List<string> StopOrderExchanges;
        /// <summary>Quantity and price steps of every traded instrument.</summary>
        public Instrument Lot;
    }

    /// <summary>A broker user linked to one of this server's users, with its accounts.</summary>
    public class Link
    {
        public string Owner;
        public BrokerUser User;
        public List<Book> Accounts = new List<Book>();
    }

    public class Book
    {
        public Account Account;
        public double Balance;
        public List<Position> Positions = new List<Position>();
        public List<Order> Orders = new List<Order>();
        public List<Execution> Executions = new List<Execution>();
    }

    public static class Trading
    {
        static TradingData data;
        static int lastId;
        static Dictionary<string, Tuple<string, string>> linkCodes;

        public static void Load(TradingData trading)
        {
            data = trading;
            lastId = 0;
            linkCodes = new Dictionary<string, Tuple<string, string>>();
            foreach (var position in data.Links.SelectMany(l => l.Accounts).SelectMany(a => a.Positions))
                position.InstrumentItem = Item(Store.Symbol(position.Instrument));
        }

        static double Now()
        {
            return Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
        }

        static IEnumerable<SymbolItem> Traded()
        {
            return Store.Data.Symbols.Where(s => data.TradedTypes.Contains(s.Type));
        }

        static InstrumentItem Item(SymbolItem s)
        {
            return new InstrumentItem { Instrument = s.Symbol, Symbol = s.Symbol, Name = s.Name, Exchange = s.Exchange, Unit = Store.Unit(s.Symbol), Type = s.Type, SupportStopOrder = data.StopOrderExchanges.Contains(s.Exchange) };
        }

        static Instrument Spec(SymbolItem s)
        {
            var lot = data.Lot;
            return new Instrument { Name = s.Symbol, Description = s.Name, MinQty = lot.MinQty, MaxQty = lot.MaxQty, QtyStep = lot.QtyStep, PipSize = lot.PipSize, PipValue = lot.PipValue, MinTick = lot.MinTick, LotSize = lot.LotSize, MarginRate = lot.MarginRate, BaseCurrency = s.Symbol, QuoteCurrency = lot.QuoteCurrency, Type = s.Type };
        }

        /// <summary>Market price in the account's currency (quotes are in thousands for traded symbols).</summary>
        static double Price(string instrument)
        {
            return Math.Round((double)Store.Last(instrument) * Store.Unit(instrument));
        }

        public static object Api(IOwinContext c, string route, string body)
        {
            var query = c.Request.Query;
            if (route == "link") return Linked(query["code"]);
            var header = c.Request.Headers["Authorization"] ?? "";
            var user = header.StartsWith("Bearer:") ? Program.UserOf("access", header.Substring(7)) : null;
            if (user == null) throw new HttpError(401, "Unauthorized");
            var method = c.Request.Method;
            var has = new HashSet<string>(query.Select(p => p.Key.ToLowerInvariant()));
            switch (route)
            {
                case "brokerusers": return data.Links.Where(l => l.Owner == user.Email).Select(l => l.User).ToList();
                case "allinstruments": return Traded().Select(Item).ToList();
                case "instruments": BookOf(user, query); return Traded().Select(Spec).ToList();
                case "orders": return BookOf(user, query).Orders;
                case "positions": return Positions(BookOf(user, query));
                case "accountstate":
                    var state = BookOf(user, query);
                    var pl = Positions(state).Sum(p => p.UnrealizedPl);
                    return new AccountState { Balance = state.Balance, UnrealizedPl = pl, Equity = state.Balance + pl };
                case "trading":
                    break;
                default:
                    throw new HttpError(404, "Not found: trading/" + route);
            }
            if (method == "GET" && has.Count == 0) return data.Brokers;
            if (method == "GET" && has.SetEquals(new[] { "brokerid" })) return LinkUrl(user, query["brokerId"]);
            if (method == "GET" && has.SetEquals(new[] { "userid" })) return LinkOf(user, query).Accounts.Select(a => a.Account).ToList();
            if (method == "DELETE" && has.SetEquals(new[] { "userid" }))
            {
                data.Links.Remove(LinkOf(user, query));
                return "Đã xóa tài khoản giao dịch " + query["userId"];
            }
            var book = BookOf(user, query);
            if (method == "GET" && has.Contains("instrument"))
                return book.Executions.Where(e => string.Equals(e.Instrument, query["instrument"], StringComparison.OrdinalIgnoreCase)).Reverse().Take(Number(query["maxCount"])).ToList();
            if (method == "GET" && has.Contains("maxcount"))
                return book.Orders.Where(o => o.Status != "working").Reverse().Take(Number(query["maxCount"])).ToList();
            if (method == "POST") return Create(book, JsonConvert.DeserializeObject<CreateOrderRequest>(body)).Id;
            if (method == "PUT" && has.Contains("orderid")) return Edit(book, query["orderId"], JsonConvert.DeserializeObject<EditOrderRequest>(body));
            if (method == "DELETE" && has.Contains("orderid"))
            {
                var cancelled = Working(book, query["orderId"]);
                cancelled.Status = "cancelled";
                cancelled.LastModified = Now();
                return cancelled.Id;
            }
            if (method == "DELETE" && has.Contains("positionid"))
            {
                var position = book.Positions.FirstOrDefault(p => p.Id == query["positionId"]);
                if (position == null) throw new HttpError(404, "Không tìm thấy vị thế " + query["positionId"]);
                return Create(book, new CreateOrderRequest { Instrument = position.Instrument, Qty = position.Qty, Side = position.Side == "buy" ? "sell" : "buy", Type = "market" }).Id;
            }
            throw new HttpError(400, "Yêu cầu không hợp lệ.");
        }

        static int Number(string text)
        {
            int number;
            if (!int.TryParse(text, out number)) throw new HttpError(400, "Số không hợp lệ: " + text);
            return number;
        }

        static Link LinkOf(User user, IReadableStringCollection query)
        {
            var id = Number(query["userId"]);
            var link = data.Links.FirstOrDefault(l => l.Owner == user.Email && l.User.UserId == id);
            if (link == null) throw new HttpError(404, "Không tìm thấy tài khoản giao dịch " + id);
            return link;
        }

        static Book BookOf(User user, IReadableStringCollection query)
        {
            var book = LinkOf(user, query).Accounts.FirstOrDefault(a => a.Account.Id == query["accountId"]);
            if (book == null) throw new HttpError(404, "Không tìm thấy tiểu khoản " + query["accountId"]);
            return book;
        }

        static List<Position> Positions(Book book)
        {
            foreach (var p in book.Positions)
                p.UnrealizedPl = (Price(p.Instrument) - p.AvgPrice) * p.Qty * (p.Side == "buy" ? 1 : -1);
            return book.Positions;
        }

        // Linking: the returned address stands for the broker's sign-in page; opening it links a new
        // broker user with one account to the caller.
        static string LinkUrl(User user, string brokerId)
        {
            if (!data.Brokers.Any(b => b.BrokerId == brokerId)) throw new HttpError(404, "Không tìm thấy công ty chứng khoán " + brokerId);
            var code = Guid.NewGuid().ToString("N");
            linkCodes[code] = Tuple.Create(user.Email, brokerId);
            return Store.BaseUrl + "api/trading/link?code=" + code;
        }

        static Reply Linked(string code)
        {
            Tuple<string, string> request;
            if (code == null || !linkCodes.TryGetValue(code, out request)) throw new HttpError(404, "Liên kết không hợp lệ hoặc đã dùng.");
            linkCodes.Remove(code);
            var broker = data.Brokers.First(b => b.BrokerId == request.Item2);
            int id = data.Links.Select(l => l.User.UserId).DefaultIfEmpty(0).Max() + 1;
            var name = "058C" + id.ToString("000000");
            var link = new Link { Owner = request.Item1, User = new BrokerUser { UserId = id, UserName = name, BrokerId = broker.BrokerId, BrokerName = broker.Name, LinkedUserName = name } };
            link.Accounts.Add(new Book { Balance = data.NewAccountBalance, Account = new Account { Id = "0580" + id.ToString("00000") + "1", Name = "Tiểu khoản thường", Currency = "VND", CurrencySign = "₫" } });
            data.Links.Add(link);
            return new Reply { Bytes = System.Text.Encoding.UTF8.GetBytes("Đã liên kết tài khoản " + name + " (" + broker.Name + ")."), Type = "text/plain; charset=utf-8" };
        }

        static Order Working(Book book, string orderId)
        {
            var order = book.Orders.FirstOrDefault(o => o.Id == orderId);
            if (order == null) throw new HttpError(404, "Không tìm thấy lệnh " + orderId);
            if (order.Status != "working") throw new HttpError(400, "Lệnh " + orderId + " không còn chờ khớp (" + order.Status + ").");
            return order;
        }

        static void Check(double qty)
        {
            var lot = data.Lot;
            if (qty < lot.MinQty || qty > lot.MaxQty || qty % lot.QtyStep != 0) throw new HttpError(400, "Khối lượng phải từ " + lot.MinQty + " đến " + lot.MaxQty + " và là bội của " + lot.QtyStep + ".");
        }

        static void CheckPrices(string type, double limitPrice, double stopPrice)
        {
            if (type.EndsWith("limit") && limitPrice <= 0) throw new HttpError(400, "Thiếu giá limit.");
            if (type.StartsWith("stop") && stopPrice <= 0) throw new HttpError(400, "Thiếu giá stop.");
        }

        static Order Create(Book book, CreateOrderRequest request)
        {
            var symbol = request == null ? null : Traded().FirstOrDefault(s => string.Equals(s.Symbol, request.Instrument, StringComparison.OrdinalIgnoreCase));
            if (symbol == null) throw new HttpError(400, "Mã " + request?.Instrument + " không giao dịch được.");
            var item = Item(symbol);
            if (request.Side != "buy" && request.Side != "sell") throw new HttpError(400, "Chiều lệnh không hợp lệ: " + request.Side);
            if (!new[] { "market", "limit", "stop", "stoplimit" }.Contains(request.Type) || (request.Type.StartsWith("stop") && !item.SupportStopOrder))
                throw new HttpError(400, "Loại lệnh " + request.Type + " không dùng được cho " + symbol.Symbol + ".");
            Check(request.Qty);
            CheckPrices(request.Type, request.LimitPrice, request.StopPrice);
            var order = new Order { Id = (++lastId).ToString(), Instrument = symbol.Symbol, InstrumentItem = item, Qty = request.Qty, Side = request.Side, Type = request.Type, LimitPrice = request.LimitPrice, StopPrice = request.StopPrice, Status = "working", LastModified = Now() };
            book.Orders.Add(order);
            TryFill(book, order);
            return order;
        }

        static string Edit(Book book, string orderId, EditOrderRequest request)
        {
            var order = Working(book, orderId);
            Check(request.Qty);
            CheckPrices(order.Type, request.LimitPrice, request.StopPrice);
            order.Qty = request.Qty;
            if (order.Type.EndsWith("limit")) order.LimitPrice = request.LimitPrice;
            if (order.Type.StartsWith("stop")) order.StopPrice = request.StopPrice;
            order.LastModified = Now();
            TryFill(book, order);
            return order.Id;
        }

        public static void FillWorking()
        {
            foreach (var book in data.Links.SelectMany(l => l.Accounts))
                foreach (var order in book.Orders.Where(o => o.Status == "working").ToList())
                    TryFill(book, order);
        }

        /// <summary>A working order fills at the market price once its stop is reached and its limit allows it.</summary>
        static void TryFill(Book book, Order order)
        {
            double price = Price(order.Instrument);
            bool buy = order.Side == "buy";
            if (order.Type.StartsWith("stop") && (buy ? price < order.StopPrice : price > order.StopPrice)) return;
            if (order.Type.EndsWith("limit") && (buy ? price > order.LimitPrice : price < order.LimitPrice)) return;
            order.Status = "filled";
            order.FilledQty = order.Qty;
            order.AvgPrice = price;
            order.LastModified = Now();
            book.Executions.Add(new Execution { Id = "E" + order.Id, Instrument = order.Instrument, InstrumentItem = order.InstrumentItem, Price = price, Time = order.LastModified, Qty = order.Qty, Side = order.Side });

            var position = book.Positions.FirstOrDefault(p => p.Instrument == order.Instrument);
            double held = position == null ? 0 : position.Side == "buy" ? position.Qty : -position.Qty;
            double change = buy ? order.Qty : -order.Qty;
            double now = held + change;
            if (held != 0 && Math.Sign(held) != Math.Sign(change))
                book.Balance += (price - position.AvgPrice) * Math.Min(Math.Abs(held), Math.Abs(change)) * Math.Sign(held);
            if (now == 0)
            {
                book.Positions.Remove(position);
                return;
            }
            if (position == null)
                book.Positions.Add(position = new Position { Id = order.Instrument, Instrument = order.Instrument, InstrumentItem = order.InstrumentItem });
            if (held == 0 || Math.Sign(held) != Math.Sign(now)) position.AvgPrice = price;
            else if (Math.Sign(held) == Math.Sign(change)) position.AvgPrice = (position.AvgPrice * Math.Abs(held) + price * order.Qty) / Math.Abs(now);
            position.Qty = Math.Abs(now);
            position.Side = now > 0 ? "buy" : "sell";
        }
    }
}
