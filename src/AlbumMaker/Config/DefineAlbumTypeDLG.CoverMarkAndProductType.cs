/*
 * Drives several parts of the album-type definition form: editing cover cut, bleed and folding
 * marks, adapting the page-layout radio buttons and the cover tab to the chosen product type,
 * painting a cover layout preview, and filtering key input for the minimum page count. Cover-mark
 * settings are copied from m_albumData.CoverMarks into a mark dialog and written back only when
 * that dialog returns OK, so cancelling leaves the album data as it was. The product-type handler
 * first sets which layout options are enabled and checked, then calls CheckSingleDouble.
 */
namespace AlbumMaker.Config {
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using AlbumMaker.Controls;
    using AlbumMaker.Utils;
    using TelbeLia.Objects;
    using TelbeLia.Utilities;


    public partial class DefineAlbumTypeDLG : Form {
        /// <summary>
        /// Public static fields rather than constants, so any code can overwrite these defaults at
        /// runtime for every later reader.
        /// </summary>
        public static double DefaultMiddleWidth = 17.33;
        public static double DefaultMiddleHeight = 13.0;
        public static double DefaultTextHeight = 2.0;
        public static double DefaultTextTop = 2.0;
        public static double DefaultPictureTop = 6.0;


        /// <summary>
        /// Loads the current mark settings into the multi-part dialog, shows it modally and copies
        /// the results back on OK. The four corner checkboxes are unpacked from the ShowCoverMarks
        /// bit field with a bitwise AND. For example, a value holding only CutMarkTopLeft yields
        /// true for that box and false for the other three.
        /// </summary>
        private void HandleMultiPartCoverMark() {
            using ( MultiPartCoverMarkDlg markDlg = new MultiPartCoverMarkDlg() ) {
            // Metric is true only when the configured unit is Cm; any other unit shows the
            // non-metric form.
            markDlg.Metric = ( m_commonData.ConfigData.Unit == UnitTypes.Cm );
            markDlg.FullBleed = m_albumData.CoverMarks.FullBleed;
            markDlg.FullBleedSize = m_albumData.CoverMarks.FullBleedSize;
            markDlg.CutMarkBottomLeft = ( m_albumData.CoverMarks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CutMarkBottomLeft ) != 0;
            markDlg.CutMarkBottomRight = ( m_albumData.CoverMarks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CutMarkBottomRight ) != 0;
            markDlg.CutMarkTopLeft = ( m_albumData.CoverMarks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CutMarkTopLeft ) != 0;
            markDlg.CutMarkTopRight = ( m_albumData.CoverMarks.ShowCoverMarks & AlbumCoverMarks.CoverMarks.CutMarkTopRight ) != 0;
            markDlg.CutMarkOffsetBottom = m_albumData.CoverMarks.CutMarkOffsetBottom;
            markDlg.CutMarkOffsetLeft = m_albumData.CoverMarks.CutMarkOffsetLeft;
            markDlg.CutMarkOffsetTop = m_albumData.CoverMarks.CutMarkOffsetTop;
            markDlg.CutMarkOffsetRight = m_albumData.CoverMarks.CutMarkOffsetRight;
            markDlg.CutMarkSizeBottom = m_albumData.CoverMarks.CutMarkSizeBottom;
            markDlg.CutMarkSizeLeft = m_albumData.CoverMarks.CutMarkSizeLeft;
            markDlg.CutMarkSizeTop = m_albumData.CoverMarks.CutMarkSizeTop;
            markDlg.CutMarkSizeRight = m_albumData.CoverMarks.CutMarkSizeRight;
            markDlg.FoldingMark = m_albumData.CoverMarks.ShowFoldingMarks;
            markDlg.FoldingMarkSize = m_albumData.CoverMarks.FoldingMarkHeight;

            if ( markDlg.ShowDialog() == DialogResult.OK ) {
                // FullBleed is stored and kept in a local by one chained assignment. With full
                // bleed only the bleed size is taken; otherwise only the four cut-mark offsets
                // are, so the values of the branch not taken keep what was stored before.
                bool fullBleed = m_albumData.CoverMarks.FullBleed = markDlg.FullBleed;
                if ( fullBleed ) {
                    m_albumData.CoverMarks.FullBleedSize = markDlg.FullBleedSize;
                } else {
                    m_albumData.CoverMarks.CutMarkOffsetBottom = markDlg.CutMarkOffsetBottom;
                    m_albumData.CoverMarks.CutMarkOffsetLeft = markDlg.CutMarkOffsetLeft;
                    m_albumData.CoverMarks.CutMarkOffsetTop = markDlg.CutMarkOffsetTop;
                    m_albumData.CoverMarks.CutMarkOffsetRight = markDlg.CutMarkOffsetRight;
                }
                // The flags are reset to None before each checked corner is OR-ed back in, so a
                // corner unchecked in the dialog is cleared; without the reset its old bit would
                // survive.
                m_albumData.CoverMarks.ShowCoverMarks = AlbumCoverMarks.CoverMarks.None;
                if ( markDlg.CutMarkBottomLeft ) m_albumData.CoverMarks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CutMarkBottomLeft;
                if ( markDlg.CutMarkBottomRight ) m_albumData.CoverMarks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CutMarkBottomRight;
                if ( markDlg.CutMarkTopLeft ) m_albumData.CoverMarks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CutMarkTopLeft;
                if ( markDlg.CutMarkTopRight ) m_albumData.CoverMarks.ShowCoverMarks |= AlbumCoverMarks.CoverMarks.CutMarkTopRight;
                m_albumData.CoverMarks.CutMarkSizeBottom = markDlg.CutMarkSizeBottom;
                m_albumData.CoverMarks.CutMarkSizeLeft = markDlg.CutMarkSizeLeft;
                m_albumData.CoverMarks.CutMarkSizeTop = markDlg.CutMarkSizeTop;
                m_albumData.CoverMarks.CutMarkSizeRight = markDlg.CutMarkSizeRight;
                // The single folding-mark checkbox sets both spine and folding marks. Heights are
                // written only when marks are on, so switching them off keeps the last stored
                // heights.
                bool foldingMark = m_albumData.CoverMarks.ShowSpineMarks = m_albumData.CoverMarks.ShowFoldingMarks = markDlg.FoldingMark;
                if ( foldingMark ) {
                    m_albumData.CoverMarks.SpineMarkHeight = m_albumData.CoverMarks.FoldingMarkHeight = markDlg.FoldingMarkSize;
                }
            }
            }
        }

