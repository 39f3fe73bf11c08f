/*
 * Checks the rate call of LGX.Carriers.IL2000 against the stub. The constructor writes IL2000.ini
 * once with two shippers, registers the one token the stub accepts and points the test base URL
 * setting at the stub. A successful rate is expected to answer nothing, so the tests check the
 * shipment the stub recorded from the post.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>IL2000 behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class IL2000Tests
    {
        private readonly LgxServiceFixture lgx;
        private static LGX.Carriers.IL2000 engine;

        public IL2000Tests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            // The engine is static; once it exists, later instances return here.
            if (engine != null) return;
            // S1 has the accepted token and DEFAULTCLASS=85. S2's token is not registered with the
            // stub.
            File.WriteAllText(Path.Combine(lgx.Dir, "IL2000.ini"),
                "[SHIPPER:S1]\nCOMPANY=Acme Freight\nADDRESS1=1 Main St\nCITY=Cincinnati\nSTATE=OH\nZIP=45202\nCOUNTRY=US\nTOKEN=il-token\nDEFAULTCLASS=85\nTEST=Y\n\n" +
                "[SHIPPER:S2]\nCOMPANY=Other\nADDRESS1=2 Main St\nCITY=Dayton\nSTATE=OH\nZIP=45402\nCOUNTRY=US\nTOKEN=refused\nTEST=Y\n");
            lgx.Stub.Handler<CarrierStub.IL2000Handler>().Accept("il-token");
            var lgxi = lgx.Service.LGXI;
            engine = new LGX.Carriers.IL2000(ref lgxi);
            // Sets the setting's default value so that the test base URL resolves to the stub.
            IL2000.Properties.Settings.Default.Properties["Base_URL_Test"].DefaultValue = lgx.Stub.BaseUrl;
        }

        /// <summary>
        /// The first package has class 70, three pieces and dimensions; the second has one piece
        /// and no class or dimensions.
        /// </summary>
        private static XElement Request(string Shipper) => XElement.Parse($@"<RATEREQUEST><SHIPMENT><SERVICE>CS.IL2000LTL</SERVICE>
            <COMMON><SHIPPER>{Shipper}</SHIPPER><SHIPTO><COMPANY>Widget Co</COMPANY><ADDRESS1>9 Elm Rd</ADDRESS1><CITY>Toledo</CITY><STATE>OH</STATE><ZIP>43604</ZIP><COUNTRY>US</COUNTRY></SHIPTO></COMMON>
            <PACKAGES><PACKAGE><NMFC_CLASS>70</NMFC_CLASS><QUANTITY>3</QUANTITY><WEIGHT>450.5</WEIGHT><DIMENSION>48x40x36</DIMENSION></PACKAGE>
            <PACKAGE><QUANTITY>1</QUANTITY><WEIGHT>120</WEIGHT></PACKAGE></PACKAGES></SHIPMENT></RATEREQUEST>");

        [Fact]
        public void Rate_PostsTheShipmentBuiltFromThePackages()
        {
            var stub = lgx.Stub.Handler<CarrierStub.IL2000Handler>();
            Assert.Empty(engine.Rate(Request("S1")));

            // The stub keeps every posted shipment, so Last is the one just sent.
            var posted = stub.Shipments.Last();
            Assert.Equal("Acme Freight", (string)posted["shipper"]["name"]);
            Assert.Equal("43604", (string)posted["consignee"]["postalCode"]);
            var items = posted["lineItems"].ToArray();
            // The 85 on the second line item comes from S1's DEFAULTCLASS, because that package
            // has no NMFC_CLASS.
            Assert.Equal(new[] { 70m, 85m }, items.Select(I => (decimal)I["nmfcClass"]));
            Assert.Equal(new[] { 3, 1 }, items.Select(I => (int)I["numberOfPieces"]));
            Assert.Equal(450.5m, (decimal)items[0]["weight"]);
            // 48x40x36 becomes length, width and height, in that order.
            Assert.Equal(new[] { 48, 40, 36 }, new[] { (int)items[0]["length"], (int)items[0]["width"], (int)items[0]["height"] });

            // An empty QUANTITY sends one piece.
            var request = Request("S1");
            // Blanks the QUANTITY of the second package, which is lineItems[1] below.
            request.Descendants("QUANTITY").Last().Value = "";
            engine.Rate(request);
            Assert.Equal(1, (int)stub.Shipments.Last()["lineItems"][1]["numberOfPieces"]);
        }

        [Fact]
        public void Rate_ARefusedTokenAnswersAnError()
        {
            // S2's token is refused, which gives a single ERROR element.
            var error = engine.Rate(Request("S2")).Single();
            Assert.Equal("ERROR", error.Name.LocalName);
        }
    }
}
