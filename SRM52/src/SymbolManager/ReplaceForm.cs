/*
 * A find-and-replace dialog that collects search text, replacement text, match options and a bit
 * mask of fields to search. It raises parameterless FindDelegate events for its owner to act on.
 * Init copies the stored state into the controls. Each action button copies the controls back
 * through SaveTexts before raising its event, so handlers read FindText, ReplaceText, MatchCase,
 * MatchWholeWord and Where. ReadOnly disables replacing. Copy, Paste, Delete and the Can methods
 * let the owner route edit commands to the two combo boxes.
 */
using System.Windows.Forms;

using ElveRo.PG5.HelpManagement;
using System;
using System.ComponentModel;
using System.Drawing;
using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.SymbolManager.Properties;

namespace ElveRo.PG5.SymbolManager
{
    public class ReplaceForm : Form
    {
        private string m_sFind = string.Empty;
        private string m_sReplace = string.Empty;
        private bool m_bMatchCase = false;
        private bool m_bMatchWhole = false;
        private bool m_bReadOnly = false;
        /// <summary>
        /// The flags are combined by addition, and IsSelected tests them with a bitwise AND.
        /// Addition acts as a bitwise OR only while each Fields value used is a distinct bit.
        /// </summary>
        private int m_Fields = (int)Fields.Name + (int)Fields.Value;
        private HelpManager helpMan = new HelpManager();
        private FindDelegate m_findHandler;
        private FindDelegate m_replaceHandler;
        private FindDelegate m_replaceAllHandler;
        public LanguageManager m_languageManager;

