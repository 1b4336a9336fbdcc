/*
 * Polls a version XML document every ten minutes on a thread-pool task and offers to download and
 * run a newer installer. Start launches one endless loop and returns at once. Each round reads
 * version, description and url, and compares the version with the SoftwareVersion setting. On a
 * higher number it asks the user, shows an UpdateForm while the file streams to a temp path, then
 * starts that file as a process. Every dialog and form call goes through MainForm.Instance.Invoke,
 * so the main form must exist before Start runs, and the loop waits while each dialog is open.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using MiriRen.Properties;

namespace MiriRen.Services
{
    /// <summary>
    /// Holds the three values read from the version document. Only Version and Url are used by the
    /// update loop.
    /// </summary>
    class SoftwareVersion
    {
        public Int32 Version { get; set; }
        public String Description { get; set; }
        public String Url { get; set; }
    }

    class AutoUpdateService
    {
        public static void Start()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        SoftwareVersion appVersion = null;
                        using (HttpClient httpClient = new HttpClient())
                        using (HttpResponseMessage response = await httpClient.GetAsync(Settings.Default.SoftwareVersionUrl))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                string xmlContent = await response.Content.ReadAsStringAsync();
                                XmlDocument xmlDoc = new XmlDocument();
                                // A null resolver stops the document from fetching external DTDs
                                // or entities while it loads.
                                xmlDoc.XmlResolver = null;
                                xmlDoc.LoadXml(xmlContent);
                                // A missing node makes SelectSingleNode return null, so reading
                                // .Value throws, and a non-numeric version makes Parse throw. Both
                                // land in the outer catch and skip this round.
                                var version = Int32.Parse(xmlDoc.SelectSingleNode("miriren/version/text()").Value);
                                var description = xmlDoc.SelectSingleNode("miriren/description/text()").Value;
                                var url = xmlDoc.SelectSingleNode("miriren/url/text()").Value;

                                appVersion = new SoftwareVersion
                                {
                                    Version = version,
                                    Description = description,
                                    Url = url
                                };
                            }
                        }

                        // Only a strictly higher number prompts: with the setting at 12, a server
                        // version of 12 does nothing and 13 prompts. A declined prompt is not
                        // remembered, so the question returns on a later round.
                        if ((appVersion != null) && (appVersion.Version > Settings.Default.SoftwareVersion))
                        {
                            bool update = false;
                            MainForm.Instance.Invoke((MethodInvoker)(() =>
                            {
                                // A throwaway TopMost owner keeps the message box above other
                                // windows even when the main form is hidden or behind them.
                                using (var owner = new Form() { TopMost = true })
                                    if (DialogResult.Yes == MessageBox.Show(owner, "Hiện đã có phiên bản mới của phần mềm MiriRen. Bạn có muốn tải phiên bản mới ngay bây giờ không?", "Phiên bản mới", MessageBoxButtons.YesNo, MessageBoxIcon.Information)) update = true;
                            }));
                            if (update)
                            {
                                UpdateForm updateForm = null;
                                // GetTempFileName creates the empty target file now, and the
                                // download later replaces its contents through FileMode.Create.
                                var updateFilePath = Path.GetTempFileName();

                                try
                                {
                                    MainForm.Instance.Invoke((MethodInvoker)(() =>
                                    {
                                        updateForm = new UpdateForm();
                                        updateForm.StartPosition = FormStartPosition.CenterScreen;
                                        updateForm.TopMost = true;
                                        updateForm.Show();
                                    }));

                                    bool success = false;

                                    using (HttpClient httpClient = new HttpClient())
                                    using (HttpResponseMessage response = await httpClient.GetAsync(appVersion.Url, HttpCompletionOption.ResponseHeadersRead))
                                    {
                                        if (response.IsSuccessStatusCode)
                                        {
                                            using (Stream contentStream = await response.Content.ReadAsStreamAsync())
                                            using (var fileStream = new FileStream(updateFilePath, FileMode.Create, FileAccess.Write, FileShare.None, 10000, true))
                                                await contentStream.CopyToAsync(fileStream);
                                            success = true;
                                        }
                                    }

                                    // The progress form is closed before the result is acted on,
                                    // on both the success and failure paths inside this try.
                                    MainForm.Instance.Invoke((MethodInvoker)(() =>
                                    {
                                        updateForm.Close();
                                    }));

                                    if (success)
                                    {
                                        // With UseShellExecute false, the downloaded file is
                                        // started directly as an executable. The loop then keeps
                                        // running and polling.
                                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                                        process.StartInfo.FileName = updateFilePath;
                                        process.StartInfo.UseShellExecute = false;
                                        process.Start();
                                        process.Dispose();
                                    }
                                    else
                                    {
                                        MainForm.Instance.Invoke((MethodInvoker)(() =>
                                        {
                                            MessageBox.Show(new Form() { TopMost = true }, "Có lỗi khi tải bản cập nhật của phần mềm.", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }));
                                    }
                                }
                                catch
                                {
                                    // updateForm can still be null here if the failure came before
                                    // the Invoke that creates it.
                                    MainForm.Instance.Invoke((MethodInvoker)(() =>
                                    {
                                        if (updateForm != null) updateForm.Close();
                                        MessageBox.Show(new Form() { TopMost = true }, "Có lỗi khi tải bản cập nhật của phần mềm.", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }));
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    // 600000 ms is ten minutes. The wait also follows any swallowed error, so a
                    // failed check simply retries next round.
                    await Task.Delay(600000);
                }
            });
        }
    }
}
