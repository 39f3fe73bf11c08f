/*
 * Extension methods that bring a carrier engine up from configuration and then turn incoming XML
 * requests into transaction objects and REST clients. InitializeEngine has to run first: it
 * creates the engine's log, loads its settings, services and translations from embedded JSON
 * resources, registers the engine in the interface's carrier list and records status under ENGINES
 * in the shared configuration XML. CreateTransactionInfo then calls GetService and
 * CreateShippingParty to resolve the service and each party that the request type needs, and picks
 * production or test. GetApiRequestUrl and CreateRestClient build the endpoint from the engine's
 * settings plus values read from the transaction or the request.
 */
#pragma warning disable IDE0017 // Simplify object initialization
#pragma warning disable IDE0053 // Use expression body for lambda expressions
#pragma warning disable IDE0079 // Remove unnecessary suppression
#pragma warning disable IDE0051 // Remove unused private members
#pragma warning disable IDE0060 // Remove unused parameter

using static LGX.LgxCommon;
using TalvaTo;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using static TalvaTo.XmlLinq;

namespace LGX
{
    public static class LgxExtensions
    {
        public static ShippingService GetSS(this List<CarrierInfo> Carriers, string TranslateKey)
        {
            return null;
        }

        /// <summary>
        /// Passes straight through to the shipper's own GetString, so a missing setting is handled
        /// however Shipper handles it.
        /// </summary>
        public static string GetString(this KeyValuePair<string, Shipper> _shipper, string Setting)
        {
            return _shipper.Value.GetString(Setting);
        }

        /// <summary>
        /// Builds the endpoint as the environment's base URI followed by the
        /// "&lt;type&gt;-resource" setting, with the type lower-cased. For example, a Rate
        /// transaction with no RequestType argument reads "rate-resource".
        /// </summary>
        public static string GetApiRequestUrl(this ShipTransactionInfo _ti, string RequestType = null)
        {
            string rtn = _ti.CarrierEngine.Settings.BaseURI(_ti.ServerEnvironment);
            rtn += _ti.CarrierEngine.Settings.GetSetting($"{(RequestType == null ? _ti.RequestType.ToString().ToLower() : RequestType.ToLower())}-resource", _ti.ServerEnvironment);
            string regexMatch = @"({{.*?}})";
            // Placeholders are resolved one at a time, earliest first, until none remain. TI: and
            // RQ: values are escaped for the URL, so only a substituted setting that itself
            // contains "{{...}}" is expanded on the next pass.
            while (Regex.IsMatch(rtn, regexMatch))
            {
                Match rx = Regex.Match(rtn, regexMatch);
                string rxKey = rx.Value.Substring(2, rx.Value.Length - 4);
                string rxValue = rx.Value;
                // TI: keys are read against the XML form of the whole transaction info, and RQ:
                // keys against the original request. A missing node becomes an empty string rather
                // than being left in place.
                if (rxKey.StartsWith("TI:", Misc.CaseInsensitive)) rxValue = Uri.EscapeDataString(_ti.ToXml().ReadXPath(rxKey.Substring(3)) ?? "");
                else if (rxKey.StartsWith("RQ:", Misc.CaseInsensitive)) rxValue = Uri.EscapeDataString(_ti.Transaction.ReadXPath(rxKey.Substring(3)) ?? "");
                else rxValue = _ti.CarrierEngine.Settings.GetSetting(rxKey, _ti.ServerEnvironment);
                // Replace swaps every occurrence of the same placeholder text at once, so a
                // placeholder repeated in the template is looked up only once.
                rtn = rtn.Replace(rx.Value, rxValue);
            }
            return rtn;
        }

