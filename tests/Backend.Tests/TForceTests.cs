/*
 * Tests the TFORCE carrier engine against the fixture's stub server, sharing the running service
 * through the "LGX service" collection. The first instance writes TFORCE.ini into the fixture
 * folder with three shippers and their access tokens. It then tells the stub's TForce handler
 * which tokens to accept, builds the engine from the service's LGXI and points its Test host at
 * the stub. Later instances reuse that static engine. Request builds the rate or ship XML each
 * test sends.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>TForce behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class TForceTests
    {
        private readonly LgxServiceFixture lgx;
        /// <summary>
        /// Static because xUnit creates a new instance for every test; the guard below builds it
        /// only once.
        /// </summary>
        private static LGX.Carriers.TForce engine;

        public TForceTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            if (engine != null) return;
            // S1 uses the plain [TOKEN] section, while S2 and S3 name OLD and NEW. Expiry times
            // are computed from the current UTC time, so the tokens are always one day, 10 minutes
            // and 35 minutes from expiry when the tests run.
            File.WriteAllText(Path.Combine(lgx.Dir, "TFORCE.ini"),
                "[SHIPPER:S1]\nCOMPANY=Acme Freight\nCONTACT=Dock Office\nPHONE=5135550100\nADDRESS1=1 Main St\nCITY=Cincinnati\nSTATE=OH\nZIP=45202\nCOUNTRY=US\nTEST=Y\n\n" +
                "[SHIPPER:S2]\nCOMPANY=Other\nADDRESS1=2 Main St\nCITY=Dayton\nSTATE=OH\nZIP=45402\nCOUNTRY=US\nTEST=Y\nTOKEN=OLD\n\n" +
                "[SHIPPER:S3]\nCOMPANY=Third\nADDRESS1=3 Main St\nCITY=Dayton\nSTATE=OH\nZIP=45402\nCOUNTRY=US\nTEST=Y\nTOKEN=NEW\n\n" +
                $"[TOKEN]\nAccessToken=tf-test-token\nAccessTokenExpires={DateTime.UtcNow.AddDays(1):yyyy-MM-ddTHH:mm:ssZ}\n\n" +
                $"[TOKEN:OLD]\nAccessToken=tf-old-token\nAccessTokenExpires={DateTime.UtcNow.AddMinutes(10):yyyy-MM-ddTHH:mm:ssZ}\n\n" +
                $"[TOKEN:NEW]\nAccessToken=tf-new-token\nAccessTokenExpires={DateTime.UtcNow.AddMinutes(35):yyyy-MM-ddTHH:mm:ssZ}\n");
            lgx.Stub.Handler<CarrierStub.TForceHandler>().Accept("tf-test-token").Accept("tf-old-token").Accept("tf-new-token");
            var lgxi = lgx.Service.LGXI;
            engine = new LGX.Carriers.TForce(ref lgxi);
            // All shippers have TEST=Y, so the Test settings are the ones redirected to the stub.
            engine.Settings["Test"]["uri-host"] = lgx.Stub.BaseUrl;
        }

        /// <summary>
        /// Common is inserted inside COMMON right after SHIPPER, for example a LIFTGATE flag;
        /// SHIPTO is fixed and has a ZIP+4 code.
        /// </summary>
        private static XElement Request(string Name, string Shipper, string Items, string Common = "") => XElement.Parse($@"<{Name}><SHIPMENT>
            <SERVICE>CS.TFLTL</SERVICE><COMMON><SHIPPER>{Shipper}</SHIPPER>{Common}
            <SHIPTO><COMPANY>Widget Co</COMPANY><CONTACT>Receiving</CONTACT><ADDRESS1>9 Elm Rd</ADDRESS1><CITY>Toledo</CITY><STATE>OH</STATE><ZIP>43604-1234</ZIP><COUNTRY>US</COUNTRY></SHIPTO>
            </COMMON><ITEMS>{Items}</ITEMS></SHIPMENT></{Name}>");

        /// <summary>
        /// Class 70, 1000 lb in all across 2 pallets, with the description a ship request requires.
        /// </summary>
        private const string Pallets = "<ITEM><NMFC_CLASS>70</NMFC_CLASS><QUANTITY>2</QUANTITY><WEIGHT>1000</WEIGHT><PACKAGING>PALLET</PACKAGING><DESCRIPTION>Machine parts</DESCRIPTION></ITEM>";

        [Fact]
        public void Rate_AnswersTheChargesTheCarrierComputed()
        {
            var result = engine.Rate(Request("RATEREQUEST", "S1", Pallets, "<LIFTGATE>Y</LIFTGATE>")).Single();

            // 1000 lb of class 70 at (8 + 70 x 0.12) per cwt, 24 % fuel, liftgate 75.
            var actual = result.Element("COMMON").Element("RATES").Element("ACTUAL");
            // Traced: 8 + 8.40 = 16.40 per cwt over 10 cwt is 164.00; 24 % of that is 39.36;
            // adding the liftgate gives 164.00 + 39.36 + 75 = 278.36.
            Assert.Equal(164.00m, (decimal)actual.Element("BASE"));
            Assert.Equal(39.36m, (decimal)actual.Element("FUEL"));
            Assert.Equal(75m, (decimal)actual.Element("LIFTGATE"));
            Assert.Equal(278.36m, (decimal)actual.Element("TOTAL"));

            var rejected = engine.Rate(Request("RATEREQUEST", "S1", "<ITEM><QUANTITY>1</QUANTITY><WEIGHT>10</WEIGHT></ITEM>")).Single();
            // Without NMFC_CLASS the class is empty and is quoted as '' in the message.
            Assert.Equal("Invalid freight class ''", rejected.Element("MESSAGE").Value);
        }

        [Fact]
        public void Ship_AnswersProChargesAndDocuments()
        {
            var shipment = engine.Ship(Request("SHIPREQUEST", "S1", Pallets)).Single();

            string pro = shipment.Element("COMMON").Element("MASTER_TRACKING_NUMBER").Value;
            Assert.Matches("^4[0-9]{8}$", pro);
            Assert.NotEmpty(shipment.Element("COMMON").Element("BOLID").Value);
            // No liftgate here, so the total is 164.00 + 39.36 = 203.36.
            Assert.Equal(203.36m, (decimal)shipment.Element("COMMON").Element("RATES").Element("ACTUAL").Element("TOTAL"));
            var package = shipment.Element("PACKAGES").Element("PACKAGE");
            Assert.Equal(pro, package.Element("TRACKING_NUMBER").Value);
            // Label and bill of lading arrive base64 encoded. Decoded as ASCII, the label must be
            // a PDF carrying the PRO number, and the bill of lading must carry the item
            // description.
            string label = Encoding.ASCII.GetString(Convert.FromBase64String(package.Element("LABEL").Element("DATA").Value));
            string bol = Encoding.ASCII.GetString(Convert.FromBase64String(package.Element("DOCUMENT").Element("DATA").Value));
            Assert.StartsWith("%PDF", label);
            Assert.Contains("PRO " + pro, label);
            Assert.Contains("Machine parts", bol);

            var missing = engine.Ship(Request("SHIPREQUEST", "S1", "<ITEM><NMFC_CLASS>70</NMFC_CLASS><QUANTITY>1</QUANTITY><WEIGHT>10</WEIGHT></ITEM>"));
            Assert.Equal("Commodity description required", missing.Single().Element("MESSAGE").Value);

            // An item VALUE with cents is sent whole as the commodity value (the engine logs the commodities it sends).
            string log = engine.Log.GetFilename();
            // The log length before the call marks where this call's output starts, so older lines
            // cannot match.
            long start = new FileInfo(log).Length;
            engine.Ship(Request("SHIPREQUEST", "S1", Pallets.Replace("<DESCRIPTION>", "<VALUE>1250.75</VALUE><DESCRIPTION>")));
            // FileShare.ReadWrite lets the test read the log while the engine still has it open
            // for writing.
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                reader.BaseStream.Seek(start, SeekOrigin.Begin);
                Assert.Contains("\"commodityValue\":{\"value\":1250.75,", reader.ReadToEnd());
            }
        }

        [Fact]
        public void Token_AnExpiringTokenAsksTheLicenceServiceAndAnswersAnError()
        {
            // OLD has 10 minutes left (inside the 30) and is renewed; NEW has 35 (outside) and is used.
            var result = engine.Rate(Request("RATEREQUEST", "S2", Pallets));
            Assert.Equal("ERROR", result.Single().Name.LocalName);
            Assert.Equal("SHIPMENT", engine.Rate(Request("RATEREQUEST", "S3", Pallets)).Single().Name.LocalName);
        }
    }
}
