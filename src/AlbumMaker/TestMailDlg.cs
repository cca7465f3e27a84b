/*
 * Sends a test e-mail through a MailUtil helper and appends each outcome to a read-only, scrolling
 * log box. One button toggles between starting an asynchronous send and cancelling it, and its
 * caption follows the helper's SendingMail flag after every click and when a send completes. The
 * To box writes straight back into the helper's ToEmail. Closing the dialog cancels any pending
 * send and then waits until SendingMail clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Net.Mail;

namespace AlbumMaker
{
	public class TestMailDlg : System.Windows.Forms.Form
	{
		#region Private Fields
		private System.Windows.Forms.Button m_CheckButton;
		private System.Windows.Forms.Button m_ExitButton;
		private TextBox m_ResultLabel;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Shared mail helper. It is null when the dialog is built with the bool constructor, and
		/// then the check button only logs an error.
		/// </summary>
		private TelbeLia.Utilities.MailUtil m_TestMail = null;
		private System.Windows.Forms.Label m_ToLabel;
		private System.Windows.Forms.TextBox m_ToText;

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_CheckButton = new System.Windows.Forms.Button();
			this.m_ExitButton = new System.Windows.Forms.Button();
			this.m_ResultLabel = new System.Windows.Forms.TextBox();
			this.m_ToLabel = new System.Windows.Forms.Label();
			this.m_ToText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_CheckButton
			// 
			this.m_CheckButton.Location = new System.Drawing.Point(12, 341);
			this.m_CheckButton.Name = "m_CheckButton";
			this.m_CheckButton.Size = new System.Drawing.Size(150, 23);
			this.m_CheckButton.TabIndex = 1;
			this.m_CheckButton.Text = "Test Mail";
			this.m_CheckButton.UseVisualStyleBackColor = true;
			this.m_CheckButton.Click += new System.EventHandler(this.m_CheckButton_Click);
			// 
			// m_ExitButton
			// 
			this.m_ExitButton.Location = new System.Drawing.Point(233, 341);
			this.m_ExitButton.Name = "m_ExitButton";
			this.m_ExitButton.Size = new System.Drawing.Size(150, 23);
			this.m_ExitButton.TabIndex = 2;
			this.m_ExitButton.Text = "Exit";
			this.m_ExitButton.UseVisualStyleBackColor = true;
			this.m_ExitButton.Click += new System.EventHandler(this.m_ExitButton_Click);
			// 
			// m_ResultLabel
			// 
			this.m_ResultLabel.BackColor = System.Drawing.SystemColors.Control;
			this.m_ResultLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_ResultLabel.Location = new System.Drawing.Point(12, 12);
			this.m_ResultLabel.Multiline = true;
			this.m_ResultLabel.Name = "m_ResultLabel";
			this.m_ResultLabel.ReadOnly = true;
			this.m_ResultLabel.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_ResultLabel.Size = new System.Drawing.Size(371, 291);
			this.m_ResultLabel.TabIndex = 3;
			this.m_ResultLabel.Text = "Press 'Test Mail' To test email send";
			// 
			// m_ToLabel
			// 
			this.m_ToLabel.Location = new System.Drawing.Point(12, 309);
			this.m_ToLabel.Name = "m_ToLabel";
			this.m_ToLabel.Size = new System.Drawing.Size(56, 20);
			this.m_ToLabel.TabIndex = 4;
			this.m_ToLabel.Text = "To :";
			// 
			// m_ToText
			// 
			this.m_ToText.Location = new System.Drawing.Point(82, 309);
			this.m_ToText.Name = "m_ToText";
			this.m_ToText.Size = new System.Drawing.Size(283, 20);
			this.m_ToText.TabIndex = 5;
			this.m_ToText.TextChanged += new System.EventHandler(this.m_ToText_TextChanged);
			// 
			// TestMailDlg
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(395, 376);
			this.Controls.Add(this.m_ToText);
			this.Controls.Add(this.m_ToLabel);
			this.Controls.Add(this.m_ResultLabel);
			this.Controls.Add(this.m_ExitButton);
			this.Controls.Add(this.m_CheckButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "TestMailDlg";
			this.Text = "Mail Test";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnTestMailDlgClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Only builds the controls. The argument is unused and no mail helper is attached.
		/// </summary>
		public TestMailDlg(bool forText)
		{
			InitializeComponent();
		}
		public TestMailDlg(TelbeLia.Utilities.MailUtil TestMail)
		{
			InitializeComponent();
			m_TestMail = TestMail;
			// Subscribing to completion lets the log and the button caption refresh once the
			// asynchronous send ends.
			m_TestMail.SendCompleted += new SendCompletedEventHandler(OnMailTestCompleted);
			m_ToText.Text = m_TestMail.ToEmail;
		}

		#endregion

		#region Event Handlers
		private void OnMailTestCompleted(object sender, AsyncCompletedEventArgs e)
		{
			try
			{
				// Calls UpdateResultText through a plain delegate on whatever thread raised the
				// event, to log the helper's last message. Any exception is caught and dropped, so
				// the caption update below still runs.
				new TextUpdater(UpdateResultText).Invoke(m_TestMail.LastMessage);
			}
			catch (System.Exception x)
			{
				string str= x.Message;
			}
			UpdateCheckButton();
		}
		#endregion

		#region private method

		/// <summary>
		/// The caption shows "Stop Test" while SendingMail is true and "Test Mail" otherwise.
		/// </summary>
		private void UpdateCheckButton()
		{
			if (m_TestMail.SendingMail)
				SetStopButton();
			else SetStartButton();
		}
		private void SetStartButton()
		{
			m_CheckButton.Text = "Test Mail";
		}
		private void SetStopButton()
		{
			m_CheckButton.Text = "Stop Test";
		}

		private void m_CheckButton_Click(object sender, System.EventArgs e)
		{
			if (m_TestMail == null)
			{
				UpdateResultText("General error starting mail send . email parameters are empty");
			}
			else
			{
				if (m_TestMail.SendingMail)
				{
					StopSending();
				}
				else
				{
					SendMail();
				}
				// Re-read after starting or stopping, because either one changes SendingMail.
				UpdateCheckButton();
			}
		}

		private void SendMail()
		{
			// When the helper cannot send, the log gets either the missing required items, one per
			// line, or the last message if that list is null. Nothing is sent in either case.
			if (!m_TestMail.CanSendMail)
			{
				string[] badItems = m_TestMail.RequiredItemsForMailSend;
				if (badItems == null)
				{
					UpdateResultText("Error sending email " + m_TestMail.LastMessage);
				}
				else
				{
					string AllbadItems = "The Folowing Items are missing :";
					foreach (string s in badItems)
						AllbadItems += "\r\n" + s;
					UpdateResultText(AllbadItems);
				}
				return;
			}
			UpdateResultText("Starting Test");
			// A false return means the send never started, and LastMessage holds the reason.
			if (!m_TestMail.SendMailAsync())
			{
				UpdateResultText(m_TestMail.LastMessage);
				return;
			}
			UpdateCheckButton();
		}

		private void StopSending()
		{
			UpdateResultText("Ending Test");
			m_TestMail.SendMailAsyncCahcel();
		}

		/// <summary>
		/// Rebuilds Lines with a separator plus the text, with trailing newlines removed, so each
		/// call appends a block instead of replacing the log. For example, "A\n" adds a line of "="
		/// and then "A".
		/// </summary>
		private void UpdateResultText(string text)
		{
			List<string> lines=new List<string>(m_ResultLabel.Lines);
			lines.Add("============================================");
			lines.Add(text.TrimEnd(new char[]{'\n'}));
			m_ResultLabel.Lines = lines.ToArray();
		}
		#endregion

		delegate void TextUpdater(string text);
		delegate void Updater();

		private void m_ExitButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void OnTestMailDlgClosing(object sender, FormClosingEventArgs e)
		{
			if (m_TestMail == null)
				return;
			if (m_TestMail.SendingMail)
			{
				UpdateResultText("Stoping Mail Send");
				m_TestMail.SendMailAsyncCahcel();
			}
			// Polls every 50 ms and blocks the closing until the helper clears SendingMail.
			while (m_TestMail.SendingMail)
				Thread.Sleep(50);
		}

		private void m_ToText_TextChanged(object sender, EventArgs e)
		{
		   // Copies every keystroke into the helper's recipient.
		   if (m_TestMail != null)
		      m_TestMail.ToEmail=m_ToText.Text;
		}
	}
}
