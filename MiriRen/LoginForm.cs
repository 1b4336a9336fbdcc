/*
 * Collects an e-mail and password and checks that both are filled in, then awaits
 * AuthService.Login with the trimmed e-mail. On success it sets DialogResult.OK, which closes the
 * modal dialog; on failure it shows the returned message. Two static helpers sit alongside: one
 * tests a string for null or empty, and one loads a CSP key blob into a given RSA provider.
 */
using MiriRen.Models;
using MiriRen.Services;
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace MiriRen
{
    /// <summary>
    /// The sign-in dialog that MainForm opens when nobody is signed in: e-mail and password, signed
    /// in through AuthService.Login. It closes with DialogResult.OK once the login succeeded.
    /// </summary>
    public class LoginForm : Form
    {
        private TextBox txtUserName;
        private TextBox txtPassword;
        private Button btnLogin;
        private Button btnCancel;

        public LoginForm()
        {
            InitializeComponent();
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            // Only the e-mail is rejected when it is whitespace, so a password made only of spaces
            // passes this check.
            if (string.IsNullOrWhiteSpace(this.txtUserName.Text) || string.IsNullOrEmpty(this.txtPassword.Text))
            {
                MessageBox.Show("Bạn phải nhập email và mật khẩu.", "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Disabling the button stops a second click or Enter press from starting a parallel
            // login while the first one is awaited.
            this.btnLogin.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            var result = await AuthService.Login(new LoginInput() { Email = this.txtUserName.Text.Trim(), Password = this.txtPassword.Text });
            this.Cursor = Cursors.Default;
            this.btnLogin.Enabled = true;
            if (result.Succeeded)
            {
                // On a form shown with ShowDialog, setting DialogResult closes it, so no Close
                // call is needed.
                this.DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(result.ErrorMessage, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void InitializeComponent()
        {
            var lblUserName = new Label() { Text = "Email:", Location = new Point(20, 24), AutoSize = true };
            var lblPassword = new Label() { Text = "Mật khẩu:", Location = new Point(20, 60), AutoSize = true };
            this.txtUserName = new TextBox() { Name = "txtUserName", Location = new Point(110, 20), Size = new Size(250, 22), TabIndex = 0 };
            this.txtPassword = new TextBox() { Name = "txtPassword", Location = new Point(110, 56), Size = new Size(250, 22), TabIndex = 1, UseSystemPasswordChar = true };
            this.btnLogin = new Button() { Name = "btnLogin", Text = "Đăng nhập", Location = new Point(160, 100), Size = new Size(95, 30), TabIndex = 2 };
            this.btnCancel = new Button() { Name = "btnCancel", Text = "Thoát", Location = new Point(265, 100), Size = new Size(95, 30), TabIndex = 3, DialogResult = DialogResult.Cancel };
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);

            this.Controls.AddRange(new Control[] { lblUserName, lblPassword, this.txtUserName, this.txtPassword, this.btnLogin, this.btnCancel });
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnCancel;
            this.BackColor = Color.FromArgb(240, 245, 255);
            this.ClientSize = new Size(385, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Đăng nhập TelriDex MiriRen";
        }

        internal static bool IsValidPath(string text, int key1, int key2)
        {
            // True for null or empty text, so MainForm negates it to mean the text has content.
            return string.IsNullOrEmpty(text);
        }

        internal static void ImportRsaKey(RSACryptoServiceProvider rsa, byte[] key, int key1, int key2)
        {
            rsa.ImportCspBlob(key);
        }
    }
}
