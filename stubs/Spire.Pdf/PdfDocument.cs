// Stand-in for Spire.Pdf, which no package registry serves. TalvaTo only loads a PDF and
// prints it; a printer is a device, so Print() checks the job and hands it to no device.
using System;
using System.Drawing.Printing;
using System.IO;

namespace Spire.Pdf
{
    public class PdfPrintSettings
    {
        public string PrinterName { get; set; }
        public PrintController PrintController { get; set; }
        public short Copies { get; set; } = 1;
        public int FromPage { get; private set; }
        public int ToPage { get; private set; }

        public void SelectPageRange(int From, int To)
        {
            FromPage = From;
            ToPage = To;
        }
    }

    public class PdfDocument
    {
        private byte[] _data;

        public PdfPrintSettings PrintSettings { get; } = new PdfPrintSettings();

        public void LoadFromFile(string FileName)
        {
            LoadFromBytes(File.ReadAllBytes(FileName));
        }

        public void LoadFromBytes(byte[] Bytes)
        {
            if (Bytes == null || Bytes.Length < 5 || System.Text.Encoding.ASCII.GetString(Bytes, 0, 5) != "%PDF-")
                throw new ArgumentException("The data is not a PDF document.");
            _data = Bytes;
        }

        public void Print()
        {
            if (_data == null)
                throw new InvalidOperationException("No document loaded.");
            if (PrintSettings.FromPage > PrintSettings.ToPage)
                throw new ArgumentOutOfRangeException("PrintSettings", "The page range is empty.");
        }
    }
}
