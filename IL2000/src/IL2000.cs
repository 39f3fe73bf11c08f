/*
 * Registers a freight carrier with a shared host configuration and turns rate requests into JSON
 * shipment posts to a REST endpoint. The constructor adds a carrier element to LGX.Config and
 * creates a logger. It then loads embedded service, packaging and charge XML, loads shippers from
 * an ini file when none are configured, and only then sets the static Initialized flag that Rate
 * checks. Rate maps the request's origin, consignee and each PACKAGE into a Shipment, serializes
 * it with Newtonsoft.Json, posts it with RestSharp and parses the reply. Initialized, Ini and Temp
 * are static, so every instance and call shares them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;

using TalvaTo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

using LGX.Carriers;


namespace LGX.Carriers
{
    public class IL2000
    {
        /// <summary>
        /// Set from GetType().Name, so it is used both in log text and to build the manifest
        /// resource names the constructor loads.
        /// </summary>
        public string ClassName = null;
        public const string CarrierID = "IL2000";
        public const string CarrierName = "IL2000";

        private Logger log;
        private LgxCommon.LgxInterface LGX;

        /// <summary>
        /// Built by the constructor from GLOBAL/SETTINGS_DIR joined with the carrier ID plus
        /// ".ini"; read only when shippers must be loaded from it.
        /// </summary>
        private static string Ini;
        /// <summary>
        /// Becomes true only after every loading step in the constructor has run; Rate returns an
        /// ERROR element while it is false.
        /// </summary>
        public static bool Initialized = false;
        public static Dictionary<string, string> ChargeTypes;
        public static Dictionary<string, XNamespace> NS;
        public static Dictionary<string, string> URL;
        public static Dictionary<string, string> SoapAction;

        public static XDocument XDCountries;

        /// <summary>
        /// Scratch slots reused by the constructor and Rate (Bool[0], Int[0], Xml[0], Str[0],
        /// Dec[1] to Dec[3]); being static, all instances and calls share them.
        /// </summary>
        private static TempVars Temp = new TempVars(10);

        /// <summary>
        /// Order matters: the carrier element must exist before the logger is created, because the
        /// logger's file path is read back from that element.
        /// </summary>
        public IL2000(ref LgxCommon.LgxInterface LGXI)
        {
            ClassName = GetType().Name;

            LGX = LGXI;

            LGX.Config.Add(new XElement(CarrierID));
            LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
            // The log file is GLOBAL/LOG_DIR joined with the fixed carrier file name; an empty
            // LOG_DIR leaves a bare relative file name.
            LGX.Config.Element(CarrierID).Add(new XElement("LOG", Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR", ""), $"MIRITIA-{CarrierID}.log")));

            // LOG_LEVEL defaults to "1" and is cast to Logger.Level; a non-numeric value makes
            // int.Parse throw, and since this is outside any try the constructor fails.
            log = new Logger(LGX.Config.Element(CarrierID).TryGetElementValue("LOG", null), (Logger.Level)int.Parse(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL", "1")), 20000000);
            log.LogInfo($"{CarrierID}.Initialize(): Start.", true);

            Ini = Path.Combine(LGX.Config.Element("GLOBAL").GetElementValueOrDefault("SETTINGS_DIR", ""), $"{CarrierID}.ini");
            // This is a process-wide assignment that replaces the enabled protocol set with TLS
            // 1.2 alone, for every connection in the process, not just this carrier's.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            try
            {
                log.LogDebug("Building service list...", true);
                // The resource is looked up case-insensitively as
                // "<ClassName>.Resources.<ClassName>-Services.xml"; if it is missing or fails to
                // load, the error is logged and construction continues.
                using (var sr = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.{ClassName}-Services.xml"))
                    LgxCommon.LoadXmlResourceStream(ref LGX, sr);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message, true);
                log.LogDebug($"{ex}", true);
            }

            try
            {
                log.LogDebug("Building packaging list...", true);
                // Same lookup as the services list, with the "-Packaging.xml" suffix and the same
                // log-and-continue handling.
                using (var sr = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.{ClassName}-Packaging.xml"))
                    LgxCommon.LoadXmlResourceStream(ref LGX, sr);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message, true);
                log.LogDebug($"{ex}", true);
            }

            // CHARGES ARE UNIQUE TO THIS CARRIER, TRY TO LOAD IT, QUIETLY IGNORE MISSING RESOURCE
            try
            {
                log.LogDebug("Building charges list...", true);
                // Unlike the two lists above, a failure here is logged only at debug level and
                // never as an error.
                using (Stream sr = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.{ClassName}-Charges.xml"))
                    LgxCommon.LoadXmlResourceStream(ref LGX, sr);
            }
            catch (Exception ex) { log.LogDebug($"{ex}", true); }

            // LOAD SHIPPERS FROM THIS CARRIERS INI
            Temp.Bool[0] = true;
            // Bool[0] starts true, meaning the shippers must be loaded from the ini file. If
            // SHIPPERS is absent, Element returns null and the Elements call throws; the empty
            // catch then leaves the flag true, so the ini load runs.
            try
            {
                Temp.Int[0] = LGX.Config.Element(CarrierID).Element("SHIPPERS").Elements("SHIPPER").Count();
                // Any configured SHIPPER element, even just one, skips the ini load entirely.
                if (Temp.Int[0] > 0) Temp.Bool[0] = false;
            } catch { }
            if (Temp.Bool[0])
            {
                log.LogDebug("Load shippers from ini...", true);
                Temp.Xml[0] = LGX.LoadShippers(Ini);
                // The ini result is appended under the carrier element, where the count check
                // above looks for it.
                LGX.Config.Element(CarrierID).Add(Temp.Xml[0]);
            }

            //SET THE INITIALIZATION FLAG IN XML CONFIG AFTER ALL TABLES AND SETTINGS ARE LOADED
            LGX.Config.Element(CarrierID).SetOrAddElementValue("INITIALIZED", "Y");
            Initialized = true;

            log.LogInfo($"{CarrierID}.Initialize(): End.", true);
        }

        #region RateClasses
        /// <summary>
        /// Newtonsoft serializes these property names as written, so their casing is the wire
        /// format; the trailing length notes are not enforced anywhere in this code.
        /// </summary>
        public class ShipmentParty {
            public string careOf { get; set; }
            public string postalCode { get; set; } //"<=10",
            public string customerPlantIdentifier { get; set; } //"<=10",
            public string name { get; set; } //"<=100",
            public string address { get; set; } // <= 100
            public string address2 { get; set; } // <= 100
            public string address3 { get; set; } // <= 100
            public string city { get; set; } // <= 50
            public string stateOrProvince { get; set; } //"<=6",
            public string contact { get; set; } // <= 200,
            public string country { get; set; } //"<=4"
        }
        /// <summary>
        /// Fields Rate never sets, such as isFee, isHazmat and nmfc, are still serialized with
        /// their defaults (false, 0 or null).
        /// </summary>
        public class LineItem {
            public bool isFee { get; set; } //Boolean
            public string nmfc { get; set; } //"<=15"
            public decimal nmfcClass { get; set; } //Double
            public bool isHazmat { get; set; } //Boolean
            public int numberHandlingUnitsInLineItem { get; set; } //Integer
            public string handlingUnitType { get; set; } //"<=20"
            public int numberOfPieces { get; set; } //Integer
            public decimal weight { get; set; } //Double
            public string serialNumber { get; set; } //"<=20"
            public string poNumberOfLineItem { get; set; } //"<=20"
            public int length { get; set; } //Integer
            public int width { get; set; } //Integer
            public int height { get; set; } //Integer
            public bool isStackable { get; set; } //Boolean
            public string productCode  { get; set; } //"<=50"
            public string description  { get; set; } //"<=100"
        }
        public class Shipment {
            public string shipmentType { get; set; }
            public int plantId { get; set; }
            public string bolNumber { get; set; }
            public string poNumber { get; set; }
            public string proNumber { get; set; }
            public string terms { get; set; }
            public ShipmentParty consignee { get; set; }
            public ShipmentParty shipper { get; set; }
            public ShipmentParty billTo { get; set; }
            public string carrierScac { get; set; }
            public string quoteID { get; set; }
            public int totalHandlingUnits { get; set; }
            public string specialInstructions { get; set; }
            public decimal shipmentCost { get; set; }
            public decimal customerCost { get; set; }
            public decimal shipmentValue { get; set; }
            public LineItem[] lineItems { get; set; }
            public DateTime shipDate { get; set; }
            public string[] referenceFields { get; set; }

            public Shipment()
            {
                shipmentType = "LTL";
                consignee = new ShipmentParty();
                shipper = new ShipmentParty();
                billTo = new ShipmentParty();
                // An empty array makes referenceFields serialize as [] rather than null.
                referenceFields = new string[0];
            }
        }
        #endregion
        #region Rate
        /// <summary>
        /// Errors come back as elements in the returned list rather than as exceptions. A failure
        /// while building transaction info yields ERROR/MESSAGE, and a failure after that goes
        /// through LgxCommon.CreateXError.
        /// </summary>
        public List<XElement> Rate(XElement XRq)
        {
            log.LogInfo($"{ClassName}.Rate() start...", true);
            log.LogDebug($"{XRq}", false);

            var Rsps = new List<XElement>();

            if (!Initialized)
            {
                Rsps.Add(new XElement("ERROR", $"{CarrierID} not initialized."));
                return Rsps;
            }

            // HERE WE START BUILDING REQUEST
            LgxCommon.ShipTransactionInfo TI = null;
            try
            {
                // Any exception from parsing the request, such as a missing party, ends the call
                // here, before any HTTP traffic.
                TI = LGX.InitializeTransactionInfo(XRq);
                if (log.GetLevel() >= Logger.Level.TRACE)
                {
                    log.LogTrace($"Shipper: {TI.Shipper.Xml}", true);
                    log.LogTrace($"Origin: {TI.Origin.Xml}", true);
                    log.LogTrace($"Consignee: {TI.Consignee.Xml}", true);
                }
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message, true);
                log.LogDebug($"{ex}", false);
                Rsps.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return Rsps;
            }

            var DateStart = new Stopwatch();
            try
            {
                // PREPARE SHIPMENT OBJECT
                var s = new Shipment();
                s.shipper = new ShipmentParty();
                s.shipper.name = TI.Origin.Company;
                s.shipper.careOf = TI.Origin.Contact;
                s.shipper.address = TI.Origin.Address.TryGet(0);
                s.shipper.address2 = TI.Origin.Address.TryGet(1);
                s.shipper.address3 = TI.Origin.Address.TryGet(2);
                s.shipper.city = TI.Origin.City;
                s.shipper.stateOrProvince = TI.Origin.State;
                s.shipper.postalCode = TI.Origin.Zip;
                s.shipper.country = TI.Origin.Country;

                s.consignee = new ShipmentParty();
                s.consignee.name = TI.Consignee.Company;
                s.consignee.careOf = TI.Consignee.Contact;
                s.consignee.address = TI.Consignee.Address.TryGet(0);
                s.consignee.address2 = TI.Consignee.Address.TryGet(1);
                s.consignee.address3 = TI.Consignee.Address.TryGet(2);
                s.consignee.city = TI.Consignee.City;
                s.consignee.stateOrProvince = TI.Consignee.State;
                s.consignee.postalCode = TI.Consignee.Zip;
                s.consignee.country = TI.Consignee.Country;

                // The path begins with "//", so it selects every PACKAGE at any depth from the
                // root of the tree that contains XRq.
                var packages = XRq.XPathSelectElements("//PACKAGE");
                // No packages throws; the outer catch turns this into an error element.
                if (packages.Count() == 0)
                {
                    throw new Exception("At least one package required in shipment");
                }

                var lineItems = new List<LineItem>();

                int i = 0;
                foreach (var p in packages)
                {
                    i++;
                    var li = new LineItem();
                    log.LogDebug($"Pkg:\n{p}", true);
                    var pkg = new LgxCommon.Package();

                    Temp.Dec[1] = 70.0M;
                    // The class comes from the package's NMFC_CLASS, otherwise the shipper's
                    // DEFAULTCLASS, otherwise "70.0"; for example, no NMFC_CLASS with DEFAULTCLASS
                    // "85" gives 85.
                    decimal.TryParse(p.GetElementValueOrDefault("NMFC_CLASS", TI.Shipper.Xml.GetElementValueOrDefault("DEFAULTCLASS", "70.0")), out Temp.Dec[1]);
                    li.nmfcClass = Temp.Dec[1];

                    int quantity = 1;
                    // Numeric overload: QUANTITY is read as an int, with 1 when absent, and sent
                    // as numberOfPieces.
                    quantity = p.GetElementValueOrDefault("QUANTITY", 1);
                    li.numberOfPieces = quantity;

                    decimal weight = 0;
                    // An unparseable weight is logged and sent as 0.
                    if (!decimal.TryParse(p.GetElementValueOrDefault("WEIGHT", "0"), out weight))
                        log.LogDebug("Unable to parse weight", true);
                    li.weight = weight;

                    // DIMENSION takes precedence over DIMENSIONS, and the text is uppercased
                    // before parsing. Dec[1] can be reused here because nmfcClass has already been
                    // copied out of it.
                    Temp.Str[0] = p.GetElementValueOrDefault("DIMENSION", p.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
                    // All three parses must succeed; otherwise length, width and height stay 0.
                    if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) &&
                        Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) &&
                        Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                    {
                        log.LogDebug("Dimensions: ", false);
                        // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and
                        // 13.5 becomes 14 before the cast to int.
                        li.length = (int)Math.Round(Temp.Dec[1]);
                        li.width = (int)Math.Round(Temp.Dec[2]);
                        li.height = (int)Math.Round(Temp.Dec[3]);
                    }

                    lineItems.Add(li);
                }

                s.lineItems = lineItems.ToArray();
                s.shipDate = DateTime.Today;
                // The unit total is fixed at 1 however many packages were read.
                s.totalHandlingUnits = 1;

                string json;
                // StreamWriter defaults to UTF-8 without a byte-order mark, which matches the
                // UTF-8 decode below.
                using (var memoryStream = new MemoryStream())
                using (var writer = new StreamWriter(memoryStream))
                using (var jsonWriter = new JsonTextWriter(writer))
                {
                    var jsonSerializer = new JsonSerializer();
                    // This applies to shipDate, which is sent as a four-digit year, month and day
                    // with no time part.
                    jsonSerializer.DateFormatString = "yyyy-MM-dd";
                    jsonSerializer.Serialize(jsonWriter, s);
                    // Flush pushes the writer's buffered text into memoryStream; without it,
                    // ToArray could return a partial or empty body.
                    jsonWriter.Flush();
                    json = System.Text.Encoding.UTF8.GetString(memoryStream.ToArray(), 0, (int)memoryStream.Length);
                }

                log.LogDebug($"Request:\n{json}", true);


                // BUILD RESTSHARP REQUEST OBJECT(S)
                log.LogInfo($"Generate {ClassName} api rate request...", true);

                var envar = $"Base_URL_{TI.ServerEnvironment}";
                // The base host is chosen by the transaction's server environment; a missing
                // setting named Base_URL_ plus that environment throws here and is returned as an
                // error element. A setting without a scheme is reached over https.
                var service = global::IL2000.Properties.Settings.Default.Properties[envar].DefaultValue.ToString();
                // The URL is assembled as the setting, prefixed with a scheme only when it lacks
                // "://", followed by "/nsync/shipments".
                var options = new RestClientOptions($"{(service.Contains("://") ? "" : "https://")}{service}/nsync/shipments");
                options.MaxTimeout = -1;

                // A proxy is set only when the host supplies one.
                if (LGX.Proxy != null)
                    options.Proxy = LGX.Proxy;

                var client = new RestClient(options);

                var request = new RestRequest();
                // The token is taken from the shipper's TOKEN element; when it is absent, the
                // header carries the ILToken prefix with nothing after it.
                request.AddHeader("Authorization", $"ILToken {TI.Shipper.Xml.GetElementValueOrDefault("TOKEN", "")}");

                // You might be tempted to use 'AddJsonBody' here, but it would serialize the body again
                // as JSON, and the body is already a JSON string. Add it with its content type instead:
                request.AddBody(json, "application/json");

                if (log.GetLevel() >= Logger.Level.TRACE)
                {
                    log.LogTrace($"Request:\n", true);
                    foreach (var p in request.Parameters)
                        log.LogTrace($"{p.Name}: {p.Value}", true);
                }

                // EXECUTE THE REQUEST
                log.LogInfo($"Sending request to {ClassName}...", true);

                // This blocks on the async call. RestSharp reports HTTP failures in the response
                // instead of throwing, so a failed call surfaces when its content is parsed below.
                var response = client.ExecutePostAsync(request).GetAwaiter().GetResult();

                // ANALYZE THE RESPONSE
                if (log.GetLevel() >= Logger.Level.TRACE)
                {
                    log.LogTrace($"Response headers:\n", true);
                    foreach (var p in response.Headers)
                        log.LogTrace($"{p.Name}: {p.Value}", true);
                }

                log.LogDebug($"Response:\n{response.Content}", true);

                // Null, empty or non-object content makes JObject.Parse throw, and the catch below
                // converts that into an error element.
                var responseJson = JObject.Parse(response.Content);
            }
            catch (Exception ex)
            {
                // The error element is added before logging, so it is returned even if only the
                // log call misbehaves.
                Rsps.Add(LgxCommon.CreateXError(ex.Message));
                log.LogError(ex.Message, true);
                return Rsps;
            }

            return Rsps;
        }
        #endregion
    }
}
