/*
 * Static helpers for percentage math on sizes and points, for fitting a size inside a screen while
 * keeping its aspect ratio, and for converting unsigned numbers to and from digit strings whose
 * base is set at runtime. The percentage path runs CalculateSizeRatio through CalculatePercentage,
 * which first clamps the percentage to 0..100 through ValidateValue. The fit-to-screen overloads
 * shrink the screen by such a ratio before fitting. All base conversions read the shared static
 * digit table, so setting BASE_CALC_NUM changes the base for every caller in the process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TelbeLia.Utilities
{
	public class CalcUtil
	{
		/// <summary>
		/// Counts the significant digits after the decimal point by formatting with a '.' separator
		/// and trimming trailing zeros. For example, 1.25 formats as "1.25" and yields 2. A whole
		/// number such as 3 has no separator and yields 0, as does a value the formatter writes in
		/// exponent form, such as 1E-05.
		/// </summary>
		public static uint NumOfDecimalAfterZero(float value)
		{
			uint result = 0;

			string sep = ".";
			// A fresh NumberFormatInfo fixes the separator to '.', so the split works the same
			// under a comma-decimal culture.
			System.Globalization.NumberFormatInfo numberFormat = new System.Globalization.NumberFormatInfo();
			numberFormat.NumberDecimalSeparator = sep;
			string sValue = value.ToString(numberFormat);

			int index = sValue.IndexOf(sep);
			if (index == -1)
				return result;
			index++;

			string subString = sValue.Substring(index, sValue.Length - index);
			subString = subString.TrimEnd(new char[] { '0' });
			result = (uint)subString.Length;
			return result;
		}

		public static SizeF SizeToSizeF(Size value)
		{
			return new SizeF((float)value.Width, (float)value.Height);
		}

		/// <summary>
		/// Returns the given percent of value, with the percentage clamped to 0..100 first; a value
		/// of zero or less gives 0. Example: value 800 with percentage 150 is clamped to 100 and
		/// gives 800, while percentage 25 gives 200.
		/// </summary>
		public static float CalculatePercentage(float value, float percentage)
		{
			percentage = CalcUtil.ValidateValue(percentage);
			if (value > 0)
				value = value / 100 * percentage;
			else
				value = 0;
			return value;
		}

		/// <summary>
		/// Returns what percent value is of reference, computed as 100 / (reference / value); value
		/// 200 of reference 800 gives 25. Float division does not throw: with a positive reference,
		/// value 0 gives 0, and reference 0 with a nonzero value gives infinity.
		/// </summary>
		public static float CalculatePercentageResult(float value, float reference)
		{
			return 100 / (reference / value);
		}

		public static Size CalculateSizeRatio(Size value, Size ratio)
		{
			return CalculateSizeRatio(value, CalcUtil.SizeToSizeF(ratio));
		}

		/// <summary>
		/// Scales each axis by its own clamped percentage and truncates to int. Example: 1920x1080
		/// at ratio 50x25 gives 960x270.
		/// </summary>
		public static Size CalculateSizeRatio(Size value, SizeF ratio)
		{
			double width = CalculatePercentage(value.Width, (float)ratio.Width);
			double height = CalculatePercentage(value.Height, (float)ratio.Height);

			return new Size((int)width, (int)height);
		}

		/// <summary>
		/// Gives the percentage that each axis of value is of the matching screen axis; 960x540 on
		/// 1920x1080 gives 50x50. An empty size on either side returns SizeF.Empty before any
		/// division.
		/// </summary>
		public static SizeF CalculateSizeRatioPercentage(Size value, Size screen)
		{
			if (value == Size.Empty || screen == Size.Empty)
				return SizeF.Empty;
			Size fitSize = CalculateFitToScreenSize(value, screen);
			float w = CalculatePercentageResult(value.Width, screen.Width);
			float h = CalculatePercentageResult(value.Height, screen.Height);

			return new SizeF(w, h);
		}

		/// <summary>
		/// Scales value to the largest size with the same aspect ratio that fits screen, growing or
		/// shrinking as needed. A value that is relatively wider than the screen takes the screen
		/// width; otherwise it takes the screen height. Example: 400x100 in 800x600 gives 100/400 =
		/// 0.25 &lt; 0.75, so the width is 800 and the height is 0.25*800 = 200.
		/// </summary>
		public static Size CalculateFitToScreenSize(Size value, Size screen)
		{
			double valueHeight = value.Height;
			double valueWidth = value.Width;
			double resultWidth = valueWidth;
			double resultHeight = valueHeight;

			if (valueHeight / valueWidth < (double)screen.Height / screen.Width)
			{
				resultWidth = screen.Width;
				resultHeight = valueHeight / valueWidth * resultWidth;
			}
			else
			{
				resultHeight = screen.Height;
				resultWidth = valueWidth / valueHeight * resultHeight;
			}

			return new Size((int)resultWidth, (int)resultHeight);
		}

		public static Size CalculateFitToScreenSizeRatio(Size value, Size screen, int ratio)
		{
			return CalculateFitToScreenSizeRatio(value, screen, new Size(ratio, ratio));
		}
		public static Size CalculateFitToScreenSizeRatio(Size value, Size screen, Size ratio)
		{
			return CalculateFitToScreenSizeRatio(value, screen, CalcUtil.SizeToSizeF(ratio));
		}

		/// <summary>
		/// Reduces the screen by the ratio percentages, then fits value into that smaller area.
		/// Example: 400x100 in 800x600 at 50 fits into 400x300 and gives 400x100.
		/// </summary>
		public static Size CalculateFitToScreenSizeRatio(Size value, Size screen, SizeF ratio)
		{
			screen = CalculateSizeRatio(screen, ratio);
			return CalculateFitToScreenSize(value, screen);
		}

		/// <summary>
		/// Converts a location given as percentages of the screen into pixels, centres value on it,
		/// and clamps value so it stays on screen. Example: screen 1000x500, locationRatio 50,50
		/// and value 200x100 give centre 500,250 and top-left 400,200. When value is larger than
		/// the screen, the last two checks run after the zero checks, so the result can be
		/// negative.
		/// </summary>
		public static Point CalculateAbsoluteInsertionPoint(Size value, Size screen, Point locationRatio)
		{
			Point result = new Point(CalculateSizeRatio(screen, new Size(locationRatio)));
			int delta_width	= value.Width / 2;
			int delta_height = value.Height / 2;
			result.X -= delta_width;
			result.Y -= delta_height;
			
			if(result.X < 0)
				result.X = 0;
			if(result.Y < 0)
				result.Y = 0;
			if(result.X > screen.Width - value.Width)
				result.X = screen.Width - value.Width;
			if (result.Y > screen.Height - value.Height)
				result.Y = screen.Height - value.Height;

			return result;
		}
        public static Point AddLocations(Point point1, Point point2 )
        {
            return Point.Add(point1, new Size(point2));
        }

		/// <summary>
		/// Returns how far dependentSize exceeds changedSize on each axis, only when it is strictly
		/// larger on both axes; otherwise it returns Size.Empty. Example: 100x50 against 300x80
		/// gives 200x30.
		/// </summary>
		public static Size CalculateSizeDiff(Size changedSize, Size dependentSize)
		{
			if (changedSize.Width >= dependentSize.Width || changedSize.Height >= dependentSize.Height)
				return Size.Empty;

			int width = (changedSize.Width < dependentSize.Width) ? dependentSize.Width - changedSize.Width : changedSize.Width;
			int height = (changedSize.Height < dependentSize.Height) ? dependentSize.Height - changedSize.Height : changedSize.Height;
			return new Size(width, height);
		}

		/// <summary>
		/// Clamps each coordinate to 0..100 through the float overload.
		/// </summary>
		public static Point ValidateValue(Point value)
		{
			value.X = ValidateValue(value.X);
			value.Y = ValidateValue(value.Y);
			return value;
		}
		public static PointF ValidateValue(PointF value)
		{
			value.X = ValidateValue(value.X);
			value.Y = ValidateValue(value.Y);
			return value;
		}

		public static Size ValidateValue(Size value)
		{
			return new Size(ValidateValue(new Point(value)));
		}
		public static SizeF ValidateValue(SizeF value)
		{
			return new SizeF(ValidateValue(new PointF(value.Width, value.Height)));
		}

		/// <summary>
		/// Goes through the float overload so that integer inputs follow the same 0..100 clamp; the
		/// cast back truncates.
		/// </summary>
		public static int ValidateValue(int value)
		{
			return (int)ValidateValue((float)value);
		}

		public static float ValidateValue(float value)
		{
			return ValidateValue(value, 100.0f);
		}

		/// <summary>
		/// Clamps to 0..maxValue. The lower bound is checked last, so a negative maxValue yields 0.
		/// </summary>
		public static float ValidateValue(float value, float maxValue)
		{
			if (value > maxValue)
				value = maxValue;
			if (value < 0)
				value = 0;
			return value;
		}

		/// <summary>
		/// Tests evenness from the remainder that Math.DivRem returns. A negative odd number gives
		/// remainder -1, which is nonzero, so it counts as odd.
		/// </summary>
		public static bool IsEven(int value)
		{
			if (value == 0)
				return true;
			
			long intDiv = 0;
			Math.DivRem(value, 2, out intDiv);
			return intDiv != 0 ? false : true;
		}

        /// <summary>
        /// The current base is the number of entries in BASE_X_TABLE. Setting it rebuilds the table
        /// from the first N characters of the full table, with N clamped to 10..34. Example: 16
        /// gives 0-9 and A-F, and 40 becomes 34.
        /// </summary>
        public static int BASE_CALC_NUM
        {
            get
            {
                return BASE_X_TABLE.Count;
            }
            set
            {
                // Setting the current count leaves the table as it is.
                if (value == BASE_X_TABLE.Count)
                    return;
                if (value < 10)
                    value = 10;
                if (value > BASE_X_FULL_TABLE.Length)
                    value = BASE_X_FULL_TABLE.Length;
                BASE_X_TABLE.Clear();
                for (int i = 0; i < value; i++)
                    BASE_X_TABLE.Add(BASE_X_FULL_TABLE[i]);
            }
        }
        private static char[] BASE_X_FULL_TABLE = new char[] { 
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
			'A','B', 'C', 'D','E','F','G','H', 'J','K','L','M','N','P','Q','R', 'S', 'T','U','V', 'W', 'X','Y', 'Z' };

        /// <summary>
        /// Starts as a copy of the full table, so the default base is 34.
        /// </summary>
        private static List<char> BASE_X_TABLE = new List<char>(BASE_X_FULL_TABLE);

        /// <summary>
        /// Returns false, with result 0, for null or empty input or for any character outside the
        /// current table.
        /// </summary>
        public static bool TryConvertFromBaseX(string value, out ulong result)
        {
            result = 0;
            if (string.IsNullOrEmpty(value))
                return false;

            try
            {
                result = ConvertFromBaseX(value);
            }
            catch (Exception E)
            {
                string msg = E.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convert from base X string to decimal number
        /// </summary>
        /// <param name="value">Base X string</param>
        /// <returns>Decimal number based on base X string</returns>
        public static ulong ConvertFromBaseX(string value)
        {
            // Each character adds its table index times base^(its position from the right).
            // Example: in base 16, "1F" = 1*16 + 15 = 31.
            ulong result = 0;
            List<char> baseX_Table = new List<char>(BASE_X_TABLE);
            for (int i = 0; i < value.Length; i++)
            {
                ulong thisValue = (ulong)(value.Length - i - 1);
                thisValue = (ulong)Math.Pow(BASE_CALC_NUM, thisValue);
                if (thisValue == 0)
                    thisValue = 1;
                // The lookup is case-sensitive, so a lower-case letter is not found and throws
                // InvalidDataException.
                int tableValue = baseX_Table.IndexOf(value[i]);
                if (tableValue == -1)
                    throw new InvalidDataException("Value is not a valid base " + BASE_CALC_NUM + " string");
                result += ((ulong)tableValue) * thisValue;
            }
            return result;
        }

        /// <summary>
        /// Convert from decimal number to base X string
        /// </summary>
        /// <param name="value">decimal number</param>
        /// <returns>Base X string</returns>
        public static string ConvertToBaseX(ulong value)
        {
            // Collects digits least significant first by repeated division until the quotient
            // drops below the base. It then stores that quotient as the top digit unless it is 0
            // and emits the digits in reverse. Example: in base 16, 300 leaves remainders 12 and 2
            // with quotient 1, giving "12C"; zero gives "0".
            string result = string.Empty;
            try
            {

                // 128 slots exceed the 20 digits that any ulong needs in base 10 or higher.
                byte[] arr = new byte[128];
                int i = 0;
                long remainder = 0;
                do
                {
                    remainder = (long)(value % (ulong)BASE_CALC_NUM);
                    value = value / (ulong)BASE_CALC_NUM;
                    arr[i] = (byte)remainder;
                    i++;
                } while (value >= (ulong)BASE_CALC_NUM);

                if (value != 0)
                    arr[i] = (byte)value;
                else
                    i--;

                for (; i >= 0; i--)
                    result += BASE_X_TABLE[arr[i]];
            }
            catch (Exception E)
            {
                string str = E.Message;
            }
            return result;
        }

        /// <summary>
        /// Writes exactly MAX_BASE_X_LENGTH digits of the absolute value, padding with leading '0'
        /// and dropping higher digits that do not fit. Example: in base 16, 300 with length 5 gives
        /// "0012C" and with length 2 gives "2C". Math.Abs throws OverflowException for
        /// long.MinValue.
        /// </summary>
        internal static string ConvertToBaseXEx(long tmpCalc, int MAX_BASE_X_LENGTH)
        {
            tmpCalc = Math.Abs(tmpCalc);
            string newNumber = string.Empty;
            for (int i = 0; i < MAX_BASE_X_LENGTH; i++)
            {
                long remainder = 0;
                tmpCalc = Math.DivRem(tmpCalc, CalcUtil.BASE_CALC_NUM, out remainder);
                newNumber = newNumber.Insert(0, ConvertToBaseX((ulong)remainder));
            }
            return newNumber;
        }
	}
}
