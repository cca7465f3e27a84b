/*
 * Edits one Coupon in a WinForms control. Setting Coupon copies its name, description, codes and
 * products into the child controls. It also swaps the placeholder couponCtrl1 for a type-specific
 * CouponCtrl made by the coupon's CouponFactory item. Reading Coupon writes the edited values back
 * into that same Coupon object and returns it. The setter must run before the getter, OnLoad or
 * ValidateCouponData, because all of them use the type-specific control it creates. Edits to the
 * name text box are forwarded as CouponNameChanged, and a RightToLeft change mirrors the top-level
 * child controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObdeVan;
using TelbeLia.Utilities;
using TelbeLia.OrderingAddedFeatures;

namespace TelbeLia.Coupons
{
    /// <summary>
    /// This custom control is an editor control for coupons.  It is composed
    /// of several custom sub-controls which are responsible for the various
    /// parts of creating a coupon.  This control does not expose those 
    /// controls publically.  It's a big "editor" control, however.
    /// </summary>
    public class EditCouponCtrl : UserControl
    {
        private Label lblCouponNameTag;
        private Label lblCouponDescriptionTag;
        private Label lblCouponPropertiesTag;
        private Label lblCouponCodesTag;
        private Label lblCouponProductsTag;
        private IContainer components = null;
        private CouponCtrl couponCtrl1;
        private TextBox txtCouponDescription;
        private TextBox txtCouponName;
        private Label lblCouponTypeTag;
        private Label lblCouponType;
        private TelbeLia.Utilities.AlbumTypesCtrl albumTypesCtrl1;
        /// <summary>
        /// The type-specific properties editor created by SetCoupon; it is null until the Coupon
        /// setter has run.
        /// </summary>
        private CouponCtrl m_couponCtrl = null;
        /// <summary>
        /// The coupon being edited; the Coupon getter updates this object in place rather than
        /// creating a new one.
        /// </summary>
        private Coupon m_coupon = null;
        private CouponCodeCtrl couponCodeCtrl1;
        private CouponNameChangedDelegate CouponNameChangedEvent;
        /// <summary>
        /// True while the child controls are mirrored for right-to-left, so OnRightToLeftChanged
        /// flips them only when the setting actually changes.
        /// </summary>
        private bool m_flipped = false;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditCouponCtrl));
            this.lblCouponNameTag = new System.Windows.Forms.Label();
            this.lblCouponDescriptionTag = new System.Windows.Forms.Label();
            this.lblCouponPropertiesTag = new System.Windows.Forms.Label();
            this.lblCouponCodesTag = new System.Windows.Forms.Label();
            this.lblCouponProductsTag = new System.Windows.Forms.Label();
            this.txtCouponDescription = new System.Windows.Forms.TextBox();
            this.txtCouponName = new System.Windows.Forms.TextBox();
            this.lblCouponTypeTag = new System.Windows.Forms.Label();
            this.lblCouponType = new System.Windows.Forms.Label();
            this.albumTypesCtrl1 = new TelbeLia.Utilities.AlbumTypesCtrl();
            this.couponCtrl1 = new TelbeLia.Coupons.CouponCtrl();
            this.couponCodeCtrl1 = new TelbeLia.Coupons.CouponCodeCtrl();
            this.SuspendLayout();
            // 
            // lblCouponNameTag
            // 
            this.lblCouponNameTag.Location = new System.Drawing.Point(8, 64);
            this.lblCouponNameTag.Margin = new System.Windows.Forms.Padding(3);
            this.lblCouponNameTag.Name = "lblCouponNameTag";
            this.lblCouponNameTag.Size = new System.Drawing.Size(312, 20);
            this.lblCouponNameTag.TabIndex = 0;
            this.lblCouponNameTag.Text = "Coupon Name";
            this.lblCouponNameTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCouponDescriptionTag
            // 
            this.lblCouponDescriptionTag.Location = new System.Drawing.Point(8, 120);
            this.lblCouponDescriptionTag.Margin = new System.Windows.Forms.Padding(3);
            this.lblCouponDescriptionTag.Name = "lblCouponDescriptionTag";
            this.lblCouponDescriptionTag.Size = new System.Drawing.Size(312, 20);
            this.lblCouponDescriptionTag.TabIndex = 1;
            this.lblCouponDescriptionTag.Text = "Coupon Desciption";
            this.lblCouponDescriptionTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCouponPropertiesTag
            // 
            this.lblCouponPropertiesTag.Location = new System.Drawing.Point(8, 176);
            this.lblCouponPropertiesTag.Margin = new System.Windows.Forms.Padding(3);
            this.lblCouponPropertiesTag.Name = "lblCouponPropertiesTag";
            this.lblCouponPropertiesTag.Size = new System.Drawing.Size(312, 20);
            this.lblCouponPropertiesTag.TabIndex = 2;
            this.lblCouponPropertiesTag.Text = "Coupon Properties";
            this.lblCouponPropertiesTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCouponCodesTag
            // 
            this.lblCouponCodesTag.Location = new System.Drawing.Point(329, 8);
            this.lblCouponCodesTag.Margin = new System.Windows.Forms.Padding(3);
            this.lblCouponCodesTag.Name = "lblCouponCodesTag";
            this.lblCouponCodesTag.Size = new System.Drawing.Size(312, 20);
            this.lblCouponCodesTag.TabIndex = 3;
            this.lblCouponCodesTag.Text = "Coupon Codes";
            this.lblCouponCodesTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCouponProductsTag
            // 
            this.lblCouponProductsTag.Location = new System.Drawing.Point(329, 272);
            this.lblCouponProductsTag.Margin = new System.Windows.Forms.Padding(3);
            this.lblCouponProductsTag.Name = "lblCouponProductsTag";
            this.lblCouponProductsTag.Size = new System.Drawing.Size(312, 20);
            this.lblCouponProductsTag.TabIndex = 4;
            this.lblCouponProductsTag.Text = "Albums";
            this.lblCouponProductsTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCouponDescription
            // 
            this.txtCouponDescription.Location = new System.Drawing.Point(8, 144);
            this.txtCouponDescription.Name = "txtCouponDescription";
            this.txtCouponDescription.Size = new System.Drawing.Size(315, 20);
            this.txtCouponDescription.TabIndex = 8;
            // 
            // txtCouponName
            // 
            this.txtCouponName.Location = new System.Drawing.Point(8, 88);
            this.txtCouponName.Name = "txtCouponName";
            this.txtCouponName.Size = new System.Drawing.Size(312, 20);
            this.txtCouponName.TabIndex = 9;
            // 
            // lblCouponTypeTag
            // 
            this.lblCouponTypeTag.Location = new System.Drawing.Point(8, 8);
            this.lblCouponTypeTag.Margin = new System.Windows.Forms.Padding(3);
            this.lblCouponTypeTag.Name = "lblCouponTypeTag";
            this.lblCouponTypeTag.Size = new System.Drawing.Size(312, 20);
            this.lblCouponTypeTag.TabIndex = 10;
            this.lblCouponTypeTag.Text = "Coupon Type";
            this.lblCouponTypeTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCouponType
            // 
            this.lblCouponType.Location = new System.Drawing.Point(8, 32);
            this.lblCouponType.Margin = new System.Windows.Forms.Padding(3);
            this.lblCouponType.Name = "lblCouponType";
            this.lblCouponType.Size = new System.Drawing.Size(312, 20);
            this.lblCouponType.TabIndex = 11;
            this.lblCouponType.Text = "Text";
            this.lblCouponType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // albumTypesCtrl1
            // 
            this.albumTypesCtrl1.AlbumTypes = null;
            this.albumTypesCtrl1.AutoSize = true;
            this.albumTypesCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.albumTypesCtrl1.Location = new System.Drawing.Point(329, 296);
            this.albumTypesCtrl1.Name = "albumTypesCtrl1";
            this.albumTypesCtrl1.Products = ((System.Collections.Generic.List<string>)(resources.GetObject("albumTypesCtrl1.Products")));
            this.albumTypesCtrl1.Size = new System.Drawing.Size(418, 168);
            this.albumTypesCtrl1.TabIndex = 3;
            // 
            // couponCtrl1
            // 
            this.couponCtrl1.AutoSize = true;
            this.couponCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.couponCtrl1.Location = new System.Drawing.Point(8, 196);
            this.couponCtrl1.Name = "couponCtrl1";
            this.couponCtrl1.Size = new System.Drawing.Size(315, 47);
            this.couponCtrl1.TabIndex = 7;
            // 
            // couponCodeCtrl1
            // 
            this.couponCodeCtrl1.AllowCouponCodes = false;
            this.couponCodeCtrl1.AutoSize = true;
            this.couponCodeCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.couponCodeCtrl1.Codes = ((System.Collections.Generic.List<string>)(resources.GetObject("couponCodeCtrl1.Codes")));
            this.couponCodeCtrl1.Location = new System.Drawing.Point(329, 32);
            this.couponCodeCtrl1.Name = "couponCodeCtrl1";
            this.couponCodeCtrl1.SingleUseCode = false;
            this.couponCodeCtrl1.Size = new System.Drawing.Size(418, 242);
            this.couponCodeCtrl1.TabIndex = 12;
            // 
            // EditCouponCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.albumTypesCtrl1);
            this.Controls.Add(this.couponCtrl1);
            this.Controls.Add(this.lblCouponProductsTag);
            this.Controls.Add(this.lblCouponType);
            this.Controls.Add(this.couponCodeCtrl1);
            this.Controls.Add(this.lblCouponPropertiesTag);
            this.Controls.Add(this.lblCouponCodesTag);
            this.Controls.Add(this.lblCouponNameTag);
            this.Controls.Add(this.txtCouponDescription);
            this.Controls.Add(this.txtCouponName);
            this.Controls.Add(this.lblCouponDescriptionTag);
            this.Controls.Add(this.lblCouponTypeTag);
            this.Name = "EditCouponCtrl";
            this.Size = new System.Drawing.Size(750, 467);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Backed by the private delegate field so that txtCouponName_TextChanged can raise it.
        /// </summary>
        public event CouponNameChangedDelegate CouponNameChanged
        {
            add
            {
                CouponNameChangedEvent += value;
            }
            remove
            {
                CouponNameChangedEvent -= value;
            }
        }

        List<AlbumTypeTagData> AlbumTypes
        {
            get { return albumTypesCtrl1.AlbumTypes; }
            set { albumTypesCtrl1.AlbumTypes = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="albumTypes"></param>
        public EditCouponCtrl(List<AlbumTypeTagData> albumTypes)
        {
            InitializeComponent();
            this.AlbumTypes = albumTypes;
            
            this.txtCouponName.TextChanged += new EventHandler(txtCouponName_TextChanged);

            // Localized label texts are loaded only outside design time; if the lookup throws, the
            // designer's default texts remain.
            bool designtime = CouponCtrl.Designtime;

            if (!designtime)
            {
                try
                {
                    lblCouponTypeTag.Text = ApplicationTexts.Global.Text(61335);
                    lblCouponNameTag.Text = ApplicationTexts.Global.Text(61336);
                    lblCouponDescriptionTag.Text = ApplicationTexts.Global.Text(61337);
                    lblCouponProductsTag.Text = ApplicationTexts.Global.Text(61338);
                    lblCouponPropertiesTag.Text = ApplicationTexts.Global.Text(61409);
                    lblCouponCodesTag.Text = ApplicationTexts.Global.Text(61340);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Forward Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtCouponName_TextChanged(object sender, EventArgs e)
        {
            if (CouponNameChangedEvent != null)
            {
                // The sender is this control rather than the text box, and the event args carry no
                // data.
                CouponNameChangedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// The coupons of this control
        /// </summary>
        public Coupon Coupon
        {
            get
            {
                // m_coupon must already have been set through the setter; the returned object is
                // that same instance, updated.
                return GetCoupon(m_coupon);
            }

            set
            {
                SetCoupon(m_coupon = value);
            }
        }

        /// <summary>
        /// The name of the coupon.  
        /// When specified does a trim.
        /// </summary>
        public string CouponName
        {
            get { return txtCouponName.Text.Trim(); }
            // value must not be null, because Trim is called on it.
            set { txtCouponName.Text = value.Trim(); }
        }

        /// <summary>
        /// The description of the coupon.  
        /// When specified does a trim.
        /// </summary>
        public string CouponDescription
        {
            get { return txtCouponDescription.Text.Trim(); }
            set { txtCouponDescription.Text = value.Trim(); }
        }

        public bool AllowCouponCodes
        {
            get { return couponCodeCtrl1.AllowCouponCodes; }
            set { couponCodeCtrl1.AllowCouponCodes = value; }
        }

        public bool SingleUseCode
        {
            get { return couponCodeCtrl1.SingleUseCode; }
            set { couponCodeCtrl1.SingleUseCode = value; }
        }

        public List<string> Codes
        {
            get { return couponCodeCtrl1.Codes; }
            set { couponCodeCtrl1.Codes = value; }
        }

        public List<string> Products
        {
            get { return albumTypesCtrl1.Products; }
            set { albumTypesCtrl1.Products = value; }
        }

        /// <summary>
        /// Sets the coupon value.  This creates a sub-control
        /// that serve's the coupons special properties.
        /// </summary>
        void SetCoupon(Coupon coupon)
        {
            this.SuspendLayout();
            CouponName = coupon.Name;
            CouponDescription = coupon.Description;

            AllowCouponCodes = coupon.AllowCouponCodes;
            // Codes are copied only when codes are allowed; otherwise SingleUseCode is forced to
            // false and the code list is left unchanged.
            if (AllowCouponCodes)
            {
                Codes = coupon.Codes;
                SingleUseCode = coupon.SingleUseCode;
            }
            else
                SingleUseCode = false;

            Products = coupon.Products;
            
            // The factory item for this coupon supplies both the displayed type text and the
            // properties sub-control.
            CouponFactoryItem item = CouponFactory.GetItem(coupon);
            lblCouponType.Text = item.Text;

            // Setting Coupon again replaces the previous type-specific control, and disposing the
            // old one releases its window handle.
            if (m_couponCtrl != null)
            {
                Controls.Remove(m_couponCtrl);
                m_couponCtrl.Dispose();
            }
            m_couponCtrl = item.CreateCouponCtrl();
            m_couponCtrl.SetCouponPropertis(coupon);

            // The new control takes the placeholder's position and the placeholder is then removed
            // from Controls; on later calls that removal finds nothing to remove.
            m_couponCtrl.Location = this.couponCtrl1.Location;
            Controls.Add(m_couponCtrl);
            
            Controls.Remove(this.couponCtrl1);
            
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Get the coupon values from the couponproperties sub-control.
        /// </summary>
        /// <param name="coupon"></param>
        /// <returns></returns>
        Coupon GetCoupon(Coupon coupon)
        {
            
            coupon.Name = CouponName;
            coupon.Description = CouponDescription;
            
            // The coupon's code and product lists are cleared and then refilled from the
            // sub-controls; when codes are not allowed, the code list stays empty.
            coupon.AllowCouponCodes = AllowCouponCodes;
            coupon.Codes.Clear();
            if (coupon.AllowCouponCodes)
            {
                coupon.SingleUseCode = SingleUseCode;
                coupon.Codes.AddRange(Codes);
            }
            else
                coupon.SingleUseCode = false;
            
            coupon.Products.Clear();
            coupon.Products.AddRange(albumTypesCtrl1.Products);
            
            // The type-specific control writes its own properties last.
            m_couponCtrl.GetCouponPropertis(coupon);
            
            return coupon;
        }

        /// <summary>
        /// The OnLoad base function
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Places the properties control just below its label. The label's top is 176 and its
            // height 20, so its bottom is 196; with a top margin of 3 on the control, its top
            // becomes 196 + 3 + 3 = 202.
            m_couponCtrl.Location = new Point(lblCouponPropertiesTag.Left, lblCouponPropertiesTag.Bottom + lblCouponPropertiesTag.Margin.Bottom + m_couponCtrl.Margin.Top);
        }

        /// <summary>
        /// Validates only the type-specific properties, and errorMessage receives whatever text
        /// that control reports.
        /// </summary>
        public bool ValidateCouponData(ref string errorMessage)
        {
            return m_couponCtrl.Validate(ref errorMessage);
        }

        /// <summary>
        /// Flip the control
        /// </summary>
        /// <param name="control"></param>
        void FlipFlapControl(Control control)
        {
            // Mirrors the horizontal position inside the parent. A control at Left 8 with width
            // 312 in a 750-wide client area moves to 750 - 8 - 312 = 430; applying this again
            // brings it back to 8 if the width is unchanged.
            control.Left = control.Parent.ClientSize.Width - control.Left - control.Width;
            // Anchors are swapped only when exactly one of Left and Right is set; controls
            // anchored to both or to neither keep their anchors.
            if ((control.Anchor & AnchorStyles.Left) != 0 && (control.Anchor & AnchorStyles.Right) == 0)
            {
                control.Anchor &= ~AnchorStyles.Left;
                control.Anchor |= AnchorStyles.Right;
            }
            else if ((control.Anchor & AnchorStyles.Right) != 0 && (control.Anchor & AnchorStyles.Left) == 0)
            {
                control.Anchor &= ~AnchorStyles.Right;
                control.Anchor |= AnchorStyles.Left;
            }
        }

        /// <summary>
        /// Override
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            bool rightToLeft = this.RightToLeft == RightToLeft.Yes;
            if (rightToLeft != m_flipped)
            {
                m_flipped = rightToLeft;
                // Only direct children are moved; controls nested inside the sub-controls keep
                // their own layout.
                foreach (Control control in this.Controls)
                {
                    FlipFlapControl(control);
                }
            }
            base.OnRightToLeftChanged(e);
        }

    }
}
