using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Reflection;
using TalvaTo;
using Zenrivik;

namespace Zenrivik
{
    public static class CYREFENCommon
    {

        /// <summary>Defines basic shipper data.</summary>
        public class Shipper
        {

            public XElement Xml { get; set; }
            public string ID { get; set; }
            public string CarrierID { get; set; }
            public string Account { get; set; }

        }   //end class Shipper

        public enum RequestSourceType
        {
            Default,
            Clippership,
            Proship,
            Flagship
        }

        public enum ServerEnvironment
        {
            Test,
            Production
        }

        /// <summary>Defines the basic data object used to build a shipment to interface to LS carrier modules.</summary>
        public class Shipment
        {

            /// <summary>Creates a shipment with default initializatoin.</summary>
            public Shipment() { Initialize(); }

            /// <summary>Creates a new shipment object and populates the master tracking number.</summary>
            /// <param name="MasterTrackingNumber">Value to be assigned to <see cref="MasterTrackingNumber"/>.</param>
            public Shipment(string MasterTrackingNumber)
            {
                this.MasterTrackingNumber = MasterTrackingNumber;
                Initialize();
            }

            void Initialize()
            {
                Packages = new List<Package>();
                ActualRate = new Rates();
                ListRate = new Rates();
                Other = new List<KeyValuePair<XName, object>>();
            }

            /// <summary>Gets or sets the master tracking number for the shipment.</summary>
            public string MasterTrackingNumber { get; set; }

            /// <summary>List of <see cref="Package"/> packages included in this shipment. If no packages, must be set to <code>null</code>.</summary>
            public List<Package> Packages { get; set; }
            public double? BilledWeight { get; set; }
            public string Zone { get; set; }
            public Rates ListRate { get; set; }
            public Rates ActualRate { get; set; }
            public List<KeyValuePair<XName, object>> Other { get; set; }

            public XElement Xml
            {
                get
                {
                    XElement xShipment = new XElement("SHIPMENT",
                        new XElement("COMMON"),
                        new XElement("PACKAGES")
                        );
                    if (MasterTrackingNumber != null) xShipment.Element("COMMON").Add(new XElement("MASTER_TRACKING_NUMBER", this.MasterTrackingNumber));
                    if (BilledWeight != null) xShipment.Element("COMMON").Add(new XElement("BILLED_WEIGHT", this.BilledWeight));
                    if (Zone != null) xShipment.Element("COMMON").Add(new XElement("ZONE", this.Zone));
                    // SetOrAddElementValue writes both ACTUAL and LIST under a single RATES
                    // element. ToXml is rebuilt on every check, and a Rates with no values or
                    // charges is skipped.
                    if (ActualRate.ToXml().Count() > 0) TalvaTo.XmlLinq.SetOrAddElementValue(xShipment.Element("COMMON"), "RATES", new XElement("ACTUAL", ActualRate.ToXml()));
                    if (ListRate.ToXml().Count() > 0) TalvaTo.XmlLinq.SetOrAddElementValue(xShipment.Element("COMMON"), "RATES", new XElement("LIST", ListRate.ToXml()));
                    // Other entries are appended to COMMON in list order. A duplicate key produces
                    // duplicate elements, not a replacement.
                    foreach (var item in Other)
                        xShipment.Element("COMMON").Add(new XElement(item.Key, item.Value));

                    // Packages may be null, since the summary allows null for no packages, so it
                    // is checked before the loop.
                    if (Packages != null)
                    {
                        foreach (Package P in this.Packages)
                            xShipment.Element("PACKAGES").Add(P.Xml);
                    }

                    return xShipment;
                }
            }

        }   //end Shipment

        /// <summary>Defines the basic data object used to build a package object to interface to LS carrier modules.</summary>
        public class Package
        {

            public Package() { Initialize(); }
            public Package(string TrackingNumber)
            {
                Initialize();
                this.TrackingNumber = TrackingNumber;
            }

            void Initialize()
            {
                Label = new LabelType();
                ActualRate = new Rates();
                ListRate = new Rates();
            }
            /// <summary>Weight of the package in pounds.</summary>
            public double? Weight { get; set; }
            /// <summary>Weight of the package in pounds. Used if difference from Weight is required.</summary>
            public double? BilledWeight { get; set; }
            /// <summary>Dimensions of the package in inches.</summary>
            public Dimensions Dimensions { get; set; }
            /// <summary>Tracking number assigned to the package by target webservice. Typically will be initially empty, and will be included in a response from the target to populate this field.</summary>
            public string TrackingNumber { get; set; }
            /// <summary>ID of the package within the spec of your calling program. This is important for all platforms to follow a common definition.</summary>
            public string ID { get; set; }

            public LabelType Label { get; set; }
            public Rates ListRate { get; set; }
            public Rates ActualRate { get; set; }

