/*
 * Checks on picture files made before a picture is taken into an album or a template set: the
 * file format read from its first bytes, and the colour model (CMYK JPEG, indexed palette), which
 * the page renderer does not take.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TelbeLia.Imaging
{
    public enum BitmapFormat
    {
        Unknown,
        BMP,
        GIF,
        JPEG,
        PNG,
        TIFF
    }

    public static class ImagingLib
    {
        /// <summary>
        /// The format of the file, by its signature; Unknown when it can't be read or is none of
        /// these.
        /// </summary>
        public static BitmapFormat ValidateBitmapFileFormat(string fileName)
        {
            byte[] head = ReadHead(fileName, 4);
            if (head.Length < 2)
                return BitmapFormat.Unknown;
            if (head[0] == 0xFF && head[1] == 0xD8)
                return BitmapFormat.JPEG;
            if (head[0] == 'B' && head[1] == 'M')
                return BitmapFormat.BMP;
            if (head.Length < 4)
                return BitmapFormat.Unknown;
            if (head[0] == 0x89 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
                return BitmapFormat.PNG;
            if (head[0] == 'G' && head[1] == 'I' && head[2] == 'F' && head[3] == '8')
                return BitmapFormat.GIF;
            if ((head[0] == 'I' && head[1] == 'I' && head[2] == 42 && head[3] == 0) ||
                (head[0] == 'M' && head[1] == 'M' && head[2] == 0 && head[3] == 42))
                return BitmapFormat.TIFF;
            return BitmapFormat.Unknown;
        }

        /// <summary>
        /// True for a JPEG whose frame has four colour components (CMYK or YCCK).
        /// </summary>
        public static bool IsImageCmyk(string fileName)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    if (reader.ReadByte() != 0xFF || reader.ReadByte() != 0xD8)
                        return false;
                    while (stream.Position < stream.Length)
                    {
                        if (reader.ReadByte() != 0xFF)
                            return false;
                        int marker = reader.ReadByte();
                        while (marker == 0xFF)
                            marker = reader.ReadByte();
                        if (marker == 0xD9 || marker == 0xDA)
                            return false;
                        if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                            continue;
                        int length = (reader.ReadByte() << 8) | reader.ReadByte();
                        bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                        if (startOfFrame)
                        {
                            reader.ReadBytes(5);  // precision, height, width
                            return reader.ReadByte() == 4;
                        }
                        stream.Seek(length - 2, SeekOrigin.Current);
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// True when the picture loads with a palette (indexed pixel format).
        /// </summary>
        public static bool IsImageIndexedPalette(string fileName)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (Image image = Image.FromStream(stream, false, false))
                {
                    return (image.PixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static byte[] ReadHead(string fileName, int count)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    byte[] buffer = new byte[count];
                    int read = stream.Read(buffer, 0, count);
                    Array.Resize(ref buffer, read);
                    return buffer;
                }
            }
            catch (Exception)
            {
                return new byte[0];
            }
        }
    }
}
