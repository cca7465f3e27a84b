using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlbumMaker.Dialogs;
using AlbumMaker.Utils;
using TelbeLia.Controls;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using Xunit;

namespace AlbumMaker.Tests
{
    /// <summary>
    /// The album editor: page editing on the canvas and page design. Each test
    /// works on its own copy of the shipped data, the main window built and initialised as the
    /// start does (not shown), driven through its mouse handlers, menu handlers and dialogs.
    /// </summary>
    public class CanvasTests
    {
        /// <summary>The main window on a copy of the data with a new album open, holding one picture.</summary>
        private static MainForm EditorWithAlbum()
        {
            CrossPlatform.OsUtils.ApplicationStartup = AlbumEditorTests.CopyOfShippedData();
            CommonData cd = new CommonData();
            Assert.True(cd.InitializeCommonCofig(false));
            MPRAppTexts.Init(cd.ConfigData.LangFolder, cd.Lang);
            MainForm mainForm = new MainForm(cd);
            Assert.True(mainForm.Init());
            Assert.True(mainForm.m_toolBoxUtil.InitTools()); // as the window's first showing does

            NewAlbumDlg dialog = new NewAlbumDlg(cd, mainForm.AlbumIO);
            Assert.Equal(DialogResult.OK, AlbumEditorTests.Drive(dialog, d =>
            {
                d.Controls.Find("txtDescription", true)[0].Text = "Canvas";
                ((Button)d.Controls.Find("btnOK", true)[0]).PerformClick();
            }));
            mainForm.OpenAlbum(dialog.AlbumData.AlbumOrderData);

            string picture = Path.Combine(Path.GetTempPath(), "canvas-" + Path.GetRandomFileName() + ".jpg");
            using (Bitmap bitmap = new Bitmap(1600, 1200))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.SteelBlue);
                bitmap.Save(picture, ImageFormat.Jpeg);
            }
            Assert.True(mainForm.AlbumIO.AddPictureFilesToAlbum(new List<PictureFileData> { new PictureFileData { Path = picture, AdjustedFileName = "p0.jpg" } }));
            mainForm.DisplayImagesListView(-1, false);
            return mainForm;
        }

        private static void Handler(MainForm mainForm, string name)
        {
            typeof(MainForm).GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(mainForm, new object[] { null, EventArgs.Empty });
        }

        // The page's elements as they stand (undo and redo swap the page's template).
        private static TemplateFileSingle Page(MainForm mainForm) { return mainForm.CommonData.PageTemplate1; }
        private static PicInstance Frame(MainForm mainForm) { return Page(mainForm).Elements.OfType<PicInstance>().First(); }

        private static Point Inside(TmplFileElement element)
        {
            return new Point(element.Left + element.Width / 3, element.Top + element.Height / 3);
        }

        /// <summary>A mouse press and release on the page, from one point to another.</summary>
        private static void Mouse(MainForm mainForm, Point down, Point up)
        {
            mainForm.m_mouseUtils.OnMouseDown(mainForm.picDisplayedPage1, new MouseEventArgs(MouseButtons.Left, 1, down.X, down.Y, 0));
            mainForm.m_mouseUtils.OnMouseUp(mainForm.picDisplayedPage1, new MouseEventArgs(MouseButtons.Left, 1, up.X, up.Y, 0));
        }

        private static string[] SavedPage(MainForm mainForm)
        {
            Handler(mainForm, "miFileSave_Click");
            string folder = Path.Combine(mainForm.CommonData.LocalConfig.BaseFolder, mainForm.CommonData.AlbumOrderData.OrderData.Number);
            return File.ReadAllLines(Path.Combine(folder, "page_1", "page_1.pck"));
        }

        [Fact]
        public void APictureIsPlacedInItsFrameAndEditedOnTheCanvas()
        {
            using (MainForm mainForm = EditorWithAlbum())
            {
                MouseEventsUtils mouse = mainForm.m_mouseUtils;

                // a click in the frame selects it; the picture dropped from the strip fills it
                Mouse(mainForm, Inside(Frame(mainForm)), Inside(Frame(mainForm)));
                Assert.Same(Frame(mainForm), mouse.m_selectedElements.Cast<object>().Single());
                mainForm.listViewImages.SetImageSelected(0, true);
                typeof(MouseEventsUtils).GetField("m_dragType", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(mouse, Enum.Parse(typeof(MouseEventsUtils).GetNestedType("DragType", BindingFlags.Public | BindingFlags.NonPublic), "ImageList"));
                typeof(MouseEventsUtils).GetField("m_draggedImageName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mouse, "p0.jpg");
                typeof(MouseEventsUtils).GetMethod("SetPicInstanceImage", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(mouse, new object[] { Frame(mainForm), "p0.jpg" });
                Assert.Equal("p0.jpg", Frame(mainForm).FileName);

                // dragging the frame moves it 35 pixels right; its resize handle on the right makes it narrower
                double left = Frame(mainForm).LeftReal, width = Frame(mainForm).WidthReal;
                Mouse(mainForm, Inside(Frame(mainForm)), Inside(Frame(mainForm)) + new Size(35, 0));
                Assert.True(Frame(mainForm).LeftReal > left + 0.5);
                PicInstance frame = Frame(mainForm);
                Point handle = new Point(frame.Left + frame.Width, frame.Top + frame.Height / 2);
                Mouse(mainForm, handle, handle - new Size(35, 0));
                Assert.True(Frame(mainForm).WidthReal < width - 0.5);

                // Format: a bit to the right, flipped, to the front, centred; undo takes the centring back
                Handler(mainForm, "miFormatRotateRightSmall_Click");
                Handler(mainForm, "miFormatFlipHorizontal_Click");
                Handler(mainForm, "miFormatOrderToFront_Click");
                Handler(mainForm, "miFormatCenterInPageH_Click");
                double centred = (Page(mainForm).SizeX - Frame(mainForm).WidthReal) / 2;
                Assert.Equal(centred, Frame(mainForm).LeftReal, 1);
                Handler(mainForm, "miEditUndo_Click");
                Assert.NotEqual(centred, Frame(mainForm).LeftReal, 1);
                Handler(mainForm, "miEditRedo_Click");
                Assert.Equal(centred, Frame(mainForm).LeftReal, 1);

                // Edit > Select all, Format > Same size > Width: the text gets the frame's width
                Handler(mainForm, "miEditSelAll_Click");
                Handler(mainForm, "miFormatSameSizeW_Click");
                TmplFileElement text = Page(mainForm).Elements.Cast<TmplFileElement>().Single(e => !(e is PicInstance));
                Assert.Equal(Frame(mainForm).WidthReal, text.WidthReal, 1);

                // copy the frame, then paste it with nothing selected: a second picture on the page
                mouse.ClearSelected();
                Mouse(mainForm, Inside(Frame(mainForm)), Inside(Frame(mainForm)));
                Handler(mainForm, "miEditCopy_Click");
                mouse.ClearSelected();
                Handler(mainForm, "miEditPaste_Click");
                Assert.Equal(2, Page(mainForm).Elements.OfType<PicInstance>().Count());

                string[] saved = SavedPage(mainForm);
                Assert.Equal(2, saved.Count(line => line == "PIC_FILE_NAME = p0.jpg"));
                Assert.Contains("PIC_ROTATE = 5", saved);
                Assert.Contains("PIC_ACTION = Flip 1 0", saved);
                Assert.Contains("PIC_WARN_FOR_PRINT = 0", saved); // 1600 x 1200 pixels print well at this size
            }
        }

        [Fact]
        public void FrameMaskEffectBackgroundsTextAndBarcodeMakeThePageDesign()
        {
            using (MainForm mainForm = EditorWithAlbum())
            {
                Mouse(mainForm, Inside(Frame(mainForm)), Inside(Frame(mainForm)));

                // Frames: the first frame after "no frame" is the white border, set in its dialog
                Handler(mainForm, "miViewFrames_Click");
                mainForm.listViewFrames.SetImageSelected(1, true);
                AlbumEditorTests.WhenShown<WhiteBorderDlg>(border =>
                {
                    ((NumericUpDown)border.Controls.Find("numericBorderWidth", true)[0]).Value = 0.8m;
                    ((Button)border.Controls.Find("btnOK", true)[0]).PerformClick();
                });
                mainForm.listViewFrames_DoubleClick(null, EventArgs.Empty);

                // Masks and Effects: the shipped oval mask and sepia effect
                Handler(mainForm, "miViewMasks_Click");
                mainForm.listViewMasks.SetImageSelected(1, true);
                mainForm.listViewMasks_DoubleClick(null, EventArgs.Empty);
                Handler(mainForm, "miViewEffects_Click");
                mainForm.listViewEffects.SetImageSelected(Enumerable.Range(0, mainForm.listViewEffects.Count)
                    .Single(i => mainForm.listViewEffects.GetLabelAt(i) == "Sepia"), true);
                mainForm.listViewEffects_DoubleClick(null, EventArgs.Empty);

                // Backgrounds: a solid colour on this page, then copied to all pages
                Handler(mainForm, "miViewBG_Click");
                mainForm.listViewBG.SetImageSelected(0, true);
                mainForm.listViewBG_DoubleClick(null, EventArgs.Empty);
                Handler(mainForm, "miEditCopyBG_Click");
                Handler(mainForm, "miEditPasteSpecialAllBackground_Click");

                // A barcode text (as a page layout may hold one) is edited in its own dialog
                TxtInstance barcode = Page(mainForm).Elements.OfType<TxtInstance>().Single();
                barcode.Barcode = true;
                mainForm.m_mouseUtils.ClearSelected();
                Mouse(mainForm, Inside(barcode), Inside(barcode));
                AlbumEditorTests.WhenShown<AddTextDialog>(dialog =>
                {
                    dialog.textCtl.Text = "12345678";
                    ((Button)dialog.Controls.Find("btnOK", true)[0]).PerformClick();
                });
                mainForm.m_editUtil.EditClickedText();

                // Texts: a text typed in the text dialog becomes a text of the page
                mainForm.m_mouseUtils.ClearSelected();
                AlbumEditorTests.WhenShown<TextFormatDlgEx>(dialog =>
                {
                    RichTextBoxEx box = FindAll<RichTextBoxEx>(dialog).First();
                    foreach (char c in "Summer")
                        box.SelectedText = c.ToString();
                    ((Button)dialog.Controls.Find("m_OkButton", true)[0]).PerformClick();
                });
                mainForm.m_mouseUtils.AddTextElementEx(false);

                string[] saved = SavedPage(mainForm);
                Assert.Contains("PIC_FRAME_NAME = " + FrameData.BORDER_FRAME_NAME, saved);
                Assert.Contains("PIC_FRAME_BORDER = 0.8", saved);
                Assert.Contains("PIC_MASK_FILE = Oval.png", saved);
                Assert.Contains("PIC_EFFECT = Sepia", saved);
                Assert.Contains("TEXT_SIMPLE = Summer", saved);
                Assert.Contains("TEXT_VALUE = 12345678", saved);
                Assert.Contains("TEXT_BARCODE = 1", saved);
                string colour = saved.Single(line => line.StartsWith("BG_MULTIPLE_LAYOUT_ITEM_BACK_COLOR"));
                Assert.NotEqual("BG_MULTIPLE_LAYOUT_ITEM_BACK_COLOR = 255,255,255", colour);
                string folder = Path.Combine(mainForm.CommonData.LocalConfig.BaseFolder, mainForm.CommonData.AlbumOrderData.OrderData.Number);
                Assert.Contains(colour, File.ReadAllLines(Path.Combine(folder, "page_4", "page_4.pck")));
            }
        }

        [Fact]
        public void ATextEditedAgainKeepsItsFontSizeBoldAndColour()
        {
            using (MainForm mainForm = EditorWithAlbum())
            {
                // a text added in a font, size 24, bold and red, then opened again, typed on at its end until it wraps and centred
                AlbumEditorTests.WhenShown<TextFormatDlgEx>(dialog =>
                {
                    RichTextBoxEx box = FindAll<RichTextBoxEx>(dialog).First();
                    box.SelectionFont = new Font("DejaVu Serif", 24, FontStyle.Bold);
                    box.SelectionColor = Color.Red;
                    box.SelectedText = "Welcome to the harbour";
                    ((Button)dialog.Controls.Find("m_OkButton", true)[0]).PerformClick();
                });
                mainForm.m_mouseUtils.AddTextElementEx(false);
                Exception typing = null;
                HorizontalAlignment centred = HorizontalAlignment.Left;
                AlbumEditorTests.WhenShown<TextFormatDlgEx>(dialog =>
                {
                    RichTextBoxEx box = FindAll<RichTextBoxEx>(dialog).First();
                    box.Select(box.TextLength, 0);
                    try
                    {
                        foreach (char key in " today")
                        {
                            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic)
                                .Invoke(box, new object[] { Message.Create(box.Handle, 0x0102 /* WM_CHAR */, (IntPtr)key, IntPtr.Zero) });
                            Application.DoEvents();
                        }
                        box.EX_SelectionAlignment = HorizontalAlignment.Center; // Align center, the caret on the wrapped line
                        box.Select(0, 0);
                        centred = ((RichTextBox)box).SelectionAlignment;
                    }
                    catch (Exception e)
                    {
                        typing = e.GetBaseException();
                    }
                    ((Button)dialog.Controls.Find("m_OkButton", true)[0]).PerformClick();
                });
                mainForm.m_editUtil.EditClickedRTFText();
                Assert.Null(typing);
                Assert.Equal(HorizontalAlignment.Center, centred);

                // another text added after the edit
                AlbumEditorTests.WhenShown<TextFormatDlgEx>(dialog =>
                {
                    FindAll<RichTextBoxEx>(dialog).First().SelectedText = "Pier";
                    ((Button)dialog.Controls.Find("m_OkButton", true)[0]).PerformClick();
                });
                mainForm.m_mouseUtils.AddTextElementEx(false);

                string[] saved = SavedPage(mainForm);
                Assert.Contains("TEXT_SIMPLE = Pier", saved);
                string text = string.Join("\n", saved);
                Assert.Contains("TEXT_SIMPLE = Welcome to the harbour today", text);
                Assert.Contains(" DejaVu Serif;", text);
                Assert.Contains("\\fs48", text);
                Assert.Matches(@"\\b[\\ ]", text);
                Assert.Contains("\\red255\\green0\\blue0", text);

                // the page read again, as the editor opens it: the rich text comes back with its lines
                TemplateFileSingle reread = new TemplateFileSingle();
                Assert.True(reread.ReadTemplate(Path.Combine(mainForm.CommonData.LocalConfig.BaseFolder, mainForm.CommonData.AlbumOrderData.OrderData.Number, "page_1", "page_1.pck")));
                RTFTextInstance pier = reread.Elements.OfType<RTFTextInstance>().Single(t => t.Text.Contains("Pier"));
                int begin = Array.IndexOf(saved, "TEXT_SIMPLE = Pier");
                begin = Array.IndexOf(saved, "RTF_BEGIN", begin) + 1;
                Assert.Equal(string.Join("\n", saved, begin, Array.IndexOf(saved, "RTF_END", begin) - begin).TrimEnd('\n'), pier.Text.Replace(Environment.NewLine, "\n").TrimEnd('\n'));
            }
        }

        [Fact]
        public void TextPastedOnASelectedTextChangesOnlyThatText()
        {
            using (MainForm mainForm = EditorWithAlbum())
            {
                // the page's text copied and pasted below and above it: three texts, each with its own words and colour
                Point layoutText = Inside(Page(mainForm).Elements.OfType<TxtInstance>().Single());
                Mouse(mainForm, layoutText, layoutText);
                Handler(mainForm, "miEditCopy_Click");
                foreach (Point empty in new[] { new Point(350, 680), new Point(350, 20) })
                {
                    Mouse(mainForm, empty, empty);
                    Handler(mainForm, "miEditPaste_Click");
                }
                TxtInstance[] texts = Page(mainForm).Elements.OfType<TxtInstance>().ToArray();
                string[] words = { "Harbour", "Pier", "Beach" };
                Color[] colours = { Color.Red, Color.Blue, Color.Green };
                for (int i = 0; i < 3; i++)
                {
                    texts[i].Text = words[i];
                    texts[i].ForeColor = colours[i];
                }

                // Edit > Copy on the first text, Edit > Paste with the second selected: only the second becomes like the first
                Mouse(mainForm, Inside(texts[0]), Inside(texts[0]));
                Handler(mainForm, "miEditCopy_Click");
                Mouse(mainForm, Inside(texts[1]), Inside(texts[1]));
                Handler(mainForm, "miEditPaste_Click");
                texts = Page(mainForm).Elements.OfType<TxtInstance>().ToArray();
                Assert.Equal(new[] { "Harbour", "Harbour", "Beach" }, texts.Select(t => t.Text));
                Assert.Equal(new[] { Color.Red.ToArgb(), Color.Red.ToArgb(), Color.Green.ToArgb() }, texts.Select(t => t.ForeColor.ToArgb()));
            }
        }

        private static IEnumerable<T> FindAll<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T found in FindAll<T>(child))
                    yield return found;
            }
        }

        [Fact]
        public void TheOpacitySetInItsDialogIsTheElementsOpacity()
        {
            using (MainForm mainForm = EditorWithAlbum())
            {
                Mouse(mainForm, Inside(Frame(mainForm)), Inside(Frame(mainForm)));
                AlbumEditorTests.WhenShown<OpaqueModlessDlg>(dialog =>
                {
                    FindAll<NumericUpDown>(dialog).Single().Value = 30;
                    dialog.Close();
                });
                mainForm.ShowElementOpacityDialog();
                Assert.Equal(70, Frame(mainForm).Opacity);
            }
        }

        [Fact]
        public void ATextTurnedPastTheSafeAreaIsFound()
        {
            using (MainForm mainForm = EditorWithAlbum())
            {
                // the page's text, 4 x 2 centred at (6, 6), turned 30 degrees to the left: its corner reaches x 3.77
                TxtInstance text = Page(mainForm).Elements.OfType<TxtInstance>().First();
                text.LeftReal = 4; text.TopReal = 5; text.WidthReal = 4; text.HeightReal = 2; text.Rotate = -30;
                MethodInfo over = typeof(MainForm).GetMethod("SafeAreaOver", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(RectangleF[]), typeof(TmplFileElement) }, null);
                Assert.True((bool)over.Invoke(mainForm, new object[] { new[] { new RectangleF(4.2f, 0, 20, 20) }, text }));
                Assert.False((bool)over.Invoke(mainForm, new object[] { new[] { new RectangleF(3.7f, 0, 20, 20) }, text }));
            }
        }

        [Fact]
        public void TextTypedInAFontOutsideTheListKeepsItsLines()
        {
            using (Form form = new Form())
            {
                RichTextBoxEx box = new RichTextBoxEx();
                form.Controls.Add(box);
                form.Show();
                box.SelectionFont = new Font("DejaVu Serif", 14);
                box.SelectedText = "Two\nlines";

                // the text's font is not one of the offered fonts: it is cleaned to the default one
                SortedList<string, FontFamily> offered = new SortedList<string, FontFamily> { { "DejaVu Sans", new FontFamily("DejaVu Sans") } };
                typeof(RichTextBoxEx).Assembly.GetType("TelbeLia.Controls.RichTextConverter")
                    .GetMethod("ClearUnsuportedRTF", BindingFlags.Static | BindingFlags.Public)
                    .Invoke(null, new object[] { box, offered, new FontFamily("DejaVu Sans") });
                Assert.Equal("Two\nlines", box.Text);
                Assert.DoesNotContain("DejaVu Serif", box.Rtf);
            }
        }
    }
}
