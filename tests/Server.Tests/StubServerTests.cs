/*
 * Tests the stub server through its HTTP surface: a shared fixture starts it on a free loopback
 * port, and the test gets a password-grant token, then drives TradingClient through creating,
 * listing and cancelling an order. The fixture's Dispose stops the server after the class's tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TelriDex.Api.Client;
using TelriDex.Api.Models.Trading;
using Xunit;

namespace Server.Tests
{
    public class StubServerTests : IClassFixture<StubServerTests.Server>
    {
        public class Server : IDisposable
        {
            public readonly string Url;
            readonly IDisposable running;

            public Server()
            {
                // Binding to port 0 lets the OS choose a free port, which is read back and
                // released so that the stub server can bind it.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                running = StubServer.Program.Start(port);
                Url = "http://127.0.0.1:" + port + "/";
            }

            /// <summary>
            /// Disposing the handle returned by Start stops the server.
            /// </summary>
            public void Dispose() { running.Dispose(); }
        }

        readonly string url;
        readonly HttpClient http = new HttpClient();

        public StubServerTests(Server server) { url = server.Url; }

        [Fact]
        public async Task TradingClientCreatesListsAndCancelsAnOrder()
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", "demo@miriren.test" }, { "password", "demo123" }, { "client_id", "miriren" } });
            // The token endpoint takes a form-encoded password grant and answers with JSON whose
            // access_token the client sends on later calls.
            var token = (string)JObject.Parse(await (await http.PostAsync(url + "connect/token", form)).Content.ReadAsStringAsync())["access_token"];
            var client = new TradingClient(url + "api/trading/", token);
            // Uses the first listed broker user and its first account, so the server must list at
            // least one of each.
            var userId = (await client.GetBrokerUsers()).Data[0].UserId;
            var accountId = (await client.GetAccounts(userId)).Data[0].Id;

            // A buy limit far below the market stays working until it is cancelled.
            var created = await client.CreateOrder(userId, accountId, new CreateOrderRequest { Instrument = "BKA", Qty = 100, Side = "buy", Type = "limit", LimitPrice = 1000 });
            Assert.False(created.IsError, created.ErrorDescription);
            Assert.Equal("working", (await client.GetOrders(userId, accountId)).Data.Single(o => o.Id == created.Data).Status);

            Assert.False((await client.DeleteOrder(userId, accountId, created.Data)).IsError);
            Assert.Equal("cancelled", (await client.GetOrders(userId, accountId)).Data.Single(o => o.Id == created.Data).Status);
            // The order is already cancelled, so a second delete is expected to fail with 400 Bad
            // Request.
            var again = await client.DeleteOrder(userId, accountId, created.Data);
            Assert.Equal(HttpStatusCode.BadRequest, again.HttpStatusCode);
        }
    }
}
