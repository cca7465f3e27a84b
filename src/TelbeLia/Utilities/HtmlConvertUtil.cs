/*
 * Converts plain text into a complete HTML 3.2 document. The string overload splits the text into
 * lines, and the array overload wraps them in a fixed head and body. GetHtmlFormatLine puts each
 * line in an aligned div, and the character-level GetHtmlFormat encodes each character from the
 * CHAR_CONVERT table or as a numeric entity. Nothing is kept between calls, and the private
 * constructor leaves only the static methods to use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    public class HtmlConvertUtil
    {
        /// <summary>
        /// Each row pairs one character with its replacement. The key in column 0 must stay exactly
        /// one character long, because GetHtmlFormat(char) uses a character's position in
        /// SPECIAL_CHARS as the row index.
        /// </summary>
        private static string[,] CHAR_CONVERT = 
        {
            {">", "&gt;"},
            {"<", "&lt;"},
            {"&", "&amp;"},
            {"\n", "&nbsp;"},
            {"\t", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"},
        };

        /// <summary>
        /// Concatenates the column-0 keys in row order, giving the five characters &gt;, &lt;,
        /// &amp;, newline and tab, so position i in this string matches row i of CHAR_CONVERT.
        /// </summary>
        private static string SPECIAL_CHARS
        {
            get
            {
                string result = string.Empty;

                for (int i = 0; i < CHAR_CONVERT.GetLength(0); i++)
                {
                    result += CHAR_CONVERT[i, 0];
                }

                return result;
            }
        }

        private HtmlConvertUtil()
        {
        }

        public static string TextToHtml(string Text, HorizontalAlignment Allignment)
        {
            #region Params Build
            // Splitting on CRLF first and then on a bare LF treats both kinds of break as line
            // ends: a CRLF b LF c becomes the three lines a, b and c. A lone CR stays inside its
            // line.
            string[] strVector = Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            List<string> strList = new List<string>();
            foreach (string elem in strVector)
                strList.AddRange(elem.Split(new char[] { '\n' }, StringSplitOptions.None));
            #endregion

            return TextToHtml(strList.ToArray(), Allignment);
        }


        public static string TextToHtml(string[] TextArr , HorizontalAlignment Allignment)
        {
            List<string> lstResult = new List<string>();
            string Text;
            string HtmlString;
            string RetHtmlStr;

            lstResult.Add("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 3.2 Transitional//EN\">");
            lstResult.Add("<html>");
            lstResult.Add("<head>");
            lstResult.Add("<title>Untitled document</title>");
            lstResult.Add("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=Windows-1250\">");
            lstResult.Add("</head>");

            lstResult.Add("<body>");

            foreach (string TempText in TextArr)
            {
                Text = TempText;
                HtmlString = GetHtmlFormatLine(Text , Allignment);
                lstResult.Add(HtmlString);   
            }


            lstResult.Add("</body>");
            lstResult.Add("</html>");
             

            RetHtmlStr = string.Empty;
            foreach (string TempText in lstResult)
            {
                Text = TempText;
                // Every line, the last one included, is followed by CRLF.
                RetHtmlStr = RetHtmlStr + Text + "\r\n";

            }
            return RetHtmlStr;
        }

        /// <summary>
        /// the line begin in <div align="center" dir="ltr" style="margin-left: 0pt;"> and end with  </div>
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Allignment"></param>
        /// <returns></returns>
        private  static string GetHtmlFormatLine (string Text, HorizontalAlignment Allignment)
        {
            string FormatLine = "<div";
            string DocDirStr;

            // The enum name is lowercased to give the align value, so Left, Center and Right
            // become left, center and right; Right alone also sets dir to rtl.
            string AllignmentStr = Allignment.ToString().ToLower();
            FormatLine += " align=\"" + AllignmentStr + "\"";

          


            DocDirStr = Allignment == HorizontalAlignment.Right ? "rtl" : "ltr";
            FormatLine += " dir=\"" + DocDirStr + "\"";

            FormatLine += " style=\"margin-left: 0pt;\">"; // File HTML writes Formats the margin left to 0


            string strText = GetHtmlFormat(Text);

            FormatLine += strText;

            FormatLine += "</div>"; // File HTML writes close the div of the line




            return FormatLine;
        }
        private  static string GetHtmlFormat(string Text)
        {
            string HtmlText = "<font face=\"Times New Roman\" size=\"3\" color=\"#000000\">";

            // An empty or null line is replaced by a single newline, which the table turns into
            // &nbsp;, so the div still has content.
            if (Text == string.Empty || Text == null) Text = "\n";

            string TempHtml = string.Empty;
            for (int i = 0; i < Text.Length; i++)
            {
                char ch = Text[i];
                string TempHtmlText = GetHtmlFormat(ch);
                TempHtml = TempHtml + TempHtmlText;
            }

            HtmlText = HtmlText + TempHtml + "</font>";
            return HtmlText;
        }

        private static string GetHtmlFormat(char ch)
        {
            string HtmlChar = string.Empty;
            // A character outside the table becomes a decimal entity, so 'A' gives &#65;. '&' sits
            // at index 2 and gives &amp;, and a tab gives six &nbsp;.
            int ElemIndex = SPECIAL_CHARS.IndexOf(ch);
            if (ElemIndex != -1)
            {
                HtmlChar = CHAR_CONVERT[ElemIndex,1];
            }
            else
            {
                HtmlChar = "&#" + (int)ch + ";"; 
            }


            return HtmlChar;
        }
    }
}
