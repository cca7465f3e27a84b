/*
 * Builds a two-column grid with one row per language, each row holding a checkbox and a name box,
 * and reads and validates the names typed into it. LoadNames must run before GetNames or
 * ValidateNames, since the grid is created only there. The English row always comes first and
 * cannot be unchecked. Every other row's checkbox enables or disables its name box. Only enabled
 * boxes are read or validated, and each box's Tag holds the language key under which its name is
 * stored. KeyPress handlers filter typed characters and clipboard text: English names use a
 * stricter rule than the others.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
    public class NamesConfigCtrl : UserControl
    {
        protected TableLayoutPanel m_tableLayoutPanel;
        /// <summary>
        /// Linear scan of Path.GetInvalidFileNameChars; for example '?' or '/' gives true.
        /// </summary>
        protected bool IsInvalidFileNameChars(char c)
        {
            bool invalid = false;
            char[] invalideChars = Path.GetInvalidFileNameChars();
            for (int index = 0; index < invalideChars.Length; index++)
            {
                if (c == invalideChars[index])
                {
                    invalid = true;
                    break;
                }
            }

            return invalid;
        }

        protected bool IsLatinLatter(char c)
        {
            return (!(c < 'a' || c > 'z')) || (!(c < 'A' || c > 'Z'));
        }

        /// <summary>
        /// A character is rejected if it is an invalid file-name character or a letter outside A–Z
        /// and a–z; digits and other symbols pass. For example 'é' is rejected, while '5' and '-'
        /// are accepted.
        /// </summary>
        protected bool IsInvalideChar(char c)
        {
            bool invalid = false;

            if (IsInvalidFileNameChars(c))
                invalid = true;
            else if (Char.IsDigit(c))
                invalid = false;
            else if (Char.IsLetter(c))
                invalid = !IsLatinLatter(c);
            else invalid = false;

            return invalid;
        }

        /// <summary>
        /// Text that is empty or only whitespace fails: focus moves to the box, and if showMessage
        /// is true the text with id 4173 is shown. Returns true otherwise.
        /// </summary>
        protected bool ValidateTextBox(TextBox textBox, bool showMessage)
        {
            bool isValid = false;
            if (!(isValid = textBox.Text.Trim().Length > 0))
            {
                textBox.Focus();
                if (showMessage)
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(4173));
                }
            }

            return isValid;
        }


        public CommonConfigData CommonData
        {
            get { return m_commonData; }
            set { m_commonData = value; }
        }

        public string LangFolder
        {
            get { return m_langFolder; }
            set { m_langFolder = value; }
        }

        public BaseConfig.LangNamesCollection LangNames
        {
            get { return m_langNames; }
            set { m_langNames = value; }
        }

        protected CommonConfigData m_commonData = null;
        protected string m_langFolder = string.Empty;
        protected BaseConfig.LangNamesCollection m_langNames = null;

        private int m_textBoxWidth = 420;
        private int m_textBoxMaxLenght = 28;

        public NamesConfigCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Case-insensitive, culture-invariant comparison. Because the loop does not stop at a
        /// match, it returns the index of the last matching entry, or -1 if there is none.
        /// </summary>
        protected int ContainsKey(string[] langList, string key)
        {
            int index = -1;
            for (int i = 0; i < langList.Length; i++)
            {
                if (String.Compare(key, langList[i], true, CultureInfo.InvariantCulture) == 0)
                {
                    index = i;
                }
            }

            return index;
        }

        /// <summary>
        /// When ConfigUtil.GetCuluteInfo finds a culture, the caption is "EnglishName
        /// (NativeName)", for example "German (Deutsch)". Otherwise the raw key is shown.
        /// </summary>
        private string GetCaption(string lang)
        {
            string caption = string.Empty;
            CultureInfo cInfo = null;

            if ((cInfo = ConfigUtil.GetCuluteInfo(lang)) != null)
                caption = string.Format("{0} ({1})", cInfo.EnglishName, cInfo.NativeName);
            else
                caption = lang;

            return caption;
        }

        /// <summary>
        /// Replaces whatever the control held with a new grid. Names come from langNames, and the
        /// row order follows langList.
        /// </summary>
        public void LoadNames(BaseConfig.LangNamesCollection langNames, string[] langList)
        {
            this.Controls.Clear();
            if (m_tableLayoutPanel != null)
                m_tableLayoutPanel.Dispose();
            m_tableLayoutPanel = new TableLayoutPanel();
            m_tableLayoutPanel.AutoSize = true;
            m_tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            m_tableLayoutPanel.Margin = new Padding(0, 0, 0, 0);
            m_tableLayoutPanel.TabIndex = 0;
            m_tableLayoutPanel.ColumnCount = 2;
            int index = -1;
            // English gets its own row 0, so it is not counted again:
            // {"German","English","French"} gives index 1 and 3 rows, while {"German","French"}
            // gives index -1 and 3 rows.
            m_tableLayoutPanel.RowCount = (index = ContainsKey(langList, "English")) >= 0 ? langList.Length : langList.Length + 1;

            CheckBox checkBox = new CheckBox();
            checkBox.Text = GetCaption("English");
            checkBox.Checked = true;
            checkBox.CheckState = CheckState.Checked;
            // AutoCheck false keeps the English box checked, and its text box is never disabled,
            // so the English name is always read and validated.
            checkBox.AutoCheck = false;
            checkBox.AutoSize = true;
            checkBox.Margin = new System.Windows.Forms.Padding(checkBox.Margin.Left, checkBox.Margin.Top + 7, checkBox.Margin.Right, checkBox.Margin.Bottom + 7);

            TextBox txtEngliName = new TextBox();
            txtEngliName.Size = new System.Drawing.Size(m_textBoxWidth, txtEngliName.Height);
            txtEngliName.MaxLength = m_textBoxMaxLenght;
            // English uses the stricter IsInvalideChar filter; the other languages only block
            // invalid file-name characters.
            txtEngliName.KeyPress += new KeyPressEventHandler(txtEnglisName_KeyPress);
            txtEngliName.Text = langNames.ContainsKey("English") ? langNames["English"] : string.Empty;
            txtEngliName.Tag = "English";
            txtEngliName.Margin = new System.Windows.Forms.Padding(txtEngliName.Margin.Left, txtEngliName.Margin.Top + 7, txtEngliName.Margin.Right, txtEngliName.Margin.Bottom + 7);

            txtEngliName.TextChanged += new EventHandler((sender, e) => RemoveInvalidChars(sender as TextBox, true));
            m_tableLayoutPanel.Controls.Add(checkBox, 0, 0);
            m_tableLayoutPanel.Controls.Add(txtEngliName, 1, 0);

            int j = 0;
            int i = 1;
            TextBox textBox;
            CheckBox chkBox;
            for (; j < langList.Length; j++)
            {
                // Skips English in langList because it already occupies row 0. Row i therefore
                // runs one behind j after the skip.
                if (j == index) continue;
                textBox = new TextBox();
                textBox.Size = new System.Drawing.Size(m_textBoxWidth, textBox.Height);
                textBox.MaxLength = m_textBoxMaxLenght;
                textBox.Tag = langList[j];
                textBox.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
                chkBox = new CheckBox();
                chkBox.AutoSize = true;
                chkBox.Text = GetCaption(langList[j]);
                // The checkbox keeps a reference to its text box so the handler below can enable
                // or disable it.
                chkBox.Tag = textBox;
                chkBox.CheckedChanged += new EventHandler((sender, e) =>
                    {
                        if (sender is CheckBox)
                        {
                            CheckBox chkSckedChange = sender as CheckBox;
                            if (chkSckedChange.Tag != null && chkSckedChange.Tag is TextBox)
                            {
                                (chkSckedChange.Tag as TextBox).Enabled = chkSckedChange.Checked;
                            }
                        }
                    });
                // A language is checked and editable only if langNames already has a name for it.
                // Setting Checked also fires the handler above.
                textBox.Enabled = chkBox.Checked = langNames.ContainsKey(langList[j]);
                if (textBox.Enabled)
                {
                    textBox.Text = langNames[langList[j]];
                }

                textBox.TextChanged += new EventHandler((sender, e) => RemoveInvalidChars(sender as TextBox, false));
                m_tableLayoutPanel.Controls.Add(chkBox, 0, i);
                m_tableLayoutPanel.Controls.Add(textBox, 1, i);
                i++;
            }

            this.Controls.Add(m_tableLayoutPanel);
        }

        private void txtEnglisName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txtName = sender as TextBox;
                // Control characters skip the filter, which keeps keys such as Backspace working;
                // control codes are themselves among the invalid file-name characters.
                if (Char.IsControl(e.KeyChar))
                {
                    // Control character 22 is handled as a paste. The clipboard text is rejected
                    // whole if it is longer than MaxLength (28), or if any of its characters fails
                    // the filter. The length check does not count text already in the box.
                    if (e.KeyChar == 22)
                    {
                        string text = Clipboard.GetText();
                        if (!(e.Handled = txtName.MaxLength < text.Length))
                        {
                            for (int i = 0; i < text.Length; i++)
                            {
                                if (e.Handled = this.IsInvalideChar(text[i]))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    e.Handled = this.IsInvalideChar(e.KeyChar);
                }
            }
        }

        /// <summary>
        /// Same as the English handler, but only invalid file-name characters are blocked, so
        /// accented and non-Latin letters are allowed here.
        /// </summary>
        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txtFileName = sender as TextBox;
                if (Char.IsControl(e.KeyChar))
                {
                    if (e.KeyChar == 22)
                    {
                        string text = Clipboard.GetText();
                        if (!(e.Handled = txtFileName.MaxLength < text.Length))
                        {
                            for (int i = 0; i < text.Length; i++)
                            {
                                if (e.Handled = this.IsInvalidFileNameChars(text[i]))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    e.Handled = this.IsInvalidFileNameChars(e.KeyChar);
                }
            }
        }

        private void RemoveInvalidChars(TextBox textBox, bool englishRule)
        {
            if (textBox == null) return;
            string text = textBox.Text;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (!(englishRule ? this.IsInvalideChar(c) : this.IsInvalidFileNameChars(c)))
                    sb.Append(c);
            }
            if (sb.Length != text.Length)
            {
                int pos = Math.Max(0, textBox.SelectionStart - (text.Length - sb.Length));
                textBox.Text = sb.ToString();
                textBox.SelectionStart = Math.Min(pos, textBox.Text.Length);
            }
        }

        /// <summary>
        /// Clears the collection, then adds the trimmed text of each enabled text box under its Tag
        /// key. Checkboxes are skipped because they are not text boxes. Boxes of unchecked
        /// languages are disabled, so those languages are left out.
        /// </summary>
        public void GetNames(BaseConfig.LangNamesCollection langNames)
        {
            langNames.Clear();
            foreach (Control child in m_tableLayoutPanel.Controls)
            {
                if (child.Enabled)
                {
                    if (child is TextBox)
                    {
                        if (child.Tag != null && child.Tag is string)
                        {
                            try
                            {
                                langNames.Add(child.Tag as string, (child as TextBox).Text.Trim());
                            }
                            catch (Exception ex)
                            {
                                // A failing Add is passed to ConfigUtil.OnException, and the loop
                                // goes on with the remaining boxes.
                                ConfigUtil.OnException(ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks enabled text boxes in the order they were added, so English comes first. It stops
        /// at the first empty one, which has already received focus and, if requested, a message.
        /// </summary>
        public bool ValidateNames(bool showMessage)
        {
            bool isValid = true;
            foreach (Control child in m_tableLayoutPanel.Controls)
            {
                if (child.Enabled)
                {
                    if (child is TextBox)
                    {
                        if (!(isValid = ValidateTextBox(child as TextBox, showMessage)))
                        {
                            break;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Same as ValidateNames(true), so a failure always shows the message.
        /// </summary>
        public bool ValidateNames()
        {
            return ValidateNames(true);
        }

        #region Component Designer generated code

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NamesConfigCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.Name = "NamesConfigCtrl";
            this.Size = new System.Drawing.Size(571, 333);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