            public XElement Xml
            {
                get
                {
                    XElement fResult = new XElement("PACKAGE");
                    if (Weight != null) fResult.Add(new XElement("WEIGHT", Weight));
                    if (BilledWeight != null) fResult.Add(new XElement("BILLED_WEIGHT", BilledWeight));
                    // Dimensions is written as its ToString() text.
                    if (Dimensions != null) fResult.Add(new XElement("DIMENSIONS", Dimensions));
                    if (TrackingNumber != null) fResult.Add(new XElement("TRACKING_NUMBER", TrackingNumber));
                    if (ID != null) fResult.Add(new XElement("ID", ID));

                    // Label is created by Initialize, so LABEL is written unless the caller sets
                    // Label to null, even when its data is empty.
                    if (Label != null)
                    {
                        fResult.Add(new XElement("LABEL",
                            new XElement("DATA", Label.ImageData),
                            new XElement("IMAGETYPE", Label.ImageType))
                            );
                        if (Label.Resolution != null)
                            fResult.Element("LABEL").Add(new XElement("RESOLUTION", Label.Resolution));
                    }

                    if (ActualRate.ToXml().Count() > 0) TalvaTo.XmlLinq.SetOrAddElementValue(fResult, "RATES", new XElement("ACTUAL", ActualRate.ToXml()));
                    if (ListRate.ToXml().Count() > 0) TalvaTo.XmlLinq.SetOrAddElementValue(fResult, "RATES", new XElement("LIST", ListRate.ToXml()));

                    return fResult;
                }
            }

            public class LabelType
            {
                public string ImageData { get; set; }
                public string ImageType { get; set; }
                public int? Resolution { get; set; }
                public LabelType() { }
                public LabelType(string LabelData, string LabelImageType) { ImageData = LabelData; ImageType = LabelImageType; }
                public LabelType(string LabelData, string LabelImageType, int Resolution) { ImageData = LabelData; ImageType = LabelImageType; this.Resolution = Resolution; }
            }

        }   //end Package

        public enum DocumentFormat
        {
            Unspecified,
            Pdf,
            Zpl,
            Epl,
            Png,
            Gif
        }

        /// <summary>Lists yes values in common terms. Any included that are lesser in restrictions should automatically meet a case when compared.</summary>
        public static string[] YesValues = { "YES", "Y", "TRUE", "1" };
        /// <summary>Lists no values in common terms. Any included that are lesser in restrictions should automatically meet a case when compared.</summary>
        public static string[] NoValues = { "NO", "N", "FALSE", "0" };

        /// <summary>Retrieves the value of the first instance of a <paramref name="Name"/>.</summary>
        /// <param name="RateList">List containing <see cref="KeyValuePair(string, object)"/> to search for the given <paramref name="Name"/>.</param>
        /// <param name="Name">Name of the value pair to be retrieved.</param>
        /// <param name="Default">Value to return if none found in any of the pairs.</param>
        /// <returns>Value of the requested name from RateList if present, or a default value.</returns>
        public static object Get(this List<KeyValuePair<string, object>> RateList, string Name, object Default = null)
        {
            object fResult = Default;
            try
            {
                // Default is returned when no pair matches Name, or when the lookup throws, for
                // example when RateList is null.
                if (RateList.Any(X => X.Key.Equals(Name)))
                    fResult = RateList.First(X => X.Key.Equals(Name)).Value;
            }
            catch { }
            return fResult;
        }

        public static void Add(this List<CYREFENCommon.ShippingCharge> Charges, string ChargeName, object ChargeAmount)
        {
            Charges.Add(new CYREFENCommon.ShippingCharge(ChargeName, Convert.ToDouble(ChargeAmount)));
        }

        /// <summary>
        /// Adds a <see cref="KeyValuePair"/> value to the targeted <see cref="List"/> object.
        /// </summary>
        /// <param name="RateList">Object to which the value should be added.</param>
        /// <param name="Name">Name of the key to use when adding pair.</param>
        /// <param name="Value">Value of the pair to be added.</param>
        public static void Add(this List<KeyValuePair<string, object>> RateList, string Name, object Value)
        {
            RateList.Add(new KeyValuePair<string, object>(Name, Value));
        }

        /// <summary>
        /// Adds a <see cref="KeyValuePair"/> value to the targeted <see cref="List"/> object.
        /// </summary>
        /// <param name="ElementList">Object to which the value should be added.</param>
        /// <param name="Name">Name of the key to use when adding pair.</param>
        /// <param name="Value">Value of the pair to be added.</param>
        public static void Add(this List<KeyValuePair<XName, object>> ElementList, XName Name, object Value)
        {
            ElementList.Add(new KeyValuePair<XName, object>(Name, Value));
        }

        /// <summary>
        /// Adds a <see cref="KeyValuePair"/> value to the targeted <see cref="List"/> object if name not found, or updates the value of an item in the list of the same name if found.
        /// </summary>
        /// <param name="RateList">Object to which the value should be added.</param>
        /// <param name="Name">Name of the key to use when adding pair.</param>
        /// <param name="Value">Value of the pair to be added.</param>
        /// <param name="Index">Index number (0-based) to target if more than one pair has a matching name and updating is intended.</param>
        /// <param name="AddIfMissing">Flag to indicate if record should be added if given name is not found in the object.</param>
        public static void Update(this List<KeyValuePair<string, object>> RateList, string Name, object Value, int Index = 0, bool AddIfMissing = true)
        {
            KeyValuePair<string, object> ToRemove;
            try
            {
                // ElementAt throws when fewer than Index+1 pairs match Name. That lands in the
                // catch, which either rethrows as "not found" or falls through to add a new pair.
                ToRemove = RateList.Where(X => X.Key.Equals(Name)).ElementAt(Index);
                RateList.Remove(ToRemove);
            }
            catch
            {
                if (AddIfMissing == false) throw new Exception("Specified entry not found. Update failed.");
            }

            // The updated pair is always appended at the end, so an update moves the entry to the
            // end of the list instead of keeping its position.
            CYREFENCommon.Add(RateList, Name, Value);
        }

