/*
 * Connects the host's XML shipping requests to the UPS REST API for rating, shipping and voiding,
 * and maps UPS JSON responses back into LGXCommon shipment XML. Construction registers a UPS node
 * in the shared host config and loads the embedded services, packaging, charges and API-server
 * resources. It also loads shippers and carrier settings from an INI file, then builds and
 * refreshes one Token per distinct shipper TOKEN id. Rate, Ship and Void each call TransactionInit
 * first; it rejects work until Initialized is set, builds the transaction info and refreshes the
 * shipper's token, whose access token then goes into a Bearer header. Tokens are cached in memory
 * and written back to the INI, while intermediate values pass through a static TempVars shared by
 * every instance and call.
 */
using System;
using System.Linq;
using System.Net.Http;
using RestSharp;
using System.Net;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalvoVel;
using static CalvoVel.LGXCommon;
using System.Globalization;
using TalvaTo;

namespace LGX.Carriers
{
    /// <summary>
    /// Rate, Ship and Void return a list of XElement; exceptions raised inside their main try
    /// blocks become a CreateXError entry in that list instead of reaching the caller.
    /// </summary>
    public class UPS {
        /// <summary>
        /// Used as the config element name, the INI and log file names, and the carrier key passed
        /// to GetPackaging and GetChargeType, so changing it moves all of these at once.
        /// </summary>
        private const string CarrierID = "UPS";
        private const string CarrierName = "UPS";

        /// <summary>
        /// Holds the runtime type name, which builds the embedded resource names (for example
        /// "UPS.Resources.UPS-Services.xml") as well as log prefixes; a derived class would
        /// therefore look for resources under its own name.
        /// </summary>
        private string ClassName;

        /// <summary>
        /// One cached access/refresh token pair. ID matches a shipper's TOKEN element and selects
        /// the INI section: null or empty gives "TOKEN", "A1" gives "TOKEN:A1". IDs are compared
        /// with ==, so null and "" count as different tokens.
        /// </summary>
        public class Token {
            public System.DateTime RefreshTokenExpires;
            public System.DateTime AccessTokenExpires;

            public string ID = null;
            public string RefreshToken = null;
            public string AccessToken = null;

            /// <summary>
            /// Only ID is set; the tokens stay null and both expiry times stay DateTime.MinValue,
            /// so a fresh Token fails every validity check in RefreshToken.
            /// </summary>
            public Token (string ID = null) {
                this.ID = ID;
            }
        }

        private Logger log;
        private LgxInterface LGX;
        private ApiConfig UpsApiCfg;
        /// <summary>
        /// Path of the INI file that holds shippers, carrier settings and persisted tokens. The
        /// field is static, so the most recently initialized instance decides the path for all
        /// instances.
        /// </summary>
        private static string Ini;

        /// <summary>
        /// One entry per distinct shipper TOKEN id, located by FindIndex on ID; RefreshToken swaps
        /// in a new Token object at the same index rather than mutating the old one.
        /// </summary>
        List<Token> Tokens = new List<Token>();

        /// <summary>
        /// Static, so once any instance finishes Initialize, TransactionInit accepts requests on
        /// every instance.
        /// </summary>
        public static bool Initialized = false;

        private static readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Shared scratch slots (Str, Int, Dbl, Dec, Xml, DateTime, Obj) reused throughout; a slot
        /// holds its value only until the next statement writes it, for example Str[1] is rewritten
        /// many times within one package loop.
        /// </summary>
        private static TempVars tmp = new TempVars();

        public XElement XServices;
        
        public struct ChargeType {
            public string ID;
            public string Name;
            public bool ApplyFuel;
        }

        public struct PackageType {
            public string Code;
            public string Description;
            public List<string> IDs;
        }

        private static List<ChargeType> ChargeTypes;
        private static List<PackageType> PackageTypes;

        /// <summary>
        /// The ref parameter is forwarded to Initialize, which keeps the same LgxInterface object
        /// in the LGX field and adds the UPS config node to it.
        /// </summary>
        public UPS(ref LgxInterface LGXI) {
            Initialize(ref LGXI);
        }

