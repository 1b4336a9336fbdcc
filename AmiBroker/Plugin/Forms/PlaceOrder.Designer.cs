namespace AmiBroker.Plugin.Forms
{
    partial class PlaceOrder
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lnkAccountInfo = new System.Windows.Forms.LinkLabel();
            this.cbAccounts = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtSymbol = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnNextQtyLot = new System.Windows.Forms.Button();
            this.btnPrevQtyLot = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnStopPrice = new System.Windows.Forms.Panel();
            this.btnNextStopPriceStep = new System.Windows.Forms.Button();
            this.btnPrevStopPriceStep = new System.Windows.Forms.Button();
            this.txtStopPrice = new System.Windows.Forms.TextBox();
            this.lblStopPrice = new System.Windows.Forms.Label();
            this.pnLimitPrice = new System.Windows.Forms.Panel();
            this.btnNextLimitPriceStep = new System.Windows.Forms.Button();
            this.btnPrevLimitPriceStep = new System.Windows.Forms.Button();
            this.txtLimitPrice = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtQty = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbSide = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblBrokerUser = new System.Windows.Forms.Label();
            this.instrumentDetail = new AmiBroker.Plugin.Controls.Trading.InstrumentDetail();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnStopPrice.SuspendLayout();
            this.pnLimitPrice.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.Green;
            this.btnOK.Enabled = false;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(364, 299);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 34);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "MUA";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lnkAccountInfo);
            this.groupBox1.Controls.Add(this.cbAccounts);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtSymbol);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(560, 101);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Thông tin chung";
            // 
            // lnkAccountInfo
            // 
            this.lnkAccountInfo.AutoSize = true;
            this.lnkAccountInfo.Location = new System.Drawing.Point(360, 64);
            this.lnkAccountInfo.Name = "lnkAccountInfo";
            this.lnkAccountInfo.Size = new System.Drawing.Size(51, 17);
            this.lnkAccountInfo.TabIndex = 9;
            this.lnkAccountInfo.TabStop = true;
            this.lnkAccountInfo.Text = "Chi tiết";
            this.lnkAccountInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAccountInfo_LinkClicked);
            // 
            // cbAccounts
            // 
            this.cbAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccounts.FormattingEnabled = true;
            this.cbAccounts.Location = new System.Drawing.Point(363, 37);
            this.cbAccounts.Name = "cbAccounts";
            this.cbAccounts.Size = new System.Drawing.Size(188, 24);
            this.cbAccounts.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(274, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 17);
            this.label2.TabIndex = 2;
            this.label2.Text = "Tiểu khoản:";
            // 
            // txtSymbol
            // 
            this.txtSymbol.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtSymbol.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtSymbol.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtSymbol.Location = new System.Drawing.Point(93, 37);
            this.txtSymbol.Name = "txtSymbol";
            this.txtSymbol.Size = new System.Drawing.Size(138, 22);
            this.txtSymbol.TabIndex = 1;
            this.txtSymbol.Leave += new System.EventHandler(this.txtSymbol_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Mã CK:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.btnNextQtyLot);
            this.groupBox2.Controls.Add(this.btnPrevQtyLot);
            this.groupBox2.Controls.Add(this.flowLayoutPanel1);
            this.groupBox2.Controls.Add(this.txtQty);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.cbType);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.cbSide);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(12, 136);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(560, 157);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Thông tin đặt lệnh";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 132);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(443, 17);
            this.label3.TabIndex = 14;
            this.label3.Text = "* Điền nhanh giá đặt lệnh bằng cách nhấp vào ô giá ở bảng bên phải";
            // 
            // btnNextQtyLot
            // 
            this.btnNextQtyLot.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNextQtyLot.Location = new System.Drawing.Point(517, 36);
            this.btnNextQtyLot.Name = "btnNextQtyLot";
            this.btnNextQtyLot.Size = new System.Drawing.Size(24, 24);
            this.btnNextQtyLot.TabIndex = 13;
            this.btnNextQtyLot.Text = "+";
            this.btnNextQtyLot.UseVisualStyleBackColor = true;
            this.btnNextQtyLot.Click += new System.EventHandler(this.btnNextQtyLot_Click);
            // 
            // btnPrevQtyLot
            // 
            this.btnPrevQtyLot.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrevQtyLot.Location = new System.Drawing.Point(492, 36);
            this.btnPrevQtyLot.Name = "btnPrevQtyLot";
            this.btnPrevQtyLot.Size = new System.Drawing.Size(24, 24);
            this.btnPrevQtyLot.TabIndex = 12;
            this.btnPrevQtyLot.Text = "-";
            this.btnPrevQtyLot.UseVisualStyleBackColor = true;
            this.btnPrevQtyLot.Click += new System.EventHandler(this.btnPrevQtyLot_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.pnStopPrice);
            this.flowLayoutPanel1.Controls.Add(this.pnLimitPrice);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(274, 65);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(277, 62);
            this.flowLayoutPanel1.TabIndex = 10;
            // 
            // pnStopPrice
            // 
            this.pnStopPrice.Controls.Add(this.btnNextStopPriceStep);
            this.pnStopPrice.Controls.Add(this.btnPrevStopPriceStep);
            this.pnStopPrice.Controls.Add(this.txtStopPrice);
            this.pnStopPrice.Controls.Add(this.lblStopPrice);
            this.pnStopPrice.Location = new System.Drawing.Point(3, 3);
            this.pnStopPrice.Name = "pnStopPrice";
            this.pnStopPrice.Size = new System.Drawing.Size(274, 25);
            this.pnStopPrice.TabIndex = 11;
            // 
            // btnNextStopPriceStep
            // 
            this.btnNextStopPriceStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNextStopPriceStep.Location = new System.Drawing.Point(240, 0);
            this.btnNextStopPriceStep.Name = "btnNextStopPriceStep";
            this.btnNextStopPriceStep.Size = new System.Drawing.Size(24, 24);
            this.btnNextStopPriceStep.TabIndex = 11;
            this.btnNextStopPriceStep.Text = "+";
            this.btnNextStopPriceStep.UseVisualStyleBackColor = true;
            this.btnNextStopPriceStep.Click += new System.EventHandler(this.btnNextStopPriceStep_Click);
            // 
            // btnPrevStopPriceStep
            // 
            this.btnPrevStopPriceStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrevStopPriceStep.Location = new System.Drawing.Point(215, 0);
            this.btnPrevStopPriceStep.Name = "btnPrevStopPriceStep";
            this.btnPrevStopPriceStep.Size = new System.Drawing.Size(24, 24);
            this.btnPrevStopPriceStep.TabIndex = 10;
            this.btnPrevStopPriceStep.Text = "-";
            this.btnPrevStopPriceStep.UseVisualStyleBackColor = true;
            this.btnPrevStopPriceStep.Click += new System.EventHandler(this.btnPrevStopPriceStep_Click);
            // 
            // txtStopPrice
            // 
            this.txtStopPrice.Location = new System.Drawing.Point(86, 1);
            this.txtStopPrice.Name = "txtStopPrice";
            this.txtStopPrice.Size = new System.Drawing.Size(127, 22);
            this.txtStopPrice.TabIndex = 8;
            this.txtStopPrice.TextChanged += new System.EventHandler(this.txtStopPrice_TextChanged);
            this.txtStopPrice.Enter += new System.EventHandler(this.txtStopPrice_Enter);
            this.txtStopPrice.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStopPrice_KeyPress);
            // 
            // lblStopPrice
            // 
            this.lblStopPrice.AutoSize = true;
            this.lblStopPrice.Location = new System.Drawing.Point(3, 3);
            this.lblStopPrice.Name = "lblStopPrice";
            this.lblStopPrice.Size = new System.Drawing.Size(65, 17);
            this.lblStopPrice.TabIndex = 9;
            this.lblStopPrice.Text = "Giá stop:";
            // 
            // pnLimitPrice
            // 
            this.pnLimitPrice.Controls.Add(this.btnNextLimitPriceStep);
            this.pnLimitPrice.Controls.Add(this.btnPrevLimitPriceStep);
            this.pnLimitPrice.Controls.Add(this.txtLimitPrice);
            this.pnLimitPrice.Controls.Add(this.label7);
            this.pnLimitPrice.Location = new System.Drawing.Point(3, 34);
            this.pnLimitPrice.Name = "pnLimitPrice";
            this.pnLimitPrice.Size = new System.Drawing.Size(274, 25);
            this.pnLimitPrice.TabIndex = 11;
            // 
            // btnNextLimitPriceStep
            // 
            this.btnNextLimitPriceStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNextLimitPriceStep.Location = new System.Drawing.Point(240, 0);
            this.btnNextLimitPriceStep.Name = "btnNextLimitPriceStep";
            this.btnNextLimitPriceStep.Size = new System.Drawing.Size(24, 24);
            this.btnNextLimitPriceStep.TabIndex = 13;
            this.btnNextLimitPriceStep.Text = "+";
            this.btnNextLimitPriceStep.UseVisualStyleBackColor = true;
            this.btnNextLimitPriceStep.Click += new System.EventHandler(this.btnNextLimitPriceStep_Click);
            // 
            // btnPrevLimitPriceStep
            // 
            this.btnPrevLimitPriceStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrevLimitPriceStep.Location = new System.Drawing.Point(215, 0);
            this.btnPrevLimitPriceStep.Name = "btnPrevLimitPriceStep";
            this.btnPrevLimitPriceStep.Size = new System.Drawing.Size(24, 24);
            this.btnPrevLimitPriceStep.TabIndex = 12;
            this.btnPrevLimitPriceStep.Text = "-";
            this.btnPrevLimitPriceStep.UseVisualStyleBackColor = true;
            this.btnPrevLimitPriceStep.Click += new System.EventHandler(this.btnPrevLimitPriceStep_Click);
            // 
            // txtLimitPrice
            // 
            this.txtLimitPrice.Location = new System.Drawing.Point(86, 1);
            this.txtLimitPrice.Name = "txtLimitPrice";
            this.txtLimitPrice.Size = new System.Drawing.Size(127, 22);
            this.txtLimitPrice.TabIndex = 6;
            this.txtLimitPrice.TextChanged += new System.EventHandler(this.txtLimitPrice_TextChanged);
            this.txtLimitPrice.Enter += new System.EventHandler(this.txtLimitPrice_Enter);
            this.txtLimitPrice.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLimitPrice_KeyPress);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(62, 17);
            this.label7.TabIndex = 7;
            this.label7.Text = "Giá limit:";
            // 
            // txtQty
            // 
            this.txtQty.Location = new System.Drawing.Point(363, 37);
            this.txtQty.Name = "txtQty";
            this.txtQty.Size = new System.Drawing.Size(127, 22);
            this.txtQty.TabIndex = 5;
            this.txtQty.TextChanged += new System.EventHandler(this.txtQty_TextChanged);
            this.txtQty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtQty_KeyPress);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(278, 40);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 17);
            this.label6.TabIndex = 4;
            this.label6.Text = "Khối lượng:";
            // 
            // cbType
            // 
            this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbType.FormattingEnabled = true;
            this.cbType.Items.AddRange(new object[] {
            "market",
            "limit",
            "stop",
            "stoplimit"});
            this.cbType.Location = new System.Drawing.Point(94, 71);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(167, 24);
            this.cbType.TabIndex = 4;
            this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 74);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(70, 17);
            this.label5.TabIndex = 5;
            this.label5.Text = "Loại lệnh:";
            // 
            // cbSide
            // 
            this.cbSide.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSide.FormattingEnabled = true;
            this.cbSide.Items.AddRange(new object[] {
            "Mua",
            "Bán"});
            this.cbSide.Location = new System.Drawing.Point(93, 37);
            this.cbSide.Name = "cbSide";
            this.cbSide.Size = new System.Drawing.Size(168, 24);
            this.cbSide.TabIndex = 3;
            this.cbSide.SelectedIndexChanged += new System.EventHandler(this.cbSide_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(72, 17);
            this.label4.TabIndex = 0;
            this.label4.Text = "Giao dịch:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(472, 299);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 34);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Hủy bỏ";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblBrokerUser
            // 
            this.lblBrokerUser.AutoSize = true;
            this.lblBrokerUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBrokerUser.Location = new System.Drawing.Point(12, 308);
            this.lblBrokerUser.Name = "lblBrokerUser";
            this.lblBrokerUser.Size = new System.Drawing.Size(299, 17);
            this.lblBrokerUser.TabIndex = 4;
            this.lblBrokerUser.Text = "Đang lấy thông tin tài khoản giao dịch...";
            // 
            // instrumentDetail
            // 
            this.instrumentDetail.BackColor = System.Drawing.Color.Black;
            this.instrumentDetail.Instrument = null;
            this.instrumentDetail.Location = new System.Drawing.Point(579, 18);
            this.instrumentDetail.Name = "instrumentDetail";
            this.instrumentDetail.Size = new System.Drawing.Size(319, 321);
            this.instrumentDetail.TabIndex = 9;
            this.instrumentDetail.PriceSelected += new AmiBroker.Plugin.Controls.Trading.InstrumentDetail.PriceSelectedEventHandler(this.instrumentDetail_PriceSelected);
            // 
            // PlaceOrder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(905, 341);
            this.Controls.Add(this.instrumentDetail);
            this.Controls.Add(this.lblBrokerUser);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlaceOrder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Đặt lệnh";
            this.Load += new System.EventHandler(this.PlaceOrder_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.pnStopPrice.ResumeLayout(false);
            this.pnStopPrice.PerformLayout();
            this.pnLimitPrice.ResumeLayout(false);
            this.pnLimitPrice.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtSymbol;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbAccounts;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbSide;
        private System.Windows.Forms.ComboBox cbType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtQty;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtLimitPrice;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblBrokerUser;
        private System.Windows.Forms.LinkLabel lnkAccountInfo;
        private Controls.Trading.InstrumentDetail instrumentDetail;
        private System.Windows.Forms.TextBox txtStopPrice;
        private System.Windows.Forms.Label lblStopPrice;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel pnLimitPrice;
        private System.Windows.Forms.Panel pnStopPrice;
        private System.Windows.Forms.Button btnPrevStopPriceStep;
        private System.Windows.Forms.Button btnNextStopPriceStep;
        private System.Windows.Forms.Button btnNextLimitPriceStep;
        private System.Windows.Forms.Button btnPrevLimitPriceStep;
        private System.Windows.Forms.Button btnNextQtyLot;
        private System.Windows.Forms.Button btnPrevQtyLot;
        private System.Windows.Forms.Label label3;
    }
}