        /// <summary>
        /// Adds one <see cref="CYREFENCommon.Package"/> to the given <see cref="List"/> of <see cref="CYREFENCommon.Package"/>. Useful for initializing this <see cref="CYREFENCommon"/> property when a <see cref="CYREFENCommon.Package"/> does not already exist.
        /// </summary>
        /// <param name="Packages">List of <see cref="CYREFENCommon.Package"/> objects to which a new item will be added.</param>
        public static void Add(this List<CYREFENCommon.Package> Packages)
        {
            Packages.Add(new Package());
        }

        /// <summary>
        /// Intelligently updates a value in a list if it exists, otherwise adds a new entry.
        /// </summary>
        public static void UpdateOrAdd(this List<KeyValuePair<string, object>> RateList, string Name, object Value)
        {

            try
            {
                // Update already adds a missing name because AddIfMissing defaults to true, so
                // this catch is reached only if the list itself fails, for example when it is
                // null.
                RateList.Update(Name, Value);
            }
            catch
            {
                RateList.Add(Name, Value);
            }

        }

        /// <summary>
        /// Returns a value from a List using the given name as a string.
        /// </summary>
        public static object GetValue(this List<KeyValuePair<string, object>> RateList, string Name)
        {
            // A missing name yields null, not this 0, for the same reason as in Get. The 0
            // survives only when the lookup throws.
            object fResult = 0;

            try
            {
                fResult = RateList.Where(X => X.Key.Equals(Name)).FirstOrDefault().Value;
            }
            catch { }

            return fResult;
        }

        public static double GetDouble(this List<KeyValuePair<string, object>> RateList, string Name)
        {
            double fResult = 0;

            try
            {
                // The stored value is converted, so ints, decimals and numeric strings are
                // accepted. Values that cannot be converted throw, and the result becomes 0.
                fResult = Convert.ToDouble(RateList.GetValue(Name));
            }
            catch { }

            return fResult;
        }
        public class Rates
        {
            public double? Base { get; set; }
            public double? Fuel { get; set; }
            public double? Total { get; set; }
            public List<CYREFENCommon.ShippingCharge> Charges { get; set; }

            public Rates()
            {
                Charges = new List<ShippingCharge>();
            }

            public XElement[] ToXml()
            {
                List<XElement> fResult = new List<XElement>();

                if (Base != null) fResult.Add(new XElement("BASE", Base));
                if (Fuel != null) fResult.Add(new XElement("FUEL", Fuel));
                if (Total != null) fResult.Add(new XElement("TOTAL", Total));
                foreach (var item in Charges)
                {
                    // Each charge ID becomes an element name, so it must be a valid XML name, or
                    // the XElement constructor throws.
                    fResult.Add(new XElement(item.ID, item.Amount));
                }

                return fResult.ToArray();
            }
        }

        /// <summary>Creates a new XML <see cref="XElement"/> using the ERROR syntax commonly used across procedures.</summary>
        /// <param name="ErrorMessage">Text of error.</param>
        /// <param name="ErrorCode">Optional. Any throwback code.</param>
        /// <returns><see cref="XElement"/> set to a standard management ERROR xml tag syntax.</returns>
        public static XElement CreateXError(string ErrorMessage, string ErrorCode = null)
        {
            XElement fResult = new XElement("ERROR",
                new XElement("MESSAGE", ErrorMessage)
                );
            if (!TalvaTo.StringTools.NullOrEmpty(ErrorCode))
                fResult.Add(new XElement("CODE", ErrorCode));

            return fResult;
        }

