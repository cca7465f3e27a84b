using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlbumMaker.Dialogs;
using AlbumMaker.Utils;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>
    /// The album editor: registration, new album, open/save/copy/delete,
    /// pictures, pages, preview. Each test works on its own copy of the shipped data, the main window built
    /// and initialised as the start does (not shown; message boxes stay hidden as in the API).
    /// </summary>
    public class AlbumEditorTests : IDisposable
    {
        /// <summary>The editor hands its data to the API's configuration; the API's own tests start without it.</summary>
        public void Dispose()
        {
            ObdeVan.ObdeVan.Config.CommonData = null;
        }

        internal static string CopyOfShippedData(Func<string, string> editIni = null)
        {
            string from = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            string to = Path.Combine(Path.GetTempPath(), "album-" + Path.GetRandomFileName());
            foreach (string name in new[] { "Albums", "Backgrounds", "Cliparts", "Effects", "Frames", "Lang", "Masks", "MyAlbums", "Skins", "TemplateSets" })
                CopyFolder(Path.Combine(from, name), Path.Combine(to, name));
            foreach (string file in Directory.GetFiles(from))
                if (!file.EndsWith(".dll") && !file.EndsWith(".exe") && !file.EndsWith(".pdb") && !file.EndsWith(".json"))
                    File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            if (editIni != null)
            {
                string ini = Path.Combine(to, "AlbumMaker.ini");
                File.WriteAllText(ini, editIni(File.ReadAllText(ini)), System.Text.Encoding.Unicode);
            }
            return to;
        }

        internal static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        internal static CommonData Configuration(string data)
        {
            CrossPlatform.OsUtils.ApplicationStartup = data;
            CommonData cd = new CommonData();
            Assert.True(cd.InitializeCommonCofig(false));
            MPRAppTexts.Init(cd.ConfigData.LangFolder, cd.Lang);
            return cd;
        }

        /// <summary>The main window on its data, initialised as the start does.</summary>
        private static MainForm Editor(string data)
        {
            MainForm mainForm = new MainForm(Configuration(data));
            Assert.True(mainForm.Init());
            return mainForm;
        }

        /// <summary>Shows a dialog and lets act drive it once it is up.</summary>
        internal static DialogResult Drive(Form dialog, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate { timer.Stop(); act(dialog); };
            timer.Start();
            return dialog.ShowDialog();
        }

        /// <summary>Lets act drive the window of type T that the code opens next, once it is up.</summary>
        internal static void WhenShown<T>(Action<T> act) where T : Form
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                T shown = Application.OpenForms.OfType<T>().SingleOrDefault(form => form.Visible);
                if (shown == null)
                    return;
                timer.Stop();
                act(shown);
            };
            timer.Start();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        private static void Handler(MainForm mainForm, string name)
        {
            typeof(MainForm).GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(mainForm, new object[] { null, EventArgs.Empty });
        }

        /// <summary>File > New album: the album type dialog creates the album, which then opens.</summary>
        private static AlbumOrderData NewAlbum(MainForm mainForm, string name)
        {
            NewAlbumDlg dialog = new NewAlbumDlg(mainForm.CommonData, mainForm.AlbumIO);
            Assert.Equal(DialogResult.OK, Drive(dialog, d =>
            {
                Find<TextBox>(d, "txtDescription").Text = name;
                Find<Button>(d, "btnOK").PerformClick();
            }));
            mainForm.OpenAlbum(dialog.AlbumData.AlbumOrderData);
            return mainForm.CommonData.AlbumOrderData;
        }

        private static string OrderFolder(MainForm mainForm)
        {
            return Path.Combine(mainForm.CommonData.LocalConfig.BaseFolder, mainForm.CommonData.AlbumOrderData.OrderData.Number);
        }

        private static int Pictures(string pck)
        {
            return File.ReadAllLines(pck).Count(line => line.StartsWith("PICTURE ="));
        }

        [Fact]
        public void FirstRunAsksForTheCustomerCodeAndTakesAKnownOne()
        {
            CommonData cd = Configuration(CopyOfShippedData(ini => ini.Replace("ASK_USER_NUMBER = 0", "ASK_USER_NUMBER = 1")));
            Assert.True(cd.LocalConfig.AskForUserNumber);
            Assert.False(cd.LocalConfig.InstallInitialized);
            Assert.True(string.IsNullOrEmpty(cd.CustomerData.Number));

            // the main window's check: a code is valid when a price group lists it as a customer
            EnterCustomerCodeDlg dialog = new EnterCustomerCodeDlg();
            dialog.ValidateCode = code => PricesFile.GetCustomerGroup(code, cd.Prices.Groups) != null;
            Assert.Equal(DialogResult.OK, Drive(dialog, d =>
            {
                dialog.CustomerCode = "1000";
                d.AcceptButton.PerformClick();
            }));
            Assert.Equal("1000", dialog.CustomerCode);
        }

        [Fact]
        public void AnUnknownCustomerCodeIsRefused()
        {
            Configuration(CopyOfShippedData());
            // the OK button leaves the result to its handler, so the code is checked before the dialog closes
            EnterCustomerCodeDlg dialog = new EnterCustomerCodeDlg();
            List<string> checkedCodes = new List<string>();
            dialog.ValidateCode = code => { checkedCodes.Add(code); return false; };
            bool stayedOpen = false;
            Assert.NotEqual(DialogResult.OK, Drive(dialog, d =>
            {
                dialog.CustomerCode = "999";
                Timer later = new Timer { Interval = 300 };
                later.Tick += delegate
                {
                    if (Application.OpenForms.Count > 1)
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != d).ToList())
                            form.Close(); // the "code not valid" message
                        return;
                    }
                    later.Stop();
                    stayedOpen = d.Visible;
                    d.CancelButton.PerformClick();
                };
                later.Start();
                d.AcceptButton.PerformClick();
            }));
            Assert.Equal(new[] { "999" }, checkedCodes);
            Assert.True(stayedOpen);
        }

        [Fact]
        public void NewAlbumOpensWithItsPagesAndLayouts()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                AlbumOrderData order = NewAlbum(mainForm, "Holiday");
                Assert.Equal("Holiday", order.OrderData.Description);
                Assert.Equal(4, mainForm.CommonData.PagesData.Count);
                Assert.Equal(4, mainForm.listViewAlbumPages.Count);
                for (int i = 0; i < 4; i++)
                    Assert.True(File.Exists(Path.Combine(OrderFolder(mainForm), "page_" + (i + 1), "page_" + (i + 1) + ".pck")));
                // the first page is shown, and the Page layouts toolbox lists the set's layouts for it
                Assert.Equal(0, mainForm.CommonData.Page1);
                Assert.True(mainForm.listViewTemplates.Count > 0);
            }
        }

        [Fact]
        public void NewAlbumOfTheCoverTypeOpensOnItsCoverAndPricesIt()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                NewAlbumDlg dialog = new NewAlbumDlg(mainForm.CommonData, mainForm.AlbumIO);
                Assert.Equal(DialogResult.OK, Drive(dialog, d =>
                {
                    ListBox types = Find<ListBox>(d, "listAlbumTypes");
                    types.SelectedIndex = types.FindStringExact("Photobook");
                    Find<NumericUpDown>(d, "numPages").Value = 22;
                    Find<Button>(d, "btnOK").PerformClick();
                }));
                mainForm.OpenAlbum(dialog.AlbumData.AlbumOrderData);
                CommonData cd = mainForm.CommonData;

                // the cover first, shown, on the set's 40 x 20 cover layout with its picture frame; then the 22 pages
                Assert.Equal(AlbumPageType.SpreadCover, ((AlbumOrderData.AlbumPage)cd.AlbumOrderData.Pages[0]).PageType);
                Assert.Equal(23, cd.PagesData.Count);
                Assert.Equal(40, cd.PageTemplate1.SizeX);
                Assert.Single(cd.PageTemplate1.Elements.OfType<PicInstance>());

                // the basket's price: 34.90 for 20 pages, one more block of 2 pages at 2.50, the printed cover 5.00
                float order = 0, album = 0, pages = 0, cover = 0, finishing = 0;
                OrderItem item = new OrderItem { AlbumOrderData = cd.AlbumOrderData, AlbumTypeData = cd.AlbumData.AlbumTypeData };
                Assert.True(item.CalculateAlbumPrice(cd.Prices, 1, ref order, ref album, ref pages, ref cover, ref finishing));
                Assert.Equal(37.40f, pages, 2);
                Assert.Equal(5f, cover, 2);
                Assert.Equal(42.40f, album, 2);
            }
        }

        [Fact]
        public void PageStripAndShownPageHaveTheirRenderedImages()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                NewAlbum(mainForm, "Render");
                Image page = ((PageData)mainForm.CommonData.PagesData[0]).m_image;
                Assert.NotNull(page);
                Assert.Equal(page.Width, page.Height); // a 20 x 20 cm page
                Assert.Same(page, mainForm.picDisplayedPage1.Image);
            }
        }

        [Fact]
        public void PagesAreListedOnceWhenTheStripIsRebuilt()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                NewAlbum(mainForm, "Twice");
                mainForm.DisplayPagesListView();
                Assert.Equal(4, mainForm.listViewAlbumPages.Count);
            }
        }

        [Fact]
        public void SaveCloseOpenCopyAndDeleteAnAlbum()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                NewAlbum(mainForm, "Keep");
                string number = mainForm.CommonData.AlbumOrderData.OrderData.Number;
                string folder = OrderFolder(mainForm);
                Handler(mainForm, "miFileSave_Click");
                Assert.Equal(1, Pictures(Path.Combine(folder, "page_1", "page_1.pck")));

                mainForm.CloseDisplayedItem();
                Assert.Null(mainForm.CommonData.AlbumOrderData);
                ArrayList orders = new ArrayList();
                mainForm.AlbumIO.ReadOrdersFromDisk(orders, false, true, false);
                mainForm.OpenAlbum(orders.Cast<AlbumOrderData>().Single(o => o.OrderData.Number == number));
                Assert.Equal(4, mainForm.listViewAlbumPages.Count);

                // File > Create another copy (same album type): the copy opens in its place
                Handler(mainForm, "miFileSaveAs_Click");
                string copy = mainForm.CommonData.AlbumOrderData.OrderData.Number;
                Assert.NotEqual(number, copy);
                Assert.Equal("Keep", mainForm.CommonData.AlbumOrderData.OrderData.Description);
                Assert.Equal(4, mainForm.listViewAlbumPages.Count);

                // File > Delete album removes the order the dialog names
                mainForm.CloseDisplayedItem();
                Assert.True(mainForm.AlbumIO.RemoveOrder(number));
                Assert.False(Directory.Exists(folder));
                Assert.True(Directory.Exists(Path.Combine(mainForm.CommonData.LocalConfig.BaseFolder, copy)));
            }
        }

        [Fact]
        public void AnAlbumOpenedAfterAnotherHasTheKeyboardForItsShortcuts()
        {
            using (MainForm mainForm = new MainForm(Configuration(CopyOfShippedData())))
            {
                // shown as the start shows it (its load initialises it); the welcome screen's Close
                Timer close = new Timer { Interval = 200 };
                close.Tick += delegate
                {
                    foreach (WelcomeScreenDlg welcome in Application.OpenForms.OfType<WelcomeScreenDlg>().ToList())
                        typeof(WelcomeScreenDlg).GetMethod("OnClose", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(welcome, null);
                };
                close.Start();
                mainForm.Show();
                close.Stop();

                NewAlbum(mainForm, "First");
                // File > New closes the open album first; Ctrl+S reaches the menu only through a focused control
                mainForm.CloseDisplayedItem();
                NewAlbum(mainForm, "Second");
                Assert.True(mainForm.listViewAlbumPages.Focused);
            }
        }

        [Fact]
        public void CopysPageSamplesAreWrittenInThePageFolders()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                NewAlbum(mainForm, "Samples");
                Handler(mainForm, "miFileSaveAs_Click");
                string folder = OrderFolder(mainForm);
                Assert.True(File.Exists(Path.Combine(folder, "page_1", "SampleImage.jpg")));
                Assert.Empty(Directory.GetFiles(folder, "*SampleImage.jpg"));
            }
        }

        private static List<PictureFileData> MakePictures(params Size[] sizes)
        {
            string folder = Path.Combine(Path.GetTempPath(), "pictures-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            List<PictureFileData> pictures = new List<PictureFileData>();
            for (int i = 0; i < sizes.Length; i++)
            {
                string path = Path.Combine(folder, "p" + i + ".jpg");
                using (Bitmap bitmap = new Bitmap(sizes[i].Width, sizes[i].Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                        g.Clear(Color.FromArgb(40 * i, 100, 200));
                    bitmap.Save(path, ImageFormat.Jpeg);
                }
                Assert.Equal(PictureFileData.PictureFileState.ValidFile, PictureFileData.CheckPictureFileState(path));
                pictures.Add(new PictureFileData { Path = path, AdjustedFileName = Path.GetFileName(path) });
            }
            return pictures;
        }

        [Fact]
        public void AddRotateAndRemovePictures()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                NewAlbum(mainForm, "Pictures");
                string pictures = Path.Combine(OrderFolder(mainForm), "Pictures");
                Assert.True(mainForm.AlbumIO.AddPictureFilesToAlbum(MakePictures(new Size(1200, 900), new Size(300, 200))));
                mainForm.DisplayImagesListView(-1, false);
                Assert.Equal(2, mainForm.listViewImages.Count);

                // Images > Rotate right on the first picture
                mainForm.listViewImages.SetImageSelected(0, true);
                mainForm.miImagesRotateRight_Click(null, EventArgs.Empty);
                using (Image rotated = Image.FromFile(Path.Combine(pictures, "p0.jpg")))
                    Assert.Equal(new Size(900, 1200), rotated.Size);

                // Images > Remove selected images
                mainForm.listViewImages.SelectAll(false);
                mainForm.listViewImages.SetImageSelected(1, true);
                Handler(mainForm, "btnRemoveImages_Click");
                Assert.Equal(1, mainForm.listViewImages.Count);
                Assert.False(File.Exists(Path.Combine(pictures, "p1.jpg")));
            }
        }

        [Fact]
        public void AddedPicturesGetTheirLowResolutionCopyAndAreListedAgainOnOpen()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                AlbumOrderData order = NewAlbum(mainForm, "LowRes");
                Assert.True(mainForm.AlbumIO.AddPictureFilesToAlbum(MakePictures(new Size(1600, 1200))));
                using (Image lowRes = Image.FromFile(Path.Combine(OrderFolder(mainForm), "Pictures", "LowRes", "p0.jpg")))
                    Assert.Equal(mainForm.CommonData.LocalConfig.MaxImgSize, lowRes.Width);

                mainForm.CloseDisplayedItem();
                mainForm.OpenAlbum(order);
                Assert.Equal(1, mainForm.listViewImages.Count);
            }
        }

        [Fact]
        public void ASharedWebPictureIsAddedFromItsFullImageNotFromItsThumbnail()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            byte[] full = File.ReadAllBytes(MakePictures(new Size(1600, 1200))[0].Path);
            // the PhotoShare service hands the full picture at its image address
            using (var service = new System.Net.HttpListener())
            {
                service.Prefixes.Add("http://127.0.0.1:" + port + "/");
                service.Start();
                service.BeginGetContext(result =>
                {
                    try
                    {
                        System.Net.HttpListenerContext call = service.EndGetContext(result);
                        call.Response.OutputStream.Write(full, 0, full.Length);
                        call.Response.Close();
                    }
                    catch (Exception) { }
                }, null);
                using (MainForm mainForm = Editor(CopyOfShippedData()))
                {
                    NewAlbum(mainForm, "Shared");
                    PictureFileData shared = MakePictures(new Size(300, 200))[0]; // the thumbnail the selector listed
                    shared.IsSharedFile = true;
                    shared.ImageUri = "http://127.0.0.1:" + port + "/full.jpg";
                    Assert.True(mainForm.AlbumIO.AddPictureFilesToAlbum(new List<PictureFileData> { shared }));
                    using (Image picture = Image.FromFile(Path.Combine(OrderFolder(mainForm), "Pictures", "p0.jpg")))
                        Assert.Equal(new Size(1600, 1200), picture.Size);
                }
            }
        }

        [Fact]
        public void PicturesPlacedOnPagesAreMarkedUsedAfterOpening()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                AlbumOrderData order = NewAlbum(mainForm, "Used");
                Assert.True(mainForm.AlbumIO.AddPictureFilesToAlbum(MakePictures(new Size(800, 600))));
                TemplateFileSingle page = ((PageData)mainForm.CommonData.PagesData[0]).TemplateFileSingle;
                page.Elements.OfType<PicInstance>().First().FileName = "p0.jpg";
                Handler(mainForm, "miFileSave_Click");

                mainForm.CloseDisplayedItem();
                mainForm.OpenAlbum(order);
                Assert.True(mainForm.listViewImages.GetUsedAt(0));
            }
        }

        [Fact]
        public void PictureSelectorListsAreLaidOutAndADoubleClickMovesAPicture()
        {
            Configuration(CopyOfShippedData());
            using (SelectImagesCtrl selector = new SelectImagesCtrl())
            {
                Rectangle area = new Rectangle(Point.Empty, selector.Size);
                Assert.True(area.Contains(selector.mplvPictures.Bounds) && selector.mplvPictures.Width > 0);
                Assert.True(area.Contains(selector.mplvAlbumPictures.Bounds) && selector.mplvAlbumPictures.Width > 0);
                Assert.False(selector.mplvPictures.Bounds.IntersectsWith(selector.mplvAlbumPictures.Bounds));

                selector.mplvPictures.AddImage(MakePictures(new Size(400, 300))[0].Path, "p0.jpg");
                selector.mplvPictures.SetImageSelected(0, true);
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(selector.mplvPictures, new object[] { EventArgs.Empty });
                Assert.Equal(0, selector.mplvPictures.Count);
                Assert.Equal(1, selector.mplvAlbumPictures.Count);
            }
        }

        [Fact]
        public void PictureSelectorZoomButtonsShowFewerOrMorePictures()
        {
            Configuration(CopyOfShippedData());
            using (SelectImagesCtrl selector = new SelectImagesCtrl())
            {
                typeof(SelectImagesCtrl).GetMethod("BuildAlbumPicturesView", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(selector, null); // as on load: 3 x 3 and 2 x 5
                MethodInfo click = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
                click.Invoke(selector.btnZoomIn, new object[] { EventArgs.Empty });
                Assert.Equal(new[] { 2, 2 }, new[] { selector.mplvPictures.Cols, selector.mplvPictures.Rows });
                click.Invoke(selector.btnZoomOut, new object[] { EventArgs.Empty });
                Assert.Equal(new[] { 3, 3 }, new[] { selector.mplvPictures.Cols, selector.mplvPictures.Rows });
                click.Invoke(selector.btnAlbumPicZoomIn, new object[] { EventArgs.Empty });
                Assert.Equal(new[] { 1, 3 }, new[] { selector.mplvAlbumPictures.Cols, selector.mplvAlbumPictures.Rows });
                click.Invoke(selector.btnAlbumPicZoomOut, new object[] { EventArgs.Empty });
                Assert.Equal(new[] { 2, 5 }, new[] { selector.mplvAlbumPictures.Cols, selector.mplvAlbumPictures.Rows });
            }
        }

        [Fact]
        public void CreateFlashPreviewWritesThePlayerWithTheAlbumsPages()
        {
            string data = CopyOfShippedData();
            using (MainForm mainForm = Editor(data))
            {
                NewAlbum(mainForm, "Preview");
                // View > Create flash preview, past its folder dialog: the album saved with its
                // page samples, the player from the common folder's Flash_Preview (a plain page
                // here), and the album's pages beside it.
                typeof(MainForm).GetMethod("SaveAlbum", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool), typeof(bool), typeof(bool) }, null)
                    .Invoke(mainForm, new object[] { true, true, true });
                CommonConfigData config = mainForm.CommonData.ConfigData;
                string player = Path.Combine(config.CommonFolder, "Flash_Preview");
                Directory.CreateDirectory(player);
                File.WriteAllText(Path.Combine(player, "Default.html"), "<html></html>");
                string number = mainForm.CommonData.AlbumOrderData.OrderData.Number;
                string destination = Path.Combine(data, "Out", number);
                string html = string.Empty, message = string.Empty;

                Assert.True(AlbumFlashPreview.RunAlbumFlashPreview(Path.Combine(config.AlbumBaseFolder, number), player, config.AlbumFolder, destination, ref html, ref message), message);
                Assert.Equal(Path.Combine(destination, "Default.html"), html);
                int pages = Directory.GetFiles(Path.Combine(destination, "pages"), "*.jpg").Length;
                Assert.Equal(2 + 2 * mainForm.listViewAlbumPages.Count, pages);
                Assert.Contains("<page src=\"pages/" + pages + ".jpg\"/>", File.ReadAllText(Path.Combine(destination, "xml", "Pages.xml")));
            }
        }

        [Fact]
        public void MovedPagesKeepTheirContentBothWays()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                NewAlbum(mainForm, "Move");
                string folder = OrderFolder(mainForm);
                mainForm.ActionsManager.ChangePageTemplate(Path.Combine(mainForm.CommonData.ConfigData.TemplateSetFolder, "Classic", "TwoPictures", "TwoPictures.pck"));
                Handler(mainForm, "miPagesMoveForward_Click");
                Handler(mainForm, "miPagesMoveForward_Click");
                Handler(mainForm, "miPageBackwards_Click");
                Assert.Equal(new[] { 1, 2, 1, 1 }, mainForm.CommonData.PagesData.Cast<PageData>().Select(p => p.NumOfImageElements));
                Handler(mainForm, "miFileSave_Click");
                Assert.Equal(new[] { 1, 2, 1, 1 }, Enumerable.Range(1, 4).Select(n => Pictures(Path.Combine(folder, "page_" + n, "page_" + n + ".pck"))));
            }
        }

        [Fact]
        public void PagesNextDuplicateLayoutAndMove()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                NewAlbum(mainForm, "Pages");
                string folder = OrderFolder(mainForm);

                // Pages > Display next page
                Handler(mainForm, "miPagesNext_Click");
                Assert.Equal(1, mainForm.CommonData.Page1);

                // Pages > Duplicate page: a fifth page after the shown one
                Handler(mainForm, "miPagesDuplicate_Click");
                Assert.Equal(5, mainForm.listViewAlbumPages.Count);
                Assert.True(Directory.Exists(Path.Combine(folder, "page_5")));

                // a layout with four pictures for the shown page, then that page moves right
                int shown = mainForm.CommonData.Page1;
                mainForm.ActionsManager.ChangePageTemplate(Path.Combine(mainForm.CommonData.ConfigData.TemplateSetFolder, "Classic", "FourPictures", "FourPictures.pck"));
                Handler(mainForm, "miPagesMoveForward_Click");
                Assert.Equal(shown + 1, mainForm.CommonData.Page1);
                Assert.Equal(GeneralUtils.GetDisplayLabel(mainForm.CommonData, shown + 1), Find<Control>(mainForm, "lblPages").Text);
                Handler(mainForm, "miFileSave_Click");
                string name = "page_" + (shown + 2);
                Assert.Equal(4, Pictures(Path.Combine(folder, name, name + ".pck")));
            }
        }

        [Fact]
        public void AlbumPreviewShowsTheAlbumsPages()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                AlbumOrderData album = NewAlbum(mainForm, "Preview");
                string properties = null;
                int pages = -1;
                // View > Show album preview: the preview is read once it is up, then closed
                WhenShown<AlbumViewDlg>(preview =>
                {
                    properties = Find<TextBox>(preview, "txtAlbumProperies").Text;
                    pages = Find<TelbeLia.Controls.AlbumViewPanel>(preview, "m_AlbumViewPanel").AlbumPages.Length;
                    preview.Close();
                });
                Handler(mainForm, "miViewHtmlPreview_Click");
                Assert.Contains("Album number: " + album.OrderData.Number, properties);
                Assert.Equal(album.Pages.Count, pages);
            }
        }

        [Fact]
        public void ACopiedPageHasAPageOfItsOwn()
        {
            TemplateFileSingle page = new TemplateFileSingle(), copy = new TemplateFileSingle();
            Assert.True(page.ReadTemplate(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TemplateSets", "Classic", "TwoPictures", "TwoPictures.pck")));
            copy.Copy(page);
            Assert.Contains(copy.GL_PageMem, ObdeVan.XCode.OpenPages);
            Assert.NotEqual(page.GL_PageMem, copy.GL_PageMem);
            copy.Clean();                   // closing the copy leaves the page it was copied from open
            Assert.Contains(page.GL_PageMem, ObdeVan.XCode.OpenPages);
            page.Clean();
        }

        [Fact]
        public void ResolvingATemplateSetRemovesItsWrongSizedPageOnly()
        {
            using (MainForm mainForm = Editor(CopyOfShippedData()))
            {
                // two pages, a third of the cover's size and with no page number, then two covers
                string sets = mainForm.CommonData.ConfigData.TemplateSetFolder;
                string[] names = { "page_1", "page_2", "Extra", "covers_1", "covers_2" };
                string albmc = "NAME = Fix\nSIZE_WIDTH = 20\nSIZE_HEIGHT = 20\nBINDING_METHOD = 1\nPAGE_LIST_START\n";
                foreach (string name in names)
                {
                    string from = name.StartsWith("page") ? Path.Combine(sets, "Classic", "OnePicture", "OnePicture.pck") : Path.Combine(sets, "Photobook", "covers_1", "covers_1.pck");
                    Directory.CreateDirectory(Path.Combine(sets, "Fix", name));
                    File.Copy(from, Path.Combine(sets, "Fix", name, name + ".pck"));
                    albmc += "PAGE_START\nPAGE_NAME = " + name + "\nPAGE_TYPE = " + (name.StartsWith("covers") ? 7 : 1) + "\nPAGE_END\n";
                }
                File.WriteAllText(Path.Combine(sets, "Fix", "Fix.albmc"), albmc + "PAGE_LIST_END\n", System.Text.Encoding.Unicode);

                Assert.True(mainForm.AlbumIO.ResolveTemplateSet("Fix"));
                FileTemplateSet set = new FileTemplateSet();
                Assert.True(set.ReadTemplateSet(sets, "Fix"));
                Assert.Equal(new[] { "page_1", "page_2", "covers_1", "covers_2" }, set.TemplateSet.Pages.Cast<TemplateSetData.Page>().Select(p => p.Name));
                Assert.True(File.Exists(Path.Combine(sets, "Fix", "covers_2", "covers_2.pck")));
            }
        }

        [Fact]
        public void OwnersSavedAsAnEmptyListAreNotLoadedAgain()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            OwnersUtil.SaveOwners(new List<ContactData> { new ContactData { Number = "1000", Company = "Lab" } }, file);
            Assert.Single(OwnersUtil.LoadOwners(file));
            OwnersUtil.SaveOwners(new List<ContactData>(), file);   // the last owner removed
            Assert.Empty(OwnersUtil.LoadOwners(file));
            File.Delete(file);
        }
    }
}
