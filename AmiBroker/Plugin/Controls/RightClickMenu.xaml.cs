/*
 * Context menu for trading actions. Each item first checks whether trading is enabled and, if it
 * is not, shows a message asking the user to log in again. Otherwise it opens the matching form as
 * a modal dialog: placing an order, viewing account information, or listing accounts.
 */
using System.Windows;
using System.Windows.Controls;

namespace AmiBroker.Plugin.Controls
{
    /// <summary>
    /// Interaction logic for RightClickMenu.xaml
    /// </summary>
    public partial class RightClickMenu : UserControl
    {
        private readonly DataSource dataSource;

        public RightClickMenu(DataSource dataSource)
        {
            this.dataSource = dataSource;
            this.InitializeComponent();
        }

        private void PlaceOrder_Click(object sender, RoutedEventArgs e)
        {
            if (! TradingService.IsTradingEnable)
            {
                MessageBox.Show("Bạn hãy đăng nhập lại MiriRen để mở tính năng giao dịch trực tuyến.", "Giao dich", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // ShowDialog blocks here until the order form closes.
            var orderForm = new Forms.PlaceOrder();
            orderForm.ShowDialog();
        }

        /// <summary>
        /// Same enable check as placing an order, after which the account information form opens
        /// modally.
        /// </summary>
        private void ViewOrder_Click(object sender, RoutedEventArgs e)
        {
            if (!TradingService.IsTradingEnable)
            {
                MessageBox.Show("Bạn hãy đăng nhập lại MiriRen để mở tính năng giao dịch trực tuyến.", "Giao dich", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var accountInfoForm = new Forms.AccountInfo();
            accountInfoForm.ShowDialog();
        }

        /// <summary>
        /// Same enable check again before the accounts list opens modally.
        /// </summary>
        private void ViewAccounts_Click(object sender, RoutedEventArgs e)
        {
            if (!TradingService.IsTradingEnable)
            {
                MessageBox.Show("Bạn hãy đăng nhập lại MiriRen để mở tính năng giao dịch trực tuyến.", "Giao dich", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var accountsForm = new Forms.Accounts();
            accountsForm.ShowDialog();
        }
    }
}
