/*
 * Tests the carrier rating engine that sits behind the licence, using the LGX service fixture and
 * its stub carrier. The constructor writes the engine's ini file, tells the stub which key to
 * accept and builds the engine once into a static field that every test shares. Each test sends a
 * rate request from one of two shipper sections: one whose key the stub accepts and one whose key
 * it refuses.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>R+L behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class RLTests
    {
        private readonly LgxServiceFixture lgx;
        /// <summary>
        /// Static so the engine is built once: xUnit makes a new instance for every test, and the
        /// null check returns early after the first.
        /// </summary>
        private static CalvoVel.Carriers.RL engine;

        public RLTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            if (engine != null) return;
            // Written before the engine is built. S1 carries the key the stub accepts and S2 does
            // not, which the bad-key test relies on.
            File.WriteAllText(Path.Combine(lgx.Dir, "RL.ini"),
                $"[SHARED]\nRATEQUOTE_URL={lgx.Stub.BaseUrl}/RateQuote\n\n" +
                "[SHIPPER:S1]\nCOMPANY=Acme\nADDRESS1=1 Main St\nCITY=Cincinnati\nSTATE=OH\nZIP=45202\nCOUNTRY=US\nAPIKEY=rl-key\n\n" +
                "[SHIPPER:S2]\nCOMPANY=Other\nADDRESS1=2 Main St\nCITY=Dayton\nSTATE=OH\nZIP=45402\nCOUNTRY=US\nAPIKEY=wrong\n");
            lgx.Stub.Handler<CarrierStub.RLHandler>().Accept("rl-key");
            var lgxi = lgx.Service.LGXI;
            // The property is copied into a local because a property cannot be passed by ref.
            engine = new CalvoVel.Carriers.RL(ref lgxi);
        }

        /// <summary>
        /// One package line with quantity 2 at 500 lb and class 100, plus liftgate, so the answer
        /// holds one accessorial charge.
        /// </summary>
        private static XElement Request(string Shipper) => XElement.Parse($@"<RATEREQUEST><SHIPMENT><SERVICE>CS.RLSTD</SERVICE>
            <COMMON><SHIPPER>{Shipper}</SHIPPER><LIFTGATE>Y</LIFTGATE>
            <SHIPTO><COMPANY>Widget Co</COMPANY><ADDRESS1>9 Elm Rd</ADDRESS1><CITY>Toronto</CITY><STATE>ON</STATE><ZIP>M5V 2T6</ZIP><COUNTRY>CA</COUNTRY></SHIPTO></COMMON>
            <PACKAGES><PACKAGE><NMFC_CLASS>100</NMFC_CLASS><QUANTITY>2</QUANTITY><WEIGHT>500</WEIGHT><DIMENSION>48x40x40</DIMENSION></PACKAGE></PACKAGES></SHIPMENT></RATEREQUEST>");

        [Fact]
        public void Rate_AnswersNetAndListChargesAndTransitDays()
        {
            var answers = engine.Rate(Request("S1"));

            // Two items of 500 lb, class 100: gross 2 x 5 x 20 = 200; 70 % discount leaves 60,
            // fuel 25.5 % of that is 15.30, liftgate 85: net 160.30.
            var rates = answers.Single(X => X.Name == "RATES");
            Assert.Equal(160.30m, (decimal)rates.Element("ACTUAL").Element("TOTAL"));
            Assert.Equal(60m, (decimal)rates.Element("ACTUAL").Element("BASE"));
            // The discount is net base minus gross: 60 - 200 = -140.
            Assert.Equal(-140m, (decimal)rates.Element("ACTUAL").Element("DISCOUNT"));
            Assert.Equal(200m, (decimal)rates.Element("LIST").Element("BASE"));
            // The list side takes fuel on the undiscounted gross: 25.5 % of 200 is 51, plus
            // liftgate 85, giving 336.
            Assert.Equal(200m + 51m + 85m, (decimal)rates.Element("LIST").Element("TOTAL"));
            Assert.Equal("3", answers.Single(X => X.Name == "TRANSIT_DAYS").Value);
            Assert.Equal("Liftgate Service", answers.Single(X => X.Name == "CHARGE_TYPES").Element("CHARGE_TYPE").Element("NAME").Value);
        }

        [Fact]
        public void Rate_ABadKeyAnswersTheCarriersError()
        {
            // A refused key answers a single element carrying the carrier's message, with no
            // RATES.
            Assert.Equal("Invalid API key", engine.Rate(Request("S2")).Single().Element("MESSAGE").Value);
        }
    }
}
