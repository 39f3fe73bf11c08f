/*
 * Adapts rate, ship and void requests from the LGX framework to a carrier REST service that
 * exchanges JSON and authenticates with a session token. The constructor registers a config node
 * for the carrier, loads embedded service, packaging and charge lists, loads shipper accounts and
 * fetches a token for each. Rate, Ship and Void each check the static Initialized flag, build
 * transaction info from the request XML and call RenewToken so the static Token matches that
 * shipper. They then send one request per package. Each returns a list that mixes ERROR elements
 * with a shipment result element, and all methods share the static Temp scratch slots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using static LGXCommon;
using TalvaTo;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using RestSharp;

namespace CalvoVel.Carriers
{
    /// <summary>
    /// Most state is static, so all instances share the Token, the Initialized flag and the Temp
    /// scratch slots. The most recent RenewToken call decides which shipper's token every following
    /// request sends.
    /// </summary>
    public class GLS
    {
        #region Initialize These Are Required
        /// <summary>
        /// Set from the runtime type name in the constructor and used in embedded resource names,
        /// log text and the label-format prefix. RenewToken also uses it as the config node name,
        /// which matches CarrierID only while the type name stays the same.
        /// </summary>
        public string ClassName;
        /// <summary>
        /// Set only at the end of the constructor. While it is false, Rate, Ship and Void return a
        /// single not-initialized ERROR, and being static it stays true once any instance finishes
        /// construction.
        /// </summary>
        public static bool Initialized = false;
        /// <summary>
        /// Names the carrier's node under LGX.Config, the log file and the shippers file read from
        /// the settings directory.
        /// </summary>
        public const string CarrierID = "GLS";
        public const string CarrierName = "GLS";

        private Logger log = null;                  // Required by LGX carrier framework
        private LgxInterface LGX = null;            // Required by LGX carrier framework
        #endregion

        #region Boilerplate Elements

        /// <summary>
        /// Shared scratch slots reused by every method here. No slot keeps its value across calls,
        /// so a value must be used before calling a method, such as RenewToken, that writes the
        /// same slot.
        /// </summary>
        private static LGXCommon.TempVars Temp = new TempVars();
        #endregion

        #region Instance Variables
        /// <summary>
        /// Path of the shippers file, SETTINGS_DIR joined with the carrier ID and an .ini
        /// extension; it is read only when the config holds no SHIPPER entries.
        /// </summary>
        static string Ini;
        /// <summary>
        /// Replaced with a new empty dictionary on each construction.
        /// </summary>
        public static Dictionary<string, string> ChargeTypes;
        public static Dictionary<string, XNamespace> NS;
        public static Dictionary<string, string> URL;
        public static Dictionary<string, string> SoapAction;
        public static XDocument XDCountries;
        /// <summary>
        /// Sent in the Token header of every rate, ship and void request. RenewToken overwrites it,
        /// with an empty string when no token could be obtained.
        /// </summary>
        public static string Token;

        /// <summary>
        /// Required initialize.  Get internal logger, and establish an internal reference to the LGX object, read config, etc.
        /// </summary>
        /// <param name="LGXI"></param>
        public GLS(ref LgxInterface LGXI)
        {
            // *********************************************************************
            // Perform initialization functions
            // *********************************************************************
            ClassName = GetType().Name;

            // Setup API instance
            LGX = LGXI;
            // Adds the carrier node with INITIALIZED set to N. It is switched to Y only after
            // resources, shippers and tokens are handled, so an exception during construction
            // leaves it at N.
            LGX.Config.Add(new XElement(CarrierID));
            LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
            // The log file goes in the global LOG_DIR, named after the carrier ID; an empty
            // LOG_DIR leaves just the file name, which resolves against the working directory.
            LGX.Config.Element(CarrierID).Add(
                new XElement("LOG", Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR", ""), $"MIRITIA-{CarrierID}.log")));
            // LOG_LEVEL is parsed as an integer and cast straight to Logger.Level, defaulting to
            // 1. A non-numeric value makes int.Parse throw and aborts construction.
            log = new Logger(LGX.Config.Element(CarrierID).TryGetElementValue("LOG"), (Logger.Level)int.Parse(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL", "1")), 20000000);

            log.LogInfo($"{CarrierID}.Initialize(): Start.", true);

            Ini = Path.Combine(LGX.Config.Element("GLOBAL").GetElementValueOrDefault("SETTINGS_DIR", ""), $"{CarrierID}.ini");
            // Sets the protocol process-wide, so it applies to every later HTTPS call, including
            // the token, rate, ship and void requests below.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            try
            {
                // Build service list
                log.LogDebug($"Building service list...", true);
                // Each embedded list is loaded inside its own try, so a missing or bad resource is
                // logged and the rest of initialization still runs.
                using (Stream res = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(),
                    $"{ClassName}.Resources.{ClassName}-Services.xml"))
                    LGXCommon.LoadXmlResourceStream(ref LGX, res);
            }
            catch (Exception ex) { log.LogError(ex.Message, true); log.LogDebug($"{ex}", true); }
            try
            {
                // Build packaging type list
                log.LogDebug($"Building packaging list...", true);
                using (Stream res = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(),
                    $"{ClassName}.Resources.Packaging.xml"))
                    LGXCommon.LoadXmlResourceStream(ref LGX, res);
            }
            catch (Exception ex) { log.LogError(ex.Message, true); log.LogDebug($"{ex}", true); }
            try
            {
                // Build charge type list
                log.LogDebug($"Building charges list...", true);
                // Unlike the two lists above, a failure here is passed only to LogDebug, not
                // LogError.
                using (Stream res = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(),
                     $"{ClassName}.Resources.Charges.xml"))
                    LGXCommon.LoadXmlResourceStream(ref LGX, res);
            }
            catch (Exception ex) { log.LogDebug($"{ex}", true); }

            // ***************************************
            // Load shipper accounts
            // ***************************************
            Temp.Bool[0] = true;
            // Temp.Bool[0] starts true, meaning shippers are loaded from the ini file. It becomes
            // false only when the config already has at least one SHIPPER. If the SHIPPERS node is
            // missing, the lookup throws, the empty catch swallows it, and the ini file is used.
            try
            {
                Temp.Int[0] = LGX.Config.Element(CarrierID).Element("SHIPPERS").Elements("SHIPPER").Count();
                if (Temp.Int[0] > 0) Temp.Bool[0] = false;
            }
            catch { }
            if (Temp.Bool[0])
            {
                log.LogDebug($"Load shippers from ini...", true);
                // The loaded element is added under the carrier node. The loop below needs it to
                // supply a SHIPPERS node; otherwise Element("SHIPPERS") returns null and
                // construction throws.
                Temp.Xml[0] = LGX.LoadShippers(Ini);
                LGX.Config.Element(CarrierID).Add(Temp.Xml[0]);
            }

            // Fetches a token for every configured shipper before any request is served. A failure
            // for one shipper is logged and the loop moves on to the next.
            foreach (XElement x in LGX.Config.Element(CarrierID).Element("SHIPPERS").Elements("SHIPPER"))
            {
                ShippingParty shipper = ShippingParty.FromXElement(x);
                try
                {
                    RenewToken(shipper);
                }
                catch (Exception ex)
                {
                    log.LogError("Error renewing token.", true); 
                    log.LogDebug(ex.ToString(), false);
                }
            }

            ChargeTypes = new Dictionary<string, string>();





            // Set after all shippers are processed; token failures do not prevent it.
            LGX.Config.Element(CarrierID).SetOrAddElementValue("INITIALIZED", "Y");



            // ***********************************************************************
            // Set initialized flag
            // ***********************************************************************
            Initialized = true;

            log.LogInfo($"{CarrierID}.Initialize(): End.", true);

        }

        /// <summary>
        /// Reuses the shipper's stored token unless it is missing or expires within five minutes;
        /// otherwise it requests a new one with the shipper's USERNAME and PASSWORD headers. A new
        /// token and its expiry are written to the shipper's config entry, and the result ends up
        /// in the static Token.
        /// </summary>
        public void RenewToken(ShippingParty Shipper)
        {
            log.LogInfo($"{ClassName}.RenewToken() start...", true);
            // Check if existing token is still valid, otherwise renew token
            string Tkn = Shipper.GetElement("TOKEN", "");
            string Exp = Shipper.GetElement("TOKENEXPIRATION", "");
            // A missing token or a missing expiry both force a renewal.
            if (StringTools.NullOrEmpty(Tkn) || StringTools.NullOrEmpty(Exp))
                Tkn = "";
            else
            {
                Temp.DateTime[0] = DateTime.MinValue;
                // An expiry that fails to parse leaves MinValue, which counts as expired and
                // forces a renewal.
                DateTime.TryParse(Exp, out Temp.DateTime[0]);
                // Keeps a five-minute margin. An expiry at 10:03 checked at 10:00 is earlier than
                // 10:05, so the token is renewed rather than risk it lapsing during a request.
                if (Temp.DateTime[0] < DateTime.Now.AddMinutes(5))
                {
                    Tkn = "";
                    log.LogInfo($"Expired token detected.", true);
                }
                else
                    log.LogDebug($"Existing token still valid.", true);
            }

            if (StringTools.NullOrEmpty(Tkn))
            {
                log.LogDebug($"Build new token request...", true);
                try
                {
                    // The token call is a GET that carries the credentials as headers with no
                    // body. The token and its expiry come back as response headers, not in the
                    // content.
                    var client = new RestClient("https://api.gls-us.com/Rest/v1/token");
                    var request = new RestRequest();
                    request.Method = RestSharp.Method.Get;
                    request.AddHeader("Username", Shipper.GetElement("USERNAME", ""));
                    request.AddHeader("Password", Shipper.GetElement("PASSWORD", ""));
                    log.LogInfo($"Requesting new token for \"{Shipper.GetElement("USERNAME", "")}\"", true);

                    // Blocks on the async call. If the call or the Token header lookup throws, the
                    // outer catch logs it, Tkn stays empty and Token is cleared below.
                    RestResponse resource = client.GetAsync(request).GetAwaiter().GetResult();
                    log.LogDebug(resource.Content, true);
                    // Headers are traced only above debug level, with the Token header value
                    // masked.
                    if (log.GetLevel() > Logger.Level.DEBUG)
                        foreach (HeaderParameter f in resource.Headers)
                            log.LogTrace($"{f.Name}: {("Token".Equals(f.Name) ? "***" : f.Value)}", false);

                    // Header names are compared case-sensitively. A missing Token or TokenExpiry
                    // header makes FirstOrDefault return null, so the .Value access throws into
                    // the outer catch.
                    Tkn = (resource.Headers.Where(X => X.Name.Equals("Token")).FirstOrDefault().Value).ToString();
                    Exp = (resource.Headers.Where(X => X.Name.Equals("TokenExpiry")).FirstOrDefault().Value).ToString();
                    Temp.DateTime[0] = DateTime.MinValue;
                    // The expiry must match month/day/year with a 12-hour clock and AM/PM in the
                    // invariant culture. A failed parse is only logged, and MinValue is then what
                    // gets stored as the expiry.
                    if (!DateTime.TryParseExact(Exp, "M/d/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out Temp.DateTime[0]))
                        log.LogError($"Error parsing token expire date \"{Exp}\"", true);


                    // save the token and expiration to our config
                    try
                    {
                        // The SHIPPERS node under the carrier node must exist here. Otherwise the
                        // null access is caught by the inner catch and only logged, while Token is
                        // still set below.
                        Temp.Xml[0] = LGX.Config.Element(ClassName).Element("SHIPPERS");
                        // With no SHIPPER entries at all, a new entry holding just the ID, token
                        // and expiry is added.
                        if (Temp.Xml[0].Elements("SHIPPER").Count() == 0)
                        {
                            Temp.Xml[0].Add(
                                new XElement("SHIPPER", 
                                new XElement("ID", Shipper.ID),
                                new XElement("TOKEN", Tkn),
                                new XElement("TOKENEXPIRATION", Temp.DateTime[0])
                                ));
                        }
                        else
                        {
                            // Matches the entry by exact ID. An entry without an ID element throws
                            // during the search, and that is handled by the inner catch.
                            Temp.Xml[0] = Temp.Xml[0].Elements("SHIPPER").Where(X => X.Element("ID").Value.Equals(Shipper.ID)).FirstOrDefault();
                            if (Temp.Xml[0] == null)
                            {
                                // No entry has this ID, so a new one is appended rather than
                                // overwriting another shipper's token.
                                LGX.Config.Element(ClassName).Element("SHIPPERS").Add(new XElement("SHIPPER",
                                new XElement("ID", Shipper.ID),
                                new XElement("TOKEN", Tkn),
                                new XElement("TOKENEXPIRATION", Temp.DateTime[0])));
                            }
                            else
                            {
                                // Updates the matching entry in place, adding TOKEN or
                                // TOKENEXPIRATION if absent.
                                Temp.Xml[0].SetOrAddElementValue("TOKEN", Tkn);
                                Temp.Xml[0].SetOrAddElementValue("TOKENEXPIRATION", Temp.DateTime[0]);
                            }
                        }
                    }
                    catch (Exception ex) { log.LogError($"Error saving token to shipper config.", true); log.LogDebug(ex.ToString(), true); }
                }
                catch (Exception e)
                {
                    log.LogError(e.ToString(), true);
                }
                Token = Tkn;
                Console.WriteLine(Temp.Str[0]);
                Console.WriteLine("{0}", Temp.DateTime[0]);
            }
            // Reached on both paths. Token becomes the still-valid stored token, the newly fetched
            // one, or an empty string when renewal failed, and the next request sends that value.
            Token = Tkn;
            log.LogInfo($"{ClassName}.RenewToken() done.", true);
            log.LogDebug($"Token {(StringTools.NullOrEmpty(Token) ? "not set" : "set")}", true);
        }

        /// <summary>
        /// Rates a shipment by posting one request per distinct combination of package weight and
        /// dimensions, reusing the cached answer for repeats. Transportation, fuel and total
        /// charges are summed over all rated package instances into one Shipment element, which is
        /// appended after any errors.
        /// </summary>
        public List<XElement> Rate(XElement XRq)
        {
            #region Initialization
            log.LogInfo($"{ClassName}.Rate() start...", true);
            log.LogDebug($"{XRq}", false);

            // A class that was never constructed returns a single ERROR whose text is the message
            // itself, unlike the MESSAGE child used below.
            if (!Initialized)
            {
                return new List<XElement>(new XElement[] { new XElement("ERROR", $"{CarrierID} not initialized.") });
            }
            List<XElement> errors = new List<XElement>();

            // Create a useful object for working with this shipment
            ShipTransactionInfo stinfo;
            try
            {
                // A failure building transaction info returns immediately with an ERROR wrapping a
                // MESSAGE child, before any token or rate request.
                stinfo = LGX.InitializeTransactionInfo(XRq);
                if (log.GetLevel() > Logger.Level.DEBUG)
                {
                    log.LogTrace($"Shipper: {stinfo.Shipper.Xml}", true);
                    log.LogTrace($"Origin: {stinfo.Origin.Xml}", true);
                    log.LogTrace($"Consignee: {stinfo.Consignee.Xml}", true);
                }
            }
            catch (Exception e)
            {
                log.LogError(e.Message, true);
                log.LogDebug($"{e}", false);
                errors.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
                return errors;
            }

            Stopwatch sw = new Stopwatch();

            // Renew the token
            RenewToken(stinfo.Shipper);
            #endregion  // Initialization

            // RenewToken above must run first so Token belongs to this request's shipper. The JSON
            // body is one object reused for every package: shipment fields are set once, and the
            // weight and dimension fields are overwritten or removed per package.
            try
            {
                // Build the REST API rate request object
                JObject Rq = new JObject();
                Rq["AccountNumber"] = stinfo.Shipper.Account;
                Rq["OriginZip"] = stinfo.Origin.Zip;
                Rq["DestinationZip"] = stinfo.Consignee.Zip;
                // ShipDate is copied as given; when it is absent, today's date is formatted as
                // MM/dd/yyyy.
                Rq["ShipDate"] = XRq.ReadXPath("//COMMON/SHIPDATE", DateTime.Today.ToString("MM/dd/yyyy"));
                Rq["DeclaredValue"] = 0;
                Rq["CODValue"] = false;
                
                // Signature lists are checked in order and the first match wins: ADULT or A gives
                // ADULT_SIG_REQD, a yes value or REQUIRED gives SIG_REQD, and RELEASE or R gives
                // SIG_NOT_REQD. Anything else keeps SIG_STANDARD.
                Temp.Str[0] = "SIG_STANDARD";
                Temp.Str[1] = XRq.ReadXPath("//COMMON//SIGNATURE_OPTION", "N");
                // Required options are: SIG_STANDARD, SIG_PROHIBIT, SIG_REQD, SIG_NOT_REQD, ADULT_SIG_REQD, ADULT_SIG_NOT_REQD
                if (CheckSpecialServiceFlag(Temp.Str[1], new string[] { "A", "ADULT" }))
                    Temp.Str[0] = "ADULT_SIG_REQD";
                else if (CheckSpecialServiceFlag(Temp.Str[1], YesValues) || CheckSpecialServiceFlag(Temp.Str[1], new string[] { "REQUIRED" }))
                    Temp.Str[0] = "SIG_REQD";
                else if (CheckSpecialServiceFlag(Temp.Str[1], new string[] { "RELEASE", "R" }))
                    Temp.Str[0] = "SIG_NOT_REQD";
                Rq["SignatureCode"] = Temp.Str[0];
                
                // Business address unless the consignee is flagged residential.
                Rq["DeliveryAddressType"] = "B";    // Business
                if (stinfo.Consignee.Residential)
                    Rq["DeliveryAddressType"] = "R";    // Residential

                decimal declaredValue = 0;
                // //PACKAGE searches the whole document that holds XRq, not only below it. Finding
                // no packages throws into the outer catch, so a single error is returned.
                IEnumerable<XElement> pkgNodes = XRq.XPathSelectElements($"//PACKAGE");
                if (pkgNodes.Count() == 0)
                {
                    throw new Exception($"At least one package required in shipment");
                }

                Shipment RateResult = null;
                // Caches each successful rate by its package key so identical packages cost one
                // request. Failed or unavailable rates are not cached, so a later package with the
                // same key sends its own request.
                Dictionary<string, JToken> rates = new Dictionary<string, JToken>();
                int pkgIdx = 0;
                foreach (XElement pkgNode in pkgNodes)
                {
                    pkgIdx++;
                    log.LogDebug($"Pkg:\n{pkgNode}", true);

                    string pkgRateString;
                    Package pkg = new Package();

                    decimal pkgWeight = 0;
                    // An unparsable weight is logged and leaves 0, since TryParse sets its output
                    // to zero on failure.
                    if (!decimal.TryParse(pkgNode.GetElementValueOrDefault("WEIGHT", "0"), out pkgWeight)) log.LogDebug("Unable to parse weight", true);
                    // The weight is sent as a whole number. Decimal Math.Round rounds halves to
                    // even, so 2.5 becomes 2 and 3.5 becomes 4, and the rounded value starts the
                    // cache key.
                    Rq["PackageWeight"] = (int)Math.Round(pkgWeight); 
                    pkgRateString = (Rq["PackageWeight"]).ToString();

                    // Removing the dimensions first keeps a previous package's values from
                    // carrying into a package that has none.
                    Rq.Remove("PackageDimension");
                    // DIMENSION is preferred, and DIMENSIONS is used only when DIMENSION is
                    // absent; the text is upper-cased before parsing.
                    Temp.Str[0] = pkgNode.GetElementValueOrDefault("DIMENSION", pkgNode.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
                    // Dimensions are sent only if length, width and height all parse. Each is
                    // rounded like the weight and appended to the key, so a weight of 12.6 with
                    // 10.2 by 8 by 6.5 gives the key 13@10X8X6.
                    if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                    {
                        log.LogDebug($"Dimensions: ", false);
                        Rq["PackageDimension"] = new JObject();
                        Rq["PackageDimension"]["Length"] = (int)Math.Round(Temp.Dec[1]); ;
                        Rq["PackageDimension"]["Width"] = (int)Math.Round(Temp.Dec[2]); ;
                        Rq["PackageDimension"]["Height"] = (int)Math.Round(Temp.Dec[3]); ;
                        pkgRateString += $"@{Rq["PackageDimension"]["Length"]}X{Rq["PackageDimension"]["Width"]}X{Rq["PackageDimension"]["Height"]}";
                    }

                    log.LogDebug($"Request({pkgRateString}):\n{Rq}", true);

                    // get rates
                    if (rates.ContainsKey(pkgRateString))
                    {
                        // A repeated key sends nothing, and the analysis below reuses the cached
                        // rate.
                        log.LogInfo($"Rate request already sent for \"{pkgRateString}\"", true);
                    }
                    else
                    {
                        log.LogInfo($"Generate {ClassName} api rate request...", true);
 
                        // A new client is built for each uncached package and is routed through
                        // the framework proxy when one is configured.
                        var options = new RestClientOptions("https://api.gls-us.com/Rest/v1/RatesAndTransitTimes");
                        options.Timeout = -1;
                        if (LGX.Proxy != null) options.Proxy = LGX.Proxy;
                        var client = new RestClient(options);
                        var request = new RestRequest();
                        // The Token header carries the value RenewToken set. The body is the
                        // shared JSON object serialized at this moment, so it reflects the current
                        // package.
                        request.AddHeader("Token", Token);
                        request.AddBody(Rq.ToString(), "application/json");

                        if (log.GetLevel() > Logger.Level.DEBUG)
                        {
                            log.LogTrace($"Request:\n", true);
                            foreach (RestSharp.Parameter f in request.Parameters)
                                log.LogTrace($"{f.Name}: {("Token".Equals(f.Name) ? "***" : f.Value)}", true);
                        }

                        log.LogInfo($"Sending request to {ClassName}...", true);
                        // Blocks on the POST. Success is judged from StatusCode inside the JSON
                        // body, not the HTTP status, and content that is not JSON throws into the
                        // outer catch, ending the whole rate with one error and no shipment
                        // element.
                        RestResponse response = client.ExecutePostAsync(request).GetAwaiter().GetResult();
                        if (log.GetLevel() > Logger.Level.DEBUG)
                        {
                            log.LogTrace($"Response headers:\n", true);
                            foreach (HeaderParameter f in response.Headers)
                                log.LogTrace($"{f.Name}: {f.Value}", true);
                        }
                        log.LogDebug($"Response:\n{response.Content}", true);

                        JObject rjson = JObject.Parse(response.Content);
                        Temp.Int[1] = (int)rjson["StatusCode"];
                        if (Temp.Int[1] != 200)
                        {
                            // Error found
                            Temp.Int[2] = (int)rjson["ErrorCount"];
                            // ErrorCount sets how many ErrorDetail entries are read, and each
                            // entry becomes an error with its description and code. The overall
                            // status description is then added, with the status code as its code.
                            JArray errorDetails = (JArray)rjson["ErrorDetail"];
                            for (Temp.Int[3] = 0; Temp.Int[3] < Temp.Int[2]; Temp.Int[3]++)
                            {   // errors
                                errors.Add(CreateXError(errorDetails[Temp.Int[3]]["ErrorDescription"].ToString(), errorDetails[Temp.Int[3]]["ErrorCode"].ToString()));
                            }
                            errors.Add(CreateXError((rjson["StatusDescription"]).ToString(), Temp.Int[1].ToString()));
                        }
                        else
                        {
                            // Check for expected data
                            JToken delServices = ((JArray)rjson["DeliveryServiceTypes"]).Where(X =>
                                (X["ServiceCode"]).ToString().Equals("CPS")).FirstOrDefault();
                            // Only the rate whose ServiceCode is CPS is kept. When none is
                            // returned, nothing is cached, and this package adds nothing to the
                            // result with no error reported.
                            if (delServices == null)
                            {
                                // not available
                            } else
                            {
                                log.LogDebug($"Rate info: {delServices}", true);
                                rates.Add(pkgRateString, delServices);
                            }
                        }
                    }

                    // perform analysis
                    if (rates.ContainsKey(pkgRateString))
                    {
                        // Add package specific rate info
                        int pkgCount = int.Parse(pkgNode.GetElementValueOrDefault("QUANTITY", "1"));
                        // pkgCount comes from QUANTITY, defaulting to 1. A non-integer value makes
                        // int.Parse throw into the outer catch, discarding the whole rate result.
                        log.LogDebug("Pkgcount: " + pkgCount.ToString(), true);
                        // Each instance of the package adds the cached charges again, so a
                        // quantity of 3 at a TotalCharge of 10.50 adds 31.50 to the shipment.
                        for (int i = 1; i <= pkgCount; i++)
                        {
                            log.LogDebug(i.ToString() + " of " + pkgCount.ToString() + "...", true);
                            // The Shipment is created only when a rate is found. If no package is
                            // rated, none is appended and the list holds only errors, possibly
                            // none.
                            if (RateResult == null) RateResult = new Shipment();
                            pkg.ActualRate = new Rates();
                            pkg.ActualRate.Base = double.Parse((rates[pkgRateString])["ShipmentCharges"]["TransportationCharge"].ToString());
                            pkg.ActualRate.Fuel = double.Parse((rates[pkgRateString])["ShipmentCharges"]["FuelSurcharge"].ToString());
                            pkg.ActualRate.Total = double.Parse((rates[pkgRateString])["ShipmentCharges"]["TotalCharge"].ToString());
                            RateResult.Packages.Add(pkg);

                            // Add shipment specific rate info
                            if (pkgIdx == 1 && i == 1)
                            {
                                // Default to first package rate info
                                RateResult.ActualRate = new Rates();
                                // Totals are reset when the first instance of the first package
                                // node is rated, and each rated instance then adds to them. For
                                // example, a first node of quantity 2 at 10.00 and a second of
                                // quantity 1 at 7.00 give a Total of 27.00.
                                RateResult.ActualRate.Base = 0.0d;
                                RateResult.ActualRate.Fuel = 0.0d;
                                RateResult.ActualRate.Total = 0.0d;
                            }
 
                            RateResult.ActualRate.Base += pkg.ActualRate.Base;
                            RateResult.ActualRate.Fuel += pkg.ActualRate.Fuel;
                            RateResult.ActualRate.Total += pkg.ActualRate.Total;
                            declaredValue += pkgWeight;

                            if (i > 1) pkgIdx++;

                        }
                    }
                }
                // Appended after any error elements, so callers receive both in one list.
                if (RateResult != null)
                    errors.Add(RateResult.Xml);
            }
            catch (Exception e)
            {
                // Any exception, including a request with no packages, ends the rate with one
                // error element built from its message.
                errors.Add(LGXCommon.CreateXError(e.Message));
                log.LogError(e.Message, true);
            }
            return errors;
        }

        /// <summary>
        /// Creates one carrier shipment per package instance, each with its own tracking number and
        /// label, and totals the returned charges into a Shipment element appended after any
        /// errors. Nothing is cached, unlike Rate, since every instance is a separate shipment.
        /// </summary>
        public List<XElement> Ship(XElement XRq)
        {
            #region Initialization
            log.LogInfo($"{ClassName}.Ship() start...", true);
            log.LogDebug($"{XRq}", false);

            // Quick exit failure condition
            if (!Initialized)
            {
                return new List<XElement>(new XElement[] { new XElement("ERROR", $"{CarrierID} not initialized.") });
            }

            List<XElement> errors = new List<XElement>();

            // Create a useful object for working with this shipment
            ShipTransactionInfo stinfo;
            // Same early exits as Rate: when not initialized, or when transaction info fails, it
            // returns at once before any token or ship request.
            try
            {
                stinfo = LGX.InitializeTransactionInfo(XRq);
                if (log.GetLevel() > Logger.Level.DEBUG)
                {
                    log.LogTrace($"Shipper: {stinfo.Shipper.Xml}", true);
                    log.LogTrace($"Origin: {stinfo.Origin.Xml}", true);
                    log.LogTrace($"Consignee: {stinfo.Consignee.Xml}", true);
                }
            }
            catch (Exception e)
            {
                log.LogError(e.Message, true);
                log.LogDebug($"{e}", false);
                errors.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
                return errors;
            }

            Stopwatch sw = new Stopwatch();

            // Renew the token
            RenewToken(stinfo.Shipper);
            #endregion  // Initialization

            // RenewToken above runs first so the Token header belongs to this shipper. The request
            // body is one JSON object reused per instance: shipment-wide fields are set once,
            // while TrackingNumber, Weight and Dimensions are rewritten for each instance.
            try
            {
                // Build the REST API ship request object
                log.LogDebug($"Building ship request...", true);
                JObject Rq = new JObject();
                Rq["AccountNumber"] = stinfo.Shipper.Account;
                string TrackNum = "";
                // A shipper may name an XPath in TRACKING_VALUE_XPATH, and its value in the
                // request becomes the base tracking number. Any error reading it is swallowed and
                // the timestamp fallback is used.
                Temp.Str[1] = stinfo.Shipper.GetElement("TRACKING_VALUE_XPATH", "");
                if (!StringTools.NullOrEmpty(Temp.Str[1]))
                {
                    try
                    {
                        log.LogDebug($"Attempt to read tracking number from \"{Temp.Str[1]}\"...", true);
                        // A path starting with /SHIPMENT/ gets a leading dot, making it relative
                        // to XRq, so it is resolved from the request element rather than from the
                        // root of its document.
                        if (Temp.Str[1].StartsWith("/SHIPMENT/")) Temp.Str[1] = "." + Temp.Str[1];
                        TrackNum = XRq.ReadXPath(Temp.Str[1], "");
                        log.LogDebug($"Track#={TrackNum}", true);
                    }
                    catch { }
                }
                if (StringTools.NullOrEmpty(TrackNum))
                {
                    log.LogInfo($"No tracking # specified, using timestamp.", true);
                    // With no tracking value, the current time down to hundredths of a second
                    // becomes the base; each instance later appends -1, -2 and so on.
                    TrackNum = DateTime.Now.ToString("yyyyMMddhhmmssff");
                }

                log.LogDebug($"Building shipper details...", true);
                Rq["Shipment"] = new JObject();
                Rq["Shipment"]["TrackingNumber"] = TrackNum;
                Rq["Shipment"]["ShipperCompany"] = stinfo.Shipper.Company;
                Rq["Shipment"]["ShipperContact"] = stinfo.Shipper.Contact;
                Rq["Shipment"]["ShipperPhone"] = stinfo.Shipper.Phone;
                Rq["Shipment"]["ShipperEmail"] = stinfo.Shipper.GetElement("EMAIL", "");
                Rq["Shipment"]["PickupAddress1"] = stinfo.Origin.Address.TryGet(0, "");
                Rq["Shipment"]["PickupAddress2"] = stinfo.Origin.Address.TryGet(1, "");
                Rq["Shipment"]["PickupCity"] = stinfo.Origin.City;
                Rq["Shipment"]["PickupState"] = stinfo.Origin.State;
                Rq["Shipment"]["PickupZip"] = stinfo.Origin.Zip;
                Rq["Shipment"]["DeliveryAddressType"] = "B";
                if (stinfo.Origin.Residential)
                    Rq["Shipment"]["DeliveryAddressType"] = "R";

                log.LogDebug($"Building consignee details...", true);
                Rq["Shipment"]["ShipToCompany"] = stinfo.Consignee.Company;
                Rq["Shipment"]["ShipToAttention"] = stinfo.Consignee.Contact;
                Rq["Shipment"]["ShipToPhone"] = stinfo.Consignee.Phone;
                Rq["Shipment"]["ShipToEmail"] = stinfo.Consignee.GetElement("EMAIL", "");
                Rq["Shipment"]["DeliveryAddress1"] = stinfo.Consignee.Address.TryGet(0, "");
                Rq["Shipment"]["DeliveryAddress2"] = stinfo.Consignee.Address.TryGet(1, "");
                Rq["Shipment"]["DeliveryCity"] = stinfo.Consignee.City;
                Rq["Shipment"]["DeliveryState"] = stinfo.Consignee.State;
                Rq["Shipment"]["DeliveryZip"] = stinfo.Consignee.Zip;
                Rq["Shipment"]["DeliveryAddressType"] = "B";
                if (stinfo.Consignee.Residential)
                    Rq["Shipment"]["DeliveryAddressType"] = "R";

                log.LogDebug($"Setting ship date...", true);
                // ShipDate defaults to today as MM/dd/yyyy, and DeliveryDate is sent only when the
                // request supplies one.
                Rq["Shipment"]["ShipDate"] = XRq.ReadXPath("//COMMON/SHIPDATE", DateTime.Today.ToString("MM/dd/yyyy"));
                Temp.Str[1] = XRq.ReadXPath("//COMMON/DELIVERYDATE", "");
                if (!StringTools.NullOrEmpty(Temp.Str[1]))
                    Rq["Shipment"]["DeliveryDate"] = Temp.Str[1];

                log.LogDebug($"Setting service...", true);
                // The carrier service code comes straight from the service the framework resolved
                // for this transaction.
                Rq["Shipment"]["ServiceCode"] = stinfo.Service.CarrierServiceID;

                log.LogDebug($"Setting special services...", true);
                Rq["Shipment"]["DeclaredValue"] = 0;
                Rq["Shipment"]["CODValue"] = 0;
                Rq["Shipment"]["SpecialInstructions"] = "";

                // Uses the same ordered signature mapping as Rate: adult first, then required,
                // then release, otherwise SIG_STANDARD.
                Temp.Str[0] = "SIG_STANDARD";
                Temp.Str[1] = XRq.ReadXPath("//COMMON//SIGNATURE_OPTION", "N");
                // Required options are: SIG_STANDARD, SIG_PROHIBIT, SIG_REQD, SIG_NOT_REQD, ADULT_SIG_REQD, ADULT_SIG_NOT_REQD
                if (CheckSpecialServiceFlag(Temp.Str[1], new string[] { "A", "ADULT" }))
                    Temp.Str[0] = "ADULT_SIG_REQD";
                else if (CheckSpecialServiceFlag(Temp.Str[1], YesValues) || CheckSpecialServiceFlag(Temp.Str[1], new string[] { "REQUIRED" }))
                    Temp.Str[0] = "SIG_REQD";
                else if (CheckSpecialServiceFlag(Temp.Str[1], new string[] { "RELEASE", "R" }))
                    Temp.Str[0] = "SIG_NOT_REQD";
                Rq["Shipment"]["SignatureCode"] = Temp.Str[0];

                log.LogDebug($"Setting references...", true);
                Rq["Shipment"]["ShipmentReference"] = XRq.ReadXPath("//COMMON/SHIPPER_REFERENCE", "");
                Rq["Shipment"]["AddnShipperReference1"] = "";
                Rq["Shipment"]["AddnShipperReference2"] = "";

                // The label format starts as a 4x5 PDF. The configured LABEL_TYPE and then a
                // matching PSLR_FORMAT_CODE can each replace it, and the later one wins.
                Rq["Shipment"]["ShipmentLabelType"] = "PDF_4X5LABEL";
                Package.Document pDoc = new Package.Document();
                pDoc.ImageType = "PDF";

                // LABEL_TYPE is looked up on the shipper, then in the carrier config, then in
                // GLOBAL, defaulting to PDF.
                Temp.Str[1] = stinfo.Shipper.GetElement("LABEL_TYPE",
                     LGX.Config.ReadXPath($"//{CarrierID}/LABEL_TYPE",
                     LGX.Config.ReadXPath($"//GLOBAL/LABEL_TYPE", "PDF")));
                // Matching is exact and case-sensitive, and any other value keeps the PDF default.
                switch (Temp.Str[1])
                {
                    case "ZPL":
                        Rq["Shipment"]["ShipmentLabelType"] = "ZPL_SHORT_LABEL";
                        pDoc.ImageType = "ZPL";
                        break;
                    case "PDF":
                        Rq["Shipment"]["ShipmentLabelType"] = "PDF_4X5LABEL";
                        pDoc.ImageType = "PDF";
                        break;
                    case "PNG":
                        Rq["Shipment"]["ShipmentLabelType"] = "PAPER_LABEL";
                        pDoc.ImageType = "PNG";
                        break;
                }
                // Only the first format code starting with LGXGLS_LABEL| (case ignored) is
                // considered. Its second pipe-separated part picks the label, so
                // LGXGLS_LABEL|ZPLII_203 selects the short ZPL label.
                Temp.Xml[1] = XRq.XPathSelectElements("//SHIPMENT/COMMON/PSLR_FORMAT_CODE").Where(X => X.Value.StartsWith($"LGX{ClassName}_LABEL|", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                if (Temp.Xml[1] != null)
                {
                    log.LogDebug($"PSLR_FORMAT: {Temp.Xml[1]}", true);
                    Temp.Str[1] = Temp.Xml[1].Value;
                    if (Temp.Str[1].Split('|').Count() > 1)
                    {
                        Temp.Str[2] = Temp.Str[1].Split('|')[1];
                        // An unknown second part leaves the choice made from LABEL_TYPE unchanged.
                        switch (Temp.Str[2])
                        {
                            case "ZPLII_203":
                                Rq["Shipment"]["ShipmentLabelType"] = "ZPL_SHORT_LABEL";
                                pDoc.ImageType = "ZPL";
                                break;
                            case "PDF":
                                Rq["Shipment"]["ShipmentLabelType"] = "PDF_4X5LABEL";
                                pDoc.ImageType = "PDF";
                                break;
                            case "PNG_IMAGE":
                                Rq["Shipment"]["ShipmentLabelType"] = "PAPER_LABEL";
                                pDoc.ImageType = "PNG";
                                break;
                        }
                    }
                }


                decimal declaredValue = 0;
                log.LogDebug($"Build package info...", true);
                // //PACKAGE searches the whole document, and finding none throws into the outer
                // catch.
                IEnumerable<XElement> pkgNodes = XRq.XPathSelectElements($"//PACKAGE");
                if (pkgNodes.Count() == 0)
                {
                    throw new Exception($"At least one package required in shipment");
                }

                Shipment ShipResult = new Shipment();
                Dictionary<string, JToken> rates = new Dictionary<string, JToken>();
                Shipment ConfirmResult = null;
                int pkgIdx = 0;
                foreach (XElement pkgNode in pkgNodes)
                {
                    int pkgCount = 1;
                    // QUANTITY is read as an int with a default of 1; a value of zero or less
                    // sends nothing for that node.
                    pkgCount = pkgNode.GetElementValueOrDefault("QUANTITY", 1);
                    for (int pkgInst = 0; pkgInst < pkgCount; pkgInst++)
                    {
                        pkgIdx++;
                        log.LogDebug($"Pkg:\n{pkgNode}", true);
                        // Tracking numbers are the base plus a running index across all nodes and
                        // instances, so a base of ABC with quantities 2 and 1 yields ABC-1, ABC-2
                        // and ABC-3.
                        Rq["Shipment"]["TrackingNumber"] = $"{TrackNum}-{pkgIdx}";

                        Package pkg = null;

                        decimal pkgWeight = 0;
                        if (!decimal.TryParse(pkgNode.GetElementValueOrDefault("WEIGHT", "0"), out pkgWeight)) log.LogDebug("Unable to parse weight", true);
                        // Unlike Rate, the weight is sent unrounded as a decimal.
                        Rq["Shipment"]["Weight"] = pkgWeight;


                        ((JObject)Rq["Shipment"]).Remove("Dimensions");
                        // The previous instance's dimensions were removed just above. They are set
                        // again only when all three parse, each rounded to a whole number.
                        Temp.Str[0] = pkgNode.GetElementValueOrDefault("DIMENSION", pkgNode.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
                        if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                        {
                            log.LogDebug($"Dimensions: ", false);
                            Rq["Shipment"]["Dimensions"] = new JObject();
                            Rq["Shipment"]["Dimensions"]["Length"] = (int)Math.Round(Temp.Dec[1]); ;
                            Rq["Shipment"]["Dimensions"]["Width"] = (int)Math.Round(Temp.Dec[2]); ;
                            Rq["Shipment"]["Dimensions"]["Height"] = (int)Math.Round(Temp.Dec[3]); ;
                        }

                        log.LogDebug($"Request:\n{Rq}", true);

                        log.LogInfo($"Generate {ClassName} api ship request...", true);
                        // A new client is built for every instance and uses the framework proxy
                        // when one is set.
                        var options = new RestClientOptions("https://api.gls-us.com/Rest/v1/Shipment");
                        options.Timeout = -1;
                        if (LGX.Proxy != null) options.Proxy = LGX.Proxy;
                        var client = new RestClient(options);
                        var request = new RestRequest();
                        request.AddHeader("Token", Token);
                        request.AddBody(Rq.ToString(), "application/json");

                        if (log.GetLevel() > Logger.Level.DEBUG)
                        {
                            log.LogTrace($"Request:\n", true);
                            foreach (RestSharp.Parameter f in request.Parameters)
                                log.LogTrace($"{f.Name}: {("Token".Equals(f.Name) ? "***" : f.Value)}", true);
                        }


                        log.LogInfo($"Sending request to {ClassName}...", true);
                        // Each instance is a separate blocking POST. A non-JSON reply throws into
                        // the outer catch, which ends the loop, so later instances are not shipped
                        // and instances already created are not returned in a shipment element.
                        RestResponse response = client.ExecutePostAsync(request).GetAwaiter().GetResult();
                        if (log.GetLevel() > Logger.Level.DEBUG)
                        {
                            log.LogTrace($"Response headers:\n", true);
                            foreach (HeaderParameter f in response.Headers)
                                log.LogTrace($"{f.Name}: {f.Value}", true);
                        }


                        log.LogDebug($"Response:\n{response.Content}", true);

                        JObject rjson = JObject.Parse(response.Content);
                        Temp.Int[1] = (int)rjson["StatusCode"];
                        // An error result adds every ErrorDetail entry plus the overall status,
                        // and the loop continues with the next instance.
                        if (Temp.Int[1] != 200)
                        {
                            // Error found
                            log.LogDebug($"Response includes error(s)", true);
                            Temp.Int[2] = (int)rjson["ErrorCount"];
                            JArray errorDetails = (JArray)rjson["ErrorDetail"];
                            for (Temp.Int[3] = 0; Temp.Int[3] < Temp.Int[2]; Temp.Int[3]++)
                            {   // errors
                                errors.Add(CreateXError(errorDetails[Temp.Int[3]]["ErrorDescription"].ToString(), errorDetails[Temp.Int[3]]["ErrorCode"].ToString()));
                            }
                            errors.Add(CreateXError((rjson["StatusDescription"]).ToString(), Temp.Int[1].ToString()));
                        }
                        else
                        {
                            log.LogDebug("Read in package results...", true);
                            pkg = new LGXCommon.Package();
                            // On success the package takes the tracking number returned in the
                            // response, and the returned charges become its rate.
                            pkg.TrackingNumber = (rjson["TrackingNumber"]).ToString();
                            pkg.ActualRate = new Rates();
                            pkg.ActualRate.Base = double.Parse((rjson["ShipmentCharges"])["TransportationCharge"].ToString());
                            pkg.ActualRate.Fuel = double.Parse((rjson["ShipmentCharges"])["FuelSurcharge"].ToString());
                            pkg.ActualRate.Total = double.Parse((rjson["ShipmentCharges"])["TotalCharge"].ToString());
                            pkg.Documents.Add(new LGXCommon.Package.Document());
                            // Label data is chosen by the label type that was sent. ZPL and PDF
                            // both come from ThermalLabel and go through Base64.Encode, while PNG
                            // comes from PaperLabel unchanged and is marked
                            // DocumentPrinterType.Torec.
                            switch (Rq["Shipment"]["ShipmentLabelType"].ToString())
                            {
                                case "ZPL_SHORT_LABEL":
                                case "ZPL_LONG_LABEL":
                                    pkg.Documents.Last().ImageType = "ZPL";
                                    pkg.Documents.Last().ImageData = Base64.Encode((rjson["ThermalLabel"]).ToString());
                                    break;
                                case "PAPER_LABEL":
                                    pkg.Documents.Last().ImageType = "PNG";
                                    pkg.Documents.Last().ImageData = (rjson["PaperLabel"]).ToString();
                                    pkg.Documents.Last().DocumentType = DocumentPrinterType.Torec;
                                    break;
                                default:
                                    // PDF
                                    pkg.Documents.Last().ImageType = "PDF";
                                    pkg.Documents.Last().ImageData = Base64.Encode((rjson["ThermalLabel"]).ToString());
                                    break;
                            }

                            // The result is created on the first successful instance, so if none
                            // succeed no shipment element is returned. Charges then accumulate, so
                            // two instances at 8.25 give a Total of 16.50.
                            if (ConfirmResult == null)
                            {
                                ConfirmResult = new LGXCommon.Shipment();
                                ConfirmResult.ActualRate = new LGXCommon.Rates();
                                ConfirmResult.Packages = new List<LGXCommon.Package>();
                            }
                            ConfirmResult.ActualRate.Base += pkg.ActualRate.Base;
                            ConfirmResult.ActualRate.Fuel += pkg.ActualRate.Fuel;
                            ConfirmResult.ActualRate.Total += pkg.ActualRate.Total;
                            ConfirmResult.Packages.Add(pkg);
                        }
                    }
                }
                if (ConfirmResult != null)
                    errors.Add(ConfirmResult.Xml);
            }
            catch (Exception e)
            {
                // Any exception, including a request with no packages, gives one error built from
                // its message.
                errors.Add(LGXCommon.CreateXError(e.Message));
                log.LogError(e.Message, true);
            }

            log.LogInfo($"{ClassName}.Ship() done.", true);
            log.LogDebug($"", true);
            return errors;
        }

        /// <summary>
        /// Cancels shipments by sending a DELETE with the account and tracking number for each
        /// package node. A node without TRACKING_NUMBER adds an error and is skipped, and an empty
        /// Shipment element is appended whenever the loop finishes without throwing.
        /// </summary>
        public List<XElement> Void(XElement XRq)
        {

            #region Initialization
            log.LogInfo($"{ClassName}.Void() start...", true);
            log.LogDebug($"{XRq}", false);

            // Quick exit failure condition
            if (!Initialized)
            {
                return new List<XElement>(new XElement[] { new XElement("ERROR", $"{CarrierID} not initialized.") });
            }

            List<XElement> errors = new List<XElement>();

            // Create a useful object for working with this shipment
            ShipTransactionInfo stinfo = null;
            try
            {
                // Only the shipper is needed from transaction info here, but a failure still
                // returns at once.
                stinfo = LGX.InitializeTransactionInfo(XRq);
                if (log.GetLevel() > Logger.Level.DEBUG)
                {
                    log.LogTrace($"Shipper: {stinfo.Shipper.Xml}", true);
                }
            }
            catch (Exception e)
            {
                log.LogError(e.Message, true);
                log.LogDebug($"{e}", false);
                errors.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
                return errors;
            }

            Stopwatch sw = new Stopwatch();

            // Renew the token
            RenewToken(stinfo.Shipper);
            #endregion  // Initialization
       
            try
            {
                // Packages are found anywhere in the document, and finding none throws into the
                // outer catch.
                IEnumerable<XElement> pkgNodes = XRq.XPathSelectElements($"//PACKAGE");
                if (pkgNodes.Count() == 0) throw new Exception($"At least one package required in shipment");

                Shipment Result = new Shipment();
                Dictionary<string, JToken> rates = new Dictionary<string, JToken>();
                // One client is shared by every void in the loop, unlike Ship, which builds one
                // per instance.
                var options = new RestClientOptions("https://api.gls-us.com/Rest/v1/Shipment");
                options.Timeout = -1;
                if (LGX.Proxy != null) options.Proxy = LGX.Proxy;
                var client = new RestClient(options);
                int pkgIdx = 0;
                foreach (XElement pkgNode in pkgNodes)
                {
                    pkgIdx++;
                    log.LogDebug($"Pkg:\n{pkgNode}", true);

                    // The null default means a missing element and an empty one are both treated
                    // as missing.
                    Temp.Str[1] = pkgNode.GetElementValueOrDefault("TRACKING_NUMBER", null);
                    if (StringTools.NullOrEmpty(Temp.Str[1])) 
                    {
                        // A missing number is reported, but the remaining packages are still
                        // voided.
                        errors.Add(CreateXError("Tracking number required"));
                    } else
                    { 
                        log.LogInfo($"Generate {ClassName} void ship request...", true);
                        JObject Rq = new JObject();
                        // The body holds only the account and tracking number. QUANTITY is
                        // ignored, so one request is sent per node.
                        Rq["AccountNumber"] = stinfo.Shipper.Account;
                        Rq["TrackingNumber"] = Temp.Str[1];
                        log.LogDebug($"Request:\n{Rq}", true);

                        var request = new RestRequest();
                        request.AddHeader("Token", Token);
                        request.AddBody(Rq.ToString(), "application/json");

                        if (log.GetLevel() > Logger.Level.DEBUG)
                        {
                            log.LogTrace($"Request:\n", true);
                            foreach (RestSharp.Parameter f in request.Parameters)
                                log.LogTrace($"{f.Name}: {("Token".Equals(f.Name) ? "***" : f.Value)}", true);
                        }


                        log.LogInfo($"Sending request to {ClassName}...", true);
                        // Sent as an HTTP DELETE with a JSON body; response headers are
                        // null-checked here before tracing.
                        RestResponse response = client.ExecuteAsync(request, RestSharp.Method.Delete).GetAwaiter().GetResult();
                        if (log.GetLevel() > Logger.Level.DEBUG)
                        {
                            if (response.Headers != null)
                            {
                                log.LogTrace($"Response headers:\n", true);
                                foreach (HeaderParameter f in response.Headers)
                                    log.LogTrace($"{f.Name}: {f.Value}", true);
                            }
                        }

                        log.LogDebug($"Response:\n{response.Content}", true);

                        // Success adds nothing. A non-200 StatusCode adds only the status
                        // description with its code, without ErrorDetail entries, and a non-JSON
                        // reply throws into the outer catch, skipping the remaining packages and
                        // the result element.
                        JObject rjson = JObject.Parse(response.Content);
                        Temp.Int[1] = (int)rjson["StatusCode"];
                        if (Temp.Int[1] != 200)
                        {
                            // Error found
                            errors.Add(CreateXError((rjson["StatusDescription"]).ToString(), Temp.Int[1].ToString()));
                        }
                        else
                        {
                            // Nothing
                        }
                    }
                }
                // Appended whenever the loop finishes without throwing, even when some packages
                // reported errors, so callers must look for ERROR elements as well.
                errors.Add(Result.Xml);
            }
            catch (Exception e)
            {
                errors.Add(LGXCommon.CreateXError(e.Message));
                log.LogError(e.Message, true);
            }

            log.LogInfo($"{ClassName}.Void() done.", true);
            log.LogDebug($"", true);
            return errors;
        }



        #endregion Instance Variables
    }
}
