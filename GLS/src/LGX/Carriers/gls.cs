/*
 * Implements the GLS carrier engine for the LGX host. The constructor takes its class name,
 * configuration, carrier info and logger from the host. Rate, Ship and Void each turn an LGXRQ
 * request element into a list of result elements by sending JSON to the carrier's REST API. Each
 * of the three checks the static Initialized flag, builds a transaction with
 * InitializeTransactionInfo, and calls RenewToken, which leaves the token that every later request
 * sends as a "Token" header in the static Token field. Rate posts one request per distinct rounded
 * weight and size and reuses cached replies. Ship posts one request per package unit and collects
 * tracking numbers, charges and labels, and Void sends one DELETE per tracking number; API errors
 * and exceptions thrown while building or reading requests come back as error elements in the
 * list.
 */
using static LGX.LgxCommon;
using CarrierFunctions = LGX.LgxCommon;
using LogLevel = TalvaTo.Logger.Level;
using TalvaTo;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;


namespace LGX.Carriers
{
    public class GLS : LgxCommon.ICarrierEngine
    {
        /// <summary>
        /// Host interface passed in by the constructor; it supplies InitializeCarrierEngine,
        /// InitializeTransactionInfo, Proxy and Config, which the methods below use.
        /// </summary>
        private LgxInterface LGX;                   // LGX engine functions and variables
        /// <summary>
        /// Static, so once any instance's constructor has finished it reads true for every
        /// instance. Rate, Ship and Void return an ERROR element without contacting the API while
        /// it is false.
        /// </summary>
        public static Boolean Initialized = false; // Flag if carrier is configured and ready to go
        /// <summary>
        /// Static and shared by every instance. RenewToken sets it, and each rate, ship and void
        /// request sends it, so a call for one shipper replaces the token an earlier call left here
        /// for another shipper.
        /// </summary>
        public static String Token;                 // active authentication token
        /// <summary>
        /// Static scratch slots (Str, Int, Dec, DateTime, Xml) shared by every method and instance.
        /// A value written to a slot is read a few lines later, so nothing may write that slot in
        /// between.
        /// </summary>
        private static TempVars Temp = new TempVars(10);

        /// <summary>
        /// CarrierClass should match the folder name and carrier name in the LGX-Manager admin website.
        /// </summary>
        public String CarrierClass { get; }
        /// <summary>
        /// Proper branded name of the carrier as registered in the LGX-Manager admin website.
        /// </summary>
        public String CarrierName { get; }
        /// <summary>
        /// Settings.Servers maps a ServerEnvironment to the base uri of the API, and
        /// GetLgxTranslations maps carrier charge codes to LGX charge types.
        /// </summary>
        public CarrierInfo CarrierInfo { get; }
        /// <summary>
        /// Specific GLS global configuration variables set in the LGX-Manager admin website.
        /// </summary>
        public XElement XCarrierConfig { get; }
        /// <summary>
        /// Several blocks test GetLevel() against TRACE before dumping headers and parameters, so
        /// that extra output costs nothing at lower levels.
        /// </summary>
        public Logger Log { get; }
        public LgxInterface LGXI { get { return LGX; } }

        /// <summary>
        /// Need to initialize the LGX system and get our configs.
        /// </summary>
        public GLS(ref LgxInterface LGXI)
        {
            // Stored before the next call, which passes this instance back to the host.
            this.LGX = LGXI;

            // The result is indexed by type, with one entry each read for String, XElement,
            // CarrierInfo and Logger.
            var x = this.LGX.InitializeCarrierEngine(this);

            // Each of these read-only properties is set only here, from the entry keyed by its
            // type.
            CarrierClass = (String)x[typeof(String)];
            XCarrierConfig = (XElement)x[typeof(XElement)];
            CarrierInfo = (CarrierInfo)x[typeof(CarrierInfo)];
            Log = (Logger)x[typeof(Logger)];

            // Set last, so the flag turns true only after every lookup above has completed without
            // throwing.
            Initialized = true; // Set carrier initialization flag
        }

