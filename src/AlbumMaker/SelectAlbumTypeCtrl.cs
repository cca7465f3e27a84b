/*
 * Shows a category combo box, a list of album types, a details panel and an optional cover picker,
 * and reports the user's choice through events. OnLoad filters CommonData.PhysAlbums into
 * m_physAlbums and builds the category list. Choosing a category rebuilds the album type list from
 * m_physAlbums. Selecting an album type reads its template set, fills the preview, size, page and
 * price labels, rebuilds the cover choices and then raises SelectAlbumType; committing a cover
 * updates CoverData and raises SelectAlbumCover. CommonData must be assigned before the control
 * loads, because OnLoad does nothing without it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Win32;
using TelbeLia.Utilities;
using static TelbeLia.Utilities.Win32Api;
using TelbeLia.Controls;
using TelbeLia.Objects;
using AlbumMaker.Utils;
using TelbeLia.Files;
using System.Globalization;

namespace AlbumMaker
{
   /// <summary>
   /// SelectAlbumTypeCtrl - selects album type (and cover if enabled)
   /// </summary>
   public class SelectAlbumTypeCtrl : UserControl
   {
      #region Control events ...

      // Double click event
      public event EventHandler DoubleClick;

      // Template set selected event handler
      public delegate void SelectAlbumTypeHandler(object sender, TemplateFileAlbumType templateFileAlbumType, FileTemplateSet fileTemplateSet);
      /// <summary>
      /// Raised only after the selected album type's template set was read successfully; the
      /// handler receives the same objects that TemplateFileAlbumType and FileTemplateSet return
      /// afterwards.
      /// </summary>
      public event SelectAlbumTypeHandler SelectAlbumType;

      // Album cover selected event handler
      public delegate void SelectAlbumCoverHandler(object sender, object coverData);
      /// <summary>
      /// Raised with the chosen cover's data when a cover is committed, and with null when the
      /// shown album type offers no cover choices at all.
      /// </summary>
      public event SelectAlbumCoverHandler SelectAlbumCover;
      #endregion

      #region Private data members ...

      // Right to left layout window styles
      private const int WS_EX_LAYOUTRTL = 0x400000;
      /// <summary>
      /// Extended window styles OR-ed into CreateParams for right-to-left texts: the first mirrors
      /// this window's layout, the second keeps child windows from inheriting that mirroring.
      /// </summary>
      private const int WS_EX_NOINHERITLAYOUT = 0x100000;

      // To enable selection of album cover
      private bool m_allowSelectAlbumCover = true;

      // Foreground color
      private Color m_foreColor = Color.Empty;

      // Common data
      private CommonData m_commonData = null;

      // Existing orders (needed for sample albums cove)
      private ArrayList m_existingOrders = new ArrayList();

      // Selected album type
      private TemplateFileAlbumType m_templateFileAlbumType = null;

      // All albums (= category ALL)
      private List<TemplateFileAlbumType> m_physAlbums = new List<TemplateFileAlbumType>();

      // Selected file template set
      private FileTemplateSet m_fileTemplateSet = null;

      // reorder album
      protected bool m_reorderAlbum = false;

      // Default image
      private System.Drawing.Image m_defaultAlbumImage = null;

      // Selected cover (album cover or template or null for album with softcover)
      private object m_coverData = null;

      // Selected category
      private string m_category = String.Empty;

      // Picture box border pen
      private Pen m_borderPen = new Pen(Color.FromKnownColor(KnownColor.GradientInactiveCaption));

      #endregion


      #region General ...

      public SelectAlbumTypeCtrl()
      {
         InitializeComponent();

         // Global is checked for null before RightToLeft is read. Only the two link labels get
         // right-to-left text here; the mirroring of the whole control is applied in CreateParams.
         if (ApplicationTexts.Global != null && ApplicationTexts.Global.RightToLeft)
         {
            lblMore.RightToLeft = RightToLeft.Yes;
            lblPriceList.RightToLeft = RightToLeft.Yes;
         }

         // Double click event
         lboxAlbumTypes.DoubleClick += new EventHandler(lboxAlbumTypes_DoubleClick);
         // Load default image
         if (m_commonData != null)
            m_defaultAlbumImage = SelectAlbumTypeCtrl.CreateImage(Path.Combine(m_commonData.ResourcesFolder, "DefaultAlbum.jpg"));
      }

      /// <summary>
      /// Loads image from file
      /// </summary>
      /// <param name="filePath">File path</param>
      /// <returns>Image or null</returns>
      protected static Bitmap CreateImage(string filePath)
      {
         // Returns a new Bitmap copied from the file, or null when the file does not exist, cannot
         // be decoded or does not load as a Bitmap. Load errors are written only to debug output
         // and are not rethrown.
         Bitmap image = null;
         if (File.Exists(filePath))
         {
            FileStream stream = null;
            try
            {
               try
               {
                  // GDI+ needs the source stream to stay open for as long as an image loaded with
                  // FromStream is used. Copying into a new Bitmap lets the loaded image and the
                  // stream be released, while the caller still gets an independent image.
                  // FileShare.Read lets other readers open the file at the same time.
                  using (Image loaded = Image.FromStream(stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                     if (loaded is Bitmap)
                        image = new Bitmap(loaded);
               }
               catch (Exception ex)
               {
                  Debug.WriteLine(ex.Message);
               }
            }
            finally
            {
               if (stream != null)
               {
                  stream.Close();
                  stream.Dispose();
               }
            }
         }
         return image;
      }

      // Double click event
      void lboxAlbumTypes_DoubleClick(object sender, EventArgs e)
      {
         // Forwards the double click only when a subscriber exists, exactly one item is selected
         // and the mouse is inside that item's rectangle. A double click on the empty area below
         // the items is therefore ignored.
         if (DoubleClick != null)
            if (lboxAlbumTypes.SelectedIndices.Count == 1)
               if (lboxAlbumTypes.GetItemRectangle(lboxAlbumTypes.SelectedIndices[0]).Contains(lboxAlbumTypes.PointToClient(Control.MousePosition)))
                  DoubleClick(this, e);
      }

      /// <summary>
      /// Modify control recursively
      /// </summary>
      /// <param name="control">Control</param>
      /// <param name="propertyName">Property name</param>
      /// <param name="value">Value</param>
      public void SetPropertyRecursive(Control control, string propertyName, object value)
      {
         // Modify all children in place
         foreach (Control child in control.Controls)
            SetPropertyRecursive(child, propertyName, value);

         // Now modify self
         try
         {
            // Children are updated before the control itself. The property is looked up by exact
            // name on each control's runtime type, so controls without it are skipped. Any
            // exception from the setter, for example from a value of the wrong type, is swallowed,
            // and the walk continues.
            PropertyInfo propertyInfo = null;
            if ((propertyInfo = control.GetType().GetProperty(propertyName)) != null)
               propertyInfo.SetValue(control, value, null);
         }
         catch
         {
         }
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets or sets common data
      /// </summary>
      public CommonData CommonData
      {
         get { return m_commonData; }
         set { m_commonData = value; }
      }

      /// <summary>
      /// Gets or sets reorder album
      /// </summary>
      public bool ReorderAlbum
      {
         // Read by BuildAlbumTypeView. When true, only album types that pass CanReorderAlbum are
         // listed. Changing the value does not rebuild the list.
         get { return m_reorderAlbum; }
         set { m_reorderAlbum = value; }
      }      
      
      /// <summary>
      /// Gets selected cover data
      /// </summary>
      public object CoverData
      {
         // Reset to null at the start of each cover rebuild. Set again from the first cover item,
         // or left null when the album type has no covers.
         get { return m_coverData; }
      }

      /// <summary>
      /// Geta selected album type
      /// </summary>
      public TemplateFileAlbumType TemplateFileAlbumType
      {
         // Set from the selected list item before its template set is read, and set back to null
         // if that read fails.
         get { return m_templateFileAlbumType; }
      }

      /// <summary>
      /// Gets selected file template set
      /// </summary>
      public FileTemplateSet FileTemplateSet
      {
         // A new FileTemplateSet is created on every album type selection, and
         // BuildAlbumTypeCoversView searches it for editable covers.
         get { return m_fileTemplateSet; }
      }

      /// <summary>
      /// Gets or sets select album cover
      /// </summary>
      public bool AllowSelectAlbumCover
      {
         get { return m_allowSelectAlbumCover; }
         // Checked on each album type selection. When false, the cover combo and cover picture are
         // hidden and the cover list is not rebuilt, so no SelectAlbumCover event comes from that
         // selection.
         set { m_allowSelectAlbumCover = value; }
      }
      

      #endregion

      #region Strings ...

      /// <summary>
      /// Gets string General
      /// </summary>
      public static string GENERAL { get { return ApplicationTexts.Global.Text(542); } }

      /// <summary>
      /// Gets string ALL
      /// </summary>
      public static string ALL { get { return ApplicationTexts.Global.Text( 102); } }

      /// <summary>
      /// Gets or sets sample albums
      /// </summary>
      public ArrayList ExistingOrders
      {
         // When this is set to null, GetSampleAlbumsTypes reads the orders from disk on first use
         // and stores the new list here.
         get { return m_existingOrders; }
         set { m_existingOrders = value; }
      }
      #endregion

      #region View

      /// <summary>
      /// Collects categories from CommonData.PhysAlbums, using the same ValidatePhysicalAlbum check
      /// that OnLoad applies. GENERAL is sorted first and the rest follow in case-insensitive
      /// order, with ALL inserted at the top; for example Travel, General, Baby becomes ALL,
      /// General, Baby, Travel. With one real category the combo holds two items and is disabled.
      /// With no valid albums it holds only ALL.
      /// </summary>
      void BuildCmbAlbumCatigory()
      {
         // Build category list
         List<string> categories = new List<string>();
         // Here only a null or empty category maps to GENERAL. The GENERAL filter in
         // BuildAlbumTypeView also accepts whitespace-only categories.
         string category = String.Empty;
         bool toAdd = false;
         foreach (TemplateFileAlbumType templateFileAlbumType in m_commonData.PhysAlbums)
         {
            // Check whether valid
            if (!GeneralUtils.ValidatePhysicalAlbum(templateFileAlbumType.AlbumTypeData, m_commonData))
               continue;

            // Determine category
            category = String.IsNullOrEmpty(templateFileAlbumType.AlbumTypeData.Category) ? GENERAL : templateFileAlbumType.AlbumTypeData.Category;

            // Add if not exist in the categories list
            if (!(toAdd = (categories.Count == 0))) // First time
            {
               // Linear, case-insensitive search of the categories found so far. toAdd stays true
               // only if nothing matches, so after "Wedding" a later "wedding" is not added, and
               // the first spelling is kept.
               int i = 0;
               for (; i < categories.Count; i++)
               {
                  if (String.Compare(category, categories[i], true, CultureInfo.InvariantCulture) == 0)
                     break;
               }
               toAdd = (i == categories.Count);
            }
            if (toAdd)
               categories.Add(category);
         }
         // Sort result
         categories.Sort(delegate(string x, string y)
         {
            // First category is first
            if (String.Compare(x, GENERAL, true, CultureInfo.InvariantCulture) == 0)
               return String.Compare(y, GENERAL, true, CultureInfo.InvariantCulture) == 0 ? 0 : -1;
            else if (String.Compare(y, GENERAL, true, CultureInfo.InvariantCulture) == 0)
               return String.Compare(x, GENERAL, true, CultureInfo.InvariantCulture) == 0 ? 0 : 1;
            else
               return String.Compare(x, y, true, CultureInfo.InvariantCulture);
         });
         // Add ALL
         categories.Insert(0, SelectAlbumTypeCtrl.ALL);
         // Build combo box
         cmbAlbumCategory.Items.AddRange(categories.ToArray());
         // Default
         cmbAlbumCategory.SelectedIndex = 0;
         // Disable if there is a single category besides ALL
         if (cmbAlbumCategory.Items.Count == 2)
            cmbAlbumCategory.Enabled = false;
         // Show albums of selected category
         OnCmbAlbumCategorySelectionChangeCommitted();

         // Each call appends the categories again and adds another subscription, so the method
         // runs once, from OnLoad, after the initial list has been built.
         cmbAlbumCategory.SelectionChangeCommitted += new EventHandler(cmbAlbumCategory_SelectionChangeCommitted);
      }

      void cmbAlbumCategory_SelectionChangeCommitted(object sender, EventArgs e)
      {
         OnCmbAlbumCategorySelectionChangeCommitted();
      }

      /// <summary>
      /// Rebuilds the album list only when the selected category differs, ignoring case, from
      /// m_category; m_category is updated in the same expression. Reselecting the current category
      /// keeps the list and returns true. A null or non-string selection, or a category with no
      /// matching album types, clears the list and returns false.
      /// </summary>
      private bool OnCmbAlbumCategorySelectionChangeCommitted()
      {
         bool ok = false;
         // Build album types view
         if ((ok = (cmbAlbumCategory.SelectedItem != null)))
            if ((ok = cmbAlbumCategory.SelectedItem is String))
               if (String.Compare(m_category, (String)cmbAlbumCategory.SelectedItem, true, CultureInfo.InvariantCulture) != 0)
                  // Do if different
                  ok = BuildAlbumTypeView(m_category = (String)cmbAlbumCategory.SelectedItem);
               else 
                  ok = true;
                  
         if (!ok)
            ClearAlbumTypesList();
         
         return ok;
      }

      /// <summary>
      /// With no current album, or no album type on it, every type is allowed. Otherwise a type is
      /// allowed only if product type, binding method, editable cover, editable inside cover and
      /// right-to-left direction all equal those of the current album's type.
      /// </summary>
      protected bool CanReorderAlbum(AlbumTypeData albumTypeData)
      {
         if (m_commonData.AlbumData == null)
            return true;
         else if (m_commonData.AlbumData.AlbumTypeData == null)
            return true;
         else
         {
            int pages = m_commonData.AlbumOrderData.CalcMiddlePagesNumber( m_commonData.AlbumData.AlbumTypeData);
            if (m_commonData.AlbumData.AlbumTypeData.AlbumProductType == albumTypeData.AlbumProductType
               && m_commonData.AlbumData.AlbumTypeData.BindingMethod == albumTypeData.BindingMethod
               && m_commonData.AlbumData.AlbumTypeData.EditableCover == albumTypeData.EditableCover
               && m_commonData.AlbumData.AlbumTypeData.EditableInsideCover == albumTypeData.EditableInsideCover
               && m_commonData.AlbumData.AlbumTypeData.RightToLeft == albumTypeData.RightToLeft
               )
                  return true;
            else
                  return false;
         }
      }

      // Clears album types list and releases preview images
      private void ClearAlbumTypesList()
      {
         // The preview box is emptied first so that it no longer references an image that is about
         // to be disposed. Each item's own preview is then disposed before the items are removed.
         pboxAlbumTypePreview.Image = null;
         foreach (object item in lboxAlbumTypes.Items)
            if (item is AlbumTypesListItem && (item as AlbumTypesListItem).Preview != null)
               (item as AlbumTypesListItem).Preview.Dispose();
         lboxAlbumTypes.Items.Clear();
      }

      /// <summary>
      /// Builds album types view
      /// </summary>
      /// <returns>true if success</returns>
      private bool BuildAlbumTypeView(String category)
      {
         // The selected TemplateFileAlbumType is saved before the list is cleared, so that after
         // refiltering the same object, matched by reference, can be selected again.
         TemplateFileAlbumType selected = null;

         // Get current selected
         if (lboxAlbumTypes.SelectedItems.Count > 0)
            if (lboxAlbumTypes.SelectedItems[0] is AlbumTypesListItem)
               selected = (lboxAlbumTypes.SelectedItems[0] as AlbumTypesListItem).TemplateFileAlbumType;                  

         // Clear view
         ClearAlbumTypesList();

         // Fill values
         bool ok = false;
         // Category filter: ALL accepts every album; GENERAL accepts a null, empty or
         // whitespace-only category; any other name needs a case-insensitive equal category. Each
         // added item loads its preview image from disk, and that image is disposed by the next
         // ClearAlbumTypesList.
         foreach (TemplateFileAlbumType templateFileAlbumType in m_physAlbums)
         {
            // Filter by category
            if (String.Compare(ALL, category, true, CultureInfo.InvariantCulture) == 0)
               ok = true;
            else if (String.Compare(GENERAL, category, true, CultureInfo.InvariantCulture) == 0)
               ok = templateFileAlbumType.AlbumTypeData.Category == null || String.IsNullOrEmpty(templateFileAlbumType.AlbumTypeData.Category.Trim());
            else
               ok = String.Compare(templateFileAlbumType.AlbumTypeData.Category, category, true, CultureInfo.InvariantCulture) == 0;

            // Filter by constraints if album type reoreder
            if (ok)
               if (m_reorderAlbum)
                  ok = CanReorderAlbum(templateFileAlbumType.AlbumTypeData);

            // Add if needed
            if (ok)
               lboxAlbumTypes.Items.Add(new AlbumTypesListItem(templateFileAlbumType, m_commonData));
         }
         int index;
         if (lboxAlbumTypes.Items.Count > 0)
         {
            index = 0;
            if (selected != null)
               for (int i = 0; i < lboxAlbumTypes.Items.Count; i++)
                  if (lboxAlbumTypes.Items[i] is AlbumTypesListItem)
                     if (Object.ReferenceEquals(selected, (lboxAlbumTypes.Items[i] as AlbumTypesListItem).TemplateFileAlbumType))
                     {
                        index = i;
                        break;
                     }
            // The index is 0 unless the previously selected album type is listed again. For
            // example, switching from ALL to a category that contains the selected album keeps
            // that album selected.
            lboxAlbumTypes.SelectedIndex = index;

            // Refreshes the details panel and the covers, and raises the notification, for the
            // item now selected.
            OnLboxAlbumTypesSelectedIndexChanged();
         }
         // An empty result returns false, and the caller then clears the list.
         return lboxAlbumTypes.Items.Count > 0;
      }

      /// <summary>
      /// Dimensions are taken as centimetres and divided by 2.54 for inches. Spread binding halves
      /// the width, so a spread 60x30 type shows "30x30" in cm, or "11.81x11.81" in inches after
      /// rounding to two decimals.
      /// </summary>
      private void BuildAlbumTypePropertiesText(TemplateFileAlbumType templateFileAlbumType)
      {
         // Size
         double width = templateFileAlbumType.AlbumTypeData.BindingMethod == BindingMethodTypes.Spread ? templateFileAlbumType.AlbumTypeData.Width / 2.0 : templateFileAlbumType.AlbumTypeData.Width;
         double height = templateFileAlbumType.AlbumTypeData.Height;
         if (m_commonData.ConfigData.Unit == UnitTypes.Inch)
         {
            width = width / 2.54;
            height = height / 2.54;
         }
         // One text id is used for Cm and the other for every other unit.
         string unitString = ApplicationTexts.Global.Text(m_commonData.ConfigData.Unit == UnitTypes.Cm ? 80 : 81);
         lblAlbumSize.Text = Math.Round(width, 2) + "x" + Math.Round(height, 2) + " " + unitString;
         lblAlbumPages.Text = templateFileAlbumType.AlbumTypeData.MinPageCount.ToString() + " - " + templateFileAlbumType.AlbumTypeData.MaxPageCount.ToString();
         // Prices are looked up by the name of the album type held in m_templateFileAlbumType and
         // by the customer number. A null result, or HidePrice, hides every price value and page
         // label below.
         AlbumPriceData albumPriceData = OrderPriceData.GetAlbumPriceData(m_commonData.Prices, m_templateFileAlbumType.AlbumTypeData.Name, m_commonData.CustomerData.Number);
         bool showPrices = (!CommonData.LocalConfig.HidePrice && albumPriceData != null);
         lblBasicPrice.Visible = lblAdditionalPrice.Visible = lblBasicPricePages.Visible = lblAdditionalPricePages.Visible = lblAddPricePage.Visible = lblBasicPricePage.Visible = showPrices;
         if (showPrices)
         {

            lblBasicPrice.Text = m_commonData.GetPriceWithCurrency(albumPriceData.BasicPrice) + " " + ApplicationTexts.Global.Text( 10532);
            lblAdditionalPrice.Text = m_commonData.GetPriceWithCurrency(albumPriceData.AddPrice);
            if (albumPriceData.AddPrice > 0)
               lblAdditionalPrice.Text += " " + ApplicationTexts.Global.Text( 10532);
            lblBasicPricePages.Text = albumPriceData.BasicPageCount.ToString();
            lblAdditionalPricePages.Text = albumPriceData.AddPageCount.ToString();
            // Even when prices are shown, the additional price row stays hidden when AddPrice is 0
            // or less. The trailing text after the additional price is appended under the same
            // condition.
            lblAdditionalPrice.Visible = lblAdditionalPricePages.Visible = lblAddPricePage.Visible = albumPriceData.AddPrice > 0;
         }
         // With prices hidden, the description moves up to the basic price row to take the empty
         // space.
         if (CommonData.LocalConfig.HidePrice)
            txtDescription.Top = lblBasicPrice.Top;
         // Setting Text raises txtDescription_TextChanged, which decides whether scroll bars are
         // needed for the new description.
         txtDescription.Text = templateFileAlbumType.AlbumTypeData.Description.Trim();
      }

      /// <summary>
      /// Builds album types view
      /// </summary>
      /// <returns>true if success</returns>
      private void BuildAlbumTypePropertiesView(TemplateFileAlbumType templateFileAlbumType, Image preveiew)
      {
         lblSelectedAlbumTypeName.Text = templateFileAlbumType.AlbumTypeData.Name;
         // The preview belongs to the list item and is only referenced here. The default image is
         // shown when the item has none.
         pboxAlbumTypePreview.Image = preveiew == null ? m_defaultAlbumImage : preveiew;
         // Properties
         BuildAlbumTypePropertiesText(templateFileAlbumType);
      }
      /// <summary>
      /// Builds album types cover view
      /// </summary>
      /// <param name="templateFileAlbumType">Album type</param>
      private void BuildAlbumTypeCoversView(TemplateFileAlbumType templateFileAlbumType)
      {
         // Clear
         m_coverData = null;
         // The combo is cleared and m_coverData reset before rebuilding, so a type without covers
         // never keeps the previous type's selection.
         cmbAlbumCover.Items.Clear();

         // Editable cover types offer spread covers and spiral cover templates found in
         // m_fileTemplateSet, which must be read before this call. A single match gets -1 as the
         // last argument. Several matches get Items.Count + 1, the 1-based combo position: two
         // spread covers get 1 and 2, then three spiral covers get 3, 4 and 5.
         if (templateFileAlbumType.AlbumTypeData.EditableCover)
         {
            // Add editable front cover
            ArrayList spreadCoversFilePaths = new ArrayList();
            if (GeneralUtils.FindMatchingSpreadCovers(m_fileTemplateSet.TemplateSet, m_commonData.ConfigData.TemplateSetFolder, -1, spreadCoversFilePaths, false, templateFileAlbumType.AlbumTypeData))
               if (spreadCoversFilePaths.Count == 1)
                  cmbAlbumCover.Items.Add(new CmbAlbumCoversItem(templateFileAlbumType, m_commonData, Path.GetFileName((string)spreadCoversFilePaths[0]), (string)spreadCoversFilePaths[0], -1));
               else foreach (object item in spreadCoversFilePaths)
                  {
                     String filePath = (String)item;
                     cmbAlbumCover.Items.Add(new CmbAlbumCoversItem(templateFileAlbumType, m_commonData, Path.GetFileName(filePath), filePath, cmbAlbumCover.Items.Count + 1));
                  }
            // Add editable hard cover
            ArrayList spiralCoversFilePaths = new ArrayList();
            if (GeneralUtils.FindMatchingTemplates(m_fileTemplateSet.TemplateSet, m_commonData.ConfigData.TemplateSetFolder, -1, AlbumPageType.SpiralCover,
               spiralCoversFilePaths, false, true))
               if (spiralCoversFilePaths.Count == 1)
                  cmbAlbumCover.Items.Add(new CmbAlbumCoversItem(templateFileAlbumType, m_commonData, Path.GetFileName((string)spiralCoversFilePaths[0]), (string)spiralCoversFilePaths[0], -1));
               else foreach (object item in spiralCoversFilePaths)
                  {
                     String filePath = (String)item;
                     cmbAlbumCover.Items.Add(new CmbAlbumCoversItem(templateFileAlbumType, m_commonData, Path.GetFileName(filePath), filePath, cmbAlbumCover.Items.Count + 1));
                  }
         }
         // Add covers
         foreach (AlbumCoverData albumCoverData in templateFileAlbumType.AlbumTypeData.AlbumCovers)
            cmbAlbumCover.Items.Add(new CmbAlbumCoversItem(templateFileAlbumType, m_commonData, String.Format("{0}: {1}, {2}", ApplicationTexts.Global.Text( 530),albumCoverData.Material, albumCoverData.Color), albumCoverData));
         
         // Enabled\visible?
         bool hasCovers;
         // With at least one cover, the first is selected and committed, which sets m_coverData
         // and raises SelectAlbumCover. With none, SelectAlbumCover is raised with the null
         // m_coverData.
         pboxCover.Enabled = cmbAlbumCover.Enabled = hasCovers = cmbAlbumCover.Items.Count > 0;
         if (hasCovers)
         {
            cmbAlbumCover.SelectedIndex = 0;
            OnCmbAlbumCoverSelectionChangeCommitted();
         }
         else
         {
            // Notify
            if (SelectAlbumCover != null)
               SelectAlbumCover(this, m_coverData);            
         }

         cmbAlbumCover.Visible = cmbAlbumCover.Items.Count > 0;
         // These final settings override the Enabled value set above. The combo is shown when any
         // cover exists but is enabled only with two or more, so a single cover is visible but
         // cannot be changed.
         cmbAlbumCover.Enabled = cmbAlbumCover.Items.Count > 1;         
      }
      #endregion

      #region Event handlers
      /// <summary>
      /// Acts only when exactly one AlbumTypesListItem is selected. If the template set cannot be
      /// read, both selection fields become null, no event is raised and the details panel is not
      /// updated.
      /// </summary>
      void OnLboxAlbumTypesSelectedIndexChanged()
      {
         // Show selected album type data
         if (lboxAlbumTypes.SelectedItems.Count == 1)
            if (lboxAlbumTypes.SelectedItems[0] is AlbumTypesListItem)
            {
               AlbumTypesListItem albumTypesListItem = lboxAlbumTypes.SelectedItems[0] as AlbumTypesListItem;
               // Change selected album type
               m_templateFileAlbumType = albumTypesListItem.TemplateFileAlbumType;

               // Read selected template set
               m_fileTemplateSet = new FileTemplateSet();
               // The template set is read from the configured TemplateSetFolder by the album
               // type's TemplateSetName.
               if (m_fileTemplateSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, albumTypesListItem.TemplateFileAlbumType.AlbumTypeData.TemplateSetName))
               {
                  // Album type data view
                  BuildAlbumTypePropertiesView(albumTypesListItem.TemplateFileAlbumType, albumTypesListItem.Preview);

                  // Add album covers possibilities
                  cmbAlbumCover.Visible = pboxCover.Visible = m_allowSelectAlbumCover;
                  if (m_allowSelectAlbumCover)
                  {
                     cmbAlbumCover.Items.Clear();
                     pboxCover.Image = null;

                     BuildAlbumTypeCoversView(albumTypesListItem.TemplateFileAlbumType);
                     // Repaints the control at once so the new previews and labels appear before
                     // the event handlers run.
                     Refresh();
                  }

                  // Notify
                  if (SelectAlbumType != null)
                     SelectAlbumType(this, m_templateFileAlbumType, m_fileTemplateSet);
               }
               else
               {
                  m_templateFileAlbumType = null;
                  m_fileTemplateSet = null;
               }
            }
      }

      /// <summary>
      /// Items of any other type are ignored and leave m_coverData unchanged. A cover without a
      /// preview shows the default image.
      /// </summary>
      void OnCmbAlbumCoverSelectionChangeCommitted()
      {
         if (cmbAlbumCover.SelectedItem is CmbAlbumCoversItem)
         {
            CmbAlbumCoversItem cmbAlbumCoversItem = cmbAlbumCover.SelectedItem as CmbAlbumCoversItem;
            m_coverData = cmbAlbumCoversItem.CoverData;
            pboxCover.Image = cmbAlbumCoversItem.Preview == null ? m_defaultAlbumImage : cmbAlbumCoversItem.Preview;
            // Notify
            if (SelectAlbumCover != null)
               SelectAlbumCover(this, m_coverData);
         }
      }

      /// <summary>
      /// Gets sample albums types
      /// </summary>
      /// <returns>array of paths</returns>
      string[] GetSampleAlbumsTypes()
      {
         // Returns the distinct PhysicalAlbumName values of orders flagged SampleAlbum, used by
         // OnLoad to decide which hidden album types stay listed.
         List<String> sampleTypes = new List<string>();
         // Orders are read from disk only when the list is null. The list read here replaces the
         // null and is reused on later calls.
         if (m_existingOrders == null)
         {
            m_existingOrders = new ArrayList();
            AlbumMakerIO albumMakerIO = new AlbumMakerIO(m_commonData);
            albumMakerIO.ReadOrdersFromDisk(m_existingOrders, true, true, false);
         }

         // Duplicates are dropped with case-sensitive string equality, so "Mini" and "mini" would
         // both stay. OnLoad later sorts and searches the array ignoring case.
         foreach (AlbumOrderData aod in m_existingOrders)
            if (aod.SampleAlbum)
               if (!sampleTypes.Contains(aod.PhysicalAlbumName))
                  sampleTypes.Add(aod.PhysicalAlbumName);

         return sampleTypes.ToArray();
      }
      #endregion

      #region Overrides...

      /// <summary>
      /// Shared by Array.Sort and Array.BinarySearch in OnLoad. BinarySearch gives correct results
      /// only on an array sorted with the same ordering, so both calls use this one comparer.
      /// </summary>
      private static CaseInsensitiveComparer m_caseInsensitiveComparer = new CaseInsensitiveComparer(CultureInfo.InvariantCulture);

      // Right to left layout
      protected override CreateParams CreateParams
      {
         get
         {
            // Read by Windows Forms when the window handle is created. Outside design mode, with
            // right-to-left texts, the mirroring styles are added and RightToLeft is set on the
            // control.
            CreateParams createParams = base.CreateParams;
            if (!DesignMode)
               if (ApplicationTexts.Global != null)
                  if (ApplicationTexts.Global.RightToLeft)
                  {
                     createParams.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                     this.RightToLeft = RightToLeft.Yes;
                  }
            return createParams;
         }
      }

      // On load
      override protected void OnLoad(EventArgs e)
      {
         // All setup is skipped in design mode or when CommonData is null, which leaves the lists
         // empty.
         base.OnLoad(e);

         if (!DesignMode)
            if (m_commonData != null)
            {
               // Scan physical albums
               string[] sampleAlbumsTypes = null;
               // Lab users skip the sample album list. sampleAlbumsTypes then stays null, but it
               // is only searched under the same !IsLabUser condition below.
               if (!m_commonData.IsLabUser)
               {
                  sampleAlbumsTypes = GetSampleAlbumsTypes();
                  Array.Sort(sampleAlbumsTypes, m_caseInsensitiveComparer);
               }

               // Cleared first so that a second load does not list album types twice.
               m_physAlbums.Clear();
               foreach (TemplateFileAlbumType templateFileAlbumType in m_commonData.PhysAlbums)
               {
                  // Check whether valid
                  if (!GeneralUtils.ValidatePhysicalAlbum(templateFileAlbumType.AlbumTypeData, m_commonData))
                     continue;

                  // Skip hidden in sample albums
                  if (!m_commonData.IsLabUser)
                     if ((templateFileAlbumType.AlbumTypeData.Features & AlbumTypeData.AlbumTypeFeatures.HideTemplateSetsFormEndUser) != 0)
                        if (Array.BinarySearch(sampleAlbumsTypes, templateFileAlbumType.AlbumTypeData.TemplateSetName, m_caseInsensitiveComparer) < 0)
                           continue;

                  // An album type reaches this line when it is valid and either the user is a lab
                  // user, the type lacks HideTemplateSetsFormEndUser, or its TemplateSetName
                  // matches a sample album name ignoring case.
                  m_physAlbums.Add(templateFileAlbumType);
               }

               // Load default image
               m_defaultAlbumImage = SelectAlbumTypeCtrl.CreateImage(Path.Combine(m_commonData.ResourcesFolder, "DefaultAlbum.jpg"));
               // More
               lblPriceList.Visible = !m_commonData.IsLabUser && !String.IsNullOrEmpty(m_commonData.LocalConfig.PricesURL);
               // As with the price list link, the link is hidden for lab users and when its
               // configured URL is empty.
               lblMore.Visible = !m_commonData.IsLabUser && !String.IsNullOrEmpty(m_commonData.LocalConfig.ContentURL);

               // Build album types
               BuildCmbAlbumCatigory();
               // Runs after the first album type is shown. The price captions and page labels are
               // hidden here on top of the visibility that BuildAlbumTypePropertiesText already
               // set.
               if (m_commonData.LocalConfig.HidePrice)
               {
                  lblBasicPriceCaption.Visible = lblAddPriceCaption.Visible = lblBasicPricePages.Visible = lblAdditionalPricePages.Visible = lblBasicPricePage.Visible = lblAddPricePage.Visible = false;
               }
            }
      }

      #endregion

      #region Event handlers

      void cmbAlbumCover_SelectionChangeCommitted(object sender, EventArgs e)
      {
         OnCmbAlbumCoverSelectionChangeCommitted();
      }
      #endregion

      #region Event handlers

      private void lblMore_MouseEnter(object sender, EventArgs e)
      {
         // Highlights the link while the mouse is over it, and MouseLeave restores the color held
         // in m_foreColor.
         lblMore.ColorNormal = SystemColors.Highlight;
      }

      private void lblMore_MouseLeave(object sender, EventArgs e)
      {
         lblMore.ColorNormal = this.m_foreColor;
      }

      private void lblMore_Click(object sender, EventArgs e)
      {
         // Opens the content URL with the shell "open" verb and its default handler, with no owner
         // window and a normal window state.
         if (!String.IsNullOrEmpty(m_commonData.LocalConfig.ContentURL))
            Shell.ShellExecute(IntPtr.Zero/*handle*/, "open"/*operation*/, m_commonData.LocalConfig.ContentURL, null/*params*/, null/*working directory*/, Shell.SW_SHOWNORMAL);
      }
      private void comboBox_DropDown(object sender, EventArgs e)
      {
         if (sender is ComboBox)
            GeneralUtils.OnComboBoxDropDown(sender as ComboBox);
      }

      private void lboxAlbumTypes_SelectedIndexChanged(object sender, EventArgs e)
      {
         OnLboxAlbumTypesSelectedIndexChanged();
      }


      private void lblPriceList_Click(object sender, EventArgs e)
      {
         // The price list opens only for non-lab users with a non-empty PricesURL, which matches
         // the conditions for the link's visibility in OnLoad.
         if (!m_commonData.IsLabUser)
            if (!String.IsNullOrEmpty(m_commonData.LocalConfig.PricesURL))
               Shell.ShellExecute(IntPtr.Zero/*handle*/, "open"/*operation*/, m_commonData.LocalConfig.PricesURL, null/*params*/, null/*working directory*/, Shell.SW_SHOWNORMAL);
      }
      private void pbox_Paint(object sender, PaintEventArgs e)
      {
         if (sender is PictureBox)
         {
            PictureBox pbox = sender as PictureBox;
            // The border is drawn only around a shown image. Width and height are reduced by the
            // pen width so the right and bottom edges stay inside the client area: a 328x142 box
            // with a 1-pixel pen gets a 327x141 rectangle whose edges land on the last pixel
            // column and row.
            if (pbox.Image != null)
               e.Graphics.DrawRectangle(m_borderPen, 0, 0, pbox.ClientRectangle.Width - m_borderPen.Width, pbox.ClientRectangle.Height - m_borderPen.Width);
         }
      }

      private void txtDescription_TextChanged(object sender, EventArgs e)
      {
         if (sender is TextBox)
         {
            TextBox txt = sender as TextBox;
            if (!String.IsNullOrEmpty( txt.Text.Trim()))
            {
               // The text is measured without a width limit, so one long line counts at its full
               // unwrapped width. Scroll bars appear when either dimension exceeds the client
               // area, and empty or whitespace-only text hides them.
               Graphics graphics = txt.CreateGraphics();
               Size stringSize = graphics.MeasureString(txt.Text, txt.Font).ToSize();
               if (stringSize.Width > txt.ClientSize.Width || stringSize.Height > txt.ClientSize.Height)
                  txt.ScrollBars = ScrollBars.Both; // Show scroll bars
               else
                  txt.ScrollBars = ScrollBars.None; // Hide scroll bars
               graphics.Dispose();
            }
            else
               txt.ScrollBars = ScrollBars.None; // Hide scroll bars
         }
      }
      #endregion

      #region Album types list item

      /// <summary>
      /// Album types list box item
      /// </summary>
      protected class AlbumTypesListItem
      {
         /// <summary>
         /// Gets album type
         /// </summary>
         public TemplateFileAlbumType TemplateFileAlbumType
         {
            get { return m_templateFileAlbumType; }
         }

         /// <summary>
         /// Gets preview image
         /// </summary>
         public System.Drawing.Image Preview
         {
            get { return m_preview; }
         }

         // Album type
         private TemplateFileAlbumType m_templateFileAlbumType = null;

         // Preview image
         private System.Drawing.Image m_preview = null;

         /// <summary>
         /// Keeps the first preview picture that loads, trying PreviewPictures in order from
         /// AlbumFolder, then the album type name, then the picture file name. The preview stays
         /// null if none loads or the list is null. The item owns the image, which
         /// ClearAlbumTypesList disposes.
         /// </summary>
         public AlbumTypesListItem(TemplateFileAlbumType templateFileAlbumType, CommonData commonData)
         {
            if (templateFileAlbumType != null)
            {
               m_templateFileAlbumType = templateFileAlbumType;
               // Load first available preview picture
               if (m_templateFileAlbumType.AlbumTypeData.PreviewPictures != null)
                  foreach (PreviewPictureData previewPictureData in m_templateFileAlbumType.AlbumTypeData.PreviewPictures)
                     if ((m_preview = SelectAlbumTypeCtrl.CreateImage(Path.Combine(Path.Combine(commonData.ConfigData.AlbumFolder, m_templateFileAlbumType.AlbumTypeData.Name), previewPictureData.PictureFileName))) != null)
                        break;
            }
         }

         public override string ToString()
         {
            // The list box shows this name as the item's text.
            return m_templateFileAlbumType.AlbumTypeData.Name;
         }
      }

      #endregion

      #region Component designer generated code

      private PictureBox pboxCover;
      private PictureBox pboxAlbumTypePreview;
      private Label lblSelectedAlbumTypeName;
      private Label lblAlbumSize;
      private Label lblAlbumPages;
      private Label lblBasicPrice;
      private Label lblAdditionalPrice;
      private TextBox txtDescription;
      private Label label3;
      private Label label4;
      private Label lblBasicPriceCaption;
      private Label lblAddPriceCaption;
      private Label lblAdditionalPricePages;
      private Label lblBasicPricePages;
      private Label lblAddPricePage;
      private Label lblBasicPricePage;
      public ComboBox cmbAlbumCover;
      public ImageLabelCtrl lblMore;
      public ComboBox cmbAlbumCategory;
      public ImageLabelCtrl lblPriceList;
      public Label label1;
      public ListBox lboxAlbumTypes;

      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         if (disposing)
         {
            // The list items' previews, the default image and the border pen belong to this
            // control, so they are released here on explicit disposal.
            ClearAlbumTypesList();
            if (m_defaultAlbumImage != null)
               m_defaultAlbumImage.Dispose();
            m_borderPen.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.label1 = new System.Windows.Forms.Label();
         this.cmbAlbumCover = new System.Windows.Forms.ComboBox();
         this.pboxCover = new System.Windows.Forms.PictureBox();
         this.pboxAlbumTypePreview = new System.Windows.Forms.PictureBox();
         this.lblSelectedAlbumTypeName = new System.Windows.Forms.Label();
         this.cmbAlbumCategory = new System.Windows.Forms.ComboBox();
         this.lblAlbumSize = new System.Windows.Forms.Label();
         this.lblAlbumPages = new System.Windows.Forms.Label();
         this.lblBasicPrice = new System.Windows.Forms.Label();
         this.lblAdditionalPrice = new System.Windows.Forms.Label();
         this.txtDescription = new System.Windows.Forms.TextBox();
         this.label3 = new System.Windows.Forms.Label();
         this.label4 = new System.Windows.Forms.Label();
         this.lblBasicPriceCaption = new System.Windows.Forms.Label();
         this.lblAddPriceCaption = new System.Windows.Forms.Label();
         this.lblAdditionalPricePages = new System.Windows.Forms.Label();
         this.lblBasicPricePages = new System.Windows.Forms.Label();
         this.lblAddPricePage = new System.Windows.Forms.Label();
         this.lblBasicPricePage = new System.Windows.Forms.Label();
         this.lboxAlbumTypes = new System.Windows.Forms.ListBox();
         this.lblPriceList = new TelbeLia.Controls.ImageLabelCtrl();
         this.lblMore = new TelbeLia.Controls.ImageLabelCtrl();
         ((System.ComponentModel.ISupportInitialize)(this.pboxCover)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.pboxAlbumTypePreview)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.lblPriceList)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.lblMore)).BeginInit();
         this.SuspendLayout();
         // 
         // label1
         // 
         this.label1.BackColor = System.Drawing.Color.Transparent;
         this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
         this.label1.Location = new System.Drawing.Point(4, 2);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(955, 25);
         this.label1.TabIndex = 25;
         this.label1.Text = "Album type";
         this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // cmbAlbumCover
         // 
         this.cmbAlbumCover.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cmbAlbumCover.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.cmbAlbumCover.ForeColor = System.Drawing.Color.Black;
         this.cmbAlbumCover.FormattingEnabled = true;
         this.cmbAlbumCover.Location = new System.Drawing.Point(223, 282);
         this.cmbAlbumCover.Name = "cmbAlbumCover";
         this.cmbAlbumCover.Size = new System.Drawing.Size(329, 25);
         this.cmbAlbumCover.TabIndex = 3;
         this.cmbAlbumCover.SelectionChangeCommitted += new System.EventHandler(this.cmbAlbumCover_SelectionChangeCommitted);
         this.cmbAlbumCover.DropDown += new System.EventHandler(this.comboBox_DropDown);
         // 
         // pboxCover
         // 
         this.pboxCover.BackColor = System.Drawing.SystemColors.Control;
         this.pboxCover.Location = new System.Drawing.Point(223, 319);
         this.pboxCover.Name = "pboxCover";
         this.pboxCover.Size = new System.Drawing.Size(328, 142);
         this.pboxCover.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
         this.pboxCover.TabIndex = 0;
         this.pboxCover.TabStop = false;
         this.pboxCover.Paint += new System.Windows.Forms.PaintEventHandler(this.pbox_Paint);
         // 
         // pboxAlbumTypePreview
         // 
         this.pboxAlbumTypePreview.BackColor = System.Drawing.SystemColors.Control;
         this.pboxAlbumTypePreview.Location = new System.Drawing.Point(557, 66);
         this.pboxAlbumTypePreview.Name = "pboxAlbumTypePreview";
         this.pboxAlbumTypePreview.Size = new System.Drawing.Size(401, 395);
         this.pboxAlbumTypePreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
         this.pboxAlbumTypePreview.TabIndex = 2;
         this.pboxAlbumTypePreview.TabStop = false;
         this.pboxAlbumTypePreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pbox_Paint);
         // 
         // lblSelectedAlbumTypeName
         // 
         this.lblSelectedAlbumTypeName.BackColor = System.Drawing.Color.Transparent;
         this.lblSelectedAlbumTypeName.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblSelectedAlbumTypeName.ForeColor = System.Drawing.Color.Black;
         this.lblSelectedAlbumTypeName.Location = new System.Drawing.Point(227, 30);
         this.lblSelectedAlbumTypeName.Name = "lblSelectedAlbumTypeName";
         this.lblSelectedAlbumTypeName.Size = new System.Drawing.Size(732, 25);
         this.lblSelectedAlbumTypeName.TabIndex = 8;
         // 
         // cmbAlbumCategory
         // 
         this.cmbAlbumCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cmbAlbumCategory.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.cmbAlbumCategory.ForeColor = System.Drawing.Color.Black;
         this.cmbAlbumCategory.FormattingEnabled = true;
         this.cmbAlbumCategory.Location = new System.Drawing.Point(4, 30);
         this.cmbAlbumCategory.Name = "cmbAlbumCategory";
         this.cmbAlbumCategory.Size = new System.Drawing.Size(213, 25);
         this.cmbAlbumCategory.TabIndex = 26;
         this.cmbAlbumCategory.DropDown += new System.EventHandler(this.comboBox_DropDown);
         // 
         // lblAlbumSize
         // 
         this.lblAlbumSize.BackColor = System.Drawing.Color.Transparent;
         this.lblAlbumSize.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblAlbumSize.ForeColor = System.Drawing.Color.Black;
         this.lblAlbumSize.Location = new System.Drawing.Point(347, 67);
         this.lblAlbumSize.Name = "lblAlbumSize";
         this.lblAlbumSize.Size = new System.Drawing.Size(205, 19);
         this.lblAlbumSize.TabIndex = 28;
         // 
         // lblAlbumPages
         // 
         this.lblAlbumPages.BackColor = System.Drawing.Color.Transparent;
         this.lblAlbumPages.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblAlbumPages.ForeColor = System.Drawing.Color.Black;
         this.lblAlbumPages.Location = new System.Drawing.Point(347, 93);
         this.lblAlbumPages.Name = "lblAlbumPages";
         this.lblAlbumPages.Size = new System.Drawing.Size(204, 19);
         this.lblAlbumPages.TabIndex = 29;
         // 
         // lblBasicPrice
         // 
         this.lblBasicPrice.BackColor = System.Drawing.Color.Transparent;
         this.lblBasicPrice.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblBasicPrice.ForeColor = System.Drawing.Color.Black;
         this.lblBasicPrice.Location = new System.Drawing.Point(347, 119);
         this.lblBasicPrice.Name = "lblBasicPrice";
         this.lblBasicPrice.Size = new System.Drawing.Size(112, 19);
         this.lblBasicPrice.TabIndex = 30;
         // 
         // lblAdditionalPrice
         // 
         this.lblAdditionalPrice.BackColor = System.Drawing.Color.Transparent;
         this.lblAdditionalPrice.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblAdditionalPrice.ForeColor = System.Drawing.Color.Black;
         this.lblAdditionalPrice.Location = new System.Drawing.Point(347, 145);
         this.lblAdditionalPrice.Name = "lblAdditionalPrice";
         this.lblAdditionalPrice.Size = new System.Drawing.Size(112, 19);
         this.lblAdditionalPrice.TabIndex = 31;
         // 
         // txtDescription
         // 
         this.txtDescription.BackColor = System.Drawing.SystemColors.Control;
         this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.txtDescription.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.txtDescription.ForeColor = System.Drawing.Color.Black;
         this.txtDescription.Location = new System.Drawing.Point(223, 172);
         this.txtDescription.Multiline = true;
         this.txtDescription.Name = "txtDescription";
         this.txtDescription.ReadOnly = true;
         this.txtDescription.Size = new System.Drawing.Size(328, 101);
         this.txtDescription.TabIndex = 32;
         this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
         // 
         // label3
         // 
         this.label3.BackColor = System.Drawing.Color.Transparent;
         this.label3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label3.ForeColor = System.Drawing.Color.Black;
         this.label3.Location = new System.Drawing.Point(223, 67);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(120, 19);
         this.label3.TabIndex = 34;
         this.label3.Text = "Size:";
         // 
         // label4
         // 
         this.label4.BackColor = System.Drawing.Color.Transparent;
         this.label4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label4.ForeColor = System.Drawing.Color.Black;
         this.label4.Location = new System.Drawing.Point(223, 93);
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size(120, 19);
         this.label4.TabIndex = 35;
         this.label4.Text = "Number of pages:";
         // 
         // lblBasicPriceCaption
         // 
         this.lblBasicPriceCaption.BackColor = System.Drawing.Color.Transparent;
         this.lblBasicPriceCaption.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblBasicPriceCaption.ForeColor = System.Drawing.Color.Black;
         this.lblBasicPriceCaption.Location = new System.Drawing.Point(223, 119);
         this.lblBasicPriceCaption.Name = "lblBasicPriceCaption";
         this.lblBasicPriceCaption.Size = new System.Drawing.Size(120, 19);
         this.lblBasicPriceCaption.TabIndex = 36;
         this.lblBasicPriceCaption.Text = "Basic price: ";
         // 
         // lblAddPriceCaption
         // 
         this.lblAddPriceCaption.BackColor = System.Drawing.Color.Transparent;
         this.lblAddPriceCaption.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblAddPriceCaption.ForeColor = System.Drawing.Color.Black;
         this.lblAddPriceCaption.Location = new System.Drawing.Point(223, 145);
         this.lblAddPriceCaption.Name = "lblAddPriceCaption";
         this.lblAddPriceCaption.Size = new System.Drawing.Size(120, 19);
         this.lblAddPriceCaption.TabIndex = 37;
         this.lblAddPriceCaption.Text = "Additional price:";
         // 
         // lblAdditionalPricePages
         // 
         this.lblAdditionalPricePages.BackColor = System.Drawing.Color.Transparent;
         this.lblAdditionalPricePages.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblAdditionalPricePages.ForeColor = System.Drawing.Color.Black;
         this.lblAdditionalPricePages.Location = new System.Drawing.Point(459, 145);
         this.lblAdditionalPricePages.Name = "lblAdditionalPricePages";
         this.lblAdditionalPricePages.Size = new System.Drawing.Size(37, 19);
         this.lblAdditionalPricePages.TabIndex = 39;
         this.lblAdditionalPricePages.TextAlign = System.Drawing.ContentAlignment.TopRight;
         // 
         // lblBasicPricePages
         // 
         this.lblBasicPricePages.BackColor = System.Drawing.Color.Transparent;
         this.lblBasicPricePages.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblBasicPricePages.ForeColor = System.Drawing.Color.Black;
         this.lblBasicPricePages.Location = new System.Drawing.Point(459, 119);
         this.lblBasicPricePages.Name = "lblBasicPricePages";
         this.lblBasicPricePages.Size = new System.Drawing.Size(37, 19);
         this.lblBasicPricePages.TabIndex = 38;
         this.lblBasicPricePages.TextAlign = System.Drawing.ContentAlignment.TopRight;
         // 
         // lblAddPricePage
         // 
         this.lblAddPricePage.BackColor = System.Drawing.Color.Transparent;
         this.lblAddPricePage.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblAddPricePage.ForeColor = System.Drawing.Color.Black;
         this.lblAddPricePage.Location = new System.Drawing.Point(496, 145);
         this.lblAddPricePage.Name = "lblAddPricePage";
         this.lblAddPricePage.Size = new System.Drawing.Size(59, 19);
         this.lblAddPricePage.TabIndex = 41;
         this.lblAddPricePage.Text = "pages";
         // 
         // lblBasicPricePage
         // 
         this.lblBasicPricePage.BackColor = System.Drawing.Color.Transparent;
         this.lblBasicPricePage.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblBasicPricePage.ForeColor = System.Drawing.Color.Black;
         this.lblBasicPricePage.Location = new System.Drawing.Point(496, 119);
         this.lblBasicPricePage.Name = "lblBasicPricePage";
         this.lblBasicPricePage.Size = new System.Drawing.Size(59, 19);
         this.lblBasicPricePage.TabIndex = 40;
         this.lblBasicPricePage.Text = "pages";
         // 
         // lboxAlbumTypes
         // 
         this.lboxAlbumTypes.Font = new System.Drawing.Font("Arial", 11.25F);
         this.lboxAlbumTypes.FormattingEnabled = true;
         this.lboxAlbumTypes.ItemHeight = 17;
         this.lboxAlbumTypes.Location = new System.Drawing.Point(4, 66);
         this.lboxAlbumTypes.Name = "lboxAlbumTypes";
         this.lboxAlbumTypes.Size = new System.Drawing.Size(213, 395);
         this.lboxAlbumTypes.TabIndex = 42;
         this.lboxAlbumTypes.SelectedIndexChanged += new System.EventHandler(this.lboxAlbumTypes_SelectedIndexChanged);
         // 
         // lblPriceList
         // 
         this.lblPriceList.BackColor = System.Drawing.Color.Transparent;
         this.lblPriceList.ColorInactive = System.Drawing.SystemColors.GrayText;
         this.lblPriceList.ColorNormal = System.Drawing.SystemColors.ActiveCaption;
         this.lblPriceList.Cursor = System.Windows.Forms.Cursors.Hand;
         this.lblPriceList.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblPriceList.Location = new System.Drawing.Point(4, 464);
         this.lblPriceList.Margin = new System.Windows.Forms.Padding(4);
         this.lblPriceList.Name = "lblPriceList";
         this.lblPriceList.Size = new System.Drawing.Size(106, 20);
         this.lblPriceList.TabIndex = 27;
         this.lblPriceList.TabStop = false;
         this.lblPriceList.Text = "Price list...";
         this.lblPriceList.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
         this.lblPriceList.Click += new System.EventHandler(this.lblPriceList_Click);
         // 
         // lblMore
         // 
         this.lblMore.BackColor = System.Drawing.Color.Transparent;
         this.lblMore.ColorInactive = System.Drawing.SystemColors.GrayText;
         this.lblMore.ColorNormal = System.Drawing.SystemColors.ActiveCaption;
         this.lblMore.Cursor = System.Windows.Forms.Cursors.Hand;
         this.lblMore.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblMore.Location = new System.Drawing.Point(111, 464);
         this.lblMore.Margin = new System.Windows.Forms.Padding(4);
         this.lblMore.Name = "lblMore";
         this.lblMore.Size = new System.Drawing.Size(106, 20);
         this.lblMore.TabIndex = 27;
         this.lblMore.TabStop = false;
         this.lblMore.Text = "More...";
         this.lblMore.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
         this.lblMore.Click += new System.EventHandler(this.lblMore_Click);
         // 
         // SelectAlbumTypeCtrl
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
         this.Controls.Add(this.lboxAlbumTypes);
         this.Controls.Add(this.lblAddPricePage);
         this.Controls.Add(this.lblBasicPricePage);
         this.Controls.Add(this.lblAdditionalPricePages);
         this.Controls.Add(this.lblBasicPricePages);
         this.Controls.Add(this.lblAddPriceCaption);
         this.Controls.Add(this.lblBasicPriceCaption);
         this.Controls.Add(this.label4);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.txtDescription);
         this.Controls.Add(this.lblAdditionalPrice);
         this.Controls.Add(this.lblBasicPrice);
         this.Controls.Add(this.lblAlbumPages);
         this.Controls.Add(this.lblAlbumSize);
         this.Controls.Add(this.cmbAlbumCover);
         this.Controls.Add(this.lblSelectedAlbumTypeName);
         this.Controls.Add(this.pboxCover);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.pboxAlbumTypePreview);
         this.Controls.Add(this.lblPriceList);
         this.Controls.Add(this.lblMore);
         this.Controls.Add(this.cmbAlbumCategory);
         this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
         this.MaximumSize = new System.Drawing.Size(967, 488);
         this.MinimumSize = new System.Drawing.Size(967, 488);
         this.Name = "SelectAlbumTypeCtrl";
         this.Size = new System.Drawing.Size(967, 488);
         ((System.ComponentModel.ISupportInitialize)(this.pboxCover)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.pboxAlbumTypePreview)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.lblPriceList)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.lblMore)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion
   }
}
