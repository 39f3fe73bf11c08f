/*
 * Exercises the ATS Healthcare carrier engine's Rate, Ship, Void and Close against the HTTP
 * handler at lgx.Stub, and checks the XML each one answers. The constructor writes shipper A1 to
 * ATSH.ini in the fixture directory, registers the logins the handler accepts and points the
 * web-service setting at the stub. It then builds one engine, which the static field keeps for
 * every test in the class. Request wraps each shipment around a fixed Ottawa recipient. Ship gives
 * Void and Close a fresh master tracking number, so neither depends on another test's shipment.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>ATS Healthcare behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class AtsHealthcareTests
    {
        private readonly LgxServiceFixture lgx;
        /// <summary>
        /// Static, so the engine with its ini and settings is built once and shared by each
        /// instance xUnit creates per test.
        /// </summary>
        private static LGX.Carriers.ATSHealthcare engine;

        public AtsHealthcareTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            // Later instances reuse the engine; the first one already wrote the ini and registered
            // the handler logins.
            if (engine != null) return;
            // TAX-ON=13 is the 13 % the rates below are quoted with, and ENABLE4X6LABEL=Y goes
            // with the 4x6 page the Ship test checks.
            File.WriteAllText(Path.Combine(lgx.Dir, "ATSH.ini"),
                "[SHIPPER:A1]\nACCOUNT=300400\nUSERNAME=pharma\nPASSWORD=pharma-pw\nCOMPANY=Lakeshore Pharmacy\nCONTACT=Dispensary\nPHONE=4165550199\n" +
                "ADDRESS1=200 Bay St\nCITY=Toronto\nSTATE=ON\nZIP=M5J2J2\nCOUNTRY=CA\nTAX-ON=13\nENABLE4X6LABEL=Y\nTEST=Y\n");
            var settings = LGX.ATSH.Properties.Settings.Default;
            // Rate, Ship and Void log in with the test login of the settings, Close with the shipper's own.
            lgx.Stub.Handler<CarrierStub.AtsHandler>().Accept($"300400:{settings.API_Username_Test}:{settings.API_Password_Test}").Accept("300400:pharma:pharma-pw");
            // Points the ATS web-service endpoint at the stub's /ats/ATS.asmx path; this is set
            // before the engine is constructed.
            settings["LGX_ATSH_AtsWebService_ATS"] = lgx.Stub.BaseUrl + "/ats/ATS.asmx";
            var lgxi = lgx.Service.LGXI;
            engine = new LGX.Carriers.ATSHealthcare(lgxi);
        }

        /// <summary>
        /// Name becomes the root element (RATEREQUEST or SHIPREQUEST) and Packages is inserted raw.
        /// Passing Zip as "" leaves ZIP empty, which the Rate test expects to come back as ERROR.
        /// </summary>
        private static XElement Request(string Name, string Packages, string Zip = "K1P5G4") => XElement.Parse($@"<{Name}><SHIPMENT>
            <SERVICE>CS.ATSREG</SERVICE><COMMON><SHIPPER>A1</SHIPPER><REFERENCE1>RX-1001</REFERENCE1>
            <SHIPTO><COMPANY>Ottawa General Clinic</COMPANY><CONTACT>Pharmacy</CONTACT><ADDRESS1>501 Smyth Rd</ADDRESS1><CITY>Ottawa</CITY><STATE>ON</STATE><ZIP>{Zip}</ZIP><COUNTRY>CA</COUNTRY></SHIPTO>
            </COMMON><PACKAGES>{Packages}</PACKAGES></SHIPMENT></{Name}>");

        /// <summary>
        /// Two pieces of 2.5 lb, 5 lb in all: the weight behind the Ship charge and the manifest
        /// line "2 PCS  5 LB".
        /// </summary>
        private const string Boxes = "<PACKAGE><QUANTITY>2</QUANTITY><WEIGHT>2.5</WEIGHT><DIMENSIONS>10x8x6</DIMENSIONS></PACKAGE>";

        /// <summary>
        /// Ships Boxes and keeps only the master tracking number.
        /// </summary>
        private static string Ship() => engine.Ship(Request("SHIPREQUEST", Boxes)).Single().Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;

        [Fact]
        public void Rate_AnswersTheChargeWithTheProvincesTaxBackedOut()
        {
            var result = engine.Rate(Request("RATEREQUEST", "<PACKAGE><QUANTITY>2</QUANTITY><WEIGHT>5</WEIGHT><VALUE>100</VALUE></PACKAGE>")).Single();

            // Regular: 12.50 + 10 lb x 0.40 + 0.5 % of 200 declared = 17.50, quoted with 13 % HST.
            var actual = result.Element("COMMON").Element("RATES").Element("ACTUAL");
            // 17.50 x 1.13 = 19.775, rounded to 19.78; TAX_TOTAL is the 2.28 difference.
            Assert.Equal(19.78m, (decimal)actual.Element("TOTAL"));
            Assert.Equal(2.28m, (decimal)actual.Element("TAX_TOTAL"));
            Assert.Equal(17.50m, (decimal)actual.Element("BASE"));
            // An empty QUANTITY is one piece: 12.50 + 5 x 0.40 + 0.5 % of 100 = 15.00.
            Assert.Equal(15.00m, (decimal)engine.Rate(Request("RATEREQUEST", "<PACKAGE><QUANTITY /><WEIGHT>5</WEIGHT><VALUE>100</VALUE></PACKAGE>")).Single().Element("COMMON").Element("RATES").Element("ACTUAL").Element("BASE"));

            // With ZIP left empty, the answer's root element is named ERROR instead of being a
            // rated shipment.
            Assert.Equal("ERROR", engine.Rate(Request("RATEREQUEST", Boxes, Zip: "")).Single().Name.LocalName);
        }

        [Fact]
        public void Ship_AnswersTrackingChargesAndTheLabelRedrawnOn4x6()
        {
            var shipment = engine.Ship(Request("SHIPREQUEST", Boxes)).Single();

            string tracking = shipment.Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;
            Assert.Matches("^ATS[0-9]{7}$", tracking);
            // 5 lb Regular: 12.50 + 5 x 0.40 = 14.50, quoted with 13 % HST as 16.39.
            Assert.Equal(16.39m, (decimal)shipment.Element("COMMON").Element("RATES").Element("ACTUAL").Element("TOTAL"));
            var packages = shipment.Element("PACKAGES").Elements("PACKAGE").ToList();
            // Each piece of the QUANTITY 2 package gets the master number with "-1" and "-2"
            // appended, in order.
            Assert.Equal(new[] { tracking + "-1", tracking + "-2" }, packages.Select(P => P.Element("TRACKING_NUMBER").Value));
            // The first package's ID holds the master number itself.
            Assert.Equal(tracking, packages[0].Element("ID").Value);

            // The carrier's 4x4 inch label comes back as a 4x6 inch page with the logo and sender.
            byte[] label = Convert.FromBase64String(packages[0].Element("LABEL").Element("DATA").Value);
            var pdf = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(label), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
            Assert.Equal(1, pdf.PageCount);
            // 288 x 432 points is 4 x 6 inches at 72 points per inch; the last argument compares
            // to one decimal place.
            Assert.Equal(288, pdf.Pages[0].Width.Point, 1);
            Assert.Equal(432, pdf.Pages[0].Height.Point, 1);

            // An empty QUANTITY ships one piece.
            Assert.Single(engine.Ship(Request("SHIPREQUEST", "<PACKAGE><QUANTITY /><WEIGHT>5</WEIGHT></PACKAGE>")).Single().Element("PACKAGES").Elements("PACKAGE"));
        }

        [Fact]
        public void Void_VoidsAKnownShipmentAndAnswersTheCarriersErrorForAnUnknownOne()
        {
            XElement VoidRequest(string Tracking) => XElement.Parse($"<VOIDREQUEST><SERVICE>CS.ATSREG</SERVICE><SHIPPER>A1</SHIPPER><MASTER_TRACKING_NUMBER>{Tracking}</MASTER_TRACKING_NUMBER></VOIDREQUEST>");
            string tracking = Ship();

            // A successful void answers no elements at all.
            Assert.Empty(engine.Void(VoidRequest(tracking)));

            // Voiding the same number again gets the carrier's not-found reply, passed through
            // with its code 100.
            var error = engine.Void(VoidRequest(tracking)).Single();
            Assert.Equal($"Shipment {tracking} not found.", error.Element("MESSAGE").Value);
            Assert.Equal("100", error.Element("CODE").Value);
        }

        [Fact]
        public void Close_ManifestsTheShipmentsAndAnswersTheManifestPdf()
        {
            string tracking = Ship();

            var result = engine.Close(XElement.Parse($"<CLOSEREQUEST><SERVICE>CS.ATSREG</SERVICE><SHIPPER>A1</SHIPPER><MASTER_TRACKING_NUMBER>{tracking}</MASTER_TRACKING_NUMBER></CLOSEREQUEST>"));

            // Close answers a flat sequence holding one MANIFEST_NUMBER and the MANIFEST elements,
            // which are found by name.
            string manifest = result.Single(X => X.Name == "MANIFEST_NUMBER").Value;
            Assert.Matches("^M[0-9]+$", manifest);
            var documents = result.Where(X => X.Name == "MANIFEST").ToList();
            // The manifest PDF is decoded as ASCII so its text can be searched directly.
            string pdf = Encoding.ASCII.GetString(Convert.FromBase64String(documents[0].Element("DOCUMENT").Element("DATA").Value));
            Assert.Contains($"ATS HEALTHCARE MANIFEST {manifest}", pdf);
            Assert.Contains(tracking + "  2 PCS  5 LB  Ottawa General Clinic Ottawa", pdf);
            // The second MANIFEST carries no document, only the stub URL of the same manifest's
            // PDF.
            Assert.Equal($"{lgx.Stub.BaseUrl}/ats/manifest/{manifest}.pdf", documents[1].Element("DATA").Value);
        }
    }
}
