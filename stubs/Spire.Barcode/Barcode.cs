// Stand-in for Spire.Barcode, which no package registry serves. Only the members that
// TalvaTo.BarcodeClass calls are here; the bar pattern itself comes from ZXing.Net.
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace Spire.Barcode
{
    public enum BarCodeType { Code128 = 0 }

    public enum ResolutionType { UseDpi = 0 }

    public class BarcodeSettings
    {
        public BarCodeType Type { get; set; }
        public string Data { get; set; }
        public float BarHeight { get; set; } = 50F;
        public bool ShowText { get; set; } = true;
        public GraphicsUnit Unit { get; set; } = GraphicsUnit.Pixel;
        public float BorderWidth { get; set; }
        public float TopMargin { get; set; }
        public float BottomMargin { get; set; }
        public float LeftMargin { get; set; }
        public float RightMargin { get; set; }
        public ResolutionType ResolutionType { get; set; }
        public int DpiX { get; set; } = 96;
        public int DpiY { get; set; } = 96;
        /// <summary>Width of the narrowest bar (one module), in Unit.</summary>
        public float X { get; set; } = 1F;
        public float ImageWidth { get; set; }
        public float WideNarrowRatio { get; set; }
    }

    public class BarCodeGenerator
    {
        private readonly BarcodeSettings _settings;

        public BarCodeGenerator(BarcodeSettings Settings)
        {
            _settings = Settings;
        }

        /// <summary>
        /// Draws the bars black on white: LeftMargin, then each module X wide, then RightMargin;
        /// the bars are BarHeight tall between TopMargin and BottomMargin.
        /// </summary>
        public Image GenerateImage()
        {
            if (string.IsNullOrEmpty(_settings.Data))
                throw new ArgumentException("Barcode data is empty.");

            var writer = new MultiFormatWriter();
            var hints = new System.Collections.Generic.Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } };
            BitMatrix modules = writer.encode(_settings.Data, BarcodeFormat.CODE_128, 0, 1, hints);

            float moduleWidth = Math.Max(_settings.X, 0.01F);
            int width = (int)Math.Ceiling(_settings.LeftMargin + modules.Width * moduleWidth + _settings.RightMargin);
            int height = (int)Math.Ceiling(_settings.TopMargin + _settings.BarHeight + _settings.BottomMargin);
            if (_settings.ImageWidth > width) width = (int)_settings.ImageWidth;

            var bitmap = new Bitmap(width, Math.Max(height, 1));
            bitmap.SetResolution(_settings.DpiX, _settings.DpiY);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                for (int i = 0; i < modules.Width; i++)
                {
                    if (modules[i, 0])
                        g.FillRectangle(Brushes.Black, _settings.LeftMargin + i * moduleWidth, _settings.TopMargin, moduleWidth, _settings.BarHeight);
                }
            }
            return bitmap;
        }
    }
}
