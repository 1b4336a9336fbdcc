/*
 * Shows an existing order for editing and sends the changed quantity and prices to the broker. On
 * load, the form fills its fields from Order and AccountId, shows only the price rows that the
 * order type uses, and fetches instrument details in the background. Key filters and TextChanged
 * handlers keep the boxes numeric. Step buttons and clicks in the quote panel write into those
 * boxes. The OK handler reads the boxes, checks the fields the order type needs, and sends the
 * request off the UI thread. It then marshals the result back with Invoke.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelriDex.Api.Client;
using TelriDex.Api.Models.Trading;
using MiriRen.Entities;

namespace AmiBroker.Plugin.Forms
{
    public partial class EditOrder : System.Windows.Forms.Form
    {
        /// <summary>
        /// Lot and tick data for the order's symbol, loaded asynchronously in the load handler.
        /// Until that lookup finishes it stays null, and every step button does nothing.
        /// </summary>
        InstrumentItem _instrument;
        public EditOrder()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The order being edited. It must be set before the form is shown, because the load and OK
        /// handlers read it without a null check.
        /// </summary>
        public Order Order { get; set; }
        /// <summary>
        /// Account shown in the header and passed to the edit request and the account-info dialog.
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// Reads every box as a number, treating an empty box as 0. It then checks only the fields
        /// the order's type needs and submits the edit once.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            var qty = 0.0;
            var limitPrice = 0.0;
            var stopPrice = 0.0;
            qty = string.IsNullOrEmpty(txtQty.Text) ? 0 : double.Parse(txtQty.Text);
            limitPrice = string.IsNullOrEmpty(txtLimitPrice.Text) ? 0 : double.Parse(txtLimitPrice.Text);
            stopPrice = string.IsNullOrEmpty(txtStopPrice.Text) ? 0 : double.Parse(txtStopPrice.Text);
            // Quantity is always required; a market order needs nothing else.
            if (qty == 0)
            {
                MessageBox.Show("Thiếu khối lượng giao dịch.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtQty.Focus();
                return;
            }
            // Stop and stoplimit orders need a nonzero stop price. Limit and stoplimit orders also
            // need a limit price, so a stoplimit order has to pass both checks.
            if (Order.Type == "stop" || Order.Type == "stoplimit")
            {
                if (stopPrice == 0)
                {
                    MessageBox.Show("Thiếu giá stop.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtStopPrice.Focus();
                    return;
                }
            }
            if (Order.Type == "limit" || Order.Type == "stoplimit")
            {
                if (limitPrice == 0)
                {
                    MessageBox.Show("Thiếu giá limit.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtLimitPrice.Focus();
                    return;
                }
            }

            // If no trading client is available, the handler returns without sending anything and
            // without a message.
            var client = TradingService.GetTradingClient();
            var userId = TradingService.GetDefaultUserId();
            if (client != null)
            {
                // Disabling OK while the request is in flight keeps a second click from sending a
                // duplicate edit.
                btnOK.Enabled = false;
                Task.Run(async () =>
                {
                    // Both prices are always sent. A price whose row is hidden for this order type
                    // goes as 0.
                    var response = await client.EditOrder(userId, AccountId, this.Order.Id, new EditOrderRequest
                    {
                        LimitPrice = limitPrice,
                        StopPrice = stopPrice,
                        Qty = qty
                    });

                    // The request finished on a worker thread, so the message boxes and control
                    // changes are marshalled back to the UI thread.
                    this.Invoke((MethodInvoker)delegate
                    {

                        if (response.IsError == false)
                        {
                            MessageBox.Show($"Sửa lệnh thành công", "Sua lenh", MessageBoxButtons.OK);

                            this.DialogResult = DialogResult.OK;
                            this.Close();
                        }
                        else
                        {
                            MessageBox.Show($"{response.ErrorDescription}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        btnOK.Enabled = true;
                    });

                });
            }


        }


        /// <summary>
        /// Copies the order into the form and picks which price rows to show from Order.Type. For
        /// example, a "stop" order shows only the stop row, filled from Order.StopPrice, and clears
        /// the limit box.
        /// </summary>
        private void EditOrder_Load(object sender, EventArgs e)
        {
            txtSymbol.Text = this.Order.Instrument;
            lblAccountId.Text = AccountId;
            txtQty.Text = this.Order.Qty.ToString();
            // Only "buy" maps to the first side item with a green button; any other side value
            // maps to the second item with a crimson button.
            if (Order.Side == "buy")
            {
                btnOK.BackColor = System.Drawing.Color.Green;
                cbSide.SelectedIndex = 0;
            }
            else
            {
                btnOK.BackColor = System.Drawing.Color.Crimson;
                cbSide.SelectedIndex = 1;
            }
            cbType.SelectedItem = Order.Type;
            if (Order.Type == "market") {
                txtLimitPrice.Text = string.Empty;
                txtStopPrice.Text = string.Empty;

                pnLimitPrice.Visible = false;
                pnStopPrice.Visible = false;
            }
            else if (Order.Type == "limit")
            {
                txtStopPrice.Text = string.Empty;
                txtLimitPrice.Text = this.Order.LimitPrice.ToString();

                pnLimitPrice.Visible = true;
                pnStopPrice.Visible = false;
            }
            else if (Order.Type =="stop")
            {
                txtLimitPrice.Text = string.Empty;
                txtStopPrice.Text = this.Order.StopPrice.ToString();

                pnLimitPrice.Visible = false;
                pnStopPrice.Visible = true;

                // The stop price stays editable only while the order's status is "placing"; in any
                // other status the box is disabled.
                if (Order.Status != "placing")
                {
                    txtStopPrice.Enabled = false;
                }
                else
                {
                    txtStopPrice.Enabled = true;
                }
            }
            else if(Order.Type =="stoplimit"){
                txtStopPrice.Text = this.Order.StopPrice.ToString();
                txtLimitPrice.Text = this.Order.LimitPrice.ToString();

                pnLimitPrice.Visible = true;
                pnStopPrice.Visible = true;

                if (Order.Status != "placing")
                {
                    txtStopPrice.Enabled = false;
                }
                else
                {
                    txtStopPrice.Enabled = true;
                }
            }

            instrumentDetail.Instrument = Order.Instrument;
            // The instrument is fetched without blocking the load, so _instrument is assigned some
            // time after the form appears.
            Task.Run(async () =>
            {
                this._instrument = await TradingService.GetInstrument(Order.Instrument);
            });
        }


        private void lnkAccountInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var frm = new AccountInfo() { AccountId = this.AccountId };
            frm.ShowDialog(); ;
        }

        /// <summary>
        /// Accepts digits and control keys such as Backspace and rejects everything else, so the
        /// quantity box takes whole numbers only.
        /// </summary>
        private void txtQty_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Text that does not parse as a double, for example after a paste or a lone ".", empties
        /// the whole box instead of keeping part of it.
        /// </summary>
        private void txtStopPrice_TextChanged(object sender, EventArgs e)
        {
            double d = 0;
            if (!double.TryParse(txtStopPrice.Text, out d))
            {
                this.txtStopPrice.Text = "";
            }
        }

        /// <summary>
        /// Passes digits and control keys, plus at most one '.'. A second '.' is rejected when the
        /// box already contains one, so "12.5" followed by '.' stays "12.5".
        /// </summary>
        private void txtStopPrice_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                if (e.KeyChar != '.' || (e.KeyChar == '.' && txtStopPrice.Text.Contains(".")))
                {

                    e.Handled = true;
                }
            }
        }

        private void txtLimitPrice_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                if (e.KeyChar != '.' || (e.KeyChar == '.' && txtLimitPrice.Text.Contains(".")))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Quantity must parse as an int, so pasted text such as "1,000" or "10.5" empties the box.
        /// </summary>
        private void txtQty_TextChanged(object sender, EventArgs e)
        {
            int i;
            if (!int.TryParse(txtQty.Text, out i))
            {
                this.txtQty.Text = "";
            }
        }

        private void txtLimitPrice_TextChanged(object sender, EventArgs e)
        {
            double d;
            if (!double.TryParse(txtLimitPrice.Text, out d))
            {
                this.txtLimitPrice.Text = "";
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Which price box a clicked quote-panel price goes into. It starts as "limit" and changes
        /// whenever the stop or limit box receives focus.
        /// </summary>
        private string selectedPrice = "limit";
        /// <summary>
        /// Ignores missing and non-positive prices, then writes the clicked price into whichever
        /// box last had focus. It then focuses that box again, which keeps selectedPrice unchanged.
        /// </summary>
        private void instrumentDetail_PriceSelected(object sender, Controls.Trading.PriceSelectedEventArgs e)
        {
            if (e.Price != null && e.Price > 0)
            {
                if (selectedPrice == "limit")
                {
                    txtLimitPrice.Text = e.Price.ToString();
                    txtLimitPrice.Focus();
                }
                else if (selectedPrice == "stop")
                {
                    txtStopPrice.Text = e.Price.ToString();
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
        /// Parses the current quantity as a float, with an empty box counting as 0, and lets
        /// TradingService choose the previous lot size for this instrument.
        /// </summary>
        private void btnPrevQtyLot_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                var currQty = string.IsNullOrEmpty(txtQty.Text) ? 0 : float.Parse(txtQty.Text);

                currQty = TradingService.PrevLotQty(currQty, _instrument);

                txtQty.Text = currQty.ToString();
            }
        }

        private void btnNextQtyLot_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                var currQty = string.IsNullOrEmpty(txtQty.Text) ? 0 : float.Parse(txtQty.Text);

                currQty = TradingService.NextLotQty(currQty, _instrument);

                txtQty.Text = currQty.ToString();
            }
        }

        /// <summary>
        /// A stop box that is empty or holds 0 is seeded from the last traded price, multiplied by
        /// the quote's Unit, instead of being stepped. Stepping from 0 happens only when there is no
        /// quote or no last price.
        /// </summary>
        private void btnPrevStopPriceStep_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                var currPrice = string.IsNullOrEmpty(txtStopPrice.Text) ? 0 : float.Parse(txtStopPrice.Text);

                if (currPrice == 0)
                {
                    var realtime = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (realtime != null)
                    {
                        if (realtime.Last != null)
                        {
                            currPrice = realtime.Last.Value * realtime.Unit;
                            txtStopPrice.Text = currPrice.ToString();
                            return;
                        }
                    }
                }


                currPrice = TradingService.PrevPriceStep(currPrice, _instrument);

                txtStopPrice.Text = currPrice.ToString();
            }
        }


        /// <summary>
        /// As with the previous-step button, an empty or zero stop box is seeded from the last
        /// price, multiplied by the quote's Unit. Otherwise the value moves up one
        /// price step for the instrument.
        /// </summary>
        private void btnNextStopPriceStep_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                var currPrice = string.IsNullOrEmpty(txtStopPrice.Text) ? 0 : float.Parse(txtStopPrice.Text);

                if (currPrice == 0)
                {
                    var realtime = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (realtime != null)
                    {
                        if (realtime.Last != null)
                        {
                            currPrice = realtime.Last.Value * realtime.Unit;
                            txtStopPrice.Text = currPrice.ToString();
                            return;
                        }
                    }
                }


                currPrice = TradingService.NextPriceStep(currPrice, _instrument);

                txtStopPrice.Text = currPrice.ToString();
            }
        }
        /// <summary>
        /// An empty or zero limit box is seeded from the quote, scaled by Unit, instead of being
        /// stepped. A buy order uses the ask and a sell order uses the bid, each only when
        /// positive. Without one, it falls back to the last price, so an ask of 25.3 with Unit 1000
        /// fills in 25300.
        /// </summary>
        private void btnPrevLimitPriceStep_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                var currPrice = string.IsNullOrEmpty(txtLimitPrice.Text) ? 0 : float.Parse(txtLimitPrice.Text);

                if (currPrice == 0)
                {
                    var realtime = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (realtime != null)
                    {
                        if (cbSide.SelectedIndex == 0)
                        {
                            if (realtime.Ask != null && realtime.Ask > 0)
                            {
                                currPrice = realtime.Ask.Value * realtime.Unit;
                                txtLimitPrice.Text = currPrice.ToString();
                                return;
                            }
                        }
                        else
                        {
                            if (realtime.Bid != null && realtime.Bid > 0)
                            {
                                currPrice = realtime.Bid.Value * realtime.Unit;
                                txtLimitPrice.Text = currPrice.ToString();
                                return;
                            }
                        }
                        if (realtime.Last != null)
                        {
                            currPrice = realtime.Last.Value * realtime.Unit;
                            txtLimitPrice.Text = currPrice.ToString();
                            return;
                        }
                    }

                }

                // The step is applied only to a nonzero price, or to 0 when no quote could seed
                // it.
                currPrice = TradingService.PrevPriceStep(currPrice, _instrument);
                txtLimitPrice.Text = currPrice.ToString();
            }
        }


        /// <summary>
        /// Mirrors the previous-step handler: it seeds an empty box from ask, bid or last, scaled
        /// by Unit, and otherwise moves up one price step.
        /// </summary>
        private void btnNextLimitPriceStep_Click(object sender, EventArgs e)
        {
            if (_instrument != null)
            {
                var currPrice = string.IsNullOrEmpty(txtLimitPrice.Text) ? 0 : float.Parse(txtLimitPrice.Text);

                if (currPrice == 0)
                {
                    var realtime = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (realtime != null)
                    {
                        if (cbSide.SelectedIndex == 0)
                        {
                            if (realtime.Ask != null && realtime.Ask > 0)
                            {
                                currPrice = realtime.Ask.Value * realtime.Unit;
                                txtLimitPrice.Text = currPrice.ToString();
                                return;
                            }
                        }
                        else
                        {
                            if (realtime.Bid != null && realtime.Bid > 0)
                            {
                                currPrice = realtime.Bid.Value * realtime.Unit;
                                txtLimitPrice.Text = currPrice.ToString();
                                return;
                            }
                        }
                        if (realtime.Last != null)
                        {
                            currPrice = realtime.Last.Value * realtime.Unit;
                            txtLimitPrice.Text = currPrice.ToString();
                            return;
                        }
                    }

                }

                currPrice = TradingService.NextPriceStep(currPrice, _instrument);
                txtLimitPrice.Text = currPrice.ToString();
            }
        }
    }
}
