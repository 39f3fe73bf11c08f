/*
 * Connects the host's generic XML shipping requests to the carrier web-service client
 * AtsWebService.ATS, for rating, shipping, voiding and closing (manifest). The constructor must
 * run first: it fills the carrier section of LGX.Config, loads the embedded services list and
 * builds static shipper settings from the INI file, then sets the static Initialized flag that
 * every public operation checks. Rate, Ship, Void and Close each turn the request into a
 * ShipTransactionInfo through LgxInterface, choose credentials, call the service and return a list
 * of XElements. On failure that list holds ERROR elements. Ship can also redraw the downloaded
 * label PDF through ModifyLabel. All methods share the static Temp scratch arrays.
 */
using CalvoVel;
using static CalvoVel.LGXCommon;
using TalvaTo;
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using static TalvaTo.XmlLinq;
using static TalvaTo.StringTools;
using static CalvoVel.LGXCommon.TempVars;
using AtsWebService = AtsHealthcare.AtsWebService;

namespace MIRITIA
{
    /// <summary>
    /// One instance wraps one LgxInterface. Shipper settings, the INI path, the COMMON section and
    /// the Initialized flag are static, so a second construction overwrites them for every
    /// instance.
    /// </summary>
    public class ATSHealthcare
    {
        public const string CarrierID = "ATSH";
        public const string CarrierName = "ATS Healthcare";
        /// <summary>
        /// Set to the runtime type name. It prefixes log lines and is part of the embedded resource
        /// names for the services XML and the logo, so renaming the class changes which resources
        /// are found.
        /// </summary>
        public string ClassName;

        /// <summary>
        /// Scratch Int, Dbl, Str and Xml slots. Because the field is static, every instance and
        /// every call writes the same slots, and a value is valid only until the next statement
        /// that reuses that index.
        /// </summary>
        private static TempVars Temp = new TempVars();
        private TalvaTo.Logger log;
        private CalvoVel.LgxInterface LGX;

        /// <summary>
        /// Path of the shipper INI file, set in the constructor from GLOBAL SETTINGS_DIR plus the
        /// carrier ID, for example SETTINGS_DIR\ATSH.ini.
        /// </summary>
        static string Ini;
        /// <summary>
        /// Root SHIPPERS holds one SHIPPER element per accepted INI section. Each has an ID child
        /// and one child per key.
        /// </summary>
        static XDocument Shippers;
        /// <summary>
        /// SHIPPER element whose ID is COMMON, taken from the INI section named SHARED. It stays
        /// null when that section is absent.
        /// </summary>
        static XElement ShipperCommon;
        public static bool Initialized = false;

