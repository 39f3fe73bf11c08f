/*
 * Runs the Canada Post engine in a second application domain and checks the requests it builds
 * rather than their answers. Engine is created there through a remoting proxy. Only strings cross
 * between the domains: requests and results go as XML text and are parsed on each side. Each test
 * calls Run, which keeps only the log lines its job wrote. Logged then cuts the logged request out
 * of that text, and Values flattens its leaf values into one "|"-joined string to compare. The
 * tests also check the logged URL and login and the error the job answers when the call stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Canada Post behind the licence. Its WCF clients read their endpoints from the process's
    /// configuration file, so the engine runs in a domain configured by LGX.exe.config (with
    /// the Canada Post endpoints), built with that domain's service's LgxInterface as LoadEngine
    /// builds it. Each job builds its request and its client with the endpoint's binding and the
    /// shipper's credentials; Mono then stops at the call (its SecurityBindingElement is not
    /// implemented), which the engine answers as an error.
    /// </summary>
    [Collection("LGX service")]
    public class CanadaPostTests
    {
        /// <summary>
        /// The default message of NotImplementedException, which every job answers once the call
        /// stops.
        /// </summary>
        private const string MonoStops = "The method or operation is not implemented.";

        private readonly LgxServiceFixture lgx;
        /// <summary>
        /// Static for the same reason as in the ATS tests: xUnit builds a new instance per test,
        /// and the domain and engine are built once.
        /// </summary>
        private static Engine engine;

        /// <summary>The engine in the LGX.exe-configured domain.</summary>
        public class Engine : MarshalByRefObject
        {
            private MIRITIA.CANPOST canpost;

            /// <summary>
            /// A null lease keeps the proxied object alive for the whole run; under the default
            /// lease it could expire between tests and later calls would fail.
            /// </summary>
            public override object InitializeLifetimeService() => null;

            /// <summary>
            /// Runs inside the second domain, so the LGX service and its settings built here are
            /// that domain's own copies.
            /// </summary>
            public void Load(string Dir, string StubUrl)
            {
                var lgxi = new CalvoVel.LGX(true, Path.Combine(Dir, "config.ini")).LGXI;
                canpost = new MIRITIA.CANPOST(ref lgxi);
                // Each pair maps a settings name to the stub path it points at, e.g. Rate to
                // /canpost/rating, the URL the Rate test then finds in the log.
                foreach (var api in new[] { ("Rate", "rating"), ("Shipment", "shipment"), ("Manifest", "manifest"), ("Artifact", "artifact") })
                    CanadaPost.Properties.Settings.Default.Properties[$"CANPOST_{api.Item1}Service_URL_Test"].DefaultValue = $"{StubUrl}/canpost/{api.Item2}";
            }

            /// <summary>
            /// Finds the public job method of that name that takes one XElement and invokes it. Its
            /// List&lt;XElement&gt; result goes back as strings, since XElement does not cross the
            /// domain boundary.
            /// </summary>
            public string[] Run(string Job, string Request) =>
                ((List<XElement>)typeof(MIRITIA.CANPOST).GetMethod(Job, new[] { typeof(XElement) }).Invoke(canpost, new object[] { XElement.Parse(Request) }))
                    .Select(X => X.ToString()).ToArray();
        }

        public CanadaPostTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
            if (engine != null) return;
            // CP1 is the shipper the requests name. ACCOUNT and CONTRACT reappear as
            // mailed-by/customer-number and contract-id in the logged requests. APIUSERNAME and
            // APIPASSWORD make up the credential the stub accepts below.
            File.WriteAllText(Path.Combine(lgx.Dir, "CANPOST.ini"),
                "[SHIPPER:CP1]\nCOMPANY=Maple Goods\nCONTACT=Dock Office\nPHONE=6135550100\nADDRESS1=1 Rideau St\nCITY=Ottawa\nSTATE=ON\nZIP=K1N5Y3\nCOUNTRY=CA\n" +
                "ACCOUNT=0009999999\nCONTRACT=0040000001\nAPIUSERNAME=cp-user\nAPIPASSWORD=cp-pass\nTEST=Y\n");
            lgx.Stub.Handler<CarrierStub.CanadaPostHandler>().Accept("cp-user:cp-pass");
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The new domain loads assemblies from the test's own folder but reads LGX.exe.config
            // as its configuration file.
            var domain = AppDomain.CreateDomain("LGX.exe", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = Path.Combine(bin, "LGX.exe.config") });
            // engine is a proxy: Load and Run execute in the new domain.
            engine = (Engine)domain.CreateInstanceAndUnwrap(typeof(Engine).Assembly.FullName, typeof(Engine).FullName);
            engine.Load(lgx.Dir, lgx.Stub.BaseUrl);
        }

        /// <summary>Runs one job; answers its result and what it wrote to the engine's log meanwhile.</summary>
        private (List<XElement> Result, string Log) Run(string Job, string Request)
        {
            string file = Path.Combine(lgx.Dir, "Logs", "MIRITIA-CANPOST.log");
            // The log's length before the job, so only what this job appends is read;
            // FileInfo.Length throws if the file does not exist yet.
            long start = new FileInfo(file).Length;
            var result = engine.Run(Job, Request).Select(XElement.Parse).ToList();
            // FileShare.ReadWrite lets the log open while another handle may still have it open
            // for writing.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                // Seeking before the reader's first read skips everything logged by earlier jobs.
                stream.Seek(start, SeekOrigin.Begin);
                return (result, reader.ReadToEnd());
            }
        }

        /// <summary>The request the job logged before its call, by its root element.</summary>
        private static XElement Logged(string Log, string Root)
        {
            // Takes the first "<Root" and the first "</Root>" after it. The 3 added covers "</"
            // and ">": for Root "abc", "</abc>" is 3 + 3 characters. A Root that is not logged
            // gives -1 and IndexOf throws.
            int start = Log.IndexOf("<" + Root), end = Log.IndexOf("</" + Root + ">", start) + Root.Length + 3;
            return XElement.Parse(Log.Substring(start, end - start));
        }

        /// <summary>The values of a request's leaf elements with these names, one field per name.</summary>
        private static string Values(XElement Request, params string[] Names) =>
            string.Join("|", Names.Select(N => string.Join(" ", Request.Descendants().Where(X => X.Name.LocalName == N && !X.HasElements).Select(X => X.Value))));

        /// <summary>
        /// Common goes into COMMON ahead of SHIPTO; Packages may be left out, as Void and Close
        /// build their own requests.
        /// </summary>
        private static string Request(string Name, string Common, string Packages = "") => $@"<{Name}><SHIPMENT>
            <SERVICE>CS.CP-XP</SERVICE><COMMON><SHIPPER>CP1</SHIPPER>{Common}
            <SHIPTO><COMPANY>Lakeside Books</COMPANY><CONTACT>Ana Roy</CONTACT><PHONE>4165550199</PHONE><ADDRESS1>9 Bay St</ADDRESS1><CITY>Toronto</CITY><STATE>ON</STATE><ZIP>M5J 2N8</ZIP><COUNTRY>CA</COUNTRY></SHIPTO>
            </COMMON><PACKAGES>{Packages}</PACKAGES></SHIPMENT></{Name}>";

        [Fact]
        public void Rate_BuildsTheMailingScenarioAndTheClientUpToTheCall()
        {
            var (result, log) = Run("Rate", Request("RATEREQUEST", "<SIGNATURE_OPTION>REQUIRED</SIGNATURE_OPTION><INSURED>Y</INSURED>",
                "<PACKAGE><WEIGHT>10</WEIGHT><DIMENSIONS>12X10X8</DIMENSIONS><INSURED_AMOUNT>250</INSURED_AMOUNT></PACKAGE>"));

            // 10 lb is 4.536 kg; 12 x 10 x 8 in is 30.5 x 25.4 x 20.3 cm.
            Assert.Equal("0009999999|0040000001|SO COV|250|4.536|30.5|25.4|20.3|DOM.XP|K1N5Y3|M5J 2N8", Values(Logged(log, "getratesrequest"),
                "customer-number", "contract-id", "option-code", "option-amount", "weight", "length", "width", "height", "service-code", "origin-postal-code", "postal-code"));
            Assert.Contains($"URL (CANPOST_RateService_URL_Test): {lgx.Stub.BaseUrl}/canpost/rating", log);
            Assert.Contains("Credentials: cp-user", log);
            Assert.Equal(MonoStops, result.First().Element("MESSAGE").Value);
        }

        [Fact]
        public void Ship_BuildsTheShipmentAndTheClientUpToTheCall()
        {
            var (result, log) = Run("Ship", Request("SHIPREQUEST", "<SHIPDATE>2026-01-15</SHIPDATE><REFERENCE1>PO-1001</REFERENCE1><DEPARTMENT>Books</DEPARTMENT>",
                "<PACKAGE><WEIGHT>2.2</WEIGHT></PACKAGE>"));

            // group-id is the shipper and the ship date without dashes, CP1 and 20260115.
            // postal-zip-code holds two leaves, sender then consignee with its space dropped. 2.2
            // lb x 0.45359237 = 0.9979, given as 0.998 kg.
            Assert.Equal("0009999999|CP1_20260115|2026-01-15|DOM.XP|K1N5Y3 M5J2N8|0.998|PDF|PO-1001|Books|0040000001", Values(Logged(log, "createshipmentrequest"),
                "mailed-by", "group-id", "expected-mailing-date", "service-code", "postal-zip-code", "weight", "encoding", "customer-ref-1", "cost-centre", "contract-id"));
            Assert.Contains("Credentials: cp-user", log);
            Assert.Equal(MonoStops, result.First().Element("MESSAGE").Value);
        }

        [Fact]
        public void Void_BuildsTheVoidOfTheShipmentIdUpToTheCall()
        {
            var (result, log) = Run("Void", "<VOIDREQUEST><SHIPPER>CP1</SHIPPER><SERVICE>CS.CP-XP</SERVICE><TRACKING_NUMBER>7023210039414001</TRACKING_NUMBER>" +
                "<MASTER_TRACKING_NUMBER>340531309186000001</MASTER_TRACKING_NUMBER></VOIDREQUEST>");

            // The shipment-id sent is the MASTER_TRACKING_NUMBER, not the TRACKING_NUMBER.
            Assert.Equal("0009999999|340531309186000001", Values(Logged(log, "voidshipmentrequest"), "mailed-by", "shipment-id"));
            // Void calls the shipment service, so its URL is the Shipment setting's.
            Assert.Contains($"URL (CANPOST_ShipmentService_URL_Test): {lgx.Stub.BaseUrl}/canpost/shipment", log);
            Assert.Equal(MonoStops, result.First().Element("MESSAGE").Value);
        }

        [Fact]
        public void Close_BuildsTheTransmitOfTheShipDatesGroupsUpToTheCall()
        {
            var (result, log) = Run("Close", "<CLOSEREQUEST><SHIPPER>CP1</SHIPPER><SERVICE>CS.CP-XP</SERVICE><SHIPMENTS>" +
                "<SHIPMENT><SHIP_DATE>2026-01-15</SHIP_DATE></SHIPMENT><SHIPMENT><SHIP_DATE>2026-01-16</SHIP_DATE></SHIPMENT><SHIPMENT><SHIP_DATE>2026-01-15</SHIP_DATE></SHIPMENT></SHIPMENTS></CLOSEREQUEST>");

            // Three shipments over two dates give two group-id leaves, since the repeated
            // 2026-01-15 yields one group. The shipping point and company come from the shipper
            // file.
            Assert.Equal("CP1_20260115 CP1_20260116|K1N5Y3|Maple Goods|CA", Values(Logged(log, "transmitshipmentsrequest"),
                "group-id", "requested-shipping-point", "manifest-company", "country-code"));
            // The log keeps the exception's message, while the answer below carries only a fixed
            // text.
            Assert.Contains($"Error transmitting manifest: {MonoStops}", log);
            Assert.Equal("Error transmitting manifest.", result.First().Element("MESSAGE").Value);
        }
    }
}
