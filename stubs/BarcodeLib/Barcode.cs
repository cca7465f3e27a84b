// Stands in for BarcodeLib (the barcode image library), which is not served: only the members this
// project calls. The encoding and drawing are handed on to ZXing.Net.
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace BarcodeLib
{
    public enum TYPE
    {
        CODE128
    }

    public enum AlignmentPositions
    {
        CENTER
    }

    public enum LabelPositions
    {
        BOTTOMCENTER
    }

    public class Barcode
    {
        public AlignmentPositions Alignment { get; set; } = AlignmentPositions.CENTER;
        public Color BackColor { get; set; } = Color.White;
        public Color ForeColor { get; set; } = Color.Black;
        public bool IncludeLabel { get; set; }
        public LabelPositions LabelPosition { get; set; } = LabelPositions.BOTTOMCENTER;
        public int Width { get; set; } = 300;
        public int Height { get; set; } = 150;

        /// <summary>
        /// Draws data as a barcode of the given type in an image of Width x Height: the bars centred,
        /// the text centred below them when IncludeLabel is set.
        /// </summary>
        public Image Encode(TYPE type, string data)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.CODE_128; // TYPE holds CODE128 only
            writer.Options = new EncodingOptions { Width = Width, Height = Height, PureBarcode = !IncludeLabel };
            writer.Renderer = new BitmapRenderer { Foreground = ForeColor, Background = BackColor };
            return writer.Write(data);
        }
    }
}