        /// <summary>
        /// This is the raw field mask. Setting it does not touch the checkboxes until Init runs.
        /// </summary>
        public int Where
        {
            get{return m_Fields;}
            set{m_Fields = value;}
        }
        public string FindText
        {
            get{return m_sFind;}
            set{m_sFind=value;}
        }
        public string ReplaceText
        {
            get {return m_sReplace;}
            set {m_sReplace=value;}
        }
        public bool MatchCase
        {
            get {return m_bMatchCase;}
            set {m_bMatchCase=value;}
        }
        public bool MatchWholeWord
        {
            get {return m_bMatchWhole;}
            set {m_bMatchWhole=value;}
        }
        public bool ReadOnly
        {
            get {return m_bReadOnly;}
            set 
            {
                // UpdateButtons runs only when the value actually changes.
                if (m_bReadOnly != value)
                {
                    m_bReadOnly = value;
                    UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Explicit accessors keep the handlers in private delegate fields, so the click handlers
        /// can null-check them and invoke them directly.
        /// </summary>
        public event FindDelegate FindEvent
        {
            add{m_findHandler+=value;}
            remove{m_findHandler-=value;}
        }
        public event FindDelegate ReplaceEvent
        {
            add {m_replaceHandler+=value;}
            remove {m_replaceHandler-=value;}
        }
        public event FindDelegate ReplaceAllEvent
        {
            add {m_replaceAllHandler+=value;}
            remove {m_replaceAllHandler-=value;}
        }
        public ReplaceForm()
        {
            InitializeComponent();
            SetLanguage();
        }
         public void SetLanguage()
        {
            if (m_languageManager == null)
                m_languageManager = new LanguageManager(this);

            m_languageManager.SetControlLanguage(this);
        }
        /// <summary>
        /// Returns true only when every bit of p_value is set in the mask, so a value with several
        /// bits needs all of them present.
        /// </summary>
        public bool IsSelected(Fields p_value)
        {
            return ((m_Fields & (int)p_value) == (int)p_value);
        }
        /// <summary>
        /// Init must be called to load the stored state into the controls. It adds the drag
        /// handlers on every call, and both combo boxes share the same pair of handlers.
        /// </summary>
        public void Init()
        {
            cbName.Checked = IsSelected(Fields.Name);
            cbType.Checked = IsSelected(Fields.Type);
            cbValue.Checked = IsSelected(Fields.Value);
            cbComment.Checked = IsSelected(Fields.Comment);
            cbScope.Checked = IsSelected(Fields.Scope);
            cbTags.Checked = IsSelected(Fields.Tags);
            cbCase.Checked = m_bMatchCase;
            cbWhole.Checked = m_bMatchWhole;
            cbFind.Text = m_sFind;
            cbReplace.Text = m_sReplace;
            cbFind.AllowDrop = true;
            cbReplace.AllowDrop = true;
            cbFind.DragOver += new DragEventHandler(cbFind_DragOver);
            cbReplace.DragOver += new DragEventHandler(cbFind_DragOver);
            cbFind.DragDrop += new DragEventHandler(cbFind_DragDrop);
            cbReplace.DragDrop += new DragEventHandler(cbFind_DragDrop);
        }
        private void cbFind_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                // The dropped text is trimmed. The sender is cast to ComboBox because both combo
                // boxes use this handler.
                string s = e.Data.GetData(DataFormats.Text).ToString().Trim();
                (sender as ComboBox).Text = s;
            }
        }
        private void cbFind_DragOver(object sender, DragEventArgs e)
        {
            // Only text drops are offered the Copy effect; any other data is refused.
            if (e.Data.GetDataPresent(DataFormats.Text))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }
        /// <summary>
        /// Checks only the replacement text, and only when Name or Tags is ticked. Each character
        /// must be a letter, a digit, '_', '#' or '.'. For example, "a.b#1" passes, while "a b"
        /// fails at the space. Empty text passes.
        /// </summary>
        private bool ValidateTexts()
        {
            if (cbName.Checked || cbTags.Checked)
            {
                for (int i = 0; i < cbReplace.Text.Length; i++)
                {
                    char c = cbReplace.Text[i];
                    if (c!='_' && (char.IsLetterOrDigit(c) == false) && c!='#' && c!='.')
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Saves each text into its combo box's drop-down history unless that exact string is
        /// already listed.
        /// </summary>
        private void SaveTexts()
        {
            m_sFind = cbFind.Text;
            if(cbFind.Items.Contains(cbFind.Text)==false)
                cbFind.Items.Add(cbFind.Text);
            m_sReplace = cbReplace.Text;
            if(cbReplace.Items.Contains(cbReplace.Text)==false)
                cbReplace.Items.Add(cbReplace.Text);
            m_bMatchCase = cbCase.Checked;
            m_bMatchWhole = cbWhole.Checked;

            // The mask is rebuilt from zero. The hidden Type and Scope checkboxes still count if
            // Init ticked them.
            m_Fields = 0;
            if(cbName.Checked)
                m_Fields+=(int)Fields.Name;
            if(cbType.Checked)
                m_Fields+=(int)Fields.Type;
            if(cbValue.Checked)
                m_Fields+=(int)Fields.Value;
            if(cbComment.Checked)
                m_Fields+=(int)Fields.Comment;
            if(cbScope.Checked)
                m_Fields+=(int)Fields.Scope;
            if(cbTags.Checked)
                m_Fields+=(int)Fields.Tags;
        }
        private void btFind_Click(object sender, EventArgs e)
        {
            SaveTexts();

            // Text made only of whitespace sounds the system Hand sound and refocuses the Find box
            // instead of raising the event.
            if (m_sFind.Trim().Length > 0)
            {
                if (m_findHandler != null)
                    m_findHandler();
            }
            else
            {
                System.Media.SystemSounds.Hand.Play();
                cbFind.Focus();
            }
        }


        private void btReplace_Click(object sender, EventArgs e)
        {
            // Validation runs before SaveTexts, so a rejected replacement leaves the stored state
            // unchanged.
            if (ValidateTexts() == false)
            {
                MessageBox.Show(m_languageManager.GetMessage("@invreplace"), "Symbol Editor", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            SaveTexts();

            if (m_sFind.Trim().Length > 0)
            {
                if (m_replaceHandler != null)
                    m_replaceHandler();
            }
            else
            {
                System.Media.SystemSounds.Hand.Play();
                cbFind.Focus();
            }
        }

        /// <summary>
        /// This follows the same steps as btReplace_Click but raises ReplaceAllEvent.
        /// </summary>
        private void btReplaceAll_Click(object sender, EventArgs e)
        {
            if (ValidateTexts() == false)
            {
                MessageBox.Show(m_languageManager.GetMessage("@invreplace"), "Symbol Editor", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            SaveTexts();

            if (m_sFind.Trim().Length > 0)
            {
                if (m_replaceAllHandler != null)
                    m_replaceAllHandler();
            }
            else
            {
                System.Media.SystemSounds.Hand.Play();
                cbFind.Focus();
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cbFind_TextChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }
        private void UpdateButtons()
        {
            // The buttons test the raw text length, while the click handlers test the trimmed
            // text. Whitespace alone therefore enables Find, but clicking it only sounds the
            // system Hand sound.
            btFind.Enabled = cbFind.Text.Length>0;
            btReplace.Enabled = ((cbFind.Text.Length>0) && !m_bReadOnly);
            btReplaceAll.Enabled = ((cbFind.Text.Length>0) && !m_bReadOnly);
            // In read-only mode the replacement box is disabled as well as the two replace
            // buttons.
            cbReplace.Enabled = !m_bReadOnly;
        }
        /// <summary>
        /// This lets the owner decide whether edit commands belong to this dialog.
        /// </summary>
        public bool IsFocused()
        {
            return (this.Focused || cbFind.Focused || cbReplace.Focused);
        }
        public void Copy()
        {
            if (cbFind.Focused)
                Clipboard.SetText(cbFind.SelectedText);
            else if (cbReplace.Focused)
                Clipboard.SetText(cbReplace.SelectedText);
        }
        /// <summary>
        /// When ContainsText is true, the whole text of the focused box is replaced. Otherwise, for
        /// data in the Text format, the Find box's text is replaced, but in the Replace box only
        /// the selection is overwritten.
        /// </summary>
        public void Paste()
        {
            if (Clipboard.ContainsText())
            {
                if (cbFind.Focused)
                    cbFind.Text = Clipboard.GetText().Trim();
                else if (cbReplace.Focused)
                    cbReplace.Text = Clipboard.GetText().Trim();
            }
            else if (Clipboard.ContainsData(System.Windows.Forms.DataFormats.Text))
            {
                if (cbFind.Focused)
                    cbFind.Text = Clipboard.GetData(System.Windows.Forms.DataFormats.Text).ToString().Trim();
                else if (cbReplace.Focused)
                    cbReplace.SelectedText = Clipboard.GetData(System.Windows.Forms.DataFormats.Text).ToString().Trim();
            }
        }
        /// <summary>
        /// Clears only the selected text of the focused box.
        /// </summary>
        public void Delete()
        {
            if (cbFind.Focused)
                cbFind.SelectedText = String.Empty;
            else if (cbReplace.Focused)
                cbReplace.SelectedText = String.Empty;
        }
        /// <summary>
        /// Mirrors the two clipboard checks in Paste, so this returns true whenever Paste has
        /// something to insert.
        /// </summary>
        public bool CanPaste()
        {
            return ((cbFind.Focused || cbReplace.Focused) &&
                (Clipboard.ContainsText() || Clipboard.ContainsData(System.Windows.Forms.DataFormats.Text)));
        }
        /// <summary>
        /// True only when the focused combo box has a non-empty selection.
        /// </summary>
        public bool CanCopy()
        {
            if (cbFind.Focused)
                return cbFind.SelectedText.Length > 0;
            else
                return cbReplace.Focused  && cbReplace.SelectedText.Length > 0;
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }
        private void ShowHelp()
        {
            helpMan.HelpFiles = global::ElveRo.PG5.SymbolManager.Properties.Settings.Default.HelpFile;
            helpMan.ShowTopic(this, "Find_and_Replace");
        }

        /// <summary>
        /// Handles F1 by showing the same help topic as the Help button.
        /// </summary>
        private void ReplaceForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        private IContainer components = null;
        private Label lFind;
        private Label lReplace;
        private ComboBox cbFind;
        private ComboBox cbReplace;
        private Button btFind;
        private Button btReplace;
        private Button btReplaceAll;
        private CheckBox cbName;
        private CheckBox cbType;
        private CheckBox cbValue;
        private CheckBox cbComment;
        private CheckBox cbScope;
        private CheckBox cbTags;
        private GroupBox grLook;
        private CheckBox cbCase;
        private CheckBox cbWhole;
        private Button btCancel;
        private Button btHelp;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lFind = new Label();
            this.lReplace = new Label();
            this.cbFind = new ComboBox();
            this.cbReplace = new ComboBox();
            this.btFind = new Button();
            this.btReplace = new Button();
            this.btReplaceAll = new Button();
            this.cbName = new CheckBox();
            this.cbType = new CheckBox();
            this.cbValue = new CheckBox();
            this.cbComment = new CheckBox();
            this.cbScope = new CheckBox();
            this.cbTags = new CheckBox();
            this.grLook = new GroupBox();
            this.cbCase = new CheckBox();
            this.cbWhole = new CheckBox();
            this.btCancel = new Button();
            this.btHelp = new Button();
            this.grLook.SuspendLayout();
            this.SuspendLayout();
            // lFind
            this.lFind.AutoSize = true;
            this.lFind.Location = new Point(12, 9);
            this.lFind.Name = "lFind";
            this.lFind.Size = new Size(56, 13);
            this.lFind.TabIndex = 2;
            this.lFind.Text = "Find &what:";
            // lReplace
            this.lReplace.AutoSize = true;
            this.lReplace.Location = new Point(12, 56);
            this.lReplace.Name = "lReplace";
            this.lReplace.Size = new Size(72, 13);
            this.lReplace.TabIndex = 3;
            this.lReplace.Text = "&Replace w&ith:";
            // cbFind
            this.cbFind.FormattingEnabled = true;
            this.cbFind.Location = new Point(12, 25);
            this.cbFind.Name = "cbFind";
            this.cbFind.Size = new Size(308, 21);
            this.cbFind.TabIndex = 0;
            this.cbFind.TextChanged += new EventHandler(this.cbFind_TextChanged);
            // cbReplace
            this.cbReplace.FormattingEnabled = true;
            this.cbReplace.Location = new Point(12, 72);
            this.cbReplace.Name = "cbReplace";
            this.cbReplace.Size = new Size(308, 21);
            this.cbReplace.TabIndex = 1;
            // btFind
            this.btFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btFind.Location = new Point(336, 9);
            this.btFind.Name = "btFind";
            this.btFind.Size = new Size(75, 23);
            this.btFind.TabIndex = 10;
            this.btFind.Text = "&Find Next";
            this.btFind.UseVisualStyleBackColor = true;
            this.btFind.Click += new EventHandler(this.btFind_Click);
            // btReplace
            this.btReplace.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btReplace.Location = new Point(336, 38);
            this.btReplace.Name = "btReplace";
            this.btReplace.Size = new Size(75, 23);
            this.btReplace.TabIndex = 11;
            this.btReplace.Text = "&Replace";
            this.btReplace.UseVisualStyleBackColor = true;
            this.btReplace.Click += new EventHandler(this.btReplace_Click);
            // btReplaceAll
            this.btReplaceAll.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btReplaceAll.Location = new Point(336, 67);
            this.btReplaceAll.Name = "btReplaceAll";
            this.btReplaceAll.Size = new Size(75, 23);
            this.btReplaceAll.TabIndex = 12;
            this.btReplaceAll.Text = "Replace &All";
            this.btReplaceAll.UseVisualStyleBackColor = true;
            this.btReplaceAll.Click += new EventHandler(this.btReplaceAll_Click);
            // cbName
            this.cbName.AutoSize = true;
            this.cbName.Location = new Point(32, 26);
            this.cbName.Name = "cbName";
            this.cbName.Size = new Size(54, 17);
            this.cbName.TabIndex = 4;
            this.cbName.Text = "&Name";
            this.cbName.UseVisualStyleBackColor = true;
            // cbType
            this.cbType.AutoSize = true;
            this.cbType.Location = new Point(32, 72);
            this.cbType.Name = "cbType";
            this.cbType.Size = new Size(50, 17);
            this.cbType.TabIndex = 5;
            this.cbType.Text = "&Type";
            this.cbType.UseVisualStyleBackColor = true;
            this.cbType.Visible = false;
            // cbValue
            this.cbValue.AutoSize = true;
            this.cbValue.Location = new Point(32, 49);
            this.cbValue.Name = "cbValue";
            this.cbValue.Size = new Size(53, 17);
            this.cbValue.TabIndex = 6;
            this.cbValue.Text = "&Value";
            this.cbValue.UseVisualStyleBackColor = true;
            // cbComment
            this.cbComment.AutoSize = true;
            this.cbComment.Location = new Point(103, 26);
            this.cbComment.Name = "cbComment";
            this.cbComment.Size = new Size(70, 17);
            this.cbComment.TabIndex = 7;
            this.cbComment.Text = "&Comment";
            this.cbComment.UseVisualStyleBackColor = true;
            // cbScope
            this.cbScope.AutoSize = true;
            this.cbScope.Location = new Point(103, 72);
            this.cbScope.Name = "cbScope";
            this.cbScope.Size = new Size(57, 17);
            this.cbScope.TabIndex = 8;
            this.cbScope.Text = "&Scope";
            this.cbScope.UseVisualStyleBackColor = true;
            this.cbScope.Visible = false;
            // cbTags
            this.cbTags.AutoSize = true;
            this.cbTags.Location = new Point(103, 49);
            this.cbTags.Name = "cbTags";
            this.cbTags.Size = new Size(50, 17);
            this.cbTags.TabIndex = 9;
            this.cbTags.Text = "Ta&gs";
            this.cbTags.UseVisualStyleBackColor = true;
            // grLook
            this.grLook.Controls.Add(this.cbTags);
            this.grLook.Controls.Add(this.cbScope);
            this.grLook.Controls.Add(this.cbComment);
            this.grLook.Controls.Add(this.cbValue);
            this.grLook.Controls.Add(this.cbType);
            this.grLook.Controls.Add(this.cbName);
            this.grLook.Location = new Point(131, 99);
            this.grLook.Name = "grLook";
            this.grLook.Size = new Size(189, 85);
            this.grLook.TabIndex = 17;
            this.grLook.TabStop = false;
            this.grLook.Text = "Look In";
            // cbCase
            this.cbCase.AutoSize = true;
            this.cbCase.Location = new Point(12, 108);
            this.cbCase.Name = "cbCase";
            this.cbCase.Size = new Size(82, 17);
            this.cbCase.TabIndex = 2;
            this.cbCase.Text = "&Match case";
            this.cbCase.UseVisualStyleBackColor = true;
            // cbWhole
            this.cbWhole.AutoSize = true;
            this.cbWhole.Location = new Point(12, 131);
            this.cbWhole.Name = "cbWhole";
            this.cbWhole.Size = new Size(113, 17);
            this.cbWhole.TabIndex = 3;
            this.cbWhole.Text = "Match w&hole word";
            this.cbWhole.UseVisualStyleBackColor = true;
            // btCancel
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(336, 96);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(75, 23);
            this.btCancel.TabIndex = 13;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // btHelp
            this.btHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btHelp.Location = new Point(336, 161);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new Size(75, 23);
            this.btHelp.TabIndex = 18;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new EventHandler(this.btHelp_Click);
            // ReplaceForm
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(423, 190);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.cbWhole);
            this.Controls.Add(this.cbCase);
            this.Controls.Add(this.grLook);
            this.Controls.Add(this.btReplaceAll);
            this.Controls.Add(this.btReplace);
            this.Controls.Add(this.btFind);
            this.Controls.Add(this.cbReplace);
            this.Controls.Add(this.cbFind);
            this.Controls.Add(this.lReplace);
            this.Controls.Add(this.lFind);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplaceForm";
            this.Text = "Find and Replace";
            this.HelpRequested += new HelpEventHandler(this.ReplaceForm_HelpRequested);
            this.grLook.ResumeLayout(false);
            this.grLook.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }


}
