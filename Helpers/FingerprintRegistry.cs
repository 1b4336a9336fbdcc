/*
 * Joins the first running network adapter's hardware address, an account id and an optional date
 * into one string, encrypts it and writes the result to a subkey of the current user's registry.
 * SaveFingerprint does this work and calls GetMacAddress. The other methods are one-line wrappers
 * over control, grid, process, task, registry and token members.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using IdentityModel.Client;
using MiriRen;
using MiriRen.Models;
using MiriRen.Services;

namespace Helpers
{
	internal sealed class FingerprintRegistry
	{
		public static void SaveFingerprint(int id, DateTime? date)
		{
			string @value = GetMacAddress();
			byte[] byte_ = ResourceStrings.Ⴈ();
			string format = AmiBrokerFolderForm.DecodeStringD(971963394);
			object idValue = id;
			string dateText;
			// With no date, fixed decoded text takes its place, so the string always has all three
			// parts.
			if (date.HasValue)
			{
				DateTime dateValue = date.Value;
				dateText = QueuedQuoteItem.FormatDate(ref dateValue, AmiBrokerFolderForm.DecodeStringC(785570381), 960, 1006);
			}
			else
			{
				dateText = CreateEditIndex.DecodeString(1731071239);
			}
			// The address, id and date text are merged through the decoded format string, then
			// encrypted with the bytes from ResourceStrings.Ⴈ.
			byte[] byte_2 = CommonHelper.EncryptWithRsaReversed(byte_, CommonHelper.FormatString(format, @value, idValue, dateText, 713, 715));
			RegistryKey registryKey = AuthService.OpenOrCreateSubKey(Registry.CurrentUser, AmiBrokerFolderForm.DecodeStringA(1054843993), 322, 326);
			// The value name is always the same, so each call overwrites the value stored before.
			registryKey.SetValue(AmiBrokerFolderForm.DecodeStringD(971963397), (object)byte_2);
			registryKey.Close();
		}

		/// <summary>
		/// Returns the address of the first adapter whose status is Up and stops there. If no
		/// adapter is Up, it returns an empty string.
		/// </summary>
		private static string GetMacAddress()
		{
			string result = string.Empty;
			NetworkInterface[] networkInterfaces = LoginForm.GetNetworkInterfaces(951, 990);
			foreach (NetworkInterface networkInterface in networkInterfaces)
			{
				if (CommonHelper.GetOperationalStatus(networkInterface, 327, 287) == OperationalStatus.Up)
				{
					byte[] addressBytes = LoginInput.GetMacBytes(ApplicationStatus.ReadPhysicalAddress(networkInterface, 710, 735), 165, 245);
					// Each byte is formatted on its own and the pieces are joined with a decoded
					// separator, so six bytes give six pieces and five separators.
					result = LoginResult.ConcatStrings(result, string.Join(AmiBrokerFolderForm.DecodeStringD(971963396), addressBytes.Select(byte_ => AuthService.ToStringWithFormat(ref byte_, CreateEditIndex.DecodeString(1731071236), 21, 94))), 896, 915);
					return result;
				}
			}
			return result;
		}

		internal static string FormatText(string format, object arg, int keyA, int keyB)
		{
			return string.Format(format, arg);
		}

		internal static string TrimText(string text, int keyA, int keyB)
		{
			return text.Trim();
		}

		internal static void SuspendControlLayout(Control control, int keyA, int keyB)
		{
			control.SuspendLayout();
		}

		internal static void SetControlNameOrText(Control control, string value, int keyA, int keyB)
		{
			// The keys choose the property: 0 and 108 XOR to 108 and set Text, while 1 and 108
			// give 109 and set Name.
			if ((keyB ^ keyA) == 108)
			{
				control.Text = value;
			}
			else
			{
				control.Name = value;
			}
		}

		internal static void SetControlPadding(Control control, Padding value, int keyA, int keyB)
		{
			// This uses the same XOR test: a result of 108 sets Padding, and any other result sets
			// Margin.
			if ((keyB ^ keyA) == 108)
			{
				control.Padding = value;
			}
			else
			{
				control.Margin = value;
			}
		}

		internal static void SetIndexId(MiriRen.Lib.CustomIndex index, string id, int keyA, int keyB)
		{
			index.ID = id;
		}

		internal static int GetQuoteDate(MiriRen.Entities.Quote quote, int keyA, int keyB)
		{
			return quote.Date;
		}

		internal static void SetTabVisualStyle(TabPage tabPage, bool value, int keyA, int keyB)
		{
			tabPage.UseVisualStyleBackColor = value;
		}

		internal static bool WaitForProcessExit(Process process, int milliseconds, int keyA, int keyB)
		{
			// Returns false if the process is still running when the wait ends.
			return process.WaitForExit(milliseconds);
		}

		internal static void CloseRegistryKey(RegistryKey registryKey, int keyA, int keyB)
		{
			registryKey.Close();
		}

		internal static string GetRefreshToken(TokenResponse response, int keyA, int keyB)
		{
			return response.RefreshToken;
		}

		internal static void SetControlVisible(Control control, bool value, int keyA, int keyB)
		{
			control.Visible = value;
		}

		internal static DataGridViewCell GetGridCell(DataGridView grid, int columnIndex, int rowIndex, int keyA, int keyB)
		{
			// The indexer takes the column first, then the row.
			return grid[columnIndex, rowIndex];
		}

		internal static void SetMetroScrollBars(Syncfusion.Windows.Forms.ScrollControl control, bool value, int keyA, int keyB)
		{
			control.MetroScrollBars = value;
		}

		internal static void SetRowHeadersVisible(DataGridView grid, bool value, int keyA, int keyB)
		{
			grid.RowHeadersVisible = value;
		}

		internal static void SetColumnFillWeight(DataGridViewColumn column, float value, int keyA, int keyB)
		{
			column.FillWeight = value;
		}

		internal static Task RunAsTask(Action action, int keyA, int keyB)
		{
			// The action runs on the thread pool, and any exception it throws surfaces only
			// through the returned task.
			return Task.Run(action);
		}
	}
}
