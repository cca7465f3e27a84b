/*
 * Modal dialog that creates or edits a Tax with a name, a value and a pricing method. A caller may
 * put an existing tax in TaxResult before showing the dialog; OnLoad then copies it into the
 * controls, and otherwise the method combo starts at index 0. Choosing a method runs
 * SetPricingMethod, which resets the value spinner's minimum, step and maximum for that method and
 * clamps the current value. OK requires a non-empty name that is not already in UniqeFilter; it
 * then writes the fields into TaxResult, creating a new Tax if needed, and closes the dialog with
 * DialogResult.OK.
 */
namespace TelbeLia.Utilities
{
    #region Uses

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using static AlbumMaker.LocalCommonData;

    #endregion Uses

    public class TaxDlg : Form
    {
        #region Constants
        #endregion Constants

        #region Member variables

     
        /// <summary>
        /// Holds the value label's caption as it stood at load, after SetTexts ran, so
        /// SetPricingMethod can add the method name to it each time without stacking suffixes.
        /// </summary>
        string m_TaxValueBaseName;
        private System.Windows.Forms.Button m_CancelBtn;
        private System.Windows.Forms.Button m_OkBtn;
        private System.Windows.Forms.Label m_TaxValueLabel;
        private System.Windows.Forms.NumericUpDown m_TaxValueValue;
        private System.Windows.Forms.TextBox m_TaxNameValue;
        private System.Windows.Forms.Label m_NameLabel;
        private System.Windows.Forms.Label m_MethodLabel;
        private System.Windows.Forms.ComboBox m_MethodCombo;
        private System.Windows.Forms.GroupBox m_TaxConfigGbox;
        private System.Windows.Forms.GroupBox m_TaxControlGbox;
        /// <summary>
        /// Replaces the designer's English captions with texts from the application table, so it
        /// must run after InitializeComponent has created the controls.
        /// </summary>
        void SetTexts()
        {
            Text = ApplicationTexts.Global.Text(60471);
            m_NameLabel.Text = ApplicationTexts.Global.Text(60468);
            m_MethodLabel.Text = ApplicationTexts.Global.Text(60470);
            m_TaxValueLabel.Text = ApplicationTexts.Global.Text(60469);
            m_OkBtn.Text = ApplicationTexts.Global.Text(8);
            m_CancelBtn.Text = ApplicationTexts.Global.Text(5);
        }


        /// <summary>
        /// Taxes whose names the entered name must not match; the setter swaps null for an empty
        /// list, so this is never null.
        /// </summary>
        List<Tax> m_UniqeFilter = new List<Tax>();

        #region Results variables
        /// <summary>
        /// Both input and output: null means a new tax is to be created, otherwise OnLoad shows
        /// this tax and OK overwrites its fields on the same object.
        /// </summary>
        Tax m_TaxResult = null;
        #endregion Results variables

        #endregion Member variables
        private System.ComponentModel.IContainer components = null;

        public TaxDlg()
        {
            InitializeComponent();
            SetTexts();

            VersionManagementBaseDlg.SetRightToLeft(this);
        }
        #region Special Properties

        public List<Tax> UniqeFilter
        {
            get { return m_UniqeFilter; }
            set
            {
                if (value == null)
                    value = new List<Tax>();
                m_UniqeFilter = value;
            }
        }

        public Tax TaxResult
        {
            get { return m_TaxResult; }
            set { m_TaxResult = value; }
        }
      
        #endregion Special Properties

        #region Attributes functions