        /// <summary>
        /// Steps run in a fixed order: carrier node and logger first (later steps write into both),
        /// then embedded resources, API settings, shippers from the INI, and finally tokens, which
        /// need the SHIPPERS list. Initialized becomes true only if every step completes.
        /// </summary>
        private void Initialize(ref LgxInterface LGXI) {
            this.ClassName = this.GetType().Name;

            //Load config
            this.LGX = LGXI;
            // A new UPS element is added on each call; the Element(CarrierID) lookups that follow
            // return the first such element under Config.
            this.LGX.Config.Add(new XElement(CarrierID));
            // Starts as "N" and is switched to "Y" only at the very end, so an exception anywhere
            // in between leaves the config marked uninitialized.
            this.LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
            // Example: LOG_DIR "C:\logs" gives a log file "C:\logs\MIRITIA-UPS.log".
            this.LGX.Config.Element(CarrierID).Add(new XElement("LOG", Path.Combine(XmlLinq.TryGetElementValue(this.LGX.Config.Element("GLOBAL"), "LOG_DIR"), $"MIRITIA-{CarrierID}.log")));
            // LOG_LEVEL defaults to "1" when absent and is converted with int.Parse, so a
            // non-numeric value throws here before anything else is loaded.
            this.log = new Logger(XmlLinq.TryGetElementValue(this.LGX.Config.Element(CarrierID), "LOG"), (Logger.Level)int.Parse(XmlLinq.TryGetElementValue(LGXI.Config.Element("GLOBAL"), "LOG_LEVEL", "1")), 20000000);
            this.log.LogInfo($"{this.ClassName}.Initialize(): Start.", true);

            Ini = Path.Combine(XmlLinq.TryGetElementValue(this.LGX.Config.Element("GLOBAL"), "SETTINGS_DIR"), $"{CarrierID}.ini");

            // Lists every embedded resource name at debug level, which lets a maintainer check the
            // names the case-insensitive lookups below must match.
            if(this.log.GetLevel() >= Logger.Level.DEBUG) {
                this.log.LogDebug($"Assembly resources:", true);
                foreach(string resourceName in System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames()) {
                    this.log.LogDebug(resourceName, false);
                }
            }

            this.log.LogDebug("Building service list...", true);
            // Each of the three XML resources is handed to LoadXmlResourceStream on the host; the
            // stream is disposed when the using block ends.
            using(Stream _stream = Resources.GetManifestResourceStream_CaseInsensitive(System.Reflection.Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.{ClassName}-Services.xml")) {
                LoadXmlResourceStream(ref this.LGX, _stream);
            }

            this.log.LogDebug("Building packaging list...", true);
            using(Stream _stream = Resources.GetManifestResourceStream_CaseInsensitive(System.Reflection.Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.{ClassName}-Packaging.xml")) {
                LoadXmlResourceStream(ref this.LGX, _stream);
            }

            this.log.LogDebug("Building charges list...", true);
            using(Stream _stream = Resources.GetManifestResourceStream_CaseInsensitive(System.Reflection.Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.{ClassName}-Charges.xml")) {
                LoadXmlResourceStream(ref this.LGX, _stream);
            }

            this.log.LogDebug("Load API configs...", true);
            // The JSON becomes an ApiConfig whose servers are keyed by ServerEnvironment; each
            // server has a uri and a settings dictionary, from which Ship and Void read
            // "ship-version" and "void-version".
            using(Stream _stream = Resources.GetManifestResourceStream_CaseInsensitive(System.Reflection.Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.{ClassName}-settings.json")) {
                string resourceText = null;
                using(StreamReader reader = new StreamReader(_stream, System.Text.Encoding.UTF8)) {
                    resourceText = reader.ReadToEnd();
                }
                UpsApiCfg = JsonConvert.DeserializeObject<ApiConfig>(resourceText);
                resourceText = UpsApiCfg.servers[ServerEnvironment.SANDBOX].uri;
                resourceText = UpsApiCfg.servers[ServerEnvironment.PRODUCTION].uri;

            }

            // The loaded shipper element is attached under the UPS node; the token loop below
            // reads SHIPPERS/SHIPPER from there, so this must run first.
            tmp.Xml[0] = this.LGX.LoadShippers(Ini);
            this.LGX.Config.Element(CarrierID).Add(tmp.Xml[0]);

            ((object[])tmp.Obj)[0] = this.LGX.LoadCarrierSettings(Ini);
            // Carrier settings are attached only when the loader returns something; a missing
            // section adds nothing.
            if(((object[])tmp.Obj)[0] != null) this.LGX.Config.Element(CarrierID).Add(((object[])tmp.Obj)[0]);

            XElement XTokens = new XElement("TOKENS");
            // Shippers that share a TOKEN value share one Token entry; the Where/Count check skips
            // an id that is already in the list.
            foreach(XElement XShipper in this.LGX.Config.Element(CarrierID).Element("SHIPPERS").Elements("SHIPPER")) {
                string sTokenId = XmlLinq.TryGetElementValue(XShipper, "TOKEN");
                if(Tokens.Where((x) => x.ID == sTokenId).Count() == 0) {
                    Token t = new Token(sTokenId);
                    t.AccessToken = TalvaTo.Ini.ReadAndInit(Ini, $"TOKEN{(string.IsNullOrEmpty(sTokenId) ? "" : ":" + sTokenId)}", "AccessToken", null, 32768);
                    tmp.DateTime[0] = DateTime.MinValue;
                    // Reads the persisted expiry as UTC in the form yyyy-MM-ddTHH:mm:ssK.
                    // TryParseExact sets the out value to DateTime.MinValue on failure, so an
                    // unreadable value marks the token as expired.
                    DateTime.TryParseExact(
                        TalvaTo.Ini.ReadAndInit(Ini, $"TOKEN{(string.IsNullOrEmpty(sTokenId) ? "" : ":" + sTokenId)}", "AccessTokenExpires", DateTime.MinValue.ToString("yyyy-MM-ddTHH:mm:ssK"), 255),
                        "yyyy-MM-ddTHH:mm:ssK",
                        new CultureInfo("en-US"),
                        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                        out tmp.DateTime[0]
                    );
                    t.AccessTokenExpires = tmp.DateTime[0];
                    log.LogDebug($"Token {sTokenId} expires: {t.AccessTokenExpires} ({t.AccessTokenExpires.Kind})", true);

                    // The token must be in the list before RefreshToken runs, because RefreshToken
                    // finds it by FindIndex; otherwise that index would be -1 and the indexer
                    // would throw.
                    Tokens.Add(t);
                    // Any error from the refresh is ignored, so one shipper's failed token does
                    // not stop the remaining shippers or initialization.
                    try { RefreshToken(sTokenId); } catch { }
                    this.log.LogDebug($"{XShipper.Element("ID").Value} token expires: {t.AccessTokenExpires}", true);
                }
            }

            this.log.LogInfo($"{this.ClassName}.Initialize(): End.", true);
            this.log.LogDebug($"{this.LGX.Config.Element(CarrierID)}", false);

            // Set only after every shipper has been processed; TransactionInit checks this flag
            // before any request is built.
            Initialized = true;
            XmlLinq.SetOrAddElementValue(this.LGX.Config.Element(CarrierID), "INITIALIZED", "Y");
        }

        /// <summary>
        /// Keeps the Tokens entry for TokenID usable in three stages: return if the in-memory token
        /// has more than 30 minutes left; otherwise reload from the INI section; otherwise request
        /// a new token from the host service and persist it. If every stage fails the entry is left
        /// unchanged. An entry with this ID must already exist, since index -1 makes the first
        /// indexer throw.
        /// </summary>
        public void RefreshToken(string TokenID = null) {
            log.LogInfo($"RefreshToken({TokenID}) started...", true);

            int iIndex = Tokens.FindIndex(x => x.ID == TokenID);
            log.LogDebug($"AccessToken expiration: {Tokens[iIndex].AccessTokenExpires}", true);

            // Example: a token expiring at 12:00 UTC is kept when checked at 11:20 UTC (11:50 is
            // earlier), but refreshed when checked at 11:45 UTC (12:15 is later).
            if(!string.IsNullOrEmpty(Tokens[iIndex].AccessToken) && Tokens[iIndex].AccessTokenExpires > DateTime.Now.ToUniversalTime().AddMinutes(30)) {
                log.LogDebug($"Existing AccessToken is valid, exit RefreshToken().", true);
                return;  //Token valid for 30 min
            } else {
                log.LogInfo($"New AccessToken required. ", true);
                Token t = new Token(TokenID);
                string sTokenTag = $"TOKEN{(string.IsNullOrEmpty(TokenID) ? "" : ":" + TokenID)}";
                t.AccessToken = TalvaTo.Ini.ReadAndInit(Ini, sTokenTag, "AccessToken", "", 16384);

                // Parses yyyy-MM-dd HH:mm:ss with no time-zone style; a stored value that does not
                // match leaves DateTime.MinValue, so the INI token is not reused.
                tmp.DateTime[0] = DateTime.MinValue;
                DateTime.TryParseExact(
                    TalvaTo.Ini.ReadAndInit(Ini, sTokenTag, "AccessTokenExpires", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"), 255),
                    "yyyy-MM-dd HH:mm:ss",
                    new CultureInfo("en-US"),
                    DateTimeStyles.None,
                    out tmp.DateTime[0]
                );
                t.AccessTokenExpires = tmp.DateTime[0];

                // Compares against local time plus 30 minutes; when the token passes, it replaces
                // the list entry and no network call is made.
                if(!string.IsNullOrEmpty(t.AccessToken) && t.AccessTokenExpires > DateTime.Now.AddMinutes(30)) {
                    log.LogInfo($"New AccessToken loaded from \"{Ini}\"->[{sTokenTag}].", true);
                    Tokens[iIndex] = t;
                    return;
                } else {
                    try {
                        // The license comes from GLOBAL/LICENSE in the host config; tokenid is
                        // appended for any non-null id, so an empty id still adds "&tokenid=".
                        string sURI = $"?action=gettoken&carrier=upsApi&license={XmlLinq.ReadXPath(this.LGX.Config, "/GLOBAL/LICENSE", "")}";
                        if(TokenID != null) sURI += $"&tokenid={TokenID}";
                        log.LogDebug($"Request new token: {sURI}", true);
                        string response = this.LGX.LgxGet(sURI, 30);
                        log.LogDebug($"Token response received ({response?.Length ?? 0} chars).", true);
                        log.LogDebug($"Token response received ({response?.Length ?? 0} chars).", true);
                        // A response with an "error" field is turned into an exception, which the
                        // catch below logs, leaving the existing entry in place.
                        JObject joToken = JObject.Parse(response);
                        if(joToken["error"] != null) throw new Exception(joToken["error"].ToString());
                        // A missing access_token or refresh_token makes ToString fail on null;
                        // that exception is caught below in the same way.
                        t = new Token(TokenID) {
                            AccessToken = joToken["access_token"].ToString(),
                            RefreshToken = joToken["refresh_token"].ToString(),
                        };

                        // A missing or unconvertible access_expires_date is ignored, leaving
                        // MinValue, which then fails the 30-minute check and stops the token from
                        // being stored.
                        try {
                            t.AccessTokenExpires = (DateTime)joToken["access_expires_date"];
                        } catch(Exception) { }
                        tmp.DateTime[2] = DateTime.MinValue;
                        // The refresh expiry is parsed as UTC; on failure it stays MinValue. It is
                        // only persisted, never checked.
                        DateTime.TryParseExact(
                            joToken["refresh_expires_date"].ToString(),
                            "yyyy-MM-ddTHH:mm:ssK",
                            new CultureInfo("en-US"),
                            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                            out tmp.DateTime[2]
                        );
                        t.RefreshTokenExpires = tmp.DateTime[2];
                        tmp.DateTime[3] = DateTime.Now.ToUniversalTime();
                        // The new token is accepted only with more than 30 minutes left in UTC;
                        // otherwise it is logged and dropped, and the caller keeps whatever token
                        // was already in the list.
                        if(!string.IsNullOrEmpty(t.AccessToken)&& t.AccessTokenExpires > tmp.DateTime[3].AddMinutes(30)) {
                            log.LogInfo($"New AccessToken received.", true);
                            // All four values are written so the next Initialize or RefreshToken
                            // can load this token without a network request; the expiry is written
                            // in UTC with the K suffix.
                            TalvaTo.Ini.Write(Ini, sTokenTag, "AccessToken", t.AccessToken);
                            TalvaTo.Ini.Write(Ini, sTokenTag, "AccessTokenExpires", t.AccessTokenExpires.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK"));
                            TalvaTo.Ini.Write(Ini, sTokenTag, "RefreshToken", t.RefreshToken);
                            TalvaTo.Ini.Write(Ini, sTokenTag, "RefreshTokenExpires", t.RefreshTokenExpires.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK"));
                            Tokens[iIndex] = t;

                            return;
                        } else log.LogDebug($"Received AccessToken not usable, expires {t.AccessTokenExpires}.", true);
                    } catch (Exception X) {
                        log.LogError(X.Message, true);
                        log.LogDebug(X.ToString(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Shared setup for Rate, Ship and Void. It returns false with an ERROR element in XReturn
        /// when the carrier is not initialized or the host cannot build the transaction info. On
        /// success STI holds the parsed request and UpsAccessToken holds the shipper's current
        /// Token.
        /// </summary>
        private bool TransactionInit(XElement XRequest, ref List<XElement> XReturn, ref ShipTransactionInfo STI, ref Token UpsAccessToken)
        {
            if(!Initialized) {
                XReturn.Add(new XElement("ERROR", $"{CarrierID} not initialized."));
                return false;
            }

            try {
                this.log.LogDebug("Initialize transaction info...", true);
                STI = this.LGX.InitializeTransactionInfo(XRequest);
                this.log.LogDebug("Transaction info initialized...", true);
            } catch (Exception X) {
                log.LogError(X.Message, true);
                log.LogDebug($"{X}", false);
                XReturn.Add(new XElement("ERROR", new XElement("MESSAGE", X.Message)));
                return false;
            }

            //Retrieve current UPS access token
            tmp.Str[2] = STI.Shipper.GetElement("TOKEN");
            int iToken = Tokens.FindIndex(x => x.ID == tmp.Str[2]);
            log.LogDebug($"AccessToken[{iToken}]: {(string.IsNullOrEmpty(Tokens[iToken].AccessToken) ? "missing" : "present")}.", true);
            RefreshToken(STI.Shipper.GetElement("TOKEN"));
            log.LogDebug($"AccessToken[{iToken}]: {(string.IsNullOrEmpty(Tokens[iToken].AccessToken) ? "missing" : "present")}.", true);
            log.LogDebug($"AccessToken[{iToken}] expires: {Tokens[iToken].AccessTokenExpires}.", true);
            // Read after RefreshToken because a refresh replaces the list entry with a new object;
            // taking it earlier would keep the old token.
            UpsAccessToken = Tokens[iToken];

            return true;
        }

        /// <summary>
        /// Builds a UPS RateRequest from XRq, posts it to the rating endpoint, and maps the single
        /// RatedShipment into an LGXCommon.Shipment with list and actual charges plus per-package
        /// results. Returns that shipment's XML, or ERROR elements.
        /// </summary>
        public List<XElement> Rate(XElement XRq)
        {
            log.LogInfo($"{ClassName}.Rate() start...", true);
            log.LogDebug(XRq.ToString(), false);
            List<XElement> Result = new List<XElement> { };
            ShipTransactionInfo STI = null;
            Token UpsAccessToken = null;
            if(!TransactionInit(XRq, ref Result, ref STI, ref UpsAccessToken)) return Result;

            try {
                // These ServicePointManager settings apply process-wide, not just to this request.
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                log.LogInfo("Creating UPS Rate Request...", true);
                UPSAPI.Model.Rating.RateRequest RateRequest = new UPSAPI.Model.Rating.RateRequest();
                RateRequest.Request = new UPSAPI.Model.Rating.Request();
                RateRequest.Request.RequestOption = "informationShoptimeintransit";    //uPS 'shop' and 'rate' are essentially the same, request option applies to rate
                RateRequest.Request.SubVersion = "2205";

                RateRequest.Shipment = new UPSAPI.Model.Rating.Shipment();
                RateRequest.Shipment.PaymentDetails = new UPSAPI.Model.Rating.ShipmentPaymentDetails();
                RateRequest.Shipment.PaymentDetails.ShipmentCharge = new List<UPSAPI.Model.Rating.PaymentDetailsShipmentCharge>();
                RateRequest.Shipment.PaymentDetails.ShipmentCharge.Add(new UPSAPI.Model.Rating.PaymentDetailsShipmentCharge());
                // Rating always bills the shipper's ACCOUNT with charge type "01"; the TERMS logic
                // used in Ship is not applied here.
                RateRequest.Shipment.PaymentDetails.ShipmentCharge.Last().Type = "01";
                RateRequest.Shipment.PaymentDetails.ShipmentCharge.Last().BillShipper = new UPSAPI.Model.Rating.ShipmentChargeBillShipper();
                RateRequest.Shipment.PaymentDetails.ShipmentCharge.Last().BillShipper.AccountNumber = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ACCOUNT", "");
                log.LogDebug("Setting shipper info...", true);
                RateRequest.Shipment.Shipper = new UPSAPI.Model.Rating.Shipper();
                RateRequest.Shipment.Shipper.ShipperNumber = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ACCOUNT", "");
                RateRequest.Shipment.Shipper.Name = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "COMPANY", "").Truncate(35);
                RateRequest.Shipment.Shipper.AttentionName = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "CONTACT", "").Truncate(35);
                RateRequest.Shipment.Shipper.Address = new UPSAPI.Model.Rating.ShipperAddress();
                RateRequest.Shipment.Shipper.Address.AddressLine = new List<string>();
                // Shipper address lines come from ADDRESS, ADDRESS1 through ADDRESS4 in that
                // order; absent elements are skipped and each line is cut to 35 characters, so up
                // to five lines are sent.
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS", null);
                if(tmp.Str[1] != null) RateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS1", null);
                if(tmp.Str[1] != null) RateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS2", null);
                if(tmp.Str[1] != null) RateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS3", null);
                if(tmp.Str[1] != null) RateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS4", null);
                if(tmp.Str[1] != null) RateRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                RateRequest.Shipment.Shipper.Address.City = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "CITY", "").Truncate(30);
                RateRequest.Shipment.Shipper.Address.StateProvinceCode = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "STATE", "").Truncate(5);
                RateRequest.Shipment.Shipper.Address.PostalCode = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ZIP", "").Truncate(9);
                RateRequest.Shipment.Shipper.Address.CountryCode = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "COUNTRY", "");

                log.LogDebug("Setting ship-to info...", true);
                RateRequest.Shipment.ShipTo = new UPSAPI.Model.Rating.ShipTo();
                RateRequest.Shipment.ShipTo.Name = STI.Consignee.Company.Truncate(35);
                RateRequest.Shipment.ShipTo.AttentionName = STI.Consignee.Contact.Truncate(35);
                RateRequest.Shipment.ShipTo.Address = new UPSAPI.Model.Rating.ShipToAddress();
                RateRequest.Shipment.ShipTo.Address.AddressLine = new List<string>();
                // Empty consignee lines are skipped; these lines are cut to 35 characters further
                // down, after the ship-from lines are built.
                for(int i = 0; i < STI.Consignee.Address.Length; i++) if(!string.IsNullOrEmpty(STI.Consignee.Address[i])) RateRequest.Shipment.ShipTo.Address.AddressLine.Add(STI.Consignee.Address[i]);
                RateRequest.Shipment.ShipTo.Address.City = STI.Consignee.City.Truncate(30);
                RateRequest.Shipment.ShipTo.Address.StateProvinceCode = STI.Consignee.State.Truncate(55);
                RateRequest.Shipment.ShipTo.Address.PostalCode = STI.Consignee.Zip.Truncate(9);
                RateRequest.Shipment.ShipTo.Address.CountryCode = STI.Consignee.Country;
                RateRequest.Shipment.ShipTo.Address.SetResidential(STI.Consignee.Residential);
                // Canadian postal codes lose their spaces, e.g. "K1A 0B1" becomes "K1A0B1"; this
                // runs after the 9-character cut.
                if(RateRequest.Shipment.ShipTo.Address.CountryCode == "CA") RateRequest.Shipment.ShipTo.Address.PostalCode = RateRequest.Shipment.ShipTo.Address.PostalCode.Replace(" ", "");
                // A US consignee whose state is exactly "PR" (case-sensitive) is sent with country
                // code "PR"; the US test itself ignores case.
                if(STI.Consignee.Country.Equals("US", StringComparison.OrdinalIgnoreCase))  if(STI.Consignee.State.Equals("PR")) RateRequest.Shipment.ShipTo.Address.CountryCode = STI.Consignee.State;

                log.LogDebug("Setting ship-from info...", true);
                RateRequest.Shipment.ShipFrom = new UPSAPI.Model.Rating.ShipFrom();
                RateRequest.Shipment.ShipFrom.Name = STI.Origin.Company.Truncate(35);
                RateRequest.Shipment.ShipFrom.AttentionName = STI.Origin.Contact.Truncate(35);
                RateRequest.Shipment.ShipFrom.Address = new UPSAPI.Model.Rating.ShipFromAddress();
                // Only non-empty origin lines are kept; the loop below then cuts each one to 35
                // characters.
                RateRequest.Shipment.ShipFrom.Address.AddressLine = STI.Origin.Address.Where(X => !string.IsNullOrEmpty(X)).ToList<string>();
                RateRequest.Shipment.ShipFrom.Address.City = STI.Origin.City.Truncate(30);
                RateRequest.Shipment.ShipFrom.Address.StateProvinceCode = STI.Origin.State.Truncate(5);
                RateRequest.Shipment.ShipFrom.Address.PostalCode = STI.Origin.Zip.Truncate(9);
                RateRequest.Shipment.ShipFrom.Address.CountryCode = STI.Origin.Country;
                if(RateRequest.Shipment.ShipFrom.Address.CountryCode == "CA") RateRequest.Shipment.ShipFrom.Address.PostalCode = RateRequest.Shipment.ShipFrom.Address.PostalCode.Replace(" ", "");
                for(int i = 0; i < RateRequest.Shipment.ShipFrom.Address.AddressLine.Count(); i++) RateRequest.Shipment.ShipFrom.Address.AddressLine[i] = RateRequest.Shipment.ShipFrom.Address.AddressLine[i].Truncate(35);
                for(int i = 0; i < RateRequest.Shipment.ShipTo.Address.AddressLine.Count(); i++) RateRequest.Shipment.ShipTo.Address.AddressLine[i] = RateRequest.Shipment.ShipTo.Address.AddressLine[i].Truncate(35);

                RateRequest.Shipment.Service = new UPSAPI.Model.Rating.Service();
                RateRequest.Shipment.Service.Code = STI.Service.CarrierServiceID;

                RateRequest.Shipment.ShipmentServiceOptions = new UPSAPI.Model.Rating.ShipmentServiceOptions();

                try {
                    // Shipment-level delivery confirmation is used only when the shipment crosses
                    // countries or starts outside US/CA: DCISType "1" when CheckSpecialServiceFlag
                    // matches REQUIRED, YES or Y, and "2" for ADULT. The opposite case is handled
                    // per package further down, so only one level is set. Errors here are ignored.
                    if(STI.Origin.Country != STI.Consignee.Country || !"US;CA".Split(';').Contains(STI.Origin.Country)) {
                        tmp.Str[1] = XmlLinq.ReadXPath(XRq, $"//COMMON//SIGNATURE_OPTION", "NO");
                        tmp.Str[2] = null;
                             if(LGXCommon.CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), "REQUIRED", "YES", "Y")) tmp.Str[2] = "1";
                        else if(tmp.Str[1].ToUpper().Equals("ADULT")) tmp.Str[2] = "2";
                        if(tmp.Str[2] != null) {
                            RateRequest.Shipment.ShipmentServiceOptions.DeliveryConfirmation = new UPSAPI.Model.Rating.DeliveryConfirmation();
                            RateRequest.Shipment.ShipmentServiceOptions.DeliveryConfirmation.DCISType = tmp.Str[2];
                        }
                    }
                } catch { }

                // The indicators are set to an empty string: presence marks the option, and
                // leaving the property unset leaves it off. Values are matched against YesValues
                // ignoring case.
                if(LGXCommon.YesValues.Contains(XmlLinq.ReadXPath(XRq, $"//COMMON/SATURDAY_DELIVERY", "NO"), StringComparer.CurrentCultureIgnoreCase)) RateRequest.Shipment.ShipmentServiceOptions.SaturdayDeliveryIndicator = "";
                if(LGXCommon.YesValues.Contains(XmlLinq.ReadXPath(XRq, $"//COMMON/SATURDAY_PICKUP", "NO"), StringComparer.CurrentCultureIgnoreCase)) RateRequest.Shipment.ShipmentServiceOptions.SaturdayPickupIndicator = "";

                log.LogDebug("Setting packages info...", true);
                List<UPSAPI.Model.Rating.Package> _P = new List<UPSAPI.Model.Rating.Package>();
                List<XElement> XPackages = XRq.XPathSelectElements("//PACKAGE").ToList();
                // When the service's MULTIPIECE flag is off, only the package at position
                // CURRENT_PACKAGE (1-based, default 1) is kept, with QUANTITY counted. Example:
                // quantities 2 and 3 with CURRENT_PACKAGE 4: the total reaches 2 (<4, dropped),
                // then 5 (kept, QUANTITY rewritten to 1), and later packages are dropped. A
                // non-numeric CURRENT_PACKAGE makes TryParse yield 0, which drops every package.
                if(!LGXCommon.CheckFlag(XmlLinq.GetElementValueOrDefault(STI.Service.Xml, "MULTIPIECE", "Y"))) {
                    int _iCurrentP = 1;
                    XElement XCurrent = XRq.Descendants("CURRENT_PACKAGE").FirstOrDefault();
                    if(XCurrent != null) int.TryParse(XCurrent.Value, out _iCurrentP);
                    tmp.Int[2] = 0;
                    for(int i = 0; i < XPackages.Count; i++) {
                        if(tmp.Int[2] < _iCurrentP) {
                            // int.Parse throws on a non-numeric QUANTITY; the outer catch turns
                            // that into an ERROR result.
                            tmp.Int[2] += int.Parse(XmlLinq.GetElementValueOrDefault(XPackages[i], "QUANTITY", "1"));
                            if(tmp.Int[2] < _iCurrentP) XPackages[i] = null;
                            else XmlLinq.SetOrAddElementValue(XPackages[i], "QUANTITY", "1");
                        } else {
                            XPackages[i] = null;
                        }
                    }
                    // Removal runs from the end so earlier indexes remain valid while items are
                    // taken out.
                    for(int i = XPackages.Count-1; i >= 0; i--) {
                        if(XPackages[i] == null) {
                            log.LogInfo($"MPS not supported: remove PACKAGE[{i}]..", true);
                            XPackages.RemoveAt(i);
                        }
                    }
                }

                // iPackage counts physical packages, including QUANTITY repeats; iPSet counts
                // PACKAGE elements. Both are only used in log text.
                int iPackage = 0;
                int iPSet = 0;
                foreach(XElement XPackage in XPackages) {
                    iPackage++;
                    iPSet++;
                    log.LogDebug($"PACKAGE[{iPackage}-{iPSet}]:\n{XPackage}", true);
                    UPSAPI.Model.Rating.Package ppackage = new UPSAPI.Model.Rating.Package();
                    log.LogDebug($"Creating package {iPackage}...", true);
                    ppackage.PackagingType = new UPSAPI.Model.Rating.PackagePackagingType();
                    // The PACKAGING name (default BOX) is looked up in the carrier packaging
                    // table; without a PACKAGE_TYPE_ID the code "02" is sent.
                    ppackage.PackagingType.Code = XmlLinq.GetElementValueOrDefault(LGX.GetPackaging(CarrierID, XmlLinq.GetElementValueOrDefault(XPackage, "PACKAGING", "BOX"), true).Element("CARRIER_ELEMENTS"), "PACKAGE_TYPE_ID", "02");
                    ppackage.PackageWeight = new UPSAPI.Model.Rating.PackagePackageWeight();
                    ppackage.PackageWeight.UnitOfMeasurement = new UPSAPI.Model.Rating.PackageWeightUnitOfMeasurement();
                    // Service "92" sends ounces. Example: WEIGHT 0.5 lb gives 8 oz, sent as "8";
                    // 0.999 lb gives 15.984 oz, which ceils to 16 but is capped at 15.9; exactly 1
                    // lb gives 16 and is sent as "16". A non-numeric weight becomes 0.
                    if(RateRequest.Shipment.Service.Code == "92") {
                        ppackage.PackageWeight.UnitOfMeasurement.Code = "OZS";
                        tmp.Dbl[0] = 0;
                        double.TryParse(XmlLinq.GetElementValueOrDefault(XPackage, "WEIGHT", "0"), out tmp.Dbl[0]);
                        tmp.Dbl[0] *= 16;
                        tmp.Dbl[1] = Math.Ceiling(tmp.Dbl[0]);
                        if(tmp.Dbl[1] == 16 && tmp.Dbl[0] <= 15.99) tmp.Dbl[1] = 15.9;
                        ppackage.PackageWeight.Weight = tmp.Dbl[1].ToString("0.#");
                    } else {
                        // Every other service sends the WEIGHT text unchanged, in pounds.
                        ppackage.PackageWeight.Weight = XmlLinq.GetElementValueOrDefault(XPackage, "WEIGHT", "0");
                        ppackage.PackageWeight.UnitOfMeasurement.Code = "LBS";
                    }

                    // DIMENSION is preferred over DIMENSIONS. Dimensions are sent, in inches, only
                    // when length, width and height can all be read; otherwise the package has no
                    // Dimensions object.
                    tmp.Str[0] = XmlLinq.GetElementValueOrDefault(XPackage, "DIMENSION", XmlLinq.GetElementValueOrDefault(XPackage, "DIMENSIONS", "")).ToUpper();
                    if(Dimensions.TryGetLength(tmp.Str[0], out tmp.Str[1]) && Dimensions.TryGetWidth(tmp.Str[0], out tmp.Str[2]) && Dimensions.TryGetHeight(tmp.Str[0], out tmp.Str[3])) {
                        log.LogDebug("Parse dimensions...", true);
                        ppackage.Dimensions = new UPSAPI.Model.Rating.PackageDimensions();
                        ppackage.Dimensions.Length = tmp.Str[1];
                        ppackage.Dimensions.Width = tmp.Str[2];
                        ppackage.Dimensions.Height = tmp.Str[3];
                        ppackage.Dimensions.UnitOfMeasurement = new UPSAPI.Model.Rating.DimensionsUnitOfMeasurement();
                        ppackage.Dimensions.UnitOfMeasurement.Code = "IN";
                    }
                    ppackage.PackageServiceOptions = new UPSAPI.Model.Rating.PackagePackageServiceOptions();
                    tmp.Str[1] = RateRequest.Shipment.ShipFrom.Address.CountryCode;
                    tmp.Str[2] = RateRequest.Shipment.ShipTo.Address.CountryCode;
                    try {
                        // Package-level confirmation is used only for US-to-US or CA-to-CA:
                        // DCISType "2" for exactly REQUIRED and "3" for ADULT; YES or Y do not
                        // trigger it at this level.
                        if(STI.Origin.Country == STI.Consignee.Country && "US;CA".Split(';').Contains(STI.Origin.Country)) {
                            tmp.Str[1] = XmlLinq.ReadXPath(XRq, $"//COMMON//SIGNATURE_OPTION", "NO");
                            tmp.Str[2] = null;
                                 if(tmp.Str[1].ToUpper().Equals("REQUIRED")) tmp.Str[2] = "2";
                            else if(tmp.Str[1].ToUpper().Equals("ADULT")) tmp.Str[2] = "3";
                            if(tmp.Str[2] != null) {
                                ppackage.PackageServiceOptions.DeliveryConfirmation = new UPSAPI.Model.Rating.PackageServiceOptionsDeliveryConfirmation();
                                ppackage.PackageServiceOptions.DeliveryConfirmation.DCISType = tmp.Str[2];
                            }
                        }
                    } catch (Exception X){
                        log.LogError(X.Message, true);
                        log.LogDebug($"{X}", false);
                    }

                    // The package COD value overrides COMMON/COD. Any value not in NoValues turns
                    // COD on: funds code "8" for the three certified-funds values and "0" for
                    // anything else, such as YES. The amount comes from COD_AMOUNT, then VALUE,
                    // then "0", always in USD.
                    tmp.Str[1] = XmlLinq.GetElementValueOrDefault(XPackage, "COD", XmlLinq.ReadXPath(XRq, "//COMMON/COD", "NO")).ToUpper();
                    if(!LGXCommon.NoValues.Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase)) {
                        switch(tmp.Str[1]) {
                            case ("GUARANTEED_FUNDS"):
                            case ("MONEY_ORDER"):
                            case ("CASHIERS_CHECK"):
                                tmp.Str[2] = "8";
                                break;
                            default:
                                tmp.Str[2] = "0";
                                break;
                        }
                        ppackage.PackageServiceOptions.COD = new UPSAPI.Model.Rating.PackageServiceOptionsCOD();
                        ppackage.PackageServiceOptions.COD.CODFundsCode = tmp.Str[2];
                        ppackage.PackageServiceOptions.COD.CODAmount = new UPSAPI.Model.Rating.CODCODAmount();
                        ppackage.PackageServiceOptions.COD.CODAmount.CurrencyCode = "USD";
                        ppackage.PackageServiceOptions.COD.CODAmount.MonetaryValue = XmlLinq.GetElementValueOrDefault(XPackage, "COD_AMOUNT", XmlLinq.GetElementValueOrDefault(XPackage, "VALUE", "0"));
                    }

                    // COMMON/INSURED takes precedence; the package INSURED value is only the
                    // fallback when COMMON has none. The declared value uses INSURED_AMOUNT, then
                    // VALUE, in USD.
                    if(LGXCommon.YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/INSURED", XmlLinq.GetElementValueOrDefault(XPackage, "INSURED", "NO")), StringComparer.OrdinalIgnoreCase)) {
                        ppackage.PackageServiceOptions.DeclaredValue = new UPSAPI.Model.Rating.PackageServiceOptionsDeclaredValue();
                        ppackage.PackageServiceOptions.DeclaredValue.CurrencyCode = "USD";
                        ppackage.PackageServiceOptions.DeclaredValue.MonetaryValue = XmlLinq.GetElementValueOrDefault(XPackage, "INSURED_AMOUNT", XmlLinq.GetElementValueOrDefault(XPackage, "VALUE", "0"));
                    }

                    tmp.Str[1] = XmlLinq.GetElementValueOrDefault(XPackage, "ADDITIONAL_HANDLING", "N").ToUpper();
                    log.LogDebug($"ADDITIONAL_HANDLING: {tmp.Str[1]}", true);
                    // An empty AdditionalHandlingIndicator marks the option, as with the Saturday
                    // flags.
                    if(LGXCommon.YesValues.Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase)) ppackage.AdditionalHandlingIndicator = "";

                    if(this.log.GetLevel() >= Logger.Level.DEBUG) {
                        try {
                            log.LogDebug($"Package {iPackage}-{iPSet}:\n{XML.GetXmlFromObject(ppackage)}", true);
                        } catch { }
                    }

                    // QUANTITY repeats the same package object that many times in the list, so
                    // every copy shares one instance. QUANTITY 0 or less adds no package; a value
                    // that cannot be parsed gives 1 copy.
                    tmp.Int[1] = 1;
                    tmp.Int[1] = XmlLinq.GetElementValueOrDefault(XPackage, "QUANTITY", 1);
                    for(int i = 0; i < tmp.Int[1]; i++) {
                        if(i > 0) iPackage++;
                        log.LogDebug($"Add package {iPackage}-{iPSet} ({i+1}/{tmp.Int[1]} of group)...", true);
                        _P.Add(ppackage);
                    }
                }

                // An empty package list leaves Package unset instead of sending an empty array.
                if(_P.Count > 0) RateRequest.Shipment.Package = _P;

                // Negotiated rates are requested unless the shipper's LISTRATE flag (default "N")
                // is on.
                if(!LGXCommon.CheckFlag(STI.Shipper.GetElement("LISTRATE","N"))) {
                    RateRequest.Shipment.ShipmentRatingOptions = new UPSAPI.Model.Rating.ShipmentRatingOptions();
                    RateRequest.Shipment.ShipmentRatingOptions.NegotiatedRatesIndicator = "";
                }
                // The response's BillableWeightCalculationMethod is stored below as RATE_METHOD.
                RateRequest.Shipment.RatingMethodRequestedIndicator = "";
                RateRequest.Shipment.DeliveryTimeInformation = new UPSAPI.Model.Rating.DeliveryTimeInformation();
                RateRequest.Shipment.DeliveryTimeInformation.PackageBillType = "03";

                UPSAPI.Model.Rating.RATERequestWrapper request = new UPSAPI.Model.Rating.RATERequestWrapper(RateRequest);
                if(this.log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug($"Rate request:\n{JsonConvert.SerializeObject(request)}", true);

                log.LogInfo($"Generate {ClassName} api rate request...", true);
                // The rating path is fixed at v2205 here, while Ship and Void take their API
                // versions from the server settings.
                RestClientOptions RCO = new RestClientOptions($"{UpsApiCfg.servers[STI.ServerEnvironment].uri}/api/rating/{"v2205"}/{"Rate"}");
                RCO.MaxTimeout = -1;
                if(this.LGX.Proxy != null) RCO.Proxy = this.LGX.Proxy;
                RestClient client = new RestClient(RCO);
                RestRequest req = new RestRequest();
                req.AddHeader("Authorization", $"Bearer {UpsAccessToken.AccessToken}");
                req.AddJsonBody(JsonConvert.SerializeObject(request));
                if(this.log.GetLevel() >= Logger.Level.TRACE) {
                    log.LogTrace($"Request:\n", true);
                    // The bearer token is masked in trace output; every other request parameter is
                    // logged as is.
                    foreach(Parameter p in req.Parameters) log.LogTrace($"{p.Name}: {(p.Name == "Authorization" ? "***" : p.Value)}", true);
                }

                log.LogInfo($"Sending request to {ClassName}...", true);
                // PostAsync is awaited synchronously; unlike Ship, no HTTP status check follows
                // before the body is parsed.
                RestResponse response = client.PostAsync(req).GetAwaiter().GetResult();

                if(this.log.GetLevel() >= Logger.Level.TRACE) {
                    log.LogTrace($"Response headers:\n", true);
                    foreach(HeaderParameter p in response.Headers) log.LogTrace($"{p.Name}: {p.Value}", true);
                }
                log.LogDebug($"Response:\n{response.Content}", true);
                JObject joRsp = JObject.Parse(response.Content);

                UPSAPI.Model.Rating.RATEResponseWrapper upsRsp = JsonConvert.DeserializeObject<UPSAPI.Model.Rating.RATEResponseWrapper>(response.Content);
                // A ResponseStatus code of "1" means success; any other code becomes an ERROR
                // carrying UPS's description and code.
                if(upsRsp.RateResponse.Response.ResponseStatus.Code != "1") {
                    Result.Add(LGXCommon.CreateXError(upsRsp.RateResponse.Response.ResponseStatus.Description, upsRsp.RateResponse.Response.ResponseStatus.Code));
                } else {
                    LGXCommon.RateResults RS = new LGXCommon.RateResults();
                    RS.Actual = new LGXCommon.Charges();
                    RS.List = new LGXCommon.Charges();
                    UPSAPI.Model.Rating.RateResponse ratedShipments = upsRsp.RateResponse;
                    UPSAPI.Model.Rating.RatedShipment ratedShipment = ratedShipments.RatedShipment;
                    log.LogDebug("Process RatedShipment...", true);
                    LGXCommon.Shipment S = new LGXCommon.Shipment();
                    S.ListRate = new LGXCommon.Charges();
                    // BilledWeight is set only when the weight text parses; otherwise it keeps its
                    // default.
                    if(double.TryParse(ratedShipment.BillingWeight.Weight, out tmp.Dbl[1])) S.BilledWeight = tmp.Dbl[1];
                    S.Other.Add("RATE_METHOD", ratedShipment.BillableWeightCalculationMethod);

                    tmp.Dec[0] = 0;
                    decimal.TryParse(ratedShipment.TotalCharges.MonetaryValue, out tmp.Dec[0]);
                    // ListRate.Total holds the published total; ActualRate.Total uses the
                    // negotiated total when UPS returns one and otherwise copies the list total.
                    S.ListRate.Total = tmp.Dec[0];
                    if(ratedShipment.NegotiatedRateCharges == null) {
                        log.LogDebug("No negotiated rates returned.", true);
                        S.ActualRate.Total = S.ListRate.Total;
                    } else {
                        tmp.Dec[0] = 0;
                        decimal.TryParse(ratedShipment.NegotiatedRateCharges.TotalCharge.MonetaryValue, out tmp.Dec[0]);
                        S.ActualRate.Total = tmp.Dec[0];
                    }

                    tmp.Dec[0] = 0;
                    decimal.TryParse(ratedShipment.BaseServiceCharge.MonetaryValue, out tmp.Dec[0]);
                    S.ListRate.Base = tmp.Dec[0];

                    // UPS may return itemized charges as a list or as a single object, and the
                    // single object is wrapped into a one-item list. Each code maps through the
                    // charge table to its LGX_ID, or to "OTHER_" plus the code when unmapped, e.g.
                    // "OTHER_XYZ".
                    if(ratedShipment.ItemizedCharges != null) {
                        foreach(UPSAPI.Model.Rating.RatedShipmentItemizedCharges itemCharge in ratedShipment.ItemizedChargesList ?? new List<UPSAPI.Model.Rating.RatedShipmentItemizedCharges> { ratedShipment.ItemizedCharge }) {
                            if(decimal.TryParse(itemCharge.MonetaryValue, out tmp.Dec[1])) {
                                tmp.Xml[1] = LGX.GetChargeType(CarrierID, itemCharge.Code);
                                S.ListRate.SetCharge(XmlLinq.GetElementValueOrDefault(tmp.Xml[1], "LGX_ID", "OTHER_" + itemCharge.Code), tmp.Dec[1]);
                            }
                        }
                    }
                    // Negotiated itemized charges fill ActualRate with the same code mapping,
                    // replacing any value set earlier under the same id.
                    if(ratedShipment.NegotiatedRateCharges != null && ratedShipment.NegotiatedRateCharges.ItemizedCharges != null) {
                        foreach(UPSAPI.Model.Rating.NegotiatedRateChargesItemizedCharges itemCharge in ratedShipment.NegotiatedRateCharges.ItemizedCharges) {
                            if(decimal.TryParse(itemCharge.MonetaryValue, out tmp.Dec[1])) {
                                tmp.Xml[1] = LGX.GetChargeType(CarrierID, itemCharge.Code);
                                S.ActualRate.SetCharge(XmlLinq.GetElementValueOrDefault(tmp.Xml[1], "LGX_ID", "OTHER_" + itemCharge.Code), tmp.Dec[1]);
                            }
                        }
                    }
                    int _iPackage = 0;
                    // Each rated package adds one Packages entry. Package totals and bases use
                    // decimal.Parse, so a malformed amount ends the rate with an ERROR. Both
                    // per-package charge loops also Accumulate into the shipment's ActualRate.
                    foreach(UPSAPI.Model.Rating.RatedShipmentRatedPackage pkg in ratedShipment.RatedPackages) {
                        _iPackage++;
                        if(this.log.GetLevel() >= Logger.Level.TRACE) log.LogTrace($"Package {_iPackage}:\n{JsonConvert.SerializeObject(pkg)}", true);
                        S.Packages.Add();
                        if(pkg.TotalCharges != null) S.Packages.Last().ListRate.Total = decimal.Parse(pkg.TotalCharges.MonetaryValue);
                        if(pkg.BaseServiceCharge != null) S.Packages.Last().ListRate.Base = decimal.Parse(pkg.BaseServiceCharge.MonetaryValue);
                        if(pkg.BillingWeight != null) if(double.TryParse(pkg.BillingWeight.Weight, out tmp.Dbl[1])) S.Packages.Last().BilledWeight = tmp.Dbl[1];
                        if(pkg.NegotiatedCharges != null) {
                            log.LogTrace($"Iterate pkgRate.NegotiatedCharges...", true);
                            foreach(UPSAPI.Model.Rating.NegotiatedChargesItemizedCharges itemCharge in pkg.NegotiatedCharges.ItemizedCharges) {
                                if(this.log.GetLevel() >= Logger.Level.TRACE) log.LogTrace($"\n{XML.GetXmlFromObject(itemCharge)}", true);
                                if(decimal.TryParse(itemCharge.MonetaryValue, out tmp.Dec[1])) { 
                                    tmp.Xml[1] = LGX.GetChargeType(CarrierID, itemCharge.Code);
                                    tmp.Str[1] = XmlLinq.GetElementValueOrDefault(tmp.Xml[1], "LGX_ID", "OTHER_" + itemCharge.Code);
                                    S.Packages.Last().ActualRate.SetCharge(tmp.Str[1], tmp.Dec[1]);
                                    S.ActualRate.Accumulate(tmp.Str[1], tmp.Dec[1]);
                                }
                            }
                        }
                        if(pkg.ItemizedCharges != null) {
                            log.LogTrace($"Iterate pkgRate.ItemizedCharges (list)...", true);
                            List<UPSAPI.Model.Rating.RatedPackageItemizedCharges> charges;
                            if(pkg.ItemizedChargesList != null) charges = pkg.ItemizedChargesList;
                            else charges = new List<UPSAPI.Model.Rating.RatedPackageItemizedCharges> { pkg.ItemizedCharge };
                            foreach(UPSAPI.Model.Rating.RatedPackageItemizedCharges itemCharge in charges) {
                                if(decimal.TryParse(itemCharge.MonetaryValue, out tmp.Dec[1])) {
                                    tmp.Xml[1] = LGX.GetChargeType(CarrierID, itemCharge.Code);
                                    tmp.Str[1] = XmlLinq.GetElementValueOrDefault(tmp.Xml[1], "LGX_ID", "OTHER_" + itemCharge.Code);
                                    S.Packages.Last().ListRate.SetCharge(tmp.Str[1], tmp.Dec[1]);
                                    S.ActualRate.Accumulate(tmp.Str[1], tmp.Dec[1]);
                                }
                            }
                        }
                    }
                    // Shipment Base and Fuel, list and actual, are filled from the sum of the
                    // package values only when the shipment value is still 0.
                    if(S.ListRate.Base == 0) {
                        foreach(Package p in S.Packages) S.ListRate.Base += p.ListRate.Base;
                    }
                    if(S.ListRate.Fuel == 0) {
                        foreach(Package p in S.Packages) S.ListRate.Fuel += p.ListRate.Fuel;
                    }
                    if(S.ActualRate.Base == 0) {
                        foreach(Package p in S.Packages) S.ActualRate.Base += p.ActualRate.Base;
                    }
                    if(S.ActualRate.Fuel == 0) {
                        foreach(Package p in S.Packages) S.ActualRate.Fuel += p.ActualRate.Fuel;
                    }
                    // When the actual base is still 0 but a total exists, base is derived as the
                    // total minus every charge other than Base and Total. Example: total 25.00
                    // with fuel 3.00 and residential 5.00 gives base 17.00.
                    if(S.ActualRate.Base == 0 && S.ActualRate.Total > 0) {
                        tmp.Dec[1] = (decimal)S.ActualRate.Total;
                        foreach(Charge charge in S.ActualRate.Where(ch => !"Base;Total".Split(';').Contains(ch.Type, StringComparer.OrdinalIgnoreCase))) tmp.Dec[1] -= charge.Amount;
                        S.ActualRate.Base = tmp.Dec[1];
                    }
                    // On success the result holds exactly one shipment element.
                    Result.Add(S.Xml);
                }
            } catch (Exception X) {
                // Any exception, including deserialization or null-member failures on a partial
                // response, becomes an ERROR element carrying only the message.
                Result.Add(LGXCommon.CreateXError(X.Message));
            }
            if(this.log.GetLevel() >= Logger.Level.DEBUG) {
                log.LogDebug($"Result:", true);
                foreach(XElement XResult in Result) log.LogDebug(XResult.ToString(), false);
            }
            log.LogInfo($"UPS.Rate() end.", true);
            return Result;
        }
        
        /// <summary>
        /// Builds a UPS ShipmentRequest from XRq with payment terms, references, ship date, package
        /// options and a 4x6 label specification, and posts it to the shipments endpoint. Returns
        /// the master tracking number, charges and per-package tracking numbers with label
        /// documents as shipment XML, or ERROR elements.
        /// </summary>
        public List<XElement> Ship(XElement XRq)
        {
            log.LogInfo($"{ClassName}.Ship() start...", true);
            log.LogDebug(XRq.ToString(), false);
            List<XElement> Result = new List<XElement>();
            ShipTransactionInfo STI = null;
            Token UpsAccessToken = null;
            if(!TransactionInit(XRq, ref Result, ref STI, ref UpsAccessToken)) return Result;

            try {
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                log.LogInfo("Creating UPS Ship Request...", true);
                UPSAPI.Model.Shipment.ShipmentRequest ShipRequest = new UPSAPI.Model.Shipment.ShipmentRequest();
                ShipRequest.Request = new UPSAPI.Model.Shipment.ShipmentRequestRequest();
                ShipRequest.Request.RequestOption = "nonvalidate";
                ShipRequest.Request.SubVersion = "2205";
                ShipRequest.Request.TransactionReference = new UPSAPI.Model.Shipment.RequestTransactionReference("");

                ShipRequest.Shipment = new UPSAPI.Model.Shipment.ShipmentRequestShipment();
                log.LogDebug("Setting shipper info...", true);
                // The shipper and both address blocks follow the same truncation, Canada
                // postal-code and Puerto Rico rules as in Rate.
                ShipRequest.Shipment.Shipper = new UPSAPI.Model.Shipment.ShipmentShipper();
                ShipRequest.Shipment.Shipper.ShipperNumber = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ACCOUNT", "");
                ShipRequest.Shipment.Shipper.Name = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "COMPANY", "").Truncate(35);
                ShipRequest.Shipment.Shipper.AttentionName = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "CONTACT", "").Truncate(35);
                ShipRequest.Shipment.Shipper.Address = new UPSAPI.Model.Shipment.ShipperAddress();
                ShipRequest.Shipment.Shipper.Address.AddressLine = new List<string>();
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS", null);
                if(tmp.Str[1] != null) ShipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS1", null);
                if(tmp.Str[1] != null) ShipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS2", null);
                if(tmp.Str[1] != null) ShipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS3", null);
                if(tmp.Str[1] != null) ShipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                tmp.Str[1] = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ADDRESS4", null);
                if(tmp.Str[1] != null) ShipRequest.Shipment.Shipper.Address.AddressLine.Add(tmp.Str[1].Truncate(35));
                ShipRequest.Shipment.Shipper.Address.City = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "CITY", "").Truncate(30);
                ShipRequest.Shipment.Shipper.Address.StateProvinceCode = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "STATE", "").Truncate(5);
                ShipRequest.Shipment.Shipper.Address.PostalCode = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "ZIP", "").Truncate(9);
                ShipRequest.Shipment.Shipper.Address.CountryCode = XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "COUNTRY", "");

                log.LogDebug("Setting ship-to info...", true);
                ShipRequest.Shipment.ShipTo = new UPSAPI.Model.Shipment.ShipmentShipTo();
                ShipRequest.Shipment.ShipTo.Name = STI.Consignee.Company.Truncate(35);
                ShipRequest.Shipment.ShipTo.AttentionName = STI.Consignee.Contact.Truncate(35);
                ShipRequest.Shipment.ShipTo.Address = new UPSAPI.Model.Shipment.ShipToAddress();
                ShipRequest.Shipment.ShipTo.Address.AddressLine = new List<string>();
                for(int i = 0; i < STI.Consignee.Address.Length; i++) if(!string.IsNullOrEmpty(STI.Consignee.Address[i])) ShipRequest.Shipment.ShipTo.Address.AddressLine.Add(STI.Consignee.Address[i]);
                ShipRequest.Shipment.ShipTo.Address.City = STI.Consignee.City.Truncate(30);
                ShipRequest.Shipment.ShipTo.Address.StateProvinceCode = STI.Consignee.State.Truncate(55);
                ShipRequest.Shipment.ShipTo.Address.PostalCode = STI.Consignee.Zip.Truncate(9);
                ShipRequest.Shipment.ShipTo.Address.CountryCode = STI.Consignee.Country;
                ShipRequest.Shipment.ShipTo.Address.SetResidential(STI.Consignee.Residential);
                if(ShipRequest.Shipment.ShipTo.Address.CountryCode == "CA") ShipRequest.Shipment.ShipTo.Address.PostalCode = ShipRequest.Shipment.ShipTo.Address.PostalCode.Replace(" ", "");
                if(STI.Consignee.Country.Equals("US", StringComparison.OrdinalIgnoreCase)) if(STI.Consignee.State.Equals("PR")) ShipRequest.Shipment.ShipTo.Address.CountryCode = STI.Consignee.State;
                for(int i = 0; i < ShipRequest.Shipment.ShipTo.Address.AddressLine.Count(); i++) ShipRequest.Shipment.ShipTo.Address.AddressLine[i] = ShipRequest.Shipment.ShipTo.Address.AddressLine[i].Truncate(35);

                log.LogDebug("Setting ship-from info...", true);
                ShipRequest.Shipment.ShipFrom = new UPSAPI.Model.Shipment.ShipmentShipFrom();
                ShipRequest.Shipment.ShipFrom.Name = STI.Origin.Company.Truncate(35);
                ShipRequest.Shipment.ShipFrom.AttentionName = STI.Origin.Contact.Truncate(35);
                ShipRequest.Shipment.ShipFrom.Address = new UPSAPI.Model.Shipment.ShipFromAddress();
                ShipRequest.Shipment.ShipFrom.Address.AddressLine = STI.Origin.Address.Where(X => !string.IsNullOrEmpty(X)).ToList<string>();
                ShipRequest.Shipment.ShipFrom.Address.City = STI.Origin.City.Truncate(30);
                ShipRequest.Shipment.ShipFrom.Address.StateProvinceCode = STI.Origin.State.Truncate(5);
                ShipRequest.Shipment.ShipFrom.Address.PostalCode = STI.Origin.Zip.Truncate(9);
                ShipRequest.Shipment.ShipFrom.Address.CountryCode = STI.Origin.Country;
                if(ShipRequest.Shipment.ShipFrom.Address.CountryCode == "CA") ShipRequest.Shipment.ShipFrom.Address.PostalCode = ShipRequest.Shipment.ShipFrom.Address.PostalCode.Replace(" ", "");
                for(int i = 0; i < ShipRequest.Shipment.ShipFrom.Address.AddressLine.Count(); i++) ShipRequest.Shipment.ShipFrom.Address.AddressLine[i] = ShipRequest.Shipment.ShipFrom.Address.AddressLine[i].Truncate(35);

                // TERMS (default "1") selects who pays transportation, ignoring case: 1/PREPAID
                // bills the shipper ACCOUNT, 2/COLLECT the receiver account under SHIPTO plus the
                // consignee ZIP, 3/THIRDPARTY/TPB the BILLTO account plus third-party ZIP and
                // country, and 4/CONSIGNEE sets the consignee-billed indicator.
                tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON/TERMS", "1");
                log.LogDebug($"Create PaymentDetails for TERMS=\"{tmp.Str[1]}\" ...", true);
                List<UPSAPI.Model.Shipment.PaymentInformationShipmentCharge> PaymentDetails = new List<UPSAPI.Model.Shipment.PaymentInformationShipmentCharge>();
                PaymentDetails.Add(new UPSAPI.Model.Shipment.PaymentInformationShipmentCharge());
                PaymentDetails.Last().Type = "01";
                     if("1;PREPAID".Split(';').Contains(tmp.Str[1]            , StringComparer.OrdinalIgnoreCase)) {
                         PaymentDetails.Last().BillShipper = new UPSAPI.Model.Shipment.ShipmentChargeBillShipper();
                         PaymentDetails.Last().BillShipper.AccountNumber = XmlLinq.ReadXPath(STI.Shipper.Xml, "ACCOUNT", "");
                } else if("2;COLLECT".Split(';').Contains(tmp.Str[1]            , StringComparer.OrdinalIgnoreCase)) {
                         PaymentDetails.Last().BillReceiver = new UPSAPI.Model.Shipment.ShipmentChargeBillReceiver();
                         PaymentDetails.Last().BillReceiver.AccountNumber = XmlLinq.ReadXPath(XRq, "//COMMON/SHIPTO/ACCOUNT_NUMBER", "");
                         PaymentDetails.Last().BillReceiver.Address = new UPSAPI.Model.Shipment.BillReceiverAddress();
                         PaymentDetails.Last().BillReceiver.Address.PostalCode = STI.Consignee.Zip;
                } else if("3;THIRDPARTY;TPB".Split(';').Contains(tmp.Str[1]    , StringComparer.OrdinalIgnoreCase)) {
                         PaymentDetails.Last().BillThirdParty = new UPSAPI.Model.Shipment.ShipmentChargeBillThirdParty();
                         PaymentDetails.Last().BillThirdParty.AccountNumber = XmlLinq.ReadXPath(XRq, "//COMMON/BILLTO/ACCOUNT_NUMBER", "");
                         PaymentDetails.Last().BillThirdParty.Address = new UPSAPI.Model.Shipment.BillThirdPartyAddress();
                         PaymentDetails.Last().BillThirdParty.Address.PostalCode = STI.ThirdParty.Zip;
                         PaymentDetails.Last().BillThirdParty.Address.CountryCode = STI.ThirdParty.Country;
                } else if("4;CONSIGNEE".Split(';').Contains(tmp.Str[1]        , StringComparer.OrdinalIgnoreCase)) {
                         PaymentDetails.Last().ConsigneeBilledIndicator = "";
                } else {
                    // Unknown terms return at once with an ERROR, before any request is sent.
                    log.LogError("Invalid payment terms.", true);
                    Result.Add(new XElement("ERROR", new XElement("MESSAGE", "Invalid payment terms.")));
                    return Result;
                }

                // A second, type "02" charge is added for duties when the countries differ and
                // they are not both US or PR. Example: US to PR adds none, US to CA adds one.
                // DUTIES_TERMS defaults to TERMS and then to "1", and is matched with the same
                // four options.
                if(STI.Origin.Country != STI.Consignee.Country && (!"US,PR".Split(',').Contains(STI.Origin.Country) || !"US,PR".Split(',').Contains(STI.Consignee.Country))) {
                    tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON/DUTIES_TERMS", XmlLinq.ReadXPath(XRq, "//COMMON/TERMS", "1"));
                    log.LogDebug($"Create PaymentDetails for DUTIES_TERMS=\"{tmp.Str[1]}\" ...", true);
                    PaymentDetails.Add(new UPSAPI.Model.Shipment.PaymentInformationShipmentCharge());
                    PaymentDetails.Last().Type = "02";
                         if("1;PREPAID".Split(';').Contains(tmp.Str[1]                             , StringComparer.OrdinalIgnoreCase)) {
                             PaymentDetails.Last().BillShipper = new UPSAPI.Model.Shipment.ShipmentChargeBillShipper();
                             PaymentDetails.Last().BillShipper.AccountNumber = XmlLinq.ReadXPath(STI.Shipper.Xml, "ACCOUNT", "");
                    } else if("2;COLLECT".Split(';').Contains(tmp.Str[1]                           , StringComparer.OrdinalIgnoreCase)) {
                             PaymentDetails.Last().BillReceiver = new UPSAPI.Model.Shipment.ShipmentChargeBillReceiver();
                             PaymentDetails.Last().BillReceiver.AccountNumber = XmlLinq.ReadXPath(XRq, "//COMMON/SHIPTO/ACCOUNT_NUMBER", "");
                             PaymentDetails.Last().BillReceiver.Address = new UPSAPI.Model.Shipment.BillReceiverAddress();
                             PaymentDetails.Last().BillReceiver.Address.PostalCode = STI.Consignee.Zip;
                    } else if("3;THIRDPARTY;TPB".Split(';').Contains(tmp.Str[1]                    , StringComparer.OrdinalIgnoreCase)) {
                             PaymentDetails.Last().BillThirdParty = new UPSAPI.Model.Shipment.ShipmentChargeBillThirdParty();
                             PaymentDetails.Last().BillThirdParty.AccountNumber = XmlLinq.ReadXPath(XRq, "//COMMON/BILLTO/ACCOUNT_NUMBER", "");
                             PaymentDetails.Last().BillThirdParty.Address = new UPSAPI.Model.Shipment.BillThirdPartyAddress();
                             PaymentDetails.Last().BillThirdParty.Address.PostalCode = STI.ThirdParty.Zip;
                             PaymentDetails.Last().BillThirdParty.Address.CountryCode = STI.ThirdParty.Country;
                    } else if("4;CONSIGNEE".Split(';').Contains(tmp.Str[1]                         , StringComparer.OrdinalIgnoreCase)) {
                             PaymentDetails.Last().ConsigneeBilledIndicator = "";
                    } else {
                        log.LogError("Invalid duties terms.", true);
                        Result.Add(new XElement("ERROR", new XElement("MESSAGE", "Invalid duties terms.")));
                        return Result;
                    }
                }

                ShipRequest.Shipment.PaymentInformation = new UPSAPI.Model.Shipment.ShipmentPaymentInformation();
                ShipRequest.Shipment.PaymentInformation.ShipmentCharge = PaymentDetails;

                ShipRequest.Shipment.ShipmentRatingOptions = new UPSAPI.Model.Shipment.ShipmentShipmentRatingOptions();
                // Ship always asks for negotiated rates, whereas Rate honours the shipper's
                // LISTRATE flag.
                ShipRequest.Shipment.ShipmentRatingOptions.NegotiatedRatesIndicator = "1";

                List<XElement> reference = new List<XElement>();
                // If there is no COMMON element, FirstOrDefault returns null, the exception is
                // ignored, and the fallback branch below is used.
                try { reference = XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE").ToList(); } catch { }
                ShipRequest.Shipment.ReferenceNumber = new List<UPSAPI.Model.Shipment.ShipmentReferenceNumber>();
                if(reference.Count > 0) {
                    // Only the first two REFERENCE elements are considered, and an empty VALUE
                    // still uses up one of the two slots. Example: values "", "A", "B" send only
                    // "A".
                    tmp.Int[1] = 0;
                    foreach(XElement XReference in reference) {
                        tmp.Int[1]++;
                        if(tmp.Int[1] > 2) {
                            break;
                        }
                        tmp.Str[1] = XmlLinq.GetElementValueOrDefault(XReference, "VALUE", "");
                        if(!string.IsNullOrEmpty(tmp.Str[1])) {
                            ShipRequest.Shipment.ReferenceNumber.Add(new UPSAPI.Model.Shipment.ShipmentReferenceNumber(null, "", tmp.Str[1]));
                        }
                    }
                } else {
                    // Without REFERENCE elements, COMMON/REFERENCE1 and REFERENCE2 are read
                    // instead, and empty ones are skipped.
                    for(int i = 1; i<= 2; i++) {
                        tmp.Str[1] = XmlLinq.ReadXPath(XRq, $"//COMMON/REFERENCE{i}", null);
                        if(!string.IsNullOrEmpty(tmp.Str[1])) {
                            ShipRequest.Shipment.ReferenceNumber.Add(new UPSAPI.Model.Shipment.ShipmentReferenceNumber(null, "", tmp.Str[1]));
                        }
                    }
                }

                ShipRequest.Shipment.Service = new UPSAPI.Model.Shipment.ShipmentService("");
                ShipRequest.Shipment.Service.Code = STI.Service.CarrierServiceID;
                // SHIPDATE is read as yyyy-MM-dd and defaults to today. A value in another format
                // leaves DateTime.MinValue, which is sent as "00010101".
                DateTime.TryParseExact(XmlLinq.ReadXPath(XRq, "//COMMON/SHIPDATE", DateTime.Now.ToString("yyyy-MM-dd")), "yyyy-MM-dd", new CultureInfo("en-US"), DateTimeStyles.None, out DateTime _d);
                ShipRequest.Shipment.ShipmentDate = _d.ToString("yyyyMMdd");
                ShipRequest.Shipment.Description = "";
                ShipRequest.Shipment.ShipmentServiceOptions = new UPSAPI.Model.Shipment.ShipmentShipmentServiceOptions();

                // Same shipment-level confirmation rule as in Rate: cross-border or non-US/CA
                // origin, "1" for REQUIRED/YES/Y and "2" for ADULT.
                try {
                    if(STI.Origin.Country != STI.Consignee.Country || !"US;CA".Split(';').Contains(STI.Origin.Country)) {
                        tmp.Str[1] = XmlLinq.ReadXPath(XRq, $"//COMMON//SIGNATURE_OPTION", "NO");
                        tmp.Str[2] = null;
                             if(LGXCommon.CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), "REQUIRED", "YES", "Y")) tmp.Str[2] = "1";
                        else if(tmp.Str[1].ToUpper().Equals("ADULT")) tmp.Str[2] = "2";
                        if(tmp.Str[2] != null) {
                            ShipRequest.Shipment.ShipmentServiceOptions.DeliveryConfirmation = new UPSAPI.Model.Shipment.ShipmentServiceOptionsDeliveryConfirmation();
                            ShipRequest.Shipment.ShipmentServiceOptions.DeliveryConfirmation.DCISType = tmp.Str[2];
                        }
                    }
                } catch { }

