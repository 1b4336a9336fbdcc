/*
 * Runs a Windows Forms application as a single instance. Main takes a named mutex, shows a message
 * and exits when another copy already holds it, and otherwise runs the startup steps and the main
 * form. The other static helpers each forward one property access or library call on a control,
 * grid style, file, stream, registry key, zip entry or model object. Two of them choose between
 * two properties by XORing their integer arguments.
 */
using MiriRen;
using MiriRen.Entities;
using Microsoft.Win32;
using Syncfusion.Windows.Forms.Tools;
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Threading;
using System.Windows.Forms;

namespace Helpers
{
    internal static class Program
    {
        [SecuritySafeCritical]
        [STAThread]
        static void Main()
        {
            Mutex mutex = null;
            AddPhoneNumberForm.InitializeResolver();
            try
            {
                bool createdNew;
                // The mutex is created owned by this process. createdNew is true only when the name
                // did not already exist, so false means another running copy created it first.
                mutex = new Mutex(true, AmiBrokerFolderForm.DecodeStringD(971963401), out createdNew);
                if (!createdNew)
                {
                    CommonHelper.ShowMessageBox(AmiBrokerFolderForm.DecodeStringC(785570430), AmiBrokerFolderForm.DecodeStringC(785570431), 393, 415);
                    return;
                }
                FormHelper.RunStartup(488, 406);
                FormHelper.SetTextRenderingCompatibility(false, 512, 570);
                Application.Run(new MainForm());
                // Keeping the mutex reachable until the main form closes stops the garbage
                // collector from finalizing it mid-run, which would release the name and let a
                // second copy start.
                GC.KeepAlive(mutex);
            }
            catch (Exception exception)
            {
                // Any exception from taking the mutex, from startup or from the message loop ends
                // the program after its message is shown.
                MessageBox.Show(exception.Message);
            }
        }

        internal static void AddClickHandler(Control control, EventHandler handler, int num, int num2)
        {
            control.Click += handler;
        }

        internal static string GetDisplayText(SymbolItem item, int num, int num2)
        {
            // For example, num 8 and num2 32 give 40, so the item's Name is shown; any other pair
            // falls back to Symbol.
            if ((num2 ^ num) == 40)
            {
                return item.Name;
            }
            return item.Symbol;
        }

        /// <summary>
        /// The date passed in stays unchanged, because AddDays returns a new value; a fractional
        /// days value moves it by part of a day and a negative one moves it back.
        /// </summary>
        internal static DateTime OffsetDate(ref DateTime date, double days, int num, int num2)
        {
            return date.AddDays(days);
        }

        internal static object InvokeOnControl(Control control, Delegate method, int num, int num2)
        {
            // Control.Invoke runs the delegate synchronously on the thread that owns the control's
            // handle and returns the delegate's result.
            return control.Invoke(method);
        }

        internal static void ApplySymbolTypeFlag(SymbolType symbolType, bool value, int num, int num2)
        {
            // For example, num 2 and num2 120 give 122 and set HasEOD; every other pair sets
            // GroupInAlphabeticalFolders instead.
            if ((num2 ^ num) == 122)
            {
                symbolType.HasEOD = value;
                return;
            }
            symbolType.GroupInAlphabeticalFolders = value;
        }

        internal static void SaveBytesToFile(string path, byte[] bytes, int num, int num2)
        {
            File.WriteAllBytes(path, bytes);
        }

        internal static object ReadRegistryValue(RegistryKey key, string name, int num, int num2)
        {
            return key.GetValue(name);
        }

        /// <summary>
        /// Returns the number of bytes actually read, which can be less than count and is 0 at the
        /// end of the stream.
        /// </summary>
        internal static int ReadBytes(Stream stream, byte[] array, int offset, int count, int num, int num2)
        {
            return stream.Read(array, offset, count);
        }

        internal static string GetEntryFullName(ZipArchiveEntry entry, int num, int num2)
        {
            return entry.FullName;
        }

        /// <summary>
        /// int.Parse throws FormatException on non-numeric text, ArgumentNullException on null and
        /// OverflowException outside the Int32 range.
        /// </summary>
        internal static int ParseInt(string s, int num, int num2)
        {
            return int.Parse(s);
        }

        internal static void SetPhoneNumber(PhoneNumberResult result, string phoneNumber, int num, int num2)
        {
            result.PhoneNumber = phoneNumber;
        }

        /// <summary>
        /// ParseExact requires s to match the format exactly under provider and throws
        /// FormatException otherwise.
        /// </summary>
        internal static TimeSpan ParseTimeSpan(string s, string format, IFormatProvider provider, int num, int num2)
        {
            return TimeSpan.ParseExact(s, format, provider);
        }

        /// <summary>
        /// Background threads do not keep the process alive once the main form closes.
        /// </summary>
        internal static void SetThreadBackground(Thread thread, bool isBackground, int num, int num2)
        {
            thread.IsBackground = isBackground;
        }

        internal static void SetCellFormat(DataGridViewCellStyle cellStyle, string format, int num, int num2)
        {
            cellStyle.Format = format;
        }

        internal static void SetTabBackColor(TabPageAdv tabPage, Color color, int num, int num2)
        {
            tabPage.TabBackColor = color;
        }

        internal static void SetGroupBoxTabStop(System.Windows.Forms.GroupBox groupBox, bool tabStop, int num, int num2)
        {
            groupBox.TabStop = tabStop;
        }

        internal static ToolStripItemCollection GetToolStripItems(ToolStrip toolStrip, int num, int num2)
        {
            return toolStrip.Items;
        }

        internal static void SetTreeViewBorderStyle(TreeViewAdv treeView, System.Windows.Forms.BorderStyle borderStyle, int num, int num2)
        {
            treeView.BorderStyle = borderStyle;
        }
    }
}
