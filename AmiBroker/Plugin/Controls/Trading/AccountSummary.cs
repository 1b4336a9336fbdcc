/*
 * Shows three figures of one account as a two-column table of captions and values.
 * LoadAccountSummary fills the value labels, formatting each number with "N0" (whole units,
 * grouped), and puts a dash in all three when it is given no state.
 */
using System.Windows.Forms;
using TelriDex.Api.Models.Trading;

namespace AmiBroker.Plugin.Controls.Trading
{
    /// <summary>
    /// Balance, unrealised profit or loss and equity of one account.
    /// </summary>
    public class AccountSummary : UserControl
    {
        private readonly Label lblBalance = new Label { AutoSize = true };
        private readonly Label lblUnrealizedPl = new Label { AutoSize = true };
        private readonly Label lblEquity = new Label { AutoSize = true };

        public AccountSummary()
        {
            // Column 0 holds the fixed captions and column 1 the value labels, one row per figure;
            // the value labels stay empty until LoadAccountSummary is first called.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(10) };
            table.Controls.Add(new Label { Text = "Số dư", AutoSize = true }, 0, 0);
            table.Controls.Add(lblBalance, 1, 0);
            table.Controls.Add(new Label { Text = "Lãi/lỗ chưa thực hiện", AutoSize = true }, 0, 1);
            table.Controls.Add(lblUnrealizedPl, 1, 1);
            table.Controls.Add(new Label { Text = "Tài sản ròng", AutoSize = true }, 0, 2);
            table.Controls.Add(lblEquity, 1, 2);
            Controls.Add(table);
        }

        /// <summary>
        /// A null state (the request failed) blanks the values.
        /// </summary>
        public void LoadAccountSummary(AccountState state)
        {
            // "N0" rounds to whole units with the current culture's group separator, so under
            // en-US a balance of 1234567.8 shows as 1,234,568; only the display is rounded.
            lblBalance.Text = state == null ? "-" : state.Balance.ToString("N0");
            lblUnrealizedPl.Text = state == null ? "-" : state.UnrealizedPl.ToString("N0");
            lblEquity.Text = state == null ? "-" : state.Equity.ToString("N0");
        }
    }
}
