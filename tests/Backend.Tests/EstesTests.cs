/*
 * Runs the Estes LTL engine against the stub's rate-quote service. The endpoint comes from a
 * [SHARED] RATEQUOTE_URL entry in ESTES.ini rather than from a setting changed on the engine. S1
 * and S2 share a user name and differ only in password. The rate test checks actual and list
 * charges, accessorials and transit. The bad-credential test checks that the SOAP fault reaches
 * both the answer and the engine's log file.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Estes behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class EstesTests
    {
        private readonly LgxServiceFixture lgx;
        private static CalvoVel.Carriers.Estes engine;

        public EstesTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            if (engine != null) return;
            File.WriteAllText(Path.Combine(lgx.Dir, "ESTES.ini"),
                $"[SHARED]\nRATEQUOTE_URL={lgx.Stub.BaseUrl}/tools/rating/ratequote/v4.0/services/RateQuoteService\n\n" +
                "[SHIPPER:S1]\nACCOUNT=0123456\nAPIUSERNAME=est-user\nAPIPASSWORD=est-pass\nCOMPANY=Acme\nADDRESS1=1 Main St\nCITY=Cincinnati\nSTATE=OH\nZIP=45202\nCOUNTRY=US\n\n" +
                "[SHIPPER:S2]\nACCOUNT=0123456\nAPIUSERNAME=est-user\nAPIPASSWORD=wrong\nCOMPANY=Other\nADDRESS1=2 Main St\nCITY=Dayton\nSTATE=OH\nZIP=45402\nCOUNTRY=US\n");
            lgx.Stub.Handler<CarrierStub.EstesHandler>().Accept("est-user:est-pass");
            var lgxi = lgx.Service.LGXI;
            engine = new CalvoVel.Carriers.Estes(ref lgxi);
        }

        /// <summary>
        /// LIFTGATE and INSIDE_DELIVERY each add a fixed charge. The one ITEM is quantity 2 at 500
        /// lb, class 70.
        /// </summary>
        private static XElement Request(string Shipper) => XElement.Parse($@"<RATEREQUEST><SHIPMENT><SERVICE>CS.ESTESLTL</SERVICE>
            <COMMON><SHIPPER>{Shipper}</SHIPPER><LIFTGATE>Y</LIFTGATE><INSIDE_DELIVERY>Y</INSIDE_DELIVERY>
            <SHIPTO><COMPANY>Widget Co</COMPANY><ADDRESS1>9 Elm Rd</ADDRESS1><CITY>Atlanta</CITY><STATE>GA</STATE><ZIP>30301</ZIP><COUNTRY>US</COUNTRY></SHIPTO></COMMON>
            <ITEMS><ITEM><NMFC_CLASS>70</NMFC_CLASS><QUANTITY>2</QUANTITY><WEIGHT>500</WEIGHT></ITEM></ITEMS></SHIPMENT></RATEREQUEST>");

        [Fact]
        public void Rate_AnswersTheChargesTheStandInComputed()
        {
            var answers = engine.Rate(Request("S1"));

            // Two commodities of 500 lb, class 70, one band apart: 5 x (8 + 70 x 0.12) x 1.1 = 90.20
            // each, gross 180.40; 60 % discount 108.24 leaves 72.16, fuel 25 % 18.04, liftgate 95,
            // inside delivery 110: 295.20.
            var rates = answers.Single(X => X.Name == "RATES");
            Assert.Equal(72.16m, (decimal)rates.Element("ACTUAL").Element("BASE"));
            Assert.Equal(18.04m, (decimal)rates.Element("ACTUAL").Element("FUEL"));
            Assert.Equal(95m, (decimal)rates.Element("ACTUAL").Element("LIFTGATE"));
            Assert.Equal(110m, (decimal)rates.Element("ACTUAL").Element("INSIDE_DELIVERY"));
            // Base 72.16 + fuel 18.04 + liftgate 95 + inside delivery 110 = 295.20.
            Assert.Equal(295.20m, (decimal)rates.Element("ACTUAL").Element("TOTAL"));
            Assert.Equal(180.40m, (decimal)rates.Element("LIST").Element("BASE"));
            // The list total adds the same fuel and accessorial amounts to the gross base: 180.40
            // + 18.04 + 95 + 110 = 403.44.
            Assert.Equal(403.44m, (decimal)rates.Element("LIST").Element("TOTAL"));
            Assert.Equal("2", answers.Single(X => X.Name == "TRANSIT_DAYS").Value);
            // The delivery date is only checked for the shape of two digits, two digits and a
            // four-digit year.
            Assert.Matches(@"^\d\d/\d\d/\d{4}$", answers.Single(X => X.Name == "DELIVERY_DATE").Value);
        }

        [Fact]
        public void Rate_BadCredentialsGetASoapFaultAndNoRates()
        {
            var answers = engine.Rate(Request("S2"));
            Assert.DoesNotContain(answers, X => X.Name == "RATES");
            Assert.Equal("Invalid user name or password.", answers.Single(X => X.Name == "ERROR").Element("MESSAGE").Value);
            // The log path comes from the ESTES/LOG element of the service configuration, and the
            // fault text must have been written there as well.
            string log = File.ReadAllText(lgx.Service.LGXI.Config.Element("ESTES").Element("LOG").Value);
            Assert.Contains("Invalid user name or password.", log);
        }
    }
}
