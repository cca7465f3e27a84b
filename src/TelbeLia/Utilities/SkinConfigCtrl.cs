/*
 * Shows a skin's graphic resources as a scrolling set of preview cards, lets the user swap any of
 * them for an image file, and writes the swaps back into the skin's resources folder. LoadSkinData
 * first calls BuildSkinGraphicsList, which scans m_skinConfig.ResourcesFolder and fills
 * m_skinGraphicsList keyed by item name, then builds one card per entry through
 * CreateSkinGraphicsItemCtrl. A card's button replaces the image and m_filePath of its item in
 * place, so that dictionary is the state shared between display and saving. SaveSkinData compares
 * each item's path with the path found at load time and rewrites only items whose path differs and
 * whose image is loaded, backing up the current file to the ApplicationData folder first and
 * trying to restore it if the write fails. SkinConfig must be set before either public method
 * runs, and LoadSkinData must run before SaveSkinData because the splash and welcome baselines
 * come from the build step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Base class for skin config ctrl
    /// </summary>
    public class SkinConfigCtrl : UserControl
    {
        // the skin configuration data
        protected SkinConfig m_skinConfig = null;
        /// <summary>
        /// SkinConfig gets and sets the configured data
        /// </summary>
        public SkinConfig SkinConfig
        {
            // Plain accessor; both LoadSkinData and SaveSkinData read ResourcesFolder from this
            // object without a null check, so it has to be assigned before either is called.
            get { return m_skinConfig; }
            set { m_skinConfig = value; }
        }

        protected TelbeLia.Objects.CommonConfigData m_commonData = null; // the configuration data
        /// <summary>
        /// CommonData gets and sets the common config data
        /// </summary>
        public TelbeLia.Objects.CommonConfigData CommonData
        {
            // Stored and returned only; nothing else in this control reads it.
            get { return m_commonData; }
            set { m_commonData = value; }
        }

        /// <summary>
        /// Every PictureBox made by CreateSkinGraphicsItemCtrl takes this size when the card is
        /// built, so a new value affects only cards created by a later LoadSkinData call, not the
        /// ones already on screen.
        /// </summary>
        protected Size m_previewSize = new Size(252, 189);  // the default size of the skin preview
        /// <summary>
        /// PreviewSize gets and sets the size of the skin previews
        /// </summary>
        public Size PreviewSize
        {
            get { return m_previewSize; }
            set { m_previewSize = value; }
        }

        // the border pen to use
        private Pen m_borderPen = new Pen(Color.FromKnownColor(KnownColor.GradientInactiveCaption));

        // the skin splash screen (empty means the standard is used)
        private string m_splashScreen = string.Empty;
        // the skin welcome screen (empty means the standard is used)
        private string m_welcomeScreen = string.Empty;

        /// <summary>
        /// SkinGraphicsListItem
        /// </summary>
        public class SkinGraphicsListItem
        {
            // the item name (the default file name)
            public string m_itemName = string.Empty;
            // the configured file path
            public string m_filePath = string.Empty;
            // the item display string
            public string m_display = string.Empty;
            // the item picture filter
            public string m_filter = string.Empty;
            // the actual image data
            public Bitmap m_image = null;
            // an optional object for external use
            public object m_tag = null;
        }

        // the dictionary of the skin data
        protected Dictionary<string, SkinGraphicsListItem> m_skinGraphicsList = new Dictionary<string, SkinGraphicsListItem>();

        // the layout panel
        protected TableLayoutPanel m_tableLayoutPanel;

        /// <summary>
        /// SkinConfigCtrl constructor
        /// </summary>
        public SkinConfigCtrl()
        {
            // The designer setup turns on AutoScroll, which lets the auto-sized layout panel added
            // by LoadSkinData grow past the control's bounds and be reached by scrolling instead
            // of being clipped.
            InitializeComponent();
        }

        // create the control of an item
        protected TableLayoutPanel CreateSkinGraphicsItemCtrl(SkinGraphicsListItem skinGraphicsListItem)
        {
            // Each card is a three-row, one-column table: the caption goes in row 0, the preview
            // in row 1 and the replace button in row 2, matching the cell indexes used in the Add
            // calls below.
            TableLayoutPanel itemCtrl = new TableLayoutPanel();
            itemCtrl.RowCount = 3;
            itemCtrl.ColumnCount = 1;

            // The caption shows the item's localized display text, which BuildSkinGraphicsList set
            // from the application text table.
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            label.Margin = new System.Windows.Forms.Padding(3, 3, 3, 3);
            label.Text = skinGraphicsListItem.m_display;
            label.AutoSize = true;
            label.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            itemCtrl.Controls.Add(label, 0, 0);

            // The preview box gets a fixed size from m_previewSize; Zoom is kept as the mode when
            // the item has no image, so an empty card simply shows a blank area of that size.
            PictureBox picture = new PictureBox();
            picture.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            picture.Size = m_previewSize;
            picture.SizeMode = PictureBoxSizeMode.Zoom;
            picture.Image = skinGraphicsListItem.m_image;
            if (picture.Image != null)
            {
                // Large images are shrunk to fit while keeping their aspect ratio, small ones are
                // shown at natural size in the middle. With the default 252x189 box, a 640x480
                // picture is wider than the box and gets Zoom, while a 48x48 icon fits on both
                // axes and gets CenterImage, so it is not blown up into a blurry square.
                if (picture.ClientSize.Width < picture.Image.Width ||
                    picture.ClientSize.Height < picture.Image.Height)
                    picture.SizeMode = PictureBoxSizeMode.Zoom;
                else
                    picture.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            // The PictureBox is kept in the item's m_tag so the button handler can find and
            // refresh this preview after a new file is picked.
            skinGraphicsListItem.m_tag = picture;
            itemCtrl.Controls.Add(picture, 0, 1);

            Button button = new Button();
            button.Margin = new System.Windows.Forms.Padding(3, 3, 3, 3);
            // The button caption comes from the application's localized text table by its numeric
            // id.
            button.Text = ApplicationTexts.Global.Text(56078);
            button.AutoSize = true;
            // The item travels with the button through Tag, and the click handler reads it back
            // from the sender, so each button always edits the item of its own card.
            button.Tag = skinGraphicsListItem;
            button.Click += (object sender, EventArgs e)=>
            {
                // if the control is the button
                if (sender is Button)
                {
                    // if tag is a list item
                    Button button1 = sender as Button;
                    // Both the sender and the Tag are type-checked, so the handler does nothing if
                    // it is ever attached to another control or the Tag is replaced.
                    if (null != button1.Tag && button1.Tag is SkinGraphicsListItem)
                    {
                        // the item to save
                        SkinGraphicsListItem localItem = button1.Tag as SkinGraphicsListItem;

                        // the file filter
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        // Only one file may be chosen, and RestoreDirectory puts the process's
                        // current directory back after the dialog closes.
                        openFileDialog.Multiselect = false;
                        openFileDialog.RestoreDirectory = true;
                        // The item's own filter limits the choice to its allowed extensions, for
                        // example only .ico files for App.ico and only JPEG files for the fixed
                        // .jpg items.
                        openFileDialog.Filter = localItem.m_filter;

                        // Cancelling the dialog leaves the item's image and path exactly as they
                        // were, so nothing is marked for saving.
                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            Bitmap bitmap = null;
                            // A null result from ConfigUtil.LoadImage counts as an unreadable
                            // file; the item then keeps its previous image and path, so a bad pick
                            // never clears a working entry.
                            if (null != (bitmap = ConfigUtil.LoadImage(openFileDialog.FileName)))
                            {
                                // Image and path are updated together; SaveSkinData decides
                                // whether to write an item by comparing m_filePath with the path
                                // found at load time, so this path change is what marks the item
                                // as modified.
                                localItem.m_image = bitmap;
                                localItem.m_filePath = openFileDialog.FileName;

                                // m_tag is checked to be a PictureBox before use, since it is
                                // typed as a plain object and could hold anything.
                                if (null != localItem.m_tag && localItem.m_tag is PictureBox)
                                {
                                    PictureBox lPicture = localItem.m_tag as PictureBox;
                                    // Applies the same zoom-or-center rule used when the card was
                                    // built, now with the newly loaded image's dimensions.
                                    if (lPicture.ClientSize.Width < localItem.m_image.Width ||
                                        lPicture.ClientSize.Height < localItem.m_image.Height)
                                        lPicture.SizeMode = PictureBoxSizeMode.Zoom;
                                    else
                                        lPicture.SizeMode = PictureBoxSizeMode.CenterImage;
                                    // The image is assigned after the size mode is chosen, so the
                                    // preview is drawn once with the right mode.
                                    lPicture.Image = localItem.m_image;
                                }
                            }
                        }
                        // The dialog is disposed whether or not a file was picked or loaded.
                        openFileDialog.Dispose();
                    }
                }
            };
            // The button fills the third row, below the preview.
            itemCtrl.Controls.Add(button, 0, 2);

            // Every row auto-sizes, so each row is as tall as the control it holds and the card
            // height follows the caption, the preview size and the button.
            itemCtrl.RowStyles.Clear();
            for (int i = 0; i < itemCtrl.RowCount; i++)
                itemCtrl.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // The style list is cleared before adding so styles do not pile up on top of the
            // defaults of the new panel.
            itemCtrl.ColumnStyles.Clear();
            for (int i = 0; i < itemCtrl.RowCount; i++)
                itemCtrl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            // AutoSize with GrowAndShrink makes the card exactly as large as its contents, which
            // the outer layout panel then uses to size its own cells.
            itemCtrl.AutoSize = true;

            itemCtrl.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // The border is painted on every repaint of the card, using the shared border pen of
            // this control.
            itemCtrl.Paint += (object sender, PaintEventArgs e) =>
            {
                if (sender is Control)
                {
                    Control ctrl = sender as Control;
                    // The pen width is taken off the width and height so the right and bottom
                    // edges stay inside the client area. For a card 258 pixels wide and a 1-pixel
                    // pen, the rectangle is 257 wide and its right edge lands on pixel column 257,
                    // the last visible one.
                    e.Graphics.DrawRectangle(m_borderPen, 0, 0, ctrl.ClientRectangle.Width - m_borderPen.Width, ctrl.ClientRectangle.Height - m_borderPen.Width);
                }
            };

            // The caller places the returned card into the outer layout panel.
            return itemCtrl;
        }

        // build the skin graphics config list
        protected void BuildSkinGraphicsList()
        {
            // Clearing first lets LoadSkinData run repeatedly without Dictionary.Add throwing on
            // duplicate keys, and resetting the two remembered paths keeps stale baselines out of
            // the next save.
            m_skinGraphicsList.Clear();
            m_splashScreen = string.Empty;
            m_welcomeScreen = string.Empty;

            // if the resource folder exists
            if (Directory.Exists(m_skinConfig.ResourcesFolder))
            {
                // This variable ends as the first splash image that loaded, or null when no
                // candidate loads, because each failed attempt assigns null.
                Bitmap bitmap = null;

                // the splash screen
                string[] files = Directory.GetFiles(m_skinConfig.ResourcesFolder, "SplashScreen.*");
                // if splash screen files exist
                if (files.Length > 0)
                {
                    // The first file named SplashScreen with any extension that loads successfully
                    // wins and its path becomes m_splashScreen, the baseline SaveSkinData compares
                    // against. If both SplashScreen.png and SplashScreen.jpg exist, which one wins
                    // depends on the order Directory.GetFiles returns them.
                    for (int i = 0; i < files.Length; i++)
                    {
                        if (null != (bitmap = ConfigUtil.LoadImage(files[i])))
                        {
                            m_splashScreen = files[i];
                            break;
                        }
                    }
                }
                // create the list item
                SkinGraphicsListItem skinGraphicsListItem = new SkinGraphicsListItem();
                // set the list item properties
                skinGraphicsListItem.m_itemName = "SplashScreen";
                // When no splash file loaded, the path is empty and the image null, but the item
                // is still added so the user gets a card on which to pick one.
                skinGraphicsListItem.m_filePath = m_splashScreen;
                // Display text comes from the application text table by id.
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60357);
                // The filter allows four raster formats; SaveSkinData keeps the picked file's own
                // extension when it copies the file in.
                skinGraphicsListItem.m_filter = "(*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp";
                // The bitmap found by the search loop becomes the item's preview.
                skinGraphicsListItem.m_image = bitmap;
                // The key SplashScreen must match the lookup in SaveSkinData exactly, or the
                // splash item is never saved.
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // the welcome screen
                Bitmap bitmap1 = null;
                // Welcome screens are found the same way as splash screens: the first
                // WelcomeScreen file with any extension that loads sets m_welcomeScreen.
                string[] files1 = Directory.GetFiles(m_skinConfig.ResourcesFolder, "WelcomeScreen.*");
                // if welcome screen files exist
                if (files1.Length > 0)
                {
                    for (int i = 0; i < files1.Length; i++)
                    {
                        if (null != (bitmap1 = ConfigUtil.LoadImage(files1[i])))
                        {
                            m_welcomeScreen = files1[i];
                            break;
                        }
                    }
                }
                // A fresh item object is needed for each entry, since the dictionary keeps a
                // reference to every object added.
                skinGraphicsListItem = new SkinGraphicsListItem();
                // The key evaluates to WelcomeScreen, matching the lookup in SaveSkinData.
                skinGraphicsListItem.m_itemName = Path.GetFileName("WelcomeScreen");
                // An empty path here means no welcome file loaded at build time.
                skinGraphicsListItem.m_filePath = m_welcomeScreen;
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60358);
                skinGraphicsListItem.m_filter = "(*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp";
                // The welcome bitmap, or null when nothing loaded, becomes the preview.
                skinGraphicsListItem.m_image = bitmap1;
                // The welcome screen is the second dictionary entry.
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // App.ico
                skinGraphicsListItem = new SkinGraphicsListItem();
                // From here on each item has a fixed file name, which is both its dictionary key
                // and the name of its file in the resources folder.
                skinGraphicsListItem.m_itemName = "App.ico";
                // The path is always the expected location inside the resources folder, even if no
                // file is there, so it equals the target path that saving compares against and an
                // untouched item is skipped on save.
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                // A missing or unreadable file gives a null image, which shows an empty preview
                // and also keeps the item from being saved until the user picks a file.
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60343);
                // Only icons are offered; SaveSkinData copies the chosen file byte for byte
                // instead of re-encoding it.
                skinGraphicsListItem.m_filter = "(*.ico)|*.ico";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // AlbumSample.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // The .jpg items below all follow the same pattern and are saved through
                // SaveSkinImage, which re-encodes the in-memory image as JPEG under this fixed
                // name.
                skinGraphicsListItem.m_itemName = "AlbumSample.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60344);
                // The filter limits picks to JPEG files, although SaveSkinImage would re-encode
                // any loaded format to JPEG anyway.
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // OpacityEffect.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as AlbumSample.jpg, with its own display text id.
                skinGraphicsListItem.m_itemName = "OpacityEffect.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60345);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // RedEyeEffect.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern; its image is written only when the user picks a new
                // file.
                skinGraphicsListItem.m_itemName = "RedEyeEffect.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60346);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // NoEffect.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as the other .jpg items.
                skinGraphicsListItem.m_itemName = "NoEffect.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60347);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // NoFrame.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as the other .jpg items.
                skinGraphicsListItem.m_itemName = "NoFrame.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60348);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // NoMask.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as the other .jpg items.
                skinGraphicsListItem.m_itemName = "NoMask.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60349);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // HugeFile.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as the other .jpg items.
                skinGraphicsListItem.m_itemName = "HugeFile.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60350);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // IncorrectFormatFile.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as the other .jpg items.
                skinGraphicsListItem.m_itemName = "IncorrectFormatFile.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60351);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // IncorrectName.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as the other .jpg items.
                skinGraphicsListItem.m_itemName = "IncorrectName.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60352);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // MacintoshFile.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as the other .jpg items.
                skinGraphicsListItem.m_itemName = "MacintoshFile.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60353);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // CoverPreviewBackLtr.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern; this and the next item are separate files with separate
                // cards.
                skinGraphicsListItem.m_itemName = "CoverPreviewBackLtr.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60354);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // CoverPreviewBackRtl.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Same fixed-name pattern as the item above.
                skinGraphicsListItem.m_itemName = "CoverPreviewBackRtl.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60355);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);

                // DefaultAlbum.jpg
                skinGraphicsListItem = new SkinGraphicsListItem();
                // Last of the fixed-name items.
                skinGraphicsListItem.m_itemName = "DefaultAlbum.jpg";
                skinGraphicsListItem.m_filePath = Path.Combine(m_skinConfig.ResourcesFolder, skinGraphicsListItem.m_itemName);
                skinGraphicsListItem.m_image = ConfigUtil.LoadImage(skinGraphicsListItem.m_filePath);
                skinGraphicsListItem.m_display = ApplicationTexts.Global.Text(60356);
                skinGraphicsListItem.m_filter = "(*.jpg;*.jpeg)|*.jpg;*.jpeg";
                // When the resources folder exists the dictionary ends with sixteen entries; when
                // it does not, the list stays empty and LoadSkinData shows an empty panel.
                m_skinGraphicsList.Add(skinGraphicsListItem.m_itemName, skinGraphicsListItem);
            }
        }

        /// <summary>
        /// LoadSkinData loads the skin data configuration
        /// </summary>
        public void LoadSkinData()
        {
            // The list is rebuilt from disk first, so the cards always reflect the files currently
            // in the resources folder and discard any picks not yet saved.
            BuildSkinGraphicsList();

            // Removes the previous layout panel so cards from an earlier load are not stacked with
            // the new ones.
            this.Controls.Clear();

            // The outer panel auto-sizes to its cards; together with AutoScroll on this control,
            // that lets it extend beyond the visible area.
            m_tableLayoutPanel = new TableLayoutPanel();
            m_tableLayoutPanel.AutoSize = true;
            m_tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_tableLayoutPanel.Location = new Point(0, 0);
            m_tableLayoutPanel.Margin = new Padding(0, 0, 0, 0);
            m_tableLayoutPanel.TabIndex = 0;

            // if vertical sizing
            if (this.ClientRectangle.Width <= this.ClientRectangle.Height)
            {
                // A control that is taller than wide, or square, stacks the cards vertically. The
                // width is reduced by the vertical scroll bar's width so cards do not sit under
                // it, but never below that width; for the designer size of 297x482 and a 17-pixel
                // scroll bar the panel starts at 280x482.
                m_tableLayoutPanel.Size = new Size(Math.Max(this.ClientRectangle.Width - SystemInformation.VerticalScrollBarWidth, SystemInformation.VerticalScrollBarWidth), this.ClientRectangle.Height);
                // One row per dictionary entry, in a single column.
                m_tableLayoutPanel.RowCount = m_skinGraphicsList.Count;
                m_tableLayoutPanel.ColumnCount = 1;
                int iRow = 0;

                // row
                foreach (KeyValuePair<string, SkinGraphicsListItem> keyValue in m_skinGraphicsList)
                {
                    // The post-increment puts the first card in row 0 and each later card in the
                    // next row.
                    m_tableLayoutPanel.Controls.Add(CreateSkinGraphicsItemCtrl(keyValue.Value), 0, iRow++);
                }
            }
            else
            {
                // A control wider than tall lays the cards out in one row instead, taking the
                // horizontal scroll bar's height off the panel height with the same minimum rule.
                m_tableLayoutPanel.Size = new Size(this.ClientRectangle.Width, Math.Max(this.ClientRectangle.Height - SystemInformation.HorizontalScrollBarHeight, SystemInformation.HorizontalScrollBarHeight));
                m_tableLayoutPanel.RowCount = 1;
                // One column per dictionary entry.
                m_tableLayoutPanel.ColumnCount = m_skinGraphicsList.Count;
                // column
                int iColumn = 0;
                foreach (KeyValuePair<string, SkinGraphicsListItem> keyValue in m_skinGraphicsList)
                {
                    // The post-increment puts the first card in column 0 and each later card in
                    // the next column.
                    m_tableLayoutPanel.Controls.Add(CreateSkinGraphicsItemCtrl(keyValue.Value), iColumn++, 0);
                }
            }

            // The panel is added only after all cards are in place.
            this.Controls.Add(m_tableLayoutPanel);
        }

        // create a 24 bits per pixel RGB bitmap
        private static Bitmap Create24bppRgbBitmap(Bitmap image, int width, int height)
        {
            // Returns null instead of throwing, so callers test the result before using it.
            Bitmap bitmap = null;
            try
            {
                // A 24-bit RGB target has no alpha channel, so redrawing into it turns any source
                // pixel format into plain RGB before JPEG encoding.
                bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                // The Graphics object is disposed right after drawing, once it is no longer
                // needed.
                Graphics graphics = Graphics.FromImage(bitmap);
        		// The whole source is drawn into the whole target; the only caller passes the
        		// image's own width and height, so the copy is 1:1 and nothing is scaled.
        		graphics.DrawImage(image, new RectangleF(0, 0, bitmap.Width, bitmap.Height), new RectangleF(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                graphics.Dispose();
            }
            catch (Exception ex)
            {
                bitmap = null;
                // Failures are passed to ConfigUtil.OnException and reported to the caller as a
                // null result.
                ConfigUtil.OnException(ex);
            }
            return bitmap;
        }

        // save an image in the skin folder
        protected void SaveSkinImage(string resourcesFolder, string itemName)
        {
            // if the key exists
            if (m_skinGraphicsList.ContainsKey(itemName))
            {
                // the file to replace
                string filePath = System.IO.Path.Combine(resourcesFolder, itemName);
                // the media item
                SkinGraphicsListItem skinGraphicsListItem = m_skinGraphicsList[itemName];

                // A case-insensitive invariant comparison of the item's path with its fixed target
                // decides whether the item changed; for example Res\NoMask.jpg and res\NOMASK.JPG
                // are treated as equal, so an item still pointing at its own skin file is skipped.
                if (string.Compare(skinGraphicsListItem.m_filePath, filePath, true, CultureInfo.InvariantCulture) != 0)
                {
                    // With no loaded image there is nothing to write, so an item whose file was
                    // missing at load and never replaced is left alone.
                    if (null != skinGraphicsListItem.m_image)
                    {
                        // the temporary file path
                        string tempFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.IO.Path.GetFileName(filePath));
                        // copy the skin image to the temporary file
                        try
                        {
                            // The current skin file is backed up to the ApplicationData folder
                            // under its own name before being overwritten; if there is no current
                            // file the copy fails, the failure is reported, and saving continues.
                            System.IO.File.Copy(filePath, tempFile, true);
                        }
                        catch (Exception ex)
                        {
                            ConfigUtil.OnException(ex);
                        }

                        // normalize the color space to 24 bits per pixel
                        Bitmap normalizedBitmap = null;
                        // The in-memory image, not the picked file, is what gets written, so the
                        // result is always a JPEG of the same dimensions whatever format the user
                        // picked.
                        if (null != (normalizedBitmap = Create24bppRgbBitmap(skinGraphicsListItem.m_image, skinGraphicsListItem.m_image.Width, skinGraphicsListItem.m_image.Height)))
                        {
                            try
                            {
                                // Writes the normalized image over the skin file at the fixed
                                // path.
                                normalizedBitmap.Save(filePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                            }
                            catch (Exception saveEx)
                            {
                                // The failed save is reported before any restore is attempted.
                                ConfigUtil.OnException(saveEx);
                                // if the skin image doesn't exist
                                if (!System.IO.File.Exists(filePath))
                                {
                                    // restore the skin image from the temporary file
                                    try
                                    {
                                        // The backup is copied back only when the failed save left
                                        // no file at the target path; an existing file, even a
                                        // partly written one, is left as it is.
                                        System.IO.File.Copy(tempFile, filePath, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        ConfigUtil.OnException(ex);
                                    }
                                }
                            }
                            // The temporary 24-bit bitmap is disposed whether or not the save
                            // succeeded.
                            normalizedBitmap.Dispose();
                        }

                        // if the temporary file still exists
                        if (System.IO.File.Exists(tempFile))
                        {
                            // delete the temporary file
                            try
                            {
                                // The backup is removed once the write has been dealt with, and a
                                // failed delete is only reported.
                                System.IO.File.Delete(tempFile);
                            }
                            catch (Exception ex)
                            {
                                ConfigUtil.OnException(ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SaveSkinData saves the skin data configuration
        /// </summary>
        public void SaveSkinData()
        {
            // if the resource folder exists
            if (System.IO.Directory.Exists(m_skinConfig.ResourcesFolder))
            {
                // The splash screen is handled apart from the fixed-name items because its
                // extension can change: the picked file is copied as is, and its name becomes
                // SplashScreen plus the picked file's extension.
                if (m_skinGraphicsList.ContainsKey("SplashScreen"))
                {
                    SkinGraphicsListItem skinGraphicsListItem = m_skinGraphicsList["SplashScreen"];
                    // Nothing is written unless an image was loaded for the item.
                    if (null != skinGraphicsListItem.m_image)
                    {
                        // The item's path is compared with the splash file found at load time
                        // rather than a fixed name, so a path that differs marks the item as
                        // changed, including the first pick when no splash existed.
                        if (string.Compare(skinGraphicsListItem.m_filePath, m_splashScreen, true, CultureInfo.InvariantCulture) != 0)
                        {
                            // the temporary file path
                            string tempFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.IO.Path.GetFileName(m_splashScreen));
                            // copy the splash image to TEMP folder to be sure it not replaced
                            try 
                            {
                                // The current splash file is backed up to the ApplicationData
                                // folder so it can be put back if copying the new one fails.
                                System.IO.File.Copy(m_splashScreen, tempFile, true);
                            }
                            catch (Exception ex)
                            {
                                ConfigUtil.OnException(ex);
                            }
                            // clean the all splash screens in the resource folder
                            string[] files = System.IO.Directory.GetFiles(m_skinConfig.ResourcesFolder, "SplashScreen.*");
                            if (files.Length > 0)
                            {
                                // Every SplashScreen file with any extension is deleted before the
                                // new one is copied in, so only one remains; for example an old
                                // SplashScreen.jpg is removed when a SplashScreen.png is written,
                                // since both would match the search at the next load.
                                for (int i = 0; i < files.Length; i++)
                                {
                                    try
                                    {
                                        // Each delete is tried on its own, so one locked file does
                                        // not stop the others from being removed.
                                        System.IO.File.Delete(files[i]);
                                    }
                                    catch (Exception ex)
                                    {
                                        ConfigUtil.OnException(ex);
                                    }
                                }
                            }
                            // save the new splash screen
                            try
                            {
                                // ChangeExtension builds the target name from the picked file, so
                                // picking a .png file gives SplashScreen.png in the resources
                                // folder.
                                System.IO.File.Copy(skinGraphicsListItem.m_filePath, System.IO.Path.Combine(m_skinConfig.ResourcesFolder, System.IO.Path.ChangeExtension("SplashScreen", System.IO.Path.GetExtension(skinGraphicsListItem.m_filePath))), true);
                            }
                            catch (Exception copyEx)
                            {
                                ConfigUtil.OnException(copyEx);
                                // copy the splash image as it was before unsuccessfully changing
                                try
                                {
                                    // On failure the backup is copied back into the resources
                                    // folder under its original file name, bringing back the
                                    // splash screen as it was before.
                                    System.IO.File.Copy(tempFile, System.IO.Path.Combine(m_skinConfig.ResourcesFolder, System.IO.Path.GetFileName(tempFile)), true);
                                }
                                catch (Exception ex) 
                                {
                                    ConfigUtil.OnException(ex);
                                }
                            }
                            finally
                            {
                                // if the splash image temporary file still exists
                                if (System.IO.File.Exists(tempFile))
                                {
                                    // delete the temporary file
                                    try
                                    {
                                        // The finally block removes the backup whether the copy
                                        // succeeded or failed.
                                        System.IO.File.Delete(tempFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        ConfigUtil.OnException(ex);
                                    }
                                }
                            }
                        }
                    }
                }

                // The welcome screen follows the same back up, delete all, copy and restore
                // sequence as the splash screen, using WelcomeScreen as the base name.
                if (m_skinGraphicsList.ContainsKey("WelcomeScreen"))
                {
                    SkinGraphicsListItem skinGraphicsListItem = m_skinGraphicsList["WelcomeScreen"];
                    if (null != skinGraphicsListItem.m_image)
                    {
                        // Compared with the welcome file found at load time, case-insensitively.
                        if (string.Compare(skinGraphicsListItem.m_filePath, m_welcomeScreen, true, CultureInfo.InvariantCulture) != 0)
                        {
                            // the temporary file path
                            string tempFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.IO.Path.GetFileName(m_welcomeScreen));
                            // copy the welcome image to TEMP folder to be sure it not replaced
                            try
                            {
                                // Backs up the current welcome file to the ApplicationData folder.
                                System.IO.File.Copy(m_welcomeScreen, tempFile, true);
                            }
                            catch (Exception ex)
                            {
                                ConfigUtil.OnException(ex);
                            }

                            // clean the all welcome screens in the resource folder
                            string[] files = System.IO.Directory.GetFiles(m_skinConfig.ResourcesFolder, "WelcomeScreen.*");
                            if (files.Length > 0)
                            {
                                for (int i = 0; i < files.Length; i++)
                                {
                                    try
                                    {
                                        // Every WelcomeScreen file with any extension is removed
                                        // so the new one is the only match at the next load.
                                        System.IO.File.Delete(files[i]);
                                    }
                                    catch (Exception ex)
                                    {
                                        ConfigUtil.OnException(ex);
                                    }
                                }
                            }
                            // save the new welcome screen
                            try
                            {
                                // The target name takes the picked file's extension, for example
                                // WelcomeScreen.jpg for a picked .jpg file.
                                System.IO.File.Copy(skinGraphicsListItem.m_filePath, System.IO.Path.Combine(m_skinConfig.ResourcesFolder, System.IO.Path.ChangeExtension("WelcomeScreen", System.IO.Path.GetExtension(skinGraphicsListItem.m_filePath))), true);
                            }
                            catch (Exception copyEx)
                            {
                                ConfigUtil.OnException(copyEx);
                                // copy the welcome image as it was before unsuccessfully changing
                                try
                                {
                                    // Restores the previous welcome file under its original name
                                    // if copying the new one failed.
                                    System.IO.File.Copy(tempFile, System.IO.Path.Combine(m_skinConfig.ResourcesFolder, System.IO.Path.GetFileName(tempFile)), true);
                                }
                                catch (Exception ex)
                                {
                                    ConfigUtil.OnException(ex);
                                }
                            }
                            finally
                            {
                                // if the welcome image temporary file still exists
                                if (System.IO.File.Exists(tempFile))
                                {
                                    // delete the temporary file
                                    try
                                    {
                                        // The backup is always deleted at the end, whatever
                                        // happened to the copy.
                                        System.IO.File.Delete(tempFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        ConfigUtil.OnException(ex);
                                    }
                                }
                            }
                        }
                    }
                }

                // App.ico
                if (m_skinGraphicsList.ContainsKey("App.ico"))
                {
                    // The icon always lives at this fixed path, which is also the baseline the
                    // item's path is compared with.
                    string filePath = System.IO.Path.Combine(m_skinConfig.ResourcesFolder, "App.ico");
                    SkinGraphicsListItem skinGraphicsListItem = m_skinGraphicsList["App.ico"];
                    // Only an item with a loaded icon can be saved.
                    if (null != skinGraphicsListItem.m_image)
                    {
                        // An item whose path still equals the skin's own App.ico is unchanged and
                        // skipped.
                        if (string.Compare(skinGraphicsListItem.m_filePath, filePath, true, CultureInfo.InvariantCulture) != 0)
                        {
                            // the temporary file path
                            string tempFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.IO.Path.GetFileName(filePath));
                            // copy the icon to the temporary file
                            try
                            {
                                // Backs up the current icon before it is overwritten.
                                System.IO.File.Copy(filePath, tempFile, true);
                            }
                            catch (Exception ex)
                            {
                                ConfigUtil.OnException(ex);
                            }
                            // save the new skin icon
                            try
                            {
                                // The icon file is copied byte for byte, with no re-encoding,
                                // unlike the .jpg items.
                                System.IO.File.Copy(skinGraphicsListItem.m_filePath, filePath, true);
                            }
                            catch 
                            {
                                // if the app.ico doesn't exist
                                if (!System.IO.File.Exists(filePath))
                                {
                                    // restore the icon from the temporary file
                                    try
                                    {
                                        // Restores the backup only when the failed copy left no
                                        // App.ico behind.
                                        System.IO.File.Copy(tempFile, filePath, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        ConfigUtil.OnException(ex);
                                    }
                                }
                            }
                            finally
                            {
                                // if the temporary file still exists
                                if (System.IO.File.Exists(tempFile))
                                {
                                    // delete the temporary file
                                    try
                                    {
                                        // Deletes the icon backup once the replacement has been
                                        // dealt with.
                                        System.IO.File.Delete(tempFile);
                                    }
                                    catch (Exception ex) 
                                    {
                                        ConfigUtil.OnException(ex);
                                    }
                                }
                            }
                        }
                    }
                }

                // AlbumSample.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "AlbumSample.jpg");

                // OpacityEffect.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "OpacityEffect.jpg");

                // RedEyeEffect.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "RedEyeEffect.jpg");

                // NoEffect.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "NoEffect.jpg");

                // NoFrame.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "NoFrame.jpg");

                // NoMask.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "NoMask.jpg");

                // HugeFile.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "HugeFile.jpg");

                // IncorrectFormatFile.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "IncorrectFormatFile.jpg");

                // IncorrectName.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "IncorrectName.jpg");

                // MacintoshFile.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "MacintoshFile.jpg");

                // CoverPreviewBackLtr.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "CoverPreviewBackLtr.jpg");

                // CoverPreviewBackRtl.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "CoverPreviewBackRtl.jpg");

                // DefaultAlbum.jpg
                SaveSkinImage(m_skinConfig.ResourcesFolder, "DefaultAlbum.jpg");
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
	        // Only the designer component container is disposed here before the base class does
	        // its own cleanup.
	        if( disposing && (components != null) )
	        {
		        components.Dispose();
	        }
	        base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion
       
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SkinConfigCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Name = "SkinConfigCtrl";
            this.Size = new System.Drawing.Size(297, 482);
            this.ResumeLayout(false);

        }
    }
}