        /// <summary>
        /// Sets up one carrier. It adds a config node for the carrier, opens the log, loads the
        /// WebServiceInfo and Services resources that match ClassName and CarrierID, and reads
        /// shippers from the settings ini. It always returns true; a missing resource throws
        /// instead.
        /// </summary>
        public static bool InitializeEngine(this ZenrivikInterface LGXI, string CarrierID, string ClassName, out Dictionary<string, object> CarrierObjects)
        {

            //*** prepare new config node for this carrier ***
            LGXI.Config.Add(new XElement(CarrierID));
            XElement xConfig_Carrier = LGXI.Config.Element(CarrierID);
            xConfig_Carrier.Add(new XElement("INITIALIZED", "N"));
            xConfig_Carrier.Add(new XElement("LOG", Path.Combine(TalvaTo.XmlLinq.TryGetElementValue(LGXI.Config.Element("GLOBAL"), "LOG_DIR"), string.Format("MIRITIA-{0}.log", CarrierID))));
            // LOG_LEVEL defaults to 1 and must be an integer, or int.Parse throws. 20000000 is
            // passed to the Logger as given.
            Logger LOG = new Logger(xConfig_Carrier.Element("LOG").Value, (Logger.Level)int.Parse(TalvaTo.XmlLinq.TryGetElementValue(LGXI.Config.Element("GLOBAL"), "LOG_LEVEL", (1).ToString())), 20000000);
            LOG.LogInfo(string.Format("{0}.Initialize(): Start.", CarrierID));
            if (LOG.GetLevel() >= Logger.Level.Debug)
                LOG.LogDebug(string.Format("Embedded resources:\n{0}", string.Join("\n", Assembly.GetExecutingAssembly().GetManifestResourceNames())));

            LOG.LogDebug("Loading webservice info...");
            XElement xWebServiceInfo;
            // Resources are looked up in the calling assembly, so this must be called directly
            // from the carrier module that embeds the SupportFiles.
            using (Stream S = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(System.Reflection.Assembly.GetCallingAssembly(), string.Format("{0}.SupportFiles.WebServiceInfo-{1}.xml", ClassName, CarrierID)))
            {
                xWebServiceInfo = XElement.Load(S);
            }
            var dNamespaces = new Dictionary<string, XNamespace>();
            foreach (XElement xNS in xWebServiceInfo.Element("NAMESPACES").Elements("NAMESPACE"))
            {
                // A repeated namespace ID throws from Dictionary.Add and stops the initialization.
                dNamespaces.Add(xNS.Element("ID").Value, xNS.Element("NS").Value);
            }

            //*** create services ***
            LOG.LogDebug("Building service list...");
            using (Stream S = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(System.Reflection.Assembly.GetCallingAssembly(), string.Format("{0}.SupportFiles.Services-{1}.xml", ClassName, CarrierID)))
            {
                CYREFENCommon.LoadXmlResourceStream(ref LGXI, S);
            }
            LOG.LogInfo(string.Format("{0} service(s) added.", LGXI.Services.Descendants("SERVICE").Count()));
            LOG.LogDebug(string.Format("Services:\n{0}", LGXI.Services.ToString()));

            //*** Create shipper data from *.ini file and add to config node for this carrier. ***
            xConfig_Carrier.Add(new XElement("SHIPPERS"));
            string sIni = Path.Combine(TalvaTo.XmlLinq.TryGetElementValue(LGXI.Config.Element("GLOBAL"), "SETTINGS_DIR"), $"{CarrierID}.ini");
            if (File.Exists(sIni))
            {
                var lShippers = Ini.GetSections(sIni);
                LOG.LogDebug(Ini.GetSectionsAsString(sIni));
                LOG.LogDebug("Ini.GetSections(" + sIni + "): " + lShippers.Count().ToString());
                foreach (string sShipper in lShippers)
                {
                    LOG.LogDebug(sShipper);
                    // Only a section named SHARED, or one named "SHIPPER:" followed by at least
                    // one character, is read; any other section is ignored. The text after the
                    // 8-character prefix is used as the shipper ID, keeping its original case.
                    if (sShipper.ToUpper().Equals("SHARED") || (sShipper.ToUpper().StartsWith("SHIPPER:") && sShipper.Length > 8))
                    {
                        XElement xShipper;
                        if (sShipper.ToUpper().Equals("SHARED"))
                            xShipper = new XElement("SHARED");
                        else
                        {
                            xShipper = new XElement("SHIPPER");
                            xShipper.Add(new XElement("ID", sShipper.Substring(8)));
                        }
                        string[] lKeys = Ini.GetKeys(sIni, sShipper);
                        LOG.LogDebug("Keys: " + lKeys.Length.ToString());
                        foreach (var sKey in lKeys)
                        {
                            LOG.LogDebug(sKey);
                            if (sKey.Length > 0)
                            {
                                string sValue = Ini.Read(sIni, sShipper, sKey);
                                // Keys are upper-cased to make element names, so they must be
                                // valid XML names. Keys that differ only by case become separate
                                // elements with the same name.
                                xShipper.Add(new XElement(sKey.ToUpper(), sValue));
                            }
                        }

                        xConfig_Carrier.Element("SHIPPERS").Add(xShipper);
                    }
                }
            }
            else { LOG.LogError(string.Format("{0} config file not found: {1}", CarrierID, sIni)); }

            LOG.LogDebug("Shippers: " + xConfig_Carrier.Element("SHIPPERS").ToString());

            CarrierObjects = new Dictionary<string, object>();
            CarrierObjects.Add("log", LOG);
            //NOTE: retrieve from CarrierObjects and cast to XElement
            CarrierObjects.Add("webserviceinfo", xWebServiceInfo);
            CarrierObjects.Add("namespaces", dNamespaces);

            LOG.LogInfo(string.Format("{0}.Initialize(): End.", CarrierID));

            return true;
        }

        public static ServerEnvironment GetServerEnvironment(XElement Shipper)
        {

            // Only a TEST value starting with N selects production. Any other value, including
            // "FALSE" or an empty value, selects the test server; a missing TEST defaults to "N",
            // which means production.
            string test = TalvaTo.XmlLinq.GetElementValueOrDefault(Shipper, "TEST", "N").ToUpper();
            ServerEnvironment fEnv = ServerEnvironment.Test;
            if (test.StartsWith("N")) fEnv = ServerEnvironment.Production;
            return fEnv;
        }

        public static bool CheckSpecialServiceFlag(string SpecialServiceFlag, params string[] EnabledValues)
        {
            bool fReturn = false;
            if (SpecialServiceFlag != null)
            {
                // If no enabled values are passed, Y, YES and TRUE are used. Unlike YesValues,
                // this default does not include "1".
                if (EnabledValues.Length == 0)
                    EnabledValues = new string[] { "Y", "YES", "TRUE" };
                if (EnabledValues.Contains(SpecialServiceFlag, StringComparer.CurrentCultureIgnoreCase))
                    fReturn = true;
            }
            return fReturn;
        }

        public static bool CheckFlag(string FlagValue, string[] YesValuesList = null)
        {
            if (YesValuesList == null)
                YesValuesList = CYREFENCommon.YesValues;
            return YesValuesList.Contains(FlagValue, StringComparer.CurrentCultureIgnoreCase);
        }


        public static string GetCountryISO(XElement Countries, string CountryName)
        {
            string fISO = "";
            if (Countries != null)
                fISO = Countries.Elements("COUNTRY")
                    .Where(C => C.Elements("NAME").Any(N => N.Value == CountryName))
                    .Attributes("ISO")
                    .Select(A => A.Value)
                    .FirstOrDefault() ?? "";
            return fISO;
        }

