/*
 * Converts between objects and JSON text for the script bridge using one shared
 * JavaScriptSerializer, and writes each conversion, failed or not, to the JSTrace log. Outgoing
 * data goes through ConvertToJSON, which serializes and then reflows the text with
 * MakeJSONReadable. Incoming data goes through ConvertFromJSON, which reports failure by its
 * return value and also by setting Tracer's last error; the bridge checks the latter. Both
 * formatters split the text on double quotes and track whether they are inside a string value, so
 * punctuation inside strings is left alone.
 */
using System;
using System.Web.Script.Serialization;

using TelbeLia.Objects;
using TelbeLia.Utilities.JavaScript.DataObjects;
using CrossPlatform;

namespace TelbeLia.Utilities.JavaScript
{
    public class JavaScriptUtility
    {
        private static JavaScriptSerializer m_JSSerializer = null;
        /// <summary>
        /// Created on first access and reused by later conversions.
        /// </summary>
        public static JavaScriptSerializer JSSerializer
        {
            get
            {
                if(m_JSSerializer==null)
                {
                    m_JSSerializer = new JavaScriptSerializer();
                }
                return m_JSSerializer;
            }
        }

        #region conversion
        /// <summary>
        /// Puts line breaks around commas, braces and brackets outside string values, without
        /// indentation. The code matches the first pass of MakeJSONReadable.
        /// </summary>
        public static string MakeJSONUnreadable(string original)
        {
            //'"' is the QUOTATION MARK character (U+0022) in utf-8.
            string[] parts = original.Split('"');
            string result = string.Empty;          
            bool inString = false;
            for (int i = 0; i < parts.Length; i++)
            {
                if (!inString)
                {
                    parts[i] = parts[i].Replace(",", ",\r\n");
                    parts[i] = parts[i].Replace("{", "\r\n{\r\n");
                    parts[i] = parts[i].Replace("}", "\r\n}");
                    parts[i] = parts[i].Replace("[", "\r\n[\r\n");
                    parts[i] = parts[i].Replace("]", "\r\n]");
                }
                // Each part gets a leading quote, including the first, which had none in the
                // input. The Trim at the end removes that extra quote.
                result += '\"' + parts[i];
                // A part ending in an odd number of backslashes means the quote after it was
                // escaped. In that case the inside/outside-string state must not flip.
                if (!EndsWithEscape(parts[i]))
                {
                    inString = !inString;
                }
            }
            return result.Trim('"', '\r', '\n');

        }

        /// <summary>
        /// Counts trailing backslashes. Two give false, because the pair is one escaped backslash;
        /// one or three give true, because the following quote is escaped.
        /// </summary>
        private static bool EndsWithEscape(string s)
        {
            int n = 0;
            for (int k = s.Length - 1; k >= 0 && s[k] == '\\'; k--)
            {
                n++;
            }
            return n % 2 == 1;
        }

        /// <summary>
        /// Example: {"a":1,"b":"x,y"} becomes four lines: {, then a tab and "a":1, then a tab and
        /// "b":"x,y", then }. The comma inside "x,y" stays because that part lies inside a string.
        /// </summary>
        public static string MakeJSONReadable(string original)
        {
            //'"' is the QUOTATION MARK character (U+0022) in utf-8.
            string[] parts = original.Split('"');
            string result = string.Empty;
            bool inString = false;
            for (int i = 0; i < parts.Length; i++)
            {
                if (!inString)
                {
                    parts[i] = parts[i].Replace(",", ",\r\n");
                    parts[i] = parts[i].Replace("{", "\r\n{\r\n");
                    parts[i] = parts[i].Replace("}", "\r\n}");
                    parts[i] = parts[i].Replace("[", "\r\n[\r\n");
                    parts[i] = parts[i].Replace("]", "\r\n]");
                }
                result += '\"' + parts[i];
                if (!EndsWithEscape(parts[i]))
                {
                    inString = !inString;
                }
            }

            // The second pass indents line by line. Only lines starting with '{' or '}' change
            // depth, so brackets alone add no indentation. A '}' line is outdented itself and also
            // sets the depth for the lines after it.
            string[] stringLines = result.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            int tabs = 0;
            int nextTab = 0;
            result = string.Empty;
            for (int i = 0; i < stringLines.Length; i++)
            {
                tabs = nextTab;
                if (!string.IsNullOrEmpty(stringLines[i]))
                {
                    if (stringLines[i][0] == '{')
                    {
                        nextTab = tabs + 1;
                    }
                    else if (stringLines[i][0] == '}')
                    {
                        tabs--;
                        nextTab = tabs;
                    }
                }
                // PadLeft on an empty string yields a run of tabs equal to the current depth.
                result = result + String.Empty.PadLeft(tabs, '\t') + stringLines[i] + "\r\n";
            }
            // Trimming removes the quote added before the first part and blank lines at both ends.
            // An empty list "[]" comes out as "[", an empty line and "]".
            return result.Trim('"', '\r', '\n');
        }

        /// <summary>
        /// Returns an empty string for null input and also when the serializer throws, logging
        /// either case to both the Error and JSTrace logs. For objects and lists, the reformatting
        /// adds only whitespace outside string values.
        /// </summary>
        public static string ConvertToJSON(object data)
        {
            if(data==null)
            {
                TelbeLia.Files.LogWriter.WriteLog("JSTrace", ">> [GET]\r\n[ NULL ] : Object Refference is NULL", 1);
                TelbeLia.Files.LogWriter.WriteLog("Error", ">> [GET]\r\n[ NULL ] : Object Refference is NULL", 1);
                return string.Empty;
            }
            string logString = ">> [GET]\r\n[" + data.GetType().ToString() + "] <<\r\n";
            try
            {
                string result = JSSerializer.Serialize(data);
                result = MakeJSONReadable(result);
                logString += result;
                TelbeLia.Files.LogWriter.WriteLog("JSTrace", logString, 1);
                return result;
            }
            catch (Exception ex)
            {
                logString += "[ERROR]:\r\n" + ex.ToString();
                TelbeLia.Files.LogWriter.WriteLog("Error", logString, 1);
                TelbeLia.Files.LogWriter.WriteLog("JSTrace", logString, 1);
                return string.Empty;
            }
        }

        /// <summary>
        /// rawData must not be null, because it is formatted for the log before the try. On
        /// success, result is replaced with a newly deserialized instance. On failure, result is
        /// left unchanged, the full log text becomes Tracer's last error and false is returned.
        /// </summary>
        public static bool ConvertFromJSON<T>(string rawData, ref T result)
        {

            string logString = ">> [SET]\r\n[" + typeof(T).ToString() + "] <<\r\n" + MakeJSONReadable(rawData) + "\r\n\r\n";
            try
            {
                result = JSSerializer.Deserialize<T>(rawData);
                logString += "[Success]";
                TelbeLia.Files.LogWriter.WriteLog("JSTrace", logString, 1);
                return true;
            }
            catch (Exception ex)
            {
                logString += "[ERROR:]\r\n" + ex.ToString();
                TelbeLia.Files.LogWriter.WriteLog("Error", logString, 1);
                TelbeLia.Files.LogWriter.WriteLog("JSTrace", logString, 1);
                Tracer.SetLastError(logString);
                return false;
            }
        }
        #endregion
        #region Static Methods

        //================================================================
        public static string UserDataToJSON(AlbumMakerEndCustomerData userData)
        {
            // Serializes the given data through the same logging path as ConvertToJSON.
            return ConvertToJSON(userData);
        }
        //=================================================================
        #endregion
    }
}
