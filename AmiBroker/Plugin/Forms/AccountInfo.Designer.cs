namespace AmiBroker.Plugin.Forms
{
    partial class AccountInfo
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblBrokerUser = new System.Windows.Forms.Label();
            this.cbAccounts = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tabDetail = new System.Windows.Forms.TabControl();
            this.tabPageOrders = new System.Windows.Forms.TabPage();
            this.orderList = new AmiBroker.Plugin.Controls.Trading.OrderList();
            this.tabPagePositions = new System.Windows.Forms.TabPage();
            this.positionList = new AmiBroker.Plugin.Controls.Trading.PositionList();
            this.tabPageHistory = new System.Windows.Forms.TabPage();
            this.orderHistoryList = new AmiBroker.Plugin.Controls.Trading.OrderList();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.cbOrderHistoryCount = new System.Windows.Forms.ComboBox();
            this.tabPageAccountSummary = new System.Windows.Forms.TabPage();
            this.accountSummary = new AmiBroker.Plugin.Controls.Trading.AccountSummary();
            this.panel1.SuspendLayout();
            this.tabDetail.SuspendLayout();
            this.tabPageOrders.SuspendLayout();
            this.tabPagePositions.SuspendLayout();
            this.tabPageHistory.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPageAccountSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Controls.Add(this.lblBrokerUser);
            this.panel1.Controls.Add(this.cbAccounts);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1031, 57);
            this.panel1.TabIndex = 1;
            // 
            // lblBrokerUser
            // 
            this.lblBrokerUser.AutoSize = true;
            this.lblBrokerUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBrokerUser.Location = new System.Drawing.Point(579, 20);
            this.lblBrokerUser.Name = "lblBrokerUser";
            this.lblBrokerUser.Size = new System.Drawing.Size(299, 17);
            this.lblBrokerUser.TabIndex = 6;
            this.lblBrokerUser.Text = "Đang lấy thông tin tài khoản giao dịch...";
            // 
            // cbAccounts
            // 
            this.cbAccounts.DisplayMember = "Name";
            this.cbAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccounts.FormattingEnabled = true;
            this.cbAccounts.Location = new System.Drawing.Point(101, 17);
            this.cbAccounts.Name = "cbAccounts";
            this.cbAccounts.Size = new System.Drawing.Size(308, 24);
            this.cbAccounts.TabIndex = 5;
            this.cbAccounts.ValueMember = "Id";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 17);
            this.label2.TabIndex = 4;
            this.label2.Text = "Tiểu khoản:";
            // 
            // tabDetail
            // 
            this.tabDetail.Controls.Add(this.tabPageOrders);
            this.tabDetail.Controls.Add(this.tabPagePositions);
            this.tabDetail.Controls.Add(this.tabPageHistory);
            this.tabDetail.Controls.Add(this.tabPageAccountSummary);
            this.tabDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabDetail.ItemSize = new System.Drawing.Size(100, 30);
            this.tabDetail.Location = new System.Drawing.Point(0, 57);
            this.tabDetail.Name = "tabDetail";
            this.tabDetail.SelectedIndex = 0;
            this.tabDetail.Size = new System.Drawing.Size(1031, 399);
            this.tabDetail.TabIndex = 2;
            // 
            // tabPageOrders
            // 
            this.tabPageOrders.Controls.Add(this.orderList);
            this.tabPageOrders.Location = new System.Drawing.Point(4, 34);
            this.tabPageOrders.Name = "tabPageOrders";
            this.tabPageOrders.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageOrders.Size = new System.Drawing.Size(1023, 361);
            this.tabPageOrders.TabIndex = 0;
            this.tabPageOrders.Text = "Trạng thái lệnh";
            this.tabPageOrders.UseVisualStyleBackColor = true;
            // 
            // orderList
            // 
            this.orderList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.orderList.Editable = true;
            this.orderList.Location = new System.Drawing.Point(3, 3);
            this.orderList.Name = "orderList";
            this.orderList.Size = new System.Drawing.Size(1017, 355);
            this.orderList.TabIndex = 0;
            this.orderList.CancelOrderClick += new AmiBroker.Plugin.Controls.Trading.OrderList.OrderActionEventHandler(this.orderList_CancelOrderClick);
            this.orderList.EditOrderClick += new AmiBroker.Plugin.Controls.Trading.OrderList.OrderActionEventHandler(this.orderList_EditOrderClick);
            // 
            // tabPagePositions
            // 
            this.tabPagePositions.Controls.Add(this.positionList);
            this.tabPagePositions.Location = new System.Drawing.Point(4, 34);
            this.tabPagePositions.Name = "tabPagePositions";
            this.tabPagePositions.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePositions.Size = new System.Drawing.Size(934, 361);
            this.tabPagePositions.TabIndex = 1;
            this.tabPagePositions.Text = "Vị thế";
            this.tabPagePositions.UseVisualStyleBackColor = true;
            // 
            // positionList
            // 
            this.positionList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.positionList.Location = new System.Drawing.Point(3, 3);
            this.positionList.Name = "positionList";
            this.positionList.Size = new System.Drawing.Size(928, 355);
            this.positionList.TabIndex = 0;
            this.positionList.ClosePositionClick += new AmiBroker.Plugin.Controls.Trading.PositionList.PositionActionEventHandler(this.positionList_ClosePositionClick);
            this.positionList.TradePositionClick += new AmiBroker.Plugin.Controls.Trading.PositionList.PositionActionEventHandler(this.positionList_TradePositionClick);
            // 
            // tabPageHistory
            // 
            this.tabPageHistory.Controls.Add(this.orderHistoryList);
            this.tabPageHistory.Controls.Add(this.panel2);
            this.tabPageHistory.Location = new System.Drawing.Point(4, 34);
            this.tabPageHistory.Name = "tabPageHistory";
            this.tabPageHistory.Size = new System.Drawing.Size(934, 361);
            this.tabPageHistory.TabIndex = 2;
            this.tabPageHistory.Text = "Lịch sử";
            this.tabPageHistory.UseVisualStyleBackColor = true;
            // 
            // orderHistoryList
            // 
            this.orderHistoryList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.orderHistoryList.Editable = false;
            this.orderHistoryList.Location = new System.Drawing.Point(0, 44);
            this.orderHistoryList.Name = "orderHistoryList";
            this.orderHistoryList.Size = new System.Drawing.Size(934, 317);
            this.orderHistoryList.TabIndex = 1;
            this.orderHistoryList.CancelOrderClick += new AmiBroker.Plugin.Controls.Trading.OrderList.OrderActionEventHandler(this.orderList_CancelOrderClick);
            this.orderHistoryList.EditOrderClick += new AmiBroker.Plugin.Controls.Trading.OrderList.OrderActionEventHandler(this.orderList_EditOrderClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.cbOrderHistoryCount);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(934, 44);
            this.panel2.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Số mục tối đa:";
            // 
            // cbOrderHistoryCount
            // 
            this.cbOrderHistoryCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOrderHistoryCount.FormattingEnabled = true;
            this.cbOrderHistoryCount.Items.AddRange(new object[] {
            "10",
            "50",
            "100",
            "200"});
            this.cbOrderHistoryCount.Location = new System.Drawing.Point(112, 11);
            this.cbOrderHistoryCount.Name = "cbOrderHistoryCount";
            this.cbOrderHistoryCount.Size = new System.Drawing.Size(121, 24);
            this.cbOrderHistoryCount.TabIndex = 0;
            this.cbOrderHistoryCount.SelectedIndexChanged += new System.EventHandler(this.cbOrderHistoryCount_SelectedIndexChanged);
            // 
            // tabPageAccountSummary
            // 
            this.tabPageAccountSummary.Controls.Add(this.accountSummary);
            this.tabPageAccountSummary.Location = new System.Drawing.Point(4, 34);
            this.tabPageAccountSummary.Name = "tabPageAccountSummary";
            this.tabPageAccountSummary.Size = new System.Drawing.Size(934, 361);
            this.tabPageAccountSummary.TabIndex = 3;
            this.tabPageAccountSummary.Text = "Tổng hợp tài khoản";
            this.tabPageAccountSummary.UseVisualStyleBackColor = true;
            // 
            // accountSummary
            // 
            this.accountSummary.BackColor = System.Drawing.Color.Transparent;
            this.accountSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.accountSummary.Location = new System.Drawing.Point(0, 0);
            this.accountSummary.Name = "accountSummary";
            this.accountSummary.Size = new System.Drawing.Size(934, 361);
            this.accountSummary.TabIndex = 0;
            // 
            // AccountInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1031, 456);
            this.Controls.Add(this.tabDetail);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccountInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Thông tin tài khoản";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AccountInfo_FormClosing);
            this.Load += new System.EventHandler(this.AccountInfo_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabDetail.ResumeLayout(false);
            this.tabPageOrders.ResumeLayout(false);
            this.tabPagePositions.ResumeLayout(false);
            this.tabPageHistory.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tabPageAccountSummary.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabDetail;
        private System.Windows.Forms.TabPage tabPageOrders;
        private System.Windows.Forms.TabPage tabPagePositions;
        private System.Windows.Forms.TabPage tabPageHistory;
        private System.Windows.Forms.TabPage tabPageAccountSummary;
        private System.Windows.Forms.ComboBox cbAccounts;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblBrokerUser;
        private Controls.Trading.OrderList orderList;
        private Controls.Trading.AccountSummary accountSummary;
        private Controls.Trading.PositionList positionList;
        private Controls.Trading.OrderList orderHistoryList;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbOrderHistoryCount;
    }
}