        public static XElement GetShippingPartyDetails(ShippingEntityType PartyType, XElement Shipment, XElement Shipper, XElement Countries)
        {

            string strPartyType = Enum.GetName(typeof(ShippingEntityType), PartyType);
            // check for 3.2 release of the common tracking node
            bool bit_is_32 = false;
            // The 3.2 layout is detected only by the presence of CONSIGNEE_POSTALCODE or
            // ORIGIN_POSTALCODE under COMMON, and the check applies only to Consignee and Origin
            // parties.
            if (PartyType == ShippingEntityType.Consignee && Shipment.XPathSelectElement("./COMMON/CONSIGNEE_POSTALCODE") != null ||
                PartyType == ShippingEntityType.Origin && Shipment.XPathSelectElement("./COMMON/ORIGIN_POSTALCODE") != null
              ) bit_is_32 = true;

            // determine the xml source, depending on party type
            XElement fResult = new XElement(Enum.GetName(typeof(ShippingEntityType), PartyType).ToUpper()); // party type is the element tag
            //Shipment/COMMON/SHIPTO -or- Shipment/COMMON/SHIPFROM
            XElement src = null;
            Dictionary<string, string> map = new Dictionary<string, string>();
            string[] packet = new string[10];

            if (bit_is_32)
            {
                // build a type string for use wit building a map key name
                packet[0] = "";
                switch (PartyType)
                {
                    case ShippingEntityType.Consignee:
                        packet[0] = "CONSIGNEE_";
                        break;
                    case ShippingEntityType.Origin:
                        packet[0] = "ORIGIN_";
                        break;
                    default: break;
                }
                if (packet[0].Length > 0)
                {
                    src = Shipment.Element("COMMON");
                    map.Add("COMPANY", packet[0] + "COMPANY");
                    map.Add("CONTACT", packet[0] + "CONTACT");
                    map.Add("PHONE", packet[0] + "PHONE");
                    map.Add("ADDRESS1", packet[0] + "ADDRESS1");
                    map.Add("ADDRESS2", packet[0] + "ADDRESS2");
                    map.Add("ADDRESS3", packet[0] + "ADDRESS3");
                    map.Add("CITY", packet[0] + "CITY");
                    map.Add("STATE", packet[0] + "STATE");
                    map.Add("COUNTRY", packet[0] + "COUNTRY");
                    map.Add("ZIP", packet[0] + "POSTALCODE");
                    map.Add("RESIDENTIAL", packet[0] + "RESIDENTIAL");
                }
            }
            else
            {
                if (PartyType == ShippingEntityType.Consignee)
                {
                    src = Shipment.Descendants("COMMON").First().Element("SHIPTO");
                }
                else if (PartyType == ShippingEntityType.Origin)
                {
                    // When COMMON or SHIPFROM is missing, the catch falls back to the shipper.
                    try
                    {
                        src = Shipment.Element("COMMON").Element("SHIPFROM");
                        if (src == null) throw new Exception("SHIPFROM not found.");
                    }
                    catch
                    {
                        packet[0] = Shipment.XPathSelectElement("//SHIPPER").Value;
                        src = Shipper;
                    }
                }
                map.Add("COMPANY", "COMPANY");
                map.Add("CONTACT", "CONTACT");
                map.Add("PHONE", "PHONE");
                map.Add("ADDRESS1", "ADDRESS1");
                map.Add("ADDRESS2", "ADDRESS2");
                map.Add("ADDRESS3", "ADDRESS3");
                map.Add("CITY", "CITY");
                map.Add("STATE", "STATE");
                map.Add("COUNTRY", "COUNTRY");
                map.Add("ZIP", "ZIP");
                map.Add("RESIDENTIAL", "RESIDENTIAL");
            }

            // Service, Shipper and ThirdParty parties never set src on either path, so they always
            // end here with an exception.
            if (src == null)
            {
                packet[0] = string.Format("Unhandled Party type {0}", strPartyType);
                throw new Exception(packet[0]);
            }

            // copy data to result xml
            try
            {
                fResult.Add(new XElement("COMPANY", XmlLinq.TryGetElementValue(src, map["COMPANY"], "")));
                fResult.Add(new XElement("CONTACT", XmlLinq.TryGetElementValue(src, map["CONTACT"], "")));
                fResult.Add(new XElement("PHONE", XmlLinq.TryGetElementValue(src, map["PHONE"], "")));

                // address lines
                packet[1] = XmlLinq.TryGetElementValue(src, map["ADDRESS1"], "");
                packet[2] = XmlLinq.TryGetElementValue(src, map["ADDRESS2"], "");
                packet[3] = XmlLinq.TryGetElementValue(src, map["ADDRESS3"], "");
                // ADDRESS1 is written when it has text, or when all three lines are empty, so the
                // result always holds at least one ADDRESS element. For example "", "Suite 5", ""
                // yields only one ADDRESS, holding "Suite 5".
                if ((packet[1].Length > 0) || (packet[2].Length == 0 && packet[3].Length == 0)) fResult.Add(new XElement("ADDRESS", packet[1]));
                if (packet[2].Length > 0) fResult.Add(new XElement("ADDRESS", packet[2]));
                if (packet[3].Length > 0) fResult.Add(new XElement("ADDRESS", packet[3]));

                packet[1] = XmlLinq.TryGetElementValue(src, map["CITY"], "");
                packet[2] = XmlLinq.TryGetElementValue(src, map["STATE"], "");
                packet[3] = "";
                packet[4] = "";

                // CITY_STATE is read only when both the mapped city and state are empty; it is
                // read by that literal name, not through the map, for both layouts.
                if (packet[1].Length == 0 && packet[2].Length == 0) packet[1] = XmlLinq.TryGetElementValue(src, "CITY_STATE", "");

                packet[3] = XmlLinq.TryGetElementValue(src, map["COUNTRY"], "");
                // A country value longer than two characters is treated as a full name and swapped
                // for its ISO code from Countries; an unmatched name becomes an empty string, not
                // the original text.
                if (packet[3].Length > 2) packet[3] = CYREFENCommon.GetCountryISO(Countries, packet[3]);

                // An empty country also passes this check, since every string contains the empty
                // string. A city such as "Dallas TX" with no separate state is split into city and
                // state only when the city is longer than three characters.
                if ("US;CA;".Contains(packet[3]) && packet[1].Length > 3 && packet[2].Length == 0)
                {
                    packet[2] = Misc.SplitCityState(packet[1])[1];
                    packet[1] = Misc.SplitCityState(packet[1])[0];
                }

                fResult.Add(new XElement("CITY", packet[1]));
                fResult.Add(new XElement("STATE", packet[2]));
                packet[5] = XmlLinq.TryGetElementValue(src, map["ZIP"], "");
                fResult.Add(new XElement("POSTALCODE", packet[5]));
                fResult.Add(new XElement("COUNTRY", packet[3]));

                // Only values starting with Y or T mark the party residential, and a missing value
                // defaults to "NO", so RESIDENTIAL is added only when true and is otherwise left
                // out.
                packet[1] = XmlLinq.TryGetElementValue(src, map["RESIDENTIAL"], "NO");
                if (packet[1].ToUpper().StartsWith("Y") || packet[1].ToUpper().StartsWith("T"))
                    fResult.Add(new XElement("RESIDENTIAL", "Y"));
            }
            catch { }

            return fResult;
        }

