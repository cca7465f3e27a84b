/*
 * Edits a coupon's quantity/discount tiers in a two-column grid and copies them to and from a
 * StairCoupon. SetCouponPropertis fills the grid from the coupon's Stairs list. Validate checks
 * the grid's text. GetCouponPropertis parses the rows back into that same list and throws on text
 * Validate would reject, so Validate should run first. The buttons add, insert, delete and reorder
 * rows, and they leave the grid's new-row placeholder alone. PercentStairCouponCtrl only relabels
 * the discount column with a percent sign.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;
using TelbeLia.OrderingAddedFeatures;
using static TelbeLia.Utilities.ApplicationTexts;

namespace TelbeLia.Coupons
{
	public class StairCouponCtrl : CouponCtrl
	{
		protected Button btnDelete;
		protected Button btnInsert;
		protected Button btnAdd;
		protected Button btnDown;
		protected Button btnUp;
		protected DataGridView dgvStairs;
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private IContainer components = null;

		/// <summary>
		/// Column positions used both to build the columns and to read cells. The constructor
		/// inserts quantity first and discount second, so each index must not exceed the number of
		/// columns already present.
		/// </summary>
		protected int INDEX_QUANTITY = 0;
		protected int INDEX_DISCOUNT = 1;
		private void InitializeComponent()
		{
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnInsert = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnDown = new System.Windows.Forms.Button();
			this.btnUp = new System.Windows.Forms.Button();
			this.dgvStairs = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dgvStairs)).BeginInit();
			this.SuspendLayout();
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(225, 120);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(87, 26);
			this.btnDelete.TabIndex = 24;
			this.btnDelete.Text = "Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnInsert
			// 
			this.btnInsert.Location = new System.Drawing.Point(225, 87);
			this.btnInsert.Name = "btnInsert";
			this.btnInsert.Size = new System.Drawing.Size(87, 26);
			this.btnInsert.TabIndex = 24;
			this.btnInsert.Text = "Insert";
			this.btnInsert.UseVisualStyleBackColor = true;
			this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(225, 54);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(87, 26);
			this.btnAdd.TabIndex = 24;
			this.btnAdd.Text = "Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDown
			// 
			this.btnDown.Location = new System.Drawing.Point(225, 186);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(87, 26);
			this.btnDown.TabIndex = 11;
			this.btnDown.Text = "Move Down";
			this.btnDown.UseVisualStyleBackColor = true;
			this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
			// 
			// btnUp
			// 
			this.btnUp.Location = new System.Drawing.Point(225, 153);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(87, 26);
			this.btnUp.TabIndex = 10;
			this.btnUp.Text = "Move Up";
			this.btnUp.UseVisualStyleBackColor = true;
			this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
			// 
			// dgvStairs
			// 
			this.dgvStairs.AllowUserToResizeRows = false;
			this.dgvStairs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvStairs.Location = new System.Drawing.Point(0, 54);
			this.dgvStairs.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.dgvStairs.Name = "dgvStairs";
			this.dgvStairs.Size = new System.Drawing.Size(222, 160);
			this.dgvStairs.TabIndex = 9;
			// 
			// StairCouponCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnDown);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnUp);
			this.Controls.Add(this.btnInsert);
			this.Controls.Add(this.dgvStairs);
			this.Controls.Add(this.btnAdd);
			this.Name = "StairCouponCtrl";
			this.Size = new System.Drawing.Size(315, 218);
			this.Controls.SetChildIndex(this.dtmFrom, 0);
			this.Controls.SetChildIndex(this.dtmTo, 0);
			this.Controls.SetChildIndex(this.lblFromTag, 0);
			this.Controls.SetChildIndex(this.lblToTag, 0);
			this.Controls.SetChildIndex(this.btnAdd, 0);
			this.Controls.SetChildIndex(this.dgvStairs, 0);
			this.Controls.SetChildIndex(this.btnInsert, 0);
			this.Controls.SetChildIndex(this.btnUp, 0);
			this.Controls.SetChildIndex(this.btnDelete, 0);
			this.Controls.SetChildIndex(this.btnDown, 0);
			((System.ComponentModel.ISupportInitialize)(this.dgvStairs)).EndInit();
			this.ResumeLayout(false);

		}

		public StairCouponCtrl()
		{
			InitializeComponent();

			// Columns are built only at run time, so the designer shows none of them.
			if(!Designtime)
			{
				dgvStairs.Columns.Clear();

				DataGridViewColumn column;
				column = new DataGridViewTextBoxColumn();
				column.HeaderText = "Quantity";
				column.DisplayIndex = INDEX_QUANTITY;
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				dgvStairs.Columns.Insert(INDEX_QUANTITY, column);

				column = new DataGridViewTextBoxColumn();
				column.HeaderText = "Discount";
				column.DisplayIndex = INDEX_DISCOUNT;
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				dgvStairs.Columns.Insert(INDEX_DISCOUNT, column);
			}

			if(!Designtime)
			{
				// Localised captions replace the English defaults. A failure is swallowed, leaving
				// the remaining captions in English.
				try
				{
					dgvStairs.Columns[INDEX_QUANTITY].HeaderText = Global.Text(GlobalTextID.Quantity);
					dgvStairs.Columns[INDEX_DISCOUNT].HeaderText = Global.Text(GlobalTextID.Discount);

					btnAdd.Text = Global.Text(GlobalTextID.Add);
					btnInsert.Text = Global.Text(GlobalTextID.Insert);
					btnDelete.Text = Global.Text(GlobalTextID.Delete);
					btnUp.Text = Global.Text(GlobalTextID.MoveUp);
					btnDown.Text = Global.Text(GlobalTextID.MoveDown);
				}
				catch(Exception)
				{
				}
			}
		}

		/// <summary>
		/// Clears the caller's list and refills it in grid order. A row with both cells empty is
		/// skipped, which covers the placeholder row whose values are null. A discount without a
		/// quantity throws. A null discount becomes 0, while unparsable text throws from Convert.
		/// Example: cells "10" and "5" give Stair{Quantity=10, Discount=5}.
		/// </summary>
		protected List<Stair> GetStairs(List<Stair> stairs)
		{
			stairs.Clear();
			for(int i = 0; i < dgvStairs.Rows.Count; i++)
			{
				string sQuantity = dgvStairs.Rows[i].Cells[INDEX_QUANTITY].Value as string;
				string sDiscount = dgvStairs.Rows[i].Cells[INDEX_DISCOUNT].Value as string;
				if(String.IsNullOrEmpty(sQuantity))
				{
					if(!String.IsNullOrEmpty(sDiscount))
					{
						throw new ArgumentNullException();
					}
				}
				else
				{
					ushort quantity = Convert.ToUInt16(sQuantity);
					float discount = (float)Convert.ToDouble(sDiscount);
					Stair stair = new Stair();
					stair.Quantity = quantity;
					stair.Discount = discount;
					stairs.Add(stair);
				}
			}
			return stairs;
		}

		/// <summary>
		/// Writes the values as strings because GetStairs and Validate read cells with "as string"
		/// and would treat any other type as empty.
		/// </summary>
		protected void SetStairs(List<Stair> stairs)
		{
			dgvStairs.Rows.Clear();
			foreach(Stair stair in stairs)
			{
				int rowIndex = dgvStairs.Rows.Add();
				dgvStairs.Rows[rowIndex].Cells[INDEX_QUANTITY].Value = stair.Quantity.ToString();
				dgvStairs.Rows[rowIndex].Cells[INDEX_DISCOUNT].Value = stair.Discount.ToString();
			}
		}

		/// <summary>
		/// Only a StairCoupon is accepted. The base fills the common fields, then the coupon's
		/// Stairs list is replaced in place.
		/// </summary>
		public override void GetCouponPropertis(Coupon coupon)
		{
			if(coupon is StairCoupon)
			{
				base.GetCouponPropertis(coupon);

				GetStairs((coupon as StairCoupon).Stairs);
			}
			else
			{
				throw new ArgumentException(String.Format("Wrong type of coupon\r\n{0}", coupon.GetType().ToString()), "Type of coupon");
			}
		}

		public override void SetCouponPropertis(Coupon coupon)
		{
			if(coupon is StairCoupon)
			{
				base.SetCouponPropertis(coupon);

				SetStairs((coupon as StairCoupon).Stairs);
			}
			else
			{
				throw new ArgumentException(String.Format("Wrong type of coupon\r\n{0}", coupon.GetType().ToString()), "Type of coupon");
			}
		}

		/// <summary>
		/// Moves the current row up by removing it and reinserting it one index lower, then moves
		/// the current cell after it so the selection follows.
		/// </summary>
		private void btnUp_Click(object sender, EventArgs e)
		{
			if(dgvStairs.CurrentRow != null)
			{
				if(!dgvStairs.CurrentRow.IsNewRow)
				{
					if(dgvStairs.CurrentRow.Index > 0)
					{
						int index2 = dgvStairs.CurrentRow.Index - 1;
						if(!dgvStairs.Rows[index2].IsNewRow)
						{
							DataGridViewRow row = dgvStairs.CurrentRow;
							dgvStairs.Rows.Remove(row);
							dgvStairs.Rows.Insert(index2, row);
							dgvStairs.CurrentCell = dgvStairs.Rows[index2].Cells[0];
						}
					}
				}
			}
		}

		private void btnDown_Click(object sender, EventArgs e)
		{
			if(dgvStairs.CurrentRow != null)
			{
				if(!dgvStairs.CurrentRow.IsNewRow)
				{
					// Together with the IsNewRow check below, this keeps a real row from being
					// moved beneath the placeholder row.
					if(dgvStairs.CurrentRow.Index < dgvStairs.Rows.Count - 1)
					{
						int index2 = dgvStairs.CurrentRow.Index + 1;
						if(!dgvStairs.Rows[index2].IsNewRow)
						{
							DataGridViewRow row = dgvStairs.CurrentRow;
							dgvStairs.Rows.Remove(row);
							dgvStairs.Rows.Insert(index2, row);
							dgvStairs.CurrentCell = dgvStairs.Rows[index2].Cells[0];
						}
					}
				}
			}
		}

		/// <summary>
		/// Rows.Add places the blank row above the placeholder and returns its index.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			int index = dgvStairs.Rows.Add();
			dgvStairs.CurrentCell = dgvStairs.Rows[index].Cells[0];
		}

		/// <summary>
		/// Inserts below the current row. With no current row, or with the placeholder current, it
		/// appends like Add. Example: current row 2 gives a new blank row at 3.
		/// </summary>
		private void btnInsert_Click(object sender, EventArgs e)
		{
			int index = -1;
			if(dgvStairs.CurrentRow != null)
			{
				if(!dgvStairs.CurrentRow.IsNewRow)
				{
					index = dgvStairs.CurrentRow.Index + 1;
				}
			}
			if(index != -1)
			{
				dgvStairs.Rows.Insert(index, 1);
			}
			else
			{
				index = dgvStairs.Rows.Add();
			}
			dgvStairs.CurrentCell = dgvStairs.Rows[index].Cells[0];
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if(dgvStairs.CurrentRow != null)
			{
				if(!dgvStairs.CurrentRow.IsNewRow)
				{
					if(MessageBox.Show(Global.Text(GlobalTextID.DeleteRows), Global.Text(GlobalTextID.Confirmation), MessageBoxButtons.YesNo, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
					{
						int index = dgvStairs.CurrentRow.Index;
						dgvStairs.Rows.RemoveAt(index);
						// Selects the previous row, clamped at 0. Example: deleting row 3 selects
						// row 2, and deleting row 0 selects the new row 0.
						index = Math.Max(0, index -= 1);
						dgvStairs.CurrentCell = dgvStairs.Rows[index].Cells[0];
					}
				}
			}
		}

		/// <summary>
		/// Applies the base checks first, then checks each row. The quantity must parse as a
		/// non-zero UInt16. The discount must parse as a non-negative decimal, and null counts as
		/// 0. Quantities must be unique, at least one must exist, and they must appear in ascending
		/// grid order. Example: 5, 10, 20 passes; 10, 5 fails with Stair_WrongOrder.
		/// </summary>
		public override bool Validate(ref string errorMessage)
		{
			if(!base.Validate(ref errorMessage))
			{
				return false;
			}
			List<UInt16> quantities = new List<UInt16>();
			for(int i = 0; i < dgvStairs.Rows.Count; i++)
			{
				string sQuantity = dgvStairs.Rows[i].Cells[INDEX_QUANTITY].Value as string;
				string sDiscount = dgvStairs.Rows[i].Cells[INDEX_DISCOUNT].Value as string;
				if(String.IsNullOrEmpty(sQuantity))
				{
					if(!String.IsNullOrEmpty(sDiscount))
					{
						errorMessage = Global.Text(GlobalTextID.Stair_Incomplete);
						return false;
					}
				}
				else
				{
					UInt16 quantity = 0;
					try
					{
						quantity = Convert.ToUInt16(sQuantity);
					}
					catch(Exception x)
					{
						errorMessage = String.Format(Global.Text(GlobalTextID.Stair_WrongQuantity), sQuantity);
						return false;
					}
					if(quantity == 0)
					{
						errorMessage = Global.Text(GlobalTextID.Stair_WrongQuantity_Zero);
						return false;
					}
					float discount = 0;
					try
					{
						discount = (float)Convert.ToDecimal(sDiscount);
					}
					catch(Exception x)
					{
						errorMessage = String.Format(Global.Text(GlobalTextID.Stair_WrongDiscount), sDiscount);
						return false;
					}
					if(discount < 0)
					{
						errorMessage = String.Format(Global.Text(GlobalTextID.Stair_WrongDiscount_Negative), sDiscount);
						return false;
					}

					// Rejecting duplicates here makes the order check below effectively demand
					// strictly increasing quantities.
					if(quantities.Contains(quantity))
					{
						errorMessage = String.Format(Global.Text(GlobalTextID.Stair_DuplicateQuantity), quantity);
						return false;
					}
					quantities.Add(quantity);
				}
			}
			if(quantities.Count == 0)
			{
				errorMessage = Global.Text(GlobalTextID.Stair_Empty);
				return false;
			}
			if(quantities.Count > 1)
			{
				for(int i = 1; i < quantities.Count; i++)
				{
					if(quantities[i - 1] > quantities[i])
					{
						errorMessage = Global.Text(GlobalTextID.Stair_WrongOrder);
						return false;
					}
				}
			}

			return true;
		}
	}

	/// <summary>
	/// Adds only a percent label to the discount header. All editing and validation come from
	/// StairCouponCtrl.
	/// </summary>
	public class PercentStairCouponCtrl : StairCouponCtrl
	{
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PercentStairCouponCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoSize = true;
			this.Name = "PercentStairCouponCtrl";
			this.ResumeLayout(false);
		}

		private IContainer components = null;

		public PercentStairCouponCtrl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs after the base load, so it overrides the caption set in the base constructor.
		/// Example: "Discount" becomes "Discount (%)".
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(!Designtime)
			{
				try
				{
					dgvStairs.Columns[INDEX_DISCOUNT].HeaderText = String.Format("{0} ({1})", Global.Text(GlobalTextID.Discount), "%");
				}
				catch(Exception)
				{
				}
			}
		}
	}
}
