/*
 * Edits one existing shipment of the shipments dialog (ShipmentDlg, on a double click): its
 * name, description, the properties of its kind (through the kind's ShipmentCtrl) and the
 * products it serves. The group is shown, not changed. The checks are those of the add wizard
 * (ShipmentWizardDlg); the shipment is changed only when the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace TelbeLia.Shipment
{
	public class ShipmentEditDlg : Form
	{
		private const int CS_DROPSHADOW = 0x20000;
		private const int WS_EX_LAYOUTRTL = 0x400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x00100000;

		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.Panel pnlCaption;
		protected System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.TableLayoutPanel tlpMain;
		private System.Windows.Forms.Label lblShipmentGroupTag;
		private System.Windows.Forms.Label lblShipmentGroup;
		private System.Windows.Forms.Label lblShipmentName;
		private System.Windows.Forms.TextBox txtShipmentName;
		private System.Windows.Forms.Label lblShipmentDescription;
		private System.Windows.Forms.TextBox txtShipmentDescription;
		private System.Windows.Forms.Label lblShipmentKindTag;
		private System.Windows.Forms.Label lblShipmentKind;
		private System.Windows.Forms.Label lblShipmentProperties;
		private System.Windows.Forms.Panel pnlShipmentProperties;
		private System.Windows.Forms.Label lblShipmentProducts;
		private TelbeLia.Utilities.AlbumTypesCtrl albumTypesCtrl1;
		private System.Windows.Forms.TableLayoutPanel tlpButtons;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		private Shipment m_shipment = null;
		private ShipmentCtrl m_shipmentCtrl = null;
		private List<ShipmentGroup> m_shipmentGroups = null;
		private bool m_displayGroupName = false;
		private string m_groupName = string.Empty;

		public ShipmentEditDlg(List<AlbumTypeTagData> albumTypes)
		{
			InitializeComponent();
			if (!ShipmentCtrl.Designtime)
			{
				AlbumTypes = albumTypes;
				try
				{
					this.Text = this.lblCaption.Text = ApplicationTexts.Global.Text(61565);
					this.lblShipmentGroupTag.Text = ApplicationTexts.Global.Text(61606);
					this.lblShipmentName.Text = ApplicationTexts.Global.Text(61608);
					this.lblShipmentDescription.Text = ApplicationTexts.Global.Text(61607);
					this.lblShipmentKindTag.Text = ApplicationTexts.Global.Text(61577);
					this.lblShipmentProperties.Text = ApplicationTexts.Global.Text(61656);
					this.lblShipmentProducts.Text = ApplicationTexts.Global.Text(61610);
					this.btnOk.Text = ApplicationTexts.Global.Text(61574);
					this.btnCancel.Text = ApplicationTexts.Global.Text(61575);
				}
				catch (Exception)
				{
				}
				VersionManagementBaseDlg.SetRightToLeft(this);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.pnlCaption = new System.Windows.Forms.Panel();
			this.lblCaption = new System.Windows.Forms.Label();
			this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
			this.lblShipmentGroupTag = new System.Windows.Forms.Label();
			this.lblShipmentGroup = new System.Windows.Forms.Label();
			this.lblShipmentName = new System.Windows.Forms.Label();
			this.txtShipmentName = new System.Windows.Forms.TextBox();
			this.lblShipmentDescription = new System.Windows.Forms.Label();
			this.txtShipmentDescription = new System.Windows.Forms.TextBox();
			this.lblShipmentKindTag = new System.Windows.Forms.Label();
			this.lblShipmentKind = new System.Windows.Forms.Label();
			this.lblShipmentProperties = new System.Windows.Forms.Label();
			this.pnlShipmentProperties = new System.Windows.Forms.Panel();
			this.lblShipmentProducts = new System.Windows.Forms.Label();
			this.albumTypesCtrl1 = new TelbeLia.Utilities.AlbumTypesCtrl();
			this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlCaption.SuspendLayout();
			this.tlpMain.SuspendLayout();
			this.tlpButtons.SuspendLayout();
			this.SuspendLayout();
			//
			// pnlCaption
			//
			this.pnlCaption.BackColor = System.Drawing.Color.White;
			this.pnlCaption.Controls.Add(this.lblCaption);
			this.pnlCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCaption.Name = "pnlCaption";
			this.pnlCaption.Size = new System.Drawing.Size(530, 60);
			this.pnlCaption.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCaption_Paint);
			//
			// lblCaption
			//
			this.lblCaption.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblCaption.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCaption.Location = new System.Drawing.Point(13, 12);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(504, 36);
			this.lblCaption.Text = "Edit shipment";
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// tlpMain
			//
			this.tlpMain.AutoSize = true;
			this.tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpMain.ColumnCount = 1;
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpMain.Controls.Add(this.lblShipmentGroupTag, 0, 0);
			this.tlpMain.Controls.Add(this.lblShipmentGroup, 0, 1);
			this.tlpMain.Controls.Add(this.lblShipmentName, 0, 2);
			this.tlpMain.Controls.Add(this.txtShipmentName, 0, 3);
			this.tlpMain.Controls.Add(this.lblShipmentDescription, 0, 4);
			this.tlpMain.Controls.Add(this.txtShipmentDescription, 0, 5);
			this.tlpMain.Controls.Add(this.lblShipmentKindTag, 0, 6);
			this.tlpMain.Controls.Add(this.lblShipmentKind, 0, 7);
			this.tlpMain.Controls.Add(this.lblShipmentProperties, 0, 8);
			this.tlpMain.Controls.Add(this.pnlShipmentProperties, 0, 9);
			this.tlpMain.Controls.Add(this.lblShipmentProducts, 0, 10);
			this.tlpMain.Controls.Add(this.albumTypesCtrl1, 0, 11);
			this.tlpMain.Controls.Add(this.tlpButtons, 0, 12);
			this.tlpMain.Location = new System.Drawing.Point(3, 63);
			this.tlpMain.Name = "tlpMain";
			this.tlpMain.RowCount = 13;
			for (int i = 0; i < 13; i++)
			{
				this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			}
			//
			// labels and text boxes
			//
			this.lblShipmentGroupTag.AutoSize = true;
			this.lblShipmentGroupTag.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			this.lblShipmentGroupTag.Margin = new System.Windows.Forms.Padding(3);
			this.lblShipmentGroupTag.Text = "Shipment group";
			this.lblShipmentGroupTag.Visible = false;
			this.lblShipmentGroup.AutoSize = true;
			this.lblShipmentGroup.Margin = new System.Windows.Forms.Padding(3);
			this.lblShipmentGroup.Visible = false;
			this.lblShipmentName.AutoSize = true;
			this.lblShipmentName.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			this.lblShipmentName.Margin = new System.Windows.Forms.Padding(3);
			this.lblShipmentName.Text = "Shipment name";
			this.txtShipmentName.Name = "txtShipmentName";
			this.txtShipmentName.Size = new System.Drawing.Size(500, 21);
			this.lblShipmentDescription.AutoSize = true;
			this.lblShipmentDescription.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			this.lblShipmentDescription.Margin = new System.Windows.Forms.Padding(3);
			this.lblShipmentDescription.Text = "Shipment description";
			this.txtShipmentDescription.Name = "txtShipmentDescription";
			this.txtShipmentDescription.Size = new System.Drawing.Size(500, 21);
			this.lblShipmentKindTag.AutoSize = true;
			this.lblShipmentKindTag.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			this.lblShipmentKindTag.Margin = new System.Windows.Forms.Padding(3);
			this.lblShipmentKindTag.Text = "Shipment type";
			this.lblShipmentKind.AutoSize = true;
			this.lblShipmentKind.Margin = new System.Windows.Forms.Padding(3);
			this.lblShipmentProperties.AutoSize = true;
			this.lblShipmentProperties.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			this.lblShipmentProperties.Margin = new System.Windows.Forms.Padding(3);
			this.lblShipmentProperties.Text = "Shipment properties";
			this.pnlShipmentProperties.AutoSize = true;
			this.pnlShipmentProperties.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.pnlShipmentProperties.Name = "pnlShipmentProperties";
			this.lblShipmentProducts.AutoSize = true;
			this.lblShipmentProducts.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			this.lblShipmentProducts.Margin = new System.Windows.Forms.Padding(3);
			this.lblShipmentProducts.Text = "Products";
			//
			// albumTypesCtrl1
			//
			this.albumTypesCtrl1.Name = "albumTypesCtrl1";
			this.albumTypesCtrl1.Size = new System.Drawing.Size(500, 190);
			//
			// tlpButtons
			//
			this.tlpButtons.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.tlpButtons.AutoSize = true;
			this.tlpButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpButtons.ColumnCount = 2;
			this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpButtons.Controls.Add(this.btnOk, 0, 0);
			this.tlpButtons.Controls.Add(this.btnCancel, 1, 0);
			this.tlpButtons.RowCount = 1;
			this.tlpButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			//
			// btnOk
			//
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(87, 26);
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(87, 26);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			// ShipmentEditDlg
			//
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(530, 560);
			this.Controls.Add(this.tlpMain);
			this.Controls.Add(this.pnlCaption);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShipmentEditDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit shipment";
			this.pnlCaption.ResumeLayout(false);
			this.tlpButtons.ResumeLayout(false);
			this.tlpMain.ResumeLayout(false);
			this.tlpMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region Properties
		public List<AlbumTypeTagData> AlbumTypes
		{
			get
			{
				return (albumTypesCtrl1.AlbumTypes);
			}
			set
			{
				albumTypesCtrl1.AlbumTypes = value;
			}
		} // AlbumTypes

		/// <summary>
		/// All the shipment groups of the dialog, to keep the shipment name unique in its group.
		/// </summary>
		public List<ShipmentGroup> ShipmentGroups
		{
			get
			{
				return (m_shipmentGroups);
			}
			set
			{
				m_shipmentGroups = value;
			}
		} // ShipmentGroups

		public bool DisplayGroupName
		{
			get
			{
				return (m_displayGroupName);
			}
			set
			{
				m_displayGroupName = value;
				lblShipmentGroupTag.Visible = lblShipmentGroup.Visible = value;
			}
		} // DisplayGroupName

		/// <summary>
		/// Name of the shipment's group; empty for the common group.
		/// </summary>
		public string GroupName
		{
			get
			{
				return (m_groupName);
			}
			set
			{
				m_groupName = (value != null) ? value : string.Empty;
				lblShipmentGroup.Text = m_groupName;
			}
		} // GroupName

		/// <summary>
		/// The edited shipment: set it before showing the dialog; after OK it holds the changes.
		/// </summary>
		public Shipment Shipment
		{
			get
			{
				return (m_shipment);
			}
			set
			{
				SetShipment(m_shipment = value);
			}
		} // Shipment
		#endregion

		#region Methods
		private void SetShipment(Shipment shipment)
		{
			this.SuspendLayout();
			pnlShipmentProperties.Controls.Clear();
			m_shipmentCtrl = null;
			if (shipment != null)
			{
				txtShipmentName.Text = shipment.Name;
				txtShipmentDescription.Text = shipment.Description;
				ShipmentFactoryItem factoryItem = ShipmentFactory.GetItem(shipment);
				if (factoryItem != null)
				{
					lblShipmentKind.Text = factoryItem.Text;
					m_shipmentCtrl = factoryItem.CreateShipmentCtrl();
					m_shipmentCtrl.SetShipmentPropertis(shipment);
					m_shipmentCtrl.Location = new Point(0, 0);
					pnlShipmentProperties.Controls.Add(m_shipmentCtrl);
				} // if
				albumTypesCtrl1.Products = new List<string>(shipment.Products);
			} // if
			this.ResumeLayout(true);
		} // SetShipment

		private void GetShipment(Shipment shipment)
		{
			shipment.Name = txtShipmentName.Text.Trim();
			shipment.Description = txtShipmentDescription.Text.Trim();
			if (m_shipmentCtrl != null)
			{
				m_shipmentCtrl.GetShipmentPropertis(shipment);
			} // if
			List<string> products = albumTypesCtrl1.Products;
			shipment.Products.Clear();
			shipment.Products.AddRange(products);
		} // GetShipment

		private ShipmentGroup FindOwnGroup()
		{
			ShipmentGroup ownGroup = null;
			if (m_shipmentGroups != null)
			{
				if (string.IsNullOrEmpty(m_groupName))
				{
					ownGroup = ShipmentEngine.GetCommonShipmentGroup(m_shipmentGroups);
				}
				else
				{
					foreach (ShipmentGroup group in ShipmentEngine.GetRegularShipmentGroups(m_shipmentGroups))
					{
						if (string.Compare(m_groupName, group.GroupName, true, CultureInfo.InvariantCulture) == 0)
						{
							ownGroup = group;
							break;
						} // if
					} // foreach
				} // if
			} // if
			return (ownGroup);
		} // FindOwnGroup

		private bool ValidateShipment(ref string errorMessage)
		{
			string shipmentName = txtShipmentName.Text.Trim();
			if (string.IsNullOrEmpty(shipmentName))
			{
				errorMessage = ApplicationTexts.Global.Text(61655);
				return (false);
			} // if
			ShipmentGroup ownGroup = FindOwnGroup();
			if (ownGroup != null)
			{
				foreach (Shipment shipment in ownGroup.Items)
				{
					if (shipment.Guid == m_shipment.Guid)
					{
						continue;
					} // if
					if (string.Compare(shipmentName, shipment.Name, true, CultureInfo.InvariantCulture) == 0)
					{
						errorMessage = string.Format(ApplicationTexts.Global.Text(string.IsNullOrEmpty(m_groupName) ? 61601 : 61602), shipmentName);
						return (false);
					} // if
				} // foreach
			} // if
			if (m_shipmentCtrl != null)
			{
				if (!m_shipmentCtrl.Validate(ref errorMessage))
				{
					return (false);
				} // if
			} // if
			if (albumTypesCtrl1.Products.Count == 0)
			{
				errorMessage = ApplicationTexts.Global.Text(61603);
				return (false);
			} // if
			return (true);
		} // ValidateShipment

		protected override void OnClosing(CancelEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK && m_shipment != null)
			{
				string errorMessage = string.Empty;
				if (ValidateShipment(ref errorMessage))
				{
					GetShipment(m_shipment);
				}
				else
				{
					e.Cancel = true;
					if (!string.IsNullOrEmpty(errorMessage))
					{
						MessageBox.Show(errorMessage, ApplicationTexts.Global.Text(61614), MessageBoxButtons.OK, MessageBoxIcon.Error);
					} // if
				} // if
			} // if
			base.OnClosing(e);
		} // OnClosing

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if (!this.DesignMode)
				{
					cp.ClassStyle |= CS_DROPSHADOW;
					if (ApplicationTexts.Global != null)
					{
						if (ApplicationTexts.Global.RightToLeft)
						{
							cp.ExStyle |= WS_EX_NOINHERITLAYOUT | WS_EX_LAYOUTRTL;
							RightToLeft = RightToLeft.Yes;
							RightToLeftLayout = true;
						}
					}
				}
				return cp;
			}
		} // CreateParams

		private void pnlCaption_Paint(object sender, PaintEventArgs e)
		{
			if (sender is Panel)
			{
				Panel panel = sender as Panel;
				e.Graphics.DrawLine(SystemPens.ControlDark, 0, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width, panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);
				e.Graphics.DrawLine(SystemPens.ControlLight, 0, panel.ClientRectangle.Height - SystemPens.ControlLight.Width, panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlLight.Width);
			}
		} // pnlCaption_Paint
		#endregion
	} // class ShipmentEditDlg
} // namespace TelbeLia.Shipment
