/*
 * Integration tests that start one real LGX service from a temporary folder and drive it over TCP,
 * through a watched monitor folder and through direct ProcessRequest calls. LgxServiceFixture
 * writes config.ini, copies an engine assembly in, sets the process working folder, then builds
 * and starts the service. xUnit shares that one instance with every class in the "LGX service"
 * collection. Tests that add services or carriers to the live LGXI remove them again so later
 * tests see the data as loaded. Parallel runs are off for the assembly because tests change
 * Environment.CurrentDirectory and rewrite the shared config.ini.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// One running service, built from a config.ini in a temporary folder: the service reads the
    /// config.ini beside LGX.exe, whose SETTINGS_DIR (".") sends it to the working folder.
    /// </summary>
    public class LgxServiceFixture
    {
        /// <summary>
        /// Each fixture gets its own folder under the temp path; the "N" format writes the GUID as
        /// 32 hex digits without hyphens.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "lgx-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Picked by the stub server's FreePort and written into LISTEN_PORT; Send connects to it,
        /// and tests compare it with the port the service reports.
        /// </summary>
        public readonly int Port;
        public readonly CalvoVel.LGX Service;
        public readonly XElement ConfigXml;
        /// <summary>
        /// Started by its field initializer, before the constructor body runs; TForceTests points
        /// the engine's Test host at its BaseUrl.
        /// </summary>
        public readonly CarrierStub.StubServer Stub = new CarrierStub.StubServer().Start();

        public LgxServiceFixture()
        {
            Directory.CreateDirectory(Dir);
            Port = CarrierStub.StubServer.FreePort();
            // The settings add the listen port and a Monitor folder under Dir; the engines enable
            // TFORCE and disable DEMO, and the first test reads both back as STATUS values.
            WriteConfig(Dir, $"LISTEN_PORT={Port}\nMONITOR_PATH={Path.Combine(Dir, "Monitor")}\n", "TFORCE=Y\nDEMO=N\n");
            // The service folder holds the engines it may load.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lormenia.carrier.tforce.dll"), Path.Combine(Dir, "lormenia.carrier.tforce.dll"));
            // Changed before the service is built and left that way for the run; the licence test
            // saves and restores it around its own change.
            Environment.CurrentDirectory = Dir;
            // The same constructor throws "License missing!" when the LICENSE line is absent, so
            // WriteConfig always writes one.
            Service = new CalvoVel.LGX(true, Path.Combine(Dir, "config.ini"));
            // Read from the test binary folder, not Dir, after construction and before Start; the
            // first test checks the port and engine statuses in it.
            ConfigXml = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
            // After Start the TCP port and the monitor folder are expected to answer, which the
            // first two tests depend on.
            Service.Start();
        }

        /// <summary>
        /// Writes [Settings] with licence, log, label and settings folders under Dir and
        /// LOG_LEVEL=5, then the caller's Settings text, then [Engines] and the caller's Engines
        /// text. Settings sits directly before "[Engines]", so it must be empty or end in a
        /// newline: "LISTEN_PORT=5000\n" gives
        /// "...SETTINGS_DIR=&lt;Dir&gt;\nLISTEN_PORT=5000\n[Engines]\n...". Because [Engines] is
        /// last, text appended to the file lands in it.
        /// </summary>
        public static void WriteConfig(string Dir, string Settings, string Engines)
        {
            File.WriteAllText(Path.Combine(Dir, "config.ini"),
                $"[Settings]\nLICENSE=0000-0000-0000-0000\nLOG_DIR={Path.Combine(Dir, "Logs")}\nLOG_LEVEL=5\n" +
                $"LABEL_DIR={Path.Combine(Dir, "Labels")}\nSETTINGS_DIR={Dir}\n{Settings}[Engines]\n{Engines}");
        }

        /// <summary>
        /// Opens a new connection per request and ends the frame with ETX (char 3) in both
        /// directions; under ASCII encoding a character outside ASCII is sent as '?'.
        /// </summary>
        public string Send(string Request)
        {
            using (var client = new TcpClient("127.0.0.1", Port))
            {
                var stream = client.GetStream();
                byte[] data = Encoding.ASCII.GetBytes(Request + (char)3);
                stream.Write(data, 0, data.Length);
                var answer = new StringBuilder();
                var buffer = new byte[4096];
                int read;
                // EndsWith is checked before Read, so the loop stops once the ETX has arrived
                // instead of blocking; it also stops when Read returns 0 on a closed connection.
                // An answer may take several reads.
                while (!answer.ToString().EndsWith("\u0003") && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    answer.Append(Encoding.ASCII.GetString(buffer, 0, read));
                // TrimEnd drops every trailing ETX, leaving only the answer text.
                return answer.ToString().TrimEnd((char)3);
            }
        }
    }

    /// <summary>
    /// xUnit builds one LgxServiceFixture for all classes in this collection, here LgxServiceTests
    /// and TForceTests, and runs them one after another against the same service.
    /// </summary>
    [CollectionDefinition("LGX service")]
    public class LgxServiceCollection : ICollectionFixture<LgxServiceFixture> { }

    [Collection("LGX service")]
    public class LgxServiceTests
    {
        private readonly LgxServiceFixture lgx;

        /// <summary>
        /// xUnit passes in the shared fixture; no test restarts the service.
        /// </summary>
        public LgxServiceTests(LgxServiceFixture Fixture)
        {
            lgx = Fixture;
        }

        [Fact]
        public void Start_WritesConfigAndEngineStatusAndAnswersOverTcp()
        {
            var config = lgx.ConfigXml;
            Assert.Equal(lgx.Port.ToString(), config.Element("GLOBAL").Element("LISTEN_PORT").Value);
            // TFORCE is enabled in config.ini yet is expected not to be loaded for a licence
            // reason, while DEMO is expected to be off because of its config line.
            Assert.Equal("NOT LOADED: Not enabled on license.", config.Element("ENGINES").Element("TFORCE").Element("STATUS").Value);
            Assert.Equal("NOT LOADED: Disabled in config.", config.Element("ENGINES").Element("DEMO").Element("STATUS").Value);
            // Single throws unless exactly one COUNTRY has ISO "US", so a duplicate entry also
            // fails.
            Assert.Equal("UNITED STATES", lgx.Service.LGXI.Countries.Elements("COUNTRY").Single(X => X.Attribute("ISO").Value == "US").Element("NAME").Value);

            // Goes through the real TCP framing; the bare word TEST is not XML and gets the
            // formatting error.
            Assert.Equal("<TESTRESULT>RUNNING</TESTRESULT>", lgx.Send("<TEST />"));
            Assert.Equal("<ERROR>Improperly formatted request.</ERROR>", lgx.Send("TEST"));
        }

        [Fact]
        public void MonitorPath_AnswersXmlFilesAndSetsAsideInvalidOnes()
        {
            string monitor = Path.Combine(lgx.Dir, "Monitor");
            File.WriteAllText(Path.Combine(monitor, "ok.xml"), "<TEST />");
            File.WriteAllText(Path.Combine(monitor, "bad.xml"), "not xml");
            string output = Path.Combine(monitor, "Output", "ok.xml");
            // Polls up to 100 times at 100 ms, about 10 seconds, and stops early once both files
            // have moved; the asserts below still run if the wait times out.
            for (int i = 0; i < 100 && !(File.Exists(Path.Combine(monitor, "Processed", "ok.xml")) && File.Exists(Path.Combine(monitor, "Invalid", "bad.xml"))); i++)
                Thread.Sleep(100);

            // The answer to ok.xml lands under Output with the same name; its Value is the text of
            // the TESTRESULT root.
            Assert.Equal("RUNNING", XElement.Load(output).Value);
            Assert.True(File.Exists(Path.Combine(monitor, "Processed", "ok.xml")));
            Assert.True(File.Exists(Path.Combine(monitor, "Invalid", "bad.xml")));
            // GetFiles lists only the top level, so the subfolders do not count; both inputs must
            // have been moved out.
            Assert.Empty(Directory.GetFiles(monitor));

            // A second invalid file of the same name replaces the first, and the folder is still watched.
            File.WriteAllText(Path.Combine(monitor, "bad.xml"), "still not xml");
            File.WriteAllText(Path.Combine(monitor, "next.xml"), "<TEST />");
            // Only next.xml's output is awaited; the second bad.xml is then checked by its content
            // in Invalid.
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(monitor, "Output", "next.xml")); i++)
                Thread.Sleep(100);
            Assert.Equal("RUNNING", XElement.Load(Path.Combine(monitor, "Output", "next.xml")).Value);
            Assert.Equal("still not xml", File.ReadAllText(Path.Combine(monitor, "Invalid", "bad.xml")));
        }

        [Fact]
        public void InfoRequest_AnswersServicesAndConfigAndLogsOthers()
        {
            // The keyword is lower case here and upper case below, so the lookup is expected to
            // ignore case.
            Assert.Equal("SERVICES", lgx.Service.ProcessRequest(XElement.Parse("<INFOREQUEST>services</INFOREQUEST>")).Elements().Single().Name.LocalName);
            var config = lgx.Service.ProcessRequest(XElement.Parse("<INFOREQUEST>CONFIG</INFOREQUEST>"));
            Assert.Equal(lgx.Port.ToString(), config.Element("SYSTEM").Element("GLOBAL").Element("LISTEN_PORT").Value);

            // An unknown keyword gives an answer with no child elements and a log line, not an
            // error element.
            Assert.False(lgx.Service.ProcessRequest(XElement.Parse("<INFOREQUEST>PRINTERS</INFOREQUEST>")).HasElements);
            // Read after the request, so the PRINTERS line must already be written.
            string log = File.ReadAllText(lgx.Service.LGXI.LOG.GetFilename());
            Assert.Contains("Unhandled INFOREQUEST: PRINTERS", log);
        }

        [Fact]
        public void RateRequest_IsRoutedThroughTheServiceLookup()
        {
            // The asserts walk the failure paths in order: no SERVICE element, a source ID no
            // carrier lists, then a known carrier whose engine is not loaded. The second message
            // quotes the ID after the "CS." prefix.
            Assert.Equal("Unable to determine carrier/service, no SERVICE element found.",
                lgx.Service.ProcessRequest(XElement.Parse("<RATEREQUEST><SHIPMENT /></RATEREQUEST>")).Element("ERROR").Value);
            Assert.Equal("Unable to determine carrier for \"NOPE\".",
                lgx.Service.ProcessRequest(XElement.Parse("<RATEREQUEST><SHIPMENT><SERVICE>CS.NOPE</SERVICE></SHIPMENT></RATEREQUEST>")).Element("ERROR").Value);

            // A carrier's SERVICES data, loaded as a carrier engine loads it.
            var lgxi = lgx.Service.LGXI;
            // One carrier XLTL listing source ID XLTL-STD under CS, enough for CS.XLTL-STD to
            // resolve to it.
            var services = "<SERVICES><CARRIER><ID>XLTL</ID><NAME>Example LTL</NAME><SERVICE><DESCRIPTION>LTL</DESCRIPTION>" +
                "<SOURCES><CS><ID>XLTL-STD</ID></CS></SOURCES><CARRIER_ELEMENTS><SERVICE_ID>LTL</SERVICE_ID></CARRIER_ELEMENTS></SERVICE></CARRIER></SERVICES>";
            // Merges into the live LGXI by reference, so the running service sees the carrier at
            // once.
            Assert.True(LGX.LgxCommon.LoadXmlResourceStream(ref lgxi, new MemoryStream(Encoding.UTF8.GetBytes(services))));
            Assert.Equal("Engine[XLTL] not loaded.",
                lgx.Service.ProcessRequest(XElement.Parse("<RATEREQUEST><SHIPMENT><SERVICE>CS.XLTL-STD</SERVICE></SHIPMENT></RATEREQUEST>")).Element("ERROR").Value);
            // Removes the carrier again so later tests see the services as loaded.
            lgxi.Services.Elements("CARRIER").Where(X => X.Element("ID").Value == "XLTL").Remove();
        }

        [Fact]
        public void GetServiceFromRequest_GivesTheServiceWithOneSourceAndCarrier()
        {
            var lgxi = lgx.Service.LGXI;
            var services = "<SERVICES><CARRIER><ID>XSR</ID><NAME>Example Road</NAME><SERVICE><SOURCES><CS><ID>XSR-STD</ID></CS></SOURCES></SERVICE></CARRIER></SERVICES>";
            LGX.LgxCommon.LoadXmlResourceStream(ref lgxi, new MemoryStream(Encoding.UTF8.GetBytes(services)));
            try
            {
                var settings = new System.Collections.Generic.Dictionary<string, XElement>();
                var request = XElement.Parse("<SHIPREQUEST><SHIPMENT><SERVICE>CS.XSR-STD</SERVICE></SHIPMENT></SHIPREQUEST>");
                // The first result is discarded; a second call with the same settings dictionary
                // must still give one CARRIER and one SOURCE_ID, not two.
                CalvoVel.LGXCommon.GetServiceFromRequest(request, lgxi, ref settings);
                var service = CalvoVel.LGXCommon.GetServiceFromRequest(request, lgxi, ref settings);
                Assert.Equal("XSR", service.Elements("CARRIER").Single().Element("ID").Value);
                Assert.Equal("CS.XSR-STD", service.Elements("SOURCE_ID").Single().Value);
                // No SOURCE_ID may be left in the shared services tree, so the answer must carry
                // its own copy of the service.
                Assert.Empty(lgxi.Services.Descendants("SOURCE_ID"));
            }
            finally { lgxi.Services.Elements("CARRIER").Where(X => X.Element("ID").Value == "XSR").Remove(); }
        }

        [Fact]
        public void ServiceBranch_IsTakenOnlyWhenItsCriteriaHold()
        {
            var lgxi = lgx.Service.LGXI;
            // The translation sets XBR-STD; a branch whose criterion is //WEIGHT GT 100 replaces
            // it with XBR-HEAVY.
            lgxi.Carriers.Add(LGX.LgxCommon.CarrierInfo.Parse(@"{ ""carrier-id"": ""XBR"",
                ""services"": { ""XBR-STD"": { ""carrier-service-id"": ""S"" }, ""XBR-HEAVY"": { ""carrier-service-id"": ""H"" } },
                ""translations"": { ""service"": [ { ""keys"": [ ""XBR"" ], ""values"": { ""service-id"": ""XBR-STD"" },
                    ""branch"": [ { ""criteria"": [ { ""compare"": { ""field"": ""//WEIGHT"", ""comparison"": ""GT"", ""value"": ""100"" } } ], ""values"": { ""service-id"": ""XBR-HEAVY"" } } ] } ] } }"));
            try
            {
                // Weight 5 is not over 100, so the base value holds; 500 is, so the branch is
                // taken.
                Assert.Equal("XBR-STD", lgxi.GetService("XBR", XElement.Parse("<SHIPMENT><WEIGHT>5</WEIGHT></SHIPMENT>")).LgxId);
                Assert.Equal("XBR-HEAVY", lgxi.GetService("XBR", XElement.Parse("<SHIPMENT><WEIGHT>500</WEIGHT></SHIPMENT>")).LgxId);
            }
            finally { lgxi.Carriers.Remove("XBR"); }
        }

        [Fact]
        public void ShippingServices_StoreServicesThatNameTheirCarrier()
        {
            var parsed = LGX.LgxCommon.ShippingServices.Parse(@"{ ""XA-STD"": { ""carrier-id"": ""XA"" } }");
            Assert.Equal("XA", parsed["XA-STD"].CarrierID);

            // An entry stored without its own carrier takes the collection's XC, while the parsed
            // entry above names its carrier itself.
            var kept = new LGX.LgxCommon.ShippingServices("XC");
            kept["XC-STD"] = new LGX.LgxCommon.ShippingService();
            Assert.Equal("XC", kept["XC-STD"].CarrierID);
        }

        [Fact]
        public void CarrierPackaging_WithoutAPackagingTableGivesTheDefault()
        {
            var info = LGX.LgxCommon.CarrierInfo.Parse(@"{ ""carrier-id"": ""XNP"", ""translations"": { ""service"": [] } }");
            // With no packaging table the caller's default comes back unchanged.
            Assert.Equal("02", info.GetCarrierPackaging("BOX", "02"));
        }

        [Fact]
        public void InitializeFromProshipConfig_SetsUpFromTheHostsXml()
        {
            // Built with false and no ini path; the host supplies config and shipper XML, and each
            // malformed argument gets its own message.
            var service = new CalvoVel.LGX(false);
            Assert.Equal("Unable to parse config XML.", Assert.Throws<Exception>(() => service.InitializeFromProshipConfig("<CONFIG>", "<SHIPPERS />")).Message);
            Assert.Equal("Unable to parse shippers XML.", Assert.Throws<Exception>(() => service.InitializeFromProshipConfig("<CONFIG />", "<SHIPPERS>")).Message);

            string logDir = Path.Combine(lgx.Dir, "HostLogs");
            // The host's engines come from config.ini; UPS reads its ENGINES element as it loads.
            string ini = Path.Combine(lgx.Dir, "config.ini"), fixtureIni = File.ReadAllText(ini);
            // Overwrite is allowed so the copy does not fail if the assembly is already in Dir.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lormenia.carrier.ups.dll"), Path.Combine(lgx.Dir, "lormenia.carrier.ups.dll"), true);
            // [Engines] is the last section WriteConfig writes, so the appended line enables UPS
            // there.
            File.WriteAllText(ini, fixtureIni + "UPS=Y\n");
            try
            {
                // The finally restores the fixture's config.ini even if initialization throws.
                service.InitializeFromProshipConfig($"<CONFIG><LOG_DIR>{logDir}</LOG_DIR><LOG_LEVEL>3</LOG_LEVEL><LICENSE>1111-2222</LICENSE></CONFIG>",
                    "<SHIPPERS><SHIPPER><SYMBOL>S1</SYMBOL></SHIPPER></SHIPPERS>");
            }
            finally { File.WriteAllText(ini, fixtureIni); }
            // Engines appear in config.ini order: TFORCE from the fixture, then the appended UPS.
            Assert.Equal(new[] { "TFORCE", "UPS" }, service.LGXI.Config.Element("ENGINES").Elements().Select(X => X.Name.LocalName));
            Assert.Equal("INITIALIZED", service.LGXI.Config.Element("ENGINES").Element("UPS").Element("STATUS").Value);
            // The licence from the host XML wins over the one in config.ini.
            Assert.Equal("1111-2222", service.LGXI.Config.Element("GLOBAL").Element("LICENSE").Value);
            Assert.Equal(Path.Combine(logDir, "LGX.log"), service.LGXI.LOG.GetFilename());
            // This overload takes and returns strings, without the ETX framing of the TCP path.
            Assert.Equal("<TESTRESULT>RUNNING</TESTRESULT>", service.ProcessRequest("<TEST />"));
        }

        [Fact]
        public void Licence_MissingLicenceStopsTheStart()
        {
            string dir = Path.Combine(lgx.Dir, "NoLicence");
            Directory.CreateDirectory(dir);
            LgxServiceFixture.WriteConfig(dir, "", "");
            // Replace must match WriteConfig's exact line including its newline; otherwise nothing
            // is removed and the constructor would not throw.
            File.WriteAllText(Path.Combine(dir, "config.ini"), File.ReadAllText(Path.Combine(dir, "config.ini")).Replace("LICENSE=0000-0000-0000-0000\n", ""));
            // Saved so the fixture's working folder is back for the tests that follow.
            string cwd = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = dir;
                Assert.Equal("License missing!", Assert.Throws<Exception>(() => new CalvoVel.LGX(true, Path.Combine(dir, "config.ini"))).Message);
            }
            finally { Environment.CurrentDirectory = cwd; }
        }
    }
}
