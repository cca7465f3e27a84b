/*
 * A colour in hue, saturation and luminance, and the conversions between it and RGB used by the
 * colour selection dialog. Hue is in degrees (0 to 360); saturation and luminance run from 0 to 1.
 */
using System;
using System.Drawing;

namespace TelbeLia.Utilities
{
    public class HSL
    {
        #region Fields
        private double m_hue = 0;
        private double m_saturation = 0;
        private double m_luminance = 0;
        #endregion

        #region Constructors
        public HSL()
        {
        }

        public HSL(double hue, double saturation, double luminance)
        {
            Hue = hue;
            Saturation = saturation;
            Luminance = luminance;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Degrees; values outside 0 to 360 are clamped.
        /// </summary>
        public double Hue
        {
            get { return m_hue; }
            set { m_hue = Math.Max(0, Math.Min(360, value)); }
        }

        /// <summary>
        /// 0 to 1; values outside are clamped.
        /// </summary>
        public double Saturation
        {
            get { return m_saturation; }
            set { m_saturation = Math.Max(0, Math.Min(1, value)); }
        }

        /// <summary>
        /// 0 to 1; values outside are clamped.
        /// </summary>
        public double Luminance
        {
            get { return m_luminance; }
            set { m_luminance = Math.Max(0, Math.Min(1, value)); }
        }
        #endregion
    }

    public static class ColorSpaceHelper
    {
        public static Color HSLtoColor(HSL hsl)
        {
            double h = (hsl.Hue % 360) / 360.0;
            double s = hsl.Saturation;
            double l = hsl.Luminance;

            if (s == 0)
            {
                int grey = ToByte(l);
                return Color.FromArgb(grey, grey, grey);
            }

            double q = (l < 0.5) ? l * (1 + s) : l + s - l * s;
            double p = 2 * l - q;

            return Color.FromArgb(
                ToByte(HueToChannel(p, q, h + 1.0 / 3.0)),
                ToByte(HueToChannel(p, q, h)),
                ToByte(HueToChannel(p, q, h - 1.0 / 3.0)));
        }

        public static HSL RGBtoHSL(Color color)
        {
            double r = color.R / 255.0;
            double g = color.G / 255.0;
            double b = color.B / 255.0;

            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double delta = max - min;

            double h = 0;
            double s = 0;
            double l = (max + min) / 2;

            if (delta > 0)
            {
                s = (l < 0.5) ? delta / (max + min) : delta / (2 - max - min);

                if (max == r)
                    h = (g - b) / delta + (g < b ? 6 : 0);
                else if (max == g)
                    h = (b - r) / delta + 2;
                else
                    h = (r - g) / delta + 4;
                h *= 60;
            }

            return new HSL(h, s, l);
        }

        private static double HueToChannel(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6.0) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3.0) return p + (q - p) * (2.0 / 3.0 - t) * 6;
            return p;
        }

        private static int ToByte(double value)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }
    }
}
