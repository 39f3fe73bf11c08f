/*
 * Drives the LGX.Carriers.GLS engine against the shared fixture's carrier stub. The constructor
 * writes GLS.ini with four shipper sections, tells the stub which username:password pairs to
 * accept, builds the engine from the service's LGXI and points its test host at the stub. Each
 * test builds XML with Request and checks rate, ship, void and token answers, including worked
 * charge figures. The engine is static, so its configuration and any kept tokens carry over from
 * test to test. The [Collection] attribute shares the fixture with the other classes in that
 * collection, and xUnit does not run them in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>GLS behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class GlsTests
    {
        /// <summary>
        /// The fixture supplies the working directory (Dir), the running service (Service) and the
        /// stub carrier server (Stub).
        /// </summary>
        private readonly LgxServiceFixture lgx;
        /// <summary>
        /// Static, so one engine serves every test; xUnit creates a new GlsTests instance for each
        /// test.
        /// </summary>
        private static LGX.Carriers.GLS engine;

        public GlsTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            // Only the first instance writes GLS.ini and builds the engine; later instances reuse
            // it, along with any token an earlier test stored.
            if (engine != null) return;
            // Address lines that every shipper section below appends after its own account and
            // credentials.
            const string address = "CONTACT=Dock Office\nPHONE=2135550100\nADDRESS1=1 Main St\nCITY=Los Angeles\nSTATE=CA\nZIP=90001\nCOUNTRY=US\nAPITEST=Y\n";
            // G1 and G2 use a pair the stub accepts, and G2 adds LABEL_TYPE=ZPL. G3 has its own
            // accepted pair for the token test, and BAD has a password the stub refuses.
            File.WriteAllText(Path.Combine(lgx.Dir, "GLS.ini"),
                "[SHIPPER:G1]\nACCOUNT=10001\nUSERNAME=gls-user\nPASSWORD=gls-pass\nCOMPANY=Acme Parts\n" + address + "\n" +
                "[SHIPPER:G2]\nACCOUNT=10002\nUSERNAME=gls-user\nPASSWORD=gls-pass\nCOMPANY=Acme Labels\nLABEL_TYPE=ZPL\n" + address + "\n" +
                "[SHIPPER:G3]\nACCOUNT=10003\nUSERNAME=gls-renew\nPASSWORD=renew-pass\nCOMPANY=Acme Tokens\n" + address + "\n" +
                "[SHIPPER:BAD]\nACCOUNT=10004\nUSERNAME=gls-user\nPASSWORD=wrong\nCOMPANY=Acme Typo\n" + address);
            // The stub accepts only these two username:password pairs.
            lgx.Stub.Handler<CarrierStub.GlsHandler>().Accept("gls-user:gls-pass").Accept("gls-renew:renew-pass");
            // Copied to a local because the engine constructor takes it by ref.
            var lgxi = lgx.Service.LGXI;
            engine = new LGX.Carriers.GLS(ref lgxi);
            // Sends the engine's test-mode host to the stub; because the engine is static, this
            // holds for every test.
            engine.CarrierInfo.Settings["Test"]["uri-host"] = lgx.Stub.BaseUrl;
        }

        /// <summary>
        /// Wraps one SHIPMENT in a root named Name. Service defaults to CS.GLSCPS, Common goes into
        /// COMMON ahead of a fixed residential ship-to at 75201, and Packages is inserted raw.
        /// </summary>
        private static XElement Request(string Name, string Shipper, string Packages, string Common = "", string Service = "CS.GLSCPS") => XElement.Parse($@"<{Name}><SHIPMENT>
            <SERVICE>{Service}</SERVICE><COMMON><SHIPPER>{Shipper}</SHIPPER>{Common}
            <SHIPTO><COMPANY>Widget Co</COMPANY><CONTACT>Receiving</CONTACT><ADDRESS1>9 Elm St</ADDRESS1><CITY>Dallas</CITY><STATE>TX</STATE><ZIP>75201</ZIP><COUNTRY>US</COUNTRY><RESIDENTIAL>Y</RESIDENTIAL></SHIPTO>
            </COMMON><PACKAGES>{Packages}</PACKAGES></SHIPMENT></{Name}>");

        /// <summary>
        /// The box of the worked charges: 20 x 12 x 10 / 166 = 14.46, so it bills 15 lb although it
        /// weighs 12.4.
        /// </summary>
        private const string Box = "<PACKAGE><WEIGHT>12.4</WEIGHT><DIMENSIONS>20X12X10</DIMENSIONS></PACKAGE>";

        [Fact]
        public void RenewToken_KeepsTheTokenUnderTheShipperForTheNextCall()
        {
            // G3 starts with no kept token, so this first call has to get one through the
            // gls-renew pair before one SHIPMENT can come back.
            Assert.Equal("SHIPMENT", engine.Rate(Request("RATEREQUEST", "G3", Box)).Single().Name.LocalName);
            // The token is read from the engine's XCarrierConfig, under the SHIPPER whose ID is
            // G3.
            var shipper = engine.XCarrierConfig.Element("SHIPPERS").Elements("SHIPPER").Single(S => S.Element("ID").Value == "G3");
            string token = shipper.Element("TOKEN").Value;
            Assert.Matches("^[0-9A-F]{32}$", token);
            // The expiry should fall about an hour ahead: no earlier than 55 and no later than 61
            // minutes from now.
            Assert.InRange((DateTime)shipper.Element("TOKENEXPIRATION"), DateTime.Now.AddMinutes(55), DateTime.Now.AddMinutes(61));

            // The kept token is still good, so the next call asks for none and sends it again.
            Assert.Equal("SHIPMENT", engine.Rate(Request("RATEREQUEST", "G3", Box)).Single().Name.LocalName);
            // The same element still holds the first token, so the second call stored no new one.
            Assert.Equal(token, shipper.Element("TOKEN").Value);
            Assert.Equal(token, LGX.Carriers.GLS.Token);
        }

        [Fact]
        public void Rate_AnswersTheChargesOfEveryPackageForTheServiceAsked()
        {
            var result = engine.Rate(Request("RATEREQUEST", "G1", Box + "<PACKAGE><WEIGHT>3</WEIGHT><QUANTITY>2</QUANTITY></PACKAGE>")).Single();

            // Zone 2 (900 to 752). 20x12x10 / 166 bills 15 lb: (6.50 + 15 x 0.45) x 1.10 = 14.58,
            // fuel 15 % 2.19, residential 4.25. 3 lb: 8.64, fuel 1.30, residential 4.25; twice.
            var actual = result.Element("COMMON").Element("RATES").Element("ACTUAL");
            // 31.86 = 14.58 + 8.64 x 2.
            Assert.Equal(31.86m, (decimal)actual.Element("BASE"));
            // 4.79 = 2.19 + 1.30 x 2.
            Assert.Equal(4.79m, (decimal)actual.Element("FUEL"));
            // 49.40 = 31.86 + 4.79 + 4.25 x 3, one residential charge for each piece.
            Assert.Equal(49.40m, (decimal)actual.Element("TOTAL"));
            // QUANTITY 2 counts as two pieces, so three PACKAGE elements come back.
            Assert.Equal(3, result.Element("PACKAGES").Elements("PACKAGE").Count());
            Assert.Equal(4.25m, (decimal)result.Descendants("OTHER_RESIDENTIAL").First());

            // The quantity-2 package first: the shipment total is still the sum of its packages.
            var first = engine.Rate(Request("RATEREQUEST", "G1", "<PACKAGE><WEIGHT>3</WEIGHT><QUANTITY>2</QUANTITY></PACKAGE>" + Box)).Single();
            // The same packages in the other order give the same 49.40.
            Assert.Equal(49.40m, (decimal)first.Element("COMMON").Element("RATES").Element("ACTUAL").Element("TOTAL"));
            // Each piece carries one TOTAL: 21.02 for the box (14.58 + 2.19 + 4.25) and 14.19 for
            // each 3 lb piece (8.64 + 1.30 + 4.25), which add up to 49.40.
            Assert.Equal(49.40m, first.Element("PACKAGES").Elements("PACKAGE").Sum(P => (decimal)P.Descendants("TOTAL").Single()));

            // Priority Overnight, not Ground: (14.00 + 15 x 1.10) x 1.10 = 33.55, fuel 5.03, residential 4.25.
            actual = engine.Rate(Request("RATEREQUEST", "G1", Box, "", "CS.GLSPDS")).Single().Element("COMMON").Element("RATES").Element("ACTUAL");
            Assert.Equal(33.55m, (decimal)actual.Element("BASE"));
            // 42.83 = 33.55 + 5.03 + 4.25.
            Assert.Equal(42.83m, (decimal)actual.Element("TOTAL"));
        }

        [Fact]
        public void Ship_AnswersTrackingNumbersChargesAndPdfOrZplLabels()
        {
            // The ADULT signature option goes in through COMMON, and G1 gets PDF labels.
            var shipment = engine.Ship(Request("SHIPREQUEST", "G1", Box, "<SIGNATURE_OPTION>ADULT</SIGNATURE_OPTION>")).Single();

            var package = shipment.Element("PACKAGES").Element("PACKAGE");
            string tracking = package.Element("TRACKING_NUMBER").Value;
            // Tracking numbers should be 54 followed by ten digits.
            Assert.Matches("^54[0-9]{10}$", tracking);
            Assert.Equal(6.00m, (decimal)package.Descendants("OTHER_ADULT_SIGNATURE").Single());
            // 27.02 = 14.58 base + 2.19 fuel + 4.25 residential + 6.00 adult signature.
            Assert.Equal(27.02m, (decimal)shipment.Element("COMMON").Element("RATES").Element("ACTUAL").Element("TOTAL"));
            Assert.Equal("PDF", package.Element("LABEL").Element("IMAGETYPE").Value);
            // Label DATA is base64; the PDF is decoded as ASCII so its text can be searched.
            string pdf = Encoding.ASCII.GetString(Convert.FromBase64String(package.Element("LABEL").Element("DATA").Value));
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("TRACKING " + tracking, pdf);
            Assert.Contains("TO Widget Co Receiving", pdf);

            // G2's LABEL_TYPE=ZPL in the ini gives a thermal label with no print setting in the
            // request.
            var thermal = engine.Ship(Request("SHIPREQUEST", "G2", Box)).Single().Element("PACKAGES").Element("PACKAGE");
            Assert.Equal("ZPL", thermal.Element("LABEL").Element("IMAGETYPE").Value);
            string zpl = Encoding.UTF8.GetString(Convert.FromBase64String(thermal.Element("LABEL").Element("DATA").Value));
            Assert.StartsWith("^XA", zpl);
            // The tracking number is the last field before ^XZ.
            Assert.Contains("^FD" + thermal.Element("TRACKING_NUMBER").Value + "^FS^XZ", zpl);

            // An empty QUANTITY ships the package once.
            Assert.Single(engine.Ship(Request("SHIPREQUEST", "G1", "<PACKAGE><WEIGHT>2</WEIGHT><QUANTITY /></PACKAGE>")).Single().Descendants("TRACKING_NUMBER"));
        }

        [Fact]
        public void Void_DeletesAShipmentOnceAndAnswersAnErrorForAnUnknownOne()
        {
            // Ships a box first so there is a real tracking number to void.
            string tracking = engine.Ship(Request("SHIPREQUEST", "G1", Box)).Single().Descendants("TRACKING_NUMBER").Single().Value;
            var voidRequest = Request("VOIDREQUEST", "G1", $"<PACKAGE><TRACKING_NUMBER>{tracking}</TRACKING_NUMBER></PACKAGE>");

            Assert.Equal("SHIPMENT", engine.Void(voidRequest).Single().Name.LocalName);

            var again = engine.Void(voidRequest);
            // Repeating the request gets the not-found answer, which names G1's ACCOUNT 10001 and
            // has CODE 404.
            Assert.Equal($"Shipment {tracking} not found for account 10001", again.First().Element("MESSAGE").Value);
            Assert.Equal("404", again.First().Element("CODE").Value);
        }

        [Fact]
        public void Token_WrongPasswordGetsNoTokenAndTheCallIsRefused()
        {
            // BAD sends gls-user:wrong, a pair the stub does not accept.
            var result = engine.Rate(Request("RATEREQUEST", "BAD", Box));
            // Both messages should come in this order: the token one first, then the refusal of
            // the rate call.
            Assert.Equal(new[] { "Invalid or expired token", "Unauthorized" }, result.Select(E => E.Element("MESSAGE").Value));
        }
    }
}