                // Here the options are turned on through setters on the service-options object
                // rather than by assigning empty indicators.
                if(LGXCommon.YesValues.Contains(XmlLinq.ReadXPath(XRq, $"//COMMON/SATURDAY_DELIVERY", "NO"), StringComparer.CurrentCultureIgnoreCase)) ShipRequest.Shipment.ShipmentServiceOptions.SetSaturdayDelivery(true);
                if(LGXCommon.YesValues.Contains(XmlLinq.ReadXPath(XRq, $"//COMMON/SATURDAY_PICKUP", "NO"), StringComparer.CurrentCultureIgnoreCase)) ShipRequest.Shipment.ShipmentServiceOptions.SetSaturdayPickup(true);

                log.LogDebug("Setting packages info...", true);
                List<UPSAPI.Model.Shipment.ShipmentPackage> _P = new List<UPSAPI.Model.Shipment.ShipmentPackage>();
                List<XElement> XPackages = XRq.XPathSelectElements("//PACKAGE").ToList();
                // Same single-package selection as in Rate, which also rewrites QUANTITY inside
                // XRq.
                if(!LGXCommon.CheckFlag(XmlLinq.GetElementValueOrDefault(STI.Service.Xml, "MULTIPIECE", "Y"))) {
                    int _iCurrentP = 1;
                    XElement XCurrent = XRq.Descendants("CURRENT_PACKAGE").FirstOrDefault();
                    if(XCurrent != null) int.TryParse(XCurrent.Value, out _iCurrentP);
                    tmp.Int[2] = 0;
                    for(int i = 0; i < XPackages.Count; i++) {
                        if(tmp.Int[2] < _iCurrentP) {
                            tmp.Int[2] += int.Parse(XmlLinq.GetElementValueOrDefault(XPackages[i], "QUANTITY", "1"));
                            if(tmp.Int[2] < _iCurrentP) XPackages[i] = null;
                            else XmlLinq.SetOrAddElementValue(XPackages[i], "QUANTITY", "1");
                        } else {
                            XPackages[i] = null;
                        }
                    }
                    for(int i = XPackages.Count-1; i >= 0; i--) {
                        if(XPackages[i] == null) {
                            log.LogInfo($"MPS not supported: remove PACKAGE[{i}]..", true);
                            XPackages.RemoveAt(i);
                        }
                    }
                }

