/*
 * Builds and prints PDFs for shipping work, using PdfSharp to create or change documents and
 * either Spire or a launched reader program to print them. PdfDocument wraps a PdfSharp document
 * opened from a file, a stream or bytes. The inner PdfSharp class draws a 4x6 inch shipping label
 * from ship-info XML, turns an image into a one-page PDF, and stamps an audit block onto an
 * existing PDF; every image goes through FromGdiPlusImage so its resolution sets its size on the
 * page. The static Print methods and the Printer class share ExtractPdfReader, which unpacks an
 * embedded reader program beside the assembly the first time it is needed. EmbedDll handlers must
 * be registered before the embedded assembly is first needed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using TalvaTo;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

using Spire.Pdf;
using PdfSharp.Drawing;
using Printing = System.Drawing.Printing;
using XmlLinq = TalvaTo.XmlLinq;
using BarCode = TalvaTo.BarcodeClass.Barcode;

using PdfRectangle = PdfSharp.Pdf.PdfRectangle;

namespace TalvaTo
{
    /// <summary>
    /// Outer container: nested types handle documents, drawing and printing, and the static members
    /// cover opening files and launching reader programs.
    /// </summary>
    public class Pdf
    {
        /// <summary>
        /// Thin wrapper over a PdfSharp document that exposes only PageCount; disposing it releases
        /// the handle field and the logger, if one is set.
        /// </summary>
        public class PdfDocument : IDisposable
        {
            private Logger LOG;
            /// <summary>
            /// Set by every constructor, so PageCount can read through it without a null check.
            /// </summary>
            private global::PdfSharp.Pdf.PdfDocument PdfSharpDocument { get; set; }
            public Int32 PageCount { get { return (PdfSharpDocument.PageCount); } }

            bool disposed = false;
            /// <summary>
            /// Wraps a zero pointer; its only role here is to be released in Dispose(true).
            /// </summary>
            SafeHandle handle = new SafeFileHandle(IntPtr.Zero, true);

            /// <summary>
            /// Starts a new empty document with no pages.
            /// </summary>
            public PdfDocument()
            {
                PdfSharpDocument = new global::PdfSharp.Pdf.PdfDocument();
            }
            /// <summary>
            /// Opens the file with PdfSharp's reader, which throws if the file is missing or is not
            /// a readable PDF.
            /// </summary>
            public PdfDocument(string File)
            {
                PdfSharpDocument = global::PdfSharp.Pdf.IO.PdfReader.Open(File);
            }

            /// <summary>
            /// Reads the whole document from the caller's stream; the caller still owns the stream
            /// and must close it.
            /// </summary>
            public PdfDocument(Stream Stream)
            {
                PdfSharpDocument = global::PdfSharp.Pdf.IO.PdfReader.Open(Stream);
            }

            /// <summary>
            /// Copies the bytes into a temporary memory stream, which is disposed as soon as Open
            /// returns.
            /// </summary>
            public PdfDocument(byte[] Bytes)
            {
                using (MemoryStream TmpStream = new MemoryStream()) {
                    TmpStream.Write(Bytes, 0, Bytes.Length);
                    PdfSharpDocument = global::PdfSharp.Pdf.IO.PdfReader.Open(TmpStream);
                }
            }

            /// <summary>
            /// The runtime raises AssemblyResolve only after normal probing fails, so this must run
            /// before the first use of a type from the embedded assembly. DllName is used both to
            /// match the request and as the manifest resource name.
            /// </summary>
            public static void EmbedDll(string DllName)
            {
                // The handler answers only resolutions whose assembly name matches this resource;
                // others are left to other resolvers. Each call adds another handler.
                AppDomain.CurrentDomain.AssemblyResolve += delegate (object sender, ResolveEventArgs args) {
                    if (!Misc.NamesAssembly(DllName, args))
                        return null;
                    // A DllName that names no manifest resource gives a null stream here, and
                    // reading its Length then throws inside the handler.
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DllName)) {
                        var assemblyData = new Byte[stream.Length];
                        stream.Read(assemblyData, 0, assemblyData.Length);
                        return Assembly.Load(assemblyData);
                    }
                };
            }

            /// <summary>
            /// Standard dispose pattern: Dispose(true) frees the managed members, and
            /// SuppressFinalize tells the GC no finalizer needs to run for this object.
            /// </summary>
            public void Dispose()
            {
                Dispose(disposing: true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The disposed flag turns repeat calls into no-ops. LOG may be null, so it is closed
            /// only when set.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposed)
                    return;

                if (disposing) {
                    handle.Dispose();
                    LOG?.Close();
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Built once when the type loads, from the 32-bit Program Files folder of the machine.
        /// </summary>
        public static string PdfReaderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86) + @"\Adobe\Reader 11.0\Reader\AcroRd32.exe";
        /// <summary>
        /// Chooses the reader program for Print. Other has no embedded program, so ExtractPdfReader
        /// returns null for it.
        /// </summary>
        public enum PdfReader
        {
            PdfXChange = 0,
            SumatraPdf = 1,
            Other = 2,
        }


        /// <summary>
        /// Maps the reader to an app name and returns the path "&lt;name&gt;.exe" in the assembly's
        /// folder. When that exe is missing, the embedded resource "TalvaTo.&lt;name&gt;.zip" is
        /// written to the current directory and unpacked beside the assembly. For example,
        /// SumatraPdf gives SumatraPDF.exe, unpacked from SumatraPDF.zip. Other returns null
        /// without touching the disk.
        /// </summary>
        private static string ExtractPdfReader(PdfReader PdfReaderApp)
        {
            string AppName, ZipFile, ExeFile;

            if (PdfReaderApp == PdfReader.PdfXChange)
                AppName = "PDF-XCV"; 
            else if (PdfReaderApp == PdfReader.SumatraPdf)
                AppName = "SumatraPDF";
            else
                return null;

            // The temporary zip goes in the process's current directory, which can differ from the
            // assembly folder the exe is unpacked into.
            ZipFile = Path.Combine(Environment.CurrentDirectory, string.Format(@"{0}.zip", AppName));

            ExeFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), string.Format(@"{0}.exe", AppName));
            // Unpacking happens only while the exe is absent. Once it exists, later calls just
            // return its path.
            if (!File.Exists(ExeFile)) {
                // File.Delete ignores a missing file, so this only clears a zip left over from an
                // earlier run.
                File.Delete(ZipFile);
                Console.WriteLine("Temp zip file: " + ZipFile);
                // The resource name is "TalvaTo." plus the app name plus ".zip", so a renamed
                // resource makes this stream null.
                using (Stream strm = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format(@"TalvaTo.{0}.zip", AppName))) {
                    using (FileStream fs = new FileStream(ZipFile, FileMode.Create)) {
                        // Sizes one buffer to the whole resource, so the copy is normally done in
                        // a single pass.
                        while (strm.Position < strm.Length) {
                            Byte[] Buf = new byte[strm.Length];
                            strm.Read(Buf, 0, (int)strm.Length);
                            fs.Write(Buf, 0, (int) strm.Length);
                        }
                    }
                }

                // ExtractToDirectory throws if any file in the archive already exists in the
                // target folder, for example when other files from an earlier unpack are still
                // there.
                System.IO.Compression.ZipFile.ExtractToDirectory(ZipFile, Path.GetDirectoryName(ExeFile));
                // The zip is only needed during extraction, so it is removed once its contents are
                // in place.
                File.Delete(ZipFile);
            }

            return (ExeFile);
        }


        /// <summary>
        /// Drawing helpers built on PdfSharp. Each public method makes or loads its own document
        /// and returns PDF bytes, so no document state is kept between calls.
        /// </summary>
        public class PdfSharp
        {
            /// <summary>
            /// Runs once, before the first use of this class, so the font resolver is in place
            /// before Font creates any XFont.
            /// </summary>
            static PdfSharp()
            {
                PdfFontResolver.Register();
            }

            /// <summary>
            /// Writes each manifest resource name to the console, which helps check the names
            /// passed to EmbedDll and ExtractPdfReader.
            /// </summary>
            public PdfSharp()
            {
                foreach (string s in Assembly.GetExecutingAssembly().GetManifestResourceNames())
                    Console.WriteLine(s);
            }
            /// <summary>
            /// Same resolver as PdfDocument.EmbedDll, with the PdfSharp assembly's resource name as
            /// the default.
            /// </summary>
            public static void EmbedDll(string DllName = "TalvaTo.PdfSharp.dll")
            {
                AppDomain.CurrentDomain.AssemblyResolve += delegate (object sender, ResolveEventArgs args) {
                    if (!Misc.NamesAssembly(DllName, args))
                        return null;
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DllName)) {
                        var assemblyData = new Byte[stream.Length];
                        stream.Read(assemblyData, 0, assemblyData.Length);
                        return Assembly.Load(assemblyData);
                    }
                };
            }

            /// <summary>
            /// Draws one label page from top to bottom with a PosY cursor: service banner; a left
            /// column with the sender and a right column with weight, piece count, dims and ship
            /// date; the recipient; the tracking barcode; references; and remarks. Missing XML
            /// values leave their part out. Returns the saved PDF bytes.
            /// </summary>
            public byte[] GenericShippingLabel(XElement XShipInfo)
            {
                byte[] result = null;
                // Scratch slots reused throughout: Str[0] usually holds the element name and
                // Str[1] the value read. Float[0] keeps the top y of the column divider.
                TempVars TV = new TempVars(10);

                global::PdfSharp.Pdf.PdfDocument Doc = new global::PdfSharp.Pdf.PdfDocument();
                global::PdfSharp.Pdf.PdfPage Page = new global::PdfSharp.Pdf.PdfPage(Doc);

                // With 0.1 inch trimmed on each side, the page is 4 - 0.2 = 3.8 in wide (273.6 pt)
                // and 6 - 0.2 = 5.8 in tall (417.6 pt).
                Page.TrimMargins.All = XUnit.FromInch(0.1);
                Page.Width = XUnit.FromInch(4.0d) - (Page.TrimMargins.Left + Page.TrimMargins.Right);
                Page.Height = XUnit.FromInch(6.0d) - (Page.TrimMargins.Top + Page.TrimMargins.Bottom);

                // Far alignment right-aligns the phone numbers and the piece count against the
                // right edge of their rectangles.
                XStringFormat StrFormat = new XStringFormat();
                StrFormat.Alignment = XStringAlignment.Far;

                global::PdfSharp.Drawing.XGraphics XGfx = global::PdfSharp.Drawing.XGraphics.FromPdfPage(Page);
                global::PdfSharp.Drawing.Layout.XTextFormatter TxtFormatter = new global::PdfSharp.Drawing.Layout.XTextFormatter(XGfx);

                Console.WriteLine(Page.Width);
                Console.WriteLine(Page.Height);

                float PosX = 0, PosY = 0, ColY = 0;
                // ShipVia Banner
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, @"//SERVICE_DESC", ""))) {
                    XGfx.DrawString(TV.Str[1], Font(20, XFontStyleEx.Bold), XBrushes.Black,
                        new XRect(20, PosY - 2, Page.Width - 40, 0), StringAlignment(XStringAlignment.Center)
                    );
                    PosY += 24;
                    XGfx.DrawLine(Pen(1), 0, PosY, Page.Width, PosY);
                }
                // Saves the y of the banner rule (0 without a banner) as the top of the vertical
                // divider drawn at x=160 later.
                TV.Float[0] = PosY;
                PosY += 4;

                // ShipFrom and Content
                PosX = 0; ColY = PosY;
                // Only sender fields with a non-empty value get a key. Values have their spaces
                // condensed, and the loop below draws the entries in the dictionary's enumeration
                // order.
                Dictionary<string, string> FromAddr = new Dictionary<string, string>();
                TV.Str[0] = "COMPANY";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPFROM/{0}", TV.Str[0]), "")))
                    FromAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "CONTACT";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPFROM/{0}", TV.Str[0]), "")))
                    FromAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "ADDRESS1";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPFROM/{0}", TV.Str[0]), "")))
                    FromAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "ADDRESS2";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPFROM/{0}", TV.Str[0]), "")))
                    FromAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "ADDRESS3";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPFROM/{0}", TV.Str[0]), "")))
                    FromAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "CITY_STATE";
                TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPFROM/{0}", TV.Str[0]), "");
                // The city/state and ZIP are joined and trimmed, so a missing part leaves no stray
                // space. For example, "Springfield, IL" and "62704" give "Springfield, IL 62704";
                // if both are empty, the key is skipped.
                if (!StringTools.NullOrEmpty(TV.Str[1] = Misc.CondenseSpaces((TV.Str[1] + " " + XmlLinq.ReadXPath(XShipInfo, @"//COMMON/SHIPFROM/ZIP", "")).Trim())))
                    FromAddr.Add(TV.Str[0], TV.Str[1]);
                // Keeps at most four sender lines by dropping keys in this order. Example: with
                // COMPANY, CONTACT, ADDRESS1, ADDRESS2, ADDRESS3 and CITY_STATE all present,
                // ADDRESS3 and then CONTACT are removed, leaving four.
                while (FromAddr.Count > 4) {
                    if (FromAddr.ContainsKey("COMPANY2"))
                        FromAddr.Remove("COMPANY2");
                    else if (FromAddr.ContainsKey("ADDRESS4"))
                        FromAddr.Remove("ADDRESS4");
                    else if (FromAddr.ContainsKey("ADDRESS3"))
                        FromAddr.Remove("ADDRESS3");
                    else if (FromAddr.ContainsKey("CONTACT"))
                        FromAddr.Remove("CONTACT");
                    else if (FromAddr.ContainsKey("ADDRESS2"))
                        FromAddr.Remove("ADDRESS2");
                    else
                        break;
                }
                // The "FROM:" label takes the first 48 pt. The phone is right-aligned within x 48
                // to 140, so it ends before the divider at 160.
                TxtFormatter.DrawString("FROM:", Font(10, XFontStyleEx.Bold), XBrushes.Black, new XRect(0, PosY, 48, 36));
                XGfx.DrawString(XmlLinq.ReadXPath(XShipInfo, @"//COMMON/SHIPFROM/PHONE", ""), Font(10), XBrushes.Black,
                        new XRect(48, PosY, 92, 36), StrFormat
                );
                // Int[1] is the 10 pt line step and Int[2] the height used so far. The loop stops
                // once more than 52 pt have been used, which is after six lines.
                TV.Int[1] = 10;
                TV.Int[2] = 0;
                PosY += 12;
                foreach (var entry in FromAddr) {
                    if (TV.Int[2] > 52) {
                        break;
                    }
                    XGfx.DrawString(entry.Value, Font(10), XBrushes.Black, PosX + 4, PosY, XStringFormats.TopLeft);
                    PosY += TV.Int[1];
                    TV.Int[2] += TV.Int[1];
                }

                // Weight defaults to "0", so a label without WEIGHT still shows "0 LB" at the top
                // of the right column.
                TxtFormatter.DrawString(XmlLinq.ReadXPath(XShipInfo, "//WEIGHT", "0") + " LB", Font(10, XFontStyleEx.Bold), XBrushes.Black, new XRect(164, ColY, 52, 12));
                // The piece count (XOFY) is right-aligned from x=220 to the page edge, on the same
                // row as the weight.
                TV.Str[0] = XmlLinq.ReadXPath(XShipInfo, "//PACKAGE/XOFY", "");
                if (!StringTools.NullOrEmpty(TV.Str[0])) {
                    XGfx.DrawString(TV.Str[0], Font(10, XFontStyleEx.Bold), XBrushes.Black,
                        new XRect(220, ColY, Page.Width - 220, 12), StrFormat
                    );
                }
                ColY += 10;

                // Ordered label/value pairs for the right column, drawn under the weight row.
                List<KeyValuePair<string, string>> WriteInfo = new List<KeyValuePair<string, string>>();
                TV.Str[0] = "DIMENSION";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//{0}", TV.Str[0]), "")))
                    WriteInfo.Add(new KeyValuePair<string, string>("DIMS:", TV.Str[1]));
                TV.Str[0] = "SHIP_DATE";
                // Defaults to today's date written as MM/dd/yyyy. TryParse uses the current
                // culture, so a value it cannot parse drops the line; a parsed date is always
                // printed as yyyy-MM-dd.
                TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//{0}", TV.Str[0]), System.DateTime.Today.ToString("MM/dd/yyyy"));
                if (System.DateTime.TryParse(TV.Str[1], out TV.DateTime[1]))
                    WriteInfo.Add(new KeyValuePair<string, string>("SHIP DATE:", TV.DateTime[1].ToString("yyyy-MM-dd")));
                // Rows are spaced 8.5 pt apart for the 9 pt font, with at most five rows.
                TV.Float[1] = 8.5f;
                TV.Int[2] = 0;
                foreach (KeyValuePair<string, string> entry in WriteInfo) {
                    if (++TV.Int[2] > 5) {
                        // no more then 5 lines
                        break;
                    }
                    XGfx.DrawString(string.Format("{0} {1}", entry.Key, entry.Value), Font(9), XBrushes.Black,
                        164, ColY, XStringFormats.TopLeft
                    );
                    ColY += TV.Float[1];
                }

                // The next section starts 4 pt below whichever column ended lower.
                PosY = Math.Max(PosY, ColY) + 4;

                // The divider runs from the banner rule down to the rule under the sender block,
                // splitting the two columns at x=160.
                XGfx.DrawLine(Pen(1), 160, TV.Float[0], 160, PosY);
                XGfx.DrawLine(Pen(1), 0, PosY, Page.Width, PosY);

                // Dest Address
                PosY += 4;

                // Recipient fields, added only when non-empty and with spaces condensed; up to
                // seven keys.
                Dictionary<string, string> ToAddr = new Dictionary<string, string>();
                TV.Str[0] = "COMPANY";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPTO/{0}", TV.Str[0]), "")))
                    ToAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "COMPANY2";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPTO/{0}", TV.Str[0]), "")))
                    ToAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, @"//COMMON/SHIPTO/CONTACT", "");
                TV.Str[0] = "CONTACT";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPTO/{0}", TV.Str[0]), "")))
                    ToAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "ADDRESS1";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPTO/{0}", TV.Str[0]), "")))
                    ToAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "ADDRESS2";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPTO/{0}", TV.Str[0]), "")))
                    ToAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "ADDRESS3";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPTO/{0}", TV.Str[0]), "")))
                    ToAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));
                TV.Str[0] = "ADDRESS4";
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPTO/{0}", TV.Str[0]), "")))
                    ToAddr.Add(TV.Str[0], Misc.CondenseSpaces(TV.Str[1]));

                TV.Int[0] = 4;
                TV.Int[1] = Math.Min(ToAddr.Count * 12, 12 * 6);

                // The "SHIP TO:" label sits on the left, and the recipient phone is right-aligned
                // from x=144 to the page width.
                TxtFormatter.DrawString("SHIP TO:", Font(12, XFontStyleEx.Bold), XBrushes.Black, new XRect(0, PosY, 72, 12));
                XGfx.DrawString(XmlLinq.ReadXPath(XShipInfo, @"//COMMON/SHIPTO/PHONE", ""), Font(12), XBrushes.Black,
                        new XRect(144, PosY, Page.Width - 144, 12), StrFormat
                );
                PosY += 12;
                TV.Int[0] = 0;
                TV.Int[1] = 12;
                // Bottom-aligns the address block so the city line lands at the same y for any
                // count. For example, 3 entries add (6-3)*12 = 36 pt of space first; 6 or more add
                // none.
                PosY += (6 - Math.Min(ToAddr.Count, 6)) * TV.Int[1];
                // The pre-increment lets six entries through; a seventh key is not drawn.
                foreach (var entry in ToAddr) {
                    if (++TV.Int[0] > 6) {
                        break;
                    }
                    XGfx.DrawString(entry.Value, Font(12), XBrushes.Black, PosX + 4, PosY, XStringFormats.TopLeft);
                    PosY += TV.Int[1];
                }
                TV.Str[0] = "CITY_STATE";
                // The city line joins CITY_STATE, COUNTRY and ZIP with single spaces, trimmed and
                // condensed, and is drawn 14 pt bold so it stands out.
                TV.Str[1] = (XmlLinq.ReadXPath(XShipInfo, string.Format(@"//COMMON/SHIPTO/{0}", TV.Str[0]), "") + " " +
                            XmlLinq.ReadXPath(XShipInfo, @"//COMMON/SHIPTO/COUNTRY", "")).Trim();
                TV.Str[1] = Misc.CondenseSpaces((TV.Str[1] + " " + XmlLinq.ReadXPath(XShipInfo, @"//COMMON/SHIPTO/ZIP", "")).Trim());
                TxtFormatter.DrawString(TV.Str[1], Font(14, XFontStyleEx.Bold), XBrushes.Black, new XRect(TV.Int[0], PosY, Page.Width - (Page.TrimMargins.Left + Page.TrimMargins.Right), 12));
                PosY += 16;

                XGfx.DrawLine(Pen(1), 0, PosY, Page.Width, PosY);
                PosY += 4;

                // Tracking
                if (!StringTools.NullOrEmpty(TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, @"//TRACKING_NUMBER", ""))) {
                    TxtFormatter.DrawString("TRACKING NUMBER:", Font(12, XFontStyleEx.Bold), XBrushes.Black, new XRect(0, PosY, 144, 12));
                    PosY += 20;

                    BarCode BC = new BarCode(TV.Str[1]);
                    BC.Height = 150;
                    global::PdfSharp.Drawing.XImage XIMG = FromGdiPlusImage(
                        BC.GenerateImage()
                    );
                    XGfx.DrawImage(XIMG, 16, PosY);
                    PosY += 60;
                    XGfx.DrawString(TV.Str[1], Font(12, XFontStyleEx.Bold), XBrushes.Black,
                        new XRect(16, PosY, XUnit.FromPoint(XIMG.PointWidth), 12), StringAlignment(XStringAlignment.Center)
                    );
                    PosY += 16;
                    XGfx.DrawLine(Pen(1), 0, PosY, Page.Width, PosY);
                }


                // Additional references (customer info)
                TV.Int[0] = 0;
                TV.Float[1] = PosY + 4;
                TV.Float[2] = 12;
                foreach (XElement XElem in XShipInfo.Descendants("REFERENCE")) {
                    TV.Str[1] = XmlLinq.GetElementValueOrDefault(XElem, "NAME", null);
                    // VALUE falls back to the element's whole text, so a bare
                    // <REFERENCE>text</REFERENCE> prints as-is. With a NAME, the row reads "NAME:
                    // VALUE".
                    TV.Str[2] = XmlLinq.GetElementValueOrDefault(XElem, "VALUE", XElem.Value);
                    if (!StringTools.NullOrEmpty(TV.Str[2])) {
                        if (StringTools.NullOrEmpty(TV.Str[1])) {
                            TxtFormatter.DrawString(TV.Str[2], Font(10), XBrushes.Black, new XRect(PosX + 4, TV.Float[1], 284, 12));
                        } else {
                            TxtFormatter.DrawString(TV.Str[1] + ": " + TV.Str[2], Font(10), XBrushes.Black, new XRect(PosX + 4, TV.Float[1], 288, 12));
                        }
                        TV.Int[0]++;
                        TV.Float[1] += TV.Float[2];
                    }
                    // Stops when the next row would reach into the last 36 pt. On a 417.6 pt page,
                    // that happens once the cursor passes 369.6.
                    if (TV.Float[1] + TV.Float[2] > Page.Height - 36) {
                        // at last row.  "Remarks" need two rows.
                        break;
                    }
                }

                // Draws the closing rule only when at least one reference row was drawn; otherwise
                // remarks start right at the cursor.
                if (TV.Int[0] > 0) {
                    TV.Float[1] += 4;
                    XGfx.DrawLine(Pen(1), 0, TV.Float[1], Page.Width, TV.Float[1]);
                }

                // remarks
                List<string> RemarkList = new List<string>();
                // Every REMARK element's text is collected and joined with newlines into a single
                // 8 pt text box that runs from the cursor to the bottom of the page.
                foreach (XElement XElem in XShipInfo.Descendants("REMARK"))
                    RemarkList.Add(XElem.Value);
                if (RemarkList.Count > 0) {
                    TxtFormatter.DrawString("REMARKS", Font(8, XFontStyleEx.Bold), XBrushes.Black, new XRect(0, TV.Float[1], 72, 12));
                    TV.Float[1] += 12;
                    TxtFormatter.DrawString(string.Join("\n", RemarkList), Font(8), XBrushes.Black, new XRect(PosX + 4, TV.Float[1], Page.Width - 16, Page.Height - TV.Float[1]));
                }

                // The page was created against Doc, but it is added to the document only now,
                // after all drawing, and then saved into memory.
                Doc.AddPage(Page);
                using (MemoryStream ms = new MemoryStream()) {
                    Doc.Save(ms);
                    result = ms.ToArray();
                }
                return (result);
            }

            /// <summary>
            /// Lets PdfSharp read the stream directly; the page size then comes from the resolution
            /// PdfSharp reads from the image.
            /// </summary>
            public static byte[] ImageToPdf(Stream ImageStream)
            {
                return (ImageToPdf(global::PdfSharp.Drawing.XImage.FromStream(ImageStream)));
            }

            /// <summary>
            /// Goes through FromGdiPlusImage so the GDI+ resolution reaches PdfSharp and sets the
            /// page size.
            /// </summary>
            public static byte[] ImageToPdf(Image Image)
            {
                return (ImageToPdf(FromGdiPlusImage(Image)));
            }

            /// <summary>
            /// Makes a page with no margins, exactly the size of the image in inches (pixels
            /// divided by dpi), and draws the image at the origin. For example, 1200x1800 px at 300
            /// dpi gives 4x6 in, which is 288x432 pt.
            /// </summary>
            private static byte[] ImageToPdf(global::PdfSharp.Drawing.XImage Image)
            {
                byte[] result = null;
                TempVars TV = new TempVars(10);

                global::PdfSharp.Pdf.PdfDocument PdfDoc = new global::PdfSharp.Pdf.PdfDocument();
                global::PdfSharp.Pdf.PdfPage PdfPage = new global::PdfSharp.Pdf.PdfPage(PdfDoc);
                PdfPage.TrimMargins.All = XUnit.FromInch(0);
                PdfPage.Width = XUnit.FromInch(Image.PixelWidth / Image.HorizontalResolution) - (PdfPage.TrimMargins.Left + PdfPage.TrimMargins.Right);
                PdfPage.Height = XUnit.FromInch(Image.PixelHeight / Image.VerticalResolution) - (PdfPage.TrimMargins.Top + PdfPage.TrimMargins.Bottom);
                global::PdfSharp.Drawing.XGraphics PdfGfx = global::PdfSharp.Drawing.XGraphics.FromPdfPage(PdfPage);
                PdfGfx.DrawImage(Image, 0, 0);
                PdfDoc.AddPage(PdfPage);

                using (MemoryStream ms = new MemoryStream()) {
                    PdfDoc.Save(ms);
                    result = ms.ToArray();
                }

                return (result);
            }

            /// <summary>
            /// Stamps an audit block on every page of PdfData and replaces the array with the saved
            /// result. Returns false and leaves the data unchanged if the document already carries
            /// the /TwiAudit info key; otherwise it adds that key, so a second call on the output
            /// is refused.
            /// </summary>
            public bool ModifyPdf(ref Byte[] PdfData, XElement XShipInfo)
            {
                TempVars TV = new TempVars(10);
                global::PdfSharp.Pdf.PdfDocument PdfDoc;
                using (MemoryStream ms = new MemoryStream()) {
                    ms.Write(PdfData, 0, PdfData.Length);
                    PdfDoc = global::PdfSharp.Pdf.IO.PdfReader.Open(ms);
                }

                // Writes each document info entry and its PdfSharp item type to the console.
                foreach (System.Collections.Generic.KeyValuePair<string, global::PdfSharp.Pdf.PdfItem> Item in PdfDoc.Info.Elements) {
                    Console.WriteLine("{0}={1}, [{2}]", Item.Key, Item.Value, Item.Value.GetType());
                }

                if (PdfDoc.Info.Elements.ContainsKey("/TwiAudit")) {
                    Console.WriteLine("Audit already added, abort.");
                    return (false);
                }

                // Clears Creator and adds the marker as a PDF boolean, so the check above finds it
                // on any later pass.
                PdfDoc.Info.Creator = "";
                PdfDoc.Info.Elements.Add(new KeyValuePair<string, global::PdfSharp.Pdf.PdfItem>("/TwiAudit", new global::PdfSharp.Pdf.PdfBoolean(true)));

                Console.WriteLine("{0} page(s).", PdfDoc.Pages.Count);

                foreach (global::PdfSharp.Pdf.PdfPage PdfPage in PdfDoc.Pages) {
                    Console.WriteLine("{0}x{1}", PdfPage.Width, PdfPage.Height);

                    global::PdfSharp.Drawing.XGraphics XGfx = global::PdfSharp.Drawing.XGraphics.FromPdfPage(PdfPage);

                    global::PdfSharp.Drawing.Layout.XTextFormatter TxtFormatter = new global::PdfSharp.Drawing.Layout.XTextFormatter(XGfx);

                    // Drawing coordinates run from the top of the page: this white, green-edged
                    // rectangle covers the full width from 7 in down, hiding whatever was there.
                    XGfx.DrawRectangle(Pen(2, XColors.Green), XBrushes.White, 0, XUnit.FromInch(7), PdfPage.Width, XUnit.FromInch(7));
                    // PDF coordinates run upward, so a box starting at Height minus 8 in keeps
                    // only the top 8 inches of the page. The next size line therefore shows the
                    // cropped height.
                    PdfPage.MediaBox = new global::PdfSharp.Pdf.PdfRectangle(new XPoint(0, PdfPage.Height - XUnit.FromInch(8)), new XSize(PdfPage.Width, XUnit.FromInch(8)));
                    
                    Console.WriteLine("{0}x{1}", PdfPage.Width, PdfPage.Height);

                    // Light guide rules at 6, 7 and 8 inches from the top; the 8-inch rule lies on
                    // the new bottom edge.
                    XGfx.DrawLine(Pen(1, XColors.PowderBlue), 0, XUnit.FromInch(6), PdfPage.Width, XUnit.FromInch(6));
                    XGfx.DrawLine(Pen(1, XColors.PowderBlue), 0, XUnit.FromInch(7), PdfPage.Width, XUnit.FromInch(7));
                    XGfx.DrawLine(Pen(1, XColors.PowderBlue), 0, XUnit.FromInch(8), PdfPage.Width, XUnit.FromInch(8));

                    // The block's content starts a quarter inch below the 7-inch rule.
                    double CurY = XUnit.FromInch(7.25);

                    // AUDIT_BARCODE holds Base64 image data. When present, it is decoded, loaded
                    // by GDI+ and drawn half an inch from the left edge.
                    TV.Str[1] = XmlLinq.ReadXPath(XShipInfo, @"/SHIPMENT//PACKAGE/AUDIT_BARCODE", "");
                    if (!StringTools.NullOrEmpty(TV.Str[1])) {
                        global::PdfSharp.Drawing.XImage XImg = FromGdiPlusImage(
                            Image.FromStream(new MemoryStream(Base64.Decode(TV.Str[1])))
                        );
                        Console.WriteLine("Barcode size: {0}x{1}", XImg.PixelWidth, XImg.PixelHeight);
                        XGfx.DrawImage(XImg, XUnit.FromInch(0.5), CurY);
                    }
                    // An outlined white box 0.6x0.4 in at x=3.35 in, with a black box inset 0.025
                    // in on each side: 3.35+0.025 = 3.375, 0.6-0.05 = 0.55 and 0.4-0.05 = 0.35.
                    XGfx.DrawRectangle(Pen(1.5), XBrushes.White,
                        new XRect(XUnit.FromInch(3.35), CurY, XUnit.FromInch(0.6), XUnit.FromInch(0.4))
                    );
                    XGfx.DrawRectangle(XBrushes.Black, XUnit.FromInch(3.375), CurY + XUnit.FromInch(0.025),
                        XUnit.FromInch(0.55), XUnit.FromInch(0.35)
                    );

                    TV.Str[1] = "XXXX";
                    if (!StringTools.NullOrEmpty(TV.Str[1])) {
                        // Renders the text white in 12 pt bold Verdana onto a 50x16 px bitmap,
                        // then scales it into a 0.5x0.3 in area inside the black box.
                        Image XBmp = new Bitmap(50, 16);
                        Graphics XBmpG = Graphics.FromImage(XBmp);

                        XBmpG.FillRectangle(Brushes.Transparent, 0, 0, XBmp.Width, XBmp.Height);
                        XBmpG.DrawString("XXXX", new Font("Verdana", 12, FontStyle.Bold), Brushes.White, 0, 0);

                        XGfx.DrawImage(FromGdiPlusImage(XBmp), XUnit.FromInch(3.375), CurY + XUnit.FromInch(0.025),
                            XUnit.FromInch(0.5), XUnit.FromInch(0.3)
                        );
                    }
                }

                // Saving replaces the caller's array through ref, so the caller sees the stamped
                // PDF.
                using(MemoryStream ms = new MemoryStream()) {
                    PdfDoc.Save(ms);
                    PdfData = ms.ToArray();
                }
                
                return (true);
            }

            /// <summary>
            /// PDFsharp reads images from streams, so the image is handed on as PNG. libgdiplus
            /// writes no pHYs chunk, so it is added after IHDR to keep the image's resolution,
            /// which sets its size on the page.
            /// </summary>
            private static XImage FromGdiPlusImage(Image Image)
            {
                byte[] png;
                using (MemoryStream ms = new MemoryStream())
                {
                    Image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    png = ms.ToArray();
                }
                // A negative result means no pHYs chunk was found, so one is built; a PNG that
                // already has one is passed on unchanged.
                if (RawData.FindBytePattern(png, "pHYs") < 0)
                {
                    List<byte> chunk = new List<byte>();
                    // PNG stores pixels per metre: 96 dpi / 0.0254 = 3779.5, which rounds to 3780.
                    foreach (float dpi in new[] { Image.HorizontalResolution, Image.VerticalResolution })
                        chunk.AddRange(BigEndian((uint)System.Math.Round(dpi / 0.0254)));
                    chunk.Add(1); // unit: metre
                    byte[] typed = System.Text.Encoding.ASCII.GetBytes("pHYs").Concat(chunk).ToArray();
                    // Chunk layout: 4-byte length (9 data bytes), then the type, the data, and a
                    // CRC taken over the type and data only.
                    byte[] pHYs = BigEndian(9).Concat(typed).Concat(BigEndian(Crc32(typed))).ToArray();
                    // PNG requires pHYs before the first image data chunk, and inserting it right
                    // after IHDR meets that rule.
                    png = RawData.InsertBytes(png, pHYs, 33); // signature (8) + IHDR chunk (25)
                }
                return XImage.FromStream(new MemoryStream(png));
            }

            /// <summary>
            /// Writes the most significant byte first, as PNG requires; for example, 3780 (0x0EC4)
            /// becomes 00 00 0E C4.
            /// </summary>
            private static byte[] BigEndian(uint Value)
            {
                return new[] { (byte)(Value >> 24), (byte)(Value >> 16), (byte)(Value >> 8), (byte)Value };
            }

            /// <summary>
            /// Standard reflected CRC-32 with polynomial 0xEDB88320: start with all ones, process
            /// each byte bit by bit, and invert at the end, as PNG chunks use. "123456789" gives
            /// 0xCBF43926.
            /// </summary>
            private static uint Crc32(byte[] Data)
            {
                uint crc = 0xFFFFFFFF;
                foreach (byte b in Data)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++)
                        crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
                return ~crc;
            }

            /// <summary>
            /// Helvetica is the default family. It resolves through the font resolver registered in
            /// the static constructor.
            /// </summary>
            private static XFont Font(double Size, string Family = "Helvetica")
            {
                return (Font(Size, XFontStyleEx.Regular, Family));
            }

            private static XFont Font(double Size, XFontStyleEx Style, string Family = "Helvetica")
            {
                return (new XFont(Family, Size, Style));
            }

            private static XPen Pen(double width)
            {
                return (Pen(width, XColors.Black));
            }

            private static XPen Pen(double width, XColor color)
            {
                return (new XPen(color, width));
            }

            /// <summary>
            /// Makes a fresh format on each call with only the horizontal alignment set, so callers
            /// cannot affect each other's formats.
            /// </summary>
            private static XStringFormat StringAlignment(XStringAlignment Alignment)
            {
                XStringFormat Result = new XStringFormat();
                Result.Alignment = Alignment;
                return (Result);
            }
        }

        /// <summary>
        /// Open overloads are factories for the wrapper constructors above and throw in the same
        /// cases.
        /// </summary>
        public static PdfDocument Open(string File)
        {
            return (new PdfDocument(File));
        }

        public static PdfDocument Open(Stream Stream)
        {
            return (new PdfDocument(Stream));
        }

        public static PdfDocument Open(byte[] Bytes)
        {
            return (new PdfDocument(Bytes));
        }

        /// <summary>
        /// The temp file gets a .pdf extension so the reader program recognizes it. GetTempFileName
        /// creates an empty file, which is renamed after any stale .pdf of that name is removed,
        /// and the file is deleted after printing.
        /// </summary>
        public static void Print(byte[] PdfData, string Printer, int Copies = 1, string Pages = null, PdfReader? PdfReaderApp = null)
        {
            string TmpPath = Path.GetTempFileName();
            string TmpFile;
            File.Delete(TmpPath + ".pdf");
            File.Move(TmpPath, TmpPath + ".pdf");
            TmpFile = TmpPath + ".pdf";

            File.WriteAllBytes(TmpFile, PdfData);
            Print(TmpFile, Printer, Copies, Pages, PdfReaderApp);
            File.Delete(TmpFile);
        }

        /// <summary>
        /// Defaults to SumatraPdf and throws if the reader exe cannot be found or unpacked; Other
        /// always throws here, because ExtractPdfReader gives null. The page range is passed on
        /// only for PdfXChange.
        /// </summary>
        public static void Print(string PdfFile, string Printer, int Copies = 1, string Pages = null, PdfReader? PdfReaderApp = null)
        {
            if (PdfReaderApp == null)
                PdfReaderApp = PdfReader.SumatraPdf;

            string PdfAppExe;
            if (!File.Exists(PdfAppExe = ExtractPdfReader((PdfReader)PdfReaderApp)))
                throw (new Exception(string.Format("Pdf Reader app not found: \"{0}\"", PdfAppExe)));

            string Switch = "";
            switch(PdfReaderApp) {
                case PdfReader.PdfXChange:
                    List<string> Args = new List<string>();
                    Args.Add(string.Format("printer=\"{0}\"", Printer));
                    if (!(Pages == null))
                        Args.Add(string.Format("pages={0}", Pages));
                    // Example: printer "P1" and pages "1-2" give /print:printer="P1"&pages=1-2
                    // "file.pdf".
                    Switch = string.Format("/print:{0} \"{1}\"", string.Join("&", Args), PdfFile);
                    break;
                case PdfReader.SumatraPdf:
                    Switch = string.Format("-print-to \"{0}\" \"{1}\"", Printer, PdfFile);
                    break;
                default:
                    Switch = string.Format("/t \"{0}\" \"{1}\"", PdfFile, Printer);
                    break;
            }

            // The same Process object is started once per copy, and each run is awaited before the
            // next starts. Errors while waiting are ignored.
            using (System.Diagnostics.Process process = new System.Diagnostics.Process()) {
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = PdfAppExe;
                process.StartInfo.Arguments = Switch;
                process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                for (int i = 0; i < Copies; i++) {
                    process.Start();
                    try { process.WaitForExit(); }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Prints through Spire's own renderer to the named printer. StandardPrintController prints
        /// without showing a progress dialog.
        /// </summary>
        public static void PrintS(string PdfFile, string Printer)
        {
            Spire.Pdf.PdfDocument PdfDoc = new Spire.Pdf.PdfDocument();
            PdfDoc.LoadFromFile(PdfFile);
            PdfDoc.PrintSettings.PrinterName = Printer;
            PdfDoc.PrintSettings.PrintController = new System.Drawing.Printing.StandardPrintController();
            PdfDoc.Print();
        }

        /// <summary>
        /// Keeps a printer's settings (name, copies, page range) and a print method, and sends PDF
        /// bytes or files either to Spire or to a launched program with arguments built from those
        /// settings.
        /// </summary>
        public class Printer
        {
            /// <summary>
            /// Internal prints through Spire; the others launch a program. The alias names map onto
            /// the same two values.
            /// </summary>
            public enum PrintMethod
            {
                Internal = 0,
                SumatraPdf = 1,
                PdfXChange = 2,
                External = 3,
                // The engine's own printing to the named printer, and an external console program.
                OleEngineDefaultPrinter = Internal,
                ConsoleExe = External,
            }

            /// <summary>
            /// _printMethod picks the branch in Print. The _ext fields are read only when it is
            /// External.
            /// </summary>
            PrintMethod _printMethod;
            string _extPdfExe, _extPdfArgsTempl;
            bool _extSupportsCopies;

            public string PrinterName { get { return (_printerSettings.PrinterName); } set { SetPrinter(value); } }
            /// <summary>
            /// The getter raises any stored value below 1 to 1, and this changes the settings
            /// themselves.
            /// </summary>
            public short Copies { get { if (_printerSettings.Copies <= 1) _printerSettings.Copies = 1; return (_printerSettings.Copies); } set { _printerSettings.Copies = value; } }
            /// <summary>
            /// FromPage below 1 is reported as null. The setter stores 0 for null or values below
            /// 1, and the range becomes SomePages only when both ends are set; ToPage is then
            /// raised to at least FromPage. For example, MinPage=5 with MaxPage 3 gives the range
            /// 5-5.
            /// </summary>
            public int? MinPage
            {
                get
                {
                    int? _pageNo = _printerSettings.FromPage;
                    if (_pageNo < 1)
                        _pageNo = null;

                    return (_pageNo);
                }

                set
                {
                    if (value == null || value < 1)
                        _printerSettings.FromPage = 0;
                    else
                        _printerSettings.FromPage = (int)value;
                    if (MinPage == null || MaxPage == null)
                        _printerSettings.PrintRange = System.Drawing.Printing.PrintRange.AllPages;
                    else {
                        _printerSettings.PrintRange = System.Drawing.Printing.PrintRange.SomePages;
                        _printerSettings.ToPage = Math.Max((int)MinPage, (int)MaxPage);
                    }
                }
            }

            /// <summary>
            /// Mirror of MinPage: setting it lowers FromPage to at most ToPage. For example,
            /// MaxPage=3 with MinPage 5 gives 3-3, and null returns the range to AllPages.
            /// </summary>
            public int? MaxPage
            {
                get
                {
                    int? _pageNo = _printerSettings.ToPage;
                    if (_pageNo < 1)
                        _pageNo = null;

                    return (_pageNo);
                }

                set
                {
                    if (value == null || value < 1)
                        _printerSettings.ToPage = 0;
                    else
                        _printerSettings.ToPage = (int)value;
                    if (MinPage == null || MaxPage == null)
                        _printerSettings.PrintRange = System.Drawing.Printing.PrintRange.AllPages;
                    else {
                        _printerSettings.PrintRange = System.Drawing.Printing.PrintRange.SomePages;
                        _printerSettings.FromPage = Math.Min((int)MinPage, (int)MaxPage);
                    }
                }
            }

            public Logger Log { get; set; }
            /// <summary>
            /// Does nothing when no Log is attached, so every path can log without a check.
            /// </summary>
            public void TryLog(Logger.WriteLevel LogLevel, string LogMessage, bool IncludePrefix = true)
            {
                if (Log == null)
                    return;

                Log.Log(LogMessage, LogLevel, IncludePrefix);
            }

            /// <summary>
            /// A new PrinterSettings targets the system's default printer and starts with the whole
            /// document as its range.
            /// </summary>
            System.Drawing.Printing.PrinterSettings _printerSettings = new System.Drawing.Printing.PrinterSettings() { PrintRange = System.Drawing.Printing.PrintRange.AllPages };

            public Printer(PrintMethod PrintMethod = PrintMethod.Internal)
            {
                SetPrintMethod(PrintMethod);
            }

            public Printer(string ExternalPdfExePath, string PrintArgTemplate, bool SupportsCopies = true)
            {
                SetPrintMethod(ExternalPdfExePath, PrintArgTemplate, SupportsCopies);
            }

            /// <summary>
            /// The printer is checked before the method is set, so an invalid name throws before
            /// the object is usable.
            /// </summary>
            public Printer(string PrinterName, PrintMethod PrintMethod = PrintMethod.Internal)
            {
                SetPrinter(PrinterName);
                SetPrintMethod(PrintMethod);
            }

            public Printer(string PrinterName, string ExternalPdfExePath, string PrintArgTemplate, bool SupportsCopies = true)
            {
                SetPrinter(PrinterName);
                SetPrintMethod(ExternalPdfExePath, PrintArgTemplate, SupportsCopies);
            }

            /// <summary>
            /// The name is stored before the check, so after an invalid name throws, the settings
            /// still hold that name.
            /// </summary>
            public void SetPrinter(string PrinterName)
            {
                _printerSettings.PrinterName = PrinterName;
                if (!_printerSettings.IsValid)
                    throw (new Exception("Invalid printer"));
            }

            /// <summary>
            /// Storing a program and template always switches the method to External.
            /// </summary>
            public void SetPrintMethod(string PdfAppExe, string ArgTemplate, bool SupportsCopies = true)
            {
                _extPdfExe = PdfAppExe;
                _extPdfArgsTempl = ArgTemplate;
                _extSupportsCopies = SupportsCopies;
                _printMethod = PrintMethod.External;
            }

            public void SetPrintMethod(PrintMethod UsePrintMethod)
            {
                _printMethod = UsePrintMethod;
            }

            /// <summary>
            /// Internal loads the bytes into Spire and prints with the stored copies and page
            /// range; Copies of 0 or less falls back to the stored count. Other methods write the
            /// bytes to a temp .pdf file and use the file overload.
            /// </summary>
            public void Print(byte[] PdfImageData, Int16 Copies = -1)
            {
                TryLog(Logger.WriteLevel.Debug, string.Format("{0}.Print({1}, {2}) start...", GetType(), PdfImageData, Copies));

                if (_printMethod == PrintMethod.Internal) {
                    if (Copies <= 0)
                        Copies = _printerSettings.Copies;

                    Spire.Pdf.PdfDocument SpirePdfDoc = new Spire.Pdf.PdfDocument();
                    SpirePdfDoc.LoadFromBytes(PdfImageData);

                    if (PrinterName != null) {
                        SpirePdfDoc.PrintSettings.PrinterName = PrinterName;
                        SpirePdfDoc.PrintSettings.PrintController = new System.Drawing.Printing.StandardPrintController();
                    }
                    SpirePdfDoc.PrintSettings.Copies = Copies;
                    // A page range is applied only when both MinPage and MaxPage were set.
                    if (_printerSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
                        SpirePdfDoc.PrintSettings.SelectPageRange(_printerSettings.FromPage, _printerSettings.ToPage);

                    TryLog(Logger.WriteLevel.Optional, string.Format("FreeSpire.Print({0})", PrinterName));
                    // Print errors are logged at Error level and not thrown, so the caller is not
                    // told that printing failed.
                    try { SpirePdfDoc.Print(); }
                    catch (Exception Ex) {
                        TryLog(Logger.WriteLevel.Error, Ex.Message);
                    }
                } else {
                    string TmpPath = Path.GetTempFileName();
                    string TmpFile;
                    File.Delete(TmpPath + ".pdf");
                    File.Move(TmpPath, TmpPath + ".pdf");
                    TmpFile = TmpPath + ".pdf";

                    File.WriteAllBytes(TmpFile, PdfImageData);
                    Print(TmpFile, Copies);
                    File.Delete(TmpFile);
                }
            }

            /// <summary>
            /// Internal reads the file and goes back to the byte overload. Other methods build one
            /// command line and launch it _extPrCopies times.
            /// </summary>
            public void Print(string PdfFile, Int16 Copies = -1)
            {
                TryLog(Logger.WriteLevel.Debug, string.Format("{0}.Print({1}, {2}) start...", GetType(), PdfFile, Copies));

                if (_printMethod == PrintMethod.Internal) {
                    Print(File.ReadAllBytes(PdfFile), Copies);
                } else {
                    // Number of launches. It stays 1 for SumatraPdf because the copies travel
                    // inside -print-settings; PdfXChange launches once per copy; External depends
                    // on _extSupportsCopies.
                    Int16 _extPrCopies = 1;
                    if (Copies <= 0)
                        Copies = _printerSettings.Copies;
                    System.Diagnostics.ProcessStartInfo SInfo = new System.Diagnostics.ProcessStartInfo() {
                        UseShellExecute = true,
                        WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                    };

                    if (_printMethod == PrintMethod.SumatraPdf || _printMethod == PrintMethod.PdfXChange) {
                        SInfo.FileName = ExtractPdfReader(_printMethod == PrintMethod.SumatraPdf ? PdfReader.SumatraPdf : PdfReader.PdfXChange);
                        if (_printMethod == PrintMethod.SumatraPdf) {
                            // Arguments starts as null and += treats null as empty, so the line
                            // begins with a space. For example, "file.pdf" -print-to "P1"
                            // -print-settings "2-4,3x".
                            SInfo.Arguments += string.Format(@" ""{0}""", PdfFile);

                            if (PrinterName == null)
                                SInfo.Arguments += string.Format(@" -print-to-default");
                            else
                                SInfo.Arguments += string.Format(@" -print-to ""{0}""", PrinterName);
                            List<string> PrSettings = new List<string>();
                            if(_printerSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
                                PrSettings.Add(string.Format(@"{0}-{1}", MinPage, MaxPage));
                            if (Copies > 1)
                                PrSettings.Add(string.Format(@"{0}x", Copies));
                            if (PrSettings.Count > 0)
                                SInfo.Arguments += string.Format(@" -print-settings ""{0}""", string.Join(",", PrSettings));
                        } else if (_printMethod == PrintMethod.PdfXChange) {
                            List<string> SubArgs = new List<string>();
                            if (PrinterName != null)
                                SubArgs.Add(string.Format(@"printer=""{0}""", PrinterName));
                            if (_printerSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
                                SubArgs.Add(string.Format(@"pages={0}", string.Format(@"{0}-{1}", MinPage, MaxPage)));

                            // Example: /print:printer="P1"&pages=2-4 "file.pdf"; with no printer
                            // or range, it is just /print "file.pdf".
                            SInfo.Arguments = @"/print";
                            if(SubArgs.Count > 0)
                                SInfo.Arguments += ":" + string.Join("&", SubArgs);

                            SInfo.Arguments += string.Format(@" ""{0}""", PdfFile);
                            _extPrCopies = Copies;
                        }
                    } else {
                        SInfo.FileName = _extPdfExe;
                        SInfo.Arguments = _extPdfArgsTempl;
                        // The external argument template is expanded by Template.Process against
                        // this PDF_ARGS element. Available values are PDFFILE, PRINTER, MIN_PAGE
                        // and MAX_PAGE (only with a page range), and COPIES. The program is
                        // launched once, or once per copy when it does not support copies.
                        XElement XPrintInfo = new XElement("PDF_ARGS");
                        XPrintInfo.Add(new XElement("PDFFILE", PdfFile));
                        if (PrinterName != null)
                            XPrintInfo.Add(new XElement("PRINTER", PrinterName));
                        if (_printerSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages) {
                            XPrintInfo.Add(new XElement("MIN_PAGE", MinPage));
                            XPrintInfo.Add(new XElement("MAX_PAGE", MaxPage));
                        }
                        XPrintInfo.Add(new XElement("COPIES", Copies));
                        Template Tmple = new Template();
                        SInfo.Arguments = Tmple.Process(_extPdfArgsTempl, XPrintInfo);
                        // A program that handles copies itself runs once and gets COPIES through
                        // the template; otherwise it runs once per copy.
                        _extPrCopies = _extSupportsCopies ? (Int16)1 : Copies;
                    }

                    // When the program file does not exist, nothing is launched and nothing is
                    // logged.
                    if (File.Exists(SInfo.FileName)) {
                        for (int Indx = 0; Indx < _extPrCopies; Indx++) {
                            TryLog(Logger.WriteLevel.Optional, string.Format("Print command: \"{0}\" {1}", SInfo.FileName, SInfo.Arguments));

                            using (System.Diagnostics.Process EXEC = System.Diagnostics.Process.Start(SInfo)) {
                                // Waits at most 30 seconds per launch; the exit code is logged
                                // only if the process has exited.
                                try {
                                    if (EXEC.WaitForExit(30000))
                                        TryLog(Logger.WriteLevel.Debug, string.Format("Print result={0}", EXEC.ExitCode));
                                }
                                catch { }
                            }
                        }
                    }
                }

            }
        }
    }
}