        private void btnCoverMark_Click( object sender, EventArgs e ) {
            // Multi-part covers use the dialog driven by HandleMultiPartCoverMark; every other
            // cover type uses CoverMakrDlg, which is given the shared and album data and whose
            // dialog result is not checked here.
            if( GetSelectedPrintableCover() == EditableCoverTypes.MultiPartCover ) {
                HandleMultiPartCoverMark();
            } else {
                using ( CoverMakrDlg markDlg = new CoverMakrDlg( m_commonData, m_albumData ) ) markDlg.ShowDialog();
            }
        }

        /// <summary>
        /// Each listed product type enables a fixed subset of the four layout radio buttons and
        /// checks one enabled button. For example, Calendar allows only single pages and checks
        /// single page without back. A type matching no branch leaves the buttons as they were.
        /// </summary>
        private void productTypeCtl_SelectedValueChanged( object sender, EventArgs e ) {
            AlbumProductTypes productType = SelectedProductType;
            // The same radio button shows the Video text for SaddleStitch and the
            // double-page-with-transparent-back text for every other type.
            doublePageWithBack.Text = ApplicationTexts.Global.Text( (productType == AlbumProductTypes.SaddleStitch) ? 
                TextConstants.Video : TextConstants.DoublePageWithTransparentBack );

            if( productType == AlbumProductTypes.Book ) {
                doublePageWithBack.Enabled = false;
                doublePageWithoutBack.Enabled = true;
                singlePageWithBack.Enabled = true;
                singlePageWithoutBack.Enabled = true;
                doublePageWithoutBack.Checked = true;
            } else if( productType == AlbumProductTypes.PhotoBook ) {
                doublePageWithBack.Enabled = true;
                doublePageWithoutBack.Enabled = false;
                singlePageWithBack.Enabled = false;
                singlePageWithoutBack.Enabled = false;
                doublePageWithBack.Checked = true;
            } else if( productType == AlbumProductTypes.Screws || productType == AlbumProductTypes.Calendar ) {
                doublePageWithBack.Enabled = false;
                doublePageWithoutBack.Enabled = false;
                singlePageWithBack.Enabled = true;
                singlePageWithoutBack.Enabled = true;
                singlePageWithoutBack.Checked = true;
            } else if( productType == AlbumProductTypes.SinglePage ) {
                doublePageWithBack.Enabled = true;
                doublePageWithoutBack.Enabled = false;
                singlePageWithBack.Enabled = false;
                singlePageWithoutBack.Enabled = true;
                singlePageWithoutBack.Checked = true;
            } else if( productType == AlbumProductTypes.SaddleStitch ) {
                doublePageWithBack.Enabled = true;
                doublePageWithoutBack.Enabled = true;
                singlePageWithBack.Enabled = false;
                singlePageWithoutBack.Enabled = false;
                doublePageWithoutBack.Checked = true;
            }

            if( productType == AlbumProductTypes.SaddleStitch ) {
				// SaddleStitch copies the right margin into the left margin so both match;
				// choosing another type later does not restore the former left margin.
				m_albumData.PrintData.LeftMargin = m_albumData.PrintData.RightMargin;
                chkSaddleStitchSeparateCover.Visible = true;
                grpPrintableCover.Visible = false;
                if( tabControl1.TabPages.Contains( tabPage2 ) ) {
                    // The tab's index is saved in its Tag before removal so the else branch can
                    // reinsert it at the same position. If Tag holds no int, the page is appended
                    // at the end. The Contains checks make repeated selection of the same type
                    // harmless.
                    tabPage2.Tag = tabControl1.TabPages.IndexOf( tabPage2 );
                    tabControl1.TabPages.Remove( tabPage2 );
                }
            } else {
                chkSaddleStitchSeparateCover.Visible = false;
                grpPrintableCover.Visible = true;
                if( !tabControl1.TabPages.Contains( tabPage2 ) ) {
                    if( tabPage2.Tag != null && tabPage2.Tag is int ) {
                        tabControl1.TabPages.Insert( (int)tabPage2.Tag, tabPage2 );
                    } else {
                        tabControl1.TabPages.Add( tabPage2 );
                    }
                }
            }

            CheckSingleDouble();
        }

