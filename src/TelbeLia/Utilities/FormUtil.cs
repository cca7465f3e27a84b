/*
 * Windows Forms helpers: mirror a control tree for a right-to-left interface language, validate
 * list selections and text boxes with message boxes, and delete or reorder selected ListView
 * items. Message texts come from ApplicationTexts.Global by numeric id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class FormUtil
	{
        public static void RecursiveAdjustLanguageControl(Control parentControl)
        {
            RecursiveAdjustLanguageControl(parentControl, string.Empty);
        }
        /// <summary>
        /// Walks the tree depth first and adjusts children before their parent. defaultTag stands
        /// in for any control whose Tag is not a non-empty string.
        /// </summary>
        public static void RecursiveAdjustLanguageControl(Control parentControl , string defaultTag)
		{
			for (int i = 0; i < parentControl.Controls.Count; i++)
			{
				Control c = parentControl.Controls[i];
				RecursiveAdjustLanguageControl(c , defaultTag);
			}
			AdjustLanguageControl(parentControl , defaultTag);
		}

        /// <summary>
        /// Acts only when the global texts are right-to-left. A tag containing "LOCKED" (any case)
        /// keeps the control left-to-right; all others become right-to-left. A tag containing
        /// "SWITCH" mirrors the control's horizontal position inside its parent. Example: parent
        /// width 400, Left 10, Width 100 gives Left 290. Running this twice mirrors the control
        /// back.
        /// </summary>
        private static void AdjustLanguageControl(Control control , string defaultTag)
        {
            if (ApplicationTexts.Global.RightToLeft)
            {
                string tag = string.Empty;
                if (control.Tag != null)
                    if (control.Tag.GetType() == typeof(string))
                        tag = (string)control.Tag;
                if (tag == string.Empty)
                    if (defaultTag != null)
                        tag = defaultTag;
                if (tag.ToUpper().IndexOf("LOCKED") == -1)
                {
                    control.RightToLeft = RightToLeft.Yes;
                }
                else
                {
                    control.RightToLeft = RightToLeft.No;
                }
                if (tag.ToUpper().IndexOf("SWITCH") != -1)
                    if (control.Parent != null)
                    {
                        control.Left = control.Parent.Width - control.Left - control.Width;
                    }
            }
        }

        public static bool ValidateSelectedItemInList(ListView list, bool showMessage)
        {
            if (list.SelectedItems.Count == 0)
            {
                if (showMessage)
                    MessageBox.Show(ApplicationTexts.Global.Text(4251));
                return false;
            }
            return true;
        }

        public static bool ValidateTextBoxNotEmpty(TextBox textBox, string textBoxTitle, bool showMessage)
        {
            if (string.IsNullOrEmpty(textBox.Text))
            {
                if (showMessage)
                    MessageBox.Show(textBoxTitle + " : " +  ApplicationTexts.Global.Text(4011));
                // Focus failures are swallowed so that validation still reports false.
                try
                {
                    textBox.Focus();
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                }
                return false;
            }
            return true;
        }

		/// <summary>
		/// Asks for confirmation with No as the default button; only a Yes answer removes the
		/// selected items.
		/// </summary>
		public static void PerformDeleteSelectedItemsQuerry(ListView  list)
		{
			if (!ValidateSelectedItemInList(list, true))
				return;
			if (MessageBox.Show(ApplicationTexts.Global.Text(4000) , ApplicationTexts.Global.Text(4602),
				MessageBoxButtons.YesNo , MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return;
			foreach (ListViewItem item in list.SelectedItems)
			{
				item.Remove();
			}
		}

		/// <summary>
		/// Left moves toward index 0 and Right toward the end; moves off either end are ignored.
		/// Only the first selected item moves, and any other selected items are deselected first.
		/// Example: the item at index 2 moved Left is removed and reinserted at index 1.
		/// </summary>
		public static void MoveSelectedItemInList(ListView list, Direction direction)
		{
			if (!ValidateSelectedItemInList(list, true))
				return;
			int selectedIndex = list.SelectedItems[0].Index;
			if (direction == Direction.Left && selectedIndex == 0)
				return;
			if (direction == Direction.Right && selectedIndex == list.Items.Count -1)
				return;
			while (list.SelectedItems.Count > 1)
			{
				list.SelectedItems[1].Selected = false;
			}
			ListViewItem movedItem = list.Items[selectedIndex];
			list.Items.RemoveAt(selectedIndex);
			if (direction == Direction.Left)
				selectedIndex--;
			else
				selectedIndex++;
			list.Items.Insert(selectedIndex, movedItem);
		}



	}
}
