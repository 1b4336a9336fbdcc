/*
 * Dialog for creating a new custom index or editing an existing one. The caller supplies the full
 * symbol list, the list of user indices and an optional index ID, then shows the form. On load the
 * symbols fill a checkable list, and an edited index's members are moved to the top and
 * pre-checked. The symbol box's Validating handler and the create path of the save handler both
 * reject a symbol already used by another index. Saving either appends a new CustomIndex to
 * UserIndices or rewrites the matching one in place, then sets DialogResult to OK.
 */
using MiriRen.Entities;
using MiriRen.Lib;
using Syncfusion.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiriRen
{
    public class CreateEditIndex : Syncfusion.Windows.Forms.MetroForm
    {
        /// <summary>
        /// Key characters for DecodeString: character i of an entry is XORed with the key entry at
        /// (i + id) modulo the key length, so the key repeats cyclically.
        /// </summary>
        static readonly char[] StringKey = new char[] { '㏍', 'ᶘ', '⸽', 'ᮬ', '㶗', '⽛', '㌺', 'ࣧ' };
        /// <summary>
        /// Lazily filled cache indexed like EncodedStrings; a null slot means not yet decoded, so
        /// later calls reuse the first result.
        /// </summary>
        static readonly string[] DecodedStrings = new string[138];
        static readonly string[] EncodedStrings = new string[]
        {
            "᷼⹙ᮃ㷚⼖㌕࢞㎴ᷡ⹄", "", "ᯘ㷯⼯㍾ࢎ㎿", "", "", "", "", "㍩ࢂ㎪᷷⹘ᮌ㷂⼒", "", "",
            "", "", "⼷㍛ࢅ㎨ᷴ⸉", "", "", "", "ᷗ\u2E76", "", "", "",
            "", "", "", "", "", "㎝ᷭ⹏ᯏ㷿⼺㍉ࢂ㎘ᷪ⹑", "", "", "⽻㌚ࣇ", "㷏⽩",
            "ࣗ", "㍸\u0895㎢ᷳ⹘ᯞ", "", "", "", "", "", "㷛ㆌ㍓", "", "",
            "", "㎌᷵⹔ᯮ㷥⼴㍑ࢂ㎿", "", "", "", "", "ࢵ㎨᷾⹏ᯉ㷤⼳㍮࢈㎦᷽⹓", "", "᷌⹒ᯇ㷲⼵", "",
            "", "⹄ᯕ㷮⼢㍷ࢪ㎩᷼", "", "", "", "㍫\u0892㎢ᷬ⹘ᯤ㷢⼹", "᷼⹔ᯟ㷴⼴㍔ࢉ㎨᷻⹉", "㎸ᷨ⹙ᯍ㷣⼾㍫\u0892㎢ᷬ⹘", "", "⸄ᯏ㶯⼸㍛ࣖ㎩",
            "⼼", "㷈", "\u0891㎨ᷪ⸓ᮌ", "", "", "㏠", "ᯢ㶥", "", "", "㷒⼩㍈࢈㎿",
            "", "", "", "㎮ᷭ⹎ᯘ㷸⼶", "ᯟ㷣⼴㍙ࢌ", "", "", "", "", "㍪ࢆ㎮ᷳ⹜ᯋ㷲⼒㍾",
            "", "", "", "", "", "", "", "", "", "㎡᷺⹑ᯨ㷶⼯㍛ࢣ㎤ᷪ",
            "", "⹑ᯍ㷵⼾㍖ࣔ", "", "", "", "㍎ࢆ㎯ᷕ⹜ᯅ㷹", "ᷰ⹘ᯀ㷧⽻㍎ࢂ㎵ᷬ", "", "ᯘ㷸⼴㍖ࢳ㎤ᷨ", "\u2E79ᯍ㷣⼾",
            "⼖ⷥ", "㷔⼷㍕\u0894㎨", "", "", "ᷴ⹜ᯎ㷲⼷㌋ࣟ", "", "", "", "", "",
            "", "㍊ࢉ㎙᷷⹍", "ᷙ⹏ᯅ㷶⼷", "", "", "", "⼷㍔ࢌ㎁᷷⹚ᯃ㷢⼯", "㷻⼺㍘ࢂ㎡ᶪ", "ࣗ㏵ᶫ⸓ᮔ㶣⽯㌔ࣖ㏿ᶫ⸉", "",
            "", "㎋᷊\u2E78ᯩ", "ᯢ㶸⼚", "", "", "", "", "", "", "",
            "", "", "", "", "", "㌖", "", ""
        };

        /// <summary>
        /// Must be set before the form loads, because Load calls ToArray on it and a null value
        /// throws.
        /// </summary>
        List<SymbolItem> allSymbols;
        /// <summary>
        /// Null selects create mode in both Load and saveButton_Click; otherwise it is the
        /// CustomIndex.ID to edit.
        /// </summary>
        string indexId;
        /// <summary>
        /// Read by Load, the Validating handler and both save paths, so it must be set even when
        /// creating; saving changes this list in place, so the caller sees the added or edited
        /// index after the dialog returns OK.
        /// </summary>
        List<CustomIndex> userIndices;
        IContainer components;
        Panel topPanel;
        TextBox symbolTextBox;
        Label symbolLabel;
        Panel headerPanel;
        Label headerLabel;
        Panel bottomPanel;
        ListView symbolsListView;
        ColumnHeader symbolColumn;
        ColumnHeader nameColumn;
        TextBox nameTextBox;
        Label nameLabel;
        ErrorProvider errorProvider;
        Button saveButton;

        public CreateEditIndex()
        {
            InitializeComponent();
        }

        public List<SymbolItem> AllSymbols { get => allSymbols; set => allSymbols = value; }

        public string IndexID { get => indexId; set => indexId = value; }

        public List<CustomIndex> UserIndices { get => userIndices; set => userIndices = value; }

        /// <summary>
        /// In edit mode the list shows the index's members first and then every other symbol, each
        /// group in AllSymbols order. In create mode it keeps AllSymbols order and nothing is
        /// checked, because selectedSymbols stays empty. Checking compares each row's first-column
        /// text with the stored member strings, so a stored member with no matching row stays
        /// unchecked.
        /// </summary>
        void CreateEditIndex_Load(object sender, EventArgs e)
        {
            SymbolItem[] symbols = AllSymbols.ToArray();

            List<string> selectedSymbols = new List<string>();

            if (IndexID != null)
            {
                foreach (CustomIndex index in UserIndices)
                {
                    if (index.ID == IndexID)
                    {
                        symbolTextBox.Text = index.Symbol.Replace(AmiBrokerFolderForm.DecodeStringA(1054843978), AmiBrokerFolderForm.DecodeStringA(1054843979));
                        nameTextBox.Text = index.Name;

                        selectedSymbols.AddRange(index.SymbolsInIndex);
                        List<SymbolItem> ordered = new List<SymbolItem>();

                        foreach (SymbolItem item in AllSymbols)
                        {
                            // This first pass keeps only symbols whose GetDisplayText result is in
                            // the stored member list; the next pass appends those whose result is
                            // not.
                            if (!selectedSymbols.Contains(global::Helpers.Program.GetDisplayText(item, 681, 654)))
                                continue;

                            ordered.Add(item);
                        }
                        foreach (SymbolItem item in AllSymbols)
                        {
                            if (selectedSymbols.Contains(global::Helpers.Program.GetDisplayText(item, 654, 681)))
                                continue;

                            ordered.Add(item);
                        }

                        symbols = ordered.ToArray();
                    }
                }
            }

            foreach (SymbolItem item in symbols)
            {
                // The first column's text is what the checking loop below and saveButton_Click
                // compare and store as the index's members.
                symbolsListView.Items.Add(new ListViewItem(new string[] { global::Helpers.Program.GetDisplayText(item, 490, 461), global::Helpers.Program.GetDisplayText(item, 418, 394) }));
            }

            foreach (ListViewItem listItem in symbolsListView.Items)
            {
                if (!selectedSymbols.Contains(listItem.SubItems[0].Text))
                    continue;

                listItem.Checked = true;
            }
        }

        /// <summary>
        /// Setting e.Cancel keeps focus in the symbol box while it is blank or whitespace. It does
        /// the same when a different index already has the prefixed, trimmed, upper-cased symbol.
        /// The index being edited is skipped, so keeping its own symbol passes.
        /// </summary>
        void symbolTextBox_Validating(object sender, CancelEventArgs e)
        {
            if (symbolTextBox.Text.Trim() == string.Empty)
            {
                e.Cancel = true;
                return;
            }

            foreach (CustomIndex index in UserIndices)
            {
                if (index.ID == IndexID)
                    continue;

                if (!(index.Symbol == AmiBrokerFolderForm.DecodeStringC(785570407) + symbolTextBox.Text.Trim().ToUpper()))
                    continue;

                e.Cancel = true;
                return;
            }
        }

        void saveButton_Click(object sender, EventArgs e)
        {
            // Create path: a fresh GUID string becomes the ID, and a duplicate symbol shows a
            // message box and returns without setting DialogResult, which leaves the dialog open.
            if (IndexID == null)
            {
                CustomIndex index = new CustomIndex();
                index.ID = Guid.NewGuid().ToString();
                index.Symbol = AmiBrokerFolderForm.DecodeStringC(785570407) + symbolTextBox.Text.Trim().ToUpper();

                foreach (CustomIndex existing in UserIndices)
                {
                    if (existing.Symbol == index.Symbol)
                    {
                        MessageBox.Show(AmiBrokerFolderForm.DecodeStringC(785570424) + symbolTextBox.Text.Trim().ToUpper() + AmiBrokerFolderForm.DecodeStringB(248887305), AmiBrokerFolderForm.DecodeStringB(248887306), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                }

                // An empty or whitespace name falls back to the full prefixed symbol.
                index.Name = nameTextBox.Text.Trim() != string.Empty ? nameTextBox.Text.Trim() : index.Symbol;
                List<string> checkedSymbols = new List<string>();
                foreach (ListViewItem listItem in symbolsListView.CheckedItems)
                {
                    checkedSymbols.Add(listItem.SubItems[0].Text);
                }

                index.SymbolsInIndex = checkedSymbols.ToArray();

                UserIndices.Add(index);
            }
            else
            {
                // Edit path rewrites the first index whose ID matches and then stops; if none
                // matches, nothing changes but the dialog still returns OK.
                foreach (CustomIndex index in UserIndices)
                {
                    if (!(index.ID == IndexID))
                        continue;

                    index.Symbol = AmiBrokerFolderForm.DecodeStringD(971963413) + symbolTextBox.Text.Trim().ToUpper();
                    index.Name = nameTextBox.Text.Trim() != string.Empty ? nameTextBox.Text.Trim() : index.Symbol;
                    List<string> checkedSymbols = new List<string>();
                    foreach (ListViewItem listItem in symbolsListView.CheckedItems)
                    {
                        checkedSymbols.Add(listItem.SubItems[0].Text);
                    }

                    index.SymbolsInIndex = checkedSymbols.ToArray();
                    break;
                }
            }

            // Setting DialogResult closes a modally shown form and signals the caller to read
            // UserIndices.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks the two top-docked panels, puts the save button in the bottom panel and lets the
        /// list view fill the rest. It also wires the Load, Validating and Click handlers, so they
        /// only fire because the constructor calls this.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CreateEditIndex));
            topPanel = new Panel();
            nameTextBox = new TextBox();
            nameLabel = new Label();
            symbolTextBox = new TextBox();
            symbolLabel = new Label();
            headerPanel = new Panel();
            headerLabel = new Label();
            bottomPanel = new Panel();
            symbolsListView = new ListView();
            symbolColumn = new ColumnHeader();
            nameColumn = new ColumnHeader();
            errorProvider = new ErrorProvider(components);
            saveButton = new Button();
            topPanel.SuspendLayout();
            headerPanel.SuspendLayout();
            bottomPanel.SuspendLayout();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();

            topPanel.BackColor = global::Helpers.CommonHelper.PickColor(5, 13);
            topPanel.Controls.Add(nameTextBox);
            topPanel.Controls.Add(nameLabel);
            topPanel.Controls.Add(symbolTextBox);
            topPanel.Controls.Add(symbolLabel);
            topPanel.Dock = DockStyle.Top;
            topPanel.Location = new Point(0, 0);
            topPanel.Margin = new Padding(4, 4, 4, 4);
            topPanel.Name = AmiBrokerFolderForm.DecodeStringC(785570425);
            topPanel.Size = new Size(709, 52);
            topPanel.TabIndex = 7;

            nameTextBox.Location = new Point(355, 16);
            nameTextBox.Margin = new Padding(4, 4, 4, 4);
            nameTextBox.Name = AmiBrokerFolderForm.DecodeStringD(971963412);
            nameTextBox.Size = new Size(339, 22);
            nameTextBox.TabIndex = 4;

            nameLabel.AutoSize = true;
            nameLabel.Location = new Point(267, 20);
            nameLabel.Margin = new Padding(4, 0, 4, 0);
            nameLabel.Name = AmiBrokerFolderForm.DecodeStringC(785570426);
            nameLabel.Size = new Size(78, 17);
            nameLabel.TabIndex = 8;
            nameLabel.Text = AmiBrokerFolderForm.DecodeStringA(1054843976);

            symbolTextBox.CharacterCasing = CharacterCasing.Upper;
            errorProvider.SetError(symbolTextBox, DecodeString(1731071251));
            symbolTextBox.Location = new Point(96, 16);
            symbolTextBox.Margin = new Padding(4, 4, 4, 4);
            symbolTextBox.Name = AmiBrokerFolderForm.DecodeStringA(1054843977);
            symbolTextBox.Size = new Size(132, 22);
            symbolTextBox.TabIndex = 3;
            symbolTextBox.Validating += new CancelEventHandler(symbolTextBox_Validating);

            symbolLabel.AutoSize = true;
            symbolLabel.Location = new Point(13, 20);
            symbolLabel.Margin = new Padding(4, 0, 4, 0);
            symbolLabel.Name = AmiBrokerFolderForm.DecodeStringD(971963415);
            symbolLabel.Size = new Size(72, 17);
            symbolLabel.TabIndex = 2;
            symbolLabel.Text = DecodeString(1731071250);

            headerPanel.Controls.Add(headerLabel);
            headerPanel.Dock = DockStyle.Top;
            headerPanel.Location = new Point(0, 52);
            headerPanel.Margin = new Padding(4, 4, 4, 4);
            headerPanel.Name = AmiBrokerFolderForm.DecodeStringB(248887307);
            headerPanel.Size = new Size(709, 41);
            headerPanel.TabIndex = 8;

            headerLabel.AutoSize = true;
            headerLabel.Font = new Font(AmiBrokerFolderForm.DecodeStringD(971963418), 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            headerLabel.ForeColor = Color.FromArgb(42, 106, 178);
            headerLabel.Location = new Point(5, 14);
            headerLabel.Margin = new Padding(4, 0, 4, 0);
            headerLabel.Name = DecodeString(1731071253);
            headerLabel.Size = new Size(154, 17);
            headerLabel.TabIndex = 4;
            headerLabel.Text = AmiBrokerFolderForm.DecodeStringA(1054843990);

            bottomPanel.BackColor = Color.FromArgb(240, 245, 255);
            bottomPanel.Controls.Add(saveButton);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Location = new Point(0, 475);
            bottomPanel.Margin = new Padding(4, 4, 4, 4);
            bottomPanel.Name = AmiBrokerFolderForm.DecodeStringB(248887316);
            bottomPanel.Size = new Size(709, 52);
            bottomPanel.TabIndex = 10;

            symbolsListView.CheckBoxes = true;
            symbolsListView.Columns.AddRange(new ColumnHeader[] { symbolColumn, nameColumn });
            symbolsListView.Dock = DockStyle.Fill;
            symbolsListView.FullRowSelect = true;
            symbolsListView.GridLines = true;
            symbolsListView.Location = new Point(0, 93);
            symbolsListView.Margin = new Padding(4, 4, 4, 4);
            symbolsListView.Name = AmiBrokerFolderForm.DecodeStringC(785570427);
            symbolsListView.Size = new Size(709, 382);
            symbolsListView.TabIndex = 11;
            symbolsListView.UseCompatibleStateImageBehavior = false;
            symbolsListView.View = View.Details;

            symbolColumn.Text = AmiBrokerFolderForm.DecodeStringD(971963414);
            symbolColumn.Width = 64;

            nameColumn.Text = AmiBrokerFolderForm.DecodeStringA(1054843991);
            nameColumn.Width = 389;

            errorProvider.ContainerControl = this;

            saveButton.Location = new Point(295, 9);
            saveButton.Name = AmiBrokerFolderForm.DecodeStringC(785570428);
            saveButton.Size = new Size(133, 33);
            saveButton.TabIndex = 177;
            saveButton.Text = AmiBrokerFolderForm.DecodeStringC(785570429);
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += new EventHandler(saveButton_Click);

            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(240, 245, 255);
            ClientSize = new Size(709, 527);
            Controls.Add(symbolsListView);
            Controls.Add(bottomPanel);
            Controls.Add(headerPanel);
            Controls.Add(topPanel);
            Icon = (Icon)resources.GetObject(AmiBrokerFolderForm.DecodeStringC(785570415));
            Margin = new Padding(4, 4, 4, 4);
            Name = AmiBrokerFolderForm.DecodeStringB(248887317);
            Text = DecodeString(1731071252);
            Load += new EventHandler(CreateEditIndex_Load);
            topPanel.ResumeLayout(false);
            topPanel.PerformLayout();
            headerPanel.ResumeLayout(false);
            headerPanel.PerformLayout();
            bottomPanel.ResumeLayout(false);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// The slot is id XOR 1731071257, so an id equal to that constant gives slot 0, and an id
        /// whose slot falls outside the arrays throws IndexOutOfRangeException. A cached result is
        /// returned at once; otherwise each character is XORed with a key character, and the result
        /// is cached before returning. For id 1731071257, (0 + id) % 8 is 1, so the first character
        /// uses the second key entry.
        /// </summary>
        internal static string DecodeString(int id)
        {
            int index = id ^ 1731071257;
            string decoded = DecodedStrings[index];
            if (decoded != null)
                return decoded;

            string encoded = EncodedStrings[index];
            char[] chars = new char[encoded.Length];
            for (int i = 0; i < encoded.Length; i++)
            {
                chars[i] = (char)(ushort)(encoded[i] ^ StringKey[(i + id) % StringKey.Length]);
            }

            decoded = new string(chars);
            DecodedStrings[index] = decoded;
            return decoded;
        }
    }
}