        /// <summary>
        /// Leaves a token for this shipper in the static Token field. A stored TOKEN is reused when
        /// its TOKENEXPIRATION is more than five minutes away. Otherwise a new token is fetched
        /// with the shipper's USERNAME and PASSWORD and written into the SHIPPERS section of
        /// XCarrierConfig. Errors in the request and save steps are logged rather than thrown.
        /// </summary>
        public void RenewToken(ShippingParty Shipper)
        {
            Log.LogInfo($"{CarrierClass}.RenewToken() start...");

            // Missing values come back as empty strings, which force a new token below.
            String sToken = Shipper.GetElement("TOKEN", "");
            String sTokenExpire = Shipper.GetElement("TOKENEXPIRATION", "");

            // A token without an expiry, or an expiry without a token, counts as no token.
            if ((StringTools.NullOrEmpty(sToken) || StringTools.NullOrEmpty(sTokenExpire)))
                sToken = "";
            else
            {
                Temp.DateTime[0] = DateTime.MinValue;
                // Expiry text that does not parse leaves MinValue, which is earlier than any
                // current time, so the token is treated as expired.
                DateTime.TryParse(sTokenExpire, out Temp.DateTime[0]);
                // Five-minute margin: an expiry 3 minutes from now counts as expired and is
                // renewed, while one 10 minutes away is reused.
                if (Temp.DateTime[0] < DateTime.Now.AddMinutes(5))
                {
                    sToken = "";

                    Log.LogInfo("Expired token detected.");
                }
                else
                    Log.LogDebug("Existing token still valid.");
            }

            if (StringTools.NullOrEmpty(sToken))
            {
                Log.LogDebug($"Build new token request...");
                try
                {
                    // The server is chosen here from the shipper's APITEST value (any value
                    // starting with Y or y selects Test), not from the transaction's
                    // ServerEnvironment used by Rate, Ship and Void.
                    ServerEnvironment env = ServerEnvironment.Production;
                    if ((Shipper.GetElement("APITEST", "")).StartsWith("Y", StringComparison.OrdinalIgnoreCase)) env = ServerEnvironment.Test;

                    // Token endpoint: a GET to the base uri plus /Rest/v1/token, with the
                    // credentials sent as request headers rather than in a body.
                    RestClient client = new RestClient($"{CarrierInfo.Settings.Servers[env].uri}/Rest/v1/token");
                    RestRequest request = new RestRequest();
                    request.Method = Method.Get;
                    request.AddHeader("Username", Shipper.GetElement("USERNAME", ""));
                    request.AddHeader("Password", Shipper.GetElement("PASSWORD", ""));

                    Log.LogInfo($"Requesting new token for \"{Shipper.GetElement("USERNAME", "")}\"");
                    // Blocks synchronously on the async call; the body is logged at debug level
                    // just after.
                    RestResponse res = client.GetAsync(request).GetAwaiter().GetResult();

                    Log.LogDebug(res.Content);
                    if (Log.GetLevel() >= LogLevel.TRACE)
                    {
                        // The Token header value is masked as *** in the trace so the credential
                        // does not reach the log.
                        foreach (var h in res.Headers)
                            Log.LogTrace($"{h.Name}: {(h.Name == "Token" ? "***" : h.Value)}", false);
                    }

                    // The token and its expiry arrive as response headers. If Token is absent,
                    // FirstOrDefault yields null and reading Value throws; the outer catch logs it
                    // and sToken stays empty. If only TokenExpiry is absent, sToken already holds
                    // the new token.
                    sToken = res.Headers.Where(X => (X.Name).Equals("Token")).FirstOrDefault().Value.ToString();
                    sTokenExpire = res.Headers.Where(X => (X.Name).Equals("TokenExpiry")).FirstOrDefault().Value.ToString();

                    Temp.DateTime[0] = DateTime.MinValue;
                    // The expiry must match this exact invariant-culture pattern: month/day/year,
                    // then a 12-hour time with an AM/PM marker. On a mismatch the error is logged
                    // and MinValue is saved, so the next call treats the token as expired and
                    // fetches another.
                    if (!DateTime.TryParseExact(sTokenExpire, "M/d/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out Temp.DateTime[0]))
                        Log.LogError($"Error parsing token expire date \"{sTokenExpire}\"");

                    // Save token
                    try
                    {
                        // If XCarrierConfig has no SHIPPERS element, the next line throws; the
                        // inner catch logs it and the new token is still used for this call.
                        Temp.Xml[0] = XCarrierConfig.Element("SHIPPERS");
                        // With no SHIPPER entries at all, the ID search is skipped and one entry
                        // is created.
                        if (Temp.Xml[0].Elements("SHIPPER").Count() == 0)
                        {
                            Temp.Xml[0].Add(new XElement("SHIPPER",
                                            new XElement("ID", Shipper.ID),
                                            new XElement("TOKEN", sToken),
                                            new XElement("TOKENEXPIRATION", Temp.DateTime[0])
                                            ));
                        }
                        else
                        {
                            // Matches on exact ID text, and only the first matching entry is
                            // updated. An entry without an ID child makes Value throw, which lands
                            // in the inner catch.
                            Temp.Xml[0] = Temp.Xml[0].Elements("SHIPPER").Where(X => X.Element("ID").Value.Equals(Shipper.ID)).FirstOrDefault();
                            if (Temp.Xml[0] == null)
                            {
                                XCarrierConfig.Element("SHIPPERS").Add(new XElement("SHIPPER",
                                    new XElement("ID", Shipper.ID),
                                    new XElement("TOKEN", sToken),
                                    new XElement("TOKENEXPIRATION", Temp.DateTime[0])
                                ));
                            }
                            else
                            {
                                // An existing entry is updated in place rather than replaced.
                                Temp.Xml[0].SetOrAddElementValue("TOKEN", sToken);
                                Temp.Xml[0].SetOrAddElementValue("TOKENEXPIRATION", Temp.DateTime[0]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError($"Error saving token to shipper config.");
                        Log.LogDebug($"{ex.ToString()}");
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex.ToString());
                }
                // Token takes whatever sToken reached. It is empty if the request failed before
                // the Token header was read.
                Token = sToken;
                Console.WriteLine(Temp.Str[0]);
                Console.WriteLine("{0}", Temp.DateTime[0]);
            }
            else
                Token = sToken;

            Log.LogInfo($"{CarrierClass}.RenewToken() done.");
            // Reports only whether a token is present, never its value.
            Log.LogDebug($"Token {(StringTools.NullOrEmpty(Token) ? "not set" : "set")}");
        }

        /// <summary>
        /// XRq is an LGXRQ element.  Method returns LGXRS element(s).
        /// </summary>
        public List<XElement> Rate(XElement XRq)
        {
            Log.LogInfo($"{CarrierClass}.Rate() start...");
            Log.LogDebug($"{XRq}", false);

            // Collects both errors and the rated shipment, so a caller can receive error elements
            // for some packages together with a shipment built from the others.
            List<XElement> XRs = new List<XElement>();

            if (!Initialized)
            {
                XRs.Add(new XElement("ERROR", $"{CarrierName} not initialized."));
                return XRs;
            }

            ShipTransactionInfo tran;
            try
            {
                // Resolves shipper, origin, consignee, service and server environment from the
                // request. Any exception ends the call with a single ERROR element whose MESSAGE
                // child carries the text.
                tran = LGX.InitializeTransactionInfo(XRq);
                if (Log.GetLevel() >= LogLevel.TRACE)
                {
                    Log.LogTrace($"Shipper: {tran.Shipper.Xml}");
                    Log.LogTrace($"Origin: {tran.Origin.Xml}");
                    Log.LogTrace($"Consignee: {tran.Consignee.Xml}");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex.Message);
                Log.LogDebug($"{ex.ToString()}", false);

                XRs.Add(new XElement("ERROR",
                            new XElement("MESSAGE", ex.Message)
                        ));
                return XRs;
            }

            Stopwatch sw = new Stopwatch();

            // RenewToken logs its own request and save failures instead of throwing, so rating
            // continues with whatever Token then holds.
            RenewToken(tran.Shipper);

            try
            {
                // Built once and changed on each pass. Fields set before the loop go into every
                // rate request, while PackageWeight and PackageDimension are rewritten for each
                // package.
                JObject json = new JObject();

                json["AccountNumber"] = tran.Shipper.Account;
                json["OriginZip"] = tran.Origin.Zip;
                json["DestinationZip"] = tran.Consignee.Zip;
                // SHIPDATE is passed through as written; without one, today's date is sent in
                // MM/dd/yyyy form.
                json["ShipDate"] = XRq.ReadXPath("//COMMON/SHIPDATE", DateTime.Today.ToString("MM/dd/yyyy"));

                json["DeclaredValue"] = 0;
                json["CODValue"] = false;

                // Signature mapping, checked in this order so that adult wins over a plain yes. A
                // or ADULT gives ADULT_SIG_REQD, a yes value or REQUIRED gives SIG_REQD, RELEASE
                // or R gives SIG_NOT_REQD, and a value matching none of these keeps SIG_STANDARD.
                Temp.Str[0] = "SIG_STANDARD"; // default
                Temp.Str[1] = XRq.ReadXPath("//COMMON//SIGNATURE_OPTION", "N");
                if (CheckSpecialServiceFlag(Temp.Str[1], "A", "ADULT")) Temp.Str[0] = "ADULT_SIG_REQD";
                else if (CheckSpecialServiceFlag(Temp.Str[1], CarrierFunctions.YesValues) || CheckSpecialServiceFlag(Temp.Str[1], "REQUIRED")) Temp.Str[0] = "SIG_REQD";
                else if (CheckSpecialServiceFlag(Temp.Str[1], "RELEASE", "R")) Temp.Str[0] = "SIG_NOT_REQD";

                json["SignatureCode"] = Temp.Str[0];

                // Business address unless the consignee is flagged residential.
                json["DeliveryAddressType"] = "B"; if (tran.Consignee.Residential) json["DeliveryAddressType"] = "R";

                decimal totalWeight = 0;
                // The // path finds PACKAGE elements anywhere in the request, not just under one
                // parent.
                IEnumerable<XElement> pkgXmls = XRq.XPathSelectElements("//PACKAGE");
                // Thrown inside the try, so the caller gets an error element, not an exception.
                if (pkgXmls.Count() == 0)
                {
                    throw new Exception("At least one package required in shipment");
                }

                // Created lazily by the first unit that gets a rate, so a request in which no
                // package is rated returns no shipment element.
                Shipment packs = null;
                // Maps a rate key to the matching DeliveryServiceTypes entry; it lives only for
                // this call.
                Dictionary<String, JToken> rateResponses = new Dictionary<string, JToken>();

                foreach (XElement pkg in pkgXmls)
                {
                    Log.LogDebug($"Pkg:\n{pkg}");

                    String rateKey;
                    // One Package object per PACKAGE element; the same object serves every unit of
                    // that element's QUANTITY.
                    Package p = new Package();
                    Decimal pkgWeight = 0;
                    // A missing WEIGHT reads as 0, and text that does not parse also leaves 0,
                    // logged only at debug level.
                    if (!Decimal.TryParse(pkg.GetElementValueOrDefault("WEIGHT", "0"), out pkgWeight))
                        Log.LogDebug("Unable to parse weight");

                    // Sent as a whole number. Math.Round on a decimal rounds halves to even, so
                    // 12.4 and 12.5 both become 12 while 13.5 becomes 14; packages whose weights
                    // round alike share a rate key.
                    json["PackageWeight"] = (Int32)Math.Round(pkgWeight);
                    rateKey = json["PackageWeight"].ToString();

                    // Cleared for each package so that a previous package's size is not sent with
                    // one that has none.
                    json.Remove("PackageDimension");
                    // DIMENSION is tried before DIMENSIONS. The text is upper-cased before the
                    // Dimensions helpers parse it.
                    Temp.Str[0] = pkg.GetElementValueOrDefault("DIMENSION", pkg.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
                    // All three sides must parse. If any fails, no PackageDimension is sent and
                    // the key stays weight only.
                    if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) &&
                        Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) &&
                        Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                    {
                        Log.LogDebug($"Dimensions: ", false);

                        json["PackageDimension"] = new JObject();

                        // Sides round half-to-even like the weight, so 10.5 becomes 10 and 11.5
                        // becomes 12.
                        json["PackageDimension"]["Length"] = (Int32)Math.Round(Temp.Dec[1]);
                        json["PackageDimension"]["Width"] = (Int32)Math.Round(Temp.Dec[2]);
                        json["PackageDimension"]["Height"] = (Int32)Math.Round(Temp.Dec[3]);

                        // rateKey is the cache key, such as "12" for weight only or "12@10X8X6"
                        // with size. Packages with the same rounded weight and size share one
                        // carrier response.
                        rateKey += $"@{json["PackageDimension"]["Length"]}X{json["PackageDimension"]["Width"]}X{json["PackageDimension"]["Height"]}";
                    }

                    Log.LogDebug($"Request({rateKey}):\n{json}");
                    // A key is stored only after a successful reply with the requested service.
                    // After an error or a missing service, the same key is requested again.
                    if (rateResponses.ContainsKey(rateKey))
                    {
                        // Don't send another request, let's just use what we have already.
                        Log.LogInfo($"Rate request already sent for \"{rateKey}\"");
                    }
                    else
                    {
                        Log.LogInfo($"Generate {CarrierClass} api rate request...");

                        // A new client is built for each uncached key, aimed at the transaction's
                        // server environment and using the host proxy when one is set.
                        RestClientOptions options = new RestClientOptions($"{CarrierInfo.Settings.Servers[tran.ServerEnvironment].uri}/Rest/v1/RatesAndTransitTimes");
                        options.MaxTimeout = -1;
                        if (LGX.Proxy != null)
                            options.Proxy = LGX.Proxy;
                        RestClient client = new RestClient(options);

                        RestRequest request = new RestRequest();
                        // Sends the static Token that RenewToken left earlier in this call.
                        request.AddHeader("Token", Token);
                        request.AddBody(json.ToString(), "application/json");

                        if (Log.GetLevel() >= LogLevel.TRACE)
                        {
                            Log.LogTrace($"Request:\n");
                            foreach (var param in request.Parameters)
                                Log.LogTrace($"{param.Name}: {(param.Name == "Token" ? "***" : param.Value)}");
                        }

                        Log.LogInfo($"Sending request to {CarrierClass}...");
                        RestResponse res = client.ExecutePostAsync(request).GetAwaiter().GetResult();

                        if (Log.GetLevel() >= LogLevel.TRACE)
                        {
                            Log.LogTrace($"Response headers:\n");
                            foreach (var h in res.Headers)
                                Log.LogTrace($"{h.Name}: {h.Value}");
                        }
                        Log.LogDebug($"Response:\n{res.Content}");

                        // Content that is not JSON, or a reply without StatusCode, throws here.
                        // The outer catch then returns only an error; units already rated are
                        // dropped, because the shipment element is added after the loop.
                        JObject rs = JObject.Parse(res.Content);
                        Temp.Int[1] = (Int32)rs["StatusCode"];
                        if (Temp.Int[1] != 200)
                        {
                            // We have an error.
                            Temp.Int[2] = (Int32)rs["ErrorCount"];
                            var des = (JArray)rs["ErrorDetail"];
                            // ErrorCount, not the array length, sets how many ErrorDetail entries
                            // are read. Each one becomes an error with its description and code,
                            // followed by one error for the overall status.
                            for (Temp.Int[3] = 0; Temp.Int[3] < Temp.Int[2]; Temp.Int[3]++)
                            {
                                XRs.Add(
                                        CarrierFunctions.CreateXError(
                                            (des[Temp.Int[3]]["ErrorDescription"]).ToString(),
                                            (des[Temp.Int[3]]["ErrorCode"]).ToString()
                                        )
                                    );
                            }

                            XRs.Add(
                                   CarrierFunctions.CreateXError(
                                       rs["StatusDescription"].ToString(),
                                       Temp.Int[1].ToString()
                                   )
                               );
                        }
                        else
                        {
                            JToken des = null;
                            // Picks the first entry whose ServiceCode equals the transaction's
                            // carrier service id, compared exactly and case-sensitively.
                            des = ((JArray)rs["DeliveryServiceTypes"]).Where(X => X["ServiceCode"].ToString().Equals(tran.Service.CarrierServiceId)).FirstOrDefault();
                            // When the reply lacks the requested service, this package adds nothing
                            // to the result and the next package is tried.
                            if (des == null) continue;

                            Log.LogDebug($"Rate info: {des}");

                            // Only the chosen service entry is cached, not the whole reply.
                            rateResponses.Add(rateKey, des);
                        }
                    }

                    // Packages reach the totals only when their key has a cached reply.
                    if (rateResponses.ContainsKey(rateKey))
                    {
                        // Int32.Parse throws on a non-numeric QUANTITY, which aborts rating for
                        // the whole request through the outer catch. A quantity of 0 or less adds
                        // nothing.
                        Int32 pkgCount = Int32.Parse(pkg.GetElementValueOrDefault("QUANTITY", "1"));
                        Log.LogDebug("Pkgcount: " + pkgCount);

                        for (Int32 i = 1; i <= pkgCount; i++)
                        {
                            Log.LogDebug(i + " of " + pkgCount + "...");

                            if (packs == null) packs = new Shipment();

                            // Charges are rebuilt from the cached entry on every pass, so each
                            // unit carries the same amounts.
                            p.ActualRate = new Charges();
                            // TransportationCharge, FuelSurcharge and TotalCharge map to Base,
                            // Fuel and Total.
                            p.ActualRate.Base = decimal.Parse((rateResponses[rateKey]["ShipmentCharges"]["TransportationCharge"]).ToString());
                            p.ActualRate.Fuel = decimal.Parse((rateResponses[rateKey]["ShipmentCharges"]["FuelSurcharge"]).ToString());
                            p.ActualRate.Total = decimal.Parse((rateResponses[rateKey]["ShipmentCharges"]["TotalCharge"]).ToString());

                            // Insurance and COD become named charge lines only when above zero.
                            if (rateResponses[rateKey]["ShipmentCharges"]["InsuranceCharge"].Value<decimal>() > 0)
                                p.ActualRate.Add("INSURANCE", rateResponses[rateKey]["ShipmentCharges"]["InsuranceCharge"].Value<decimal>());
                            if (rateResponses[rateKey]["ShipmentCharges"]["CODCharge"].Value<decimal>() > 0)
                                p.ActualRate.Add("COD", rateResponses[rateKey]["ShipmentCharges"]["CODCharge"].Value<decimal>());

                            // Each OtherCharge fee above zero becomes a charge line. Its
                            // upper-cased code is looked up in the charge-type translations, and
                            // an lgx-charge-type value, when present, replaces the default name.
                            foreach (var oc in (JArray)rateResponses[rateKey]["ShipmentCharges"]["OtherCharge"])
                            {
                                Decimal amt = oc["Fee"].Value<decimal>();
                                if (amt > 0)
                                {
                                    String desc = "OTHER_" + oc["Code"].ToString().ToUpper();
                                    Translations t = CarrierInfo.GetLgxTranslations("charge-type", oc["Code"].ToString().ToUpper());
                                    if (t != null && t.TryGetValue("lgx-charge-type", out String lgxType)) desc = lgxType;
                                    p.ActualRate.Add($"OTHER_{desc}", amt);
                                }
                            }

                            // Added once per unit, so a QUANTITY of 3 puts three references to
                            // this one Package in Packages.
                            packs.Packages.Add(p);

                            // Shipment totals are zeroed once, for the first unit added. The
                            // additions below rely on ActualRate already existing.
                            if (packs.Packages.Count == 1)
                            {
                                packs.ActualRate = new Charges();
                                packs.ActualRate.Base =
                                packs.ActualRate.Fuel =
                                packs.ActualRate.Total =
                                0;
                            }

                            // cumulative rate totals for shipment
                            packs.ActualRate.Base = packs.ActualRate.Base + p.ActualRate.Base;
                            // Example: one PACKAGE with QUANTITY 3 and a TotalCharge of 10.50
                            // gives a shipment Total of 31.50, with Base and Fuel summed the same
                            // way.
                            packs.ActualRate.Fuel = packs.ActualRate.Fuel + p.ActualRate.Fuel;
                            packs.ActualRate.Total = packs.ActualRate.Total + p.ActualRate.Total;

                            totalWeight += pkgWeight;
                        } // end pkgCount i for loop
                    }
                }

                // Added after the loop, so error elements from earlier packages come first in the
                // list.
                if (packs != null) XRs.Add(packs.Xml);
            }
            catch (Exception ex)
            {
                // Any exception from building, sending or parsing ends here as one error carrying
                // its message.
                XRs.Add(
                            CarrierFunctions.CreateXError(ex.Message)
                        );
                Log.LogError(ex.Message);
            }

            return XRs;
        }

        /// <summary>
        /// XRq is an LGXRQ element.  Method returns LGXRS element(s).
        /// </summary>
        public List<XElement> Ship(XElement XRq)
        {
            Log.LogInfo($"{CarrierClass}.Ship() start...");
            Log.LogDebug($"{XRq}", false);

            List<XElement> XRs = new List<XElement>();
            if (!Initialized)
            {
                XRs.Add(new XElement("ERROR", $"{CarrierName} not initialized."));
                return XRs;
            }

            ShipTransactionInfo tran;
            try
            {
                // Same transaction setup and failure handling as Rate.
                tran = LGX.InitializeTransactionInfo(XRq);
                if (Log.GetLevel() >= LogLevel.TRACE)
                {
                    Log.LogTrace($"Shipper: {tran.Shipper.Xml}");
                    Log.LogTrace($"Origin: {tran.Origin.Xml}");
                    Log.LogTrace($"Consignee: {tran.Consignee.Xml}");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex.Message);
                Log.LogDebug($"{ex.ToString()}", false);

                XRs.Add(new XElement("ERROR",
                            new XElement("MESSAGE", ex.Message)
                        ));
                return XRs;
            }
            Stopwatch sw = new Stopwatch();

            // The token is refreshed once per call, before any unit is booked, and all units reuse
            // it.
            RenewToken(tran.Shipper);

            // Stays null until the first unit is booked, so a call in which every unit fails
            // returns errors only.
            Shipment shipment = null;
            try
            {
                Log.LogDebug("Building ship request...");

                // One body, with a nested Shipment object, serves every unit. TrackingNumber,
                // Weight and Dimensions are rewritten inside the loop.
                JObject json = new JObject();

                json["AccountNumber"] = tran.Shipper.Account;

                // If a tracking # XPath is configured for the shipper, use its value as the base of the tracking #
                String trackBase = "";
                // This shipper setting holds an XPath into the request; the value it selects
                // becomes the tracking base.
                Temp.Str[1] = tran.Shipper.GetElement("TRACKING_VALUE_XPATH", "");
                if (!StringTools.NullOrEmpty(Temp.Str[1]))
                {
                    try
                    {
                        Log.LogDebug($"Attempt to read tracking number from \"{Temp.Str[1]}\"...");

                        // An absolute path starting with /SHIPMENT/ is made relative
                        // (./SHIPMENT/...) so that it is evaluated from XRq itself.
                        if (Temp.Str[1].StartsWith("/SHIPMENT/")) Temp.Str[1] = $".{Temp.Str[1]}";
                        // Any failure while evaluating the path is swallowed by the empty catch,
                        // and the timestamp base is used instead.
                        trackBase = XRq.ReadXPath(Temp.Str[1], "");

                        Log.LogDebug($"Track#={trackBase}");
                    }
                    catch { }
                }
                if (StringTools.NullOrEmpty(trackBase))
                {
                    Log.LogInfo("No tracking # specified, using timestamp.");
                    // Timestamp base of 16 digits: four-digit year, month, day, hour on a 12-hour
                    // clock, minute, second and hundredths of a second.
                    trackBase = DateTime.Now.ToString("yyyyMMddhhmmssff");
                }

                Log.LogDebug("Building shipper details...");

                json["Shipment"] = new JObject();

                // Placeholder; each unit overwrites it with a numbered value inside the loop.
                json["Shipment"]["TrackingNumber"] = trackBase;
                json["Shipment"]["ShipperCompany"] = tran.Shipper.Company;
                json["Shipment"]["ShipperContact"] = tran.Shipper.Contact;
                json["Shipment"]["ShipperPhone"] = tran.Shipper.Phone;
                json["Shipment"]["ShipperEmail"] = tran.Shipper.GetElement("EMAIL", "");
                // First and second address lines, with an empty string when the address has fewer
                // lines.
                json["Shipment"]["PickupAddress1"] = StringTools.TryGet(tran.Origin.Address, 0, "");
                json["Shipment"]["PickupAddress2"] = StringTools.TryGet(tran.Origin.Address, 1, "");
                json["Shipment"]["PickupCity"] = tran.Origin.City;
                json["Shipment"]["PickupState"] = tran.Origin.State;
                json["Shipment"]["PickupZip"] = tran.Origin.Zip;
                json["Shipment"]["DeliveryAddressType"] = "B"; if (tran.Origin.Residential) json["Shipment"]["DeliveryAddressType"] = "R";

                Log.LogDebug("Building consignee details...");

                json["Shipment"]["ShipToCompany"] = tran.Consignee.Company;
                json["Shipment"]["ShipToAttention"] = tran.Consignee.Contact;
                json["Shipment"]["ShipToPhone"] = tran.Consignee.Phone;
                json["Shipment"]["ShipToEmail"] = tran.Consignee.GetElement("EMAIL", "");
                json["Shipment"]["DeliveryAddress1"] = StringTools.TryGet(tran.Consignee.Address, 0, "");
                json["Shipment"]["DeliveryAddress2"] = StringTools.TryGet(tran.Consignee.Address, 1, "");
                json["Shipment"]["DeliveryCity"] = tran.Consignee.City;
                json["Shipment"]["DeliveryState"] = tran.Consignee.State;
                json["Shipment"]["DeliveryZip"] = tran.Consignee.Zip;
                json["Shipment"]["DeliveryAddressType"] = "B"; if (tran.Consignee.Residential) json["Shipment"]["DeliveryAddressType"] = "R";

                Log.LogDebug("Setting ship date...");

                json["Shipment"]["ShipDate"] = XRq.ReadXPath("//COMMON/SHIPDATE", DateTime.Today.ToString("MM/dd/yyyy"));

                // DeliveryDate is sent only when the request has one; otherwise the key is absent
                // from the JSON.
                Temp.Str[1] = XRq.ReadXPath("//COMMON/DELIVERYDATE", "");
                if (!StringTools.NullOrEmpty(Temp.Str[1]))
                    json["Shipment"]["DeliveryDate"] = Temp.Str[1];

                Log.LogDebug("Setting service...");

                // The same carrier service id that Rate matches against ServiceCode.
                json["Shipment"]["ServiceCode"] = tran.Service.CarrierServiceId;

                Log.LogDebug("Setting special services...");

                json["Shipment"]["DeclaredValue"] = 0;
                json["Shipment"]["CODValue"] = 0;
                json["Shipment"]["SpecialInstructions"] = "";

                // Same signature mapping as Rate.
                Temp.Str[0] = "SIG_STANDARD"; // default
                Temp.Str[1] = XRq.ReadXPath("//COMMON//SIGNATURE_OPTION", "N");
                if (CheckSpecialServiceFlag(Temp.Str[1], "A", "ADULT")) Temp.Str[0] = "ADULT_SIG_REQD";
                else if (CheckSpecialServiceFlag(Temp.Str[1], CarrierFunctions.YesValues) || CheckSpecialServiceFlag(Temp.Str[1], "REQUIRED")) Temp.Str[0] = "SIG_REQD";
                else if (CheckSpecialServiceFlag(Temp.Str[1], "RELEASE", "R")) Temp.Str[0] = "SIG_NOT_REQD";

                json["Shipment"]["SignatureCode"] = Temp.Str[0];

                Log.LogDebug("Setting references...");

                json["Shipment"]["ShipmentReference"] = XRq.ReadXPath("//COMMON/SHIPPER_REFERENCE", "");
                json["Shipment"]["AddnShipperReference1"] = "";
                json["Shipment"]["AddnShipperReference2"] = "";

                // Label type precedence: the PDF_4X5LABEL default, then a configured LABEL_TYPE,
                // then a matching PSLR_FORMAT_CODE in the request, which overrides both.
                json["Shipment"]["ShipmentLabelType"] = "PDF_4X5LABEL"; // default
                Document labelDoc = new Document();
                labelDoc.ImageType = "PDF";
                // Fallback order: the shipper's LABEL_TYPE, then the carrier's section of the host
                // config (the element named by the upper-cased CarrierClass), then the GLOBAL
                // section, then PDF.
                Temp.Str[1] = tran.Shipper.GetElement("LABEL_TYPE",
                                        XmlLinq.ReadXPath(LGX.Config, $"//{CarrierClass.ToUpper()}/LABEL_TYPE",
                                            XmlLinq.ReadXPath(LGX.Config, $"//GLOBAL/LABEL_TYPE", "PDF")));
                // Matching is exact and case-sensitive; any other value keeps the PDF default.
                switch (Temp.Str[1])
                {
                    case "ZPL":
                        json["Shipment"]["ShipmentLabelType"] = "ZPL_SHORT_LABEL";
                        labelDoc.ImageType = "ZPL";
                        break;
                    case "PDF":
                        json["Shipment"]["ShipmentLabelType"] = "PDF_4X5LABEL";
                        labelDoc.ImageType = "PDF";
                        break;
                    case "PNG":
                        json["Shipment"]["ShipmentLabelType"] = "PAPER_LABEL";
                        labelDoc.ImageType = "PNG";
                        break;
                }

                // A carrier-specific code beginning LGX, then the upper-cased class, then _LABEL|
                // is preferred over the generic LGX_LABEL| one; both prefixes compare with
                // Misc.CaseInsensitive.
                Temp.Xml[1] = XRq.XPathSelectElements("//SHIPMENT/COMMON/PSLR_FORMAT_CODE").Where(X => X.Value.StartsWith($"LGX{CarrierClass.ToUpper()}_LABEL|", Misc.CaseInsensitive)).FirstOrDefault();
                if (Temp.Xml[1] == null) Temp.Xml[1] = XRq.XPathSelectElements("//SHIPMENT/COMMON/PSLR_FORMAT_CODE").Where(X => X.Value.StartsWith($"LGX_LABEL|", Misc.CaseInsensitive)).FirstOrDefault();
                if (Temp.Xml[1] != null)
                {
                    Log.LogDebug($"PSLR_FORMAT: {Temp.Xml[1]}");
                    Temp.Str[1] = Temp.Xml[1].Value;
                    // Only the field between the first and second pipe is read.
                    // LGX_LABEL|ZPLII_203 selects ZPL_SHORT_LABEL, while an unknown field leaves
                    // the earlier choice in place.
                    if (Temp.Str[1].Split('|').Count() > 1)
                    {
                        Temp.Str[2] = Temp.Str[1].Split('|')[1];
                        switch (Temp.Str[2])
                        {
                            case "ZPLII_203":
                                json["Shipment"]["ShipmentLabelType"] = "ZPL_SHORT_LABEL";
                                labelDoc.ImageType = "ZPL";
                                break;
                            case "PDF":
                                json["Shipment"]["ShipmentLabelType"] = "PDF_4X5LABEL";
                                labelDoc.ImageType = "PDF";
                                break;
                            case "PNG_IMAGE":
                                json["Shipment"]["ShipmentLabelType"] = "PAPER_LABEL";
                                labelDoc.ImageType = "PNG";
                                break;
                        }
                    }
                }

                decimal totalWeight = 0;

                Log.LogDebug("Build package info...");

                IEnumerable<XElement> pkgXmls = XRq.XPathSelectElements("//PACKAGE");
                if (pkgXmls.Count() == 0)
                {
                    throw new Exception("At least one package required in shipment");
                }

                Shipment packs = new Shipment();
                Dictionary<String, JToken> rateResponses = new Dictionary<string, JToken>();

                // Counts units across all PACKAGE elements, so tracking values are numbered
                // continuously.
                Int32 packageCount = 0;
                foreach (XElement pkg in pkgXmls)
                {
                    // A QUANTITY that does not parse sends the package once. A QUANTITY of 0 or
                    // less sends nothing.
                    Int32 pkgCount = pkg.GetElementValueOrDefault("QUANTITY", 1);

                    for (Int32 i = 0; i < pkgCount; i++)
                    {
                        packageCount++;
                        Log.LogDebug($"Pkg:\n{pkg}");

                        Package p = null;

                        // Each unit gets its own tracking value. With base ABC, a first PACKAGE of
                        // QUANTITY 2 and a second of QUANTITY 1 send ABC-1, ABC-2 and ABC-3.
                        json["Shipment"]["TrackingNumber"] = $"{trackBase}-{packageCount}";

                        Decimal pkgWeight = 0;
                        if (!Decimal.TryParse(pkg.GetElementValueOrDefault("WEIGHT", "0"), out pkgWeight))
                            Log.LogDebug("Unable to parse weight");

                        // Weight is sent as parsed, without the whole-number rounding that Rate
                        // applies.
                        json["Shipment"]["Weight"] = pkgWeight;

                        ((JObject)json["Shipment"]).Remove("Dimensions");
                        // The previous unit's Dimensions were removed just above; all three sides
                        // must parse or none are sent.
                        Temp.Str[0] = pkg.GetElementValueOrDefault("DIMENSION", pkg.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
                        if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) &&
                            Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) &&
                            Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                        {
                            Log.LogDebug($"Dimensions: ", false);
                            json["Shipment"]["Dimensions"] = new JObject();
                            json["Shipment"]["Dimensions"]["Length"] = (Int32)Math.Round(Temp.Dec[1]);
                            json["Shipment"]["Dimensions"]["Width"] = (Int32)Math.Round(Temp.Dec[2]);
                            json["Shipment"]["Dimensions"]["Height"] = (Int32)Math.Round(Temp.Dec[3]);
                        }

                        Log.LogDebug($"Request:\n{json}");
                        Log.LogInfo($"Generate {CarrierClass} api ship request...");

                        // Each unit is a separate POST to /Rest/v1/Shipment through a freshly
                        // built client.
                        RestClientOptions options = new RestClientOptions($"{CarrierInfo.Settings.Servers[tran.ServerEnvironment].uri}/Rest/v1/Shipment");
                        options.MaxTimeout = -1;
                        if (LGX.Proxy != null)
                            options.Proxy = LGX.Proxy;
                        RestClient client = new RestClient(options);

                        RestRequest request = new RestRequest();
                        request.AddHeader("Token", Token);
                        request.AddBody(json.ToString(), "application/json");

                        if (Log.GetLevel() >= LogLevel.TRACE)
                        {
                            Log.LogTrace($"Request:\n");
                            foreach (var param in request.Parameters)
                                Log.LogTrace($"{param.Name}: {(param.Name == "Token" ? "***" : param.Value)}");
                        }

                        Log.LogInfo($"Sending request to {CarrierClass}...");
                        RestResponse res = client.ExecutePostAsync(request).GetAwaiter().GetResult();

                        if (Log.GetLevel() >= LogLevel.TRACE)
                        {
                            Log.LogTrace($"Response headers:\n");
                            foreach (var h in res.Headers)
                                Log.LogTrace($"{h.Name}: {h.Value}");
                        }
                        Log.LogDebug($"Response:\n{res.Content}");

                        // A non-JSON body or a missing StatusCode throws into the outer catch,
                        // which stops booking the remaining units.
                        JObject rs = JObject.Parse(res.Content);
                        Temp.Int[1] = (Int32)rs["StatusCode"];
                        if (Temp.Int[1] != 200)
                        {
                            // We have an error.
                            Log.LogDebug("Response includes error(s)");

                            // Errors apply to one unit only. They are added and the loop moves on,
                            // so one call can return errors alongside a shipment holding the units
                            // that succeeded.
                            Temp.Int[2] = (Int32)rs["ErrorCount"];
                            var des = (JArray)rs["ErrorDetail"];
                            for (Temp.Int[3] = 0; Temp.Int[3] < Temp.Int[2]; Temp.Int[3]++)
                            {
                                XRs.Add(
                                        CarrierFunctions.CreateXError(
                                            (des[Temp.Int[3]]["ErrorDescription"]).ToString(),
                                            (des[Temp.Int[3]]["ErrorCode"]).ToString()
                                        )
                                    );
                            }

                            XRs.Add(
                                   CarrierFunctions.CreateXError(
                                       rs["StatusDescription"].ToString(),
                                       Temp.Int[1].ToString()
                                   )
                               );
                        }
                        else
                        {
                            Log.LogDebug("Read in package results...");

                            p = new Package();

                            // The tracking number recorded is taken from the reply, not from the
                            // value that was sent.
                            p.TrackingNumber = rs["TrackingNumber"].ToString();

                            p.ActualRate = new Charges();
                            // Base, Fuel and Total map from TransportationCharge, FuelSurcharge
                            // and TotalCharge as in Rate, converted straight from the JSON values.
                            p.ActualRate.Base = rs["ShipmentCharges"]["TransportationCharge"].Value<decimal>();
                            p.ActualRate.Fuel = rs["ShipmentCharges"]["FuelSurcharge"].Value<decimal>();
                            p.ActualRate.Total = rs["ShipmentCharges"]["TotalCharge"].Value<decimal>();

                            if (rs["ShipmentCharges"]["InsuranceCharge"].Value<decimal>() > 0)
                                p.ActualRate.Add("INSURANCE", rs["ShipmentCharges"]["InsuranceCharge"].Value<decimal>());
                            if (rs["ShipmentCharges"]["CODCharge"].Value<decimal>() > 0)
                                p.ActualRate.Add("COD", rs["ShipmentCharges"]["CODCharge"].Value<decimal>());

                            // Same OtherCharge naming as Rate.
                            foreach (var oc in (JArray)rs["ShipmentCharges"]["OtherCharge"])
                            {
                                Decimal amt = oc["Fee"].Value<decimal>();
                                if (amt > 0)
                                {
                                    String desc = "OTHER_" + oc["Code"].ToString().ToUpper();
                                    Translations t = CarrierInfo.GetLgxTranslations("charge-type", oc["Code"].ToString().ToUpper());
                                    if (t != null && t.TryGetValue("lgx-charge-type", out String lgxType)) desc = lgxType;
                                    p.ActualRate.Add($"OTHER_{desc}", amt);
                                }
                            }

                            // Label image
                            p.Documents.Add(new Document());

                            // Follows the label type actually sent. ZPL types base64-encode the
                            // ThermalLabel text, PAPER_LABEL stores PaperLabel as a PNG for plain
                            // paper, and any other type stores PaperLabel as a PDF as returned.
                            switch (json["Shipment"]["ShipmentLabelType"].ToString())
                            {
                                case "ZPL_SHORT_LABEL":
                                case "ZPL_LONG_LABEL":
                                    p.Documents.Last().ImageType = "ZPL";
                                    p.Documents.Last().ImageData = Base64.Encode(rs["ThermalLabel"].ToString());
                                    break;
                                case "PAPER_LABEL":
                                    p.Documents.Last().ImageType = "PNG";
                                    p.Documents.Last().ImageData = rs["PaperLabel"].ToString();
                                    p.Documents.Last().DocumentType = DocumentPrinterType.PlainPaper;
                                    break;
                                default: // default is PDF
                                    p.Documents.Last().ImageType = "PDF";
                                    p.Documents.Last().ImageData = rs["PaperLabel"].ToString();
                                    break;
                            }

                            // Cumulative shipment package totals 
                            if (shipment == null)
                            {
                                // Created on the first successful unit with its own charges and
                                // package list; later units only add to it.
                                shipment = new Shipment();
                                shipment.ActualRate = new Charges();
                                shipment.Packages = new List<Package>();
                            }

                            // Each successful unit's Base, Fuel and Total are added to the
                            // shipment's running values.
                            shipment.ActualRate.Base = shipment.ActualRate.Base + p.ActualRate.Base;
                            shipment.ActualRate.Fuel = shipment.ActualRate.Fuel + p.ActualRate.Fuel;
                            shipment.ActualRate.Total = shipment.ActualRate.Total + p.ActualRate.Total;

                            shipment.Packages.Add(p);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                XRs.Add(
                            CarrierFunctions.CreateXError(ex.Message)
                        );
                Log.LogError(ex.Message);
            }
            // Packages booked before an exception are still returned, after its error.
            if (shipment != null) XRs.Add(shipment.Xml);
            Log.LogInfo($"{CarrierClass}.Ship() done.");
            Log.LogDebug($"");

            return XRs;
        }

        /// <summary>
        /// XRq is an LGXRQ element.  Method returns LGXRS element(s).
        /// </summary>
        public List<XElement> Void(XElement XRq)
        {
            Log.LogInfo($"{CarrierClass}.Void() start...");
            Log.LogDebug($"{XRq}", false);

            List<XElement> XRs = new List<XElement>();
            if (!Initialized)
            {
                XRs.Add(new XElement("ERROR", $"{CarrierName} not initialized."));
                return XRs;
            }

            ShipTransactionInfo tran;
            try
            {
                // Only the shipper is traced, since Void uses neither origin nor consignee.
                tran = LGX.InitializeTransactionInfo(XRq);
                if (Log.GetLevel() >= LogLevel.TRACE)
                {
                    Log.LogTrace($"Shipper: {tran.Shipper.Xml}");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex.Message);
                Log.LogDebug($"{ex.ToString()}", false);

                XRs.Add(new XElement("ERROR",
                            new XElement("MESSAGE", ex.Message)
                        ));
                return XRs;
            }
            Stopwatch sw = new Stopwatch();

            // Refreshed once before the loop; every delete reuses the same token.
            RenewToken(tran.Shipper);

            try
            {
                IEnumerable<XElement> pkgXmls = XRq.XPathSelectElements("//PACKAGE");
                if (pkgXmls.Count() == 0) throw new Exception("At least one package required in shipment");

                // Voided packages add nothing to this shipment; its element is returned after the
                // loop.
                Shipment shipment = new Shipment();
                Dictionary<String, JToken> rateResponses = new Dictionary<string, JToken>();

                // One client serves every package, because all deletes go to the same
                // /Rest/v1/Shipment address.
                RestClientOptions options = new RestClientOptions($"{CarrierInfo.Settings.Servers[tran.ServerEnvironment].uri}/Rest/v1/Shipment");
                options.MaxTimeout = -1;
                if (LGX.Proxy != null)
                    options.Proxy = LGX.Proxy;
                RestClient client = new RestClient(options);

                Int32 packageCount = 0;
                foreach (XElement pkg in pkgXmls)
                {
                    packageCount++;
                    Log.LogDebug($"Pkg:\n{pkg}");

                    // Each PACKAGE needs its own TRACKING_NUMBER. A missing or empty one adds an
                    // error and skips only that package.
                    Temp.Str[1] = pkg.GetElementValueOrDefault("TRACKING_NUMBER", null);
                    if (StringTools.NullOrEmpty(Temp.Str[1]))
                    {
                        XRs.Add(
                                CarrierFunctions.CreateXError("Tracking number required")
                            );
                        continue;
                    }

                    Log.LogInfo($"Generate {CarrierClass} void ship request...");

                    JObject json = new JObject();

                    // The body names only the account and the tracking number; the HTTP method
                    // tells the API to void.
                    json["AccountNumber"] = tran.Shipper.Account;
                    json["TrackingNumber"] = Temp.Str[1];

                    Log.LogDebug($"Request:\n{json}");

                    RestRequest request = new RestRequest();
                    request.AddHeader("Token", Token);
                    request.AddBody(json.ToString(), "application/json");

                    if (Log.GetLevel() >= LogLevel.TRACE)
                    {
                        Log.LogTrace($"Request:\n");
                        foreach (var param in request.Parameters)
                            Log.LogTrace($"{param.Name}: {(param.Name == "Token" ? "***" : param.Value)}");
                    }

                    Log.LogInfo($"Sending request to {CarrierClass}...");
                    // Sent as a DELETE that carries a JSON body.
                    RestResponse res = client.ExecuteAsync(request, Method.Delete).GetAwaiter().GetResult();

                    if (Log.GetLevel() >= LogLevel.TRACE)
                    {
                        if (res.Headers != null)
                        {
                            Log.LogTrace($"Response headers:\n");
                            foreach (var h in res.Headers)
                                Log.LogTrace($"{h.Name}: {h.Value}");
                        }
                    }
                    Log.LogDebug($"Response:\n{res.Content}");

                    // Non-JSON content throws into the outer catch, which skips the remaining
                    // packages and the shipment element.
                    JObject rs = JObject.Parse(res.Content);
                    Temp.Int[1] = (Int32)rs["StatusCode"];
                    // A non-200 status adds one error holding StatusDescription and the code;
                    // ErrorDetail is not read here. A 200 reply adds nothing for that package.
                    if (Temp.Int[1] != 200)
                    {
                        XRs.Add(
                               CarrierFunctions.CreateXError(
                                   rs["StatusDescription"].ToString(),
                                   Temp.Int[1].ToString()
                               )
                           );
                        continue;
                    }
                }

                // Added after the loop, so errors for individual packages come before it in the
                // list.
                XRs.Add(shipment.Xml);
            }
            catch (Exception ex)
            {
                XRs.Add(
                            CarrierFunctions.CreateXError(ex.Message)
                        );
                Log.LogError(ex.Message);
            }
            Log.LogInfo($"{CarrierClass}.Void() done.");
            Log.LogDebug($"");

            return XRs;
        }
    }
}