                int iPackage = 0;
                int iPSet = 0;
                foreach(XElement XPackage in XPackages) {
                    iPackage++;
                    iPSet++;
                    log.LogDebug($"PACKAGE[{iPackage}-{iPSet}]:\n{XPackage}", true);
                    UPSAPI.Model.Shipment.ShipmentPackage ppackage = new UPSAPI.Model.Shipment.ShipmentPackage();
                    log.LogDebug($"Creating package {iPackage}...", true);
                    ppackage.Packaging = new UPSAPI.Model.Shipment.PackagePackaging();
                    ppackage.Packaging.Code = XmlLinq.GetElementValueOrDefault(LGX.GetPackaging(CarrierID, XmlLinq.GetElementValueOrDefault(XPackage, "PACKAGING", "BOX"), true).Element("CARRIER_ELEMENTS"), "PACKAGE_TYPE_ID", "02");
                    ppackage.PackageWeight = new UPSAPI.Model.Shipment.PackagePackageWeight();
                    ppackage.PackageWeight.UnitOfMeasurement = new UPSAPI.Model.Shipment.PackageWeightUnitOfMeasurement();
                    // Same ounce conversion as in Rate for service "92": for example 0.999 lb is
                    // sent as 15.9 oz.
                    if(ShipRequest.Shipment.Service.Code == "92") {
                        ppackage.PackageWeight.UnitOfMeasurement.Code = "OZS";
                        tmp.Dbl[0] = 0;
                        double.TryParse(XmlLinq.GetElementValueOrDefault(XPackage, "WEIGHT", "0"), out tmp.Dbl[0]);
                        tmp.Dbl[0] *= 16;
                        tmp.Dbl[1] = Math.Ceiling(tmp.Dbl[0]);
                        if(tmp.Dbl[1] == 16 && tmp.Dbl[0] <= 15.99) tmp.Dbl[1] = 15.9;
                        ppackage.PackageWeight.Weight = tmp.Dbl[1].ToString("0.#");
                    } else {
                        ppackage.PackageWeight.Weight = XmlLinq.GetElementValueOrDefault(XPackage, "WEIGHT", "0");
                        ppackage.PackageWeight.UnitOfMeasurement.Code = "LBS";
                    }

                    tmp.Str[0] = XmlLinq.GetElementValueOrDefault(XPackage, "DIMENSION", XmlLinq.GetElementValueOrDefault(XPackage, "DIMENSIONS", "")).ToUpper();
                    if(Dimensions.TryGetLength(tmp.Str[0], out tmp.Str[1]) && Dimensions.TryGetWidth(tmp.Str[0], out tmp.Str[2]) && Dimensions.TryGetHeight(tmp.Str[0], out tmp.Str[3])) {
                        log.LogDebug("Parse dimensions...", true);
                        ppackage.Dimensions = new UPSAPI.Model.Shipment.PackageDimensions();
                        ppackage.Dimensions.Length = tmp.Str[1];
                        ppackage.Dimensions.Width = tmp.Str[2];
                        ppackage.Dimensions.Height = tmp.Str[3];
                        ppackage.Dimensions.UnitOfMeasurement = new UPSAPI.Model.Shipment.DimensionsUnitOfMeasurement();
                        ppackage.Dimensions.UnitOfMeasurement.Code = "IN";
                    }
                    ppackage.PackageServiceOptions = new UPSAPI.Model.Shipment.PackagePackageServiceOptions();
                    tmp.Str[1] = ShipRequest.Shipment.ShipFrom.Address.CountryCode;
                    tmp.Str[2] = ShipRequest.Shipment.ShipTo.Address.CountryCode;
                    try {
                        // Same package-level confirmation as in Rate, for US-US or CA-CA only: "2"
                        // for REQUIRED and "3" for ADULT.
                        if(STI.Origin.Country == STI.Consignee.Country && "US;CA".Split(';').Contains(STI.Origin.Country)) {
                            tmp.Str[1] = XmlLinq.ReadXPath(XRq, $"//COMMON//SIGNATURE_OPTION", "NO");
                            tmp.Str[2] = null;
                                 if(tmp.Str[1].ToUpper().Equals("REQUIRED")) tmp.Str[2] = "2";
                            else if(tmp.Str[1].ToUpper().Equals("ADULT")) tmp.Str[2] = "3";
                            if(tmp.Str[2] != null) {
                                ppackage.PackageServiceOptions.DeliveryConfirmation = new UPSAPI.Model.Shipment.PackageServiceOptionsDeliveryConfirmation();
                                ppackage.PackageServiceOptions.DeliveryConfirmation.DCISType = tmp.Str[2];
                            }
                        }
                    } catch (Exception X){
                        log.LogError(X.Message, true);
                        log.LogDebug($"{X}", false);
                    }

                    // Same COD and declared-value rules as in Rate: funds code "8" for certified
                    // funds, otherwise "0", amounts in USD.
                    tmp.Str[1] = XmlLinq.GetElementValueOrDefault(XPackage, "COD", XmlLinq.ReadXPath(XRq, "//COMMON/COD", "NO")).ToUpper();
                    if(!LGXCommon.NoValues.Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase)) {
                        switch(tmp.Str[1]) {
                            case ("GUARANTEED_FUNDS"):
                            case ("MONEY_ORDER"):
                            case ("CASHIERS_CHECK"):
                                tmp.Str[2] = "8";
                                break;
                            default:
                                tmp.Str[2] = "0";
                                break;
                        }
                        ppackage.PackageServiceOptions.COD = new UPSAPI.Model.Shipment.PackageServiceOptionsCOD();
                        ppackage.PackageServiceOptions.COD.CODFundsCode = tmp.Str[2];
                        ppackage.PackageServiceOptions.COD.CODAmount = new UPSAPI.Model.Shipment.CODCODAmount();
                        ppackage.PackageServiceOptions.COD.CODAmount.CurrencyCode = "USD";
                        ppackage.PackageServiceOptions.COD.CODAmount.MonetaryValue = XmlLinq.GetElementValueOrDefault(XPackage, "COD_AMOUNT", XmlLinq.GetElementValueOrDefault(XPackage, "VALUE", "0"));
                    }