        /// <summary>
        /// Resolves the URL through GetApiRequestUrl, so a RequestType given here overrides the
        /// transaction's own type when the resource setting is chosen.
        /// </summary>
        public static RestClient CreateRestClient(this ShipTransactionInfo TI, string RequestType = null)
        {
            string resourceUrl = TI.GetApiRequestUrl(RequestType);
            RestClientOptions restClientOptions = new RestClientOptions(resourceUrl);
            restClientOptions.MaxTimeout = -1;
            // The interface-wide proxy is applied only when one is configured. Otherwise
            // RestSharp's default handling is left alone.
            if (TI.CarrierEngine.LGXI.Proxy != null) restClientOptions.Proxy = TI.CarrierEngine.LGXI.Proxy;
            // When a proxy is set, the log records the host and port that the proxy picks for this
            // exact URL, which can differ per destination.
            TI.CarrierEngine.Log.LogDebug($"URI: {restClientOptions.BaseUrl}{(restClientOptions.Proxy != null ? $" {{proxy:{{{restClientOptions.Proxy.GetProxy(restClientOptions.BaseUrl).Host}:{restClientOptions.Proxy.GetProxy(restClientOptions.BaseUrl).Port}}}" : "")}");
            return new RestClient(restClientOptions);
        }

        /// <summary>
        /// Prepares a carrier engine: it creates the log, loads the embedded JSON settings,
        /// registers the engine under its ID and loads the shipper list. It returns false, with the
        /// error recorded under the engine's STATUS node, when loading the settings fails.
        /// </summary>
        public static bool InitializeEngine(this CarrierEngine _carrEng, LgxInterface LGXI)
        {
            // This sets the protocol for the whole process, not just for this engine, so every
            // engine initialized later inherits TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            _carrEng.Class = _carrEng.GetType().Name;
            _carrEng.LGXI = LGXI;
            // The log file is named after the runtime class, for example LGX-MyCarrier.log in
            // GLOBAL/LOG_DIR. The level is parsed from LOG_LEVEL, default 1, so a non-numeric
            // value throws here, before the try block.
            _carrEng.Log = new Logger(Path.Combine(_carrEng.LGXI.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR"), $"LGX-{_carrEng.Class}.log"), (Logger.Level)int.Parse(_carrEng.LGXI.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL","1")), maxSize: 20000000);
            _carrEng.Log.LogInfo($"{_carrEng.Class}.Initialize(): Start.");
            XElement xEngine = new XElement(_carrEng.Class.ToUpper());
            _carrEng.Log.LogDebug(_carrEng.LGXI.Config.ToString(SaveOptions.DisableFormatting));

            // ENGINES must exist before the per-class child can be added under it. Both steps only
            // add what is missing, so any content already in the config is kept.
            if (_carrEng.LGXI.Config.Element("ENGINES") == null)
                _carrEng.LGXI.Config.Add(new XElement("ENGINES"));
            if (_carrEng.LGXI.Config.Element("ENGINES").Element(_carrEng.Class.ToUpper()) == null)
                _carrEng.LGXI.Config.Element("ENGINES").Add(new XElement(_carrEng.Class.ToUpper()));
            xEngine = _carrEng.LGXI.Config.Element("ENGINES").Element(_carrEng.Class.ToUpper());
            _carrEng.Log.LogDebug(xEngine.ToString(SaveOptions.DisableFormatting));

            // STATUS starts as "Initializing..." and ends either replaced by an error element in
            // the catch below or set to INITIALIZED at the end, so readers of the config can see
            // how far startup got.
            xEngine.Add(new XElement("STATUS", "Initializing..."));
            xEngine.Add(new XElement("LOG",
                    new XElement("LOGFILE", _carrEng.Log.GetFilename()),
                    new XElement("LOGLEVEL", _carrEng.Log.GetLevel())
                    ));

            try
            {
                _carrEng.Log.LogDebug($"Detect calling assembly...");
                // Resources are read from the assembly whose code called this method, which is how
                // each engine supplies its own JSON files without naming them.
                Assembly engineAssembly = System.Reflection.Assembly.GetCallingAssembly();
                string[] resources = engineAssembly.GetManifestResourceNames();
                _carrEng.Log.LogDebug($"Load settings from {engineAssembly.GetName().Name}...");
                _carrEng.Log.LogTrace(string.Join("|", resources));
                // The three files load in a fixed order, and the first one that can't be found or
                // parsed aborts the rest. Settings must succeed, because carrier-id and
                // carrier-name are read from it right after.
                foreach (string settingsType in "settings;services;translations".Split(';'))
                {
                    string regxPattern = string.Format(@"\w*.settings.\w*-{1}.json", _carrEng.Class, settingsType);
                    try
                    {
                        // First throws when no resource name matches. That exception is wrapped
                        // below with the pattern that failed, which makes a missing embedded file
                        // easy to spot in the log.
                        string resourceName = resources.First(R => Regex.IsMatch(R, regxPattern));
                        using (Stream stream = engineAssembly.GetManifestResourceStream(resourceName))
                        {
                            switch (settingsType)
                            {
                                case "settings": _carrEng.Settings = CarrierSettings.Load(stream); break;
                                case "services": _carrEng.Services = ShippingServices.Load(stream); break;
                                case "translations": _carrEng.Translations = ShippingServiceTranslations.Load(stream); break;
                            }
                        }
                    }
                    catch (Exception ex) { throw new Exception($"Unable to load settings [{regxPattern}]", ex); }
                }

                // The ID falls back to the upper-cased class name and the display name to the
                // class name, so engines without these settings still register under a predictable
                // key.
                _carrEng.ID = _carrEng.Settings.GetSetting("carrier-id", null, Default: _carrEng.Class.ToUpper());
                _carrEng.Name = _carrEng.Settings.GetSetting("carrier-name", null, _carrEng.Class);
                // Renames the engine's node in the config from the class name to the carrier ID,
                // so later status and shipper data sit under the ID.
                xEngine.Name = _carrEng.ID;
                // ReferenceLoopHandling.Ignore is needed because the engine refers back to LGXI,
                // which holds the engine in its carrier list.
                _carrEng.Log.LogDebug(JsonConvert.SerializeObject(_carrEng, Formatting.None,
                    new JsonSerializerSettings() {  ReferenceLoopHandling = ReferenceLoopHandling.Ignore }));

            }
            catch (Exception ex)
            {
                _carrEng.Log.LogError(ex.Message);
                _carrEng.Log.LogDebug(ex.ToString());
                // The interim status text is cleared and replaced by an error element, so callers
                // inspecting STATUS see the failure message.
                xEngine.Element("STATUS").RemoveAll();
                xEngine.Element("STATUS").Add(LgxCommon.CreateXError(ex.Message));
                return false;
            }

            // Registration happens only after settings load, because the key is the ID read from
            // them.
            _carrEng.LGXI.Carriers.Add(_carrEng.ID, _carrEng);
            // LOAD SHIPPER CONFIGURATION
            _carrEng.CarrierIni = Path.Combine(_carrEng.LGXI.Config.Element("GLOBAL").TryGetElementValue("SETTINGS_DIR", ""), $"{_carrEng.ID}.ini");
            XElement xShippers = null;
            // Shippers are looked for first directly under the config root, at <CLASS>/SHIPPERS.
            // Only when that node is absent does the legacy ini file supply them.
            xShippers = _carrEng.LGXI.Config.XPathSelectElement($"./{_carrEng.Class.ToUpper()}/SHIPPERS");
            //Legacy read shippers node from ini file...
            if (xShippers == null && File.Exists(_carrEng.CarrierIni)) xShippers = _carrEng.LGXI.LoadShippers(_carrEng.CarrierIni);
            _carrEng.Shippers = _carrEng.LoadShippers(_carrEng.CarrierIni);
            _carrEng.Shippers.Clear();
            if(xShippers != null)
            {
                xEngine.Add(xShippers);
                // Each SHIPPER element becomes one Shipper whose keys are the lower-cased child
                // element names, so <ACCOUNT> is stored as "account".
                if (_carrEng.Shippers.Count == 0 && xShippers.Elements("SHIPPER").Count() > 0)
                {
                    foreach (XElement xShipper in xShippers.Elements("SHIPPER"))
                    {
                        Shipper s = new Shipper();
                        foreach (XElement xSetting in xShipper.Elements())
                        {
                            s.Add(xSetting.Name.LocalName.ToLower(), xSetting.Value);
                        }
                        _carrEng.Shippers.Add(s);
                    }
                }
            }

            object iniSettings = null;
            // Carrier settings from the ini file are attached to the engine node only when the
            // file exists and the loader returns something.
            if (File.Exists(_carrEng.CarrierIni)) iniSettings = _carrEng.LGXI.LoadCarrierSettings(_carrEng.CarrierIni);
            if (iniSettings != null) xEngine.Add(iniSettings);

            xEngine.SetOrAddElementValue("STATUS", "INITIALIZED");
            _carrEng.Log.LogDebug($"{xEngine}", false);
            _carrEng.Log.LogDebug(JsonConvert.SerializeObject(_carrEng.Settings),false);
            _carrEng.Log.LogDebug(JsonConvert.SerializeObject(_carrEng.Services), false);
            _carrEng.Log.LogDebug(JsonConvert.SerializeObject(_carrEng.Translations), false);
            _carrEng.Log.LogDebug(JsonConvert.SerializeObject(_carrEng.Shippers),false);
            _carrEng.Log.LogInfo($"{_carrEng.Class}.Initialize(): End.");
            return true;
        }

        #region ShipTransactionInfo, CarrierEngine, ShippingParty Extensions
        /// <summary>
        /// Creates the per-request transaction object. With no IncludeParameters, the request's
        /// root element picks the request type and which parts to resolve, and each entity then
        /// resolved is added in a fixed order.
        /// </summary>
        public static ShipTransactionInfo CreateTransactionInfo(this CarrierEngine _carrEngine, XElement Request, params object[] IncludeParameters)
        {
            // Below Dump level only the call is logged. At Dump level the full request XML is
            // written as well.
            if(_carrEngine.Log.GetLevel() < Logger.Level.Dump)
                _carrEngine.Log.LogInfo($@"{_carrEngine.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) start...");
            else
                _carrEngine.Log.LogDebug($"{_carrEngine.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) start:\n{Request}");
            ShipTransactionInfo rtn = new ShipTransactionInfo();
            rtn.Transaction = Request;
            rtn.CarrierEngine = _carrEngine;
            if (IncludeParameters.Length == 0)
            {
                // An unrecognized root name leaves RequestType at its default and
                // IncludeParameters empty, so nothing below is resolved and the result carries
                // only the request and engine.
                switch (Request.Name.LocalName)
                {
                    case "RATEREQUEST":
                        rtn.RequestType = RequestType.Rate;
                        IncludeParameters = new object[] {
                            ServerEnvironment.Production,
                            ShippingEntityType.Service, ShippingEntityType.Shipper,
                            ShippingEntityType.Origin, ShippingEntityType.Consignee };
                        break;
                    case "SHIPREQUEST":
                        rtn.RequestType = RequestType.Ship;
                        IncludeParameters = new object[] {
                            ServerEnvironment.Production,
                            ShippingEntityType.Service, ShippingEntityType.Shipper,
                            ShippingEntityType.Origin, ShippingEntityType.Consignee, ShippingEntityType.ThirdParty, ShippingEntityType.UltimateDestination };
                        break;
                    case "VOIDREQUEST":
                        rtn.RequestType = RequestType.Void;
                        IncludeParameters = new object[] {
                            ServerEnvironment.Production, ShippingEntityType.Service, ShippingEntityType.Shipper
                        };
                        break;
                    case "CLOSEREQUEST":
                        rtn.RequestType = RequestType.Close;
                        IncludeParameters = new object[] {
                            ServerEnvironment.Production, ShippingEntityType.Shipper
                        };
                        break;
                }
                _carrEngine.Log.LogDebug("RequestType: " + rtn.RequestType.ToString());
            }
            // Service is resolved before the parties because Shipper and Origin receive
            // rtn.Service. Resolving it here spares each of them from looking it up again.
            if (IncludeParameters.Contains(ShippingEntityType.Service))
            {
                rtn.Service = GetService(_carrEngine, Request.ReadXPath("//SERVICE"),Request);
                if (rtn.Service == null) throw new Exception("Unable to determine service.");
            }
            if (IncludeParameters.Contains(ShippingEntityType.Shipper))
            {
                rtn.Shipper = CreateShippingParty(_carrEngine, ShippingEntityType.Shipper, Request, rtn.Service, false);
                if (rtn.Shipper == null) throw new Exception("Unable to determine shipper.");
            }
            if (IncludeParameters.Contains(ShippingEntityType.Origin))
            {
                rtn.Origin = CreateShippingParty(_carrEngine, ShippingEntityType.Origin, Request, rtn.Service, false);
                if (rtn.Origin == null) throw new Exception("Unable to determine origin.");
            }
            if (IncludeParameters.Contains(ShippingEntityType.Consignee))
            {
                // The consignee is loaded without a service because its data always comes from the
                // request, never from configured shipper settings.
                rtn.Consignee = CreateShippingParty(_carrEngine, ShippingEntityType.Consignee, Request, false);
                if (rtn.Consignee == null) throw new Exception("Unable to determine consignee.");
            }
            if (IncludeParameters.Contains(ShippingEntityType.ThirdParty))
            {
                // TERMS defaults to "1" when absent. A bill-to party is required only when TERMS
                // is 3, THIRDPARTY or TPB in any case; otherwise a missing BILLTO just leaves
                // ThirdParty null.
                bool thirdPartyTransaction = "3;THIRDPARTY;TPB".Split(';').Contains(Request.ReadXPath("//COMMON/TERMS", "1"), StringComparer.OrdinalIgnoreCase);
                rtn.ThirdParty = CreateShippingParty(_carrEngine, ShippingEntityType.ThirdParty, Request, !thirdPartyTransaction);
            }
            if(IncludeParameters.Contains(ShippingEntityType.UltimateDestination))
            {
                rtn.UltimateDestination = CreateShippingParty(_carrEngine, ShippingEntityType.UltimateDestination, Request, true);
            }
            // Production here means "choose the environment". It starts as production and switches
            // to test when the shipper's TEST value, falling back to APITEST and then "N", is a
            // yes value. This reads rtn.Shipper, so Shipper has to be resolved before this step.
            if (IncludeParameters.Contains(ServerEnvironment.Production))
            {
                rtn.ServerEnvironment = ServerEnvironment.Production;
                if(LgxCommon.YesValues.Contains(rtn.Shipper.GetElement("TEST",rtn.Shipper.GetElement("APITEST","N")), StringComparer.OrdinalIgnoreCase)) rtn.ServerEnvironment = ServerEnvironment.Test;
            }
            _carrEngine.Log.LogInfo($@"{_carrEngine.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) done.");
            return rtn;
        }

        /// <summary>
        /// Resolves a request's service code to a ShippingService. An "LGX." code is looked up
        /// directly; any other code goes through the "service" translations. It throws rather than
        /// returning null when nothing matches.
        /// </summary>
        public static ShippingService GetService(this CarrierEngine _carrEng, string ServiceID, XElement? Shipment = null)
        {
            _carrEng.Log.LogInfo($@"{_carrEng.GetType()}.CreateService('{ServiceID}') started.");
            ShippingService rtn = null;
            if (ServiceID.StartsWith("LGX."))
                rtn = _carrEng.Services[ServiceID];
            if (rtn == null)
            {
                // A definition matches the raw code or the code with a "CS." prefix, so a request
                // value of "GND" also finds a definition keyed "CS.GND". The first matching
                // definition wins.
                ShippingServiceTranslationDefinition? def = _carrEng.Translations["service"]
                    .FirstOrDefault(X => X.Keys.Contains(ServiceID)||X.Keys.Contains("CS."+ServiceID));
                if (def != null)
                {
                    string? sCarrierSvcID = null;
                    if (def.Branches != null)
                    {
                        // Branches are tried in declared order against the shipment XML, and the
                        // first one that yields a carrier service ID ends the search.
                        foreach (ShippingServiceBranch Branch in def.Branches)
                        {
                            sCarrierSvcID = LgxCommon.ProcessTranslationBranch(Branch, Shipment);
                            if (sCarrierSvcID != null)
                            {
                                break;
                            }
                        }
                    }
                    // With no branch matching, the definition's fixed "service-id" translation is
                    // used.
                    if (sCarrierSvcID == null)
                        sCarrierSvcID = def.Translations["service-id"];
                    if (sCarrierSvcID != null)
                        rtn = _carrEng.Services.First(X => X.Key == sCarrierSvcID).Value;
                }
            }
            if (rtn == null) throw new Exception($"Unable to determine carrier/service for \"{ServiceID}\"");
            _carrEng.Log.LogInfo($"{_carrEng.GetType()}.CreateService() done.");
            _carrEng.Log.LogDebug($"{JsonConvert.SerializeObject(rtn)}");
            return rtn;
        }

        /// <summary>
        /// Convenience overload with no known service. Shipper and Origin lookups then resolve the
        /// service from the request themselves.
        /// </summary>
        public static ShippingParty CreateShippingParty(this CarrierEngine _carrEng, ShippingEntityType PartyType, XElement XRequest, bool AllowNullResponse = false)
        {
            return CreateShippingParty(_carrEng, PartyType, XRequest, null, AllowNullResponse);
        }
        /// <summary>
        /// Builds one party either from the request's COMMON section or, for Shipper and an Origin
        /// without SHIPFROM, from the configured shipper settings. A party that can't be found
        /// gives null when AllowNullResponse is set, and an exception otherwise.
        /// </summary>
        public static ShippingParty CreateShippingParty(this CarrierEngine _carrEng, ShippingEntityType PartyType, XElement XRequest, ShippingService? Service, bool AllowNullResponse = false)
        {

            if (_carrEng.Log.GetLevel() < Logger.Level.Dump)
                _carrEng.Log.LogInfo($@"{_carrEng.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) start...");
            else
                _carrEng.Log.LogDebug($@"{_carrEng.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) start:
{XRequest.ToString(SaveOptions.DisableFormatting)}
{(Service == null? "<NULL>" : Service.Xml.ToString())}");

            bool proshipTransaction = false;
            // The flat layout, called Proship mode below, is chosen per party. It applies only
            // when that party's *_COUNTRY element exists, so Shipper and ThirdParty always use the
            // nested layout.
            if ((PartyType == ShippingEntityType.Consignee  && XRequest.XPathSelectElement("//COMMON/CONSIGNEE_COUNTRY") != null) ||
                (PartyType == ShippingEntityType.Origin && XRequest.XPathSelectElement("//COMMON/ORIGIN_COUNTRY") != null) ||
                (PartyType == ShippingEntityType.UltimateDestination && XRequest.XPathSelectElement("//COMMON/ULTIMATE_DESTINATION_COUNTRY") != null))
                proshipTransaction = true;

            ShippingParty rtn = new ShippingParty(PartyType);
            if (!proshipTransaction)
            {
                XElement xParty = null;
                if (PartyType == ShippingEntityType.Consignee) xParty = XRequest.XPathSelectElement("//COMMON/SHIPTO");
                else if (PartyType == ShippingEntityType.ThirdParty) xParty = XRequest.XPathSelectElement("//COMMON/BILLTO");
                else if (PartyType == ShippingEntityType.UltimateDestination) xParty = XRequest.XPathSelectElement("//COMMON/UDEST");
                else if (PartyType == ShippingEntityType.Origin || PartyType == ShippingEntityType.Shipper)
                {
                    xParty = null;
                    if (PartyType == ShippingEntityType.Origin) xParty = XRequest.XPathSelectElement("//COMMON/SHIPFROM");
                    if (xParty == null)
                    {//get shipper from shipper generic settings (based on ShipperID)
                        try
                        {
                            // The shipper ID comes from the request's SHIPPER value and selects
                            // which configured shipper's settings fill the party.
                            string? ShipperID = XRequest.ReadXPath($"//SHIPPER");
                            xParty = new XElement("SHIPPER");
                            // GetService throws when it can't resolve the service. The outer catch
                            // turns that, like any failure here, into a null party.
                            if (Service == null) Service = _carrEng.GetService(XRequest.ReadXPath($"//SERVICE"), XRequest);
                            if (Service == null) throw new Exception($"Unable to determine carrier for {XRequest.ReadXPath($"//SERVICE")}");
                            try { 
                                // A shipper ID with no settings only logs at debug level, and the
                                // empty element left behind is turned into null just below.
                                xParty.Add(_carrEng.Shippers.GetSettingsAsXml(ShipperID));
                            }
                            catch {
                                _carrEng.Log.LogDebug($"No elements for {Service.CarrierID}-{ShipperID}.");
                            }
                            if (!xParty.HasElements) xParty = null;
                            _carrEng.Log.LogDebug($"Shipper[{Service.CarrierID}-{ShipperID}]: {xParty}");
                        }
                        catch (Exception ex)
                        {
                            xParty = null;
                            _carrEng.Log.LogError(ex.Message);
                            _carrEng.Log.LogDebug($"{ex}");
                        }
                    }
                }
                if (xParty == null) rtn = null;
                else
                {
                    _carrEng.Log.LogDebug($"Load entity from {xParty.Name.LocalName}...");
                    // The source elements are copied into the party XML first, so the field reads
                    // below and any later writes to COUNTRY, CITY and STATE all work on that copy.
                    rtn.Xml.Add(xParty.Elements());
                    rtn.ID = rtn.Xml.GetElementValueOrDefault("ID");
                    rtn.Account = rtn.Xml.GetElementValueOrDefault("ACCOUNT");
                    rtn.Company = rtn.Xml.GetElementValueOrDefault("COMPANY", "");
                    rtn.Contact = rtn.Xml.GetElementValueOrDefault("CONTACT", "");
                    List<string> Address = new List<string>();
                    // Up to four address lines are kept, and empty ones are skipped, so the array
                    // has no blank entries and may be empty.
                    if (xParty.GetElementValueOrDefault("ADDRESS1", "").Length > 0) Address.Add(rtn.Xml.GetElementValueOrDefault("ADDRESS1", ""));
                    if (xParty.GetElementValueOrDefault("ADDRESS2", "").Length > 0) Address.Add(rtn.Xml.GetElementValueOrDefault("ADDRESS2", ""));
                    if (xParty.GetElementValueOrDefault("ADDRESS3", "").Length > 0) Address.Add(rtn.Xml.GetElementValueOrDefault("ADDRESS3", ""));
                    if (xParty.GetElementValueOrDefault("ADDRESS4", "").Length > 0) Address.Add(rtn.Xml.GetElementValueOrDefault("ADDRESS4", ""));
                    rtn.Address = Address.ToArray();
                    rtn.City = rtn.Xml.GetElementValueOrDefault("CITY", "");
                    rtn.State = rtn.Xml.GetElementValueOrDefault("STATE", "");
                    // ZIP is preferred, and POSTALCODE from the source is used only when ZIP is
                    // absent.
                    rtn.Zip = rtn.Xml.GetElementValueOrDefault("ZIP", xParty.GetElementValueOrDefault("POSTALCODE", ""));
                    rtn.Country = rtn.Xml.GetElementValueOrDefault("COUNTRY", "");
                    // A country longer than two characters is taken to be a name and converted to
                    // its ISO code through the interface's country list, and the converted value
                    // is written back into the party XML.
                    if (rtn.Country.Length > 2)
                    {
                        rtn.Country = LgxCommon.GetCountryISO(_carrEng.LGXI.Countries, rtn.Country);
                        rtn.Xml.SetOrAddElementValue("COUNTRY", rtn.Country);
                    }
                    // When both city and state are empty, a combined CITY_STATE value is placed in
                    // City, so the split below can separate it.
                    if (rtn.City.Length == 0 && rtn.State.Length == 0)
                        rtn.City = rtn.Xml.GetElementValueOrDefault("CITY_STATE", "");
                    // For US and CA parties with no state and a city longer than three characters,
                    // SplitCityState's first part becomes the city and its second the state, each
                    // empty when that part is missing.
                    if ("US;CA".Split(';').Contains(rtn.Country) && rtn.State.Length == 0 && rtn.City.Length > 3)
                    {
                        rtn.State = Misc.SplitCityState(rtn.City).TryGet(1, "");
                        rtn.City = Misc.SplitCityState(rtn.City).TryGet(0, "");
                    }
                    // City and state are written back so the party XML matches the corrected
                    // fields after any split.
                    rtn.Xml.SetOrAddElementValue("CITY", rtn.City);
                    rtn.Xml.SetOrAddElementValue("STATE", rtn.State);
                    rtn.Phone = rtn.Xml.GetElementValueOrDefault("PHONE", "");
                    rtn.Residential = LgxCommon.YesValues.Contains(rtn.Xml.GetElementValueOrDefault("RESIDENTIAL","NO"), StringComparer.CurrentCultureIgnoreCase);
                }
            }
            else
            {
                _carrEng.Log.LogDebug($"Load entity [Proship mode]...");
                string proshipPrefix = "";
                // Consignee and Origin use the party XML's own element name plus an underscore as
                // the prefix. UltimateDestination uses ULTIMATE_DESTINATION_ because its element
                // names differ.
                if (PartyType == ShippingEntityType.Consignee || PartyType == ShippingEntityType.Origin)
                    proshipPrefix = rtn.Xml.Name.LocalName + "_";
                else if (PartyType == ShippingEntityType.UltimateDestination)
                    proshipPrefix = $@"ULTIMATE_DESTINATION_";
                if (proshipPrefix.Length > 0)
                {
                    _carrEng.Log.LogDebug($"Load entity from {proshipPrefix}...");
                    string element = "COMPANY";
                    rtn.Company = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}{element}", "");
                    rtn.Xml.Add(new XElement(element, rtn.Company));
                    element = "CONTACT";
                    rtn.Contact = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}{element}", "");
                    rtn.Xml.Add(new XElement(element, rtn.Contact));
                    List<string> Address = new List<string>();
                    // Only three address lines are read in this layout, and each non-empty one
                    // becomes its own ADDRESS element instead of a numbered one.
                    element = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}ADDRESS1", "");
                    if (element.Length > 0) Address.Add(element);
                    element = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}ADDRESS2", "");
                    if (element.Length > 0) Address.Add(element);
                    element = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}ADDRESS3", "");
                    if (element.Length > 0) Address.Add(element);
                    rtn.Address = Address.ToArray();
                    foreach (string sLine in rtn.Address) rtn.Xml.Add(new XElement("ADDRESS", sLine));
                    element = "CITY";
                    rtn.City = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}{element}", "");
                    rtn.Xml.Add(new XElement(element, rtn.City));
                    element = "STATE";
                    rtn.State = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}{element}", "");
                    rtn.Xml.Add(new XElement(element, rtn.State));
                    element = "POSTALCODE";
                    rtn.Zip = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}{element}", "");
                    // The request's POSTALCODE is stored as ZIP, matching the name the nested
                    // layout reads.
                    rtn.Xml.Add(new XElement("ZIP", rtn.Zip));
                    element = "COUNTRY";
                    rtn.Country = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}{element}", "");
                    rtn.Xml.Add(new XElement(element, rtn.Country));
                    element = "PHONE";
                    rtn.Phone = XRequest.ReadXPath($@"//COMMON/{proshipPrefix}{element}", "");
                    rtn.Xml.Add(new XElement(element, rtn.Phone));
                    element = "RESIDENTIAL";
                    rtn.Residential = LgxCommon.YesValues.Contains(XRequest.ReadXPath($@"//COMMON/{proshipPrefix}{element}","NO"), StringComparer.CurrentCultureIgnoreCase);
                    // RESIDENTIAL is written only when true, so its absence in the party XML means
                    // not residential. ID, Account and country conversion are not set in this
                    // layout.
                    if (rtn.Residential) rtn.Xml.Add(new XElement(element, "Y"));
                }
            }

            if (_carrEng.Log.GetLevel() < Logger.Level.Dump)
                _carrEng.Log.LogInfo($@"{_carrEng.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) done.");
            else
                _carrEng.Log.LogDebug($@"{_carrEng.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) done:
{(rtn != null? rtn.Xml.ToString() : "{null}")}");

            // Only the nested layout can produce null, and here it becomes an exception unless the
            // caller allowed a missing party.
            if (rtn == null && !AllowNullResponse) throw new Exception($"Unable to load {PartyType}");
            return rtn;
        }
        private static List<string> RemoveEmptyStrings(this List<string> StringList)
        {
            for (int i = StringList.Count() - 1; i >= 0; i--)
            {
                StringList[i] = StringList[i].Trim();
                if (StringList[i].Length == 0) StringList.RemoveAt(i);
            }

            return StringList;
        }
        #endregion

    }
}
