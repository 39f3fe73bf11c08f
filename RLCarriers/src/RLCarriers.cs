/*
 * Builds the R+L rate-quote integration: the constructor registers an "RL" node in the shared LGX
 * configuration, opens a carrier log, loads embedded XML resources and INI-based shipper and
 * carrier settings, and only then sets the static Initialized flag. Rate depends on that flag,
 * turns each PACKAGE of an XML request into a JSON RateQuote body, posts it with the shipper's API
 * key, and maps the returned charges into list and actual totals serialized as XML. A static
 * TempVars instance serves as scratch storage for both methods and is shared by every instance and
 * call. Failures come back as ERROR elements in the answer list rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Reflection;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static LGX.LgxCommon;

namespace CalvoVel.Carriers
{
    public class RL
    {
        /// <summary>True if the initialize function has successfully completed.</summary>
        public static bool Initialized = false;

        /// <summary>
        /// Used as the config element name, in the log file name and as the INI base name, so
        /// changing it moves all three.
        /// </summary>
        private const string CarrierID = "RL";
        private const string CarrierName = "RLCarriers";
        private string ClassName;
        TalvaTo.Logger log;
        private LgxInterface LGX;
        /// <summary>
        /// Static scratch arrays; slots such as Int[1] and Dbl[1] are overwritten at several steps,
        /// so their values hold only until the next assignment.
        /// </summary>
        private static LGXCommon.TempVars Temp = new LGXCommon.TempVars();
        /// <summary>
        /// Static, so each construction overwrites it with that instance's SETTINGS_DIR path.
        /// </summary>
        private static string Ini;

        public XElement XServices;

        /// <summary>Create an instance of the RL carrier class.</summary>
        public RL(ref LgxInterface LGXI)
        {
            // The runtime type name also selects the embedded resources, for example
            // "RL.Resources.RL-Services.xml".
            ClassName = GetType().Name;
            LGX = LGXI;

            //Create our XML node in the config section.
            LGX.Config.Add(
                new XElement(CarrierID)
            );
            // INITIALIZED starts as "N" and LOG points to MIRITIA-RL.log in the global log
            // directory.
            LGX.Config.Element(CarrierID)
                .Add(
                    new XElement("INITIALIZED",
                        "N"
                    ),
                    new XElement("LOG",
                        Path.Combine(
                            TalvaTo.XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "LOG_DIR", null),
                            string.Format("MIRITIA-{0}.log", CarrierID)
                        )
                    )
                );

            //Create our log object
            log = new TalvaTo.Logger(
                TalvaTo.XmlLinq.TryGetElementValue(LGX.Config.Element(CarrierID), "LOG", null),
                (TalvaTo.Logger.Level)int.Parse(
                    TalvaTo.XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "LOG_LEVEL", "1")
                ),
                20000000
            );
            //Log our initialization state.
            log.LogInfo(String.Format("{0}.Initialize(): Start.", ClassName), true);

            // The INI path is needed by LoadShippers and LoadCarrierSettings further down, so it
            // must be set first.
            Ini = Path.Combine(
                TalvaTo.XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "SETTINGS_DIR", null),
                string.Format("{0}.ini", CarrierID)
            );

            //A little extra information if the log level is set high enough.
            if (log.GetLevel() >= TalvaTo.Logger.Level.FINE)
            {
                log.LogDebug("Assembly resources:", true);
                foreach (var s in Assembly.GetExecutingAssembly().GetManifestResourceNames())
                    log.LogDebug(s, false);
            }

            //Load our XML resources.
            foreach (var resource in new string[] { "Services", "Packaging", "Charges" })
            {
                // Each resource is wrapped on its own, so a missing or malformed file is logged
                // and skipped and construction goes on with the rest.
                try
                {
                    log.LogDebug(string.Format("Load {0}...", resource), true);
                    // The lookup ignores case, so the resource name built here need not match the
                    // file name's capitalization.
                    using (Stream stream = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(
                        Assembly.GetExecutingAssembly(),
                        string.Format("{0}.Resources.{0}-{1}.xml",
                            ClassName, resource
                        )
                    ))
                    {
                        LGXCommon.LoadXmlResourceStream(ref LGX, stream);
                    }
                }
                catch (Exception ex)
                {
                    log.LogError(String.Format("Error loading {0}.", resource), true);
                    log.LogDebug(ex.ToString(), true);
                }
            }

            //Load our settings.
            Temp.Xml[0] = LGX.LoadShippers(Ini);
            // Shippers are attached under the RL node, where the transaction setup later reads
            // per-shipper values such as APIKEY and RATEQUOTE_URL.
            LGX.Config.Element(CarrierID).Add(Temp.Xml[0]);
            Temp.Obj[0] = LGX.LoadCarrierSettings(Ini);
            if (Temp.Obj[0]!=null)
            {
                LGX.Config.Element(CarrierID).Add(Temp.Obj[0]);
            }

            //Log our configuration.
            log.LogInfo(String.Format("{0}.Initialize(): End.", ClassName), true);
            log.LogDebug(LGX.Config.Element(CarrierID).ToString(), false);

            //All done.
            Initialized = true;
            // Set only after every earlier step has finished; an exception thrown above leaves
            // both the static flag and INITIALIZED unchanged.
            TalvaTo.XmlLinq.SetOrAddElementValue(LGX.Config.Element(CarrierID), "INITIALIZED", "Y");
        }

        /// <summary>Return a collection of XML responses get one or more rates from RL.</summary>
        public List<XElement> Rate(XElement XRq)
        {
            ShipTransactionInfo TI;
            log.LogInfo(string.Format("{0}.Rate() start...", ClassName), true);
            log.LogDebug(string.Format("{0}", XRq), false);
            List<XElement> Answers = new List<XElement>();

            //See if we are initialized or can initialize
            if (!Initialized)
            {
                // This early error carries its text directly, while the setup failure below wraps
                // it in a MESSAGE child, so callers see two different ERROR shapes.
                Answers.Add(new XElement("ERROR",
                    string.Format("{0} not initialized.", CarrierName)
                ));
                return Answers;
            }
            else
            {
                try
                {
                    // Resolves shipper, origin and consignee from the request; any failure here
                    // returns a single error before a JSON body is built.
                    TI = LGX.InitializeTransactionInfo(XRq);
                    if (log.GetLevel() >= TalvaTo.Logger.Level.TRACE)
                    {
                        log.LogTrace(string.Format("Shipper: {0}", TI.Shipper.Xml), true);
                        log.LogTrace(string.Format("Origin: {0}", TI.Origin.Xml), true);
                        log.LogTrace(string.Format("Consignee: {0}", TI.Consignee.Xml), true);
                    }
                }
                catch (Exception ex)
                {
                    log.LogError(ex.Message, true);
                    log.LogDebug(string.Format("{0}", ex), false);
                    Answers.Add(
                        new XElement("ERROR",
                            new XElement("MESSAGE", ex.Message)
                        )
                    );
                    return Answers;
                }

                try
                {

                    //Build Rate Request
                    JObject rateRequest = new JObject();
                    rateRequest["RateQuote"] = new JObject();
                    rateRequest["RateQuote"]["Origin"] = new JObject();
                    rateRequest["RateQuote"]["Origin"]["StateOrProvince"] = TI.Origin.State;
                    rateRequest["RateQuote"]["Origin"]["ZipOrPostalCode"] = TI.Origin.Zip;
                    // The request's two-letter ISO code is looked up in the country table and its
                    // ISO3 value is sent; an unmatched code makes FirstOrDefault return null, and
                    // the outer catch turns the resulting exception into an error.
                    rateRequest["RateQuote"]["Origin"]["CountryCode"] =
                        LGX.Countries.Elements("COUNTRY")
                        .Where(X => X.Attribute("ISO").Value.Equals(TI.Origin.Country)).FirstOrDefault()
                        .Attribute("ISO3").Value; //RL is expecting ISO3 format

                    rateRequest["RateQuote"]["Destination"] = new JObject();
                    rateRequest["RateQuote"]["Destination"]["StateOrProvince"] = TI.Consignee.State;
                    rateRequest["RateQuote"]["Destination"]["ZipOrPostalCode"] = TI.Consignee.Zip;
                    rateRequest["RateQuote"]["Destination"]["CountryCode"] =
                        LGX.Countries.Elements("COUNTRY")
                        .Where(X => X.Attribute("ISO").Value.Equals(TI.Consignee.Country)).FirstOrDefault()
                        .Attribute("ISO3").Value; //RL is expecting ISO3 format

                    // The XPath picks up every PACKAGE element at any depth. The loop below sends
                    // one request per package and reuses the same rateRequest, so Items is
                    // replaced on each pass.
                    var packages = XRq.XPathSelectElements("//PACKAGE"); //get our list of packages. We send set 1 type package to RL per item on this list.
                    if (packages.Count() == 0)
                    {
                        // Thrown inside the try, so it comes back through CreateXError rather than
                        // escaping the method.
                        throw new Exception("At least one package required in shipment");
                    }

                    foreach (XElement pkg in packages)
                    {
                        log.LogDebug(String.Format("Pkg:\n{0}", pkg), true);

                        JArray items = new JArray();
                        // QUANTITY copies the same item into the array, for example QUANTITY 3
                        // gives three identical entries; a non-numeric value makes int.Parse
                        // throw, and that ends the whole rate call.
                        for (int i = 1; i <= int.Parse(TalvaTo.XmlLinq.GetElementValueOrDefault(pkg, "QUANTITY", "1")); i++)
                        {


                            JObject item = new JObject();
                            // DIMENSION takes precedence over DIMENSIONS and is upper-cased before
                            // parsing.
                            Temp.Str[0] = TalvaTo.XmlLinq.GetElementValueOrDefault(pkg, "DIMENSION", TalvaTo.XmlLinq.GetElementValueOrDefault(pkg, "DIMENSIONS", "")).ToUpper();
                            // All three measurements must parse; if any fails, the item is sent
                            // with no Length, Width or Height at all.
                            if (TalvaTo.Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1])
                            && TalvaTo.Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2])
                            && TalvaTo.Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                            {
                                log.LogDebug("Dimensions: ", false);
                                // Math.Round on a decimal rounds halves to even, so 12.5 becomes
                                // 12 and 13.5 becomes 14.
                                item["Length"] = (int)Math.Round(Temp.Dec[1]);
                                item["Width"] = (int)Math.Round(Temp.Dec[2]);
                                item["Height"] = (int)Math.Round(Temp.Dec[3]);
                            }
                            item["Class"] = TalvaTo.XmlLinq.GetElementValueOrDefault(pkg, "NMFC_CLASS", "");

                            Temp.Dec[0] = 0m;
                            // On a failed parse TryParse leaves 0, so the item is sent with weight
                            // "0" and only a debug line records it.
                            if (!decimal.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(pkg, "WEIGHT", "0"), out Temp.Dec[0]))
                                log.LogDebug("Unable to parse weight", true);
                            item["Weight"] = Temp.Dec[0].ToString();
                            items.Add(item);
                        }

                        if (items.Count > 0)
                            rateRequest["RateQuote"]["Items"] = items;

                        //additional services need to be sent as an array; only need to send what is offered/desired
                        JArray services = new JArray();
                        // Accessories are read from the request's COMMON section, not from the
                        // package, so every package's request carries the same services.
                        if (LGXCommon.YesValues.Contains(
                            (TalvaTo.XmlLinq.ReadXPath(
                                XRq, "//COMMON/LIFTGATE", "N")), StringComparer.CurrentCultureIgnoreCase))
                            services.Add("DestinationLiftgate");
                        if (LGXCommon.YesValues.Contains(
                            (TalvaTo.XmlLinq.ReadXPath(
                                XRq, "//COMMON/INSIDE_DELIVERY", "N")), StringComparer.CurrentCultureIgnoreCase))
                            services.Add("InsideDelivery");
                        if (services.Count > 0)
                            rateRequest["RateQuote"]["AdditionalServices"] = services;


                        //Build Rate request
                        log.LogInfo(string.Format("Generate {0} api rate request...", ClassName), true);

                        RestClientOptions restOptions = new RestClientOptions(TI.Shipper.GetElement("RATEQUOTE_URL", "https://api.rlc.com/RateQuote"));
                        restOptions.MaxTimeout = -1;
                        if (LGX.Proxy != null)
                            restOptions.Proxy = LGX.Proxy;

                        var client = new RestClient(restOptions);

                        var request = new RestRequest();
                        // A shipper without APIKEY sends an empty key header.
                        request.AddHeader("apiKey", TI.Shipper.GetElement("APIKEY", ""));

                        request.AddBody(rateRequest.ToString(), "application/json");

                        if (log.GetLevel() >= TalvaTo.Logger.Level.TRACE)
                        {
                            log.LogTrace(string.Format("Request:\n"), true);
                            foreach (var p in request.Parameters)
                                log.LogTrace(string.Format("{0}: {1}", p.Name,
                                    string.Equals(p.Name, "apiKey", StringComparison.OrdinalIgnoreCase) ? "********" : p.Value), true);
                        }

                        log.LogInfo(String.Format("Sending request to {0}...", ClassName), true);
                        // Blocks the calling thread until the POST completes; GetResult rethrows a
                        // failure as itself, not as an AggregateException.
                        var response = client.ExecutePostAsync(request).GetAwaiter().GetResult();

                        if (log.GetLevel() >= TalvaTo.Logger.Level.TRACE)
                        {
                            log.LogTrace(string.Format("Response headers:\n"), true);
                            foreach (var h in response.Headers)
                                log.LogTrace(string.Format("{0}: {1}", h.Name, h.Value), true);
                        }
                        log.LogDebug(string.Format("Response:\n{0}", response.Content), true);
                        // A non-JSON or empty body makes Parse throw, which lands in the outer
                        // catch as an error.
                        JObject rate_Response = JObject.Parse(response.Content);

                        Temp.Int[1] = (int)rate_Response["Code"];
                        // Code is read from the JSON body, not the HTTP status. Any other value
                        // turns each entry of Errors into its own error element, and no RATES
                        // element is added.
                        if (Temp.Int[1] != 200) //api success code
                        {
                            JArray errors = (JArray)rate_Response["Errors"];
                            if (errors.Count > 0)
                            {
                                foreach (var er in errors)
                                {
                                    Answers.Add(LGXCommon.CreateXError(er["ErrorMessage"].ToString()));
                                }
                            }
                        }
                        else
                        {
                            //Rate results object provides serialization to xml
                            RateResults RRet = new RateResults();
                            RRet.Actual = new Charges();
                            RRet.List = new Charges();

                            // Charges are handled in array order; the FUEL case uses List.Base, so
                            // it depends on GROSS coming before it.
                            JArray chargesList = (JArray)rate_Response["RateQuote"]["Charges"];

                            log.LogDebug(string.Format("Rate info: {0}", chargesList), true);
                            XElement XChargeTypes = null;
                            RRet.List.Total = 0m;
                            foreach (var charge in chargesList)
                            {
                                log.LogDebug(string.Format("{0}={1}", charge["Type"], charge["Amount"]), true);
                                if (charge["Type"].ToString().Length > 0)
                                {
                                    Temp.Dbl[1] = 0.00;
                                    // The amount is parsed as en-US currency, so "$1,234.56" gives
                                    // 1234.56; a failed parse leaves 0 and the charge is still
                                    // applied.
                                    double.TryParse(charge["Amount"].ToString(), System.Globalization.NumberStyles.Currency, new System.Globalization.CultureInfo("en-US"), out Temp.Dbl[1]);
                                    switch (charge["Type"].ToString())
                                    {
                                        case "GROSS":
                                            // GROSS is the undiscounted base and seeds the list
                                            // total.
                                            RRet.List.Base = (decimal)Temp.Dbl[1];
                                            RRet.List.Total += (decimal)Temp.Dbl[1];
                                            break;
                                        case "DISCNF":
                                            // DISCNF sets only the actual base, so it does not
                                            // affect the list total.
                                            RRet.Actual.Base = (decimal)Temp.Dbl[1];
                                            break;
                                        case "FUEL":
                                            // The actual fuel charge is taken as billed, while the
                                            // list fuel is derived: with GROSS 1000 and Rate
                                            // "25.5%", 25.5 / 100 = 0.255, and 1000 × 0.255 gives
                                            // 255 list fuel, raising List.Total to 1255.
                                            RRet.Actual.Fuel = (decimal)Temp.Dbl[1];
                                            Temp.Dbl[2] = 0.00;
                                            // Unlike the amount parse, this one uses the current
                                            // culture.
                                            double.TryParse(charge["Rate"].ToString().Replace("%", ""), out Temp.Dbl[2]);
                                            Temp.Dbl[2] = Temp.Dbl[2] / 100;
                                            Temp.Dbl[3] = (double)RRet.List.Base * Temp.Dbl[2];
                                            RRet.List.Fuel = (decimal)Temp.Dbl[3];
                                            RRet.List.Total += (decimal)Temp.Dbl[3];
                                            break;
                                        case "NET":
                                            // The actual total is the NET figure as returned, not
                                            // a sum of the actual parts.
                                            RRet.Actual.Total = (decimal)Temp.Dbl[1];
                                            break;
                                        case "DISCNT":
                                            // The discount is stored negated, so a returned amount
                                            // of 300 is recorded as -300.
                                            RRet.Actual.Add("DISCOUNT", (decimal)Temp.Dbl[1] * -1);
                                            break;
                                        case "DEFICIT":
                                            // The deficit is added to the list charges but not to
                                            // List.Total.
                                            RRet.List.Add("DEFICIT", (decimal)Temp.Dbl[1]);
                                            break;
                                        default:                                            
                                            // Any other type counts as a surcharge on both sides,
                                            // is added to the list total, and has its code and
                                            // Title recorded for the CHARGE_TYPES element.
                                            RRet.Actual.Add(charge["Type"].ToString(), (decimal)Temp.Dbl[1]);
                                            RRet.List.Add(charge["Type"].ToString(), (decimal)Temp.Dbl[1]);
                                            RRet.List.Total += (decimal)Temp.Dbl[1];
                                            if (XChargeTypes == null)
                                                XChargeTypes = new XElement("CHARGE_TYPES");
                                            XChargeTypes.Add(new XElement("CHARGE_TYPE",
                                                new XElement("ID", charge["Type"].ToString()),
                                                new XElement("NAME", charge["Title"].ToString())
                                            ));
                                            break;
                                    }
                                }
                            }
                            if (RRet != null)
                                Answers.Add(new XElement("RATES",
                                    RRet.ToXml()));
                            
                            // Transit days are optional; any error while reading service levels is
                            // ignored, and the rates already added stay in the answer.
                            try
                            {
                                //get the "standard" service level and recover the estimated time in transit in days.
                                JArray serviceLevels = (JArray)rate_Response["RateQuote"]["ServiceLevels"];
                                foreach (var serviceLevel in serviceLevels)
                                {
                                    // Only the STD level is used, and only a positive integer
                                    // ServiceDays value produces TRANSIT_DAYS.
                                    if (serviceLevel["Code"].ToString()=="STD")
                                    {
                                        Temp.Str[1] = serviceLevel["ServiceDays"].ToString();
                                        Temp.Int[1] = 0;
                                        if (int.TryParse(Temp.Str[1], out Temp.Int[1]))
                                            if (Temp.Int[1] > 0)
                                                //Provide the standard service transit days.
                                                Answers.Add(new XElement("TRANSIT_DAYS", Temp.Int[1]));
                                    }
                                }
                            }
                            catch
                            {
                                //For now, don't care about doing anything with this error.
                                //Don't care enough to log it.
                            }
                            //If we have surcharges to report then add the types to the return.
                            if (XChargeTypes != null)
                                Answers.Add(XChargeTypes);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Errors from any package end the loop here, so answers from earlier packages
                    // stay in the list, followed by this error.
                    Answers.Add(LGXCommon.CreateXError(ex.Message));
                    log.LogError(ex.Message, true);
                }
                // For each package the list holds RATES, then TRANSIT_DAYS and CHARGE_TYPES when
                // present, or error elements instead.
                return Answers;
            }
        }
    }
}
