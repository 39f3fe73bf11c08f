/*
 * Prints an image, given as raw bytes, to a named printer on a single custom-sized page with no
 * margins. The constructor makes the image size equal the paper size, and SetImagePrintSize can
 * override it before Print. Print decodes the image, checks the printer, sets the page and draws
 * the image once at the top-left corner.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace TalvaTo.Printing
{
    /// <summary>
    /// Prints one label image on a page of PaperWidth x PaperHeight inches. The image fills the
    /// page unless SetImagePrintSize gives it another size.
    /// </summary>
    public class PrintImage
    {
        private readonly byte[] _imageData;
        private readonly float _paperWidth, _paperHeight;
        private float _imageWidth, _imageHeight;

        public PrintImage(byte[] ImageData, float PaperWidthInch, float PaperHeightInch)
        {
            _imageData = ImageData;
            _paperWidth = _imageWidth = PaperWidthInch;
            _paperHeight = _imageHeight = PaperHeightInch;
        }

        public void SetImagePrintSize(float WidthInch, float HeightInch)
        {
            _imageWidth = WidthInch;
            _imageHeight = HeightInch;
        }

        public void Print(string PrinterName)
        {
            using (Image image = Image.FromStream(new MemoryStream(_imageData)))
            using (PrintDocument document = new PrintDocument())
            {
                document.PrinterSettings.PrinterName = PrinterName;
                // An unknown printer name makes IsValid false, so the job stops with an exception
                // before any page settings are applied.
                if (!document.PrinterSettings.IsValid)
                    throw new Exception($"Invalid printer: {PrinterName}");
                // Printing units are hundredths of an inch.
                document.DefaultPageSettings.PaperSize = new PaperSize("Label", (int)(_paperWidth * 100), (int)(_paperHeight * 100));
                document.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                // StandardPrintController prints without the progress dialog that the default
                // controller shows.
                document.PrintController = new StandardPrintController();
                document.PrintPage += (sender, e) =>
                {
                    // Inch units let the stored sizes go straight to DrawImage: a 4 x 6 inch image
                    // is drawn as 4 x 6 units here.
                    e.Graphics.PageUnit = GraphicsUnit.Inch;
                    e.Graphics.DrawImage(image, 0F, 0F, _imageWidth, _imageHeight);
                    e.HasMorePages = false;
                };
                document.Print();
            }
        }
    }
}
