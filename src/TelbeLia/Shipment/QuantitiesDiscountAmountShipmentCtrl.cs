/*
 * Edits a quantity-discount price table for a shipment in a three-column grid of From, To and
 * Price, where each row is a quantity band and the last band's To shows the localized and-higher
 * text. SetShipmentPropertis fills the grid from a QuantitiesDiscountAmountShipment's PriceItem
 * list, Validate checks the edited rows, and GetShipmentPropertis writes them back, storing each
 * band only by its upper quantity and its price. The grid's begin-edit and end-edit handlers share
 * two fields, so that typing a To value keeps the next row's From one higher and grows a new
 * and-higher row off the last band. The buttons add, insert, move and delete rows, and delete
 * repairs the neighbouring From and To cells.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

using TelbeLia.Utilities;
using System.Globalization;

namespace TelbeLia.Shipment
{
    /// <summary>
    /// Represents shipment type with quantity discount for each photo. Discount Amount.
    /// </summary>
    public class QuantitiesDiscountAmountShipmentCtrl : ShipmentCtrl
    {
        protected Button btnDelete;
        protected Button btnInsert;
        protected Button btnAdd;
        protected Button btnDown;
        protected Button btnUp;
        protected DataGridView dgvPrices;

        /// <summary>
        /// Serves both as the text shown in the last band's To cell and as the marker that other
        /// methods compare against, case-insensitively, to recognise that band. At design time a
        /// fixed English text is used instead of the localized one.
        /// </summary>
        protected string AND_HIGHER
        {
            get { return Designtime ? "and higher" : ApplicationTexts.Global.Text(EnumApplicationTexts.XXX_AND_HIGHER); }
        }
        /// <summary>
        /// The grid follows the control's RightToLeft setting whenever it changes.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            dgvPrices.RightToLeft = this.RightToLeft;
        }

        /// <summary>
        /// Column positions, used both when the columns are built and as cell indexes in every read
        /// and write below, so changing one moves that column everywhere.
        /// </summary>
        protected int INDEX_QUANTITY_FROM = 0;
        protected int INDEX_QUANTITY_TO = 1;
        protected int INDEX_PRICE = 2;
        /// <summary>
        /// Set in dgvPrices_CellBeginEdit and read in dgvPrices_CellEndEdit for the same To cell.
        /// They hold whether the row was the open-ended band before editing, and its To text so
        /// that an invalid entry can be put back.
        /// </summary>
        private bool m_isLastRow = false;
        private string m_toValue = string.Empty;
        private System.ComponentModel.IContainer components = null;

        public QuantitiesDiscountAmountShipmentCtrl()
        {
            InitializeComponent();

            // At design time the column rebuild and the localized texts are both skipped.
            bool isDesigntime = Designtime;

            if (!isDesigntime)
            {
                dgvPrices.Columns.Clear();
                DataGridViewTextBoxColumn from = new DataGridViewTextBoxColumn();
                from.HeaderText = "From";
                from.DisplayIndex = INDEX_QUANTITY_FROM;
                // From is read-only because SetPrices and the edit and delete handlers derive it
                // from the previous row's To.
                from.ReadOnly = true;
                from.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                DataGridViewTextBoxColumn to = new DataGridViewTextBoxColumn();
                to.HeaderText = "To";
                to.DisplayIndex = INDEX_QUANTITY_TO;
                to.SortMode = DataGridViewColumnSortMode.NotSortable;
                to.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                DataGridViewTextBoxColumn price = new DataGridViewTextBoxColumn();
                price.HeaderText = "Price";
                price.DisplayIndex = INDEX_PRICE;
                price.SortMode = DataGridViewColumnSortMode.NotSortable;
                price.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                dgvPrices.Columns.Insert(INDEX_QUANTITY_FROM, from);
                dgvPrices.Columns.Insert(INDEX_QUANTITY_TO, to);
                dgvPrices.Columns.Insert(INDEX_PRICE, price);
            }
            
            // Any exception while applying localized texts or seeding the first row is swallowed,
            // leaving the control with whatever texts were already set.
            if (!isDesigntime)
            {
                try
                {
                    dgvPrices.Columns[INDEX_QUANTITY_FROM].HeaderText = ApplicationTexts.Global.Text(EnumApplicationTexts.QUANTITY_FROM);
                    dgvPrices.Columns[INDEX_QUANTITY_TO].HeaderText = ApplicationTexts.Global.Text(EnumApplicationTexts.QUANTITY_TO);
                    // The price header shows the currency symbol in parentheses when one is
                    // configured; otherwise it uses a header text without currency.
                    if (!string.IsNullOrEmpty(ShipmentEngine.CurrencySymbol))
                    {
                        dgvPrices.Columns[INDEX_PRICE].HeaderText =
                            ApplicationTexts.Global.Text(EnumApplicationTexts.PRICE) + " (" + ShipmentEngine.CurrencySymbol + ")";
                    }
                    else
                    {
                        dgvPrices.Columns[INDEX_PRICE].HeaderText = ApplicationTexts.Global.Text(EnumApplicationTexts.PRICE_NO_CURRENCY);
                    }

                    // Seeds the first row as the single band from 1 to and-higher.
                    dgvPrices.Rows[0].Cells[INDEX_QUANTITY_FROM].Value = "1";
                    dgvPrices.Rows[0].Cells[INDEX_QUANTITY_TO].Value = AND_HIGHER;

                    btnAdd.Text = ApplicationTexts.Global.Text(EnumApplicationTexts.ADD_QUANTITY);
                    btnInsert.Text = ApplicationTexts.Global.Text(EnumApplicationTexts.INSERT_QUANTITY);
                    btnDelete.Text = ApplicationTexts.Global.Text(EnumApplicationTexts.DELETE_QUANTITY);
                    btnUp.Text = ApplicationTexts.Global.Text(EnumApplicationTexts.MOVE_UP_QUANTITY);
                    btnDown.Text = ApplicationTexts.Global.Text(EnumApplicationTexts.MOVE_DOWN_QUANTITY);
                }
                catch (Exception)
                {
                }
            }
        }

        #region Get/Set properties
        /// <summary>
        /// Converts the grid into PriceItems, clearing and refilling the list passed in and
        /// returning that same list. A row is skipped as blank when From, To and Price are all
        /// empty, with an and-higher To also counting as empty. Each kept row becomes one item
        /// holding its To as Quantity and its Price; From is not read. The last kept row gets
        /// Quantity 65535 whatever its To says. Parsing uses Convert with the current culture and
        /// throws on bad text, so Validate is expected to pass first.
        /// </summary>
        protected List<PriceItem> GetPrices(List<PriceItem> prices)
        {
            prices.Clear();

            List<int> rows = new List<int>();
            int j = 0;
            string fromStr, toStr, priceStr;
            while (j < dgvPrices.Rows.Count)
            {
                fromStr = dgvPrices.Rows[j].Cells[INDEX_QUANTITY_FROM].Value as string;
                toStr = dgvPrices.Rows[j].Cells[INDEX_QUANTITY_TO].Value as string;
                priceStr = dgvPrices.Rows[j].Cells[INDEX_PRICE].Value as string;
                if (string.IsNullOrEmpty(fromStr) && (string.IsNullOrEmpty(toStr) || string.Compare(toStr, AND_HIGHER, true, CultureInfo.InvariantCulture) == 0) &&
                    string.IsNullOrEmpty(priceStr))
                {
                }
                else
                    rows.Add(j);
                j++;
            }
            for (j = 0; j < rows.Count; j++)
            {
                priceStr = dgvPrices.Rows[rows[j]].Cells[INDEX_PRICE].Value as string;
                if (string.IsNullOrEmpty(priceStr))
                {
                    // An empty price on a kept row aborts the whole conversion with an exception,
                    // and by then the list has already been cleared and partly refilled.
                    throw new ArgumentNullException();
                }
                float price = (float)Convert.ToDouble(priceStr);
                toStr = dgvPrices.Rows[rows[j]].Cells[INDEX_QUANTITY_TO].Value as string;
                UInt16 to = 0;
                // Example: rows 1|10|5 and 11|and higher|4 give the items (10, 5) and (65535, 4).
                if (j == rows.Count - 1) // it is last row
                {
                    to = 65535;
                }
                else
                {
                    to = Convert.ToUInt16(toStr);
                }
                PriceItem item = new PriceItem();
                item.Quantity = to;
                item.Price = price;
                prices.Add(item);
            }

            return prices;
        }
        /// <summary>
        /// Rebuilds the grid from items ordered by Quantity. The first row runs from 1 to the first
        /// Quantity, and each later row runs from the previous item's Quantity plus one to its own,
        /// with the last row showing the and-higher text. For items (10, 5) and (65535, 4) this
        /// yields 1|10|5 and 11|and higher|4. An empty list leaves no data rows, and a single item
        /// shows its stored Quantity as To rather than the and-higher text.
        /// </summary>
        protected void SetPrices(List<PriceItem> prices)
        {
            dgvPrices.Rows.Clear();
            if (prices.Count > 0)
            {
                PriceItem nextItem = prices[0];
                PriceItem nowItem;

                // first row
                int index = dgvPrices.Rows.Add();
                dgvPrices.Rows[index].Cells[INDEX_QUANTITY_FROM].Value = "1";
                dgvPrices.Rows[index].Cells[INDEX_QUANTITY_TO].Value = nextItem.Quantity.ToString();
                dgvPrices.Rows[index].Cells[INDEX_PRICE].Value = nextItem.Price.ToString();

                // next rows
                for (int j = 1; j < prices.Count; j++)
                {
                    nextItem = prices[j];
                    nowItem = prices[j - 1];
                    index = dgvPrices.Rows.Add();
                    dgvPrices.Rows[index].Cells[INDEX_QUANTITY_FROM].Value = (nowItem.Quantity + 1).ToString();
                    if (j != prices.Count - 1)
                    {
                        dgvPrices.Rows[index].Cells[INDEX_QUANTITY_TO].Value = nextItem.Quantity.ToString();
                    }
                    else // last row
                    {
                        dgvPrices.Rows[index].Cells[INDEX_QUANTITY_TO].Value = AND_HIGHER;
                    }
                    dgvPrices.Rows[index].Cells[INDEX_PRICE].Value = nextItem.Price.ToString();
                }
            }
        }
        #endregion Get/Set properties

        #region Click
        /// <summary>
        /// Swaps the current row with the one above by removing and reinserting it, then selects
        /// its first cell. The grid's new-entry row is never moved. From and To are not
        /// recalculated, so the band boundaries travel with the row.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (dgvPrices.CurrentRow != null)
            {
                if (!dgvPrices.CurrentRow.IsNewRow)
                {
                    if (dgvPrices.CurrentRow.Index > 0)
                    {
                        int indexToRemove = dgvPrices.CurrentRow.Index - 1;
                        if (!dgvPrices.Rows[indexToRemove].IsNewRow)
                        {
                            DataGridViewRow row = dgvPrices.CurrentRow;
                            dgvPrices.Rows.Remove(row);
                            dgvPrices.Rows.Insert(indexToRemove, row);
                            dgvPrices.CurrentCell = dgvPrices.Rows[indexToRemove].Cells[0];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of btnUp_Click: moves the current row one place down, unless the row below is the
        /// grid's new-entry row.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            if (dgvPrices.CurrentRow != null)
            {
                if (!dgvPrices.CurrentRow.IsNewRow)
                {
                    if (dgvPrices.CurrentRow.Index < dgvPrices.Rows.Count - 1)
                    {
                        int indexToRemove = dgvPrices.CurrentRow.Index + 1;
                        if (!dgvPrices.Rows[indexToRemove].IsNewRow)
                        {
                            DataGridViewRow row = dgvPrices.CurrentRow;
                            dgvPrices.Rows.Remove(row);
                            dgvPrices.Rows.Insert(indexToRemove, row);
                            dgvPrices.CurrentCell = dgvPrices.Rows[indexToRemove].Cells[0];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends an empty row and selects its first cell, without filling in any From or To.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            int index = dgvPrices.Rows.Add();
            dgvPrices.CurrentCell = dgvPrices.Rows[index].Cells[0];;
        }
        /// <summary>
        /// Inserts an empty row directly below the current data row. With no current row, or with
        /// the new-entry row selected, it appends instead. The new row's From and To stay empty.
        /// </summary>
        private void btnInsert_Click(object sender, EventArgs e)
        {
            int index = -1;
            if (dgvPrices.CurrentRow != null)
            {
                if (!dgvPrices.CurrentRow.IsNewRow)
                {
                    index = dgvPrices.CurrentRow.Index + 1;
                }
            }

            if (index != -1)
                dgvPrices.Rows.Insert(index, 1);
            else
                index = dgvPrices.Rows.Add();

            dgvPrices.CurrentCell = dgvPrices.Rows[index].Cells[0]; ;
        }
        /// <summary>
        /// Deletes the current band after a Yes/No confirmation that defaults to No. A row whose To
        /// is empty or and-higher counts as the last band, and a last band in the first row is
        /// never deleted, so the table keeps at least one band.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgvPrices.CurrentRow != null)
            {
                int index = dgvPrices.CurrentRow.Index;
                string toStr = dgvPrices.CurrentRow.Cells[INDEX_QUANTITY_TO].Value as string;
                bool isLast = string.IsNullOrEmpty(toStr) || 
                    string.Compare(toStr, AND_HIGHER, true, CultureInfo.InvariantCulture) == 0;
				if (isLast && dgvPrices.CurrentRow.Index == 0)
				{
					// the only row. we don't want to delete it.
					return;
				}				
				if (MessageBox.Show(ApplicationTexts.Global.Text(EnumApplicationTexts.DO_YOU_WANT_DELETE), 
                    ApplicationTexts.Global.Text(EnumApplicationTexts.DELETE_ROW), 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                	if (!dgvPrices.CurrentRow.IsNewRow)
					{
                        // After the removal, the row now at index is the one that followed the
                        // deleted row.
                        dgvPrices.Rows.RemoveAt(index);
                        if (isLast)
                        {
                            // Deleting the open-ended band makes the previous row the new
                            // and-higher band.
                            if (index > 0)
                            {
                                dgvPrices.Rows[index - 1].Cells[INDEX_QUANTITY_TO].Value = AND_HIGHER;
                            }
                            else
                            {
                                dgvPrices.Rows[index].Cells[INDEX_QUANTITY_FROM].Value = "1";
                                dgvPrices.Rows[index].Cells[INDEX_QUANTITY_TO].Value = AND_HIGHER;
                            }
                        }
                        else
                        {
                            string fromStr = string.Empty;
                            // Otherwise the following row takes over the gap: its From becomes the
                            // previous row's To plus one. For example, deleting 11-20 from 1-10,
                            // 11-20, 21-and higher leaves 1-10, 11-and higher. From falls back to
                            // 1 at the top, or when that To does not parse.
                            if (index > 0)
                            {
                                toStr = dgvPrices.Rows[index - 1].Cells[INDEX_QUANTITY_TO].Value as string;
                                try
                                {
                                    fromStr = (Convert.ToUInt16(toStr) + 1).ToString();
                                }
                                catch
                                {
                                    fromStr = "1";
                                }
                            }
                            else
                            {
                                fromStr = "1";
                            }
                            dgvPrices.Rows[index].Cells[INDEX_QUANTITY_FROM].Value = fromStr;
                        }

                        if (index > 0)
                            index--;
                        // Focus moves to the To cell of the row before the deleted one, or stays
                        // on the first row.
                        dgvPrices.CurrentCell = dgvPrices.Rows[index].Cells[INDEX_QUANTITY_TO];
                    }
					else
					{
						// The selected row is the grid's new-entry row, so it is not removed.
						// Instead, the row above becomes the and-higher band and the new-entry
						// row's cells are cleared.
						if (index > 0)
						{
							dgvPrices.Rows[index - 1].Cells[INDEX_QUANTITY_TO].Value = AND_HIGHER;
							dgvPrices.CurrentCell = dgvPrices.Rows[index - 1].Cells[INDEX_QUANTITY_TO];
							try
							{
								foreach (DataGridViewCell cell in dgvPrices.Rows[index].Cells)
								{
									cell.Value = null;
								}
							}
							catch (Exception ex)
							{
								MessageBox.Show(ex.ToString());
							}
						}
					}                	
                }
            }
        }
        #endregion Click

        #region Overridings
        /// <summary>
        /// Copies the base properties, then overwrites the shipment's Prices list in place from the
        /// grid. Any other shipment type raises ArgumentException, and a null shipment reaches
        /// shipment.GetType() and throws NullReferenceException.
        /// </summary>
        public override void GetShipmentPropertis(Shipment shipment)
        {
            if (shipment as QuantitiesDiscountAmountShipment != null)
            {
                base.GetShipmentPropertis(shipment);
                GetPrices((shipment as QuantitiesDiscountAmountShipment).Prices);
            }
            else
            {
                throw new ArgumentException("Wrong type of shipment\r\n" + shipment.GetType().ToString(), "Type of shipment");
            }
        }
        /// <summary>
        /// Loads the base properties, then rebuilds the grid from the shipment's Prices, rejecting
        /// other shipment types the same way as GetShipmentPropertis.
        /// </summary>
        public override void SetShipmentPropertis(Shipment shipment)
        {
            if (shipment as QuantitiesDiscountAmountShipment != null)
            {
                base.SetShipmentPropertis(shipment);
                SetPrices((shipment as QuantitiesDiscountAmountShipment).Prices);
            }
            else
            {
                throw new ArgumentException("Wrong type of shipment\r\n" + shipment.GetType().ToString(), "Type of shipment");
            }
        }
        /// <summary>
        /// Returns false with a localized message for the first problem found, checking the base
        /// properties first and then the same non-blank rows that GetPrices would keep. Each price
        /// must parse as a non-negative decimal. Every row but the last needs a To between 1 and
        /// 65535 that appears only once, and these To values must rise from row to row.
        /// </summary>
        public override bool Validate(ref string errorMessage)
        {
            if (!base.Validate(ref errorMessage))
                return false;

            List<int> rows = new List<int>();
            int j = 0;
            string fromStr, toStr, priceStr;
            while (j < dgvPrices.Rows.Count)
            {
                fromStr = dgvPrices.Rows[j].Cells[INDEX_QUANTITY_FROM].Value as string;
                toStr = dgvPrices.Rows[j].Cells[INDEX_QUANTITY_TO].Value as string;
                priceStr = dgvPrices.Rows[j].Cells[INDEX_PRICE].Value as string;
                if (string.IsNullOrEmpty(fromStr) && (string.IsNullOrEmpty(toStr) || string.Compare(toStr, AND_HIGHER, true, CultureInfo.InvariantCulture) == 0) && 
                    string.IsNullOrEmpty(priceStr))
                {
                }
                else
                    rows.Add(j);

                j++;
            }
            List<UInt16> touInt16 = new List<UInt16>();
            for (j = 0; j < rows.Count; j++)
            {
                fromStr = dgvPrices.Rows[rows[j]].Cells[INDEX_QUANTITY_FROM].Value as string;
                toStr = dgvPrices.Rows[rows[j]].Cells[INDEX_QUANTITY_TO].Value as string;
                priceStr = dgvPrices.Rows[rows[j]].Cells[INDEX_PRICE].Value as string;
                if (string.IsNullOrEmpty(priceStr))
                {
                    errorMessage = ApplicationTexts.Global.Text(EnumApplicationTexts.PRICE_HAS_TO_BE_FILLED);
                    return false;
                }

                float price = 0;
                try
                {
                    price = (float)Convert.ToDecimal(priceStr);
                }
                catch (Exception e)
                {
                    errorMessage = string.Format(ApplicationTexts.Global.Text(EnumApplicationTexts.INVALID_PRICE_01), priceStr);
                    return false;
                }
                if (price < 0)
                {
                    errorMessage = string.Format(ApplicationTexts.Global.Text(EnumApplicationTexts.PRICE_NEG_ERROR), priceStr);
                    return false;
                }

                // An empty To is allowed only on the last kept row, which is the open-ended band
                // and is not parsed.
                if (string.IsNullOrEmpty(toStr))
                {
                    if (j != rows.Count - 1)
                    {
                        errorMessage = ApplicationTexts.Global.Text(EnumApplicationTexts.TO_SHOULD_BE_FILLED);
                        return false;
                    }
                }
                UInt16 to = 0;
                if (j != rows.Count - 1)
                {
                    try
                    {
                        to = Convert.ToUInt16(toStr);
                    }
                    catch (Exception e)
                    {
                        errorMessage = string.Format(ApplicationTexts.Global.Text(EnumApplicationTexts.INVALID_TO_01), toStr);
                        return false;
                    }
                    if (to == 0)
                    {
                        errorMessage = ApplicationTexts.Global.Text(EnumApplicationTexts.TO_SHOULD_BE_GREATER_THAN_ZERO);
                        return false;
                    }

                    if (touInt16.Contains(to))
                    {
                        errorMessage = string.Format(ApplicationTexts.Global.Text(EnumApplicationTexts.TO_ALREADY_EXIST), to);
                        return false;
                    }
                    touInt16.Add(to);
                }
            }
            // Because the last kept row's To is never collected, a table with only one non-blank
            // row fails here, so at least two bands are required.
            if (touInt16.Count == 0)
            {
                errorMessage = ApplicationTexts.Global.Text(EnumApplicationTexts.AT_LEAST_ONE_QUANTITY_REQUIRED);
                return false;
            }
            // touInt16 can't be empty
            if (touInt16.Count > 1)
            {
                for (j = 1; j < touInt16.Count; j++)
                {
                    // Equal values were already rejected as duplicates, so this check makes the To
                    // values strictly increasing: for example, 10, 20 passes and 20, 10 fails.
                    if (touInt16[j - 1] > touInt16[j])
                    {
                        errorMessage = ApplicationTexts.Global.Text(EnumApplicationTexts.QUANTITIES_NOT_SEQUENCE);
                        return false;
                    }
                }
            }
            return true;
        }
        
        #endregion Overridings

        #region Events

        /// <summary>
        /// Runs before a cell enters edit mode. For a To cell it records the current text and
        /// whether the row is the open-ended band, for use by dgvPrices_CellEndEdit. A Price cell
        /// cannot be edited while its row's To is empty, which blocks pricing the grid's new-entry
        /// row before its band is defined.
        /// </summary>
        private void dgvPrices_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            int rowIndex = e.RowIndex;
            if (e.ColumnIndex == INDEX_QUANTITY_TO)
            {
                m_toValue = dgvPrices.Rows[rowIndex].Cells[INDEX_QUANTITY_TO].Value as string;
                m_isLastRow = string.IsNullOrEmpty(m_toValue) || 
                              string.Compare(m_toValue, AND_HIGHER, true, CultureInfo.InvariantCulture) == 0;
            }
            if (e.ColumnIndex == INDEX_PRICE)
            {
                string toStr = dgvPrices.Rows[rowIndex].Cells[INDEX_QUANTITY_TO].Value as string;
                if (string.IsNullOrEmpty(toStr))
                {
                    string mess = ApplicationTexts.Global.Text(EnumApplicationTexts.TO_SHOULD_BE_GREATER_THAN_ZERO);
                    MessageBox.Show(mess, ApplicationTexts.Global.Text(EnumApplicationTexts.ERROR),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }
            }
        }

        private void dgvPrices_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == INDEX_QUANTITY_TO)
            {
                int rowIndex = e.RowIndex;
                // Editing the first row's To resets its From to 1.
                if (rowIndex == 0)
                {
                    try
                    {
                        dgvPrices.Rows[rowIndex].Cells[INDEX_QUANTITY_FROM].Value = "1";
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.ToString());
                    }
                }
                string toStr = dgvPrices.Rows[rowIndex].Cells[INDEX_QUANTITY_TO].Value as string;
                if (!string.IsNullOrEmpty(toStr))
                {
                    int index = e.RowIndex + 1;
                    try
                    {
                        // Typing a number into the last band's To closes that band and appends a
                        // new open band starting one above it; for example, changing 11|and higher
                        // to 11|20 adds 21|and higher.
                        if (m_isLastRow)
                        {
                            if (string.Compare(toStr, AND_HIGHER, true, CultureInfo.InvariantCulture) != 0)
                            {
                                // last row : New
                                UInt16 to = Convert.ToUInt16(toStr);
                                // The added row is expected at rowIndex + 1, directly below the
                                // edited last band.
                                dgvPrices.Rows.Add();
                                dgvPrices.Rows[index].Cells[INDEX_QUANTITY_FROM].Value = (to + 1).ToString();
                                dgvPrices.Rows[index].Cells[INDEX_QUANTITY_TO].Value = AND_HIGHER;
                            }
                        }
                        else
                        {
                            // For a middle band, only the next row's From moves to the new To plus
                            // one, and the next row's own To is left as it is.
                            UInt16 to = Convert.ToUInt16(toStr);
                            dgvPrices.Rows[index].Cells[INDEX_QUANTITY_FROM].Value = (to + 1).ToString();
                        }
                    }
                    catch
                    {
                        // Text that is not a whole number from 0 to 65535 ends up here. The
                        // message is shown, and the To cell gets back the value recorded when
                        // editing began.
                        string mess = string.Format(
                            ApplicationTexts.Global.Text(EnumApplicationTexts.INVALID_TO_01),
                            toStr);
                        MessageBox.Show(mess, ApplicationTexts.Global.Text(EnumApplicationTexts.ERROR),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        dgvPrices.Rows[rowIndex].Cells[INDEX_QUANTITY_TO].Value = m_toValue;
                    }
                }
                else
                {
                    // An emptied To cell only produces a message, and the empty value is kept.
                    string mess = ApplicationTexts.Global.Text(EnumApplicationTexts.TO_SHOULD_BE_GREATER_THAN_ZERO);
                    MessageBox.Show(mess, ApplicationTexts.Global.Text(EnumApplicationTexts.ERROR),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion
        
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer Part
        /// <summary>
        /// Designer layout: the grid fills the left part, and five buttons are stacked on the
        /// right, anchored top-right. Add, Insert, Move Up and Move Down start disabled, and Delete
        /// starts enabled. The grid's begin-edit and end-edit events are wired here, and the
        /// constructor relies on this call creating dgvPrices before it touches the columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnInsert = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.dgvPrices = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrices)).BeginInit();
            this.SuspendLayout();
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Location = new System.Drawing.Point(328, 66);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(87, 26);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnInsert
            // 
            this.btnInsert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInsert.Enabled = false;
            this.btnInsert.Location = new System.Drawing.Point(328, 33);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(87, 26);
            this.btnInsert.TabIndex = 2;
            this.btnInsert.Text = "Insert";
            this.btnInsert.UseVisualStyleBackColor = true;
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Enabled = false;
            this.btnAdd.Location = new System.Drawing.Point(328, 0);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(87, 26);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDown
            // 
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDown.Enabled = false;
            this.btnDown.Location = new System.Drawing.Point(328, 132);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(87, 26);
            this.btnDown.TabIndex = 5;
            this.btnDown.Text = "Move Down";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUp.Enabled = false;
            this.btnUp.Location = new System.Drawing.Point(328, 99);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(87, 26);
            this.btnUp.TabIndex = 4;
            this.btnUp.Text = "Move Up";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // dgvPrices
            // 
            this.dgvPrices.AllowUserToResizeRows = false;
            this.dgvPrices.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPrices.Location = new System.Drawing.Point(0, 0);
            this.dgvPrices.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dgvPrices.Name = "dgvPrices";
            this.dgvPrices.Size = new System.Drawing.Size(325, 160);
            this.dgvPrices.TabIndex = 0;
            this.dgvPrices.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvPrices_CellBeginEdit);
            this.dgvPrices.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPrices_CellEndEdit);
            // 
            // QuantitiesDiscountAmountShipmentCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnInsert);
            this.Controls.Add(this.dgvPrices);
            this.Controls.Add(this.btnAdd);
            this.Name = "QuantitiesDiscountAmountShipmentCtrl";
            this.Size = new System.Drawing.Size(418, 161);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrices)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Designer Part
    }
}
