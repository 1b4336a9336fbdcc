/*
 * Handles the main window's link clicks. The plug-in link records dataFolder under the MiriRen key
 * in the current user's registry, then asks for a folder, pre-filled from
 * PluginUpdater.ResolveInstallDirectory, and installs the plugin there. The scripts link hands
 * the chosen folder to a ScriptsInstallWorker on a thread-pool task. The account link fetches the
 * current user and, while the password is still the default one, offers a password change.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Syncfusion.Windows.Forms;
using MiriRen.Services;
using MiriRen.Properties;
using Helpers;

namespace MiriRen
{

    public partial class MainForm : MetroForm
    {
        private void HandleInstallPluginLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            var registryKey = AuthService.OpenOrCreateSubKey(Registry.CurrentUser
                , Path.Combine(RegistryConstants.SOFTWARE, RegistryConstants.MIRIREN));

            ApplicationStatus.SetRegistryValue(registryKey, RegistryConstants.AMI_BROKER_FOLDER, dataFolder);
            // The key is closed before any dialog opens, so it is not held open while the user
            // chooses a folder.
            FingerprintRegistry.CloseRegistryKey(registryKey);

            var selectedFolder = PluginUpdater.ResolveInstallDirectory();

            var amiBrokerFolderForm = new AmiBrokerFolderForm { SelectedFolder = selectedFolder };
            if (DialogResult.OK != PluginUpdater.ShowFormDialog(amiBrokerFolderForm))
            {
                return;
            }

            // A confirmed dialog with a null or empty folder installs nothing.
            if (string.IsNullOrEmpty(amiBrokerFolderForm.SelectedFolder))
            {
                return;
            }

            PluginUpdater.InstallPlugin(amiBrokerFolderForm.SelectedFolder);
        }

        private void HandleHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var helpUrl = Settings.Default.HelpUrl;
            AddPhoneNumberForm.StartProcess(helpUrl);
        }

        private void HandleInstallScriptsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var selectedFolder = PluginUpdater.ResolveInstallDirectory();
            var amiBrokerFolderForm = new AmiBrokerFolderForm { SelectedFolder = selectedFolder };

            if (DialogResult.OK != PluginUpdater.ShowFormDialog(amiBrokerFolderForm))
            {
                return;
            }

            if (LoginForm.IsValidPath(amiBrokerFolderForm.SelectedFolder))
            {
                return;
            }

            var worker = new ScriptsInstallWorker { Form = this, Folder = amiBrokerFolderForm.SelectedFolder };
            // The worker runs on the thread pool, so this handler returns at once without waiting
            // for it.
            Task.Run(() => worker.RunAsync());

        }

        /// <summary>
        /// Being async void, the handler returns to the UI at the await, and the dialog appears
        /// only once GetUser completes.
        /// </summary>
        private async void HandleAccountLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var currentUser = await UserClient.GetUser();

            if (currentUser.IsDefaultPassword)
            {
                var password = new ChangePasswordForm();
                var result = PluginUpdater.ShowFormDialog(password);

                if (result == DialogResult.OK)
                {
                    // Confirming the password change closes this main window.
                    this.Close();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Components is released only on an explicit Dispose, not from the finalizer path.
            if (disposing && (Components != null))
            {
                Components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
