using System;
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
    /// <summary>Starts the stand-in server on a free port and points the program's server settings at it.</summary>
    internal static class StandIn
    {
        internal static IDisposable Start(out string baseUrl)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            var server = StubServer.Program.Start(port);
            Settings.Default["ServerBaseUrl"] = baseUrl;
            Settings.Default["ServerBaseApiUrl"] = baseUrl + "api/";
            Settings.Default["DataApiUrl"] = baseUrl + "api/";
            Settings.Default["TokenEndpoint"] = baseUrl + "connect/token";
            Settings.Default["SoftwareVersionUrl"] = baseUrl + "Software/version.xml";
            Settings.Default["AmiPluginsBaseUrl"] = baseUrl + "AmiPlugins/";
            Settings.Default["AmiScriptsUrl"] = baseUrl + "AmiScripts/Formulas.zip";
            return server;
        }
    }

    public class SignInTests
    {
        // Sign-in through the program's own AuthService against the stand-in server: a wrong password is
        // refused with its message; a good one saves the tokens in the settings and in the registry
        // key the AmiBroker plug-in reads.
        [Fact]
        public async Task LoginRefusesAWrongPasswordAndSavesAGoodOne()
        {
            string baseUrl;
            using (StandIn.Start(out baseUrl))
            {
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
