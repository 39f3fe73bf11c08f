using System.IO;
using PdfSharp.Fonts;

namespace TalvaTo
{
    /// <summary>
    /// Font resolver for PDFsharp where it finds no platform fonts: every family maps onto DejaVu
    /// Sans (Debian's fonts-dejavu-core); bold uses the bold face and italic is simulated.
    /// </summary>
    public class PdfFontResolver : IFontResolver
    {
        public static string FontDir = "/usr/share/fonts/truetype/dejavu";
        private static readonly object Lock = new object();

        /// <summary>Sets this resolver once, unless PDFsharp already has one.</summary>
        public static void Register()
        {
            lock (Lock)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new PdfFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string FamilyName, bool IsBold, bool IsItalic)
        {
            return new FontResolverInfo(IsBold ? "DejaVuSans-Bold" : "DejaVuSans", false, IsItalic);
        }

        public byte[] GetFont(string FaceName)
        {
            return File.ReadAllBytes(Path.Combine(FontDir, FaceName + ".ttf"));
        }
    }
}
