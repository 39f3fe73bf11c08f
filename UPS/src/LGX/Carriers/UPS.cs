/*
 * Drives the UPS REST API as an LGX carrier engine for rating, shipping and voiding shipments. The
 * constructor registers carrier info, sets up logging and the engine's config element, and loads
 * shippers and settings from the carrier ini file. It then loads or fetches one access token per
 * distinct shipper TOKEN id. Rate, Ship and Void each start with TransactionInit, which builds the
 * transaction info and returns the shipper's freshly checked token; each then builds a request
 * model, posts it through RestSharp with a Bearer header, and maps the JSON reply into LgxCommon
 * shipment XML or an error element. Rate and Ship repeat the same address, signature, COD,
 * insurance and package-filtering steps against two different request models. All methods share
 * the static scratch store tmp and the static ini path, so a value parked in tmp lasts only until
 * the next write to that slot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using TalvaTo;
using static LGX.LgxCommon;
using System.Reflection; 
using System.Drawing;
using System.Drawing.Imaging;
using UPSAPI.Model.Rating;
using ShipApi = UPSAPI.Model.Shipment;

namespace LGX.Carriers {
    /// <summary>
    /// Holds one LGX interface, a token cache and the engine's config element. The Initialized flag
    /// and the ini path are static and so are shared by every instance.
    /// </summary>
    public class UPS : LgxCommon.ICarrierEngine
    {
        /// <summary>
        /// Per-instance log written under GLOBAL/LOG_DIR. Its level gates the DEBUG and TRACE dumps
        /// of requests, packages and responses throughout the class.
        /// </summary>
        private Logger log;
        /// <summary>
        /// Set to true at the end of a constructor that runs to completion, and this class never
        /// sets it back to false. TransactionInit refuses every transaction while it is false, for
        /// any instance.
        /// </summary>
        public static bool Initialized = false;

        public string CarrierClass { get; }
        public string CarrierName { get; }
        public LgxCommon.CarrierInfo CarrierInfo { get; }
        /// <summary>
        /// The host interface handed in by reference. It is used for config lookups, shipper and
        /// settings loading, token requests through LgxGet, transaction info and the proxy setting.
        /// </summary>
        private LgxInterface LGX; 
        public LgxInterface LGXI { get { return LGX; } }
        /// <summary>
        /// Token cache with one entry per distinct shipper TOKEN value, and a null ID for shippers
        /// without one. RefreshToken and TransactionInit find entries by index and replace them in
        /// place.
        /// </summary>
        private List<Token> Tokens = new List<Token>();
        
        /// <summary>
        /// Cached credentials for one token id. An expiry left at DateTime.MinValue makes the token
        /// count as expired in every validity check.
        /// </summary>
        public class Token {
            public DateTime RefreshTokenExpires, AccessTokenExpires;
            public string ID = null, RefreshToken = null, AccessToken = null;
            public Token(string ID = null) {
                this.ID = ID;
            }
        }
        public XElement XCarrierConfig { get; }
        public Logger Log { get; }
        public XElement XServices;
        private static readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Static scratch slots for strings, numbers, dates, elements and objects, reused by every
        /// method and every instance. A value parked in a slot survives only until some other step
        /// writes the same slot.
        /// </summary>
        private static TalvaTo.TempVars tmp = new TalvaTo.TempVars(10);
        
        private ApiConfig UpsApiCfg;
        public const SslProtocols _Tls12 = SslProtocols.Tls12;
        public const SecurityProtocolType Tls12 = SecurityProtocolType.Tls12;
        /// <summary>
        /// Path of the ini file for this engine, built as &lt;SETTINGS_DIR&gt;/&lt;class
        /// name&gt;.ini and assigned by the constructor. Token sections are read from and written
        /// to this file through the string extensions ReadAndInit and Write.
        /// </summary>
        private static string Ini = null; 

        public struct ChargeType { public string ID, Name; public bool ApplyFuel;
        }
        public struct PackageType { public string Code, Description; public List<string> IDs; }
        private static List<ChargeType> ChargeTypes;
        private static List<PackageType> PackageTypes;

        /// <summary>
        /// Wires the engine into the host, and the order matters. The log must exist before
        /// anything logs, CarrierInfo must be loaded before it is registered, and the ini path and
        /// shippers must be in place before tokens are loaded per shipper.
        /// </summary>
        public UPS(ref LgxInterface LGXI) {
            // This ServicePointManager setting is process-wide, and Rate, Ship and Void set it
            // again before each request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            CarrierClass = this.GetType().Name;
            this.LGX = LGXI;

            Logger initLogger = new Logger($"{CarrierClass}-init.log", Logger.Level.DEBUG);
            // The log file is <LOG_DIR>/LGX-<class>.log. The level is GLOBAL/LOG_LEVEL parsed as
            // an integer and cast to Logger.Level, default 1. A non-numeric LOG_LEVEL makes
            // int.Parse throw and the constructor fail.
            log = new Logger(Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR"), $"LGX-{CarrierClass}.log"),
            (Logger.Level)int.Parse(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL", "1")),
            20000000
            );
            log.LogInfo($"{CarrierClass}.Initialize(): Start.");

            log.LogDebug("LoadCarrierInfo...");
            // CarrierInfo supplies the server URIs, API version settings, packaging codes and
            // charge-type translations that Rate, Ship and Void read later.
            CarrierInfo = LoadCarrierInfo();
            log.LogDebug(JsonConvert.SerializeObject(CarrierInfo));

            // The carrier is added to the host list before the engine config is looked up, so a
            // constructor that fails further down still leaves this entry registered.
            LGXI.Carriers.Add(CarrierInfo);

            // ENGINES must contain a child named after the class in upper case; without it
            // XCarrierConfig is null and the next line throws. STATUS starts as Initializing...
            // and is switched to INITIALIZED only after every token has been loaded.
            XCarrierConfig = LGX.Config.Element("ENGINES").Element(CarrierClass.ToUpper());
            XCarrierConfig.Add(new XElement("STATUS", "Initializing..."));
            XCarrierConfig.Add(new XElement("LOG",
                new XElement("LOGFILE", log.GetFilename()),
                new XElement("LOGLEVEL", log.GetLevel())));
                
            // Must be set before LoadShippers, LoadCarrierSettings and the token loop, which all
            // read this file.
            Ini = Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("SETTINGS_DIR"), $"{CarrierClass}.ini");
            
            if (log.GetLevel() >= Logger.Level.DEBUG) {
                log.LogDebug("Assembly resources:");
                foreach(var Res in Assembly.GetExecutingAssembly().GetManifestResourceNames()) log.LogDebug(Res);
            }
            // Appends the SHIPPERS element built from the ini. The token loop below walks its
            // SHIPPER children, so only shippers present here get a token entry.
            XCarrierConfig.Add(LGX.LoadShippers(Ini));
            // The carrier settings section is optional and is added to the config only when
            // LoadCarrierSettings returns any settings elements.
            if ((tmp.Obj[0] = LGX.LoadCarrierSettings(Ini)) != null) XCarrierConfig.Add(tmp.Obj[0]);

            var tokensElement = new XElement("TOKENS");
            // Each SHIPPER's TOKEN value, or null when absent, selects the token it authenticates
            // with, and several shippers may share one token id.
            foreach (var shipperElement in XCarrierConfig.Element("SHIPPERS").Elements("SHIPPER")) {
                var sTokenId = shipperElement.GetElementValueOrDefault("TOKEN", null);
                // Only the first shipper with a given token id creates a cache entry and triggers
                // a refresh. Example: shippers with TOKEN a, a and none yield two entries, with ID
                // a and ID null.
                if (Tokens.Where(x => x.ID == sTokenId).Count() == 0)
                {
                    Token ShipperToken = new Token(sTokenId);
                    // The section name is TOKEN for a null or empty id and TOKEN:<id> otherwise.
                    // RefreshToken builds the same name, so both read and write the same ini
                    // section.
                    ShipperToken.AccessToken = Ini.ReadAndInit($"TOKEN{(string.IsNullOrEmpty(sTokenId) ? "" : ":" + sTokenId)}", "AccessToken", null, 32768);
                    tmp.DateTime[0] = DateTime.MinValue;
                    // The expiry is stored as yyyy-MM-ddTHH:mm:ssK and read as UTC. If the value
                    // does not parse, TryParseExact leaves DateTime.MinValue, so the token counts
                    // as expired and RefreshToken fetches a new one.
                    DateTime.TryParseExact(Ini.ReadAndInit($"TOKEN{(string.IsNullOrEmpty(sTokenId) ? "" : ":" + sTokenId)}", "AccessTokenExpires", DateTime.MinValue.ToString("yyyy-MM-ddTHH:mm:ssK")), "yyyy-MM-ddTHH:mm:ssK", new CultureInfo("en-US"), 
                        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out tmp.DateTime[0]);
                    ShipperToken.AccessTokenExpires = tmp.DateTime[0];
                    log.LogDebug($"Token {sTokenId} expires: {ShipperToken.AccessTokenExpires} ({ShipperToken.AccessTokenExpires.Kind})");
                    Tokens.Add(ShipperToken);
                    // Errors from the refresh are swallowed, so one token failure does not stop
                    // construction. The entry then keeps whatever was read from the ini, and
                    // TransactionInit runs the refresh again before each transaction.
                    try { RefreshToken(sTokenId); } catch {}
                    log.LogDebug($"{shipperElement.Element("ID").Value} token: {sTokenId} (expires {ShipperToken.AccessTokenExpires})");
                }
            }

            // Reached only after every shipper has a token entry. A constructor that throws
            // earlier leaves the flag false unless another instance already set it.
            Initialized = true;
            XCarrierConfig.SetOrAddElementValue("STATUS", "INITIALIZED");

            log.LogDebug($"{XCarrierConfig}");
            log.LogDebug(JsonConvert.SerializeObject(CarrierInfo));
            log.LogInfo($"{CarrierClass}.Initialize(): End.");
        }

        /// <summary>
        /// Makes sure the cached token for TokenID has more than 30 minutes left. It tries three
        /// sources in order: the in-memory entry, then the ini section, then a gettoken request
        /// through the host. Errors in the fetch are logged rather than thrown, and they leave the
        /// cache entry unchanged.
        /// </summary>
        public void RefreshToken(string TokenID = null)
        {
            log.LogInfo($"RefreshToken({TokenID}) started...");

            // The id must already be in Tokens, which the constructor guarantees for configured
            // shippers. For an unknown id FindIndex returns -1 and the indexer on the next line
            // throws.
            int TokenIndex = Tokens.FindIndex(x => x.ID == TokenID);

            log.LogDebug($"AccessToken expiration: {Tokens[TokenIndex].AccessTokenExpires}");
            // Example: with UTC now at 10:00, a token expiring at 10:45 is kept, while one
            // expiring at 10:20 is renewed because it must outlive now plus 30 minutes.
            if (!string.IsNullOrEmpty(Tokens[TokenIndex].AccessToken) && Tokens[TokenIndex].AccessTokenExpires > DateTime.Now.ToUniversalTime().AddMinutes(30))
            {
                log.LogDebug("Existing AccessToken is valid, exit RefreshToken().");
                return;
            }

            log.LogInfo("New AccessToken required. ");

            // Refresh the Access token
            Token sToken = new Token(TokenID);
            string iniToken = $"TOKEN{(string.IsNullOrEmpty(TokenID) ? "" : ":" + TokenID)}";
            // Re-reads the section from disk. If the file holds a token good for more than 30
            // minutes, the cache entry is replaced without a network call.
            sToken.AccessToken = Ini.ReadAndInit(iniToken, "AccessToken", "", 16384);
            tmp.DateTime[0] = DateTime.MinValue;
            // A value that does not match this exact pattern leaves DateTime.MinValue, so the
            // check below fails and a new token is requested.
            DateTime.TryParseExact(Ini.ReadAndInit(iniToken, "AccessTokenExpires", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss")), "yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"), DateTimeStyles.None, out tmp.DateTime[0]);
            sToken.AccessTokenExpires = tmp.DateTime[0];

            if (!string.IsNullOrEmpty(sToken.AccessToken) && sToken.AccessTokenExpires > DateTime.Now.AddMinutes(30))
            {
                log.LogInfo($"New AccessToken loaded from \"{Ini}\"->[{iniToken}].");
                Tokens[TokenIndex] = sToken;
                return;
            }

            try
            {
                // Asks the host's gettoken action for an upsApi token under the licence number in
                // GLOBAL/LICENSE/NUMBER. tokenid is appended only for a non-null id, so the
                // null-id entry sends no tokenid at all.
                var aUrl = $"?action=gettoken&carrier=upsApi&license={LGX.Config.ReadXPath("/GLOBAL/LICENSE/NUMBER","")}";
                if (TokenID != null) aUrl += $"&tokenid={TokenID}";
                log.LogDebug($"Request new token: {aUrl}");
                string tokenResponse = LGX.LgxGet(aUrl, 30);
                log.LogDebug($"Token response received ({tokenResponse?.Length ?? 0} characters).");

                // The reply must be JSON. A non-JSON body throws here and ends in the catch below,
                // leaving the cache entry unchanged.
                JObject joResponse = JObject.Parse(tokenResponse);

                // An error property in the reply becomes an exception whose message the catch
                // logs.
                if (joResponse["error"] != null) throw new Exception(joResponse["error"].ToString());

                Token UpsToken = new Token(TokenID);
                UpsToken.AccessToken = joResponse["access_token"].ToString();
                UpsToken.RefreshToken = joResponse["refresh_token"].ToString();
                // If access_expires_date is absent or not a date, AccessTokenExpires keeps its
                // default value. The validity check below then fails, and the new token is neither
                // cached nor written.
                try { UpsToken.AccessTokenExpires = joResponse["access_expires_date"].Value<DateTime>(); } catch (Exception) { };
                tmp.DateTime[2] = DateTime.MinValue;
                // The refresh token's expiry is parsed as UTC and stays DateTime.MinValue on
                // failure. That alone does not stop the access token from being accepted.
                DateTime.TryParseExact(joResponse["refresh_expires_date"].ToString(), "yyyy-MM-ddTHH:mm:ssK", new CultureInfo("en-US"),
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out tmp.DateTime[2]);
                UpsToken.RefreshTokenExpires = tmp.DateTime[2];
                tmp.DateTime[3] = DateTime.Now.ToUniversalTime();

                // Accepts the fetched token only if it outlives UTC now plus 30 minutes, the same
                // margin as the first check, so a token that would be stale at once is never
                // cached.
                if (!string.IsNullOrEmpty(UpsToken.AccessToken) && UpsToken.AccessTokenExpires > tmp.DateTime[3].AddMinutes(30))
                {
                    log.LogInfo($"New AccessToken received.");
                    // All four values are written to the token section before the cache entry is
                    // swapped, so later constructors and the ini re-read above see the same token.
                    // Expiries are written in UTC with the K suffix.
                    Ini.Write(iniToken, "AccessToken", UpsToken.AccessToken);
                    Ini.Write(iniToken, "AccessTokenExpires", UpsToken.AccessTokenExpires.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK"));
                    Ini.Write(iniToken, "RefreshToken", UpsToken.RefreshToken);
                    Ini.Write(iniToken, "RefreshTokenExpires", UpsToken.RefreshTokenExpires.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK"));
                    Tokens[TokenIndex] = UpsToken;
                    return;
                }
                // When the token is rejected, the reply is logged without its access_token and
                // refresh_token properties, keeping the token strings out of the log.
                joResponse.Remove("access_token");
                joResponse.Remove("refresh_token");
                log.LogDebug(JsonConvert.SerializeObject(joResponse));
            }
            catch (Exception ex)
            {
                // Failures are only logged; callers go on with whatever entry is cached.
                log.LogError(ex.Message);
                log.LogDebug($"{ex}");
            }
        }

        /// <summary>
        /// Common prelude for Rate, Ship and Void: it checks the static Initialized flag, builds
        /// STI from the request, and refreshes and returns the shipper's token. On false, an ERROR
        /// element has already been added to XReturn, and the caller returns that list as its
        /// result.
        /// </summary>
        private bool TransactionInit(XElement XRequest, ref List<XElement> XReturn, ref ShipTransactionInfo STI, ref Token UpsAccessToken)
        {
            if (!Initialized) { 
                XReturn.Add(new XElement("ERROR", $"{this.CarrierName} not initialized."));
                return false; 
            }

            try {
                log.LogDebug("Initialize transaction info...");
                // Any exception from building transaction info becomes ERROR/MESSAGE with the
                // exception text. The token block below has no catch of its own.
                STI = LGX.InitializeTransactionInfo(XRequest);
                log.LogDebug("Transaction info initialized...");
            } catch(Exception e) {
                log.LogError(e.Message);
                   log.LogDebug($"{e}");
                XReturn.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message))); 
                return false;
            }

            int TokenIdx; { 
                var STokenID = STI.Shipper.GetElement("TOKEN", null);
                // Looks up the cache entry for the shipper's TOKEN, or null when it has none. The
                // shipper must have been in SHIPPERS at construction time; otherwise the index is
                // -1 and Tokens[TokenIdx] throws.
                TokenIdx = Tokens.FindIndex(x => x.ID == STokenID);
                log.LogDebug($"AccessToken[{TokenIdx}]: {(string.IsNullOrEmpty(Tokens[TokenIdx].AccessToken) ? "<none>" : "<set>")}.");
                // The refresh runs on every transaction. It returns at once while the cached token
                // has more than 30 minutes left, and otherwise may replace Tokens[TokenIdx] with a
                // new Token object.
                RefreshToken(STI.Shipper.GetElement("TOKEN", null));
                log.LogDebug($"AccessToken[{TokenIdx}]: {(string.IsNullOrEmpty(Tokens[TokenIdx].AccessToken) ? "<none>" : "<set>")}.");
                log.LogDebug(
                    $"AccessToken[{TokenIdx}] expires: {Tokens[TokenIdx].AccessTokenExpires}.");
                // Read after the refresh, so the caller gets any replacement object rather than
                // the one cached before it.
                UpsAccessToken = Tokens[TokenIdx];
            }
            tmp.DateTime[1] = UpsAccessToken.AccessTokenExpires.ToUniversalTime(); 
            tmp.DateTime[2] = DateTime.Now.ToUniversalTime();

            return true;
        }

        /// <summary>
        /// Builds a rating request from the LGX request XML, posts it to the Rate endpoint, and
        /// returns one shipment element with list and actual charges per shipment and per package.
        /// Carrier alerts come back as INFO elements. Any exception after TransactionInit becomes a
        /// single CreateXError element instead of escaping.
        /// </summary>
        public List<XElement> Rate(XElement XRq)
        {
            log.LogInfo($"{CarrierClass}.Rate() start...");
            log.LogDebug($"{XRq}");

            List<XElement> XReturn = new List<XElement>();
            ShipTransactionInfo STI = null;
            Token UpsToken = null;

            // On init failure the list already holds the ERROR element and is returned as is,
            // which skips the end-of-method result log.
            if (!TransactionInit(XRq, ref XReturn, ref STI, ref UpsToken)) return XReturn;

            try {

            // These ServicePointManager settings are process-wide and affect every connection, not
            // just this request.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            log.LogInfo("Creating UPS Rate Request...");
            // The generated model constructors take every property as an argument. Passing null
            // and then setting only the needed properties leaves the rest unset.
            var rateRequest = new RateRequest(null, null, null, null);

            rateRequest.Request = new Request(null, null, null);
            rateRequest.Request.RequestOption = "informationShoptimeintransit";
            rateRequest.Request.SubVersion = "2205";

            rateRequest.Shipment = new UPSAPI.Model.Rating.Shipment(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
            rateRequest.Shipment.PaymentDetails = new ShipmentPaymentDetails(null,null);
            rateRequest.Shipment.PaymentDetails.ShipmentCharge = new List<PaymentDetailsShipmentCharge>();
            // One shipment charge is billed to the shipper's ACCOUNT. Rate never reads TERMS, so
            // collect or third-party shipments are rated with the shipper as payer.
            rateRequest.Shipment.PaymentDetails.ShipmentCharge.Add(new PaymentDetailsShipmentCharge(null,null,null,null,null));
            rateRequest.Shipment.PaymentDetails.ShipmentCharge.Last().Type = "01";
            rateRequest.Shipment.PaymentDetails.ShipmentCharge.Last().BillShipper = new ShipmentChargeBillShipper(null);
            rateRequest.Shipment.PaymentDetails.ShipmentCharge.Last().BillShipper.AccountNumber =
                    XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ACCOUNT", "");

            // Customary Section 
            log.LogDebug("Setting shipper info...");
            rateRequest.Shipment.Shipper = new UPSAPI.Model.Rating.Shipper(null, null, null, null);
            // The shipper block comes straight from the shipper XML. Names and address lines are
            // cut to 35 characters, city to 30, state to 5 and postal code to 9, and missing
            // values become empty strings.
            rateRequest.Shipment.Shipper.ShipperNumber = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ACCOUNT", "");
            rateRequest.Shipment.Shipper.Name = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "COMPANY", "")).Truncate(35);
            rateRequest.Shipment.Shipper.AttentionName = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "CONTACT", "")).Truncate(35);
            rateRequest.Shipment.Shipper.Address = new ShipperAddress(null, null, null, null, null);
            rateRequest.Shipment.Shipper.Address.AddressLine = new List<string>();
            // Up to five shipper lines are read, ADDRESS then ADDRESS1 to ADDRESS4. A lookup that
            // returns null adds nothing, so the lines keep their order without gaps.
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS")) != null)
                rateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS1")) != null)
                rateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS2")) != null)
                rateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS3")) != null)
                rateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS4")) != null)
                rateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            rateRequest.Shipment.Shipper.Address.City = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "CITY", "")).Truncate(30);
            rateRequest.Shipment.Shipper.Address.StateProvinceCode = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "STATE", "")).Truncate(5);
            rateRequest.Shipment.Shipper.Address.PostalCode = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ZIP", "")).Truncate(9);
            rateRequest.Shipment.Shipper.Address.CountryCode = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "COUNTRY", "");

            log.LogDebug("Setting ship-to info...");
            rateRequest.Shipment.ShipTo = new ShipTo(null, null, null);
            // Consignee and origin fields come from STI rather than raw XML. STI.Consignee.Country
            // and State must be non-null, since Equals is called on them below.
            rateRequest.Shipment.ShipTo.Name = STI.Consignee.Company.Truncate(35);
            rateRequest.Shipment.ShipTo.AttentionName = STI.Consignee.Contact.Truncate(35);
            rateRequest.Shipment.ShipTo.Address = new ShipToAddress(null, null, null, null, null, null);
            rateRequest.Shipment.ShipTo.Address.AddressLine = new List<string>();
            // Only non-empty consignee lines are kept, and they are cut to 35 characters further
            // down, after ship-from is built.
            for (int I = 0; I < STI.Consignee.Address.Length; I++) if (!string.IsNullOrEmpty(STI.Consignee.Address[I])) rateRequest.Shipment.ShipTo.Address.AddressLine.Add(STI.Consignee.Address[I]);
            rateRequest.Shipment.ShipTo.Address.City = STI.Consignee.City.Truncate(30);
            rateRequest.Shipment.ShipTo.Address.StateProvinceCode = STI.Consignee.State.Truncate(55);
            // The postal code is cut to 9 characters before the Canadian space removal below. A
            // code such as A1A 1A1 is 7 characters long, so it comes out whole as A1A1A1.
            rateRequest.Shipment.ShipTo.Address.PostalCode = STI.Consignee.Zip.Truncate(9);
            rateRequest.Shipment.ShipTo.Address.CountryCode = STI.Consignee.Country;
            rateRequest.Shipment.ShipTo.Address.SetResidential(STI.Consignee.Residential);
            if (rateRequest.Shipment.ShipTo.Address.CountryCode == "CA") rateRequest.Shipment.ShipTo.Address.PostalCode = rateRequest.Shipment.ShipTo.Address.PostalCode.Replace(" ", "");
            // A US consignee whose state is exactly PR, compared case-sensitively, is sent with
            // country code PR; the US check itself ignores case.
            if (STI.Consignee.Country.Equals("US", StringComparison.OrdinalIgnoreCase))
                if (STI.Consignee.State.Equals("PR")) rateRequest.Shipment.ShipTo.Address.CountryCode = STI.Consignee.State;

            // Customary Section END

            log.LogDebug("Setting ship-from info...");
            rateRequest.Shipment.ShipFrom = new ShipFrom(null, null, null);
            rateRequest.Shipment.ShipFrom.Name = STI.Origin.Company.Truncate(35);
            rateRequest.Shipment.ShipFrom.AttentionName = STI.Origin.Contact.Truncate(35);
            rateRequest.Shipment.ShipFrom.Address = new ShipFromAddress(null, null, null, null, null);
            // Origin lines drop null or empty entries. ToList makes a new list, so truncating it
            // below does not change STI.Origin.Address.
            rateRequest.Shipment.ShipFrom.Address.AddressLine = STI.Origin.Address.Where(X => !string.IsNullOrEmpty(X)).ToList();
            rateRequest.Shipment.ShipFrom.Address.City = STI.Origin.City.Truncate(30);
            rateRequest.Shipment.ShipFrom.Address.StateProvinceCode = STI.Origin.State.Truncate(5);
            rateRequest.Shipment.ShipFrom.Address.PostalCode = STI.Origin.Zip.Truncate(9);
            rateRequest.Shipment.ShipFrom.Address.CountryCode = STI.Origin.Country;
            if (rateRequest.Shipment.ShipFrom.Address.CountryCode == "CA") rateRequest.Shipment.ShipFrom.Address.PostalCode = rateRequest.Shipment.ShipFrom.Address.PostalCode.Replace(" ", "");
            // Both address lists are cut to 35 characters per line here, since the consignee lines
            // were added untruncated.
            for (int i = 0; i < rateRequest.Shipment.ShipFrom.Address.AddressLine.Count(); i++) rateRequest.Shipment.ShipFrom.Address.AddressLine[i] = rateRequest.Shipment.ShipFrom.Address.AddressLine[i].Truncate(35);
            for (int i = 0; i < rateRequest.Shipment.ShipTo.Address.AddressLine.Count(); i++) rateRequest.Shipment.ShipTo.Address.AddressLine[i] = rateRequest.Shipment.ShipTo.Address.AddressLine[i].Truncate(35);
            rateRequest.Shipment.Service = new UPSAPI.Model.Rating.Service(null,null);
            // The carrier service id mapped from the LGX service. The package loop also checks it
            // to pick the ounce weight branch for code 92.
            rateRequest.Shipment.Service.Code = STI.Service.CarrierServiceId;

            // The shipment-level options object is always sent, and the signature and Saturday
            // steps below fill only the parts they need.
            rateRequest.Shipment.ShipmentServiceOptions = new ShipmentServiceOptions
                (null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);

            try
            {
                    // The shipment-level signature applies when the countries differ or the origin
                    // is outside US and CA. The package-level block in the loop uses the exact
                    // opposite condition, so a request gets at most one of the two.
                    if (STI.Origin.Country != STI.Consignee.Country || !"US;CA".Split(';').Contains(STI.Origin.Country))
                    {
                        tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "NO");
                        tmp.Str[2] = null;

                        // A value that CheckSpecialServiceFlag matches against REQUIRED, YES or Y
                        // gives DCIS type 1; otherwise ADULT gives 2. Anything else, including the
                        // NO default, sends no confirmation, and exceptions here are swallowed
                        // silently.
                        if (CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), new string[] { "REQUIRED", "YES", "Y" })) tmp.Str[2] = "1";
                        else if (tmp.Str[1].ToUpper().Equals("ADULT")) tmp.Str[2] = "2";

                        if (tmp.Str[2] != null)
                        {
                            rateRequest.Shipment.ShipmentServiceOptions.DeliveryConfirmation = new DeliveryConfirmation(null);
                            rateRequest.Shipment.ShipmentServiceOptions.DeliveryConfirmation.DCISType = tmp.Str[2];
                        }
                    }
            }
            catch { }

            // The Saturday flags are read from COMMON and matched against YesValues ignoring case.
            // A matching option gets an empty-string indicator, while an unmatched one stays null.
            if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/SATURDAY_DELIVERY", "NO"), StringComparer.CurrentCultureIgnoreCase))
                    rateRequest.Shipment.ShipmentServiceOptions.SaturdayDeliveryIndicator = "";
            if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/SATURDAY_PICKUP", "NO"), StringComparer.CurrentCultureIgnoreCase))
                rateRequest.Shipment.ShipmentServiceOptions.SaturdayPickupIndicator = "";

            log.LogDebug("Setting packages info...");
            var packageItems = new List<UPSAPI.Model.Rating.Package>();

            // XPathSelectElements returns the live PACKAGE elements of XRq, so the QUANTITY
            // changes below also change the caller's request document.
            var XPackages = XRq.XPathSelectElements("//PACKAGE").ToList();
            // For a service whose MULTIPIECE flag is not set, only the single piece numbered by
            // CURRENT_PACKAGE (default 1) is rated, as one package with QUANTITY 1.
            if (!CheckFlag(XmlLinq.GetElementValueOrDefault(STI.Service.Xml,"MULTIPIECE", "Y")))
            {
                int pkgpos = 1;
                // A CURRENT_PACKAGE that is not an integer makes int.TryParse set pkgpos to 0, and
                // the loop below then drops every package.
                if ((tmp.Xml[1] = XRq.Descendants("CURRENT_PACKAGE").FirstOrDefault()) != null)
                    int.TryParse(tmp.Xml[1].Value, out pkgpos);
                tmp.Int[2] = 0;
                // Walks the groups, adding each QUANTITY to a running count. The group whose count
                // first reaches pkgpos is kept with QUANTITY 1, and the others become null.
                // Example: quantities 2, 3, 1 with pkgpos 4 give counts 2 then 5, so the first
                // group is dropped, the second kept and the third dropped. A non-integer QUANTITY
                // makes int.Parse throw, and the rate returns an error.
                for (int i = 0; i < XPackages.Count; i++) {
                    if (tmp.Int[2] < pkgpos) {
                        tmp.Int[2] += int.Parse(XmlLinq.GetElementValueOrDefault(XPackages[i], "QUANTITY", "1"));
                        if (tmp.Int[2] < pkgpos) XPackages[i] = null;
                        if (tmp.Int[2] >= pkgpos) XPackages[i].SetOrAddElementValue("QUANTITY", "1");
                    } else {
                        XPackages[i] = null; }
                }
                // Removes the nulled slots from the end backwards, so RemoveAt never shifts an
                // index still to be visited. The logged index is the position in the original
                // list.
                for (int i = XPackages.Count - 1; i >= 0; i--) {
                    if (XPackages[i] == null) {
                        log.LogInfo($"MPS not supported: remove PACKAGE[{i}]..");
                        XPackages.RemoveAt(i);
                    }
                }
            }

            // pkgGrpCount numbers individual pieces, including the copies made for QUANTITY, while
            // pkgCount numbers PACKAGE elements. Both appear only in log lines.
            int pkgGrpCount = 0, pkgCount = 0;
            foreach (var package in XPackages)
            {
                pkgGrpCount++;
                pkgCount++;
                log.LogDebug($"PACKAGE[{pkgGrpCount}-{pkgCount}]:\n{package}");
                UPSAPI.Model.Rating.Package ratePkg = new UPSAPI.Model.Rating.Package(null, null, null, null, null, null, null, null, null, null, null, null);
                log.LogDebug($"Creating package {pkgGrpCount}...");

                ratePkg.PackagingType = new PackagePackagingType(null, null);
                // PACKAGING defaults to BOX and is translated to the carrier's packaging code
                // through CarrierInfo.
                ratePkg.PackagingType.Code = CarrierInfo.GetCarrierPackaging(XmlLinq.GetElementValueOrDefault(package, "PACKAGING", "BOX"));

                ratePkg.PackageWeight = new PackagePackageWeight(null, null);
                ratePkg.PackageWeight.UnitOfMeasurement = new PackageWeightUnitOfMeasurement(null, null);
                // Service code 92 is rated in ounces: WEIGHT in pounds is multiplied by 16 and
                // rounded up, except that a value rounding up to 16 from 15.99 or below is sent as
                // 15.9.
                if (rateRequest.Shipment.Service.Code == "92")
                {
                    ratePkg.PackageWeight.UnitOfMeasurement.Code = "OZS";
                    tmp.Dbl[0] = 0; double.TryParse(XmlLinq.GetElementValueOrDefault(package, "WEIGHT", "0"), out tmp.Dbl[0]); tmp.Dbl[0] *= 16;
                    // Example: 0.5 lb gives 8 oz and is sent as 8. 0.995 lb gives 15.92 oz, which
                    // rounds up to 16 but is sent as 15.9. 1.0 lb gives exactly 16 and is sent as
                    // 16. A non-numeric WEIGHT counts as 0.
                    tmp.Dbl[1] = System.Math.Ceiling(tmp.Dbl[0]); if (tmp.Dbl[1] == 16 && tmp.Dbl[0] <= 15.99) tmp.Dbl[1] = 15.9;
                    ratePkg.PackageWeight.Weight = tmp.Dbl[1].ToString("0.#");
                } else {
                    // Other services send WEIGHT as text in pounds, with no check or rounding.
                    ratePkg.PackageWeight.Weight = XmlLinq.GetElementValueOrDefault(package, "WEIGHT", "0");
                    ratePkg.PackageWeight.UnitOfMeasurement.Code = "LBS";
                }

                // DIMENSION, or DIMENSIONS as a fallback, is upper-cased and split by the
                // Dimensions helpers. Dimensions are sent in inches only when length, width and
                // height all parse; otherwise the package carries none.
                if (Dimensions.TryGetLength(tmp.Str[0] = XmlLinq.GetElementValueOrDefault(package, "DIMENSION", XmlLinq.GetElementValueOrDefault(package, "DIMENSIONS", "")).ToUpper(),
                    out tmp.Str[1]) && Dimensions.TryGetWidth(tmp.Str[0], out tmp.Str[2]) && Dimensions.TryGetHeight(tmp.Str[0], out tmp.Str[3]))
                {
                    log.LogDebug("Parse dimensions...");
                    ratePkg.Dimensions = new PackageDimensions(null, null, null, null);
                    ratePkg.Dimensions.Length = tmp.Str[1];
                    ratePkg.Dimensions.Width = tmp.Str[2];
                    ratePkg.Dimensions.Height = tmp.Str[3];
                    ratePkg.Dimensions.UnitOfMeasurement = new DimensionsUnitOfMeasurement(null, null);
                    ratePkg.Dimensions.UnitOfMeasurement.Code = "IN";
                }

                ratePkg.PackageServiceOptions = new PackagePackageServiceOptions(null, null, null, null, null, null, null, null, null, null, null);

                tmp.Str[1] = rateRequest.Shipment.ShipFrom.Address.CountryCode;
                tmp.Str[2] = rateRequest.Shipment.ShipTo.Address.CountryCode;
                    
                try
                    {
                        // The package-level signature applies to domestic US or CA shipments, the
                        // complement of the shipment-level condition above.
                        if (STI.Origin.Country == STI.Consignee.Country && "US;CA".Split(';').Contains(STI.Origin.Country))
                        {
                            tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "NO");
                            tmp.Str[2] = null;

                            // Only REQUIRED (type 2) and ADULT (type 3) count here. YES or Y,
                            // which the shipment level accepts, send nothing at package level.
                            if (tmp.Str[1].ToUpper().Equals("REQUIRED")) tmp.Str[2] = "2";
                            else if (tmp.Str[1].ToUpper().Equals("ADULT")) tmp.Str[2] = "3";

                            if (tmp.Str[2] != null)
                            {
                                ratePkg.PackageServiceOptions.DeliveryConfirmation = new PackageServiceOptionsDeliveryConfirmation(null);
                                ratePkg.PackageServiceOptions.DeliveryConfirmation.DCISType = tmp.Str[2];
                            }
                        }
                }
                catch (Exception e)
                {
                    log.LogError(e.Message);
                    log.LogDebug($"{e}");
                }

                // The package's COD overrides COMMON/COD, which defaults to NO. The value is
                // upper-cased so the switch below can compare it exactly.
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(package, "COD", XmlLinq.ReadXPath(XRq, "//COMMON/COD", "NO")).ToUpper();
                if (!NoValues.Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
                {
                    // GUARANTEED_FUNDS, MONEY_ORDER and CASHIERS_CHECK send funds code 8. Any
                    // other value not in NoValues, such as YES, sends 0.
                    switch(tmp.Str[1])
                    {
                        case "GUARANTEED_FUNDS":
                        case "MONEY_ORDER":
                        case "CASHIERS_CHECK":
                            tmp.Str[2] = "8";
                            break;
                        default:
                            tmp.Str[2] = "0";
                            break;
                    }
                    ratePkg.PackageServiceOptions.COD = new PackageServiceOptionsCOD(null,null);
                    ratePkg.PackageServiceOptions.COD.CODFundsCode = tmp.Str[2];
                    ratePkg.PackageServiceOptions.COD.CODAmount = new CODCODAmount(null,null);
                    ratePkg.PackageServiceOptions.COD.CODAmount.CurrencyCode = "USD";
                    // The COD amount falls back from COD_AMOUNT to VALUE to 0, and the currency is
                    // always USD.
                    ratePkg.PackageServiceOptions.COD.CODAmount.MonetaryValue = XmlLinq.GetElementValueOrDefault(package, "COD_AMOUNT", XmlLinq.GetElementValueOrDefault(package, "VALUE", "0"));
                }
                // Here COMMON/INSURED wins and the package's INSURED is only its fallback, the
                // reverse of the COD order. The declared value falls back from INSURED_AMOUNT to
                // VALUE to 0, in USD.
                if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/INSURED",XmlLinq.GetElementValueOrDefault(package, "INSURED", "NO")),StringComparer.OrdinalIgnoreCase))
                {
                    ratePkg.PackageServiceOptions.DeclaredValue = new PackageServiceOptionsDeclaredValue(null, null);
                    ratePkg.PackageServiceOptions.DeclaredValue.CurrencyCode = "USD";
                    ratePkg.PackageServiceOptions.DeclaredValue.MonetaryValue = XmlLinq.GetElementValueOrDefault(package, "INSURED_AMOUNT", XmlLinq.GetElementValueOrDefault(package, "VALUE", "0"));
                }
                // ADDITIONAL_HANDLING defaults to N, and a YesValues match sets the indicator.
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(package, "ADDITIONAL_HANDLING", "N").ToUpper();
                log.LogDebug($"ADDITIONAL_HANDLING: {tmp.Str[1]}");
                if (YesValues.Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase)) ratePkg.AdditionalHandlingIndicator = "";

                if (log.GetLevel() >= Logger.Level.DEBUG) {
                    // Serialising the model for the log can fail, and that failure is ignored so
                    // it never stops the rating.
                    try { log.LogDebug($"Package {pkgGrpCount}-{pkgCount}:\n{XML.GetXmlFromObject(ratePkg)}"); } catch { } }
                // An unparsable QUANTITY sends the package once.
                tmp.Int[1] = XmlLinq.GetElementValueOrDefault(package, "QUANTITY", 1);
                // The same ratePkg object is added QUANTITY times, so every copy in the request
                // shares one set of properties. Example: QUANTITY 3 adds three references and logs
                // pieces 1 to 3 of the group.
                for (int i = 0; i < tmp.Int[1]; i++)
                {
                    if (i > 0) pkgGrpCount++;
                    log.LogDebug($"Add package {pkgGrpCount}-{pkgCount} ({i+1}/{tmp.Int[1]} of group)...");
                    packageItems.Add(ratePkg);
                }
            }
            // With no packages left, Package stays null and the request is sent without any.
            if (packageItems.Count > 0) rateRequest.Shipment.Package = packageItems;

            // Negotiated rates are requested unless the shipper's LISTRATE flag is set. With
            // LISTRATE set, only list charges come back, and the actual total below falls back to
            // the list total.
            if (!CheckFlag(STI.Shipper.GetElement("LISTRATE", "N")))
            {
                rateRequest.Shipment.ShipmentRatingOptions = new ShipmentRatingOptions(null, null, null, null, null);
                rateRequest.Shipment.ShipmentRatingOptions.NegotiatedRatesIndicator = "";
            }
            // RatingMethodRequestedIndicator and PackageBillType are fixed on every rate request.
            // The reply's BillableWeightCalculationMethod is kept as RATE_METHOD.
            rateRequest.Shipment.RatingMethodRequestedIndicator = "";

            rateRequest.Shipment.DeliveryTimeInformation = new DeliveryTimeInformation(null,null,null);
            rateRequest.Shipment.DeliveryTimeInformation.PackageBillType = "03";

            // Make the request
            RATERequestWrapper wrappedRequest = new RATERequestWrapper(rateRequest);
            // Serialised once for the debug log and again for the body below.
            if (log.GetLevel() >= Logger.Level.DEBUG)
                log.LogDebug("Rate request:\n" + Newtonsoft.Json.JsonConvert.SerializeObject(wrappedRequest));

            log.LogInfo($"Generate {CarrierClass} api rate request...");
            // The endpoint is <server uri>/api/rating/<rate-version>/Rate, both taken from the
            // CarrierInfo server entry for STI.ServerEnvironment. A missing entry or setting
            // throws and becomes an error result.
            RestClientOptions Options = new RestClientOptions(
                $"{CarrierInfo.Settings.Servers[STI.ServerEnvironment].uri}/api/rating/{CarrierInfo.Settings.Servers[STI.ServerEnvironment].settings["rate-version"]}/Rate");
            log.LogDebug($"URL: {Options.BaseUrl}");
            // When the host has a proxy, it is applied to this client.
            Options.MaxTimeout = -1;
            if (LGX.Proxy != null) Options.Proxy = LGX.Proxy;
            RestClient client = new RestClient(Options);
            RestRequest request = new RestRequest();

            // The Bearer token comes from TransactionInit, so it has just been checked or
            // refreshed.
            request.AddHeader("Authorization", $"Bearer {UpsToken.AccessToken}");
            request.AddJsonBody(Newtonsoft.Json.JsonConvert.SerializeObject(wrappedRequest));

            if (log.GetLevel() >= Logger.Level.TRACE)
            {
                log.LogTrace($"Request:\n");
                // Trace logging prints every request parameter but masks the Authorization header.
                foreach (var p in request.Parameters) log.LogTrace($"{p.Name}: {(p.Name == "Authorization" ? "***" : p.Value)}");
            }
            log.LogInfo($"Sending request to {CarrierClass}...");
            // The async call is waited on synchronously, so Rate blocks its caller until the
            // carrier replies.
            var Response = client.ExecutePostAsync(request).GetAwaiter().GetResult();

            if (log.GetLevel() >= Logger.Level.TRACE)
            {
                log.LogTrace($"Response headers:\n");
                foreach (HeaderParameter h in Response.Headers) log.LogTrace($"{h.Name}: {h.Value}");
            }
            log.LogDebug($"Response:\n{Response.Content}");

            // The body is parsed before the status is checked, so a non-JSON reply throws here
            // whatever the status, and the parse message becomes the error.
            JObject joResponse = JObject.Parse(Response.Content);
            // A 400 reply becomes an error with the first message in response.errors. Any other
            // non-200 status becomes an error named after the status.
            if (Response.StatusCode == HttpStatusCode.BadRequest)
            {
                throw new Exception(joResponse["response"]["errors"][0]["message"].ToString());
            }
            if (Response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(Response.StatusCode.ToString());
            }

            var wrappedResponse = JsonConvert.DeserializeObject<RATEResponseWrapper>(Response.Content);
            // Even a 200 reply can carry a ResponseStatus code other than 1. That case is returned
            // as an error element with the carrier's description and code.
            if (wrappedResponse.RateResponse.Response.ResponseStatus.Code != "1")
            {
                XReturn.Add(CreateXError(wrappedResponse.RateResponse.Response.ResponseStatus.Description, wrappedResponse.RateResponse.Response.ResponseStatus.Code));
                return XReturn;
            }

            // Each rated-shipment alert becomes an INFO element placed before the shipment element
            // in the result.
            foreach (var alert in wrappedResponse.RateResponse.RatedShipment.RatedShipmentAlerts)
            {
                XReturn.Add(new XElement("INFO", alert.Description));
            }

            var ratesResult = new RateResults();
            ratesResult.Actual = new Charges();
            ratesResult.List = new Charges();
            var rateResponse = wrappedResponse.RateResponse;
            var shipRate = rateResponse.RatedShipment;

            log.LogDebug($"Process RatedShipment...");

            // tmp.Dec[0] and tmp.Dec[1] are reused for every parsed amount below. actFuel collects
            // the negotiated amounts that the fuel rate is applied to.
            tmp.Dec[0] = 0; tmp.Dec[1] = 0; var actFuel = 0M;
            var LS = new LgxCommon.Shipment();
            LS.ListRate = new Charges();

            // BilledWeight is set only when the billing weight parses, and the rating method is
            // passed through as RATE_METHOD.
            if (double.TryParse(shipRate.BillingWeight.Weight, out tmp.Dbl[1])) LS.BilledWeight = tmp.Dbl[1];
            LS.Other.Add(new KeyValuePair<XName, object>("RATE_METHOD", shipRate.BillableWeightCalculationMethod));
            // The list total comes from TotalCharges, and an unparsable value leaves 0.
            decimal.TryParse(shipRate.TotalCharges.MonetaryValue, out tmp.Dec[0]); LS.ListRate.Total = tmp.Dec[0];
            // Without negotiated charges, the actual total equals the list total. With them, the
            // negotiated total becomes the actual total.
            if (shipRate.NegotiatedRateCharges == null)
            {
                log.LogDebug("No negotiated rates returned.");
                LS.ActualRate.Total = LS.ListRate.Total;
            } else {
                tmp.Dec[0] = 0; decimal.TryParse(shipRate.NegotiatedRateCharges.TotalCharge.MonetaryValue, out tmp.Dec[0]);
                tmp.Dec[1] = 0; decimal.TryParse(shipRate.NegotiatedRateCharges.BaseServiceCharge.MonetaryValue, out tmp.Dec[1]);
                // A positive negotiated base starts actFuel. A zero or unparsable base makes the
                // actual base equal the negotiated total and leaves actFuel at 0.
                if (tmp.Dec[1] > 0) actFuel = tmp.Dec[1]; else tmp.Dec[1] = tmp.Dec[0];
                LS.ActualRate.Total = tmp.Dec[0];
                LS.ActualRate.Base = tmp.Dec[1];
            }

            // dctTotalExtra starts at the list base charge and gains every itemized charge whose
            // translation has apply-fuel true. It is the amount the list fuel charge is divided
            // by.
            tmp.Dec[0] = 0; decimal.TryParse(shipRate.BaseServiceCharge.MonetaryValue, out tmp.Dec[0]);
            LS.ListRate.Base = tmp.Dec[0];
            decimal dctTotalExtra = tmp.Dec[0];
            foreach (var extraCharge in shipRate.ItemizedCharges)
            {
                if (decimal.TryParse(extraCharge.MonetaryValue, out tmp.Dec[1]))
                {
                    string sSurcharge = $"OTHER_{extraCharge.Code}";
                    // A charge-type translation maps the carrier code to an LGX charge name.
                    // Without one, the charge is stored as OTHER_<code> and does not count toward
                    // fuel.
                    var UpsChargeTrans = CarrierInfo.GetLgxTranslations("charge-type", extraCharge.Code);
                    if (UpsChargeTrans != null)
                    {
                        if (UpsChargeTrans.TryGetValue("lgx-charge-type", out tmp.Str[1])) sSurcharge = tmp.Str[1];

                        // If this is a fuel charge then it needs to be adjusted later with the rest of the other applicable charges
                        tmp.Str[1] = "false";
                        if (UpsChargeTrans.ContainsKey("apply-fuel")) tmp.Str[1] = UpsChargeTrans["apply-fuel"];
                        // apply-fuel defaults to false. A value that bool.Parse rejects throws and
                        // turns the whole rate into an error.
                        if (bool.Parse(tmp.Str[1]))
                        {
                            dctTotalExtra = dctTotalExtra + tmp.Dec[1];
                        }
                    }
                    // The amount is stored on the list rate under the translated name, or under
                    // OTHER_<code>.
                    LS.ListRate.SetCharge(sSurcharge, tmp.Dec[1]);
                }
            }

            var actFuelPct = 0M;
            // The list fuel charge is expressed as a share of dctTotalExtra, rounded by
            // TalvaTo.MathTools.Round to a 0.0025 step, and then applied to the negotiated
            // amounts. Example: a list base of 100 plus one apply-fuel surcharge of 10 gives 110,
            // and a list fuel charge of 16.50 gives 0.15.
            if (LS.ListRate.Fuel > 0)
            {
                tmp.Dec[0] = 0; decimal.TryParse(shipRate.TransportationCharges.MonetaryValue, out tmp.Dec[0]);
                if (dctTotalExtra > 0) actFuelPct = LS.ListRate.Fuel.Value / dctTotalExtra;
                actFuelPct = TalvaTo.MathTools.Round(actFuelPct, 0.0025M);
            }
            // Negotiated itemized charges go onto the actual rate. Those whose translation has
            // apply-fuel true are added to actFuel, on top of the negotiated base already there.
            if (shipRate.NegotiatedRateCharges != null)
            {
                if (shipRate.NegotiatedRateCharges.ItemizedCharges != null)
                {
                    foreach (var extraCharge in shipRate.NegotiatedRateCharges.ItemizedCharges)
                    {
                        if (decimal.TryParse(extraCharge.MonetaryValue, out tmp.Dec[1]))
                        {
                            string sSurcharge = $"OTHER_{extraCharge.Code}";
                            var IT = CarrierInfo.GetLgxTranslations("charge-type", extraCharge.Code);
                            if (IT != null)
                            {
                                if (IT.TryGetValue("lgx-charge-type", out tmp.Str[1])) sSurcharge = tmp.Str[1];

                                // If this is a fuel charge then it needs to be adjusted later with the rest of the other applicable charges
                                tmp.Str[1] = "false";
                                if (IT.ContainsKey("apply-fuel")) tmp.Str[1] = IT["apply-fuel"];
                                if (bool.Parse(tmp.Str[1]))
                                {
                                    actFuel = actFuel + tmp.Dec[1];
                                }
                            }
                            // The actual-rate name comes from GetLgxChargeType, with OTHER_<code>
                            // as the fallback.
                            LS.ActualRate.SetCharge(CarrierInfo.GetLgxChargeType(extraCharge.Code, $"OTHER_{extraCharge.Code}"), tmp.Dec[1]);
                        }
                    }
                }
            }
            // Actual fuel is actFuel times the list fuel share, rounded to cents. Continuing the
            // example, a negotiated base of 80 plus an apply-fuel charge of 5 gives 85, and 85 ×
            // 0.15 gives a FUEL charge of 12.75. With actFuel at 0, no FUEL is set here.
            if (actFuel > 0) LS.ActualRate.SetCharge("FUEL", TalvaTo.MathTools.Round(actFuel * actFuelPct, 0.01M));

            // Process all of the package rates...
            tmp.Int[0] = 0;  // For logging purposes, count the # of packages since those are 1:1
            // Each rated package becomes one LGX package in reply order, carrying its list total,
            // base, billed weight and itemized charges.
            foreach (var pkgRate in shipRate.RatedPackages)
            {
                tmp.Int[0]++;
                if (log.GetLevel() >= Logger.Level.TRACE) log.LogTrace($"Package {tmp.Int[0]}:\n{Newtonsoft.Json.JsonConvert.SerializeObject(pkgRate)}");

                LS.Packages.Add(new LgxCommon.Package());
                // decimal.Parse throws on an unparsable amount, which ends the rate with an error.
                // Charge objects that are absent are simply skipped.
                if (pkgRate.TotalCharges != null) LS.Packages.Last().ListRate.Total = decimal.Parse(pkgRate.TotalCharges.MonetaryValue);
                if (pkgRate.BaseServiceCharge != null) LS.Packages.Last().ListRate.Base = decimal.Parse(pkgRate.BaseServiceCharge.MonetaryValue);
                if (pkgRate.BillingWeight != null) 
                    if (double.TryParse(pkgRate.BillingWeight.Weight, out tmp.Dbl[1])) LS.Packages.Last().BilledWeight = tmp.Dbl[1];
                if (pkgRate.NegotiatedCharges != null)
                {
                    if (pkgRate.NegotiatedCharges.ItemizedCharges != null)
                    {
                        log.LogTrace($"Iterate pkgRate.NegotiatedCharges...");
                        // Errors while reading negotiated package charges are logged as warnings,
                        // and the charges added before the error stay.
                        try
                        {
                            foreach (var charge in pkgRate.NegotiatedCharges.ItemizedCharges)
                            {
                                if (log.GetLevel() >= Logger.Level.TRACE) log.LogTrace($"\n{TalvaTo.XML.GetXmlFromObject(charge)}");
                                if (decimal.TryParse(charge.MonetaryValue, out tmp.Dec[1]))
                                {
                                    tmp.Str[1] = CarrierInfo.GetLgxChargeType(charge.Code, $"OTHER_{charge.Code}");
                                    LS.Packages.Last().ActualRate.SetCharge(tmp.Str[1], tmp.Dec[1]);
                                    // Package charges are also accumulated into the shipment
                                    // actual rate; the list ones below stand in only for a
                                    // package without negotiated charges.
                                    LS.ActualRate.Accumulate(tmp.Str[1], tmp.Dec[1]);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            log.LogWarn($"Error parsing NegotiatedCharges.ItemizedCharges: {e.Message}");
                        }
                    }
                }
                if (pkgRate.ItemizedCharges != null)
                {
                    log.LogTrace("Iterate pkgRate.ItemizedCharges (list)...");
                    foreach (var charge in pkgRate.ItemizedCharges)
                    {
                        if (decimal.TryParse(charge.MonetaryValue, out tmp.Dec[1]))
                        {
                            tmp.Str[1] = CarrierInfo.GetLgxChargeType(charge.Code, $"OTHER_{charge.Code}");
                            LS.Packages.Last().ListRate.SetCharge(tmp.Str[1], tmp.Dec[1]);
                            // List package charges reach the shipment actual rate only for a
                            // package with no negotiated itemized charges, so each package
                            // contributes one set of charges, never both.
                            if (pkgRate.NegotiatedCharges?.ItemizedCharges == null) LS.ActualRate.Accumulate(tmp.Str[1], tmp.Dec[1]);
                        }
                    }
                }
            }

            // Some results do not have a package aggregate element, so summarize actual rates and list rates by package...
            if (LS.ListRate.Base == 0)
            {
                // Each fallback sums the package values only while the shipment value is still 0.
                // A shipment with a non-zero value keeps its own.
                foreach (var p in LS.Packages) { LS.ListRate.Base = LS.ListRate.Base + p.ListRate.Base; }
            }
            if (LS.ListRate.Fuel == 0)
            {
                foreach (var p in LS.Packages) { LS.ListRate.Fuel = LS.ListRate.Fuel + p.ListRate.Fuel; }
            }
            if (LS.ActualRate.Base == 0)
            {
                foreach (var p in LS.Packages) { LS.ActualRate.Base= LS.ActualRate.Base + p.ActualRate.Base; }
            }
            if (LS.ActualRate.Fuel == 0)
            {
                foreach (var p in LS.Packages) { LS.ActualRate.Fuel = LS.ActualRate.Fuel + p.ActualRate.Fuel; }
            }

            // UPS quite often returns itemized charges with the package level charges but no shipment summary level, so fixup here...
            if (LS.ActualRate.Base == 0 && LS.ActualRate.Total > 0)
            {
                // Every charge whose type is not Base or Total is subtracted from the total.
                // Example: an actual total of 120 with FUEL 12 and a residential charge of 5 gives
                // a base of 103.
                tmp.Dec[1] = LS.ActualRate.Total.Value;
                foreach (var charge in LS.ActualRate.Where(ch => !"Base;Total".Split(';').Contains(ch.Type, StringComparer.OrdinalIgnoreCase))) tmp.Dec[1] -= charge.Amount;
                LS.ActualRate.Base = tmp.Dec[1];
            }

            // Attach new created/parsed Shipment objects to response...
            XReturn.Add(LS.Xml);
            } catch (Exception e) { XReturn.Add(CreateXError(e.Message)); }

            // The result log runs both on success and for the error element added by the catch.
            if (log.GetLevel() >= Logger.Level.DEBUG)
            {
                log.LogDebug("Result:");
                foreach (var xr in XReturn) log.LogDebug(xr.ToString());
            }

            log.LogInfo("UPS.Rate() end.");
            return XReturn;
        }

        /// <summary>
        /// Creates a shipment using the same request-building steps as Rate, plus billing and
        /// duties terms, references, ship date and a label spec. It posts to the ship endpoint and
        /// returns one shipment element with the master tracking number, totals and one label
        /// document per package. Errors after TransactionInit become a CreateXError element, while
        /// invalid terms return an ERROR/MESSAGE element.
        /// </summary>
        public List<XElement> Ship(XElement XRq)
        {
            log.LogInfo($"{CarrierClass}.Ship() start...");
            log.LogDebug($"{XRq}");

            List<XElement> XReturn = new List<XElement>();
            ShipTransactionInfo STI = null;
            Token UpsToken = null;

            // As in Rate, an init failure returns the list already holding the ERROR element.
            if (!TransactionInit(XRq, ref XReturn, ref STI, ref UpsToken)) return XReturn;

            try {

            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            log.LogInfo("Creating UPS Ship Request...");
            
            // Uses the same null-argument construction as Rate, with the shipment model types
            // aliased as ShipApi.
            ShipApi.ShipmentRequest shipRequest = new ShipApi.ShipmentRequest(null,null,null,null);

            shipRequest.Request = new ShipApi.ShipmentRequestRequest(null,null,null);
            // Every ship request carries the fixed nonvalidate option and sub-version.
            shipRequest.Request.RequestOption = "nonvalidate";
            shipRequest.Request.SubVersion = "2205";

            // TransactionReference is sent with an empty value.
            shipRequest.Request.TransactionReference = new ShipApi.RequestTransactionReference("");

            shipRequest.Shipment = new ShipApi.ShipmentRequestShipment(null,null,null,null,null,null,null,null,null,null,
                null,null,null,null,null,null,null,null,null,null,
                null,null,null,null,null,null,null,null,null,null,
                null,null,null,null,null,null,null,null,null);

            // Customary Section 
            log.LogDebug("Setting shipper info...");
            shipRequest.Shipment.Shipper = new ShipApi.ShipmentShipper(null,null,null,null,null,null,null,null,null);
            shipRequest.Shipment.Shipper.ShipperNumber = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml,  "ACCOUNT", "");
            shipRequest.Shipment.Shipper.Name = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml,  "COMPANY","")).Truncate(35);
            // Unlike Rate, a missing CONTACT becomes SHIPPING DEPT, so the shipper always has an
            // attention name.
            shipRequest.Shipment.Shipper.AttentionName = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml,  "CONTACT","SHIPPING DEPT")).Truncate(35);
            shipRequest.Shipment.Shipper.Address = new ShipApi.ShipperAddress(null,null,null,null,null);
            shipRequest.Shipment.Shipper.Address.AddressLine = new List<string>();
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS")) != null)
                    shipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS1")) != null)
                    shipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS2")) != null)
                    shipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS3")) != null)
                    shipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            if ((tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS4")) != null)
                    shipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
            shipRequest.Shipment.Shipper.Address.City = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml,  "CITY","")).Truncate(30);
            shipRequest.Shipment.Shipper.Address.StateProvinceCode = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml,  "STATE","")).Truncate(5);
            shipRequest.Shipment.Shipper.Address.PostalCode = (XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml,  "ZIP","")).Truncate(9);
            shipRequest.Shipment.Shipper.Address.CountryCode = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml,  "COUNTRY","");
            
            // Phone numbers are sent only when present, here for the shipper and below for the
            // consignee.
            if (!string.IsNullOrEmpty(STI.Shipper.Phone))
                shipRequest.Shipment.Shipper.Phone = new ShipApi.ShipperPhone(STI.Shipper.Phone,null);

            log.LogDebug("Setting ship-to info...");
            shipRequest.Shipment.ShipTo = new ShipApi.ShipmentShipTo(null,null,null,null,null,null,null,null,null);
            shipRequest.Shipment.ShipTo.Name = STI.Consignee.Company.Truncate(35);
            shipRequest.Shipment.ShipTo.AttentionName =  STI.Consignee.Contact.Truncate(35);
            shipRequest.Shipment.ShipTo.Address = new ShipApi.ShipToAddress(null,null,null,null,null,null);
            shipRequest.Shipment.ShipTo.Address.AddressLine = new List<string>();

            for (int I = 0; I < STI.Consignee.Address.Length; I++)
                    if (!string.IsNullOrEmpty(STI.Consignee.Address[I]))
                        shipRequest.Shipment.ShipTo.Address.AddressLine.Add(STI.Consignee.Address[I]);

            shipRequest.Shipment.ShipTo.Address.City = STI.Consignee.City.Truncate(30);
            shipRequest.Shipment.ShipTo.Address.StateProvinceCode = STI.Consignee.State.Truncate(55);
            shipRequest.Shipment.ShipTo.Address.PostalCode = STI.Consignee.Zip.Truncate(9);
            shipRequest.Shipment.ShipTo.Address.CountryCode = STI.Consignee.Country;
            shipRequest.Shipment.ShipTo.Address.SetResidential(STI.Consignee.Residential);

            if (shipRequest.Shipment.ShipTo.Address.CountryCode == "CA") shipRequest.Shipment.ShipTo.Address.PostalCode = shipRequest.Shipment.ShipTo.Address.PostalCode.Replace(" ", "");
            if (STI.Consignee.Country.Equals("US", StringComparison.OrdinalIgnoreCase))
                if (STI.Consignee.State.Equals("PR")) shipRequest.Shipment.ShipTo.Address.CountryCode = STI.Consignee.State;

            // Consignee lines are cut to 35 characters here, right after ship-to is built, rather
            // than after ship-from as in Rate.
            for (int i = 0; i < shipRequest.Shipment.ShipTo.Address.AddressLine.Count(); i++) shipRequest.Shipment.ShipTo.Address.AddressLine[i] = shipRequest.Shipment.ShipTo.Address.AddressLine[i].Truncate(35);

            if (!string.IsNullOrEmpty(STI.Consignee.Phone))
                shipRequest.Shipment.ShipTo.Phone = new ShipApi.ShipToPhone(STI.Consignee.Phone,null);

            // Customary Section END

            log.LogDebug("Setting ship-from info...");
            shipRequest.Shipment.ShipFrom = new ShipApi.ShipmentShipFrom(null,null,null,null,null,null,null,null,null);
            shipRequest.Shipment.ShipFrom.Name = STI.Origin.Company.Truncate(35);
            shipRequest.Shipment.ShipFrom.AttentionName = STI.Origin.Contact.Truncate(35);
            shipRequest.Shipment.ShipFrom.Address = new ShipApi.ShipFromAddress(null,null,null,null,null);
            shipRequest.Shipment.ShipFrom.Address.AddressLine = STI.Origin.Address.Where(X => !string.IsNullOrEmpty(X)).ToList();
            shipRequest.Shipment.ShipFrom.Address.City = STI.Origin.City.Truncate(30);
            shipRequest.Shipment.ShipFrom.Address.StateProvinceCode = STI.Origin.State.Truncate(5);
            shipRequest.Shipment.ShipFrom.Address.PostalCode = STI.Origin.Zip.Truncate(9);
            shipRequest.Shipment.ShipFrom.Address.CountryCode = STI.Origin.Country;
            if (shipRequest.Shipment.ShipFrom.Address.CountryCode == "CA") shipRequest.Shipment.ShipFrom.Address.PostalCode = shipRequest.Shipment.ShipFrom.Address.PostalCode.Replace(" ", "");
            for (int i = 0; i < shipRequest.Shipment.ShipFrom.Address.AddressLine.Count(); i++) shipRequest.Shipment.ShipFrom.Address.AddressLine[i] = shipRequest.Shipment.ShipFrom.Address.AddressLine[i].Truncate(35);

            List<ShipApi.PaymentInformationShipmentCharge> paymentDetailsShipmentCharge = new List<ShipApi.PaymentInformationShipmentCharge>();

            // Billing setup
            tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON/TERMS", "1");
            // TERMS, defaulting to 1, decides who pays the Type 01 charge. Codes and names are
            // matched ignoring case, so collect and 2 pick the same branch.
            log.LogDebug($"Create PaymentDetails for TERMS=\"{tmp.Str[1]}\" ...");
            var sic = new ShipApi.PaymentInformationShipmentCharge(null,null,null,null,null);
            sic.Type = "01";
            if ("1;PREPAID".Split(';').Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
            {
                sic.BillShipper = new ShipApi.ShipmentChargeBillShipper(null,null,null);
                // Prepaid bills the ACCOUNT element of the shipper XML.
                sic.BillShipper.AccountNumber = XmlLinq.ReadXPath(STI.Shipper.Xml, "ACCOUNT", "");
            }
            else if ("2;COLLECT".Split(';').Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
            {
                // Collect bills the receiver account from COMMON/SHIPTO/ACCOUNT_NUMBER, together
                // with the consignee's postal code.
                sic.BillReceiver = new ShipApi.ShipmentChargeBillReceiver(null,null);
                sic.BillReceiver.AccountNumber = XmlLinq.ReadXPath(XRq, "//COMMON/SHIPTO/ACCOUNT_NUMBER", "");
                sic.BillReceiver.Address = new ShipApi.BillReceiverAddress(null);
                sic.BillReceiver.Address.PostalCode = STI.Consignee.Zip;
            }
            else if ("3;THIRDPARTY;TPB".Split(';').Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
            {
                // Third party bills COMMON/BILLTO/ACCOUNT_NUMBER, with the third party's postal
                // and country codes taken from STI.
                sic.BillThirdParty = new ShipApi.ShipmentChargeBillThirdParty(null,null,null,null);
                sic.BillThirdParty.AccountNumber = XmlLinq.ReadXPath(XRq, "//COMMON/BILLTO/ACCOUNT_NUMBER", "");
                sic.BillThirdParty.Address = new ShipApi.BillThirdPartyAddress(null,null);
                sic.BillThirdParty.Address.PostalCode = STI.ThirdParty.Zip;
                sic.BillThirdParty.Address.CountryCode = STI.ThirdParty.Country;
            }
            else if ("4;CONSIGNEE".Split(';').Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
            {
                // Consignee billing sends only the indicator, with no account.
                sic.ConsigneeBilledIndicator = "";
            }
            else
            {
                // Any other TERMS returns an ERROR/MESSAGE element at once, before any request is
                // sent and without the end-of-method log.
                log.LogError("Invalid payment terms.");
                XReturn.Add(new XElement("ERROR", new XElement("MESSAGE", "Invalid payment terms.")));
                return XReturn;
            }
            paymentDetailsShipmentCharge.Add(sic);
            ShipApi.PaymentInformationShipmentCharge sicTerms2;
            // A second charge for duties is added when the countries differ and at least one of
            // them is outside US and PR. Example: US to PR adds none, US to CA adds one, and CA to
            // CA adds none because the countries match.
            if (STI.Origin.Country != STI.Consignee.Country && (!"US,PR".Split(',').Contains(STI.Origin.Country) || !"US,PR".Split(',').Contains(STI.Consignee.Country)))
            {
                // DUTIES_TERMS falls back to TERMS and then to 1, and is matched against the same
                // four term groups as above.
                tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON/DUTIES_TERMS", XmlLinq.ReadXPath(XRq, $"//COMMON/TERMS", "1"));
                log.LogDebug($"Create PaymentDetails for DUTIES_TERMS=\"{tmp.Str[1]}\" ...");
                sicTerms2 = new ShipApi.PaymentInformationShipmentCharge(null,null,null,null,null);
                sicTerms2.Type = "02";
                if ("1;PREPAID".Split(';').Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
                {
                    sicTerms2.BillShipper = new ShipApi.ShipmentChargeBillShipper(null,null,null);
                    sicTerms2.BillShipper.AccountNumber = XmlLinq.ReadXPath(STI.Shipper.Xml, "ACCOUNT", "");
                }
                else if ("2;COLLECT".Split(';').Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
                {
                    sicTerms2.BillReceiver = new ShipApi.ShipmentChargeBillReceiver(null,null);
                    sicTerms2.BillReceiver.AccountNumber = XmlLinq.ReadXPath(XRq, "//COMMON/SHIPTO/ACCOUNT_NUMBER", "");
                    sicTerms2.BillReceiver.Address = new ShipApi.BillReceiverAddress(null);
                    sicTerms2.BillReceiver.Address.PostalCode = STI.Consignee.Zip;
                }
                else if ("3;THIRDPARTY;TPB".Split(';').Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
                {
                    sicTerms2.BillThirdParty = new ShipApi.ShipmentChargeBillThirdParty(null,null,null,null);
                    sicTerms2.BillThirdParty.AccountNumber = XmlLinq.ReadXPath(XRq, "//COMMON/BILLTO/ACCOUNT_NUMBER", "");
                    sicTerms2.BillThirdParty.Address = new ShipApi.BillThirdPartyAddress(null,null);
                    sicTerms2.BillThirdParty.Address.PostalCode = STI.ThirdParty.Zip;
                    sicTerms2.BillThirdParty.Address.CountryCode = STI.ThirdParty.Country;
                }
                else if ("4;CONSIGNEE".Split(';').Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
                {
                    sicTerms2.ConsigneeBilledIndicator = "";
                }
                else
                {
                    // An unrecognised DUTIES_TERMS returns an error the same way a bad TERMS does.
                    log.LogError("Invalid duties terms.");
                    XReturn.Add(new XElement("ERROR", new XElement("MESSAGE", "Invalid duties terms.")));
                    return XReturn;
                }

                paymentDetailsShipmentCharge.Add(sicTerms2);
            }

            shipRequest.Shipment.PaymentInformation = new ShipApi.ShipmentPaymentInformation(null,null);
            shipRequest.Shipment.PaymentInformation.ShipmentCharge = paymentDetailsShipmentCharge;

            shipRequest.Shipment.ShipmentRatingOptions = new ShipApi.ShipmentShipmentRatingOptions(null,null,null,null,null);
            // Negotiated rates are always requested when shipping, whatever the shipper's LISTRATE
            // flag that Rate checks.
            shipRequest.Shipment.ShipmentRatingOptions.NegotiatedRatesIndicator = "1";

            // Shipment references...
            var xRefs = new List<XElement>(); try { xRefs = XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE").ToList(); } catch { } 
            // REFERENCE children of the first COMMON element are preferred. Without a COMMON
            // element, the exception above is swallowed and the list stays empty.
            shipRequest.Shipment.ReferenceNumber = new List<ShipApi.ShipmentReferenceNumber>();
            if (xRefs.Count > 0)
            {
                tmp.Int[1] = 0;
                foreach (var r in xRefs)
                {
                    // The counter goes up before the empty check, so only the first two REFERENCE
                    // elements are looked at, even if one is empty. Example: values empty, A and B
                    // send only A, each with an empty code.
                    tmp.Int[1]++; if (tmp.Int[1] > 2) break;
                    tmp.Str[1] = XmlLinq.GetElementValueOrDefault(r, "VALUE", "");
                    if (!string.IsNullOrEmpty(tmp.Str[1]))
                    {
                        shipRequest.Shipment.ReferenceNumber.Add(new ShipApi.ShipmentReferenceNumber(null,"", tmp.Str[1]));
                    }
                }
            } else
            {
                // Without REFERENCE elements, COMMON/REFERENCE1 and REFERENCE2 are used, and empty
                // ones are skipped.
                for (int i=1; i<=2; i++)
                {
                    tmp.Str[1] = XmlLinq.ReadXPath(XRq, $"//COMMON/REFERENCE{i}");  
                    if (!string.IsNullOrEmpty(tmp.Str[1]))
                    {
                        shipRequest.Shipment.ReferenceNumber.Add(new ShipApi.ShipmentReferenceNumber(null, "", tmp.Str[1]));
                    }
                }
            }

            shipRequest.Shipment.Service = new ShipApi.ShipmentService("",null);
            shipRequest.Shipment.Service.Code = STI.Service.CarrierServiceId;

            // SHIPDATE is read as yyyy-MM-dd, defaulting to today's local date, and is sent in
            // yyyyMMdd form.
            DateTime.TryParseExact(XmlLinq.ReadXPath(XRq, "//COMMON/SHIPDATE", DateTime.Now.ToString("yyyy-MM-dd")), "yyyy-MM-dd", new CultureInfo("en-US"), DateTimeStyles.None, out tmp.DateTime[1]);
            shipRequest.Shipment.ShipmentDate = tmp.DateTime[1].ToString("yyyyMMdd");
            shipRequest.Shipment.Description = "";

            // The service options object is always sent, and the signature and Saturday steps
            // below fill it.
            shipRequest.Shipment.ShipmentServiceOptions = new ShipApi.ShipmentShipmentServiceOptions(null,null,null,null,null,null,null,null,null,null,
                null,null,null,null,null,null,null,null,null,null,
                null,null,null,null,null,null);

            try
            {
                // The shipment-level signature uses the same condition and mapping as in Rate.
                if (STI.Origin.Country != STI.Consignee.Country || !"US;CA".Split(';').Contains(STI.Origin.Country))
                {
                    tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "NO");
                    tmp.Str[2] = null;

                    if (CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), new string[] { "REQUIRED", "YES", "Y" })) tmp.Str[2] = "1";
                    else if (tmp.Str[1].ToUpper().Equals("ADULT")) tmp.Str[2] = "2";

                    if (tmp.Str[2] != null)
                    {
                        shipRequest.Shipment.ShipmentServiceOptions.DeliveryConfirmation = new ShipApi.ShipmentServiceOptionsDeliveryConfirmation(null,null);
                        shipRequest.Shipment.ShipmentServiceOptions.DeliveryConfirmation.DCISType = tmp.Str[2];
                    }
                }
            }
            catch { }

            // Here the Saturday options are set through model helper methods instead of direct
            // indicator fields.
            if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/SATURDAY_DELIVERY", "NO"), StringComparer.CurrentCultureIgnoreCase))
                shipRequest.Shipment.ShipmentServiceOptions.SetSaturdayDelivery(true);
            if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/SATURDAY_PICKUP", "NO"), StringComparer.CurrentCultureIgnoreCase))
                shipRequest.Shipment.ShipmentServiceOptions.SetSaturdayPickup(true);

            log.LogDebug("Setting packages info...");
            var packageItems = new List<ShipApi.ShipmentPackage>();
            var XPackages = XRq.XPathSelectElements("//PACKAGE").ToList();

            // Filter multipiece requests to current package groups
            if (!CheckFlag(XmlLinq.GetElementValueOrDefault(STI.Service.Xml, "MULTIPIECE", "Y")))
            {
                // Filtering for non-multipiece services works as in Rate and also rewrites
                // QUANTITY to 1 in the caller's request for the kept group.
                int pkgpos = 1;
                if ((tmp.Xml[1] = XRq.Descendants("CURRENT_PACKAGE").FirstOrDefault()) != null) 
                    int.TryParse(tmp.Xml[1].Value, out pkgpos);
                tmp.Int[2] = 0;
                for (int i = 0; i < XPackages.Count; i++)
                {
                    if (tmp.Int[2] < pkgpos)
                    {
                        tmp.Int[2] += int.Parse(XmlLinq.GetElementValueOrDefault(XPackages[i], "QUANTITY", "1"));
                        if (tmp.Int[2] < pkgpos) XPackages[i] = null;
                        if (tmp.Int[2] >= pkgpos) XPackages[i].SetOrAddElementValue("QUANTITY", "1");
                    } else
                    {
                        XPackages[i] = null;
                    }
                }
                for (int i = XPackages.Count - 1; i >= 0; i--)
                {
                    if (XPackages[i] == null)
                    {
                        log.LogInfo($"MPS not supported: remove PACKAGE[{i}]..");
                        XPackages.RemoveAt(i);
                    }
                }
            }

            int pkgGrpCount = 0, pkgCount = 0;
            foreach (var package in XPackages)
            {
                pkgGrpCount++;
                pkgCount++;
                log.LogDebug($"PACKAGE[{pkgGrpCount}-{pkgCount}]:\n{package}");
                ShipApi.ShipmentPackage ratePkg = new ShipApi.ShipmentPackage(null,null,null,
                    null,null,null,null,null,null,null,null,null,null,null,null,null);
                log.LogDebug($"Creating package {pkgGrpCount}...");

                ratePkg.Packaging = new ShipApi.PackagePackaging(null,null);
                ratePkg.Packaging.Code = CarrierInfo.GetCarrierPackaging(XmlLinq.GetElementValueOrDefault(package, "PACKAGING", "BOX"));

                ratePkg.PackageWeight = new ShipApi.PackagePackageWeight(null,null);
                ratePkg.PackageWeight.UnitOfMeasurement = new ShipApi.PackageWeightUnitOfMeasurement(null,null);
                // The ounce conversion for service code 92 matches Rate, so 0.995 lb is sent as
                // 15.9 OZS.
                if (shipRequest.Shipment.Service.Code == "92")
                {
                    ratePkg.PackageWeight.UnitOfMeasurement.Code = "OZS";
                    tmp.Dbl[0] = 0; double.TryParse(XmlLinq.GetElementValueOrDefault(package, "WEIGHT", "0"), out tmp.Dbl[0]); tmp.Dbl[0] *= 16;
                    tmp.Dbl[1] = System.Math.Ceiling(tmp.Dbl[0]); if (tmp.Dbl[1] == 16 && tmp.Dbl[0] <= 15.99) tmp.Dbl[1] = 15.9;
                    ratePkg.PackageWeight.Weight = tmp.Dbl[1].ToString("0.#");
                } else
                {
                    ratePkg.PackageWeight.Weight = XmlLinq.GetElementValueOrDefault(package, "WEIGHT", "0");
                    ratePkg.PackageWeight.UnitOfMeasurement.Code = "LBS";
                }

                if (Dimensions.TryGetLength(tmp.Str[0] = XmlLinq.GetElementValueOrDefault(package, "DIMENSION", XmlLinq.GetElementValueOrDefault(package, "DIMENSIONS", "")).ToUpper(),
                    out tmp.Str[1]) && Dimensions.TryGetWidth(tmp.Str[0], out tmp.Str[2]) && Dimensions.TryGetHeight(tmp.Str[0], out tmp.Str[3]))
                {
                    log.LogDebug("Parse dimensions...");
                    ratePkg.Dimensions = new ShipApi.PackageDimensions(null,null,null,null);
                    ratePkg.Dimensions.Length = tmp.Str[1];
                    ratePkg.Dimensions.Width = tmp.Str[2];
                    ratePkg.Dimensions.Height = tmp.Str[3];
                    ratePkg.Dimensions.UnitOfMeasurement = new ShipApi.DimensionsUnitOfMeasurement(null,null);
                    ratePkg.Dimensions.UnitOfMeasurement.Code = "IN";
                }

                ratePkg.PackageServiceOptions = new ShipApi.PackagePackageServiceOptions(null,null,null,null,null,null,null,null,null,null,null,null,null);

                tmp.Str[1] = shipRequest.Shipment.ShipFrom.Address.CountryCode;
                tmp.Str[2] = shipRequest.Shipment.ShipTo.Address.CountryCode;

                try
                {
                    // The package-level signature uses Rate's domestic US/CA condition and
                    // mapping.
                    if (STI.Origin.Country == STI.Consignee.Country && "US;CA".Split(';').Contains(STI.Origin.Country))
                    {
                        tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "NO");
                        tmp.Str[2] = null;

                        if (tmp.Str[1].ToUpper().Equals("REQUIRED")) tmp.Str[2] = "2";
                        else if (tmp.Str[1].ToUpper().Equals("ADULT")) tmp.Str[2] = "3";

                        if (tmp.Str[2] != null)
                        {
                            ratePkg.PackageServiceOptions.DeliveryConfirmation = new ShipApi.PackageServiceOptionsDeliveryConfirmation(null, null);
                            ratePkg.PackageServiceOptions.DeliveryConfirmation.DCISType = tmp.Str[2];
                        }
                    }
                } catch (Exception e)
                { log.LogError(e.Message); log.LogDebug($"{e}"); }

                // COD and insurance follow the same fallbacks and codes as in Rate.
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(package, "COD", XmlLinq.ReadXPath(XRq, "//COMMON/COD", "NO")).ToUpper();
                if (!NoValues.Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase))
                {
                    switch (tmp.Str[1])
                    {
                        case "GUARANTEED_FUNDS":
                        case "MONEY_ORDER":
                        case "CASHIERS_CHECK":
                            tmp.Str[2] = "8";
                            break;
                        default:
                            tmp.Str[2] = "0";
                            break;
                    }
                    ratePkg.PackageServiceOptions.COD = new ShipApi.PackageServiceOptionsCOD(null,null);
                    ratePkg.PackageServiceOptions.COD.CODFundsCode = tmp.Str[2];
                    ratePkg.PackageServiceOptions.COD.CODAmount = new ShipApi.CODCODAmount(null,null);
                    ratePkg.PackageServiceOptions.COD.CODAmount.CurrencyCode = "USD";
                    ratePkg.PackageServiceOptions.COD.CODAmount.MonetaryValue = XmlLinq.GetElementValueOrDefault(package, "COD_AMOUNT", XmlLinq.GetElementValueOrDefault(package, "VALUE", "0"));
                }
                if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/INSURED", XmlLinq.GetElementValueOrDefault(package, "INSURED", "NO")), StringComparer.OrdinalIgnoreCase))
                {
                    ratePkg.PackageServiceOptions.DeclaredValue = new ShipApi.PackageServiceOptionsDeclaredValue(null,null,null);
                    ratePkg.PackageServiceOptions.DeclaredValue.CurrencyCode = "USD";
                    ratePkg.PackageServiceOptions.DeclaredValue.MonetaryValue = XmlLinq.GetElementValueOrDefault(package, "INSURED_AMOUNT", XmlLinq.GetElementValueOrDefault(package, "VALUE", "0")); 
                }
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(package, "ADDITIONAL_HANDLING", "N").ToUpper();
                log.LogDebug($"ADDITIONAL_HANDLING: {tmp.Str[1]}");
                if (YesValues.Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase)) ratePkg.AdditionalHandlingIndicator = "";

                if (log.GetLevel() >= Logger.Level.DEBUG)
                {
                    try { log.LogDebug($"Package {pkgGrpCount}-{pkgCount}:\n{XML.GetXmlFromObject(ratePkg)}"); } catch { }
                }
                // Each PACKAGE element is repeated QUANTITY times as the same object, exactly as
                // in Rate.
                tmp.Int[1] = XmlLinq.GetElementValueOrDefault(package, "QUANTITY", 1);
                for (int i = 0; i < tmp.Int[1]; i++)
                {
                    if (i > 0) pkgGrpCount++;
                    log.LogDebug($"Add package {pkgGrpCount}-{pkgCount} ({i + 1}/{tmp.Int[1]} of group)...");
                    packageItems.Add(ratePkg);
                }
            }
            // With every package filtered out, Package stays null.
            if (packageItems.Count > 0) shipRequest.Shipment.Package = packageItems;

            // The invoice line total is a fixed 100 USD on every shipment.
            shipRequest.Shipment.InvoiceLineTotal = new ShipApi.ShipmentInvoiceLineTotal("USD","100");
            // The description comes from COMMON/DESCGOODS, falling back to the shipper's DESCGOODS
            // and then to empty.
            shipRequest.Shipment.Description = XmlLinq.ReadXPath(XRq, "//COMMON/DESCGOODS", STI.Shipper.GetElement("DESCGOODS", ""));
            shipRequest.Shipment.RatingMethodRequestedIndicator = "";

            // The label type is looked up in order: the request's PRINT_SETTINGS, the shipper, the
            // config section named after the class, GLOBAL, and finally PDF.
            string labelType = XmlLinq.ReadXPath(XRq, "//PRINT_SETTINGS/LABEL_TYPE", STI.Shipper.GetElement("LABEL_TYPE", XmlLinq.ReadXPath(LGX.Config, $"//{CarrierClass}/LABEL_TYPE", XmlLinq.ReadXPath(LGX.Config, "//GLOBAL/LABEL_TYPE", "PDF"))));
            ShipApi.LabelImageFormat labelFormat = ShipApi.LabelImageFormat.GIF;
            // labelType must match a LabelImageFormat member name exactly; otherwise TryParse sets
            // labelFormat to the enum's zero value. Either way, labelType itself is kept and later
            // decides the GIF conversion.
            Enum.TryParse(labelType, out labelFormat);
            shipRequest.LabelSpecification = new ShipApi.ShipmentRequestLabelSpecification(null,null,null,null,null);
            shipRequest.LabelSpecification.LabelImageFormat = new ShipApi.LabelSpecificationLabelImageFormat(ShipApi.LabelImageFormat.GIF,null);
            shipRequest.LabelSpecification.LabelImageFormat.Code = labelFormat;
            // Labels are requested on 4 by 6 stock.
            shipRequest.LabelSpecification.LabelStockSize = new ShipApi.LabelSpecificationLabelStockSize(null,null);
            shipRequest.LabelSpecification.LabelStockSize.Height = "6";
            shipRequest.LabelSpecification.LabelStockSize.Width = "4";

            if (log.GetLevel() >= Logger.Level.DEBUG)
                    log.LogDebug($"LabelSpecification:\n{JsonConvert.SerializeObject(shipRequest.LabelSpecification)}");

            // Make the request
            ShipApi.SHIPRequestWrapper wrappedRequest = new ShipApi.SHIPRequestWrapper(shipRequest);
            if (log.GetLevel() >= Logger.Level.DEBUG)
                log.LogDebug($"Ship request:\n{JsonConvert.SerializeObject(wrappedRequest)}");

            log.LogInfo($"Generate {CarrierClass} api ship request...");
            // The endpoint is <server uri>/api/shipments/<ship-version>/ship for the server
            // environment in STI.
            RestClientOptions Options = new RestClientOptions
                ($"{CarrierInfo.Settings.Servers[STI.ServerEnvironment].uri}/api/shipments/{CarrierInfo.Settings.Servers[STI.ServerEnvironment].settings["ship-version"]}/ship");
            Options.MaxTimeout = -1;
            if (LGX.Proxy != null) Options.Proxy = LGX.Proxy;
            RestClient client = new RestClient(Options);
            RestRequest request = new RestRequest();

            request.AddHeader("Authorization", $"Bearer {UpsToken.AccessToken}");
            request.AddJsonBody(JsonConvert.SerializeObject(wrappedRequest));

            if (log.GetLevel() >= Logger.Level.TRACE)
            {
                log.LogTrace($"Request:\n");
                foreach (var p in request.Parameters) log.LogTrace($"{p.Name}: {(p.Name == "Authorization" ? "***" : p.Value)}");
            }
            log.LogInfo($"Sending request to {CarrierClass}...");
            // Blocks until the carrier replies, as in Rate.
            var Response = client.ExecutePostAsync(request).GetAwaiter().GetResult();

            // Unlike Rate, headers are logged only when the response has them.
            if (log.GetLevel() >= Logger.Level.TRACE && Response.Headers != null)
            {
                log.LogTrace($"Response headers:\n");
                foreach (HeaderParameter h in Response.Headers) log.LogTrace($"{h.Name}: {h.Value}");
            }
            log.LogDebug($"Response:\n{Response.Content}");

            // Error handling matches Rate: the body is parsed first, then a 400 gives the first
            // carrier message and any other non-200 status gives the status name.
            JObject joResponse = JObject.Parse(Response.Content);
            if (Response.StatusCode == HttpStatusCode.BadRequest)
            {
                throw new Exception(joResponse["response"]["errors"][0]["message"].ToString());
            }
            if (Response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(Response.StatusCode.ToString());
            }

            var wrappedResponse = JsonConvert.DeserializeObject<ShipApi.SHIPResponseWrapper>(Response.Content);
            // A response status other than 1 is returned as an error element without building a
            // shipment.
            if (wrappedResponse.ShipmentResponse.Response.ResponseStatus.Code != "1")
            {
                XReturn.Add(CreateXError(wrappedResponse.ShipmentResponse.Response.ResponseStatus.Description, wrappedResponse.ShipmentResponse.Response.ResponseStatus.Code));
                return XReturn;
            }
            log.LogDebug("Process shipment results...");
            var shipmentResponse = wrappedResponse.ShipmentResponse;
            var ratedShipment = shipmentResponse.ShipmentResults;
            // The result shipment starts with empty actual and list charges, which the steps below
            // fill.
            LgxCommon.Shipment LgxType = new LgxCommon.Shipment();
            LgxType.ActualRate = new Charges();
            LgxType.ListRate = new Charges();

            if(shipmentResponse.ShipmentResults.ShipmentIdentificationNumber != null)
            {
                log.LogDebug($"Master tracking: {shipmentResponse.ShipmentResults.ShipmentIdentificationNumber}");
                // The shipment identification number becomes the master tracking number in the
                // result. Each package's own tracking number is added in the label loop.
                LgxType.MasterTrackingNumber = shipmentResponse.ShipmentResults.ShipmentIdentificationNumber;
            }
            if (double.TryParse(shipmentResponse.ShipmentResults.BillingWeight.Weight, out tmp.Dbl[1])) LgxType.BilledWeight = tmp.Dbl[1]; 
            if(shipmentResponse.ShipmentResults.NegotiatedRateCharges == null)
            {
                log.LogDebug("No negotiated rates returned.");
            } else {
                log.LogDebug("Retrieving negotiated rates...");
                // Only the negotiated total is taken, so the actual rate gets no base or itemized
                // charges here.
                tmp.Dec[0] = 0;  decimal.TryParse(shipmentResponse.ShipmentResults.NegotiatedRateCharges.TotalCharge.MonetaryValue, out tmp.Dec[0]);
                LgxType.ActualRate.Total = tmp.Dec[0];
            }
            // The list total and base fall back to 0 when the value is missing or unparsable.
            tmp.Dec[0] = 0; try { tmp.Dec[0] = decimal.Parse(shipmentResponse.ShipmentResults.ShipmentCharges.TotalCharges.MonetaryValue); } catch { }
            LgxType.ListRate.Total = tmp.Dec[0];
            tmp.Dec[0] = 0; try { tmp.Dec[0] = decimal.Parse(shipmentResponse.ShipmentResults.ShipmentCharges.BaseServiceCharge.MonetaryValue); } catch { }
            LgxType.ListRate.Base = tmp.Dec[0];
            if (shipmentResponse.ShipmentResults.ShipmentCharges.ItemizedChargesList != null)
            {
                foreach (var it in shipmentResponse.ShipmentResults.ShipmentCharges.ItemizedChargesList)
                {
                    var IT = this.LGX.GetChargeType(CarrierClass, it.Code);
                    // Itemized list charges are added under their translated LGX names, or under
                    // OTHER_<code>.
                    if (decimal.TryParse(it.MonetaryValue, out tmp.Dec[1])) LgxType.ListRate.Add(CarrierInfo.GetLgxChargeType(it.Code, $"OTHER_{it.Code}"), tmp.Dec[1]);
                }
            }

            // Finally, cycle through each package label and return the result as a document array
            log.LogDebug("Process package results...");
            LgxType.Packages = new List<LgxCommon.Package>();
            int pkgResultCount = 0;
            // Each package result gives one LGX package with its tracking number and one label
            // document, in reply order.
            foreach (var pkg in shipmentResponse.ShipmentResults.PackageResultList)
            {                
                pkgResultCount++;
                log.LogDebug($"Retrieving package {pkgResultCount}...");
                if (log.GetLevel() >= Logger.Level.TRACE) log.LogTrace($"Package {pkgResultCount}:\n{JsonConvert.SerializeObject(pkg)}");
                LgxType.Packages.Add(new LgxCommon.Package());
                // GraphicImage holds the label as base64. It is passed through untouched unless
                // the carrier returned GIF.
                tmp.Str[0] = pkg.ShippingLabel.GraphicImage;
                log.LogDebug($"ShippingLabel format: {pkg.ShippingLabel.ImageFormat.Code}");
                // GIF labels are redrawn: decoded, set to 200 dpi, turned 90 degrees and saved in
                // the format picked from labelType.
                if (pkg.ShippingLabel.ImageFormat.Code == ShipApi.LabelImageFormat.GIF)
                {
                    ImageFormat imgFormat = ImageFormat.Gif;
                    // The switch ignores case. PNG and BMP keep their own format, and every other
                    // type, PDF included, is first saved as GIF.
                    switch (labelType.ToUpper())
                    {
                        case "PNG": imgFormat = ImageFormat.Png; break;
                        case "BMP": imgFormat = ImageFormat.Bmp; break;
                        default: break;
                    }
                    // Both streams are disposed at the end of this block, after the PDF or byte
                    // array has been taken from ms2.
                    using (var msl = new MemoryStream(TalvaTo.Base64.Decode(tmp.Str[0])))
                    using (var ms2 = new MemoryStream())
                    {
                        var img = Image.FromStream(msl);
                        using (Bitmap btm = new Bitmap(img))
                        {
                            // SetResolution changes only the image's dpi metadata, not its pixels.
                            btm.SetResolution(200,200);
                            btm.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            // After the turn, an 800 by 1400 image is copied onto an 800 by 1200
                            // canvas. Drawing at 0,0 keeps the top 1200 rows and drops the bottom
                            // 200, while any other size is saved unchanged.
                            if (btm.Size == new Size(800, 1400))
                            {
                                // Remove blank space below label...
                                using (Bitmap btm2 = new Bitmap(800, 1200))
                                {
                                    btm2.SetResolution(btm.HorizontalResolution, btm.VerticalResolution);
                                    using (Graphics gr = Graphics.FromImage(btm2))
                                    {
                                        gr.DrawImage(btm, 0, 0);
                                        btm2.Save(ms2, imgFormat);
                                    }
                                }
                            }
                            else btm.Save(ms2, imgFormat);
                        }
                        // Only a label type of exactly PDF is converted. The saved image in ms2 is
                        // wrapped into a PDF, and the document type is PDF.
                        if (labelType == "PDF") { 
                            // PDFsharp reads no GIF stream, so the image is handed over decoded.
                            tmp.Str[0] = TalvaTo.Base64.Encode(TalvaTo.Pdf.PdfSharp.ImageToPdf(Image.FromStream(ms2)));
                            tmp.Str[1] = "PDF";
                        } else {
                            // Other types return the saved image bytes as base64, with
                            // ImageFormat's name, such as Png, as the document type.
                            tmp.Str[0] = TalvaTo.Base64.Encode(ms2.ToArray());
                            tmp.Str[1] = imgFormat.ToString();
                        }
                    }
                } else tmp.Str[1] = pkg.ShippingLabel.ImageFormat.Code.ToString() ?? "";
                // Writes to the package just added, whose index is Packages.Count() - 1.
                LgxType.Packages[LgxType.Packages.Count() - 1].TrackingNumber = pkg.TrackingNumber;
                LgxType.Packages[LgxType.Packages.Count() - 1].Documents.Add(new LgxCommon.Document(tmp.Str[0], tmp.Str[1]));
            }
            // Falls back to the sum of the package base charges when the shipment base is 0.
            if (LgxType.ListRate.Base == 0)
            {
                foreach (var p in LgxType.Packages) LgxType.ListRate.Base = LgxType.ListRate.Base.Value + p.ListRate.Base.Value;
            }
            
            XReturn.Add(LgxType.Xml);
            } catch(Exception e) { XReturn.Add(CreateXError(e.Message)); }

            log.LogInfo("UPS.Ship() end.");
            if (log.GetLevel() >= Logger.Level.DEBUG)
            {
                foreach (var xr in XReturn) log.LogDebug(xr.ToString());
            }
            return XReturn;
        }

        /// <summary>
        /// Cancels a shipment by its MASTER_TRACKING_NUMBER with a DELETE to the void endpoint,
        /// sending no body. On success the returned list is empty, and any failure adds one error
        /// element.
        /// </summary>
        public List<XElement> Void(XElement XRq)
        {
            log.LogInfo($"{CarrierClass}.Void() start...");
            log.LogDebug($"{XRq}");

            List<XElement> XReturn = new List<XElement>();
            ShipTransactionInfo STI = null;
            Token UpsToken = null;

            if (!TransactionInit(XRq, ref XReturn, ref STI, ref UpsToken)) return XReturn;

            try {

            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            log.LogInfo("Creating UPS Void Request...");

            log.LogInfo($"Generate {CarrierClass} api void request...");
            // The tracking number goes straight into the URL path. When the request has none, the
            // path ends in /cancel/.
            RestClientOptions Options = new RestClientOptions
                ($"{CarrierInfo.Settings.Servers[STI.ServerEnvironment].uri}/api/shipments/{CarrierInfo.Settings.Servers[STI.ServerEnvironment].settings["void-version"]}/void/cancel/{XmlLinq.ReadXPath(XRq, "//MASTER_TRACKING_NUMBER", "")}");
            Options.MaxTimeout = -1;
            if (LGX.Proxy != null) Options.Proxy = LGX.Proxy;
            RestClient client = new RestClient(Options);
            RestRequest request = new RestRequest();

            request.AddHeader("Authorization", $"Bearer {UpsToken.AccessToken}");

            if (log.GetLevel() >= Logger.Level.TRACE)
            {
                log.LogTrace($"Request:\n");
                foreach (var p in request.Parameters) log.LogTrace($"{p.Name}: {(p.Name == "Authorization" ? "***" : p.Value)}");
            }
            log.LogInfo($"Sending request to {CarrierClass}...");
                    RestResponse Response;
            // Transport failures are logged and rethrown with the same message for the outer
            // catch.
            try { Response = client.Execute(request, Method.Delete); }
            catch (Exception e) {
                log.LogError("Error sending request: " + e.Message);
                log.LogDebug($"{e}");
                throw new Exception(e.Message, e.InnerException);
            }

            if (log.GetLevel() >= Logger.Level.TRACE)
            {
                log.LogTrace($"Response headers:\n");
                foreach (HeaderParameter h in Response.Headers) log.LogTrace($"{h.Name}: {h.Value}");
            }
            log.LogDebug($"Response [{Response.StatusCode}]:\n{Response.Content}");

            // A 400 is turned into an error with the carrier's message. Any other non-success
            // status is turned into an error with the status name.
            if (Response.StatusCode == HttpStatusCode.BadRequest)
            {
                JObject joResponse = JObject.Parse(Response.Content);
                throw new Exception(joResponse["response"]["errors"][0]["message"].ToString());
            }
            // Unlike Rate and Ship, any 2xx status counts as success, and the body is parsed only
            // for a 400.
            if ((int)Response.StatusCode < 200 || (int)Response.StatusCode > 299)
            {
                throw new Exception(Response.StatusCode.ToString());
            }
            } catch (Exception e) { XReturn.Add(CreateXError(e.Message)); }

            // A successful void reaches here with an empty list.
            log.LogInfo("UPS.Void() end.");
            if (log.GetLevel() >= Logger.Level.DEBUG)
            {
                foreach (var xr in XReturn) log.LogDebug(xr.ToString());
            }
            return XReturn;
        }
    }
}