                    if(LGXCommon.YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/INSURED", XmlLinq.GetElementValueOrDefault(XPackage, "INSURED", "NO")), StringComparer.OrdinalIgnoreCase)) {
                        ppackage.PackageServiceOptions.DeclaredValue = new UPSAPI.Model.Shipment.PackageServiceOptionsDeclaredValue();
                        ppackage.PackageServiceOptions.DeclaredValue.CurrencyCode = "USD";
                        ppackage.PackageServiceOptions.DeclaredValue.MonetaryValue = XmlLinq.GetElementValueOrDefault(XPackage, "INSURED_AMOUNT", XmlLinq.GetElementValueOrDefault(XPackage, "VALUE", "0"));
                    }

                    tmp.Str[1] = XmlLinq.GetElementValueOrDefault(XPackage, "ADDITIONAL_HANDLING", "N").ToUpper();
                    log.LogDebug($"ADDITIONAL_HANDLING: {tmp.Str[1]}", true);
                    if(LGXCommon.YesValues.Contains(tmp.Str[1], StringComparer.OrdinalIgnoreCase)) ppackage.AdditionalHandlingIndicator = "";

                    if(this.log.GetLevel() >= Logger.Level.DEBUG) {
                        try {
                            log.LogDebug($"Package {iPackage}-{iPSet}:\n{XML.GetXmlFromObject(ppackage)}", true);
                        } catch { }
                    }
                    tmp.Int[1] = 1;
                    // As in Rate, the same package object is added QUANTITY times.
                    tmp.Int[1] = XmlLinq.GetElementValueOrDefault(XPackage, "QUANTITY", 1);
                    for(int i = 0; i < tmp.Int[1]; i++) {
                        if(i > 0) iPackage++;
                        log.LogDebug($"Add package {iPackage}-{iPSet} ({i+1}/{tmp.Int[1]} of group)...", true);
                        _P.Add(ppackage);
                    }
                }

