/*
 * Converts numbers and date-times to and from fixed text forms that do not follow the current
 * culture, and routes message boxes through one gate. Numbers use '.' as the decimal separator
 * unless a caller asks for the local one. Date-times use a fourteen-digit layout that ToDateTime
 * reads back. Every ShowMessageBox overload ends in one of two full versions. Those record the
 * text with Tracer and show nothing while HideMessageBox is set, which it is until a caller clears
 * it.
 */
using System;
using System.Windows.Forms;
using CrossPlatform;
using System.Globalization;
namespace TelbeLia.Utilities {
    /// <summary>
    /// A class to handle convertion of data that is culture sensitive
    /// (e.g. number besed on the language setting)
    /// </summary>
    public class CultureSupport {

        #region Singleton stuff
        /// <summary>
        /// When true, ShowMessageBox only records the text and returns DialogResult.Abort, so
        /// callers see Abort instead of a user's choice.
        /// </summary>
        public static bool HideMessageBox {
            get {
                return m_hideMessageBox;
            }
            set {
                m_hideMessageBox = value;
            }
        }
        #endregion

        #region Number support

        /// <summary>
        /// A digit count of -1 selects the general format instead of a fixed number of decimals.
        /// </summary>
        public static string FromDouble(double val) {
            return FromDouble(val, -1);
        }

        public static string FromDouble(double val, int decimalDigits) {
            return FromDouble(val, decimalDigits, ".", ",");
        }

        public static string FromDoubleLocalFormat(double val, int decimalDigits) {
            return FromDouble(val, decimalDigits, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, NumberFormatInfo.CurrentInfo.NumberGroupSeparator);
        }

        /// <summary>
        /// With decimalDigits set, the format is "." plus that many zeros, so 2 gives ".00". Then
        /// 1234.5 becomes "1234.50" and 0.5 becomes ".50" with no leading zero, because the format
        /// has no digit placeholder before the point.
        /// </summary>
        public static String FromDouble(double val, int decimalDigits, string decimalChar, string groupChar) {
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = decimalChar;
            nfi.NumberGroupSeparator = groupChar;
            if(decimalDigits!=-1) {
                string format = ".";
                for(int i=0;i<decimalDigits;i++)
                    format += "0";
                string str = val.ToString(format, nfi);
                return str;
            }
            else
                return val.ToString(nfi);
        }

        /// <summary>
        /// Reads '.' as decimal and ',' as group separator whatever the current culture, matching
        /// FromDouble's default; text it cannot parse throws FormatException.
        /// </summary>
        public static double ToDouble(string val) {
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            nfi.NumberGroupSeparator = ",";
            return Convert.ToDouble(val, nfi);
        }

        public static void DoubleToParts(double val, ref long leftToDecimalPoint, ref long rightToDecimalPoint) {
            DoubleToParts(val, ref leftToDecimalPoint, ref rightToDecimalPoint, 2);
        }

        /// <summary>
        /// The floor is the whole part and the scaled fraction is rounded away from zero; when
        /// rounding reaches the scale, the carry moves into the whole part. With 2 places, 3.999
        /// gives left 3 and right round(99.9) = 100, which equals the scale, so the result is 4 and
        /// 0.
        /// </summary>
        public static void DoubleToParts(double val, ref long leftToDecimalPoint, ref long rightToDecimalPoint, int decimalPointNumber) {
            double left = Math.Floor(val);
            double scale = Math.Pow(10, decimalPointNumber);
            double right = Math.Round((val - left) * scale, MidpointRounding.AwayFromZero);
            if(right >= scale) {
                left += 1;
                right -= scale;
            }
            leftToDecimalPoint = (long) left;
            rightToDecimalPoint = (long) right;
        }

        /// <summary>
        /// Builds text and parses it, padding the fraction to at least two digits: 3 and 5 give
        /// "3.05", which is 3.05.
        /// </summary>
        public static double DoubleFromParts(long leftToDecimalPoint, long rightToDecimalPoint) {
            string str = leftToDecimalPoint.ToString()+"."+rightToDecimalPoint.ToString("00");
            double val = ToDouble(str);
            return val;
        }

        #endregion

