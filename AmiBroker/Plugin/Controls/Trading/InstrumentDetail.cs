/*
 * Shows the live quote of one chosen security and flashes whatever just changed. Setting
 * Instrument looks the security up, paints any quote already held by RealtimeService and otherwise
 * subscribes to it. Later quotes arrive through RealtimeInfoChanged and are marshalled to the UI
 * thread before UpdateForm runs. UpdateForm compares each quote with _previousInfo, repaints only
 * the groups that differ, gives them a grey background and stamps a LabelTag on each. A separate
 * thread started on Load turns highlighted labels black again once their tag is two seconds old.
 * Clicking a price label raises PriceSelected with the unit-scaled value kept in its tag.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using TelriDex.Api.Models.Trading;
using MiriRen.Entities;
using System.Threading.Tasks;
using System.Drawing;

namespace AmiBroker.Plugin.Controls.Trading
{
    /// <summary>
    /// User control for a dark, fixed-layout quote panel. All label colours assume the black
    /// background set in InitializeComponent.
    /// </summary>
    public class InstrumentDetail : UserControl
    {
        /// <summary>
        /// The security being shown, or null when none is chosen or the lookup found nothing.
        /// OnPriceClick and the quote filter both return early while it is null.
        /// </summary>
        private InstrumentItem _instrument;
        /// <summary>
        /// Written on the UI thread in OnHandleDestroyed and read by the blink thread as its
        /// stop condition.
        /// </summary>
        private volatile bool _disposed;
        /// <summary>
        /// The last quote painted. Null means the next UpdateForm repaints and highlights every
        /// group; ClearForm resets it to null.
        /// </summary>
        private RealtimeInfo _previousInfo;

        /// <summary>
        /// Designer container. Dispose checks it for null before disposing it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Fields named lbl… hold values that UpdateForm and ClearForm change. Fields named labelN
        /// are fixed captions, only set up in InitializeComponent.
        /// </summary>
        private Label lblCeiling;
        private Label lblName;
        private Label label1;
        private Label label2;
        private Label lblFloor;
        private Label label4;
        private Label lblBasic;
        private Label label3;
        private Label lblLast;
        private Label label6;
        private Label lblTradeVol;
        private Label label8;
        private Label lblTotalVol;
        private Label label5;
        private Label lblBid;
        private Label lblBidSize;
        private Label lblAskSize;
        private Label label10;
        private Label lblAsk;
        private Label lblAskSize2;
        private Label lblAsk2;
        private Label lblBidSize2;
        private Label lblBid2;
        private Label lblAskSize3;
        private Label lblAsk3;
        private Label lblBidSize3;
        private Label lblBid3;

        public string Instrument
        {
            // Returns null until a security has been found.
            get { return _instrument?.Instrument; }
            set
            {
                // A null or empty symbol blanks the name and every value.
                if (!string.IsNullOrEmpty(value))
                {
                    // Waits synchronously for the lookup, so the UI thread is held until it
                    // completes.
                    _instrument = TradingService.GetInstrument(value).Result;
                    if (_instrument == null)
                    {
                        lblName.Text = string.Empty;
                        ClearForm();
                        return;
                    }

                    lblName.Text = _instrument.Name + " (" + _instrument.Exchange + ")";

                    // A quote already held by RealtimeService is painted at once. Without one, the
                    // panel stays blank until RealtimeInfoChanged delivers a quote for this
                    // symbol.
                    RealtimeInfo info = RealtimeService.GetRealtimeInfo(_instrument.Symbol);
                    if (info != null)
                    {
                        UpdateForm(info);
                    }
                    else
                    {
                        ClearForm();
                        RealtimeService.Subscribe(new[] { _instrument.Symbol });
                    }
                }
                else
                {
                    lblName.Text = string.Empty;
                    ClearForm();
                }
            }
        }

        public InstrumentDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subscribes here and unsubscribes in OnHandleDestroyed, so quote events reach the control
        /// only while it has a window handle.
        /// </summary>
        private void InstrumentDetail_Load(object sender, EventArgs e)
        {
            RealtimeService.RealtimeInfoChanged += RealtimeService_RealtimeInfoChanged;
            StartBlink();
        }

        private void StartBlink()
        {
            // Only the value labels that UpdateForm highlights are scanned. lblName and the
            // captions never get a LabelTag.
            Label[] labels = new[]
            {
                lblLast, lblTradeVol, lblTotalVol,
                lblCeiling, lblFloor, lblBasic,
                lblBid, lblBidSize,
                lblBid2, lblBidSize2,
                lblBid3, lblBidSize3,
                lblAsk, lblAskSize,
                lblAsk2, lblAskSize2,
                lblAsk3, lblAskSize3
            };

            var blinkThread = new Thread(() =>
            {
                // Runs until OnHandleDestroyed sets _disposed, checking about every half second.
                while (!_disposed)
                {
                    // Taken before the Invoke, so every label in one pass is judged against the
                    // same instant.
                    var now = DateTime.Now;
                    // The label colours can only be changed on the UI thread, so the check runs
                    // there and this thread waits for it.
                    try
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            foreach (var label in labels)
                            {
                                var tag = label.Tag as LabelTag;
                                // A null LastChangedDate compares false, so labels that have already
                                // faded are skipped. Example: a label changed at 10:00:00.0 fades on
                                // the first pass at or after 10:00:02.0, so the highlight lasts
                                // between two and two and a half seconds.
                                if (tag != null && tag.LastChangedDate <= now.AddSeconds(-2))
                                {
                                    // Clears only the date. The tag itself and its Value stay, so the
                                    // label can still be clicked for an order.
                                    tag.LastChangedDate = null;
                                    label.BackColor = Color.Black;
                                }
                            }
                        }));
                    }
                    catch (InvalidOperationException)
                    {
                        // The handle was destroyed after the check above (ObjectDisposedException
                        // included): the loop ends as _disposed would have ended it.
                        break;
                    }

                    Thread.Sleep(500);
                }
            });

            blinkThread.Start();
        }

        /// <summary>
        /// Unsubscribing first stops new quotes from queuing work for a control whose handle is
        /// gone. Setting _disposed ends the blink loop on its next check.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            RealtimeService.RealtimeInfoChanged -= RealtimeService_RealtimeInfoChanged;
            _disposed = true;
            base.OnHandleDestroyed(e);
        }

        private void RealtimeService_RealtimeInfoChanged(RealtimeInfo info)
        {
            // The event carries quotes for every subscribed symbol. Only quotes for the current
            // security are painted.
            if (_instrument != null && info.Symbol == _instrument.Symbol)
            {
                // The work is handed to a pool thread that waits on Invoke, so the thread raising
                // the event does not block while the UI thread paints.
                Task.Run(() =>
                {
                    this.Invoke(new MethodInvoker(() => 
                    {
                        UpdateForm(info);
                    }));
                });
            }
        }

        /// <summary>
        /// Blanks every value label, removes its highlight and drops its tag, so a blanked price
        /// cannot be clicked for an order.
        /// </summary>
        private void ClearForm()
        {
            lblCeiling.Text = string.Empty;
            lblFloor.Text = string.Empty;
            lblBasic.Text = string.Empty;
            
            lblLast.Text = string.Empty;
            lblTradeVol.Text = string.Empty;
            lblTotalVol.Text = string.Empty;

            lblBid.Text = string.Empty;
            lblBidSize.Text = string.Empty;
            lblBid2.Text = string.Empty;
            lblBidSize2.Text = string.Empty;
            lblBid3.Text = string.Empty;
            lblBidSize3.Text = string.Empty;

            lblAsk.Text = string.Empty;
            lblAskSize.Text = string.Empty;
            lblAsk2.Text = string.Empty;
            lblAskSize2.Text = string.Empty;
            lblAsk3.Text = string.Empty;
            lblAskSize3.Text = string.Empty;

            lblCeiling.BackColor = Color.Black;
            lblFloor.BackColor = Color.Black;
            lblBasic.BackColor = Color.Black;

            lblLast.BackColor = Color.Black;
            lblTradeVol.BackColor = Color.Black;
            lblTotalVol.BackColor = Color.Black;

            lblBid.BackColor = Color.Black;
            lblBidSize.BackColor = Color.Black;
            lblBid2.BackColor = Color.Black;
            lblBidSize2.BackColor = Color.Black;
            lblBid3.BackColor = Color.Black;
            lblBidSize3.BackColor = Color.Black;

            lblAsk.BackColor = Color.Black;
            lblAskSize.BackColor = Color.Black;
            lblAsk2.BackColor = Color.Black;
            lblAskSize2.BackColor = Color.Black;
            lblAsk3.BackColor = Color.Black;
            lblAskSize3.BackColor = Color.Black;

            foreach (Control control in Controls)
            {
                control.Tag = null;
            }

            // Without this, the next UpdateForm would compare against the old quote and leave
            // fields unchanged that now read empty.
            _previousInfo = null;
        }   

        /// <summary>
        /// Repaints each group whose fields differ from _previousInfo, or every group when it is
        /// null. Price tags store price × Unit and volume tags store the raw size. Example: a
        /// Ceiling of 25.3 with a Unit of 1000 gives a tag Value of 25300. A null field gives a
        /// null Value.
        /// </summary>
        private void UpdateForm(RealtimeInfo info)
        {
            // One timestamp for the whole update, so every label changed together fades on the
            // same blink pass.
            var now = DateTime.Now;

            if (_previousInfo == null || info.Ceiling != _previousInfo.Ceiling)
            {
                lblCeiling.Text = info.Ceiling.HasValue ? info.Ceiling.ToString() : string.Empty;
                lblCeiling.BackColor = Color.FromArgb(75, 75, 75);
                lblCeiling.Tag = new LabelTag { LastChangedDate = now, Value = info.Ceiling * info.Unit };
            }

            if (_previousInfo == null || info.Floor != _previousInfo.Floor)
            {
                lblFloor.Text = info.Floor.HasValue ? info.Floor.ToString() : string.Empty;
                lblFloor.BackColor = Color.FromArgb(75, 75, 75);
                lblFloor.Tag = new LabelTag { LastChangedDate = now, Value = info.Floor * info.Unit };
            }

            if (_previousInfo == null || info.Prev != _previousInfo.Prev)
            {
                lblBasic.Text = info.Prev.HasValue ? info.Prev.ToString() : string.Empty;
                lblBasic.BackColor = Color.FromArgb(75, 75, 75);
                lblBasic.Tag = new LabelTag { LastChangedDate = now, Value = info.Prev * info.Unit };
            }

            // The last price, the trade volume and the total volume are treated as one group. A
            // change in any one of them repaints and highlights all three.
            if (_previousInfo == null || info.Last != _previousInfo.Last || info.TradeVol != _previousInfo.TradeVol || info.TotalVol != _previousInfo.TotalVol)
            {
                lblLast.Text = info.Last.HasValue ? info.Last.ToString() : string.Empty;
                lblLast.ForeColor = GetPriceColor(info.Last, info);
                lblTradeVol.Text = info.TradeVol.HasValue ? info.TradeVol.ToString() : string.Empty;
                lblTotalVol.Text = info.TotalVol.HasValue ? info.TotalVol.ToString() : string.Empty;

                lblLast.BackColor = Color.FromArgb(75, 75, 75);
                lblLast.Tag = new LabelTag { LastChangedDate = now, Value = info.Last * info.Unit };

                lblTradeVol.BackColor = Color.FromArgb(75, 75, 75);
                lblTradeVol.Tag = new LabelTag { LastChangedDate = now, Value = info.TradeVol };

                lblTotalVol.BackColor = Color.FromArgb(75, 75, 75);
                lblTotalVol.Tag = new LabelTag { LastChangedDate = now, Value = info.TotalVol };
            }

            if (_previousInfo == null || info.Bid != _previousInfo.Bid || info.BidSize != _previousInfo.BidSize)
            {
                // A Bid of -1 shows as "ATO" and -2 as "ATC" instead of a number. Only the first
                // bid and ask levels get this mapping.
                if (info.Bid == -1)
                {
                    lblBid.Text = "ATO";
                }
                else if (info.Bid == -2)
                {
                    lblBid.Text = "ATC";
                }
                else
                {
                    lblBid.Text = info.Bid.HasValue ? info.Bid.ToString() : string.Empty;
                }

                // Values at or below zero, including the -1 and -2 codes, get white from
                // GetPriceColor.
                lblBid.ForeColor = GetPriceColor(info.Bid, info);
                lblBidSize.Text = info.BidSize.HasValue ? info.BidSize.ToString() : string.Empty;

                lblBid.BackColor = Color.FromArgb(75, 75, 75);
                lblBid.Tag = new LabelTag { LastChangedDate = now, Value = info.Bid * info.Unit };

                lblBidSize.BackColor = Color.FromArgb(75, 75, 75);
                lblBidSize.Tag = new LabelTag { LastChangedDate = now, Value = info.BidSize };
            }

            if (_previousInfo == null || info.Bid2 != _previousInfo.Bid2 || info.BidSize2 != _previousInfo.BidSize2)
            {
                lblBid2.Text = info.Bid2.HasValue ? info.Bid2.ToString() : string.Empty;
                lblBid2.ForeColor = GetPriceColor(info.Bid2, info);
                lblBidSize2.Text = info.BidSize2.HasValue ? info.BidSize2.ToString() : string.Empty;

                lblBid2.BackColor = Color.FromArgb(75, 75, 75);
                lblBid2.Tag = new LabelTag { LastChangedDate = now, Value = info.Bid2 * info.Unit };

                lblBidSize2.BackColor = Color.FromArgb(75, 75, 75);
                lblBidSize2.Tag = new LabelTag { LastChangedDate = now, Value = info.BidSize2 };
            }

            if (_previousInfo == null || info.Bid3 != _previousInfo.Bid3 || info.BidSize3 != _previousInfo.BidSize3)
            {
                lblBid3.Text = info.Bid3.HasValue ? info.Bid3.ToString() : string.Empty;
                lblBid3.ForeColor = GetPriceColor(info.Bid3, info);
                lblBidSize3.Text = info.BidSize3.HasValue ? info.BidSize3.ToString() : string.Empty;

                lblBid3.BackColor = Color.FromArgb(75, 75, 75);
                lblBid3.Tag = new LabelTag { LastChangedDate = now, Value = info.Bid3 * info.Unit };

                lblBidSize3.BackColor = Color.FromArgb(75, 75, 75);
                lblBidSize3.Tag = new LabelTag { LastChangedDate = now, Value = info.BidSize3 };
            }

            if (_previousInfo == null || info.Ask != _previousInfo.Ask || info.AskSize != _previousInfo.AskSize)
            {
                if (info.Ask == -1)
                {
                    lblAsk.Text = "ATO";
                }
                else if (info.Ask == -2)
                {
                    lblAsk.Text = "ATC";
                }
                else
                {
                    lblAsk.Text = info.Ask.HasValue ? info.Ask.ToString() : string.Empty;
                }

                lblAsk.ForeColor = GetPriceColor(info.Ask, info);
                lblAskSize.Text = info.AskSize.HasValue ? info.AskSize.ToString() : string.Empty;

                lblAsk.BackColor = Color.FromArgb(75, 75, 75);
                lblAsk.Tag = new LabelTag { LastChangedDate = now, Value = info.Ask * info.Unit };

                lblAskSize.BackColor = Color.FromArgb(75, 75, 75);
                lblAskSize.Tag = new LabelTag { LastChangedDate = now, Value = info.AskSize };
            }

            if (_previousInfo == null || info.Ask2 != _previousInfo.Ask2 || info.AskSize2 != _previousInfo.AskSize2)
            {
                lblAsk2.Text = info.Ask2.HasValue ? info.Ask2.ToString() : string.Empty;
                lblAsk2.ForeColor = GetPriceColor(info.Ask2, info);
                lblAskSize2.Text = info.AskSize2.HasValue ? info.AskSize2.ToString() : string.Empty;

                lblAsk2.BackColor = Color.FromArgb(75, 75, 75);
                lblAsk2.Tag = new LabelTag { LastChangedDate = now, Value = info.Ask2 * info.Unit };

                lblAskSize2.BackColor = Color.FromArgb(75, 75, 75);
                lblAskSize2.Tag = new LabelTag { LastChangedDate = now, Value = info.AskSize2 };
            }

            if (_previousInfo == null || info.Ask3 != _previousInfo.Ask3 || info.AskSize3 != _previousInfo.AskSize3)
            {
                lblAsk3.Text = info.Ask3.HasValue ? info.Ask3.ToString() : string.Empty;
                lblAsk3.ForeColor = GetPriceColor(info.Ask3, info);
                lblAskSize3.Text = info.AskSize3.HasValue ? info.AskSize3.ToString() : string.Empty;

                lblAsk3.BackColor = Color.FromArgb(75, 75, 75);
                lblAsk3.Tag = new LabelTag { LastChangedDate = now, Value = info.Ask3 * info.Unit };

                lblAskSize3.BackColor = Color.FromArgb(75, 75, 75);
                lblAskSize3.Tag = new LabelTag { LastChangedDate = now, Value = info.AskSize3 };
            }

            // Keeps a reference to this quote as the baseline for the next comparison.
            _previousInfo = info;
        }

        /// <summary>
        /// The checks run in a fixed order, and the first match wins. Null or non-positive prices
        /// are white, a price equal to Prev is yellow, then Ceiling is pink, Floor is aquamarine,
        /// above Prev is lime, and anything else is red. Example: with Prev 20 and Ceiling 21.4, a
        /// price of 21.4 is pink, not lime. With Prev null, every positive price that matches
        /// neither Ceiling nor Floor falls to red.
        /// </summary>
        private Color GetPriceColor(float? price, RealtimeInfo info)
        {
            if (price == null || price <= 0)
            {
                return Color.White;
            }
            else if (price == info.Prev)
            {
                return Color.Yellow;
            }
            else if (price == info.Ceiling)
            {
                return Color.DeepPink;
            }
            else if (price == info.Floor)
            {
                return Color.Aquamarine;
            }
            else if (price > info.Prev)
            {
                return Color.Lime;
            }
            else
            {
                return Color.Red;
            }
        }

        public delegate void PriceSelectedEventHandler(object sender, PriceSelectedEventArgs e);
        /// <summary>
        /// Raised when a price label with a tag is clicked. Carries the security's Instrument and
        /// the clicked price × Unit.
        /// </summary>
        public event PriceSelectedEventHandler PriceSelected;
        /// <summary>
        /// Wired in InitializeComponent only to the ceiling, floor, reference, last and six bid/ask
        /// price labels. Volume labels are not wired. A label that has never been painted, or was
        /// blanked by ClearForm since, has no tag, so clicking it does nothing.
        /// </summary>
        private void OnPriceClick(object sender, EventArgs e)
        {
            if (_instrument == null)
            {
                return;
            }

            var tag = ((Label)sender).Tag as LabelTag;
            if (tag != null)
            {
                PriceSelected?.Invoke(this, new PriceSelectedEventArgs()
                {
                    Instrument = _instrument.Instrument,
                    Price = tag.Value
                });
            }
        }

        /// <summary>
        /// Releases the designer container. Ending the blink thread and unsubscribing from quotes
        /// happen in OnHandleDestroyed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 320×323 layout: captions on top, each value label below its caption,
        /// bid sizes and prices on the left, asks on the right. The default ForeColor of the
        /// ceiling, floor and reference labels matches the fixed colours in GetPriceColor. Also
        /// wires Load to InstrumentDetail_Load, which starts the blink thread.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCeiling = new Label();
            this.lblName = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.lblFloor = new Label();
            this.label4 = new Label();
            this.lblBasic = new Label();
            this.label3 = new Label();
            this.lblLast = new Label();
            this.label6 = new Label();
            this.lblTradeVol = new Label();
            this.label8 = new Label();
            this.lblTotalVol = new Label();
            this.label5 = new Label();
            this.lblBid = new Label();
            this.lblBidSize = new Label();
            this.lblAskSize = new Label();
            this.label10 = new Label();
            this.lblAsk = new Label();
            this.lblAskSize2 = new Label();
            this.lblAsk2 = new Label();
            this.lblBidSize2 = new Label();
            this.lblBid2 = new Label();
            this.lblAskSize3 = new Label();
            this.lblAsk3 = new Label();
            this.lblBidSize3 = new Label();
            this.lblBid3 = new Label();
            this.SuspendLayout();
            // 
            // lblCeiling
            // 
            this.lblCeiling.Cursor = Cursors.Hand;
            this.lblCeiling.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblCeiling.ForeColor = Color.DeepPink;
            this.lblCeiling.Location = new Point(8, 80);
            this.lblCeiling.Name = "lblCeiling";
            this.lblCeiling.Size = new Size(78, 22);
            this.lblCeiling.TabIndex = 0;
            this.lblCeiling.Text = "---";
            this.lblCeiling.Click += new EventHandler(this.OnPriceClick);
            // 
            // lblName
            // 
            this.lblName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblName.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblName.ForeColor = Color.White;
            this.lblName.Location = new Point(9, 7);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(303, 37);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "---";
            // 
            // label1
            // 
            this.label1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(8, 53);
            this.label1.Name = "label1";
            this.label1.Size = new Size(78, 20);
            this.label1.TabIndex = 2;
            this.label1.Text = "Trần";
            // 
            // label2
            // 
            this.label2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(92, 53);
            this.label2.Name = "label2";
            this.label2.Size = new Size(78, 20);
            this.label2.TabIndex = 4;
            this.label2.Text = "Sàn";
            // 
            // lblFloor
            // 
            this.lblFloor.Cursor = Cursors.Hand;
            this.lblFloor.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblFloor.ForeColor = Color.Aquamarine;
            this.lblFloor.Location = new Point(92, 80);
            this.lblFloor.Name = "lblFloor";
            this.lblFloor.Size = new Size(78, 22);
            this.lblFloor.TabIndex = 3;
            this.lblFloor.Text = "---";
            this.lblFloor.Click += new EventHandler(this.OnPriceClick);
            // 
            // label4
            // 
            this.label4.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label4.ForeColor = Color.White;
            this.label4.Location = new Point(176, 53);
            this.label4.Name = "label4";
            this.label4.Size = new Size(92, 20);
            this.label4.TabIndex = 6;
            this.label4.Text = "Tham chiếu";
            // 
            // lblBasic
            // 
            this.lblBasic.Cursor = Cursors.Hand;
            this.lblBasic.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblBasic.ForeColor = Color.Yellow;
            this.lblBasic.Location = new Point(176, 80);
            this.lblBasic.Name = "lblBasic";
            this.lblBasic.Size = new Size(92, 22);
            this.lblBasic.TabIndex = 5;
            this.lblBasic.Text = "---";
            this.lblBasic.Click += new EventHandler(this.OnPriceClick);
            // 
            // label3
            // 
            this.label3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(9, 113);
            this.label3.Name = "label3";
            this.label3.Size = new Size(78, 20);
            this.label3.TabIndex = 8;
            this.label3.Text = "Khớp";
            // 
            // lblLast
            // 
            this.lblLast.Cursor = Cursors.Hand;
            this.lblLast.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblLast.ForeColor = Color.White;
            this.lblLast.Location = new Point(9, 140);
            this.lblLast.Name = "lblLast";
            this.lblLast.Size = new Size(78, 22);
            this.lblLast.TabIndex = 7;
            this.lblLast.Text = "---";
            this.lblLast.Click += new EventHandler(this.OnPriceClick);
            // 
            // label6
            // 
            this.label6.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label6.ForeColor = Color.White;
            this.label6.Location = new Point(91, 113);
            this.label6.Name = "label6";
            this.label6.Size = new Size(78, 20);
            this.label6.TabIndex = 10;
            this.label6.Text = "KL khớp";
            // 
            // lblTradeVol
            // 
            this.lblTradeVol.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblTradeVol.ForeColor = Color.White;
            this.lblTradeVol.Location = new Point(91, 140);
            this.lblTradeVol.Name = "lblTradeVol";
            this.lblTradeVol.Size = new Size(78, 22);
            this.lblTradeVol.TabIndex = 9;
            this.lblTradeVol.Text = "---";
            // 
            // label8
            // 
            this.label8.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label8.ForeColor = Color.White;
            this.label8.Location = new Point(176, 113);
            this.label8.Name = "label8";
            this.label8.Size = new Size(92, 20);
            this.label8.TabIndex = 12;
            this.label8.Text = "Tổng KL";
            // 
            // lblTotalVol
            // 
            this.lblTotalVol.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblTotalVol.ForeColor = Color.White;
            this.lblTotalVol.Location = new Point(176, 140);
            this.lblTotalVol.Name = "lblTotalVol";
            this.lblTotalVol.Size = new Size(92, 22);
            this.lblTotalVol.TabIndex = 11;
            this.lblTotalVol.Text = "---";
            // 
            // label5
            // 
            this.label5.BackColor = Color.FromArgb(100, 100, 100);
            this.label5.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label5.ForeColor = Color.White;
            this.label5.Location = new Point(9, 180);
            this.label5.Name = "label5";
            this.label5.Size = new Size(141, 24);
            this.label5.TabIndex = 14;
            this.label5.Text = "ĐẶT MUA";
            this.label5.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblBid
            // 
            this.lblBid.Cursor = Cursors.Hand;
            this.lblBid.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblBid.ForeColor = Color.White;
            this.lblBid.Location = new Point(90, 215);
            this.lblBid.Name = "lblBid";
            this.lblBid.Size = new Size(60, 22);
            this.lblBid.TabIndex = 13;
            this.lblBid.Text = "---";
            this.lblBid.TextAlign = ContentAlignment.TopRight;
            this.lblBid.Click += new EventHandler(this.OnPriceClick);
            // 
            // lblBidSize
            // 
            this.lblBidSize.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblBidSize.ForeColor = Color.White;
            this.lblBidSize.Location = new Point(6, 215);
            this.lblBidSize.Name = "lblBidSize";
            this.lblBidSize.Size = new Size(78, 22);
            this.lblBidSize.TabIndex = 15;
            this.lblBidSize.Text = "---";
            this.lblBidSize.TextAlign = ContentAlignment.TopRight;
            // 
            // lblAskSize
            // 
            this.lblAskSize.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblAskSize.ForeColor = Color.White;
            this.lblAskSize.Location = new Point(234, 215);
            this.lblAskSize.Name = "lblAskSize";
            this.lblAskSize.Size = new Size(78, 22);
            this.lblAskSize.TabIndex = 18;
            this.lblAskSize.Text = "---";
            // 
            // label10
            // 
            this.label10.BackColor = Color.FromArgb(100, 100, 100);
            this.label10.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label10.ForeColor = Color.White;
            this.label10.Location = new Point(168, 180);
            this.label10.Name = "label10";
            this.label10.Size = new Size(144, 24);
            this.label10.TabIndex = 17;
            this.label10.Text = "ĐẶT BÁN";
            this.label10.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblAsk
            // 
            this.lblAsk.Cursor = Cursors.Hand;
            this.lblAsk.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblAsk.ForeColor = Color.White;
            this.lblAsk.Location = new Point(168, 215);
            this.lblAsk.Name = "lblAsk";
            this.lblAsk.Size = new Size(60, 22);
            this.lblAsk.TabIndex = 16;
            this.lblAsk.Text = "---";
            this.lblAsk.Click += new EventHandler(this.OnPriceClick);
            // 
            // lblAskSize2
            // 
            this.lblAskSize2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblAskSize2.ForeColor = Color.White;
            this.lblAskSize2.Location = new Point(234, 243);
            this.lblAskSize2.Name = "lblAskSize2";
            this.lblAskSize2.Size = new Size(78, 22);
            this.lblAskSize2.TabIndex = 22;
            this.lblAskSize2.Text = "---";
            // 
            // lblAsk2
            // 
            this.lblAsk2.Cursor = Cursors.Hand;
            this.lblAsk2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblAsk2.ForeColor = Color.White;
            this.lblAsk2.Location = new Point(168, 243);
            this.lblAsk2.Name = "lblAsk2";
            this.lblAsk2.Size = new Size(60, 22);
            this.lblAsk2.TabIndex = 21;
            this.lblAsk2.Text = "---";
            this.lblAsk2.Click += new EventHandler(this.OnPriceClick);
            // 
            // lblBidSize2
            // 
            this.lblBidSize2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblBidSize2.ForeColor = Color.White;
            this.lblBidSize2.Location = new Point(6, 243);
            this.lblBidSize2.Name = "lblBidSize2";
            this.lblBidSize2.Size = new Size(78, 22);
            this.lblBidSize2.TabIndex = 20;
            this.lblBidSize2.Text = "---";
            this.lblBidSize2.TextAlign = ContentAlignment.TopRight;
            // 
            // lblBid2
            // 
            this.lblBid2.Cursor = Cursors.Hand;
            this.lblBid2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblBid2.ForeColor = Color.White;
            this.lblBid2.Location = new Point(90, 243);
            this.lblBid2.Name = "lblBid2";
            this.lblBid2.Size = new Size(60, 22);
            this.lblBid2.TabIndex = 19;
            this.lblBid2.Text = "---";
            this.lblBid2.TextAlign = ContentAlignment.TopRight;
            this.lblBid2.Click += new EventHandler(this.OnPriceClick);
            // 
            // lblAskSize3
            // 
            this.lblAskSize3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblAskSize3.ForeColor = Color.White;
            this.lblAskSize3.Location = new Point(234, 274);
            this.lblAskSize3.Name = "lblAskSize3";
            this.lblAskSize3.Size = new Size(78, 22);
            this.lblAskSize3.TabIndex = 26;
            this.lblAskSize3.Text = "---";
            // 
            // lblAsk3
            // 
            this.lblAsk3.Cursor = Cursors.Hand;
            this.lblAsk3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblAsk3.ForeColor = Color.White;
            this.lblAsk3.Location = new Point(168, 274);
            this.lblAsk3.Name = "lblAsk3";
            this.lblAsk3.Size = new Size(60, 22);
            this.lblAsk3.TabIndex = 25;
            this.lblAsk3.Text = "---";
            this.lblAsk3.Click += new EventHandler(this.OnPriceClick);
            // 
            // lblBidSize3
            // 
            this.lblBidSize3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblBidSize3.ForeColor = Color.White;
            this.lblBidSize3.Location = new Point(6, 274);
            this.lblBidSize3.Name = "lblBidSize3";
            this.lblBidSize3.Size = new Size(78, 22);
            this.lblBidSize3.TabIndex = 24;
            this.lblBidSize3.Text = "---";
            this.lblBidSize3.TextAlign = ContentAlignment.TopRight;
            // 
            // lblBid3
            // 
            this.lblBid3.Cursor = Cursors.Hand;
            this.lblBid3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblBid3.ForeColor = Color.White;
            this.lblBid3.Location = new Point(90, 274);
            this.lblBid3.Name = "lblBid3";
            this.lblBid3.Size = new Size(60, 22);
            this.lblBid3.TabIndex = 23;
            this.lblBid3.Text = "---";
            this.lblBid3.TextAlign = ContentAlignment.TopRight;
            this.lblBid3.Click += new EventHandler(this.OnPriceClick);
            // 
            // InstrumentDetail
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Controls.Add(this.lblAskSize3);
            this.Controls.Add(this.lblAsk3);
            this.Controls.Add(this.lblBidSize3);
            this.Controls.Add(this.lblBid3);
            this.Controls.Add(this.lblAskSize2);
            this.Controls.Add(this.lblAsk2);
            this.Controls.Add(this.lblBidSize2);
            this.Controls.Add(this.lblBid2);
            this.Controls.Add(this.lblAskSize);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.lblAsk);
            this.Controls.Add(this.lblBidSize);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblBid);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.lblTotalVol);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblTradeVol);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblLast);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblBasic);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblFloor);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblCeiling);
            this.Name = "InstrumentDetail";
            this.Size = new Size(320, 323);
            this.Load += new EventHandler(this.InstrumentDetail_Load);
            this.ResumeLayout(false);
        }
    }
}
