/*
 * Wraps a trading service behind one async method per operation. Each method builds a relative
 * path with a query string from its arguments and hands it to one of the base class's Get, Post,
 * Put or Delete helpers, returning that helper's Response unchanged. The class keeps no fields of
 * its own, and no method calls another, so nothing here dictates an order of calls.
 */
using TelriDex.Api.Models;
using TelriDex.Api.Models.Trading;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelriDex.Api.Client
{
    public class TradingClient : ClientBase
    {
        /// <summary>
        /// Both values go straight to ClientBase; this class adds nothing to them.
        /// </summary>
        public TradingClient(string apiUrl, string accessToken) : base(apiUrl, accessToken) { }

        public async Task<Response<List<Broker>>> GetBrokers()
        {
            // The bare "trading" path with no query selects the broker list; several later calls
            // reuse that path and differ only by their query keys and the helper used.
            return await Get<List<Broker>>("trading");
        }

        public async Task<Response<string>> GetLinkUserUrl(string brokerId)
        {
            return await Get<string>(string.Format("trading?brokerId={0}", brokerId));
        }

        public async Task<Response<List<BrokerUser>>> GetBrokerUsers()
        {
            return await Get<List<BrokerUser>>("brokerUsers");
        }

        public async Task<Response<string>> DeleteBrokerUser(int userId)
        {
            // Same path and query as GetAccounts below; only the Delete helper instead of Get
            // tells the two apart.
            return await Delete<string>(string.Format("trading?userId={0}", userId));
        }

        public async Task<Response<List<Account>>> GetAccounts(int userId)
        {
            return await Get<List<Account>>(string.Format("trading?userId={0}", userId));
        }

        public async Task<Response<AccountState>> GetAccountState(int userId, string accountId)
        {
            // For userId 7 and accountId "A1" this requests "accountState?userId=7&accountId=A1".
            return await Get<AccountState>(string.Format("accountState?userId={0}&accountId={1}", userId, accountId));
        }

        public async Task<Response<List<Execution>>> GetExecutions(int userId, string accountId, string instrument, int maxCount)
        {
            // Differs from GetOrderHistory only by the extra instrument key; both use the trading
            // path with maxCount.
            return await Get<List<Execution>>(string.Format("trading?userId={0}&accountId={1}&instrument={2}&maxCount={3}", userId, accountId, instrument, maxCount));
        }

        public async Task<Response<List<Instrument>>> GetInstruments(int userId, string accountId)
        {
            return await Get<List<Instrument>>(string.Format("instruments?userId={0}&accountId={1}", userId, accountId));
        }

        public async Task<Response<List<InstrumentItem>>> GetAllInstruments()
        {
            return await Get<List<InstrumentItem>>("allInstruments");
        }

        public async Task<Response<List<Order>>> GetOrderHistory(int userId, string accountId, int maxCount)
        {
            return await Get<List<Order>>(string.Format("trading?userId={0}&accountId={1}&maxCount={2}", userId, accountId, maxCount));
        }

        public async Task<Response<List<Order>>> GetOrders(int userId, string accountId)
        {
            return await Get<List<Order>>(string.Format("orders?userId={0}&accountId={1}", userId, accountId));
        }

        public async Task<Response<string>> CreateOrder(int userId, string accountId, CreateOrderRequest order)
        {
            // The request object is passed to Post as the body, while user and account go in the
            // query; the response is typed as a plain string.
            return await Post<string, CreateOrderRequest>(string.Format("trading?userId={0}&accountId={1}", userId, accountId), order);
        }

        public async Task<Response<string>> EditOrder(int userId, string accountId, string orderId, EditOrderRequest order)
        {
            return await Put<string, EditOrderRequest>(string.Format("trading?userId={0}&accountId={1}&orderId={2}", userId, accountId, orderId), order);
        }

        public async Task<Response<string>> DeleteOrder(int userId, string accountId, string orderId)
        {
            return await Delete<string>(string.Format("trading?userId={0}&accountId={1}&orderId={2}", userId, accountId, orderId));
        }

        public async Task<Response<string>> ClosePosition(int userId, string accountId, string positionId)
        {
            // Same Delete call shape as DeleteOrder, but the positionId key in place of orderId
            // selects closing a position.
            return await Delete<string>(string.Format("trading?userId={0}&accountId={1}&positionId={2}", userId, accountId, positionId));
        }

        public async Task<Response<List<Position>>> GetPositions(int userId, string accountId)
        {
            // Positions, like orders and instruments, use their own path rather than "trading".
            return await Get<List<Position>>(string.Format("positions?userId={0}&accountId={1}", userId, accountId));
        }
    }
}
