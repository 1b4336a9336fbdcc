/*
 * Responses arrive from the base handler already decompressed, and a 401 also clears the session,
 * warns the user on the UI thread and reruns startup before the same response is returned.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using System.IO.Compression;
using System.Threading;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using MiriRen;
using MiriRen.Lib;
using MiriRen.Entities;
using MiriRen.Services;
using System.Windows.Forms;
using MiriRen.Properties;
using System.Reflection;

namespace Helpers
{
    internal sealed class DecompressingHttpHandler : HttpClientHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                AuthService.Logout();
                // Without a main window no warning is shown, but logout and startup still run.
                if (MainForm.Instance != null)
                {
                    // Invoke runs the message box synchronously on the window's UI thread, so this
                    // send does not complete until the user dismisses it.
                    MainForm.Instance.Invoke((MethodInvoker)(() =>
                    {
                        MessageBox.Show(Strings.ErrorMessage_InvalidTokenSession_Msg,
                            Strings.InvalidSession_Title);
                    }));
                }
                FormHelper.RunStartup();
                // Callers still receive the 401 response and must handle it themselves.
                return response;
            }
            return response;
        }

        public DecompressingHttpHandler()
        {
            base.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
        }
    }
}
