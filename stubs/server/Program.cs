// Stand-in for the vendor's server. It serves what the MiriRen program, its AmiBroker plug-in and
// TelriDex.Api.Client call: sign-in and the licence answers (always the free level; trials are
// refused), the token endpoint, market data, the SignalR hubs QuoteHub and RealtimeHub, the trading
// API, and the update and download files. Every answer is computed from the request and from the
// data the stand-in ships beside it (data.json and the folder files/); a timer moves the last
// quotes every few seconds and pushes them on the hubs. Nothing here is the vendor's code.
// Run: mono StubServer.exe <port>   (listens on http://127.0.0.1:<port>/ until killed)
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin;
using Microsoft.Owin.Hosting;
using MiriRen.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin;

namespace StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using (Start(port))
            {
                Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>Loads the data and listens on http://127.0.0.1:port/; disposing stops both the listener and the timer.</summary>
        public static IDisposable Start(int port)
        {
            var baseUrl = "http://127.0.0.1:" + port + "/";
            Store.Load(AppDomain.CurrentDomain.BaseDirectory, baseUrl);
            // A stopped host disposes SignalR's resolver, so each start (tests start several in one process) takes a fresh one.
            GlobalHost.DependencyResolver = new DefaultDependencyResolver();
            var web = WebApp.Start(baseUrl, app =>
            {
                app.MapSignalR(new HubConfiguration { EnableDetailedErrors = true });
                app.Run(Handle);
            });
            var timer = new Timer(_ => Live.Move(), null, 3000, 3000);
            return new Stopper { Web = web, Timer = timer };
        }

        class Stopper : IDisposable
        {
            public IDisposable Web;
            public Timer Timer;
            public void Dispose() { Timer.Dispose(); Web.Dispose(); }
        }

        static async Task Handle(IOwinContext c)
        {
            string body;
            using (var reader = new StreamReader(c.Request.Body, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            Reply reply;
            lock (Store.Sync)
            {
                try
                {
                    var result = Route(c, body);
                    reply = result as Reply ?? new Reply { Json = result };
                }
                catch (HttpError e)
                {
                    reply = new Reply { Status = e.Status, Json = new { Message = e.Message } };
                }
                if (reply.Bytes == null)
                {
                    reply.Bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply.Json));
                    reply.Type = "application/json; charset=utf-8";
                }
            }
            var data = reply.Bytes;
            if ((c.Request.Headers["Accept-Encoding"] ?? "").Contains("gzip"))
            {
                var zipped = new MemoryStream();
                using (var gzip = new GZipStream(zipped, CompressionMode.Compress))
                    gzip.Write(data, 0, data.Length);
                data = zipped.ToArray();
                c.Response.Headers["Content-Encoding"] = "gzip";
            }
            c.Response.StatusCode = reply.Status;
            c.Response.ContentType = reply.Type;
            await c.Response.WriteAsync(data);
        }

        static object Route(IOwinContext c, string body)
        {
            var path = c.Request.Path.Value.TrimEnd('/');
            var route = path.ToLowerInvariant();
            if (route == "/connect/token") return Token(Microsoft.Owin.Helpers.WebHelpers.ParseForm(body));
            if (route.StartsWith("/api/account/")) return Account(c, route.Substring(13), body);
            if (route.StartsWith("/api/data/")) return Market.Data(c, route.Substring(10), body);
            if (route.StartsWith("/api/trading/")) return Trading.Api(c, route.Substring(13), body);
            if (route.StartsWith("/software/") || route.StartsWith("/amiplugins/") || route.StartsWith("/amiscripts/")) return File(path.Substring(1));
            throw new HttpError(404, "Not found: " + path);
        }

        /// <summary>Tokens are derived from the user's data, so they stay valid across restarts of the stand-in.</summary>
        public static string TokenOf(string kind, User user)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(kind + "|" + user.Email.ToLowerInvariant() + "|" + user.Password));
                return kind + string.Concat(hash.Take(20).Select(b => b.ToString("x2")));
            }
        }

        public static User UserOf(string kind, string token)
        {
            return Store.Data.Users.FirstOrDefault(u => token != null && TokenOf(kind, u) == token);
        }

        static User SignIn(string email, string password)
        {
            return Store.Data.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase) && u.Password == password);
        }

        // OAuth2 token endpoint (IdentityModel password and refresh grants); the client id is not checked,
        // so it may come in the form or as a basic authorization header.
        static object Token(IFormCollection form)
        {
            User user = null;
            if (form["grant_type"] == "password") user = SignIn(form["username"], form["password"]);
            else if (form["grant_type"] == "refresh_token") user = UserOf("refresh", form["refresh_token"]);
            if (user == null) return new Reply { Status = 400, Json = new { error = "invalid_grant" } };
            return new { access_token = TokenOf("access", user), refresh_token = TokenOf("refresh", user), token_type = "Bearer", expires_in = 3600 };
        }

        static object Account(IOwinContext c, string route, string body)
        {
            if (route == "login")
            {
                var input = JObject.Parse(body);
                var user = SignIn((string)input.GetValue("Email", StringComparison.OrdinalIgnoreCase), (string)input.GetValue("Password", StringComparison.OrdinalIgnoreCase));
                if (user == null) throw new HttpError(400, "Email hoặc mật khẩu không đúng.");
                return new { Succeeded = true, ErrorMessage = (string)null, Token = TokenOf("login", user), SubscribedService = new SubscribedService { Version = 0, ExpiredDate = null } };
            }
            var me = UserOf("login", c.Request.Headers["Authorization"]);
            if (me == null) throw new HttpError(401, "Chưa đăng nhập.");
            var query = c.Request.Query;
            switch (route)
            {
                // The licence server: always the free level, no end date.
                case "getsubscribedservice": return new SubscribedService { Version = 0, ExpiredDate = null };
                case "getmembership": return new { Level = 0, EndDate = (DateTime?)null };
                case "getconnection": return new Connection { MACAddress = me.ConnectionId, UserName = me.Email };
                case "phonenumber": return new PhoneNumberResult { Succeeded = true, PhoneNumber = me.Phone, Confirmed = me.PhoneConfirmed };
                case "addphonenumber":
                    if (string.IsNullOrWhiteSpace(query["phoneNumber"]) || !query["phoneNumber"].All(ch => char.IsDigit(ch) || ch == '+')) return false;
                    me.Phone = query["phoneNumber"];
                    me.PhoneConfirmed = false;
                    me.PhoneCode = new Random().Next(1000, 10000).ToString();
                    Console.WriteLine("SMS to " + me.Phone + ": verification code " + me.PhoneCode);
                    return true;
                case "verifyphonenumber":
                    if (me.Phone == null || me.Phone != query["phoneNumber"] || me.PhoneCode != query["code"]) return false;
                    me.PhoneConfirmed = true;
                    return true;
                case "requesttrial": return new RequestTrialResult { Succeeded = false, ErrorMessage = "Máy chủ bản quyền không cấp bản dùng thử.", EndDate = null };
            }
            throw new HttpError(404, "Not found: account/" + route);
        }

        // Files of files/: version.xml gets this server's address; a .zip is built from the folder of
        // the same name; the x64 downloads are the same files as the others.
        static object File(string relative)
        {
            var local = Path.Combine(Store.Dir, "files", relative);
            if (!System.IO.File.Exists(local) && !Directory.Exists(Path.ChangeExtension(local, null)))
                local = Path.Combine(Store.Dir, "files", relative.Replace("x64/", ""));
            if (System.IO.File.Exists(local))
            {
                var bytes = System.IO.File.ReadAllBytes(local);
                if (local.EndsWith(".xml"))
                    return new Reply { Bytes = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Replace("{base}", Store.BaseUrl)), Type = "text/xml; charset=utf-8" };
                return new Reply { Bytes = bytes, Type = "application/octet-stream" };
            }
            var folder = Path.ChangeExtension(local, null);
            if (local.EndsWith(".zip") && Directory.Exists(folder))
            {
                var zipped = new MemoryStream();
                using (var zip = new ZipArchive(zipped, ZipArchiveMode.Create))
                    foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f))
                        using (var entry = zip.CreateEntry(file.Substring(folder.Length + 1).Replace('\\', '/')).Open())
                        using (var source = System.IO.File.OpenRead(file))
                            source.CopyTo(entry);
                return new Reply { Bytes = zipped.ToArray(), Type = "application/zip" };
            }
            throw new HttpError(404, "Not found: " + relative);
        }
    }

    public class Reply
    {
        public int Status = 200;
        public object Json;
        public byte[] Bytes;
        public string Type;
    }

    public class HttpError : Exception
    {
        public int Status;
        public HttpError(int status, string message) : base(message) { Status = status; }
    }
}
