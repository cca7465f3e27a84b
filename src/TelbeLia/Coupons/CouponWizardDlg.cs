/*
 * Runs a six-step coupon wizard in a modal dialog: each step is a panel paired with an optional
 * validator, only the current panel is visible, and Next runs that step's validator before
 * advancing or, on the last step, closing with OK. The constructor builds one radio button per
 * coupon type, gives every step panel the size of the largest one, and applies localized texts.
 * Checking a radio button makes its prototype coupon and properties control the current selection.
 * The Coupon property later fills that prototype from the name, description, code and product
 * controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;
using TelbeLia.OrderingAddedFeatures;

namespace TelbeLia.Coupons
{
  /// <summary>
  /// Диалоговое окно для добавления и редактирование скидочных купонов
  /// </summary>
  public partial class CouponWizardDlg : Form
  {
    /// <summary>
    /// Класс описывает закладку мастера и функцию проверки правильности ввода данных
    /// </summary>
    public class WizardTab
    {
      private Panel m_tab = null;
      /// <summary>
      /// Закладка
      /// </summary>
      public Panel Tab
      {
        get { return m_tab; }
        set { m_tab = value; }
      }
      /// <summary>
      /// A null validator means the step always passes in CanGoToNext.
      /// </summary>
      private ValidateContent m_validate = null;
      /// <summary>
      /// Функция контроля правильности ввода данных
      /// </summary>
      public ValidateContent Validate
      {
        get { return m_validate; }
        set { m_validate = value; }
      }
      /// <summary>
      /// Конструктор без параметров
      /// </summary>
      public WizardTab() { }
      /// <summary>
      /// Конструктор с заполнением полей
      /// </summary>
      /// <param name="tab">Закладка</param>
      /// <param name="validator">Функция контроля правильности ввода данных</param>
      public WizardTab(Panel tab, ValidateContent validator)
      {
        this.Tab = tab;
        this.Validate = validator;
      }
    }

    /// <summary>
    /// Делегат - функция контроля правильности ввода данных
    /// </summary>
    /// <param name="errorMessage">Сообщение об ошибке (если есть)</param>
    /// <returns></returns>
    public delegate bool ValidateContent(Panel  panel, ref string errorMessage);

    /// <summary>
    /// Компоненты формы
    /// </summary>    
    private System.ComponentModel.IContainer components = null;
    
    /// <summary>
    /// Steps in display order; m_wizardStep is an index into this list.
    /// </summary>
    private List<WizardTab> m_wizard = new List<WizardTab>();
    
    /// <summary>
    /// Stays -1 until the constructor shows step 0; Prev and Next compare it against the list
    /// bounds.
    /// </summary>
    private int m_wizardStep = -1;
    
    /// <summary>
    /// Ties a coupon-type radio button to its prototype coupon and the control that edits that
    /// coupon's properties.
    /// </summary>
    internal class CouponPair
    {
      private Coupon m_coupon;
      public Coupon Coupon
      {
        get { return m_coupon; }
        set { m_coupon = value; }
      }
      private CouponCtrl m_control;
      public CouponCtrl Control
      {
        get { return m_control; }
        set { m_control = value; }
      }
      public CouponPair(Coupon coupon, CouponCtrl cotnrol)
      {
        Coupon = coupon;
        Control = cotnrol;
      }
    }

    /// <summary>
    /// Keyed by radio button so the CheckedChanged handler can find the pair that belongs to the
    /// button that changed.
    /// </summary>
    private Dictionary<RadioButton, CouponPair> m_coupons = new Dictionary<RadioButton,CouponPair>();
    /// <summary>
    /// Current selection, replaced whenever a coupon-type radio button becomes checked;
    /// CreateCoupon and validateMakeAlbum read these two fields.
    /// </summary>
    private Coupon m_coupon = null;
    private CouponCtrl m_couponCtrl = null;
    /// <summary>
    /// Cache for the Coupon property, so the coupon is built at most once.
    /// </summary>
    private Coupon m_createdCoupon = null;
    /// <summary>
    /// Конструктор
    /// </summary>
    public CouponWizardDlg(List<AlbumTypeTagData> albumTypes)
    {
      InitializeComponent();
      // When this is true, the wizard is not built and texts are not localized; only the
      // right-to-left setup at the end runs.
      bool couponDesignTime = CouponCtrl.Designtime;

      if (!couponDesignTime)
      {
        AlbumTypes = albumTypes;

        int maxWidth = Int32.MinValue;
        int maxHeight = Int32.MinValue;

        BuildCouponsCtrl(tlpCouponTypes, pnlCouponProperties, tlpCouponProperties);

        // Step order: name, description, coupon type, coupon properties, codes, products; the
        // description and type steps have no validator.
        m_wizard.Add(new WizardTab(panel1, new ValidateContent(validateSetBase)));
        m_wizard.Add(new WizardTab(panel2, null));
        m_wizard.Add(new WizardTab(panel3, null));
        m_wizard.Add(new WizardTab(panel4, new ValidateContent(validateMakeAlbum)));
        m_wizard.Add(new WizardTab(panel5, new ValidateContent(validatePhonto)));
        m_wizard.Add(new WizardTab(panel6, new ValidateContent(validateProductsPhonto)));

        // подсчитывает максимальные свойства панели
        // определяет размер wizard - та как она центрвруется относительно формы
        maxWidth = Int32.MinValue;
        maxHeight = Int32.MinValue;
        // AutoSize is switched on first so each panel reports the size of its content; for
        // example, if the largest content is 510 wide and the padding is zero, pnlWizard becomes
        // 510 wide.
        for (int i = 0; i < m_wizard.Count; i++)
        {
          m_wizard[i].Tab.AutoSize = true;
          maxWidth = Math.Max(m_wizard[i].Tab.Width, maxWidth);
          maxHeight = Math.Max(m_wizard[i].Tab.Height, maxHeight);
        }
        pnlWizard.Size = new Size(maxWidth + pnlWizard.Padding.Left + pnlWizard.Padding.Right, maxHeight + pnlWizard.Padding.Top + pnlWizard.Padding.Bottom);

        // панели wizard делаем одинаковыми с панелью, в которую они включены
        for (int i = 0; i < m_wizard.Count; i++)
        {
          // AutoSize is turned off again so every tab keeps the shared size; all tabs sit at the
          // same spot and SetWizard shows one at a time by visibility.
          m_wizard[i].Tab.AutoSize = false;
          m_wizard[i].Tab.Location = pnlWizard.ClientRectangle.Location;
          m_wizard[i].Tab.Size = pnlWizard.ClientRectangle.Size;
          m_wizard[i].Tab.Paint += new PaintEventHandler(OnPaint);
        }

        ((tlpCouponTypes.Controls[0] as RadioButton)).Checked = true;

        // Sets the step counter and shows the first panel in one statement.
        SetWizard(m_wizardStep = 0);
        // Centering runs after the panels have their final shared size, so each content table is
        // placed in the middle of its step panel.
        CenterOnParent(tlpCouponName);
        CenterOnParent(tlpCouponDescription);
        CenterOnParent(tlpChoiseCouponType);
        CenterOnParent(tlpCouponProperties);
        CenterOnParent(tlpAlbumTypes);
        CenterOnParent(tlpCouponCode);
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.FormBorderStyle = FormBorderStyle.FixedDialog;

      }

      if (!couponDesignTime)
      {
        // Any exception while reading localized texts is swallowed, so the designer texts stay in
        // place.
        try
        {
          Text = ApplicationTexts.Global.Text(61403);
          lblCaption.Text = ApplicationTexts.Global.Text(61404);
          lblCouponCodes.Text = ApplicationTexts.Global.Text(61643);
          lblCouponDescription.Text = ApplicationTexts.Global.Text(61644);
          lblCouponName.Text = ApplicationTexts.Global.Text(61406);
          lblCouponType.Text = ApplicationTexts.Global.Text(61407);
          lblCouponProducts.Text = ApplicationTexts.Global.Text(61408);
          lblCouponProperties.Text = ApplicationTexts.Global.Text(61409);
          btnPrev.Text = ApplicationTexts.Global.Text(61410);
          btnNext.Text = ApplicationTexts.Global.Text(61411);
          btnCancel.Text = ApplicationTexts.Global.Text(61412);
        }
        catch (Exception)
        {

        }
      }
      TelbeLia.Utilities.VersionManagementBaseDlg.SetRightToLeft(this);
    }
    private void tlpWizard_Paint(object sender, PaintEventArgs e)
    {
      OnPaint(sender, e);
    }
    /// <summary>
    /// Рисует бордер вокруг панелей wizard
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnPaint(object sender, PaintEventArgs e)
    {
      if (sender is Control)
      {
        Control control = sender as Control;
        // Draws a dark line just above a light line at the bottom edge, forming an etched
        // separator; with both pens 1 wide, the lines fall at Bottom-2 and Bottom-1.
        e.Graphics.DrawLine(SystemPens.ControlDark,
          0, control.ClientRectangle.Bottom - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width,
            control.ClientRectangle.Width, control.ClientRectangle.Bottom - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);

        e.Graphics.DrawLine(SystemPens.ControlLight,
          0, control.ClientRectangle.Bottom - SystemPens.ControlLight.Width,
            control.ClientRectangle.Width, control.ClientRectangle.Bottom - SystemPens.ControlLight.Width);
      }
    }

    /// <summary>
    /// Returns true when the step has no validator. A failed validation shows a message box only
    /// when the validator supplied text; with an empty message the step is blocked silently.
    /// </summary>
    private bool CanGoToNext(int step)
    {
      bool status = true;
      if (m_wizard[step].Validate != null)
      {
        string message = String.Empty;
        status = m_wizard[step].Validate(m_wizard[step].Tab, ref message);
        if (!status)
        {
          if (!String.IsNullOrEmpty(message))
          {
            MessageBox.Show(message,
              ApplicationTexts.Global.Text(61413),
              MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
      return status;
    }
    private void SetWizard(int step)
    {
      this.SuspendLayout();
      // Shows only the panel at index step. Prev is disabled on the first step, and on the last
      // step Next gets a different text so it acts as the finish button.
      for (int i = 0; i < m_wizard.Count; i++)
      {
        m_wizard[i].Tab.Visible = (i == step);
      }
      btnPrev.Enabled = step > 0;
      if (step == m_wizard.Count - 1)
      {
        btnNext.Text = ApplicationTexts.Global.Text(61414);
      }
      else
      {
        btnNext.Text = ApplicationTexts.Global.Text(61411);
      }
      this.ResumeLayout(true);
    }
    private void pnlCaption_Paint(object sender, PaintEventArgs e)
    {
      if (sender is Panel)
      {
        Panel panel = sender as Panel;
        // Same etched two-line separator as OnPaint, measured from the caption panel's client
        // height.
        e.Graphics.DrawLine(SystemPens.ControlDark,
          0, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width,
            panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);

        e.Graphics.DrawLine(SystemPens.ControlLight,
          0, panel.ClientRectangle.Height - SystemPens.ControlLight.Width,
            panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlLight.Width);
      }
    }
    private void btnPrev_Click(object sender, EventArgs e)
    {
      // Moves back without validation, since the current step's data is not used to go back.
      if (m_wizardStep > 0)
      {
        SetWizard(--m_wizardStep);
      }
    }
    private void btnNext_Click(object sender, EventArgs e)
    {
      // Before the last step, Next validates and advances; on the last step it validates and sets
      // DialogResult to OK, which closes the modal dialog.
      if (m_wizardStep < m_wizard.Count - 1)
      {
        if (CanGoToNext(m_wizardStep))
          SetWizard(++m_wizardStep);
      }
      else if (m_wizardStep == m_wizard.Count - 1)
      {
        if (CanGoToNext(m_wizardStep))
        {
          this.DialogResult = DialogResult.OK;
        }
      }
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Returns null when no coupon type is selected. Otherwise it fills in the selected prototype
    /// object itself, gives it a new Guid, and appends codes and products to its existing lists
    /// with AddRange; codes are copied and SingleUseCode is taken only when codes are allowed.
    /// </summary>
    private Coupon CreateCoupon()
    {
      Coupon coupon = null;
      if (m_coupon != null)
      {
        if (m_couponCtrl != null)
        {
          coupon = m_coupon;
          coupon.Guid = Guid.NewGuid();
          m_couponCtrl.GetCouponPropertis(coupon);
          coupon.Name = txtCouponName.Text;
          coupon.Description = txtCouponDescription.Text;


          coupon.AllowCouponCodes = couponCodeCtrl1.AllowCouponCodes;
          if (coupon.AllowCouponCodes)
          {

            coupon.SingleUseCode = couponCodeCtrl1.SingleUseCode;
            coupon.Codes.AddRange(couponCodeCtrl1.Codes);
          }
          else
          {
            coupon.SingleUseCode = false;
          }

          coupon.Products.AddRange(albumTypesCtrl1.Products);
        }
      }
      return coupon;
    }
    /// <summary>
    /// Возвращает объект, описывающий создаваемый купон
    /// </summary>
    public Coupon Coupon
    {
      get
      {
        // Caching means later reads return the same object and do not append the codes and
        // products a second time.
        if (m_createdCoupon == null)
          m_createdCoupon = CreateCoupon();
        return m_createdCoupon;
      }
    }
    private bool validateSetBase(Panel panel, ref string errorMessage)
    {
      bool status = true;
      // Trim makes a name made only of spaces count as empty.
      if (String.IsNullOrEmpty(txtCouponName.Text.Trim()))
      {
        status = false;
        errorMessage = ApplicationTexts.Global.Text(61398);
      }
      return status;
    }
    private bool validateMakeAlbum(Panel panel, ref string errorMessage)
    {
      // Delegates to the properties control of the selected coupon type; the constructor checks
      // the first radio button, so a control is selected by the time this step is reached.
      return m_couponCtrl.Validate(ref errorMessage);
    }
    private bool validatePhonto(Panel panel, ref string errorMessage)
    {
      // Runs only when coupon codes are allowed: an empty list is rejected, and when Codes is set,
      // the first entered code found in it is put into the error text. When Codes is null,
      // duplicates are not checked.
      if (couponCodeCtrl1.AllowCouponCodes)
      {
        List<string> codes = couponCodeCtrl1.Codes;
        if (codes.Count == 0)
        {
          errorMessage = ApplicationTexts.Global.Text(61399);
          return false;
        }
        else
        {
          if (Codes != null)
          {
            foreach (string code in codes)
            {
              if (Utilities.Utilities.HasCode(Codes, code))
              {
                errorMessage = String.Format(ApplicationTexts.Global.Text(61400), code);
                return false;
              }
            }
          }
        }
      }
      return true;
    }
    private bool validateProductsPhonto(Panel panel, ref string errorMessage)
    {
      bool status = true;
      List<string> codes = albumTypesCtrl1.Products;
      // At least one product must be selected before the wizard can finish.
      if (codes.Count == 0)
      {
        errorMessage = ApplicationTexts.Global.Text(61401);
        status = false;
      }
      return status;
    }
  }
}
