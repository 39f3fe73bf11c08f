/*
 * Connects the LGX host interface to the carrier's SOAP web services for rating, shipping,
 * end-of-day close and void. The constructor must run first. It loads embedded service, packaging
 * and charge XML into LGX.Config, attaches the shipper list read from the INI file, fills the
 * static lookup dictionaries and sets Initialized. Each public operation checks Initialized, then
 * builds a ShipTransactionInfo from the request XML and fills the generated proxy request objects.
 * It calls the service and turns the response into a list of XElement results such as INFO, ERROR,
 * shipment, MANIFEST or VOID. Helper methods take the proxy object by ref and choose between the
 * estimate and shipping proxy types by runtime type. They also share the static Temp scratch slots
 * with the public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Xml.XPath;
using System.Diagnostics;
using System.Xml;
using System.Net;
using System.Reflection;

using TalvaTo;
using CalvoVel;
using static CalvoVel.LGXCommon;
using Settings = global::Purolator.Properties.Settings;
using Puro_EstimateSvc_V2_2 = global::Purolator.Puro_EstimateSvc_V2_2;
using Puro_ShippingSvc_V2_2 = global::Purolator.Puro_ShippingSvc_V2_2;
using Puro_DocumentsSvc_V1_4 = global::Purolator.Puro_DocumentsSvc_V1_4;
using Puro_ServiceAvailabilitySvc_V2_0 = global::Purolator.Puro_ServiceAvailabilitySvc_V2_0;

namespace MIRITIA
{
    /// <summary>
    /// Each public operation returns a List&lt;XElement&gt; instead of throwing. Setup failures,
    /// service-reported errors and exceptions all become ERROR elements, and INFO or INFORMATION
    /// elements gathered before a failure stay in the same list.
    /// </summary>
    public class Purolator
    {
        /// <summary>
        /// Holds the runtime type name. It prefixes log lines and forms the embedded resource names
        /// "{ClassName}.Resources.Services.xml", "Packaging.xml" and "Charges.xml", so renaming the
        /// class changes which resources are looked up.
        /// </summary>
        public string ClassName;
        /// <summary>
        /// Names the child element this adapter adds under LGX.Config. It is also the key passed to
        /// LGX.GetChargeType and the CARRIER value written into each MANIFEST result.
        /// </summary>
        public const string CarrierID = "PURO";
        public const string CarrierName = "Purolator";
        /// <summary>
        /// Writes to the file set up in the constructor. GetLevel() is compared against 5
        /// throughout, and only at level 5 or higher are full request and response objects
        /// serialised into the log.
        /// </summary>
        private Logger log;
        /// <summary>
        /// Static, so one successful construction marks every instance as ready. Rate, Ship, Close
        /// and Void each return a single ERROR element while it is false.
        /// </summary>
        public static bool Initialized = false;

        /// <summary>
        /// The host interface passed into the constructor. It provides Config, Proxy, Countries,
        /// LoadShippers, GetChargeType and InitializeTransactionInfo to every operation.
        /// </summary>
        private LgxInterface LGX;
        /// <summary>
        /// Full path of "{CarrierName}.ini" inside the GLOBAL SETTINGS_DIR. It is static and is
        /// overwritten by every construction.
        /// </summary>
        private static string Ini;

        /// <summary>
        /// Rebuilt on each construction with a single code-to-description entry.
        /// </summary>
        public static Dictionary<string, string> ChargeTypes;

        /// <summary>
        /// Maps short prefixes to XML namespaces. The rate, ship and void prefixes all point at the
        /// same v2 namespace, while getdocs uses v1.
        /// </summary>
        public static Dictionary<string, XNamespace> NS;
        /// <summary>
        /// Relative endpoint paths keyed by request element name. CreateShipmentRequest and
        /// VoidShipmentRequest share the same shipping path.
        /// </summary>
        public static Dictionary<string, string> URL;
        /// <summary>
        /// SOAP action URIs keyed by the same request names as URL, so the two dictionaries must be
        /// kept in step.
        /// </summary>
        public static Dictionary<string, string> SoapAction;
        public static XDocument XDCountries;

        /// <summary>
        /// Static scratch slots (Xml, Str, Dec, DateTime, Obj) shared by every instance and every
        /// call. A slot's value holds only until the next write, and the helper methods overwrite
        /// Str and Dec slots that their callers also use.
        /// </summary>
        static TempVars Temp = new TempVars();

        #region API Initialization
        /// <summary>
        /// Builds this carrier's configuration and static state. It must finish before any
        /// operation can succeed, because Initialized is set only on the last step.
        /// </summary>
        public Purolator(ref LgxInterface LGXI)
        {
            ClassName = GetType().Name;
            LGX = LGXI;
            // Adds a fresh carrier element on every construction. INITIALIZED is written as N
            // first and flipped to Y only at the end, so a throw part-way leaves it at N.
            LGX.Config.Add(new XElement(CarrierID));
            LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
            // The log file is "MIRITIA-{CarrierName}.log" inside the GLOBAL LOG_DIR.
            LGX.Config.Element(CarrierID).Add(new XElement("LOG", Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR"), string.Format("MIRITIA-{0}.log", CarrierName))));
            // LOG_LEVEL defaults to "1". int.Parse runs outside any try block, so a non-numeric
            // level throws out of the constructor before Initialized is set.
            log = new Logger(LGX.Config.Element(CarrierID).TryGetElementValue("LOG"), (Logger.Level)int.Parse(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL", "1")));

            log.LogInfo(string.Format("{0}.Initialize(): Start.", CarrierName));

            // Settings file name is the carrier name plus ".ini". It is read through
            // LGX.LoadShippers further down.
            Ini = Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("SETTINGS_DIR"), string.Format("{0}.ini", CarrierName));

            #region Initialize properties

            #region Properties - Services
            // Each of the three resource loads has its own try/catch. A missing or unreadable
            // resource is logged and the next load still runs, so initialisation can complete with
            // part of the configuration absent.
            try
            {
                log.LogDebug("Building service list...");
                using (Stream S = Resources.GetManifestResourceStream_CaseInsensitive
                    (Assembly.GetExecutingAssembly(), string.Format("{0}.Resources.Services.xml", ClassName)))
                {
                    // LoadXmlResourceStream receives LGX by ref and merges the resource XML into
                    // the host's data.
                    LGXCommon.LoadXmlResourceStream(ref LGX, S);
                }
            }
            catch (Exception ex) { log.LogError(ex.Message); log.LogDebug(string.Format("{0}", ex)); }
            #endregion

            #region Properties - Packaging Types
            try
            {
                log.LogDebug("Building packaging list...");
                using (Stream S = Resources.GetManifestResourceStream_CaseInsensitive
                    (Assembly.GetExecutingAssembly(), string.Format("{0}.Resources.Packaging.xml", ClassName)))
                {
                    LGXCommon.LoadXmlResourceStream(ref LGX, S);
                }
            }
            catch (Exception ex) { log.LogError(ex.Message); log.LogDebug(string.Format("{0}", ex)); }
            #endregion

            #region Properties - Charge Types
            // Unlike the services and packaging loads, a failure here is written only at debug
            // level, not as an error.
            try
            {
                log.LogDebug("Building charges list...");
                using (Stream S = Resources.GetManifestResourceStream_CaseInsensitive
                    (Assembly.GetExecutingAssembly(), string.Format("{0}.Resources.Charges.xml", ClassName)))
                {
                    LGXCommon.LoadXmlResourceStream(ref LGX, S);
                }
            }
            catch (Exception ex) { log.LogDebug(string.Format("{0}", ex)); }
            #endregion

            #endregion

            // Temp.Xml[0] only carries the loaded shipper XML long enough to attach it under the
            // carrier's config element. Later reads of that slot see whatever was written last.
            Temp.Xml[0] = LGX.LoadShippers(Ini);
            LGX.Config.Element(CarrierID).Add(Temp.Xml[0]);

            #region Fill static dictionaries

            // All four dictionaries are recreated on every construction, replacing the static
            // instances that earlier objects filled.
            ChargeTypes = new Dictionary<string, string>();
            ChargeTypes.Add("100", "ADDITIONAL HANDLING");

            NS = new Dictionary<string, XNamespace>();
            NS.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            NS.Add("xsd", "http://www.w3.org/2001/XMLSchema");
            NS.Add("rate", "http://purolator.com/pws/datatypes/v2");
            NS.Add("ship", "http://purolator.com/pws/datatypes/v2");
            NS.Add("void", "http://purolator.com/pws/datatypes/v2");
            NS.Add("getdocs", "http://purolator.com/pws/datatypes/v1");

            URL = new Dictionary<string, string>();
            URL.Add("GetFullEstimateRequest", "/EWS/V2/Estimating/EstimatingService.asmx");
            URL.Add("CreateShipmentRequest", "/EWS/V2/Shipping/ShippingService.asmx");
            URL.Add("GetDocumentsRequest", "/EWS/V1/ShippingDocuments/ShippingDocumentsService.asmx");
            URL.Add("VoidShipmentRequest", "/EWS/V2/Shipping/ShippingService.asmx");

            SoapAction = new Dictionary<string, string>();
            SoapAction.Add("GetFullEstimateRequest", "http://purolator.com/pws/service/v2/GetFullEstimate");
            SoapAction.Add("CreateShipmentRequest", "http://purolator.com/pws/service/v2/CreateShipment");
            SoapAction.Add("GetDocumentsRequest", "http://purolator.com/pws/service/v1/GetDocuments");
            SoapAction.Add("VoidShipmentRequest", "http://purolator.com/pws/service/v2/VoidShipment");

            #endregion

            // INITIALIZED becomes Y and the static flag becomes true only after every earlier step
            // has run without escaping the constructor.
            LGX.Config.Element(CarrierID).SetOrAddElementValue("INITIALIZED", "Y");
            Initialized = true;

            log.LogDebug(string.Format("{0}.Initialize(): End.", ClassName));
        }
        #endregion
        #region Rating
        /// <summary>
        /// Quotes one service. With the shipper's PREVALIDATECITYPROVINCE flag set, it first
        /// validates the consignee postal code and may rewrite the consignee's city and province.
        /// It then sends GetFullEstimate and returns INFO, ERROR or one shipment-rate element. All
        /// failures after setup are logged and also returned as an ERROR.
        /// </summary>
        public List<XElement> Rate(XElement XRq)
        {
            // Below level 5 only a start marker is logged. At level 5 or higher the whole request
            // XML goes to the debug log.
            if ((int)log.GetLevel() < 5)
                log.LogInfo(string.Format("{0}.Rate() start...", ClassName));
            else log.LogDebug(string.Format("{0}.Rate() start:\n{1}", ClassName, XRq));

            // Collects INFO, ERROR and rate elements in the order they are produced. A
            // city/province fix INFO can therefore come before an ERROR or a rate.
            List<XElement> returnXml = new List<XElement>();

            // Guard shared by every public operation. Without it, LGX-dependent calls would run
            // before the constructor finished filling configuration.
            if (!Initialized)
            {
                returnXml.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
                return returnXml;
            }

            LGXCommon.ShipTransactionInfo TI;
            // A failure to build the transaction info from the request returns at once with a
            // single ERROR/MESSAGE element, and no service is called.
            try
            {
                TI = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex), false);
                returnXml.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return returnXml;
            }

            // Reused for timing each of the three prevalidation calls. Restart() resets it before
            // each call.
            Stopwatch SW = new Stopwatch();

            try
            {
                #region Prevalidate
                if ((TI.Origin.Country.Equals("CA") || TI.Shipper.Country.Equals("CA")) || TI.Consignee.Country.Equals("CA"))
                {
                    XElement xPurolatorCountry = LGX.Countries.Elements().Where(X => X.Attribute("ISO").Equals("CA")).FirstOrDefault();
                    if (xPurolatorCountry != null)
                    {
                    }
                }
                // Prevalidation runs only when the shipper's PREVALIDATECITYPROVINCE value is one
                // of YesValues, compared case-insensitively. The default "N" skips the whole
                // block.
                if (LGXCommon.YesValues.Contains(TI.Shipper.GetElement("PREVALIDATECITYPROVINCE", "N"), StringComparer.CurrentCultureIgnoreCase))
                {
                    using (Puro_ServiceAvailabilitySvc_V2_0.ServiceAvailabilityService Svc = new Puro_ServiceAvailabilitySvc_V2_0.ServiceAvailabilityService())
                    using (Puro_EstimateSvc_V2_2.EstimatingService svcEstimateSvc = new Puro_EstimateSvc_V2_2.EstimatingService())
                    {
                        // Endpoint URLs come from settings named
                        // "ServiceAvailableService_URL_{environment}", using the property's
                        // DefaultValue. An environment with no matching property throws here, and
                        // the outer catch turns that into an ERROR.
                        Svc.Url = Settings.Default.Properties[string.Format("ServiceAvailableService_URL_{0}", TI.ServerEnvironment)].DefaultValue.ToString();
                        log.LogDebug(string.Format("URL[{0}]: {1}", TI.ServerEnvironment, Svc.Url));
                        if (LGX.Proxy != null) Svc.Proxy = LGX.Proxy;
                        // GetApiCredentials throws when no user and key can be found. That also
                        // lands in the outer catch, before any request is sent.
                        Svc.Credentials = GetApiCredentials(TI);
                        // Every service call in this file gets a fresh RequestContext with English
                        // language, an empty GroupID and a fixed RequestReference. Only Version
                        // differs between calls.
                        Svc.RequestContextValue = new Puro_ServiceAvailabilitySvc_V2_0.RequestContext();
                        Svc.RequestContextValue.Version = "2.0";
                        Svc.RequestContextValue.Language = Puro_ServiceAvailabilitySvc_V2_0.Language.en;
                        Svc.RequestContextValue.GroupID = "";
                        Svc.RequestContextValue.RequestReference = "RequestReference";

                        svcEstimateSvc.Url = Settings.Default.Properties[string.Format("RateService_URL_{0}", TI.ServerEnvironment)].DefaultValue.ToString();
                        log.LogDebug(string.Format("URL[{0}]: {1}", TI.ServerEnvironment, svcEstimateSvc.Url));
                        if (LGX.Proxy != null)
                        {
                            log.LogDebug("Setting proxy...");
                            svcEstimateSvc.Proxy = LGX.Proxy;
                        }
                        svcEstimateSvc.Credentials = GetApiCredentials(TI);
                        svcEstimateSvc.RequestContextValue = new Puro_EstimateSvc_V2_2.RequestContext();
                        svcEstimateSvc.RequestContextValue.Version = "2.0";
                        svcEstimateSvc.RequestContextValue.Language = Puro_EstimateSvc_V2_2.Language.en;
                        svcEstimateSvc.RequestContextValue.GroupID = "";
                        svcEstimateSvc.RequestContextValue.RequestReference = "RequestReference";

                        // The validation request carries only the consignee's postal code and
                        // country. City and province are left unset on shortAddy.
                        Puro_ServiceAvailabilitySvc_V2_0.ValidateCityPostalCodeZipRequestContainer validateObj = new Puro_ServiceAvailabilitySvc_V2_0.ValidateCityPostalCodeZipRequestContainer();
                        Puro_ServiceAvailabilitySvc_V2_0.ShortAddress shortAddy = new Puro_ServiceAvailabilitySvc_V2_0.ShortAddress();
                        shortAddy.PostalCode = TI.Consignee.Zip;
                        shortAddy.Country = TI.Consignee.Country;
                        validateObj.Addresses = new Puro_ServiceAvailabilitySvc_V2_0.ShortAddress[] { shortAddy };

                        if ((int)log.GetLevel() >= 5)
                        {
                            log.LogDebug(string.Format("Request context:\n{0}", XML.GetXmlFromObject(svcEstimateSvc.RequestContextValue)));
                            log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(validateObj)));
                        }

                        log.LogDebug("Sending ValidateCityPostalCodeZip...");
                        SW.Restart();
                        // A synchronous SOAP call. Network or fault exceptions propagate to the
                        // method's outer catch.
                        Puro_ServiceAvailabilitySvc_V2_0.ValidateCityPostalCodeZipResponseContainer validateRsp = Svc.ValidateCityPostalCodeZip(validateObj);
                        SW.Stop();
                        log.LogDebug(string.Format("Response received in {0}-ms.", SW.ElapsedMilliseconds));

                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(validateRsp)));

                        // Only the first suggested address is considered. Without a suggestion the
                        // consignee is left unchanged.
                        Puro_ServiceAvailabilitySvc_V2_0.SuggestedAddress sugAddy = validateRsp.SuggestedAddresses.FirstOrDefault();
                        if (sugAddy != null)
                        {
                            // When the suggestion's city or province differs from what was sent,
                            // TI.Consignee is overwritten. The service-options call and the full
                            // estimate below then use the suggested values, and an INFO with CODE
                            // CITYSTATEFIX reports the change to the caller.
                            if (shortAddy.City != sugAddy.Address.City || shortAddy.Province != sugAddy.Address.Province)
                            {
                                TI.Consignee.City = sugAddy.Address.City;
                                TI.Consignee.State = sugAddy.Address.Province;
                                returnXml.Add(new XElement("INFO", new XElement("MESSAGE", string.Format("City/State updated to {0}, {1}", TI.Consignee.City, TI.Consignee.State)),
                                    new XElement("CODE", "CITYSTATEFIX"),
                                    new XElement("NEW_CITY", TI.Consignee.City), new XElement("NEW_STATE", TI.Consignee.State)));
                            }
                        }

                        // The shipment date starts as today in yyyy-MM-dd form. It is replaced
                        // only when a SHIPDATE element parses, so an unparseable SHIPDATE quietly
                        // falls back to today.
                        Puro_ServiceAvailabilitySvc_V2_0.GetServicesOptionsRequestContainer gsoRequestObj = new Puro_ServiceAvailabilitySvc_V2_0.GetServicesOptionsRequestContainer();
                        gsoRequestObj.BillingAccountNumber = TI.Shipper.Account;
                        gsoRequestObj.ShipmentDate = DateTime.Today.ToString("yyyy-MM-dd");
                        // The ReadXPath default is today's date already, so a missing SHIPDATE
                        // parses to today. The parsed value passes through Temp.DateTime[0].
                        if (DateTimeTools.TryParseDateString(XRq.ReadXPath("//SHIPDATE", DateTime.Today.ToString("yyyy-MM-dd")), out Temp.DateTime[0]))
                            gsoRequestObj.ShipmentDate = Temp.DateTime[0].ToString("yyyy-MM-dd");
                        Puro_ServiceAvailabilitySvc_V2_0.ShortAddress gsoRcvr = new Puro_ServiceAvailabilitySvc_V2_0.ShortAddress();
                        // Receiver fields are read after the possible fix above, so they reflect
                        // any suggested city and province.
                        gsoRcvr.City = TI.Consignee.City;
                        gsoRcvr.Province = TI.Consignee.State;
                        gsoRcvr.PostalCode = TI.Consignee.Zip;
                        gsoRcvr.Country = TI.Consignee.Country;
                        gsoRequestObj.ReceiverAddress = gsoRcvr;
                        Puro_ServiceAvailabilitySvc_V2_0.ShortAddress gsoSndr = new Puro_ServiceAvailabilitySvc_V2_0.ShortAddress();
                        gsoSndr.City = TI.Origin.City;
                        gsoSndr.Province = TI.Origin.State;
                        gsoSndr.PostalCode = TI.Origin.Zip;
                        gsoSndr.Country = TI.Origin.Country;
                        gsoRequestObj.SenderAddress = gsoSndr;

                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(gsoRequestObj)));

                        log.LogDebug("Sending GetServiceOptions request...");
                        SW.Restart();
                        Puro_ServiceAvailabilitySvc_V2_0.GetServicesOptionsResponseContainer gsoResponseObj = Svc.GetServicesOptions(gsoRequestObj);
                        SW.Stop();
                        log.LogDebug(string.Format("Response received in {0}-ms.", SW.ElapsedMilliseconds));

                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(gsoResponseObj)));
                        // The available service IDs are collected only to write one
                        // comma-separated debug line.
                        List<string> svcIDs = new List<string>();
                        foreach (Puro_ServiceAvailabilitySvc_V2_0.Service svc in gsoResponseObj.Services)
                            svcIDs.Add(svc.ID);
                        log.LogDebug("Service: " + string.Join(", ", svcIDs));

                        // Builds a quick estimate from the sender postal code, the validated
                        // receiver fields and one summed weight in pounds. The response is only
                        // logged.
                        Puro_EstimateSvc_V2_2.GetQuickEstimateRequestContainer qeRq = new Puro_EstimateSvc_V2_2.GetQuickEstimateRequestContainer();

                        #region Build QuickEstimate Request
                        qeRq.BillingAccountNumber = TI.Shipper.Account;
                        qeRq.SenderPostalCode = TI.Origin.Zip;

                        qeRq.PackageType = "CustomerPackaging";

                        qeRq.ReceiverAddress = new Puro_EstimateSvc_V2_2.ShortAddress();
                        qeRq.ReceiverAddress.City = shortAddy.City;
                        qeRq.ReceiverAddress.Province = shortAddy.Province;
                        qeRq.ReceiverAddress.PostalCode = shortAddy.PostalCode;

                        qeRq.ReceiverAddress.Country = shortAddy.Country;

                        qeRq.TotalWeight = new Puro_EstimateSvc_V2_2.TotalWeight();
                        qeRq.TotalWeight.WeightUnit = Puro_EstimateSvc_V2_2.WeightUnit.lb;
                        qeRq.TotalWeight.Value = 0;
                        // Total weight is WEIGHT times QUANTITY summed over every PACKAGE in the
                        // request. For packages of 3 lb × 2 and 5 lb × 1 the total is 11 lb. A
                        // weight that fails to parse adds nothing.
                        foreach (XElement xPackage in XRq.XPathSelectElements("//PACKAGE"))
                        {
                            log.LogDebug(string.Format("Pkg:\n{0}", xPackage));
                            // QUANTITY defaults to 1 when absent. A non-numeric value makes
                            // int.Parse throw, which the outer catch reports as an ERROR.
                            int pkgCount = int.Parse(xPackage.GetElementValueOrDefault("QUANTITY", "1"));

                            if (decimal.TryParse(xPackage.GetElementValueOrDefault("WEIGHT", "0"), out Temp.Dec[1]))
                                qeRq.TotalWeight.Value += (Temp.Dec[1] * pkgCount);
                        }

                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(qeRq)));

                        log.LogDebug("Sending GetQuickEstimate request...");
                        SW.Restart();
                        // The quick-estimate response is logged at level 5 and not read
                        // afterwards.
                        Puro_EstimateSvc_V2_2.GetQuickEstimateResponseContainer qeRsp =
                            svcEstimateSvc.GetQuickEstimate(qeRq);
                        SW.Stop();
                        log.LogDebug(string.Format("Response received in {0}-ms.", SW.ElapsedMilliseconds));

                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(qeRsp)));
                        #endregion
                    }
                }
                #endregion
                #region Build estimate requestObj
                // The full estimate request is built whether or not prevalidation ran. Consignee
                // fields come from TI.Consignee, so they carry any fix made above.
                Puro_EstimateSvc_V2_2.GetFullEstimateRequestContainer requestObj = new Puro_EstimateSvc_V2_2.GetFullEstimateRequestContainer();

                // Alternative services are not requested. The matching estimate is still picked by
                // service ID further down.
                requestObj.ShowAlternativeServicesIndicator = false;

                requestObj.Shipment = new Puro_EstimateSvc_V2_2.Shipment();
                requestObj.Shipment.SenderInformation = new Puro_EstimateSvc_V2_2.SenderInformation();
                requestObj.Shipment.SenderInformation.Address = new Puro_EstimateSvc_V2_2.Address();
                requestObj.Shipment.SenderInformation.Address.Company = TI.Shipper.Company;
                requestObj.Shipment.SenderInformation.Address.Name = TI.Shipper.Contact;
                requestObj.Shipment.SenderInformation.Address.StreetNumber = ""; // not used by Puro
                requestObj.Shipment.SenderInformation.Address.StreetName = TI.Shipper.Address.TryGet(0);
                requestObj.Shipment.SenderInformation.Address.StreetType = "";   // not used by Puro
                requestObj.Shipment.SenderInformation.Address.StreetAddress2 = TI.Shipper.Address.TryGet(1);
                requestObj.Shipment.SenderInformation.Address.StreetAddress3 = TI.Shipper.Address.TryGet(2);
                requestObj.Shipment.SenderInformation.Address.City = TI.Shipper.City;
                requestObj.Shipment.SenderInformation.Address.Province = TI.Shipper.State;
                requestObj.Shipment.SenderInformation.Address.PostalCode = TI.Shipper.Zip;
                requestObj.Shipment.SenderInformation.Address.Country = TI.Shipper.Country;
                // Temp.Obj[0] holds a fresh proxy PhoneNumber that CreatePhoneNumber fills by ref.
                // On failure it returns false and the address keeps no phone. The sender phone
                // comes from TI.Origin, while the other sender fields come from TI.Shipper.
                Temp.Obj[0] = new Puro_EstimateSvc_V2_2.PhoneNumber();
                if (CreatePhoneNumber(TI.Origin.Phone, ref Temp.Obj[0]))
                    requestObj.Shipment.SenderInformation.Address.PhoneNumber = (Puro_EstimateSvc_V2_2.PhoneNumber)Temp.Obj[0];

                requestObj.Shipment.ReceiverInformation = new Puro_EstimateSvc_V2_2.ReceiverInformation();
                requestObj.Shipment.ReceiverInformation.Address = new Puro_EstimateSvc_V2_2.Address();
                requestObj.Shipment.ReceiverInformation.Address.Company = TI.Consignee.Company;
                requestObj.Shipment.ReceiverInformation.Address.Name = TI.Consignee.Contact;
                requestObj.Shipment.ReceiverInformation.Address.StreetName = TI.Consignee.Address.TryGet(0);
                requestObj.Shipment.ReceiverInformation.Address.StreetAddress2 = TI.Consignee.Address.TryGet(1);
                requestObj.Shipment.ReceiverInformation.Address.StreetAddress3 = TI.Consignee.Address.TryGet(2);
                requestObj.Shipment.ReceiverInformation.Address.City = TI.Consignee.City;
                requestObj.Shipment.ReceiverInformation.Address.Province = TI.Consignee.State;
                requestObj.Shipment.ReceiverInformation.Address.PostalCode = TI.Consignee.Zip;
                requestObj.Shipment.ReceiverInformation.Address.Country = TI.Consignee.Country;
                Temp.Obj[0] = new Puro_EstimateSvc_V2_2.PhoneNumber();
                if (CreatePhoneNumber(TI.Consignee.Phone, ref Temp.Obj[0]))
                    requestObj.Shipment.ReceiverInformation.Address.PhoneNumber = (Puro_EstimateSvc_V2_2.PhoneNumber)Temp.Obj[0];

                requestObj.Shipment.PackageInformation = new Puro_EstimateSvc_V2_2.PackageInformation();
                // The quoted service is the LGX service's CarrierServiceID. The same ID is used
                // later to pick the estimate out of the response.
                requestObj.Shipment.PackageInformation.ServiceID = TI.Service.CarrierServiceID;
                requestObj.Shipment.PackageInformation.Description = XRq.ReadXPath("//DESCRIPTION", "");
                requestObj.Shipment.PackageInformation.OptionsInformation = new Puro_EstimateSvc_V2_2.OptionsInformation();

                // totalWeight sums the raw parsed weights. Each Piece instead reports at least 1
                // lb, so a 0.4 lb package adds 0.4 to the total while its piece says 1.
                decimal totalWeight = 0;
                List<Puro_EstimateSvc_V2_2.Piece> pieces = new List<Puro_EstimateSvc_V2_2.Piece>();
                foreach (XElement xPackage in XRq.XPathSelectElements("//PACKAGE"))
                {
                    log.LogDebug(string.Format("Pkg:\n{0}", xPackage));

                    decimal pkgWeight = 0;
                    // An unparseable weight leaves pkgWeight at 0 and is only logged. The piece
                    // then goes out at the 1 lb minimum.
                    if (!decimal.TryParse(xPackage.GetElementValueOrDefault("WEIGHT", "0"), out pkgWeight))
                        log.LogDebug("Unable to parse weight");
                    Puro_EstimateSvc_V2_2.Piece piece = new Puro_EstimateSvc_V2_2.Piece();
                    piece.Weight = new Puro_EstimateSvc_V2_2.Weight();
                    // Math.Max raises any weight below 1 lb, including 0 and negative values, to
                    // exactly 1 lb.
                    piece.Weight.Value = Math.Max(pkgWeight, 1);
                    piece.Weight.WeightUnit = Puro_EstimateSvc_V2_2.WeightUnit.lb;
                    // DIMENSION is preferred over DIMENSIONS and upper-cased before parsing.
                    Temp.Str[0] = xPackage.GetElementValueOrDefault("DIMENSION", xPackage.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
                    // Length, width and height must all parse, or the piece is sent with no
                    // dimensions at all. Values are sent in inches.
                    if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1])
                         && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2])
                         && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                    {
                        log.LogDebug("Dimensions: ", false);
                        piece.Length = new Puro_EstimateSvc_V2_2.Dimension();
                        piece.Length.Value = Temp.Dec[1];
                        piece.Length.DimensionUnit = Puro_EstimateSvc_V2_2.DimensionUnit.@in;
                        piece.Width = new Puro_EstimateSvc_V2_2.Dimension();
                        piece.Width.Value = Temp.Dec[2];
                        piece.Width.DimensionUnit = Puro_EstimateSvc_V2_2.DimensionUnit.@in;
                        piece.Height = new Puro_EstimateSvc_V2_2.Dimension();
                        piece.Height.Value = Temp.Dec[3];
                        piece.Height.DimensionUnit = Puro_EstimateSvc_V2_2.DimensionUnit.@in;
                    }

                    #region Package special services
                    #region Additional Handling or Large Package
                    // Piece-level options for additional handling or large package are set
                    // directly on this Piece object, because Temp.Obj[0] references the same
                    // instance.
                    Temp.Obj[0] = piece;
                    CreateSpecialServices(ref Temp.Obj[0], xPackage, TI);
                    #endregion
                    #endregion

                    // The same Piece instance is added QUANTITY times, so every copy shares one
                    // object. QUANTITY 3 at 2 lb gives three entries and adds 6 lb. QUANTITY 0
                    // adds nothing.
                    int pkgCount = int.Parse(xPackage.GetElementValueOrDefault("QUANTITY", "1"));
                    log.LogDebug("Pkgcount: " + pkgCount.ToString());
                    for (int i = 0; i < pkgCount; i++)
                    {
                        log.LogDebug(i.ToString() + " of " + pkgCount.ToString() + "...");
                        pieces.Add(piece);
                        totalWeight += pkgWeight;
                    }
                }
                log.LogInfo("Package array built.");
                // TotalPieces is the expanded count, so it includes repeats from QUANTITY, not the
                // number of PACKAGE elements.
                requestObj.Shipment.PackageInformation.PiecesInformation = pieces.ToArray();
                requestObj.Shipment.PackageInformation.TotalPieces = pieces.Count;
                requestObj.Shipment.PackageInformation.TotalWeight = new Puro_EstimateSvc_V2_2.TotalWeight();
                requestObj.Shipment.PackageInformation.TotalWeight.Value = totalWeight;
                requestObj.Shipment.PackageInformation.TotalWeight.WeightUnit = Puro_EstimateSvc_V2_2.WeightUnit.lb;

                #region Shipment special services
                log.LogDebug("Build special services...");
                // The OptionsInformation object is passed through Temp.Obj[1] by reference.
                // CreateSpecialServices writes Options and any ExpressChequeAddress straight onto
                // requestObj's instance.
                Temp.Obj[1] = requestObj.Shipment.PackageInformation.OptionsInformation;
                CreateSpecialServices(ref Temp.Obj[1], XRq, TI);
                #endregion

                #region Build PaymentInformation
                // Rating always bills the sender using the shipper's account, whatever TERMS the
                // request carries.
                Puro_EstimateSvc_V2_2.PaymentInformation paymentInfo = new Puro_EstimateSvc_V2_2.PaymentInformation();
                paymentInfo.RegisteredAccountNumber = TI.Shipper.Account;
                paymentInfo.PaymentType = Puro_EstimateSvc_V2_2.PaymentType.Sender;
                paymentInfo.BillingAccountNumber = paymentInfo.RegisteredAccountNumber;
                requestObj.Shipment.PaymentInformation = paymentInfo;
                #endregion

                // Rating and shipping both send PickupType PreScheduled.
                requestObj.Shipment.PickupInformation = new Puro_EstimateSvc_V2_2.PickupInformation();
                requestObj.Shipment.PickupInformation.PickupType = Puro_EstimateSvc_V2_2.PickupType.PreScheduled;

                #endregion
                #region API interaction
                using (Puro_EstimateSvc_V2_2.EstimatingService Svc = new Puro_EstimateSvc_V2_2.EstimatingService())
                {
                    // Uses the "RateService_URL_{environment}" setting, the same setting the
                    // quick-estimate client used.
                    Svc.Url = Settings.Default.Properties[string.Format("RateService_URL_{0}", TI.ServerEnvironment)].DefaultValue.ToString();
                    log.LogDebug(string.Format("URL[{0}]: {1}", TI.ServerEnvironment, Svc.Url));
                    if (LGX.Proxy != null) Svc.Proxy = LGX.Proxy;
                    Svc.Credentials = GetApiCredentials(TI);
                    // Only the user name is logged, and only at level 5 or higher.
                    if ((int)log.GetLevel() >= 5)
                        log.LogDebug(string.Format("Rate svc:\n{0}", ((NetworkCredential)Svc.Credentials).UserName));

                    Svc.RequestContextValue = new Puro_EstimateSvc_V2_2.RequestContext();
                    Svc.RequestContextValue.Version = "2.0";
                    Svc.RequestContextValue.Language = Puro_EstimateSvc_V2_2.Language.en;
                    Svc.RequestContextValue.GroupID = "";
                    Svc.RequestContextValue.RequestReference = "RequestReference";

                    #region Make Request and Handle Response
                    Puro_EstimateSvc_V2_2.GetFullEstimateResponseContainer resultObj;
                    int attempt = 0;
                    bool retry = false;
                    // The loop runs once. It runs a second time only when retry is set, and retry
                    // can be set only while attempt is 1, so GetFullEstimate is called at most
                    // twice.
                    while (attempt == 0 | retry)
                    {
                        retry = false;
                        attempt++;
                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(requestObj)));
                        resultObj = Svc.GetFullEstimate(requestObj);

                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(resultObj)));

                        // The automatic fix is tried only after the first response. A second
                        // city/province error falls through to normal error handling.
                        if (attempt <= 1)
                        {
                            // AUTOFIXCITYPROVINCE is checked against YesValues case-insensitively,
                            // defaulting to "N". Only error code 1100674 whose description
                            // contains "IS ONLY VALID FOR" triggers the fix.
                            if (LGXCommon.YesValues.Contains(TI.Shipper.GetElement("AUTOFIXCITYPROVINCE", "N"), StringComparer.CurrentCultureIgnoreCase))
                            {
                                // LINQ over the error array picks the first error with that code.
                                // Other errors in the same response are not examined here.
                                Puro_EstimateSvc_V2_2.Error cityStateError = resultObj.ResponseInformation.Errors.Where(X => X.Code == "1100674").FirstOrDefault();
                                if (cityStateError != null)
                                {
                                    Temp.Str[1] = "IS ONLY VALID FOR";
                                    if (cityStateError.Description.Contains(Temp.Str[1], StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // Takes the text after the phrase. A description ending
                                        // "...IS ONLY VALID FOR TORONTO, ON." yields " TORONTO,
                                        // ON" once the trailing period is dropped, and that is
                                        // then split into city and province.
                                        string suggestedAddy = cityStateError.Description.Substring(cityStateError.Description.ToUpper().IndexOf(Temp.Str[1]) + Temp.Str[1].Length);
                                        if (suggestedAddy.EndsWith("."))
                                            suggestedAddy = suggestedAddy.Substring(0, suggestedAddy.Length - 1);
                                        // Only the request's receiver address changes here.
                                        // TI.Consignee keeps its earlier value.
                                        requestObj.Shipment.ReceiverInformation.Address.City = suggestedAddy.SplitCityState().TryGet(0, "");
                                        requestObj.Shipment.ReceiverInformation.Address.Province = suggestedAddy.SplitCityState().TryGet(1, "");
                                        returnXml.Add(new XElement("INFO", new XElement("MESSAGE", string.Format("City/State updated to {0}, {1}",
                                            requestObj.Shipment.ReceiverInformation.Address.City, requestObj.Shipment.ReceiverInformation.Address.Province)),
                                            new XElement("CODE", "CITYSTATEFIX"),
                                            new XElement("NEW_CITY", requestObj.Shipment.ReceiverInformation.Address.City),
                                            new XElement("NEW_STATE", requestObj.Shipment.ReceiverInformation.Address.Province)));
                                        // and try again.
                                        retry = true;
                                        // continue skips the rest of the loop body. The first
                                        // response's informational messages and errors are
                                        // dropped, and only the retried response is turned into
                                        // results.
                                        continue;
                                    }
                                }
                            }
                        }

                        // Each informational message becomes an INFO element with MESSAGE and
                        // CODE. These stay in the list even if errors follow.
                        if (resultObj.ResponseInformation.InformationalMessages != null)
                        {
                            foreach (Puro_EstimateSvc_V2_2.InformationalMessage infoRsp in resultObj.ResponseInformation.InformationalMessages)
                                returnXml.Add(new XElement("INFO", new XElement("MESSAGE", infoRsp.Message),
                                    new XElement("CODE", infoRsp.Code)));
                        }

                        if (resultObj.ResponseInformation.Errors != null)
                        {
                            // Any error ends the method at once with the collected INFO and ERROR
                            // elements and no rate. Returning from inside the try also skips the
                            // end-of-Rate log lines.
                            if (resultObj.ResponseInformation.Errors.Count() > 0)
                            {
                                foreach (Puro_EstimateSvc_V2_2.Error error in resultObj.ResponseInformation.Errors)
                                {
                                    // Error code 1100491 is reported with the fixed text "Invalid
                                    // service." instead of the service's description. All other
                                    // codes keep their own description.
                                    if (error.Code == "1100491")
                                    {
                                        returnXml.Add(LGXCommon.CreateXError("Invalid service.", error.Code));
                                    }
                                    else returnXml.Add(LGXCommon.CreateXError(error.Description, error.Code));
                                }
                                return returnXml;
                            }
                        }

                        // Only the estimate whose ServiceID equals the requested one is used. When
                        // none matches, no rate element is added and the list may hold only INFO
                        // elements or be empty.
                        Puro_EstimateSvc_V2_2.ShipmentEstimate shipmentEstimate = resultObj.ShipmentEstimates
                            .Where(X => X.ServiceID == TI.Service.CarrierServiceID).FirstOrDefault();
                        if (shipmentEstimate != null)
                        {
                            LGXCommon.Shipment xmlShipment = new LGXCommon.Shipment();
                            // The XElement tree assembled here and the LGXCommon.Shipment are
                            // filled in parallel. Only xmlShipment.Xml is added to the results.
                            XElement xmlEstimate = new XElement("SHIPMENT", new XElement("COMMON", new XElement("RATES")), new XElement("PACKAGES"));
                            XElement xmlEstimateCommon = new XElement("ACTUAL");
                            XElement xmlEstimatePackages = new XElement("LIST");

                            // Base and total prices are cast from decimal to double for the LGX
                            // rate object.
                            xmlShipment.ActualRate.Base = (double)shipmentEstimate.BasePrice;
                            xmlShipment.ActualRate.Total = (double)shipmentEstimate.TotalPrice;

                            xmlEstimateCommon.Add(new XElement("TOTAL", shipmentEstimate.TotalPrice));
                            xmlEstimateCommon.Add(new XElement("BASE", shipmentEstimate.BasePrice));
                            // Stays null unless a residential option or surcharge is found.
                            // Because it is never set to false, RESIDENTIAL is emitted only as
                            // true.
                            bool? isResidential = null;
                            decimal surcharges = 0;
                            if (shipmentEstimate.OptionPrices != null)
                            {
                                foreach (Puro_EstimateSvc_V2_2.OptionPrice optionPrice in shipmentEstimate.OptionPrices)
                                {
                                    // A charge ID is mapped to the LGX_ID from the carrier's
                                    // charge configuration when one exists. Otherwise the
                                    // carrier's own ID is used as the charge key and element name.
                                    string chargeType = optionPrice.ID;
                                    surcharges += optionPrice.Amount;
                                    // GetChargeType looks the ID up under CarrierID in the charge
                                    // data loaded from Charges.xml in the constructor.
                                    XElement chargeXml = LGX.GetChargeType(CarrierID, chargeType);
                                    if (chargeXml != null)
                                        chargeType = chargeXml.GetElementValueOrDefault("LGX_ID", chargeType);
                                    xmlShipment.ActualRate.Charges.Add(chargeType, (double)optionPrice.Amount);
                                    xmlEstimateCommon.Add(new XElement(chargeType, optionPrice.Amount));
                                         
                                    // The prefix test ignores case, so both domestic and
                                    // international residential-signature options mark the
                                    // shipment residential.
                                    if (optionPrice.ID.StartsWith("ResidentialSignature", StringComparison.OrdinalIgnoreCase))
                                        isResidential = true;
                                }
                            }
                            if (shipmentEstimate.Surcharges != null)
                            {
                                foreach (Puro_EstimateSvc_V2_2.Surcharge surcharge in shipmentEstimate.Surcharges)
                                {
                                    string chargeType = surcharge.Type;
                                    surcharges += surcharge.Amount;
                                    XElement chargeXml = LGX.GetChargeType(CarrierID, chargeType);
                                    if (chargeXml != null)
                                        chargeType = chargeXml.GetElementValueOrDefault("LGX_ID", chargeType);
                                    xmlShipment.ActualRate.Charges.Add(chargeType, (double)surcharge.Amount);
                                    xmlEstimateCommon.Add(new XElement(chargeType, surcharge.Amount));

                                    if (surcharge.Type.Equals("ResidentialDelivery", StringComparison.OrdinalIgnoreCase))
                                        isResidential = true;
                                }
                            }
                            // SURCHARGES is the sum of option prices plus surcharges. An option at
                            // 4.50 and a surcharge at 2.25 give 6.75.
                            xmlEstimateCommon.Add(new XElement("SURCHARGES", surcharges));

                            // Each tax becomes a "{Type}_TAX" charge, and TAX_TOTAL is their sum.
                            // Taxes of 1.20 and 2.00 give TAX_TOTAL 3.20.
                            Temp.Dec[1] = 0;
                            foreach (Puro_EstimateSvc_V2_2.Tax tax in shipmentEstimate.Taxes)
                            {
                                xmlEstimateCommon.Add(new XElement(string.Format("{0}_TAX", tax.Type), tax.Amount));
                                xmlShipment.ActualRate.Charges.Add(string.Format("{0}_TAX", tax.Type), (double)tax.Amount);
                                Temp.Dec[1] += tax.Amount;
                            }
                            // TAX_TOTAL is added even when there are no taxes, with a value of 0.
                            xmlShipment.ActualRate.Charges.Add("TAX_TOTAL", (double)Temp.Dec[1]);
                            // RESIDENTIAL goes into the shipment's Other collection only when a
                            // residential charge was seen above.
                            if (isResidential != null)
                                xmlShipment.Other.Add("RESIDENTIAL", isResidential);
                            xmlEstimate.Element("COMMON").Element("RATES").Add(xmlEstimateCommon);
                            returnXml.Add(xmlShipment.Xml);
                        }
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception after setup, whether a settings lookup, a credential failure, a
                // SOAP fault or a parse error, becomes one ERROR appended after whatever was
                // already collected.
                log.LogError(ex.Message);
                log.LogDebug(ex.ToString());
                returnXml.Add(LGXCommon.CreateXError(ex.Message));
            }

            log.LogInfo(string.Format("{0}.Rate() end.", ClassName));

            // At level 5 every returned element is written to the log before returning.
            if ((int)log.GetLevel() >= 5)
            {
                foreach (XElement xEle in returnXml)
                    log.LogDebug(xEle.ToString(), false);
            }

            return returnXml;
        }
        #endregion
        #region Shipping
        /// <summary>
        /// Creates a shipment. It sends CreateShipment with sender, on-label origin, consignee,
        /// pieces, options, payment and references, then fetches label documents for the returned
        /// PIN. It returns a Shipment element with packages and label data, or INFO and ERROR
        /// elements.
        /// </summary>
        public List<XElement> Ship(XElement XRq)
        {
            // Same level-based start logging as Rate: a short marker below level 5, the full
            // request at 5 or higher.
            if ((int)log.GetLevel() < 5)
                log.LogInfo(string.Format("{0}.Ship() start...", ClassName));
            else log.LogDebug(string.Format("{0}.Ship() start:\n{1}", ClassName, XRq));

            List<XElement> returnXml = new List<XElement>();

            if (!Initialized)
            {
                returnXml.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
                return returnXml;
            }

            LGXCommon.ShipTransactionInfo TI;
            try
            {
                TI = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex), false);
                // Here the setup failure is built with LGXCommon.CreateXError, unlike Rate, which
                // builds a raw ERROR/MESSAGE element.
                returnXml.Add(LGXCommon.CreateXError(ex.Message));
                return returnXml;
            }

            try
            {
                #region Build request

                Puro_ShippingSvc_V2_2.CreateShipmentRequestContainer requestObj = new Puro_ShippingSvc_V2_2.CreateShipmentRequestContainer();
                requestObj.Shipment = new Puro_ShippingSvc_V2_2.Shipment();
                #region Shipper
                // Name and company are truncated to 30 characters. With no contact, the company
                // fills Name and Company is empty. With contact "" and company "ACME LTD", Name
                // becomes "ACME LTD" and Company becomes "".
                Puro_ShippingSvc_V2_2.Address sAddy = new Puro_ShippingSvc_V2_2.Address();
                Temp.Str[1] = TI.Shipper.Contact.Truncate(30);
                Temp.Str[2] = TI.Shipper.Company.Truncate(30);
                // The test is on the truncated contact, so a contact string that is non-empty
                // before truncation keeps both fields filled.
                sAddy.Name = (Temp.Str[1].NullOrEmpty() ? Temp.Str[2] : Temp.Str[1]);
                sAddy.Company = (Temp.Str[1].NullOrEmpty() ? "" : Temp.Str[2]);
                sAddy.StreetNumber = "";
                // Street name is limited to 30 characters and the second and third address lines
                // to 25. StreetNumber and StreetType are sent empty.
                sAddy.StreetName = TI.Shipper.Address.TryGet(0).Truncate(30);
                sAddy.StreetType = "";
                sAddy.StreetAddress2 = TI.Shipper.Address.TryGet(1).Truncate(25);
                sAddy.StreetAddress3 = TI.Shipper.Address.TryGet(2).Truncate(25);
                sAddy.City = TI.Shipper.City.Truncate(30);
                sAddy.Province = TI.Shipper.State;
                sAddy.PostalCode = TI.Shipper.Zip;
                sAddy.Country = TI.Shipper.Country;
                // An empty phone is replaced by "9999999999", which CreatePhoneNumber splits into
                // area code "999" and number "9999999". A phone is therefore always attempted for
                // the sender.
                Temp.Str[0] = TI.Shipper.Phone.NullOrEmpty() ? "9999999999" : TI.Shipper.Phone;
                Temp.Obj[0] = new Puro_ShippingSvc_V2_2.PhoneNumber();
                if (CreatePhoneNumber(Temp.Str[0], ref Temp.Obj[0]))
                    sAddy.PhoneNumber = (Puro_ShippingSvc_V2_2.PhoneNumber)Temp.Obj[0];
                requestObj.Shipment.SenderInformation = new Puro_ShippingSvc_V2_2.SenderInformation();
                requestObj.Shipment.SenderInformation.Address = sAddy;
                #endregion
                #region Origin
                // The origin party is printed as the from-address on the label. It follows the
                // same truncation and name/company rules as the sender.
                Puro_ShippingSvc_V2_2.Address oAddy = new Puro_ShippingSvc_V2_2.Address();
                Temp.Str[1] = TI.Origin.Contact.Truncate(30);
                Temp.Str[2] = TI.Origin.Company.Truncate(30);
                oAddy.Name = (Temp.Str[1].NullOrEmpty() ? Temp.Str[2] : Temp.Str[1]);
                oAddy.Company = (Temp.Str[1].NullOrEmpty() ? "" : Temp.Str[2]);
                oAddy.StreetNumber = "";
                oAddy.StreetName = TI.Origin.Address.TryGet(0).Truncate(30);
                oAddy.StreetType = "";
                oAddy.StreetAddress2 = TI.Origin.Address.TryGet(1).Truncate(25);
                oAddy.StreetAddress3 = TI.Origin.Address.TryGet(2).Truncate(25);
                oAddy.City = TI.Origin.City.Truncate(30);
                oAddy.Province = TI.Origin.State;
                oAddy.PostalCode = TI.Origin.Zip;
                oAddy.Country = TI.Origin.Country;
                Temp.Str[0] = TI.Origin.Phone.NullOrEmpty() ? "9999999999" : TI.Origin.Phone;
                Temp.Obj[0] = new Puro_ShippingSvc_V2_2.PhoneNumber();
                if (CreatePhoneNumber(Temp.Str[0], ref Temp.Obj[0]))
                    oAddy.PhoneNumber = (Puro_ShippingSvc_V2_2.PhoneNumber)Temp.Obj[0];
                requestObj.Shipment.FromOnLabelInformation = new Puro_ShippingSvc_V2_2.FromOnLabelInformation();
                requestObj.Shipment.FromOnLabelInformation.Address = oAddy;
                // FromOnLabelIndicatorSpecified must be true as well, or the serializer leaves the
                // boolean indicator out of the request.
                requestObj.Shipment.FromOnLabelIndicator = true;
                requestObj.Shipment.FromOnLabelIndicatorSpecified = true;
                #endregion
                #region Consignee
                // Same name/company rule as the sender and origin. No StreetNumber or StreetType
                // is set for the consignee.
                Puro_ShippingSvc_V2_2.Address cAddy = new Puro_ShippingSvc_V2_2.Address();
                Temp.Str[1] = TI.Consignee.Contact.Truncate(30);
                Temp.Str[2] = TI.Consignee.Company.Truncate(30);
                cAddy.Name = (Temp.Str[1].NullOrEmpty() ? Temp.Str[2] : Temp.Str[1]);
                cAddy.Company = (Temp.Str[1].NullOrEmpty() ? "" : Temp.Str[2]);
                // The consignee's first street line allows 35 characters, against 30 for sender
                // and origin.
                cAddy.StreetName = TI.Consignee.Address.TryGet(0).Truncate(35);
                cAddy.StreetAddress2 = TI.Consignee.Address.TryGet(1).Truncate(25);
                cAddy.StreetAddress3 = TI.Consignee.Address.TryGet(2).Truncate(25);
                cAddy.City = TI.Consignee.City.Truncate(30);
                cAddy.Province = TI.Consignee.State;
                cAddy.PostalCode = TI.Consignee.Zip;
                cAddy.Country = TI.Consignee.Country;
                // An empty consignee phone also falls back to "9999999999".
                Temp.Str[0] = TI.Consignee.Phone.NullOrEmpty() ? "9999999999" : TI.Consignee.Phone;
                Temp.Obj[0] = new Puro_ShippingSvc_V2_2.PhoneNumber();
                if (CreatePhoneNumber(Temp.Str[0], ref Temp.Obj[0]))
                    cAddy.PhoneNumber = (Puro_ShippingSvc_V2_2.PhoneNumber)Temp.Obj[0];
                requestObj.Shipment.ReceiverInformation = new Puro_ShippingSvc_V2_2.ReceiverInformation();
                requestObj.Shipment.ReceiverInformation.Address = cAddy;
                #endregion
                #region PackageInformation
                requestObj.Shipment.PackageInformation = new Puro_ShippingSvc_V2_2.PackageInformation();
                requestObj.Shipment.PackageInformation.ServiceID = TI.Service.CarrierServiceID;
                requestObj.Shipment.PackageInformation.Description = XRq.ReadXPath("//DESCRIPTION", "");
                #region Pieces specific
                // Piece building matches Rate: minimum 1 lb per piece, inch dimensions only when
                // all three parse, and one shared Piece instance repeated QUANTITY times.
                decimal totalWeight = 0;
                List<Puro_ShippingSvc_V2_2.Piece> pieces = new List<Puro_ShippingSvc_V2_2.Piece>();
                foreach (XElement xPackage in XRq.XPathSelectElements("//PACKAGE"))
                {
                    log.LogDebug(string.Format("Pkg:\n{0}", xPackage));

                    decimal pkgWeight = 0;
                    // Here an unparseable weight is logged as an error, while Rate logs it only at
                    // debug level. The value stays 0 either way.
                    if (!decimal.TryParse(xPackage.GetElementValueOrDefault("WEIGHT", "0"), out pkgWeight))
                        log.LogError("Unable to parse weight.");
                    Puro_ShippingSvc_V2_2.Piece piece = new Puro_ShippingSvc_V2_2.Piece();
                    piece.Weight = new Puro_ShippingSvc_V2_2.Weight();
                    // A 0.3 lb package is sent as a 1 lb piece, while totalWeight still adds 0.3.
                    piece.Weight.Value = Math.Max(pkgWeight, 1);
                    piece.Weight.WeightUnit = Puro_ShippingSvc_V2_2.WeightUnit.lb;
                    Temp.Str[0] = xPackage.GetElementValueOrDefault("DIMENSION", xPackage.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
                    if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1])
                         && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2])
                         && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
                    {
                        log.LogDebug("Dimensions: ", false);
                        piece.Length = new Puro_ShippingSvc_V2_2.Dimension();
                        piece.Length.Value = Temp.Dec[1];
                        piece.Length.DimensionUnit = Puro_ShippingSvc_V2_2.DimensionUnit.@in;
                        piece.Width = new Puro_ShippingSvc_V2_2.Dimension();
                        piece.Width.Value = Temp.Dec[2];
                        piece.Width.DimensionUnit = Puro_ShippingSvc_V2_2.DimensionUnit.@in;
                        piece.Height = new Puro_ShippingSvc_V2_2.Dimension();
                        piece.Height.Value = Temp.Dec[3];
                        piece.Height.DimensionUnit = Puro_ShippingSvc_V2_2.DimensionUnit.@in;
                    }
                    #region Package special services
                    #region Additional Handling or Large Package
                    Temp.Obj[0] = piece;
                    CreateSpecialServices(ref Temp.Obj[0], xPackage, TI);
                    #endregion
                    #endregion
                    // QUANTITY defaults to 1. A non-numeric value throws and becomes an ERROR
                    // through the outer catch.
                    int pkgCount = int.Parse(xPackage.GetElementValueOrDefault("QUANTITY", "1"));
                    log.LogDebug("Pkgcount: " + pkgCount.ToString());
                    for (int i = 0; i < pkgCount; i++)
                    {
                        log.LogDebug(i.ToString() + " of " + pkgCount.ToString() + "...");
                        pieces.Add(piece);
                        totalWeight += pkgWeight;
                    }
                }
                requestObj.Shipment.PackageInformation.PiecesInformation = pieces.ToArray();
                requestObj.Shipment.PackageInformation.TotalPieces = pieces.Count;
                requestObj.Shipment.PackageInformation.TotalWeight = new Puro_ShippingSvc_V2_2.TotalWeight();
                requestObj.Shipment.PackageInformation.TotalWeight.Value = totalWeight;
                requestObj.Shipment.PackageInformation.TotalWeight.WeightUnit = Puro_ShippingSvc_V2_2.WeightUnit.lb;
                #endregion
                #endregion
                #region Package Options specific
                // The shipment-level OptionsInformation object is created first, so
                // CreateSpecialServices can fill its Options and ExpressChequeAddress in place.
                requestObj.Shipment.PackageInformation.OptionsInformation = new Puro_ShippingSvc_V2_2.OptionsInformation();
                #region Shipment special services
                log.LogDebug("Build special services...");
                Temp.Obj[0] = requestObj.Shipment.PackageInformation.OptionsInformation;
                CreateSpecialServices(ref Temp.Obj[0], XRq, TI);
                #endregion
                #endregion
                #region Payment Information
                Puro_ShippingSvc_V2_2.PaymentInformation paymentInfo = new Puro_ShippingSvc_V2_2.PaymentInformation();
                paymentInfo.RegisteredAccountNumber = TI.Shipper.Account;

                // TERMS defaults to "1". The checks use case-sensitive Equals, so "1", "PREPAID"
                // or an empty value mean sender-paid, and a value such as "prepaid" falls to the
                // error branch.
                Temp.Str[1] = XRq.ReadXPath("//COMMON/TERMS", "1");
                Temp.Str[2] = "";
                // Sender-paid bills the shipper's own account number.
                if (Temp.Str[1].Equals("1") || Temp.Str[1].Equals("PREPAID") || Temp.Str[1].Length == 0)
                {   // Prepaid
                    paymentInfo.PaymentType = Puro_ShippingSvc_V2_2.PaymentType.Sender;
                    paymentInfo.BillingAccountNumber = paymentInfo.RegisteredAccountNumber;
                }
                else if (Temp.Str[1].Equals("2") || Temp.Str[1].Equals("COLLECT"))
                {   // Collect / Receiver-paid
                    paymentInfo.PaymentType = Puro_ShippingSvc_V2_2.PaymentType.Receiver;
                    // Receiver-paid bills COMMON/SHIPTO/ACCOUNT_NUMBER. That is empty when the
                    // element is missing, and the request is still sent.
                    paymentInfo.BillingAccountNumber = XRq.ReadXPath("//COMMON/SHIPTO/ACCOUNT_NUMBER", "");
                }
                else if (Temp.Str[1].Equals("3") || Temp.Str[1].Equals("THIRDPARTY"))
                {   // THIRD PARTY
                    paymentInfo.PaymentType = Puro_ShippingSvc_V2_2.PaymentType.ThirdParty;
                    // Third-party bills COMMON/BILLTO/ACCOUNT_NUMBER, defaulting to empty.
                    paymentInfo.BillingAccountNumber = XRq.ReadXPath("//COMMON/BILLTO/ACCOUNT_NUMBER", "");
                }
                else
                {
                    // Unknown terms return an ERROR before any service client is created, so no
                    // shipment is attempted.
                    log.LogDebug("Invalid payment terms: " + Temp.Str[1]);
                    returnXml.Add(new XElement("ERROR", new XElement("MESSAGE", "Invalid payment terms: " + Temp.Str[1])));
                    return returnXml;
                }
                requestObj.Shipment.PaymentInformation = paymentInfo;
                #endregion
                #region Pickup Information
                requestObj.Shipment.PickupInformation = new Puro_ShippingSvc_V2_2.PickupInformation();
                requestObj.Shipment.PickupInformation.PickupType = Puro_ShippingSvc_V2_2.PickupType.PreScheduled;
                #endregion
                #region Additional Information
                // References come from REFERENCE children of the first COMMON element. When no
                // COMMON exists, First() throws, the empty catch swallows it and the list stays
                // empty.
                List<XElement> xReferences = new List<XElement>();
                try
                {
                    // Only REFERENCE elements that are direct children of COMMON are taken, in
                    // document order.
                    xReferences = XRq.Descendants("COMMON").First().Elements("REFERENCE").ToList();
                }
                catch { }
                requestObj.Shipment.OtherInformation = new Puro_ShippingSvc_V2_2.OtherInformation();
                requestObj.Shipment.OtherInformation.SpecialInstructions = XRq.ReadXPath("//COMMON/SPECIAL_INSTRUCTIONS", "");
                requestObj.Shipment.TrackingReferenceInformation = new Puro_ShippingSvc_V2_2.TrackingReferenceInformation();
                // The first four REFERENCE VALUEs fill Reference1 to Reference4, and any further
                // references are not sent.
                if (xReferences.Count > 0)
                {
                    if (xReferences.Count > 0)
                        requestObj.Shipment.TrackingReferenceInformation.Reference1 = xReferences[0].TryGetElementValue("VALUE", "");
                    if (xReferences.Count > 1)
                        requestObj.Shipment.TrackingReferenceInformation.Reference2 = xReferences[1].TryGetElementValue("VALUE", "");
                    if (xReferences.Count > 2)
                        requestObj.Shipment.TrackingReferenceInformation.Reference3 = xReferences[2].TryGetElementValue("VALUE", "");
                    if (xReferences.Count > 3)
                        requestObj.Shipment.TrackingReferenceInformation.Reference4 = xReferences[3].TryGetElementValue("VALUE", "");

                    // A reference whose TYPE is DEPT supplies the cost centre. Otherwise
                    // COST_CENTER is used, then DEPARTMENT, then empty.
                    XElement xDept = xReferences.Where(x => x.GetElementValueOrDefault("TYPE", "") == "DEPT").FirstOrDefault();
                    if (xDept != null)
                        requestObj.Shipment.OtherInformation.CostCentre = xDept.GetElementValueOrDefault("VALUE", "");
                    else requestObj.Shipment.OtherInformation.CostCentre =
                        XRq.ReadXPath("//COMMON/COST_CENTER", XRq.ReadXPath("//COMMON/DEPARTMENT", ""));
                }
                else
                {
                    // Without REFERENCE elements the flat COMMON/REFERENCE1 to REFERENCE4 elements
                    // are read instead, each defaulting to empty.
                    requestObj.Shipment.TrackingReferenceInformation.Reference1 = XRq.ReadXPath("//COMMON/REFERENCE1", "");
                    requestObj.Shipment.TrackingReferenceInformation.Reference2 = XRq.ReadXPath("//COMMON/REFERENCE2", "");
                    requestObj.Shipment.TrackingReferenceInformation.Reference3 = XRq.ReadXPath("//COMMON/REFERENCE3", "");
                    requestObj.Shipment.TrackingReferenceInformation.Reference4 = XRq.ReadXPath("//COMMON/REFERENCE4", "");

                    requestObj.Shipment.OtherInformation.CostCentre =
                        XRq.ReadXPath("//COMMON/COST_CENTER", XRq.ReadXPath("//COMMON/DEPARTMENT", ""));
                }
                #endregion

                // Thermal is the printer type for the created shipment. The label output format is
                // chosen separately in the document request below.
                requestObj.PrinterType = Puro_ShippingSvc_V2_2.PrinterType.Thermal;

                #endregion
                #region API interaction
                // Create the web service client and assign the Url from config
                using (Puro_ShippingSvc_V2_2.ShippingService Svc = new Puro_ShippingSvc_V2_2.ShippingService())
                {
                    // The shipping endpoint comes from "ShipService_URL_{environment}". Close and
                    // Void use the same setting.
                    Svc.Url = Settings.Default.Properties[string.Format("ShipService_URL_{0}", TI.ServerEnvironment)].DefaultValue.ToString();
                    log.LogDebug(string.Format("URL[{0}]: {1}", TI.ServerEnvironment, Svc.Url));
                    if (LGX.Proxy != null) Svc.Proxy = LGX.Proxy;
                    Svc.Credentials = GetApiCredentials(TI);
                    Svc.RequestContextValue = new Puro_ShippingSvc_V2_2.RequestContext();
                    Svc.RequestContextValue.Version = "2.0";
                    Svc.RequestContextValue.Language = Puro_ShippingSvc_V2_2.Language.en;
                    Svc.RequestContextValue.GroupID = "";
                    Svc.RequestContextValue.RequestReference = "RequestReference";

                    #region Make Request and Handle Response
                    Puro_ShippingSvc_V2_2.CreateShipmentResponseContainer resultObj;
                    int attempt = 0;
                    bool retry = false;
                    // Same at-most-two-attempts loop as Rate. CreateShipment is retried only once,
                    // after an automatic city/province fix.
                    while (attempt == 0 | retry)
                    {
                        retry = false;
                        attempt++;
                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(requestObj)));
                        resultObj = Svc.CreateShipment(requestObj);
                        if ((int)log.GetLevel() >= 5)
                            log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(resultObj)));

                        if (attempt <= 1)
                        {
                            if (LGXCommon.YesValues.Contains(TI.Shipper.GetElement("AUTOFIXCITYPROVINCE", "N"), StringComparer.CurrentCultureIgnoreCase))
                            {
                                // Only error code 1100674 triggers the fix, and only when the
                                // shipper's AUTOFIXCITYPROVINCE flag is in YesValues.
                                Puro_ShippingSvc_V2_2.Error cityStateError = resultObj.ResponseInformation.Errors.Where(X => X.Code == "1100674").FirstOrDefault();
                                if (cityStateError != null)
                                {
                                    Temp.Str[1] = "IS ONLY VALID FOR";
                                    if (cityStateError.Description.Contains(Temp.Str[1], StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // Takes the text after "IS ONLY VALID FOR". For "...IS
                                        // ONLY VALID FOR TORONTO, ON." the result is "TORONTO" and
                                        // "ON" after the split and trim below.
                                        string suggestedAddy = cityStateError.Description.Substring(cityStateError.Description.ToUpper().IndexOf(Temp.Str[1]) + Temp.Str[1].Length);
                                        if (suggestedAddy.EndsWith("."))
                                            suggestedAddy = suggestedAddy.Truncate(suggestedAddy.Length - 1);
                                        // The suggestion is split on the comma and trimmed. Text
                                        // with no comma makes index [1] throw, and the outer catch
                                        // reports that as an ERROR.
                                        requestObj.Shipment.ReceiverInformation.Address.City = suggestedAddy.Split(',')[0].Trim();
                                        requestObj.Shipment.ReceiverInformation.Address.Province = suggestedAddy.Split(',')[1].Trim();
                                        returnXml.Add(new XElement("INFO", new XElement("MESSAGE", string.Format("City/State updated to {0}, {1}",
                                            requestObj.Shipment.ReceiverInformation.Address.City, requestObj.Shipment.ReceiverInformation.Address.Province)),
                                            new XElement("CODE", "CITYSTATEFIX"),
                                            new XElement("NEW_CITY", requestObj.Shipment.ReceiverInformation.Address.City),
                                            new XElement("NEW_STATE", requestObj.Shipment.ReceiverInformation.Address.Province)));
                                        // and try again.
                                        retry = true;
                                        continue;
                                    }
                                }
                            }
                        }

                        if (resultObj.ResponseInformation.InformationalMessages != null)
                        {
                            foreach (Puro_ShippingSvc_V2_2.InformationalMessage infoRsp in resultObj.ResponseInformation.InformationalMessages)
                                returnXml.Add(new XElement("INFO", new XElement("MESSAGE", infoRsp.Message),
                                    new XElement("CODE", infoRsp.Code)));
                        }

                        // Any error stops the method with INFO and ERROR elements only. Code
                        // 1100491 is reported as "Invalid service.".
                        if (resultObj.ResponseInformation.Errors.Count() > 0)
                        {
                            foreach (Puro_ShippingSvc_V2_2.Error error in resultObj.ResponseInformation.Errors)
                            {
                                if (error.Code == "1100491")
                                    returnXml.Add(LGXCommon.CreateXError("Invalid service.", error.Code));
                                else
                                {
                                    // An error with an empty Description is reported using its
                                    // AdditionalInformation text.
                                    Temp.Str[1] = error.Description;
                                    if (Temp.Str[1].NullOrEmpty())
                                        Temp.Str[1] = error.AdditionalInformation;
                                    returnXml.Add(LGXCommon.CreateXError(Temp.Str[1], error.Code));
                                }
                            }
                            return returnXml;
                        }

                        // The shipment PIN becomes the master tracking number, and each piece PIN
                        // becomes one Package in response order.
                        Shipment xShipment = new Shipment();
                        xShipment.MasterTrackingNumber = resultObj.ShipmentPIN.Value;
                        xShipment.Packages = new List<Package>();
                        // Packages are created from the response's piece PINs, not from the
                        // request's PACKAGE elements.
                        foreach (Puro_ShippingSvc_V2_2.PIN piecePin in resultObj.PiecePINs)
                            xShipment.Packages.Add(new Package(piecePin.Value));

                        #region GetDocument request
                        using (Puro_DocumentsSvc_V1_4.ShippingDocumentsService docSvc = new Puro_DocumentsSvc_V1_4.ShippingDocumentsService())
                        {
                            // Labels are fetched from a separate documents service configured by
                            // "DocumentService_URL_{environment}", using the same credentials and
                            // proxy as the shipment call.
                            docSvc.Url = Settings.Default.Properties[string.Format("DocumentService_URL_{0}", TI.ServerEnvironment)].DefaultValue.ToString();
                            log.LogDebug(string.Format("URL[{0}]: {1}", TI.ServerEnvironment, docSvc.Url));
                            if (LGX.Proxy != null) docSvc.Proxy = LGX.Proxy;
                            docSvc.Credentials = GetApiCredentials(TI);
                            docSvc.RequestContextValue = new Puro_DocumentsSvc_V1_4.RequestContext();
                            // The documents service is sent context Version "1.3", unlike the
                            // "2.0" used by the shipping calls.
                            docSvc.RequestContextValue.Version = "1.3";
                            docSvc.RequestContextValue.Language = Puro_DocumentsSvc_V1_4.Language.en;
                            docSvc.RequestContextValue.GroupID = "";
                            docSvc.RequestContextValue.RequestReference = "RequestReference";

                            Puro_DocumentsSvc_V1_4.GetDocumentsRequestContainer docRq =
                                new Puro_DocumentsSvc_V1_4.GetDocumentsRequestContainer();

                            // LABEL_TYPE is taken from the request first, then the shipper's
                            // settings, then the carrier config, then the GLOBAL config, and
                            // finally defaults to "PDF".
                            Temp.Str[1] = XRq.ReadXPath("//LABEL_TYPE", TI.Shipper.GetElement
                                ("LABEL_TYPE", LGX.Config.ReadXPath(string.Format("//{0}/LABEL_TYPE", CarrierID),
                                LGX.Config.ReadXPath("//GLOBAL/LABEL_TYPE", "PDF"))));
                            // The check is case-sensitive, so only exact ZPL, EPL, DPL or PDF are
                            // kept. A value such as "zpl" becomes "PDF".
                            if (!new string[] { "ZPL", "EPL", "DPL", "PDF" }.Contains(Temp.Str[1]))
                                Temp.Str[1] = "PDF";
                            docRq.OutputType = Temp.Str[1];
                            docRq.Synchronous = true;
                            docRq.SynchronousSpecified = true;
                            Puro_DocumentsSvc_V1_4.GetDocumentsResponseContainer docResp;

                            List<Puro_DocumentsSvc_V1_4.DocumentCriteria> documentCriteria =
                                new List<Puro_DocumentsSvc_V1_4.DocumentCriteria>();
                            // One criterion asks for documents for the shipment PIN. The document
                            // type comes from the service definition's LABEL_TYPE, defaulting to
                            // DomesticBillOfLadingThermal.
                            documentCriteria.Add(new Puro_DocumentsSvc_V1_4.DocumentCriteria());
                            documentCriteria.Last().PIN = new Puro_DocumentsSvc_V1_4.PIN();
                            documentCriteria.Last().PIN.Value = resultObj.ShipmentPIN.Value;
                            // The document type string is read from the service XML, separately
                            // from the output format chosen above.
                            documentCriteria.Last().DocumentTypes = new string[] { TI.Service.Xml.ReadXPath("//LABEL_TYPE", "DomesticBillOfLadingThermal") };
                            docRq.DocumentCriterium = documentCriteria.ToArray();

                            if ((int)log.GetLevel() >= 5)
                                log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(docRq)));
                            docResp = docSvc.GetDocuments(docRq);
                            if ((int)log.GetLevel() >= 5)
                                log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(docResp)));

                            // Each returned document is matched to a package by PIN. When its PIN
                            // matches no piece, such as the shipment PIN, a new Package with that
                            // number is appended to hold the label data.
                            foreach (Puro_DocumentsSvc_V1_4.Document doc in docResp.Documents)
                            {
                                Package responsePackage = xShipment.Packages.Where(X => X.TrackingNumber.Equals(doc.PIN.Value)).FirstOrDefault();
                                foreach (Puro_DocumentsSvc_V1_4.DocumentDetail detail in doc.DocumentDetails)
                                {
                                    // The new package is created on the first detail only. Later
                                    // details of the same document reuse responsePackage.
                                    if (responsePackage == null)
                                    {
                                        log.LogDebug(string.Format("No package {0}. Adding package to add label data to...", doc.PIN.Value));
                                        xShipment.Packages.Add(new Package(doc.PIN.Value));
                                        responsePackage = xShipment.Packages.Where(X => X.TrackingNumber.Equals(doc.PIN.Value)).FirstOrDefault();
                                    }
                                    if (responsePackage != null)
                                    {
                                        log.LogDebug(string.Format("Adding label data to package {0}...", doc.PIN.Value));
                                        // Each DocumentDetail's data is stored with the chosen
                                        // output type, so one package can end up with several
                                        // documents.
                                        responsePackage.Documents.Add(new Package.Document(detail.Data, docRq.OutputType));
                                    }
                                }
                            }
                        }
                        #endregion

                        // The shipment element is added only on the success path, after labels are
                        // attached.
                        returnXml.Add(xShipment.Xml);
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex));
                returnXml.Add(LGXCommon.CreateXError(ex.Message));
            }

            log.LogInfo(string.Format("{0}.Ship() end.", ClassName));

            if ((int)log.GetLevel() >= 5)
            {
                foreach (XElement xEle in returnXml)
                    log.LogDebug(xEle.ToString(), false);
            }

            return returnXml;
        }
        #endregion
        #region Closing
        /// <summary>
        /// Runs end-of-day close. It first sends a consolidate request, then asks the documents
        /// service for the shipment manifest for the close date. Each manifest file is downloaded
        /// and returned as a MANIFEST element with base64 DOCUMENT entries.
        /// </summary>
        public List<XElement> Close(XElement XRq)
        {
            if ((int)log.GetLevel() < 5)
                log.LogInfo(string.Format("{0}.Close() start...", ClassName));
            else log.LogDebug(string.Format("{0}.Close() start:\n{1}", ClassName, XRq));

            List<XElement> returnXml = new List<XElement>();

            if (!Initialized)
            {
                returnXml.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
                return returnXml;
            }

            LGXCommon.ShipTransactionInfo TI;
            try
            {
                // At debug level the environment, service and shipper of the transaction are
                // written out before any service call.
                TI = LGX.InitializeTransactionInfo(XRq);
                log.LogDebug(string.Format("TransactionInfo:\n\tEnv: {0}\nService:\n{1}\nShipper:\n{2}",
                    TI.ServerEnvironment, TI.Service, TI.Shipper));
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex), false);
                returnXml.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return returnXml;
            }

            try
            {
                #region Consolidate call
                List<string> trackingNumbers = new List<string>();
                foreach (XElement xTrackingNum in XRq.Descendants("TRACKING_NUMBER"))
                    trackingNumbers.Add(xTrackingNum.Value);

                #region ConsolidateRequest
                // Consolidation errors are added as ERROR elements but do not end the method. The
                // manifest request below still runs.
                using (Puro_ShippingSvc_V2_2.ShippingService Svc = new Puro_ShippingSvc_V2_2.ShippingService())
                {
                    log.LogDebug("Send close request...");
                    Svc.Url = Settings.Default.Properties[string.Format("ShipService_URL_{0}", TI.ServerEnvironment)].DefaultValue.ToString();
                    log.LogDebug(string.Format("URL[{0}]: {1}", TI.ServerEnvironment, Svc.Url));
                    if (LGX.Proxy != null) Svc.Proxy = LGX.Proxy;
                    Svc.Credentials = GetApiCredentials(TI);

                    if ((int)log.GetLevel() >= 5)
                        log.LogDebug(string.Format("Credentials:\n{0}", ((NetworkCredential)Svc.Credentials).UserName));

                    Svc.RequestContextValue = new Puro_ShippingSvc_V2_2.RequestContext();
                    Svc.RequestContextValue.Version = "2.0";
                    Svc.RequestContextValue.Language = Puro_ShippingSvc_V2_2.Language.en;
                    Svc.RequestContextValue.GroupID = "";
                    Svc.RequestContextValue.RequestReference = "RequestReference";

                    // The consolidate container is sent as constructed, with no fields set on it.
                    Puro_ShippingSvc_V2_2.ConsolidateRequestContainer cRequest =
                        new Puro_ShippingSvc_V2_2.ConsolidateRequestContainer();

                    if ((int)log.GetLevel() >= 5)
                    {
                        log.LogDebug(string.Format("Request context:\n{0}", XML.GetXmlFromObject(Svc.RequestContextValue)));
                        log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(cRequest)));
                    }

                    // A synchronous call. Exceptions propagate to the outer catch, which adds an
                    // ERROR and skips the manifest step.
                    Puro_ShippingSvc_V2_2.ConsolidateResponseContainer cResponse = Svc.Consolidate(cRequest);

                    if ((int)log.GetLevel() >= 5)
                        log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(cResponse)));

                    #region Process Response
                    // Close and Void report informational messages as INFORMATION elements, while
                    // Rate and Ship use INFO.
                    if (cResponse.ResponseInformation.InformationalMessages != null)
                    {
                        foreach (Puro_ShippingSvc_V2_2.InformationalMessage infoRsp in cResponse.ResponseInformation.InformationalMessages)
                            returnXml.Add(new XElement("INFORMATION",
                                new XElement("MESSAGE", infoRsp.Message),
                                new XElement("CODE", infoRsp.Code)));
                    }

                    // Each consolidate error becomes an ERROR with its description and code.
                    if (cResponse.ResponseInformation.Errors.Count() > 0)
                    {
                        foreach (Puro_ShippingSvc_V2_2.Error error in cResponse.ResponseInformation.Errors)
                        {
                            returnXml.Add(LGXCommon.CreateXError(error.Description, error.Code));
                        }
                    }
                    #endregion
                }
                #endregion
                #endregion
                #region Manifest documents request
                // The manifest step has its own client and context, with Version "1.3" as in
                // Ship's label request.
                using (Puro_DocumentsSvc_V1_4.ShippingDocumentsService Svc = new Puro_DocumentsSvc_V1_4.ShippingDocumentsService())
                {
                    log.LogDebug("Send manifest request...");
                    // Create the web service client and assign the Url from config
                    ServicePointManager.Expect100Continue = true;
                    // ServicePointManager settings are process-wide. Forcing TLS 1.2 and
                    // Expect100Continue here affects every later HTTP request in the process, not
                    // just this client.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    // The URL comes from "DocumentService_URL_{environment}". Unlike the other
                    // clients, no proxy is assigned.
                    Svc.Url = Settings.Default.Properties[string.Format("DocumentService_URL_{0}", TI.ServerEnvironment)].DefaultValue.ToString();
                    log.LogDebug("URL: " + Svc.Url);
                    // This client uses a fixed credential pair set directly here, not the
                    // shipper's credentials from GetApiCredentials.
                    Svc.Credentials = new System.Net.NetworkCredential("<API_USER>", "<API_KEY>");

                    Svc.RequestContextValue = new Puro_DocumentsSvc_V1_4.RequestContext();
                    Svc.RequestContextValue.Version = "1.3";
                    Svc.RequestContextValue.Language = Puro_DocumentsSvc_V1_4.Language.en;
                    Svc.RequestContextValue.GroupID = "";
                    Svc.RequestContextValue.RequestReference = "RequestReference";

                    Puro_DocumentsSvc_V1_4.GetShipmentManifestDocumentRequestContainer request =
                        new Puro_DocumentsSvc_V1_4.GetShipmentManifestDocumentRequestContainer();
                    Puro_DocumentsSvc_V1_4.GetShipmentManifestDocumentResponseContainer response;

                    List<Puro_DocumentsSvc_V1_4.ShipmentManifestDocumentCriteria> manifestCriteria =
                        new List<Puro_DocumentsSvc_V1_4.ShipmentManifestDocumentCriteria>();
                    manifestCriteria.Add(new Puro_DocumentsSvc_V1_4.ShipmentManifestDocumentCriteria());
                    // The manifest date defaults to today. CLOSE_DATE replaces it only when
                    // DateTimeTools parses it, so an unparseable value silently means today.
                    Temp.DateTime[1] = DateTime.Today;
                    if (DateTimeTools.TryParseDateString
                        (XRq.ReadXPath("//CLOSE_DATE", DateTime.Today.ToString("yyyyMMdd")), out Temp.DateTime[2]))
                        Temp.DateTime[1] = Temp.DateTime[2];
                    // The date is sent as yyyy-MM-dd, whatever format CLOSE_DATE used.
                    manifestCriteria.Last().ManifestDate = Temp.DateTime[1].ToString("yyyy-MM-dd");
                    request.ShipmentManifestDocumentCriterium = manifestCriteria.ToArray();

                    if ((int)log.GetLevel() >= 5)
                        log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(request)));
                    response = Svc.GetShipmentManifestDocument(request);
                    if ((int)log.GetLevel() >= 5)
                        log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(response)));

                    #region Handle response
                    if (response.ResponseInformation.InformationalMessages != null)
                    {
                        foreach (Puro_DocumentsSvc_V1_4.InformationalMessage infoRsp in response.ResponseInformation.InformationalMessages)
                            returnXml.Add(new XElement("INFORMATION",
                                new XElement("MESSAGE", infoRsp.Message),
                                new XElement("CODE", infoRsp.Code)));
                    }

                    // Manifest errors stop the method with the collected INFORMATION and ERROR
                    // elements, unlike consolidate errors above.
                    if (response.ResponseInformation.Errors.Count() > 0)
                    {
                        foreach (Puro_DocumentsSvc_V1_4.Error error in response.ResponseInformation.Errors)
                        {
                            returnXml.Add(LGXCommon.CreateXError(error.Description, error.Code));
                        }
                        return returnXml;
                    }

                    // Each manifest batch becomes one MANIFEST element carrying CARRIER and the
                    // batch's CLOSE_DATE.
                    foreach (Puro_DocumentsSvc_V1_4.ManifestBatch batch in response.ManifestBatches)
                    {
                        Temp.Xml[1] = new XElement("MANIFEST", new XElement("CARRIER", CarrierID));
                        Temp.Xml[1].Add(new XElement("CLOSE_DATE", batch.ShipmentManifestDate));
                        foreach (Puro_DocumentsSvc_V1_4.ManifestBatchDetail detail in batch.ManifestBatchDetails)
                        {
                            // A new WebClient per detail downloads the manifest file from the URL
                            // the service returned. The download uses neither the proxy nor API
                            // credentials.
                            using (WebClient wc = new WebClient())
                            {
                                log.LogDebug(string.Format("Download manifest from {0}", detail.URL));
                                // DownloadData blocks and throws on HTTP failure. The outer catch
                                // then reports an ERROR, and batches already added stay in the
                                // list.
                                byte[] imageBytes = wc.DownloadData(detail.URL);
                                log.LogDebug(string.Format("Manifest downloaded ({0} bytes).", imageBytes.Length));
                                Temp.Xml[2] = new XElement("DOCUMENT");
                                // The document ID is today's date, not the manifest date, so it
                                // can differ when CLOSE_DATE names another day.
                                Temp.Xml[2].Add(new XElement("ID", DateTime.Today.ToString("yyyy-MM-dd")));
                                Temp.Xml[2].Add(new XElement("DATA", TalvaTo.Base64.Encode(imageBytes)));
                                // IMAGETYPE is always PDF, whatever DocumentType reports.
                                Temp.Xml[2].Add(new XElement("IMAGETYPE", "PDF"));
                                Temp.Xml[2].Add(new XElement("URL", detail.URL));
                                Temp.Xml[2].Add(new XElement("DOC_TYPE", detail.DocumentType));
                                Temp.Xml[2].Add(new XElement("DOC_STATUS", detail.DocumentStatus));
                                Temp.Xml[2].Add(new XElement("DESCRIPTION", detail.Description));
                                Temp.Xml[1].Add(Temp.Xml[2]);
                            }
                        }
                        returnXml.Add(Temp.Xml[1]);
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Close's catch only adds an ERROR. Unlike the other operations, Close writes no
                // error, end or result log.
                returnXml.Add(LGXCommon.CreateXError(ex.Message));
            }

            return returnXml;
        }
        #endregion
        #region Void
        /// <summary>
        /// Voids a created shipment by its master tracking number. It returns VOID Y or N, or
        /// INFORMATION and ERROR elements.
        /// </summary>
        public List<XElement> Void(XElement XRq)
        {
            if ((int)log.GetLevel() < 5)
                log.LogInfo(string.Format("{0}.Void() start...", ClassName));
            else log.LogDebug(string.Format("{0}.Void() start:\n{1}", ClassName, XRq));

            List<XElement> returnXml = new List<XElement>();

            if (!Initialized)
            {
                returnXml.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
                return returnXml;
            }

            LGXCommon.ShipTransactionInfo TI;
            try
            {
                TI = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex), false);
                returnXml.Add(LGXCommon.CreateXError(ex.Message));
                return returnXml;
            }

            try
            {
                #region Build request

                using (Puro_ShippingSvc_V2_2.ShippingService Svc = new Puro_ShippingSvc_V2_2.ShippingService())
                {
                    Svc.Url = Settings.Default.Properties[string.Format("ShipService_URL_{0}", TI.ServerEnvironment)].DefaultValue.ToString();
                    log.LogDebug("URL: " + Svc.Url);
                    if (LGX.Proxy != null) Svc.Proxy = LGX.Proxy;
                    Svc.Credentials = GetApiCredentials(TI);

                    Svc.RequestContextValue = new Puro_ShippingSvc_V2_2.RequestContext();
                    // Void sends context Version "2.1", while CreateShipment and Consolidate send
                    // "2.0" on the same service.
                    Svc.RequestContextValue.Version = "2.1";
                    Svc.RequestContextValue.Language = Puro_ShippingSvc_V2_2.Language.en;
                    Svc.RequestContextValue.GroupID = "";
                    Svc.RequestContextValue.RequestReference = "RequestReference";

                    Puro_ShippingSvc_V2_2.VoidShipmentRequestContainer requestObj = new Puro_ShippingSvc_V2_2.VoidShipmentRequestContainer();
                    requestObj.PIN = new Puro_ShippingSvc_V2_2.PIN();
                    // The PIN is the first MASTER_TRACKING_NUMBER anywhere in the request. It is
                    // empty when missing, and the service's errors then report the problem.
                    requestObj.PIN.Value = XRq.ReadXPath("//MASTER_TRACKING_NUMBER", "");
                    if ((int)log.GetLevel() >= 5)
                        log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(requestObj)));
                    // Make the request
                    Puro_ShippingSvc_V2_2.VoidShipmentResponseContainer resultObj = Svc.VoidShipment(requestObj);
                    if ((int)log.GetLevel() >= 5)
                        log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(resultObj)));

                    #region Process Response
                    if (resultObj.ResponseInformation.InformationalMessages != null)
                    {
                        foreach (Puro_ShippingSvc_V2_2.InformationalMessage infoRsp in resultObj.ResponseInformation.InformationalMessages)
                            returnXml.Add(new XElement("INFORMATION",
                                new XElement("MESSAGE", infoRsp.Message),
                                new XElement("CODE", infoRsp.Code)));
                    }

                    // Any service error returns the collected elements without a VOID element.
                    if (resultObj.ResponseInformation.Errors.Count() > 0)
                    {
                        foreach (Puro_ShippingSvc_V2_2.Error error in resultObj.ResponseInformation.Errors)
                        {
                            returnXml.Add(LGXCommon.CreateXError(error.Description, error.Code));
                        }
                        return returnXml;
                    }

                    // VOID reflects the service's ShipmentVoided flag. N means the call succeeded
                    // without errors but the shipment was not voided.
                    returnXml.Add(new XElement("VOID", resultObj.ShipmentVoided ? "Y" : "N"));
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex));
                returnXml.Add(LGXCommon.CreateXError(ex.Message));
            }

            log.LogInfo(string.Format("{0}.Void() end.", ClassName));

            if ((int)log.GetLevel() >= 5)
            {
                foreach (XElement xEle in returnXml)
                    log.LogDebug(xEle.ToString(), false);
            }

            return returnXml;
        }
        #endregion

        /// <summary>
        /// Builds carrier option ID/value pairs from LGX request flags and writes them onto a proxy
        /// Piece or OptionsInformation object. It returns false, leaving the object untouched, when
        /// the type is unsupported or no option applies.
        /// </summary>
        private bool CreateSpecialServices(ref object PuroContainerObj, XElement XSource, LGXCommon.ShipTransactionInfo TI)
        {
            log.LogInfo(string.Format("CreateSpecialServices({0}, {1}, {2}) start.",
                PuroContainerObj.GetType(), XSource.Name, TI.Service.CarrierServiceID));

            TransType transType;
            ContainerType containerType;

            List<KeyValuePair<string, string>> soSource = new List<KeyValuePair<string, string>>();
            // Dispatch uses exact runtime type equality. Estimate or shipping Piece means package
            // level, and estimate or shipping OptionsInformation means shipment level.
            if(PuroContainerObj.GetType() == typeof(Puro_EstimateSvc_V2_2.Piece))
            {
                transType = TransType.Rate;
                containerType = ContainerType.Package;
            }
            else if (PuroContainerObj.GetType() == typeof(Puro_ShippingSvc_V2_2.Piece))
            {
                transType = TransType.Ship;
                containerType = ContainerType.Package;
            }
            else if(PuroContainerObj.GetType() == typeof(Puro_EstimateSvc_V2_2.OptionsInformation))
            {
                transType = TransType.Rate;
                containerType = ContainerType.Shipment;
            }
            else if(PuroContainerObj.GetType() == typeof(Puro_ShippingSvc_V2_2.OptionsInformation))
            {
                transType = TransType.Ship;
                containerType = ContainerType.Shipment;
            }
            else return false;

            // At package level XSource is one PACKAGE element, and only that element's own
            // children are read.
            if(containerType == ContainerType.Package)
            {
                // ADDITIONAL_HANDLING takes priority. LARGE_PACKAGE is checked only when it is not
                // set, so a package gets at most one SpecialHandlingType.
                if(LGXCommon.CheckSpecialServiceFlag(XSource.GetElementValueOrDefault("ADDITIONAL_HANDLING")))
                {
                    soSource.Add(new KeyValuePair<string, string>("SpecialHandling", "true"));
                    soSource.Add(new KeyValuePair<string, string>("SpecialHandlingType", "AdditionalHandling"));
                }
                else if (LGXCommon.CheckSpecialServiceFlag(XSource.GetElementValueOrDefault("LARGE_PACKAGE")))
                {
                    soSource.Add(new KeyValuePair<string, string>("SpecialHandling", "true"));
                    soSource.Add(new KeyValuePair<string, string>("SpecialHandlingType", "LargePackage"));
                }
            }

            // At shipment level XSource is the whole request, and the "//" XPaths search the
            // entire document.
            if(containerType == ContainerType.Shipment)
            {
                decimal insAmount = 0;
                // A missing or unparseable COMMON/INS_AMOUNT leaves insAmount at 0.
                decimal.TryParse(XSource.ReadXPath("//COMMON/INS_AMOUNT", "0"), out insAmount);
                // Package insurance is summed only when no positive shipment amount exists.
                // Packages insured for 100 and 50 give DeclaredValue 150.
                if(insAmount <= 0)
                {
                    foreach(XElement xPkg in XSource.XPathSelectElements("//PACKAGE"))
                    {
                        Temp.Dec[1] = 0;
                        if (decimal.TryParse(xPkg.GetElementValueOrDefault("INS_AMOUNT", "0"), out Temp.Dec[1]))
                            insAmount += Temp.Dec[1];
                    }
                }
                // DeclaredValue is added only for a positive amount, formatted with
                // decimal.ToString.
                if(insAmount > 0)
                    soSource.Add(new KeyValuePair<string, string>("DeclaredValue", insAmount.ToString()));

                decimal codAmount = 0;
                string codPaymentFormat = "";

                // A shipment-level COD amount takes priority, and its FUNDS_TYPE comes from
                // COMMON/COD.
                decimal.TryParse(XSource.ReadXPath("//COMMON/COD/COD_AMOUNT", "0"), out codAmount);
                if (codAmount > 0)
                    codPaymentFormat = XSource.ReadXPath("//COMMON/COD/FUNDS_TYPE", "");
                else
                {
                    // Otherwise package COD amounts are summed. The funds type is taken from the
                    // first package at which the running total is positive. Packages with COD 0
                    // and 25, the second with FUNDS_TYPE G, give 25 paid by MoneyOrder.
                    foreach (XElement xPkg in XSource.XPathSelectElements("//PACKAGE"))
                    {
                        Temp.Dec[1] = 0;
                        if (decimal.TryParse(xPkg.ReadXPath("./COD/COD_AMOUNT", "0"), out Temp.Dec[1]))
                            codAmount += Temp.Dec[1];
                        if (codAmount > 0 && codPaymentFormat.NullOrEmpty())
                            codPaymentFormat = xPkg.ReadXPath("./COD/FUNDS_TYPE", "");
                    }
                }
                // A positive COD amount adds ExpressCheque, the method of payment and the amount,
                // and attaches a return address to the OptionsInformation.
                if (codAmount > 0)
                {
                    soSource.Add(new KeyValuePair<string, string>("ExpressCheque", "true"));
                    Temp.Str[1] = "ExpressChequeMethodOfPayment";
                    // The method of payment uses the funds type found above, from COMMON or from a
                    // package. Only "G" maps to MoneyOrder; anything else,
                    // including an empty value, maps to Cheque.
                    Temp.Str[2] = codPaymentFormat;
                    switch (Temp.Str[2])
                    {
                        case "G":   // Money order
                            Temp.Str[3] = "MoneyOrder";
                            break;
                        default:
                            Temp.Str[3] = "Cheque";
                            break;
                    }
                    soSource.Add(new KeyValuePair<string, string>(Temp.Str[1], Temp.Str[3]));

                    soSource.Add(new KeyValuePair<string, string>("ExpressChequeAmount", codAmount.ToString()));

                    LGXCommon.ShippingParty codAddressParty;

                    // When the shipper XML has no element whose name starts with CODRETURN, the
                    // shipper itself is the COD return party.
                    if (TI.Shipper.Xml.Elements().Where(x => x.Name.LocalName.StartsWith("CODRETURN")).Count() == 0)
                        codAddressParty = TI.Shipper;
                    else
                    {
                        List<string> tempAddress = new List<string>();
                        Temp.Str[1] = TI.Shipper.GetElement("CODRETURNADDRESS1", "");
                        Temp.Str[2] = TI.Shipper.GetElement("CODRETURNADDRESS2", "");
                        Temp.Str[3] = TI.Shipper.GetElement("CODRETURNADDRESS3", "");
                        if (!Temp.Str[1].NullOrEmpty())
                            tempAddress.Add(Temp.Str[1]);
                        if (!Temp.Str[2].NullOrEmpty())
                            tempAddress.Add(Temp.Str[2]);
                        if (!Temp.Str[3].NullOrEmpty())
                            tempAddress.Add(Temp.Str[3]);
                        codAddressParty = new LGXCommon.ShippingParty(LGXCommon.ShippingEntityType.ShipFrom);
                        codAddressParty.Company = TI.Shipper.GetElement("CODRETURNCOMPANY", "");
                        codAddressParty.Contact = TI.Shipper.GetElement("CODRETURNCONTACT", "");
                        codAddressParty.Address = tempAddress.ToArray();
                        codAddressParty.City = TI.Shipper.GetElement("CODRETURNCITY", "");
                        codAddressParty.State = TI.Shipper.GetElement("CODRETURNSTATE", "");
                        codAddressParty.Zip = TI.Shipper.GetElement("CODRETURNZIP", "");
                        codAddressParty.Country = TI.Shipper.GetElement("CODRETURNCOUNTRY", "");
                    }

                    // The return address uses the proxy Address type that matches the transaction.
                    // CreateAddress fills it by ref before it is assigned to ExpressChequeAddress.
                    if (transType == TransType.Rate)
                    {
                        object codAddress = new Puro_EstimateSvc_V2_2.Address();
                        if (CreateAddress(ref codAddress, codAddressParty))
                            ((Puro_EstimateSvc_V2_2.OptionsInformation)PuroContainerObj).ExpressChequeAddress
                                = (Puro_EstimateSvc_V2_2.Address)codAddress;
                    }
                    else if(transType == TransType.Ship)
                    {
                        object codAddress = new Puro_ShippingSvc_V2_2.Address();
                        if (CreateAddress(ref codAddress, codAddressParty))
                            ((Puro_ShippingSvc_V2_2.OptionsInformation)PuroContainerObj).ExpressChequeAddress
                                = (Puro_ShippingSvc_V2_2.Address)codAddress;
                    }
                }
                // SIGNATURE_OPTION is searched at any depth under COMMON, defaulting to "N". Adult
                // is tested first, then yes or REQUIRED, then RELEASE, so only one signature
                // option is added.
                Temp.Str[1] = XSource.ReadXPath("//COMMON//SIGNATURE_OPTION", "N");

                // Adult signature is recognised by "A" or "ADULT".
                if (LGXCommon.CheckSpecialServiceFlag(Temp.Str[1], "A", "ADULT"))
                {
                    soSource.Add(new KeyValuePair<string, string>("AdultSignatureRequired", "true"));
                }
                else if (LGXCommon.CheckSpecialServiceFlag(Temp.Str[1], LGXCommon.YesValues)
                    || LGXCommon.CheckSpecialServiceFlag(Temp.Str[1], "REQUIRED"))
                {
                    // A yes or REQUIRED value picks ResidentialSignatureDomestic when origin and
                    // consignee countries are equal, and ResidentialSignatureIntl otherwise.
                    if (TI.Origin.Country == TI.Consignee.Country)
                        Temp.Str[2] = "ResidentialSignatureDomestic";
                    else Temp.Str[2] = "ResidentialSignatureIntl";

                    soSource.Add(new KeyValuePair<string, string>(Temp.Str[2], "true"));
                }
                else if (LGXCommon.CheckSpecialServiceFlag(Temp.Str[1], "RELEASE", "R"))
                {
                    // RELEASE or R maps to OriginSignatureNotRequired.
                    soSource.Add(new KeyValuePair<string, string>("OriginSignatureNotRequired", "true"));
                }

                // SATURDAY_DELIVERY under COMMON defaults to "N".
                if (LGXCommon.CheckSpecialServiceFlag(XSource.ReadXPath("//COMMON/SATURDAY_DELIVERY", "N")))
                {
                    soSource.Add(new KeyValuePair<string, string>("SaturdayDelivery", "true"));
                }

                // The first package flagged HAZARDOUS adds DangerousGoods, its class and its mode.
                // The break stops the loop, so later hazardous packages do not change the
                // shipment's dangerous goods class.
                foreach (XElement xPkg in XSource.XPathSelectElements("//PACKAGE"))
                {
                    if (LGXCommon.CheckSpecialServiceFlag(xPkg.GetElementValueOrDefault("HAZARDOUS", "N")))
                    {
                        string tType = "";
                        string tMode = "";

                        soSource.Add(new KeyValuePair<string, string>("DangerousGoods", "true"));

                        Temp.Str[1] = xPkg.GetElementValueOrDefault("HAZ_CLASS", "");
                        // HAZ_CLASS is upper-cased with underscores removed before matching.
                        // "limited_qty" becomes "LIMITEDQTY" and maps to LimitedQuantities.
                        switch (Temp.Str[1].ToUpper().Replace("_", ""))
                        {
                            case "LIMITEDQUANTITY":
                            case "LIMITEDQTY":
                                tType = "LimitedQuantities";
                                break;
                            case "LESSTHAN500KGEXEMPT":
                            case "LESSTHAN500KG":
                                tType = "LessThan500kgExempt";
                                break;
                            case "UN3373":
                            case "UN1845":
                                // UN3373 and UN1845 pass the original HAZ_CLASS text through
                                // unchanged, so "UN_3373" is sent as written.
                                tType = Temp.Str[1];
                                break;
                            case "FULLYREGULATED":
                                tType = "FullyRegulated";
                                break;
                        }

                        // An unrecognised or empty class falls back to LimitedQuantities when
                        // LIMITED_QTY is flagged, and to FullyRegulated otherwise.
                        if(tType.NullOrEmpty())
                        {
                            if(LGXCommon.CheckSpecialServiceFlag(xPkg.GetElementValueOrDefault("LIMITED_QTY", "N")))
                                tType = "LimitedQuantities";
                            else tType = "FullyRegulated";
                        }
                        // ground vs. air...
                        tMode = "Ground";
                        // The mode is Air when the carrier service ID contains "Express", ignoring
                        // case, and Ground otherwise.
                        if(TI.Service.CarrierServiceID.Contains("Express", StringComparison.OrdinalIgnoreCase))
                            tMode = "Air";

                        soSource.Add(new KeyValuePair<string, string>("DangerousGoodsClass", tType));
                        soSource.Add(new KeyValuePair<string, string>("DangerousGoodsMode", tMode));

                        break;  // we just need one instance to support d.g. on the shipment
                    }
                }
            }
            // With no collected options the method returns false. Options on the container stay as
            // they were, while an ExpressChequeAddress is only ever set alongside COD options.
            if (soSource.Count == 0) return false;

            // The neutral key/value list is converted into the proxy-specific OptionIDValuePair
            // type, because the estimate and shipping proxies use separate generated classes.
            List<Puro_EstimateSvc_V2_2.OptionIDValuePair> soEstimateSource = new List<Puro_EstimateSvc_V2_2.OptionIDValuePair>();
            List<Puro_ShippingSvc_V2_2.OptionIDValuePair> soShipSource = new List<Puro_ShippingSvc_V2_2.OptionIDValuePair>();
            foreach (KeyValuePair<string, string> soItem in soSource)
            {
                if (transType == TransType.Rate)
                {
                    Puro_EstimateSvc_V2_2.OptionIDValuePair codPair = new Puro_EstimateSvc_V2_2.OptionIDValuePair();
                    codPair.ID = soItem.Key;
                    codPair.Value = soItem.Value;
                    log.LogDebug(string.Format("Adding {0}: <{1}, {2}>", codPair.GetType(), codPair.ID, codPair.Value));
                    soEstimateSource.Add(codPair);
                }
                else if(transType == TransType.Ship)
                {
                    Puro_ShippingSvc_V2_2.OptionIDValuePair codPair2 = new Puro_ShippingSvc_V2_2.OptionIDValuePair();
                    codPair2.ID = soItem.Key;
                    codPair2.Value = soItem.Value;
                    log.LogDebug(string.Format("Adding {0}: <{1}, {2}>", codPair2.GetType(), codPair2.ID, codPair2.Value));
                    soShipSource.Add(codPair2);
                }
            }

            // Options is replaced, not merged, so calling this twice on the same object keeps only
            // the second set.
            bool retVal = false;
            if (transType == TransType.Rate)
            {
                if (containerType == ContainerType.Package)
                {
                    ((Puro_EstimateSvc_V2_2.Piece)PuroContainerObj).Options = soEstimateSource.ToArray();
                    retVal = true;
                }
                else if(containerType == ContainerType.Shipment)
                {
                    ((Puro_EstimateSvc_V2_2.OptionsInformation)PuroContainerObj).Options = soEstimateSource.ToArray();
                    retVal = true;
                }
            }
            else if(transType == TransType.Ship)
            {
                if (containerType == ContainerType.Package)
                {
                    ((Puro_ShippingSvc_V2_2.Piece)PuroContainerObj).Options = soShipSource.ToArray();
                    retVal = true;
                }
                if (containerType == ContainerType.Shipment)
                {
                    ((Puro_ShippingSvc_V2_2.OptionsInformation)PuroContainerObj).Options = soShipSource.ToArray();
                    retVal = true;
                }
            }
            log.LogInfo(string.Format("CreateSpecialServices() done [{0}].", retVal));
            return retVal;
        }
        /// <summary>
        /// Splits a free-form phone string into country code, area code, number and extension, then
        /// copies the parts into an estimate or shipping proxy PhoneNumber. It returns false only
        /// when parsing throws, after setting the ref object to null.
        /// </summary>
        private bool CreatePhoneNumber(string PhoneNumber, ref object PuroPhoneObj)
        {
            log.LogInfo(string.Format("{0}.CreatePhoneNumber({1}, {2}) start...", ClassName, PhoneNumber, PuroPhoneObj.GetType()));

            PhoneNumber phoneObj = new PhoneNumber();
            try
            {
                // Keeps digits only. "+1 (416) 555-0123 x45" becomes "1416555012345".
                phoneObj.Phone = PhoneNumber.DigitsOnly();
                phoneObj.CountryCode = "1";
                // TrimStart removes every leading '1', not just a country prefix. "1416555012345"
                // becomes "416555012345", but "1115550123" becomes "5550123" and ends up with no
                // area code.
                phoneObj.Phone = phoneObj.Phone.TrimStart('1');
                // More than 7 digits means the first 3 are the area code. "416555012345" gives
                // area "416" and leaves "555012345".
                if (phoneObj.Phone.Length > 7)
                {
                    phoneObj.AreaCode = phoneObj.Phone.Substring(0, 3);
                    phoneObj.Phone = phoneObj.Phone.Substring(3);
                }
                // Digits beyond 7 after the area code become the extension. "555012345" gives
                // number "5550123" and extension "45".
                if (phoneObj.Phone.Length > 7)
                {
                    phoneObj.Extension = phoneObj.Phone.Substring(7);
                    phoneObj.Phone = phoneObj.Phone.Substring(0, 7);
                }

                // An object of any other type is left untouched, yet the method still returns true
                // because the object is not null.
                if (PuroPhoneObj.GetType() == typeof(Puro_EstimateSvc_V2_2.PhoneNumber))
                {
                    ((Puro_EstimateSvc_V2_2.PhoneNumber)PuroPhoneObj).CountryCode = phoneObj.CountryCode;
                    ((Puro_EstimateSvc_V2_2.PhoneNumber)PuroPhoneObj).AreaCode = phoneObj.AreaCode;
                    ((Puro_EstimateSvc_V2_2.PhoneNumber)PuroPhoneObj).Phone = phoneObj.Phone; ;
                    ((Puro_EstimateSvc_V2_2.PhoneNumber)PuroPhoneObj).Extension = phoneObj.Extension;
                }
                else if (PuroPhoneObj.GetType() == typeof(Puro_ShippingSvc_V2_2.PhoneNumber))
                {
                    ((Puro_ShippingSvc_V2_2.PhoneNumber)PuroPhoneObj).CountryCode = phoneObj.CountryCode;
                    ((Puro_ShippingSvc_V2_2.PhoneNumber)PuroPhoneObj).AreaCode = phoneObj.AreaCode;
                    ((Puro_ShippingSvc_V2_2.PhoneNumber)PuroPhoneObj).Phone = phoneObj.Phone; ;
                    ((Puro_ShippingSvc_V2_2.PhoneNumber)PuroPhoneObj).Extension = phoneObj.Extension;
                }
            }
            catch (Exception ex)
            {
                // On an exception the ref object is nulled. The caller's Temp slot then holds null
                // and the caller skips assigning a phone.
                log.LogError("Error parsing phone number.");
                log.LogDebug(string.Format("{0}", ex), false);
                PuroPhoneObj = null;
            }

            log.LogInfo(string.Format("{0}.CreatePhoneNumber({1}, {2}) done.", ClassName,
                PhoneNumber, PuroPhoneObj?.GetType()));

            if ((int)log.GetLevel() >= 5 && PuroPhoneObj != null)
                log.LogDebug(string.Format("Phone:\n{0}", PuroPhoneObj));

            // The result reflects only whether PuroPhoneObj is still non-null.
            return (PuroPhoneObj == null ? false : true);
        }
        /// <summary>
        /// Copies a ShippingParty into an estimate or shipping proxy Address matched by exact
        /// runtime type. It returns false and changes nothing for any other type.
        /// </summary>
        private bool CreateAddress(ref object PuroAddressObj, LGXCommon.ShippingParty Party)
        {
            log.LogInfo(string.Format("{0}.CreateAddress({1}, {2}) start...", ClassName, PuroAddressObj.GetType(), Party.GetType()));

            log.LogDebug(Party.Xml.ToString());

            bool retVal = false;
            // The first three party address lines map to StreetName, StreetAddress2 and
            // StreetAddress3. StreetNumber and StreetType are sent empty.
            if (PuroAddressObj.GetType() == typeof(Puro_EstimateSvc_V2_2.Address))
            {
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).Company = Party.Company;
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).Name = Party.Contact;
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).StreetNumber = "";
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).StreetName = Party.Address.TryGet(0);
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).StreetType = "";
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).StreetAddress2 = Party.Address.TryGet(1);
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).StreetAddress3 = Party.Address.TryGet(2);
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).City = Party.City;
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).Province = Party.State;
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).PostalCode = Party.Zip;
                ((Puro_EstimateSvc_V2_2.Address)PuroAddressObj).Country = Party.Country;
                retVal = true;
            }
            else if (PuroAddressObj.GetType() == typeof(Puro_ShippingSvc_V2_2.Address))
            {
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).Company = Party.Company;
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).Name = Party.Contact;
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).StreetNumber = "";
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).StreetName = Party.Address.TryGet(0);
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).StreetType = "";
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).StreetAddress2 = Party.Address.TryGet(1);
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).StreetAddress3 = Party.Address.TryGet(2);
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).City = Party.City;
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).Province = Party.State;
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).PostalCode = Party.Zip;
                ((Puro_ShippingSvc_V2_2.Address)PuroAddressObj).Country = Party.Country;
                retVal = true;
            }

            log.LogInfo(string.Format("{0}.CreateAddress({1}, {2}) done.", ClassName, PuroAddressObj.GetType(), Party.GetType()));
            return retVal;
        }

        /// <summary>
        /// Finds the shipper's API user and key, trying the shipper's settings first, then a
        /// decoded AUTHORIZATIONKEY, then, only in DEV, a fixed pair. It throws when none yield
        /// both values, and every caller's try/catch reports that as an ERROR.
        /// </summary>
        private NetworkCredential GetApiCredentials(LGXCommon.ShipTransactionInfo ShipTI)
        {
            log.LogInfo(string.Format("{0}.GetApiCredentials({1}) start.",
                ClassName, ShipTI.Shipper.ID));

            // APIUSERNAME and APIPASSWORD are read from the shipper XML, both defaulting to empty.
            string apiUser = ShipTI.Shipper.Xml.GetElementValueOrDefault("APIUSERNAME", "");
            string apiKey = ShipTI.Shipper.Xml.GetElementValueOrDefault("APIPASSWORD", "");

            log.LogDebug(string.Format("APIUser={0}", apiUser));

            try
            {
                // no user/key in the settings, check the "authorization key" for a valid string that can be decoded...
                if (apiUser.NullOrEmpty() || apiKey.NullOrEmpty())
                {
                    // The key is consulted only when the user or the key from settings is empty. A
                    // successful decode then replaces both values.
                    Temp.Str[1] = ShipTI.Shipper.Xml.TryGetElementValue("AUTHORIZATIONKEY");
                    if (!Temp.Str[1].NullOrEmpty())
                    {
                        Temp.Str[1] = ShipTI.Shipper.Xml.TryGetElementValue("AUTHORIZATIONKEY");
                        // DecodeToString turns the stored key into text. Exceptions anywhere in
                        // this block are only logged, and the missing-credential check below still
                        // applies.
                        Temp.Str[2] = Temp.Str[1].DecodeToString();
                        // The decoded text is used only if it contains a colon. The part before
                        // the first colon is the user and the part after it is the key.
                        if (Temp.Str[2].Contains(":"))  // that's what we're looking for then....
                        {
                            // Split(':') keeps only the segment between the first and second colon
                            // as the key. "user:pa:ss" gives key "pa".
                            apiUser = Temp.Str[2].Split(':')[0];
                            apiKey = Temp.Str[2].Split(':')[1];
                        }
                    }
                    // still none? use defaults if dev.
                    if (apiUser.NullOrEmpty() || apiKey.NullOrEmpty())
                        if (ShipTI.ServerEnvironment == ServerEnvironment.DEV)
                        {
                            // The fixed pair applies only when the environment is DEV. Other
                            // environments fall through to the exception below.
                            log.LogDebug("No credentials found, use MIRITIA dev credentials...");
                            apiUser = "<API_USER>";
                            apiKey = "<API_KEY>";
                        }
                }
            }
            catch (Exception ex)
            {
                log.LogError(ex.ToString());
            }

            log.LogInfo(string.Format("{0}.GetApiCredentials({1}) done.", ClassName, ShipTI));

            // Both values must be non-empty, or the method throws instead of returning a partial
            // credential.
            if (!apiUser.NullOrEmpty() && !apiKey.NullOrEmpty())
                return new NetworkCredential(apiUser, apiKey);
            else throw new Exception("Unable to determine API credentials");
        }

        public struct Service
        {
            public string Code;
            public string Description;
            public string CSIntcode;
        }
        /// <summary>
        /// Holds the parsed phone parts before CreatePhoneNumber copies them into the matching
        /// proxy PhoneNumber.
        /// </summary>
        private class PhoneNumber
        {
            public string CountryCode { get; set; }
            public string AreaCode { get; set; }
            public string Phone { get; set; }
            public string Extension { get; set; }
        }

        /// <summary>
        /// Says whether CreateSpecialServices is filling a single Piece or the shipment-wide
        /// OptionsInformation.
        /// </summary>
        private enum ContainerType
        {
            Shipment = 0,
            Package
        }
        /// <summary>
        /// Says which proxy namespace CreateSpecialServices targets. The method assigns only Rate
        /// or Ship.
        /// </summary>
        private enum TransType
        {
            Rate = 0,
            Ship,
            Void,
            Close
        }
    }
}
