// Stand-in for the Syncfusion Windows Forms controls that MiriRen names (paid, not served by NuGet):
// thin subclasses of the WinForms controls with only the members the code calls. Syncfusion's own
// look (tab style, themes, tab colours) has no WinForms counterpart, so those members only keep
// their value.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class MetroForm : Form
    {
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabControlAdv : TabControl
    {
        public Type TabStyle { get; set; }

        public bool ThemesEnabled { get; set; }
    }

    public class TabPageAdv : TabPage
    {
        public Color TabBackColor { get; set; }
    }

    public class TreeViewAdv : TreeView
    {
    }

    public class TreeNodeAdv : TreeNode
    {
    }

    public class TextBoxExt : TextBox
    {
        public enum theme
        {
            Default
        }

        public theme Style { get; set; }
    }
}
