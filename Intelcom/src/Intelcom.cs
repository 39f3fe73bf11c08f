/*
 * Carrier adapter that answers XML shipping requests by calling a REST label and booking service.
 * The constructor adds this carrier's element to the shared LGX config, opens its logger, loads
 * embedded service, packaging and charge XML into LGX, and loads shippers from an ini file when
 * none are configured. Only after those steps does it set the static Initialized flag that each
 * public method checks first. Ship turns every package piece into its own JSON label request and
 * downloads the returned label. Close posts one booking manifest covering every package in the
 * request. Per-shipper settings (API key, client code, environment, reference mappings) come from
 * STI.Shipper, and all methods share the static Temp scratch slots.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Net;
using System.Reflection;
using System.Diagnostics;
using TalvaTo;
using static LGX.LgxCommon;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Security.Policy;
using Level = TalvaTo.Logger.Level;

namespace CalvoVel.Carriers
{
    public class Intelcom
    {
        /// <summary>
        /// Runtime type name, used both as the log prefix and to build the embedded resource names
        /// the constructor looks up.
        /// </summary>
        public string ClassName;
        public const string CarrierID = "INTELCOM";
        public const string CarrierName = "Intelcom";

        TalvaTo.Logger log;
        /// <summary>
        /// Caller's interface, stored from the ref argument. Its Config tree is where this class
        /// adds and later reads its own carrier element.
        /// </summary>
        LgxInterface LGX;

        /// <summary>
        /// Static, so each construction overwrites it. The constructor uses it only when no
        /// shippers are already configured.
        /// </summary>
        static string Ini;

        /// <summary>
        /// Static and set true only as the constructor's last step. Any completed construction lets
        /// Rate, Ship, Void and Close past their guards on every instance.
        /// </summary>
        public static bool Initialized = false;

        /// <summary>
        /// Reset to an empty dictionary by every construction.
        /// </summary>
        public static Dictionary<string, string> ChargeTypes;

        public static Dictionary<string, XNamespace> NS;
        public static Dictionary<string, string> URL;
        public static Dictionary<string, string> SoapAction;

        public static XDocument XDCountries;
        /// <summary>
        /// Indexed scratch arrays (Bool, Int, Str, Dec, Xml) shared by all methods and instances.
        /// Slots are reused from step to step, so a value held in one must be consumed before a
        /// later step overwrites that index.
        /// </summary>
        private static TempVars Temp = new TempVars();

        public static string Token;


        public Intelcom(ref LgxInterface LGXI)
        {
            ClassName = this.GetType().Name;
            LGX = LGXI;
            // Everything below finds this element with Element(CarrierID), so it must be added
            // before any of those lookups.
            LGX.Config.Add(new XElement(CarrierID));
            LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
            // Combines the global LOG_DIR with a file name built from CarrierName. An empty
            // LOG_DIR leaves a relative path.
            LGX.Config.Element(CarrierID).Add(new XElement("LOG", Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR", ""), string.Format("MIRITIA-{0}.log", CarrierName))));
            // LOG_LEVEL is parsed with int.Parse outside any try, so a non-numeric value makes the
            // constructor throw before INITIALIZED is set to Y.
            log = new TalvaTo.Logger(LGX.Config.Element(CarrierID).TryGetElementValue("LOG"), (Level)int.Parse(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL", "1")), 20000000);
            log.LogInfo(string.Format("{0}.Initialize(): Start.", CarrierName));
            // Settings directory plus CarrierName and ".ini". It is read only when the config
            // holds no shippers.
            Ini = Path.Combine(LGX.Config.Element("GLOBAL").GetElementValueOrDefault("SETTINGS_DIR", ""), string.Format("{0}.ini", CarrierName));
            // ServicePointManager is process-wide, so this TLS 1.2 setting applies to every
            // connection in the process, not just this carrier's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Each resource load has its own try. A missing or malformed resource is logged and
            // skipped, and the later loads still run.
            try
            {
                log.LogDebug("Building service list...");
                // The resource name is matched case-insensitively against the executing assembly's
                // manifest resources.
                using (Stream st = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.{ClassName}-Services.xml"))
                {
                    LGXCommon.LoadXmlResourceStream(ref LGX, st);
                }
            }
            catch (System.Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug($"{ex}");
            }

            try
            {
                log.LogDebug("Building packaging list...");
                using (Stream st = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.Packaging.xml"))
                {
                    LGXCommon.LoadXmlResourceStream(ref LGX, st);
                }
            }
            catch (System.Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug($"{ex}");
            }

            try
            {
                log.LogDebug("Building charges list...");
                using (Stream st = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.Charges.xml"))
                {
                    LGXCommon.LoadXmlResourceStream(ref LGX, st);
                }
            }
            catch (System.Exception ex)
            {
                // Unlike the two loads above, a charges failure is only written at debug level.
                log.LogDebug($"{ex}");
            }

            // True means "load shippers from the ini"; the next line clears it when shippers
            // already exist.
            Temp.Bool[0] = true;
            // If SHIPPERS is absent, Element returns null and the chained call throws. The empty
            // catch then leaves the flag true, so the ini is used.
            try { Temp.Int[0] = LGX.Config.Element(CarrierID).Element("SHIPPERS").Elements("SHIPPER").Count(); if (Temp.Int[0] > 0) Temp.Bool[0] = false; } catch { }
            if (Temp.Bool[0])
            {
                log.LogDebug("Load shippers from ini...");
                // The loaded shipper XML is appended under the carrier element, where
                // InitializeTransactionInfo can later find it.
                Temp.Xml[0] = LGX.LoadShippers(Ini);
                LGX.Config.Element(CarrierID).Add(Temp.Xml[0]);
            }

            ChargeTypes = new Dictionary<string, string>();

            // Reached even when resource loads failed, because those failures were caught above.
            LGX.Config.Element(CarrierID).SetOrAddElementValue("INITIALIZED", "Y");
            Initialized = true;
            log.LogInfo(string.Format("{0}.Initialize(): End.", CarrierName));
            return;
        }

        public List<XElement> Rate(XElement XRq)
        {
            log.LogInfo($"{ClassName}.Rate() start...");
            log.LogDebug($"{XRq}");
            List<XElement> Result = new List<XElement>();
            // This guard passes once any instance has finished constructing, because Initialized
            // is static.
            if (!Initialized)
            {
                Result.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
                return Result;
            }
            return Result;
        }

        public List<XElement> Ship(XElement XRq)
        {
            log.LogInfo($"{ClassName}.Ship() start...");
            log.LogDebug($"{XRq}");

            List<XElement> Result = new List<XElement>();
            if (!Initialized)
            {
                Result.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
                return Result;
            }

            //Collect shipment info and test for errors...
            ShipTransactionInfo STI;
            try
            {
                // Builds shipper, origin and consignee data from the request. Any failure is
                // returned as an ERROR/MESSAGE element before any JSON is built.
                STI = LGX.InitializeTransactionInfo(XRq);
                if (log.GetLevel() >= Level.TRC)
                {
                    log.LogTrace(string.Format("Shipper: {0}", STI.Shipper.Xml));
                    log.LogTrace(string.Format("Origin: {0}", STI.Origin.Xml));
                    log.LogTrace(string.Format("Consignee: {0}", STI.Consignee.Xml));
                }
            }
            catch (System.Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug($"{ex}");
                Result.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return Result;
            }

            Stopwatch stopWatch = new Stopwatch();

            // Stays null until the first piece returns a label; the result XML is added only if it
            // was created.
            Shipment Result_Shipment = null;
            try
            {
                log.LogDebug($"Building ship request...");
                //Build json request
                JObject shipRequest = new JObject();
                shipRequest["shipFrom"] = new JObject();
                shipRequest["shipFrom"]["businessName"] = STI.Origin.Company;
                shipRequest["shipFrom"]["contactName"] = STI.Origin.Contact;
                shipRequest["shipFrom"]["addressLine1"] = STI.Origin.Address.TryGet(0, "");
                shipRequest["shipFrom"]["addressLine2"] = STI.Origin.Address.TryGet(1, "");
                shipRequest["shipFrom"]["city"] = STI.Origin.City;
                shipRequest["shipFrom"]["province"] = STI.Origin.State;
                shipRequest["shipFrom"]["zipCode"] = STI.Origin.Zip;
                shipRequest["shipFrom"]["countryCode"] = STI.Origin.Country;
                shipRequest["shipTo"] = new JObject();
                // Uses whichever party field is present, or joins both. Company "Store" with
                // contact "Desk" gives "Store: Desk".
                if (STI.Consignee.Contact.NullOrEmpty()) shipRequest["shipTo"]["fullName"] = STI.Consignee.Company;
                else if (STI.Consignee.Company.NullOrEmpty()) shipRequest["shipTo"]["fullName"] = STI.Consignee.Contact;
                else shipRequest["shipTo"]["fullName"] = string.Format("{0}: {1}", STI.Consignee.Company, STI.Consignee.Contact);
                shipRequest["shipTo"]["addressLine1"] = STI.Consignee.Address.TryGet(0, "");
                shipRequest["shipTo"]["addressLine2"] = STI.Consignee.Address.TryGet(1, "");
                shipRequest["shipTo"]["city"] = STI.Consignee.City;
                shipRequest["shipTo"]["province"] = STI.Consignee.State;
                shipRequest["shipTo"]["zipCode"] = STI.Consignee.Zip;
                shipRequest["shipTo"]["countryCode"] = STI.Consignee.Country;
                shipRequest["client_properties"] = new JObject();
                // Maps up to three reference values into client_properties. Temp.Int[1] is the
                // loop counter here.
                for (Temp.Int[1] = 1; Temp.Int[1] <= 3; Temp.Int[1]++)
                {
                    // A configured NOTESVALUEn wins. Otherwise the default is an XPath to the nth
                    // COMMON reference value.
                    Temp.Str[1] = STI.Shipper.GetElement(string.Format("NOTESVALUE{0}", Temp.Int[1]), string.Format("/SHIPMENT/COMMON/REFERENCE[{0}]/VALUE", Temp.Int[1]));
                    if (!Temp.Str[1].NullOrEmpty())
                    {
                        // A leading slash marks the value as an XPath into the request. Any other
                        // value is sent as literal text.
                        if (Temp.Str[1].StartsWith("/"))
                        {
                            log.LogDebug($"NOTESVALUE{Temp.Int[1]}, checking XPath ({Temp.Str[1]})...");
                            Temp.Str[1] = XRq.ReadXPath(Temp.Str[1], "");
                            log.LogDebug($"NOTESVALUE{Temp.Int[1]} == {Temp.Str[1]}");
                        }
                        if (!Temp.Str[1].NullOrEmpty())
                        {
                            //Set the value...
                            Temp.Str[2] = STI.Shipper.GetElement(string.Format("NOTESLABEL{0}", Temp.Int[1]), string.Format("Ref {0}", Temp.Int[1]));
                            log.LogDebug($"\"{Temp.Str[2]}\": \"{Temp.Str[1]}\"");
                            // Two references with the same label write the same key, so the later
                            // value replaces the earlier one.
                            shipRequest["client_properties"][Temp.Str[2]] = Temp.Str[1];
                        }
                    }
                }
                // Fixed label settings sent with every piece.
                shipRequest["printerSettings"] = new JObject();
                shipRequest["printerSettings"]["orientation"] = "landscape";
                shipRequest["printerSettings"]["format"] = "4x6";

                string TrackingNumber = "";
                // An optional shipper setting naming where in the request the base tracking number
                // lives.
                Temp.Str[1] = STI.Shipper.GetElement("TRACKING_VALUE_XPATH", "");
                if (!Temp.Str[1].NullOrEmpty()) 
                {
                    // Any failure reading the XPath is swallowed and leaves TrackingNumber empty,
                    // which falls through to the timestamp below.
                    try
                    {
                        log.LogDebug($"Attempt to read tracking number from \"{Temp.Str[1]}\"...");
                        // The "." makes an absolute /SHIPMENT/ path relative to XRq, so it matches
                        // when XRq is itself the SHIPMENT element.
                        if (Temp.Str[1].StartsWith("/SHIPMENT/")) Temp.Str[1] = "." + Temp.Str[1];
                        TrackingNumber = XRq.ReadXPath(Temp.Str[1], "");
                        log.LogDebug($"Track#={TrackingNumber}");
                    }
                    catch
                    {
                    }

                }
                if (TrackingNumber.NullOrEmpty())
                {
                    log.LogInfo($"No tracking # specified, using timestamp.");
                    // The fallback base is the local clock formatted down to hundredths of a
                    // second.
                    TrackingNumber = DateTime.Now.ToString("yyyyMMddhhmmssff");
                }
                // CLIENT_CODE is prefixed: code "ABC" with base "123" gives "ABC123".
                TrackingNumber = STI.Shipper.GetElement("CLIENT_CODE", "") + TrackingNumber;

                //Package info...
                log.LogDebug($"Build package info...");
                // "//" selects PACKAGE elements at any depth of the request document, not only
                // direct children.
                IEnumerable<XElement> XPkgs = XRq.XPathSelectElements("//PACKAGE");
                if (XPkgs.Count() == 0)
                {
                    // Caught by the outer catch and returned as an error before any request is
                    // sent.
                    throw new System.Exception("At least one package required in shipment");
                }
                Shipment rShip = new Shipment();
                Dictionary<string, JToken> Quoteopts = new Dictionary<string, JToken>();
                // Counts pieces across all packages, so numbering runs on from one package to the
                // next instead of restarting.
                int iPkg = 0;
                foreach (XElement XPkg in XPkgs)
                {
                    int iCount = 1;
                    // When QUANTITY is missing or cannot be parsed, the package yields one piece.
                    iCount = XmlLinq.GetElementValueOrDefault(XPkg, "QUANTITY", 1);
                    // Each piece of a QUANTITY is sent as its own request and gets its own label.
                    for (int xCount = 0; xCount < iCount; xCount++)
                    {
                        iPkg++;

                        log.LogDebug($"Pkg:\n{XPkg}");
                        // The base tracking number plus a three-digit piece number: "ABC123" and
                        // piece 2 give "ABC123002". From piece 1000 on, the suffix has four
                        // digits.
                        shipRequest["clientTrackingID"] = string.Format("{0}{1}", TrackingNumber, iPkg.ToString("000"));
                        Package Result_Package = null;

                        decimal weight;
                        // On a failed parse, TryParse leaves weight at 0, and 0 is sent. Parsing
                        // follows the current culture.
                        if (!decimal.TryParse(XmlLinq.GetElementValueOrDefault(XPkg, "WEIGHT", "0"), out weight)) log.LogDebug("Unable to parse weight");
                        // The request object is reused across pieces. Rebuilding "package" keeps a
                        // previous piece's dimensions from being sent with a piece that has none.
                        shipRequest.Remove("package");
                        shipRequest["package"] = new JObject();
                        shipRequest["package"]["weight"] = new JObject();
                        shipRequest["package"]["weight"]["value"] = weight;
                        shipRequest["package"]["weight"]["unitOfMeasure"] = "lb";

                        // DIMENSION is preferred and DIMENSIONS is the fallback. The text is
                        // uppercased before the length, width and height are parsed from it.
                        Temp.Str[0] = XmlLinq.GetElementValueOrDefault(XPkg, "DIMENSION", XmlLinq.GetElementValueOrDefault(XPkg, "DIMENSIONS", "")).ToUpper();

                        //Test dimensions - use value if all can be retrieved
                        if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                        {
                            log.LogDebug($"Dimensions: ");
                            // Dimensions are added only when all three values parse. Zero values
                            // still pass here, unlike in Close.
                            shipRequest["package"]["dimensions"] = new JObject();
                            shipRequest["package"]["dimensions"]["unitOfMeasure"] = "in";
                            // Math.Round on decimal rounds halves to even, so 10.5 becomes 10 and
                            // 11.5 becomes 12 before the int cast.
                            shipRequest["package"]["dimensions"]["length"] = (int)Math.Round(Temp.Dec[1]);
                            shipRequest["package"]["dimensions"]["width"] = (int)Math.Round(Temp.Dec[2]);
                            shipRequest["package"]["dimensions"]["height"] = (int)Math.Round(Temp.Dec[3]);
                        }

                        log.LogDebug($"Request:\n{shipRequest}");

                        log.LogInfo($"Generate {ClassName} api ship request...");

                        //Send ship request
                        string shipRQUrl = STI.Shipper.GetElement("API_URL", "https://api.intelcomexpress.com") + "/v2/packagelabel";
                        // Any ENVIRONMENT other than "1" switches to the sandbox base URL. Both
                        // bases can be overridden per shipper, and the same path is appended to
                        // either.
                        if (STI.Shipper.GetElement("ENVIRONMENT", "1") != "1") shipRQUrl = STI.Shipper.GetElement("SANDBOX_API_URL", "https://sandbox.api.intelcomexpress.com") + "/v2/packagelabel";

                        // requires using RestSharp;
                        var options = new RestSharp.RestClientOptions(shipRQUrl);
                        options.MaxTimeout = -1;
                        // The shared proxy is applied only when LGX has one.
                        if (LGX.Proxy != null) options.Proxy = LGX.Proxy;
                        var client = new RestSharp.RestClient(options);
                        var request = new RestSharp.RestRequest();
                        // An empty key is still sent when API_KEY is not configured.
                        request.AddHeader("x-api-key", STI.Shipper.GetElement("API_KEY", ""));
                        request.AddBody(shipRequest.ToString(), "application/json");

                        if (log.GetLevel() >= Level.TRC)
                        {
                            log.LogTrace($"Request:\n");
                            // The API key value is masked in trace output; other parameters,
                            // including the body, are logged as-is.
                            foreach (RestSharp.Parameter p in request.Parameters) log.LogTrace($"{p.Name}: {(p.Name == "x-api-key" ? (object)"***" : p.Value)}");
                        }

                        log.LogInfo($"Sending request to {ClassName}...");
                        // Blocks on the async call, so pieces are sent one after another.
                        RestSharp.RestResponse response = client.ExecutePostAsync(request).GetAwaiter().GetResult();

                        if (log.GetLevel() >= Level.TRC)
                        {
                            log.LogTrace($"Response headers:\n");
                            foreach (RestSharp.HeaderParameter p in response.Headers) log.LogTrace($"{p.Name}: {p.Value}");
                        }
                        log.LogDebug($"Response:\n{response.Content}");

                        // A body that is not JSON throws here. The outer catch then stops all
                        // remaining pieces; labels already fetched are still returned.
                        JObject jo = JObject.Parse(response.Content);
                        // A "code" key marks an error reply. Its message becomes an error element
                        // and only this piece is skipped, so the loop goes on with the next piece.
                        if (jo.ContainsKey("code"))
                        {
                            Temp.Int[1] = 0;
                            int.TryParse(jo["code"].ToString(), out Temp.Int[1]);
                            log.LogDebug("Response includes error(s)");
                            Result.Add(LGXCommon.CreateXError(jo["message"].ToString()));
                        }
                        else
                        {
                            log.LogDebug($"Read in package results...");
                            Result_Package = new Package();
                            // The tracking number is taken from the service's reply context, not
                            // from the locally built value.
                            Result_Package.TrackingNumber = jo["context"]["clientTrackingID"].ToString();
                            // The label is fetched with a second GET from the returned url. A
                            // download failure throws into the outer catch and stops the remaining
                            // pieces.
                            using (WebClient webClient = new WebClient())
                            {
                                string url = jo["url"].ToString();
                                log.LogDebug($"Download label from {url}");
                                byte[] label = webClient.DownloadData(url);
                                log.LogDebug($"Label downloaded ({label.Length} bytes).");
                                // Raw label bytes are stored base64-encoded as a PDF document on
                                // the package.
                                Result_Package.Documents.Add(new Document(TalvaTo.Base64.Encode(label), "PDF"));
                            }

                            // The shipment is created on first success, so it exists only if at
                            // least one label came back.
                            if (Result_Shipment == null)
                            {
                                Result_Shipment = new Shipment();
                                Result_Shipment.Packages = new List<Package>();
                            }
                            Result_Shipment.Packages.Add(Result_Package);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception message becomes an error element next to any per-piece errors
                // already collected.
                Result.Add(LGXCommon.CreateXError(ex.Message));
                log.LogError(ex.Message);
            }
            // A shipment element is returned only when at least one piece produced a label, also
            // after an error that stopped the later pieces.
            if (Result_Shipment != null) Result.Add(Result_Shipment.Xml);
            log.LogInfo($"{ClassName}.Ship() done.");
            log.LogDebug($"");
            return Result;
        }

        public List<XElement> Void(XElement XRq)
        {
            log.LogInfo($"{ClassName}.Void() start...");
            log.LogDebug($"{XRq}");
            List<XElement> Result = new List<XElement>();
            if (!Initialized)
            {
                Result.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
                return Result;
            }

            log.LogInfo($"{ClassName}.Void() done.");
            log.LogDebug($"");
            return Result;
        }

        public List<XElement> Close(XElement XRq)
        {
            // Below debug level, only the start marker is logged; at debug level or above, the
            // request XML is logged too.
            if (log.GetLevel() < Level.DBG) log.LogInfo($"{ClassName}.Close() start..."); else log.LogDebug($"{ClassName}.Close() start:\n{XRq}");
            List<XElement> Result = new List<XElement>();
            if (!Initialized)
            {
                Result.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
                return Result;
            }

            //Collect shipment info and test for errors...
            ShipTransactionInfo STI;
            try
            {
                // Only shipper and origin are required, with the production environment passed in.
                // Consignees are read per package from the raw XML further down.
                STI = LGX.InitializeTransactionInfo(XRq, ServerEnvironment.Production, ShippingEntityType.Shipper, ShippingEntityType.Origin);
            }
            catch (System.Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug($"{ex}");
                Result.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return Result;
            }

            try
            {
                JObject rBookingRequest = new JObject();
                // Both identifiers use the shipper's CLIENT_CODE: code "ABC" gives "ABC_" plus a
                // 14-digit 24-hour timestamp.
                rBookingRequest["client_code"] = STI.Shipper.GetElement("CLIENT_CODE", "");
                rBookingRequest["client_booking_number"] = string.Format("{0}_{1}", STI.Shipper.GetElement("CLIENT_CODE", ""), DateTime.Now.ToString("yyyyMMddHHmmss"));
                
                //Use shipment/packages
                List<XElement> Shipments = XRq.Elements("SHIPMENT").ToList();
                // With no SHIPMENT children, the request itself is treated as the single shipment.
                if (Shipments.Count == 0)
                {
                    Shipments = new List<XElement>();
                    Shipments.Add(XRq);
                }

                JArray Packages_For_Manifest = new JArray();
                foreach (XElement XShipment in Shipments)
                {
                    // Direct PACKAGE children only. QUANTITY is not expanded here, so each element
                    // becomes one manifest entry whatever its quantity.
                    foreach (XElement XPackage in XShipment.Elements("PACKAGE"))
                    {

                        JObject rPackage = new JObject();
                        // Missing ID or TRACKING_NUMBER is sent as an empty string.
                        rPackage["client_package_ID"] = XmlLinq.GetElementValueOrDefault(XPackage, "ID", "");
                        rPackage["tracking_ID"] = XmlLinq.GetElementValueOrDefault(XPackage, "TRACKING_NUMBER", "");
                        rPackage["actual_weight"] = new JObject();
                        // The weight is passed on as the raw text, not parsed to a number as in
                        // Ship.
                        rPackage["actual_weight"]["value"] = XmlLinq.GetElementValueOrDefault(XPackage, "WEIGHT", "0");
                        rPackage["actual_weight"]["unit_of_measure"] = "lb";


                        Temp.Str[0] = XmlLinq.GetElementValueOrDefault(XPackage, "DIMENSION", XmlLinq.GetElementValueOrDefault(XPackage, "DIMENSIONS", "")).ToUpper();
                        //Test dimensions - use value if all can be retrieved
                        if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                            if ((Temp.Dec[1] > 0) && (Temp.Dec[2] > 0) && (Temp.Dec[3] > 0))
                        {
                            rPackage["dimensions"] = new JObject();
                            rPackage["dimensions"]["length"] = new JObject();
                            rPackage["dimensions"]["length"]["value"] = Temp.Dec[1];
                            rPackage["dimensions"]["length"]["unit_of_measure"] = "in";
                            rPackage["dimensions"]["width"] = new JObject();
                            rPackage["dimensions"]["width"]["value"] = Temp.Dec[2];
                            rPackage["dimensions"]["width"]["unit_of_measure"] = "in";
                            rPackage["dimensions"]["height"] = new JObject();
                            rPackage["dimensions"]["height"]["value"] = Temp.Dec[3];
                            rPackage["dimensions"]["height"]["unit_of_measure"] = "in";
                        }

                        // Every package repeats the same origin address as its shipper.
                        rPackage["shipper"] = new JObject();
                        rPackage["shipper"]["address"] = new JObject();
                        rPackage["shipper"]["address"]["name"] = STI.Origin.Company;
                        rPackage["shipper"]["address"]["address_line1"] = STI.Origin.Address.TryGet(0, "");
                        rPackage["shipper"]["address"]["address_line2"] = STI.Origin.Address.TryGet(1, "");
                        rPackage["shipper"]["address"]["city"] = STI.Origin.City;
                        rPackage["shipper"]["address"]["state_province"] = STI.Origin.State;
                        rPackage["shipper"]["address"]["zip"] = STI.Origin.Zip;
                        rPackage["shipper"]["address"]["country_code"] = STI.Origin.Country;


                        // A real SHIPMENT element supplies the consignee from its COMMON block.
                        // With the request-as-shipment fallback under another name, each package's
                        // own SHIPTO is used.
                        if (XShipment.Name.LocalName == "SHIPMENT") 
                        { 
                            Temp.Xml[1] = XShipment.Element("COMMON"); 
                        }
                        else
                        {
                            Temp.Xml[1] = XPackage;
                        }

                        rPackage["consignee_address"] = new JObject();
                        rPackage["consignee_address"]["address"] = new JObject();
                        // The consignee name comes from CONTACT alone; no company is read.
                        rPackage["consignee_address"]["address"]["name"] = XmlLinq.ReadXPath(Temp.Xml[1], "./SHIPTO/CONTACT", "");
                        rPackage["consignee_address"]["address"]["address_line1"] = XmlLinq.ReadXPath(Temp.Xml[1], "./SHIPTO/ADDRESS1", "");
                        rPackage["consignee_address"]["address"]["address_line2"] = XmlLinq.ReadXPath(Temp.Xml[1], "./SHIPTO/ADDRESS2", "");
                        rPackage["consignee_address"]["address"]["city"] = XmlLinq.ReadXPath(Temp.Xml[1], "./SHIPTO/CITY", "");
                        rPackage["consignee_address"]["address"]["state_province"] = XmlLinq.ReadXPath(Temp.Xml[1], "./SHIPTO/STATE", "");
                        rPackage["consignee_address"]["address"]["zip"] = XmlLinq.ReadXPath(Temp.Xml[1], "./SHIPTO/ZIP", "");
                        rPackage["consignee_address"]["address"]["country_code"] = XmlLinq.ReadXPath(Temp.Xml[1], "./SHIPTO/COUNTRY", "");

                        rPackage["manifest_type"] = "package_manifest";
                        Packages_For_Manifest.Add(rPackage);
                    }
                }
                JArray rShipments = new JArray();
                // All packages from all shipments are wrapped in one shipment entry.
                JToken rShipment = new JObject();
                rShipment["packages"] = Packages_For_Manifest;
                rShipment["manifest_type"] = "shipment_manifest";
                // The clock is read again here, so this number can differ by a second from the
                // booking number above.
                rShipment["client_manifest_number"] = string.Format("{0}_{1}", STI.Shipper.GetElement("CLIENT_CODE", ""), DateTime.Now.ToString("yyyyMMddHHmmss"));
                // Counts manifest entries, which is one per PACKAGE element.
                rShipment["pieces"] = Packages_For_Manifest.Count;
                rShipment["shipper"] = new JObject();
                rShipment["shipper"]["address"] = new JObject();
                rShipment["shipper"]["address"]["name"] = STI.Origin.Company;
                rShipment["shipper"]["address"]["address_line1"] = STI.Origin.Address.TryGet(0, "");
                rShipment["shipper"]["address"]["address_line2"] = STI.Origin.Address.TryGet(1, "");
                rShipment["shipper"]["address"]["city"] = STI.Origin.City;
                rShipment["shipper"]["address"]["state_province"] = STI.Origin.State;
                rShipment["shipper"]["address"]["zip"] = STI.Origin.Zip;
                rShipment["shipper"]["address"]["country_code"] = STI.Origin.Country;

                // The ship-from leg repeats the origin address.
                rShipment["ship_from_legs"] = new JObject();
                rShipment["ship_from_legs"]["address"] = new JObject();
                rShipment["ship_from_legs"]["address"]["name"] = STI.Origin.Company;
                rShipment["ship_from_legs"]["address"]["address_line1"] = STI.Origin.Address.TryGet(0, "");
                rShipment["ship_from_legs"]["address"]["address_line2"] = STI.Origin.Address.TryGet(1, "");
                rShipment["ship_from_legs"]["address"]["city"] = STI.Origin.City;
                rShipment["ship_from_legs"]["address"]["state_province"] = STI.Origin.State;
                rShipment["ship_from_legs"]["address"]["zip"] = STI.Origin.Zip;
                rShipment["ship_from_legs"]["address"]["country_code"] = STI.Origin.Country;

                rShipments.Add(rShipment);
                rBookingRequest["shipments"] = rShipments;

                log.LogInfo($"Generate {ClassName} api ship request...");

                //Send close request
                string closeRQUrl = STI.Shipper.GetElement("API_URL", "https://api.intelcomexpress.com") + "/v2/bookings";
                // Same environment switch as Ship, with the bookings path appended.
                if (STI.Shipper.GetElement("ENVIRONMENT", "1") != "1") closeRQUrl = STI.Shipper.GetElement("SANDBOX_API_URL", "https://sandbox.api.intelcomexpress.com") + "/v2/bookings";

                // requires using RestSharp;
                var options = new RestSharp.RestClientOptions(closeRQUrl);
                options.MaxTimeout = -1;
                if (LGX.Proxy != null) options.Proxy = LGX.Proxy;
                var client = new RestSharp.RestClient(options);
                var request = new RestSharp.RestRequest();
                request.AddHeader("x-api-key", STI.Shipper.GetElement("API_KEY", ""));
                request.AddBody(rBookingRequest.ToString(), "application/json");

                if (log.GetLevel() >= Level.TRC)
                {
                    log.LogTrace($"Request:\n");
                    foreach (RestSharp.Parameter p in request.Parameters) log.LogTrace($"{p.Name}: {(p.Name == "x-api-key" ? (object)"***" : p.Value)}");
                }

                log.LogInfo($"Sending request to {ClassName}...");
                // Blocks until the booking call completes.
                RestSharp.RestResponse response = client.ExecutePostAsync(request).GetAwaiter().GetResult();
                if (log.GetLevel() >= Level.TRC)
                {
                    log.LogTrace($"Response headers:\n");
                    foreach (RestSharp.HeaderParameter p in response.Headers) log.LogTrace($"{p.Name}: {p.Value}");
                }
                log.LogDebug($"Response:\n{response.Content}");

                // Non-JSON content raises an error. A "code" key marks the booking's error, as in
                // Ship, and its message is returned.
                JObject jo = JObject.Parse(response.Content);
                // A successful booking adds nothing, so an empty result list means the manifest
                // was accepted.
                if (jo.ContainsKey("code")) Result.Add(LGXCommon.CreateXError(jo["message"].ToString()));
            }
            catch (System.Exception ex)
            {
                // Every failure, whether building, sending or parsing, is reported with this
                // generic message. The detail appears only in the log.
                Result.Add(LGXCommon.CreateXError("Error transmitting manifest."));
                log.LogError("Error transmitting manifest: " + ex.Message);
            }

            // At debug level, each returned element is logged before returning.
            if (log.GetLevel() >= Level.DBG)
            {
                log.LogDebug("Result:");
                foreach (XElement X in Result) log.LogDebug(X.ToString());
            }
            log.LogInfo($"{CarrierID}.Close() end.");
            return Result;
        }

    }
}