                if(_P.Count > 0) ShipRequest.Shipment.Package = _P;

                ShipRequest.Shipment.RatingMethodRequestedIndicator = "";

                // The label type falls back from PRINT_SETTINGS/LABEL_TYPE to the shipper's
                // LABEL_TYPE, then UPS/LABEL_TYPE and GLOBAL/LABEL_TYPE in the host config, and
                // finally "PDF".
                string sLabelType = XmlLinq.ReadXPath(XRq, "//PRINT_SETTINGS/LABEL_TYPE", STI.Shipper.GetElement("LABEL_TYPE", XmlLinq.ReadXPath(this.LGX.Config, $"//{CarrierID}/LABEL_TYPE", XmlLinq.ReadXPath(this.LGX.Config, "//GLOBAL/LABEL_TYPE", "PDF"))));
                UPSAPI.Model.Shipment.LabelImageFormat requestLabelImageFormat = UPSAPI.Model.Shipment.LabelImageFormat.GIF;
                // Enum.TryParse is case-sensitive and writes its out value even on failure,
                // setting the enum's zero value; a label type that names no member therefore does
                // not keep the GIF initializer.
                Enum.TryParse(sLabelType, out requestLabelImageFormat);
                ShipRequest.LabelSpecification = new UPSAPI.Model.Shipment.ShipmentRequestLabelSpecification();
                ShipRequest.LabelSpecification.LabelImageFormat = new UPSAPI.Model.Shipment.LabelSpecificationLabelImageFormat(UPSAPI.Model.Shipment.LabelImageFormat.GIF);
                ShipRequest.LabelSpecification.LabelImageFormat.Code = requestLabelImageFormat;
                ShipRequest.LabelSpecification.LabelStockSize = new UPSAPI.Model.Shipment.LabelSpecificationLabelStockSize();
                // Stock size is 4 wide by 6 high, which matches the 800 by 1200 pixel crop at 200
                // dpi applied to GIF labels below.
                ShipRequest.LabelSpecification.LabelStockSize.Height = "6";
                ShipRequest.LabelSpecification.LabelStockSize.Width = "4";
                if(this.log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug($"LabelSpecification:\n{JsonConvert.SerializeObject(ShipRequest.LabelSpecification)}", true);

                UPSAPI.Model.Shipment.SHIPRequestWrapper request = new UPSAPI.Model.Shipment.SHIPRequestWrapper(ShipRequest);
                if(this.log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug($"Rate request:\n{JsonConvert.SerializeObject(request)}", true);

                log.LogInfo($"Generate {ClassName} api ship request...", true);
                // The API version segment comes from the server's "ship-version" setting, so a
                // missing key throws here and becomes an ERROR result.
                RestClientOptions RCO = new RestClientOptions($"{UpsApiCfg.servers[STI.ServerEnvironment].uri}/api/shipments/{UpsApiCfg.servers[STI.ServerEnvironment].settings["ship-version"]}/ship");
                RCO.MaxTimeout = -1;
                if(this.LGX.Proxy != null) RCO.Proxy = this.LGX.Proxy;
                RestClient client = new RestClient(RCO);
                RestRequest req = new RestRequest();
                req.AddHeader("Authorization", $"Bearer {UpsAccessToken.AccessToken}");
                req.AddJsonBody(JsonConvert.SerializeObject(request));
                if(this.log.GetLevel() >= Logger.Level.TRACE) {
                    log.LogTrace($"Request:\n", true);
                    foreach(Parameter p in req.Parameters) log.LogTrace($"{p.Name}: {(p.Name == "Authorization" ? "***" : p.Value)}", true);
                }

                log.LogInfo($"Sending request to {ClassName}...", true);
                RestResponse response;
                try {
                    // A transport failure is logged and rethrown with the same message, and the
                    // outer catch turns it into an ERROR.
                    response = client.ExecutePost(req);
                } catch (Exception X) {
                    log.LogError("Error sending request: " + X.Message, true);
                    log.LogDebug(X.ToString(), true);
                    throw new Exception(X.Message, X.InnerException);
                }

                if(this.log.GetLevel() >= Logger.Level.TRACE) {
                    log.LogTrace($"Response headers:\n", true);
                    foreach(HeaderParameter p in response.Headers) log.LogTrace($"{p.Name}: {p.Value}", true);
                }
                log.LogDebug($"Response [{response.StatusCode}]:\n{response.Content}", true);

                // For HTTP 400 the first error message in the body is thrown and becomes the ERROR
                // text; other status codes go straight to deserialization.
                if(response.StatusCode == System.Net.HttpStatusCode.BadRequest) {
                    JObject joRsp = JObject.Parse(response.Content);
                    throw new Exception(joRsp["response"]["errors"][0]["message"].ToString());
                }

                UPSAPI.Model.Shipment.SHIPResponseWrapper shpRsp = JsonConvert.DeserializeObject<UPSAPI.Model.Shipment.SHIPResponseWrapper>(response.Content);
                // As in Rate, ResponseStatus code "1" means success and any other code is returned
                // as an ERROR with UPS's description and code.
                if(shpRsp.ShipmentResponse.Response.ResponseStatus.Code != "1") {
                    Result.Add(LGXCommon.CreateXError(shpRsp.ShipmentResponse.Response.ResponseStatus.Description, shpRsp.ShipmentResponse.Response.ResponseStatus.Code));
                } else {
                    log.LogDebug("Process shipment results...", true);
                    UPSAPI.Model.Shipment.ShipmentResponse shipment = shpRsp.ShipmentResponse;
                    UPSAPI.Model.Shipment.ShipmentResponseShipmentResults shipmentResults = shipment.ShipmentResults;
                    LGXCommon.Shipment S = new LGXCommon.Shipment();
                    S.ActualRate = new LGXCommon.Charges();
                    S.ListRate = new LGXCommon.Charges();
                    if(shipment.ShipmentResults.ShipmentIdentificationNumber != null) {
                        log.LogDebug($"Master tracking: {shipment.ShipmentResults.ShipmentIdentificationNumber}", true);
                        S.MasterTrackingNumber = shipment.ShipmentResults.ShipmentIdentificationNumber;
                    }
                    if(double.TryParse(shipment.ShipmentResults.BillingWeight.Weight, out tmp.Dbl[1])) S.BilledWeight = tmp.Dbl[1];

                    // ActualRate.Total is set only from negotiated charges; without them it keeps
                    // the value of a freshly created Charges object.
                    if(shipment.ShipmentResults.NegotiatedRateCharges == null) {
                        log.LogDebug("No negotiated rates returned.", true);
                    } else {
                        log.LogDebug("Retrieving negotiated rates...", true);
                        tmp.Dec[0] = 0;
                        decimal.TryParse(shipment.ShipmentResults.NegotiatedRateCharges.TotalCharge.MonetaryValue, out tmp.Dec[0]);
                        S.ActualRate.Total = tmp.Dec[0];
                    }

                    // A missing or malformed total or base leaves 0 in the list rate.
                    tmp.Dec[0] = 0;
                    try {
                        tmp.Dec[0] = decimal.Parse(shipment.ShipmentResults.ShipmentCharges.TotalCharges.MonetaryValue);
                    } catch { } //we don't care if this fails.
                    S.ListRate.Total = tmp.Dec[0];

                    tmp.Dec[0] = 0;
                    try {
                        tmp.Dec[0] = decimal.Parse(shipment.ShipmentResults.ShipmentCharges.BaseServiceCharge.MonetaryValue);
                    } catch { } //we don't care if this fails.
                    S.ListRate.Base = tmp.Dec[0];

                    // Single or list itemized charges are added to ListRate under their mapped
                    // LGX_ID, or "OTHER" without the code suffix used in Rate.
                    if(shipment.ShipmentResults.ShipmentCharges.ItemizedCharges != null) {
                        foreach(UPSAPI.Model.Shipment.ShipmentChargesItemizedCharges itemCharge in shipment.ShipmentResults.ShipmentCharges.ItemizedChargesList ?? new List<UPSAPI.Model.Shipment.ShipmentChargesItemizedCharges> { shipment.ShipmentResults.ShipmentCharges.ItemizedCharge }) {
                            XElement XCharge = LGX.GetChargeType(CarrierID, itemCharge.Code);
                            if(decimal.TryParse(itemCharge.MonetaryValue, out tmp.Dec[1])) S.ListRate.Add(XmlLinq.GetElementValueOrDefault(XCharge, "LGX_ID", "OTHER"), tmp.Dec[1]);
                        }
                    }

                    log.LogDebug("Process package results...", true);
                    S.Packages = new List<LGXCommon.Package>();
                    int _iPackage = 0;
                    // Each package result gives one Packages entry with its tracking number and
                    // one label document. Non-GIF labels are passed through with UPS's format
                    // name.
                    foreach(UPSAPI.Model.Shipment.ShipmentResultsPackageResults pkg in shipment.ShipmentResults.PackageResultList) {
                        _iPackage++;
                        log.LogDebug($"Retrieving package {_iPackage}...", true);
                        if(this.log.GetLevel() >= Logger.Level.TRACE) log.LogTrace($"Package {_iPackage}:\n{JsonConvert.SerializeObject(pkg)}", true);
                        S.Packages.Add(new LGXCommon.Package());
                        tmp.Str[0] = pkg.ShippingLabel.GraphicImage;
                        tmp.Str[1] = pkg.ShippingLabel.ImageFormat.Code.ToString();
                        log.LogDebug($"ShippingLabel format: {pkg.ShippingLabel.ImageFormat.Code}", true);
                        // GIF labels are decoded, set to 200 dpi and rotated 90 degrees. Example:
                        // a 1400x800 image becomes 800x1400 and is copied onto an 800x1200 bitmap,
                        // dropping the bottom 200 rows, which is 4x6 inches at 200 dpi. Any other
                        // size is saved uncropped. PNG or BMP output is used when the label type
                        // asks for it; otherwise the image stays GIF.
                        if(pkg.ShippingLabel.ImageFormat.Code == UPSAPI.Model.Shipment.LabelImageFormat.GIF) {
                            ImageFormat format = ImageFormat.Gif;
                            switch(sLabelType.ToUpper()) {
                                case "PNG":
                                    format = ImageFormat.Png;
                                    break;
                                case "BMP":
                                    format = ImageFormat.Bmp;
                                    break;
                            }
                            using(MemoryStream ms = new MemoryStream(Base64.Decode(tmp.Str[0]))) {
                                using(MemoryStream os = new MemoryStream()) {
                                    Image img = Image.FromStream(ms);
                                    using(Bitmap bm = new Bitmap(img)) {
                                        bm.SetResolution(200, 200);
                                        bm.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                        if(bm.Size == new Size(800, 1400)) {
                                            using(Bitmap abm = new Bitmap(800, 1200)) {
                                                abm.SetResolution(bm.HorizontalResolution, bm.VerticalResolution);
                                                using(Graphics gr = Graphics.FromImage(abm)) {
                                                    gr.DrawImage(bm, 0, 0);
                                                    abm.Save(os, format);
                                                }
                                            }
                                        }
                                        else bm.Save(os, format);
                                    }
                                    // The PDF check is an exact, case-sensitive match; "pdf" falls
                                    // through and returns the converted image instead.
                                    if(sLabelType == "PDF") {
                                        tmp.Str[0] = Base64.Encode(Pdf.PdfSharp.ImageToPdf(os));
                                        tmp.Str[1] = "PDF";
                                    } else {
                                        tmp.Str[0] = Base64.Encode(os.ToArray());
                                        tmp.Str[1] = format.ToString();
                                    }
                                }
                            }
                        }

                        S.Packages.Last().TrackingNumber = pkg.TrackingNumber;
                        S.Packages.Last().Documents.Add(new LGXCommon.Package.Document(tmp.Str[0], tmp.Str[1]));
                    }

                    // If the shipment base is still 0 it is rebuilt from package bases; Value
                    // throws on a null package base, which the outer catch turns into an ERROR.
                    if(S.ListRate.Base == 0) {
                        foreach(Package p in S.Packages) S.ListRate.Base = S.ListRate.Base.Value + p.ListRate.Base.Value;
                    }

                    Result.Add(S.Xml);
                }
            } catch (Exception X) {
                // Exceptions, including the rethrown transport and HTTP 400 errors, become a
                // single ERROR element with the message.
                Result.Add(LGXCommon.CreateXError(X.Message));
            }
            log.LogInfo($"UPS.Ship() end.", true);
            if(this.log.GetLevel() >= Logger.Level.DEBUG) {
                foreach(XElement XResult in Result) log.LogDebug(XResult.ToString(), false);
            }

            return Result;
        }

