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
                bool flag;
                // The mutex is created owned by this process. The flag is true only when the name
                // did not already exist, so false means another running copy created it first.
                mutex = new Mutex(true, AmiBrokerFolderForm.DecodeStringD(971963401), out flag);
                if (!flag)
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

        internal static void AddClickHandler(Control value, EventHandler value2, int num, int num2)
        {
            value.Click += value2;
        }

        internal static string GetDisplayText(SymbolItem value, int num, int num2)
        {
            // For example, num 8 and num2 32 give 40, so the item's Name is shown; any other pair
            // falls back to Symbol.
            if ((num2 ^ num) == 40)
            {
                return value.Name;
            }
            return value.Symbol;
        }

        /// <summary>
        /// The date passed in stays unchanged, because AddDays returns a new value; a fractional
        /// value2 moves it by part of a day and a negative one moves it back.
        /// </summary>
        internal static DateTime OffsetDate(ref DateTime value, double value2, int num, int num2)
        {
            return value.AddDays(value2);
        }

        internal static object InvokeOnControl(Control value, Delegate value2, int num, int num2)
        {
            // Control.Invoke runs the delegate synchronously on the thread that owns the control's
            // handle and returns the delegate's result.
            return value.Invoke(value2);
        }

        internal static void ApplySymbolTypeFlag(SymbolType value, bool flag, int num, int num2)
        {
            // For example, num 2 and num2 120 give 122 and set HasEOD; every other pair sets
            // GroupInAlphabeticalFolders instead.
            if ((num2 ^ num) == 122)
            {
                value.HasEOD = flag;
                return;
            }
            value.GroupInAlphabeticalFolders = flag;
        }

        internal static void SaveBytesToFile(string value, byte[] value2, int num, int num2)
        {
            File.WriteAllBytes(value, value2);
        }

        internal static object ReadRegistryValue(RegistryKey value, string text, int num, int num2)
        {
            return value.GetValue(text);
        }

        /// <summary>
        /// Returns the number of bytes actually read, which can be less than count and is 0 at the
        /// end of the stream.
        /// </summary>
        internal static int ReadBytes(Stream value, byte[] array, int offset, int count, int num, int num2)
        {
            return value.Read(array, offset, count);
        }

        internal static string GetEntryFullName(ZipArchiveEntry value, int num, int num2)
        {
            return value.FullName;
        }

        /// <summary>
        /// int.Parse throws FormatException on non-numeric text, ArgumentNullException on null and
        /// OverflowException outside the Int32 range.
        /// </summary>
        internal static int ParseInt(string s, int num, int num2)
        {
            return int.Parse(s);
        }

        internal static void SetPhoneNumber(PhoneNumberResult value, string value2, int num, int num2)
        {
            value.PhoneNumber = value2;
        }

        /// <summary>
        /// ParseExact requires s to match the format s2 exactly under ifp and throws
        /// FormatException otherwise.
        /// </summary>
        internal static TimeSpan ParseTimeSpan(string s, string s2, IFormatProvider ifp, int num, int num2)
        {
            return TimeSpan.ParseExact(s, s2, ifp);
        }

        /// <summary>
        /// Background threads do not keep the process alive once the main form closes.
        /// </summary>
        internal static void SetThreadBackground(Thread thread, bool flag, int num, int num2)
        {
            thread.IsBackground = flag;
        }

        internal static void SetCellFormat(DataGridViewCellStyle cellStyle, string format, int num, int num2)
        {
            cellStyle.Format = format;
        }

        internal static void SetTabBackColor(TabPageAdv c, Color c2, int num, int num2)
        {
            c.TabBackColor = c2;
        }

        internal static void SetGroupBoxTabStop(System.Windows.Forms.GroupBox item, bool flag, int num, int num2)
        {
            item.TabStop = flag;
        }

        internal static ToolStripItemCollection GetToolStripItems(ToolStrip toolStrip, int num, int num2)
        {
            return toolStrip.Items;
        }

        internal static void SetTreeViewBorderStyle(TreeViewAdv treeView2, System.Windows.Forms.BorderStyle borderStyle, int num, int num2)
        {
            treeView2.BorderStyle = borderStyle;
        }
    }
}