        #region DateTime support
        /// <summary>
        /// Hours, minutes, seconds, day, month and year as zero-padded fields, fourteen digits for
        /// a four-digit year, in the order ToDateTime reads them.
        /// </summary>
        public static string FromDateTime(DateTime val) {
            string str = val.Hour.ToString("00")+val.Minute.ToString("00")+val.Second.ToString("00")+val.Day.ToString("00")+val.Month.ToString("00")+val.Year.ToString("0000");
            return str;
        }

        /// <summary>
        /// A null string throws because Length is read first. Any other length, a non-numeric field
        /// or an impossible date leaves the result at default(DateTime) instead of throwing.
        /// </summary>
        public static DateTime ToDateTime(string val) {
            DateTime dt = new DateTime();
            if(val.Length==14) {
                try {
                    int hs = Convert.ToInt32(val.Substring(0, 2));
                    int ms = Convert.ToInt32(val.Substring(2, 2));
                    int ss = Convert.ToInt32(val.Substring(4, 2));
                    int d = Convert.ToInt32(val.Substring(6, 2));
                    int m = Convert.ToInt32(val.Substring(8, 2));
                    int y = Convert.ToInt32(val.Substring(10, 4));
                    dt = new DateTime(y, m, d, hs, ms, ss);
                } catch {
                }
            }
            return dt;
        }
        #endregion

        #region MessageBox support
        public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
        {
            // Recorded before the flag is checked, so the last error is set even when no box
            // appears.
            Tracer.SetLastError(text);
            if(!m_hideMessageBox)
            {
                // Right-to-left reading and alignment are added only while the shared texts exist
                // and their language is Hebrew or Arabic.
                MessageBoxOptions options = (ApplicationTexts.Global != null && ApplicationTexts.Global.RightToLeft) ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0;
                return MessageBox.Show(text, caption, buttons, icon, defButton, options);
            }
            else
                return DialogResult.Abort;
        }

        /// <summary>
        /// Same as the overload above, with the box owned by form.
        /// </summary>
        public static DialogResult ShowMessageBox(Form form, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
        {
            Tracer.SetLastError(text);
            if(!m_hideMessageBox)
            {
                MessageBoxOptions options = (ApplicationTexts.Global != null && ApplicationTexts.Global.RightToLeft) ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0;
                return MessageBox.Show(form, text, caption, buttons, icon, defButton, options);
            }
            else
                return DialogResult.Abort;
        }

        /// <summary>
        /// The shorter overloads fill in MessageBoxIcon.None, the first default button, an OK
        /// button and an empty caption as needed.
        /// </summary>
        public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessageBox(text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowMessageBox(Form form, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessageBox(form, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons)
        {
            return ShowMessageBox(text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowMessageBox(Form form, string text, string caption, MessageBoxButtons buttons)
        {
            return ShowMessageBox(form, text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowMessageBox(string text, string caption)
        {
            return ShowMessageBox(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowMessageBox(Form form, string text, string caption)
        {
            return ShowMessageBox(form, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowMessageBox(string text)
        {
            return ShowMessageBox(text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowMessageBox(Form form, string text)
        {
            return ShowMessageBox(form, text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }
        #endregion

        #region Misc


        /// <summary>
        /// Formatting is left entirely to the configuration object's ToPrice.
        /// </summary>
        public static String GetPriceWithCurrency(double price, String currency) {
            return ObdeVan.ObdeVan.Config.ToPrice(price, currency);
        }

        /// <summary>
        /// Case-insensitive invariant search trying each start position from 0 while b still fits
        /// in the rest of a. For example, "Report.TXT" and ".txt" match at 6. If b is longer than
        /// a, the loop never runs and the result is -1; an empty b matches at 0.
        /// </summary>
        public static int IndexOf(string a, string b)
        {
            int indexOf = -1;
            for (int i = 0, length = a.Length - b.Length + 1
                ; i < length; i++)
            {
                if (String.Compare(a, i, b, 0, b.Length, true
                    , System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    indexOf = i;
                    break;
                }
            }
            return indexOf;
        }

        #endregion

        /// <summary>
        /// Starts true, so message boxes stay hidden until a caller sets HideMessageBox to false.
        /// </summary>
        private static bool m_hideMessageBox = true;
    }
}
