/*
 * Builds a fixed-size dialog with a text label and a marquee progress bar, which animates without
 * showing real progress. With no control box, the title bar has no close button, so only code
 * closes the window.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MiriRen
{
    /// <summary>
    /// The window AutoUpdateService shows while it downloads a new version.
    /// </summary>
    public class UpdateForm : Form
    {
        public UpdateForm()
        {
            this.Controls.Add(new Label() { Text = "Đang tải bản cập nhật của phần mềm MiriRen...", Location = new Point(20, 25), AutoSize = true });
            this.Controls.Add(new ProgressBar() { Style = ProgressBarStyle.Marquee, Location = new Point(20, 55), Size = new Size(340, 20) });
            this.ClientSize = new Size(380, 100);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.Text = "Cập nhật phần mềm";
        }
    }
}
