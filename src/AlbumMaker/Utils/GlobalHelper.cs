/*
 * Text helpers shared by the album editor's message boxes.
 */
using System;
using System.Text;

namespace AlbumMaker.Utils
{
    public static class GlobalHelper
    {
        /// <summary>
        /// Breaks the text into lines of at most maxLineLength characters, at spaces where it can;
        /// a word longer than a line is cut. Existing line breaks are kept.
        /// </summary>
        public static string ApplyWordwrap(string text, int maxLineLength)
        {
            if (string.IsNullOrEmpty(text) || maxLineLength <= 0)
                return text;

            StringBuilder result = new StringBuilder();
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int l = 0; l < lines.Length; l++)
            {
                if (l > 0)
                    result.Append(Environment.NewLine);

                string rest = lines[l];
                while (rest.Length > maxLineLength)
                {
                    int cut = rest.LastIndexOf(' ', maxLineLength);
                    if (cut <= 0)
                        cut = maxLineLength;
                    result.Append(rest.Substring(0, cut).TrimEnd());
                    result.Append(Environment.NewLine);
                    rest = rest.Substring(cut).TrimStart();
                }
                result.Append(rest);
            }
            return result.ToString();
        }
    }
}
