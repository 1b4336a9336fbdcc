/*
 * Event handlers of the main window: they check and save the data folder, then pass an optional
 * comma-separated symbol list to ExportQuotes on a background task. They also search a symbol tree
 * by prefix and load the chosen symbol's quotes into a virtual-mode grid filtered by a date range.
 * Each tree node's Tag holds an object array of symbol item, symbol type and data type.
 * LoadSelectedSymbol caches that array so RefreshSymbolTree can rebuild the tree and find the
 * symbol again even with no node selected. The grid reads Quotes on demand, so Quotes must be
 * replaced before RowCount changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using MiriRen.Properties;
using MiriRen.Lib;
using MiriRen.Entities;
using MiriRen.Models;
using MiriRen.Services;

namespace MiriRen
{
	/// <summary>
	/// MainForm using MetroForm + MiriRen.Entities
	/// </summary>
	public partial class MainForm : MetroForm
	{
		void SaveSettingsClick(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(Mt4FolderTextBox.Text)) {
				MessageBox.Show("Please select the data folder.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if (!Directory.Exists(Mt4FolderTextBox.Text)) {
				MessageBox.Show("Folder " + Mt4FolderTextBox.Text + " does not exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			string[] symbols = null;
			
			// The folder is saved and the button switched to "Processing" before the platform
			// flags are checked, so a failed platform check still keeps the new folder and
			// gives the button back.
			Settings.Default.MT4DataDir = Mt4FolderTextBox.Text;
			Settings.Default.Save();
			UpdateMt4Button.Enabled = false;
			UpdateMt4Button.Text = "Processing";
			
			// Example: " EURUSD , GBPUSD" gives ["EURUSD", "GBPUSD"]. A blank box leaves symbols
			// null, and null is what ExportQuotes receives.
			if(Mt4SymbolsTextBox.Text.Trim() != string.Empty) {
				symbols = Mt4SymbolsTextBox.Text.Trim().Split(',');
				symbols = symbols.Select(p=>p.Trim()).ToArray();
			}
			if(Settings.Default.UpdateAmiBroker == false && Settings.Default.UpdateMetaStock == false ) {
				
				MessageBox.Show("Please select one of two platform to update",Application.ProductName, MessageBoxButtons.OK,MessageBoxIcon.Error);
				ResetUpdateButton();
				return;
			}
			// ExportQuotes runs on a thread-pool thread, so it must not touch controls directly.
			Task.Run(() => ExportQuotes(symbols));
		}
		void OpenLabelLink(object sender, EventArgs e)
		{
			// The label's Tag supplies the host part of the address. A Win32Exception from
			// Process.Start is swallowed, so a failed launch shows nothing.
			var autoUrl = (string)((Label)sender).Tag;
			if(!string.IsNullOrEmpty(autoUrl))
			{
				try
				{
					Process.Start("http://"+autoUrl+"/about/update");
				}
				catch (System.ComponentModel.Win32Exception) {
				}
			}
		}
		void BrowseMt4Folder(object sender, LinkLabelLinkClickedEventArgs e)
		{
			FolderDialog.SelectedPath = Mt4FolderTextBox.Text;
			if (FolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				Mt4FolderTextBox.Text = FolderDialog.SelectedPath;
			}
		}
		void BrowseDataFolder(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// This handler reads and writes DataFolderTextBox, not Mt4FolderTextBox.
			FolderDialog.SelectedPath = DataFolderTextBox.Text;
			if (FolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				DataFolderTextBox.Text = FolderDialog.SelectedPath;
			}
		}
		/// <summary>
		/// Matching is a case-insensitive prefix test on node text. Each top-level node is tried
		/// first, then its children, and the first hit wins. Example: "eur" matches "EURUSD -
		/// Euro".
		/// </summary>
		void FindNodeBySearch(object sender, EventArgs e)
		{
			foreach (TreeNodeAdv rootNode in symbolTree.Nodes) {
				if (rootNode.Text.ToUpper().IndexOf(SymbolSearchBox.Text.ToUpper()) == 0) {
					symbolTree.SelectedNode = rootNode;
					symbolTree.EnsureVisibleSelectedNode = true;
					return;
				} else {
					// Children are scanned only when a node has any.
					if (rootNode.Nodes.Count > 0) {
						foreach (TreeNodeAdv item in rootNode.Nodes) {
							if (item.Text.ToUpper().IndexOf(SymbolSearchBox.Text.ToUpper()) == 0) {
								symbolTree.EnsureVisibleSelectedNode = true;
								symbolTree.SelectedNode = item;
								return;
							}
						}
					}
				}
			}
		}
		void SearchKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return) {
				FindNodeBySearch(this,new EventArgs());
			}
		}
		void TreeKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return) {
				LoadSelectedSymbol(sender, e);
			}
		}
		void LoadSelectedSymbol(object sender, EventArgs e)
		{
			if (symbolTree.SelectedNode == null) return;
			if (symbolTree.SelectedNode.Tag == null) return;
			// Tag layout comes from PopulateSymbolTree: [SymbolItem, SymbolType, DataType].
			var args = (object[])symbolTree.SelectedNode.Tag;
			var symbol = (SymbolItem)args[0];
			var type = (SymbolType)args[1];
			var dataType = (DataType)args[2];
			CachedArguments = args;
			LoadQuotes(symbol.Symbol, type, dataType);
		}
		void RefreshSymbolTree(object sender, EventArgs e)
		{
			object[] tag = null;
			if (symbolTree.SelectedNode == null) {
				tag = CachedArguments;
			} else {
				tag = (object[])symbolTree.SelectedNode.Tag;
			}
			if (tag == null) return;

			var symbol = (SymbolItem)tag[0];
			var type = (SymbolType)tag[1];
			var dataType = (DataType)tag[2];

			// The tree is rebuilt for the same type and data type before the symbol is searched
			// for again.
			PopulateSymbolTree(type, dataType);

			int index = 0;
			for (index = 0; index < symbolTree.Nodes.Count; index++) {
				tag = (object[])symbolTree.Nodes[index].Tag;
				// tag[0] is typed object, so == compares references. A match therefore needs
				// FindSymbolItems to return the same SymbolItem instances.
				if (tag[0] == symbol) {
					symbolTree.SelectedNode = symbolTree.Nodes[index];
					break;
				}
			}
		}
		void PopulateSymbolTree(SymbolType symbolType,  DataType dataType)
		{
			var symbols = FindSymbolItems(symbolType.Name);
			symbolTree.Nodes.Clear();
			foreach (var item in symbols){
				TreeNodeAdv node = new TreeNodeAdv(item.Code + " - " + item.Name);
				node.Tag = (new object[] { item, symbolType, dataType });
				symbolTree.Nodes.Add(node);
			}
		}
		/// <summary>
		/// The grid raises this for each visible cell. Rows past the end of Quotes get null.
		/// </summary>
		void QuoteCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			string dateFormat = "MM-dd-yyyy";
			// This placeholder text stays only for column indexes outside 0–7.
			e.Value = string.Concat(new object[] { "Row ", e.RowIndex, ", Column ", e.ColumnIndex });
			if (e.RowIndex >= Quotes.Count) {
				e.Value = null; return;
			}
			var quote = Quotes[e.RowIndex];
			switch (e.ColumnIndex)
			{
				case 0:
					// Date is an int in yyyyMMdd form. ParseExact throws if it is not a valid
					// eight-digit date.
					DateTime d = DateTime.ParseExact(quote.Date.ToString(), "yyyyMMdd", null);
					e.Value = d.ToString(dateFormat);
					break;
				case 1:
					// Time is an int of hhmmss with its leading zero dropped. Example: 93000 is
					// padded to "093000" and shown as 09:30:00.
					var ts = TimeSpan.ParseExact(quote.Time.ToString().PadLeft(6, '0'), "hhmmss", null);
					e.Value = ts.ToString();
					break;
				case 2:
					e.Value = quote.Open.ToString("f5");
					break;
				case 3:
					e.Value = quote.High.ToString("f5");
					break;
				case 4:
					e.Value = quote.Low.ToString("f5");
					break;
				case 5:
					e.Value = quote.Close.ToString("f5");
					break;
				case 6:
					e.Value = quote.Volume.ToString("f2");
					break;
				case 7:
					e.Value = quote.OpenInt.ToString();
					break;
				default:
					break;
			}
		}
		void LoadQuotes(string symbol, SymbolType type, DataType period)
		{
			List<Quote> quotes = null;
			string format ;
			// When both platform flags are set, AmiBroker data is used.
			if (Settings.Default.UpdateAmiBroker == true ) {
				quotes = new AmiDataManager(Path.Combine(dataFolder, "history")).GetQuotes(symbol, type.Name, period, 65000);
			} else if (Settings.Default.UpdateMetaStock == true ) {
				quotes = new MLDataReader(Path.Combine(dataFolder, "upd_intraday")).GetQuotes(symbol, type, period);
			}
			// Quotes and the grid are emptied before the no-data check, so an early return leaves
			// an empty grid and not stale rows.
			Quotes = new List<Quote>();
			
			QuoteGrid.Rows.Clear();
			
			this.QuoteGrid.RowCount = 0;
			
			if (quotes == null || quotes.Count == 0 ) {
				MessageBox.Show(string.Format("{0} has no history data.", symbol), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			try {
				format = "MM-dd-yyyy";
				DateTime startTime, endTime;
				// Both boxes must parse as MM-dd-yyyy. If either fails, the grid stays empty.
				if (DateTime.TryParseExact(FromDateBox.Text, format, null, DateTimeStyles.None, out startTime) == false
				    || DateTime.TryParseExact(ToDateBox.Text, format, null, DateTimeStyles.None, out endTime) == false)
				{
					MessageBox.Show("Invalid date format.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// yyyyMMdd integers sort in date order, so a numeric comparison with inclusive
				// bounds filters by date.
				int fromDate = int.Parse(startTime.ToString("yyyyMMdd"));
				int toDate = Convert.ToInt32(endTime.ToString("yyyyMMdd"));
				quotes = quotes.Where(q=>q.Date >= fromDate && q.Date <= toDate).ToList(); 
				
				// Quotes is set before RowCount so the value callbacks read the filtered list.
				Quotes = quotes;
				QuoteGrid.RowCount = quotes.Count;
			} catch (Exception exc) {
				MessageBox.Show(exc.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		
		void ReloadData()
		{
			// Reloading is passed entirely to StartWorkerThreads.
			StartWorkerThreads();
		}
	}
}
