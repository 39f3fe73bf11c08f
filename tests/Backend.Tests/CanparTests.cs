/*
 * Runs the Canpar engine against the fixture's stub carrier service and checks the XML answers for
 * rate, ship, void, close and a refused login. Only the first test instance does the setup. It
 * writes CANPAR.ini, tells both stub handlers which credentials to accept, points the Canpar
 * test-mode URL settings at the stub and builds the engine. Every later instance reuses that
 * static engine and file. Request builds each call's XML, and Ship wraps it for tests that only
 * need a fresh shipment id.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Canpar behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class CanparTests
    {
        private readonly LgxServiceFixture lgx;
        /// <summary>
        /// Static because xUnit makes a new instance for each test, while the engine is meant to be
        /// built once and shared by all of them.
        /// </summary>
        private static MIRITIA.Canpar engine;

        public CanparTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            // The file, the stub credentials and the URL settings were already set by the first
            // instance, so later instances only keep the fixture.
            if (engine != null) return;
            // Both shippers share this block and differ only in APIPASSWORD: S1 gets the pair the
            // stub accepts, and S2 gets a wrong one for the bad-login test.
            const string shipper = "ACCOUNT=42035247\nAPIUSERNAME=canpar-user\nCOMPANY=Acme Parts\nCONTACT=Dock Office\nPHONE=416-555-0100\n" +
                "ADDRESS1=100 King St W\nCITY=Toronto\nSTATE=ON\nZIP=M5X 1A9\nCOUNTRY=CA\nTEST=Y\n";
            File.WriteAllText(Path.Combine(lgx.Dir, "CANPAR.ini"),
                $"[SHIPPER:S1]\n{shipper}APIPASSWORD=canpar-pass\n\n[SHIPPER:S2]\n{shipper}APIPASSWORD=wrong-pass\n");
            // Rating and shipping reach two different stub handlers, so each must be told the
            // accepted user:password pair.
            lgx.Stub.Handler<CarrierStub.CanparRatingHandler>().Accept("canpar-user:canpar-pass");
            lgx.Stub.Handler<CarrierStub.CanparBusinessHandler>().Accept("canpar-user:canpar-pass");
            // The test-mode URL settings are rewritten so that rating and shipping calls land on
            // the stub's paths instead of their defaults.
            var urls = global::Canpar.Properties.Settings.Default.Properties;
            urls["Canpar_RateService_URL_Test"].DefaultValue = lgx.Stub.BaseUrl + "/canshipws/services/CanparRatingService";
            urls["Canpar_ShipService_URL_Test"].DefaultValue = lgx.Stub.BaseUrl + "/canshipws/services/CanshipBusinessService";
            // Copied to a local because a property can't be passed by ref.
            var lgxi = lgx.Service.LGXI;
            engine = new MIRITIA.Canpar(ref lgxi);
        }

        /// <summary>
        /// Builds a request under the given root name: one 10 lb 12X10X8 package from the named
        /// shipper to Montreal. More is inserted last inside SHIPMENT, which is how the label test
        /// adds PRINT_SETTINGS.
        /// </summary>
        private static XElement Request(string Name, string Shipper = "S1", string More = "") => XElement.Parse($@"<{Name}><SHIPMENT>
            <SERVICE>CS.CANPAR_GROUND</SERVICE><COMMON><SHIPPER>{Shipper}</SHIPPER>
            <SHIPTO><COMPANY>Widget Co</COMPANY><CONTACT>Receiving</CONTACT><ADDRESS1>1000 Rue Sherbrooke O</ADDRESS1><CITY>Montreal</CITY><STATE>QC</STATE><ZIP>H3B 1A1</ZIP><COUNTRY>CA</COUNTRY></SHIPTO>
            </COMMON><PACKAGES><PACKAGE><WEIGHT>10</WEIGHT><DIMENSIONS>12X10X8</DIMENSIONS></PACKAGE></PACKAGES>{More}</SHIPMENT></{Name}>");

        /// <summary>
        /// Ships the default request and returns its master tracking number. Single throws if the
        /// engine answers anything but exactly one element, such as an error list.
        /// </summary>
        private static string Ship(string More = "") =>
            engine.Ship(Request("SHIPREQUEST", More: More)).Single().Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;

        [Fact]
        public void Rate_AnswersTheChargesTheCarrierComputed()
        {
            var actual = engine.Rate(Request("RATEREQUEST")).Single().Element("COMMON").Element("RATES").Element("ACTUAL");

            // 10 lb Toronto to Montreal (band 2): (7.50 + 10 x 0.85) x 1.15 = 18.40, fuel 20 %,
            // GST 5 % and QST 9.975 % of 22.08.
            Assert.Equal(18.40m, (decimal)actual.Element("BASE"));
            // Fuel is 20 % of 18.40 = 3.68, so the taxed sum is 22.08. GST is 1.104, kept as 1.10,
            // and QST is 2.20248, kept as 2.20, together 3.30. The total is 22.08 + 3.30 = 25.38.
            Assert.Equal(3.68m, (decimal)actual.Element("FUEL"));
            Assert.Equal(1.10m, (decimal)actual.Element("GST_TAX"));
            Assert.Equal(2.20m, (decimal)actual.Element("QST_TAX"));
            Assert.Equal(3.30m, (decimal)actual.Element("TAX_TOTAL"));
            Assert.Equal(25.38m, (decimal)actual.Element("TOTAL"));
            Assert.Equal(0m, (decimal)actual.Element("EXTRA_CARE"));
        }

        [Fact]
        public void Ship_AnswersTheShipmentIdBarcodesAndZplLabels()
        {
            var shipment = engine.Ship(Request("SHIPREQUEST", More: "<PRINT_SETTINGS><LABEL_TYPE>ZPL</LABEL_TYPE></PRINT_SETTINGS>")).Single();

            Assert.Matches("^4[0-9]{7}$", shipment.Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value);
            var package = shipment.Element("PACKAGES").Element("PACKAGE");
            string barcode = package.Element("TRACKING_NUMBER").Value;
            // The barcode puts the ACCOUNT from CANPAR.ini between a leading D and a ten-digit
            // run, and ends in 001.
            Assert.Matches("^D42035247[0-9]{10}001$", barcode);
            Assert.Equal("ZPL", package.Element("LABEL").Element("IMAGETYPE").Value);
            string zpl = Encoding.ASCII.GetString(Convert.FromBase64String(package.Element("LABEL").Element("DATA").Value));
            Assert.StartsWith("^XA", zpl);
            Assert.Contains("^FD" + barcode, zpl);
            Assert.Contains("Montreal QC H3B1A1", zpl);
        }

        [Fact]
        public void Void_RemovesTheShipment()
        {
            string id = Ship();

            Assert.Empty(engine.Void(XElement.Parse($"<VOIDREQUEST><SERVICE>CS.CANPAR_GROUND</SERVICE><SHIPPER>S1</SHIPPER><MASTER_TRACKING_NUMBER>{id}</MASTER_TRACKING_NUMBER></VOIDREQUEST>")));
        }

        [Fact]
        public void Void_AnUnknownIdAnswersTheCarrierError()
        {
            var result = engine.Void(XElement.Parse("<VOIDREQUEST><SERVICE>CS.CANPAR_GROUND</SERVICE><SHIPPER>S1</SHIPPER><MASTER_TRACKING_NUMBER>123</MASTER_TRACKING_NUMBER></VOIDREQUEST>"));

            Assert.Equal("Shipment 123 not found.", result.Single().Element("MESSAGE").Value);
        }

        [Fact]
        public void Close_AnswersTheManifestOfTheDaysShipments()
        {
            // Shipping first means the manifest holds at least this shipment. Because the engine
            // is shared, it may also list shipments from other tests, so the check below uses
            // Contains.
            string id = Ship();

            var result = engine.Close(XElement.Parse("<CLOSEREQUEST><SERVICE>CS.CANPAR_GROUND</SERVICE><SHIPPER>S1</SHIPPER></CLOSEREQUEST>"));

            Assert.Equal("CANPAR", result[0].Value);
            var document = result.Single(X => X.Name == "MANIFEST").Element("DOCUMENT");
            Assert.Equal(result.Single(X => X.Name == "MANIFEST_NUMBER").Value, document.Element("ID").Value);
            string pdf = Encoding.ASCII.GetString(Convert.FromBase64String(document.Element("DATA").Value));
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains($"SHIPMENT {id}  Ground  Widget Co, Montreal QC", pdf);
        }

        [Fact]
        public void Ship_ABadLoginAnswersTheServiceErrorList()
        {
            // S2 sends wrong-pass, and the answer is a single MESSAGE element instead of a
            // shipment.
            var result = engine.Ship(Request("SHIPREQUEST", "S2"));

            Assert.Equal("Invalid user id or password.", result.Single().Element("MESSAGE").Value);
        }
    }
}
