using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelbeLia.Utilities;
using static TelbeLia.Utilities.ApplicationTexts;

namespace TelbeLia.Coupons
{
  /// <summary>
  /// Edits the codes of a coupon (CouponWizardDlg, EditCouponCtrl): whether the coupon is given
  /// by code at all, whether each code serves a single order, and the list of the codes.
  /// </summary>
  public class CouponCodeCtrl : UserControl
  {
    private CheckBox chkAllowCouponCodes;
    private CheckBox chkSingleUseCode;
    private TextBox txtCode;
    private Button btnAdd;
    private ListBox lstCodes;
    private Button btnDelete;

    private System.ComponentModel.IContainer components = null;

    public CouponCodeCtrl()
    {
      InitializeComponent();

      if (!CouponCtrl.Designtime)
      {
        try
        {
          btnAdd.Text = Global.Text(GlobalTextID.Add);
          btnDelete.Text = Global.Text(GlobalTextID.Delete);
        }
        catch (Exception)
        {
        }
      }
      EnableControls();
    }

    #region Properties

    public bool AllowCouponCodes
    {
      get { return chkAllowCouponCodes.Checked; }
      set
      {
        chkAllowCouponCodes.Checked = value;
        EnableControls();
      }
    }

    public bool SingleUseCode
    {
      get { return chkSingleUseCode.Checked; }
      set { chkSingleUseCode.Checked = value; }
    }

    public List<string> Codes
    {
      get
      {
        List<string> codes = new List<string>();
        foreach (object item in lstCodes.Items)
        {
          codes.Add(item.ToString());
        }
        return codes;
      }
      set
      {
        lstCodes.Items.Clear();
        if (value != null)
        {
          foreach (string code in value)
          {
            lstCodes.Items.Add(code);
          }
        }
        EnableControls();
      }
    }

    #endregion

    #region Methods

    private void EnableControls()
    {
      bool allow = chkAllowCouponCodes.Checked;
      chkSingleUseCode.Enabled = allow;
      txtCode.Enabled = allow;
      lstCodes.Enabled = allow;
      btnAdd.Enabled = allow && txtCode.Text.Trim().Length > 0;
      btnDelete.Enabled = allow && lstCodes.SelectedIndex != -1;
    }

    private void chkAllowCouponCodes_CheckedChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    private void txtCode_TextChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    private void lstCodes_SelectedIndexChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
      string code = txtCode.Text.Trim();
      if (code.Length > 0)
      {
        int index = lstCodes.Items.IndexOf(code);
        if (index == -1)
        {
          index = lstCodes.Items.Add(code);
        }
        lstCodes.SelectedIndex = index;
        txtCode.Clear();
        txtCode.Focus();
      }
      EnableControls();
    }

    private void txtCode_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        btnAdd_Click(sender, e);
        e.Handled = e.SuppressKeyPress = true;
      }
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
      int index = lstCodes.SelectedIndex;
      if (index != -1)
      {
        lstCodes.Items.RemoveAt(index);
        if (lstCodes.Items.Count > 0)
        {
          lstCodes.SelectedIndex = Math.Min(index, lstCodes.Items.Count - 1);
        }
      }
      EnableControls();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Designer generated code

    private void InitializeComponent()
    {
      this.chkAllowCouponCodes = new System.Windows.Forms.CheckBox();
      this.chkSingleUseCode = new System.Windows.Forms.CheckBox();
      this.txtCode = new System.Windows.Forms.TextBox();
      this.btnAdd = new System.Windows.Forms.Button();
      this.lstCodes = new System.Windows.Forms.ListBox();
      this.btnDelete = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // chkAllowCouponCodes
      // 
      this.chkAllowCouponCodes.Location = new System.Drawing.Point(0, 0);
      this.chkAllowCouponCodes.Name = "chkAllowCouponCodes";
      this.chkAllowCouponCodes.Size = new System.Drawing.Size(410, 20);
      this.chkAllowCouponCodes.TabIndex = 0;
      this.chkAllowCouponCodes.Text = "The coupon is given by code";
      this.chkAllowCouponCodes.UseVisualStyleBackColor = true;
      this.chkAllowCouponCodes.CheckedChanged += new System.EventHandler(this.chkAllowCouponCodes_CheckedChanged);
      // 
      // chkSingleUseCode
      // 
      this.chkSingleUseCode.Location = new System.Drawing.Point(0, 24);
      this.chkSingleUseCode.Name = "chkSingleUseCode";
      this.chkSingleUseCode.Size = new System.Drawing.Size(410, 20);
      this.chkSingleUseCode.TabIndex = 1;
      this.chkSingleUseCode.Text = "Each code serves one order only";
      this.chkSingleUseCode.UseVisualStyleBackColor = true;
      // 
      // txtCode
      // 
      this.txtCode.Location = new System.Drawing.Point(0, 52);
      this.txtCode.Name = "txtCode";
      this.txtCode.Size = new System.Drawing.Size(300, 20);
      this.txtCode.TabIndex = 2;
      this.txtCode.TextChanged += new System.EventHandler(this.txtCode_TextChanged);
      this.txtCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCode_KeyDown);
      // 
      // btnAdd
      // 
      this.btnAdd.Location = new System.Drawing.Point(310, 49);
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.Size = new System.Drawing.Size(100, 26);
      this.btnAdd.TabIndex = 3;
      this.btnAdd.Text = "Add";
      this.btnAdd.UseVisualStyleBackColor = true;
      this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
      // 
      // lstCodes
      // 
      this.lstCodes.IntegralHeight = false;
      this.lstCodes.Location = new System.Drawing.Point(0, 80);
      this.lstCodes.Name = "lstCodes";
      this.lstCodes.Size = new System.Drawing.Size(300, 136);
      this.lstCodes.TabIndex = 4;
      this.lstCodes.SelectedIndexChanged += new System.EventHandler(this.lstCodes_SelectedIndexChanged);
      // 
      // btnDelete
      // 
      this.btnDelete.Location = new System.Drawing.Point(310, 80);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(100, 26);
      this.btnDelete.TabIndex = 5;
      this.btnDelete.Text = "Delete";
      this.btnDelete.UseVisualStyleBackColor = true;
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // CouponCodeCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.chkAllowCouponCodes);
      this.Controls.Add(this.chkSingleUseCode);
      this.Controls.Add(this.txtCode);
      this.Controls.Add(this.btnAdd);
      this.Controls.Add(this.lstCodes);
      this.Controls.Add(this.btnDelete);
      this.Name = "CouponCodeCtrl";
      this.Size = new System.Drawing.Size(418, 220);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