        private void m_OkBtn_Click(object sender, EventArgs e)
        {
            // The empty name is checked first and the duplicate name second; either failure shows
            // a message, puts focus back in the name box and leaves the dialog open.
            if (m_TaxNameValue.Text == string.Empty)
            {
                MessageBox.Show("Please enter a tax name");
                m_TaxNameValue.Focus();
            }
            else
            {
                List<string> existingList = new List<string>();
                // The names are matched exactly and case-sensitively, so "VAT" and "vat" count as
                // different.
                for (Int32 index = 0; index < m_UniqeFilter.Count; index++)
                {
                    Tax tax = m_UniqeFilter[index];
                    existingList.Add(tax.Name);
                }

                if (existingList.IndexOf(m_TaxNameValue.Text) != -1)
                {
                    MessageBox.Show("The name \"" + m_TaxNameValue.Text + "\" allready exists.\nPlease write a different name");
                    m_TaxNameValue.Focus();
                }
                else
                {
                    // A new Tax is only made here, so after a Cancel on a new tax, TaxResult stays
                    // null.
                    if (m_TaxResult == null)
                        m_TaxResult = new Tax();
                    m_TaxResult.Name = m_TaxNameValue.Text;
                    m_TaxResult.Value =  (float)m_TaxValueValue.Value;
                    // The combo is filled from TaxMethodNames in OnLoad, so its selected index is
                    // taken as the method index.
                    m_TaxResult.Method = new Tax.TaxMethod(m_MethodCombo.SelectedIndex);
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }
        #endregion Attributes functions

        private void m_CancelBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void m_MethodCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetPricingMethod();
        }

 
        private void OnLoad(object sender, EventArgs e)
        {
            // This must be saved before the combo selection below, because that selection fires
            // SetPricingMethod, which builds the label from this caption.
            m_TaxValueBaseName = m_TaxValueLabel.Text;
            // Items are added here, so the first selection moves from -1 to a valid index, raises
            // SelectedIndexChanged, and sets the spinner limits before any value is loaded.
            m_MethodCombo.Items.AddRange(Tax.TaxMethod.TaxMethodNames);
            if (m_TaxResult == null)
            {
                m_MethodCombo.SelectedIndex = 0;
            }
            else
            {
                m_TaxNameValue.Text = m_TaxResult.Name;
                m_MethodCombo.SelectedIndex = m_TaxResult.Method.MethodIndex;
                // Clamps the stored value into the range just set, because NumericUpDown throws
                // when Value falls outside Minimum and Maximum; for example, with a range of 1 to
                // 100 a stored 250 becomes 100.
                if (m_TaxResult.Value < (float)m_TaxValueValue.Minimum)
                    m_TaxValueValue.Value = m_TaxValueValue.Minimum;
                else if (m_TaxResult.Value > (float)m_TaxValueValue.Maximum)
                    m_TaxValueValue.Value = m_TaxValueValue.Maximum;
                else
                    m_TaxValueValue.Value = (decimal)m_TaxResult.Value;
            }

        }

        void SetPricingMethod()
        {
            Tax.TaxMethod taxMethod = new Tax.TaxMethod(m_MethodCombo.SelectedIndex);
            decimal currentValue = m_TaxValueValue.Value;

            decimal minimumTaxValue = (decimal)taxMethod.TaxPricingMethodMinValue;

            decimal maximumTaxValue = new decimal(0);
            // A float maximum beyond decimal's range would overflow the cast, so it is capped at
            // decimal.MaxValue.
            if(taxMethod.TaxPricingMethodMaxValue > (float)decimal.MaxValue)
                maximumTaxValue = decimal.MaxValue;
            else
                maximumTaxValue = (decimal)taxMethod.TaxPricingMethodMaxValue;

            // Example: with a current value of 150 and a new range of 1 to 100, the value becomes
            // 100; with a new range of 200 to 500 it becomes 200.
            if (currentValue > maximumTaxValue)
                currentValue = maximumTaxValue;
            if (currentValue < minimumTaxValue)
                currentValue = minimumTaxValue;

            m_TaxValueValue.Minimum = minimumTaxValue;
            // The step equals the minimum, so each up or down click moves by the smallest allowed
            // value.
            m_TaxValueValue.Increment = minimumTaxValue;
            m_TaxValueValue.Maximum = maximumTaxValue;
            m_TaxValueValue.Value = currentValue;
            
            // The suffix is rebuilt from the saved caption each time, so switching methods
            // replaces the old method name instead of adding to it.
            m_TaxValueLabel.Text = m_TaxValueBaseName + " (" + taxMethod.TaxPricingMethodName + ")";
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here, and disposal of
            // the child controls is left to the base class.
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
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_OkBtn = new System.Windows.Forms.Button();
            this.m_TaxValueLabel = new System.Windows.Forms.Label();
            this.m_TaxValueValue = new System.Windows.Forms.NumericUpDown();
            this.m_TaxNameValue = new System.Windows.Forms.TextBox();
            this.m_NameLabel = new System.Windows.Forms.Label();
            this.m_MethodLabel = new System.Windows.Forms.Label();
            this.m_MethodCombo = new System.Windows.Forms.ComboBox();
            this.m_TaxConfigGbox = new System.Windows.Forms.GroupBox();
            this.m_TaxControlGbox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_TaxValueValue)).BeginInit();
            this.m_TaxConfigGbox.SuspendLayout();
            this.m_TaxControlGbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Location = new System.Drawing.Point(317, 17);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CancelBtn.TabIndex = 1;
            this.m_CancelBtn.Text = "Cancel";
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            this.m_CancelBtn.Click += new System.EventHandler(this.m_CancelBtn_Click);
            // 
            // m_OkBtn
            // 
            this.m_OkBtn.Location = new System.Drawing.Point(236, 17);
            this.m_OkBtn.Name = "m_OkBtn";
            this.m_OkBtn.Size = new System.Drawing.Size(75, 23);
            this.m_OkBtn.TabIndex = 0;
            this.m_OkBtn.Text = "Ok";
            this.m_OkBtn.UseVisualStyleBackColor = true;
            this.m_OkBtn.Click += new System.EventHandler(this.m_OkBtn_Click);
            // 
            // m_TaxValueLabel
            // 
            this.m_TaxValueLabel.Location = new System.Drawing.Point(12, 73);
            this.m_TaxValueLabel.Name = "m_TaxValueLabel";
            this.m_TaxValueLabel.Size = new System.Drawing.Size(299, 13);
            this.m_TaxValueLabel.TabIndex = 2;
            this.m_TaxValueLabel.Text = "Tax Value";
            // 
            // m_TaxValueValue
            // 
            this.m_TaxValueValue.DecimalPlaces = 2;
            this.m_TaxValueValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_TaxValueValue.Location = new System.Drawing.Point(320, 71);
            this.m_TaxValueValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_TaxValueValue.Name = "m_TaxValueValue";
            this.m_TaxValueValue.Size = new System.Drawing.Size(73, 20);
            this.m_TaxValueValue.TabIndex = 3;
            this.m_TaxValueValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // m_TaxNameValue
            // 
            this.m_TaxNameValue.Location = new System.Drawing.Point(106, 17);
            this.m_TaxNameValue.Name = "m_TaxNameValue";
            this.m_TaxNameValue.Size = new System.Drawing.Size(287, 20);
            this.m_TaxNameValue.TabIndex = 4;
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.Location = new System.Drawing.Point(12, 20);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(88, 13);
            this.m_NameLabel.TabIndex = 5;
            this.m_NameLabel.Text = "Tax Name:";
            // 
            // m_MethodLabel
            // 
            this.m_MethodLabel.Location = new System.Drawing.Point(12, 46);
            this.m_MethodLabel.Name = "m_MethodLabel";
            this.m_MethodLabel.Size = new System.Drawing.Size(129, 13);
            this.m_MethodLabel.TabIndex = 6;
            this.m_MethodLabel.Text = "Tax method";
            // 
            // m_MethodCombo
            // 
            this.m_MethodCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_MethodCombo.FormattingEnabled = true;
            this.m_MethodCombo.Location = new System.Drawing.Point(187, 43);
            this.m_MethodCombo.Name = "m_MethodCombo";
            this.m_MethodCombo.Size = new System.Drawing.Size(206, 21);
            this.m_MethodCombo.TabIndex = 7;
            this.m_MethodCombo.SelectedIndexChanged += new System.EventHandler(this.m_MethodCombo_SelectedIndexChanged);
            // 
            // m_TaxConfigGbox
            // 
            this.m_TaxConfigGbox.Controls.Add(this.m_NameLabel);
            this.m_TaxConfigGbox.Controls.Add(this.m_MethodCombo);
            this.m_TaxConfigGbox.Controls.Add(this.m_TaxValueLabel);
            this.m_TaxConfigGbox.Controls.Add(this.m_MethodLabel);
            this.m_TaxConfigGbox.Controls.Add(this.m_TaxValueValue);
            this.m_TaxConfigGbox.Controls.Add(this.m_TaxNameValue);
            this.m_TaxConfigGbox.Location = new System.Drawing.Point(12, 3);
            this.m_TaxConfigGbox.Name = "m_TaxConfigGbox";
            this.m_TaxConfigGbox.Size = new System.Drawing.Size(399, 100);
            this.m_TaxConfigGbox.TabIndex = 8;
            this.m_TaxConfigGbox.TabStop = false;
            // 
            // m_TaxControlGbox
            // 
            this.m_TaxControlGbox.Controls.Add(this.m_OkBtn);
            this.m_TaxControlGbox.Controls.Add(this.m_CancelBtn);
            this.m_TaxControlGbox.Location = new System.Drawing.Point(12, 110);
            this.m_TaxControlGbox.Name = "m_TaxControlGbox";
            this.m_TaxControlGbox.Size = new System.Drawing.Size(399, 48);
            this.m_TaxControlGbox.TabIndex = 9;
            this.m_TaxControlGbox.TabStop = false;
            // 
            // TaxDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.m_CancelBtn;
            this.ClientSize = new System.Drawing.Size(419, 164);
            this.Controls.Add(this.m_TaxControlGbox);
            this.Controls.Add(this.m_TaxConfigGbox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TaxDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Set Tax values";
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.m_TaxValueValue)).EndInit();
            this.m_TaxConfigGbox.ResumeLayout(false);
            this.m_TaxConfigGbox.PerformLayout();
            this.m_TaxControlGbox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
    }
}
