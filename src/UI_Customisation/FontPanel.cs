/*
 * Edits the font of a text element and copies or pastes that font between font panels. It follows
 * the same pattern as the label panel: the constructor clones the element into a working copy, the
 * font dialog writes to that copy, and a static slot shared by all font panels holds copied fonts.
 * Choosing a font marks the panel as changed and refreshes the info box.
 */
using TelbeLia.Utilities;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UI_Customisation
{
    internal class FontPanel : ConfigPanel
    {
        private GroupBox m_FontSelectGBox;
        private Label m_FontSelectLabel;
        private Button m_SelectFontBtn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_FontSelectGBox = new System.Windows.Forms.GroupBox();
            this.m_SelectFontBtn = new System.Windows.Forms.Button();
            this.m_FontSelectLabel = new System.Windows.Forms.Label();
            this.m_FontSelectGBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_FontSelectGBox
            // 
            this.m_FontSelectGBox.Controls.Add(this.m_SelectFontBtn);
            this.m_FontSelectGBox.Controls.Add(this.m_FontSelectLabel);
            this.m_FontSelectGBox.Location = new System.Drawing.Point(3, 3);
            this.m_FontSelectGBox.Name = "m_FontSelectGBox";
            this.m_FontSelectGBox.Size = new System.Drawing.Size(185, 173);
            this.m_FontSelectGBox.TabIndex = 28;
            this.m_FontSelectGBox.TabStop = false;
            this.m_FontSelectGBox.Text = "Font Select";
            // 
            // m_SelectFontBtn
            // 
            this.m_SelectFontBtn.Location = new System.Drawing.Point(6, 140);
            this.m_SelectFontBtn.Name = "m_SelectFontBtn";
            this.m_SelectFontBtn.Size = new System.Drawing.Size(172, 27);
            this.m_SelectFontBtn.TabIndex = 30;
            this.m_SelectFontBtn.Text = "Select Font";
            this.m_SelectFontBtn.UseVisualStyleBackColor = true;
            this.m_SelectFontBtn.Click += new System.EventHandler(this.m_SelectFontBtn_Click);
            // 
            // m_FontSelectLabel
            // 
            this.m_FontSelectLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_FontSelectLabel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_FontSelectLabel.Location = new System.Drawing.Point(6, 16);
            this.m_FontSelectLabel.Name = "m_FontSelectLabel";
            this.m_FontSelectLabel.Size = new System.Drawing.Size(172, 121);
            this.m_FontSelectLabel.TabIndex = 29;
            this.m_FontSelectLabel.Text = "Preview";
            this.m_FontSelectLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FontPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(216, 228, 248);
            this.Controls.Add(this.m_FontSelectGBox);
            this.Name = "FontPanel";
            this.Size = new System.Drawing.Size(725, 185);
            this.Controls.SetChildIndex(this.m_FontSelectGBox, 0);
            this.m_FontSelectGBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private CustomUIElementFont Element
        {
            get
            {
                if (m_Element == null)
                    return null;
                return (CustomUIElementFont)m_Element;
            }
            set
            {
                m_Element = value;
            }
        }
        private CustomUIElementFont UnsavedElement
        {
            get
            {
                if (m_UnsavedElement == null)
                    return null;
                return (CustomUIElementFont)m_UnsavedElement;
            }
            set
            {
                m_UnsavedElement = value;
            }
        }
        private System.ComponentModel.IContainer components = null;

        internal FontPanel(CustomUIElement element, CustomUIElementsData rootData)
            : base()
        {
            InitializeComponent();
            m_HoldsFontInfo = true;
            m_Element = element;
            m_RootData = rootData;
            // Cloning dereferences m_Element, so a null element throws here, before LoadElement
            // can run.
            m_UnsavedElement = m_Element.Clone();
            LoadElement();
            SetPasteOption();
            SetApplicationsTexts();
        }

        protected override void Copy()
        {
            if (m_UnsavedElement == null)
                return;
            // The static slot is separate from the label slot, so copying a font leaves a copied
            // label in place.
            ConfigPanel.m_FontCopy = (CustomUIElementFont)m_UnsavedElement.Clone();
        }

        protected override void Paste()
        {
            if (ConfigPanel.m_FontCopy == null || m_Element == null)
                return;
            // The current element is cloned first so that its base values survive when m_Element
            // is replaced by the pasted font element.
            CustomUIElementFont customUIElementFont = (CustomUIElementFont)m_Element.Clone();
            m_Element = ConfigPanel.m_FontCopy.Clone();
            customUIElementFont.CopyBaseValuesTo(m_Element);
            base.Paste();
        }

        protected override void LoadElement()
        {
            // There is no null check here; when called from the constructor, UnsavedElement is
            // already set.
            base.LoadElement();
            m_FontSelectLabel.Font = UnsavedElement.SelectedFont;
        }

        private void m_SelectFontBtn_Click(object sender, EventArgs e)
        {
            FontDialogEx fontDialogEx = new FontDialogEx();
            fontDialogEx.Font = UnsavedElement.SelectedFont;
            fontDialogEx.ShowStrikeout = false;
            DialogResult dialogResult = fontDialogEx.ShowDialog();
            // Cancelling the dialog changes nothing. Only OK updates the preview and the working
            // copy.
            if (dialogResult != DialogResult.OK)
            {
                fontDialogEx.Dispose();
                return;
            }
            m_FontSelectLabel.Font = fontDialogEx.Font;
            UnsavedElement.SelectedFont = fontDialogEx.Font;
            fontDialogEx.Dispose();
            // Marks the panel as having unsaved changes before the info box is refreshed.
            m_HaveSaved = false;
            UpdateInfoBox();
        }
    }
}
