/*
 * Fetches the symbol list and symbol categories from the market service, stores each under
 * syncLock only when it is non-empty, then refreshes folders and symbols and rebuilds the filter
 * drop-down on the UI thread. The drop-down shows a bold heading, one Quote button per category
 * passing the first filter, a separator, a second bold heading and one CFD button per category
 * passing the second filter. Every button carries its category and data type in Tag for
 * OnFolderMenuItemClick.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Services;
using Helpers;

namespace MiriRen
{
    public partial class MainForm : Syncfusion.Windows.Forms.MetroForm
    {
        #region Toolbar Data Async

        private async Task LoadToolbarData()
        {
            // The two requests run one after the other, and either result may be null or empty.
            List<SymbolItem> symbolItems = await MarketService.GetSymbolsAsync();

            // Load symbol types from API
            List<SymbolType> symbolTypes = await MarketService.GetSymbolTypesAsync();

            lock (syncLock)
            {
                // A null or empty result leaves the previously stored list in place rather than
                // clearing it.
                if (symbolItems != null && symbolItems.Count > 0)
                {
                    SymbolItems = symbolItems;
                }

                if (symbolTypes != null && symbolTypes.Count > 0)
                {
                    SymbolTypes = symbolTypes;
                }
            }

            // These run after the lock is released and work from the stored lists, which are the
            // old ones when a fetch came back empty.
            SaveSymbolList();
            RebuildSymbolItems();

            if (symbolTypes != null)
            {
                // Invoke runs the menu build on the UI thread and waits for it; an empty category
                // list yields only the headings and the separator.
                this.Invoke((MethodInvoker)delegate ()
                {
                    BuildToolbarMenus(symbolTypes);
                });
            }
        }

        private void BuildToolbarMenus(List<SymbolType> symbolTypes)
        {
            var dropDown = (ToolStripDropDownMenu)OpenFolderDropDown.DropDown;

            dropDown.ShowImageMargin = false;
            dropDown.ShowCheckMargin = false;
            // Clearing first keeps repeated loads from piling up duplicate buttons.
            OpenFolderDropDown.DropDownItems.Clear();

            var equity = new ToolStripLabel(AmiBrokerFolderForm.DecodeStringB(248887332));
            equity.DisplayStyle = ToolStripItemDisplayStyle.Text;
            equity.Font = new System.Drawing.Font(equity.Font, System.Drawing.FontStyle.Bold);
            OpenFolderDropDown.DropDownItems.Add(equity);

            foreach (var type in symbolTypes.Where(a => ResourceStrings.HasEodSymbol(a, 446, 476)).ToList())
            {
                var button = new ToolStripButton(AmiBrokerFolderForm.DecodeStringC(785570380) + QueuedQuoteItem.GetSymbolName(type, 334, 280));
                button.DisplayStyle = ToolStripItemDisplayStyle.Text;
                // The click handler reads this pair to learn which category and data type were
                // chosen.
                button.Tag = new object[] { type, DataType.Quote };
                button.Click += OnFolderMenuItemClick;

                OpenFolderDropDown.DropDownItems.Add(button);
            }

            var separator = new ToolStripSeparator();
            separator.DisplayStyle = ToolStripItemDisplayStyle.Text;
            OpenFolderDropDown.DropDownItems.Add(separator);

            var status = new ToolStripLabel(AmiBrokerFolderForm.DecodeStringA(1054843992));
            status.DisplayStyle = ToolStripItemDisplayStyle.Text;
            status.Font = new System.Drawing.Font(status.Font, System.Drawing.FontStyle.Bold);
            OpenFolderDropDown.DropDownItems.Add(status);

            // The filters are independent, so one category can get a button in both groups.
            foreach (var type in symbolTypes.Where(a => DecompressingHttpHandler.HasIntradayData(a, 62, 66)).ToList())
            {
                var button = new ToolStripButton(CreateEditIndex.DecodeString(1731071237) + type.Name);
                button.DisplayStyle = ToolStripItemDisplayStyle.Text;
                button.Tag = new object[] { type, DataType.CFD };
                button.Click += OnFolderMenuItemClick;

                OpenFolderDropDown.DropDownItems.Add(button);
            }
        }

        #endregion

        #region Symbol Select

        private async Task LoadMarketData()
        {
            List<SymbolInfo> symbolInfo;

            symbolInfo = await MarketService.GetSymbolInfoAsync();

            // The fetched list replaces SymbolInfos as returned, and only then are the symbols
            // validated and loaded.
            this.SymbolInfos = symbolInfo;
            SaveSymbolInfos();
        }

        #endregion
    }
}
