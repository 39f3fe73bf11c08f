/*
 * Tests TalvaTo helpers one by one, each on its own data. They cover INI access on a real
 * temporary file, placeholder templates, an XElement lookup, byte insertion into ZPL, the generic
 * label PDF read back with PdfSharp, and the special-services dialog driven through its buttons.
 * The class belongs to no collection, so it gets no fixture and does not use the shared service.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using TalvaTo;
using Xunit;

namespace Backend.Tests
{
    public class TalvaToTests
    {
        [Fact]
        public void Ini_ReadsWritesAndDefaultsOnARealFile()
        {
            // A GUID name gives each run its own file; the finally deletes it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            // The content has a comment line, spaces around "=", a quoted value and a blank line,
            // and Read must cope with each.
            File.WriteAllText(file, "; settings\n[Settings]\nLOG_DIR = C:\\Logs\nQuoted=\"a b\"\n\n[Engines]\nUPS=Y\n");
            try
            {
                // Section and key match regardless of case, and the spaces around the value are
                // dropped.
                Assert.Equal("C:\\Logs", Ini.Read(file, "settings", "log_dir", "x"));
                Assert.Equal("a b", Ini.Read(file, "Settings", "Quoted"));
                Assert.Equal("none", Ini.Read(file, "Settings", "MISSING", "none"));
                // The last argument limits the result: with 4 only three characters, C:\, come
                // back, so the size counts one place beyond the text.
                Assert.Equal("C:\\", Ini.Read(file, "Settings", "LOG_DIR", "", 4));

                // A missing key gets its default written and returned; LOG_LEVEL later shows up in
                // the key list.
                Assert.Equal("4", Ini.ReadAndInit(file, "Settings", "LOG_LEVEL", "4"));
                Assert.Equal("Y", Ini.ReadAndInit(file, "Engines", "UPS", "N"));
                // A null value deletes the key but keeps the section, so Engines is still listed
                // yet has no keys.
                Ini.Write(file, "Engines", "UPS", null);
                Ini.Write(file, "Shipper:1", "NAME", "ACME");

                // Sections come back in file order, with the new one added at the end.
                Assert.Equal(new[] { "Settings", "Engines", "Shipper:1" }, Ini.GetSections(file));
                Assert.Equal(new[] { "LOG_DIR", "Quoted", "LOG_LEVEL" }, Ini.GetKeys(file, "Settings"));
                Assert.Empty(Ini.GetKeys(file, "Engines"));
                Assert.Equal("ACME", Ini.Read(file, "SHIPPER:1", "name"));

                // A null key removes the whole section.
                Ini.Write(file, "Settings", null, null);
                Assert.Equal(new[] { "Engines", "Shipper:1" }, Ini.GetSections(file));
                // A missing file gives null, not an empty array.
                Assert.Null(Ini.GetSections(file + ".missing"));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void Template_FillsXPathPlaceholders()
        {
            var data = new XElement("PDF_ARGS", new XElement("PDFFILE", "/tmp/a.pdf"), new XElement("PRINTER", "Zebra"));
            // Spaces inside the braces are ignored, and an unknown name becomes empty, which is
            // why the expected text ends with a space.
            Assert.Equal("/t \"/tmp/a.pdf\" \"Zebra\" ", new Template().Process("/t \"{{PDFFILE}}\" \"{{ PRINTER }}\" {{MISSING}}", data));
        }

        [Fact]
        public void TryGetElementValue_ReadsAChildOrTheDefault()
        {
            var data = new XElement("PDF_ARGS", new XElement("PRINTER", "Zebra"));
            Assert.Equal("Zebra", data.TryGetElementValue("PRINTER"));
            Assert.Equal("1", data.TryGetElementValue("COPIES", "1"));
            // Without a default, a missing child gives null.
            Assert.Null(data.TryGetElementValue("COPIES"));
        }

        [Fact]
        public void RawData_InsertsZplAfterTheStartCommand()
        {
            byte[] zpl = Encoding.ASCII.GetBytes("^XA^FO50,50^FDHELLO^FS^XZ");
            int start = RawData.FindBytePattern(zpl, "^XA");
            // "^XA" is found at 0, so inserting at 3 puts ^PW812 right after it and the 25 bytes
            // grow to 31.
            byte[] result = RawData.InsertBytes(zpl, "^PW812", start + 3);
            // The last ^XZ is now at 28; inserting at that index puts ^PQ2 in front of it.
            int end = RawData.FindBytePatternLast(result, "^XZ");
            result = RawData.InsertBytes(result, "^PQ2", end);

            Assert.Equal("^XA^PW812^FO50,50^FDHELLO^FS^PQ2^XZ", Encoding.ASCII.GetString(result));
            // No match gives -1.
            Assert.Equal(-1, RawData.FindBytePattern(zpl, "^XB"));
        }

        [Fact]
        public void GenericShippingLabel_BuildsAOnePagePdfWithBarcode()
        {
            var shipment = XElement.Parse(@"<SHIPMENT><COMMON><SERVICE_DESC>GROUND</SERVICE_DESC>
                <SHIPFROM><COMPANY>Acme</COMPANY><ADDRESS1>1 Main St</ADDRESS1><CITY_STATE>Dayton OH</CITY_STATE><ZIP>45402</ZIP></SHIPFROM>
                <SHIPTO><COMPANY>Widget Co</COMPANY><ADDRESS1>9 Elm Rd</ADDRESS1><CITY_STATE>Toledo OH</CITY_STATE><ZIP>43604</ZIP></SHIPTO>
                </COMMON><PACKAGES><PACKAGE><WEIGHT>12</WEIGHT><TRACKING_NUMBER>1Z999AA10123456784</TRACKING_NUMBER>
                <REFERENCE><NAME>PO</NAME><VALUE>4711</VALUE></REFERENCE></PACKAGE></PACKAGES></SHIPMENT>");

            byte[] pdf = new Pdf.PdfSharp().GenericShippingLabel(shipment);

            using (var doc = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(pdf), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                Assert.Equal(1, doc.PageCount);
                var page = doc.Pages[0];
                // 288 by 432 points is 4 by 6 inches at 72 points per inch; the precision argument
                // compares to one decimal place.
                Assert.Equal(288, page.Width.Point, 1);
                Assert.Equal(432, page.Height.Point, 1);
                var xObjects = page.Resources.Elements.GetDictionary("/XObject");
                Assert.NotNull(xObjects);
                // One XObject is expected while TRACKING_NUMBER is present; once it is removed
                // below, the page has no XObject dictionary at all.
                Assert.Single(xObjects.Elements);
            }

            shipment.Descendants("TRACKING_NUMBER").Remove();
            using (var doc = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(new Pdf.PdfSharp().GenericShippingLabel(shipment)), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.Null(doc.Pages[0].Resources.Elements.GetDictionary("/XObject"));
        }

        [Fact]
        public void SpecialServicesForm_TogglesAServiceAndHandsBackTheShipment()
        {
            var form = Forms.CreateFormSpecialServices();
            form.Shipment = XElement.Parse("<SHIPMENT><COMMON><SATURDAY_DELIVERY>N</SATURDAY_DELIVERY></COMMON><PACKAGES><PACKAGE /><PACKAGE /></PACKAGES></SHIPMENT>");
            var window = (Form)form;
            // BeginInvoke queues the steps until the dialog's message loop is running; ShowDialog
            // below blocks the test until btnDone closes the form.
            window.Shown += (s, e) => window.BeginInvoke((Action)(() =>
            {
                // The list holds 11 rows: five shipment services and, for each of the two
                // packages, one separator and two services.
                var list = window.Controls.OfType<ListView>().Single();
                // Shipment services first, then per package a separator and its services.
                Assert.Equal(5 + 2 * 3, list.Items.Count);
                // Selecting a row and clicking btnSelect toggles that service, so Saturday
                // Delivery goes from N to Y.
                list.Items.Cast<ListViewItem>().First(X => X.Text == "Saturday Delivery").Selected = true;
                ((Button)window.Controls.Find("btnSelect", false).Single()).PerformClick();
                // Cleared so the next click acts on the hazardous row alone.
                list.SelectedItems.Clear();
                // Each package lists Hazardous Materials, so ElementAt(1) is the second package's
                // row.
                list.Items.Cast<ListViewItem>().Where(X => X.Text == "Hazardous Materials").ElementAt(1).Selected = true;
                ((Button)window.Controls.Find("btnSelect", false).Single()).PerformClick();
                ((Button)window.Controls.Find("btnDone", false).Single()).PerformClick();
            }));

            // btnDone closes with OK, and the edited shipment comes back through Shipment.
            Assert.Equal(DialogResult.OK, form.ShowDialog());
            Assert.Equal("Y", form.Shipment.Element("COMMON").Element("SATURDAY_DELIVERY").Value);
            // Only the chosen package gains HAZARDOUS; the first one stays without the element.
            Assert.Null(form.Shipment.Descendants("PACKAGE").First().Element("HAZARDOUS"));
            Assert.Equal("Y", form.Shipment.Descendants("PACKAGE").Last().Element("HAZARDOUS").Value);
        }
    }
}
