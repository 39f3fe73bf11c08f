/*
 * Runs the Purolator engine against the stub through rate, ship, void, close and a refused key.
 * PURO.ini gives S1 an API user and password the stub accepts, city and province pre-validation,
 * and PDF labels. S2 instead supplies a ready AUTHORIZATIONKEY: the Base64 of a user:password pair
 * with the wrong password. This engine takes the LgxInterface by value and exposes Settings
 * itself, whose Test uri-host is set to the stub. Request defaults to one 10 lb package of
 * quantity 2 on service CS.XPEXP.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Purolator behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class PuroTests
    {
        private readonly LgxServiceFixture lgx;
        private static LGX.Carriers.Puro engine;

        public PuroTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            if (engine != null) return;
            const string shipper = "COMPANY=Maple Supply\nCONTACT=Dock Office\nPHONE=4165550100\nADDRESS1=100 King St W\nCITY=Toronto\nSTATE=ON\nZIP=M5X 1A9\nCOUNTRY=CA\nACCOUNT=9999999999\nTEST=Y\n";
            File.WriteAllText(Path.Combine(lgx.Dir, "PURO.ini"),
                $"[SHIPPER:S1]\n{shipper}APIUSERNAME=puro-key\nAPIPASSWORD=puro-password\nPREVALIDATECITYPROVINCE=Y\nLABEL_TYPE=PDF\n\n" +
                $"[SHIPPER:S2]\n{shipper}AUTHORIZATIONKEY={Convert.ToBase64String(Encoding.ASCII.GetBytes("puro-key:wrong-password"))}\n");
            lgx.Stub.Handler<CarrierStub.PurolatorHandler>().Accept("puro-key:puro-password");
            var lgxi = lgx.Service.LGXI;
            engine = new LGX.Carriers.Puro(lgxi);
            engine.Settings["Test"]["uri-host"] = lgx.Stub.BaseUrl;
        }

        private static XElement Request(string Name, string Shipper = "S1", string Common = "", string Packages = "<PACKAGE><WEIGHT>10</WEIGHT><QUANTITY>2</QUANTITY></PACKAGE>") =>
            XElement.Parse($@"<{Name}><SHIPMENT><SERVICE>CS.XPEXP</SERVICE><COMMON><SHIPPER>{Shipper}</SHIPPER>{Common}
            <SHIPTO><COMPANY>Widget Co</COMPANY><CONTACT>Receiving</CONTACT><ADDRESS1>9 Elgin St</ADDRESS1><CITY>Ottawa</CITY><STATE>ON</STATE><ZIP>K1P 1J1</ZIP><COUNTRY>CA</COUNTRY><PHONE>6135550100</PHONE></SHIPTO>
            </COMMON><PACKAGES>{Packages}</PACKAGES></SHIPMENT></{Name}>");

        /// <summary>
        /// Decodes the Base64 DATA of a DOCUMENT or LABEL element as ASCII, which is enough to
        /// search the PDF text.
        /// </summary>
        private static string Pdf(XElement Document) => Encoding.ASCII.GetString(Convert.FromBase64String(Document.Element("DATA").Value));

        [Fact]
        public void Rate_AnswersBaseOptionsSurchargesAndTaxes()
        {
            // S1's PREVALIDATECITYPROVINCE=Y is what adds the INFO element beside the SHIPMENT in
            // this answer.
            var result = engine.Rate(Request("RATEREQUEST", Common: "<SATURDAY_DELIVERY>Y</SATURDAY_DELIVERY><INS_AMOUNT>250</INS_AMOUNT>",
                Packages: "<PACKAGE><WEIGHT>10</WEIGHT></PACKAGE><PACKAGE><WEIGHT>4.2</WEIGHT><DIMENSIONS>12X10X8</DIMENSIONS></PACKAGE>"));

            // The pre-validation names the city and province of the postal code.
            Assert.Equal("OTTAWA", result.Single(X => X.Name == "INFO").Element("NEW_CITY").Value);
            // Billed 10 + 7 lb (12x10x8 / 139): 18.50 + 17 x 1.10; 15 % fuel; declared value 3 x 2.00;
            // Saturday 25; 13 % HST on the rest.
            var actual = result.Single(X => X.Name == "SHIPMENT").Element("COMMON").Element("RATES").Element("ACTUAL");
            Assert.Equal(37.20m, (decimal)actual.Element("BASE"));
            Assert.Equal(5.58m, (decimal)actual.Element("FUEL"));
            Assert.Equal(6.00m, (decimal)actual.Element("INSURANCE"));
            Assert.Equal(25.00m, (decimal)actual.Element("SATURDAY_DELIVERY"));
            Assert.Equal(9.59m, (decimal)actual.Element("HST_TAX"));
            // Fuel is 15 % of 37.20 = 5.58, and 37.20 + 5.58 + 6.00 + 25.00 = 73.78. HST at 13 %
            // is 9.5914, kept as 9.59, for a total of 83.37.
            Assert.Equal(83.37m, (decimal)actual.Element("TOTAL"));
        }

        [Fact]
        public void Ship_AnswersShipmentAndPiecePinsWithLabels()
        {
            // The default package has QUANTITY 2, so the shipment answers two packages.
            var shipment = engine.Ship(Request("SHIPREQUEST")).Single();

            string pin = shipment.Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;
            Assert.Matches("^329[0-9]{9}$", pin);
            var packages = shipment.Element("PACKAGES").Elements("PACKAGE").ToList();
            Assert.Equal(2, packages.Count);
            // The first piece's PIN doubles as the shipment PIN, while the second piece has its
            // own.
            Assert.Equal(pin, packages[0].Element("TRACKING_NUMBER").Value);
            Assert.NotEqual(pin, packages[1].Element("TRACKING_NUMBER").Value);
            // Each package carries its own label, the one of its piece PIN.
            var labels = packages.Select(P => Pdf(P.Elements("LABEL").Single())).ToList();
            Assert.StartsWith("%PDF", labels[0]);
            for (int i = 0; i < packages.Count; i++) Assert.Contains("PIN " + packages[i].Element("TRACKING_NUMBER").Value, labels[i]);
            // A shipment within Canada gets the domestic bill of lading.
            Assert.Contains("DomesticBillOfLadingThermal", labels[0]);
            // A service's own LABEL_TYPE is the document asked for.
            var request = Request("SHIPREQUEST");
            request.Descendants("SERVICE").Single().Value = "CS.XPEUS";
            var shipTo = request.Descendants("SHIPTO").Single();
            // SetElementValue overwrites the existing ship-to fields, turning the request into a
            // shipment to the US.
            foreach (var (name, value) in new[] { ("CITY", "Buffalo"), ("STATE", "NY"), ("ZIP", "14202"), ("COUNTRY", "US") }) shipTo.SetElementValue(name, value);
            var us = engine.Ship(request).Single();
            Assert.Contains("InternationalBillOfLadingThermal", Pdf(us.Element("PACKAGES").Element("PACKAGE").Element("LABEL")));
        }

        [Fact]
        public void Void_RemovesAShipmentItIssued()
        {
            string pin = engine.Ship(Request("SHIPREQUEST")).Single().Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;
            var voidRequest = Request("VOIDREQUEST", Common: $"<MASTER_TRACKING_NUMBER>{pin}</MASTER_TRACKING_NUMBER>");

            // The first void answers a VOID element of Y among its elements.
            Assert.Equal("Y", engine.Void(voidRequest).Single(X => X.Name == "VOID").Value);
            var again = engine.Void(voidRequest).Single();
            Assert.Equal($"Shipment PIN {pin} was not found.", again.Element("MESSAGE").Value);
            // Voiding the same PIN a second time gets the not-found error with code 1100236.
            Assert.Equal("1100236", again.Element("CODE").Value);
        }

        [Fact]
        public void Close_ConsolidatesAndDownloadsTheManifest()
        {
            string pin = engine.Ship(Request("SHIPREQUEST")).Single().Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;

            var manifest = engine.Close(Request("CLOSEREQUEST")).Single();
            Assert.Equal("PURO", manifest.Element("CARRIER").Value);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), manifest.Element("CLOSE_DATE").Value);
            string pdf = Pdf(manifest.Element("DOCUMENT"));
            Assert.StartsWith("%PDF", pdf);
            // 2 PCS 20 LB comes from the default package's quantity of 2 at 10 lb each.
            Assert.Contains(pin + " PurolatorExpress 2 PCS 20 LB", pdf);
        }

        [Fact]
        public void Credentials_AWrongKeyAnswersTheServiceError()
        {
            var result = engine.Ship(Request("SHIPREQUEST", "S2")).Single();
            // .NET says "... status 401: Unauthorized."; Mono leaves the status out of the text.
            Assert.StartsWith("The request failed with HTTP status ", result.Element("MESSAGE").Value);
            // The rate answer may hold more than one element, so the ERROR element is picked by
            // name.
            var rate = engine.Rate(Request("RATEREQUEST", "S2")).Single(X => X.Name == "ERROR");
            Assert.StartsWith("The request failed with HTTP status ", rate.Element("MESSAGE").Value);
        }
    }
}
