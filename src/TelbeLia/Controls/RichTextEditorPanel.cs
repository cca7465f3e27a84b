/*
 * Builds a text format dialog and moves its two toolstrips and its rich text box into this panel.
 * The rich text box is then sized to the panel height left over after the toolstrips' heights.
 * Text is read and written through the dialog's TextBlock.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelbeLia.Utilities;
namespace TelbeLia.Controls
{
	/// <summary>
	/// Panel that hosts the toolstrips and rich text box of a text format dialog.
	/// </summary>
	public class RichTextEditorPanel : System.Windows.Forms.Panel
	{
		private System.ComponentModel.IContainer components = null;
		private TelbeLia.Utilities.TextFormatDlgEx m_RtfDlg = null;	
		public RichTextEditorPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Runs after InitializeComponent and uses the panel's size at construction time. Later
			// resizing of the panel does not resize the box here.
			SetupTextDlg();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (m_RtfDlg != null)
					m_RtfDlg.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		#region Properties
		public TelbeLia.Utilities.TextFormatDlgEx RTFTextEditor
		{
			get {return m_RtfDlg;}
		}
		/// <summary>
		/// Forwards to the dialog, whose rich text box now sits in this panel.
		/// </summary>
		public string TextBlock
		{
			get      {return m_RtfDlg.TextBlock;}
			set      {m_RtfDlg.TextBlock = value;}
		}
		#endregion
		#region Operations
		private void SetupTextDlg()
		{
			//setup parameters on the text dialog
			m_RtfDlg = TextFormatDlgEx.CreateDialog();
			m_RtfDlg.ShowAutoFontButton = false;//this flag adds to the btn height!!!
			m_RtfDlg.AutoFontSize = false;
			//owner the toolstrips
			int height = 0;
			string[] ctlnames = new string[]{ "m_UtilToolStrip", "m_MainToolStrip", "m_RichTextBox" };
			foreach (String name in ctlnames)
			{
				// A missing name gives null and is skipped. Adding a control here takes it out of
				// the dialog's own control collection.
				Control ctl = m_RtfDlg.Controls[name];
				if (ctl != null)
				{
					Controls.Add(ctl);
					if (ctl.Name != "m_RichTextBox")
						height += ctl.Height;
				}
			}
			//resize the rtf box
			try
			{
				// Example: a panel height of 200 with toolstrips of 25 and 25 gives a 150-pixel
				// box as wide as the util toolstrip. If either control was not found, the indexer
				// gives null and the catch leaves the box unsized.
				this.Controls["m_RichTextBox"].Width = this.Controls["m_UtilToolStrip"].Width;
				this.Controls["m_RichTextBox"].Height = this.Height - height;
			}
			catch
			{
			}
		}
		#endregion
	}//end class
}//end namespace
