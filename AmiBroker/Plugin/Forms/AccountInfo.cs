/*
 * Shows a broker user's sub-accounts and, for the selected one, its working orders, positions,
 * order history and account state, and runs cancel, edit, close and trade actions against them. On
 * load, a thread-pool task resolves the default user id, its broker user and its accounts, then
 * fills the account combo box on the UI thread and loads the preselected account. LoadAccount and
 * every action handler make their service calls off the UI thread and hand results back through
 * Invoke. After a successful action, RefreshPositions polls positions several times. Order list
 * updates arrive through the static TradingService.OrdersChanged event, which is subscribed on
 * load and removed on closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelriDex.Api.Models.Trading;
using  AmiBroker.Plugin.Controls.Trading;

namespace AmiBroker.Plugin.Forms
{
    public partial class AccountInfo : Form
    {
        /// <summary>
        /// Assigned on the background task in AccountInfo_Load and read inside the Invoke callback
        /// that writes the broker label, so it must be set before that Invoke is queued.
        /// </summary>
        private BrokerUser _defaultBrokerUser = null;
        /// <summary>
        /// Stays null until the accounts request succeeds; LoadAccounts does nothing while it is
        /// null.
        /// </summary>
        private List<Account> _accounts = null;

        /// <summary>
        /// Account to preselect; when null or empty, LoadAccounts falls back to the first account
        /// in the list.
        /// </summary>
        public string AccountId { get; set; }

        public AccountInfo()
        {
            InitializeComponent();
        }

        private void AccountInfo_Load(object sender, EventArgs e)
        {
            // The event is static, so it keeps this form reachable until AccountInfo_FormClosing
            // removes the handler.
            TradingService.OrdersChanged += TradingService_OrdersChanged;
            // Raises SelectedIndexChanged now, but cbAccounts has no data source yet, so that
            // handler's null check skips the history load.
            cbOrderHistoryCount.SelectedIndex = 0; // 10 most recents trades

            Task.Run(async () =>
            {
                TradingService.GetTradingClient();
                int userId = TradingService.GetDefaultUserId();
                // A negative id means no default trading user is set, which goes to the else
                // branch and leaves only a label message.
                if (userId >= 0)
                {
                    var response = await TradingService.GetBrokerUsers(false);
                    // Any failure shows the message and returns, so no accounts are loaded and the
                    // combo box stays empty.
                    if (response.IsError)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            lblBrokerUser.Text = "Không lấy được thông tin tài khoản giao dịch";
                            MessageBox.Show(response.ErrorDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        return;
                    }
                    var brokerUsers = response.Data;

                    // Expects at most one broker user with this id; SingleOrDefault throws on
                    // duplicates, and no match takes the else branch.
                    _defaultBrokerUser = brokerUsers.SingleOrDefault(u => u.UserId == userId);
                    if (_defaultBrokerUser != null)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            lblBrokerUser.Text = string.Format("Tài khoản {0} - {1}", _defaultBrokerUser.UserName, _defaultBrokerUser.BrokerId);
                        }));

                        var resAccounts = await TradingService.GetAccounts(userId, false);
                        if (resAccounts.IsError)
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                MessageBox.Show(resAccounts.ErrorDescription, "Error");
                            }));
                            return;
                        }
                        _accounts = resAccounts.Data;

                        // LoadAccounts binds the combo box, so it must run on the UI thread after
                        // _accounts is set.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            LoadAccounts();
                        }));
                    }
                    else
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            lblBrokerUser.Text = "Không lấy được thông tin tài khoản giao dịch";
                        }));
                    }
                }
                else // user id lower than 0
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        lblBrokerUser.Text = "Chưa đặt tài khoản giao dịch";
                    }));
                }
            });
        }

        /// <summary>
        /// May be raised from any thread, so the whole body runs through Invoke. Updates for
        /// accounts other than the one currently selected are ignored.
        /// </summary>
        private void TradingService_OrdersChanged(object sender, OrdersChangedEventArgs e)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                var currentAccountId = (string)cbAccounts.SelectedValue;
                if (e.AccountId == currentAccountId)
                {
                    orderList.LoadOrders(currentAccountId, e.NewOrders);
                }
            }));
        }

        /// <summary>
        /// Chooses the account to select (AccountId first, otherwise the first account, otherwise
        /// none), binds the list, then loads that account.
        /// </summary>
        private void LoadAccounts()
        {
            if (_accounts != null)
            {
                string selectValue = null;
                if (!string.IsNullOrEmpty(AccountId))
                {
                    selectValue = AccountId;
                }
                else if (_accounts.Count > 0)
                {
                    selectValue = _accounts[0].Id;
                }

                var source = _accounts.Select(a => new { Id = a.Id, Name = string.Format("{0} - {1}", a.Id, a.Name) }).ToList();
                cbAccounts.DataSource = source;
                cbAccounts.DropDownWidth = GetDropDownWidth(cbAccounts);
                if (selectValue != null)
                {
                    cbAccounts.SelectedValue = selectValue;
                }
                // The handler is attached only after SelectedValue is set above, so the initial
                // selection does not fire it and the account is loaded once, by the call below.
                cbAccounts.SelectedValueChanged += cbAccounts_SelectedValueChanged;

                if (!string.IsNullOrEmpty(selectValue))
                {
                    LoadAccount(selectValue);
                }
            }
        }

        /// <summary>
        /// Runs the four loads one after another on a thread-pool task. Each one pushes its own
        /// result to its control through Invoke.
        /// </summary>
        private void LoadAccount(string accountId)
        {
            // Read here, on the UI thread that calls LoadAccount, not on the task below.
            int count = int.Parse(cbOrderHistoryCount.Text);
            Task.Run(async () =>
            {
                TradingService.GetTradingClient();
                int userId = TradingService.GetDefaultUserId();

                // Lệnh
                LoadOrders(userId, accountId);
                // Thông tin tiểu khoản
                await LoadAccountState(userId, accountId);
                // Vị thế
                await LoadPositions(userId, accountId);
                // Lịch sử lệnh
                await LoadOrderHistory(userId, accountId, count);
            });
        }

        /// <summary>
        /// Returns the pixel width of the widest item text in the combo box's font, or 0 when there
        /// are no items. For example, items measuring 140 and 210 give 210.
        /// </summary>
        private int GetDropDownWidth(ComboBox combo)
        {
            int maxWidth = 0;
            int width = 0;
            foreach (var item in combo.Items)
            {
                width = TextRenderer.MeasureText(combo.GetItemText(item), combo.Font).Width;
                if (width > maxWidth)
                {
                    maxWidth = width;
                }
            }
            return maxWidth;
        }

        /// <summary>
        /// Clears the positions, orders and history lists before the reload so the previous
        /// account's rows are not shown while the new data is fetched.
        /// </summary>
        private void cbAccounts_SelectedValueChanged(object sender, EventArgs e)
        {
            var accountId = (string)cbAccounts.SelectedValue;
            positionList.LoadPositions(accountId, new List<Position>());
            orderList.LoadOrders(accountId, new List<Order>());
            orderHistoryList.LoadOrders(accountId, new List<Order>());
            LoadAccount(accountId);
        }

        private void orderList_CancelOrderClick(object sender, OrderActionEventArgs e)
        {
            if (MessageBox.Show("Bạn chắc muốn hủy lệnh này không?", "Huy lenh", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The user and account are read on the UI thread before Task.Run, so the request
                // targets the account selected at click time even if the selection changes later.
                int userId = TradingService.GetDefaultUserId();
                var accountId = (string)cbAccounts.SelectedValue;
                var tradingClient = TradingService.GetTradingClient();

                Task.Run(async () =>
                {
                    var response = await tradingClient.DeleteOrder(userId, accountId, e.Order.Id);
                    if (response.IsError)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show(response.ErrorDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show("Lệnh đã được hủy thành công", "Thanh cong", MessageBoxButtons.OK);
                        }));
                        // The order list is not reloaded here; only positions are polled after a
                        // successful cancel.
                        await RefreshPositions(userId, accountId);
                    }
                });
            }
        }

        /// <summary>
        /// Opens the edit dialog modally and polls positions only when the dialog returns OK.
        /// </summary>
        private void orderList_EditOrderClick(object sender, OrderActionEventArgs e)
        {
            int userId = TradingService.GetDefaultUserId();
            var accountId = (string)cbAccounts.SelectedValue;
            var form = new EditOrder();
            form.AccountId = accountId;
            form.Order = e.Order;
            if (DialogResult.OK == form.ShowDialog())
            {
                Task.Run(async () =>
                {
                    await RefreshPositions(userId, accountId);
                });
            }
        }

        private void positionList_ClosePositionClick(object sender, PositionActionEventArgs e)
        {
            // The prompt names the opposite side of the position: "buy" shows the sell wording,
            // and any other side shows the buy wording.
            var answer = MessageBox.Show(string.Format("Hệ thống sẽ gửi 1 lệnh thị trường {0} toàn bộ số lượng ({1}) của {2}. Bạn chắc muốn đóng vị thế này không?", e.Position.Side == "buy" ? "Bán ra" : "Mua vào", e.Position.Qty, e.Position.Instrument), "Dong vi the", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer == DialogResult.Yes)
            {
                int userId = TradingService.GetDefaultUserId();
                var accountId = (string)cbAccounts.SelectedValue;
                var tradingClient = TradingService.GetTradingClient();

                Task.Run(async () =>
                {
                    // Closes by position id; the prompt above describes this as a market order for
                    // the full quantity.
                    var response = await tradingClient.ClosePosition(userId, accountId, e.Position.Id);
                    if (response.IsError)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show(response.ErrorDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show("Vị thế đóng thành công", "Thanh cong", MessageBoxButtons.OK);
                        }));
                        await RefreshPositions(userId, accountId);
                    }
                });
            }
        }

        private void positionList_TradePositionClick(object sender, PositionActionEventArgs e)
        {
            var accountId = (string)cbAccounts.SelectedValue;
            var form = new PlaceOrder();
            // Pre-fills the order ticket against the position: a "buy" position gives "sell", and
            // any other side gives "buy", with the position's symbol and quantity.
            form.InitialSide = e.Position.Side == "buy" ? "sell" : "buy";
            form.InitialSymbol = e.Position.Instrument;
            form.InitialQty = e.Position.Qty;
            form.InitialAccountId = accountId;
            if (DialogResult.OK == form.ShowDialog())
            {
                int userId = TradingService.GetDefaultUserId();
                Task.Run(async () =>
                {
                    await RefreshPositions(userId, accountId);
                });
            }
        }

        private void AccountInfo_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Removing the handler stops the static event from calling Invoke on this form after
            // it is closed.
            TradingService.OrdersChanged -= TradingService_OrdersChanged;
        }

        private void cbOrderHistoryCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Null before the accounts are bound, including during the SelectedIndex assignment in
            // AccountInfo_Load.
            if (cbAccounts.SelectedValue != null)
            {
                var accountId = (string)cbAccounts.SelectedValue;
                int userId = TradingService.GetDefaultUserId();
                // The text is one of the designer items, so "50" requests the 50 most recent
                // orders.
                int count = int.Parse(cbOrderHistoryCount.Text);
                Task.Run(async () =>
                {
                    await LoadOrderHistory(userId, accountId, count);
                });
            }
        }

        private async  Task LoadPositions(int userId, string accountId)
        {
            var response = await TradingService.GetTradingClient().GetPositions(userId, accountId);
            // On error the list is cleared with an empty list rather than left showing stale rows.
            List<Position> positions = response.IsError ? new List<Position>() : response.Data;

            this.Invoke(new MethodInvoker(() =>
            {
                positionList.LoadPositions(accountId, positions);
            }));
        }

        /// <summary>
        /// Reloads positions three times, each after a one-second delay, so changes that appear
        /// within about three seconds of the action are picked up.
        /// </summary>
        private async Task RefreshPositions(int userId, string accountId)
        {
            for(int i=0;i<3;i++)
            {
                await Task.Delay(1000);
                await LoadPositions(userId, accountId);
            }
        }

        private async Task LoadOrderHistory(int userId, string accountId, int count)
        {
            var response = await TradingService.GetTradingClient().GetOrderHistory(userId, accountId, count);
            // On error, null rather than an empty list is passed to the history list.
            List<Order> orderHistoryItems = response.IsError ? null : response.Data;

            this.Invoke(new MethodInvoker(() =>
            {
                orderHistoryList.LoadOrders(accountId, orderHistoryItems);
            }));
        }

        private async Task LoadAccountState(int userId, string accountId)
        {
            var response = await TradingService.GetTradingClient().GetAccountState(userId, accountId);
            // On error, null is passed to the account summary.
            var accountState = response.IsError ? null : response.Data;

            this.Invoke(new MethodInvoker(() =>
            {
                accountSummary.LoadAccountSummary(accountState);
            }));
        }

        private void LoadOrders(int userId, string accountId)
        {
            TradingService.GetTradingClient();
            var orders = TradingService.GetOrders(accountId);
            this.Invoke(new MethodInvoker(() =>
            {
                orderList.LoadOrders(accountId, orders);
            }));
        }
    }
}
