/*
 * Tests the ship and close calls of CalvoVel.Carriers.Intelcom against the stub. The constructor
 * writes Intelcom.ini once: a SHARED section whose sandbox URL is the stub, then two shippers, of
 * which only S1 holds the API key the stub accepts. Ship builds a request with a single package of
 * QUANTITY 2. The close test takes the tracking numbers from a real Ship answer, sends them back
 * in a close request and then reads the booking the stub recorded.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Intelcom behind the licence: built with the service's LgxInterface, as LoadEngine does.</summary>
    [Collection("LGX service")]
    public class IntelcomTests
    {
        private readonly LgxServiceFixture lgx;
        private static CalvoVel.Carriers.Intelcom engine;

        public IntelcomTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            // The static engine and the ini are set up by the first instance only.
            if (engine != null) return;
            // SANDBOX_API_URL sends the engine's calls to the stub. S1's CLIENT_CODE AC appears at
            // the start of the tracking and booking numbers checked below.
            File.WriteAllText(Path.Combine(lgx.Dir, "Intelcom.ini"),
                "[SHARED]\nENVIRONMENT=0\nSANDBOX_API_URL=" + lgx.Stub.BaseUrl + "\n\n" +
                "[SHIPPER:S1]\nCOMPANY=Acme\nADDRESS1=1 Rue Main\nCITY=Montreal\nSTATE=QC\nZIP=H2X1Y4\nCOUNTRY=CA\nAPI_KEY=ic-key\nCLIENT_CODE=AC\n\n" +
                "[SHIPPER:S2]\nCOMPANY=Other\nADDRESS1=2 Rue Main\nCITY=Laval\nSTATE=QC\nZIP=H7N1A1\nCOUNTRY=CA\nAPI_KEY=wrong\n");
            lgx.Stub.Handler<CarrierStub.IntelcomHandler>().Accept("ic-key");
            var lgxi = lgx.Service.LGXI;
            engine = new CalvoVel.Carriers.Intelcom(ref lgxi);
        }

        /// <summary>
        /// QUANTITY 2 on the one package asks for two pieces; the contact Ann goes in with the
        /// ship-to.
        /// </summary>
        private static XElement Ship(string Shipper) => XElement.Parse($@"<SHIPREQUEST><SHIPMENT><SERVICE>CS.ICNEXTDAY</SERVICE>
            <COMMON><SHIPPER>{Shipper}</SHIPPER><REFERENCE><VALUE>PO-77</VALUE></REFERENCE>
            <SHIPTO><COMPANY>Widget Co</COMPANY><CONTACT>Ann</CONTACT><ADDRESS1>9 Rue Elm</ADDRESS1><CITY>Quebec</CITY><STATE>QC</STATE><ZIP>G1R2B5</ZIP><COUNTRY>CA</COUNTRY></SHIPTO></COMMON>
            <PACKAGES><PACKAGE><QUANTITY>2</QUANTITY><WEIGHT>3.5</WEIGHT><DIMENSION>12x10x8</DIMENSION></PACKAGE></PACKAGES></SHIPMENT></SHIPREQUEST>");

        [Fact]
        public void Ship_ReturnsTheDownloadedLabelOfEachPiece()
        {
            var packages = engine.Ship(Ship("S1")).Single().Element("PACKAGES").Elements("PACKAGE").ToList();

            // Two pieces give two PACKAGE elements.
            Assert.Equal(2, packages.Count);
            // The second piece's number should be AC, then sixteen digits, then 002.
            Assert.Matches("^AC[0-9]{16}002$", packages[1].Element("TRACKING_NUMBER").Value);
            // The base64 label is decoded and should be a PDF that names this tracking number and
            // the ship-to as company: contact.
            string label = Encoding.ASCII.GetString(Convert.FromBase64String(packages[1].Element("LABEL").Element("DATA").Value));
            Assert.StartsWith("%PDF", label);
            Assert.Contains(packages[1].Element("TRACKING_NUMBER").Value, label);
            Assert.Contains("Widget Co: Ann", label);

            // An empty QUANTITY ships the package once.
            var request = Ship("S1");
            // Blanks the only package's QUANTITY.
            request.Descendants("QUANTITY").Single().Value = "";
            Assert.Single(engine.Ship(request).Single().Element("PACKAGES").Elements("PACKAGE"));
        }

        [Fact]
        public void Ship_AnsweredErrorsBecomeErrorElements()
        {
            // S2's two-piece request should bring back the same refusal twice.
            Assert.Equal(new[] { "Invalid API key", "Invalid API key" }, engine.Ship(Ship("S2")).Select(X => X.Element("MESSAGE").Value));
        }

        [Fact]
        public void Close_BooksTheShippedPackages()
        {
            // Ships first so the close names tracking numbers the stub has labelled.
            var shipped = engine.Ship(Ship("S1")).Single().Descendants("TRACKING_NUMBER").Select(X => X.Value).ToList();
            // SERVICE and SHIPPER sit at the root, with one PACKAGE for each shipped tracking
            // number.
            var close = XElement.Parse($@"<CLOSEREQUEST><SERVICE>CS.ICNEXTDAY</SERVICE><SHIPPER>S1</SHIPPER><SHIPMENT>
                <COMMON><SHIPTO><CONTACT>Ann</CONTACT><ADDRESS1>9 Rue Elm</ADDRESS1><CITY>Quebec</CITY><STATE>QC</STATE><ZIP>G1R2B5</ZIP><COUNTRY>CA</COUNTRY></SHIPTO></COMMON>
                {string.Join("", shipped.Select(T => $"<PACKAGE><TRACKING_NUMBER>{T}</TRACKING_NUMBER><WEIGHT>3.5</WEIGHT><DIMENSION>12x10x8</DIMENSION></PACKAGE>"))}
                </SHIPMENT></CLOSEREQUEST>");

            // A close that books answers no elements.
            Assert.Empty(engine.Close(close));
            var booking = lgx.Stub.Handler<CarrierStub.IntelcomHandler>().Bookings.Last();
            // The booking number begins with S1's client code and an underscore.
            Assert.StartsWith("AC_", (string)booking["client_booking_number"]);
            // The tracking IDs must come in the order they were shipped.
            Assert.Equal(shipped, booking["shipments"][0]["packages"].Select(P => (string)P["tracking_ID"]));
            // The close request has no shipper address, so Montreal comes from S1's ini section.
            Assert.Equal("Montreal", (string)booking["shipments"][0]["shipper"]["address"]["city"]);

            // A package the carrier never labelled is refused, and Close answers the refusal.
            var unknown = XElement.Parse(close.ToString().Replace(shipped[0], "AC0000000000000000999"));
            Assert.Equal("Unknown tracking ID AC0000000000000000999", engine.Close(unknown).Single().Element("MESSAGE").Value);
        }
    }
}
