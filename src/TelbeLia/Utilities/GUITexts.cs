/*
 * Stores one table of numbered interface texts and moves it between text files and Windows Forms
 * dialogs and menus. Files hold "id = text" lines with a literal \r\n standing for a line break,
 * and ParseLine and GetProtectedLine convert between the two forms. Sectioned files start each
 * table with an id 0 line naming it. GetDialogTexts and GetMenuTexts number texts 1, 2, 3 in a
 * depth-first walk of a form or menu. SetDialogTexts and SetMenuTexts walk the same tree in the
 * same order with a running counter, so the ids fit only a form or menu with the same layout, and
 * both walks must change together.
 */
namespace TelbeLia.Utilities
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    using TelbeLia.Controls;
    public class GUITexts
    {
        /// <summary>
        /// Keys are boxed long ids; every lookup converts its index to long, since a boxed int key
        /// would not match an entry stored as long.
        /// </summary>
        protected Hashtable m_map = new Hashtable();

        public GUITexts()
        {
        }

        public Hashtable Map
        {
            get { return this.m_map; }
        }

        /// <summary>
        /// A missing id gives a built-in English text for ids 2, 900, 903 and 905 and an empty
        /// string for any other.
        /// </summary>
        public string Text(int index)
        {
            string text = (string)this.m_map[(long)index];
            if (text == null)
            {
                if (index == 903)
                {
                    return "Error connecting to the database: ";
                }
                else if (index == 2)
                {
                    return "Error";
                }
                else if (index == 900)
                {
                    return "The application is already running.";
                }
                else if (index == 905)
                {
                    return "Error reading the configuration.";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// ParseLine returns false only at end of file, so every line is read, and lines without a
        /// numeric id are skipped. A repeated id makes Add throw, which ends the read with false
        /// while keeping entries already added. A missing file also returns false.
        /// </summary>
        public bool ReadTexts(string fileName)
        {
            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                while (true)
                {
                    string readLine = reader.ReadLine();
                    long iD = -1;
                    string str = "";
                    if (!ParseLine(readLine, ref iD, ref str))
                    {
                        break;
                    }
                    if (iD == -1)
                    {
                    }
                    else
                    {
                        this.m_map.Add(iD, str);
                    }
                }
                reader.Close();
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine(exception.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes ids 1 through Count in order, which fits a table numbered without gaps as
        /// GetDialogTexts builds it. The file is UTF-16 with a byte-order mark, which
        /// StreamReader's default encoding detection picks up when read back.
        /// </summary>
        public bool WriteTexts(string fileName)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(fileName,false,Encoding.Unicode))
                {
                for (int i = 0; i < this.m_map.Count; i++)
                {
                    writer.WriteLine((i + 1).ToString() + "=" + GetProtectedLine((string)this.m_map[(long)(i + 1)]));
                }
                writer.Close();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Id 0 starts a new table named by the line's text and adds it to container; later ids go
        /// into that table. Lines before the first id 0 fill a table that is never added. Example:
        /// "0 = Main", "1 = File", "2 = Open" gives container["Main"] holding 1 as File and 2 as
        /// Open. A name already in container makes Add throw, ending the read with false.
        /// </summary>
        public static bool ReadMultipleTexts(string fileName, Hashtable container)
        {
            GUITexts texts = new GUITexts();
            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                while (true)
                {
                    string readLine = reader.ReadLine();
                    long propID = -1;
                    string valueStr = "";
                    if (!ParseLine(readLine, ref propID, ref valueStr))
                    {
                        break;
                    }
                    if (propID == -1)
                    {
                    }
                    else if (propID == 0)
                    {
                        texts = new GUITexts();
                        container.Add(valueStr, texts);
                    }
                    else
                    {
                        texts.Map.Add(propID, valueStr);
                    }
                }
                reader.Close();
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine(exception.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each table is written as a "0 = name" line, its ids 1 through Count and a blank line, in
        /// Hashtable enumeration order. ParseLine trims the spaces around '=' again on reading.
        /// Errors go to the console and return false.
        /// </summary>
        public static bool WriteMultipleTexts(string fileName, Hashtable container)
        {
            string currentDlgName = "";
            string currentText = "";
            try
            {
                using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.Unicode))
                {

                IDictionaryEnumerator idEnum = container.GetEnumerator();
                while (idEnum.MoveNext())
                {
                    GUITexts texts = (GUITexts)idEnum.Value;
                    currentDlgName = (string)idEnum.Key;
                    writer.WriteLine("0 = " + (string)idEnum.Key);

                    for (int i = 0; i < texts.Map.Count; i++)
                    {
                        currentText = (string)texts.Map[i + 1L];
                        writer.WriteLine((i + 1).ToString() + " = " + GetProtectedLine((string)texts.Map[i + 1L]));
                    }
                    writer.WriteLine("");
                }
                writer.Close();
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends from Count + 1, so on an empty table the caption gets id 1, which is where
        /// SetDialogTexts reads it.
        /// </summary>
        public void GetDialogTexts(Form dialog)
        {
            m_map.Add(m_map.Count + 1L, dialog.Text);

            for (int i = 0; i < dialog.Controls.Count; i++)
            {
                Control ctrl = dialog.Controls[i];
                GetControlTexts(ctrl);
            }
        }

        public void SetDialogTexts(Form dialog)
        {
            // An empty table leaves the form unchanged.
            if (m_map.Count == 0) return;

            int counter = 1;
            // Id 1 is the caption here; controls then take ids from 2 on.
            dialog.Text = (string)m_map[(long)counter];
            counter++;

            for (int i = 0; i < dialog.Controls.Count; i++)
            {
                Control ctrl = dialog.Controls[i];
                SetControlTexts(ctrl, ref counter);
            }
        }

        public void SetDialogTexts(Form dialog, bool dummy)
        {
            SetDialogTexts(dialog);
        }

        /// <summary>
        /// Menus have no caption entry, so the first top-level item takes id 1. Each item is
        /// numbered before its sub-items, and those come before the next sibling.
        /// </summary>
        public void SetMenuTexts(Menu mainMenu)
        {
            int counter = 1;
            for (int i = 0; i < mainMenu.MenuItems.Count; i++)
            {
                MenuItem ctrl = mainMenu.MenuItems[i];
                SetMenuItemTexts(ctrl, ref counter);
            }
        }

        public void GetMenuTexts(Menu mainMenu)
        {
            for (int i = 0; i < mainMenu.MenuItems.Count; i++)
            {
                MenuItem ctrl = mainMenu.MenuItems[i];
                GetMenuItemTexts(ctrl);
            }
        }

        /// <summary>
        /// A missing id leaves the item's text unchanged but still advances the counter, so later
        /// items keep their ids.
        /// </summary>
        protected void SetMenuItemTexts(MenuItem menu, ref int counter)
        {
            if (m_map[(long)counter] != null)
                menu.Text = (string)m_map[(long)counter];
            counter++;
            for (int k = 0; k < menu.MenuItems.Count; k++)
            {
                MenuItem ctrl = menu.MenuItems[k];
                SetMenuItemTexts(ctrl, ref counter);
            }
        }

        protected void GetMenuItemTexts(MenuItem menu)
        {
            m_map.Add(m_map.Count + 1L, menu.Text);
            for (int k = 0; k < menu.MenuItems.Count; k++)
            {
                MenuItem ctrl = menu.MenuItems[k];
                GetMenuItemTexts(ctrl);
            }
        }

        /// <summary>
        /// Each list column, combo item or tab page takes one id, and each listed text control
        /// takes one. A NumericUpDown takes an id too, but its text is not written and its children
        /// are not visited, matching GetControlTexts. Children are visited after the control's own
        /// ids, so a tab control's page titles come before the controls on its pages. A missing id
        /// skips the assignment but still advances counter.
        /// </summary>
        public void SetControlTexts(Control control, ref int counter)
        {
            // Handling of ListView.
            if (control is ListView)
            {
                ListView ctrl = (ListView)control;
                for (int j = 0; j < ctrl.Columns.Count; j++)
                {
                    if (m_map[(long)counter] != null)
                        ctrl.Columns[j].Text = (string)m_map[(long)counter];
                    counter++;
                }
            }
            // Handling of Combo-box.
            else if (control is ComboBox)
            {
                ComboBox ctrl = (ComboBox)control;
                for (int j = 0; j < ctrl.Items.Count; j++)
                {
                    // Items are replaced by plain strings.
                    if (m_map[(long)counter] != null)
                        ctrl.Items[j] = (string)m_map[(long)counter];
                    counter++;
                }
            }
            // Handling of TabControl
            else if (control is TabControl)
            {
                TabControl tabControl = (TabControl)control;
                for (int i = 0; i < tabControl.TabPages.Count; i++)
                {
                    if (m_map[(long)counter] != null)
                        tabControl.TabPages[i].Text = (string)m_map[(long)counter];
                    counter++;
                }
            }
            // Step to next; Regular controls that have a text.
            else if (control is TextBox ||
                control is Label ||
                control is GroupBox ||
                control is Button ||
                control is NumericUpDown ||
                control is RadioButton ||
                control is CheckBox ||
                control is ImageLabelCtrl ||
                control is ImagePushButtonCtrl ||
                control is ImageRadioButtonCtrl)
            {
                if (!(control is NumericUpDown))
                {
                    if (m_map[(long)counter] != null)
                        control.Text = (string)m_map[(long)counter];
                }
                counter++;
            }

            if (!(control is NumericUpDown))
            {
                for (int i = 0; i < control.Controls.Count; i++)
                {
                    Control ctrl = control.Controls[i];
                    SetControlTexts(ctrl, ref counter);
                }
            }

        }

        /// <summary>
        /// Numbering must follow SetControlTexts exactly. Recording a NumericUpDown's text keeps
        /// later ids aligned with SetControlTexts, which counts that control without restoring its
        /// text.
        /// </summary>
        public void GetControlTexts(Control control)
        {
            // Handling of ListView.
            if (control is ListView)
            {
                ListView ctrl = (ListView)control;
                for (int j = 0; j < ctrl.Columns.Count; j++)
                    m_map.Add(m_map.Count + 1L, ctrl.Columns[j].Text);
            }
            // Handling of Combo-box.
            else if (control is ComboBox)
            {
                ComboBox ctrl = (ComboBox)control;
                for (int j = 0; j < ctrl.Items.Count; j++)
                    m_map.Add(m_map.Count + 1L, ctrl.Items[j].ToString());
            }
            // Handling of TabControl.
            else if (control is TabControl)
            {
                TabControl tabControl = (TabControl)control;
                for (int i = 0; i < tabControl.TabPages.Count; i++)
                    m_map.Add(m_map.Count + 1L, tabControl.TabPages[i].Text.ToString());
            }
            // Step to next; Regular controls that have a text.
            else if (control is TextBox ||
                control is Label ||
                control is GroupBox ||
                control is Button ||
                control is NumericUpDown ||
                control is RadioButton ||
                control is CheckBox ||
                control is ImageLabelCtrl ||
                control is ImagePushButtonCtrl ||
                control is ImageRadioButtonCtrl)
            {
                m_map.Add(m_map.Count + 1L, control.Text);
            }
            if (!(control is NumericUpDown))
            {
                for (int i = 0; i < control.Controls.Count; i++)
                {
                    Control ctrl = control.Controls[i];
                    GetControlTexts(ctrl);
                }
            }
        }

        /// <summary>
        /// Applies the same right-to-left value to a control and, recursively, to all its
        /// descendants.
        /// </summary>
        protected static void SetControlRightToLeft(Control control, bool rightToLeft)
        {
            control.RightToLeft = rightToLeft ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
            for (int i = 0; i < control.Controls.Count; i++)
            {
                Control ctrl = control.Controls[i];
                SetControlRightToLeft(ctrl, rightToLeft);
            }
        }

        /// <summary>
        /// Returns false only for a null line, which marks end of file. Other lines return true,
        /// with id -1 when empty, without '=', or with a key that is not an Int32. The split is at
        /// the first '=', so the text may contain '='. Each literal four-character \r\n becomes a
        /// real line break, so "7 = One\r\nTwo" gives id 7 and two lines of text.
        /// </summary>
        protected static bool ParseLine(string line, ref long id, ref string valueStr)
        {
            id = -1;
            valueStr = "";
            if (line == null) return false;
            if (line == "") return true;
            int n = line.IndexOf("=");
            if (n == -1) return true;

            string key = line.Substring(0, n);
            valueStr = line.Substring(n + 1, line.Length - n - 1);
            valueStr = valueStr.Trim();
            key = key.Trim();
            try
            {
                id = System.Convert.ToInt32(key);
            }
            catch
            {
                return true;
            }
            string str = valueStr;
            valueStr = "";
            int indexOfNewLine = str.IndexOf("\\r\\n");
            while (indexOfNewLine != -1)
            {
                valueStr = valueStr + str.Substring(0, indexOfNewLine) + "\r\n";
                str = str.Substring(indexOfNewLine + 4);
                indexOfNewLine = str.IndexOf("\\r\\n");
            }
            valueStr = valueStr + str;
            return true;
        }

        /// <summary>
        /// Inverse of ParseLine's unescaping: each CR LF pair becomes the four characters \r\n so a
        /// text fits on one file line. A lone CR or LF is copied unchanged, and a null line throws.
        /// </summary>
        protected static string GetProtectedLine(string line)
        {
            string protectedVal = "";

            //replace all original \r\n with the escaped "\r\n" text
            string str = line;
            int indexOfNewLine = str.IndexOf("\r\n");
            while (indexOfNewLine != -1)
            {
                protectedVal = protectedVal + str.Substring(0, indexOfNewLine) + "\\r\\n";
                str = str.Substring(indexOfNewLine + 2);
                indexOfNewLine = str.IndexOf("\r\n");
            }
            protectedVal += str;
            return protectedVal;
        }
    }
}
