using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Files
{
	/// <summary>
	/// Create a template file with AutoSizer version 5.5 or later.
	/// </summary>
	/// <remarks>
	/// This class contains all the information about one template that you can see on the template file list.
	/// </remarks>
	public class TemplateFileMany : TemplateFile
	{
		#region Constants
		protected const string TEMPLATE_MANY_TYPE = "TEMPLATE_MANY_TYPE";
		public const string COL_NUM = "COL_NUM";
		public const string ROW_NUM = "ROW_NUM";
		public const string IMAGE_PER_SHEET_NUM = "IMAGE_PER_SHEET_NUM";
		public const string GAP_X = "GAP_X";
		public const string GAP_Y = "GAP_Y";
		public const string BORDER_W = "BORDER_W";
		public const string BORDER_COLOR = "BORDER_COLOR";
		public const string ORIENTATION = "ORIENTATION";
		public const string ORDERING = "ORDERING";
		public const string IMAGE_AUTO_Y = "IMAGE_AUTO_Y";
		public const string THUMB_TEXT = "THUMB_TEXT";
		public const string THUMB_FONT = "THUMB_FONT";
		public const string THUMB_TEXT_X = "THUMB_TEXT_X";
		public const string THUMB_TEXT_Y = "THUMB_TEXT_Y";
		public const string THUMB_TEXT_ONTOP = "THUMB_TEXT_ONTOP";
		public const string THUMB_BG_COLOR = "THUMB_BG_COLOR";
		public const string FONT_COLOR = "FONT_COLOR";
		public const string FONT_BGCOLOR = "FONT_BGCOLOR";
		public const string STUDENT_SORT_ORDER = "STUDENT_SORT_ORDER";
		#endregion
		#region Fields
		protected TemplateManyTypes m_templateType;
		protected short m_colNum;
		protected short m_rowNum;
		protected short m_imagePerSheetNum;
		protected double m_gapX;
		protected double m_gapY;
		protected short m_borderW;
		protected double m_leftMarg;
		protected double m_rightMarg;
		protected double m_topMarg;
		protected double m_bottomMarg;
		protected PaperLayouts m_orient;
		protected OrderingTypes m_ordering;
		protected LocationTypes m_imageVerticalLoc;
		protected TextOnImageTypes m_textVerticalLoc;
		protected LocationTypes m_textHorizontalLoc;
		protected ThumbTextTypes m_thumbText;
		protected bool m_thumbTextOnTop;
		protected Font m_thumbFont;
		protected Color m_thumbBgColor;
		protected bool m_thumbBgColorTrans;
		protected Color m_borderColor;
		protected Color m_fontColor;
		protected Color m_fontBgColor;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateFileMany"/> class.
		/// </summary>
		public TemplateFileMany() : base()
		{
			Clean();
		}
		#endregion
		#region Overides

		/// <summary>
		/// Leaves the TemplateFileMany in a clean state
		/// </summary>
		public override void Clean()
		{
			m_templateType = TemplateManyTypes.Standard;
			this.m_lastError = "";
			m_segment = "";
			m_subSegment = "";
			m_sizeX = 0.0;
			m_sizeY = 0.0;
			m_colNum = 0;
			m_rowNum = 0;
			m_imagePerSheetNum = 0;
			m_gapX = 0.0;
			m_gapY = 0.0;
			m_borderW = 1;
			m_leftMarg = 0.0;
			m_rightMarg = 0.0;
			m_topMarg = 0.0;
			m_bottomMarg = 0.0;
			m_orient = PaperLayouts.None;
			m_ordering = OrderingTypes.None;
			m_imageVerticalLoc = LocationTypes.Free;
			m_textVerticalLoc = TextOnImageTypes.Bottom;
			m_textHorizontalLoc = LocationTypes.Free;
			m_thumbText = ThumbTextTypes.None;
			m_thumbTextOnTop = true;
			m_thumbBgColor = System.Drawing.Color.White;
			m_thumbBgColorTrans = true;
			m_borderColor = System.Drawing.Color.Black;
			m_fontColor = System.Drawing.Color.Black;
			m_fontBgColor = System.Drawing.Color.White;
			m_elements = new System.Collections.ArrayList();
			m_bg = new BgFileElement();
			m_autoTrim = AutoTrimTypes.Pad;
		}

		/// <summary>
		/// Saves this template.
		/// </summary>
		/// <param name="templateName">Name of the template file to save to.</param>
		/// <returns>True if successful, otherwise false.</returns>
		public override bool SaveTemplate(string templateName, string clipartFolder)
		{

			this.m_lastError = string.Empty;
			StreamWriter sw = null;

			try
			{
				// save template file

				if(File.Exists(templateName))
					File.SetAttributes(templateName, FileAttributes.Normal);

				sw = new StreamWriter(templateName, false, Encoding.Unicode);

				sw.WriteLine(String.Format(FORMAT, TEMPLATE_MANY_TYPE, (int)m_templateType));
				sw.WriteLine(String.Format(FORMAT, SIZE_X, CultureSupport.FromDouble(m_sizeX)));
				sw.WriteLine(String.Format(FORMAT, SIZE_Y, CultureSupport.FromDouble(m_sizeY)));
				sw.WriteLine(String.Format(FORMAT, BG_TYPE, (int)m_bg.Type));
				sw.WriteLine(String.Format(FORMAT, PAPER_COLOR, GetColorStr(m_bg.BgColor)));

					if(m_bg.Type == BgFileElement.BgType.Picture)
					{
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_FILE, Path.GetFileName(m_bg.BgPicture))); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_OPACITY, m_bg.Opacity)); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_BACK_COLOR, GetColorStr(m_bg.BackColor))); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_TRIM_TYPE, (int)m_bg.Trim)); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_EFFECT, m_bg.Effect)); 
					}
					else if(m_bg.Type == BgFileElement.BgType.Frame)
					{
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_FRAME, Path.GetFileName(m_bg.FrameFilename))); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_MASK, Path.GetFileName(m_bg.MaskFilename))); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_SAMPLE, Path.GetFileName(m_bg.SampleFilename))); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_FRAME_TO_IMAGE, m_bg.FrameToImage)); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_IMAGE_TO_FRAME, m_bg.ImageToFrame)); 
						sw.WriteLine(String.Format(FORMAT, PAPER_BG_SUPPORT_EDITOR, TemplateFile.Bool2Str(m_bg.SupportEditor))); 
					}
				sw.WriteLine(String.Format(FORMAT, COL_NUM, m_colNum)); 
				sw.WriteLine(String.Format(FORMAT, ROW_NUM, m_rowNum)); 
				sw.WriteLine(String.Format(FORMAT, IMAGE_PER_SHEET_NUM, m_imagePerSheetNum)); 
				sw.WriteLine(String.Format(FORMAT, GAP_X, CultureSupport.FromDouble(m_gapX))); 
				sw.WriteLine(String.Format(FORMAT, GAP_Y, CultureSupport.FromDouble(m_gapY))); 
				sw.WriteLine(String.Format(FORMAT, BORDER_W, m_borderW)); 
				sw.WriteLine(String.Format(FORMAT, BORDER_COLOR, GetColorStr(m_borderColor))); 
				sw.WriteLine(String.Format(FORMAT, ORIENTATION, (int)m_orient)); 
				sw.WriteLine(String.Format(FORMAT, ORDERING, (int)m_ordering));
				sw.WriteLine(String.Format(FORMAT, IMAGE_AUTO_Y, (int)m_imageVerticalLoc));
				sw.WriteLine(String.Format(FORMAT, THUMB_TEXT, (int)m_thumbText));
				sw.WriteLine(String.Format(FORMAT, THUMB_FONT, GetFontStr(m_thumbFont)));
				sw.WriteLine(String.Format(FORMAT, THUMB_TEXT_X, (int)m_textHorizontalLoc));
				sw.WriteLine(String.Format(FORMAT, THUMB_TEXT_Y, (int)m_textVerticalLoc));
				sw.WriteLine(String.Format(FORMAT, THUMB_TEXT_ONTOP, Bool2Str(m_thumbTextOnTop)));
				sw.WriteLine(String.Format(FORMAT, THUMB_BG_COLOR, GetColorStr(m_thumbBgColorTrans?Color.Transparent:m_thumbBgColor)));
				sw.WriteLine(String.Format(FORMAT, FONT_COLOR, GetColorStr(m_fontColor)));
				sw.WriteLine(String.Format(FORMAT, FONT_BGCOLOR, GetColorStr(m_fontBgColor)));
				sw.WriteLine(String.Format(FORMAT, AUTO_TRIM, (int)this.m_autoTrim));
          
				sw.WriteLine(string.Empty);

				// write elements of template
				for(int i=0;i<m_elements.Count;i++)
					TemplateFile.WriteElement((TmplFileElement)m_elements[i], i, sw);

				sw.Close();
			}
			catch(Exception e)
			{
				m_lastError = e.Message;
				if (sw != null)
					sw.Close();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the current template.
		/// </summary>
		/// <param name="templateName">Name of the template file to read.</param>
		/// <returns>True if successful, otherwise false.</returns>
		public override bool ReadTemplate(string templateName)
		{
			bool ret = File.Exists(templateName);
			if(ret)
			{
				if(IsNewStyleTemplate(templateName))
					ret = NewStyleReadTemplate(templateName);
				else
					ret = OldStyleReadTemplate(templateName);
			}

			return ret;
		}

		/// <summary>
		/// Determines whether the provided template is a "new" style template or an "old" style template.
		/// </summary>
		/// <param name="templateName">Name of the template to check.</param>
		/// <returns>True if the template is New Style, false if it is old style.</returns>
		public bool IsNewStyleTemplate(string templateName)
		{
			bool ret = false;

			StreamReader sr = null;
			try
			{
				sr = new StreamReader(templateName);
				string line = String.Empty;
				while((line = sr.ReadLine()) != null)
				{
					if((ret = (String.Compare(line, 0, EL_TAG_GRID, 0, EL_TAG_GRID.Length, false) == 0)))
						break;
				}
			}
			catch(Exception ex)
			{
				Debug.WriteLine(ex.Message);
				ret = false;
			}
			finally
			{
				if(sr != null)
					sr.Close();
			}

			return ret;
		}

		/// <summary>
		/// Reads the template data from a string collection containing the template data as text.
		/// </summary>
		/// <param name="template_image">The template_image.</param>
		/// <returns></returns>
		protected override int ReadTemplateData(StringCollection template_image)
		{
			int i = 0;
			while(template_image[i].Trim() == string.Empty)
				if((i ++) >= template_image.Count - 1)
					break;

			string cmd = string.Empty;
			string val = string.Empty;
			while(i < template_image.Count && GetElementTypeFromTag(template_image[i]) == TmplFileElement.ElTypes.None)
			{
				cmd = string.Empty;
				val = string.Empty;
				ParseLine(template_image[i], ref cmd, ref val);
				i ++;

				if(string.Compare(cmd, TEMPLATE_MANY_TYPE) == 0)
					m_templateType = ((TemplateManyTypes)Convert.ToInt32(val));
				else if(string.Compare(cmd, SIZE_X) == 0)
					m_sizeX = CultureSupport.ToDouble(val);
				else if(string.Compare(cmd, SIZE_Y) == 0)
					m_sizeY = CultureSupport.ToDouble(val);
				else if(string.Compare(cmd, BG_TYPE) == 0)
					m_bg.Type = (BgFileElement.BgType)Convert.ToInt32(val);
				else if(string.Compare(cmd, PAPER_COLOR) == 0)
					m_bg.BgColor = GetColorFromStr(val);
				else if(string.Compare(cmd, PAPER_BG_FILE) == 0)
					m_bg.BgPicture = val; 
				else if(string.Compare(cmd, PAPER_BG_FRAME) == 0)
					m_bg.FrameFilename = val; 
				else if(string.Compare(cmd, PAPER_BG_MASK) == 0)
					m_bg.MaskFilename = val; 
				else if(string.Compare(cmd, PAPER_BG_SAMPLE) == 0)
					m_bg.SampleFilename = val; 
				else if(string.Compare(cmd, PAPER_BG_FRAME_TO_IMAGE) == 0)
					m_bg.FrameToImage = Convert.ToInt32(val); 
				else if(string.Compare(cmd, PAPER_BG_IMAGE_TO_FRAME) == 0)
					m_bg.ImageToFrame = Convert.ToInt32(val); 
				else if(string.Compare(cmd, PAPER_BG_SUPPORT_EDITOR) == 0)
					m_bg.SupportEditor = Str2Bool(val); 
				else if(string.Compare(cmd, PAPER_BG_OPACITY) == 0)
					m_bg.Opacity = Convert.ToInt32(val); 
				else if(string.Compare(cmd, PAPER_BG_BACK_COLOR) == 0)
					m_bg.BackColor = GetColorFromStr(val);
				else if(string.Compare(cmd, COL_NUM) == 0)
					m_colNum = Convert.ToInt16(val);
				else if(string.Compare(cmd, ROW_NUM) == 0)
					m_rowNum = Convert.ToInt16(val);
				else if(string.Compare(cmd, IMAGE_PER_SHEET_NUM) == 0)
					m_imagePerSheetNum = Convert.ToInt16(val);
				else if(string.Compare(cmd, GAP_X) == 0)
					m_gapX = CultureSupport.ToDouble(val);
				else if(string.Compare(cmd, GAP_Y) == 0)
					m_gapY = CultureSupport.ToDouble(val);
				else if(string.Compare(cmd, BORDER_W) == 0)
					m_borderW = Convert.ToInt16(val);
				else if(string.Compare(cmd, BORDER_COLOR) == 0)
					m_borderColor = GetColorFromStr(val);
				else if(string.Compare(cmd, ORIENTATION) == 0)
					m_orient = (PaperLayouts)Convert.ToInt32(val);
				else if(string.Compare(cmd, ORDERING) == 0)
					m_ordering = (OrderingTypes)Convert.ToInt32(val);
				else if(string.Compare(cmd, IMAGE_AUTO_Y) == 0)
					m_imageVerticalLoc = (LocationTypes)Convert.ToInt32(val);
				else if(string.Compare(cmd, THUMB_TEXT) == 0)
					m_thumbText = (ThumbTextTypes)Convert.ToInt32(val);
				else if(string.Compare(cmd, THUMB_TEXT) == 0)
					m_thumbText = (ThumbTextTypes)Convert.ToInt32(val);
				else if(string.Compare(cmd, THUMB_FONT) == 0)
					m_thumbFont = GetFontFromStr(val);
				else if(string.Compare(cmd, THUMB_TEXT_X) == 0)
					m_textHorizontalLoc = (LocationTypes)Convert.ToInt32(val);
				else if(string.Compare(cmd, THUMB_TEXT_Y) == 0)
					m_textVerticalLoc = (TextOnImageTypes)Convert.ToInt32(val);
				else if(string.Compare(cmd, THUMB_TEXT_ONTOP) == 0)
					m_thumbTextOnTop = Str2Bool(val);
				else if(string.Compare(cmd, THUMB_BG_COLOR) == 0)
					m_thumbBgColorTrans = (m_thumbBgColor = GetColorFromStr(val)) == Color.Empty;
				else if(string.Compare(cmd, FONT_COLOR) == 0)
					m_fontColor = GetColorFromStr(val);
				else if(string.Compare(cmd, FONT_BGCOLOR) == 0)
					m_fontBgColor = GetColorFromStr(val);
				else if(string.Compare(cmd, AUTO_TRIM) == 0)
					m_autoTrim = (AutoTrimTypes)Convert.ToInt32(val);
			}
			return i;
		}

		/// <summary>
		/// Reads the "new" style template.
		/// </summary>
		/// <param name="templateName">Name of the template.</param>
		/// <returns></returns>
		protected bool NewStyleReadTemplate(string templateName)
		{
			bool ret = false;

			if((ret = base.ReadTemplate(templateName)))
			{
				try
				{
					string path = Path.GetDirectoryName(templateName);
					if(m_bg.Type == BgFileElement.BgType.Picture || m_bg.Type == BgFileElement.BgType.Frame)
					{
						TemplateFile.BuildBgElementImage(m_bg, path);
					}
					foreach(TmplFileElement tmplEl in m_elements)
					{
						if(tmplEl.Type == TmplFileElement.ElTypes.Bmp ||  tmplEl.Type == TmplFileElement.ElTypes.Stamp)
						{
							TemplateFile.BuildBmpElementImage((BmpInstance)tmplEl, path);
						}
					}
					GC.Collect();
				}
				catch(Exception ex)
				{
					m_lastError = ex.Message;
					ret = false;
				}
			}
			return ret;
		}

		/// <summary>
		/// Reads the "old" style template data.
		/// </summary>
		/// <param name="templateName">Name of the template.</param>
		/// <returns></returns>
		protected bool OldStyleReadTemplate(string templateName)
		{
			Clean();
			TmplFileElement el = null;

			GridInstance grid = new GridInstance();
			m_elements.Add(grid);

			TxtInstance txt = null;
			BmpInstance bmp = null;

			StreamReader sr = null;
			string line;

			try
			{
				sr = new StreamReader(templateName, Encoding.Unicode);
				while(true)
				{
					line = sr.ReadLine();
					if(line == null)
						break;

					if(line == "") continue;
				
					int var = line.IndexOf("="); // find "="
					if(var == -1)
						continue;


					string name = line.Substring(0, var);
					string valStr = line.Substring(var + 1, line.Length - var - 1);

					double val = 0;
					try
					{
						val = CultureSupport.ToDouble(valStr);
					}
					catch
					{
					}

					valStr = valStr.Trim();
					name = name.Trim();
					if(String.Compare(name, SIZE_X) == 0)
						m_sizeX = val;
					else if(String.Compare(name, SIZE_Y) == 0)
						m_sizeY = val;
					else if(String.Compare(name, COL_NUM) == 0)
						m_colNum = Convert.ToInt16(valStr);
					else if(String.Compare(name, ROW_NUM) == 0)
						m_rowNum = Convert.ToInt16(valStr);
					else if(String.Compare(name, IMAGE_PER_SHEET_NUM) == 0)
						m_imagePerSheetNum = Convert.ToInt16(valStr);
					else if(String.Compare(name, GAP_X) == 0)
						m_gapX = RealFromPercentW(val);
					else if(String.Compare(name, GAP_Y) == 0)
						m_gapY = RealFromPercentH(val);
					else if(String.Compare(name, BORDER_W) == 0)
						m_borderW = Convert.ToInt16(valStr);
					else if(String.Compare(name, "LEFT_MARG") == 0)
						grid.LeftReal = RealFromPercentW(val);
					else if(String.Compare(name, "RIGHT_MARG") == 0)
						grid.WidthReal = RealFromPercentW(100 - val) - grid.LeftReal;
					else if(String.Compare(name, "TOP_MARG") == 0)
						grid.TopReal = RealFromPercentH(val);
					else if(String.Compare(name, "BOTTOM_MARG") == 0)
						grid.HeightReal = RealFromPercentH(100 - val) - grid.TopReal;
					else if(String.Compare(name, ORIENTATION) == 0)
						m_orient = (PaperLayouts)Convert.ToInt32(valStr);
					else if(String.Compare(name, ORDERING) == 0)
						m_ordering = (OrderingTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, IMAGE_AUTO_Y) == 0)
						m_imageVerticalLoc = (LocationTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, THUMB_TEXT) == 0)
						m_thumbText = (ThumbTextTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, THUMB_FONT) == 0)
						m_thumbFont = GetFontFromStr(valStr);
					else if(String.Compare(name, THUMB_TEXT_X) == 0)
						m_textHorizontalLoc = (LocationTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, THUMB_TEXT_Y) == 0)
						m_textVerticalLoc = (TextOnImageTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, THUMB_TEXT_ONTOP) == 0)
						m_thumbTextOnTop = (Convert.ToInt32(valStr)==1?true:false);
					else if(String.Compare(name, "BG_COLOR") == 0)
						m_bg.BgColor = GetColorFromStr(valStr);
					else if(String.Compare(name, THUMB_BG_COLOR) == 0)
					{
						Color tmpC = GetColorFromStr(valStr);
						if(tmpC == Color.Empty)
							m_thumbBgColorTrans = true;
						else
							m_thumbBgColorTrans = false;
						m_thumbBgColor = tmpC;
					}
					else if(String.Compare(name, BORDER_COLOR) == 0)
						m_borderColor = GetColorFromStr(valStr);
					else if(String.Compare(name, FONT_COLOR) == 0)
						m_fontColor = GetColorFromStr(valStr);
					else if(String.Compare(name, FONT_BGCOLOR) == 0)
						m_fontBgColor = GetColorFromStr(valStr);
					else if(String.Compare(name, "ELEMENT") == 0)
						continue;// do nothing
					else if(String.Compare(name, "EL_TYPE") == 0)
					{
						if(valStr == "1")
						{
							txt = new TxtInstance();
							el = txt;
						}
						else if(valStr == "2")
						{
							bmp = new BmpInstance();
							el = bmp;
						}
						m_elements.Add(el);
					}
					else if(String.Compare(name, "EL_VALUE") == 0)
					{
						if(el.Type == TmplFileElement.ElTypes.Txt)
							txt.Text = valStr;
						else if(el.Type == TmplFileElement.ElTypes.Bmp)
						{
							bmp.Path = valStr;
						}
					}
					else if(String.Compare(name, "EL_FONT") == 0)
						txt.Font = GetFontFromStr(valStr);
					else if(String.Compare(name, TEXT_ORIENTATION, true) == 0)
					{
						switch((TextOrientTypes)Convert.ToInt32(valStr))
						{
							case TextOrientTypes.Normal:
								txt.Rotate = 0;
								break;
							case TextOrientTypes.TopDown:
								txt.Rotate = 90;
								break;
							case TextOrientTypes.BackToFront:
								txt.Rotate = 180;
								break;
							case TextOrientTypes.DownTop:
								txt.Rotate = 270;
								break;
						}
					}
					else if(String.Compare(name, "EL_COLOR") == 0)
						txt.ForeColor = GetColorFromStr(valStr);
					else if(String.Compare(name, "EL_AUTO_X") == 0)
						el.AutoX = (LocationTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, "EL_AUTO_Y") == 0)
						el.AutoY = (LocationTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, "EL_POS_X") == 0)
						el.LeftReal = RealFromPercentW(val);
					else if(String.Compare(name, "EL_POS_Y") == 0)
						el.TopReal = RealFromPercentH(val);
					else if(String.Compare(name, "EL_AUTO_W") == 0)
						el.AutoW = (ImageSizeTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, "EL_AUTO_H") == 0)
						el.AutoH = (ImageSizeTypes)Convert.ToInt32(valStr);
					else if(String.Compare(name, "EL_WIDTH") == 0)
						el.WidthReal = RealFromPercentW(val);
					else if(String.Compare(name, "EL_HEIGHT") == 0)
						el.HeightReal = RealFromPercentH(val);
				}
				sr.Close();
			}
			catch(Exception ex)
			{
				m_lastError = ex.Message;
				if(sr != null)
					sr.Close();
				return false;
			}
	
			// adjust
			if(m_thumbTextOnTop)
			{
				if(m_textVerticalLoc == TextOnImageTypes.OnBottom)
					m_textVerticalLoc = TextOnImageTypes.OnTop;
				else
					m_textVerticalLoc = TextOnImageTypes.OnBottom;
			}
			else
			{
				if(m_textVerticalLoc == TextOnImageTypes.OnBottom)
					m_textVerticalLoc = TextOnImageTypes.Top;
				else
					m_textVerticalLoc = TextOnImageTypes.Bottom;
			}

			// find background picture
			m_bg.Type = BgFileElement.BgType.Color;
			for(int var = 0; var < Elements.Count; var ++)
			{
				el = (TmplFileElement)Elements[var];
				if(el.Type == TmplFileElement.ElTypes.Bmp && 
					el.AutoH == ImageSizeTypes.Max &&
					el.AutoW == ImageSizeTypes.Max)
				{
					// this is our background picture
					bmp = (BmpInstance)el;
					m_bg.Type = BgFileElement.BgType.Picture;
					m_bg.BgPicture = bmp.Path;
					Elements.RemoveAt(var);
					break;
				}
			}

			try
			{
				string path = Path.GetDirectoryName(templateName);

				foreach(TmplFileElement tmplEl in m_elements)
				{
					if(tmplEl.Type == TmplFileElement.ElTypes.Bmp ||  tmplEl.Type == TmplFileElement.ElTypes.Stamp)
					{
						TemplateFile.BuildBmpElementImage((BmpInstance)tmplEl, path);
					}
				}

				if(m_bg.Type == BgFileElement.BgType.Picture || m_bg.Type == BgFileElement.BgType.Frame)
				{
					TemplateFile.BuildBgElementImage(m_bg, path);
				}
				GC.Collect();
			}
			catch(Exception ex)
			{
				m_lastError = ex.Message;
				return false;
			}
			return true;
		}
		#endregion
		#region Public Members

		/// <summary>
		/// Converts real X units into a percentage of X units
		/// </summary>
		/// <param name="real">The real.</param>
		/// <returns></returns>
		public double PercentFromRealW(double real)
		{
			return 100 * real / m_sizeX;
		}

		/// <summary>
		/// Converts real Y units into a percentage of Y units
		/// </summary>
		/// <param name="real">The real.</param>
		/// <returns></returns>
		public double PercentFromRealH(double real)
		{
			return 100 * real / m_sizeY;
		}

		/// <summary>
		/// Converts a percentage of X units into real X units
		/// </summary>
		/// <param name="percent">The percent.</param>
		/// <returns></returns>
		public double RealFromPercentW(double percent)
		{
			return percent * m_sizeX / 100;
		}

		/// <summary>
		/// Converts a percentage of Y units into real Y units
		/// </summary>
		/// <param name="percent">The percent.</param>
		/// <returns></returns>
		public double RealFromPercentH(double percent)
		{
			return percent * m_sizeY / 100;
		}

		/// <summary>
		/// Gets or sets the type of the template.
		/// </summary>
		/// <value>The type of the template.</value>
		public TemplateManyTypes TemplateType
		{
			get{return m_templateType;}
			set{m_templateType = value;}
		}

		/// <summary>
		/// Gets or sets the col num.
		/// </summary>
		/// <value>The col num.</value>
		public short ColNum
		{
			get{ return this.m_colNum; }
			set{ this.m_colNum = value; }
		}

		/// <summary>
		/// Gets or sets the row num.
		/// </summary>
		/// <value>The row num.</value>
		public short RowNum
		{
			get{ return this.m_rowNum; }
			set{ this.m_rowNum = value; }
		}

		/// <summary>
		/// Gets or sets the image per sheet num.
		/// </summary>
		/// <value>The image per sheet num.</value>
		public short ImagePerSheetNum
		{
			get{ return this.m_imagePerSheetNum; }
			set{ this.m_imagePerSheetNum = value; }
		}

		/// <summary>
		/// Gets or sets the gap Y.
		/// </summary>
		/// <value>The gap Y.</value>
		public double GapY
		{
			get{ return this.m_gapY; }
			set{ this.m_gapY = value; }
		}

		/// <summary>
		/// Gets or sets the gap X.
		/// </summary>
		/// <value>The gap X.</value>
		public double GapX
		{
			get{ return this.m_gapX; }
			set{ this.m_gapX = value; }
		}

		/// <summary>
		/// Gets or sets the border W.
		/// </summary>
		/// <value>The border W.</value>
		public short BorderW
		{
			get{ return this.m_borderW; }
			set{ this.m_borderW = value; }
		}

		/// <summary>
		/// Gets or sets the left marg.
		/// </summary>
		/// <value>The left marg.</value>
		public double LeftMarg
		{
			get{ return this.m_leftMarg; }
			set{ this.m_leftMarg = value; }
		}

		/// <summary>
		/// Gets or sets the right marg.
		/// </summary>
		/// <value>The right marg.</value>
		public double RightMarg
		{
			get{ return this.m_rightMarg; }
			set{ this.m_rightMarg = value; }
		}

		/// <summary>
		/// Gets or sets the top marg.
		/// </summary>
		/// <value>The top marg.</value>
		public double TopMarg
		{
			get{ return this.m_topMarg; }
			set{ this.m_topMarg = value; }
		}

		/// <summary>
		/// Gets or sets the bottom marg.
		/// </summary>
		/// <value>The bottom marg.</value>
		public double BottomMarg
		{
			get{ return this.m_bottomMarg; }
			set{ this.m_bottomMarg = value; }
		}

		/// <summary>
		/// Gets or sets the orientation.
		/// </summary>
		/// <value>The orientation.</value>
		public PaperLayouts Orient
		{
			get{ return m_orient; }
			set{ m_orient = value; }
		}

		/// <summary>
		/// Gets or sets the ordering.
		/// </summary>
		/// <value>The ordering.</value>
		public OrderingTypes Ordering
		{
			get{ return this.m_ordering; }
			set{ this.m_ordering = value; }
		}

		/// <summary>
		/// Gets or sets the image vertical loc.
		/// </summary>
		/// <value>The image vertical loc.</value>
		public LocationTypes ImageVerticalLoc
		{
			get{ return this.m_imageVerticalLoc; }
			set{ this.m_imageVerticalLoc = value; }
		}

		/// <summary>
		/// Gets or sets the text vertical loc.
		/// </summary>
		/// <value>The text vertical loc.</value>
		public TextOnImageTypes TextVerticalLoc
		{
			get{ return this.m_textVerticalLoc; }
			set{ this.m_textVerticalLoc = value; }
		}

		/// <summary>
		/// Gets or sets the text horizontal loc.
		/// </summary>
		/// <value>The text horizontal loc.</value>
		public LocationTypes TextHorizontalLoc
		{
			get{ return this.m_textHorizontalLoc; }
			set{ this.m_textHorizontalLoc = value; }
		}

		/// <summary>
		/// Gets or sets the thumb text.
		/// </summary>
		/// <value>The thumb text.</value>
		public ThumbTextTypes ThumbText
		{
			get{ return this.m_thumbText; }
			set{ this.m_thumbText = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [thumb text on top].
		/// </summary>
		/// <value><c>true</c> if [thumb text on top]; otherwise, <c>false</c>.</value>
		public bool ThumbTextOnTop
		{
			get{ return this.m_thumbTextOnTop; }
			set{ this.m_thumbTextOnTop = value; }
		}

		/// <summary>
		/// Gets or sets the thumb font.
		/// </summary>
		/// <value>The thumb font.</value>
		public Font ThumbFont
		{
			get{ return this.m_thumbFont; }
			set{ this.m_thumbFont = value; }
		}

		/// <summary>
		/// Gets or sets the color of the thumb bg.
		/// </summary>
		/// <value>The color of the thumb bg.</value>
		public Color ThumbBgColor
		{
			get{ return this.m_thumbBgColor; }
			set{ this.m_thumbBgColor = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [thumb bg color trans].
		/// </summary>
		/// <value><c>true</c> if [thumb bg color trans]; otherwise, <c>false</c>.</value>
		public bool ThumbBgColorTrans
		{
			get{ return this.m_thumbBgColorTrans; }
			set{ this.m_thumbBgColorTrans = value; }
		}

		/// <summary>
		/// Gets or sets the color of the border.
		/// </summary>
		/// <value>The color of the border.</value>
		public Color BorderColor
		{
			get{ return this.m_borderColor; }
			set{ this.m_borderColor = value; }
		}

		/// <summary>
		/// Gets or sets the color of the font.
		/// </summary>
		/// <value>The color of the font.</value>
		public Color FontColor
		{
			get{ return this.m_fontColor; }
			set{ this.m_fontColor = value; }
		}

		/// <summary>
		/// Gets or sets the color of the font bg.
		/// </summary>
		/// <value>The color of the font bg.</value>
		public Color FontBgColor
		{
			get{ return this.m_fontBgColor; }
			set{ this.m_fontBgColor = value; }
		}
		#endregion

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public bool CompareTo(object obj)
		{
			bool ret = false;

			if(obj is TemplateFileMany)
			{
				TemplateFileMany tempFile2 = (TemplateFileMany)obj;

				// first, let's compare the backgound
				if((ret = m_bg.CompareTo(tempFile2.m_bg)) &&
					(ret = (Math.Abs(this.m_sizeX-tempFile2.m_sizeX) <= 0.001 && Math.Abs(this.m_sizeY-tempFile2.m_sizeY) <= 0.001)) &&
					(ret = (Math.Abs(this.m_gapX-tempFile2.m_gapX) <= 0.001 && Math.Abs(this.m_gapY-tempFile2.m_gapY) <= 0.001)) &&
					(ret = (this.m_colNum==tempFile2.m_colNum && this.m_rowNum==tempFile2.m_rowNum)) &&
					(ret = (this.m_imagePerSheetNum==tempFile2.m_imagePerSheetNum)) &&
					(ret = (this.m_borderW==tempFile2.m_borderW)) &&
					(ret = (FileElement.IsSameColor(this.m_borderColor, tempFile2.m_borderColor))) &&
					(ret = (this.m_orient==tempFile2.m_orient)) &&
					(ret = (this.m_ordering==tempFile2.m_ordering)) &&
					(ret = (this.m_imageVerticalLoc==tempFile2.m_imageVerticalLoc)) &&
					(ret = (this.m_thumbBgColorTrans==tempFile2.m_thumbBgColorTrans)) &&
					(ret = (m_thumbBgColorTrans || FileElement.IsSameColor(this.m_thumbBgColor, tempFile2.m_thumbBgColor))) &&
					(ret = (this.m_thumbText==tempFile2.m_thumbText)) &&
					((this.m_thumbText == ThumbTextTypes.None) || 
					((ret = (this.m_thumbTextOnTop==tempFile2.m_thumbTextOnTop)) &&
					(ret = (this.m_textVerticalLoc==tempFile2.m_textVerticalLoc)) &&
					(ret = (this.m_textHorizontalLoc==tempFile2.m_textHorizontalLoc)) &&
					(ret = (Object.Equals(this.m_thumbFont, tempFile2.m_thumbFont))) &&
					(ret = (FileElement.IsSameColor(this.m_fontColor, tempFile2.m_fontColor))) &&
					(ret = (FileElement.IsSameColor(this.m_fontBgColor, tempFile2.m_fontBgColor))))))
				{
					if((ret = (tempFile2.m_elements.Count == this.m_elements.Count)))
					{
						// now compare the elements; as sequence is not important, let's clone the other element's element list  
						ArrayList list = ((ArrayList)tempFile2.m_elements.Clone());

						for(int i = 0; i < this.m_elements.Count; i++)
						{
							for(int j = 0; j < list.Count; j++)
							{
								if(((TmplFileElement)this.m_elements[i]).CompareTo(list[j]))
								{
									list.RemoveAt(j);
									break;
								}
							}
						}
						ret = (list.Count == 0);
					}
				}
			}
			else
				ret = base.Equals(obj);
			return ret;
		}
	}
}
