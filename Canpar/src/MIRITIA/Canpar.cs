/*
 * Connects an XML-based shipping interface to the Canpar rating and business web services. The
 * constructor adds a CANPAR section to the shared LGX configuration, loads the embedded service
 * and charge lists and the shipper settings, and then sets the static Initialized flag that Rate,
 * Ship, Void and Close each check first. Each of those operations follows the same path. It
 * resolves transaction info from the request and points a SOAP client at an environment-specific
 * URL. It then maps request XML onto generated request objects, calls the carrier and turns the
 * reply into XElements, with ERROR elements instead of thrown exceptions. Static scratch arrays
 * carry intermediate values between these steps. CreateShipment builds the same shipment as raw
 * namespaced XML instead of generated objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Data;
using System.Xml;
using System.Xml.Linq;
using System.Reflection;
using global::Canpar.CanparBusinessService;
using CanparRatingService = global::Canpar.CanparRatingService;
using CanparBusinessService = global::Canpar.CanparBusinessService;
using Shipment = global::Canpar.CanparBusinessService.Shipment;
using Package = global::Canpar.CanparBusinessService.Package;
using TalvaTo;
using CalvoVel;
using static LGX.LgxCommon;

namespace MIRITIA
{
    /// <summary>
    /// Carrier adapter. The constructor must run before any operation, and the static Initialized
    /// flag it sets is what the operations test.
    /// </summary>
    public class Canpar
    {
        /// <summary>
        /// Used as the config element name, inside the log and ini file names, as the key for
        /// charge-type lookups and as the CARRIER value returned by Close.
        /// </summary>
        public const string CarrierID = "CANPAR";
        /// <summary>
        /// While false, each public operation returns a single ERROR element saying the carrier is
        /// not initialized, without contacting the carrier.
        /// </summary>
        public static bool Initialized = false;
        public const string CarrierName = "Canpar";

        // CONFIGURATION

        public string ClassName;
        /// <summary>
        /// Created in the constructor; its level decides whether the full request and response
        /// objects are serialized into the log.
        /// </summary>
        private TalvaTo.Logger log;
        /// <summary>
        /// Shared interface whose Config tree is extended by the constructor and read by every
        /// operation for shippers, charge types, label settings and the proxy.
        /// </summary>
        private LgxInterface LGX;
        /// <summary>
        /// Static, so each construction overwrites it with the path built from the current
        /// GLOBAL/SETTINGS_DIR value.
        /// </summary>
        private static string Ini;
        public static List<ChargeType> ChargeTypes;
        public static List<PackageType> PackageTypes;
        /// <summary>
        /// CreateShipment reads NS["canshipws"], so this dictionary must hold that key before that
        /// method runs.
        /// </summary>
        public static Dictionary<string, XNamespace> NS;
        private XNamespace NsCpr;
        private XNamespace NsCprWs;

        /// <summary>
        /// The shared static scratch buffers are reused across calls and are not safe for
        /// concurrent requests.
        /// </summary>
        private static CalvoVel.LGXCommon.TempVars Temp = new CalvoVel.LGXCommon.TempVars();
        /// <summary>
        /// Scratch strings used by Rate and CreateShipment; index 0 holds dimension text and index
        /// 1 holds option values. Each use overwrites the slot.
        /// </summary>
        public static string[] sTemp = new string[10];
        /// <summary>
        /// CreateShipment uses index 0 as the running address-line counter, resetting it before
        /// each address.
        /// </summary>
        public static int[] iTemp = new int[10];
        public static decimal[] decTemp = new decimal[10];

        public struct ChargeType
        {
            public string ID;
            public string Name;
            public bool ApplyFuel;
        }

        public struct PackageType
        {
            public string Code;
            public string Description;
            public List<string> IDs;
        }

        public struct Service
        {
            public string Code;
            public string Description;
            public string CSIntcode;
            public string PSServiceSymbol;
            public Dictionary<string, string> ServiceID;
            public string Packaging;
        }

        /// <summary>
        /// Constructor - adds to and initializes the configuration
        /// </summary>
        /// <param name="LGXI">LGX interface holding the configuration</param>
        public Canpar(ref LgxInterface LGXI)
        {
            // Resource names below are built from the runtime type name, so a subclass would look
            // up resources under its own name.
            ClassName = this.GetType().Name;
            this.LGX = LGXI;
            // Each construction appends another CANPAR element to the shared config, and
            // Element(CarrierID) always reads the first one.
            LGX.Config.Add(new XElement(CarrierID));
            // This config flag is written as "N"; whether the operations are allowed to run is
            // decided by the static Initialized field, not by this element.
            LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
            // The log path is GLOBAL/LOG_DIR joined with "MIRITIA-CANPAR.log", so each carrier
            // gets its own log file in the shared directory.
            LGX.Config.Element(CarrierID).Add(new XElement("LOG", Path.Combine(XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "LOG_DIR"), string.Format("MIRITIA-{0}.log", CarrierID))));
            // GLOBAL/LOG_LEVEL defaults to "1" and is cast to the logger level enum; a non-numeric
            // value makes int.Parse throw and construction fails before Initialized is set.
            log = new TalvaTo.Logger(XmlLinq.TryGetElementValue(LGX.Config.Element(CarrierID), "LOG"), (TalvaTo.Logger.Level)int.Parse(XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "LOG_LEVEL", "1")), 20000000);
            log.LogInfo(string.Format("{0}.Initialize(): Start.", ClassName), true);

            // The ini path is GLOBAL/SETTINGS_DIR joined with "CANPAR.ini"; LoadShippers reads it
            // further down.
            Ini = Path.Combine(XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "SETTINGS_DIR"), string.Format("{0}.ini", CarrierID));

            // At trace level, every embedded resource name is written out, which shows what names
            // exist when the case-insensitive lookups below find nothing.
            if (log.GetLevel() >= TalvaTo.Logger.Level.Trace)
            {
                log.LogTrace("Assembly resources:");
                foreach (string s in Assembly.GetExecutingAssembly().GetManifestResourceNames()) log.LogDebug(s, false);
            }

            // Load services list
            log.LogDebug("Building service list...");
            // With ClassName "Canpar" this asks for "Canpar.Resources.Services.xml", matched
            // without regard to case.
            string sResourceName = string.Format("{0}.Resources.Services.xml", ClassName);
            using (Stream streamResource = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), sResourceName))
            {
                // The service list is merged into the LGX configuration, where transaction info
                // later resolves the carrier service id from it.
                LGXCommon.LoadXmlResourceStream(ref LGX, streamResource, null);
            }

            // Load charges list
            log.LogDebug("Building charges list...");
            // CarrierID is passed but unused by the format string, so the resource name depends
            // only on ClassName.
            sResourceName = string.Format("{0}.Resources.Charges.xml", ClassName, CarrierID);
            using (Stream streamResource = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), sResourceName))
            {
                // The charge list merged here is what LGX.GetChargeType searches when Rate maps
                // quote fields to charge names.
                LGXCommon.LoadXmlResourceStream(ref LGX, streamResource, null);
            }

            // Load Shipper information
            Temp.Xml[0] = LGX.LoadShippers(Ini);
            LGX.Config.Element(CarrierID).Add(Temp.Xml[0]);

            log.LogInfo(string.Format("{0}.Initialize(): End.", ClassName), true);
            // Dumps the whole CANPAR section at debug level, so the loaded shippers can be checked
            // in the log.
            log.LogDebug(LGX.Config.Element(CarrierID).ToString(), false);

            // This flag is static, so after any instance is built, every instance reports itself
            // initialized.
            Initialized = true;

        }

        // RATING

        public List<string> Rate(string XmlStringRq)
        {
            // A malformed string makes XElement.Parse throw here, before any ERROR handling, so
            // this overload can raise to its caller while the XElement overload returns ERROR
            // elements.
            XElement XEShipRequest = XElement.Parse(XmlStringRq);
            List<XElement> XEResults = Rate(XEShipRequest);
            List<string> results = new List<string>();
            foreach (XElement XEResult in XEResults)
            {
                // Each result is flattened to one unformatted line of XML, in the same order the
                // XElement overload returned them.
                results.Add(XEResult.ToString(SaveOptions.DisableFormatting));
            }
            return results;
        }

        /// <summary>
        /// Maps the request to a RateShipmentRq, calls rateShipment and returns one rate shipment
        /// XML, or a single ERROR element on any failure.
        /// </summary>
        public List<XElement> Rate(XElement XRq)
        {
            // Below debug level only a start line is logged; at debug or higher the whole request
            // XML is written as well.
            if (log.GetLevel() < TalvaTo.Logger.Level.Debug) log.LogInfo(string.Format("{0}.Rate() start...", ClassName));
            else log.LogDebug(string.Format("{0}.Rate() start:\n{1}", ClassName, XRq));

            List<XElement> results = new List<XElement>();

            // The static flag is shared, so any earlier successful construction lets this instance
            // pass the check.
            if (!Initialized) { results.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName))); return results; }

            #region GET SHIPMENT INFO

            ShipTransactionInfo TI;
            try
            {
                // Transaction info resolves shipper, service, origin, consignee and server
                // environment from the request; any of these failing stops the rate before a
                // client is created.
                TI = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex), false);
                // This failure shape nests the text in a MESSAGE child, while the catch further
                // down puts the message directly in ERROR.
                results.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return results;
            }
            #endregion

            #region RATE

            // Everything from client setup to response parsing shares this try, so a bad number, a
            // missing URL setting or a failed call all end as one ERROR element carrying only the
            // exception message.
            try
            {
                // create the rate service client
                using (CanparRatingService.CanparRatingService client = new CanparRatingService.CanparRatingService())
                {
                    // These are process-wide ServicePointManager settings, so every outgoing HTTP
                    // call in the process is pinned to TLS 1.2 once any carrier call runs.
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    // The URL setting name takes the first four characters of the server
                    // environment name, so each environment needs a matching
                    // Canpar_RateService_URL_ setting; a name shorter than four characters throws
                    // here and the caller gets an ERROR element.
                    client.Url = global::Canpar.Properties.Settings.Default.Properties[string.Format("Canpar_RateService_URL_{0}", TI.ServerEnvironment.ToString().Substring(0, 4))].DefaultValue.ToString();
                    log.LogDebug(string.Format("URL: {0}", client.Url));
                    // A configured proxy is used for the rating call; otherwise the client keeps
                    // its default routing.
                    if (LGX.Proxy != null) client.Proxy = LGX.Proxy;

                    // create the rate service request
                    CanparRatingService.RateShipmentRq RSrq = new CanparRatingService.RateShipmentRq();
                    // create the transaction
                    log.LogDebug("Create transaction...");
                    // Credentials come from the shipper's APIUSERNAME and APIPASSWORD, defaulting
                    // to empty strings, which the carrier then rejects through RSrs.error.
                    RSrq.user_id = TI.Shipper.GetElement("APIUSERNAME", "");
                    RSrq.password = TI.Shipper.GetElement("APIPASSWORD", "");
                    // All three discount switches are turned on. Each value-type field needs its
                    // matching Specified flag set to true, or the XML serializer leaves the field
                    // out of the request.
                    RSrq.apply_association_discount = true;
                    RSrq.apply_association_discountSpecified = true;
                    RSrq.apply_individual_discount = true;
                    RSrq.apply_individual_discountSpecified = true;
                    RSrq.apply_invoice_discount = true;
                    RSrq.apply_invoice_discountSpecified = true;
                    RSrq.shipment = new CanparRatingService.Shipment();
                    // The shipper account and the carrier service id both come from transaction
                    // info, not from the request XML directly.
                    RSrq.shipment.shipper_num = TI.Shipper.Account;
                    RSrq.shipment.service_type = TI.Service.CarrierServiceId;
                    // Fixed unit codes for the whole shipment; package weights and dimensions
                    // below are passed through with no conversion.
                    RSrq.shipment.dimention_unit = "I";
                    RSrq.shipment.reported_weight_unit = "L";

					// set origin info
					log.LogDebug("Setting origin address...");
                    RSrq.shipment.pickup_address = new CanparRatingService.Address();
                    RSrq.shipment.pickup_address.name = TI.Origin.Company;
                    RSrq.shipment.pickup_address.attention = TI.Origin.Contact;
                    // Only the first three origin address lines are sent; a shorter address list
                    // fills the remaining lines through TryGet.
                    RSrq.shipment.pickup_address.address_line_1 = StringTools.TryGet(TI.Origin.Address, 0);
                    RSrq.shipment.pickup_address.address_line_2 = StringTools.TryGet(TI.Origin.Address, 1);
                    RSrq.shipment.pickup_address.address_line_3 = StringTools.TryGet(TI.Origin.Address, 2);
                    RSrq.shipment.pickup_address.city = TI.Origin.City;
                    RSrq.shipment.pickup_address.province = TI.Origin.State;
                    RSrq.shipment.pickup_address.postal_code = TI.Origin.Zip;
                    RSrq.shipment.pickup_address.country = TI.Origin.Country;
                    // The phone is reduced to its digits before sending, so formatted numbers are
                    // accepted.
                    RSrq.shipment.pickup_address.phone = Misc.DigitsOnly(TI.Origin.Phone);
                    RSrq.shipment.pickup_address.residential = TI.Origin.Residential;
                    // set destination info
                    log.LogDebug("Setting consignee address...");
                    RSrq.shipment.delivery_address = new CanparRatingService.Address();
                    RSrq.shipment.delivery_address.name = TI.Consignee.Company;
                    RSrq.shipment.delivery_address.attention = TI.Consignee.Contact;
                    RSrq.shipment.delivery_address.address_line_1 = StringTools.TryGet(TI.Consignee.Address, 0);
                    RSrq.shipment.delivery_address.address_line_2 = StringTools.TryGet(TI.Consignee.Address, 1);
                    RSrq.shipment.delivery_address.address_line_3 = StringTools.TryGet(TI.Consignee.Address, 2);
                    RSrq.shipment.delivery_address.city = TI.Consignee.City;
                    RSrq.shipment.delivery_address.province = TI.Consignee.State;
                    RSrq.shipment.delivery_address.postal_code = TI.Consignee.Zip;
                    RSrq.shipment.delivery_address.country = TI.Consignee.Country;
                    RSrq.shipment.delivery_address.phone = Misc.DigitsOnly(TI.Consignee.Phone);
                    RSrq.shipment.delivery_address.residential = TI.Consignee.Residential;
                    // Delivery residential is flagged as specified so the boolean is always
                    // serialized, false included.
                    RSrq.shipment.delivery_address.residentialSpecified = true;
                    //set other info
                    log.LogDebug("Setting service options...");
                    // "//COMMON//SIGNATURE_OPTION" finds the option at any depth below any COMMON
                    // element, and an empty string means no option.
                    sTemp[1] = XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "");
                    // Signature is requested by clearing nsr. Unlike Ship, nsr is left unspecified
                    // when no signature is asked for.
                    if (sTemp[1].ToUpper().Equals("REQUIRED") || LGXCommon.YesValues.Contains(sTemp[1], StringComparer.CurrentCultureIgnoreCase))
                    {
                        RSrq.shipment.nsr = false;
                        RSrq.shipment.nsrSpecified = true;
                    }
                    // COMMON/COD wins over PACKAGE/COD, defaulting to NO. CHECK maps to R, and any
                    // other non-no value, CASH included, maps to C.
                    sTemp[1] = XmlLinq.ReadXPath(XRq, "//COMMON/COD", XmlLinq.ReadXPath(XRq, "//PACKAGE/COD", "NO")).ToUpper();
                    if (!LGXCommon.NoValues.Contains(sTemp[1], StringComparer.CurrentCultureIgnoreCase))
                    {
                        // CASH and the default branch give the same code, so only CHECK changes
                        // the outcome.
                        switch (sTemp[1])
                        {
                            case "CASH":
                                sTemp[1] = "C";
                                break;
                            case "CHECK":
                                sTemp[1] = "R";
                                break;
                            default:
                                sTemp[1] = "C";
                                break;
                        }
                        RSrq.shipment.cod_type = sTemp[1];
                    }

                    // set packages
                    log.LogDebug("Setting packages info...");
                    // One carrier package is collected per unit of each PACKAGE QUANTITY before
                    // the array is assigned to the shipment.
                    List<CanparRatingService.Package> packages = new List<CanparRatingService.Package>();
                    // Descendants finds PACKAGE elements at any depth in the request, in document
                    // order.
                    foreach (XElement XEPackage in XRq.Descendants("PACKAGE"))
                    {
                        log.LogDebug(XEPackage.ToString(), false);
                        // QUANTITY expands one PACKAGE element into that many identical carrier
                        // packages; for example, QUANTITY 3 sends three packages. A non-numeric
                        // value throws and the whole rate request fails.
                        var pkgcount = int.Parse(XmlLinq.ReadXElement(XEPackage, "QUANTITY", "1"));
                        log.LogDebug("Pkgcount: " + pkgcount.ToString());
                        for (int j = 1; j <= pkgcount; j++)
                        {
                            log.LogDebug(j.ToString() + " of " + pkgcount.ToString() + "...");
                            CanparRatingService.Package pkg = new CanparRatingService.Package();
                            // Declared value falls back from INSURED_AMOUNT to VALUE to 0 and is
                            // always sent; the INSURED check further down only re-reads the same
                            // sources.
                            pkg.declared_value = float.Parse(XmlLinq.GetElementValueOrDefault(XEPackage, "INSURED_AMOUNT", XmlLinq.GetElementValueOrDefault(XEPackage, "VALUE", "0")));
                            pkg.declared_valueSpecified = true;
                            // Weight defaults to 0 when missing; float.Parse uses the current
                            // culture, so decimal separators follow the host settings, and a
                            // non-numeric value fails the request.
                            pkg.reported_weight = float.Parse(XmlLinq.GetElementValueOrDefault(XEPackage, "WEIGHT", "0"));
                            pkg.reported_weightSpecified = true;
                            // check for dims
                            sTemp[0] = XmlLinq.GetElementValueOrDefault(XEPackage, "DIMENSION", XmlLinq.GetElementValueOrDefault(XEPackage, "DIMENSIONS", "")).ToUpper();
                            // Dimensions are only sent when the string splits into exactly three
                            // parts, for example "12X10X8" gives length 12, width 10, height 8.
                            // Any other shape is ignored, while a non-numeric part throws.
                            string[] dims = sTemp[0].Split('X');
                            if (dims.Length == 3)
                            {
                                log.LogDebug("Dimensions: ", false);
                                pkg.length = float.Parse(dims[0]);
                                pkg.width = float.Parse(dims[1]);
                                pkg.height = float.Parse(dims[2]);
                                pkg.lengthSpecified = true;
                                pkg.widthSpecified = true;
                                pkg.heightSpecified = true;
                            }
                            // This XPath starts with "//", so it searches the whole request
                            // document rather than this package; every package therefore gets the
                            // same COD decision, and the inner fallback reads any COD element
                            // anywhere.
                            sTemp[1] = XmlLinq.ReadXPath(XEPackage, "//COMMON/COD", XmlLinq.ReadXPath(XRq, "//COD", "NO")).ToUpper();
                            if (!LGXCommon.NoValues.Contains(sTemp[1], StringComparer.OrdinalIgnoreCase))
                            {
                                pkg.cod = new CanparRatingService.COD();
                                // The COD amount falls back from COD_AMOUNT to VALUE to 0 on this
                                // package. For example, VALUE 40 with no COD_AMOUNT sends amount_1
                                // 40.
                                pkg.cod.amount_1 = float.Parse(XmlLinq.GetElementValueOrDefault(XEPackage, "COD_AMOUNT", XmlLinq.GetElementValueOrDefault(XEPackage, "VALUE", "0")));
                                pkg.cod.amount_1Specified = true;
                            }
                            // INSURED is searched across the whole request with "//", so one
                            // INSURED anywhere applies to every package.
                            if (LGXCommon.YesValues.Contains(XmlLinq.ReadXPath(XRq, "//INSURED", "NO"), StringComparer.OrdinalIgnoreCase))
                            {
                                // With no VALUE fallback default, a package marked insured but
                                // lacking both amounts makes float.Parse fail the whole request.
                                pkg.declared_value = float.Parse(XmlLinq.GetElementValueOrDefault(XEPackage, "INSURED_AMOUNT", XmlLinq.GetElementValueOrDefault(XEPackage, "VALUE")));
                                pkg.declared_valueSpecified = true;
                            }
                            // Additional handling is read from this package only; a YES value sets
                            // xc with its Specified flag so the serializer emits it.
                            if (LGXCommon.YesValues.Contains(XmlLinq.GetElementValueOrDefault(XEPackage, "ADDITIONAL_HANDLING", "NO"), StringComparer.OrdinalIgnoreCase))
                            {
                                pkg.xc = true;
                                pkg.xcSpecified = true;
                            }
                            packages.Add(pkg);
                        }
                    }
                    // With no PACKAGE elements the array is empty, not null, and the carrier
                    // decides how to answer.
                    RSrq.shipment.packages = packages.ToArray();
                    if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Request:\n{0}", TalvaTo.XML.GetXmlFromObject(RSrq)));

                    // process the rate request
                    log.LogDebug(string.Format("{0}: Send request to carrier...", this.GetType()));
                    // A transport or SOAP fault throws here and is caught by the outer handler.
                    CanparRatingService.RateShipmentRs RSrs = client.rateShipment(RSrq);
                    if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Response:\n{0}", TalvaTo.XML.GetXmlFromObject(RSrs)));

                    // determine if any errors were returned
                    if (!TalvaTo.StringTools.NullOrEmpty(RSrs.error))
                    {
                        results.Add(LGXCommon.CreateXError(RSrs.error));
                        return results;
                    }

                    #region Compile Response

                    // The quote sits under processShipmentResult.shipment; a null there throws and
                    // becomes an ERROR through the outer catch.
                    var Quote = RSrs.processShipmentResult.shipment;

                    // create response object
                    global::LGX.LgxCommon.Shipment ship = new global::LGX.LgxCommon.Shipment();

                    // create shipment xml and add actual and list nodes
                    XElement XEShipment = new XElement("SHIPMENT", new XElement("COMMON", new XElement("RATES")), new XElement("PACKAGES"));
                    XElement actual = new XElement("ACTUAL");
                    XElement list = new XElement("LIST");
                    XEShipment.Add(new XElement("SERVICE", new XElement("CODE", Quote.service_type)));
                    // base charges is the base charge with COD fees, we don't want that.
                    ship.ActualRate.Base = (decimal)Quote.freight_charge;
                    ship.ActualRate.Fuel = (decimal)Quote.fuel_surcharge;
                    ship.ActualRate.Total = (decimal)Quote.total;

                    // iterate through the float properties of the quote and create the charges
                    foreach (var PI in Quote.GetType().GetProperties().Where(X => X.PropertyType == typeof(float)))
                    {
                        log.LogDebug(string.Format("check for charge type: {0}", PI.Name));
                        // A null result means the property is not in the charge list and is
                        // skipped silently.
                        XElement ChargeType = LGX.GetChargeType(CarrierID, PI.Name);
                        if (ChargeType != null)
                        {
                            log.LogDebug(string.Format("Charge type:\n{0}", ChargeType));
                            // The same value also goes into the ACTUAL element, which only lives
                            // inside the local shipment XML.
                            actual.Add(new XElement(XmlLinq.GetElementValueOrDefault(ChargeType, "LGX_ID", PI.Name.ToUpper()), PI.GetValue(Quote, null)));
                            try
                            {
                                Temp.Str[1] = XmlLinq.GetElementValueOrDefault(ChargeType, "LGX_ID", PI.Name.ToUpper());
                                Temp.Float[1] = (float)PI.GetValue(Quote, null);
                                log.LogDebug(string.Format("{0}={1}", Temp.Str[1], Temp.Float[1]));
                                // A charge type added twice keeps the later amount; any error here
                                // is caught and logged, so one bad mapping does not lose the quote.
                                ship.ActualRate.Add(Temp.Str[1], (decimal)Temp.Float[1]);
                            }
                            catch (Exception exception)
                            {
                                log.LogError(string.Format("Error translating charge type \"{0}\"", PI.Name));
                                log.LogDebug(exception.ToString());
                            }
                        }
                    }
                    // Temp.Float[0] sums the tax amounts. For example, tax_charge_1 of 5 with code
                    // "GST" and tax_charge_2 of 0 give GST_TAX 5 and TAX_TOTAL 5.
                    Temp.Float[0] = 0;
                    // proces tax_charge_1
                    if (Quote.tax_charge_1Specified)
                    {
                        // The amount is read only when its Specified flag is set, so an absent tax
                        // is never recorded as 0.
                        Temp.Float[1] = Quote.tax_charge_1;
                        if (Temp.Float[1] > 0)
                        {
                            Temp.Str[1] = Quote.tax_code_1;
                            // A tax with a code is named "<code>_TAX"; without one, a positional
                            // name is used. Only positive amounts are recorded and summed into
                            // TAX_TOTAL.
                            if (StringTools.NullOrEmpty(Temp.Str[1])) Temp.Str[1] = "TAX_CHARGE_1"; else Temp.Str[1] += "_TAX";
                            ship.ActualRate.Add(Temp.Str[1], (decimal)Temp.Float[1]);
                            Temp.Float[0] += Temp.Float[1];
                        }
                    }
                    // proces tax_charge_2
                    if (Quote.tax_charge_2Specified)
                    {
                        // The second tax follows the same naming and summing rule, using slot 2 so
                        // the first tax's values stay intact.
                        Temp.Float[2] = Quote.tax_charge_2;
                        if (Temp.Float[2] > 0)
                        {
                            Temp.Str[2] = Quote.tax_code_2;
                            if (TalvaTo.StringTools.NullOrEmpty(Temp.Str[2])) Temp.Str[2] = "TAX_CHARGE_2"; else Temp.Str[2] += "_TAX";
                            ship.ActualRate.Add(Temp.Str[2], (decimal)Temp.Float[2]);
                            Temp.Float[0] += Temp.Float[2];
                        }
                    }
                    // add tax total if any
                    if (Temp.Float[0] > 0) ship.ActualRate.Add("TAX_TOTAL", (decimal)Temp.Float[0]);

                    // add the list to the charges node and add the charges to the common rates node
                    XEShipment.Element("COMMON").Element("RATES").Add(actual);
                    XEShipment.Element("COMMON").Element("RATES").Add(list);

                    // add the shipment to results
                    results.Add(ship.Xml);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // This catch records only the message and writes nothing to the log, so the stack
                // trace of a rating failure is lost.
                results.Add(new XElement("ERROR", ex.Message));
            }
            // At debug level each result element is logged before returning.
            if (log.GetLevel() >= TalvaTo.Logger.Level.Debug)
            {
                log.LogDebug("Result:");
                foreach (var r in results)
                {
                    log.LogDebug(r.ToString(), false);
                }

            }
            log.LogInfo(string.Format("{0}.Rate() end.", CarrierID));
            return results;
            #endregion
        }

        /// <summary>
        /// Creates the shipment with processShipment and then fetches its labels with
        /// getLabelsAdvancedV2. The result holds any carrier messages plus one shipment XML with
        /// package barcodes, ids and label documents, or ERROR elements.
        /// </summary>
        public List<XElement> Ship(XElement XRq)
        {
            if (log.GetLevel() < TalvaTo.Logger.Level.Debug) log.LogInfo(string.Format("{0}.Ship() start...", ClassName));
            else log.LogDebug(string.Format("{0}.Ship() start:\n{1}", ClassName, XRq));

            List<XElement> results = new List<XElement>();

            // Like Rate, the call is refused until some instance has been constructed.
            if (!Initialized) { results.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName))); return results; }

            #region GET SHIPMENT INFO
            ShipTransactionInfo TI;
            try
            {
                TI = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex), false);
                // Transaction setup failures return an ERROR with a MESSAGE child before any
                // carrier call.
                results.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return results;
            }
            #endregion

            #region SHIP

            try
            {

                using (CanparBusinessService.CanshipBusinessService client = new CanparBusinessService.CanshipBusinessService())
                {
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    // The SOAP client Timeout is in milliseconds, so 20000 gives the shipment and
                    // label calls 20 seconds each; the rating client above keeps its default
                    // timeout.
                    client.Timeout = 20000;
                    // The URL is chosen as in Rate, but from the Canpar_ShipService_URL_ settings,
                    // which Void and Close also use.
                    client.Url = global::Canpar.Properties.Settings.Default.Properties[string.Format("Canpar_ShipService_URL_{0}", TI.ServerEnvironment.ToString().Substring(0, 4))].DefaultValue.ToString();
                    log.LogDebug("URL: " + client.Url);
                    if (LGX.Proxy != null) client.Proxy = LGX.Proxy;

                    ProcessShipmentRq SRq = new ProcessShipmentRq();
                    // The same shipper credentials are reused for the label request further down.
                    SRq.user_id = TI.Shipper.GetElement("APIUSERNAME", "");
                    SRq.password = TI.Shipper.GetElement("APIPASSWORD", "");
                    SRq.shipment = new Shipment();
                    SRq.shipment.shipper_num = TI.Shipper.Account;
                    SRq.shipment.service_type = TI.Service.CarrierServiceId;

                    // Shipping date defaults to today and is only replaced when SHIPDATE parses.
                    SRq.shipment.shipping_date = DateTime.Today;
                    // The default passed in is today's date as text, so a missing SHIPDATE still
                    // parses to today; the result only replaces the date when parsing succeeds.
                    if (DateTimeTools.TryParseDateString(XmlLinq.ReadXPath(XRq, "//SHIPDATE", DateTime.Today.ToString("yyyy-MM-dd")), out Temp.DateTime[0]))
                        SRq.shipment.shipping_date = Temp.DateTime[0];
                    // Without this flag the serializer would omit the date, so it is set whichever
                    // branch ran.
                    SRq.shipment.shipping_dateSpecified = true;

                    // add the destination info
                    SRq.shipment.delivery_address = new Address();
                    SRq.shipment.delivery_address.name = TI.Consignee.Company;
                    SRq.shipment.delivery_address.attention = TI.Consignee.Contact;
                    // Up to three consignee address lines are sent, as in Rate.
                    SRq.shipment.delivery_address.address_line_1 = StringTools.TryGet(TI.Consignee.Address, 0);
                    SRq.shipment.delivery_address.address_line_2 = StringTools.TryGet(TI.Consignee.Address, 1);
                    SRq.shipment.delivery_address.address_line_3 = StringTools.TryGet(TI.Consignee.Address, 2);
                    SRq.shipment.delivery_address.city = TI.Consignee.City;
                    SRq.shipment.delivery_address.province = TI.Consignee.State;
                    // Spaces are stripped from postal codes here but not in Rate.
                    SRq.shipment.delivery_address.postal_code = TI.Consignee.Zip.Replace(" ", "");
                    SRq.shipment.delivery_address.country = TI.Consignee.Country;
                    // Phone numbers keep digits only.
                    SRq.shipment.delivery_address.phone = Misc.DigitsOnly(TI.Consignee.Phone);
                    SRq.shipment.delivery_address.residential = TI.Consignee.Residential;
                    SRq.shipment.delivery_address.residentialSpecified = true;
                    // When the company is empty the contact is moved into name, because the
                    // carrier address needs a name.
                    if (StringTools.NullOrEmpty(SRq.shipment.delivery_address.name))
                    {
                        SRq.shipment.delivery_address.name = SRq.shipment.delivery_address.attention;
                        SRq.shipment.delivery_address.attention = "";
                    }
                    // add the origin info
                    SRq.shipment.pickup_address = new Address();
                    SRq.shipment.pickup_address.name = TI.Origin.Company;
                    SRq.shipment.pickup_address.attention = TI.Origin.Contact;
                    SRq.shipment.pickup_address.address_line_1 = StringTools.TryGet(TI.Origin.Address, 0);
                    SRq.shipment.pickup_address.address_line_2 = StringTools.TryGet(TI.Origin.Address, 1);
                    SRq.shipment.pickup_address.address_line_3 = StringTools.TryGet(TI.Origin.Address, 2);
                    SRq.shipment.pickup_address.city = TI.Origin.City;
                    SRq.shipment.pickup_address.province = TI.Origin.State;
                    // A null origin or consignee Zip makes Replace throw, and the whole Ship call
                    // returns a single ERROR.
                    SRq.shipment.pickup_address.postal_code = TI.Origin.Zip.Replace(" ", "");
                    SRq.shipment.pickup_address.country = TI.Origin.Country;
                    SRq.shipment.pickup_address.phone = Misc.DigitsOnly(TI.Origin.Phone);
                    SRq.shipment.pickup_address.residential = TI.Origin.Residential;
                    SRq.shipment.pickup_address.residentialSpecified = true;
                    // The pickup address follows the same rule as delivery: an empty company moves
                    // the contact into name.
                    if (StringTools.NullOrEmpty(SRq.shipment.pickup_address.name))
                    {
                        SRq.shipment.pickup_address.name = SRq.shipment.pickup_address.attention;
                        SRq.shipment.pickup_address.attention = "";
                    }
                    // Same fixed unit codes as Rate, with package values passed through
                    // unconverted.
                    SRq.shipment.dimention_unit = "I";
                    SRq.shipment.reported_weight_unit = "L";

                    // add service options
                    log.LogDebug("Setting service options...");
                    Temp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "");
                    // Unlike Rate, only the literal REQUIRED turns signature on; "Y" or "YES"
                    // leave nsr true.
                    Temp.Bool[1] = Temp.Str[1].ToUpper().Equals("REQUIRED", StringComparison.InvariantCultureIgnoreCase);
                    SRq.shipment.nsr = !Temp.Bool[1];
                    SRq.shipment.nsrSpecified = true;
                    // Package COD is preferred over COMMON/COD only when COMMON/COD is absent; any
                    // value not in NoValues enables COD for the shipment.
                    Temp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON/COD", XmlLinq.ReadXPath(XRq, "//PACKAGE/COD", "NO")).ToUpper();
                    if (!LGXCommon.NoValues.Contains(Temp.Str[1], StringComparer.CurrentCultureIgnoreCase))
                    {
                        // Only CHECK maps to R; CASH and every other value fall to C.
                        switch (Temp.Str[1])
                        {
                            case "CHECK":
                                Temp.Str[2] = "R";
                                break;
                            default:
                                Temp.Str[2] = "C";
                                break;
                        }
                        SRq.shipment.cod_type = Temp.Str[2];
                    }
                    // Special instructions come from COMMON and default to an empty string.
                    SRq.shipment.instruction = XmlLinq.ReadXPath(XRq, "//COMMON/SPECIAL_INSTRUCTIONS", "");

                    // add packages
                    ProcessShipmentRs SRs;
                    // The COMMON REFERENCE elements are read once and reused for every package.
                    List<XElement>
                        XEPkgRefs = new List<XElement>();
                    try
                    {
                        // FirstOrDefault returns null when there is no COMMON element; the empty
                        // catch leaves the reference list empty, and the per-package REFERENCE1
                        // and REFERENCE2 fallback is used instead.
                        XEPkgRefs = XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE").ToList(); 
                    }
                    catch { }
                    // Each loop step appends one Package and then fills it through Last(), so the
                    // fields below always land on the newest package.
                    List<Package> pkgList = new List<Package>();
                    log.LogDebug("Setting packages info...");
                    foreach (XElement XEPackage in XRq.Descendants("PACKAGE"))
                    {
                        log.LogDebug(XEPackage.ToString(), false);
                        // QUANTITY expands one PACKAGE element into that many identical packages,
                        // and a non-numeric value throws and ends the call with an ERROR.
                        var pkgcount = int.Parse(XmlLinq.ReadXElement(XEPackage, "QUANTITY", "1"));
                        log.LogDebug("Pkgcount: " + pkgcount.ToString());
                        for (int j = 1; j <= pkgcount; j++)
                        {
                            log.LogDebug(j.ToString() + " of " + pkgcount.ToString() + "...");
                            pkgList.Add(new Package());
                            // When COMMON holds REFERENCE elements, the first two VALUEs become
                            // reference and alternative_reference on every package; otherwise
                            // REFERENCE1 and REFERENCE2 are read per package, falling back to the
                            // COMMON values.
                            if (XEPkgRefs.Count > 0)
                            {
                                Temp.Str[1] = XmlLinq.TryGetElementValue(XEPkgRefs[0], "VALUE");
                                if (!StringTools.NullOrEmpty(Temp.Str[1])) pkgList.Last().reference = Temp.Str[1];
                                if (XEPkgRefs.Count > 1)
                                {
                                    Temp.Str[1] = XmlLinq.TryGetElementValue(XEPkgRefs[1], "VALUE");
                                    if (!StringTools.NullOrEmpty(Temp.Str[1])) pkgList.Last().alternative_reference = Temp.Str[1];
                                }
                            }
                            else
                            {
                                // A package-level REFERENCE1 beats COMMON/REFERENCE1; empty values
                                // leave reference unset.
                                Temp.Str[1] = XmlLinq.GetElementValueOrDefault(XEPackage, "REFERENCE1", XmlLinq.ReadXPath(XRq, "//COMMON/REFERENCE1", ""));
                                if (!StringTools.NullOrEmpty(Temp.Str[1])) pkgList.Last().reference = Temp.Str[1];
                                Temp.Str[2] = XmlLinq.GetElementValueOrDefault(XEPackage, "REFERENCE2", XmlLinq.ReadXPath(XRq, "//COMMON/REFERENCE2", ""));
                                if (!StringTools.NullOrEmpty(Temp.Str[2])) pkgList.Last().alternative_reference = Temp.Str[2];
                            }
                            // A weight that does not parse leaves reported_weight unspecified
                            // instead of failing the shipment, unlike Rate.
                            if (float.TryParse(XmlLinq.GetElementValueOrDefault(XEPackage, "WEIGHT", "0"), out Temp.Float[1]))
                            {
                                pkgList.Last().reported_weight = Temp.Float[1];
                                pkgList.Last().reported_weightSpecified = true;
                            }
                            Temp.Str[0] = XmlLinq.GetElementValueOrDefault(XEPackage, "DIMENSION", XmlLinq.GetElementValueOrDefault(XEPackage, "DIMENSIONS", ""));
                            // All three parts must parse for any dimension to be sent; if one
                            // fails, the package goes without dimensions.
                            if (Dimensions.TryGetDim(Temp.Str[0], Dimensions.Part.Length, out Temp.Float[0])
                                && Dimensions.TryGetDim(Temp.Str[0], Dimensions.Part.Width, out Temp.Float[1])
                                && Dimensions.TryGetDim(Temp.Str[0], Dimensions.Part.Height, out Temp.Float[2]))
                            {
                                pkgList.Last().length = Temp.Float[0];
                                pkgList.Last().lengthSpecified = true;
                                pkgList.Last().width = Temp.Float[1];
                                pkgList.Last().widthSpecified = true;
                                pkgList.Last().height = Temp.Float[2];
                                pkgList.Last().heightSpecified = true;
                            }
                            // Additional handling is matched against YesValues, ignoring case.
                            if (LGXCommon.YesValues.Contains(XmlLinq.GetElementValueOrDefault(XEPackage, "ADDITIONAL_HANDLING", "NO"), StringComparer.CurrentCultureIgnoreCase))
                            {
                                pkgList.Last().xc = true;
                                pkgList.Last().xcSpecified = true;
                            }
                            // INSURED_AMOUNT is read from this package element, so each package
                            // takes its own amount.
                            if (float.TryParse(XmlLinq.GetElementValueOrDefault(XEPackage, "INSURED_AMOUNT", ""), out Temp.Float[1]))
                                if (Temp.Float[1] > 0)
                                {
                                    pkgList.Last().declared_value = Temp.Float[1];
                                    pkgList.Last().declared_valueSpecified = true;
                                }
                            // Here a package COD value beats COMMON/COD, the reverse of the
                            // shipment-level lookup above. For example, COMMON/COD YES with
                            // package COD NO sends no cod for that package, though cod_type is
                            // still set.
                            Temp.Str[1] = XmlLinq.GetElementValueOrDefault(XEPackage, "COD", XmlLinq.ReadXPath(XRq, "//COMMON/COD", "NO"));
                            if (!LGXCommon.NoValues.Contains(Temp.Str[1], StringComparer.CurrentCultureIgnoreCase))
                            {
                                pkgList.Last().cod = new COD();
                                // The COD amount falls back from COD_AMOUNT to VALUE to 0; a value
                                // that does not parse leaves the COD object with no amount.
                                if (float.TryParse(XmlLinq.GetElementValueOrDefault(XEPackage, "COD_AMOUNT", XmlLinq.GetElementValueOrDefault(XEPackage, "VALUE", "0")), out Temp.Float[1]))
                                {
                                    pkgList.Last().cod.amount_1 = Temp.Float[1];
                                    pkgList.Last().cod.amount_1Specified = true;
                                }
                            }
                            
                            // INSURED is read per package with COMMON/INSURED as fallback. When it
                            // is yes, this overrides the earlier declared value, may use VALUE and
                            // may record zero. For example, INSURED YES with only VALUE 150 sends
                            // 150.
                            Temp.Str[1] = XmlLinq.GetElementValueOrDefault(XEPackage, "INSURED", XmlLinq.ReadXPath(XRq, "//COMMON/INSURED", "NO"));
                            if (LGXCommon.YesValues.Contains(Temp.Str[1], StringComparer.CurrentCultureIgnoreCase))
                            {
                                if (float.TryParse(XmlLinq.GetElementValueOrDefault(XEPackage, "INSURED_AMOUNT", XmlLinq.GetElementValueOrDefault(XEPackage, "VALUE", "0")), out Temp.Float[1]))
                                {
                                    pkgList.Last().declared_value = Temp.Float[1];
                                    pkgList.Last().declared_valueSpecified = true;
                                }
                            }
                        }
                    }
                    // With no PACKAGE elements the packages array stays unset and the carrier
                    // decides the outcome.
                    if(pkgList.Count() > 0)
                        SRq.shipment.packages = pkgList.ToArray();
                    if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Request:\n{0}", TalvaTo.XML.GetXmlFromObject(SRq)));

                    // The shipment is created at the carrier here; everything after this point
                    // works on that created shipment.
                    SRs = client.processShipment(SRq);
                    if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Response:\n{0}", TalvaTo.XML.GetXmlFromObject(SRs)));

                    // error checking
                    if (SRs.error != null) results.Add(LGXCommon.CreateXError(SRs.error));

                    // Carrier errors end the call before any shipment is read, since
                    // processShipmentResult.shipment is not used on failure. Errors already added
                    // from SRs.error stay in the results.
                    if (SRs.processShipmentResult.errors != null)
                    {
                        foreach (String error in SRs.processShipmentResult.errors)
                            results.Add(LGXCommon.CreateXError(error));
                        return results;
                    }

                    // alert of info
                    if (SRs.processShipmentResult.messages != null)
                        foreach (String message in SRs.processShipmentResult.messages)
                        {
                            results.Add(new XElement("RESPONSE",
                                new XElement("MESSAGE", message)));
                        }



                    // process the results
                    global::LGX.LgxCommon.Shipment s = new global::LGX.LgxCommon.Shipment(SRs.processShipmentResult.shipment.id.ToString());
                    // One LGX package is added per returned carrier package, keeping carrier
                    // order, with its barcode and carrier package id.
                    foreach (var bag in SRs.processShipmentResult.shipment.packages)
                    {
                        s.Packages.Add(new global::LGX.LgxCommon.Package(bag.barcode));
                        s.Packages.Last().ID = bag.id.ToString();
                    }

                    // retrieve labels
                    GetLabelsAdvancedV2Rq LRq = new GetLabelsAdvancedV2Rq();
                    LRq.user_id = TI.Shipper.GetElement("APIUSERNAME", "");
                    LRq.password = TI.Shipper.GetElement("APIPASSWORD", "");
                    LRq.id = SRs.processShipmentResult.shipment.id;
                    LRq.idSpecified = true;

                    GetLabelsAdvancedV2Rs LRs;

                    List<global::Canpar.CanparBusinessService.FunctionParameter>
                        FPs = new List<global::Canpar.CanparBusinessService.FunctionParameter>();
                    global::Canpar.CanparBusinessService.FunctionParameter
                        FP = new global::Canpar.CanparBusinessService.FunctionParameter();

                    // The THERMAL type is always sent; a FORMAT parameter is added only for Zebra
                    // output.
                    FP.key = "TYPE"; FP.value = "THERMAL";
                    FPs.Add(FP);
                    // Label type is resolved from the request print settings, then the shipper,
                    // then the carrier config, then the global config, defaulting to PDF. Only
                    // "ZPL" selects Zebra output; any other value is relabelled PNG, because that
                    // is what the THERMAL request returns without a FORMAT parameter.
                    Temp.Str[1] = XmlLinq.ReadXPath(XRq, "//PRINT_SETTINGS/LABEL_TYPE", TI.Shipper.GetElement("LABEL_TYPE", XmlLinq.ReadXPath(LGX.Config, string.Format("//{0}/LABEL_TYPE", CarrierID), XmlLinq.ReadXPath(LGX.Config, "//GLOBAL/LABEL_TYPE", "PDF"))));
                    // The comparison is case-sensitive, so "zpl" is treated as PNG.
                    if (Temp.Str[1] == "ZPL") 
                        {
                        FPs.Add(new FunctionParameter());
                        FPs.Last().key = "FORMAT"; FPs.Last().value = "ZEBRA";
                        }
                    else
                    {
                        Temp.Str[1] = "PNG";
                    }

                    // The parameter list becomes the request array only after the optional FORMAT
                    // entry has been added.
                    LRq.parameters = FPs.ToArray();

                    if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Label request:\n{0}", TalvaTo.XML.GetXmlFromObject(LRq)));
                    LRs = client.getLabelsAdvancedV2(LRq);
                    if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Label response:\n{0}", TalvaTo.XML.GetXmlFromObject(LRs)));
                    // A label error is recorded but the shipment is still returned, with whatever
                    // labels arrived.
                    if (!StringTools.NullOrEmpty(LRs.error)) results.Add(LGXCommon.CreateXError(LRs.error));

                    // Temp.Int[1] is the label position, counting from 0, used to pair each label
                    // with a package.
                    Temp.Int[1] = 0;
                    if (LRs.labels != null)
                    foreach (String L in LRs.labels)
                    {
                        try
                        {
                            // Labels are matched to packages by position; when the carrier returns
                            // more labels than packages, a blank package is appended so each extra
                            // label still has a home.
                            if (s.Packages.Count <= Temp.Int[1])
                                s.Packages.Add();
                            // Each label string becomes a document tagged with the resolved type,
                            // ZPL or PNG.
                            s.Packages.ElementAt(Temp.Int[1]).Documents.Add(new Document(L, Temp.Str[1]));
                            // PNG labels are tagged with a 300 resolution on the document.
                            if(Temp.Str[1] == "PNG")
                                s.Packages.ElementAt(Temp.Int[1]).Documents.Last().Resolution = 300;
                        }
                        catch
                        {
                            log.LogError(string.Format("Error retrieving label for package {0}", Temp.Int[1] + 1));
                        }
                            Temp.Int[1]++;
                    }
                    // The shipment XML is added last, after any errors and RESPONSE messages.
                    results.Add(s.Xml);
                }
            }
            catch (Exception ex)
            {
                // Unlike Rate, exceptions here are logged with full details before the message is
                // returned as an ERROR.
                log.LogError(ex.Message);
                results.Add(LGXCommon.CreateXError(ex.Message));
                log.LogDebug(string.Format("{0}", ex));
            }
            #endregion
            log.LogInfo(string.Format("{0}.Ship() end.", ClassName));
            if (log.GetLevel() >= TalvaTo.Logger.Level.Debug)
            {
                foreach (var r in results)
                {
                    log.LogDebug(r.ToString(), false);
                }
            }
            return results;
        }

        /// <summary>
        /// Cancels a shipment by its numeric carrier id. A successful void returns an empty list,
        /// and only errors add elements.
        /// </summary>
        public List<XElement> Void(XElement XRq)
        {
            if (log.GetLevel() < TalvaTo.Logger.Level.Debug) log.LogInfo(string.Format("{0}.Void() start...", ClassName));
            else log.LogDebug(string.Format("{0}.Void() start:\n{1}", ClassName, XRq));

            List<XElement> results = new List<XElement>();

            // Refused until some instance has been constructed, like the other operations.
            if (!Initialized) { results.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName))); return results; }

            #region GET SHIPMENT INFO
            ShipTransactionInfo TI;
            try
            {
                TI = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex), false);
                // Setup failures here use CreateXError, unlike Rate, Ship and Close, which build
                // ERROR with a MESSAGE child.
                results.Add(LGXCommon.CreateXError(ex.Message));
                return results;
            }
            #endregion

            #region VOID

            try
            {

                using (CanparBusinessService.CanshipBusinessService client = new CanparBusinessService.CanshipBusinessService())
                {
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    client.Timeout = 20000;
                    // Voids go to the same ship service URL as Ship.
                    client.Url = global::Canpar.Properties.Settings.Default.Properties[string.Format("Canpar_ShipService_URL_{0}", TI.ServerEnvironment.ToString().Substring(0, 4))].DefaultValue.ToString();
                    log.LogDebug("URL: " + client.Url);
                    if (LGX.Proxy != null) client.Proxy = LGX.Proxy;

                    // create the request
                    VoidShipmentRq Vrq = new VoidShipmentRq();
                    // The shipper credentials must match the account that created the shipment.
                    Vrq.user_id = TI.Shipper.GetElement("APIUSERNAME", "");
                    Vrq.password = TI.Shipper.GetElement("APIPASSWORD", "");
                    // The master tracking number must be the numeric carrier shipment id returned
                    // by Ship; anything else is rejected before contacting the carrier.
                    if (int.TryParse(XmlLinq.ReadXPath(XRq, "//MASTER_TRACKING_NUMBER", ""), out Temp.Int[1]))
                    {
                        Vrq.id = Temp.Int[1];
                        Vrq.idSpecified = true;
                    }
                    else throw new Exception("Invalid shipment ID.");


                    if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Request:\n{0}", TalvaTo.XML.GetXmlFromObject(Vrq)));
                    // Any fault raised by the call is caught below and returned as an ERROR.
                    VoidShipmentRs Vrs = client.voidShipment(Vrq);
                    if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Response:\n{0}", TalvaTo.XML.GetXmlFromObject(Vrs)));

                    // error checking
                    if (Vrs.error != null)
                        if (!StringTools.NullOrEmpty(Vrs.error)) results.Add(LGXCommon.CreateXError(Vrs.error));

                }
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                results.Add(LGXCommon.CreateXError(ex.Message));
                log.LogDebug(string.Format("{0}", ex));
            }
            #endregion
            log.LogInfo(string.Format("{0}.Void() end.", ClassName));
            if (log.GetLevel() >= TalvaTo.Logger.Level.Debug)
            {
                foreach (var r in results)
                {
                    log.LogDebug(r.ToString(), false);
                }
            }
            return results;
        }

        /// <summary>
        /// Runs an end-of-day close for each distinct ship date, then downloads that close's
        /// manifest. Per date, the results hold CARRIER, MANIFEST_NUMBER and MANIFEST elements, or
        /// an ERROR for that date.
        /// </summary>
        public List<XElement> Close(XElement XRq)
        {
            if (log.GetLevel() < TalvaTo.Logger.Level.Debug) log.LogInfo(string.Format("{0}.Close() start...", ClassName));
            else log.LogDebug(string.Format("{0}.Close() start:\n{1}", ClassName, XRq));

            List<XElement> results = new List<XElement>();

            // Refused until some instance has been constructed.
            if (!Initialized) { results.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName))); return results; }

            #region GET SHIPMENT INFO
            ShipTransactionInfo TI;
            try
            {
                TI = LGX.InitializeTransactionInfo(XRq);
                // The resolved transaction info is logged at debug level to help trace which
                // shipper account is being closed.
                log.LogDebug(TI.ToXml().ToString());
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(string.Format("{0}", ex), false);
                // Transaction setup failures return before any close is attempted.
                results.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return results;
            }
            #endregion

            #region CLOSE

            try
            {
                List<string> trackingnumbers = new List<string>();
                foreach (XElement XE1 in XRq.Descendants("TRACKING_NUMBER"))
                    trackingnumbers.Add(XE1.Value);

                using (CanparBusinessService.CanshipBusinessService client = new CanparBusinessService.CanshipBusinessService())
                {
                    log.LogDebug("Send close request...");
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    client.Timeout = 20000;
                    // The close also uses the ship service URL chosen by environment prefix.
                    client.Url = global::Canpar.Properties.Settings.Default.Properties[string.Format("Canpar_ShipService_URL_{0}", TI.ServerEnvironment.ToString().Substring(0, 4))].DefaultValue.ToString();
                    log.LogDebug(string.Format("URL({0}): {1}", TI.ServerEnvironment, client.Url));
                    if (LGX.Proxy != null) client.Proxy = LGX.Proxy;

                    // SHIP_DATE is collected at any depth, so several dates can be closed in one
                    // call.
                    List<XElement> shipdates = XRq.Descendants("SHIP_DATE").ToList();
                    // With no SHIP_DATE the close runs for today. An unparseable date falls back
                    // to today, and duplicate dates are closed only once.
                    if (shipdates.Count == 0) shipdates.Add(new XElement("SHIP_DATE", DateTime.Today.ToString("yyyyMMdd")));

                    List<DateTime> dates = new List<DateTime>();
                    foreach (XElement XE1 in shipdates)
                    {
                        Temp.DateTime[0] = DateTime.Today;
                        DateTimeTools.TryParseDateString(XE1.Value, out Temp.DateTime[0]);
                        // Two SHIP_DATE elements naming the same day send only one end-of-day
                        // request.
                        if (!dates.Contains(Temp.DateTime[0]))
                        {
                            dates.Add(Temp.DateTime[0]);
                            EndOfDayRq EODrq = new EndOfDayRq();
                            // The parsed date must be flagged as specified or the serializer omits
                            // it.
                            EODrq.date = Temp.DateTime[0];
                            EODrq.dateSpecified = true;
                            EODrq.user_id = TI.Shipper.GetElement("APIUSERNAME", "");
                            EODrq.password = TI.Shipper.GetElement("APIPASSWORD", "");
                            // The close is scoped to the shipper account from transaction info.
                            EODrq.shipper_num = TI.Shipper.Account;
                            if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Close request:\n{0}", TalvaTo.XML.GetXmlFromObject(EODrq)));
                            EndOfDayRs EODrs = client.endOfDay(EODrq);
                            if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Close response:\n{0}", TalvaTo.XML.GetXmlFromObject(EODrs)));

                            // An end-of-day error is recorded for this date and the loop carries
                            // on with the next date.
                            if (!StringTools.NullOrEmpty(EODrs.error))
                            {
                                log.LogError(EODrs.error);
                                results.Add(LGXCommon.CreateXError(EODrs.error));
                            }
                            else
                            {
                                results.Add(new XElement("CARRIER", CarrierID));
                                // CARRIER and MANIFEST_NUMBER are added before the manifest is
                                // fetched, so they stay in the results even if the manifest
                                // request fails.
                                results.Add(new XElement("MANIFEST_NUMBER", EODrs.manifest_num));

                                GetManifestRq MFrq = new GetManifestRq();
                                // The manifest request reuses the credentials and account of the
                                // close it follows.
                                MFrq.user_id = EODrq.user_id;
                                MFrq.password = EODrq.password;
                                MFrq.shipper_num = EODrq.shipper_num;
                                // Type "D" is passed unchanged to the carrier; the result is
                                // labelled as PDF.
                                MFrq.type = "D";
                                // The manifest number from this close selects which manifest is
                                // downloaded.
                                MFrq.manifest_num = EODrs.manifest_num;
                                if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Manifest request:\n{0}", TalvaTo.XML.GetXmlFromObject(MFrq)));
                                GetManifestRs MFrs = client.getManifest(MFrq);
                                if (log.GetLevel() >= TalvaTo.Logger.Level.Debug) log.LogDebug(string.Format("Manifest response:\n{0}", TalvaTo.XML.GetXmlFromObject(MFrs)));

                                if (!StringTools.NullOrEmpty(MFrs.error))
                                {
                                    log.LogError(MFrs.error);
                                    results.Add(LGXCommon.CreateXError(MFrs.error));
                                    // A manifest error returns at once, so any later dates in the
                                    // request are not closed.
                                    return results;
                                }
                                // The manifest payload is stored as the document DATA together
                                // with its manifest number as ID.
                                results.Add(new XElement("MANIFEST", new XElement("DOCUMENT",
                                    new XElement("ID", MFrq.manifest_num),
                                    new XElement("DATA", MFrs.manifest),
                                    new XElement("IMAGETYPE", "PDF"))));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A fault on any date's call stops the remaining dates and adds one ERROR after
                // whatever results were already collected.
                log.LogError(ex.Message);
                log.LogDebug(ex.ToString());
                results.Add(LGXCommon.CreateXError(ex.Message));
            }
            #endregion
            return results;
        }

        /// <summary>
        /// Builds the shipment as raw XML in the canshipws namespace. It relies on NS being filled
        /// and on ShipmentSettings holding "shipper" and "service" entries, and throws if origin or
        /// consignee cannot be resolved.
        /// </summary>
        private XElement CreateShipment(XElement XERq, XNamespace NSAction, ref Dictionary<string, XElement> ShipmentSettings)
        {

            // get the origin info
            XElement XEOrigin;
            try
            {

                // The shipper-party details are resolved from the SHIPMENT child, using the
                // settings' "shipper" entry.
                XEOrigin = LGX.GetShippingPartyDetails(LgxInterface.ShippingParty.Shipper, XERq.Element("SHIPMENT"), ShipmentSettings["shipper"]);
                log.LogDebug(string.Format("Origin:\n{0}", XEOrigin));

            }
            catch
            {
                // The original exception is replaced by this message, so its details do not reach
                // the caller.
                throw new Exception("Unable to determine origin for shipment");
            }

            // get the data from the caller
            XElement XEConsignee;
            try
            {
                // Assigning null first gives the variable a definite value before the call, which
                // may throw.
                XEConsignee = null;
                // The consignee is resolved with the same "shipper" settings entry as the origin.
                XEConsignee = LGX.GetShippingPartyDetails(LgxInterface.ShippingParty.Consignee, XERq.Element("SHIPMENT"), ShipmentSettings["shipper"]);
                log.LogDebug(string.Format("Consignee:\n{0}", XEConsignee));
            }
            catch
            {
                throw new Exception("Unable to determine consignee for shipment.");
            }

            // create the request
            XElement XEShipment = new XElement(NS["canshipws"] + "shipment");
            // shipper_num comes from the ACCOUNT setting of the shipper whose ID is in the
            // settings, defaulting to an empty string.
            XEShipment.Add(new XElement(NS["canshipws"] + "shipper_num", LGX.GetShipperSetting(CarrierID, ShipmentSettings["shipper"].Element("ID").Value ,"ACCOUNT","")));
            // Missing CARRIER_ELEMENTS or SERVICE_ID elements make this line throw a null
            // reference.
            XEShipment.Add(new XElement(NS["canshipws"] + "service_type", ShipmentSettings["service"].Element("CARRIER_ELEMENTS").Element("SERVICE_ID").Value));

            // destination address
            List<XElement> XEAddress = new List<XElement>();
            log.LogDebug("Setting consignee address...");
            XEAddress.Add(new XElement(NS["canshipws"] + "name", XmlLinq.TryGetElementValue(XEConsignee, "COMPANY", "")));
            XEAddress.Add(new XElement(NS["canshipws"] + "attention", XmlLinq.TryGetElementValue(XEConsignee, "CONTACT", "")));
            // Counter for address lines; it is reset before each address so both start at
            // address_line_1.
            iTemp[0] = 0;
            // The carrier accepts at most three address lines, so extra ADDRESS elements are
            // dropped.
            foreach (XElement XEAddressLine in XEConsignee.Elements("ADDRESS"))
            {
                if (iTemp[0] >= 3) break;
                // The counter is pre-incremented, so the first ADDRESS element becomes
                // address_line_1, the second address_line_2 and so on.
                XEAddress.Add(new XElement(NS["canshipws"] + "address_line_" + (++iTemp[0]).ToString(), XEAddressLine.Value));
            }
            XEAddress.Add(new XElement(NS["canshipws"] + "city", XmlLinq.TryGetElementValue(XEConsignee, "CITY", "")));
            XEAddress.Add(new XElement(NS["canshipws"] + "province", XmlLinq.TryGetElementValue(XEConsignee, "STATE", "")));
            XEAddress.Add(new XElement(NS["canshipws"] + "postal_code", XmlLinq.TryGetElementValue(XEConsignee, "POSTALCODE", "")));
            XEAddress.Add(new XElement(NS["canshipws"] + "country", XmlLinq.TryGetElementValue(XEConsignee, "COUNTRY", "")));
            // Any RESIDENTIAL value starting with Y, ignoring case, gives "True"; anything else,
            // or a missing value, gives "False".
            XEAddress.Add(new XElement(NS["canshipws"] + "residential", XmlLinq.TryGetElementValue(XEConsignee, "RESIDENTIAL", "N").ToUpper().StartsWith("Y").ToString()));
            XEShipment.Add(new XElement(NS["canshipws"] + "delivery_address", XEAddress));

            // origin address
            XEAddress = new List<XElement>();
            log.LogDebug("Setting origin address...");
            XEAddress.Add(new XElement(NS["canshipws"] + "name", XmlLinq.TryGetElementValue(XEOrigin, "COMPANY", "")));
            XEAddress.Add(new XElement(NS["canshipws"] + "attention", XmlLinq.TryGetElementValue(XEOrigin, "CONTACT", "")));
            // Reset so the origin lines also start at address_line_1.
            iTemp[0] = 0;
            foreach (XElement XEAddressLine in XEOrigin.Elements("ADDRESS"))
            {
                if (iTemp[0] >= 3) break;
                XEAddress.Add(new XElement(NS["canshipws"] + "address_line_" + (++iTemp[0]).ToString(), XEAddressLine.Value));
            }
            XEAddress.Add(new XElement(NS["canshipws"] + "city", XmlLinq.TryGetElementValue(XEOrigin, "CITY", "")));
            XEAddress.Add(new XElement(NS["canshipws"] + "province", XmlLinq.TryGetElementValue(XEOrigin, "STATE", "")));
            XEAddress.Add(new XElement(NS["canshipws"] + "postal_code", XmlLinq.TryGetElementValue(XEOrigin, "POSTALCODE", "")));
            XEAddress.Add(new XElement(NS["canshipws"] + "country", XmlLinq.TryGetElementValue(XEOrigin, "COUNTRY", "")));
            // Origin residential uses the same Y-prefix rule, with "N" as default.
            XEAddress.Add(new XElement(NS["canshipws"] + "residential", XmlLinq.TryGetElementValue(XEOrigin, "RESIDENTIAL", "N").ToUpper().StartsWith("Y").ToString()));
            XEShipment.Add(new XElement(NS["canshipws"] + "pickup_address", XEAddress));

            // set other info
            XEShipment.Add(new XElement(NS["canshipws"] + "dimention_unit", "I"));
            XEShipment.Add(new XElement(NS["canshipws"] + "reported_weight_unit", "L"));
            log.LogDebug("Setting service options...");
            sTemp[1] = XmlLinq.ReadXPath(XERq, "//COMMON//SIGNATURE_OPTION", "");
            // Only an upper-cased REQUIRED adds nsr false; otherwise nsr is left out entirely.
            if (sTemp[1].ToUpper().Equals("REQUIRED"))
                XEShipment.Add(new XElement(NS["canshipws"] + "nsr", "false"));
            // COMMON/COD is preferred, then PACKAGE/COD, then NO, and the value is upper-cased
            // before the match below.
            sTemp[1] = XmlLinq.ReadXPath(XERq, "//COMMON/COD", XmlLinq.ReadXPath(XERq, "//PACKAGE/COD", "NO")).ToUpper();
            // A delimited match means only exact N, NO or FALSE, compared after upper-casing,
            // count as no COD; an empty value counts as COD.
            if (!";N;NO;FALSE;".Contains(";" + sTemp[1] + ";"))
            {
                XElement XECod = new XElement(NSAction + "COD");
                string codType;
                // CASH and the default give C, and CHECK gives R.
                switch (sTemp[1])
                {
                    case "CASH":
                        codType = "C";
                        break;
                    case "CHECK":
                        codType = "R";
                        break;
                    default:
                        codType = "C";
                        break;
                }
                XEShipment.Add(new XElement(NS["canshipws"] + "cod_type", codType));
            }

            // add packages            
            log.LogDebug("Setting packages info...");
            foreach (XElement XEPackage in XERq.Descendants("PACKAGE"))
            {
                log.LogDebug(XEPackage.ToString(), false);
                // QUANTITY repeats the package element, and a non-numeric value throws to the
                // caller because this method has no catch.
                var pkgcount = int.Parse(XmlLinq.ReadXElement(XEPackage, "QUANTITY", "1"));
                log.LogDebug("Pkgcount: " + pkgcount.ToString());
                for (int j = 1; j <= pkgcount; j++)
                {
                    log.LogDebug(j.ToString() + " of " + pkgcount.ToString() + "...");
                    // A fresh packages element is created for each unit and appended directly
                    // under shipment.
                    XElement XEPackages = new XElement(NS["canshipws"] + "packages");
                    // Every "//" path here searches the whole document, so each package element
                    // repeats the first matching value found anywhere in the request.
                    XEPackages.Add(new XElement(NS["canshipws"] + "declared_value", XmlLinq.ReadXPath(XEPackage, "//INSURED_AMOUNT", XmlLinq.ReadXPath(XEPackage, "//VALUE", ""))));
                    // Weight is copied as raw text without numeric checking.
                    XEPackages.Add(new XElement(NS["canshipws"] + "reported_weight", XmlLinq.ReadXElement(XEPackage, "WEIGHT", "0")));
                    // check for dims
                    sTemp[0] = XmlLinq.ReadXElement(XEPackage, "DIMENSION", XmlLinq.ReadXElement(XEPackage, "DIMENSIONS", "")).ToUpper();
                    // Splitting on "X" follows the three-part rule used in Rate, but the parts go
                    // out as text, so nothing here fails on a non-numeric part.
                    string[] dims = sTemp[0].Split(new string[] { "X" }, StringSplitOptions.None);
                    if (dims.Length == 3)
                    {
                        log.LogDebug("Dimensions: ", false);
                        XEPackages.Add(new XElement(NS["canshipws"] + "length", dims[0]));
                        XEPackages.Add(new XElement(NS["canshipws"] + "width", dims[1]));
                        XEPackages.Add(new XElement(NS["canshipws"] + "height", dims[2]));
                    }
                    // The "//COD" path searches the whole request, so the first COD anywhere
                    // decides COD for every package.
                    sTemp[1] = XmlLinq.ReadXPath(XEPackage, "//COD", XmlLinq.ReadXPath(XERq, "//COMMON/COD", "NO")).ToUpper();
                    if (!";N;NO;FALSE;".Contains(";" + sTemp[1] + ";"))
                    {
                        XElement XECod = new XElement(NS["canshipws"] + "cod");
                        // The COD amount is the first COD_AMOUNT in the request, else the first
                        // VALUE, else empty.
                        XECod.Add(new XElement(NS["canshipws"] + "amount_1", XmlLinq.ReadXPath(XEPackage, "//COD_AMOUNT", XmlLinq.ReadXPath(XEPackage, "//VALUE", ""))));
                        XEPackages.Add(XECod);
                    }
                    // When insured, a second declared_value element with the same lookup is
                    // appended, after any cod element.
                    if (";Y;YES;TRUE;".Contains(";" + XmlLinq.ReadXPath(XERq, "//COMMON/INSURED", "").ToUpper() + ";")
                        || ";Y;YES;TRUE;".Contains(";" + XmlLinq.ReadXPath(XEPackage, "//INSURED", "").ToUpper() + ";"))
                        XEPackages.Add(new XElement(NS["canshipws"] + "declared_value", XmlLinq.ReadXPath(XEPackage, "//INSURED_AMOUNT", XmlLinq.ReadXPath(XEPackage, "//VALUE", ""))));
                    // This check does not upper-case, so only the exact values Y, YES or TRUE set
                    // xc.
                    if (";Y;YES;TRUE;".Contains(";" + XmlLinq.TryGetElementValue(XEPackage, "ADDITIONAL_HANDLING", "NO") + ";"))                        XEPackages.Add(new XElement(NS["canshipws"] + "xc", "true"));
                    // Each unit's packages element is added to the shipment in request order.
                    XEShipment.Add(XEPackages);
                }
            }

            // Returns the detached shipment element; the caller decides where to place it in an
            // envelope.
            return XEShipment;
        }

    }
}
