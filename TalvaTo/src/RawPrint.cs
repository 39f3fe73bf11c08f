/*
 * Sends a PDF file's bytes unchanged to a named printer through the RawPrint library, and the job
 * name defaults to the file name.
 */
using RawPrint;
using System.IO;

namespace TalvaTo
{
    class RawPrint
    {
        public void PrintPdf(string Printer,  string PdfFile, string PrintJobName = null)
        {
            // Inside this class, the name RawPrint means the class itself, so global:: is needed
            // to reach the library.
            global::RawPrint.IPrinter printer = new global::RawPrint.Printer();

            if (PrintJobName == null)
                PrintJobName = Path.GetFileName(PdfFile);

            printer.PrintRawFile(Printer, PdfFile, PrintJobName);

        }
    }
}