        public static object GetEnumSelection(Type EnumType, string Value, object Default = null, bool IgnoreCase = true)
        {
            object fResult = null;
            // Default is used only when its runtime type is EnumType itself; otherwise a failed
            // parse returns null.
            try { fResult = Enum.Parse(EnumType, Value, IgnoreCase); } catch { if (Default != null && Default.GetType()==EnumType) fResult = Default; }
            return fResult;
        }
        public static string GetEnumSelectionString(Type EnumType, string Value, string Default = "", bool IgnoreCase = true)
        {
            string fResult = null;
            // A string Default can never pass the enum type check in GetEnumSelection, so a failed
            // parse gives null. Enum.GetName then throws on null, and the catch returns Default.
            try { fResult = Enum.GetName(EnumType, GetEnumSelection(EnumType, Value, Default, IgnoreCase)); }
            catch { fResult = Default; }
            return fResult;
        }

        public static bool LoadXmlResourceStream(ref ZenrivikInterface LGXI, Stream ResourceStream, string CarrierID = null)
        {

            try
            {
                XElement xData = XElement.Load(ResourceStream);
                XElement targetParent;
                // The root tag picks the target collection. Any other root is added as a new node
                // under the carrier config, or under the root config when CarrierID is null; this
                // again adds a duplicate when the node already exists.
                switch (xData.Name.LocalName)
                {
                    case "SERVICES":
                        targetParent = LGXI.Services;
                        break;
                    case "PACKAGE_TYPES":
                        targetParent = LGXI.Packaging;
                        break;
                    case "CHARGE_TYPES":
                        targetParent = LGXI.ChargeTypes;
                        break;
                    default:
                        if (CarrierID != null)
                        {
                            LGXI.Config.Element(CarrierID).Add(new XElement(xData.Name.LocalName));
                            targetParent = LGXI.Config.Element(CarrierID).Element(xData.Name.LocalName);
                        }
                        else
                        {
                            LGXI.Config.Add(new XElement(xData.Name.LocalName));
                            targetParent = LGXI.Config.Element(xData.Name.LocalName);
                        }
                        break;
                }

                // The child elements are added, not the root itself. They are copied into
                // targetParent, because each one already has a parent.
                foreach (XElement xItem in xData.Elements())
                    targetParent.Add(xItem);
                return true;
            }
            catch (Exception ex)
            {
                // A load or parse failure is only logged, and the method returns false, so callers
                // must check the result.
                LGXI.LOG.LogError(ex.Message);
                return false;
            }

        }

        public static XElement GetServiceFromRequest(XElement Request, ZenrivikInterface LGXI, ref Dictionary<string, XElement> ShipmentSettings)
        {

            //** Validate service **
            XElement fService = LGXI.GetService(Request.XPathSelectElement("//SERVICE").Value);
            // GetService returns a copy of the service that already holds its SOURCE_ID and CARRIER,
            // so they are added only to a service without them.
            if (fService.Element("CARRIER") == null)
            {
                fService.Add(new XElement("SOURCE_ID", Request.XPathSelectElement("//SERVICE").Value));
                fService.Add(
                    new XElement("CARRIER",
                        new XElement("ID", fService.Parent.Element("ID").Value),
                        new XElement("NAME", fService.Parent.Element("NAME").Value)
                        )
                    );
            }
            if (ShipmentSettings.ContainsKey("service"))
                ShipmentSettings["service"] = fService;
            else
                ShipmentSettings.Add("service", fService);

            return fService;
        }

