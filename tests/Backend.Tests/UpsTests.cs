/*
 * Tests the rate, ship, void and error answers of LGX.Carriers.UPS against the stub's /ups routes.
 * The constructor writes UPS.ini once with two shippers on the same account and two stored token
 * sections. U1 has no TOKEN key and works with the accepted token in [TOKEN]; U2's TOKEN=OTHER
 * selects [TOKEN:OTHER], whose token the stub refuses. The worked figures in the comments trace
 * the list and negotiated ground charges that Rate and Ship should answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>UPS behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class UpsTests
    {
        private readonly LgxServiceFixture lgx;
        private static LGX.Carriers.UPS engine;

        public UpsTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            // Only the first instance writes the ini and builds the static engine.
            if (engine != null) return;
            const string address = "CONTACT=Dock Office\nPHONE=5135550100\nADDRESS1=1 Main St\nCITY=Cincinnati\nSTATE=OH\nZIP=45202\nCOUNTRY=US\nTEST=Y\n";
            // Both expiries are set one day after the current UTC time, in ISO 8601 form with a
            // trailing Z.
            File.WriteAllText(Path.Combine(lgx.Dir, "UPS.ini"),
                "[SHIPPER:U1]\nACCOUNT=A1B2C3\nCOMPANY=Acme Parts\n" + address + "\n" +
                "[SHIPPER:U2]\nACCOUNT=A1B2C3\nCOMPANY=Acme Other\nTOKEN=OTHER\n" + address + "\n" +
                $"[TOKEN]\nAccessToken=ups-test-token\nAccessTokenExpires={DateTime.UtcNow.AddDays(1):yyyy-MM-ddTHH:mm:ssZ}\n\n" +
                $"[TOKEN:OTHER]\nAccessToken=ups-revoked-token\nAccessTokenExpires={DateTime.UtcNow.AddDays(1):yyyy-MM-ddTHH:mm:ssZ}\n");
            // The stub accepts only ups-test-token, so U2's ups-revoked-token is refused.
            lgx.Stub.Handler<CarrierStub.UpsHandler>().Accept("ups-test-token");
            var lgxi = lgx.Service.LGXI;
            // The service adds ENGINES/<ID> for every engine before LoadEngine builds it.
            lgxi.Config.Element("ENGINES").Add(new XElement("UPS"));
            engine = new LGX.Carriers.UPS(ref lgxi);
            // The test host is the stub's base URL plus /ups.
            engine.CarrierInfo.Settings["Test"]["uri-host"] = lgx.Stub.BaseUrl + "/ups";
        }

        /// <summary>
        /// The service is fixed at CS.UPSGND; Common goes into COMMON ahead of the residential
        /// ship-to at 75201.
        /// </summary>
        private static XElement Request(string Name, string Shipper, string Packages, string Common = "") => XElement.Parse($@"<{Name}><SHIPMENT>
            <SERVICE>CS.UPSGND</SERVICE><COMMON><SHIPPER>{Shipper}</SHIPPER>{Common}
            <SHIPTO><COMPANY>Widget Co</COMPANY><CONTACT>Receiving</CONTACT><ADDRESS1>9 Elm St</ADDRESS1><CITY>Dallas</CITY><STATE>TX</STATE><ZIP>75201</ZIP><COUNTRY>US</COUNTRY><RESIDENTIAL>Y</RESIDENTIAL></SHIPTO>
            </COMMON><PACKAGES>{Packages}</PACKAGES></SHIPMENT></{Name}>");

        /// <summary>
        /// A 10 lb box with dimensions and a 3.2 lb package that bills as 4 lb in the worked
        /// charges.
        /// </summary>
        private const string Boxes = "<PACKAGE><WEIGHT>10</WEIGHT><DIMENSIONS>12X10X8</DIMENSIONS></PACKAGE><PACKAGE><WEIGHT>3.2</WEIGHT></PACKAGE>";

        [Fact]
        public void Rate_AnswersNegotiatedChargesWithFuelAtTheListPercentage()
        {
            var result = engine.Rate(Request("RATEREQUEST", "U1", Boxes));

            // The reference-rate notice comes first, and the SHIPMENT follows it.
            Assert.Equal("Your invoice may vary from the displayed reference rates", result.First().Value);
            // Ground bills 10 and 4 lb: 8.00 + 0.90 x lb each = 28.60, residential 5.55, fuel 15 % = 5.12.
            var rates = result.Single(X => X.Name == "SHIPMENT").Element("COMMON").Element("RATES");
            // Base 28.60 = 17.00 + 11.60. Fuel is 15 % of 34.15 (base plus residential), 5.1225,
            // which rounds to 5.12. So 28.60 + 5.55 + 5.12 = 39.27.
            Assert.Equal(39.27m, (decimal)rates.Element("LIST").Element("TOTAL"));
            // Negotiated: 20 % off the base (22.88), fuel at the list's 15 % of 28.43 = 4.26.
            var actual = rates.Element("ACTUAL");
            // 22.88 = 28.60 x 0.80.
            Assert.Equal(22.88m, (decimal)actual.Element("BASE"));
            Assert.Equal(5.55m, (decimal)actual.Element("RESIDENTIAL"));
            // 4.26 = 15 % of 28.43 (22.88 + 5.55), that is 4.2645 rounded.
            Assert.Equal(4.26m, (decimal)actual.Element("FUEL"));
            // 32.69 = 22.88 + 5.55 + 4.26.
            Assert.Equal(32.69m, (decimal)actual.Element("TOTAL"));

            // A package's insurance (5.40 on 450) is counted once: the ACTUAL parts add up to its total.
            actual = engine.Rate(Request("RATEREQUEST", "U1", "<PACKAGE><WEIGHT>5</WEIGHT><INSURED>Y</INSURED><INSURED_AMOUNT>450</INSURED_AMOUNT></PACKAGE>"))
                .Single(X => X.Name == "SHIPMENT").Element("COMMON").Element("RATES").Element("ACTUAL");
            Assert.Equal(5.40m, (decimal)actual.Element("INSURANCE"));
            // Every ACTUAL child except TOTAL, INSURANCE included, adds up to TOTAL.
            Assert.Equal((decimal)actual.Element("TOTAL"), actual.Elements().Where(E => E.Name != "TOTAL").Sum(E => (decimal)E));

            // An empty QUANTITY rates the package once.
            Assert.Single(engine.Rate(Request("RATEREQUEST", "U1", "<PACKAGE><WEIGHT>2</WEIGHT><QUANTITY /></PACKAGE>")).Single(X => X.Name == "SHIPMENT").Element("PACKAGES").Elements("PACKAGE"));
        }

        [Fact]
        public void Ship_AnswersTrackingNumbersAndTurnsTheGifLabelIntoPdf()
        {
            // The same two packages as the rate test, so the negotiated 32.69 should come back
            // again.
            var shipment = engine.Ship(Request("SHIPREQUEST", "U1", Boxes)).Single();

            string master = shipment.Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;
            // The master number should be 1Z, U1's account A1B2C3, then 03 and eight digits.
            Assert.Matches("^1ZA1B2C303[0-9]{8}$", master);
            Assert.Equal(32.69m, (decimal)shipment.Element("COMMON").Element("RATES").Element("ACTUAL").Element("TOTAL"));
            var packages = shipment.Element("PACKAGES").Elements("PACKAGE").ToList();
            // The first package carries the master number, and the second has a number of its own.
            Assert.Equal(master, packages[0].Element("TRACKING_NUMBER").Value);
            Assert.NotEqual(master, packages[1].Element("TRACKING_NUMBER").Value);
            Assert.Equal("PDF", packages[0].Element("LABEL").Element("IMAGETYPE").Value);
            // The decoded label data should start with %PDF.
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(Convert.FromBase64String(packages[0].Element("LABEL").Element("DATA").Value)));

            // PRINT_SETTINGS in COMMON asks for ZPL, and the blank QUANTITY ships one package.
            var zpl = engine.Ship(Request("SHIPREQUEST", "U1", "<PACKAGE><WEIGHT>2</WEIGHT><QUANTITY /></PACKAGE>", "<PRINT_SETTINGS><LABEL_TYPE>ZPL</LABEL_TYPE></PRINT_SETTINGS>")).Single();
            var label = zpl.Element("PACKAGES").Element("PACKAGE").Element("LABEL");
            Assert.Equal("ZPL", label.Element("IMAGETYPE").Value);
            // The ZPL text gives the master number after "TRACKING #: ".
            Assert.Contains("TRACKING #: " + zpl.Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value, Encoding.ASCII.GetString(Convert.FromBase64String(label.Element("DATA").Value)));
        }

        [Fact]
        public void Void_CancelsAShipmentOnceAndAnswersTheCarriersErrorAfterwards()
        {
            // Ships one package with U1 to get a master number to cancel.
            string master = engine.Ship(Request("SHIPREQUEST", "U1", "<PACKAGE><WEIGHT>2</WEIGHT></PACKAGE>")).Single().Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;
            var voided = Request("VOIDREQUEST", "U1", "", $"<MASTER_TRACKING_NUMBER>{master}</MASTER_TRACKING_NUMBER>");

            // A refused token voids nothing and says so.
            Assert.Equal("Unauthorized", engine.Void(Request("VOIDREQUEST", "U2", "", $"<MASTER_TRACKING_NUMBER>{master}</MASTER_TRACKING_NUMBER>")).Single().Element("MESSAGE").Value);
            // After the refused U2 attempt, U1's void still succeeds and answers no elements.
            Assert.Empty(engine.Void(voided));
            // A second void gets the carrier's not-found message.
            Assert.Equal($"The shipment identification number {master} was not found or is already voided.", engine.Void(voided).Single().Element("MESSAGE").Value);
        }

        [Fact]
        public void Errors_AnswerTheCarriersMessageAndARefusedToken()
        {
            // A zero weight is refused, and the carrier's message is the only answer.
            var rejected = engine.Rate(Request("RATEREQUEST", "U1", "<PACKAGE><WEIGHT>0</WEIGHT></PACKAGE>"));
            Assert.Equal("Package weight must be greater than 0.", rejected.Single().Element("MESSAGE").Value);

            // U2's revoked token is refused on a ship call as well.
            var refused = engine.Ship(Request("SHIPREQUEST", "U2", "<PACKAGE><WEIGHT>2</WEIGHT></PACKAGE>"));
            Assert.Equal("Unauthorized", refused.Single().Element("MESSAGE").Value);
        }
    }
}
