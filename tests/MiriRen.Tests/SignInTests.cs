using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Win32;
using MiriRen.Models;
using MiriRen.Properties;
using MiriRen.Services;
using Xunit;

namespace MiriRen.Tests
{
    public class SignInTests
    {
        // M2 through the program's own AuthService against the stand-in server: a wrong password is
        // refused with its message; a good one saves the tokens in the settings and in the registry
        // key the AmiBroker plug-in reads.
        [Fact]
        public async Task LoginRefusesAWrongPasswordAndSavesAGoodOne()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var baseUrl = "http://127.0.0.1:" + port + "/";
            using (StubServer.Program.Start(port))
            {
                Settings.Default["ServerBaseUrl"] = baseUrl;
                Settings.Default["ServerBaseApiUrl"] = baseUrl + "api/";
                Settings.Default["TokenEndpoint"] = baseUrl + "connect/token";

                var refused = await AuthService.Login(new LoginInput { Email = "demo@miriren.test", Password = "wrong" });
                Assert.False(refused.Succeeded);
                Assert.False(string.IsNullOrEmpty(refused.ErrorMessage));

                var result = await AuthService.Login(new LoginInput { Email = "demo@miriren.test", Password = "demo123" });
                Assert.True(result.Succeeded, result.ErrorMessage);
                Assert.Equal("demo@miriren.test", Settings.Default.UserName);
                Assert.Equal(result.Token, Settings.Default.Token);
                Assert.False(string.IsNullOrEmpty(Settings.Default.AccessToken));
                using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\TelriDex\MiriRen"))
                {
                    Assert.Equal(result.Token, key.GetValue("Token"));
                    Assert.Equal(Settings.Default.AccessToken, key.GetValue("AccessToken"));
                    Assert.Equal(baseUrl, key.GetValue("ServerBaseUrl"));
                }
            }
        }
    }
}
