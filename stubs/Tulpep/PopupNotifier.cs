// Stand-in for Tulpep.NotificationWindow's PopupNotifier (NuGet does not serve it): the members the
// plug-in calls. Popup() shows a small top-most window at the bottom right of the screen, a coloured
// header bar over the title and the text, and closes it after a few seconds.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tulpep.NotificationWindow
{
    public class PopupNotifier : Component
    {
        public string TitleText { get; set; }
        public string ContentText { get; set; }
        public Color TitleColor { get; set; } = Color.Gray;
        public Color HeaderColor { get; set; } = SystemColors.ControlDark;
        public Padding TitlePadding { get; set; }
        public Padding ContentPadding { get; set; }
        public int Delay { get; set; } = 3000;

        public void Popup()
        {
            var form = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                BackColor = Color.White,
                Size = new Size(400, 100),
                Text = TitleText
            };
            var area = Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(area.Right - form.Width - 10, area.Bottom - form.Height - 10);
            form.Paint += (s, e) =>
            {
                using (var header = new SolidBrush(HeaderColor))
                using (var title = new SolidBrush(TitleColor))
                using (var titleFont = new Font(form.Font, FontStyle.Bold))
                {
                    e.Graphics.FillRectangle(header, 0, 0, form.Width, 9);
                    e.Graphics.DrawRectangle(Pens.Gray, 0, 0, form.Width - 1, form.Height - 1);
                    var titleTop = 9 + TitlePadding.Top;
                    e.Graphics.DrawString(TitleText, titleFont, title, TitlePadding.Left, titleTop);
                    var contentTop = titleTop + titleFont.Height + TitlePadding.Bottom + ContentPadding.Top;
                    var content = new RectangleF(ContentPadding.Left, contentTop, form.Width - ContentPadding.Horizontal, form.Height - contentTop - ContentPadding.Bottom);
                    e.Graphics.DrawString(ContentText, form.Font, Brushes.Black, content);
                }
            };
            var timer = new Timer { Interval = Delay };
            timer.Tick += (s, e) =>
            {
                timer.Dispose();
                form.Close();
            };
            // Tulpep's notifier animates the window in and out over its AnimationDuration, but
            // this stub has no animation, so the window appears and closes at once.
            form.Show();
            timer.Start();
        }
    }
}
