/*
 * Exercises the DHL carrier engine's Rate and Ship against the handler at lgx.Stub, checking
 * charges, the waybill, piece labels, the commercial invoice and the error messages passed back.
 * The constructor writes two shippers to DHL.ini that differ only in APIPASSWORD, registers the
 * one login the handler accepts, and points the engine's Test uri-host at the stub. The engine
 * lives in a static field, so this setup runs for the first test only. Request wraps the packages
 * in a fixed Toronto recipient with one invoice item, and lets a test add COMMON fields or drop
 * the recipient's phone.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>DHL behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class DhlTests
    {
        private readonly LgxServiceFixture lgx;
        /// <summary>
        /// Shared by every test instance in the class and built once, by the first constructor.
        /// </summary>
        private static LGX.Carriers.DHL engine;

        public DhlTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            if (engine != null) return;
            const string Shipper = "COMPANY=Acme Exports\nCONTACT=Dock Office\nPHONE=5135550100\nADDRESS1=1 Main St\nCITY=Cincinnati\nSTATE=OH\nZIP=45202\nCOUNTRY=US\nTEST=Y\nLABEL_TYPE=pdf\nACCOUNT=950000001\nAPIUSERNAME=dhl-user\n";
            File.WriteAllText(Path.Combine(lgx.Dir, "DHL.ini"),
                $"[SHIPPER:S1]\n{Shipper}APIPASSWORD=dhl-pass\n\n[SHIPPER:S2]\n{Shipper}APIPASSWORD=wrong-pass\n");
            lgx.Stub.Handler<CarrierStub.DhlHandler>().Accept("dhl-user:dhl-pass");
            var lgxi = lgx.Service.LGXI;
            engine = new LGX.Carriers.DHL(ref lgxi);
            // Redirects the host in the engine's Test settings to the stub's /mydhlapi/test path.
            engine.CarrierInfo.Settings["Test"]["uri-host"] = lgx.Stub.BaseUrl + "/mydhlapi/test";
        }

        /// <summary>
        /// Phone defaults to a recipient PHONE element; passing "" omits it, which the
        /// rejected-request test uses.
        /// </summary>
        private static XElement Request(string Name, string Shipper, string Packages, string Common = "", string Phone = "<PHONE>4165550100</PHONE>") => XElement.Parse($@"<{Name}><SHIPMENT>
            <SERVICE>CS.DHLP</SERVICE><COMMON><SHIPPER>{Shipper}</SHIPPER>{Common}
            <SHIPTO><COMPANY>Maple Imports</COMPANY><CONTACT>Receiving</CONTACT>{Phone}<ADDRESS1>200 Bay St</ADDRESS1><CITY>Toronto</CITY><STATE>ON</STATE><ZIP>M5J 2J2</ZIP><COUNTRY>CA</COUNTRY></SHIPTO>
            </COMMON><PACKAGES>{Packages}</PACKAGES>
            <ITEMS><ITEM><DESCRIPTION>Bearing</DESCRIPTION><QUANTITY>4</QUANTITY><UNIT_VALUE>12.50</UNIT_VALUE><ORIGIN_COUNTRY>US</ORIGIN_COUNTRY><HTS_CODE>8482.10</HTS_CODE><UNIT_WEIGHT>0.5</UNIT_WEIGHT></ITEM></ITEMS>
            </SHIPMENT></{Name}>");

        /// <summary>
        /// Two boxes, 10 lb at 12x12x12 and 4.2 lb at 10x8x6, shared by the Ship tests.
        /// </summary>
        private const string Boxes = "<PACKAGE><WEIGHT>10</WEIGHT><DIMENSIONS>12x12x12</DIMENSIONS></PACKAGE><PACKAGE><WEIGHT>4.2</WEIGHT><DIMENSIONS>10x8x6</DIMENSIONS></PACKAGE>";

        [Fact]
        public void Rate_AnswersTheChargesTheCarrierComputed()
        {
            var result = engine.Rate(Request("RATEREQUEST", "S1", "<PACKAGE><WEIGHT>10</WEIGHT><DIMENSIONS>12x12x12</DIMENSIONS></PACKAGE><PACKAGE><WEIGHT>4.2</WEIGHT></PACKAGE>",
                "<SIGNATURE_OPTION>REQUIRED</SIGNATURE_OPTION>")).Single();

            // Billable 12.5 lb (1728 in3 / 139) + 4.5 lb: 45 + 17 x 4.10, fuel 18.5 %, signature 5.50.
            var list = result.Element("COMMON").Element("RATES").Element("LIST");
            Assert.Equal(114.70m, (decimal)list.Element("BASE"));
            // 18.5 % of 114.70 is 21.2195, rounded to 21.22.
            Assert.Equal(21.22m, (decimal)list.Element("FUEL"));
            Assert.Equal(5.50m, (decimal)list.Element("SIGNATURE"));
            // 114.70 + 21.22 + 5.50 = 141.42.
            Assert.Equal(141.42m, (decimal)list.Element("TOTAL"));
            // BILLED_WEIGHT is the actual weight, 10 + 4.2, not the billable 17.
            Assert.Equal(14.2, (double)result.Element("COMMON").Element("BILLED_WEIGHT"));
            // An empty QUANTITY rates the package once.
            Assert.Equal(10, (double)engine.Rate(Request("RATEREQUEST", "S1", "<PACKAGE><WEIGHT>10</WEIGHT><QUANTITY /></PACKAGE>")).Single().Element("COMMON").Element("BILLED_WEIGHT"));

            var rejected = engine.Rate(Request("RATEREQUEST", "S1", "<PACKAGE><WEIGHT>0</WEIGHT></PACKAGE>")).Single();
            // The weight-0 package comes back with the carrier's schema message for that path,
            // unchanged.
            Assert.Equal("#/packages/0/weight: 0 is not higher or equal to 0.001", rejected.Element("MESSAGE").Value);
        }

        [Fact]
        public void Ship_AnswersWaybillPiecesChargesLabelsAndInvoice()
        {
            var shipment = engine.Ship(Request("SHIPREQUEST", "S1", Boxes, "<SHIPPER_REFERENCE>INV-1001</SHIPPER_REFERENCE><DESCRIPTION>Machine parts</DESCRIPTION>")).Single();

            var common = shipment.Element("COMMON");
            string waybill = common.Element("MASTER_TRACKING_NUMBER").Value;
            Assert.Matches("^[0-9]{10}$", waybill);
            // The same billable 17 lb as in Rate, since the 10x8x6 box (480 / 139, about 3.5 lb)
            // bills on its 4.5 lb weight. That gives 114.70 + 21.22 fuel, with no signature
            // charge.
            Assert.Equal(135.92m, (decimal)common.Element("RATES").Element("LIST").Element("TOTAL"));
            var packages = shipment.Element("PACKAGES").Elements("PACKAGE").ToList();
            Assert.Equal(2, packages.Count);
            // packages[1] is the second piece, whose label must read PIECE 2/2 with its own
            // tracking number.
            string piece = packages[1].Element("TRACKING_NUMBER").Value;
            string label = Encoding.ASCII.GetString(Convert.FromBase64String(packages[1].Element("LABEL").Element("DATA").Value));
            Assert.StartsWith("%PDF", label);
            Assert.Contains($"WAYBILL {waybill}", label);
            Assert.Contains($"PIECE 2/2 {piece}", label);
            // The invoice is built from SHIPPER_REFERENCE and the ITEMS line of the request.
            var invoice = common.Element("DOCUMENTS").Element("DOCUMENT");
            Assert.Equal("Commercial Invoice", invoice.Element("DESCRIPTION").Value);
            string pdf = Encoding.ASCII.GetString(Convert.FromBase64String(invoice.Element("DATA").Value));
            Assert.Contains("INVOICE INV-1001", pdf);
            Assert.Contains("4 EA Bearing @ 12.50 ORIGIN US HS 8482.10", pdf);

            // An empty QUANTITY ships the package once.
            Assert.Single(engine.Ship(Request("SHIPREQUEST", "S1", "<PACKAGE><WEIGHT>4</WEIGHT><DIMENSIONS>10x8x6</DIMENSIONS><QUANTITY /></PACKAGE>")).Single().Element("PACKAGES").Elements("PACKAGE"));
        }

        [Fact]
        public void Ship_BadCredentialsAnswerUnauthorized()
        {
            var result = engine.Ship(Request("SHIPREQUEST", "S2", Boxes)).Single();
            // S2's wrong password comes back as the carrier's rejection text in MESSAGE.
            Assert.Equal("Unauthorized: Invalid Credentials", result.Element("MESSAGE").Value);
        }

        [Fact]
        public void Ship_RejectedRequestAnswersEachProblem()
        {
            var result = engine.Ship(Request("SHIPREQUEST", "S1", "<PACKAGE><WEIGHT>10</WEIGHT></PACKAGE>", Phone: ""));
            // Each problem the carrier lists becomes its own answered element, followed by the
            // summary line, in that order.
            Assert.Equal(new[] { "customerDetails/receiverDetails/contactInformation: required key [phone] not found",
                "content/packages/0: required key [dimensions] not found", "Multiple problems found, see Additional Details" },
                result.Select(X => X.Element("MESSAGE").Value));
        }
    }
}