        public static XElement GetShipperFromRequest(XElement Request, ZenrivikInterface LGXI, ref Dictionary<string, XElement> ShipmentSettings)
        {

            string sShipper = "";
            string sCarrierID = "";
            sShipper = TalvaTo.XmlLinq.ReadXPath(Request, "//SHIPPER");
            LGXI.LOG.LogDebug("Shipper: " + sShipper);
            if (sShipper.Length == 0) throw new Exception("Required field missing: SHIPPER");

            // The service is resolved first when it is not cached, because the carrier ID used to
            // find the shipper comes from it.
            if (!ShipmentSettings.ContainsKey("service"))
                GetServiceFromRequest(Request, LGXI, ref ShipmentSettings);

            XElement fService = ShipmentSettings["service"];

            sCarrierID = fService.Element("CARRIER").Element("ID").Value;
            if (sCarrierID.Length == 0) throw new Exception("Unable to determine carrier from shipment.");

            //** Extract shipper data from shipment request **
            XElement fShipper = LGXI.Config.Elements(sCarrierID).Elements("SHIPPERS").Elements("SHIPPER")
                .FirstOrDefault(X => X.Elements("ID").Any(I => I.Value == sShipper));
            if (ShipmentSettings.ContainsKey("shipper"))
                ShipmentSettings["shipper"] = fShipper;
            else
                ShipmentSettings.Add("shipper", fShipper);

            return fShipper;
        }