        /// <summary>
        /// Cancels a shipment by sending DELETE to the void endpoint with MASTER_TRACKING_NUMBER
        /// appended. No success element is ever added, so an empty result list means no error was
        /// detected; only HTTP 400 and exceptions produce ERROR entries.
        /// </summary>
        public List<XElement> Void(XElement XRq)
        {
            log.LogInfo($"{ClassName}.Void() start...", true);
            log.LogDebug(XRq.ToString(), false);
            List<XElement> Result = new List<XElement> { };
            ShipTransactionInfo STI = null;
            Token UpsAccessToken = null;
            if(!TransactionInit(XRq, ref Result, ref STI, ref UpsAccessToken)) return Result;

            try {
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                log.LogInfo("Creating UPS Void Request...", true);
                log.LogInfo($"Generate {ClassName} api void request...", true);
                // The version segment comes from the "void-version" setting. An absent
                // MASTER_TRACKING_NUMBER gives an empty string, so the URL ends at "cancel/".
                RestClientOptions RCO = new RestClientOptions($"{UpsApiCfg.servers[STI.ServerEnvironment].uri}/api/shipments/{UpsApiCfg.servers[STI.ServerEnvironment].settings["void-version"]}/void/cancel/" + $"{XmlLinq.ReadXPath(XRq, $"//MASTER_TRACKING_NUMBER", "")}");
                RCO.MaxTimeout = -1;
                if(this.LGX.Proxy != null) RCO.Proxy = this.LGX.Proxy;
                RestClient client = new RestClient(RCO);
                RestRequest req = new RestRequest();
                req.AddHeader("Authorization", $"Bearer {UpsAccessToken.AccessToken}");
                if(this.log.GetLevel() >= Logger.Level.TRACE) {
                    log.LogTrace($"Request:\n", true);
                    foreach(Parameter p in req.Parameters) log.LogTrace($"{p.Name}: {(p.Name == "Authorization" ? "***" : p.Value)}", true);
                }

                log.LogInfo($"Sending request to {ClassName}...", true);
                RestResponse response;
                try {
                    // A transport failure is logged and rethrown, then reported as an ERROR by the
                    // outer catch.
                    response = client.Execute(req, Method.Delete);
                } catch(Exception X) {
                    log.LogError("Error sending request: " + X.Message, true);
                    log.LogDebug(X.ToString(), true);
                    throw new Exception(X.Message, X.InnerException);
                }

                if(this.log.GetLevel() >= Logger.Level.TRACE) {
                    log.LogTrace($"Response headers:\n", true);
                    foreach(HeaderParameter p in response.Headers) log.LogTrace($"{p.Name}: {p.Value}", true);
                }
                log.LogDebug($"Response [{response.StatusCode}]:\n{response.Content}", true);

                // Only status 400 is read as a failure, using the first error message in the body;
                // any other status returns the list without an error.
                if(response.StatusCode == System.Net.HttpStatusCode.BadRequest) {
                    JObject joRsp = JObject.Parse(response.Content);
                    throw new Exception(joRsp["response"]["errors"][0]["message"].ToString());
                }

            } catch (Exception X) {
                Result.Add(LGXCommon.CreateXError(X.Message));
            }
            log.LogInfo($"UPS.Void() end.", true);
            if(this.log.GetLevel() >= Logger.Level.DEBUG) {
                foreach(XElement XResult in Result) log.LogDebug(XResult.ToString(), false);
            }
            return Result;
        }
    }
}
