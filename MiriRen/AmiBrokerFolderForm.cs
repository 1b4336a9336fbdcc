/*
 * A modal dialog edits one folder path. The text box holds the path, and SelectedFolder reads and
 * writes it directly. The browse button seeds a folder picker from that text and copies the pick
 * back only when the picker returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiriRen
{
    /// <summary>
    /// The dialog in which the user confirms or picks the AmiBroker folder that the plug-in and the
    /// scripts are installed into. It also holds the decoders of the program's hidden strings,
    /// which decode nothing: each returns the id it is given as text.
    /// </summary>
    public class AmiBrokerFolderForm : Form
    {
        private TextBox txtFolder;
        private FolderBrowserDialog folderBrowser;

        public AmiBrokerFolderForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A value set before the dialog is shown appears as the initial text.
        /// </summary>
        public string SelectedFolder
        {
            get { return this.txtFolder.Text; }
            set { this.txtFolder.Text = value; }
        }

        /// <summary>
        /// The picker opens at the current text; cancelling it leaves the text unchanged.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            this.folderBrowser.SelectedPath = this.txtFolder.Text;
            if (this.folderBrowser.ShowDialog() == DialogResult.OK)
            {
                this.txtFolder.Text = this.folderBrowser.SelectedPath;
            }
        }

        /// <summary>
        /// OK and Cancel carry DialogResult values and are set as the accept and cancel buttons, so
        /// clicking them or pressing Enter or Escape closes the modal dialog with that result.
        /// </summary>
        private void InitializeComponent()
        {
            this.folderBrowser = new FolderBrowserDialog();
            var lblFolder = new Label() { Text = "Thư mục cài đặt AmiBroker:", Location = new Point(20, 20), AutoSize = true };
            this.txtFolder = new TextBox() { Name = "txtFolder", Location = new Point(20, 45), Size = new Size(380, 22), TabIndex = 0 };
            var btnBrowse = new Button() { Name = "btnBrowse", Text = "...", Location = new Point(408, 43), Size = new Size(40, 26), TabIndex = 1 };
            var btnOK = new Button() { Name = "btnOK", Text = "Đồng ý", Location = new Point(258, 85), Size = new Size(90, 30), TabIndex = 2, DialogResult = DialogResult.OK };
            var btnCancel = new Button() { Name = "btnCancel", Text = "Hủy", Location = new Point(358, 85), Size = new Size(90, 30), TabIndex = 3, DialogResult = DialogResult.Cancel };
            btnBrowse.Click += new EventHandler(this.btnBrowse_Click);

            this.Controls.AddRange(new Control[] { lblFolder, this.txtFolder, btnBrowse, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.BackColor = Color.FromArgb(240, 245, 255);
            this.ClientSize = new Size(470, 135);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Thư mục AmiBroker";
        }

        /// <summary>
        /// Each of the four methods returns the id as decimal text, so 5 gives "5".
        /// </summary>
        internal static string DecodeStringA(int id)
        {
            return id.ToString();
        }

        internal static string DecodeStringB(int id)
        {
            return id.ToString();
        }

        internal static string DecodeStringC(int id)
        {
            return id.ToString();
        }

        internal static string DecodeStringD(int id)
        {
            return id.ToString();
        }
    }
}