        enum PageSide {
            fullPage = 0,
            RightSide,
            LeftSide
        }

        /// <summary>
        /// Paints the preview with the folding-cover-spine-cover-folding layout, passing the
        /// current check state of rightLeftCtl as the last argument.
        /// </summary>
        private void pictureBox1_Paint( object sender, PaintEventArgs e ) {
            if( sender is Control ) {
                MultiPratBgPreviewPainter.PreviewPaint( (Control)sender,
                    e,
                    MultiPratBgLayout.FoldingCoverSpineCoverFolding,
                    true,
                    rightLeftCtl.Checked );
            }
        }

        private void minNumPagesCtl_KeyPress( object sender, KeyPressEventArgs e ) {
            // Each assignment inside a condition sets e.Handled while testing it. Digits pass and
            // other control characters pass, while all other keys are suppressed. For character
            // 22, the clipboard text is scanned and the key is suppressed at the first non-digit:
            // pasting "12a" stops at 'a' with Handled true, while empty text leaves Handled false.
            if( e.Handled = !Char.IsDigit( e.KeyChar ) ) {
                if( !( e.Handled = !Char.IsControl( e.KeyChar ) ) ) {
                    if( e.KeyChar == 22 ) {
                        string paste = Clipboard.GetText();
                        for( int i = 0; i < paste.Length; i++ ) {
                            if( e.Handled = !Char.IsDigit( paste[i] ) ) {
                                break;
                            }
                        }
                    }
                }
            }
        }

        #warning deprecated
        private void btnCoverBackground_Click( object sender, EventArgs e )
        {
            new CoverBackgroundImageDialog(ImageSelectionType.BackgroundImage).ShowDialog();
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "(*.JPG,*.JPEG)|*.JPG;*.JPEG";
            openFileDialog.Multiselect = false;

            openFileDialog.FileOk += delegate(object sndr, CancelEventArgs cancelEventArgs)
            {
                string extension = Path.GetExtension(openFileDialog.FileName);
                // Keeps the file dialog open and shows an error unless the extension matches .jpg
                // or .jpeg, compared case-insensitively under the invariant culture. For example,
                // "photo.JPEG" is accepted, while "photo.png" cancels the OK.
                if (cancelEventArgs.Cancel = (String.Compare(extension, ".jpg", true, System.Globalization.CultureInfo.InvariantCulture) != 0 &&
                    String.Compare(extension, ".jpeg", true, System.Globalization.CultureInfo.InvariantCulture) != 0))
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(TextConstants.InvalidFileExtension),
                                                              ApplicationTexts.Global.Text(TextConstants.ErrorCaption));
                }
            };

          
        }
    }
}
