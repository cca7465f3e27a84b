/*
 * The Order button's dialog. It hands the open album to the shopping basket: ShoppingEngine reads
 * the lab's prices, shipments, coupons and the customer's details (asking for them when missing),
 * collects the albums that can be ordered and shows the basket wizard (SubmitDlgEx) with the open
 * album selected. The dialog itself shows nothing: it closes with OK when the order went through,
 * and with Cancel otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using AlbumMaker.Utils;

namespace AlbumMaker.Dialogs
{
	public class SubmitDlg : Form
	{
		private CommonData m_commonData = null;

		public SubmitDlg(CommonData commonData)
		{
			m_commonData = commonData;
			InitializeComponent();
		}

		public SubmitDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Name = "SubmitDlg";
			Text = "Order";
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Location = new Point(-32000, -32000);
			ClientSize = new Size(1, 1);
			Opacity = 0;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			bool ordered = false;
			if (m_commonData != null && ShoppingEngine.Initialize(m_commonData) && ShoppingEngine.CollectOrderItems())
			{
				ordered = ShoppingEngine.Order(m_commonData.AlbumOrderData);
			}
			DialogResult = ordered ? DialogResult.OK : DialogResult.Cancel;
		}
	}
}
