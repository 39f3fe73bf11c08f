/*
 * Exercises requests the LGX service handles itself, sent through ProcessRequest on the shared
 * fixture. They cover saving ZPL and documents under a free name, print errors, generic PDF
 * labels, and FTP upload to a pyftpdlib server started by the test. They also cover the
 * special-services dialog, label changes to PDF labels, and refusal of folders outside the
 * service's own. Behaviour kept in private members is reached by reflection through the
 * FormSpecialServices field and the Print method. The test that alters the shared configuration
 * restores it in finally, so later tests in the collection see it as it was.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using TalvaTo;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The service's non-carrier requests: printing and saving, FTP, special services.</summary>
    [Collection("LGX service")]
    public class LgxRequestTests
    {
        private readonly LgxServiceFixture lgx;

        public LgxRequestTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
        }

        /// <summary>
        /// ASCII base64, the form that DATA and the ZPL insert fields carry.
        /// </summary>
        private static string B64(string Text) => Convert.ToBase64String(Encoding.ASCII.GetBytes(Text));

        /// <summary>
        /// Read live from the service config on each use, so it follows any change a test makes
        /// there.
        /// </summary>
        private string LabelDir => lgx.Service.LGXI.Config.Element("GLOBAL").Element("LABEL_DIR").Value;

        [Fact]
        public void PrintRequest_SavesZplWithInsertedCommandsUnderTheNextFreeName()
        {
            string request = $@"<PRINTREQUEST>
                <PRINT_SETTINGS><PREPEND_ZPL>{B64("^LH0,0")}</PREPEND_ZPL><APPEND_ZPL>{B64("^PQ2")}</APPEND_ZPL></PRINT_SETTINGS>
                <PRINT_DOCUMENT><ID>ZPL1</ID><IMAGETYPE>ZPL</IMAGETYPE><DATA>{B64("^XA^FO10,10^FDONE^FS^FO10,40^FDTWO^FS^XZ")}</DATA></PRINT_DOCUMENT>
                <PRINT_DOCUMENT><DOCUMENT_TYPE>DOCUMENT</DOCUMENT_TYPE><ID>DOC1</ID><IMAGETYPE>PNG</IMAGETYPE><DATA>{B64("PNGDATA")}</DATA></PRINT_DOCUMENT>
                </PRINTREQUEST>";
            // The same request twice: the first save takes the plain name, and the second finds it
            // taken and adds (1).
            var first = lgx.Service.ProcessRequest(XElement.Parse(request));
            var second = lgx.Service.ProcessRequest(XElement.Parse(request));

            Assert.Null(first.Element("ERROR"));
            // PREPEND_ZPL lands just after ^XA and APPEND_ZPL just before ^XZ, leaving the body
            // between them unchanged.
            Assert.Equal("^XA^LH0,0^FO10,10^FDONE^FS^FO10,40^FDTWO^FS^PQ2^XZ", File.ReadAllText(Path.Combine(LabelDir, "ZPL1.zpl")));
            Assert.Equal("Document saved to: " + Path.Combine(LabelDir, "ZPL1(1).zpl"), second.Elements("RESULT").First().Value);
            // A DOCUMENT_TYPE of DOCUMENT is saved under the Document folder of the service
            // directory rather than LABEL_DIR.
            string documentDir = Path.Combine(lgx.Dir, "Document");
            // DOC1(1).png is the second request's copy, named the same way as the second ZPL.
            Assert.Equal("PNGDATA", File.ReadAllText(Path.Combine(documentDir, "DOC1(1).png")));
        }

        [Fact]
        public void PrintRequest_ErrorsForNoDestinationAndNothingToPrint()
        {
            // An empty SAVE_DIR and no printer leave nowhere to send the document.
            var noDestination = lgx.Service.ProcessRequest(XElement.Parse(
                $"<PRINTREQUEST><PRINT_SETTINGS><SAVE_DIR /></PRINT_SETTINGS><PRINT_DOCUMENT><ID>X</ID><IMAGETYPE>ZPL</IMAGETYPE><DATA>{B64("^XA^XZ")}</DATA></PRINT_DOCUMENT></PRINTREQUEST>"));
            Assert.Equal("No printer or save folder defined. Nothing to do.", noDestination.Element("ERROR").Element("MESSAGE").Value);

            // The label folder is made to exist, so the next request lacks only its DATA.
            Directory.CreateDirectory(LabelDir);
            var nothing = lgx.Service.ProcessRequest(XElement.Parse("<PRINTREQUEST><PRINT_DOCUMENT><ID>NOFILE</ID><IMAGETYPE>PDF</IMAGETYPE></PRINT_DOCUMENT></PRINTREQUEST>"));
            Assert.Equal("Nothing to print", nothing.Element("ERROR").Element("MESSAGE").Value);
        }

        [Fact]
        public void GenericLabel_WritesAPdfLabelIntoTheSaveFolder()
        {
            string saveDir = Path.Combine(lgx.Dir, "Generic");
            Directory.CreateDirectory(saveDir);
            var answer = lgx.Service.ProcessRequest(XElement.Parse($@"<PRINTREQUEST>
                <PRINT_SETTINGS><SAVE_DIR>{saveDir}</SAVE_DIR></PRINT_SETTINGS>
                <GENERIC_LABEL><ID>GEN1</ID></GENERIC_LABEL>
                <SHIPMENT><COMMON><SHIPTO><COMPANY>Widget Co</COMPANY></SHIPTO></COMMON><PACKAGES><PACKAGE><TRACKING_NUMBER>T123</TRACKING_NUMBER></PACKAGE></PACKAGES></SHIPMENT>
                </PRINTREQUEST>"));

            Assert.Null(answer.Element("ERROR"));
            // An XObject dictionary on the first page shows the label was drawn as a form or image
            // object, not left blank.
            using (var doc = PdfSharp.Pdf.IO.PdfReader.Open(Path.Combine(saveDir, "GEN1.pdf"), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.NotNull(doc.Pages[0].Resources.Elements.GetDictionary("/XObject"));
        }

        [Fact]
        public void FtpRequest_UploadsEachFileAndMovesIt()
        {
            // Three files, one without an extension, show that every file is sent whatever its
            // name.
            string root = Path.Combine(lgx.Dir, "ftp-root"), source = Path.Combine(lgx.Dir, "outbox"), moveTo = Path.Combine(lgx.Dir, "sent");
            Directory.CreateDirectory(Path.Combine(root, "in"));
            Directory.CreateDirectory(source);
            Directory.CreateDirectory(moveTo);
            File.WriteAllText(Path.Combine(source, "a.txt"), "first");
            File.WriteAllText(Path.Combine(source, "b.txt"), "second");
            File.WriteAllText(Path.Combine(source, "NOTES"), "no extension");
            // The FTP server runs as a child process on a free port, serving root with write
            // access (-w) for a single user.
            int port = CarrierStub.StubServer.FreePort();
            using (var server = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {port} -w -d {root} -u lgx -P secret") { UseShellExecute = false, RedirectStandardError = true }))
            {
                try
                {
                    // The server starts asynchronously, so the request waits until the port
                    // accepts connections.
                    WaitForPort(port);
                    var answer = lgx.Service.ProcessRequest(XElement.Parse($@"<FTP_REQUEST>
                        <SERVER><HOST>127.0.0.1:{port}</HOST><USERNAME>lgx</USERNAME><PASSWORD>secret</PASSWORD></SERVER>
                        <FTP_UPLOAD><SOURCEDIR>{source}</SOURCEDIR><DESTINATION>in/</DESTINATION><MOVETO>{moveTo}</MOVETO></FTP_UPLOAD>
                        </FTP_REQUEST>")).Element("FTP_RESPONSE");

                    // 226 is the FTP reply for a completed transfer, one for each file including
                    // NOTES.
                    Assert.Equal(new[] { "226", "226", "226" }, answer.Elements("UPLOAD_RESULT").Select(X => X.Element("RESULT_CODE").Value));
                    Assert.Equal("second", File.ReadAllText(Path.Combine(root, "in", "b.txt")));
                    // After upload each file is moved to MOVETO, which empties the source folder.
                    Assert.Empty(Directory.GetFiles(source));
                    Assert.True(File.Exists(Path.Combine(moveTo, "a.txt")));
                    Assert.True(File.Exists(Path.Combine(moveTo, "NOTES")));

                    File.WriteAllText(Path.Combine(source, "c.txt"), "third");
                    // Same server, but with a wrong password and no MOVETO.
                    var refused = lgx.Service.ProcessRequest(XElement.Parse($@"<FTP_REQUEST>
                        <SERVER><HOST>127.0.0.1:{port}</HOST><USERNAME>lgx</USERNAME><PASSWORD>wrong</PASSWORD></SERVER>
                        <FTP_UPLOAD><SOURCEDIR>{source}</SOURCEDIR><DESTINATION>in/</DESTINATION></FTP_UPLOAD>
                        </FTP_REQUEST>")).Element("FTP_RESPONSE").Element("UPLOAD_RESULT");
                    // A refused login gives no RESULT_CODE, the 530 reply shows in the
                    // description, and the file stays in place.
                    Assert.Null(refused.Element("RESULT_CODE"));
                    Assert.Contains("530", refused.Element("RESULT_DESC").Value);
                    Assert.True(File.Exists(Path.Combine(source, "c.txt")));
                }
                finally { server.Kill(); }
            }
        }

        [Fact]
        public void SsRequest_AnswersTheShipmentChangedInTheDialog()
        {
            // The dialog is held in a private field of the service, so reflection reads it to hook
            // its Shown event.
            var form = (Form)typeof(CalvoVel.LGX).GetField("FormSpecialServices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lgx.Service);
            EventHandler shown = null;
            // BeginInvoke queues the clicks on the form's thread to run after Shown returns, so
            // the dialog is fully up when Liftgate is selected, added with btnSelect and closed
            // with btnDone.
            shown = (s, e) => form.BeginInvoke((Action)(() =>
            {
                var list = form.Controls.OfType<ListView>().Single();
                list.Items.Cast<ListViewItem>().First(X => X.Text == "Liftgate").Selected = true;
                ((Button)form.Controls.Find("btnSelect", false).Single()).PerformClick();
                ((Button)form.Controls.Find("btnDone", false).Single()).PerformClick();
            }));
            // Removed again in finally, so later showings of the dialog are not driven
            // automatically.
            form.Shown += shown;
            try
            {
                // LIFTGATE goes in as N, and picking Liftgate in the dialog turns it to Y in the
                // answered shipment.
                var answer = lgx.Service.ProcessRequest(XElement.Parse("<SS_REQUEST><SHIPMENT><COMMON><LIFTGATE>N</LIFTGATE></COMMON></SHIPMENT></SS_REQUEST>"));
                Assert.Equal("Y", answer.Element("SHIPMENT").Element("COMMON").Element("LIFTGATE").Value);
            }
            finally { form.Shown -= shown; }
        }

        [Fact]
        public void ShipResult_LabelModThenPrintSavesTheModifiedLabels()
        {
            // Copied to a local because the LgxCommon helpers take it by ref.
            var lgxi = lgx.Service.LGXI;
            var services = "<SERVICES><CARRIER><ID>XLTL</ID><NAME>Example LTL</NAME><SERVICE><SOURCES><CS><ID>XLTL-STD</ID></CS></SOURCES>" +
                "<CARRIER_ELEMENTS><SERVICE_ID>LTL</SERVICE_ID></CARRIER_ELEMENTS></SERVICE></CARRIER></SERVICES>";
            // Registers a throwaway carrier XLTL with service XLTL-STD, which the request's
            // CS.XLTL-STD names.
            LGX.LgxCommon.LoadXmlResourceStream(ref lgxi, new MemoryStream(Encoding.UTF8.GetBytes(services)));
            var blank = new PdfSharp.Pdf.PdfDocument();
            // An 8.5 in page, 612 pt wide, which the 4X6 RESIZE must shrink.
            blank.AddPage().Width = PdfSharp.Drawing.XUnit.FromInch(8.5);
            var ms = new MemoryStream();
            blank.Save(ms);
            var request = XElement.Parse(@"<SHIPREQUEST><SHIPMENT><SERVICE>CS.XLTL-STD</SERVICE><COMMON><SHIPPER>S1</SHIPPER></COMMON></SHIPMENT>
                <PRINT_OPTIONS><LABELMODS type='PDF'><ELEMENTS><STRING><X>0.5</X><Y>1</Y><TEXT>Shipper {{//COMMON/SHIPPER}}</TEXT></STRING>
                <STRING><X>2</X><Y>2</Y><ALIGNMENT>Center</ALIGNMENT><TEXT>MMMM</TEXT></STRING></ELEMENTS>
                <RESIZE><SIZE>4X6</SIZE></RESIZE></LABELMODS></PRINT_OPTIONS></SHIPREQUEST>");
            // A ship result with master M1 and one package P1 whose label is the blank PDF.
            var response = XElement.Parse($@"<SHIPRESULT><SHIPMENT><COMMON><MASTER_TRACKING_NUMBER>M1</MASTER_TRACKING_NUMBER></COMMON><PACKAGES>
                <PACKAGE><TRACKING_NUMBER>P1</TRACKING_NUMBER><LABEL><DATA>{Convert.ToBase64String(ms.ToArray())}</DATA><IMAGETYPE>PDF</IMAGETYPE></LABEL></PACKAGE>
                </PACKAGES></SHIPMENT></SHIPRESULT>");
            // Print is private; the overload taking two XElements is chosen by its parameter
            // types.
            var print = typeof(CalvoVel.LGX).GetMethod("Print", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(XElement), typeof(XElement) }, null);
            var labelDir = lgxi.Config.Element("GLOBAL").Element("LABEL_DIR");
            try
            {
                // LabelMod rewrites the response in place, replacing the label DATA.
                LGX.LgxCommon.LabelMod(ref response, request);
                using (var label = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(Convert.FromBase64String(response.Descendants("DATA").Single().Value)), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                {
                    // 4 in x 72 = 288 pt, within 1 pt.
                    Assert.Equal(288, label.Pages[0].MediaBox.Width, 1);
                    Assert.NotNull(label.Pages[0].Resources.Elements.GetDictionary("/Font"));
                    // The second string moves 108 pt right of the first to X = 2 in, less half its width when centred.
                    var moves = PdfSharp.Pdf.Content.ContentReader.ReadContent(label.Pages[0]).OfType<PdfSharp.Pdf.Content.Objects.COperator>().Where(X => X.OpCode.Name == "Td").ToList();
                    // Uncentred, the offset would be 144 − 36 = 108 pt, so the 60 to 100 range
                    // allows half a width of 8 to 48 pt for the centred text.
                    Assert.InRange(double.Parse(moves[1].Operands[0].ToString(), System.Globalization.CultureInfo.InvariantCulture), 60, 100);
                }

                // With LABEL_DIR detached, Print has nowhere to send the label and answers with a
                // single error.
                labelDir.Remove();
                var unsaved = (System.Collections.Generic.List<XElement>)print.Invoke(lgx.Service, new object[] { request, response });
                Assert.Equal("No printer or save settings defined", unsaved.Single().Value);

                // Re-adding the same element restores the folder, and the saved name joins the
                // carrier ID, master and package tracking numbers.
                lgxi.Config.Element("GLOBAL").Add(labelDir);
                var saved = (System.Collections.Generic.List<XElement>)print.Invoke(lgx.Service, new object[] { request, response });
                Assert.Null(saved.FirstOrDefault(X => X.Name == "ERROR"));
                Assert.True(File.Exists(Path.Combine(labelDir.Value, "XLTL_M1-P1.pdf")));

                // The shipper's own AUTOPRINTLABELS, kept with its engine, outweighs the global one.
                lgxi.Config.Element("ENGINES").Add(XElement.Parse("<XLTL><SHIPPERS><SHIPPER><ID>S1</ID><AUTOPRINTLABELS>N</AUTOPRINTLABELS></SHIPPER></SHIPPERS></XLTL>"));
                // Counted before the call, so an unchanged count means nothing was saved.
                int files = Directory.GetFiles(labelDir.Value).Length;
                print.Invoke(lgx.Service, new object[] { request, response });
                Assert.Equal(files, Directory.GetFiles(labelDir.Value).Length);
            }
            finally
            {
                // Undoes each config change, because the fixture's LGXI is shared by the whole
                // collection; LABEL_DIR is re-added only while detached, as it stays when an
                // assert fails between removal and re-adding.
                lgxi.Config.Element("ENGINES").Elements("XLTL").Remove();
                if (labelDir.Parent == null) lgxi.Config.Element("GLOBAL").Add(labelDir);
                lgxi.Services.Elements("CARRIER").Where(X => X.Element("ID").Value == "XLTL").Remove();
            }
        }

        [Fact]
        public void Requests_WriteAndUploadOnlyInsideTheServiceFolders()
        {
            // A fresh temp folder outside the service's folders, unique to each run.
            string outside = Path.Combine(Path.GetTempPath(), "lgx-outside-" + Guid.NewGuid().ToString("N"));
            var saved = lgx.Service.ProcessRequest(XElement.Parse($@"<PRINTREQUEST><PRINT_SETTINGS><SAVE_DIR>{outside}</SAVE_DIR></PRINT_SETTINGS>
                <PRINT_DOCUMENT><ID>OUT1</ID><IMAGETYPE>ZPL</IMAGETYPE><DATA>{B64("^XA^XZ")}</DATA></PRINT_DOCUMENT></PRINTREQUEST>"));
            // Saving there is refused with a save error.
            Assert.StartsWith("Document save error:", saved.Element("ERROR").Element("MESSAGE").Value);

            var generic = lgx.Service.ProcessRequest(XElement.Parse($@"<PRINTREQUEST><GENERIC_LABEL><ID>{Path.Combine(outside, "GEN2")}</ID></GENERIC_LABEL>
                <SHIPMENT><COMMON><SHIPTO><COMPANY>Widget Co</COMPANY></SHIPTO></COMMON></SHIPMENT></PRINTREQUEST>"));
            // A GENERIC_LABEL whose ID is a path outside also errs, and the folder is never
            // created.
            Assert.NotNull(generic.Element("ERROR"));
            Assert.False(Directory.Exists(outside));

            // Now the folder exists and holds a file, so only its location can stop the upload.
            Directory.CreateDirectory(outside);
            File.WriteAllText(Path.Combine(outside, "a.txt"), "first");
            var upload = lgx.Service.ProcessRequest(XElement.Parse($@"<FTP_REQUEST><SERVER><HOST>127.0.0.1:1</HOST></SERVER>
                <FTP_UPLOAD><SOURCEDIR>{outside}</SOURCEDIR><DESTINATION>in/</DESTINATION></FTP_UPLOAD></FTP_REQUEST>"));
            // No upload is attempted, and the answer mentions outside.
            Assert.Empty(upload.Descendants("UPLOAD_RESULT"));
            Assert.Contains("outside", upload.ToString());
            Directory.Delete(outside, true);
        }

        /// <summary>
        /// Tries to connect up to 100 times, 100 ms apart (about 10 s); it returns on the first
        /// success and also returns silently after the last failure, leaving the request to fail.
        /// </summary>
        private static void WaitForPort(int Port)
        {
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        [Fact]
        public void LabelMod_DrawsARectangleAtItsInchPlaceAndSize()
        {
            var blank = new PdfSharp.Pdf.PdfDocument();
            // With no size given, PdfSharp's default page is A4, 842 pt tall.
            blank.AddPage();
            var ms = new MemoryStream();
            blank.Save(ms);
            var request = XElement.Parse("<SHIPREQUEST><PRINT_OPTIONS><LABELMODS type='PDF'><ELEMENTS><RECTANGLE><X>1</X><Y>2</Y><SIZE>2x0.5</SIZE></RECTANGLE></ELEMENTS></LABELMODS></PRINT_OPTIONS></SHIPREQUEST>");
            var response = XElement.Parse($"<SHIPRESULT><SHIPMENT><PACKAGES><PACKAGE><LABEL><DATA>{Convert.ToBase64String(ms.ToArray())}</DATA><IMAGETYPE>PDF</IMAGETYPE></LABEL></PACKAGE></PACKAGES></SHIPMENT></SHIPRESULT>");
            LGX.LgxCommon.LabelMod(ref response, request);
            using (var label = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(Convert.FromBase64String(response.Descendants("DATA").Single().Value)), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                // Single expects exactly one re operator; since PDF measures up from the bottom, y
                // = 842 − (2 + 0.5) x 72 = 662, x = 72, width 2 x 72 = 144, height 0.5 x 72 = 36.
                var rect = PdfSharp.Pdf.Content.ContentReader.ReadContent(label.Pages[0]).OfType<PdfSharp.Pdf.Content.Objects.COperator>().Single(X => X.OpCode.Name == "re");
                // 1 in from the left, its foot 2.5 in below the top of the 842 pt page, 2 in by 0.5 in.
                Assert.Equal(new[] { "72", "662", "144", "36" }, rect.Operands.Select(X => X.ToString()));
            }
        }
    }
}
