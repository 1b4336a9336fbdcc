/*
 * Shows a list of orders in a read-only grid, one row per order, and turns clicks on a row's
 * button cells into events that carry that row's order. LoadOrders keeps the list it is given in
 * _orders and adds rows in the same order. A row index is therefore also an index into _orders,
 * and the click handler relies on that to find the order. Editable shows or hides both button
 * columns at once.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelriDex.Api.Models.Trading;

namespace AmiBroker.Plugin.Controls.Trading
{
    /// <summary>
    /// A grid of orders; when Editable, each row has edit and cancel buttons that raise
    /// EditOrderClick and CancelOrderClick with the row's order.
    /// </summary>
    public class OrderList : UserControl
    {
        public delegate void OrderActionEventHandler(object sender, OrderActionEventArgs e);
        public event OrderActionEventHandler CancelOrderClick;
        public event OrderActionEventHandler EditOrderClick;

        private readonly DataGridView grid;
        /// <summary>
        /// Holds the orders behind the rows, in row order. Each load replaces it rather than adding
        /// to it. It starts empty, so a click before the first load finds no order and raises
        /// nothing.
        /// </summary>
        private List<Order> _orders = new List<Order>();

        public OrderList()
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
            grid.Columns.Add("Id", "Số hiệu lệnh");
            grid.Columns.Add("Instrument", "Mã");
            grid.Columns.Add("Side", "Mua/Bán");
            grid.Columns.Add("Type", "Loại lệnh");
            grid.Columns.Add("Qty", "Khối lượng");
            grid.Columns.Add("FilledQty", "Đã khớp");
            grid.Columns.Add("LimitPrice", "Giá limit");
            grid.Columns.Add("StopPrice", "Giá stop");
            grid.Columns.Add("AvgPrice", "Giá khớp TB");
            grid.Columns.Add("Status", "Trạng thái");
            grid.Columns.Add(new DataGridViewButtonColumn { Name = "Edit", HeaderText = "", Text = "Sửa", UseColumnTextForButtonValue = true });
            grid.Columns.Add(new DataGridViewButtonColumn { Name = "Cancel", HeaderText = "", Text = "Hủy", UseColumnTextForButtonValue = true });
            grid.CellContentClick += grid_CellContentClick;
            Controls.Add(grid);
        }

        /// <summary>
        /// The getter reads only the Edit column, but the setter always changes both button columns
        /// together, so one column stands for the pair.
        /// </summary>
        public bool Editable
        {
            get { return grid.Columns["Edit"].Visible; }
            set
            {
                grid.Columns["Edit"].Visible = value;
                grid.Columns["Cancel"].Visible = value;
            }
        }

        /// <summary>
        /// Shows the orders of the account; null (a failed request) shows an empty list.
        /// </summary>
        public void LoadOrders(string accountId, List<Order> orders)
        {
            // A null list becomes an empty one, so the grid is cleared and the count check in the
            // click handler needs no null test.
            _orders = orders ?? new List<Order>();
            grid.Rows.Clear();
            foreach (var o in _orders)
            {
                // Any side other than exactly "buy" is shown as "Bán", including an unexpected or
                // differently cased value. Quantities and prices use "N0", so fractional values
                // are rounded in the grid only; the Order objects keep their exact values.
                grid.Rows.Add(o.Id, o.Instrument, o.Side == "buy" ? "Mua" : "Bán", o.Type, o.Qty.ToString("N0"), o.FilledQty.ToString("N0"),
                    o.LimitPrice.ToString("N0"), o.StopPrice.ToString("N0"), o.AvgPrice.ToString("N0"), o.Status);
            }
        }

        private void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with row index -1. The upper bound skips any row that has no
            // order behind it.
            if (e.RowIndex < 0 || e.RowIndex >= _orders.Count)
            {
                return;
            }
            var args = new OrderActionEventArgs { Order = _orders[e.RowIndex] };
            // Clicks on data columns match neither name and raise nothing. Handlers receive the
            // same Order object that is held in _orders, not a copy made for the event.
            if (grid.Columns[e.ColumnIndex].Name == "Edit")
            {
                EditOrderClick?.Invoke(this, args);
            }
            else if (grid.Columns[e.ColumnIndex].Name == "Cancel")
            {
                CancelOrderClick?.Invoke(this, args);
            }
        }
    }
}
