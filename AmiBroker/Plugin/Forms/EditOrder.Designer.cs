namespace AmiBroker.Plugin.Forms
{
    partial class EditOrder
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
            btnOK = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            lblAccountId = new System.Windows.Forms.Label();
            lnkAccountInfo = new System.Windows.Forms.LinkLabel();
            label2 = new System.Windows.Forms.Label();
            txtSymbol = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            btnNextQtyLot = new System.Windows.Forms.Button();
            btnPrevQtyLot = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            pnStopPrice = new System.Windows.Forms.Panel();
            btnNextStopPriceStep = new System.Windows.Forms.Button();
            btnPrevStopPriceStep = new System.Windows.Forms.Button();
            txtStopPrice = new System.Windows.Forms.TextBox();
            lblStopPrice = new System.Windows.Forms.Label();
            pnLimitPrice = new System.Windows.Forms.Panel();
            btnNextLimitPriceStep = new System.Windows.Forms.Button();
            btnPrevLimitPriceStep = new System.Windows.Forms.Button();
            txtLimitPrice = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            txtQty = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            cbType = new System.Windows.Forms.ComboBox();
            label5 = new System.Windows.Forms.Label();
            cbSide = new System.Windows.Forms.ComboBox();
            label4 = new System.Windows.Forms.Label();
            btnCancel = new System.Windows.Forms.Button();
            instrumentDetail = new Controls.Trading.InstrumentDetail();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            pnStopPrice.SuspendLayout();
            pnLimitPrice.SuspendLayout();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.BackColor = System.Drawing.Color.Green;
            btnOK.ForeColor = System.Drawing.Color.White;
            btnOK.Location = new System.Drawing.Point(366, 297);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(100, 34);
            btnOK.TabIndex = 4;
            btnOK.Text = "SỬA LỆNH";
            btnOK.UseVisualStyleBackColor = false;
            btnOK.Click += btnOK_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(lblAccountId);
            groupBox1.Controls.Add(lnkAccountInfo);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(txtSymbol);
            groupBox1.Controls.Add(label1);
            groupBox1.Location = new System.Drawing.Point(12, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(560, 101);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Thông tin chung";
            // 
            // lblAccountId
            // 
            lblAccountId.AutoSize = true;
            lblAccountId.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblAccountId.Location = new System.Drawing.Point(374, 40);
            lblAccountId.Name = "lblAccountId";
            lblAccountId.Size = new System.Drawing.Size(35, 17);
            lblAccountId.TabIndex = 5;
            lblAccountId.Text = "000";
            // 
            // lnkAccountInfo
            // 
            lnkAccountInfo.AutoSize = true;
            lnkAccountInfo.Location = new System.Drawing.Point(374, 64);
            lnkAccountInfo.Name = "lnkAccountInfo";
            lnkAccountInfo.Size = new System.Drawing.Size(51, 17);
            lnkAccountInfo.TabIndex = 6;
            lnkAccountInfo.TabStop = true;
            lnkAccountInfo.Text = "Chi tiết";
            lnkAccountInfo.LinkClicked += lnkAccountInfo_LinkClicked;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(288, 40);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(83, 17);
            label2.TabIndex = 2;
            label2.Text = "Tiểu khoản:";
            // 
            // txtSymbol
            // 
            txtSymbol.Location = new System.Drawing.Point(93, 37);
            txtSymbol.Name = "txtSymbol";
            txtSymbol.ReadOnly = true;
            txtSymbol.Size = new System.Drawing.Size(138, 22);
            txtSymbol.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(9, 40);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(53, 17);
            label1.TabIndex = 0;
            label1.Text = "Mã CK:";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(btnNextQtyLot);
            groupBox2.Controls.Add(btnPrevQtyLot);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(flowLayoutPanel1);
            groupBox2.Controls.Add(txtQty);
            groupBox2.Controls.Add(label6);
            groupBox2.Controls.Add(cbType);
            groupBox2.Controls.Add(label5);
            groupBox2.Controls.Add(cbSide);
            groupBox2.Controls.Add(label4);
            groupBox2.Location = new System.Drawing.Point(12, 138);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(560, 153);
            groupBox2.TabIndex = 4;
            groupBox2.TabStop = false;
            groupBox2.Text = "Thông tin đặt lệnh";
            // 
            // btnNextQtyLot
            // 
            btnNextQtyLot.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnNextQtyLot.Location = new System.Drawing.Point(518, 36);
            btnNextQtyLot.Name = "btnNextQtyLot";
            btnNextQtyLot.Size = new System.Drawing.Size(24, 24);
            btnNextQtyLot.TabIndex = 17;
            btnNextQtyLot.Text = "+";
            btnNextQtyLot.UseVisualStyleBackColor = true;
            btnNextQtyLot.Click += btnNextQtyLot_Click;
            // 
            // btnPrevQtyLot
            // 
            btnPrevQtyLot.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnPrevQtyLot.Location = new System.Drawing.Point(493, 36);
            btnPrevQtyLot.Name = "btnPrevQtyLot";
            btnPrevQtyLot.Size = new System.Drawing.Size(24, 24);
            btnPrevQtyLot.TabIndex = 16;
            btnPrevQtyLot.Text = "-";
            btnPrevQtyLot.UseVisualStyleBackColor = true;
            btnPrevQtyLot.Click += btnPrevQtyLot_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(10, 130);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(443, 17);
            label3.TabIndex = 15;
            label3.Text = "* Điền nhanh giá đặt lệnh bằng cách nhấp vào ô giá ở bảng bên phải";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(pnStopPrice);
            flowLayoutPanel1.Controls.Add(pnLimitPrice);
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            flowLayoutPanel1.Location = new System.Drawing.Point(288, 65);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(266, 62);
            flowLayoutPanel1.TabIndex = 11;
            // 
            // pnStopPrice
            // 
            pnStopPrice.Controls.Add(btnNextStopPriceStep);
            pnStopPrice.Controls.Add(btnPrevStopPriceStep);
            pnStopPrice.Controls.Add(txtStopPrice);
            pnStopPrice.Controls.Add(lblStopPrice);
            pnStopPrice.Location = new System.Drawing.Point(3, 3);
            pnStopPrice.Name = "pnStopPrice";
            pnStopPrice.Size = new System.Drawing.Size(263, 25);
            pnStopPrice.TabIndex = 11;
            // 
            // btnNextStopPriceStep
            // 
            btnNextStopPriceStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnNextStopPriceStep.Location = new System.Drawing.Point(227, 0);
            btnNextStopPriceStep.Name = "btnNextStopPriceStep";
            btnNextStopPriceStep.Size = new System.Drawing.Size(24, 24);
            btnNextStopPriceStep.TabIndex = 13;
            btnNextStopPriceStep.Text = "+";
            btnNextStopPriceStep.UseVisualStyleBackColor = true;
            btnNextStopPriceStep.Click += btnNextStopPriceStep_Click;
            // 
            // btnPrevStopPriceStep
            // 
            btnPrevStopPriceStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnPrevStopPriceStep.Location = new System.Drawing.Point(202, 0);
            btnPrevStopPriceStep.Name = "btnPrevStopPriceStep";
            btnPrevStopPriceStep.Size = new System.Drawing.Size(24, 24);
            btnPrevStopPriceStep.TabIndex = 12;
            btnPrevStopPriceStep.Text = "-";
            btnPrevStopPriceStep.UseVisualStyleBackColor = true;
            btnPrevStopPriceStep.Click += btnPrevStopPriceStep_Click;
            // 
            // txtStopPrice
            // 
            txtStopPrice.Location = new System.Drawing.Point(86, 1);
            txtStopPrice.Name = "txtStopPrice";
            txtStopPrice.Size = new System.Drawing.Size(113, 22);
            txtStopPrice.TabIndex = 8;
            txtStopPrice.TextChanged += txtStopPrice_TextChanged;
            txtStopPrice.Enter += txtStopPrice_Enter;
            txtStopPrice.KeyPress += txtStopPrice_KeyPress;
            // 
            // lblStopPrice
            // 
            lblStopPrice.AutoSize = true;
            lblStopPrice.Location = new System.Drawing.Point(3, 3);
            lblStopPrice.Name = "lblStopPrice";
            lblStopPrice.Size = new System.Drawing.Size(65, 17);
            lblStopPrice.TabIndex = 9;
            lblStopPrice.Text = "Giá stop:";
            // 
            // pnLimitPrice
            // 
            pnLimitPrice.Controls.Add(btnNextLimitPriceStep);
            pnLimitPrice.Controls.Add(btnPrevLimitPriceStep);
            pnLimitPrice.Controls.Add(txtLimitPrice);
            pnLimitPrice.Controls.Add(label7);
            pnLimitPrice.Location = new System.Drawing.Point(3, 34);
            pnLimitPrice.Name = "pnLimitPrice";
            pnLimitPrice.Size = new System.Drawing.Size(263, 25);
            pnLimitPrice.TabIndex = 11;
            // 
            // btnNextLimitPriceStep
            // 
            btnNextLimitPriceStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnNextLimitPriceStep.Location = new System.Drawing.Point(227, 0);
            btnNextLimitPriceStep.Name = "btnNextLimitPriceStep";
            btnNextLimitPriceStep.Size = new System.Drawing.Size(24, 24);
            btnNextLimitPriceStep.TabIndex = 15;
            btnNextLimitPriceStep.Text = "+";
            btnNextLimitPriceStep.UseVisualStyleBackColor = true;
            btnNextLimitPriceStep.Click += btnNextLimitPriceStep_Click;
            // 
            // btnPrevLimitPriceStep
            // 
            btnPrevLimitPriceStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            btnPrevLimitPriceStep.Location = new System.Drawing.Point(202, 0);
            btnPrevLimitPriceStep.Name = "btnPrevLimitPriceStep";
            btnPrevLimitPriceStep.Size = new System.Drawing.Size(24, 24);
            btnPrevLimitPriceStep.TabIndex = 14;
            btnPrevLimitPriceStep.Text = "-";
            btnPrevLimitPriceStep.UseVisualStyleBackColor = true;
            btnPrevLimitPriceStep.Click += btnPrevLimitPriceStep_Click;
            // 
            // txtLimitPrice
            // 
            txtLimitPrice.Location = new System.Drawing.Point(86, 1);
            txtLimitPrice.Name = "txtLimitPrice";
            txtLimitPrice.Size = new System.Drawing.Size(113, 22);
            txtLimitPrice.TabIndex = 6;
            txtLimitPrice.TextChanged += txtLimitPrice_TextChanged;
            txtLimitPrice.Enter += txtLimitPrice_Enter;
            txtLimitPrice.KeyPress += txtLimitPrice_KeyPress;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(3, 3);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(62, 17);
            label7.TabIndex = 7;
            label7.Text = "Giá limit:";
            // 
            // txtQty
            // 
            txtQty.Location = new System.Drawing.Point(377, 37);
            txtQty.Name = "txtQty";
            txtQty.Size = new System.Drawing.Size(113, 22);
            txtQty.TabIndex = 2;
            txtQty.TextChanged += txtQty_TextChanged;
            txtQty.KeyPress += txtQty_KeyPress;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(292, 40);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(79, 17);
            label6.TabIndex = 4;
            label6.Text = "Khối lượng:";
            // 
            // cbType
            // 
            cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbType.Enabled = false;
            cbType.FormattingEnabled = true;
            cbType.Items.AddRange(new object[] { "market", "limit", "stop", "stoplimit" });
            cbType.Location = new System.Drawing.Point(94, 71);
            cbType.Name = "cbType";
            cbType.Size = new System.Drawing.Size(167, 24);
            cbType.TabIndex = 6;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(10, 74);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(70, 17);
            label5.TabIndex = 5;
            label5.Text = "Loại lệnh:";
            // 
            // cbSide
            // 
            cbSide.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbSide.Enabled = false;
            cbSide.FormattingEnabled = true;
            cbSide.Items.AddRange(new object[] { "Mua", "Bán" });
            cbSide.Location = new System.Drawing.Point(93, 37);
            cbSide.Name = "cbSide";
            cbSide.Size = new System.Drawing.Size(168, 24);
            cbSide.TabIndex = 4;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(9, 40);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(72, 17);
            label4.TabIndex = 0;
            label4.Text = "Giao dịch:";
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(472, 297);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(100, 34);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Hủy bỏ";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // instrumentDetail
            // 
            instrumentDetail.BackColor = System.Drawing.Color.Black;
            instrumentDetail.Instrument = null;
            instrumentDetail.Location = new System.Drawing.Point(578, 19);
            instrumentDetail.Name = "instrumentDetail";
            instrumentDetail.Size = new System.Drawing.Size(319, 317);
            instrumentDetail.TabIndex = 10;
            instrumentDetail.PriceSelected += instrumentDetail_PriceSelected;
            // 
            // EditOrder
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(905, 341);
            Controls.Add(instrumentDetail);
            Controls.Add(btnCancel);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(btnOK);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EditOrder";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Sửa lệnh";
            Load += EditOrder_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            pnStopPrice.ResumeLayout(false);
            pnStopPrice.PerformLayout();
            pnLimitPrice.ResumeLayout(false);
            pnLimitPrice.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtSymbol;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbSide;
        private System.Windows.Forms.ComboBox cbType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtQty;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.LinkLabel lnkAccountInfo;
        private System.Windows.Forms.Label lblAccountId;
        private Controls.Trading.InstrumentDetail instrumentDetail;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel pnStopPrice;
        private System.Windows.Forms.TextBox txtStopPrice;
        private System.Windows.Forms.Label lblStopPrice;
        private System.Windows.Forms.Panel pnLimitPrice;
        private System.Windows.Forms.TextBox txtLimitPrice;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnNextQtyLot;
        private System.Windows.Forms.Button btnPrevQtyLot;
        private System.Windows.Forms.Button btnNextStopPriceStep;
        private System.Windows.Forms.Button btnPrevStopPriceStep;
        private System.Windows.Forms.Button btnNextLimitPriceStep;
        private System.Windows.Forms.Button btnPrevLimitPriceStep;
    }
}