        /// <summary>
        /// Takes the interface by ref but keeps its own reference in LGX. Configuration is added to
        /// LGX.Config in order: the carrier element, INITIALIZED=N, LOG, the shippers from
        /// LoadShippers, and finally INITIALIZED=Y.
        /// </summary>
        public ATSHealthcare(ref LgxInterface LGXI)
        {
            ClassName = GetType().Name;
            LGX = LGXI;
            LGX.Config.Add(new XElement(CarrierID));
            LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
            // The log file path is GLOBAL LOG_DIR joined with MIRITIA-ATSH.log. The logger created
            // next reads it back from this LOG element, so this element must be added first.
            LGX.Config.Element(CarrierID).Add(new XElement("LOG", Path.Combine(XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "LOG_DIR"), string.Format("MIRITIA-{0}.log", CarrierID))));
            // GLOBAL LOG_LEVEL defaults to "1" and is cast to Logger.Level. The code treats a
            // level at or above DEBUG as verbose, so greater numbers mean more output.
            log = new Logger(XmlLinq.TryGetElementValue(LGX.Config.Element(CarrierID), "LOG"), (Logger.Level)int.Parse(XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "LOG_LEVEL", "1")), 20000000);
            log.LogInfo(String.Format("{0}.Initialize(): Start.", CarrierName), true);
            Ini = Path.Combine(XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "SETTINGS_DIR"), string.Format("{0}.ini", CarrierID));
            if (log.GetLevel() >= Logger.Level.DEBUG)  // Verbose Logging Mode
            {
                log.LogDebug("Assembly resources:");
                foreach (string Rsc in Assembly.GetExecutingAssembly().GetManifestResourceNames()) log.LogDebug(Rsc, false);
            }
            // =============================================================
            // Build Services List, File is Embedded in Assemby.
            // =============================================================
            log.LogDebug("Building service list...");
            // The name expands to ATSHealthcare.Resources.ATSHealthcare-Services.xml and is
            // matched without regard to case. The using block disposes the stream once
            // LoadXmlResourceStream has read it into LGX.
            using (Stream XmlStream = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), string.Format("{0}.Resources.{0}-Services.xml", ClassName)))
            {
                LGXCommon.LoadXmlResourceStream(ref LGX, XmlStream);
            }
            // =============================
            // Load Shipper Settings INI
            // =============================
            Shippers = new XDocument();
            // Shippers is rebuilt from scratch on each construction, so sections from an earlier
            // INI load do not carry over.
            Shippers.Add(new XElement("SHIPPERS"));
            // The shipper list from LgxInterface.LoadShippers goes into LGX.Config. It is separate
            // from the static Shippers document built below from the same INI file.
            LGX.Config.Element(CarrierID).Add(LGX.LoadShippers(Ini));
            if (File.Exists(Ini))
            {
                foreach (string Section in TalvaTo.Ini.GetSections(Ini, 2048))
                {
                    log.LogTrace(Section);
                    // && binds tighter than ||, so a section is taken when it is SHARED, or when
                    // it starts with SHIPPER: and has text after that 8-character prefix.
                    // "Shipper:100" gives ID "100". Only the comparison is upper-cased, so the ID
                    // keeps its original case.
                    if (Section.ToUpper().Equals("SHARED") || Section.ToUpper().StartsWith("SHIPPER:") && Section.Length > 8)
                    {
                        XElement XShipper = new XElement("SHIPPER");
                        if (Section.ToUpper().Equals("SHARED")) XShipper.Add(new XElement("ID", "COMMON"));
                        else XShipper.Add(new XElement("ID", Section.Substring(8)));
                        // Each key becomes an upper-cased child element, so Username=x gives
                        // USERNAME. Empty key names are skipped.
                        string[] Keys = TalvaTo.Ini.GetKeys(Ini, Section, 2048);
                        log.LogTrace("Keys: " + Keys.Length.ToString());
                        foreach (string Key in Keys)
                        {
                            log.LogTrace(Key);
                            if (Key.Length > 0)
                            {
                                // A key with no value becomes an empty element instead of being
                                // dropped.
                                string Val = TalvaTo.Ini.Read(Ini, Section, Key, "");
                                XShipper.Add(new XElement(Key.ToUpper(), Val));
                            }
                        }
                        Shippers.Root.Add(XShipper);
                    }
                }
            }
            else
            {
                // A missing INI file is only logged. The constructor carries on, leaves Shippers
                // with an empty root and still marks the carrier initialized.
                log.LogFatal(String.Format("{0} config file not found: {1}", CarrierName, Ini));
            }
            // Log output goes through MaskPasswords, so the real settings keep their passwords and
            // only the logged copy is masked.
            log.LogDebug("Shippers: " + MaskPasswords(Shippers.Root).ToString());
            // Shared settings (shipper 'COMMON') used for some ref purposes.
            try
            {
                // XPathSelectElement returns the first COMMON shipper or null. With null,
                // MaskPasswords also returns null and the ToString call throws. The empty catch
                // absorbs that, and ShipperCommon stays null.
                ShipperCommon = Shippers.XPathSelectElement("//SHIPPER[ID='COMMON']");
                log.LogDebug("Common: " + MaskPasswords(ShipperCommon).ToString());
            }
            catch { }

            // Rate, Ship, Void and Close check this flag first. Because it is static, it stays
            // true for later instances even before their own constructor finishes.
            Initialized = true;
            // Update initialized to true
            LGX.Config.Element(CarrierID).SetOrAddElementValue("INITIALIZED", "Y");
            log.LogInfo(String.Format("{0}.Initialize(): End.", ClassName));
            log.LogDebug(String.Format("{0}", MaskPasswords(LGX.Config.Element(CarrierID))), false);
        }
        /// <summary>
        /// Returns a deep copy of the element, or null for null input. In the copy, every element
        /// named PASSWORD in any letter case, including the root and nested ones such as
        /// AtsShipmentInfo's Password, gets the value ********. The ToList call collects the
        /// matches before any value changes, so the tree is not changed while it is being walked.
        /// </summary>
        private static XElement MaskPasswords(XElement XE)
        {
            if (XE == null) return null;
            XElement Masked = new XElement(XE);
            foreach (XElement P in Masked.DescendantsAndSelf().Where(X => X.Name.LocalName.Equals("PASSWORD", StringComparison.OrdinalIgnoreCase)).ToList()) P.Value = "********";
            return Masked;
        }
        /// <summary>
        /// Builds an AtsShipmentInfo from the request and asks the service for a price. The
        /// response list holds one Shipment element with Total, Base and any TAX_TOTAL charge, or
        /// an error element. Exceptions after the transaction info is built are only logged, so the
        /// list is then returned as it stands, possibly empty.
        /// </summary>
        public List<XElement> Rate(XElement XRq)
        {
            // Below DEBUG only a start line is logged. At DEBUG and above the whole request XML
            // goes into the log.
            if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo(String.Format("{0}.Rate() start...", ClassName));
            else log.LogDebug(String.Format("{0}.Rate() start:\n{1}", ClassName, XRq));
            List<XElement> XRs = new List<XElement>();
            // ===============================================
            // Validate carrier initialization.
            // ===============================================
            if (!Initialized)
            {
                // An ERROR here holds plain text, while the other failure paths wrap the text in a
                // MESSAGE child.
                XRs.Add(new XElement("ERROR", String.Format("{0} not initialized.", CarrierName)));
                return XRs;
            }
            // ===============================================
            // Initialize Ship Transaction Info
            // ===============================================
            LGXCommon.ShipTransactionInfo TransInfo;
            try
            {
                // All later steps read shipper, consignee, service and environment from TransInfo.
                // A failure here returns at once with a single ERROR holding the exception
                // message.
                TransInfo = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(String.Format("{0}", ex), false);
                XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return XRs;
            }
            try
            {
                AtsShipmentInfo ShipmentInfo = new AtsShipmentInfo();
                // ================================================
                // SHIPPER CONFIG
                // ================================================
                ShipmentInfo.Account = TransInfo.Shipper.Account;
                // The TEST environment always uses the username and password from the application
                // settings. Otherwise they come from the selected shipper's USERNAME and PASSWORD,
                // which default to an empty string.
                if (TransInfo.ServerEnvironment == LGXCommon.ServerEnvironment.TEST) // TEST ENVIRONMENT
                {
                    log.LogInfo("Using test credentials...");
                    ShipmentInfo.Username = AtsHealthcare.Properties.Settings.Default.API_Username_Test;
                    ShipmentInfo.Password = AtsHealthcare.Properties.Settings.Default.API_Password_Test;
                }
                else
                {
                    ShipmentInfo.Username = TransInfo.Shipper.Xml.GetElementValueOrDefault("USERNAME", "");
                    ShipmentInfo.Password = TransInfo.Shipper.Xml.GetElementValueOrDefault("PASSWORD", "");
                }
                // A DOCKET element anywhere in the request wins. The shipper's configured DOCKET
                // is used only when the request has none.
                ShipmentInfo.Docket = XRq.ReadXPath("//DOCKET", TransInfo.Shipper.Xml.GetElementValueOrDefault("DOCKET"));
                // ================================================
                // SHIP TO
                // ================================================
                ShipmentInfo.ToAccount = "";
                ShipmentInfo.ToAttention = TransInfo.Consignee.Contact;
                ShipmentInfo.ToName = TransInfo.Consignee.Company;
                ShipmentInfo.ToAddress1 = TransInfo.Consignee.Address.TryGet(0, " ");
                ShipmentInfo.ToAddress2 = TransInfo.Consignee.Address.TryGet(1, " ");
                ShipmentInfo.ToCity = TransInfo.Consignee.City;
                ShipmentInfo.ToProvince = TransInfo.Consignee.State;
                ShipmentInfo.ToCountry = TransInfo.Consignee.Country;
                ShipmentInfo.ToPostalCode = TransInfo.Consignee.Zip;
                ShipmentInfo.ToPhone = TransInfo.Consignee.Phone;
                ShipmentInfo.ToEMail = "";
                // Accessorials is a HashSet of codes. A residential consignee adds HD. Adding a
                // code twice keeps one copy, and AccessorialsToString later joins them with
                // commas.
                if (TransInfo.Consignee.Residential) ShipmentInfo.Accessorials.Add("HD");
                // ================================================
                // SHIPMENT
                // ================================================
                ShipmentInfo.Service = TransInfo.Service.CarrierServiceID;
                ShipmentInfo.Pieces = 0;
                ShipmentInfo.Weight = 0;
                ShipmentInfo.InsuranceValue = 0;
                // Rate sends totals instead of per-piece packages. For each PACKAGE at any depth,
                // pieces add QUANTITY, while weight and insured value add their per-piece amounts
                // times QUANTITY. For example, QUANTITY 3, WEIGHT 2.5 and VALUE 10, plus a second
                // package with WEIGHT 4 and no QUANTITY or VALUE, give Pieces 4, Weight 11.5 and
                // InsuranceValue 31. With no PACKAGE elements all three stay 0.
                foreach (XElement xPackage in XRq.Descendants("PACKAGE"))
                {
                    Temp.Int[0] = 1;
                    Temp.Dbl[0] = 0;
                    Temp.Dbl[1] = 0;
                    // The same TryParse rule applies here: unparsable WEIGHT or VALUE text yields
                    // 0, and an unparsable QUANTITY 1. A missing WEIGHT or VALUE defaults to 1 per
                    // piece.
                    Temp.Int[0] = xPackage.GetElementValueOrDefault("QUANTITY", 1);
                    double.TryParse(xPackage.GetElementValueOrDefault("WEIGHT", "1"), out Temp.Dbl[0]);
                    double.TryParse(xPackage.GetElementValueOrDefault("VALUE", "1"), out Temp.Dbl[1]);
                    ShipmentInfo.Pieces += Temp.Int[0];
                    ShipmentInfo.Weight += Temp.Dbl[0] * Temp.Int[0];
                    ShipmentInfo.InsuranceValue += (float)(Temp.Dbl[1] * Temp.Int[0]);
                    // A direct HAZARDOUS child marks the shipment as dangerous goods (DG) whatever
                    // its value. The set keeps one DG no matter how many packages have it.
                    if (xPackage.Elements().Where(x => x.Name == "HAZARDOUS").Count() > 0) ShipmentInfo.Accessorials.Add("DG");
                }
                // Special Services Flags
                Temp.Str[1] = XRq.ReadXPath("//COMMON/SIGNATURE", "");
                // A SIGNATURE of RELEASE or R, as judged by CheckSpecialServiceFlag, adds NS. An
                // absent SIGNATURE is read as an empty string.
                if (CheckSpecialServiceFlag(Temp.Str[1], new string[] { "RELEASE", "R" })) ShipmentInfo.Accessorials.Add("NS");
                ShipmentInfo.Pallets = 0;
                ShipmentInfo.SaidToContain = 0;
                ShipmentInfo.Instructions = "";
                if (log.GetLevel() >= Logger.Level.DEBUG)
                {
                    // The request is logged only at DEBUG, with passwords masked. Any error while
                    // building the log text is ignored so that logging cannot stop the rate call.
                    try { log.LogDebug(String.Format("Request:\n{0}", MaskPasswords(ShipmentInfo.GetXml()))); } catch (Exception ) { }
                }
                // The client is disposed when the block ends. The host's proxy replaces the
                // client's default only when LGX.Proxy is set.
                using (AtsWebService.ATS WS = new AtsWebService.ATS())
                {
                    log.LogDebug(String.Format("URL: {0}", WS.Url));
                    if (LGX.Proxy != null) WS.Proxy = LGX.Proxy;
                    AtsWebService.RateData RD;
                    // The service's Rate call takes pallets, contents count and insured value as
                    // strings produced by ToString in the current culture. Appointment and time
                    // are sent as empty strings.
                    RD = WS.Rate(
                        ShipmentInfo.Account,
                        ShipmentInfo.Username,
                        ShipmentInfo.Password,
                        ShipmentInfo.Docket,
                        ShipmentInfo.ToAccount,
                        ShipmentInfo.ToAttention,
                        ShipmentInfo.ToName,
                        ShipmentInfo.ToAddress1,
                        ShipmentInfo.ToAddress2,
                        ShipmentInfo.ToCity,
                        ShipmentInfo.ToProvince,
                        ShipmentInfo.ToCountry,
                        ShipmentInfo.ToPostalCode,
                        ShipmentInfo.ToPhone,
                        ShipmentInfo.ToEMail,
                        ShipmentInfo.Pieces,
                        ShipmentInfo.Weight,
                        ShipmentInfo.Pallets.ToString(),
                        ShipmentInfo.SaidToContain.ToString(),
                        ShipmentInfo.InsuranceValue.ToString(),
                        ShipmentInfo.Instructions,
                        ShipmentInfo.Service,
                        ShipmentInfo.AccessorialsToString(),
                        "", // Appointment,
                        ""); // Time
                    // ================================================
                    // PROCESS RESPONSE
                    // ================================================
                    if (log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug(String.Format("Response:\n{0}", XML.GetXmlFromObject(RD)));
                    // Rate reports success by echoing the requested service ID in Status. Any
                    // other Status is treated as error text.
                    if (RD.Status != ShipmentInfo.Service)
                    {
                        // "Entered ZIP Code was not a valid ATS location.  This transaction will not be processed, contact ATS as there has been an error.",010
                        if (RD.Status.Split(new char[] { ',' }).Count() > 1) XRs.Add(CreateXError(RD.Status.Split(new char[] { ',' })[1].Trim(), RD.Status.Split(new char[] { ',' })[0].Trim()));
                        else XRs.Add(CreateXError(RD.Status));
                    }
                    else
                    {
                        Shipment S = new Shipment();
                        // The carrier total is treated as tax-inclusive. Temp.Dbl[0] starts as
                        // that total and ends as the base after any tax is taken out.
                        Temp.Dbl[0] = RD.Rate;
                        S.ActualRate.Total = Temp.Dbl[0];
                        // -------------------------------------
                        // TAX CHARGES
                        // -------------------------------------
                        Temp.Dbl[1] = 0;
                        // The tax percent comes from the shipper key TAX-<consignee province>. A
                        // missing key, an unparsable value, zero or a negative value leaves Base
                        // equal to Total with no tax charge.
                        double.TryParse(TransInfo.Shipper.Xml.TryGetElementValue("TAX-" + ShipmentInfo.ToProvince, "0"), out Temp.Dbl[1]);
                        if (Temp.Dbl[1] > 0)
                        {
                            Temp.Dbl[1] = Temp.Dbl[1] / 100;
                            // Tax = total − total/(1+rate), rounded up to the cent. With 113.00 at
                            // 13 the tax is 13.00 and the base 100.00. With 50.00 at 13, 50/1.13 =
                            // 44.2478, so the tax 5.7522 rounds up to 5.76 and the base is 44.24.
                            Temp.Dbl[2] = Temp.Dbl[0] - (Temp.Dbl[0] / (1 + Temp.Dbl[1]));
                            Temp.Dbl[2] = Math.Ceiling(Temp.Dbl[2] * 100) / 100;
                            // Rate records this charge under TAX_TOTAL, and Ship records the same
                            // amount under TAX.
                            S.ActualRate.Charges.Add("TAX_TOTAL", Temp.Dbl[2]);
                            Temp.Dbl[0] = Temp.Dbl[0] - Temp.Dbl[2];
                        }
                        S.ActualRate.Base = Temp.Dbl[0];
                        XRs.Add(S.Xml);
                    }
                };
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(ex.ToString());
            }
            // =================================
            // Rate() complete.
            // =================================
            log.LogInfo(String.Format("{0}.Rate() end.", ClassName));
            if (log.GetLevel() >= Logger.Level.DEBUG) foreach (XElement XE in XRs) log.LogDebug(XE.ToString(), false);
            return XRs;
        }
        /// <summary>
        /// Books a shipment with one service package per piece. On status 010 it returns a Shipment
        /// with the master tracking number, one package per piece, the rate split into base and
        /// tax, and the label PDF on the first package. Unlike Rate, an exception here adds an
        /// ERROR with its message.
        /// </summary>
        public List<XElement> Ship(XElement XRq)
        {
            if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo(String.Format("{0}.Ship() start...", ClassName));
            else log.LogDebug(String.Format("{0}.Ship() start:\n{1}", ClassName, XRq));
            List<XElement> XRs = new List<XElement>();
            // ===============================================
            // Validate carrier initialization.
            // ===============================================
            if (!Initialized)
            {
                XRs.Add(new XElement("ERROR", String.Format("{0} not initialized.", CarrierName)));
                return XRs;
            }
            // ===============================================
            // Initialize Ship Transaction Info
            // ===============================================
            LGXCommon.ShipTransactionInfo TransInfo;
            try
            {
                TransInfo = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(String.Format("{0}", ex), false);
                XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return XRs;
            }
            try
            {
                AtsShipmentInfo ShipmentInfo = new AtsShipmentInfo();
                // ================================================
                // SHIPPER CONFIG
                // ================================================
                ShipmentInfo.Account = TransInfo.Shipper.Account;
                if (TransInfo.ServerEnvironment == LGXCommon.ServerEnvironment.TEST) // TEST ENVIRONMENT
                {
                    log.LogInfo("Using test credentials...");
                    ShipmentInfo.Username = AtsHealthcare.Properties.Settings.Default.API_Username_Test;
                    ShipmentInfo.Password = AtsHealthcare.Properties.Settings.Default.API_Password_Test;
                }
                else
                {
                    ShipmentInfo.Username = TransInfo.Shipper.Xml.GetElementValueOrDefault("USERNAME", "");
                    ShipmentInfo.Password = TransInfo.Shipper.Xml.GetElementValueOrDefault("PASSWORD", "");
                }
                ShipmentInfo.Docket = XRq.ReadXPath("//DOCKET", TransInfo.Shipper.Xml.GetElementValueOrDefault("DOCKET"));
                // ================================================
                // SHIP TO
                // ================================================
                ShipmentInfo.ToAccount = "";
                ShipmentInfo.ToAttention = TransInfo.Consignee.Contact;
                ShipmentInfo.ToName = TransInfo.Consignee.Company;
                ShipmentInfo.ToAddress1 = TransInfo.Consignee.Address.TryGet(0, " ");
                ShipmentInfo.ToAddress2 = TransInfo.Consignee.Address.TryGet(1, " ");
                ShipmentInfo.ToCity = TransInfo.Consignee.City;
                ShipmentInfo.ToProvince = TransInfo.Consignee.State;
                ShipmentInfo.ToCountry = TransInfo.Consignee.Country;
                ShipmentInfo.ToPostalCode = TransInfo.Consignee.Zip;
                ShipmentInfo.ToPhone = TransInfo.Consignee.Phone;
                ShipmentInfo.ToEMail = "";
                if (TransInfo.Consignee.Residential) ShipmentInfo.Accessorials.Add("HD");
                // ================================================
                // SHIPMENT
                // ================================================
                ShipmentInfo.Service = TransInfo.Service.CarrierServiceID;
                // Since the AtsShipmentInfo was initialized, we're sure that it has these.
                ShipmentInfo.Packages = new List<AtsWebService.Package>();
                // Pieces and Weight are reset here and then incremented once after the loop. The
                // package loop collects into local totals.
                ShipmentInfo.Pieces = 0;
                ShipmentInfo.Weight = 0;
                Double TotalWeight = 0;
                Single TotalInsValue = 0;
                int TotalPieces = 0;
                // ================================================
                // GET PACKAGE DETAILS: Weight, Dimensions, Value
                // ================================================
                foreach (XElement xPackage in XRq.Descendants("PACKAGE"))
                {
                    Temp.Int[0] = 1;
                    Temp.Dbl[0] = 0;
                    Temp.Dbl[1] = 0;
                    // A QUANTITY that is missing or does not parse, such as "abc", is 1 piece.
                    Temp.Int[0] = xPackage.GetElementValueOrDefault("QUANTITY", 1);
                    double.TryParse(xPackage.GetElementValueOrDefault("WEIGHT", "1"), out Temp.Dbl[0]);
                    // VALUE goes into slot 4 because slots 1 to 3 hold length, width and height in
                    // the per-piece loop below.
                    double.TryParse(xPackage.GetElementValueOrDefault("VALUE", "1"), out Temp.Dbl[4]);
                    // The DIMENSION element is tried first. DIMENSTIONS, spelled as it stands, is
                    // read only when DIMENSION is missing.
                    Temp.Str[0] = xPackage.GetElementValueOrDefault("DIMENSION", xPackage.GetElementValueOrDefault("DIMENSTIONS", ""));
                    // A PACKAGE with QUANTITY n adds n identical service packages with the same
                    // weight and dimensions. A QUANTITY of 0 or less adds none, and then neither
                    // the package's weight, its value nor its HAZARDOUS flag is counted.
                    for (int j = 0; j < Temp.Int[0]; j++)
                    {
                        ShipmentInfo.Packages.Add(new AtsWebService.Package());
                        ShipmentInfo.Packages.Last().weight = Temp.Dbl[0];
                        // The && chain stops at the first dimension that fails to parse. Length,
                        // width and height are copied only when all three succeed; otherwise the
                        // package keeps its default dimensions.
                        if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dbl[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dbl[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dbl[3]))
                        {
                            ShipmentInfo.Packages.Last().length = Temp.Dbl[1];
                            ShipmentInfo.Packages.Last().width = Temp.Dbl[2];
                            ShipmentInfo.Packages.Last().height = Temp.Dbl[3];
                        }
                        if (log.GetLevel() >= Logger.Level.DEBUG)
                        {
                            try { log.LogDebug(String.Format("Package added:\n{0}", ShipmentInfo.Packages.Last())); }
                            catch { }
                        }
                        if (xPackage.Elements().Where(x => x.Name == "HAZARDOUS").Count() > 0 && ShipmentInfo.Accessorials.Contains("DG") == false) ShipmentInfo.Accessorials.Add("DG");
                        // Update Camulative Variables
                        TotalWeight += Temp.Dbl[0];
                        TotalInsValue += (Single)Temp.Dbl[4];
                        TotalPieces += 1;
                        log.LogDebug(String.Format("Cumulative: Weight={0}; Value={1}, Pieces={2}", TotalWeight, TotalInsValue, TotalPieces));
                    }
                }
                // Update Shipment Variables found in Package Loops. 
                ShipmentInfo.Pieces += TotalPieces;
                // The summed weight is rounded up to a whole number before it is stored. With 6.4
                // the stored weight is 7.
                ShipmentInfo.Weight += (int)Math.Ceiling(TotalWeight);
                // Insurance is declared only when the request's direct INSURANCE child holds one
                // of LGXCommon.YesValues, compared without regard to case. Otherwise
                // InsuranceValue stays 0, even though package values were summed.
                if (LGXCommon.YesValues.Contains(XRq.ReadXPath("INSURANCE", "NO"), StringComparer.CurrentCultureIgnoreCase)) ShipmentInfo.InsuranceValue = TotalInsValue;
                // SPECIAL SERVICE FLAGS
                // ================================================
                if (CheckSpecialServiceFlag(XRq.ReadXPath("//COMMON/HEATED", "NO"))) ShipmentInfo.Accessorials.Add("HS");
                ShipmentInfo.Pallets = 0;
                ShipmentInfo.SaidToContain = 0;
                ShipmentInfo.Instructions = "";
                // Exactly one Reference object is sent. Its po and reference fields are filled
                // from the request below.
                ShipmentInfo.References.Add(new AtsWebService.Reference());
                // Get References from Common 
                List<XElement> RefList = new List<XElement>();
                // When the request has no COMMON element, FirstOrDefault returns null and the call
                // on it throws. The empty catch leaves RefList empty, which sends the code to the
                // PO_NO/REFERENCE1 fallback.
                try { RefList = XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE").ToList(); } catch { }
                if (RefList.Count > 0)
                {
                    // The first REFERENCE whose TYPE is exactly PO supplies the PO. The comparison
                    // is case-sensitive.
                    Temp.Xml[1] = RefList.Where(X => X.TryGetElementValue("TYPE", "") == "PO")
                        .FirstOrDefault();
                    if (Temp.Xml[1] != null) ShipmentInfo.References.Last().po = Temp.Xml[1].TryGetElementValue("VALUE", "");
                    // The first REFERENCE whose TYPE is not PO supplies the other reference. A
                    // REFERENCE with no TYPE reads as an empty string and counts as non-PO.
                    Temp.Xml[2] = RefList.Where(X => X.TryGetElementValue("TYPE", "") != "PO")
                        .FirstOrDefault();
                    if (Temp.Xml[2] != null) ShipmentInfo.References.Last().reference = Temp.Xml[2].TryGetElementValue("VALUE", "");
                }
                else
                {
                    // Without REFERENCE elements, PO_NO and REFERENCE1 under COMMON are used, each
                    // with a single space as the value when absent.
                    ShipmentInfo.References.Last().po = XRq.ReadXPath("//COMMON/PO_NO", " ");
                    ShipmentInfo.References.Last().reference = XRq.ReadXPath("//COMMON/REFERENCE1", " ");
                    log.LogDebug(String.Format("Reference added:\nPO={0}; Reference={1}", 
                        ShipmentInfo.References.Last().po, 
                        ShipmentInfo.References.Last().reference));
                }
                if (log.GetLevel() >= Logger.Level.DEBUG)
                {
                    try { log.LogDebug(String.Format("Request:\n{0}", MaskPasswords(ShipmentInfo.GetXml()))); }
                    catch (Exception) { }
                }
                using (AtsWebService.ATS WS = new AtsWebService.ATS())
                {
                    log.LogDebug(String.Format("URL: {0}", WS.Url));
                    if (LGX.Proxy != null) WS.Proxy = LGX.Proxy;
                    // The service's Shipment call takes the per-piece Packages array as well as
                    // the totals. Weight is rounded up again, which leaves the whole-number total
                    // unchanged. Appointment and TimeRelease are the empty objects from the
                    // AtsShipmentInfo constructor.
                    AtsWebService.ShipmentData SD = WS.Shipment(
                        ShipmentInfo.Account,
                        ShipmentInfo.Username,
                        ShipmentInfo.Password,
                        ShipmentInfo.Docket,
                        "", // DispatchNo,
                        ShipmentInfo.ToAccount,
                        ShipmentInfo.ToAttention,
                        ShipmentInfo.ToName,
                        ShipmentInfo.ToAddress1,
                        ShipmentInfo.ToAddress2,
                        ShipmentInfo.ToCity,
                        ShipmentInfo.ToProvince,
                        ShipmentInfo.ToCountry,
                        ShipmentInfo.ToPostalCode,
                        ShipmentInfo.ToPhone,
                        ShipmentInfo.ToEMail,
                        ShipmentInfo.SaidToContain,
                        ShipmentInfo.InsuranceValue,
                        ShipmentInfo.Service,
                        ShipmentInfo.AccessorialsToString(),
                        ShipmentInfo.Appointment,
                        ShipmentInfo.TimeRelease,
                        ShipmentInfo.References.ToArray(), // array of reference(po, )
                        ShipmentInfo.WeightQualifier,
                        ShipmentInfo.Pieces,
                        (int)Math.Ceiling(ShipmentInfo.Weight),
                        ShipmentInfo.Pallets,
                        ShipmentInfo.Packages.ToArray());
                                                          // ================================================
                                                          // PROCESS RESPONSE
                                                          // ================================================
                    if (log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug(String.Format("Response:\n{0}", XML.GetXmlFromObject(SD)));
                    // Ship treats status 010 as success. Any other status returns an ERROR with
                    // the carrier's Message and Status as CODE.
                    if (SD.Status == "010")
                    {
                        Shipment S = new Shipment();
                        S.MasterTrackingNumber = SD.Tracking;
                        // Package IDs are the tracking number, a dash and the piece number. With
                        // tracking T123 and 3 pieces they are T123-1, T123-2 and T123-3, before
                        // the first one is renamed below.
                        for (int i = 1; i <= ShipmentInfo.Pieces; i++)
                        {
                            S.Packages.Add(new Package(String.Format("{0}-{1}", SD.Tracking, i)));
                        }
                        Temp.Dbl[0] = SD.Rate;
                        S.ActualRate.Total = Temp.Dbl[0];
                        // -------------------------------------
                        // TAX CHARGES
                        // -------------------------------------
                        Temp.Dbl[1] = 0;
                        // The tax split works as in Rate: a shipper percent under TAX-<province>
                        // is taken out of the total and rounded up to the cent.
                        double.TryParse(TransInfo.Shipper.Xml.TryGetElementValue("TAX-" + ShipmentInfo.ToProvince, "0"), out Temp.Dbl[1]);
                        if (Temp.Dbl[1] > 0)
                        {
                            Temp.Dbl[1] = Temp.Dbl[1] / 100;
                            Temp.Dbl[2] = Temp.Dbl[0] - (Temp.Dbl[0] / (1 + Temp.Dbl[1]));
                            Temp.Dbl[2] = Math.Ceiling(Temp.Dbl[2] * 100) / 100;
                            S.ActualRate.Charges.Add("TAX", Temp.Dbl[2]);
                            Temp.Dbl[0] = Temp.Dbl[0] - Temp.Dbl[2];
                        }
                        S.ActualRate.Base = Temp.Dbl[0];
                        // -------------------------------------
                        // LABEL
                        // -------------------------------------
                        using (WebClient L = new WebClient())
                        {
                            log.LogDebug(String.Format("Download label from {0}", SD.Label));
                            // SD.Label is used as the URL of the label, and the bytes are
                            // downloaded as they are. A download failure throws to the outer
                            // catch, which returns an ERROR in place of the Shipment.
                            byte[] Data = L.DownloadData(SD.Label);
                            log.LogDebug(String.Format("Label downloaded ({0} bytes).", Data.Length));
                            // ModifyLabel runs only when the shipper's ENABLE4X6LABEL passes
                            // CheckFlag. Data is replaced only when the redraw succeeds, and on
                            // failure the original download is kept.
                            if (CheckFlag(TransInfo.Shipper.GetElement("ENABLE4X6LABEL", "N"))) ModifyLabel(ref Data, TransInfo);
                            // Index of 0 is master.
                            S.Packages[0].Documents.Add(new Package.Document(Base64.Encode(Data), "PDF"));
                            S.Packages[0].ID = SD.Tracking;
                        }
                        XRs.Add(S.Xml);
                    }
                    else
                    {
                        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", SD.Message), new XElement("CODE", SD.Status)));
                    }
                };  // using (AtsWebService.ATS API = new AtsWebService.ATS())
            }
            catch (Exception ex)
            {
                XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                log.LogError(ex.Message);
            }
            // =================================
            // Ship() complete.
            // =================================
            log.LogInfo(String.Format("{0}.Ship() end.", ClassName));
            if (log.GetLevel() >= Logger.Level.DEBUG) foreach (XElement XE in XRs) log.LogDebug(XE.ToString(), false);
            return XRs;
        }
        /// <summary>
        /// Redraws the carrier label onto 4x6 inch pages: the embedded logo and a FROM block with
        /// the origin address across the top, and the original page below it. It writes the source
        /// PDF to a temporary file because XPdfForm is opened here from a path. It returns true
        /// after replacing PdfData, or false after logging the error, with PdfData unchanged.
        /// </summary>
        private bool ModifyLabel(ref byte[] PdfData, ShipTransactionInfo TransInfo)
        {
            log.LogInfo("ModifyLabel() start.");
            try
            {
                string TmpFile = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllBytes(TmpFile, PdfData);
                using (PdfSharp.Drawing.XPdfForm PdfForm = PdfSharp.Drawing.XPdfForm.FromFile(TmpFile))
                {
                    PdfSharp.Pdf.PdfDocument NewDoc = new PdfSharp.Pdf.PdfDocument();
                    PdfSharp.Drawing.XImage Img = default(PdfSharp.Drawing.XImage);
                    // The logo is the embedded resource
                    // {ClassName}.Resources.{ClassName}-logo.png. It is loaded once and drawn on
                    // every output page.
                    using (Stream ImgStream = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), string.Format("{0}.Resources.{0}-logo.png", ClassName)))
                    {
                        Img = PdfSharp.Drawing.XImage.FromStream(ImgStream);
                    }
                    PdfSharp.Drawing.XFont Font_Norm = new PdfSharp.Drawing.XFont("Helvetica", 9, PdfSharp.Drawing.XFontStyle.Regular);
                    PdfSharp.Drawing.XFont Font_Bold = new PdfSharp.Drawing.XFont("Helvetica", 9, PdfSharp.Drawing.XFontStyle.Bold);
                    // One 4x6 page is produced for each page of the source PDF.
                    for (int i = 0; i < PdfForm.PageCount; i += 1)
                    {
                        // This is our new page region
                        System.Console.WriteLine("Page {0}".PadRight(80, '='), (i + 1));
                        PdfSharp.Pdf.PdfPage NewPage = NewDoc.AddPage();
                        NewPage.Width = PdfSharp.Drawing.XUnit.FromInch(4);
                        NewPage.Height = PdfSharp.Drawing.XUnit.FromInch(6);
                        PdfSharp.Drawing.XGraphics Gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(NewPage);
                        PdfSharp.Drawing.Layout.XTextFormatter TxtFrmt = new PdfSharp.Drawing.Layout.XTextFormatter(Gfx);
                        // PageNumber selects which source page the XPdfForm draws, so it must be
                        // set before the DrawImage call that renders it.
                        PdfForm.PageNumber = i + 1;
                        // The logo is drawn 0.1 inch beyond the top-left corner, so part of it is
                        // cropped at the page edge.
                        Gfx.DrawImage(Img, PdfSharp.Drawing.XUnit.FromInch(-0.1), PdfSharp.Drawing.XUnit.FromInch(-0.1), PdfSharp.Drawing.XUnit.FromInch(1.6), PdfSharp.Drawing.XUnit.FromInch(0.9));
                        Gfx.DrawString("FROM:", Font_Bold, PdfSharp.Drawing.XBrushes.Black, PdfSharp.Drawing.XUnit.FromInch(1.3), PdfSharp.Drawing.XUnit.FromInch(0.1), new PdfSharp.Drawing.XStringFormat());
                        // The origin address lines are joined with newlines and wrapped by the
                        // XTextFormatter within a box 2.2 by 0.8 inches, to the right of FROM:.
                        TxtFrmt.DrawString(String.Join("\n", TransInfo.Origin.FullAddress(true, true, true)), Font_Norm, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(PdfSharp.Drawing.XUnit.FromInch(1.75), PdfSharp.Drawing.XUnit.FromInch(0.1), PdfSharp.Drawing.XUnit.FromInch(2.2), PdfSharp.Drawing.XUnit.FromInch(0.8)), new PdfSharp.Drawing.XStringFormat());
                        // Rotate deg and draw image
                        Gfx.RotateAtTransform(180, new PdfSharp.Drawing.XPoint(NewPage.Width / 2, NewPage.Height / 2));
                        Gfx.DrawImage(PdfForm, new PdfSharp.Drawing.XRect(0, PdfSharp.Drawing.XUnit.FromInch(1), PdfSharp.Drawing.XUnit.FromInch(4), PdfSharp.Drawing.XUnit.FromInch(4)));
                    }
                    using (MemoryStream MS = new MemoryStream())
                    {
                        NewDoc.Save(MS);
                        // PdfData is replaced only after the whole new document has been saved to
                        // memory. An exception before this point leaves the caller's bytes
                        // unchanged.
                        PdfData = MS.ToArray();
                    }
                    // The temporary file is deleted here, inside the success path, after the new
                    // PDF has been produced.
                    System.IO.File.Delete(TmpFile);
                }
                log.LogInfo("ModifyLabel() done.");
                return true;
            }
            catch (Exception ex)
            {
                log.LogError("Error modifying label.");
                log.LogDebug(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Voids by MASTER_TRACKING_NUMBER. An empty result list means success, and a non-"000"
        /// status returns ERROR with the carrier's message and code. Exceptions are returned
        /// as ERROR.
        /// </summary>
        public List<XElement> Void(XElement XRq)
        {
            // The tracking number is read from the request's direct MASTER_TRACKING_NUMBER child,
            // with an empty string when it is absent.
            if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo(String.Format("{0}.Void() start...", ClassName));
            else log.LogDebug(String.Format("{0}.Void() start:\n{1}", ClassName, XRq));
            List<XElement> XRs = new List<XElement>();
            // ===============================================
            // Validate carrier initialization.
            // ===============================================
            if (!Initialized)
            {
                XRs.Add(new XElement("ERROR", String.Format("{0} not initialized.", CarrierName)));
                return XRs;
            }
            // ===============================================
            // Initialize Ship Transaction Info
            // ===============================================
            LGXCommon.ShipTransactionInfo TransInfo;
            try
            {
                TransInfo = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(String.Format("{0}", ex), false);
                XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return XRs;
            }
            // ==================================================
            // void-shipment
            // ==================================================
            try
            {
                using (AtsWebService.ATS API = new AtsWebService.ATS())
                {
                    // Credentials are chosen as in Rate and Ship. Test settings are used in the
                    // TEST environment and the shipper's USERNAME and PASSWORD otherwise, staged
                    // in the shared Temp.Str slots 1 and 2.
                    if (TransInfo.ServerEnvironment == LGXCommon.ServerEnvironment.TEST) // TEST ENVIRONMENT
                    {
                        log.LogInfo("Using test credentials...");
                        Temp.Str[1] = AtsHealthcare.Properties.Settings.Default.API_Username_Test;
                        Temp.Str[2] = AtsHealthcare.Properties.Settings.Default.API_Password_Test;
                    }
                    else
                    {
                        Temp.Str[1] = TransInfo.Shipper.Xml.GetElementValueOrDefault("USERNAME", "");
                        Temp.Str[2] = TransInfo.Shipper.Xml.GetElementValueOrDefault("PASSWORD", "");
                    }
                    log.LogDebug(String.Format("URL: {0}", API.Url));
                    if (LGX.Proxy != null) API.Proxy = LGX.Proxy;
                    AtsWebService.VoidShipmentData VD;
                    VD = API.VoidShipment(TransInfo.Shipper.Account, Temp.Str[1], Temp.Str[2], XRq.ReadXPath("MASTER_TRACKING_NUMBER", ""));
                    if (log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug(String.Format("Response:\n{0}", XML.GetXmlFromObject(VD)));
                    if (VD.Status == "000")
                    {
                    }
                    else
                    {
                        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", VD.Message), new XElement("CODE", VD.Status)));
                        // A failed void returns at once, so the end-of-Void log lines are not
                        // written.
                        return XRs;
                    }
                };
            }
            catch (Exception ex)
            {
                XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                log.LogError(ex.Message);
                log.LogDebug(ex.ToString());
            }
            // =================================
            // Void() complete.
            // =================================
            log.LogInfo(String.Format("{0}.Void() end.", ClassName));
            if (log.GetLevel() >= Logger.Level.DEBUG) foreach (XElement XE in XRs) log.LogDebug(XE.ToString(), false);
            return XRs;
        }
        /// <summary>
        /// Closes shipments into a manifest in two calls: Manifest creates it from the tracking
        /// numbers, then ManifestReport returns the report location. On success the list holds
        /// CARRIER, MANIFEST_NUMBER, a MANIFEST with the downloaded PDF, and a second MANIFEST with
        /// the report URL.
        /// </summary>
        public List<XElement> Close(XElement XRq)
        {
            if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo(String.Format("{0}.Close() start...", ClassName));
            else log.LogDebug(String.Format("{0}.Close() start:\n{1}", ClassName, XRq));
            List<XElement> XRs = new List<XElement>();
            // ===============================================
            // Validate carrier initialization.
            // ===============================================
            if (!Initialized)
            {
                XRs.Add(new XElement("ERROR", String.Format("{0} not initialized.", CarrierName)));
                return XRs;
            }
            // ===============================================
            // Initialize Ship Transaction Info
            // ===============================================
            LGXCommon.ShipTransactionInfo TransInfo;
            try
            {
                TransInfo = LGX.InitializeTransactionInfo(XRq);
            }
            catch (Exception ex)
            {
                log.LogError(ex.Message);
                log.LogDebug(String.Format("{0}", ex), false);
                XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                return XRs;
            }
            // ==================================================
            // manifest
            // ==================================================
            try
            {
                List<string> Tracking = new List<string>();
                // Every MASTER_TRACKING_NUMBER at any depth is collected. With none, an empty
                // array is sent.
                foreach (XElement XE in XRq.Descendants("MASTER_TRACKING_NUMBER")) Tracking.Add(XE.Value);
                using (AtsWebService.ATS API = new AtsWebService.ATS())
                {
                    log.LogDebug(String.Format("URL: {0}", API.Url));
                    if (LGX.Proxy != null) API.Proxy = LGX.Proxy;
                    log.LogDebug("Send close request...");
                    AtsWebService.ManifestData MD;
                    // Close always uses the shipper's configured USERNAME and PASSWORD and has no
                    // TEST-environment branch.
                    MD = API.Manifest(TransInfo.Shipper.Account, TransInfo.Shipper.Xml.GetElementValueOrDefault("USERNAME", ""), TransInfo.Shipper.Xml.GetElementValueOrDefault("PASSWORD", ""), Tracking.ToArray());
                    if (log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug(String.Format("Response:\n{0}", XML.GetXmlFromObject(MD)));
                    if (MD.Status == "000")
                    {
                        // CARRIER and MANIFEST_NUMBER are added before the report is requested.
                        // They stay in the list when the report status is not 000, in which case
                        // no error is added, and also when a later step throws, where an ERROR
                        // follows them.
                        XRs.Add(new XElement("CARRIER", CarrierID));
                        XRs.Add(new XElement("MANIFEST_NUMBER", MD.Manifest));
                        log.LogDebug("Send manifest request...");
                        AtsWebService.ManifestReportData MRD;
                        MRD = API.ManifestReport(
                            TransInfo.Shipper.Account,
                            TransInfo.Shipper.GetElement("USERNAME"),
                            TransInfo.Shipper.GetElement("PASSWORD"),
                            MD.Manifest);
                        if (log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug(String.Format("Response:\n{0}", XML.GetXmlFromObject(MRD)));
                        if (MRD.Status == "000")
                        {
                            using (WebClient L = new WebClient())
                            {
                                log.LogDebug(String.Format("Download manifest from {0}", MRD.Manifest));
                                // MRD.Manifest is a URL. The PDF downloaded from it goes into a
                                // DOCUMENT with the manifest number as ID and base64 data.
                                Byte[] Data = L.DownloadData(MRD.Manifest);
                                log.LogDebug(String.Format("Manifest downloaded ({0} bytes).", Data.Length));
                                XRs.Add(new XElement("MANIFEST", new XElement("DOCUMENT", new XElement("ID", MD.Manifest), new XElement("DATA", Base64.Encode(Data)), new XElement("IMAGETYPE", "PDF"))));
                            }
                            // Add manifest URL to response.
                            XRs.Add(new XElement("MANIFEST", new XElement("ID", MD.Manifest), new XElement("DATA", MRD.Manifest), new XElement("TYPE", "PDF")));
                        }
                    }
                    else
                    {
                        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", MD.Message), new XElement("CODE", MD.Status)));
                        return XRs;
                    }
                };
            }
            catch (Exception ex)
            {
                XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
                log.LogError(ex.Message);
                log.LogDebug(ex.ToString());
            }
            // =================================
            // Close() complete.
            // =================================
            log.LogInfo(String.Format("{0}.Close() end.", ClassName));
            if (log.GetLevel() >= Logger.Level.DEBUG) foreach (XElement XE in XRs) log.LogDebug(XE.ToString(), false);
            return XRs;
        }
        private class AtsRateRequest
        {
            public string Account { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
            public string Docket { get; set; }
            public string ToAccount { get; set; }
            public string ToAttention { get; set; }
            public string ToName { get; set; }
            public string ToAddress1 { get; set; }
            public string ToAddress2 { get; set; }
            public string ToCity { get; set; }
            public string ToProvince { get; set; }
            public string ToCountry { get; set; }
            public string ToPostalCode { get; set; }
            public string ToPhone { get; set; }
            public string ToEMail { get; set; }
            public int Pieces { get; set; }
            public double Weight { get; set; }
            public string Pallets { get; set; }
            public string SaidToContain { get; set; }
            public string Value { get; set; }
            public string Instructions { get; set; }
            public string Service { get; set; }
            public string Accessorials { get; set; }
            public string Ref { get; set; }
            public string PO { get; set; }
            public XElement GetXml()
            {
                XElement XRs = new XElement("Shipment");
                System.Reflection.PropertyInfo[] PropertyInfos = typeof(AtsRateRequest).GetProperties();
                foreach (System.Reflection.PropertyInfo PropInfo in PropertyInfos)
                {
                    if ("System.String;System.Int32;System.Single".Split(new char[] { ';' }).Contains(PropInfo.PropertyType.ToString(), StringComparer.CurrentCultureIgnoreCase))
                    {
                        XRs.Add(new XElement(PropInfo.Name, PropInfo.GetValue(this, null)));
                    }
                    else
                    {
                        switch (PropInfo.Name)
                        {
                            default:
                                XRs.Add(new XElement(PropInfo.Name, PropInfo.PropertyType));
                                break;
                        }
                    }
                }
                return XRs;
            }
        }
        private class AtsShipRequest
        {
            public string Account { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
            public string Docket { get; set; }
            public string ToAccount { get; set; }
            public string ToAttention { get; set; }
            public string ToName { get; set; }
            public string ToAddress1 { get; set; }
            public string ToAddress2 { get; set; }
            public string ToCity { get; set; }
            public string ToProvince { get; set; }
            public string ToCountry { get; set; }
            public string ToPostalCode { get; set; }
            public string ToPhone { get; set; }
            public string ToEMail { get; set; }
            public int Pieces { get; set; }
            public int Weight { get; set; }
            public int Pallets { get; set; }
            public int SaidToContain { get; set; }
            public float InsuranceValue { get; set; }
            public string Instructions { get; set; }
            public string Service { get; set; }
            public string Accessorials { get; set; }
            public AtsWebService.appointment Appointment { get; set; }
            public AtsWebService.timeRelease TimeRelease { get; set; }
            public List<AtsWebService.Reference> References { get; set; }
            public string WeightQualifier { get; set; }
            public List<AtsWebService.Package> Packages { get; set; }
            public XElement GetXml()
            {
                XElement XRs = new XElement("Shipment");
                System.Reflection.PropertyInfo[] PropertyInfos = typeof(AtsShipRequest).GetProperties();
                foreach (System.Reflection.PropertyInfo PropInfo in PropertyInfos)
                {
                    try
                    {
                        if ("System.String;System.Int32;System.Single".Split(new char[] { ';' }).Contains(PropInfo.PropertyType.ToString(), StringComparer.CurrentCultureIgnoreCase))
                        {
                            XRs.Add(new XElement(PropInfo.Name, PropInfo.GetValue(this, null)));
                        }
                        else
                        {
                            switch (PropInfo.Name)
                            {
                                case "References":
                                    foreach (AtsWebService.Reference Ref in (List<AtsWebService.Reference>)PropInfo.GetValue(this, null))
                                    {
                                        XRs.Add(new XElement("Reference", new XElement("Po", Ref.po), new XElement("Ref", Ref.reference)));
                                    }
                                    break;
                                case "Packages":
                                    foreach (AtsWebService.Package P in (List<AtsWebService.Package>)PropInfo.GetValue(this, null))
                                    {
                                        XRs.Add(new XElement("Package",
                                            new XElement("Weight", P.weight),
                                            new XElement("Length", P.length),
                                            new XElement("Width", P.width),
                                            new XElement("Height", P.height)
                                            ));
                                    }
                                    break;
                                case "Appointment":
                                    AtsWebService.appointment Appt = (AtsWebService.appointment)PropInfo.GetValue(this, null);
                                    XRs.Add(new XElement("Appointment", new XElement("Date", Appt.Date), new XElement("Confirmation", Appt.Confirmation)));
                                    break;
                                case "TimeRelease":
                                    AtsWebService.timeRelease Tr = (AtsWebService.timeRelease)PropInfo.GetValue(this, null);
                                    XRs.Add(new XElement("TimeRelease", new XElement("Date1", Tr.Date1), new XElement("Date2", Tr.Date2)));
                                    break;
                                default:
                                    XRs.Add(new XElement(PropInfo.Name, PropInfo.PropertyType));
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("{0}: {1}", PropInfo.Name, ex);
                    }
                }
                return XRs;
            }
        }
        /// <summary>
        /// Mutable request model filled by Rate and Ship and passed field by field to the service
        /// calls. The constructor creates every collection and nested object, so callers can Add
        /// accessorials, references and packages and GetXml can read Appointment and TimeRelease
        /// without null checks.
        /// </summary>
        private class AtsShipmentInfo
        {
            public string Account { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
            public string Docket { get; set; }
            public string ToAccount { get; set; }
            public string ToAttention { get; set; }
            public string ToName { get; set; }
            public string ToAddress1 { get; set; }
            public string ToAddress2 { get; set; }
            public string ToCity { get; set; }
            public string ToProvince { get; set; }
            public string ToCountry { get; set; }
            public string ToPostalCode { get; set; }
            public string ToPhone { get; set; }
            public string ToEMail { get; set; }
            public int Pieces { get; set; }
            public double Weight { get; set; }
            public int Pallets { get; set; }
            public int SaidToContain { get; set; }
            public float InsuranceValue { get; set; }
            public string Instructions { get; set; }
            public string Service { get; set; }
            /// <summary>
            /// A set, so each accessorial code is kept once however often it is added. Its
            /// enumeration order decides the order in the joined string.
            /// </summary>
            public HashSet<string> Accessorials { get; set; }
            public AtsWebService.appointment Appointment { get; set; }
            public AtsWebService.timeRelease TimeRelease { get; set; }
            public List<AtsWebService.Reference> References { get; set; }
            public string WeightQualifier { get; set; }
            public List<AtsWebService.Package> Packages { get; set; }
            public AtsShipmentInfo()
            {
                Accessorials = new HashSet<string>();
                References = new List<AtsWebService.Reference>();
                Packages = new List<AtsWebService.Package>();
                Appointment = new AtsWebService.appointment();
                TimeRelease = new AtsWebService.timeRelease();
            }
            /// <summary>
            /// Builds a Shipment element for debug logging by reflecting over the public
            /// properties. A property whose type name is String, Int32, Single or Double becomes an
            /// element with its value. References, Packages, Appointment, TimeRelease and
            /// Accessorials are expanded, and any other type is written as its type name.
            /// </summary>
            public XElement GetXml()
            {
                XElement XRs = new XElement("Shipment");
                System.Reflection.PropertyInfo[] PropertyInfos = typeof(AtsShipmentInfo).GetProperties();
                foreach (System.Reflection.PropertyInfo PropInfo in PropertyInfos)
                {
                    try
                    {
                        // The match is on Type.ToString(), such as System.Double, compared without
                        // regard to case. The Double entry is what lets Weight appear as a number.
                        if ("System.String;System.Int32;System.Single;System.Double".Split(new char[] { ';' }).Contains(PropInfo.PropertyType.ToString(), StringComparer.CurrentCultureIgnoreCase))
                        {
                            XRs.Add(new XElement(PropInfo.Name, PropInfo.GetValue(this, null)));
                        }
                        else
                        {
                            switch (PropInfo.Name)
                            {
                                case "References":
                                    // Each reference becomes a Reference element with Po and Ref
                                    // children. A null list throws here and is caught below.
                                    foreach (AtsWebService.Reference Ref in (List<AtsWebService.Reference>)PropInfo.GetValue(this, null))
                                    {
                                        XRs.Add(new XElement("Reference", new XElement("Po", Ref.po), new XElement("Ref", Ref.reference)));
                                    }
                                    break;
                                case "Packages":
                                    foreach (AtsWebService.Package P in (List<AtsWebService.Package>)PropInfo.GetValue(this, null))
                                    {
                                        XRs.Add(new XElement("Package",
                                            new XElement("Weight", P.weight),
                                            new XElement("Length", P.length),
                                            new XElement("Width", P.width),
                                            new XElement("Height", P.height)
                                            ));
                                    }
                                    break;
                                case "Appointment":
                                    AtsWebService.appointment Appt = (AtsWebService.appointment)PropInfo.GetValue(this, null);
                                    XRs.Add(new XElement("Appointment",
                                        new XElement("Date", Appt.Date),
                                        new XElement("Confirmation", Appt.Confirmation)
                                        ));
                                    break;
                                case "TimeRelease":
                                    AtsWebService.timeRelease Tr = (AtsWebService.timeRelease)PropInfo.GetValue(this, null);
                                    XRs.Add(new XElement("TimeRelease",
                                        new XElement("Date1", Tr.Date1),
                                        new XElement("Date2", Tr.Date2)
                                        ));
                                    break;
                                case "Accessorials":
                                    // Written as the comma-joined string, the same form sent to
                                    // the service.
                                    XRs.Add(new XElement("Accessorials", AccessorialsToString()));
                                    break;
                                default:
                                    XRs.Add(new XElement(PropInfo.Name, PropInfo.PropertyType));
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("{0}: {1}", PropInfo.Name, ex);
                    }
                }
                return XRs;
            }
            private XElement ZGetXml()
            {
                XElement XRs = new XElement("Shipment");
                System.Reflection.PropertyInfo[] PropertyInfos = typeof(AtsShipmentInfo).GetProperties();
                foreach (System.Reflection.PropertyInfo PropInfo in PropertyInfos)
                {
                    if ("System.String;System.Int32;System.Single".Split(new char[] { ';' }).Contains(PropInfo.PropertyType.ToString(), StringComparer.CurrentCultureIgnoreCase))
                    {
                        XRs.Add(new XElement(PropInfo.Name, PropInfo.GetValue(this, null)));
                    }
                    else
                    {
                        XRs.Add(new XElement(PropInfo.Name, PropInfo.PropertyType));
                    }
                }
                return XRs;
            }
            /// <summary>
            /// Joins the codes with commas, so a set holding HD and DG gives a string such as
            /// "HD,DG". An empty set gives an empty string.
            /// </summary>
            public string AccessorialsToString()
            {
                return String.Join(",", Accessorials);
            }
        }
    }
}
