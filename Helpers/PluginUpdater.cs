/*
 * Installs and updates files for an external program. ResolveInstallDirectory reads a per-user
 * registry value and returns its parent folder. InstallPlugin copies bundled files into a chosen
 * folder, while UpdatePluginsAsync and UpdateScriptsAsync download content over HTTP and write it
 * there. Before copying, the install and plugin-update paths find running processes by name, ask a
 * Yes/No question, then kill each process and wait up to 5000 ms for it to exit. The internal
 * helpers at the end each run one framework call only when the XOR of their two integer arguments
 * equals a fixed constant, and otherwise do nothing or return null or a default.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using MiriRen;
using MiriRen.Entities;
using MiriRen.Properties;
using MiriRen.Services;
using Microsoft.Win32;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Helpers
{
	internal sealed class PluginUpdater
	{
		/// <summary>
		/// Returns null when the registry key cannot be opened or the value is absent or empty;
		/// otherwise the value is treated as a path and its parent directory is returned, so a
		/// value naming a file yields the folder that holds it.
		/// </summary>
		public static string ResolveInstallDirectory()
		{
			string result = null;
			RegistryKey registryKey = AuthService.OpenOrCreateSubKey(Registry.CurrentUser, AmiBrokerFolderForm.DecodeStringC(785570372), 327, 322);
			if (registryKey != null)
			{
				result = Program.ReadRegistryValue(registryKey, AmiBrokerFolderForm.DecodeStringC(785570420), 994, 1011) as string;
				FingerprintRegistry.CloseRegistryKey(registryKey, 831, 818);
			}
			// Keeps an empty string away from Directory.GetParent, which throws on it.
			if (!string.IsNullOrEmpty(result))
			{
				result = Directory.GetParent(result).ToString();
			}
			return result;
		}

		/// <summary>
		/// Returns false if the user answers No to closing the running processes, or if any copy
		/// throws; a copy failure shows an error box, and success shows a confirmation box.
		/// </summary>
		public static bool InstallPlugin(string folder)
		{
			bool result;
			string directory = DecompressingHttpHandler.CombinePath(AuthService.GetBaseDirectory(ResourceStrings.GetCurrentDomain(6, 77), 40, 125), AmiBrokerFolderForm.DecodeStringD(971963451), 821, 841);
			Process[] processesByName = QueuedQuoteItem.FindProcessesByName(AmiBrokerFolderForm.DecodeStringC(785570373), 264, 362);
			// A null or empty process list skips the question and the kill loop.
			if (processesByName != null && processesByName.Length != 0)
			{
				if (DialogResult.No == ResourceStrings.ShowMessage(AmiBrokerFolderForm.DecodeStringD(971963450), AmiBrokerFolderForm.DecodeStringD(971963453), MessageBoxButtons.YesNo, 962, 928))
				{
					return false;
				}
				foreach (Process process in processesByName)
				{
					// 611 ^ 593 = 50, which meets KillProcess's check, so the process really is
					// killed here.
					KillProcess(process, 611, 593);
					FingerprintRegistry.WaitForProcessExit(process, 5000, 65, 93);
				}
			}
			try
			{
				// Any exception while listing or copying lands in the catch, so files copied
				// before the failure stay overwritten even though false is returned.
				string[] files = CommonHelper.GetFilePaths(directory, 344, 265);
				for (int j = 0; j < files.Length; j++)
				{
					string file = files[j];
					ResourceStrings.CopyFile(file, DecompressingHttpHandler.CombinePath(folder, UpdateRunner.ExtractFileName(file, 706, 658), 260, 376), true, 254, 164);
				}
				// One more file is copied under a different target name, with overwrite on.
				File.Copy(Path.Combine(directory, CreateEditIndex.DecodeString(1731071281)), Path.Combine(folder, AmiBrokerFolderForm.DecodeStringA(1054844006)), true);
				MessageBox.Show(AmiBrokerFolderForm.DecodeStringD(971963452), AmiBrokerFolderForm.DecodeStringD(971963455));
				result = true;
			}
			catch
			{
				MessageBox.Show(AmiBrokerFolderForm.DecodeStringB(248887335), AmiBrokerFolderForm.DecodeStringB(248887306));
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The download goes to a temporary path first, so a failed download never touches the
		/// destination folder; the temp file is deleted on every return path.
		/// </summary>
		public static async Task<bool> UpdatePluginsAsync(string folder)
		{
			byte[] data = null;
			string tempFile = ResourceStrings.GetTempFilePath(446, 476);
			try
			{
				using (HttpClient client = new HttpClient())
				{
					data = await client.GetByteArrayAsync(DecompressingHttpHandler.CombinePath(Settings.Default.AmiPluginsBaseUrl, AmiBrokerFolderForm.DecodeStringB(248887333), 62, 66));
				}
				if (data != null)
				{
					using (MemoryStream stream = new MemoryStream(data))
					{
						Program.SaveBytesToFile(tempFile, data, 320, 313);
					}
				}
			}
			catch
			{
				File.Delete(tempFile);
				return false;
			}
			Process[] processesByName = QueuedQuoteItem.FindProcessesByName(CreateEditIndex.DecodeString(1731071238), 703, 733);
			if (processesByName != null && processesByName.Length != 0)
			{
				bool proceed = true;
				// The question is routed through the main form so the dialog is shown on that
				// form's thread; the delegate clears the captured proceed flag on No.
				Program.InvokeOnControl(MainForm.Instance, new MethodInvoker(delegate
				{
					if (DialogResult.No == ResourceStrings.ShowMessage(AmiBrokerFolderForm.DecodeStringC(785570382), AmiBrokerFolderForm.DecodeStringC(785570383), MessageBoxButtons.YesNo, 446, 476))
					{
						proceed = false;
					}
				}), 46, 2);
				if (!proceed)
				{
					File.Delete(tempFile);
					return false;
				}
				foreach (Process process in processesByName)
				{
					// 839 ^ 885 also equals 50, so the kill runs.
					KillProcess(process, 839, 885);
					FingerprintRegistry.WaitForProcessExit(process, 5000, 747, 759);
				}
			}
			try
			{
				ResourceStrings.CopyFile(tempFile, DecompressingHttpHandler.CombinePath(folder, AmiBrokerFolderForm.DecodeStringB(248887334), 170, 214), true, 412, 454);
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				File.Delete(tempFile);
			}
		}

		/// <summary>
		/// Returns true even when nothing was extracted, because a null payload or a folder for
		/// which IsValidPath returns true skips extraction; only an exception from the download or
		/// the extraction yields false.
		/// </summary>
		public static async Task<bool> UpdateScriptsAsync(string folder)
		{
			byte[] data = null;
			try
			{
				using (HttpClient client = new HttpClient())
				{
					data = await client.GetByteArrayAsync(Settings.Default.AmiScriptsUrl);
				}
				if (data != null && !LoginForm.IsValidPath(folder, 671, 678))
				{
					string target = DecompressingHttpHandler.CombinePath(folder, AmiBrokerFolderForm.DecodeStringD(971963448), 229, 153);
					using (MemoryStream stream = new MemoryStream(data))
					{
						using (ZipArchive archive = new ZipArchive(stream))
						{
							// Overwrite is true, so this takes the path-checked branch of
							// ExtractArchive.
							ExtractArchive(archive, target, true);
						}
					}
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// With overwrite false the work goes to UpdateRunner.ExtractArchive. With overwrite true,
		/// each entry is resolved to a full path and must lie under the destination; otherwise an
		/// IOException stops the loop, and earlier entries stay written.
		/// </summary>
		public static void ExtractArchive(ZipArchive archive, string destination, bool overwrite)
		{
			if (!overwrite)
			{
				UpdateRunner.ExtractArchive(archive, destination, 117, 97);
				return;
			}
			// The trailing separator makes the prefix test exact: without it, destination C:\data
			// would also accept C:\data2\x.
			string destinationRoot = Path.GetFullPath(destination);
			if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				destinationRoot += Path.DirectorySeparatorChar;
			}
			foreach (ZipArchiveEntry zipArchiveEntry in archive.Entries)
			{
				string entryPath = Path.GetFullPath(DecompressingHttpHandler.CombinePath(destination, Program.GetEntryFullName(zipArchiveEntry, 500, 475), 49, 77));
				if (!entryPath.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
				{
					throw new IOException("Archive entry is outside the destination folder.");
				}
				string directory = LoginForm.GetParentDirectory(entryPath, 836, 822);
				if (!ApplicationStatus.DirectoryExists(directory, 788, 817))
				{
					AuthService.EnsureDirectory(directory, 932, 968);
				}
				// Entries with an empty Name are folder entries, so only their directory is
				// created.
				if (zipArchiveEntry.Name != string.Empty)
				{
					zipArchiveEntry.ExtractToFile(entryPath, true);
				}
			}
		}

		[SecuritySafeCritical]
		static PluginUpdater()
		{
			AddPhoneNumberForm.InitializeResolver();
		}

		/// <summary>
		/// Example: the size is applied only when the pair XORs to 5, such as 1 and 4; any other
		/// pair leaves the form unchanged.
		/// </summary>
		internal static void ApplyClientSize(Form form, Size size, int key1, int key2)
		{
			if ((key2 ^ key1) == 5)
			{
				form.ClientSize = size;
			}
		}

		internal static string GetQuoteSymbol(Quote quote, int key1, int key2)
		{
			if ((key2 ^ key1) == 50)
			{
				return quote.Symbol;
			}
			return null;
		}

		internal static void KillProcess(Process process, int key1, int key2)
		{
			if ((key2 ^ key1) == 50)
			{
				process.Kill();
			}
		}

		/// <summary>
		/// Returns false whenever the keys do not XOR to 122, whatever the assemblies are.
		/// </summary>
		internal static bool AreAssembliesDifferent(Assembly first, Assembly second, int key1, int key2)
		{
			return (key2 ^ key1) == 122 && first != second;
		}

		internal static XmlNode SelectNode(XmlNode node, string xpath, int key1, int key2)
		{
			if ((key2 ^ key1) == 123)
			{
				return node.SelectSingleNode(xpath);
			}
			return null;
		}

		/// <summary>
		/// On a mismatched key pair nothing is written to the stream, and no error is raised.
		/// </summary>
		internal static void SerializeToStream(BinaryFormatter formatter, Stream stream, object graph, int key1, int key2)
		{
			if ((key2 ^ key1) == 53)
			{
				formatter.Serialize(stream, graph);
			}
		}

		internal static DialogResult ShowFormDialog(Form form, int key1, int key2)
		{
			if ((key2 ^ key1) == 79)
			{
				return form.ShowDialog();
			}
			return DialogResult.None;
		}

		internal static HttpMethod GetPostMethod(int key1, int key2)
		{
			if ((key2 ^ key1) == 32)
			{
				return HttpMethod.Post;
			}
			return null;
		}

		/// <summary>
		/// A mismatched key pair yields default(DateTime), which is DateTime.MinValue, instead of
		/// today's date.
		/// </summary>
		internal static DateTime GetToday(int key1, int key2)
		{
			if ((key2 ^ key1) == 38)
			{
				return DateTime.Today;
			}
			return default(DateTime);
		}

		internal static string GetResourceString(ResourceManager manager, string name, int key1, int key2)
		{
			if ((key2 ^ key1) == 91)
			{
				return manager.GetString(name);
			}
			return null;
		}

		internal static void ApplyScrollingBehavior(ScrollControl control, AccelerateScrollingBehavior behavior, int key1, int key2)
		{
			if ((key2 ^ key1) == 96)
			{
				control.AccelerateScrolling = behavior;
			}
		}

		/// <summary>
		/// Returns null unless the keys XOR to 16.
		/// </summary>
		internal static ToolTipAdv GetHelpTextControl(TreeViewAdv treeView, int key1, int key2)
		{
			if ((key2 ^ key1) == 16)
			{
				return treeView.HelpTextControl;
			}
			return null;
		}
	}
}
