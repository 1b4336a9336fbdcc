/*
 * Locates the target program's install folder from the machine uninstall registry and installs
 * MiriRen add-ons into it. GetAmiBrokerDirectory reads the registry, and IsAmiBrokerInstall only
 * tests that result for null or empty. Each installer takes the chosen folder: InstallDataPlugin
 * copies files shipped beside the executable, InstallAFLPlugin downloads one DLL through a temp
 * file, and InstallScripts downloads a zip and unpacks it with the overwriting ExtractToDirectory.
 * Both plugin installers first look for running processes named Broker and, if the user agrees,
 * kill them before copying.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiriRen.Properties;

namespace MiriRen.Services
{
    class AmiBrokerService
    {
        public static string GetAmiBrokerDirectory()
        {
            string strInstallDir = null;

            string strKeyPath = "";
            // Process bitness picks the key name: a 64-bit process looks for the AmiBroker64_is1
            // entry and a 32-bit one looks for AmiBroker_is1, each in the registry view that
            // process sees.
            if (Environment.Is64BitProcess)
                strKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\AmiBroker64_is1";
            else
                strKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\AmiBroker_is1";
            // OpenSubKey returns null when the key is absent, which leaves strInstallDir null, so
            // the method returns null.
            RegistryKey home = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKeyPath);

            if (home != null)
            {
                // The "as string" cast yields null if the value is missing or is not a string, so
                // such a value is treated the same as no install.
                strInstallDir = home.GetValue("InstallLocation") as string;
                home.Close();
            }

            // GetParent works on the text, so "C:\A\B\" with a trailing separator gives "C:\A\B",
            // while "C:\A\B" without one gives "C:\A". The empty check avoids GetParent throwing
            // on an empty path.
            if (!String.IsNullOrEmpty(strInstallDir))
                strInstallDir = Directory.GetParent(strInstallDir).ToString();
            return strInstallDir;
        }

        /// <summary>
        /// Returns true when the registry lookup yields a non-empty path. It does not check that
        /// the folder exists.
        /// </summary>
        public static bool IsAmiBrokerInstall()
        {
            if (String.IsNullOrEmpty(GetAmiBrokerDirectory())) return false;
            else return true;
        }

        public static bool InstallDataPlugin(string targetDir)
        {
            var pluginRootPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ABPlugins");
            Process[] procs = Process.GetProcessesByName("Broker");
            // If the user answers No, the method returns false before touching any file. Otherwise
            // each Broker process is killed and given up to five seconds to exit.
            if ((procs != null) && (procs.Length > 0))
            {
                if (DialogResult.No == MessageBox.Show("AmiBroker đang chạy. Bạn có muốn tắt AmiBroker và cài đặt plugin MiriRen không?", "Cài đặt", MessageBoxButtons.YesNo)) return false;
                foreach (Process p in procs)
                {
                    p.Kill();
                    p.WaitForExit(5000);
                }
            }

            try
            {
                // GetFiles is not recursive, so only files directly inside ABPlugins land in
                // targetDir. The DLL in the Plugin subfolder is copied separately below into
                // targetDir\Plugins, which must already exist because File.Copy creates no
                // folders.
                var files = Directory.GetFiles(pluginRootPath);
                foreach (var file in files)
                {
                    File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)), true);
                }
                File.Copy(Path.Combine(pluginRootPath, "Plugin/MiriRen.dll"), Path.Combine(targetDir, @"Plugins\MiriRen.dll"), true);
                MessageBox.Show("Đã cài đặt MiriRen© data plugin cho AmiBroker. Bạn hãy mở phần mềm AmiBroker để sử dụng.", "Thành công");
                return true;
            }
            catch
            {
                // Any failure, such as a missing ABPlugins folder or a locked target file, ends in
                // an error box and a return of false. Files copied before the failure stay in
                // place.
                MessageBox.Show("Có lỗi khi cài đặt. Hãy thử lại sau", "Lỗi");
                return false;
            }
        }

        public static async Task<bool> InstallAFLPlugin(string targetDir)
        {
            byte[] pluginData = null;
            // GetTempFileName creates an empty file at once, so every exit path below deletes it.
            var tempFile = Path.GetTempFileName();

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // The DLL path depends on bitness, either x64/TelriDex.dll or TelriDex.dll,
                    // and is appended to the AmiPluginsBaseUrl setting.
                    pluginData = await client.GetByteArrayAsync(Path.Combine(Settings.Default.AmiPluginsBaseUrl, (Environment.Is64BitProcess ? "x64/TelriDex.dll" : "TelriDex.dll")));
                }
                if (pluginData != null)
                {
                    using (var stream = new MemoryStream(pluginData))
                        File.WriteAllBytes(tempFile, pluginData);
                }
            }
            catch
            {
                File.Delete(tempFile);
                return false;
            }

            Process[] procs = Process.GetProcessesByName("Broker");
            if ((procs != null) && (procs.Length > 0))
            {
                bool shutdownAmi = true;
                // After the await this code may run off the UI thread, so the prompt is marshalled
                // to the main form. Invoke blocks until the dialog closes, so shutdownAmi is
                // settled before it is read.
                MainForm.Instance.Invoke((MethodInvoker)(() =>
                {
                    if (DialogResult.No == MessageBox.Show("AmiBroker đang chạy. Bạn có muốn tắt AmiBroker và cài đặt thư viện script MiriRen không?", "Cài đặt", MessageBoxButtons.YesNo)) shutdownAmi = false;
                }));

                if (shutdownAmi)
                {
                    foreach (Process p in procs)
                    {
                        p.Kill();
                        p.WaitForExit(5000);
                    }
                }
                else
                {
                    File.Delete(tempFile);
                    return false;
                }
            }

            try
            {
                File.Copy(tempFile, Path.Combine(targetDir, @"Plugins\TelriDex.dll"), true);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // The temp file is removed whether the copy succeeds or throws.
                File.Delete(tempFile);
            }
        }

        public static async Task<bool> InstallScripts(string targetDir)
        {
            byte[] scriptsData = null;

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Resolution follows URI rules: a base ending in "/dir/" keeps dir in the
                    // result, while a base ending in "/dir" drops it.
                    scriptsData = await client.GetByteArrayAsync(new Uri(new Uri(Settings.Default.AmiScriptsUrl), Environment.Is64BitProcess ? "x64/Formulas.zip" : "Formulas.zip"));
                }
                // An empty targetDir skips extraction but still returns true. Any download or
                // extraction error returns false.
                if ((scriptsData != null) && (!String.IsNullOrEmpty(targetDir)))
                {
                    var destinationDirectory = Path.Combine(targetDir, "Formulas");
                    using (var stream = new MemoryStream(scriptsData))
                    using (var archive = new ZipArchive(stream))
                        ExtractToDirectory(archive, destinationDirectory, true);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static void ExtractToDirectory(ZipArchive archive, string destinationDirectoryName, bool overwrite)
        {
            // Without overwrite, the library extractor is used, and it throws if a destination
            // file already exists.
            if (!overwrite)
            {
                archive.ExtractToDirectory(destinationDirectoryName);
                return;
            }

            // The trailing separator makes the prefix test exact: the root "C:\out\" does not
            // match "C:\outside\a.txt", which a bare "C:\out" would.
            string destinationRoot = Path.GetFullPath(destinationDirectoryName);
            if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                destinationRoot += Path.DirectorySeparatorChar;

            foreach (ZipArchiveEntry file in archive.Entries)
            {
                // An entry whose resolved path leaves the destination root, for example through
                // "..\" segments, aborts the whole extraction with an IOException. Entries already
                // written stay on disk.
                string completeFileName = Path.GetFullPath(Path.Combine(destinationDirectoryName, file.FullName));
                if (!completeFileName.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Archive entry is outside the destination folder.");
                string directory = Path.GetDirectoryName(completeFileName);

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // An entry ending in a slash has an empty Name and stands for a folder, so only
                // its directory is created.
                if (file.Name != String.Empty)
                    file.ExtractToFile(completeFileName, true);
            }
        }
    }
}
