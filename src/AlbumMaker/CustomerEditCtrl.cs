/*
 * A WinForms user control for editing a customer's name, two phones, e-mail and postal address,
 * with per-field error icons. At run time the constructor localises the labels and attaches a
 * validator delegate and its own ErrorProvider to each checked field. Validation events record
 * failing controls in a shared list, and ValidateControl reads that list after ValidateChildren to
 * report the form's state. Every edit also raises PropertyChanged, and layout properties hide the
 * address block or fold the state row into the country row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Resources;
using System.Drawing;
using System.Globalization;

using TelbeLia.Utilities;
using static TelbeLia.Utilities.ApplicationTexts;

namespace AlbumMaker
{
    public class CustomerEditCtrl : System.Windows.Forms.UserControl
    {

        #region Member Variable
        public System.Windows.Forms.Label lblCountry;
        public System.Windows.Forms.ComboBox cmbCountry;
        public System.Windows.Forms.Label lblState;
        public System.Windows.Forms.Label lblZipCode;
        public System.Windows.Forms.Label lblNeighborhood;
        public System.Windows.Forms.Label lblCity;
        public System.Windows.Forms.TextBox txtStreet;
        public System.Windows.Forms.Label lblStreet;
        public System.Windows.Forms.TextBox txtCity;
        public System.Windows.Forms.TextBox txtNeighborhood;
        public System.Windows.Forms.TextBox txtZipCode;
        public System.Windows.Forms.TextBox txtState;
        public System.Windows.Forms.TextBox txtEmail;
        public System.Windows.Forms.Label lblEmail;
        public System.Windows.Forms.Label lblPhone1;
        public System.Windows.Forms.TextBox txtPhone1;
        public System.Windows.Forms.Label lblPhone2;
        public System.Windows.Forms.TextBox txtPhone2;
        public System.Windows.Forms.Label lblFirstName;
        public System.Windows.Forms.TextBox txtLastName;
        public System.Windows.Forms.TextBox txtMiddleName;
        public System.Windows.Forms.Label lblMidleName;
        public System.Windows.Forms.Label lblLastName;
        public System.Windows.Forms.TextBox txtFirstName;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Maps each checked control to its validator, error provider and cancel flag; filled only
        /// by SetValidControl, so it stays empty in the designer.
        /// </summary>
        Dictionary<Control, ValidControlItem> m_controls = new Dictionary<Control, ValidControlItem>();
        /// <summary>
        /// Controls whose last check failed; ValidatingRoutine adds them, ValidatedRoutine removes
        /// them, and ValidateControl treats an empty list as success.
        /// </summary>
        List<Control> m_invalidControls = new List<Control>();
        /// <summary>
        /// The validation delegates are created once in InitializeContror and kept here, so every
        /// field subscribes the same instances.
        /// </summary>
        CancelEventHandler m_validatingEventHandler = null;
        EventHandler m_validatedEventHanlder = null;
        /// <summary>
        /// Despite its name, this points at ValidatedRoutine, so typing into a field that now
        /// passes clears its error right away.
        /// </summary>
        EventHandler m_textChangedEventHanlder = null;
        private bool m_hideAddressControls = false;
        /// <summary>
        /// Set when the localised state and country captions match, meaning the state row is never
        /// shown or validated.
        /// </summary>
        private bool m_hideStateCtrl = false;
        /// <summary>
        /// These two flags hold the state and country validation choices while the state row is
        /// hidden, because cmbCountry.CausesValidation then has to represent both.
        /// </summary>
        private bool m_validState = true;
        private bool m_validCountry = true;
        /// <summary>
        /// The array last given to Countries, returned as given; the combo box keeps its own item
        /// list.
        /// </summary>
        private string[] m_countries = null;
        #endregion Member Variable

        

        #region Build In
        public CustomerEditCtrl()
        {
            InitializeComponent();
            // Localisation and validators are set up only at run time, so the designer never calls
            // ApplicationTexts or registers validators.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
                InitializeContror();
        }
        protected override void Dispose( bool disposing )
        {
            // components is created on demand by SetValidControl, so it is null when no validator
            // was registered; disposing it also disposes every ErrorProvider it holds.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion Build In

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.lblCountry = new System.Windows.Forms.Label();
            this.cmbCountry = new System.Windows.Forms.ComboBox();
            this.lblState = new System.Windows.Forms.Label();
            this.lblZipCode = new System.Windows.Forms.Label();
            this.lblNeighborhood = new System.Windows.Forms.Label();
            this.lblCity = new System.Windows.Forms.Label();
            this.txtStreet = new System.Windows.Forms.TextBox();
            this.lblStreet = new System.Windows.Forms.Label();
            this.txtCity = new System.Windows.Forms.TextBox();
            this.txtNeighborhood = new System.Windows.Forms.TextBox();
            this.txtZipCode = new System.Windows.Forms.TextBox();
            this.txtState = new System.Windows.Forms.TextBox();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblPhone1 = new System.Windows.Forms.Label();
            this.txtPhone1 = new System.Windows.Forms.TextBox();
            this.lblPhone2 = new System.Windows.Forms.Label();
            this.txtPhone2 = new System.Windows.Forms.TextBox();
            this.lblFirstName = new System.Windows.Forms.Label();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.txtMiddleName = new System.Windows.Forms.TextBox();
            this.lblMidleName = new System.Windows.Forms.Label();
            this.lblLastName = new System.Windows.Forms.Label();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblCountry
            // 
            this.lblCountry.Location = new System.Drawing.Point(424, 120);
            this.lblCountry.Name = "lblCountry";
            this.lblCountry.Size = new System.Drawing.Size(112, 20);
            this.lblCountry.TabIndex = 49;
            this.lblCountry.Text = "Country";
            this.lblCountry.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbCountry
            // 
            this.cmbCountry.Location = new System.Drawing.Point(544, 120);
            this.cmbCountry.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.cmbCountry.Name = "cmbCountry";
            this.cmbCountry.Size = new System.Drawing.Size(264, 21);
            this.cmbCountry.TabIndex = 50;
            this.cmbCountry.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // lblState
            // 
            this.lblState.Location = new System.Drawing.Point(424, 96);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(112, 20);
            this.lblState.TabIndex = 47;
            this.lblState.Text = "State";
            this.lblState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblZipCode
            // 
            this.lblZipCode.Location = new System.Drawing.Point(424, 72);
            this.lblZipCode.Name = "lblZipCode";
            this.lblZipCode.Size = new System.Drawing.Size(112, 20);
            this.lblZipCode.TabIndex = 45;
            this.lblZipCode.Text = "Zip code";
            this.lblZipCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNeighborhood
            // 
            this.lblNeighborhood.Location = new System.Drawing.Point(424, 48);
            this.lblNeighborhood.Name = "lblNeighborhood";
            this.lblNeighborhood.Size = new System.Drawing.Size(112, 20);
            this.lblNeighborhood.TabIndex = 43;
            this.lblNeighborhood.Text = "Neighborhood";
            this.lblNeighborhood.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCity
            // 
            this.lblCity.Location = new System.Drawing.Point(424, 24);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new System.Drawing.Size(112, 20);
            this.lblCity.TabIndex = 41;
            this.lblCity.Text = "City";
            this.lblCity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtStreet
            // 
            this.txtStreet.Location = new System.Drawing.Point(544, 0);
            this.txtStreet.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtStreet.Name = "txtStreet";
            this.txtStreet.Size = new System.Drawing.Size(264, 20);
            this.txtStreet.TabIndex = 40;
            this.txtStreet.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // lblStreet
            // 
            this.lblStreet.Location = new System.Drawing.Point(424, 0);
            this.lblStreet.Name = "lblStreet";
            this.lblStreet.Size = new System.Drawing.Size(112, 20);
            this.lblStreet.TabIndex = 39;
            this.lblStreet.Text = "Street";
            this.lblStreet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCity
            // 
            this.txtCity.Location = new System.Drawing.Point(544, 24);
            this.txtCity.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtCity.Name = "txtCity";
            this.txtCity.Size = new System.Drawing.Size(264, 20);
            this.txtCity.TabIndex = 42;
            this.txtCity.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // txtNeighborhood
            // 
            this.txtNeighborhood.Location = new System.Drawing.Point(544, 48);
            this.txtNeighborhood.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtNeighborhood.Name = "txtNeighborhood";
            this.txtNeighborhood.Size = new System.Drawing.Size(264, 20);
            this.txtNeighborhood.TabIndex = 44;
            this.txtNeighborhood.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // txtZipCode
            // 
            this.txtZipCode.Location = new System.Drawing.Point(544, 72);
            this.txtZipCode.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtZipCode.Name = "txtZipCode";
            this.txtZipCode.Size = new System.Drawing.Size(264, 20);
            this.txtZipCode.TabIndex = 46;
            this.txtZipCode.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // txtState
            // 
            this.txtState.Location = new System.Drawing.Point(544, 96);
            this.txtState.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtState.Name = "txtState";
            this.txtState.Size = new System.Drawing.Size(264, 20);
            this.txtState.TabIndex = 48;
            this.txtState.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(120, 120);
            this.txtEmail.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(264, 20);
            this.txtEmail.TabIndex = 38;
            this.txtEmail.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(0, 120);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(112, 20);
            this.lblEmail.TabIndex = 37;
            this.lblEmail.Text = "E-mail";
            this.lblEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPhone1
            // 
            this.lblPhone1.Location = new System.Drawing.Point(0, 72);
            this.lblPhone1.Name = "lblPhone1";
            this.lblPhone1.Size = new System.Drawing.Size(112, 20);
            this.lblPhone1.TabIndex = 33;
            this.lblPhone1.Text = "Phone 1";
            this.lblPhone1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPhone1
            // 
            this.txtPhone1.Location = new System.Drawing.Point(120, 72);
            this.txtPhone1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtPhone1.Name = "txtPhone1";
            this.txtPhone1.Size = new System.Drawing.Size(264, 20);
            this.txtPhone1.TabIndex = 34;
            this.txtPhone1.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // lblPhone2
            // 
            this.lblPhone2.Location = new System.Drawing.Point(0, 96);
            this.lblPhone2.Name = "lblPhone2";
            this.lblPhone2.Size = new System.Drawing.Size(112, 20);
            this.lblPhone2.TabIndex = 35;
            this.lblPhone2.Text = "Phone 2";
            this.lblPhone2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPhone2
            // 
            this.txtPhone2.AcceptsReturn = true;
            this.txtPhone2.Location = new System.Drawing.Point(120, 96);
            this.txtPhone2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtPhone2.Name = "txtPhone2";
            this.txtPhone2.Size = new System.Drawing.Size(264, 20);
            this.txtPhone2.TabIndex = 36;
            this.txtPhone2.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // lblFirstName
            // 
            this.lblFirstName.Location = new System.Drawing.Point(0, 0);
            this.lblFirstName.Name = "lblFirstName";
            this.lblFirstName.Size = new System.Drawing.Size(112, 20);
            this.lblFirstName.TabIndex = 27;
            this.lblFirstName.Text = "First name";
            this.lblFirstName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(120, 48);
            this.txtLastName.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.Size = new System.Drawing.Size(264, 20);
            this.txtLastName.TabIndex = 32;
            this.txtLastName.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // txtMiddleName
            // 
            this.txtMiddleName.Location = new System.Drawing.Point(120, 24);
            this.txtMiddleName.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtMiddleName.Name = "txtMiddleName";
            this.txtMiddleName.Size = new System.Drawing.Size(264, 20);
            this.txtMiddleName.TabIndex = 30;
            this.txtMiddleName.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // lblMidleName
            // 
            this.lblMidleName.Location = new System.Drawing.Point(0, 24);
            this.lblMidleName.Name = "lblMidleName";
            this.lblMidleName.Size = new System.Drawing.Size(112, 20);
            this.lblMidleName.TabIndex = 29;
            this.lblMidleName.Text = "Middle name";
            this.lblMidleName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLastName
            // 
            this.lblLastName.Location = new System.Drawing.Point(0, 48);
            this.lblLastName.Name = "lblLastName";
            this.lblLastName.Size = new System.Drawing.Size(112, 20);
            this.lblLastName.TabIndex = 31;
            this.lblLastName.Text = "Last name";
            this.lblLastName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point(120, 0);
            this.txtFirstName.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.Size = new System.Drawing.Size(264, 20);
            this.txtFirstName.TabIndex = 28;
            this.txtFirstName.TextChanged += new System.EventHandler(this.textChanged);
            // 
            // CustomerEditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCountry);
            this.Controls.Add(this.cmbCountry);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.lblZipCode);
            this.Controls.Add(this.lblNeighborhood);
            this.Controls.Add(this.lblCity);
            this.Controls.Add(this.txtStreet);
            this.Controls.Add(this.lblStreet);
            this.Controls.Add(this.txtCity);
            this.Controls.Add(this.txtNeighborhood);
            this.Controls.Add(this.txtZipCode);
            this.Controls.Add(this.txtState);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblPhone1);
            this.Controls.Add(this.txtPhone1);
            this.Controls.Add(this.lblPhone2);
            this.Controls.Add(this.txtPhone2);
            this.Controls.Add(this.lblFirstName);
            this.Controls.Add(this.txtLastName);
            this.Controls.Add(this.txtMiddleName);
            this.Controls.Add(this.lblMidleName);
            this.Controls.Add(this.lblLastName);
            this.Controls.Add(this.txtFirstName);
            this.Name = "CustomerEditCtrl";
            this.Size = new System.Drawing.Size(842, 143);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Raised from textChanged, which the designer wires to every text box and the country
        /// combo box, so any edit to any field raises it.
        /// </summary>
        public event System.EventHandler PropertyChanged;

        /// <summary>
        /// Runs the control's validator and shows its message, or clears the icon when the message
        /// is empty; a failing control is added to m_invalidControls once.
        /// </summary>
        private void ValidatingRoutine(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (sender is Control)
            {
                Control control = sender as Control;
                if (m_controls.ContainsKey(control))
                {
                    ValidControlItem item = m_controls[control];
                    string error = item.ValidControl(control);
                    item.ErrorProvider.SetError(control, error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        // SetValidControl creates every item with AllowCancel false, so focus is
                        // never held on a bad field; errors are only recorded.
                        if (item.AllowCancel)
                            e.Cancel = true;
                        if (!m_invalidControls.Contains(control))
                            m_invalidControls.Add(control);
                    }

                }
            }
        }
        /// <summary>
        /// Runs after Validating and on every text change; it only clears state when the validator
        /// now passes, so a field that still fails keeps its icon and its entry in
        /// m_invalidControls.
        /// </summary>
        private void ValidatedRoutine(object sender, EventArgs e)
        {
            if (sender is Control)
            {
                Control control = sender as Control;
                if (m_controls.ContainsKey(control))
                {
                    ValidControlItem item = m_controls[control];
                    string error = item.ValidControl(control);
                    if (string.IsNullOrEmpty(error))
                    {
                        item.ErrorProvider.SetError(control, string.Empty);
                        if (m_invalidControls.Contains(control))
                            m_invalidControls.Remove(control);
                    }
                    
                }
            }
        }
        #endregion Event Handler

        #region Public Functions
        #region Private Functions
        /// <summary>
        /// Enables validation on the control and hooks the shared handlers. A control can be
        /// registered only once, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private void SetValidControl(Control control, ValidControl validControl)
        {
            control.CausesValidation = true;
            control.Validating += m_validatingEventHandler;
            control.Validated += m_validatedEventHanlder;
            control.TextChanged += m_textChangedEventHanlder;
            // The designer code never creates components, so the first registration creates the
            // container that owns the error providers.
            if (components == null)
                components = new System.ComponentModel.Container();
            m_controls.Add(control, new ValidControlItem(control, new ErrorProvider(components), false, validControl));
        }
        #endregion Private Functions
        #region Control Interfaces
        /// <summary>
        /// Setting true hides the street, city, neighbourhood, zip, state and country rows; the
        /// name, phone and e-mail rows stay visible.
        /// </summary>
        public bool HideAddressControls
        {
            get { return m_hideAddressControls; }
            set 
            { 
                m_hideAddressControls = value;
                DisplayAddressControls(!m_hideAddressControls); 
                
            }
        }
        /// <summary>
        /// The state row follows display only while m_hideStateCtrl is false; otherwise it stays
        /// hidden even when the address is shown. Returns the value it applied.
        /// </summary>
        protected virtual bool DisplayAddressControls(bool display)
        {
            txtStreet.Visible = 
            lblStreet.Visible =
            txtCity.Visible =
            lblCity.Visible =
            txtNeighborhood.Visible =
            lblNeighborhood.Visible =
            txtZipCode.Visible =
            lblZipCode.Visible =
            cmbCountry.Visible =
            lblCountry.Visible = display;
            txtState.Visible = lblState.Visible = m_hideStateCtrl ? false : display;
            return display;
        }
        /// <summary>
        /// When the state row is hidden, the value lives in m_validState and is folded into the
        /// country combo; otherwise it maps straight to txtState.CausesValidation.
        /// </summary>
        public bool ValidState
        {
            get
            {
                if (m_hideStateCtrl)
                {
                    return m_validState;
                }
                else
                {
                    return txtState.CausesValidation;
                }
            }
            set
            {
                if (m_hideStateCtrl)
                {
                    m_validState = value;
                    // Country stays validated if either flag is set: ValidCountry false with
                    // ValidState true still leaves cmbCountry.CausesValidation true.
                    cmbCountry.CausesValidation = (m_validCountry || m_validState);
                }
                else
                {
                    // Both the field and the control are updated so the values stay in step if
                    // m_hideStateCtrl is read later.
                    m_validState = txtState.CausesValidation = value;
                }
            }
        }
        /// <summary>
        /// Mirrors ValidState: with the state row hidden, clearing this only stops country checks
        /// when ValidState is also false.
        /// </summary>
        public bool ValidCountry
        {
            get
            {
                if (m_hideStateCtrl)
                {
                    return m_validCountry;
                }
                else
                {
                    return cmbCountry.CausesValidation;
                }
            }
            set
            {
                if (m_hideStateCtrl)
                {
                    m_validCountry = value;
                    cmbCountry.CausesValidation = (m_validCountry || m_validState);
                }
                else
                {
                    m_validCountry = cmbCountry.CausesValidation = value;
                }
            }
        }
        /// <summary>
        /// ValidZip, ValidPhone2 and ValidEmail switch a field's check on or off through
        /// CausesValidation, which ValidateChildren uses to decide whether that child is validated.
        /// </summary>
        public bool ValidZip
        {
            get
            {
                return txtZipCode.CausesValidation;

            }
            set
            {
                txtZipCode.CausesValidation = value;
            }
        }
        public bool ValidPhone2
        {
            get
            {
                return txtPhone2.CausesValidation;

            }
            set
            {
                txtPhone2.CausesValidation = value;
            }
        }
        public bool ValidEmail
        {
            get
            {
                return txtEmail.CausesValidation;

            }
            set
            {
                txtEmail.CausesValidation = value;
            }
        }
        /// <summary>
        /// Choosing DropDownList limits Country to the listed items; the default style also accepts
        /// typed text.
        /// </summary>
        public ComboBoxStyle CountreisStyle
        {
            get
            {
                return cmbCountry.DropDownStyle;
            }
            set
            {
                cmbCountry.DropDownStyle = value;
               
            }
        }
        /// <summary>
        /// Setting replaces the combo's items; null or an empty array leaves the list empty, and
        /// the current Country text is not reset here.
        /// </summary>
        public string[] Countries
        {
            get
            {
                return m_countries;
            }
            set
            {
                m_countries = value;
                cmbCountry.Items.Clear();
                if (m_countries != null)
                    if (m_countries.Length > 0)
                        cmbCountry.Items.AddRange(m_countries);
            }
        }
        /// <summary>
        /// The text properties read and write the controls directly; each write raises TextChanged
        /// and so PropertyChanged.
        /// </summary>
        public string FirstName
        {
            get
            {
                return txtFirstName.Text;

            }
            set
            {
                txtFirstName.Text = value;
            }
        }
        public string MiddleName
        {
            get
            {
                return txtMiddleName.Text;

            }
            set
            {
                txtMiddleName.Text = value;
            }
        }
        public string LastName
        {
            get
            {
                return txtLastName.Text;

            }
            set
            {
                txtLastName.Text = value;
            }
        }
        public string Phone1
        {
            get
            {
                return txtPhone1.Text;

            }
            set
            {
                txtPhone1.Text = value;
            }
        }
        public string Phone2
        {
            get
            {
                return txtPhone2.Text;

            }
            set
            {
                txtPhone2.Text = value;
            }
        }
        public string Email
        {
            get
            {
                return txtEmail.Text;

            }
            set
            {
                txtEmail.Text = value;
            }
        }
        public string Street
        {
            get
            {
                return txtStreet.Text;

            }
            set
            {
                txtStreet.Text = value;
            }
        }
        public string City
        {
            get
            {
                return txtCity.Text;

            }
            set
            {
                txtCity.Text = value;
            }
        }
        public string Neighborhood
        {
            get
            {
                return txtNeighborhood.Text;

            }
            set
            {
                txtNeighborhood.Text = value;
            }
        }
        public string Zip
        {
            get
            {
                return txtZipCode.Text;

            }
            set
            {
                txtZipCode.Text = value;
            }
        }
        public string State
        {
            get
            {
                return txtState.Text;

            }
            set
            {
                txtState.Text = value;
            }
        }
        public string Country
        {
            get
            {
                return cmbCountry.Text;

            }
            set
            {
                cmbCountry.Text = value;
            }
        }
        /// <summary>
        /// Label captions are hidden from the property grid because InitializeContror replaces them
        /// with localised text at run time.
        /// </summary>
        [Browsable(false)]
        public string LabelCountry
        {
            get
            {
                return lblCountry.Text;

            }
            set
            {
                lblCountry.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelState
        {
            get
            {
                return lblState.Text;

            }
            set
            {
                lblState.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelZipCode
        {
            get
            {
                return lblZipCode.Text;

            }
            set
            {
                lblZipCode.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelNeighborhood
        {
            get
            {
                return lblNeighborhood.Text;

            }
            set
            {
                lblNeighborhood.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelCity
        {
            get
            {
                return lblCity.Text;

            }
            set
            {
                lblCity.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelStreet
        {
            get
            {
                return lblStreet.Text;

            }
            set
            {
                lblStreet.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelEmail
        {
            get
            {
                return lblEmail.Text;

            }
            set
            {
                lblEmail.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelPhone1
        {
            get
            {
                return lblPhone1.Text;

            }
            set
            {
                lblPhone1.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelPhone2
        {
            get
            {
                return lblPhone2.Text;

            }
            set
            {
                lblPhone2.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelFirstName
        {
            get
            {
                return lblFirstName.Text;

            }
            set
            {
                lblFirstName.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelMidleName
        {
            get
            {
                return lblMidleName.Text;

            }
            set
            {
                lblMidleName.Text = value;
            }
        }
        [Browsable(false)]
        public string LabelLastName
        {
            get
            {
                return lblLastName.Text;

            }
            set
            {
                lblLastName.Text = value;
            }
        }

        #endregion Control Interfaces
        #region Inits Component
        /// <summary>
        /// Runs once from the constructor. It must come after InitializeComponent, because it reads
        /// the child controls and the localised captions it sets decide m_hideStateCtrl.
        /// </summary>
        private void InitializeContror()
        {
            int n;
            // Children inherit the control's current reading direction; later changes go through
            // OnRightToLeftChanged.
            for (n = 0; n < Controls.Count; n++)
                Controls[n].RightToLeft = RightToLeft;

            // Repeats the constructor's check, so the localised labels are set only at run time.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                lblFirstName.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.FirstName);
                lblMidleName.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.MiddleName);
                lblLastName.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.LastName);
                lblPhone1.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.Phone1);
                lblPhone2.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.Phone2);
                lblEmail.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.Email);
                lblStreet.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.Street);
                lblCity.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.City);
                lblNeighborhood.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.Neighborhood);
                lblZipCode.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.Zip);
                lblState.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.State);
                lblCountry.Text = ApplicationTexts.Global.Text((int)TextCategory.Customer.Country);
            }

            m_validatingEventHandler = new CancelEventHandler(ValidatingRoutine);
            m_validatedEventHanlder = new EventHandler(ValidatedRoutine);
            // Text changes reuse ValidatedRoutine, so an error clears as soon as the input passes,
            // without waiting for focus to leave.
            m_textChangedEventHanlder = new EventHandler(ValidatedRoutine);

            // These fields are mandatory; the middle name and neighbourhood fields get no
            // validator, and e-mail gets its own below.
            List<Control> controls = new List<Control>();
            controls.Add(txtFirstName);
            controls.Add(txtLastName);
            controls.Add(txtPhone1);
            controls.Add(txtPhone2);
            controls.Add(txtZipCode);
            controls.Add(txtStreet);
            controls.Add(txtCity);
            controls.Add(txtState);
            controls.Add(cmbCountry);
            
            foreach (Control control in controls)
            {
                SetValidControl(control, new ValidControl((Control ctrl) =>
                {
                    string error = string.Empty;
                    // Hidden fields always pass, so HideAddressControls also switches off the
                    // address checks. Text of only spaces counts as empty: "  " trims to "" and
                    // fails.
                    if (ctrl.Visible)
                    {
                        if (string.IsNullOrEmpty(ctrl.Text.Trim()))
                        {
                            error = ApplicationTexts.Global.Text((int)TextCategory.Shopping.MandatoryField);
                        }
                    }
                    return error;
                }));
            }
            // Unlike the mandatory fields, the e-mail check does not look at Visible. Empty text
            // gives the mandatory message, text ShoppingUtils.IsEmail accepts passes, and anything
            // else gets a two-line format message.
            SetValidControl(txtEmail, new ValidControl((Control ctrl) =>
            {
                string email = ctrl.Text.Trim();
                if (string.IsNullOrEmpty(email))
                    return ApplicationTexts.Global.Text((int)TextCategory.Shopping.MandatoryField);
                else
                {
                    if (ShoppingUtils.IsEmail(email))
                    {
                        return string.Empty;
                    }
                }
                return ApplicationTexts.Global.Text((int)TextCategory.Customer.Proper) + Environment.NewLine
                    + ApplicationTexts.Global.Text((int)TextCategory.Customer.EmailFormat);
            }));
            // Compared case-insensitively with the invariant culture, so captions that differ only
            // in case still hide the state row and turn off its validation.
            m_hideStateCtrl = (string.Compare(lblState.Text, lblCountry.Text, true, CultureInfo.InvariantCulture) == 0);
            if (m_hideStateCtrl)
            {
                lblState.Visible = false;
                txtState.Visible = false;
                txtState.CausesValidation = false;
            }
            // Takes the starting flags from the controls: both true by default, but the state flag
            // is false when the row was just hidden.
            m_validCountry = cmbCountry.CausesValidation;
            m_validState = txtState.CausesValidation;
        }
        /// <summary>
        /// A validator returns an empty string for valid input and the message to show otherwise.
        /// </summary>
        internal delegate string ValidControl(Control Control);
        #endregion Inits Component
        /// <summary>
        /// Holds one registered control's validator, the ErrorProvider that shows its icon, and
        /// whether a failure cancels Validating.
        /// </summary>
        internal class ValidControlItem
        {
            public ValidControl ValidControl;
            private Control m_control;
            private ErrorProvider m_errorProvider;
            private bool m_allowCancel;
            public Control Control { get { return m_control; } set { m_control = value; } }
            public ErrorProvider ErrorProvider { get { return m_errorProvider; } set { m_errorProvider = value; } }
            public bool AllowCancel { get { return m_allowCancel; } set { m_allowCancel = value; } }
            public ValidControlItem(Control control, ErrorProvider errorProvider, bool allowCancel, ValidControl validControl)
            {
                Control = control;
                ErrorProvider = errorProvider;
                AllowCancel = allowCancel;
                ValidControl = validControl;
            }
        }

        #endregion Public Functions

        #region dealing with RightToLeft Changed during Run-time
        /// <summary>
        /// Acts only when the direction becomes Yes, passing each child to
        /// ShoppingUtils.FlipFlapControl and copying the direction; a change back to No only runs
        /// the base handling.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (RightToLeft == RightToLeft.Yes)
            {
                foreach (Control ctrl in Controls)
                {
                    ShoppingUtils.FlipFlapControl(ctrl);
                    ctrl.RightToLeft = RightToLeft;
                }
            }
        }
        #endregion dealing with RightToLeft Changed during Run-time

        #region Validation Function

        /// <summary>
        /// Clears every error icon and the failing-control list without rerunning any validator; a
        /// later ValidateControl rebuilds the list.
        /// </summary>
        public void ResetValidating()
        {
            m_invalidControls.Clear();
            foreach (var item in m_controls)
            {
                Control control = item.Key;
                ValidControlItem validItem = item.Value;
                validItem.ErrorProvider.SetError(control, string.Empty);
            }
        }
        /// <summary>
        /// Sends the control itself as sender with empty event args; nothing is raised when no
        /// handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new EventArgs());
        }
        protected void textChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged();
        }

        /// <summary>
        /// ValidateChildren raises Validating and then Validated on each child that validates, so
        /// m_invalidControls is current when counted. The result is true only if no control is
        /// still recorded as failing, including entries from earlier checks.
        /// </summary>
        public bool ValidateControl()
        {
            bool bRet = true;
            ValidateChildren();
            bRet = (m_invalidControls.Count == 0);
            return bRet;
        }
        #endregion Validation Function
    }
}
