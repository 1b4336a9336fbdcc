/*
 * Thin static wrappers over Windows Forms, grid, list, menu, string, threading, network and
 * reflection calls, plus one RSA encryption helper. Each method takes two trailing int codes; only
 * PickColor and NormalizeText read them, choosing a branch by their XOR. EncryptWithRsaReversed
 * chains GetAsciiEncoding with external helpers to build its ciphertext. The static constructor
 * runs the resolver setup before any member is used.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Helpers
{
	internal sealed class CommonHelper
	{
		/// <summary>
		/// Returns null when the external check on text succeeds. Otherwise it encodes text as
		/// ASCII, so non-ASCII characters become '?'. It then encrypts with PKCS#1 v1.5 padding,
		/// which allows at most the key size minus 11 bytes (117 for a 1024-bit key; longer input
		/// throws CryptographicException), and reverses the byte order, so a receiver must reverse
		/// it back before decrypting.
		/// </summary>
		public static byte[] EncryptWithRsaReversed(byte[] publicKey, string text)
		{
			if (MiriRen.LoginForm.IsValidPath(text, 960, 1017))
			{
				return null;
			}
			byte[] data = MiriRen.Services.AuthService.GetBytes(GetAsciiEncoding(713, 715), text, 322, 326);
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				MiriRen.LoginForm.ImportRsaKey(rsa, publicKey, 951, 990);
				return rsa.Encrypt(data, false).Reverse().ToArray();
			}
		}

		[SecuritySafeCritical]
		static CommonHelper()
		{
			MiriRen.AddPhoneNumberForm.InitializeResolver();
		}

		internal static DialogResult ShowMessageBox(string text, string caption, int code1, int code2)
		{
			return MessageBox.Show(text, caption);
		}

		/// <summary>
		/// The builder is a struct, so it is passed by ref; a copy would lose the state machine.
		/// </summary>
		internal static void SetVoidStateMachine(ref AsyncVoidMethodBuilder builder, IAsyncStateMachine stateMachine, int code1, int code2)
		{
			builder.SetStateMachine(stateMachine);
		}

		internal static string ReplaceText(string text, string oldValue, string newValue, int code1, int code2)
		{
			return text.Replace(oldValue, newValue);
		}

		/// <summary>
		/// The lock must have been entered by the calling thread, or Monitor.Exit throws
		/// SynchronizationLockException.
		/// </summary>
		internal static void ExitMonitor(object lockObject, int code1, int code2)
		{
			Monitor.Exit(lockObject);
		}

		/// <summary>
		/// Example: codes 1 and 9 give 1 ^ 9 = 8, so WhiteSmoke; any other XOR gives Brown.
		/// </summary>
		internal static Color PickColor(int code1, int code2)
		{
			if ((code2 ^ code1) == 8)
			{
				return Color.WhiteSmoke;
			}
			return Color.Brown;
		}

		internal static ListViewItem AddListViewItem(ListView.ListViewItemCollection items, ListViewItem item, int code1, int code2)
		{
			return items.Add(item);
		}

		internal static void SetTaskStateMachine(ref AsyncTaskMethodBuilder builder, IAsyncStateMachine stateMachine, int code1, int code2)
		{
			builder.SetStateMachine(stateMachine);
		}

		internal static void SetLabelImeMode(Label label, ImeMode mode, int code1, int code2)
		{
			label.ImeMode = mode;
		}

		/// <summary>
		/// Example: codes 4 and 24 give 28, so the text is only upper-cased; other pairs send it to
		/// the unsigned-text conversion.
		/// </summary>
		internal static string NormalizeText(string text, int code1, int code2)
		{
			if ((code2 ^ code1) == 28)
			{
				return text.ToUpper();
			}
			return MiriRen.Lib.Util.ConvertVietnameseTextToUnsignText(text);
		}

		internal static string ConcatThree(string first, string second, string third, int code1, int code2)
		{
			return first + second + third;
		}

		internal static void SetToolStripFont(ToolStripItem item, Font font, int code1, int code2)
		{
			item.Font = font;
		}

		internal static Encoding GetAsciiEncoding(int code1, int code2)
		{
			return Encoding.ASCII;
		}

		internal static string FormatString(string format, object arg0, object arg1, object arg2, int code1, int code2)
		{
			return string.Format(format, arg0, arg1, arg2);
		}

		internal static OperationalStatus GetOperationalStatus(NetworkInterface networkInterface, int code1, int code2)
		{
			return networkInterface.OperationalStatus;
		}

		internal static Assembly GetCurrentAssembly(int code1, int code2)
		{
			return Assembly.GetExecutingAssembly();
		}

		/// <summary>
		/// Lists only files directly in path, not in subfolders; a missing directory throws
		/// DirectoryNotFoundException.
		/// </summary>
		internal static string[] GetFilePaths(string path, int code1, int code2)
		{
			return Directory.GetFiles(path);
		}

		internal static void ClearRows(DataGridViewRowCollection rows, int code1, int code2)
		{
			rows.Clear();
		}

		internal static void SetCellValue(DataGridViewCell cell, object value, int code1, int code2)
		{
			cell.Value = value;
		}

		internal static void SetColumnAutoSizeMode(DataGridViewColumn column, DataGridViewAutoSizeColumnMode mode, int code1, int code2)
		{
			column.AutoSizeMode = mode;
		}

		internal static void AddKeyDownHandler(Control control, KeyEventHandler handler, int code1, int code2)
		{
			control.KeyDown += handler;
		}

		internal static void SetGridBackgroundColor(DataGridView grid, Color color, int code1, int code2)
		{
			grid.BackgroundColor = color;
		}

		internal static void SetVirtualMode(DataGridView grid, bool virtualMode, int code1, int code2)
		{
			grid.VirtualMode = virtualMode;
		}
	}
}
