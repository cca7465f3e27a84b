/*
 * Loads the names of available fonts from fonts.ini in the given folder, one name per line, read
 * as UTF-16 (Encoding.Unicode). If the file is missing, the list stays empty.
 */
namespace AlbumMaker.IniTools
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;

    public class FontManager
    {
        protected ArrayList m_fonts = new ArrayList();

        public FontManager(string baseFolder)
        {
            string fontsPath = Path.Combine(baseFolder, "fonts.ini");
            if (!File.Exists(fontsPath))
            {
                return;
            }
            string error = "";
            try
            {
                StreamReader reader = new StreamReader(fontsPath, Encoding.Unicode);
                while (true)
                {
                    // ReadLine returns null only at end of file; an empty line is added as an
                    // empty name.
                    string fontName = reader.ReadLine();
                    if (fontName == null)
                    {
                        break;
                    }
                    this.m_fonts.Add(fontName);
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                // A read error stops loading; names read before the error remain in the list.
                error = ex.Message;
            }
        }

        public ArrayList Fonts
        {
            get
            {
                // Returns the live list rather than a copy, so changes made by a caller are seen
                // by every other user.
                return this.m_fonts;
            }
        }
    }
}
