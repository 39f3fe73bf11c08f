/*
 * Sets up a shared configuration, logging and lookup layer, then answers service, packaging,
 * charge-type, shipper and URL lookups by XPath. Construction finds the host executable from the
 * command line to choose a running mode, builds a SYSTEM/GLOBAL configuration from the passed
 * settings plus a config source chosen by mode, creates a logger and an optional web proxy, and
 * checks the license through a remote GET whose reply is decrypted. The lookups then search the
 * Services, Packaging, ChargeTypes and Config trees. Service and packaging codes share one scheme
 * that splits a source prefix from an ID. The request helpers fill a dictionary the caller owns,
 * loading the service before the shipper, because the shipper's carrier comes from the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using TalvaTo;
using static TalvaTo.XmlLinq;

namespace LGX
{
    using lgx = LgxCommon;

    public partial class LgxCommon
    {
    public partial class LgxInterface
    {

        /// <summary>
        /// Holds the runtime type name, so a subclass reports its own name rather than this
        /// class's.
        /// </summary>
        public string ClassName;
        public Logger LOG;
        /// <summary>
        /// Stays null unless GLOBAL has a non-empty PROXY_SERVER during Initialize.
        /// </summary>
        public IWebProxy Proxy = null;
        public XElement Config;
        public XElement Countries;
        /// <summary>
        /// Services, Packaging and ChargeTypes are replaced with empty roots in Initialize, so
        /// every lookup against them fails or returns null until entries are added.
        /// </summary>
        public XElement Services;
        public XElement Packaging;
        public XElement ChargeTypes;
        public XElement URLs;
        public Carriers Carriers = new Carriers();

        /// <summary>
        /// Used only to list embedded resource names when the log level is TRACE or higher.
        /// </summary>
        Assembly ExeAsm = Assembly.GetExecutingAssembly();
        /// <summary>
        /// Chosen in Initialize from the executable name; it decides whether configuration comes
        /// from ReadProshipConfig or from ReadConfigIni.
        /// </summary>
        private RunningMode runningEnvironment;

        public LgxInterface()
        {
            // Passes an empty settings array, so GLOBAL starts with no entries and everything
            // comes from the mode's config source.
            Initialize(null, new List<KeyValuePair<string, string>>().ToArray());
        }

        public LgxInterface(params KeyValuePair<string, string>[] Settings)
        {
            Initialize(null, Settings);
        }

        public LgxInterface(Logger log, params KeyValuePair<string, string>[] Settings)
        {
            // LOG is assigned before Initialize runs, so Initialize keeps this logger and does not
            // build one from LOG_DIR and LOG_LEVEL.
            this.LOG = log;
            Initialize(null, Settings);
        }
        
        public LgxInterface(XElement XConfig, params KeyValuePair<string, string>[] Settings)
        {
            // XConfig is used only in the Proship running mode, where it goes to
            // ReadProshipConfig; in any other mode it is ignored.
            Initialize(XConfig, Settings);
        }

        private void Initialize(XElement XConfig, params KeyValuePair<string, string>[] Settings)
        {
            ClassName = GetType().Name;

            // Deleting first makes the temp file hold only this run's lines; any error is ignored
            // so that startup goes on.
            try { File.Delete(lgxcTempFile); } catch { }

            tmp.Str[1] = Environment.CommandLine.Trim();

            // These appends run before any Logger exists, so the temp file is the only trace of
            // how the running mode was chosen.
            File.AppendAllText(lgxcTempFile, tmp.Str[1] + "\n");

            // Trace: a command line of "C:\Apps\proship.exe" -x (with the quotes) loses its
            // leading quote, is cut at the next quote to C:\Apps\proship.exe, then cut after the
            // last backslash to proship.exe.
            if (tmp.Str[1].StartsWith("\""))
            {
                tmp.Str[1] = tmp.Str[1].Substring(1);

                if (tmp.Str[1].Contains('"')) tmp.Str[1] = tmp.Str[1].Substring(0, tmp.Str[1].IndexOf('"'));
            }
            if (tmp.Str[1].Contains(@"\")) tmp.Str[1] = tmp.Str[1].Substring(tmp.Str[1].LastIndexOf(@"\") + 1);

            File.AppendAllText(lgxcTempFile, string.Format("Command Line: {0}\n", tmp.Str[1]));

            // The match is case-sensitive and exact, so "ProShip.exe" or a name without ".exe"
            // falls to Default.
            switch (tmp.Str[1])
            {
                case "esc.exe":
                case "proship.exe":
                case "pstest.exe":
                    runningEnvironment = RunningMode.Proship;
                    break;
                case "ils_sis.exe":
                    runningEnvironment = RunningMode.Sis;
                    break;
                default:
                    runningEnvironment = RunningMode.Default;
                    break;
            }

            File.AppendAllText(lgxcTempFile, string.Format("Running Environment: {0}\n", runningEnvironment));

            //Initialize configuration.
            Config = new XElement("SYSTEM");
            Config.Add(new XElement("GLOBAL"));
            // Each setting key becomes an element name, so a key that is not a valid XML name
            // throws; with a duplicate key both elements are added, and later Element() reads see
            // only the first.
            foreach (KeyValuePair<string, string> Setting in Settings) Config.Element("GLOBAL").Add(new XElement(Setting.Key, Setting.Value));
            if (ProshipModes.Contains(runningEnvironment))
            {
                ReadProshipConfig(XConfig);
            }
            else
            {
                try
                {
                    ReadConfigIni();
                }
                catch (System.Exception ex)
                {
                    // Any error while loading the ini config is rethrown wrapped, with the
                    // original kept as the inner exception.
                    throw (new System.Exception("Unable to load configs.", ex));
                }
            }

            // LOG_DIR and LOG_LEVEL must be in GLOBAL by now: a missing element throws
            // NullReferenceException, and a non-numeric level makes int.Parse throw.
            if (LOG == null)
                LOG = new Logger(
                        Path.Combine(
                                    Config.Element("GLOBAL").Element("LOG_DIR").Value, 
                                    "LGX.log"
                        ),
                        (TalvaTo.Logger.Level)int.Parse(Config.Element("GLOBAL").Element("LOG_LEVEL").Value),
                        99000000
                      );

            LOG.LogInfo("LGX.Initialize() start.");
            LOG.LogDebug(Environment.CommandLine);

            if (LOG.GetLevel() >= Logger.Level.TRACE)
            {
                string[] sResources = ExeAsm.GetManifestResourceNames();
                for (int i = 0; i< sResources.Length; i++)
                {
                    // The header is written only before the first name, so nothing is logged when
                    // the assembly has no resources.
                    if (i == 0) LOG.LogTrace("Embedded resources:");
                    LOG.LogTrace("\t" + sResources[i], false);
                }
            }

            LOG.LogTrace(string.Format("Config:\n{0}", Config));

            Services = new XElement("SERVICES");
            Packaging = new XElement("PACKAGE_TYPES");
            ChargeTypes = new XElement("CHARGE_TYPES");

            #region Proxy settings
            LOG.LogDebug("Check for proxy settings...");
            string sProxyServer = XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "PROXY_SERVER", null);
            if (!StringTools.NullOrEmpty(sProxyServer))
            {
                int iPort = 0;
                // A missing or non-numeric PROXY_PORT leaves iPort at 0, so the proxy is built
                // from the server string alone; for example, port "8080" gives the host-and-port
                // constructor.
                int.TryParse(XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "PROXY_PORT", null), out iPort);
                if (iPort>0)
                {
                    Proxy = new WebProxy(sProxyServer, iPort);
                    LOG.LogInfo(string.Format("Proxy set to {0}:{1}", sProxyServer, iPort));
                }
                else
                {
                    Proxy = new WebProxy(sProxyServer);
                    LOG.LogInfo(string.Format("Proxy set to {0}", sProxyServer));
                }
            }

            #endregion

            #region Check License
            if (StringTools.NullOrEmpty(XmlLinq.ReadXPath(Config, "/GLOBAL/LICENSE", "")))
            {
                // This throw is outside the try below, so a missing license makes the constructor
                // fail, while errors during the check itself are only logged.
                throw new Exception("License missing!");
            }
            else
            {
                try
                {
                    // The request goes through LgxGet, which already decrypts the reply; the
                    // result is decrypted again here before it is parsed as JSON.
                    string response = LgxGet(string.Format("?action=checklicense&license={0}", XmlLinq.ReadXPath(Config, "/GLOBAL/LICENSE", "")));
                    LOG.LogDebug(response);
                    Cipher cipher = new Cipher("CIPHER_KEY_PLACEHOLDER");
                    response = cipher.Decrypt(response, null);
                    LOG.LogDebug(response);
                    Newtonsoft.Json.Linq.JObject jLicense = Newtonsoft.Json.Linq.JObject.Parse(response);

                    LOG.LogDebug(Newtonsoft.Json.JsonConvert.SerializeObject(jLicense));

                    // A JSON object with an "error" member is turned into an exception, which the
                    // catch below logs; otherwise LICENSE_EXPIRES and SOFTWAREID are inserted
                    // straight after LICENSE.
                    if (jLicense["error"] != null)
                    {
                        throw new Exception(jLicense["error"].ToString());
                    }
                    else
                    {
                        //Add Software Option Information
                        Config.Element("GLOBAL").Element("LICENSE").AddAfterSelf(
                            new XElement("LICENSE_EXPIRES", jLicense["expiration"].ToString()),
                            new XElement("SOFTWAREID", jLicense["softwareId"].ToString())
                        );
                    }
                }
                catch (Exception ex)
                {
                    // Any failure here, including a network error, bad JSON or a missing member,
                    // is logged and Initialize carries on without LICENSE_EXPIRES and SOFTWAREID.
                    LOG.LogError("Error checking license: " + ex.Message);
                    LOG.LogDebug(ex.ToString());
                }
            }
            #endregion

            LOG.LogInfo("LGX.Initialize() end.");
        }

        public string LgxGet(string RequestQuery, int Timeout = 30)
        {
            LOG.LogInfo(string.Format("LgxGet('{0}', {1}) start...", RequestQuery, Timeout));

            // The query is added straight onto LgxUriHost, so RequestQuery must begin with
            // whatever separator the host needs, for example "?action=...".
            Task<string> task = System.Threading.Tasks.Task.Run(() => httpClient.GetStringAsync($"{LgxUriHost}{RequestQuery}"));
            // The timeout is in seconds: the default 30 gives a 30000 ms wait; a failed request
            // comes back as an AggregateException from Wait or Result.
            task.Wait(Timeout * 1000);
            string response = task.Result;
            LOG.LogDebug(response);

            // Every reply is decrypted, so callers get plain text.
            Cipher cipher = new Cipher("CIPHER_KEY_PLACEHOLDER");
            response = cipher.Decrypt(response, null);

            LOG.LogInfo($"LgxGet() done");
            LOG.LogDebug(response);

            return response;
        }

        /// <summary>
        /// Finds the carrier and SERVICE entry whose SOURCES hold the parsed ID, and returns a
        /// ShippingService with a copied XML, carrier ID, description and carrier service ID. When
        /// CARRIER_ELEMENTS/SERVICE_ID has CASE children, the ID is chosen by testing them against
        /// Shipment.
        /// </summary>
        public lgx.ShippingService CreateService(string ServiceID, XElement Shipment = null)
        {
            LOG.LogInfo($"{this.GetType()}.CreateService('{ServiceID}') started.");

            lgx.ShippingService service = new lgx.ShippingService();
            service.LgxId = ServiceID;

            XElement XCarrier;
            string Source = ServiceID;
            string sShipperID = "";

            //is it from proship?
            if (Source.StartsWith("BWTI_") || Source.StartsWith("PSALF_"))
                sShipperID = "PS";
            else
            {
                //it is not from proship, find where it's from.
                if (!Source.Contains("^") && Source.Contains("."))
                    Source = Misc.ReplaceFirst(Source, ".", "^");
                // Example: "ABC.GND" becomes "ABC^GND", giving shipper "ABC" and ID "GND"; "X^Y^Z"
                // gives "X" and "Y"; an ID with no separator keeps an empty shipper.
                string[] sParts = Source.Split('^');
                if (sParts.Length > 1)
                {
                    sShipperID = sParts[0];
                    Source = sParts[1];
                }
            }

            // With an empty shipper, XPathStep yields "", so the path reads SOURCES//ID and
            // matches the ID under any source element.
            string sPath = $"//CARRIER[SERVICE/SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]";
            LOG.LogDebug($"Service XPath: {sPath}");
            XCarrier = Services.XPathSelectElement(sPath);

            if (XCarrier == null)
                throw new Exception($"Unable to determine carrier for \"{Source}\".");

            service.CarrierID = XmlLinq.GetElementValueOrDefault(XCarrier, "ID", null);

            // Serializing and re-parsing makes a detached copy, so the SOURCE_ID and CARRIER
            // elements added below never change the Services tree.
            service.Xml = XElement.Parse(XCarrier.XPathSelectElement($"./SERVICE[SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]").ToString());
            service.Xml.Add(new XElement("SOURCE_ID", ServiceID));
            service.Xml.Add(
                new XElement("CARRIER",
                            new XElement("ID", XCarrier.Element("ID").Value),
                            new XElement("NAME", XCarrier.Element("NAME").Value)
                )
            );

            service.Description = XmlLinq.ReadXPath(service.Xml, "//DESCRIPTION", "");

            XElement carrierServiceIDElements = new XElement("SERVICE_ID");
            try
            {
                // A missing CARRIER_ELEMENTS throws NullReferenceException, which the catch
                // absorbs; the empty SERVICE_ID then stays in place and gives an empty-string
                // CarrierServiceId.
                carrierServiceIDElements = service.Xml.Element("CARRIER_ELEMENTS").Elements("SERVICE_ID").FirstOrDefault() ?? carrierServiceIDElements;
            }
            catch
            {
            }

            //Set the CarrierServiceID now, either directly or from the first matching CASE.
            service.CarrierServiceId = null;
            // A SERVICE_ID with no child elements is used as plain text; one with CASE children
            // needs a Shipment, and with Shipment null the ID stays null.
            if (!carrierServiceIDElements.HasElements)
                service.CarrierServiceId = carrierServiceIDElements.Value;
            else
            {
                //Make sure it has CURRENT_PACKAGE element cause it won't exist for rating.
                if (Shipment != null)
                {
                    if (Shipment.Descendants("CURRENT_PACKAGE").FirstOrDefault() == null)
                    {
                        try
                        {
                            // This changes the caller's Shipment by adding CURRENT_PACKAGE "1"
                            // under the first PACKAGES element, so CASE conditions that refer to
                            // it can be evaluated; if there is no PACKAGES the error is ignored.
                            Shipment.XPathSelectElement(".//PACKAGES").Add(new XElement("CURRENT_PACKAGE", "1"));
                        }
                        catch { }
                    }

                    //Use the first CASE whose IF condition matches the shipment.
                    foreach (XElement element in carrierServiceIDElements.Elements("CASE"))
                    {
                        XElement xIf = element.Element("IF");
                        if (xIf != null)
                        {
                            Console.WriteLine(element.Element("IF").Value);
                            // Each IF is an XPath expression run on the shipment and cast to bool,
                            // so an expression that returns a number or node set throws
                            // InvalidCastException.
                            if ((bool)Shipment.XPathEvaluate(xIf.Value))
                            {
                                // The first matching CASE ends the search; if it has no THEN,
                                // CarrierServiceId stays null even when later CASEs would match.
                                if (element.Element("THEN") != null)
                                {
                                    service.CarrierServiceId = element.Element("THEN").Value;
                                    Console.WriteLine(service.CarrierServiceId);
                                }
                                break;
                            }
                        }
                    }
                }
            }

            LOG.LogInfo($"{this.GetType()}.CreateService() done.");
            LOG.LogDebug(string.Format("{0}", service.Xml));

            return service;
        }

        /// <summary>
        /// The carrier engines' service translations decide the service. A service that no engine
        /// translates is looked up in the SERVICES data the carriers loaded.
        /// </summary>
        public ShippingService GetService(string ServiceID, XElement Shipment)
        {
            try
            {
                // Any exception from the translation lookup, including a mere lack of a match,
                // sends the call to CreateService; exceptions from CreateService reach the caller.
                return GetShippingService(Carriers.Services, Carriers.Translations, ServiceID, Shipment);
            }
            catch (Exception ex)
            {
                LOG.LogDebug($"No engine translation for \"{ServiceID}\" ({ex.Message}).");
                return CreateService(ServiceID, Shipment);
            }
        }

        /// <summary>
        /// Sets up an ICarrierEngine as the carrier engines set themselves up: its carrier info from
        /// the engine's embedded settings, its log, its ENGINES element with the settings and
        /// shippers of its ini file, and its entry in Carriers. The values come back by type.
        /// </summary>
        public Dictionary<Type, object> InitializeCarrierEngine(ICarrierEngine Engine)
        {
            string carrierClass = Engine.GetType().Name;
            // Each engine gets its own LGX-<class>.log in LOG_DIR; LOG_LEVEL defaults to "1" when
            // absent.
            Logger log = new Logger(Path.Combine(XmlLinq.TryGetElementValue(Config.Element("GLOBAL"), "LOG_DIR"), $"LGX-{carrierClass}.log"),
                (Logger.Level)int.Parse(XmlLinq.TryGetElementValue(Config.Element("GLOBAL"), "LOG_LEVEL", "1")), 20000000);
            log.LogInfo($"{carrierClass}.Initialize(): Start.");

            CarrierInfo carrierInfo = LoadCarrierInfo(Engine.GetType().Assembly, carrierClass);
            Carriers.Add(carrierInfo);

            // ENGINES is created on the first engine and then reused; each engine's element is
            // named by its class name in upper case.
            if (Config.Element("ENGINES") == null) Config.Add(new XElement("ENGINES"));
            if (Config.Element("ENGINES").Element(carrierClass.ToUpper()) == null) Config.Element("ENGINES").Add(new XElement(carrierClass.ToUpper()));
            XElement carrierConfig = Config.Element("ENGINES").Element(carrierClass.ToUpper());
            // The element is reused when it already exists, so a second call for the same class
            // appends another LOG element and the ini settings again.
            carrierConfig.Add(new XElement("LOG", new XElement("LOGFILE", log.GetFilename()), new XElement("LOGLEVEL", log.GetLevel())));

            string ini = Path.Combine(XmlLinq.TryGetElementValue(Config.Element("GLOBAL"), "SETTINGS_DIR", ""), $"{carrierClass}.ini");
            List<XElement> settings = LoadCarrierSettings(ini);
            // The settings list is added only when LoadCarrierSettings returns non-null; the
            // shippers are always added.
            if (settings != null) carrierConfig.Add(settings);
            carrierConfig.Add(LoadShippers(ini));
            carrierConfig.SetOrAddElementValue("STATUS", "INITIALIZED");
            log.LogInfo($"{carrierClass}.Initialize(): End.");

            // Keyed by type, so a caller reads, for example, the logger with
            // result[typeof(Logger)] and casts it.
            return new Dictionary<Type, object> {
                { typeof(string), carrierClass },
                { typeof(XElement), carrierConfig },
                { typeof(CarrierInfo), carrierInfo },
                { typeof(Logger), log }
            };
        }

        /// <summary>
        /// Same source parsing and carrier search as CreateService, but returns just the copied
        /// SERVICE element with SOURCE_ID and CARRIER added, without resolving CASE conditions.
        /// </summary>
        public XElement GetService(string ServiceID)
        {
            LOG.LogInfo($"{this.GetType()}.GetService('{ServiceID}') started.");

            XElement XCarrier;
            XElement service;

            string Source = ServiceID;
            string sShipperID = "";

            //is it from proship?
            if (Source.StartsWith("BWTI_") || Source.StartsWith("PSALF_"))
                sShipperID = "PS";
            else
            {
                //it is not from proship, find where it's from.
                if (!Source.Contains("^") && Source.Contains("."))
                    Source = Misc.ReplaceFirst(Source, ".", "^");
                string[] sParts = Source.Split('^');
                if (sParts.Length > 1)
                {
                    sShipperID = sParts[0];
                    Source = sParts[1];
                }
            }

            string sPath = $"//CARRIER[SERVICE/SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]";
            LOG.LogDebug($"Service XPath: {sPath}");
            XCarrier = Services.XPathSelectElement(sPath);

            if (XCarrier == null)
                throw new Exception($"Unable to determine carrier for \"{Source}\".");

            // The parse of ToString detaches the copy from Services, so the additions below stay
            // local.
            service = XElement.Parse(XCarrier.XPathSelectElement($"./SERVICE[SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]").ToString());
            service.Add(new XElement("SOURCE_ID", ServiceID));
            service.Add(
                new XElement("CARRIER",
                            new XElement("ID", XCarrier.Element("ID").Value),
                            new XElement("NAME", XCarrier.Element("NAME").Value)
                )
            );

            LOG.LogInfo($"{this.GetType()}.GetService() done.");
            LOG.LogDebug(string.Format("{0}", service));

            return service;
        }

        public string GetURL(string CarrierID, lgx.ServerEnvironment Environment, string Action)
        {
            LOG.LogInfo($"{this.GetType()}.GetURL('{CarrierID}', '{Environment}', '{Action}') started.");

            // Any environment other than Production reads SANDBOX; for example CarrierID "ABC", a
            // sandbox environment and Action "RATE" give the path .//ABC/URLS/SANDBOX/RATE.
            string sURL = XmlLinq.ReadXPath(Config, $".//{CarrierID}/URLS/{(Environment == lgx.ServerEnvironment.Production ? "PRODUCTION" : "SANDBOX")}/{Action}", "");

            // An empty value is treated the same as a missing one: it is logged and thrown.
            if (StringTools.NullOrEmpty(sURL))
            {
                string message = string.Format("Unable to determine URL for {0}>{1}>{2}", CarrierID, Environment, Action);
                LOG.LogError(message);
                throw (new Exception(message));
            }

            LOG.LogDebug($"URL: {sURL}");

            LOG.LogInfo($"{this.GetType()}.GetURL('{CarrierID}', '{Environment}', '{Action}') done.");
            LOG.LogDebug(sURL, false);

            return sURL;
        }

        /// <summary>
        /// Finds the carrier's PACKAGE_TYPE by parsed source and ID, optionally falling back to the
        /// one marked DEFAULT, and returns a copy tagged with SOURCE_ID and the carrier ID, or
        /// null.
        /// </summary>
        public XElement GetPackaging(string CarrierID, string PackageType, bool ReturnDefault = true)
        {
            LOG.LogInfo(string.Format("{0}.GetPackaging('{1}', '{2}') started.", this.GetType(), CarrierID, PackageType));

            XElement XCarrier;
            XElement package;

            string Source = PackageType;
            string sShipperID = "";

            //is it from proship?
            if (Source.StartsWith("BWTI_") || Source.StartsWith("PSALF_"))
                sShipperID = "PS";
            else
            {
                //it is not from proship, find where it's from.
                if (!Source.Contains("^") && Source.Contains("."))
                    Source = Misc.ReplaceFirst(Source, ".", "^");
                // Same prefix parsing as CreateService: "ABC.BOX" gives shipper "ABC" and ID
                // "BOX".
                if (Source.Split('^').Length > 1)
                {
                    sShipperID = Source.Split('^')[0];
                    Source = Source.Split('^')[1];
                }
            }

            XCarrier = Packaging.XPathSelectElement($"//CARRIER[ID={XPathLiteral(CarrierID)}]");

            // An unknown carrier throws, while an unknown package type returns null or the
            // default.
            if (XCarrier == null)
                throw new Exception($"No packaging types defined for {CarrierID}");

            // This strip runs after Source was parsed, so it changes only the SOURCE_ID text
            // written below, not the lookup.
            if (PackageType.StartsWith("CS."))           //Service Type "CS" means Combined Service Type.
                PackageType = PackageType.Substring(2);

            package = XCarrier.XPathSelectElement($"./PACKAGE_TYPE[SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]");

            // The fallback is the first PACKAGE_TYPE with a DEFAULT child; with ReturnDefault
            // false, or with no such entry, the result is null.
            if (package == null & ReturnDefault)
                // Return default
                package = XCarrier.Elements("PACKAGE_TYPE").Where(X => X.Elements("DEFAULT").Count() > 0).FirstOrDefault();

            if (package != null)
            {
                package = new XElement(package);
                package.Add(new XElement("SOURCE_ID", PackageType));

                package.Add(
                    new XElement("CARRIER",
                        new XElement("ID", XCarrier.Element("ID").Value)
                    )
                );
            }

            LOG.LogInfo(string.Format("{0}.GetPackaging() done.", this.GetType()));
            if (package != null) LOG.LogDebug(string.Format("{0}", package));

            return package;
        }

        public XElement GetChargeType(string CarrierID, string CarrierChargeID)
        {
            LOG.LogInfo($"{this.GetType()}.GetChargeType('{CarrierID}', '{CarrierChargeID}') started.");

            XElement XCarrier;
            XElement XChargeType = null;

            // An unknown carrier leaves XCarrier null and the next call throws; the empty catch
            // makes both a missing carrier and a missing charge type return null.
            try
            {
                XCarrier = ChargeTypes.XPathSelectElement($"//CARRIER[ID={XPathLiteral(CarrierID)}]");
                XChargeType = XCarrier.XPathSelectElement($"./CHARGE_TYPE[CARRIER_ID={XPathLiteral(CarrierChargeID)}]");
            }
            catch
            {
            }

            LOG.LogInfo($"{this.GetType()}.GetChargeType() done.");
            if (XChargeType != null)
                LOG.LogDebug(string.Format("{0}", XChargeType));

            // The element returned is the live node in ChargeTypes, not a copy, so changes to it
            // change that tree.
            return XChargeType;
        }

        public XElement GetShipper(string CarrierID, string ShipperID)
        {
            LOG.LogInfo($"{this.GetType()}.GetShipper('{CarrierID}', '{ShipperID}') start...");

            // The matched shipper is nested inside this new SHIPPER element, and the SHARED
            // children are added next to it.
            XElement shipper = new XElement("SHIPPER");

            try
            {
                // When no shipper matches, Add(null) does nothing, so the result holds only the
                // shared settings; null comes back only when the XPath itself throws, for example
                // for a CarrierID that is not a valid name.
                shipper.Add(Config.XPathSelectElement($"./{CarrierID}/SHIPPERS/SHIPPER[ID={XPathLiteral(ShipperID)}]"));
                LOG.LogDebug($"Shipper[{ShipperID}]: {shipper}");
            }
            catch
            {
                return null;
            }

            try
            {
                // A carrier without SHIPPERS or SHARED throws here and is ignored, which leaves
                // only the matched shipper.
                shipper.Add(Config.Element(CarrierID).Element("SHIPPERS").Element("SHARED").Elements());
            }
            catch
            { }

            LOG.LogInfo($"{this.GetType()}.GetShipper('{CarrierID}', '{ShipperID}') done...");
            return shipper;
        }

        public XElement LoadShipperFromRequest(XElement Request, ref Dictionary<string, XElement> ShipmentSettings)
        {
            LOG.LogInfo($"{this.GetType()}.LoadShipperFromRequest() started.");

            string Shipper = "";
            string carrierID = "";

            Shipper = XmlLinq.ReadXPath(Request, "//SHIPPER", "");
            LOG.LogDebug("Shipper: " + Shipper);

            //Shipper is required
            if (Shipper.Length == 0)
                throw new Exception("Required field missing: SHIPPER");

            // The service is loaded first when absent, because the shipper's carrier is read from
            // the service's CARRIER/ID.
            if (!ShipmentSettings.ContainsKey("service"))
                LoadServiceFromRequest(Request, ref ShipmentSettings);

            carrierID = (ShipmentSettings["service"].Element("CARRIER").Element("ID").Value);

            if (carrierID.Length == 0) throw new Exception("Unable to determine carrier from shipment.");

            // The returned element is the live node inside Config, not a copy, so changes made
            // through ShipmentSettings["shipper"] change the configuration.
            XElement xShipper = Config.XPathSelectElement($"./{carrierID}/SHIPPERS/SHIPPER[ID={XPathLiteral(Shipper)}]");

            if (xShipper == null)
                throw new Exception(string.Format("Shipper \"{0}\" not configured for \"{1}\"", Shipper, carrierID));

            //Set shipment settings
            if (ShipmentSettings.ContainsKey("shipper"))
                ShipmentSettings["shipper"] = xShipper;
            else
                ShipmentSettings.Add("shipper", xShipper);

            LOG.LogInfo($"{this.GetType()}.LoadShipperFromRequest() done.");
            LOG.LogDebug(string.Format("{0}", xShipper));

            return xShipper;
        }

        public XElement LoadServiceFromRequest(XElement Request, ref Dictionary<string, XElement> ShipmentSettings)
        {
            LOG.LogInfo($"{this.GetType()}.LoadServiceFromRequest() started.");

            string Service = "";

            // Takes the first SERVICE element anywhere in the request, in document order; a
            // request without one throws NullReferenceException.
            Service = Request.XPathSelectElement("//SERVICE").Value;

            LOG.LogDebug(string.Format("Service: {0}", Service));

            // Uses the XElement overload, so CASE-based carrier service IDs are not resolved here.
            XElement xService = GetService(Service);

            //Add shipment settings
            if (ShipmentSettings.ContainsKey("service"))
                ShipmentSettings["service"] = xService;
            else
                ShipmentSettings.Add("service", xService);

            LOG.LogInfo($"{this.GetType()}.LoadServiceFromRequest() done.");
            LOG.LogDebug(string.Format("{0}", xService));

            return xService;
        }

        public string GetShipperSetting(string sCarrier, string sShipper, string sKey, string sDefault = "")
        {
            LOG.LogInfo("LGX.GetShipperSetting('" + sShipper + "', '" + sKey + "', '" + sDefault + "') start.");
            string r;
            // Lookup order: the named shipper's element first, then the carrier's SHARED element,
            // then sDefault; a value found on the shipper hides the shared one, even when empty.
            r = XmlLinq.ReadXPath(Config, string.Format("./{0}/SHIPPERS/SHIPPER[ID={1}]/{2}", sCarrier, XPathLiteral(sShipper), sKey), null);
            if (r == null)
                r = XmlLinq.ReadXPath(Config, string.Format("./{0}/SHIPPERS/SHARED/{1}", sCarrier, sKey), sDefault);

            LOG.LogInfo("LGX.GetShipperSetting() end ('" + r + "')");
            return r;
        }

        private static string XPathStep(string name)
        {
            // Example: "PS" becomes a *[name()=...] step that matches a child named PS; null or
            // empty gives "", which leaves an empty step in the caller's path.
            return string.IsNullOrEmpty(name) ? "" : $"*[name()={XPathLiteral(name)}]";
        }

        /// <summary>
        /// The five convenience overloads wrap their single values in lists and pass them to the
        /// list-and-list overload, which builds the element.
        /// </summary>
        public XElement CreateServiceElement(string Source, string CarrierServiceID, string Description = null)
        {
            List<string> Sources = new List<string> { Source };
            List<XElement> CarrierElements = new List<XElement> { new XElement("SERVICE_ID", CarrierServiceID) };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(List<string> Sources, string CarrierServiceID, string Description = null)
        {
            List<XElement> CarrierElements = new List<XElement> { new XElement("SERVICE_ID", CarrierServiceID) };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(string Source, XElement CarrierElement, string Description = null)
        {
            List<string> Sources = new List<string> { Source };
            List<XElement> CarrierElements = new List<XElement> { CarrierElement };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(List<string> Sources, XElement CarrierElement, string Description = null)
        {
            List<XElement> CarrierElements = new List<XElement> { CarrierElement };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(string Source, List<XElement> CarrierElements, string Description = null)
        {
            List<string> Sources = new List<string> { Source };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        /// <summary>
        /// Builds a SERVICE with an optional DESCRIPTION, then SOURCES and CARRIER_ELEMENTS, in the
        /// shape the GetService and CreateService lookups search.
        /// </summary>
        public XElement CreateServiceElement(List<string> Sources, List<XElement> CarrierElements, string Description = null)
        {
            XElement service = new XElement("SERVICE");
            if (Description != null)
                service.Add(new XElement("DESCRIPTION", Description));
            service.Add(new XElement("SOURCES"));
            service.Add(new XElement("CARRIER_ELEMENTS"));

            foreach (string source in Sources)
            {
                // Each source must be "prefix^id": one without ^ makes s[1] throw, and the prefix
                // must be a valid XML element name; with "PS^A" and "PS^B", one PS element gets
                // two ID children.
                string[] s = source.Split('^');
                if (!service.Element("SOURCES").Elements(s[0]).Any())
                    service.Element("SOURCES").Add(new XElement(s[0]));

                service.Element("SOURCES").Element(s[0]).Add(new XElement("ID", s[1]));
            }

            foreach (XElement carrierElement in CarrierElements)
                service.Element("CARRIER_ELEMENTS").Add(carrierElement);

            return service;
        }
    }
    }
}
