/*
 * Exercises the Endicia carrier engine's Rate, Ship, Void, Close, Validate and BuyPostage against
 * the handler at lgx.Stub. It checks postage and fees, tracking formats, label contents, scan
 * forms, address normalisation and account status codes. The constructor writes three shippers to
 * Endicia.ini that share one address and account: E1 enables scan forms, E2 turns on the customs
 * prompt, and BAD has a pass phrase the handler refuses. It redirects the engine's Test uri-host
 * and the label-service URL setting to the stub, and keeps the engine in a static field so the
 * setup runs for the first test only. Request and ShipOne build shipments, and Text decodes a
 * document's base64 DATA as UTF-8.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Endicia behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class EndiciaTests
    {
        private readonly LgxServiceFixture lgx;
        /// <summary>
        /// Shared by every test instance in the class, since xUnit builds a new instance per test.
        /// </summary>
        private static LGX.Carriers.Endicia engine;

        public EndiciaTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            if (engine != null) return;
            const string shipper = "COMPANY=Acme Mail Order\nCONTACT=Shipping Desk\nPHONE=513-555-0100\nADDRESS1=1 Main St\nCITY=Cincinnati\nSTATE=OH\nZIP=45202\nCOUNTRY=US\nACCOUNT=2500101\nTEST=Y\n";
            File.WriteAllText(Path.Combine(lgx.Dir, "Endicia.ini"),
                $"[SHIPPER:E1]\n{shipper}PASSPHRASE=correct horse\nENABLE_SCAN_FORM=Y\n\n" +
                $"[SHIPPER:E2]\n{shipper}PASSPHRASE=correct horse\nENABLECUSTOMSPROMPT=Y\n\n" +
                $"[SHIPPER:BAD]\n{shipper}PASSPHRASE=battery staple\n");
            // The handler accepts account 2500101 with "correct horse", so E1 and E2 log in and
            // BAD is refused.
            lgx.Stub.Handler<CarrierStub.EndiciaHandler>().Accept("2500101:correct horse");
            var lgxi = lgx.Service.LGXI;
            engine = new LGX.Carriers.Endicia(ref lgxi);
            engine.CarrierInfo.Settings["Test"]["uri-host"] = lgx.Stub.BaseUrl;
            // Redirects the label-service URL through the setting's DefaultValue rather than
            // through its value.
            global::Endicia.Properties.Settings.Default.Properties["Endicia_AllServices_URL_Test"].DefaultValue = lgx.Stub.BaseUrl + "/LabelService/EwsLabelService.asmx";
        }

        /// <summary>
        /// STATE is lower case and ADDRESS1 says Road, so Validate's upper-cased, abbreviated
        /// answer differs visibly from the input.
        /// </summary>
        private const string Toledo = "<COMPANY>Widget Co</COMPANY><CONTACT>Receiving</CONTACT><ADDRESS1>9 Elm Road</ADDRESS1><CITY>Toledo</CITY><STATE>oh</STATE><ZIP>43604</ZIP><COUNTRY>US</COUNTRY>";

        /// <summary>
        /// Name is the root element and Service picks the USPS class; Common is inserted into
        /// COMMON ahead of SHIPTO.
        /// </summary>
        private static XElement Request(string Name, string Shipper, string Service, string ShipTo, string Packages, string Common = "") => XElement.Parse($@"<{Name}><SHIPMENT>
            <SERVICE>{Service}</SERVICE><COMMON><SHIPPER>{Shipper}</SHIPPER>{Common}<SHIPTO>{ShipTo}</SHIPTO></COMMON>
            <PACKAGES>{Packages}</PACKAGES></SHIPMENT></{Name}>");

        private static string Text(XElement Document) => Encoding.UTF8.GetString(Convert.FromBase64String(Document.Element("DATA").Value));

        /// <summary>
        /// Ships one 1 lb Priority Mail piece for E1 and returns its only tracking number, giving
        /// Void and Close a fresh piece.
        /// </summary>
        private static string ShipOne() =>
            engine.Ship(Request("SHIPREQUEST", "E1", "CS.USPSPM", Toledo, "<PACKAGE><WEIGHT>1</WEIGHT></PACKAGE>")).Single().Descendants("TRACKING_NUMBER").Single().Value;

        [Fact]
        public void Rate_AnswersPostageAndFeesByWeightZoneAndService()
        {
            var result = engine.Rate(Request("RATEREQUEST", "E1", "CS.USPSPM", Toledo,
                "<PACKAGE><WEIGHT>2.5</WEIGHT><DIMENSIONS>12x10x8</DIMENSIONS><VALUE>150</VALUE></PACKAGE>",
                "<SIGNATURE_OPTION>REQUIRED</SIGNATURE_OPTION><INSURED>Y</INSURED>")).Single();

            // 40 oz is 3 lb of Priority Mail in zone 1 (452 to 436): 8.00 + 2 x 0.95; signature 3.65, insurance 2 x 2.75.
            var actual = result.Element("COMMON").Element("RATES").Element("ACTUAL");
            Assert.Equal(9.90m, (decimal)actual.Element("BASE"));
            Assert.Equal(3.65m, (decimal)actual.Element("SIGNATURE"));
            Assert.Equal(5.50m, (decimal)actual.Element("INSURANCE"));
            // 9.90 + 3.65 + 5.50 = 19.05.
            Assert.Equal(19.05m, (decimal)actual.Element("TOTAL"));

            // Each package is priced by its own packaging: a 1 lb box 8.00, then a medium flat rate box 17.60.
            var mixed = engine.Rate(Request("RATEREQUEST", "E1", "CS.USPSPM", Toledo,
                "<PACKAGE><WEIGHT>1</WEIGHT><PACKAGING>BOX</PACKAGING></PACKAGE><PACKAGE><WEIGHT>1</WEIGHT><PACKAGING>MEDIUM_FLAT_RATE_BOX</PACKAGING></PACKAGE>")).Single();
            // Totals are compared per package, in request order.
            Assert.Equal(new[] { 8.00m, 17.60m }, mixed.Element("PACKAGES").Elements("PACKAGE").Select(P => (decimal)P.Element("RATES").Element("ACTUAL").Element("TOTAL")));

            // CURRENT_PACKAGE 1 quotes the first package alone; the second has no request.
            var first = engine.Rate(Request("RATEREQUEST", "E1", "CS.USPSPM", Toledo,
                "<CURRENT_PACKAGE>1</CURRENT_PACKAGE><PACKAGE><WEIGHT>1</WEIGHT><PACKAGING>BOX</PACKAGING></PACKAGE><PACKAGE><WEIGHT>1</WEIGHT><PACKAGING>MEDIUM_FLAT_RATE_BOX</PACKAGING></PACKAGE>")).Single();
            // Only the first package is quoted, so COMMON's total is that single box's 8.00.
            Assert.Equal(8.00m, (decimal)first.Element("COMMON").Element("RATES").Element("ACTUAL").Element("TOTAL"));

            // CURRENT_PACKAGE 2 quotes the second copy of a QUANTITY 2 package: one 1 lb box.
            var second = engine.Rate(Request("RATEREQUEST", "E1", "CS.USPSPM", Toledo,
                "<CURRENT_PACKAGE>2</CURRENT_PACKAGE><PACKAGE><QUANTITY>2</QUANTITY><WEIGHT>1</WEIGHT><PACKAGING>BOX</PACKAGING></PACKAGE>")).Single();
            // Only one PACKAGE comes back, although QUANTITY is 2.
            Assert.Equal(new[] { 8.00m }, second.Element("PACKAGES").Elements("PACKAGE").Select(P => (decimal)P.Element("RATES").Element("ACTUAL").Element("TOTAL")));
        }

        [Fact]
        public void Ship_IssuesTrackingNumbersAndLabelsInTheFormatAsked()
        {
            var shipment = engine.Ship(Request("SHIPREQUEST", "E1", "CS.USPSGA", Toledo,
                "<PACKAGE><QUANTITY>2</QUANTITY><WEIGHT>1</WEIGHT><PACKAGING>BOX</PACKAGING></PACKAGE>",
                "<PRINT_SETTINGS><LABEL_TYPE>ZPL</LABEL_TYPE></PRINT_SETTINGS>")).Single();

            var packages = shipment.Element("PACKAGES").Elements("PACKAGE").ToList();
            Assert.Equal(2, packages.Count);
            foreach (var package in packages)
            {
                string tracking = package.Element("TRACKING_NUMBER").Value;
                // Each piece gets its own 22-digit number beginning 94001.
                Assert.Matches("^94001[0-9]{17}$", tracking);
                Assert.Equal("ZPL", package.Element("LABEL").Element("IMAGETYPE").Value);
                string zpl = Text(package.Element("LABEL"));
                // ^XA opens a ZPL label, so DATA holds printer commands rather than a PDF.
                Assert.StartsWith("^XA", zpl);
                Assert.Contains("USPS TRACKING # " + tracking, zpl);
            }
            // The shipment total covers both pieces.
            Assert.Equal(10.40m, (decimal)shipment.Element("COMMON").Element("RATES").Element("ACTUAL").Element("TOTAL"));

            // Adult signature stays with insurance: 8.00 + adult signature 8.40 + insurance 2 x 2.75.
            var signed = engine.Ship(Request("SHIPREQUEST", "E1", "CS.USPSPM", Toledo, "<PACKAGE><WEIGHT>1</WEIGHT><VALUE>150</VALUE></PACKAGE>",
                "<SIGNATURE_OPTION>ADULT</SIGNATURE_OPTION><INSURED>Y</INSURED>")).Single().Element("COMMON").Element("RATES").Element("ACTUAL");
            Assert.Equal(8.40m, (decimal)signed.Element("ADULT_SIGNATURE"));
            // 8.00 + 8.40 + 5.50 = 21.90.
            Assert.Equal(21.90m, (decimal)signed.Element("TOTAL"));

            // So does a yes signature option: 8.00 + signature 3.65 + insurance 2 x 2.75.
            signed = engine.Ship(Request("SHIPREQUEST", "E1", "CS.USPSPM", Toledo, "<PACKAGE><WEIGHT>1</WEIGHT><VALUE>150</VALUE></PACKAGE>",
                "<SIGNATURE_OPTION>Y</SIGNATURE_OPTION><INSURED>Y</INSURED>")).Single().Element("COMMON").Element("RATES").Element("ACTUAL");
            Assert.Equal(3.65m, (decimal)signed.Element("SIGNATURE"));
            // 8.00 + 3.65 + 5.50 = 17.15, so the Y option prices as a plain signature.
            Assert.Equal(17.15m, (decimal)signed.Element("TOTAL"));

            // CURRENT_PACKAGE 2 ships the second copy of a QUANTITY 2 package alone.
            var second = engine.Ship(Request("SHIPREQUEST", "E1", "CS.USPSGA", Toledo,
                "<CURRENT_PACKAGE>2</CURRENT_PACKAGE><PACKAGE><QUANTITY>2</QUANTITY><WEIGHT>1</WEIGHT><PACKAGING>BOX</PACKAGING></PACKAGE>")).Single();
            // Only one piece is shipped, and it has its own tracking number.
            Assert.Matches("^94001[0-9]{17}$", second.Descendants("TRACKING_NUMBER").Single().Value);
        }

        [Fact]
        public void Ship_InternationalOpensTheCustomsDialogAndSendsWhatItHolds()
        {
            string shown = null;
            // Plays the user on a worker thread while Ship holds the test thread with the customs
            // dialog that E2's ENABLECUSTOMSPROMPT turns on.
            var user = Task.Run(() =>
            {
                CalvoVel.FormEndiciaCustoms form = null;
                // Polls every 50 ms, at most 600 times (30 s), for the customs form to become
                // visible.
                for (int i = 0; i < 600 && form == null; i++)
                {
                    Thread.Sleep(50);
                    // OpenForms can change while this thread enumerates it, which throws
                    // InvalidOperationException; the loop simply tries again.
                    try { form = Application.OpenForms.OfType<CalvoVel.FormEndiciaCustoms>().FirstOrDefault(F => F.Visible); } catch (InvalidOperationException) { }
                }
                // Invoke runs the reads and edits on the form's UI thread.
                form.Invoke((Action)(() =>
                {
                    // Captures what the dialog opened with before changing it.
                    shown = $"{form.WindowTitle}|{form.ContentsType}|{string.Join(",", form.Contents.Rows[0].ItemArray)}";
                    form.Contents.Rows[0]["Value"] = "40";
                    form.ContentsType = "Gift";
                    form.Signer = "Jane Doe";
                    // Accepting hands the edited value, contents type and signer to Ship, as the
                    // label checks below show.
                    form.AcceptButton.PerformClick();
                }));
            });
            var shipment = engine.Ship(Request("SHIPREQUEST", "E2", "CS.USPSPMI",
                "<COMPANY>Maple Goods</COMPANY><CONTACT>Ann Lee</CONTACT><ADDRESS1>200 Bay St</ADDRESS1><CITY>Toronto</CITY><STATE>ON</STATE><ZIP>M5J 2J5</ZIP><COUNTRY>CA</COUNTRY>",
                "<PACKAGE><WEIGHT>1.5</WEIGHT><ITEM><DESCRIPTION>Wool scarf</DESCRIPTION><QUANTITY>2</QUANTITY><UNIT_WEIGHT>0.5</UNIT_WEIGHT><HTS_CODE>6117.10</HTS_CODE></ITEM></PACKAGE>",
                "<CUSTOMS_CONTENTS_TYPE>Merchandise</CUSTOMS_CONTENTS_TYPE>")).Single();
            // Waits for the simulated user, so an exception thrown on that thread surfaces here.
            user.Wait();

            // The row holds quantity, description, weight 16.0 oz (2 x 0.5 lb), value 0, origin US
            // and the HTS code.
            Assert.Equal("Customs Info: Package 1|Merchandise|2,Wool scarf,16.0,0,US,6117.10", shown);
            var package = shipment.Element("PACKAGES").Element("PACKAGE");
            Assert.Matches("^CP[0-9]{9}US$", package.Element("TRACKING_NUMBER").Value);
            string label = Text(package.Element("LABEL"));
            Assert.StartsWith("%PDF", label);
            // The label carries the edited values (Gift, $40 and the signer), not what the request
            // sent.
            Assert.Contains("CUSTOMS DECLARATION CN22 - Gift", label);
            Assert.Contains("2 x Wool scarf 16.0 oz $40 US 6117.10", label);
            Assert.Contains("SIGNED Jane Doe", label);

            // A letter goes without customs, and its label is answered.
            var letter = engine.Ship(Request("SHIPREQUEST", "E1", "CS.USPSFCPIS",
                "<COMPANY>Maple Goods</COMPANY><CONTACT>Ann Lee</CONTACT><ADDRESS1>200 Bay St</ADDRESS1><CITY>Toronto</CITY><STATE>ON</STATE><ZIP>M5J 2J5</ZIP><COUNTRY>CA</COUNTRY>",
                "<PACKAGE><WEIGHT>0.1</WEIGHT><PACKAGING>LETTER</PACKAGING></PACKAGE>")).Single().Element("PACKAGES").Element("PACKAGE");
            // E1 has no customs prompt, so no dialog opens for this shipment.
            Assert.Matches("^LX[0-9]{9}US$", letter.Element("TRACKING_NUMBER").Value);
            // 0.1 lb is 1.6 oz.
            Assert.Contains("1.6 OZ Letter POSTAGE", Text(letter.Element("LABEL")));
        }

        [Fact]
        public void Void_RefundsAPieceItIssuedOnceAndDeniesItThen()
        {
            // The request names the one piece ShipOne has just shipped.
            var request = XElement.Parse($"<VOIDREQUEST><SHIPMENT><SERVICE>CS.USPSPM</SERVICE><COMMON><SHIPPER>E1</SHIPPER></COMMON><PACKAGES><PACKAGE><TRACKING_NUMBER>{ShipOne()}</TRACKING_NUMBER></PACKAGE></PACKAGES></SHIPMENT></VOIDREQUEST>");

            // The first void of that piece is approved.
            Assert.Equal("Approved", engine.Void(request).Single(X => X.Name == "VOID_RESULT").Value);
            // Voiding the same piece again is denied.
            Assert.Equal("Denied", engine.Void(request).Single(X => X.Name == "VOID_RESULT").Value);
        }

        [Fact]
        public void Close_AnswersTheScanFormOfTheShippedPieces()
        {
            string tracking = ShipOne();
            // E1 has ENABLE_SCAN_FORM=Y, and the scan form is requested for the one tracking
            // number.
            var result = engine.Close(XElement.Parse($"<CLOSEREQUEST><SERVICE>CS.USPSPM</SERVICE><SHIPPER>E1</SHIPPER><TRACKING_NUMBER>{tracking}</TRACKING_NUMBER></CLOSEREQUEST>"));

            string submission = result.Single(X => X.Name == "MANIFEST_NUMBER").Value;
            var document = result.Single(X => X.Name == "MANIFEST").Element("DOCUMENT");
            // The manifest document's ID is the submission number.
            Assert.Equal(submission, document.Element("ID").Value);
            string form = Text(document);
            Assert.StartsWith("%PDF", form);
            Assert.Contains($"SUBMISSION {submission}", form);
            // The 1 lb Priority Mail piece is listed with its 8.00 postage.
            Assert.Contains($"{tracking} Priority $8.00", form);
        }

        [Fact]
        public void Validate_NormalisesACompleteAddressAndRejectsAnIncompleteOne()
        {
            // Collects the children of the answer's Address element into a dictionary keyed by
            // local name, ignoring any namespace.
            var address = engine.Validate(Request("VALIDATEREQUEST", "E1", "CS.USPSPM", Toledo, "")).Single().Descendants().Where(X => X.Parent.Name.LocalName == "Address").ToDictionary(X => X.Name.LocalName, X => X.Value);
            // "9 Elm Road" comes back upper-cased with Road abbreviated to RD.
            Assert.Equal("9 ELM RD", address["Address1"]);
            Assert.Equal("OH", address["State"]);
            // The 5-digit ZIP comes back with a 4-digit add-on.
            Assert.Matches("^43604-[0-9]{4}$", address["PostalCode"]);

            // The same address without CITY.
            var rejected = engine.Validate(Request("VALIDATEREQUEST", "E1", "CS.USPSPM", Toledo.Replace("<CITY>Toledo</CITY>", ""), "")).Single();
            // Status and ErrorMessage are matched by local name, so any namespace on them does not
            // matter.
            Assert.Equal("1006", rejected.Elements().Single(X => X.Name.LocalName == "Status").Value);
            Assert.StartsWith("Address incomplete: City missing.", rejected.Elements().Single(X => X.Name.LocalName == "ErrorMessage").Value);
        }

        [Fact]
        public void BuyPostage_RaisesTheBalanceAndABadPassPhraseGetsItsStatus()
        {
            // Two purchases in a row: the second answer's balance must be the first's plus the
            // 10.00 bought.
            var first = engine.BuyPostage(XElement.Parse("<BUYPOSTAGE><SHIPPER>E1</SHIPPER><PURCHASE_AMOUNT>25.00</PURCHASE_AMOUNT></BUYPOSTAGE>"));
            var second = engine.BuyPostage(XElement.Parse("<BUYPOSTAGE><SHIPPER>E1</SHIPPER><PURCHASE_AMOUNT>10.00</PURCHASE_AMOUNT></BUYPOSTAGE>"));
            Assert.Equal("10.00", second.Single(X => X.Name == "PURCHASE_AMOUNT").Value);
            Assert.Equal((decimal)first.Single(X => X.Name == "POSTAGE_BALANCE") + 10m, (decimal)second.Single(X => X.Name == "POSTAGE_BALANCE"));

            // BAD's pass phrase is refused, and the answer carries code 1001 with the carrier's
            // message.
            var refused = engine.BuyPostage(XElement.Parse("<BUYPOSTAGE><SHIPPER>BAD</SHIPPER><PURCHASE_AMOUNT>25.00</PURCHASE_AMOUNT></BUYPOSTAGE>")).Single();
            Assert.Equal("1001", refused.Element("CODE").Value);
            Assert.StartsWith("The AccountID or PassPhrase is not valid.", refused.Element("MESSAGE").Value);
        }
    }
}