        /// <summary>Transforms an address from the generic address format (eg. 1-line address, 1-line city state zip..) to the standard format used by LGXS (eg. separation from full city state zip into separate tags, company, multiline address formatted, etc.).</summary>
        /// <param name="Address">Address that needs scrubbing or formatting to the standard. This parameter will be updated directly, the return value will only be for success/fail reporting on transformation.</param>
        /// <returns>True if the address was transformed to the standard, false if it was determined by the algorith to be currently in standard format.</returns>
        public static bool StandardizeAddress(ref XElement Address)
        {
            bool fUpdated = false;
            string sName;

            // Create a list of all the address items to evaluate. Use the 1-10 scheme for LS Address.
            var lAddress = new List<string>();
            // The ADDRESS_LINE elements are read in document order, not by the number in their
            // name, and they stay in Address after the standard tags are added.
            foreach (var item in Address.Elements().Where(X => X.Name.LocalName.StartsWith("ADDRESS_LINE") && !TalvaTo.StringTools.NullOrEmpty(X.Value)))
                lAddress.Add(item.Value);

            // The address is rebuilt only when there are at least three non-empty ADDRESS_LINE
            // elements and COMPANY, NAME, ADDRESS1, CITY and STATE are all empty. Otherwise
            // Address is left untouched and false is returned.
            if (lAddress.Count() >= 3
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "COMPANY").Length == 0
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "NAME").Length == 0
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "ADDRESS1").Length == 0
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "CITY").Length == 0 && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "STATE").Length == 0)
            {
                string sCountry = TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "COUNTRY");
                List<string> lCountryList = new List<string>() { "", "US", "CA", };
                var lAddressData = new List<XElement>();
                string sLastLine = lAddress.Last();

                // The last line is taken to end with a two-letter state when the country is empty,
                // US or CA, when the whole line is two characters, or when the third character
                // from the end is a space or comma. For example "Dallas, TX" gives STATE "TX" and
                // leaves "Dallas,".
                if (sLastLine.Length >= 2
                    && (lCountryList.Contains(sCountry) || sLastLine.Length == 2 || (sLastLine.Length > 2 && " ,".Contains(sLastLine.Substring(sLastLine.Length - 3, 1))))
                    )
                {
                    lAddressData.Add(new XElement("STATE", sLastLine.Substring(sLastLine.Length - 2, 2)));
                    lAddress[lAddress.Count - 1] = sLastLine.Substring(0, sLastLine.Length - 2).Trim();
                }
                // A trailing comma left after removing the state is dropped, so "Dallas," becomes
                // the city "Dallas".
                if (lAddress.Last().EndsWith(",")) lAddress[lAddress.Count - 1] = lAddress.Last().Substring(0, lAddress.Last().Length - 1).Trim();
                // Trimming and removing empty entries here matters because taking the state off a
                // line such as "TX" leaves it empty, and the city must come from the last
                // non-empty line.
                lAddress = lAddress.RemoveEmptyStrings();

                lAddressData.Add(new XElement("CITY", lAddress.Last()));
                lAddress.RemoveAt(lAddress.Count - 1);

                //** check if a name is intended otherwise **
                for (int i = 0; i < lAddress.Count(); i++)
                {
                    if (lAddress[i].StartsWith("ATTN", StringComparison.OrdinalIgnoreCase))
                    {
                        lAddressData.Add(new XElement("NAME", lAddress[i]));
                        lAddress.RemoveAt(i);
                        break;
                    }
                }
                // After the city is removed the first remaining line becomes COMPANY. No COMPANY
                // is set when nothing is left, for example when the state and city used up every line.
                if (lAddress.Count() > 0)
                {
                    lAddressData.Add(new XElement("COMPANY", lAddress[0]));
                    lAddress.RemoveAt(0);
                }
                if (lAddressData.Find(x => x.Name == "NAME") == null)
                {
                    // Without an ATTN line, the next line is taken as a contact name only when it
                    // starts with a letter and at least one more line follows it, so that a street
                    // line is left for ADDRESS1.
                    if (lAddress.Count() > 1 && char.IsLetter(lAddress[0], 0))
                    {
                        lAddressData.Add(new XElement("NAME", lAddress[0]));
                        lAddress.RemoveAt(0);
                    }

                }

                //** compile transformed results to the Address value, apply standardization **
                try
                {
                    sName = "STATE";
                    try { Address.Element(sName).Remove(); } catch { }
                    Address.AddFirst(lAddressData.Find(x => x.Name == sName));
                }
                catch { }
                try
                {
                    sName = "CITY";
                    try { Address.Element(sName).Remove(); } catch { }
                    Address.AddFirst(lAddressData.Find(x => x.Name == sName));
                }
                catch { }

                // Up to four remaining lines become ADDRESS1 to ADDRESS4, and any extra lines are
                // dropped. The loop runs from last to first because AddFirst puts each new element
                // at the front, which leaves ADDRESS1 first in the output.
                for (int i = Math.Min(lAddress.Count(), 4) - 1; i >= 0; i--)
                {
                    try
                    {
                        sName = string.Format("ADDRESS{0}", i + 1);
                        lAddressData.Add(new XElement(sName, lAddress[i]));
                        try { Address.Element(sName).Remove(); } catch { }
                        Address.AddFirst(lAddressData.Find(x => x.Name == sName));
                    }
                    catch { }
                }
                try
                {
                    sName = "NAME";
                    try { Address.Element(sName).Remove(); } catch { }
                    Address.AddFirst(lAddressData.Find(x => x.Name == sName));
                }
                catch { }
                try
                {
                    sName = "COMPANY";
                    try { Address.Element(sName).Remove(); } catch { }
                    Address.AddFirst(lAddressData.Find(x => x.Name == sName));
                }
                catch { }
                fUpdated = true;
            }

            return fUpdated;
        }

        /// <summary>
        /// This trims and removes entries in place and returns the same list instance. It walks
        /// backward so that RemoveAt does not shift entries that are still to be visited.
        /// </summary>
        static List<string> RemoveEmptyStrings(this List<string> StringList)
        {
            var address = StringList;
            for (int x = address.Count() - 1; x >= 0; x--)
            {
                address[x] = address[x].Trim();
                if (address[x].Length == 0) address.RemoveAt(x);
            }
            return address;
        }

        public enum ShippingEntityType { Service, Shipper, Origin, Consignee, ThirdParty }

        public class ShippingParty
        {
            public XElement Xml { get; set; }
            public string ID { get; set; }
            public string Account { get; set; }
            public string Company { get; set; }
            public string Contact { get; set; }
            public string Phone { get; set; }
            public string[] Address { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string Zip { get; set; }
            public string Country { get; set; }
            public bool Residential { get; set; }

            public string GetElement(string ElementName, string DefaultValue = "")
            {
                return TalvaTo.XmlLinq.GetElementValueOrDefault(Xml, ElementName, DefaultValue);
            }
        }

        public class ShippingService
        {
            public XElement Xml { get; set; }
            public string ID { get; set; }
            public string Description { get; set; }
            public string CarrierID { get; set; }
            public string CarrierServiceID { get; set; }
        }

        public class ShipTransactionInfo
        {
            public ShippingService Service { get; set; }
            public ShippingParty Shipper { get; set; }
            public ShippingParty Origin { get; set; }
            public ShippingParty Consignee { get; set; }
            public ShippingParty ThirdParty { get; set; }
            public ServerEnvironment ServerEnvironment { get; set; }

            public XElement ToXml()
            {
                XElement fResult = new XElement("SHIPTRANSINFO");
                // Each part is optional; a null party makes its Xml access throw, and that part is
                // skipped. Each present part is copied.
                try { fResult.Add(new XElement(this.Service.Xml)); } catch { }
                try { fResult.Add(new XElement(this.Shipper.Xml)); } catch { }
                try { fResult.Add(new XElement(this.Origin.Xml)); } catch { }
                try { fResult.Add(new XElement(this.Consignee.Xml)); } catch { }
                try { fResult.Add(new XElement(this.ThirdParty.Xml)); } catch { }
                try { fResult.Add(new XElement("ENVIRONMENT", this.ServerEnvironment.ToString())); } catch { }

                return fResult;
            }
        }

        public class RateResults
        {
            public XElement Xml { get; set; }
            public Rates Actual { get; set; }
            public Rates List { get; set; }
            /// <summary>
            /// Actual and List start as null, so ToXml returns an empty array until one is set;
            /// this differs from Rates, whose lists start empty.
            /// </summary>
            public RateResults()
            {
                this.Actual = null;
                this.List = null;
            }
            public XElement[] ToXml()
            {
                List<XElement> fResult = new List<XElement>();

                if (this.Actual != null) fResult.Add(new XElement("ACTUAL", this.Actual.ToXml()));
                if (this.List != null) fResult.Add(new XElement("LIST", this.List.ToXml()));

                return fResult.ToArray();
            }
        }

        public class ShippingCharge
        {
            public string ID { get; set; }
            public double Amount { get; set; }

            public ShippingCharge() { }
            public ShippingCharge(string ID, double Amount) { this.ID = ID; this.Amount = Amount; }
        }

        /// <summary>General purpose list of values that can be used for temporary storage as a container for multi-uses without the need to declare many variables at the beginning of a process.</summary>
        public class TempVars
        {
            public int[] Int = new int[10];
            public Int64[] Long = new Int64[10];
            public string[] Str = new string[10];
            public decimal[] Dec = new decimal[10];
            public XElement[] Xml = new XElement[10];
            public object[] Obj = new object[10];
            public double[] Dbl = new double[10];
            public float[] Float = new float[10];
            public DateTime[] DateTime = new DateTime[10];
        }

        /// <summary>Generic label data used to pass labels in and out of a program.</summary>
        public class XLabel
        {
            public string ImageData { get; set; }
            public string ImageType { get; set; }
        }

    }
}
