using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Resources;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using MiriRen;
using MiriRen.Entities;
using MiriRen.Lib;

namespace Helpers
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal sealed class ResourceStrings
    {
        private static ResourceManager resourceManager;
        private static CultureInfo culture;

        [SecuritySafeCritical]
        static ResourceStrings()
        {
            MiriRen.AddPhoneNumberForm.InitializeResolver();
        }

        internal ResourceStrings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return ResourceStrings.culture;
            }
            set
            {
                ResourceStrings.culture = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ResourceStrings.resourceManager == null)
                {
                    ResourceStrings.resourceManager = new System.Resources.ResourceManager("Ⴐ.Ⴓ", FormHelper.GetAssembly(MiriRen.QueuedQuoteItem.ResolveType(typeof(ResourceStrings).TypeHandle, 393, 423), 488, 406));
                }
                return ResourceStrings.resourceManager;
            }
        }

        internal static void SetControlFont(Control control, Font value, int key, int key2)
        {
            while ((key2 ^ key) != 88)
            {
            }
            control.Font = value;
        }

        internal static void SetControlSize(Control control, Size value, int key, int key2)
        {
            while ((key2 ^ key) != 39)
            {
            }
            control.Size = value;
        }

        internal static ListView.ListViewItemCollection GetListViewItems(ListView listView, int key, int key2)
        {
            while ((key2 ^ key) != 51)
            {
            }
            return listView.Items;
        }

        internal static DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, int key, int key2)
        {
            while ((key2 ^ key) != 98)
            {
            }
            return MessageBox.Show(text, caption, buttons);
        }

        internal static string GetTempFilePath(int key, int key2)
        {
            while ((key2 ^ key) != 98)
            {
            }
            return Path.GetTempFileName();
        }

        internal static bool HasEodSymbol(SymbolType symbolType, int key, int key2)
        {
            while ((key2 ^ key) != 98)
            {
            }
            return symbolType.HasEOD;
        }

        internal static void CopyFile(string sourceFileName, string destFileName, bool overwrite, int key, int key2)
        {
            while ((key2 ^ key) != 90)
            {
            }
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        internal static void SetControlError(ErrorProvider errorProvider, Control control, string value, int key, int key2)
        {
            while ((key2 ^ key) != 96)
            {
            }
            errorProvider.SetError(control, value);
        }

        internal static string ConcatToString(object first, object second, int key, int key2)
        {
            while ((key2 ^ key) != 100)
            {
            }
            return string.Concat(first, second);
        }

        internal static AppDomain GetCurrentDomain(int key, int key2)
        {
            int selector = key2 ^ key;
            while (selector != 74 && selector != 75)
            {
            }
            return AppDomain.CurrentDomain;
        }

        internal static bool DeleteSymbolFromWriter(MLDataWriter writer, string marketSymbol, SymbolType marketSymbolType, DataType dataType, int key, int key2)
        {
            while ((key2 ^ key) != 46)
            {
            }
            return writer.DeleteSymbol(marketSymbol, marketSymbolType, dataType);
        }

        internal static float ParseFloat(string value, int key, int key2)
        {
            while ((key2 ^ key) != 46)
            {
            }
            return Convert.ToSingle(value);
        }

        internal static void SetAutomaticDecompression(HttpClientHandler handler, DecompressionMethods value, int key, int key2)
        {
            while ((key2 ^ key) != 122)
            {
            }
            handler.AutomaticDecompression = value;
        }

        internal static int ParseInt(string value, int key, int key2)
        {
            while ((key2 ^ key) != 34)
            {
            }
            return Convert.ToInt32(value);
        }

        internal static bool IsTrialRequestSucceeded(RequestTrialResult result, int key, int key2)
        {
            while ((key2 ^ key) != 122)
            {
            }
            return result.Succeeded;
        }

        internal static void AddReconnectingHandler(Connection connection, Action handler, int key, int key2)
        {
            while ((key2 ^ key) != 123)
            {
            }
            connection.Reconnecting += handler;
        }

        internal static IDisposable OnHubEvent(IHubProxy proxy, string eventName, Action handler, int key, int key2)
        {
            while ((key2 ^ key) != 65)
            {
            }
            return proxy.On(eventName, handler);
        }

        internal static string SerializeToJson(object value, int key, int key2)
        {
            int selector = key2 ^ key;
            while (selector != 122 && selector != 123)
            {
            }
            if (selector == 122)
            {
                return JsonConvert.SerializeObject(value);
            }
            return value.ToString();
        }

        internal static Microsoft.AspNet.SignalR.Client.ConnectionState GetNewConnectionState(StateChange stateChange, int key, int key2)
        {
            while ((key2 ^ key) != 103)
            {
            }
            return stateChange.NewState;
        }

        internal static void SetSymbolName(SymbolItem symbol, string value, int key, int key2)
        {
            int selector = key2 ^ key;
            while (selector != 4 && selector != 5)
            {
            }
            if (selector == 5)
            {
                symbol.Name = value;
            }
            else
            {
                symbol.ICBIndustry = value;
            }
        }

        internal static void ShowControl(Control control, int key, int key2)
        {
            while ((key2 ^ key) != 45)
            {
            }
            control.Show();
        }

        internal static TreeNodeAdvCollection GetTreeNodes(TreeViewAdv treeView, int key, int key2)
        {
            while ((key2 ^ key) != 116)
            {
            }
            return treeView.Nodes;
        }

        internal static DataGridViewRowCollection GetGridRows(DataGridView grid, int key, int key2)
        {
            while ((key2 ^ key) != 67)
            {
            }
            return grid.Rows;
        }

        internal static void StartThread(Thread thread, int key, int key2)
        {
            while ((key2 ^ key) != 22)
            {
            }
            thread.Start();
        }

        internal static void SetTabImage(TabPageAdv tabPage, Image value, int key, int key2)
        {
            while ((key2 ^ key) != 3)
            {
            }
            tabPage.Image = value;
        }

        internal static void AddToolStripItems(ToolStripItemCollection toolStripItemCollection, ToolStripItem[] items, int key, int key2)
        {
            while ((key2 ^ key) != 86)
            {
            }
            toolStripItemCollection.AddRange(items);
        }

        internal static void SetSplitterDistance(SplitContainer splitContainer, int value, int key, int key2)
        {
            while ((key2 ^ key) != 12)
            {
            }
            splitContainer.SplitterDistance = value;
        }

        internal static void SetScrollSize(ScrollControl scrollControl, Size value, int key, int key2)
        {
            while ((key2 ^ key) != 75)
            {
            }
            scrollControl.Size = value;
        }

        internal static void SetScrollTabIndex(ScrollControl scrollControl, int value, int key, int key2)
        {
            while ((key2 ^ key) != 24)
            {
            }
            scrollControl.TabIndex = value;
        }
    }
}
