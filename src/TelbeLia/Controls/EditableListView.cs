/*
 * A Windows Forms control that shows image thumbnails in a ListView and lays a single TextBox over
 * the selected item so its caption can be edited. AddFolder, AddImages and AddImage scale each
 * picture to the ImageList cell and add the thumbnail and a list item as a pair, so item i uses
 * image i and, when added, record i in m_images. Selecting an item moves the TextBox under it.
 * Pressing Enter or an arrow key in the TextBox goes through PopulateCell, which writes the text
 * to both the item and the FileData.Comment of its record. MoveCell then picks the
 * neighbouring item from ColumnsNumber and ItemsNumber. ItemSize takes effect only if it is set
 * before Load, because Load copies it into the ImageList.
 */
namespace TelbeLia.Controls
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows.Forms;
		using System.IO;
		using TelbeLia;
		using TelbeLia.Objects;

		public class EditableListView : System.Windows.Forms.UserControl
		{
			private System.Windows.Forms.ListView listView1;
			private System.Windows.Forms.TextBox textBox1;
			private System.Windows.Forms.ImageList statesImageList;
			private System.Windows.Forms.ImageList imagesList;
			private System.ComponentModel.IContainer components;
			/// <summary>
			/// Row step that MoveCell uses for Up and Down; nothing here computes it, so the caller
			/// must set it to the grid's real column count.
			/// </summary>
			private int m_numColumns = -1 ;
			/// <summary>
			/// Copied to imagesList.ImageSize on Load and also used as the vertical offset that
			/// places the TextBox below the picture.
			/// </summary>
			private Size m_itemSize = new Size (30, 30);
			/// <summary>
			/// FileData records in the order they were added; PopulateCell looks them up by
			/// ListView item index.
			/// </summary>
			private ArrayList m_images = new ArrayList ();
			/// <summary>
			/// Counts the AddImage calls that added an item, and is the upper
			/// bound MoveCell uses for Right and Down.
			/// </summary>
			private int m_itemsNumber = 0 ; 
			private int MARGIN_X = 8 ; //Margin left 
			private int MARGIN_Y = 8 ; //Margin above 
			private bool m_useFileNamesAsText = true ; 

			public EditableListView()
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();
			}
			/// <summary> 
			/// Clean up any	 resources being used.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if(components != null)
						components.Dispose();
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
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditableListView));
				this.listView1 = new System.Windows.Forms.ListView();
				this.imagesList = new System.Windows.Forms.ImageList(this.components);
				this.statesImageList = new System.Windows.Forms.ImageList(this.components);
				this.textBox1 = new System.Windows.Forms.TextBox();
				this.SuspendLayout();
				// 
				// listView1
				// 
				this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.listView1.LargeImageList = this.imagesList;
				this.listView1.Location = new System.Drawing.Point(0, 0);
				this.listView1.Name = "listView1";
				this.listView1.Size = new System.Drawing.Size(520, 336);
				this.listView1.TabIndex = 0;
				this.listView1.Move += new System.EventHandler(this.listView1_Move);
				this.listView1.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseWheel);
				this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
				// 
				// imagesList
				// 
				this.imagesList.ImageSize = new System.Drawing.Size(30, 30);
				this.imagesList.TransparentColor = System.Drawing.Color.White;
				// 
				// statesImageList
				// 
				this.statesImageList.ImageSize = new System.Drawing.Size(20, 20);
				this.statesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("statesImageList.ImageStream")));
				this.statesImageList.TransparentColor = System.Drawing.Color.Transparent;
				// 
				// textBox1
				// 
				this.textBox1.Location = new System.Drawing.Point(112, 128);
				this.textBox1.Name = "textBox1";
				this.textBox1.TabIndex = 1;
				this.textBox1.Text = "";
				this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
				this.textBox1.Visible = false;
				this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
				// 
				// EditableListView
				// 
				this.Controls.Add(this.textBox1);
				this.Controls.Add(this.listView1);
				this.Name = "EditableListView";
				this.Size = new System.Drawing.Size(520, 336);
				this.Load += new System.EventHandler(this.EditableListView_Load);
				this.ResumeLayout(false);

			}
			#endregion

			
			/// <summary>
			/// Reads and writes the inner list view's size, not this control's own size.
			/// </summary>
			[Bindable( true ),
			Category( "Layout" )]
			public Size MySize {
				get {
					return listView1.Size ;  
				}
				set {
					listView1.Size = value ; 
				}
			}
			
			[Bindable( true ),
			Category( "ListView" ),
			Description( "Column number of the list view. Please calculate according to listview width image width")]
			public int ColumnsNumber {
				get {
					return m_numColumns ; 
				}
				set {
					m_numColumns = value ; 
				}
			}

			/// <summary>
			/// Repaint resets this count before it calls AddImage again for each record.
			/// </summary>
			[Bindable( true ),
			Category( "ListView" ),
			Description( "Column number of the list view. Please calculate according to listview width image width")]
			public int ItemsNumber {
				get {
					return m_itemsNumber ; 
				}
				set {
					m_itemsNumber = value ; 
				}
			}
			
			[Bindable( true ),
			Category( "ListView" ),
			Description( "Single image size.")]
			public Size ItemSize {
				get {
					return m_itemSize ; 
				}
				set {
					m_itemSize = value ; 
				}
			}

			/// <summary>
			/// Replacing the list does not rebuild the view; call Repaint to show the new records.
			/// </summary>
			public ArrayList Images {
				get {
					return m_images ; 
				}
				set {
					m_images = value ; 
				}
			}
			public bool UseFileNamesAsTexts {
				get {
					return m_useFileNamesAsText ; 
				}
				set {
					m_useFileNamesAsText = value ; 
				}
			}

			/// <summary>
			/// Compares the extension case-insensitively with invariant culture, so "A.JPG" gives
			/// true and "a.png" gives false; a file with no extension yields an empty extension and
			/// gives false.
			/// </summary>
			public static bool IsImageFile (string file) {
				string sExt = Path.GetExtension (file ) ; 
				if( string.Compare (sExt, ".jpg", true, System.Globalization.CultureInfo.InvariantCulture)==0 || 
					string.Compare (sExt, ".jpeg", true, System.Globalization.CultureInfo.InvariantCulture)==0 || 
					string.Compare (sExt, ".tif", true, System.Globalization.CultureInfo.InvariantCulture)==0 || 
					string.Compare (sExt, ".tiff", true, System.Globalization.CultureInfo.InvariantCulture)==0)
					return true ; 
				else 
					return false ;
			}

			/// <summary>
			/// Reads only the files at the top level of the folder, not its subfolders; the caption
			/// is the file name without its extension, so "beach.jpg" is captioned "beach".
			/// </summary>
			public 	void AddFolder (String folder) {
				string [] root = Directory.GetFiles (folder);
				for(int i = 0; i < root.Length; i++) {
					string file = root [i];
					if(! IsImageFile (file)) continue ; 
					string text = m_useFileNamesAsText?Path.GetFileNameWithoutExtension (file):"" ; 

					// perform real actions 
					FileData data = new FileData () ; 
					data.Folder = Path.GetDirectoryName (file) ; 
					data.Name = Path.GetFileName (file) ; 
					data.Comment = text ; 
					AddImage (data, true) ; 
				}
			}

			/// <summary>
			/// Every entry must be a FileData or the cast throws; entries are filtered by the
			/// extension of Name alone.
			/// </summary>
			public void AddImages (ArrayList images) {
				for(int i = 0; i < images.Count; i++) {
					FileData data = (FileData) images [i] ; 
					string file = data.Name ; 
					if(! IsImageFile (file)) continue ; 
					AddImage (data, true) ; 
				}
			}
			/// <summary>
			/// Repaint passes addToImages as false so that records already in m_images are not
			/// added a second time.
			/// </summary>
			public  void AddImage (FileData data, bool addToImages) {
				string file = data.Folder + CrossPlatform.OsUtils.DirSepStr + data.Name ; 
				string text = data.Comment ; 
				if(! File.Exists (file)) return ; 
				int width = imagesList.ImageSize.Width ; 
				int height = imagesList.ImageSize.Height ;
				Image image=null;  
				FileStream fileS=null; 
				Image img=null; 
				try {
					 fileS = File.Open(file,FileMode.Open,FileAccess.Read,FileShare.Read);//open an image file
					 img = Image.FromStream(fileS);
					// Fits the picture inside the cell and keeps its aspect ratio: for a 30x30
					// cell, a 600x400 image has ratio 0.667 < 1, so height becomes
					// (int)(0.667*30+0.5) = 20 and width stays 30; a 400x600 image gets width 20
					// and height 30.
					if ((double)img.Height / img.Width < (double)height / width)
						height = (int) ( (double) ((double)img.Height / img.Width * width  + 0.5 ) ) ;
					else
						width = (int) ( (double) ((double)img.Width / img.Height * height + 0.5 ) ) ; 
					try {
						image=img.GetThumbnailImage(imagesList.ImageSize.Width,imagesList.ImageSize.Height,null,(IntPtr)0);//make image thumbline
					} catch (Exception e) {
						Console.WriteLine (e.Message) ; 
						// A failed thumbnail leaves no item and no record.
						img.Dispose () ; 
						fileS.Close () ; 
						return ; 
					}
				} catch (Exception e) {
					Console.WriteLine ("ListView: cannot load image:" + e.Message) ; 
					if(img!=null) img.Dispose () ; 
					if(fileS!=null) fileS.Close () ; 
					return ; 
				}  
				// Redraws the full image into the thumbnail over a white fill, offset by half the
				// unused cell space on each axis.
				Graphics thumbImg=Graphics.FromImage(image);//make From Image
				Pen	mypen=new Pen(System.Drawing.Color.Black);//define	pen	
     
				SolidBrush blackbrush=new SolidBrush(System.Drawing.Color.White);
				thumbImg.FillRectangle (blackbrush,0,0,imagesList.ImageSize.Width,imagesList.ImageSize.Height) ; //draw	rectangle
				thumbImg.DrawImage (img, new Rectangle((imagesList.ImageSize.Width - width)/2 , (imagesList.ImageSize.Height - height)/2, width, height)) ; 
				img.Dispose () ; 
				fileS.Close () ; 

				imagesList.Images.Add(image);
				// The thumbnail was just appended, so Count - 1 is its index; this holds only
				// while images and items are always added in pairs.
				int imageIndex = imagesList.Images.Count - 1 ; 
				// When UseFileNamesAsTexts is false, the caption is blanked even if the record
				// already has a Comment.
				if(! UseFileNamesAsTexts) text = "" ; 
				ListViewItem item = new ListViewItem (text, imageIndex);
				item.Tag = data ; 
				listView1.Items.Add (item) ; 
				m_itemsNumber++ ; 
				// Reached only on success, so m_images holds just the records that got a list
				// item.
				if(addToImages) m_images.Add (data) ; 
			}
			/// <summary>
			/// Scans the items in order and returns the first one whose ItemOnly bounds contain the
			/// point; when nothing is hit, r is left as a 10x10 rectangle and false is returned.
			/// </summary>
			private bool RetrieveCellBounds (int x, int y, ref ListViewItem rowItem, ref  int index, ref Rectangle r) {
				r = new Rectangle (0, 0, 10, 10) ;
				Point p = new Point (x, y);
				for(int row=0;row<listView1.Items.Count;row++)
				{
					rowItem = listView1.Items [row] ; 	
					//retrieve the bounding box of item text
					Rectangle image = rowItem.GetBounds (ItemBoundsPortion.ItemOnly) ;

					if(image.Contains(p))
					{
						index = row ; 
						r = image ; 
						return true;
					}
				}// close cell enumeration
				return false;
			}
	
			/// <summary>
			/// Hides and clears the TextBox when the point misses every item; otherwise places it
			/// under the hit item.
			/// </summary>
			private void PerformCellMove(int x, int y)
			{
				ListViewItem rowItem = null ; 
				int index = 0 ; 
				Rectangle r = new Rectangle ();
				if(! RetrieveCellBounds (x, y, ref rowItem, ref index, ref r))
				{
					textBox1.Text = "" ; // clear
					textBox1.Visible = false ; 
					return ;
				}

				int left = r.X + MARGIN_X + listView1.Location.X;
				// Converts from list coordinates to control coordinates and drops below the
				// picture: an item at (10,4) with ItemSize 30x30 and the list at (0,0) gives left
				// 18 and top 42.
				int top = r.Y + m_itemSize.Height + listView1.Location.Y + MARGIN_Y; 
				textBox1.SetBounds (left, top , r.Width, 16);

				if(rowItem!=null)
				{
					ListViewItem.ListViewSubItem cellItem = rowItem.SubItems[0];
					textBox1.Text = rowItem.Text ; 
					textBox1.BackColor = rowItem.BackColor ; 
					textBox1.ForeColor = rowItem.ForeColor ; 
					textBox1.Focus () ; 
					textBox1.Visible = true ; 
					textBox1.Width = ItemSize.Width;
				}
			}

			/// <summary>
			/// Sums the widths of the columns before col; with widths 50 and 80, col 2 returns 130.
			/// </summary>
			private int GetLeftPosition (int col) {
				int left = 0;
				for(int i = 0; i < col; i++) {
					// Find the width of the column, do not use .Bounds which is unreliable when changed
					left += listView1.Columns[i].Width ; 
				}
				return left;
			}

			/// <summary>
			/// Same placement as PerformCellMove, but taken from the item's Bounds by index; called
			/// on every selection change.
			/// </summary>
			private void PerformCellMoveByIndex (int index)
			{
				ListViewItem rowItem = listView1.Items [index] ; 
				Rectangle r = listView1.Items[index].Bounds ; 

				int left = r.X + MARGIN_X + listView1.Location.X;
				int top = r.Y + m_itemSize.Height + listView1.Location.Y + MARGIN_Y; 
				textBox1.SetBounds (left, top , r.Width, 16);

				if(rowItem!=null)
				{
					ListViewItem.ListViewSubItem cellItem = rowItem.SubItems[0];
					textBox1.Text = rowItem.Text ; 
					textBox1.BackColor = rowItem.BackColor ; 
					textBox1.ForeColor = rowItem.ForeColor ; 
					textBox1.Visible = true ; 
					textBox1.Focus () ; 
				}
				Debug.WriteLine ("PerformCellMoveByIndex: textBox1 focus " + textBox1.Focused.ToString () + " listView1 focus: "+listView1.Focused.ToString() + "\n" ) ; 

			}
			/// <summary>
			/// Writes to the record stored with the item; then returns
			/// focus to the list and hides the editor.
			/// </summary>
			private void PopulateCell (int index)
			{
				ListViewItem rowItem2 = listView1.Items [index] ; 
				{
					rowItem2.Text = textBox1.Text ; 
					FileData data = (FileData) rowItem2.Tag ;
					data.Comment = textBox1.Text ; 
					listView1.Focus ();
					Debug.WriteLine ("PopulateCell: textBox1 focus " + textBox1.Focused.ToString () + " listView1 focus: "+listView1.Focused.ToString() + "\n" ) ; 
				}
				textBox1.Visible = false ; 
			}
			/// <summary>
			/// Selects item 0 when nothing is selected. Keys are matched by their KeyData text, so
			/// a key with a modifier, such as "Left, Shift", falls to default and nothing is saved.
			/// </summary>
			private void MoveCell (System.Windows.Forms.KeyEventArgs result)
			{
				if(listView1.SelectedItems.Count == 0) {
					listView1.Items[0].Selected = true;
				}
				int curCellIndex = listView1.SelectedItems[0].Index;

				string s = result.KeyData.ToString()  ; 
				int newIndex = 0 ; 
				switch (s) {
					case "Left":
						if(curCellIndex - 1 < 0) return ; 
						newIndex = curCellIndex - 1;
						break;
					case "Right":
						if(curCellIndex + 1 >= ItemsNumber ) return ; 
						newIndex = curCellIndex + 1 ; 
						break;
					case "Up":
						// With ColumnsNumber 4 and ItemsNumber 10, from index 7 Up goes to 3,
						// while Down gives 11 >= 10 and returns.
						if(curCellIndex - ColumnsNumber  < 0) return ; 
						newIndex = curCellIndex - ColumnsNumber;
						break;
					case "Down":
						if(curCellIndex + ColumnsNumber >= ItemsNumber ) return ; 
						newIndex = curCellIndex + ColumnsNumber;
						break;
					default:
						return;
				}
				// Saves the current caption before the selection changes; selecting the new item
				// raises SelectedIndexChanged, which moves the TextBox to it.
				PopulateCell (listView1.SelectedItems [0].Index) ; 
				listView1.SelectedItems.Clear () ; 
				listView1.Items [newIndex].Selected = true ; 
				// Focuses the list and then the TextBox, so that keystrokes end up in the TextBox.
				listView1.Focus () ; //focus for keypress
				textBox1.Focus () ; 

				Debug.WriteLine ("MoveCell: textBox1 focus " + textBox1.Focused.ToString () + " listView1 focus: "+listView1.Focused.ToString() + "\n" ) ; 

			}
			/// <summary>
			/// Rebuilds the thumbnails and items from m_images in order, which restores the index
			/// alignment among the three.
			/// </summary>
			public void Repaint () {
				imagesList.Images.Clear () ; 
				listView1.Items.Clear () ; 
				m_itemsNumber = 0 ; 
				for(int i = 0; i < m_images.Count; i++) {
					FileData data = (FileData) m_images [i] ; 
					AddImage (data, false) ; 
				}
			}

			#region Events handlerss

			private void EditableListView_Load(object sender, System.EventArgs e)
			{
				imagesList.ImageSize = ItemSize ; 
				listView1.StateImageList = statesImageList;
			}

			private void listView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
			{
				PerformCellMove (e.X, e.Y);
			}

			private void textBox1_Focus (object sender, System.EventArgs e)
			{
				textBox1.SelectAll () ; 
			}

			/// <summary>
			/// The TextBox was placed in fixed control coordinates, so it is hidden when the list
			/// moves.
			/// </summary>
			private void listView1_Move(object sender, System.EventArgs e)
			{
				textBox1.Visible = false;
			}

			/// <summary>
			/// Scrolling changes where items are drawn, so the editor is cleared and hidden rather
			/// than left at a stale position.
			/// </summary>
			private void listView1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
			{
				textBox1.Text = "" ; 
				textBox1.Visible = false ; 

			}

			private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
			{
				// The event also fires when the old item is deselected and nothing is selected
				// yet; that case is ignored.
				if(listView1.SelectedItems.Count==0) return ; 
				listView1.EnsureVisible (listView1.SelectedItems [0].Index) ; 

				listView1.Focus () ; 
				this.Refresh () ; 
				PerformCellMoveByIndex (listView1.SelectedItems[0].Index);
				
				Debug.WriteLine ("List view selected indices:" ) ; 
				for(int i = 0; i < listView1.SelectedIndices.Count; i++) {
					Debug.WriteLine (" , " + listView1.SelectedIndices [i].ToString()) ; 
				}

			}

			/// <summary>
			/// Enter saves the caption and then reaches MoveCell, which returns for Enter; arrow
			/// keys are saved inside MoveCell, and other keys only edit the text.
			/// </summary>
			private void textBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
			{
				string s = e.KeyData.ToString()  ; 
				if(s == "Enter") {
					PopulateCell (listView1.SelectedItems [0].Index) ; 
				}
				MoveCell (e) ; 
			}
			#endregion 
		}// class EditableListView


}
