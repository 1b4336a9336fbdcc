/*
 * Shows positions in a read-only grid with a close button and a trade button on each row, and
 * raises an event carrying the clicked row's position. LoadPositions keeps the given list in
 * _positions and adds rows in the same order, so the click handler maps a row index straight to a
 * position. Unlike the order grid, the buttons here cannot be hidden.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelriDex.Api.Models.Trading;

namespace AmiBroker.Plugin.Controls.Trading
{
    /// <summary>
    /// A grid of positions; each row has close and trade buttons that raise ClosePositionClick and
    /// TradePositionClick with the row's position.
    /// </summary>
    public class PositionList : UserControl
    {
        public delegate void PositionActionEventHandler(object sender, PositionActionEventArgs e);
        public event PositionActionEventHandler ClosePositionClick;
        public event PositionActionEventHandler TradePositionClick;

        private readonly DataGridView grid;
        private List<Position> _positions = new List<Position>();

        public PositionList()
        {
            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = System.Drawing.Color.White
            };
            grid.Columns.Add("Instrument", "Mã");
            grid.Columns.Add("Side", "Mua/Bán");
            grid.Columns.Add("Qty", "Khối lượng");
            grid.Columns.Add("AvgPrice", "Giá TB");
            grid.Columns.Add("UnrealizedPl", "Lãi/lỗ");
            grid.Columns.Add(new DataGridViewButtonColumn { Name = "Close", HeaderText = "", Text = "Đóng", UseColumnTextForButtonValue = true });
            grid.Columns.Add(new DataGridViewButtonColumn { Name = "Trade", HeaderText = "", Text = "Giao dịch", UseColumnTextForButtonValue = true });
            grid.CellContentClick += grid_CellContentClick;
            Controls.Add(grid);
        }

        public void LoadPositions(string accountId, List<Position> positions)
        {
            // Null becomes an empty list: a failed request shows no rows, and the click handler's
            // count check still works.
            _positions = positions ?? new List<Position>();
            grid.Rows.Clear();
            foreach (var p in _positions)
            {
                // A side other than exactly "buy" shows as "Bán". Quantity, average price and
                // profit use "N0", so they appear rounded to whole units.
                grid.Rows.Add(p.Instrument, p.Side == "buy" ? "Mua" : "Bán", p.Qty.ToString("N0"), p.AvgPrice.ToString("N0"), p.UnrealizedPl.ToString("N0"));
            }
        }

        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header row. Indices beyond the list are ignored, so no event
            // fires without a position.
            if (e.RowIndex < 0 || e.RowIndex >= _positions.Count)
            {
                return;
            }
            var args = new PositionActionEventArgs { Position = _positions[e.RowIndex] };
            // Clicks outside the two button columns fall through without raising an event.
            if (grid.Columns[e.ColumnIndex].Name == "Close")
            {
                ClosePositionClick?.Invoke(this, args);
            }
            else if (grid.Columns[e.ColumnIndex].Name == "Trade")
            {
                TradePositionClick?.Invoke(this, args);
            }
        }
    }
}
