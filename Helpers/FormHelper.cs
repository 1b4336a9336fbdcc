/*
 * Wraps single Windows Forms, framework and Syncfusion calls in static methods that each take two
 * extra integers, key1 and key2. Most of these methods pass their other arguments straight through
 * to one property, indexer or method. RunStartup, SetSymbolOrType and SetBandFrozenOrVisible
 * instead branch on key2 XOR key1 to choose what they do. Each instance separately holds an index,
 * a name and a value text.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Forms;
using MiriRen.Entities;
using Syncfusion.Windows.Forms.Tools;

namespace Helpers
{
	internal sealed class FormHelper
	{
		private int index;

		private string name;

		private string valueText;

		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string Value
		{
			get
			{
				return this.valueText;
			}
			set
			{
				this.valueText = value;
			}
		}

		public FormHelper()
		{
		}

		/// <summary>
		/// The runtime runs this once, before the first static call or instance creation, so
		/// InitializeResolver always completes before any helper below executes.
		/// </summary>
		[SecuritySafeCritical]
		static FormHelper()
		{
			MiriRen.AddPhoneNumberForm.InitializeResolver();
		}

		internal static DialogResult RunDialog(CommonDialog dialog, int key1, int key2)
		{
			return dialog.ShowDialog();
		}

		internal static void SetLinkTabStop(LinkLabel link, bool tabStop, int key1, int key2)
		{
			link.TabStop = tabStop;
		}

		internal static void RunStartup(int key1, int key2)
		{
			// Start-up ends here only when key2 XOR key1 is exactly 127, e.g. key1 = 3, key2 =
			// 124; any other pair enables visual styles, which has to happen before the first
			// window is created to take effect.
			if ((key2 ^ key1) == 127)
			{
				Application.Exit();
				return;
			}
			Application.EnableVisualStyles();
		}

		internal static AsyncVoidMethodBuilder CreateAsyncVoidBuilder(int key1, int key2)
		{
			return AsyncVoidMethodBuilder.Create();
		}

		/// <summary>
		/// Application.SetCompatibleTextRenderingDefault throws once any window has been created,
		/// so this belongs at start-up before forms are made.
		/// </summary>
		internal static void SetTextRenderingCompatibility(bool compatible, int key1, int key2)
		{
			Application.SetCompatibleTextRenderingDefault(compatible);
		}

		internal static Assembly GetAssembly(Type type, int key1, int key2)
		{
			return type.Assembly;
		}

		internal static object GetResourceObject(ResourceManager resourceManager, string name, CultureInfo culture, int key1, int key2)
		{
			return resourceManager.GetObject(name, culture);
		}

		internal static bool IsEarlierThan(DateTime first, DateTime second, int key1, int key2)
		{
			return first < second;
		}

		internal static void SetFormDialogResult(Form form, DialogResult result, int key1, int key2)
		{
			form.DialogResult = result;
		}

		internal static object GetSettingValue(SettingsBase settings, string propertyName, int key1, int key2)
		{
			// The settings indexer throws SettingsPropertyNotFoundException when propertyName is
			// not a defined setting.
			return settings[propertyName];
		}

		/// <summary>
		/// Taken by ref because AsyncTaskMethodBuilder is a struct; a copy would fault the copy's
		/// task instead of the caller's.
		/// </summary>
		internal static void SetBuilderException(ref AsyncTaskMethodBuilder builder, Exception exception, int key1, int key2)
		{
			builder.SetException(exception);
		}

		internal static ToolStripDropDown GetDropDown(ToolStripDropDownItem item, int key1, int key2)
		{
			return item.DropDown;
		}

		/// <summary>
		/// Stream.Write throws when offset plus count runs past the end of buffer.
		/// </summary>
		internal static void WriteBytes(Stream stream, byte[] buffer, int offset, int count, int key1, int key2)
		{
			stream.Write(buffer, offset, count);
		}

		internal static void SetFileName(ProcessStartInfo startInfo, string fileName, int key1, int key2)
		{
			startInfo.FileName = fileName;
		}

		internal static void SetBalloonTipText(NotifyIcon notifyIcon, string text, int key1, int key2)
		{
			notifyIcon.BalloonTipText = text;
		}

		internal static void SetSymbolOrType(SymbolItem item, string text, int key1, int key2)
		{
			// A key2 XOR key1 of 90 writes the text to Type, e.g. key1 = 10, key2 = 80; every
			// other pair writes it to Symbol and leaves Type unchanged.
			if ((key2 ^ key1) == 90)
			{
				item.Type = text;
				return;
			}
			item.Symbol = text;
		}

		internal static void AddTextChangedHandler(Control control, EventHandler handler, int key1, int key2)
		{
			control.TextChanged += handler;
		}

		internal static object GetNodeTag(TreeNodeAdv node, int key1, int key2)
		{
			return node.Tag;
		}

		internal static int GetRowIndex(DataGridViewCellValueEventArgs args, int key1, int key2)
		{
			return args.RowIndex;
		}

		internal static void SetCellValue(DataGridViewCellValueEventArgs args, object value, int key1, int key2)
		{
			args.Value = value;
		}

		internal static bool IsChecked(RadioButton radioButton, int key1, int key2)
		{
			return radioButton.Checked;
		}

		internal static void SetBandFrozenOrVisible(DataGridViewBand band, bool flag, int key1, int key2)
		{
			// A key2 XOR key1 of 68 sets Visible, e.g. key1 = 4, key2 = 64; otherwise the flag
			// goes to Frozen.
			if ((key2 ^ key1) == 68)
			{
				band.Visible = flag;
				return;
			}
			band.Frozen = flag;
		}

		internal static void SetDefaultCellStyle(DataGridViewBand band, DataGridViewCellStyle style, int key1, int key2)
		{
			band.DefaultCellStyle = style;
		}

		internal static void SetImageScalingSize(ToolStrip toolStrip, Size size, int key1, int key2)
		{
			toolStrip.ImageScalingSize = size;
		}

		internal static void SetTabStyle(TabControlAdv tabControl, Type tabStyle, int key1, int key2)
		{
			tabControl.TabStyle = tabStyle;
		}

		internal static void SetThemesEnabled(TabControlAdv tabControl, bool enabled, int key1, int key2)
		{
			tabControl.ThemesEnabled = enabled;
		}

		internal static Color GetHighlightColor(int key1, int key2)
		{
			return SystemColors.Highlight;
		}

		internal static void SetTextBoxStyle(TextBoxExt textBox, TextBoxExt.theme style, int key1, int key2)
		{
			textBox.Style = style;
		}

		internal static char GetCharAt(string text, int index, int key1, int key2)
		{
			// Throws IndexOutOfRangeException when index is negative or not less than text.Length.
			return text[index];
		}
	}
}
