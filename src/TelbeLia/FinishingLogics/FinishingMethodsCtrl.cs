/*
 * A WinForms user control that edits a list of finishing methods in a four-column grid (name,
 * free-of-charge flag, price, selected flag), with buttons to add, insert, delete and reorder
 * rows. SetFinishingMethods fills the grid from a collection, the user edits it,
 * ValidateFinishingMethods checks the rows for duplicate names and bad prices, and
 * GetFinishingMethods appends the rows to a caller-supplied collection. Boolean flags live in the
 * cells as localized yes/no strings written by BoolToValue and read back by ValueToBool. Each
 * row's Tag carries its method's Guid so identity survives the round trip. Every method addresses
 * columns through the shared INDEX_ fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using TelbeLia.Utilities;

namespace TelbeLia.FinishingLogics
{
    public partial class FinishingMethodsCtrl : UserControl
    {
        #region Constructors

        /// <summary>
        /// The two runtime blocks run only when DESIGNTIME is false, so in the designer the
        /// designer's own columns stay and no localized text is looked up.
        /// </summary>
        public FinishingMethodsCtrl()
        {
            InitializeComponent();

            // Desing time logics.
            if (DESIGNTIME == false)
            {
                // Run time logics.
                dgvMethods.Columns.Clear();

                // Every column is NotSortable, so grid order is exactly the order produced by Set,
                // Add, Insert and the move buttons, which GetFinishingMethods returns unchanged.
                DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
                nameColumn.HeaderText = "Finishing item";
                nameColumn.DisplayIndex = INDEX_NAME;
                nameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                DataGridViewComboBoxColumn freeOfCharge = new DataGridViewComboBoxColumn();
                freeOfCharge.HeaderText = "Free of charge";
                // The combo items are exactly the two strings from BoolToValue, so any value
                // written to these cells must be one of those strings or the combo cell cannot
                // show it; SetFinishingMethods and RowPrePaint write only these.
                freeOfCharge.Items.AddRange(BoolToValue(false), BoolToValue(true));
                freeOfCharge.DisplayIndex = INDEX_FREE_OF_CHARGE;
                freeOfCharge.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                freeOfCharge.SortMode = DataGridViewColumnSortMode.NotSortable;

                DataGridViewTextBoxColumn priceColumn = new DataGridViewTextBoxColumn();
                priceColumn.HeaderText = "Price";
                priceColumn.DisplayIndex = INDEX_PRICE;
                priceColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                priceColumn.Width = 90;
                priceColumn.SortMode = DataGridViewColumnSortMode.NotSortable;

                DataGridViewComboBoxColumn selected = new DataGridViewComboBoxColumn();
                selected.HeaderText = "Selected";
                selected.Items.AddRange(BoolToValue(false), BoolToValue(true));
                selected.DisplayIndex = INDEX_SELECTED;
                selected.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                selected.SortMode = DataGridViewColumnSortMode.NotSortable;

                // Columns are inserted in ascending INDEX_ order so each column lands at the
                // position its constant names; inserting them in another order would shift earlier
                // columns and break every Cells[INDEX_...] access.
                dgvMethods.Columns.Insert(INDEX_NAME, nameColumn);
                dgvMethods.Columns.Insert(INDEX_FREE_OF_CHARGE, freeOfCharge);
                dgvMethods.Columns.Insert(INDEX_PRICE, priceColumn);
                dgvMethods.Columns.Insert(INDEX_SELECTED, selected);
                // These handlers are attached here rather than in the designer file, so none of
                // them run at design time.
                dgvMethods.RowPrePaint += new DataGridViewRowPrePaintEventHandler(dgvMethods_RowPrePaint);
                dgvMethods.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dgvMethods_EditingControlShowing);
                dgvMethods.CellEndEdit += new DataGridViewCellEventHandler(dgvMethods_CellEndEdit);
            }
            
            // Desing time logics.
            if (DESIGNTIME == false)
            {
                // Run time logics.
                dgvMethods.Columns[INDEX_NAME].HeaderText = ApplicationTexts.Global.Text(61419);
                // The price header is the localized label followed by the currency symbol in
                // parentheses.
                dgvMethods.Columns[INDEX_PRICE].HeaderText = ApplicationTexts.Global.Text(61420) + " (" + FinishingEngine.CurrencySymbol + ")";
                dgvMethods.Columns[INDEX_FREE_OF_CHARGE].HeaderText = ApplicationTexts.Global.Text(61421);
                dgvMethods.Columns[INDEX_SELECTED].HeaderText = ApplicationTexts.Global.Text(61422);
                btnAdd.Text = ApplicationTexts.Global.Text(61423);
                btnInsert.Text = ApplicationTexts.Global.Text(61424);
                btnDelete.Text = ApplicationTexts.Global.Text(61425);
                btnUp.Text = ApplicationTexts.Global.Text(61426);
                btnDown.Text = ApplicationTexts.Global.Text(61427);
            }
        }
        
        #endregion

        #region Internal variables

        /// <summary>
        /// True when the control is hosted by the Visual Studio designer; LicenseManager reports
        /// Designtime only in that case.
        /// </summary>
        private static bool DESIGNTIME
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }
        /// <summary>
        /// Text stored in a cell for true: fixed English at design time, the localized string at
        /// runtime. ValueToBool compares against the current value of this property.
        /// </summary>
        private static string SELECTED
        {
            get
            {
                return DESIGNTIME ? "Yes" : ApplicationTexts.Global.Text(61416);
            }
        }
        private static string NON_SELECTED
        {
            get
            {
                return DESIGNTIME ? "No" : ApplicationTexts.Global.Text(61417);
            }
        }
        #endregion

        #region Internal attributes

        /// <summary>
        /// Grid column positions used both when the columns are inserted and for every cell access;
        /// changing one here moves it everywhere consistently.
        /// </summary>
        private int INDEX_NAME = 0;
        private int INDEX_FREE_OF_CHARGE = 1;
        private int INDEX_PRICE = 2;
        private int INDEX_SELECTED = 3;

        #endregion

        #region Internal data

        /// <summary>
        /// Editing control of the price cell currently in edit, kept so CellEndEdit can detach the
        /// KeyPress filter it attached; null whenever no price cell is being edited.
        /// </summary>
        private Control m_enditingConrol = null;
        
        #endregion

        #region Helper methods

        /// <summary>
        /// Case-insensitive invariant comparison with SELECTED, so any other text, including
        /// NON_SELECTED or null, yields false; a non-string value would fail the cast.
        /// </summary>
        public static bool ValueToBool(object value)
        {
            return String.Compare((string)value, SELECTED, true, CultureInfo.InvariantCulture) == 0;
        }
        /// <summary>
        /// Returns object so the result can go straight into combo Items.AddRange and cell values.
        /// </summary>
        public static object BoolToValue(bool value)
        {
            if (value == true) return SELECTED;
            else return NON_SELECTED;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Runs the price check only when the name check passed, so errorMessage describes one kind
        /// of problem; errorMessage is left untouched when validation succeeds. Rows with null or
        /// empty names are skipped, as GetFinishingMethods skips them.
        /// </summary>
        public bool ValidateFinishingMethods(ref string errorMessage)
        {
            bool success = true;

            #region Validate that there are no items with same name.
            if (success == true)
            {
                // Each name is compared with all earlier ones. For "Gloss", "gloss", "GLOSS": the
                // second matches the first and adds "gloss"; the third matches both earlier names
                // but "GLOSS" is added only once, giving "gloss", "GLOSS", since the Contains
                // check is case-sensitive.
                List<string> names = new List<string>();
                string errorList = String.Empty;
                for (int i = 0; i < dgvMethods.Rows.Count; i++)
                {
                    if (dgvMethods.Rows[i].Cells[INDEX_NAME].Value == null) continue;
                    string itemName = dgvMethods.Rows[i].Cells[INDEX_NAME].Value as string;
                    if (String.IsNullOrEmpty(itemName) == false)
                    {
                        foreach (string name in names)
                        {
                            if (String.Compare(itemName, name, true, CultureInfo.InvariantCulture) == 0)
                            {
                                success = false;
                                string error = "\"" + itemName + "\"";
                                // Contains is an ordinal substring test on the quoted name, so the
                                // same spelling is listed only once.
                                if (errorList.Contains(error) == false)
                                {
                                    if (String.IsNullOrEmpty(errorList) == false) errorList += ", ";
                                    errorList += error;
                                }
                            }
                        }
                        names.Add(itemName);
                    }
                }
                if (success == false)
                {
                    // The quoted, comma-separated list fills the placeholder of the localized
                    // duplicate-name message.
                    errorMessage = String.Format(ApplicationTexts.Global.Text(61418), errorList.Trim());
                }
            }
            #endregion

            #region Validate that all prices are numbers.
            if (success == true)
            {
                List<string> names = new List<string>();
                string priceList = String.Empty;
                for (int i = 0; i < dgvMethods.Rows.Count; i++)
                {
                    if (dgvMethods.Rows[i].Cells[INDEX_NAME].Value == null) continue;
                    string itemName = dgvMethods.Rows[i].Cells[INDEX_NAME].Value as string;
                    if (String.IsNullOrEmpty(itemName) == false)
                    {
                        object price = dgvMethods.Rows[i].Cells[INDEX_PRICE].Value;
                        bool isInvalid = false;
                        try
                        {
                            double p = Convert.ToDouble(price);
                            if (p < 0)
                            {
                                isInvalid = true;
                            }
                        }
                        catch
                        {
                            isInvalid = true;
                        }
                        
                        if (isInvalid == true)
                        {
                            success = false;
                            string error = "\"" + price.ToString() + "\"";
                            if (priceList.Contains(error) == false)
                            {
                                if (String.IsNullOrEmpty(priceList) == false) priceList += ", ";
                                priceList += error;
                            }
                        }
                    }
                }
                if (success == false)
                {
                    // Same reporting scheme as the name check: each distinct bad price text is
                    // listed once in the localized message.
                    errorMessage = String.Format(ApplicationTexts.Global.Text(61645), priceList.Trim());
                }
            }
            #endregion
            
            return success;
        }
        
        /// <summary>
        /// Appends to the supplied collection without clearing it and returns that same instance.
        /// No validation runs here: an unparseable price becomes 0, and a free-of-charge row always
        /// gets price 0 whatever its price cell holds.
        /// </summary>
        public FinishingLogics.Finishing.MethodCollection GetFinishingMethods(Finishing.MethodCollection methods)
        {
            for (int i = 0; i < dgvMethods.Rows.Count; i++)
            {
                if (dgvMethods.Rows[i].Cells[INDEX_NAME].Value == null) continue;
                string name = dgvMethods.Rows[i].Cells[INDEX_NAME].Value as string;
                if (String.IsNullOrEmpty(name) == false)
                {
                    // A non-string cell value becomes null through "as string", which ValueToBool
                    // treats as false.
                    object freeOfCharge = dgvMethods.Rows[i].Cells[INDEX_FREE_OF_CHARGE].Value as string;
                    bool foc = FinishingMethodsCtrl.ValueToBool(freeOfCharge);
                    object selected = dgvMethods.Rows[i].Cells[INDEX_SELECTED].Value as string;
                    bool sel = FinishingMethodsCtrl.ValueToBool(selected);
                    double price = 0;
                    if (foc == false)
                    {
                        try
                        {
                            object priceValue = dgvMethods.Rows[i].Cells[INDEX_PRICE].Value;
                            price = Convert.ToDouble(priceValue);
                        }
                        catch
                        {
                            price = 0;
                        }
                    }
                    else
                    {
                        price = 0;
                    }
                    // Rows loaded by SetFinishingMethods carry their method's Guid in Tag; rows
                    // added in the grid have no Tag and get a new Guid. The new Guid is not
                    // written back to Tag, so each call produces a different Guid for such rows.
                    Guid guid = Guid.Empty;
                    if (dgvMethods.Rows[i].Tag != null)
                    {
                        if (dgvMethods.Rows[i].Tag is Guid)
                        {
                            guid = (Guid)dgvMethods.Rows[i].Tag;
                        }
                    }

                    if (guid == Guid.Empty)
                    {
                        guid = Guid.NewGuid();
                    }
                    methods.Add(new FinishingMethod(guid, name, foc, price, sel));
                }
            }
            return methods;
        }
        
        /// <summary>
        /// Clears the grid and adds one row per method in collection order, storing the Guid in Tag
        /// for GetFinishingMethods. A free-of-charge method gets a null price cell, which
        /// RowPrePaint turns into 0.0 when the row is painted.
        /// </summary>
        public void SetFinishingMethods(FinishingLogics.Finishing.MethodCollection methods)
        {
            dgvMethods.Rows.Clear();
            foreach (FinishingMethod methodItem in methods)
            {
                int row = dgvMethods.Rows.Add();
                dgvMethods.Rows[row].Tag = methodItem.Guid;
                dgvMethods.Rows[row].Cells[INDEX_NAME].Value = methodItem.Name;
                dgvMethods.Rows[row].Cells[INDEX_FREE_OF_CHARGE].Value = FinishingMethodsCtrl.BoolToValue(methodItem.FreeOfCharge);
                if (methodItem.FreeOfCharge == false)
                {
                    dgvMethods.Rows[row].Cells[INDEX_PRICE].Value = methodItem.Price;
                }
                else
                {
                    dgvMethods.Rows[row].Cells[INDEX_PRICE].Value = null;
                }
                dgvMethods.Rows[row].Cells[INDEX_SELECTED].Value = FinishingMethodsCtrl.BoolToValue(methodItem.Selected);
            }
        }
        #endregion

        #region Events
        
        /// <summary>
        /// Lets through control keys, digits, and the current culture's decimal separator only if
        /// the text does not contain one yet; Handled = true drops the key. With "," as separator
        /// and text "12,5", another "," is rejected. A minus sign is always rejected.
        /// </summary>
        private void PriceTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar)) // is not a control character.
            {
                if (!Char.IsDigit(e.KeyChar)) // is not a digit.
                {
                    if (e.KeyChar.ToString() == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                    {
                        Control senderControl = sender as Control;
                        string text = senderControl.Text;
                        e.Handled = !(text.IndexOf(e.KeyChar) == -1);
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                e.Handled = false;
            }
        }
        
        /// <summary>
        /// DataGridView reuses its editing TextBox across columns, so the filter is attached only
        /// when a price cell starts editing and remembered for removal in CellEndEdit; otherwise it
        /// would also filter the name column and stack a new handler on each edit.
        /// </summary>
        private void dgvMethods_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            if (grid.CurrentCell.ColumnIndex == INDEX_PRICE)
            {
                m_enditingConrol = e.Control;
                if (m_enditingConrol != null)
                {
                    m_enditingConrol.KeyPress += new KeyPressEventHandler(PriceTextBox_KeyPress);
                }
            }
        }

        private void dgvMethods_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Detaching here pairs with the attach in EditingControlShowing, leaving the shared
            // editing control unfiltered for other columns.
            if (e.ColumnIndex == INDEX_PRICE)
            {
                if (m_enditingConrol != null)
                {
                    m_enditingConrol.KeyPress -= new KeyPressEventHandler(PriceTextBox_KeyPress);
                    m_enditingConrol = null;
                }
            }
        }

        /// <summary>
        /// Fills empty flag and price cells with defaults ("No", 0.0) whenever a row paints,
        /// including rows just created by Add or Insert and the new-row placeholder, so new rows
        /// show valid values before the user edits them.
        /// </summary>
        private void dgvMethods_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            if (dgvMethods.Rows[e.RowIndex].Cells[INDEX_FREE_OF_CHARGE].Value == null)
            {
                dgvMethods.Rows[e.RowIndex].Cells[INDEX_FREE_OF_CHARGE].Value = BoolToValue(false);
            }
            if (dgvMethods.Rows[e.RowIndex].Cells[INDEX_PRICE].Value == null)
            {
                dgvMethods.Rows[e.RowIndex].Cells[INDEX_PRICE].Value = 0.0;
            }
            if (dgvMethods.Rows[e.RowIndex].Cells[INDEX_SELECTED].Value == null)
            {
                dgvMethods.Rows[e.RowIndex].Cells[INDEX_SELECTED].Value = BoolToValue(false);
            }
        }

        /// <summary>
        /// Moves the current row up by removing it and reinserting the same row object, which keeps
        /// its values and Tag. Nothing happens with no current row, on the new-row placeholder, or
        /// at the first row. The first cell of the moved row becomes current, so repeated clicks
        /// keep moving it.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (dgvMethods.CurrentRow != null)
            {
                if (dgvMethods.CurrentRow.IsNewRow == false)
                {
                    if (dgvMethods.CurrentRow.Index > 0)
                    {
                        int newRowIndex = dgvMethods.CurrentRow.Index - 1;
                        if (dgvMethods.Rows[newRowIndex].IsNewRow == false)
                        {
                            DataGridViewRow row = dgvMethods.CurrentRow;
                            dgvMethods.Rows.Remove(row);
                            dgvMethods.Rows.Insert(newRowIndex, row);
                            dgvMethods.CurrentCell = dgvMethods.Rows[newRowIndex].Cells[0];
                        }
                    }
                }
            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            if (dgvMethods.CurrentRow != null)
            {
                if (dgvMethods.CurrentRow.IsNewRow == false)
                {
                    // The last index may be the new-row placeholder; the IsNewRow check on the
                    // target stops a row from swapping below it. With rows A, B and the
                    // placeholder, B at index 1 is not moved because index 2 is the placeholder.
                    if (dgvMethods.CurrentRow.Index < dgvMethods.Rows.Count - 1)
                    {
                        int newRowIndex = dgvMethods.CurrentRow.Index + 1;
                        if (dgvMethods.Rows[newRowIndex].IsNewRow == false)
                        {
                            DataGridViewRow row = dgvMethods.CurrentRow;
                            dgvMethods.Rows.Remove(row);
                            dgvMethods.Rows.Insert(newRowIndex, row);
                            dgvMethods.CurrentCell = dgvMethods.Rows[newRowIndex].Cells[0];
                        }
                    }
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Rows.Add places the blank row above the new-row placeholder; making its first cell
            // current puts the user on it.
            int newRowIndex = dgvMethods.Rows.Add();
            dgvMethods.CurrentCell = dgvMethods.Rows[newRowIndex].Cells[0];
        }

        /// <summary>
        /// Inserts a blank row directly below the current data row, so current index 2 gives a new
        /// row at 3; with no current row or with the placeholder current, it appends like Add.
        /// </summary>
        private void btnInsert_Click(object sender, EventArgs e)
        {
            int newRowIndex = -1;
            if (dgvMethods.CurrentRow != null)
            {
                if (dgvMethods.CurrentRow.IsNewRow == false)
                {
                    newRowIndex = dgvMethods.CurrentRow.Index+1;
                }
            }
            if (newRowIndex != -1)
            {
                dgvMethods.Rows.Insert(newRowIndex, 1);
            }
            else
            {
                newRowIndex = dgvMethods.Rows.Add();
            }
            dgvMethods.CurrentCell = dgvMethods.Rows[newRowIndex].Cells[0];
        }

        /// <summary>
        /// Asks for confirmation with No as the default button, then deletes the current data row
        /// and selects the row above it, or row 0 when the first row was deleted; row 0 may then be
        /// the new-row placeholder.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgvMethods.CurrentRow != null)
            {
                if (dgvMethods.CurrentRow.IsNewRow == false)
                {
                    if (MessageBox.Show(ApplicationTexts.Global.Text(61428), ApplicationTexts.Global.Text(61429), MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        int rindex = dgvMethods.CurrentRow.Index;
                        dgvMethods.Rows.RemoveAt(rindex);
                        rindex = Math.Max(0, rindex = rindex - 1);
                        dgvMethods.CurrentCell = dgvMethods.Rows[rindex].Cells[0];
                    }
                }
            }
        }
        #endregion
    }
}
