/*
 * Collects a stock order from the user and sends it to the trading service. On load, the form
 * fills the symbol, side and quantity from the Initial properties, or from the current chart
 * symbol. A background chain then fetches the default broker user and its accounts, fills the
 * account list and only then enables the submit button. Choosing an account loads that account's
 * instrument names as autocomplete suggestions for the symbol box, and leaving the symbol box
 * reloads the order types and the quote panel. The shared field _instrument, set by those lookups,
 * drives the lot and price step buttons, and a price clicked in the quote panel goes into
 * whichever price box last had focus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelriDex.Api.Client;
using TelriDex.Api.Models.Trading;
using AmiBroker.Plugin.Controls.Trading;
using MiriRen.Entities;

namespace AmiBroker.Plugin.Forms
{
    public partial class PlaceOrder : Form
    {
        /// <summary>
        /// Broker user whose UserId matches the default user id; the load task sets it and reads it
        /// back only to fill the status label.
        /// </summary>
        private BrokerUser _defaultBrokerUser;
        /// <summary>
        /// Accounts of the default user, filled by the load task before LoadAccounts runs on the UI
        /// thread; it stays null if the account request fails, and then LoadAccounts does nothing.
        /// </summary>
        private List<Account> _accounts;
        private string _initialSide = "buy";
        private string _initialSymbol;
        private string _initialAccountId;
        private double _initialQty;
        /// <summary>
        /// Last instrument looked up for the symbol, written from background tasks in
        /// PlaceOrder_Load and LoadTypes; while it is null the lot and price step buttons do
        /// nothing.
        /// </summary>
        private InstrumentItem _instrument;
        /// <summary>
        /// Counts the LoadTypes calls, so that only the newest lookup sets _instrument and the types.
        /// </summary>
        private volatile int _typesLoad;
        /// <summary>
        /// Symbol last handed to the quote panel; txtSymbol_Leave compares against it to decide
        /// whether the symbol really changed.
        /// </summary>
        private string _symbol;
        /// <summary>
        /// Names the price box, "limit" or "stop", that receives a price clicked in the quote
        /// panel; the Enter handlers of the two boxes switch it, and it starts as limit.
        /// </summary>
        private string selectedPrice = "limit";

        public PlaceOrder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Like the other Initial properties, this is read only while the form loads, so it must be
        /// set before the form is shown; when it is empty, the first account is selected.
        /// </summary>
        public string InitialAccountId
        {
            get { return _initialAccountId; }
            set { _initialAccountId = value; }
        }

        /// <summary>
        /// PlaceOrder_Load treats exactly "buy" as the buy side, with index 0 and a green button;
        /// any other value starts the form on sell.
        /// </summary>
        public string InitialSide
        {
            get { return _initialSide; }
            set { _initialSide = value; }
        }

        /// <summary>
        /// When this is null or empty, PlaceOrder_Load falls back to the symbol that TradingService
        /// reports as current.
        /// </summary>
        public string InitialSymbol
        {
            get { return _initialSymbol; }
            set { _initialSymbol = value; }
        }

        /// <summary>
        /// Only values above zero are copied into the quantity box.
        /// </summary>
        public double InitialQty
        {
            get { return _initialQty; }
            set { _initialQty = value; }
        }

        /// <summary>
        /// Reads the form and rejects missing values one at a time, each with a message and focus
        /// on the offending box, then sends the order on a worker thread. An empty price box
        /// becomes 0, and 0 counts as missing: a stoplimit order with stop 10.5 and an empty limit
        /// box stops at the limit check. Prices that the chosen type does not use go out as 0,
        /// because cbType_SelectedIndexChanged empties the boxes it hides.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string type = (string)cbType.SelectedItem;
            // The side combo lists buy then sell, so index 0 maps to buy and any other index,
            // including no selection, maps to sell.
            string side = cbSide.SelectedIndex == 0 ? "buy" : "sell";
            string instrument = txtSymbol.Text.ToUpper().Trim();
            double limitPrice = string.IsNullOrEmpty(txtLimitPrice.Text) ? 0 : double.Parse(txtLimitPrice.Text);
            double stopPrice = string.IsNullOrEmpty(txtStopPrice.Text) ? 0 : double.Parse(txtStopPrice.Text);
            double qty = string.IsNullOrEmpty(txtQty.Text) ? 0 : double.Parse(txtQty.Text);

            if (string.IsNullOrEmpty(instrument))
            {
                MessageBox.Show("Thiếu mã chứng khoán.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtSymbol.Focus();
                return;
            }

            if (qty == 0)
            {
                MessageBox.Show("Thiếu khối lượng giao dịch.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtQty.Focus();
                return;
            }

            if ((type == "stop" || type == "stoplimit") && stopPrice == 0)
            {
                MessageBox.Show("Thiếu giá stop.","Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtStopPrice.Focus();
                return;
            }

            if ((type == "limit" || type == "stoplimit") && limitPrice == 0)
            {
                MessageBox.Show("Thiếu giá limit.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtLimitPrice.Focus();
                return;
            }

            // When no client is returned, the click ends without a message and the button stays
            // enabled.
            var client = TradingService.GetTradingClient();
            var userId = TradingService.GetDefaultUserId();
            var accountId = (string)cbAccounts.SelectedValue;
            if (client != null)
            {
                // Disabled while the request runs so that a second click cannot send a duplicate
                // order; it is enabled again after the result is shown.
                btnOK.Enabled = false;
                Task.Run(async () => {

                    var request = new CreateOrderRequest
                    {
                        Instrument = instrument,
                        LimitPrice = limitPrice,
                        StopPrice = stopPrice,
                        Qty = qty,
                        Side = side,
                        Type = type,
                    };
                    // This await runs on a pool thread, so the result is handled through Invoke,
                    // because the message box and the controls belong to the UI thread.
                    Response<string> response = await client.CreateOrder(userId, accountId, request);
                    Invoke(new MethodInvoker(() =>
                    {
                        if (response.IsError)
                        {
                            MessageBox.Show(response.ErrorDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show("Đặt lệnh thành công", "Dat lenh", MessageBoxButtons.OK);
                            // Setting DialogResult lets the caller's ShowDialog return OK only
                            // when the order was accepted.
                            this.DialogResult = DialogResult.OK;
                            this.Close();
                        }
                        btnOK.Enabled = true;
                    }));
                });
            }
        }

        /// <summary>
        /// Fills the controls synchronously, then starts a background chain: default user id,
        /// broker users, the matching user, then accounts. The submit button is disabled in the
        /// designer and is enabled only at the end of that chain, so an order is never sent before
        /// the accounts are bound.
        /// </summary>
        private void PlaceOrder_Load(object sender, EventArgs e)
        {
            // Selects the first design-time type before LoadTypes replaces the list, so the price
            // panels match a type straight away.
            cbType.SelectedIndex = 0;

            if (string.IsNullOrEmpty(InitialSymbol))
            {
                var currentSymbol = TradingService.GetCurrentSymbol();
                if (string.IsNullOrEmpty(currentSymbol) == false)
                {
                    // Blocks the UI thread until the lookup finishes, because the symbol box must
                    // be filled before LoadTypes and LoadInstrumentDetail read it below.
                    _instrument = TradingService.GetInstrument(currentSymbol).Result;
                    if (_instrument != null)
                        txtSymbol.Text = _instrument.Instrument;
                }
            }
            else
            {
                txtSymbol.Text = InitialSymbol;
            }
            
            if (InitialSide == "buy")
            {
                btnOK.Text = "MUA";
                btnOK.BackColor = Color.Green;
                cbSide.SelectedIndex = 0;
            }
            else
            {
                btnOK.Text = "BÁN";
                btnOK.BackColor = Color.Crimson;
                cbSide.SelectedIndex = 1;
            }
            if(InitialQty > 0)
            {
                txtQty.Text = InitialQty.ToString();
            }

            // Both calls receive the symbol now in the box, which is empty if no current symbol or
            // instrument was found.
            LoadTypes(txtSymbol.Text);
            LoadInstrumentDetail(txtSymbol.Text);
            // load default trading user.
            Task.Run(async() => {
                var userId = TradingService.GetDefaultUserId();
                // A negative id means no default trading user is set, which the else branch
                // reports in the status label.
                if (userId >= 0)
                {
                    var res = await TradingService.GetBrokerUsers(false);
                    if (res.IsError)
                    {
                        Invoke(new MethodInvoker(() =>
                        {
                            lblBrokerUser.Text = "Không lấy được thông tin tài khoản giao dịch";
                            MessageBox.Show(res.ErrorDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else
                    {
                        var users = res.Data;
                        // SingleOrDefault expects at most one user with this id; no match leaves
                        // the field null and shows the not-found text.
                        _defaultBrokerUser = users.SingleOrDefault(u => u.UserId == userId);
                        if (_defaultBrokerUser != null)
                        {
                            Invoke(new MethodInvoker(() => lblBrokerUser.Text = string.Format("Tài khoản {0} - {1}", _defaultBrokerUser.UserName, _defaultBrokerUser.BrokerId)));
                            // Accounts are requested only after a matching broker user is found,
                            // so a missing user also leaves the submit button disabled.
                            var resAccounts = await TradingService.GetAccounts(userId, false);
                            if(resAccounts.IsError)
                            {
                                Invoke(new MethodInvoker(()=> MessageBox.Show(resAccounts.ErrorDescription, "Error")));
                            }
                            else
                            {
                                _accounts = resAccounts.Data;
                                Invoke(new MethodInvoker(()=> {
                                    LoadAccounts();
                                    btnOK.Enabled = true;
                                }));
                            }
                        }
                        else
                        {
                            Invoke(new MethodInvoker(() => lblBrokerUser.Text = "Không lấy được thông tin tài khoản giao dịch"));
                        }
                    }
                }
                else
                {
                    Invoke(new MethodInvoker(() => lblBrokerUser.Text = "Chưa đặt tài khoản giao dịch"));
                }
            });
        }

        /// <summary>
        /// Binds the accounts as Id and Name pairs, where account A1 named Main is shown as "A1 -
        /// Main", then selects InitialAccountId or the first account. The change handler is
        /// attached only after that initial selection, so binding and selecting do not trigger
        /// loads. The single explicit LoadAccount call then loads the autocomplete list once.
        /// </summary>
        private void LoadAccounts()
        {
            if (_accounts != null)
            {
                var items = _accounts.Select(a => new { Id = a.Id, Name = string.Format("{0} - {1}", a.Id, a.Name) }).ToList();
                cbAccounts.DataSource = items;
                cbAccounts.ValueMember = "Id";
                cbAccounts.DisplayMember = "Name";
                cbAccounts.SelectedIndex = items.Count > 0 ? 0 : -1;
                // Widens the drop-down to the longest item text so that long account names are not
                // cut off.
                cbAccounts.DropDownWidth = GetDropDownWidth(cbAccounts);

                string selectedAccountId = null;
                if (!string.IsNullOrEmpty(InitialAccountId))
                {
                    selectedAccountId = InitialAccountId;
                }
                else if (_accounts.Count > 0)
                {
                    selectedAccountId = _accounts[0].Id;
                }
                if (selectedAccountId != null)
                {
                    cbAccounts.SelectedValue = selectedAccountId;
                }

                cbAccounts.SelectedIndexChanged += cbAccounts_SelectedIndexChanged;

                if (selectedAccountId != null)
                {
                    LoadAccount(selectedAccountId);
                }
            }

        }

        /// <summary>
        /// Fetches the account's instruments in the background and, when the list is non-empty,
        /// replaces the symbol box's autocomplete source with their names. On an error or an empty
        /// list the source is left untouched, and after an account change that means null.
        /// </summary>
        private void LoadAccount(string accountId)
        {
            if (!string.IsNullOrEmpty(accountId))
            {
                var userId = TradingService.GetDefaultUserId();
                Task.Run(async () => {
                    var resInstruments = await TradingService.GetInstruments(userId, accountId, false);
                    if (!resInstruments.IsError && resInstruments.Data != null && resInstruments.Data.Count > 0)
                    {
                        var symbols = new AutoCompleteStringCollection();
                        symbols.AddRange(resInstruments.Data.Select(i => i.Name).ToArray());
                        Invoke(new MethodInvoker(()=> txtSymbol.AutoCompleteCustomSource = symbols));
                    }
                });
            }
        }

        private void cbAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Drops the previous account's suggestions at once so they are not offered while the
            // new list loads.
            txtSymbol.AutoCompleteCustomSource = null;
            var accountId = cbAccounts.SelectedValue as string;
            LoadAccount(accountId);
        }

        /// <summary>
        /// Returns the pixel width of the widest item text drawn in the combo's font: items
        /// measuring 90 and 140 give 140, and an empty combo gives 0.
        /// </summary>
        private int GetDropDownWidth(ComboBox combo)
        {
            int maxWidth = 0, width = 0;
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
        /// Opens the account details dialog modally for the selected account, and does nothing when
        /// no account is selected.
        /// </summary>
        private void lnkAccountInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var accountId = cbAccounts.SelectedValue as string;
            if (!string.IsNullOrEmpty(accountId))
            {
                var frm = new AccountInfo();
                frm.AccountId = accountId;
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// Lets through only digits and control keys such as backspace, so a typed quantity is a
        /// whole number.
        /// </summary>
        private void txtQty_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Filters typed keys only; text that is pasted or set by code is checked by
        /// txtLimitPrice_TextChanged instead.
        /// </summary>
        private void txtLimitPrice_KeyPress(object sender, KeyPressEventArgs e)
        {
            // allow ./decimal point
            if (!Char.IsControl(e.KeyChar)
                && !Char.IsDigit(e.KeyChar))
            {
                // allow '.' once only
                if (e.KeyChar != '.')
                {
                    e.Handled = true;
                }
                else if (e.KeyChar == '.' && txtLimitPrice.Text.Contains("."))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Clears the box whenever its whole text fails to parse as a double in the current
        /// culture, so pasted "1a" becomes empty; this covers text that the KeyPress filter never
        /// sees.
        /// </summary>
        private void txtStopPrice_TextChanged(object sender, EventArgs e)
        {
            double price;
            if (double.TryParse(txtStopPrice.Text, out price) == false)
            {
                txtStopPrice.Text = "";
            }
        }

        private void txtStopPrice_KeyPress(object sender, KeyPressEventArgs e)
        {
            // allow ./decimal point
            if (!Char.IsControl(e.KeyChar)
                && !Char.IsDigit(e.KeyChar))
            {
                // allow '.' once only
                if (e.KeyChar != '.')
                {
                    e.Handled = true;
                }
                else if (e.KeyChar == '.' && txtStopPrice.Text.Contains("."))
                {
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// Clears the box unless the text parses as an int, so a value beyond int's range, such as
        /// 3000000000, is dropped along with non-digits.
        /// </summary>
        private void txtQty_TextChanged(object sender, EventArgs e)
        {
            int qty;
            if (int.TryParse(txtQty.Text, out qty) == false)
            {
                txtQty.Text = "";
            }
        }

        /// <summary>
        /// Same rule as the stop price box: text that does not parse as a double is wiped.
        /// </summary>
        private void txtLimitPrice_TextChanged(object sender, EventArgs e)
        {
            double price;
            if (double.TryParse(txtLimitPrice.Text, out price) == false)
            {
                txtLimitPrice.Text = "";
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Shows only the price panels the chosen type uses and empties the boxes it hides;
        /// stoplimit shows both panels and keeps their values.
        /// </summary>
        private void cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var type = (string)cbType.SelectedItem;
            if (type == "market")
            {
                txtLimitPrice.Text = string.Empty;
                txtStopPrice.Text = string.Empty;
                pnLimitPrice.Visible = false;
                pnStopPrice.Visible = false;
            }
            else if (type == "limit")
            {
                txtStopPrice.Text = string.Empty;
                pnLimitPrice.Visible = true;
                pnStopPrice.Visible = false;
            }
            else if (type == "stop")
            {
                txtLimitPrice.Text = string.Empty;
                pnLimitPrice.Visible = false;
                pnStopPrice.Visible = true;
            }
            else if (type == "stoplimit")
            {
                pnLimitPrice.Visible = true;
                pnStopPrice.Visible = true;
            }
        }

        /// <summary>
        /// Keeps the submit button's caption and colour in step with the side, as PlaceOrder_Load
        /// does for the starting side.
        /// </summary>
        private void cbSide_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbSide.SelectedIndex == 0)
            {
                btnOK.Text = "MUA";
                btnOK.BackColor = Color.Green;
            }
            else
            {
                btnOK.Text = "BÁN";
                btnOK.BackColor = Color.Crimson;
            }
        }

        /// <summary>
        /// Looks up the instrument in the background, stores it in _instrument for the step
        /// buttons, and rebuilds the type list. An instrument that supports stop orders gets all
        /// four types; any other, including a null lookup for an empty or unknown symbol, gets
        /// market and limit only. In both cases market is reselected, which fires
        /// cbType_SelectedIndexChanged and hides and clears both price boxes.
        /// </summary>
        private void LoadTypes(string symbol)
        {
            var load = ++_typesLoad;
            Task.Run(async () =>
            {
                var instrument = await TradingService.GetInstrument(symbol);
                // A later LoadTypes (the symbol changed again) owns the field and the list.
                if (load != _typesLoad)
                {
                    return;
                }
                _instrument = instrument;
                if (_instrument != null && _instrument.SupportStopOrder == true)
                {
                    Invoke(new MethodInvoker(()=> { 

                    cbType.Items.Clear();
                    cbType.Items.Add("market");
                    cbType.Items.Add("limit");
                    cbType.Items.Add("stop");
                    cbType.Items.Add("stoplimit");
                    cbType.SelectedItem = "market";
                    
                    }));
                }
                else
                {
                    Invoke(new MethodInvoker(() => {
                        cbType.Items.Clear();
                        cbType.Items.Add("market");
                        cbType.Items.Add("limit");
                        cbType.SelectedItem = "market";

                    }));
                }

            });
        }

        /// <summary>
        /// Acts only when the uppercased text is non-empty and differs from _symbol. It then clears
        /// quantity and prices, since they belonged to the old symbol, and reloads the types and
        /// the quote panel.
        /// </summary>
        private void txtSymbol_Leave(object sender, EventArgs e)
        {
            var symbol = txtSymbol.Text.ToUpper();
            if (symbol != string.Empty && symbol != _symbol)
            {
                txtStopPrice.Text = string.Empty;
                txtLimitPrice.Text = string.Empty;
                txtQty.Text = string.Empty;
                LoadTypes(symbol);
                LoadInstrumentDetail(symbol);
            }
        }

        /// <summary>
        /// Records the symbol in _symbol and hands it to the quote panel, whose PriceSelected event
        /// feeds instrumentDetail_PriceSelected.
        /// </summary>
        private void LoadInstrumentDetail(string symbol)
        {
            _symbol = symbol;
            instrumentDetail.Instrument = _symbol;
        }

        /// <summary>
        /// Writes a positive clicked price into the box named by selectedPrice and focuses it. The
        /// Enter event raised by that focus sets selectedPrice to the same box, so repeated clicks
        /// keep filling it.
        /// </summary>
        private void instrumentDetail_PriceSelected(object sender, PriceSelectedEventArgs e)
        {
            if (e.Price != null && e.Price > 0)
            {
                if (selectedPrice == "limit")
                {
                    txtLimitPrice.Text = e.Price?.ToString();
                    txtLimitPrice.Focus();
                }
                else if(selectedPrice == "stop")
                {
                    txtStopPrice.Text = e.Price?.ToString();
                    txtStopPrice.Focus();
                }
            }
        }

        private void txtStopPrice_Enter(object sender, EventArgs e)
        {
            selectedPrice = "stop";
        }

        private void txtLimitPrice_Enter(object sender, EventArgs e)
        {
            selectedPrice = "limit";
        }

        /// <summary>
        /// Steps the quantity down by the instrument's lot rule in TradingService, treating an
        /// empty box as 0.
        /// </summary>
        private void btnPrevQtyLot_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                float qty = string.IsNullOrEmpty(txtQty.Text) ? 0f : float.Parse(txtQty.Text);
                qty = TradingService.PrevLotQty(qty, _instrument);
                txtQty.Text = qty.ToString();
            }
        }

        /// <summary>
        /// Steps the quantity up by the lot rule, so an empty box becomes whatever TradingService
        /// returns as the next lot after 0.
        /// </summary>
        private void btnNextQtyLot_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                float qty = string.IsNullOrEmpty(txtQty.Text) ? 0f : float.Parse(txtQty.Text);
                qty = TradingService.NextLotQty(qty, _instrument);
                txtQty.Text = qty.ToString();
            }
        }

        /// <summary>
        /// With an empty or zero box, it fills in the last traded price instead of stepping,
        /// Last times info.Unit. It steps down from the current value only
        /// when the box holds one or no last price is available.
        /// </summary>
        private void btnPrevStopPriceStep_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                float stopPrice = string.IsNullOrEmpty(txtStopPrice.Text) ? 0f : float.Parse(txtStopPrice.Text);
                if (stopPrice == 0f)
                {
                    var info = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (info != null && info.Last != null)
                    {
                        stopPrice = (float)info.Last;
                        stopPrice = stopPrice * info.Unit;
                        txtStopPrice.Text = stopPrice.ToString();
                        return;
                    }
                }
                stopPrice = TradingService.PrevPriceStep(stopPrice, _instrument);
                txtStopPrice.Text = stopPrice.ToString();
            }
        }

        /// <summary>
        /// Fills an empty box with Last times info.Unit, so Last 25.3 with Unit 1000 gives 25300;
        /// otherwise it steps up by the instrument's price step.
        /// </summary>
        private void btnNextStopPriceStep_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                float stopPrice = string.IsNullOrEmpty(txtStopPrice.Text) ? 0f : float.Parse(txtStopPrice.Text);
                if (stopPrice == 0f)
                {
                    var info = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (info != null && info.Last != null)
                    {
                        stopPrice = (float)info.Last;
                        stopPrice = stopPrice * info.Unit;
                        txtStopPrice.Text = stopPrice.ToString();
                        return;
                    }
                }
                stopPrice = TradingService.NextPriceStep(stopPrice, _instrument);
                txtStopPrice.Text = stopPrice.ToString();
            }
        }

        /// <summary>
        /// Fills an empty box from the quote on the opposite side of the book: Ask for a buy and
        /// Bid for a sell, each used only if positive, falling back to Last. Every filled-in value
        /// is multiplied by info.Unit. Only when no quote is usable does it step down from the box
        /// value, which may then be 0.
        /// </summary>
        private void btnPrevLimitPriceStep_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                float limitPrice = string.IsNullOrEmpty(txtLimitPrice.Text) ? 0f : float.Parse(txtLimitPrice.Text);
                if (limitPrice == 0f)
                {
                    var info = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (info != null)
                    {
                        if (cbSide.SelectedIndex == 0)
                        {
                            if (info.Ask != null && info.Ask > 0)
                            {
                                limitPrice = (float)info.Ask;
                                limitPrice = limitPrice * info.Unit;
                                txtLimitPrice.Text = limitPrice.ToString();
                                return;
                            }
                        }
                        else
                        {
                            if (info.Bid != null && info.Bid > 0)
                            {
                                limitPrice = (float)info.Bid;
                                limitPrice = limitPrice * info.Unit;
                                txtLimitPrice.Text = limitPrice.ToString();
                                return;
                            }
                        }

                        // Reached when the quote for the chosen side is missing or not positive.
                        if (info.Last != null)
                        {
                            limitPrice = (float)info.Last;
                            limitPrice = limitPrice * info.Unit;
                            txtLimitPrice.Text = limitPrice.ToString();
                            return;
                        }
                    }
                }
                limitPrice = TradingService.PrevPriceStep(limitPrice, _instrument);
                txtLimitPrice.Text = limitPrice.ToString();
            }
        }

        /// <summary>
        /// Uses the same Ask, Bid and Last fill-in as the down button for an empty box; otherwise
        /// it steps up by the instrument's price step.
        /// </summary>
        private void btnNextLimitPriceStep_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                float limitPrice = string.IsNullOrEmpty(txtLimitPrice.Text) ? 0f : float.Parse(txtLimitPrice.Text);
                if (limitPrice == 0f)
                {
                    var info = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (info != null)
                    {
                        if (cbSide.SelectedIndex == 0)
                        {
                            if (info.Ask != null && info.Ask > 0)
                            {
                                limitPrice = (float)info.Ask;
                                limitPrice = limitPrice * info.Unit;
                                txtLimitPrice.Text = limitPrice.ToString();
                                return;
                            }
                        }
                        else
                        {
                            if (info.Bid != null && info.Bid > 0)
                            {
                                limitPrice = (float)info.Bid;
                                limitPrice = limitPrice * info.Unit;
                                txtLimitPrice.Text = limitPrice.ToString();
                                return;
                            }
                        }

                        if (info.Last != null)
                        {
                            limitPrice = (float)info.Last;
                            limitPrice = limitPrice * info.Unit;
                            txtLimitPrice.Text = limitPrice.ToString();
                            return;
                        }
                    }
                }
                limitPrice = TradingService.NextPriceStep(limitPrice, _instrument);
                txtLimitPrice.Text = limitPrice.ToString();
            }
        }
    }
}
