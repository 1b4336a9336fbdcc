/*
 * The user's broker users: lists them with the default one marked, makes the selected one the
 * default, links a new one (the broker's sign-in page from GetLinkUserUrl opens in the browser;
 * "Làm mới" reads the list again afterwards) and deletes the selected one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelriDex.Api.Models.Trading;

namespace AmiBroker.Plugin.Forms
{
    public class Accounts : Form
    {
        /// <summary>
        /// MultiSelect is off because SelectedUser reads only the first selected index.
        /// HideSelection is off so the chosen row stays marked while a button has the focus.
        /// </summary>
        private readonly ListView lvUsers = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        /// <summary>
        /// Each broker shows its Name, and SelectedValue yields its BrokerId, which btnLink_Click
        /// reads as a string.
        /// </summary>
        private readonly ComboBox cbBrokers = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160, DisplayMember = "Name", ValueMember = "BrokerId" };
        private readonly Button btnDefault = new Button { Text = "Đặt mặc định", AutoSize = true };
        private readonly Button btnLink = new Button { Text = "Liên kết", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Xóa", AutoSize = true };
        private readonly Button btnRefresh = new Button { Text = "Làm mới", AutoSize = true };
        private readonly Label lblStatus = new Label { Dock = DockStyle.Bottom, Height = 24, Padding = new Padding(6, 4, 0, 0) };
        /// <summary>
        /// lvUsers gets its items in this list's order, so a selected item index is also an index
        /// into _users. LoadUsers replaces both together on the UI thread.
        /// </summary>
        private List<BrokerUser> _users = new List<BrokerUser>();

        public Accounts()
        {
            Text = "Tài khoản giao dịch";
            Size = new Size(720, 360);
            StartPosition = FormStartPosition.CenterScreen;
            lvUsers.Columns.Add("Mã", 60);
            lvUsers.Columns.Add("Tài khoản", 180);
            lvUsers.Columns.Add("Công ty chứng khoán", 200);
            lvUsers.Columns.Add("Người dùng liên kết", 160);
            lvUsers.Columns.Add("Mặc định", 80);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, Padding = new Padding(6) };
            buttons.Controls.AddRange(new Control[] { btnDefault, btnDelete, cbBrokers, btnLink, btnRefresh });
            Controls.Add(lvUsers);
            Controls.Add(buttons);
            Controls.Add(lblStatus);
            btnDefault.Click += btnDefault_Click;
            btnLink.Click += btnLink_Click;
            btnDelete.Click += btnDelete_Click;
            // Passing true bypasses TradingService's five-minute cache, so accounts linked in the
            // browser since the last read appear.
            btnRefresh.Click += (s, e) => LoadUsers(true);
            Load += Accounts_Load;
        }

        private void Accounts_Load(object sender, EventArgs e)
        {
            // Users and brokers are requested at once on separate tasks. GetBrokers always answers
            // from the cache while it is fresh.
            LoadUsers(false);
            Task.Run(async () =>
            {
                var response = await TradingService.GetBrokers();
                if (!response.IsError)
                {
                    // The response arrives on a thread-pool thread, so the combo box is filled
                    // through Invoke. On an error it stays empty, and btnLink_Click then asks the
                    // user to pick a broker.
                    Invoke(new MethodInvoker(() => cbBrokers.DataSource = response.Data));
                }
            });
        }

        /// <summary>
        /// The request runs on the thread pool; every control access happens inside Invoke on the
        /// UI thread. With refresh false, a list cached within the last five minutes is reused. On
        /// an error a message is shown and the previous rows and _users stay as they were.
        /// </summary>
        private void LoadUsers(bool refresh)
        {
            Task.Run(async () =>
            {
                var response = await TradingService.GetBrokerUsers(refresh);
                Invoke(new MethodInvoker(() =>
                {
                    if (response.IsError)
                    {
                        MessageBox.Show(response.ErrorDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    _users = response.Data;
                    // GetDefaultUserId gives -1 when no default is stored. The tick marks the row
                    // whose UserId matches the stored value.
                    var defaultUserId = TradingService.GetDefaultUserId();
                    lvUsers.Items.Clear();
                    foreach (var u in _users)
                    {
                        lvUsers.Items.Add(new ListViewItem(new[] { u.UserId.ToString(), u.UserName, u.BrokerName, u.LinkedUserName, u.UserId == defaultUserId ? "✔" : string.Empty }));
                    }
                }));
            });
        }

        private BrokerUser SelectedUser
        {
            // Null when nothing is selected; both buttons that use it show a message in that case.
            get { return lvUsers.SelectedIndices.Count == 0 ? null : _users[lvUsers.SelectedIndices[0]]; }
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            var user = SelectedUser;
            if (user == null)
            {
                MessageBox.Show("Bạn hãy chọn một tài khoản.", "Tai khoan");
                return;
            }
            TradingService.SetDefaultUserId(user.UserId);
            // Passing false reuses the cached list, because only the default changed; the rows are
            // redrawn to move the tick.
            LoadUsers(false);
        }

        private void btnLink_Click(object sender, EventArgs e)
        {
            // With nothing chosen, SelectedValue is null and the cast gives null, which the check
            // below catches.
            var brokerId = cbBrokers.SelectedValue as string;
            if (string.IsNullOrEmpty(brokerId))
            {
                MessageBox.Show("Bạn hãy chọn công ty chứng khoán.", "Tai khoan");
                return;
            }
            Task.Run(async () =>
            {
                var response = await TradingService.GetTradingClient().GetLinkUserUrl(brokerId);
                Invoke(new MethodInvoker(() =>
                {
                    if (response.IsError)
                    {
                        MessageBox.Show(response.ErrorDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // The address also stays in the status label after the browser is asked to
                    // open it.
                    lblStatus.Text = response.Data;
                    Process.Start(response.Data);
                }));
            });
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            var user = SelectedUser;
            if (user == null)
            {
                MessageBox.Show("Bạn hãy chọn một tài khoản.", "Tai khoan");
                return;
            }
            // Any answer other than Yes leaves the user in place.
            if (MessageBox.Show(string.Format("Bạn chắc muốn xóa tài khoản {0}?", user.UserName), "Xoa tai khoan", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            Task.Run(async () =>
            {
                // The user was read before the task started, so changing the selection while the
                // request runs does not change which user is deleted.
                var response = await TradingService.GetTradingClient().DeleteBrokerUser(user.UserId);
                Invoke(new MethodInvoker(() =>
                {
                    if (response.IsError)
                    {
                        MessageBox.Show(response.ErrorDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Resetting the default to -1 makes TradingService.RefreshOrders return early,
                    // so order polling stops until a new default is chosen.
                    if (TradingService.GetDefaultUserId() == user.UserId)
                    {
                        TradingService.SetDefaultUserId(-1);
                    }
                    // Passing true makes the server's list replace the cached one, which still
                    // holds the deleted user.
                    LoadUsers(true);
                }));
            });
        }
    }
}
