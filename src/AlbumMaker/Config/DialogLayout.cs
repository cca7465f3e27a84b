/*
 * Small helpers the album type settings dialogs build their controls and read their number boxes
 * with. Lengths are kept in centimetres and shown in the configured unit, as the other settings
 * dialogs of this folder do.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Objects;

namespace AlbumMaker.Config
{
	internal static class DialogLayout
	{
		/// <summary>
		/// Names the control after its field, sets its text and bounds and adds it to the parent
		/// with the next tab index.
		/// </summary>
		public static T Place<T>(T ctl, Control parent, string name, string text, int x, int y, int width, int height) where T : Control
		{
			ctl.Name = name;
			ctl.Text = text;
			ctl.Location = new Point(x, y);
			ctl.Size = new Size(width, height);
			ctl.TabIndex = parent.Controls.Count;
			parent.Controls.Add(ctl);
			return ctl;
		}

		/// <summary>
		/// Adds OK and Cancel at the given row, makes them the form's accept and cancel buttons and
		/// returns OK; Cancel closes the dialog by its DialogResult.
		/// </summary>
		public static Button OkCancel(Form form, int x, int y)
		{
			Button ok = Place(new Button(), form, "btnOK", "OK", x, y, 75, 25);
			Button cancel = Place(new Button(), form, "btnCancel", "Cancel", x + 80, y, 75, 25);
			cancel.DialogResult = DialogResult.Cancel;
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			return ok;
		}

		/// <summary>
		/// The plain look of the settings dialogs: fixed frame, centred on the owner, no taskbar
		/// button.
		/// </summary>
		public static void SetupForm(Form form, string name, string text, int width, int height)
		{
			form.Name = name;
			form.Text = text;
			form.ClientSize = new Size(width, height);
			form.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(177)));
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Shows a length stored in centimetres in the shown unit, to three decimals.
		/// </summary>
		public static string ToText(double cm, bool metric)
		{
			return (metric ? cm : MeasureUnit.CmToInch(cm)).ToString("0.000");
		}

		/// <summary>
		/// Reads a non-negative number in the shown unit into centimetres. An empty box counts as
		/// zero; anything else that is not a non-negative number marks the box red, focuses it and
		/// returns false.
		/// </summary>
		public static bool ReadLength(TextBox box, bool metric, out double cm)
		{
			cm = 0;
			box.BackColor = SystemColors.Window;
			if (box.Text.Trim() == "")
				box.Text = "0";

			double value;
			try
			{
				value = Convert.ToDouble(box.Text);
			}
			catch
			{
				value = -1;
			}
			if (value < 0)
			{
				box.BackColor = Color.Red;
				box.Focus();
				return false;
			}
			cm = metric ? value : MeasureUnit.InchToCm(value);
			return true;
		}
	}
}
