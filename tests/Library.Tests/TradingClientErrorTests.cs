/*
 * Tests how TradingClient reports failures: a missing address or token, an HTTP error status that
 * carries the server's JSON message, and a connection that cannot be made.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TelriDex.Api.Client;
using Xunit;

namespace Library.Tests
{
    public class TradingClientErrorTests
    {
        [Fact]
        public async Task NoAddressOrTokenIsAnErrorWithoutARequest()
        {
            // With a token, port 1 on loopback would fail as REQUEST_ERROR_REQUEST_FAILED, so the
            // missing-resource description shows the client stopped before sending anything.
            foreach (var response in new[] { await new TradingClient("http://127.0.0.1:1/", null).GetOrders(1, "A"), await new TradingClient(null, "token").GetOrders(1, "A") })
            {
                Assert.True(response.IsError);
                Assert.Equal(ResponseErrorType.Exception, response.ErrorType);
                Assert.Equal(ClientBase.REQUEST_ERROR_MISSING_RESOURCE, response.ErrorDescription);
            }
        }

        [Fact]
        public async Task HttpErrorCarriesTheServersMessage()
        {
            // Binding port 0 lets the system choose a free port, which is then released for the
            // HttpListener to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // Answers a single request with 404 and a JSON body holding Message, and returns the
            // path with query and the Authorization header it received.
            var serve = Task.Run(() =>
            {
                var context = http.GetContext();
                var body = Encoding.UTF8.GetBytes("{\"Message\":\"Account not found\"}");
                context.Response.StatusCode = 404;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                return context.Request.Url.PathAndQuery + "|" + context.Request.Headers["Authorization"];
            });

            var response = await new TradingClient("http://127.0.0.1:" + port + "/", "abc").GetPositions(7, "A1");
            http.Stop();

            Assert.True(response.IsError);
            Assert.Equal(ResponseErrorType.Http, response.ErrorType);
            Assert.Equal(HttpStatusCode.NotFound, response.HttpStatusCode);
            Assert.Equal("Account not found", response.ErrorDescription);
            // The client sends userId and accountId in the query, and the token after "Bearer:"
            // with no space.
            Assert.Equal("/positions?userId=7&accountId=A1|Bearer:abc", await serve);
        }

        [Fact]
        public async Task AFailedRequestIsAnException()
        {
            // Nothing listens on port 1 on loopback, so the request itself fails rather than
            // getting an HTTP status.
            var response = await new TradingClient("http://127.0.0.1:1/", "abc").GetOrders(1, "A");

            Assert.True(response.IsError);
            Assert.Equal(ResponseErrorType.Exception, response.ErrorType);
            Assert.Equal(ClientBase.REQUEST_ERROR_REQUEST_FAILED, response.ErrorDescription);
        }
    }
}
