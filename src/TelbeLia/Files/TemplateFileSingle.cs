/*
 * Holds one single-page editor template: page size, a background (plain, picture, frame or
 * multiple images), per-type settings for special and composite layouts, and an ordered list of
 * elements. SaveTemplate(TextWriter) writes these as tagged header lines, a blank line and then
 * one block per element, and ReadTemplateData reads the header back, stopping at the first element
 * tag. The SaveTemplate overloads, WriteTemplate and WriteTemplateFile all route file output
 * through WritePage. The class also copies and compares templates, converts their measures between
 * inches and centimetres, lists and prunes the files kept in a template folder, and turns a
 * dynamic album cover back into a regular page.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Files
{
	/// <summary>
	/// Represents single files templates for the editor.
	/// </summary>
	public class TemplateFileSingle : TemplateFile
	{
        /// <summary>
        /// Tag names of the header lines, each written through TemplateFile.FORMAT by SaveTemplate
        /// and matched case-sensitively by ReadTemplateData, so changing a value stops files
        /// already saved from being read back into that field.
        /// </summary>
        protected const string SEGMENT = "SEGMENT";
        protected const string SUB_SEGMENT = "SUB_SEGMENT";
		protected const string SPECIAL_TYPE = "SPECIAL_TYPE";
		protected const string SHRINK = "SHRINK";
		protected const string COMPOSITE_CONTENT = "COMPOSITE_CONTENT";
		protected const string COMPOSITE_STUDENTS = "COMPOSITE_STUDENTS";
		protected const string COMPOSITE_TEACHERS = "COMPOSITE_TEACHERS";
		protected const string COMPOSITE_PRINCIPALS = "COMPOSITE_PRINCIPALS";
		protected const string COMPOSITE_PICTURE_WIDTH = "COMPOSITE_PICTURE_WIDTH";
		protected const string COMPOSITE_PICTURE_HEIGHT = "COMPOSITE_PICTURE_HEIGHT";
		protected const string COMPOSITE_TEXT_OFFSET = "COMPOSITE_TEXT_OFFSET";
		protected const string COMPOSITE_TEXT_AREA_HEIGHT = "COMPOSITE_TEXT_AREA_HEIGHT";
		protected const string COMPOSITE_TEXT_TYPE = "COMPOSITE_TEXT_TYPE";
		protected const string COMPOSITE_TEXT_FONT = "COMPOSITE_TEXT_FONT";
		protected const string COMPOSITE_TEXT_BACK_COLOR = "COMPOSITE_TEXT_BACK_COLOR";
		protected const string COMPOSITE_TEXT_FORE_COLOR = "COMPOSITE_TEXT_FORE_COLOR";
		protected const string COMPOSITE_STUDENT_TEXT_TEMPLATE = "COMPOSITE_STUDENT_TEXT_TEMPLATE";
		protected const string COMPOSITE_TEACHER_TEXT_TEMPLATE = "COMPOSITE_TEACHER_TEXT_TEMPLATE";
		protected const string COMPOSITE_PRINCIPAL_TEXT_TEMPLATE = "COMPOSITE_PRINCIPAL_TEXT_TEMPLATE";
		protected const string COMPOSITE_BUILD_SCHOOL_COMPOSITE_BY_CLASS = "COMPOSITE_BUILD_SCHOOL_COMPOSITE_BY_CLASS";
		protected const string COMPOSITE_STUDENT_SORTING_ORDER = "COMPOSITE_STUDENT_SORTING_ORDER";
		protected const string COMPOSITE_FRAME = "COMPOSITE_FRAME";
		protected const string COMPOSITE_FRAME_BORDER = "COMPOSITE_FRAME_BORDER";
		protected const string COMPOSITE_FRAME_BORDER_COLOR = "COMPOSITE_FRAME_BORDER_COLOR";
		protected const string COMPOSITE_FRAME_METHOD = "COMPOSITE_FRAME_METHOD";
		protected const string COMPOSITE_FRAME_BORDER_AUTO_TRIM = "COMPOSITE_FRAME_BORDER_AUTO_TRIM";
		protected const string COMPOSITE_MASK = "COMPOSITE_MASK";
		protected const string FRAME_METHOD = "FRAME_METHOD";
        /// <summary>
        /// Chooses which optional header block SaveTemplate writes (the composite block only for
        /// Composite) and which fields CompareTo checks; Clean does not reset it, so a cleaned
        /// object keeps its type.
        /// </summary>
        protected TemplateSingleTypes m_templateType;
		protected string m_specialType;
		/// <summary>
		/// Inset used by CheckShrinkValue against every Pic element before saving; ToCm and ToInch
		/// convert it together with the page size.
		/// </summary>
		protected double m_shrink;
		protected Composite_Content m_compositeContent;
		protected bool m_compositeStudents;
		protected bool m_compositeTeachers;
		protected bool m_compositePrincipals;
		/// <summary>
		/// The composite picture and text measures are set to -1 by Clean and are saved and read as
		/// culture-neutral doubles through CultureSupport.
		/// </summary>
		protected double m_compositePictureWidth;
		protected double m_compositePictureHeight;
		protected double m_compositeTextOffset;
		protected double m_compositeTextAreaHeight;
		protected Composite_TextType m_compositeTextType;
		protected Font m_compositeTextFont;
		protected Color m_compositeTextBackColor;
		protected Color m_compositeTextForeColor;
		protected string m_compositeStudentTextTemplate;
		protected string m_compositeTeacherTextTemplate;
		protected string m_compositePrincipalTextTemplate;
		protected Composite_SortOrder m_compositeStudentSortingOrder;
		protected bool m_compositeBuildSchoolCompositeByClass;
        /// <summary>
        /// Left at Default only until ReadTemplateData finishes, which replaces Default with a
        /// method derived from m_autoTrim.
        /// </summary>
        protected FrameMethod m_frameMethod = FrameMethod.Default;
        /// <summary>
        /// Set only by ReadTemplate, before the base read runs, and exposed read-only through
        /// TemplatePath.
        /// </summary>
        protected string m_templatePath = "";
		protected bool m_rightToLeft = false;
		/// <summary>
		/// Empty means no composite frame; a value equal to FrameData.BORDER_FRAME_NAME, ignoring
		/// case, selects the three border fields below, and any other value selects
		/// m_compositeFrameMethod instead.
		/// </summary>
		protected string m_compositeFrame = string.Empty;
		protected FrameMethod m_compositeFrameMethod;
		protected double m_compositeFrameBorderWidth = 0;
		protected Color m_compositeFrameBorderColor = Color.Empty;
		protected AutoTrimTypes m_compositeFrameBorderAutoTrim = AutoTrimTypes.Cut;
		protected string m_compositeMask = string.Empty;
        /// <summary>
        /// One RichTextBox shared by every instance and used only to turn RTF element text into
        /// plain text while saving.
        /// </summary>
        private static RichTextBox m_richTextBox = new RichTextBox();

        #region Init
        /// <summary>
        /// The default costructor.
        /// </summary>
        public TemplateFileSingle()
        {
            // Clean sets every default, so a new object matches a cleaned one apart from the
            // fields Clean leaves alone.
            Clean();
        }

        /// <summary>
        /// Resets the page, background, element list and all composite settings to defaults;
        /// m_templateType, m_specialType, m_frameMethod, m_templatePath and m_rightToLeft are not
        /// touched here.
        /// </summary>
        public override void Clean()
        {
            m_lastError = string.Empty;

            m_sizeX = 0;
            m_sizeY = 0;
            m_shrink = 0;
            m_autoTrim = AutoTrimTypes.Cut;
            m_bg = new BgFileElement();
            m_elements = new ArrayList();
            m_editType = EditTypes.Write;
            m_transparentColor = Color.Empty;

            m_compositeContent = Composite_Content.Class;
			m_compositeStudents = true;
			m_compositeTeachers = true;
			m_compositePrincipals = false;
			// -1 in the four composite measures stands for a value not set yet, and it is saved
			// and compared as an ordinary number.
			m_compositePictureWidth = -1;
			m_compositePictureHeight = -1;
			m_compositeTextOffset = -1;
			m_compositeTextAreaHeight = -1;
			m_compositeTextType = Composite_TextType.TwoLineText;
			// A fresh Font object is created on every Clean, so fonts shared earlier through Copy
			// are no longer referenced by this object.
			m_compositeTextFont = new Font("Times New Roman", 16);
			m_compositeTextBackColor = Color.Empty;
			m_compositeTextForeColor = Color.Black;
			m_compositeStudentTextTemplate = string.Empty;
			m_compositeTeacherTextTemplate = string.Empty;
			m_compositePrincipalTextTemplate = string.Empty;
			m_compositeStudentSortingOrder = Composite_SortOrder.SortByLastName;
			m_compositeBuildSchoolCompositeByClass = false;
			m_compositeFrame = string.Empty;
			m_compositeFrameMethod = FrameMethod.Default;
			m_compositeFrameBorderWidth = 0;
			m_compositeFrameBorderColor = Color.Empty;
			m_compositeFrameBorderAutoTrim = AutoTrimTypes.Cut;
			m_compositeMask = string.Empty;
			// base.Clean runs after the local fields are set.
			base.Clean();
        }
        #endregion

        /// <summary>
        /// Copies the settings of another template after base.Copy; the element list and background
        /// are copied only by CopyWithElements.
        /// </summary>
        public void Copy(TemplateFileSingle file)
        {
            base.Copy(file);

            m_editType = file.m_editType;
            m_templatePath = file.m_templatePath;
            m_templateType = file.m_templateType;
            m_specialType = file.m_specialType;
            m_shrink = file.m_shrink;
            m_autoTrim = file.m_autoTrim;
            m_rightToLeft = file.m_rightToLeft;

			m_compositeContent = file.m_compositeContent;
			m_compositeStudents = file.m_compositeStudents;
			m_compositeTeachers = file.m_compositeTeachers;
			m_compositePrincipals = file.m_compositePrincipals;
			m_compositePictureWidth = file.m_compositePictureWidth;
			m_compositePictureHeight = file.m_compositePictureHeight;
			m_compositeTextOffset = file.m_compositeTextOffset;
			m_compositeTextAreaHeight = file.m_compositeTextAreaHeight;
			m_compositeTextType = file.m_compositeTextType;
			// Font is a class, so this assignment makes both templates refer to the same Font
			// object.
			m_compositeTextFont = file.m_compositeTextFont;
			m_compositeTextBackColor = file.m_compositeTextBackColor;
			m_compositeTextForeColor = file.m_compositeTextForeColor;
			m_compositeStudentTextTemplate = file.m_compositeStudentTextTemplate;
			m_compositeTeacherTextTemplate = file.m_compositeTeacherTextTemplate;
			m_compositePrincipalTextTemplate = file.m_compositePrincipalTextTemplate;
			m_compositeStudentSortingOrder = file.m_compositeStudentSortingOrder;
			m_compositeBuildSchoolCompositeByClass = file.m_compositeBuildSchoolCompositeByClass;
			// Only the fields of the selected frame kind are copied: for the border frame the
			// width, colour and trim, for any other frame the frame method; the fields of the
			// other kind, and all of them when the source has no frame, keep this object's current
			// values.
			if ((m_compositeFrame = file.m_compositeFrame) != string.Empty)
			{
				if (string.Compare(m_compositeFrame, FrameData.BORDER_FRAME_NAME, true) == 0)
				{
					m_compositeFrameBorderWidth = file.m_compositeFrameBorderWidth;
					m_compositeFrameBorderColor = file.m_compositeFrameBorderColor;
					m_compositeFrameBorderAutoTrim = file.m_compositeFrameBorderAutoTrim;
				}
				else
				{
					m_compositeFrameMethod = file.m_compositeFrameMethod;
				}
			}
			m_compositeMask = file.m_compositeMask;
            m_frameMethod = file.m_frameMethod;
        }

        /// <summary>
        /// Copies settings through Copy, then replaces this template's elements with independent
        /// copies of the source elements and copies the background.
        /// </summary>
        public void CopyWithElements(TemplateFileSingle file)
        {
            Copy(file);
			// Clearing first keeps elements already held by this object from mixing with the
			// copies.
			Elements.Clear();
            for (int i = 0; i < file.Elements.Count; i++)
            {
                // Null slots in the source list are skipped, so the copy can hold fewer entries
                // than the source.
                if (file.Elements[i] == null)
                {
                    continue;
                }

                TmplFileElement element = (TmplFileElement) file.Elements[i];
                // Clone creates an element of the same kind and Copy then fills it from the
                // original, so the new list shares no element objects with the source.
                TmplFileElement newElement = element.Clone();
                newElement.Copy(element);
				Elements.Add(newElement);
            }
            // The background is copied in place into the existing m_bg object rather than
            // replaced.
            m_bg.Copy(file.m_bg);
        }

        #region SaveTemplate

        /// <summary>
		/// Writes the template to a specified stream.
		/// </summary>
		/// <param name="writer">Determines the stream to write.</param>
		/// <returns> Returns true if the operation succeeded, false otherwise.</returns>
		protected override bool SaveTemplate(TextWriter writer)
		{
			// Refuses to save when any Pic element would have no size left after the shrink inset;
			// CheckShrinkValue sets m_lastError in that case and nothing is written.
			if (!CheckShrinkValue())
				return false;

			try
			{
				// Lines end in CR LF whatever the writer's default is.
				writer.NewLine = "\r\n";
				writer.WriteLine(string.Format(TemplateFile.FORMAT, SIZE_X, CultureSupport.FromDouble(m_sizeX)));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, SIZE_Y, CultureSupport.FromDouble(m_sizeY)));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, SEGMENT, m_segment));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, SUB_SEGMENT, m_subSegment));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, SPECIAL_TYPE, m_specialType));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, TRANSPARENT_COLOR, GetColorStr(m_transparentColor)));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, EDIT_TYPE, (int) m_editType));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, BG_TYPE, (int) m_bg.Type));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_COLOR, GetColorStr(m_bg.BgColor)));
				// Only the tags for the current background type are written; the reader accepts
				// them in any order and leaves fields without a line at their current values.
				if (m_bg.Type == BgFileElement.BgType.Picture)
				{
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_FILE, Path.GetFileName(m_bg.BgPicture)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_OPACITY, m_bg.Opacity));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_BACK_COLOR, GetColorStr(m_bg.BackColor)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_TRIM_TYPE, (int) m_bg.Trim));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_EFFECT, m_bg.Effect));
                    writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_WARN_FOR_PRINT, (int)m_bg.WarnForPrint));
				}
				else if (m_bg.Type == BgFileElement.BgType.Frame)
				{
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_FRAME, Path.GetFileName(m_bg.FrameFilename)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_MASK, Path.GetFileName(m_bg.MaskFilename)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_SAMPLE, Path.GetFileName(m_bg.SampleFilename)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_FRAME_TO_IMAGE, m_bg.FrameToImage));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_IMAGE_TO_FRAME, m_bg.ImageToFrame));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, PAPER_BG_SUPPORT_EDITOR, Bool2Str(m_bg.SupportEditor)));
					// The page FRAME_METHOD tag is written only for a Frame background, so for
					// other types the reader keeps the current value and then may swap Default for
					// a trim-based method.
					writer.WriteLine(string.Format(TemplateFile.FORMAT, FRAME_METHOD, (int) m_frameMethod));
				}
				else if (m_bg.Type == BgFileElement.BgType.Multiple)
				{
					// The layout line comes first and the item blocks follow in the order
					// LeftLeft, Left, Center, Right, RightRight; ReadTemplateData reads the items
					// in this same order directly after the layout line.
					writer.WriteLine(string.Format(TemplateFile.FORMAT, BG_MULTIPLE_LAYOUT_TYPE, (int) m_bg.Layout));
					switch (m_bg.Layout)
					{
						case BgFileElement.MultipleBgLayout.Center:
							WriteElement(m_bg.Center, writer);
							break;
						case BgFileElement.MultipleBgLayout.LeftRight:
							WriteElement(m_bg.Left, writer);
							WriteElement(m_bg.Right, writer);
							break;
						case BgFileElement.MultipleBgLayout.LeftCenterRight:
							WriteElement(m_bg.Left, writer);
							WriteElement(m_bg.Center, writer);
							WriteElement(m_bg.Right, writer);
							break;
						case BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight:
							WriteElement(m_bg.LeftLeft, writer);
							WriteElement(m_bg.Left, writer);
							WriteElement(m_bg.Center, writer);
							WriteElement(m_bg.Right, writer);
							WriteElement(m_bg.RightRight, writer);
							break;
					}
				}
				writer.WriteLine(string.Format(TemplateFile.FORMAT, SHRINK, CultureSupport.FromDouble(m_shrink)));
				writer.WriteLine(string.Format(TemplateFile.FORMAT, AUTO_TRIM, (int) m_autoTrim));
				// Composite settings are written only for Composite templates, while the reader
				// accepts those tags whatever the type.
				if (m_templateType == TemplateSingleTypes.Composite)
				{
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_CONTENT, (int) m_compositeContent));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_STUDENTS, Bool2Str(m_compositeStudents)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_TEACHERS, Bool2Str(m_compositeTeachers)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_PRINCIPALS, Bool2Str(m_compositePrincipals)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_PICTURE_WIDTH, CultureSupport.FromDouble(m_compositePictureWidth)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_PICTURE_HEIGHT, CultureSupport.FromDouble(m_compositePictureHeight)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_TEXT_OFFSET, CultureSupport.FromDouble(m_compositeTextOffset)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_TEXT_AREA_HEIGHT, CultureSupport.FromDouble(m_compositeTextAreaHeight)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_TEXT_TYPE, (int) m_compositeTextType));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_TEXT_FONT, GetFontStr(m_compositeTextFont)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_TEXT_BACK_COLOR, GetColorStr(m_compositeTextBackColor)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_TEXT_FORE_COLOR, GetColorStr(m_compositeTextForeColor)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_STUDENT_TEXT_TEMPLATE, m_compositeStudentTextTemplate));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_TEACHER_TEXT_TEMPLATE, m_compositeTeacherTextTemplate));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_PRINCIPAL_TEXT_TEMPLATE, m_compositePrincipalTextTemplate));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_BUILD_SCHOOL_COMPOSITE_BY_CLASS, Bool2Str(m_compositeBuildSchoolCompositeByClass)));
					writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_STUDENT_SORTING_ORDER, (int) m_compositeStudentSortingOrder));
					// The frame tag and its detail tags are written only when a frame is set; for
					// the border frame the width, colour and trim follow, otherwise the frame
					// method.
					if (m_compositeFrame != string.Empty)
					{
						writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_FRAME, m_compositeFrame));
						if (m_compositeFrame != string.Empty)
						{
							if (string.Compare(m_compositeFrame, FrameData.BORDER_FRAME_NAME, true) == 0)
							{
								writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_FRAME_BORDER, CultureSupport.FromDouble(m_compositeFrameBorderWidth)));
								writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_FRAME_BORDER_COLOR, GetColorStr(m_compositeFrameBorderColor)));
								writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_FRAME_BORDER_AUTO_TRIM, (int) m_compositeFrameBorderAutoTrim));
							}
							else
							{
								writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_FRAME_METHOD, (int) m_compositeFrameMethod));
							}
						}
					}
					// The mask tag is left out when empty, so reading such a file keeps whatever
					// mask the object already had.
					if (m_compositeMask != string.Empty)
						writer.WriteLine(string.Format(TemplateFile.FORMAT, COMPOSITE_MASK, m_compositeMask));
				}
				// The blank line separates the header from the element blocks that follow.
				writer.WriteLine(string.Empty);

				for (int i = 0; i < m_elements.Count; i++)
				{
					// Before an RTF element is written its SimpleText is refreshed from its RTF so
					// the stored plain text matches the current formatting.
					if (m_elements[i] is RTFTextInstance)
					{
						RTFTextInstance rtfElement = (RTFTextInstance) m_elements[i];
						rtfElement.SimpleText = GetRTFTextInstanceSimpleText(rtfElement);
					}
					WriteElement((TmplFileElement) m_elements[i], i, writer);
				}
			}
			catch (Exception ex)
			{
				// Any exception ends the save with its message in m_lastError; lines written
				// before the failure remain in the writer.
				this.m_lastError = ex.Message;
				return false;
			}
			
			return true;
		}

        /// <summary>
        /// Converts an element's RTF into plain text by loading it into the shared RichTextBox;
        /// text the control cannot parse gives an empty string instead of an exception.
        /// </summary>
        private static string GetRTFTextInstanceSimpleText(RTFTextInstance element)
        {
            string text = String.Empty;

            if (m_richTextBox != null)
            {
                try
                {
                    m_richTextBox.Rtf = element.Text;
                    text = m_richTextBox.Text;
                }
                catch
                {
                    text = String.Empty;
                }
            }

            return text;
        }

        /// <summary>
        /// Returns a two-item array {mask, picture file name} for one multiple-background item;
        /// both are empty when the item or its template is null, and the file name stays empty
        /// unless the template is a PicInstance.
        /// </summary>
        private string[] GetFileNames(BgFileElement.MultipleBgItem item)
		{
			string fileName = string.Empty;
			string fileMask = string.Empty;

			if (item != null)
			{
				if (item.Template != null)
				{
					fileMask = item.Template.Mask;
					if (item.Template is PicInstance)
					{
						fileName = ((PicInstance) item.Template).FileName;
					}
				}
			}
			return new string[] {fileMask, fileName};
		}

		/// <summary>
		/// Gets the neccessary file names for save a template file.
		/// </summary>
		/// <param name="templateName">The template file name.</param>
		/// <returns>Returns array of strings. </returns>
		private ArrayList GetSaveFiles(string templateName, string clipArtFolder)
		{	
			// Lists the full paths of files a saved template needs in its folder: the template,
			// SampleImage.jpg, the background files for the current type, the composite mask and
			// image elements that are not found in the clipart folder. Every path is rebuilt from
			// the file name alone inside the template folder.
			string tFolder = Path.GetDirectoryName(templateName);
			ArrayList files = new ArrayList();

			files.Add(templateName);
			// SampleImage.jpg is always kept, whether or not the file exists.
			files.Add(Path.Combine(tFolder, "SampleImage.jpg"));

			string maskFName;
			if (m_bg.Type == BgFileElement.BgType.Picture)
			{
				files.Add(Path.Combine(tFolder, Path.GetFileName(m_bg.BgPicture)));
			}
			else if (m_bg.Type == BgFileElement.BgType.Frame)
			{
				files.Add(Path.Combine(tFolder, Path.GetFileName(this.m_bg.FrameFilename)));
				files.Add(Path.Combine(tFolder, Path.GetFileName(this.m_bg.MaskFilename)));
                // The sample file is optional for frame backgrounds; an empty name adds nothing.
                if (this.m_bg.SampleFilename != string.Empty)
                {
                    files.Add(Path.Combine(tFolder, Path.GetFileName(this.m_bg.SampleFilename)));
                }
				if (Elements.Count > 0)
				{
					// With a Frame background the first element is cast to PicInstance to read its
					// mask; an element of another type there makes the cast throw.
					maskFName = ((PicInstance) Elements[0]).Mask;
					if (maskFName != "")
						files.Add(Path.Combine(tFolder,
						                       Path.GetFileName(
						                       	((PicInstance) Elements[0]).Mask)));
				}
			}
			else if (this.m_bg.Type == BgFileElement.BgType.Multiple)
			{		
				StringCollection fileNames = new StringCollection();
				switch (m_bg.Layout)
				{
					case BgFileElement.MultipleBgLayout.Center:
						fileNames.AddRange(GetFileNames(m_bg.Center));
						break;
					case BgFileElement.MultipleBgLayout.LeftRight:
						fileNames.AddRange(GetFileNames(m_bg.Left));
						fileNames.AddRange(GetFileNames(m_bg.Right));
						break;
					case BgFileElement.MultipleBgLayout.LeftCenterRight:
						fileNames.AddRange(GetFileNames(m_bg.Left));
						fileNames.AddRange(GetFileNames(m_bg.Center));
						fileNames.AddRange(GetFileNames(m_bg.Right));
						break;
					case BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight:
						fileNames.AddRange(GetFileNames(m_bg.LeftLeft));
						fileNames.AddRange(GetFileNames(m_bg.Left));
						fileNames.AddRange(GetFileNames(m_bg.Center));
						fileNames.AddRange(GetFileNames(m_bg.Right));
						fileNames.AddRange(GetFileNames(m_bg.RightRight));
						break;
				}
				// GetFileNames returns empty strings for missing masks or pictures, and these are
				// dropped here so no bare folder path enters the list.
				for (int i = 0; i < fileNames.Count; i++)
				{
					if (fileNames[i] != string.Empty)
					{
						files.Add(Path.Combine(tFolder, Path.GetFileName(fileNames[i])));
					}
				}
			}
			
			// The composite mask is kept only for Composite templates.
			if (this.TemplateType == TemplateSingleTypes.Composite)
			{
				if (this.CompositeMask != string.Empty)
				{
					files.Add(Path.Combine(tFolder, Path.GetFileName(this.CompositeMask)));
				}
			}
			
			for (int i = 0; i < Elements.Count; i++)
			{
				TmplFileElement el = (TmplFileElement) Elements[i];
				if ((el.Type == TmplFileElement.ElTypes.Bmp) || (el.Type == TmplFileElement.ElTypes.Stamp))
				{
                    string clipartPath = ((BmpInstance)el).Path;
                    // For Bmp and Stamp elements, a path equal to NonPrintableArea.jpg (ignoring
                    // case) is always kept, and any path that FileSupport.FindFileUnderFlatTree
                    // does not find under the clipart folder is also kept; a file meeting both
                    // tests appears twice, which does not affect the search in ClearTemplate.
                    if (string.Compare(clipartPath, "NonPrintableArea.jpg", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
						files.Add(Path.Combine(tFolder, Path.GetFileName(((BmpInstance) el).Path)));

                    if (!FileSupport.FindFileUnderFlatTree(clipartPath, clipArtFolder))
                        files.Add(Path.Combine(tFolder, Path.GetFileName(((BmpInstance)el).Path)));
				}
			}
			
			return files;
		}

		/// <summary>
		/// Removes any unnecessary file from the template folder
		/// </summary>
		/// <param name="templateName">The template full name</param>
		private void ClearTemplate(string templateName, string clipartFolder)
		{
			// Deletes every ordinary file in the template folder that is not in GetSaveFiles'
			// list. Names are matched against FileInfo.FullName, which is absolute, so a match
			// needs templateName to be a full path.
			ArrayList files = GetSaveFiles(templateName, clipartFolder);
			CaseInsensitiveComparer comparer = new CaseInsensitiveComparer(System.Globalization.CultureInfo.InvariantCulture);
			// BinarySearch below is only valid on a list sorted with the same comparer, so sorting
			// and searching both use the same case-insensitive invariant comparer.
			files.Sort(comparer);

			// Only the top level of the folder is checked; subfolders are skipped by the FileInfo
			// test.
			FileSystemInfo[] fileList = new DirectoryInfo(Path.GetDirectoryName(templateName)).GetFileSystemInfos();
			foreach (FileSystemInfo file in fileList)
			{
				if (file is FileInfo)
				{
					if (files.BinarySearch(file.FullName, comparer) < 0)
					{
						// Files marked System or Hidden are never deleted even when they are not
						// in the list.
						if (((file.Attributes & FileAttributes.System) == 0)
							&&
							((file.Attributes & FileAttributes.Hidden) == 0))
						{
							// Attributes are set to Normal first so that a read-only file can be
							// deleted.
							file.Attributes = FileAttributes.Normal;
							file.Delete();
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the template to a specified template file.
		/// </summary>
		/// <param name="templateName">The template file name. Expected to be an existing file.</param>
		/// <returns>Returns true if the operation succeeded, false otherwise.</returns>
		public bool WriteTemplateFile(string templateName)
		{
			// Passes the name straight to WritePage; WriteTemplate does the same.
			return WritePage(templateName);
		}

		/// <summary>
		/// Writes the template to a specified template file.
		/// </summary>
		/// <param name="templateName">The template file name. Expected to be an existing file.</param>
		/// <returns>Returns true if the operation succeeded, false otherwise.</returns>
		public bool WriteTemplate(string templateName)
		{
			return WritePage(templateName);
		}

		/// <summary>
		/// Passes only templateName to WritePage; clipartFolder is not used here.
		/// </summary>
		public override bool SaveTemplate(string templateName, string clipartFolder)
		{
            return WritePage(templateName);
		}

		/// <summary>
		/// Saves the template into a string instead of a file; returns the text, or an empty string
		/// with the reason in m_lastError when the shrink check or any write fails.
		/// </summary>
		public string SaveTemplate()
		{
			// Cleared so that a message from an earlier call is not taken for this call's result.
			this.m_lastError = string.Empty;
			string data = string.Empty;
			try
			{
				StringWriter writer = new StringWriter(new System.Text.StringBuilder());
				if (SaveTemplate(writer))
					data = writer.GetStringBuilder().ToString();
				writer.Close();
			}
			catch (Exception ex)
			{
				this.m_lastError = ex.Message;
				data = string.Empty;
			}

			return data;
		}

        #endregion

        #region ReadTemplate

        /// <summary>
        /// Reads the header lines of a template image into this object and returns the index of the
        /// first line not consumed, which is the first element line or Count. No exception is
        /// caught here, so a malformed number throws out of this method.
        /// </summary>
        protected override int ReadTemplateData(StringCollection template_image)
		{
			//we ignore all empty lines at the start of the template
			int line = 0;
			// Leading blank or whitespace-only lines are skipped; an image of only blank lines
			// returns Count without reading anything.
			while (line < template_image.Count && template_image[line].Trim() == string.Empty)
				if (++line >= template_image.Count)
					break;
            string var = string.Empty;
            string val = string.Empty;
			// The header ends at the first line whose tag GetElementTypeFromTag maps to an element
			// type, so header and element lines cannot be interleaved.
			while ((line < template_image.Count) &&
				(GetElementTypeFromTag(template_image[line]) == TmplFileElement.ElTypes.None)) 
			{
				//Get template's parameters
                var = string.Empty;
                val = string.Empty;

				// var and val are reset before every line so a line ParseLine cannot split leaves
				// them empty and matches no tag, rather than repeating the previous line's values.
				ParseLine(template_image[line], ref var, ref val);
                line++;

				// Tags are matched case-sensitively and any line with an unknown tag is ignored,
				// so files can carry extra tags without failing.
				if (string.Compare(var, SIZE_X, false) == 0)
					m_sizeX = CultureSupport.ToDouble(val);
				else if (string.Compare(var, SIZE_Y, false) == 0)
					m_sizeY = CultureSupport.ToDouble(val);
                else if (string.Compare(var, SEGMENT, false) == 0)
                    m_segment = val;
                else if (string.Compare(var, SUB_SEGMENT, false) == 0)
                    m_subSegment = val;
                else if (string.Compare(var, SPECIAL_TYPE, false) == 0)
                    m_specialType = val;
				else if (string.Compare(var, TRANSPARENT_COLOR, false) == 0)
					m_transparentColor = GetColorFromStr(val);
				else if (string.Compare(var, EDIT_TYPE, false) == 0)
					m_editType = (EditTypes) Convert.ToInt32(val);
				else if (string.Compare(var, BG_TYPE, false) == 0)
					m_bg.Type = (BgFileElement.BgType) Convert.ToInt32(val);
				else if (string.Compare(var, PAPER_COLOR, false) == 0)
					m_bg.BgColor = GetColorFromStr(val);
				else if (string.Compare(var, PAPER_BG_FILE, false) == 0)
					m_bg.BgPicture = val;
				else if (string.Compare(var, PAPER_BG_FRAME, false) == 0)
					m_bg.FrameFilename = val;
				else if (string.Compare(var, PAPER_BG_MASK, false) == 0)
					m_bg.MaskFilename = val;
				else if (string.Compare(var, PAPER_BG_SAMPLE, false) == 0)
					m_bg.SampleFilename = val;
				else if (string.Compare(var, PAPER_BG_FRAME_TO_IMAGE, false) == 0)
					m_bg.FrameToImage = Convert.ToInt32(val);
				else if (string.Compare(var, PAPER_BG_IMAGE_TO_FRAME, false) == 0)
					m_bg.ImageToFrame = Convert.ToInt32(val);
				else if (string.Compare(var, PAPER_BG_SUPPORT_EDITOR, false) == 0)
					m_bg.SupportEditor = Str2Bool(val);
				else if (string.Compare(var, PAPER_BG_OPACITY, false) == 0)
					m_bg.Opacity = Convert.ToInt32(val);
				else if (string.Compare(var, PAPER_BG_BACK_COLOR, false) == 0)
					m_bg.BackColor = GetColorFromStr(val);
				else if (string.Compare(var, PAPER_BG_TRIM_TYPE, false) == 0)
					m_bg.Trim = (AutoTrimTypes) Convert.ToInt32(val);
                else if (string.Compare(var, PAPER_BG_EFFECT, false) == 0)
                    m_bg.Effect = val;
                else if (string.Compare(var, FRAME_METHOD, false) == 0)
                    m_frameMethod = (FrameMethod)Convert.ToInt32(val);
				else if (string.Compare(var, SHRINK, false) == 0)
					m_shrink = CultureSupport.ToDouble(val);
				else if (string.Compare(var, AUTO_TRIM, false) == 0)
					m_autoTrim = (AutoTrimTypes) Convert.ToInt32(val);
				else if (string.Compare(var, COMPOSITE_CONTENT, false) == 0)
					m_compositeContent = (Composite_Content) Convert.ToInt32(val);
				else if (string.Compare(var, COMPOSITE_STUDENTS, false) == 0)
					m_compositeStudents = Str2Bool(val);
				else if (string.Compare(var, COMPOSITE_TEACHERS, false) == 0)
					m_compositeTeachers = Str2Bool(val);
				else if (string.Compare(var, COMPOSITE_PRINCIPALS, false) == 0)
					m_compositePrincipals = Str2Bool(val);
				else if (string.Compare(var, COMPOSITE_PICTURE_WIDTH, false) == 0)
					m_compositePictureWidth = CultureSupport.ToDouble(val);
				else if (string.Compare(var, COMPOSITE_PICTURE_HEIGHT, false) == 0)
					m_compositePictureHeight = CultureSupport.ToDouble(val);
				else if (string.Compare(var, COMPOSITE_TEXT_OFFSET, false) == 0)
					m_compositeTextOffset = CultureSupport.ToDouble(val);
				else if (string.Compare(var, COMPOSITE_TEXT_AREA_HEIGHT, false) == 0)
					m_compositeTextAreaHeight = CultureSupport.ToDouble(val);
				else if (string.Compare(var, COMPOSITE_TEXT_TYPE, false) == 0)
					m_compositeTextType = (Composite_TextType) Convert.ToInt32(val);
				else if (string.Compare(var, COMPOSITE_TEXT_FONT, false) == 0)
					m_compositeTextFont = GetFontFromStr(val);
				else if (string.Compare(var, COMPOSITE_TEXT_BACK_COLOR, false) == 0)
					m_compositeTextBackColor = GetColorFromStr(val);
				else if (string.Compare(var, COMPOSITE_TEXT_FORE_COLOR, false) == 0)
					m_compositeTextForeColor = GetColorFromStr(val);
				else if (string.Compare(var, COMPOSITE_STUDENT_TEXT_TEMPLATE, false) == 0)
					m_compositeStudentTextTemplate = val;
				else if (string.Compare(var, COMPOSITE_TEACHER_TEXT_TEMPLATE, false) == 0)
					m_compositeTeacherTextTemplate = val;
				else if (string.Compare(var, COMPOSITE_PRINCIPAL_TEXT_TEMPLATE, false) == 0)
					m_compositePrincipalTextTemplate = val;
				else if (string.Compare(var, COMPOSITE_BUILD_SCHOOL_COMPOSITE_BY_CLASS, false) == 0)
					m_compositeBuildSchoolCompositeByClass = Str2Bool(val);
				else if (string.Compare(var, COMPOSITE_STUDENT_SORTING_ORDER, false) == 0)
					m_compositeStudentSortingOrder = (Composite_SortOrder) Convert.ToInt32(val);
				else if (string.Compare(var, COMPOSITE_FRAME, false) == 0)
					m_compositeFrame = val;
				else if (string.Compare(var, COMPOSITE_FRAME_BORDER, false) == 0)
					m_compositeFrameBorderWidth = CultureSupport.ToDouble(val);
				else if (string.Compare(var, COMPOSITE_FRAME_BORDER_COLOR, false) == 0)
					m_compositeFrameBorderColor = GetColorFromStr(val);
				else if (string.Compare(var, COMPOSITE_FRAME_BORDER_AUTO_TRIM, false) == 0)
					m_compositeFrameBorderAutoTrim = (AutoTrimTypes) Convert.ToInt32(val);
				else if (string.Compare(var, COMPOSITE_FRAME_METHOD, false) == 0)
					m_compositeFrameMethod = (FrameMethod) Convert.ToInt32(val);
				else if (string.Compare(var, COMPOSITE_MASK, false) == 0)
					m_compositeMask = val;
				else if (string.Compare(var, BG_MULTIPLE_LAYOUT_TYPE, false) == 0)
				{
					// The item blocks follow the layout line directly; each ReadElement call
					// advances line past its block, and the order matches what SaveTemplate
					// writes.
					m_bg.Layout = (BgFileElement.MultipleBgLayout) int.Parse(val);
					switch (m_bg.Layout)
					{
						case BgFileElement.MultipleBgLayout.Center:
							ReadElement(m_bg.Center, template_image, ref line);
							break;
						case BgFileElement.MultipleBgLayout.LeftRight:
							ReadElement(m_bg.Left, template_image, ref line);
							ReadElement(m_bg.Right, template_image, ref line);
							break;
						case BgFileElement.MultipleBgLayout.LeftCenterRight:
							ReadElement(m_bg.Left, template_image, ref line);
							ReadElement(m_bg.Center, template_image, ref line);
							ReadElement(m_bg.Right, template_image, ref line);
							break;
						case BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight:
							ReadElement(m_bg.LeftLeft, template_image, ref line);
							ReadElement(m_bg.Left, template_image, ref line);
							ReadElement(m_bg.Center, template_image, ref line);
							ReadElement(m_bg.Right, template_image, ref line);
							ReadElement(m_bg.RightRight, template_image, ref line);
							break;
					}
				}
			}
            // A file with no frame method tag ends with Default, which is replaced by FitAndCenter
            // when m_autoTrim is Cut and by ByMaxOfSides for any other trim.
            if (m_frameMethod == FrameMethod.Default)
                m_frameMethod = (FrameMethod)(m_autoTrim == AutoTrimTypes.Cut ? FrameMethod.FitAndCenter : FrameMethod.ByMaxOfSides);
			return line;
		}

		/// <summary>
		/// Reads through the base class without setting m_templatePath, unlike ReadTemplate.
		/// </summary>
		public bool ReadTemplateTextOnly(string templateName)
		{
			return base.ReadTemplate(templateName);
		}

		public override bool ReadTemplate(string templateName)
		{
			// The path is stored before reading, so TemplatePath keeps the name even when the read
			// fails; the base result is returned unchanged.
			m_templatePath = templateName;
			bool res = false;
			if ((res = base.ReadTemplate(templateName)))
			{
				return true;
			}
			return res;
        }
		
		/// <summary>
		/// Converts the page size, the shrink inset and every element's position and size from
		/// inches to centimetres through MeasureUnit.InchToCm; the composite measures and frame
		/// border width are left as they are.
		/// </summary>
		public virtual void ToCm()
		{
			m_sizeX = MeasureUnit.InchToCm(m_sizeX);
			m_sizeY = MeasureUnit.InchToCm(m_sizeY);
			m_shrink = MeasureUnit.InchToCm(m_shrink);

			for (int i = 0; i < m_elements.Count; i++)
			{
				TmplFileElement el = (TmplFileElement) m_elements[i];
				el.TopReal = MeasureUnit.InchToCm(el.TopReal);
				el.LeftReal = MeasureUnit.InchToCm(el.LeftReal);
				el.WidthReal = MeasureUnit.InchToCm(el.WidthReal);
				el.HeightReal = MeasureUnit.InchToCm(el.HeightReal);
			}
		}

		/// <summary>
		/// Reverses ToCm through MeasureUnit.CmToInch on the same fields; the composite measures
		/// and frame border width are not converted.
		/// </summary>
		public virtual void ToInch()
		{
			m_sizeX = MeasureUnit.CmToInch(m_sizeX);
			m_sizeY = MeasureUnit.CmToInch(m_sizeY);
			m_shrink = MeasureUnit.CmToInch(m_shrink);

			for (int i = 0; i < m_elements.Count; i++)
			{
				TmplFileElement el = (TmplFileElement) m_elements[i];
				el.TopReal = MeasureUnit.CmToInch(el.TopReal);
				el.LeftReal = MeasureUnit.CmToInch(el.LeftReal);
				el.WidthReal = MeasureUnit.CmToInch(el.WidthReal);
				el.HeightReal = MeasureUnit.CmToInch(el.HeightReal);
			}
		}

		/// <summary>
		/// Checkes the Shrink value.
		/// </summary>
		/// <returns>
		/// Returns true, if the setting is correct.
		/// Otherwise, returns false.
		/// </returns>
		protected bool CheckShrinkValue()
		{
			// Fails when the shrink, taken from both sides, leaves a Pic element no width or
			// height. With shrink 0.5, a 1.0 x 2.0 element gives 1.0 - 1.0 = 0 and fails; with
			// shrink 0.4 it gives 0.2 and 1.2 and passes. Other element types are not checked, and
			// an empty element list always passes.
			double shrinkValue = m_shrink;
			for (int i = 0; i < m_elements.Count; i++)
			{
				TmplFileElement el = (TmplFileElement) m_elements[i];
				if (el.Type == TmplFileElement.ElTypes.Pic)
				{
					if (el.WidthReal - 2 * shrinkValue <= 0 ||
					    el.HeightReal - 2 * shrinkValue <= 0)
					{
						m_lastError = "The 'Shrink' value is too small.";
						return false;
					}
				}
			}
			return true;
		}
        #endregion

        #region Properties
        /// <summary>
		/// Gets or sets the type of the template.
		/// </summary>
        public TemplateSingleTypes TemplateType
		{
            get { return m_templateType; }
            set { m_templateType = value; }
		}

		public double Shrink
		{
			get { return m_shrink; }
			set { m_shrink = value; }
		}

        public string SpecialType
        {
            get { return m_specialType; }
            set { m_specialType = value; }
        }

        public string TemplatePath
        {
            // Read-only; only ReadTemplate changes this value.
            get { return m_templatePath; }
        }

		public FrameMethod FrameMethod
		{
			get { return m_frameMethod; }
			// ReadTemplateData replaces Default after reading, so a Default value set here does
			// not stay after a read.
			set { m_frameMethod = value; }
		}

		/// <summary>
		/// Gets or sets the composite content.
		/// </summary>
		public Composite_Content CompositeContent
		{
			get { return m_compositeContent; }
			set { m_compositeContent = value; }
		}

		/// <summary>
		/// Gets or sets whether the student pictures will be used in composition.
		/// </summary>
		public bool CompositeStudents
		{
			get { return m_compositeStudents; }
			set { m_compositeStudents = value; }
		}

		/// <summary>
		/// Gets or sets whether the teacher pictures will be used in composition.
		/// </summary>
		public bool CompositeTeachers
		{
			get { return m_compositeTeachers; }
			set { m_compositeTeachers = value; }
		}

		/// <summary>
		/// Gets or sets whether the principal pictures will be used in composition.
		/// </summary>
		public bool CompositePrincipals
		{
			get { return m_compositePrincipals; }
			set { m_compositePrincipals = value; }
		}

		/// <summary>
		/// Gets or sets the picture width in inches.
		/// </summary>
		public double CompositePictureWidth
		{
			get { return m_compositePictureWidth; }
			set { m_compositePictureWidth = value; }
		}

		/// <summary>
		/// Gets or sets the picture height in inches.
		/// </summary>
		public double CompositePictureHeight
		{
			get { return m_compositePictureHeight; }
			set { m_compositePictureHeight = value; }
		}

		/// <summary>
		/// Gets or sets the vertical text offset in inches.
		/// </summary>
		public double CompositeTextOffset
		{
			get { return m_compositeTextOffset; }
			set { m_compositeTextOffset = value; }
		}

		/// <summary>
		/// Gets or sets the text area height in inches.
		/// </summary>
		public double CompositeTextAreaHeight
		{
			get { return m_compositeTextAreaHeight; }
			set { m_compositeTextAreaHeight = value; }
		}

		/// <summary>
		/// Gets or sets the composition text type.
		/// </summary>
		public Composite_TextType CompositeTextType
		{
			get { return m_compositeTextType; }
			set { m_compositeTextType = value; }
		}
	
		/// <summary>
		/// Gets or sets the composition text font.
		/// </summary>
		public Font CompositeTextFont
		{
			get { return m_compositeTextFont; }
			set
			{
				m_compositeTextFont = value;
			}
		}
	
		/// <summary>
		/// Gets or sets the composition Text Area's background color.
		/// </summary>
		public Color CompositeTextBackColor
		{
			get { return m_compositeTextBackColor; }
			set { m_compositeTextBackColor = value; }
		}
	
		/// <summary>
		/// Gets or sets the composition Text's foreground color.
		/// </summary>
		public Color CompositeTextForeColor
		{
			get { return m_compositeTextForeColor; }
			set { m_compositeTextForeColor = value; }
		}

		/// <summary>
		/// Gets or sets the text template for student pictures.
		/// </summary>
		/// <seealso cref="FileElementBase.TextLength"/>
		public string CompositeStudentTextTemplate
		{
			get { return m_compositeStudentTextTemplate; }
			set { m_compositeStudentTextTemplate = value; }
		}

		/// <summary>
		/// Gets or sets the text template for teacher pictures.
		/// </summary>
		/// <seealso cref="FileElementBase.TextLength"/>
		public string CompositeTeacherTextTemplate
		{
			get { return m_compositeTeacherTextTemplate; }
			set { m_compositeTeacherTextTemplate = value; }
		}

		/// <summary>
		/// Gets or sets the text template for principal pictures.
		/// </summary>
		/// <seealso cref="FileElementBase.TextLength"/>
		public string CompositePrincipalTextTemplate
		{
			get { return m_compositePrincipalTextTemplate; }
			set { m_compositePrincipalTextTemplate = value; }
		}

		/// <summary>
		/// Gets or sets whether school compositions will be built by classrooms.
		/// </summary>
		public bool CompositeBuildScoolCompositeByClass
		{
			get { return m_compositeBuildSchoolCompositeByClass; }
			set { m_compositeBuildSchoolCompositeByClass = value; }
		}

		/// <summary>
		/// Gets or sets the sort order CompositeTemplate is building composition in.
		/// </summary>
		public Composite_SortOrder CompositeStudentSortingOrder
		{
			get { return m_compositeStudentSortingOrder; }
			set { m_compositeStudentSortingOrder = value; }
		}
		
		/// <summary>
		/// Gets or sets file to be used as a frame for the composition.
		/// </summary>
		public string CompositeFrame
		{
			get { return m_compositeFrame; }
			set { m_compositeFrame = value; }
		}

		/// <summary>
		/// Specifies the method of frame resizing  
		/// </summary>
		public FrameMethod CompositeFrameMethod
		{
			get { return m_compositeFrameMethod; }
			set { m_compositeFrameMethod = value; }
		}

		/// <summary>
		/// Gets or sets the border width.
		/// </summary>
		public double CompositeFrameBorderWidth
		{
			get { return m_compositeFrameBorderWidth; }
			set { m_compositeFrameBorderWidth = value; }
		}

		/// <summary>
		/// Gets or sets the border color.
		/// </summary>
		public Color CompositeFrameBorderColor
		{
			get { return m_compositeFrameBorderColor; }
			set { m_compositeFrameBorderColor = value; }
		}

		/// <summary>
		/// Gets or sets the composite frame border auto trim value.
		/// </summary>
		public AutoTrimTypes CompositeFrameBorderAutoTrim
		{
			get { return m_compositeFrameBorderAutoTrim; }
			set { m_compositeFrameBorderAutoTrim = value; }
		}
	
		/// <summary>
		/// Gets or sets file name of the file, that contains "non-printable"
		/// areas of the non-decorated picture.
		/// </summary>
		public string CompositeMask
		{
			get { return m_compositeMask; }
			set { m_compositeMask = value; }
		}

        #endregion
    
        /// <summary>
		/// Gets the number of class picture elements.
		/// </summary>
		/// <returns>Returns the number of class picture elements.</returns>
		public int CompositeElementsCount()
		{
			// Counts CompositeItem elements by checking every element's type; gives zero for an
			// empty list.
			int count = 0;
	
			for (int i = 0; i < m_elements.Count; i++)
			{
				TmplFileElement el = (TmplFileElement) m_elements[i];
				if (el.Type == TmplFileElement.ElTypes.CompositeItem)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Tests whether two templates describe the same layout. Each group of fields is checked
		/// only if the previous group matched, and the element lists are then compared regardless
		/// of order. An object that is not a TemplateFileSingle is passed to base.Equals.
		/// </summary>
		public bool CompareTo(object obj)
		{
			bool res = false;
			if (obj is TemplateFileSingle)
			{
				TemplateFileSingle file = (TemplateFileSingle) obj;
				if ((res = m_templateType == file.m_templateType))
				{
					if ((res = m_bg.CompareTo(file.m_bg)))
					{
						// The page frame method matters only for Frame backgrounds; for other
						// types this step always matches.
						if ((res = (m_bg.Type == BgFileElement.BgType.Frame) ?
						     m_frameMethod == file.m_frameMethod : true))
						{
							if ((res = FileElement.IsSameColor(m_transparentColor, file.m_transparentColor)))
							{
								if ((res = m_autoTrim == file.m_autoTrim))
								{
									// Sizes match within 0.001, so 8.5 and 8.5004 count as equal
									// but 8.5 and 8.502 do not.
									if ((res = Math.Abs(m_sizeX - file.m_sizeX) <= 0.001 &&
									           Math.Abs(m_sizeY - file.m_sizeY) <= 0.001))
									{
										// Special templates must match in segment, sub-segment and
										// special type, each ignoring case.
										if (m_templateType == TemplateSingleTypes.Special)
										{
                                            if ((res = (string.Compare(m_segment, file.m_segment, true, System.Globalization.CultureInfo.InvariantCulture) == 0)))
                                                if ((res = (string.Compare(m_subSegment, file.m_subSegment, true, System.Globalization.CultureInfo.InvariantCulture) == 0)))
                                                    res = (string.Compare(m_specialType, file.m_specialType, true, System.Globalization.CultureInfo.InvariantCulture) == 0);
										}
										else if (m_templateType == TemplateSingleTypes.Package)
										{
											// Package templates also compare the shrink inset,
											// with the same 0.001 tolerance.
											res = Math.Abs(m_shrink - file.m_shrink) <= 0.001;
										}
										else if (m_templateType == TemplateSingleTypes.Composite)
										{
											// Composite templates must share segment and
											// sub-segment before the composite settings are
											// checked.
											if ((res = (string.Compare(m_segment, file.m_segment, true, System.Globalization.CultureInfo.InvariantCulture) == 0 &&
                                                string.Compare(m_subSegment, file.m_subSegment, true, System.Globalization.CultureInfo.InvariantCulture) == 0)))
											{
												// The composite mask is compared by file name only,
												// so the same mask stored under different folders
												// still matches.
												if ((res = m_compositeContent == file.m_compositeContent &&
												    m_compositeStudents == file.m_compositeStudents &&
												    m_compositeTeachers == file.m_compositeTeachers &&
												    m_compositePrincipals == file.m_compositePrincipals &&
												    Math.Abs(m_compositePictureWidth - file.m_compositePictureWidth) <= 0.001 &&
												    Math.Abs(m_compositePictureHeight - file.m_compositePictureHeight) <= 0.001 &&
												    Math.Abs(m_compositeTextOffset - file.m_compositeTextOffset) <= 0.001 &&
												    Math.Abs(m_compositeTextAreaHeight - file.m_compositeTextAreaHeight) <= 0.001 &&
												    m_compositeTextType == file.m_compositeTextType &&
												    Font.Equals(m_compositeTextFont, file.m_compositeTextFont) &&
												    FileElement.IsSameColor(m_compositeTextBackColor, file.m_compositeTextBackColor) &&
												    FileElement.IsSameColor(m_compositeTextForeColor, file.m_compositeTextForeColor) &&
												    m_compositeStudentSortingOrder == file.m_compositeStudentSortingOrder &&
												    m_compositeBuildSchoolCompositeByClass == file.m_compositeBuildSchoolCompositeByClass &&
                                                    (string.Compare(Path.GetFileName(m_compositeMask), Path.GetFileName(file.m_compositeMask), true, System.Globalization.CultureInfo.InvariantCulture) == 0)))
												{
													// Frame names are compared ignoring case, and the
													// detail fields checked depend on the frame kind, as
													// in Copy and SaveTemplate.
													if ((res = ((string.Compare(m_compositeFrame, file.m_compositeFrame, true, System.Globalization.CultureInfo.InvariantCulture) == 0))))
													{
														if (m_compositeFrame != string.Empty)
														{
															if (string.Compare(m_compositeFrame, FrameData.BORDER_FRAME_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
															{
																res = Math.Abs(m_compositeFrameBorderWidth - file.m_compositeFrameBorderWidth) <= 0.001 &&
																      FileElement.IsSameColor(m_compositeFrameBorderColor, file.m_compositeFrameBorderColor) &&
																      m_compositeFrameBorderAutoTrim == file.m_compositeFrameBorderAutoTrim;
															}
															else
															{
																res = m_compositeFrameMethod == file.m_compositeFrameMethod;
															}
														}
													}
												}
												// A role's text template is compared
												// case-sensitively only when this template has that
												// role enabled; the other template's flags were
												// already required to be equal above.
												if (res && m_compositeStudents)
													res = (string.Compare(m_compositeStudentTextTemplate, file.m_compositeStudentTextTemplate, false) == 0);
												if (res && m_compositeTeachers)
													res = (string.Compare(m_compositeTeacherTextTemplate, file.m_compositeTeacherTextTemplate, false) == 0);
												if (res && m_compositePrincipals)
													res = (string.Compare(m_compositePrincipalTextTemplate, file.m_compositePrincipalTextTemplate, false) == 0);
											}
										}
									}
								}
							}
						}
					}
					if (res)
					{
						// Elements are compared as a multiset: each element of this template
						// removes its first match from a copy of the other list, and the templates
						// match when the copy ends empty. For [A, B] against [B, A], A removes A,
						// B removes B, and the result is true.
						if ((res = (file.m_elements.Count == m_elements.Count)))
						{
							ArrayList elements = (ArrayList) file.m_elements.Clone();
							for (int i = 0; i < m_elements.Count; i++)
							{
								for (int j = 0; j < elements.Count; j++)
								{
									if (((TmplFileElement) m_elements[i]).CompareTo(elements[j]))
									{
										elements.RemoveAt(j);
										break;
									}
								}
							}
							res = (elements.Count == 0);
						}
					}
				}
			}
			else
			{
				res = base.Equals(obj);
			}
			return res;
		}

		/// <summary>
		/// Finds the fold (spine) text element. A plain TxtInstance marked as fold text is
		/// replaced, at the same index, by an RTFTextInstance holding the same text centred; an RTF
		/// fold element is returned as it is. Returns null when neither is found, and only the
		/// first match in list order is handled.
		/// </summary>
		public RTFTextInstance SpineTextElement()
		{
			for (int i = 0; i < m_elements.Count; i++)
			{
				if ((TmplFileElement)m_elements[i] is TxtInstance)
				{
					TxtInstance txt = (TxtInstance) m_elements[i];
					if (txt.IsFoldTextElement)
					{
						// If it is a Spine Text Instance then we turn it into
						// an RTFTextInstance for composting
						RichTextBox rtb = new RichTextBox();
						// The temporary RichTextBox is used only to produce centred RTF from the
						// plain text and is disposed straight after.
						rtb.Text = txt.Text;
						rtb.SelectAll();
						rtb.SelectionAlignment = HorizontalAlignment.Center;
						RTFTextInstance element = new RTFTextInstance();
						element.Copy(txt);
						element.Text = rtb.Rtf;
						rtb.Dispose();
						element.IsFoldTextElement = true;
						element.AutoFont = txt.AutoFontSize;
						// Replacing at the same index keeps the element's position in the list,
						// and so its drawing order.
						m_elements.RemoveAt(i);
						m_elements.Insert(i, element);
						return element;
					}
				}
				if ((TmplFileElement)m_elements[i] is  RTFTextInstance)
				{
					if (((RTFTextInstance) m_elements[i]).IsFoldTextElement)
					{
						return (RTFTextInstance) m_elements[i];
					}
				}
			}
			return null;
		}

        /// <summary>
        /// Calls ObdeVan.XCode.MakeDynamicAlbumCover only when GL_PageMem is not IntPtr.Zero, and
        /// returns true in either case; stFoldText, foldTextFont and foldTextColor are not passed
        /// on.
        /// </summary>
        public bool MakeDynamicAlbumCover(double albumPageWidth, double albumPageHeight, int albumPageNumber, double pageThickness, double coverThickness, double minSpineWidth, bool createFoldText, string stFoldText, Font foldTextFont, Color foldTextColor, int rotate, double dbTopMargin, double dbBottomMargin)
        {
            if (this.GL_PageMem != IntPtr.Zero)
            {
                ObdeVan.XCode.MakeDynamicAlbumCover(this.GL_PageMem, albumPageWidth, albumPageHeight, albumPageNumber, pageThickness, coverThickness, minSpineWidth, createFoldText, rotate, dbTopMargin, dbBottomMargin);
            }
            return true;
        }

        /// <summary>
        /// Turns a cover page into a single album page: removes the spine text, sets the new size
        /// and moves elements so the right half's content lands on the new page. Always returns
        /// true.
        /// </summary>
        public bool ConvertDynamicAlbumCoverToRegularPage(double dAlbumPageWidth, double dAlbumPageHeight)
        {
            // Delete spine element
            m_elements.Remove(SpineTextElement());

            // Worked example: a 25 x 12 cover becoming a 12 x 11 page gives dDeltax = 13, dDeltay
            // = 0.5 and dHalfWidth = 6.
            double dDeltax = SizeX - dAlbumPageWidth;
            double dDeltay = (SizeY - dAlbumPageHeight) / 2;
            double dHalfWidth = dAlbumPageWidth / 2;

            // The deltas above read the old SizeX and SizeY, so they must be computed before these
            // assignments.
            SizeX = dAlbumPageWidth;
            SizeY = dAlbumPageHeight;

            // Move elements
            for (int i = 0; i < m_elements.Count; i++)
            {
                TmplFileElement file = (TmplFileElement)m_elements[i];
                // Elements starting at or right of half the new page width move left by dDeltax
                // and every element moves up by dDeltay; in the example an element at left 18, top
                // 3 ends at left 5, top 2.5, while one at left 2 only moves up.
                if (file.LeftReal >= dHalfWidth)
                    file.LeftReal -= dDeltax;

                file.TopReal -= dDeltay;
            }
            return true;
        }
	}
}
