/*
 * Shared helpers for carrier integrations. They include extension methods over name/value pair
 * lists and charge lists, and an engine setup step that builds a per-carrier element inside
 * LgxInterface.Config from embedded XML resources and an ini file. Lookups resolve a request's
 * service and shipper against that configuration, and address routines reshape party data into
 * uniform XML. GetShipperFromRequest searches Config/<carrier>/SHIPPERS, which InitializeEngine
 * fills, so the carrier must be initialized first. GetShipperFromRequest calls
 * GetServiceFromRequest when ShipmentSettings has no "service" entry, and both store their result
 * in that shared dictionary. Nested types carry parties, services, rate amounts and charges, plus
 * enums that select party type, document format and server environment.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using static LGX.LgxCommon;

namespace CalvoVel
{
    /// <summary>
    /// **X* Various common evaluation/validation/access methods for LGX classes and environment
    /// </summary>
    public static class LGXCommon
    {
        /// <summary>
        /// Default positive list used by CheckFlag when the caller passes none. It is a public
        /// static array, so changing its contents changes CheckFlag for every caller.
        /// </summary>
        public static string[] YesValues = { "YES", "Y", "TRUE", "1" };
        public static string[] NoValues = { "NO", "N", "FALSE", "0" };

        /// <summary>
        /// Matches with string.Equals, which is case-sensitive and ordinal, and returns the value
        /// of the first matching pair. Later pairs with the same key are never reached.
        /// </summary>
        public static object Get(this List<KeyValuePair<string, object>> RateList, string Name, object Default = null)
        {
            object r = Default;

            try
            {
                // Default is returned when no pair matches Name, or when the lookup throws, for
                // example on a null key in the list.
                if (RateList.Any(X => X.Key.Equals(Name)))
                    r = RateList.First(X => X.Key.Equals(Name)).Value;
            }
            catch
            {
            }
            return r;
        }

        public static void Add(this List<ShippingCharge> Charges, string ChargeName, object ChargeAmount)
        {
            Charges.Add(new ShippingCharge(ChargeName, Convert.ToDouble(ChargeAmount)));
        }

        /// <summary>
        /// Appends without looking for an existing pair of that name, so duplicates accumulate; Get
        /// and GetValue then return only the first one.
        /// </summary>
        public static void Add(this List<KeyValuePair<string, object>> RateList, string Name, object Value)
        {
            RateList.Add(new KeyValuePair<string, object>(Name, Value));
        }
        public static void Add(this List<KeyValuePair<XName, object>> ElementList, XName Name, object Value)
        {
            ElementList.Add(new KeyValuePair<XName, object>(Name, Value));
        }
        /// <summary>
        /// Replaces the Index-th pair (zero-based) among those named Name by removing it and
        /// appending the new pair at the end, so the entry changes position. Example: [A=1, B=2,
        /// A=3] with Index 1 gives [A=1, B=2, A=9] for Value 9. When there is no such pair,
        /// ElementAt throws and the new pair is simply appended, unless AddIfMissing is false.
        /// </summary>
        public static void Update(this List<KeyValuePair<string, object>> RateList, string Name, object Value, int Index = 0, bool AddIfMissing = true)
        {
            try
            {
                // List.Remove drops the first pair equal in both key and value to the selected
                // one.
                RateList.Remove(RateList.Where(X => X.Key.Equals(Name)).ElementAt(Index));
            }
            catch
            {
                if (!AddIfMissing) throw new Exception("Specified entry not found. Update failed.");
            }
            LGXCommon.Add(RateList, Name, Value);
        }
        /// <summary>
        /// Appends a Package built with its parameterless constructor.
        /// </summary>
        public static void Add(this List<Package> Packages)
        {
            Packages.Add(new Package());
        }
        /// <summary>
        /// Update runs with AddIfMissing left true, so a missing name is appended there already.
        /// </summary>
        public static void UpdateOrAdd(this List<KeyValuePair<string, object>> RateList, string Name, object Value)
        {
            try
            {
                RateList.Update(Name, Value);
            }
            catch
            {
                RateList.Add(Name, Value);
            }
        }
        /// <summary>
        /// Starts at 0, but a missing name still yields null: FirstOrDefault on the pair struct
        /// gives a default pair whose Value is null. 0 comes back only when the lookup itself
        /// throws, such as on a null list or a null key.
        /// </summary>
        public static object GetValue(this List<KeyValuePair<string, object>> RateList, string Name)
        {
            object r = 0;
            try
            {
                r = RateList.Where(X => X.Key.Equals(Name)).FirstOrDefault().Value;
            }
            catch
            {
            }
            return r;
        }
        public static double GetDouble(this List<KeyValuePair<string, object>> RateList, string Name)
        {
            double r = 0d;
            try
            {
                // The stored value is converted, so ints, decimals and numeric strings are
                // accepted; a missing or unconvertible value falls through to 0.
                r = Convert.ToDouble(RateList.GetValue(Name));
            }
            catch
            {
            }
            return r;
        }

        /// <summary>
        /// Builds ERROR with a MESSAGE child. A CODE child is added only when
        /// TalvaTo.StringTools.NullOrEmpty reports false for ErrorCode.
        /// </summary>
        public static XElement CreateXError(string ErrorMessage, string ErrorCode = null)
        {
            var r = new XElement("ERROR", new XElement("MESSAGE", ErrorMessage));
            if(!TalvaTo.StringTools.NullOrEmpty(ErrorCode)) r.Add(new XElement("CODE", ErrorCode));
            return r;
        }

        /// <summary>
        /// **X* Initial environment setup
        /// </summary>
        public static bool InitializeEngine(
            this LgxInterface LGXI
            , string CarrierID
            , string ClassName
            , out Dictionary<string, object> CarrierObjects
            )
        {
            // CarrierID becomes an element name under Config, so it must be a valid XML name.
            // INITIALIZED starts as "N" and nothing in this method sets it otherwise. The method
            // returns true whenever no exception escapes; a missing ini file only logs an error.
            LGXI.Config.Add(new XElement(CarrierID));
            var CarrierConfig = LGXI.Config.Element(CarrierID);
            CarrierConfig.Add(new XElement("INITIALIZED", "N"));

            // The log file path is GLOBAL/LOG_DIR combined with MIRITIA-<CarrierID>.log; later
            // steps read it back from this LOG element.
            CarrierConfig.Add(
                new XElement("LOG",
                    System.IO.Path.Combine(
                        TalvaTo.XmlLinq.TryGetElementValue(LGXI.Config.Element("GLOBAL"), "LOG_DIR")
                        , $"MIRITIA-{CarrierID}.log")));

            // LOG_LEVEL defaults to "1" and is cast to a Logger.Level; a non-numeric setting makes
            // int.Parse throw and aborts initialization.
            var LOG = new TalvaTo.Logger(
                CarrierConfig.Element("LOG").Value
                , (TalvaTo.Logger.Level)int.Parse(TalvaTo.XmlLinq.TryGetElementValue(LGXI.Config.Element("GLOBAL"), "LOG_LEVEL", "1")));
            LOG.LogInfo($"{CarrierID}.Initialize(): Start.");
            // This lists this library's own resources (executing assembly), while the loads below
            // search the assembly that called InitializeEngine.
            if (LOG.GetLevel() >= TalvaTo.Logger.Level.DEBUG)
                LOG.LogDebug($"Embedded resources:\n{string.Join("\n", System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames())}");
            XElement WebServiceInfo;
            Dictionary<string, XNamespace> Namespaces;

            LOG.LogDebug($"Loading webservice info...");
            // The WebServiceInfo and Services XML files must be embedded in the calling carrier
            // assembly under <ClassName>.SupportFiles, with the carrier ID in the file name.
            using (System.IO.Stream resStream = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(
                System.Reflection.Assembly.GetCallingAssembly(), $"{ClassName}.SupportFiles.WebServiceInfo-{CarrierID}.xml"))
            {
                WebServiceInfo = XElement.Load(resStream);
            }
            Namespaces = new Dictionary<string, XNamespace>();
            // Maps each NAMESPACE's ID to its NS URI. A duplicate ID makes Dictionary.Add throw,
            // and a NAMESPACE missing ID or NS throws a NullReferenceException.
            foreach (XElement N in WebServiceInfo.Element("NAMESPACES").Elements("NAMESPACE")) Namespaces.Add(N.Element("ID").Value, N.Element("NS").Value);

            LOG.LogDebug($"Building service list...");
            using (System.IO.Stream resStream = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(
                System.Reflection.Assembly.GetCallingAssembly(), $"{ClassName}.SupportFiles.Services-{CarrierID}.xml"))
            {
                // The resource root is expected to be SERVICES, so its children are merged into
                // LGXI.Services. Failures are logged inside LoadXmlResourceStream and its false
                // result is not checked.
                LoadXmlResourceStream(ref LGXI, resStream);
            }
            LOG.LogInfo($"{LGXI.Services.Descendants("SERVICE").Count()} service(s) added.");
            LOG.LogDebug($"Services:\n{LGXI.Services}");

            // SHIPPERS is created even without an ini file, so GetShipperFromRequest can query it
            // and simply find no shipper.
            CarrierConfig.Add(new XElement("SHIPPERS"));
            var ShpIniFN = System.IO.Path.Combine(
                TalvaTo.XmlLinq.TryGetElementValue(LGXI.Config.Element("GLOBAL"), "SETTINGS_DIR")
                , $"{CarrierID}.ini");
            if (System.IO.File.Exists(ShpIniFN))
            {
                var Sections = TalvaTo.Ini.GetSections(ShpIniFN);
                LOG.LogDebug(TalvaTo.Ini.GetSectionsAsString(ShpIniFN, ";"));
                LOG.LogDebug($"Ini.GetSections({ShpIniFN}): " + Sections.Count());

                string[] Keys;

                foreach (string sec in Sections)
                {
                    LOG.LogDebug(sec);
                    // Only sections named SHARED, or SHIPPER: followed by at least one character,
                    // are used, in any letter case. "SHIPPER:" is 8 characters long, which is why
                    // the length must exceed 8.
                    if (sec.ToUpper().Equals("SHARED") || (sec.ToUpper().StartsWith("SHIPPER:") && sec.Length > 8))
                    {
                        XElement Shpr;
                        if (sec.ToUpper().Equals("SHARED"))
                            Shpr = new XElement("SHARED");
                        else
                        {
                            Shpr = new XElement("SHIPPER");
                            // The ID keeps its original case: section "shipper:West1" gives ID
                            // "West1". GetShipperFromRequest compares IDs exactly.
                            Shpr.Add(new XElement("ID", sec.Substring(8)));
                        }
                        Keys = TalvaTo.Ini.GetKeys(ShpIniFN, sec);
                        LOG.LogDebug($"Keys: {Keys.Length}");
                        foreach (string key in Keys)
                        {
                            LOG.LogDebug(key);
                            // Blank keys are skipped. Each key is uppercased into an element name,
                            // so a key that is not a valid XML name makes XElement throw.
                            if (key.Length > 0)
                            {
                                string val = TalvaTo.Ini.Read(ShpIniFN, sec, key);
                                Shpr.Add(new XElement(key.ToUpper(), val));
                            }
                        }
                        CarrierConfig.Element("SHIPPERS").Add(Shpr);
                    }
                }
            }
            else
            {
                LOG.LogError($"{CarrierID} config file not found: {ShpIniFN}");
            }
            LOG.LogDebug("Shippers: " + CarrierConfig.Element("SHIPPERS").ToString());

            // Carrier code retrieves the logger, service info and namespaces by these lowercase
            // keys.
            CarrierObjects = new Dictionary<string, object>();
            CarrierObjects.Add("log", LOG);
            CarrierObjects.Add("webserviceinfo", WebServiceInfo);
            CarrierObjects.Add("namespaces", Namespaces);
            LOG.LogInfo($"{CarrierID}.Initialize(): End.");
            return true;
        }

        /// <summary>
        /// A missing TEST element reads as "N", so Production is the default. Any value starting
        /// with N in either case also gives Production; values such as "Y" or "TRUE" give Test.
        /// </summary>
        public static ServerEnvironment GetServerEnvironment(XElement Shipper)
        {
            return TalvaTo.XmlLinq.GetElementValueOrDefault(Shipper, "TEST", "N").ToUpper().StartsWith("N")
                ? ServerEnvironment.Production
                : ServerEnvironment.Test;
        }

        /// <summary>
        /// **X* Check for instructions to use special services
        /// </summary>
        /// <param name="SpecialServiceFlag">String providing an indication of whether to use the service or not</param>
        /// <param name="EnabledValues">Strings which will invoke the service</param>
        /// <returns>True if service is to be used, otherwise false</returns>
        public static bool CheckSpecialServiceFlag(string SpecialServiceFlag, params string[] EnabledValues)
        {
            bool r = false;
            if (SpecialServiceFlag != null)
            {
                // With no explicit values, only Y, YES and TRUE enable the service, so "1" is
                // rejected here although YesValues accepts it.
                if (EnabledValues.Length == 0) EnabledValues = new string[] { "Y", "YES", "TRUE" };
                // Comparison uses the current culture and ignores case, so "yes" matches "YES".
                if (EnabledValues.Contains(SpecialServiceFlag, StringComparer.CurrentCultureIgnoreCase)) r = true;
            }
            return r;
        }
        /// <summary>
        /// A null FlagValue matches nothing and returns false.
        /// </summary>
        public static bool CheckFlag(string FlagValue, string[] YesValuesList = null)
        {
            if (YesValuesList == null) YesValuesList = YesValues;
            return YesValuesList.Contains(FlagValue, StringComparer.CurrentCultureIgnoreCase);
        }


        /// <summary>
        /// **X* Retrieves ISO code for Country name specified from {COUNTRIES} collection
        /// </summary>
        /// <param name="Countries">The {COUNTRIES} collection</param>
        /// <param name="CountryName">The name to look for in the {COUNTRIES} collection</param>
        /// <returns>ISO code for named country</returns>
        public static string GetCountryISO(XElement Countries, string CountryName)
        {
            string r = "";
            // Finds the first COUNTRY that has any NAME child exactly equal to CountryName,
            // case-sensitive, and returns that COUNTRY's ISO attribute. Without a match, or with
            // null Countries, the result is "".
            if (Countries != null)
                r = Countries.Elements("COUNTRY")
                    .Where(C => C.Elements("NAME").Any(N => N.Value == CountryName))
                    .SelectMany(C => C.Attributes("ISO"))
                    .Select(A => A.Value)
                    .FirstOrDefault() ?? "";
            return r;
        }

        /// <summary>
        /// **X* Returns a formatted collection of the pieces of information needed to send a rating or manifest/track request to a carrier.
        /// </summary>
        /// <param name="PartyType">Origin or Consignee as seen in the Shipment's xml collection</param>
        /// <param name="Shipment">Shipment xml collection</param>
        /// <param name="Shipper">Shipper xml collection</param>
        /// <returns>Returns \<PartyType\> element with child elements COMPANY, CONTACT, PHONE, ADDRESS, CITY, STATE, POSTALCODE, COUNTRY, and RESIDENTIAL</returns>
        public static XElement GetShippingPartyDetails(ShippingEntityType PartyType, XElement Shipment, XElement Shipper, XElement Countries)
        {
            string sPartyType = Enum.GetName(typeof(ShippingEntityType), PartyType);
            // Key mode applies when COMMON holds a flat CONSIGNEE_POSTALCODE or ORIGIN_POSTALCODE
            // for the requested party; for example COMMON/CONSIGNEE_POSTALCODE switches a
            // Consignee lookup to COMMON/CONSIGNEE_CITY and its siblings. Otherwise the nested
            // SHIPTO/SHIPFROM structure is read with unprefixed names.
            bool ByKey = false;
            //  Determine which Shipment structure to use: Key-based (pass thru mode) or Other (v3 and v2 modes)
            if ((PartyType == ShippingEntityType.Consignee && Shipment.XPathSelectElement("./COMMON/CONSIGNEE_POSTALCODE") != null)
                || (PartyType == ShippingEntityType.Origin && Shipment.XPathSelectElement("./COMMON/ORIGIN_POSTALCODE") != null))
                ByKey = true;

            // The result element is named after the party type in capitals, for example CONSIGNEE
            // or ORIGIN.
            XElement Party = new XElement(Enum.GetName(typeof(ShippingEntityType), PartyType).ToUpper());
            XElement tmpParty = null;
            Dictionary<string, String> SourceFields = new Dictionary<string, string>();
            // Scratch slots are reused across steps: x[1]..x[3] hold address lines, then city,
            // state and country; x[5] holds the postal code.
            string[] x = new string[10];

            if (ByKey)
            {
                //  If PartyType is not found in Shipment structure, we'll take no action and return empty collection
                x[0] = "";
                if (PartyType == ShippingEntityType.Consignee)
                    x[0] = "CONSIGNEE_";
                else if (PartyType == ShippingEntityType.Origin)
                    x[0] = "ORIGIN_";
                if (x[0].Length > 0)
                {
                    // Source names are the party prefix plus the field, so for Origin the postal
                    // code is read from ORIGIN_POSTALCODE under COMMON.
                    tmpParty = Shipment.Element("COMMON");
                    SourceFields.Add("COMPANY", x[0] + "COMPANY");
                    SourceFields.Add("CONTACT", x[0] + "CONTACT");
                    SourceFields.Add("PHONE", x[0] + "PHONE");
                    SourceFields.Add("ADDRESS1", x[0] + "ADDRESS1");
                    SourceFields.Add("ADDRESS2", x[0] + "ADDRESS2");
                    SourceFields.Add("ADDRESS3", x[0] + "ADDRESS3");
                    SourceFields.Add("CITY", x[0] + "CITY");
                    SourceFields.Add("STATE", x[0] + "STATE");
                    SourceFields.Add("COUNTRY", x[0] + "COUNTRY");
                    SourceFields.Add("ZIP", x[0] + "POSTALCODE");
                    SourceFields.Add("RESIDENTIAL", x[0] + "RESIDENTIAL");
                }
            }
            else
            {
                if (PartyType == ShippingEntityType.Consignee)
                {
                    // First() throws when the shipment has no COMMON at all; that exception is not
                    // caught and reaches the caller.
                    tmpParty = Shipment.Descendants("COMMON").First().Element("SHIPTO");
                }
                else if (PartyType == ShippingEntityType.Origin)
                {
                    try
                    {
                        // When COMMON or SHIPFROM is missing, the catch falls back to the shipper.
                        tmpParty = Shipment.Element("COMMON").Element("SHIPFROM");
                        if (tmpParty == null) throw new Exception("SHIPFROM not found.");
                    }
                    catch
                    {
                        // Inside the catch, a shipment without any SHIPPER element makes .Value
                        // throw, and that exception escapes the method.
                        x[0] = Shipment.XPathSelectElement("//SHIPPER").Value;
                        tmpParty = Shipper;
                    }
                }
                SourceFields.Add("COMPANY", "COMPANY");
                SourceFields.Add("CONTACT", "CONTACT");
                SourceFields.Add("PHONE", "PHONE");
                SourceFields.Add("ADDRESS1", "ADDRESS1");
                SourceFields.Add("ADDRESS2", "ADDRESS2");
                SourceFields.Add("ADDRESS3", "ADDRESS3");
                SourceFields.Add("CITY", "CITY");
                SourceFields.Add("STATE", "STATE");
                SourceFields.Add("COUNTRY", "COUNTRY");
                SourceFields.Add("ZIP", "ZIP");
                SourceFields.Add("RESIDENTIAL", "RESIDENTIAL");
            }
            // Any party type other than Consignee and Origin leaves tmpParty null and ends here
            // with an exception.
            if (tmpParty == null)
            {
                x[0] = string.Format("Unhandled Party type {0}", sPartyType);
                throw new Exception(x[0]);
            }
            else
            {
                // Any failure while reading fields is swallowed, and the Party built up to that
                // point is returned, possibly with only some children.
                try
                {
                    Party.Add(new XElement("COMPANY", TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["COMPANY"], "")));
                    Party.Add(new XElement("CONTACT", TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["CONTACT"], "")));
                    Party.Add(new XElement("PHONE", TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["PHONE"], "")));

                    x[1] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["ADDRESS1"], "");
                    x[2] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["ADDRESS2"], "");
                    x[3] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["ADDRESS3"], "");
                    if (x[1].Length > 0 || (x[2].Length == 0 && x[3].Length == 0))
                        Party.Add(new XElement("ADDRESS", x[1]));
                    if (x[2].Length > 0)
                        Party.Add(new XElement("ADDRESS", x[2]));
                    if (x[3].Length > 0)
                        Party.Add(new XElement("ADDRESS", x[3]));

                    x[1] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["CITY"], "");
                    x[2] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["STATE"], "");
                    x[3] = "";
                    x[4] = "";
                    if (x[1].Length == 0 && x[2].Length == 0)  //  The city element is just called "CITY" for regular streams. If it's empty, we go with the old version and check "CITY_STATE" as well
                        x[1] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, "CITY_STATE", "");
                    x[3] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["COUNTRY"], "");

                    // A country longer than two characters is treated as a name and mapped through
                    // the COUNTRIES list, for example "CANADA" to its ISO attribute. An unknown
                    // name becomes "", which then skips the US/CA city split.
                    if (x[3].Length > 2) x[3] = GetCountryISO(Countries, x[3]);

                    // A US or CA country is split. Example: "BOSTON MA" with no state gives
                    // CITY "BOSTON", STATE "MA".
                    if ("US;CA".Split(';').Contains(x[3]) && x[1].Length > 3 && x[2].Length == 0)
                    {
                        x[2] = TalvaTo.Misc.SplitCityState(x[1])[1];
                        x[1] = TalvaTo.Misc.SplitCityState(x[1])[0];
                    }
                    Party.Add(new XElement("CITY", x[1]));
                    Party.Add(new XElement("STATE", x[2]));

                    x[5] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["ZIP"], "");
                    Party.Add(new XElement("POSTALCODE", x[5]));

                    Party.Add(new XElement("COUNTRY", x[3]));

                    // Without the field the value reads as "NO". Values starting with Y or T in
                    // any case give RESIDENTIAL "Y"; anything else leaves the element out entirely
                    // rather than writing "N".
                    x[1] = TalvaTo.XmlLinq.TryGetElementValue(tmpParty, SourceFields["RESIDENTIAL"], "NO");
                    if (x[1].ToUpper().StartsWith("Y") || x[1].ToUpper().StartsWith("T"))
                        Party.Add(new XElement("RESIDENTIAL", "Y"));
                }
                catch
                {
                }
            }
            return Party;
        }

        /// <summary>
        /// Parses a string into a member of the given enum type
        /// </summary>
        /// <param name="Default">The enum item to use if the passed value is not found</param>
        public static object GetEnumSelection(Type EnumType, string Value, object Default = null, bool IgnoreCase = true)
        {
            object r;
            try
            {
                // Enum.Parse also accepts numeric strings, so "1" parses to the member with value
                // 1, and even to an undefined value.
                r = Enum.Parse(EnumType, Value, IgnoreCase);
            }
            catch
            {
                r = null;
                // On a parse failure, including a null Value, Default is used only when its
                // runtime type is exactly EnumType; otherwise the result is null.
                if(Default != null && Default.GetType() == EnumType) r = Default;
            }
            return r;
        }

        public static string GetEnumSelectionString(Type EnumType, string Value, string Default = "", bool IgnoreCase = true)
        {
            string r = null;
            try
            {
                // Passes the string Default into GetEnumSelection, whose type never equals
                // EnumType. An unparseable Value therefore yields null there, GetName throws on
                // null, and the catch returns Default. Example: "production" for ServerEnvironment
                // gives "Production".
                r = Enum.GetName(EnumType, GetEnumSelection(EnumType, Value, Default, IgnoreCase));
            }
            catch
            {
                // A numeric Value with no matching member parses without error, so GetName returns
                // null and that null is returned instead of Default.
                r = Default;
            }
            return r;
        }

        /// <summary>
        /// Merges the children of an XML resource into the LgxInterface collection named by the
        /// resource's root element. Any exception, such as malformed XML or a missing carrier
        /// element, is logged through LGXI.LOG and reported as false.
        /// </summary>
        public static bool LoadXmlResourceStream(ref LgxInterface LGXI, System.IO.Stream ResourceStream, string CarrierID = null)
        {
            try
            {
                XElement XML = XElement.Load(ResourceStream);
                XElement TgtXml;
                // Only these three root names map to dedicated collections; any other root is
                // stored under Config, or under Config/<CarrierID> when CarrierID is given.
                switch(XML.Name.LocalName)
                {
                    case "SERVICES":
                        TgtXml = LGXI.Services;
                        break;
                    case "PACKAGE_TYPES":
                        TgtXml = LGXI.Packaging;
                        break;
                    case "CHARGE_TYPES":
                        TgtXml = LGXI.ChargeTypes;
                        break;
                    default:
                        if(CarrierID != null)
                        {
                            LGXI.Config.Element(CarrierID).Add(new XElement(XML.Name.LocalName));
                            // Element returns the first child with this name, so children go into
                            // an existing element of that name if an earlier load created one.
                            TgtXml = LGXI.Config.Element(CarrierID).Element(XML.Name.LocalName);
                        }
                        else
                        {
                            LGXI.Config.Add(new XElement(XML.Name.LocalName));
                            TgtXml = LGXI.Config.Element(XML.Name.LocalName);
                        }
                        break;
                }
                // The loaded children still have XML as parent, so XElement.Add copies each one
                // into the target.
                foreach (XElement E in XML.Elements()) TgtXml.Add(E);
                return true;
            }
            catch(Exception ex)
            {
                LGXI.LOG.LogError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Throws NullReferenceException when the request has no SERVICE element. The result
        /// replaces any earlier "service" entry in ShipmentSettings.
        /// </summary>
        public static XElement GetServiceFromRequest(XElement Request, LgxInterface LGXI, ref Dictionary<string, XElement> ShipmentSettings)
        {
            // The first SERVICE anywhere in the request is used. GetService returns a copy of the
            // service that already holds its SOURCE_ID and CARRIER, so they are added only to a
            // service without them, and LGXI.Services is left as it is.
            XElement myService = LGXI.GetService(Request.XPathSelectElement("//SERVICE").Value);
            if (myService.Element("CARRIER") == null)
            {
                myService.Add(new XElement("SOURCE_ID", Request.XPathSelectElement("//SERVICE").Value));
                // Carrier ID and NAME are taken from the service's parent element in the service
                // tree.
                myService.Add(new XElement("CARRIER"
                    , new XElement("ID", myService.Parent.Element("ID").Value)
                    , new XElement("NAME", myService.Parent.Element("NAME").Value)));
            }

            if (ShipmentSettings.ContainsKey("service"))
                ShipmentSettings["service"] = myService;
            else
                ShipmentSettings.Add("service", myService);

            return myService;
        }

        /// <summary>
        /// Resolves the SHIPPER key from the request against the carrier's shipper list and stores
        /// the match, possibly null, under "shipper" in ShipmentSettings.
        /// </summary>
        public static XElement GetShipperFromRequest(XElement Request, LgxInterface LGXI, ref Dictionary<string, XElement> ShipmentSettings)
        {
            string ShipperKey = "";
            string Carrier = "";
            
            ShipperKey = TalvaTo.XmlLinq.ReadXPath(Request, "//SHIPPER", "");
            LGXI.LOG.LogDebug("Shipper: " + ShipperKey);

            // ReadXPath falls back to "" here, so a request without SHIPPER, or with an empty one,
            // fails early.
            if (ShipperKey.Length == 0)
                throw new Exception("Required field missing: SHIPPER");

            // An existing "service" entry is reused, so a service resolved earlier decides the
            // carrier.
            if (!ShipmentSettings.ContainsKey("service"))
                GetServiceFromRequest(Request, LGXI, ref ShipmentSettings);

            // The service's one CARRIER, from GetService, names the carrier.
            Carrier = ShipmentSettings["service"].Element("CARRIER").Element("ID").Value;

            if (Carrier.Length == 0)
                throw new Exception("Unable to determine carrier from shipment.");

            // Looks in Config/<carrier>/SHIPPERS, the element InitializeEngine builds, and matches
            // ID exactly. The SHARED section is not searched. When nothing matches, the result is
            // null and callers must check it.
            XElement myShipper = LGXI.Config.Elements(Carrier)
                .Elements("SHIPPERS")
                .Elements("SHIPPER")
                .FirstOrDefault(S => S.Elements("ID").Any(I => I.Value == ShipperKey));

            if (ShipmentSettings.ContainsKey("shipper"))
                ShipmentSettings["shipper"] = myShipper;
            else
                ShipmentSettings.Add("shipper", myShipper);

            return myShipper;
        }

        /// <summary>
        /// Rewrites free-form ADDRESS_LINE* elements into COMPANY, NAME, ADDRESS1-4, CITY and
        /// STATE, working right to left from the last line. It returns true only when it rewrote
        /// the address. The ADDRESS_LINE elements stay in place, and the new elements are placed in
        /// front of them.
        /// </summary>
        public static bool StandardizeAddress(ref XElement Address)
        {
            bool r = false;
            string EleName;

            //  Retrieve list of address lines
            var addr = new List<string>();
            // Only non-empty lines whose names start with ADDRESS_LINE are collected, in document
            // order.
            foreach (XElement E in Address.Elements().Where(X=>X.Name.LocalName.StartsWith("ADDRESS_LINE") && !TalvaTo.StringTools.NullOrEmpty(X.Value)))
                addr.Add(E.Value);
            //  Check whether there are recipient information or address info elsewhere in the Address
            if (addr.Count >= 3
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "COMPANY", "").Length == 0
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "NAME", "").Length == 0
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "ADDRESS1", "").Length == 0
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "CITY", "").Length == 0
                && TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "STATE", "").Length == 0
                )
            {
                //  Get presumed address components from address lines (right to left)
                var ctry = TalvaTo.XmlLinq.GetElementValueOrDefault(Address, "COUNTRY", "");

                // An empty or missing country is treated like US or CA, so a two-letter state is
                // stripped from the last line.
                var NationalStateCodesToRemove = new List<string> { "", "US", "CA" };

                var EleList = new List<XElement>();
                // Example: lines "NORTH WAREHOUSE", "ATTN SHIPPING", "12 MAIN ST", "BOSTON MA"
                // with COUNTRY US give STATE MA, CITY BOSTON, NAME "ATTN SHIPPING", COMPANY "NORTH
                // WAREHOUSE" and ADDRESS1 "12 MAIN ST".
                var AddrLine = addr.Last();

                //  Remove potential state component from the end of the last address line
                if (AddrLine.Length >= 2
                    &&
                        (NationalStateCodesToRemove.Contains(ctry) || AddrLine.Length == 2)
                        ||
                        (AddrLine.Length > 2 && " ,".Contains(AddrLine.Substring(AddrLine.Length - 3, 1)))
                    )
                {
                    // Because && binds tighter than ||, a state is taken when the line has two or
                    // more characters and the country is "", US or CA, or the line is exactly two
                    // characters. A state is also taken when the third character from the end is a
                    // space or comma, whatever the country. Example: "LONDON SW" takes "SW" for
                    // any country.
                    EleList.Add(new XElement("STATE", AddrLine.Substring(AddrLine.Length - 2, 2)));
                    addr[addr.Count - 1] = AddrLine.Substring(0, AddrLine.Length - 2).Trim();
                }
                //  Remove potential comma component from the end of the last address line
                if (addr.Last().EndsWith(","))
                    addr[addr.Count - 1] = addr.Last().Substring(0, addr.Last().Length - 1).Trim();
                //  Remove null strings
                addr = addr.RemoveEmptyStrings();
                //  Add potential city component as the last address line
                EleList.Add(new XElement("CITY", addr.Last()));
                //  Remove it from the list
                addr.RemoveAt(addr.Count - 1);
                //  Remove potential "Attn" component to get name
                for(int i=0; i<addr.Count; i++)
                {
                    // The whole line, including its ATTN prefix, becomes NAME. Only the first such
                    // line is used, and the loop breaks before the removal can shift indexes.
                    if(addr[i].StartsWith("ATTN", StringComparison.OrdinalIgnoreCase))
                    {
                        EleList.Add(new XElement("NAME", addr[i]));
                        addr.RemoveAt(i);
                        break;
                    }
                }
                //  Remaining address list left to right is presumed to be company/name/address1/address2/address3: Add the first element as Company
                if (addr.Count > 0)
                {
                    // The first remaining line is presumed to be the company.
                    EleList.Add(new XElement("COMPANY", addr[0]));
                    addr.RemoveAt(0);
                }
                if(EleList.Find(X=>X.Name=="NAME")==null)
                {
                    // Without an ATTN line, the next line becomes NAME only if at least one more
                    // line follows it and it starts with a letter. A street line starting with a
                    // digit, such as "12 MAIN ST", stays an address.
                    if (addr.Count > 1 && Char.IsLetter(addr[0],0))
                    {
                        EleList.Add(new XElement("NAME", addr[0]));
                        addr.RemoveAt(0);
                    }
                }

                //  Build the address collection XML
                try
                {
                    // Each element is prepended, so adding them in the order STATE, CITY,
                    // ADDRESS4..1, NAME, COMPANY leaves COMPANY first and STATE last. Element
                    // returns null when the name is absent, so the inner Remove throws; that is
                    // caught. AddFirst ignores a null from Find.
                    EleName = "STATE";
                    try{Address.Element(EleName).Remove();}
                    catch{}
                    Address.AddFirst(EleList.Find(x=> x.Name==EleName));
                }
                catch
                {
                }
                try
                {
                    EleName = "CITY";
                    try { Address.Element(EleName).Remove(); }
                    catch { }
                    Address.AddFirst(EleList.Find(x => x.Name == EleName));
                }
                catch
                {
                }
                // At most four remaining lines become ADDRESS1-ADDRESS4; any further lines are
                // dropped.
                for(int i=Math.Min(addr.Count, 4)-1; i>=0; i--)
                {
                    try
                    {
                        EleName = $"ADDRESS{i+1}";
                        EleList.Add(new XElement(EleName, addr[i]));
                        try { Address.Element(EleName).Remove(); }
                        catch { }
                        Address.AddFirst(EleList.Find(x => x.Name == EleName));
                    }
                    catch
                    {
                    }
                }
                try
                {
                    EleName = "NAME";
                    try { Address.Element(EleName).Remove(); }
                    catch { }
                    Address.AddFirst(EleList.Find(x => x.Name == EleName));
                }
                catch
                {
                }
                try
                {
                    EleName = "COMPANY";
                    try { Address.Element(EleName).Remove(); }
                    catch { }
                    Address.AddFirst(EleList.Find(x => x.Name == EleName));
                }
                catch
                {
                }

                r = true;
            }
            return r;
        }

        /// <summary>
        /// Trims each entry in place and removes the ones left empty, walking backwards so RemoveAt
        /// does not skip the next item. It returns the same list instance.
        /// </summary>
        private static List<string> RemoveEmptyStrings(this List<string> StringList)
        {
            for (int i = StringList.Count() - 1; i >= 0; i--)
            {
                StringList[i] = StringList[i].Trim();
                if (StringList[i].Length == 0) StringList.RemoveAt(i);
            }
            return StringList;
        }

        public class Shipper
        {
            public XElement Xml {get; set;}
            public string ID { get; set; }
            public string CarrierID { get; set; }
            public string Account { get; set; }
        }

        public class XLabel
        {
            public string ImageData { get; set; }
            public string ImageType { get; set; }
        }

        /// <summary>
        /// **X* Container for temporary variables in shipping operations
        /// </summary>
        public class TempVars
        {
            /// <summary>
            /// Each array has ten fixed slots, indexed 0-9; nothing enforces what a slot holds.
            /// </summary>
            public bool[] Bool = new bool[10];
            public int[] Int = new int[10];
            public long[] Long = new long[10];
            public string[] Str = new string[10];
            public decimal[] Dec = new decimal[10];
            public XElement[] Xml = new XElement[10];
            public object[] Obj = new object[10];
            public double[] Dbl = new double[10];
            public float[] Float = new float[10];
            public DateTime[] DateTime = new DateTime[10];
        }

        public class ShippingParty
        {
            /// <summary>
            /// Set only by the constructor. Its root name is the party type in capitals, for
            /// example SHIPPER or UNSPECIFIED.
            /// </summary>
            public XElement Xml { get; }
            /// <summary>
            /// ID is the only property stored in Xml; the others are plain fields that do not read
            /// or update the XML.
            /// </summary>
            public string ID
            {
                get { return TalvaTo.XmlLinq.GetElementValueOrDefault(this.Xml, "ID", ""); }
                set { TalvaTo.XmlLinq.SetOrAddElementValue(Xml, "ID", value); }
            }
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
                return TalvaTo.XmlLinq.GetElementValueOrDefault(this.Xml, ElementName, DefaultValue);
            }

            public void SetElement(string ElementName, string Value = "")
            {
                TalvaTo.XmlLinq.SetOrAddElementValue(this.Xml, ElementName, Value);
            }

            /// <summary>
            /// Builds printable lines: company, contact, phone, each address line, then one
            /// space-joined line of city, state, zip and country. Example: City BOSTON, State MA,
            /// Zip 02101, Country US gives "BOSTON MA 02101 US". Empty parts are skipped, and no
            /// last line is added when all of them are empty.
            /// </summary>
            public string[] FullAddress(bool IncludeContact = true, bool IncludePhone = true, bool IncludeCountry = true)
            {
                var r = new List<string>();
                if (!TalvaTo.StringTools.NullOrEmpty(Company)) r.Add(Company);
                if (!TalvaTo.StringTools.NullOrEmpty(Contact) & IncludeContact) r.Add(Contact);
                if (!TalvaTo.StringTools.NullOrEmpty(Phone) & IncludePhone) r.Add(Phone);
                if (Address != null)
                    foreach (string line in Address)
                        r.Add(line);
                var lastLineParts = new List<string>();
                if (!TalvaTo.StringTools.NullOrEmpty(City)) lastLineParts.Add(City);
                if (!TalvaTo.StringTools.NullOrEmpty(State)) lastLineParts.Add(State);
                if (!TalvaTo.StringTools.NullOrEmpty(Zip)) lastLineParts.Add(Zip);
                if (!TalvaTo.StringTools.NullOrEmpty(Country) & IncludeCountry) lastLineParts.Add(Country);
                if (lastLineParts.Count > 0) r.Add(string.Join(" ", lastLineParts));
                return r.ToArray();
            }

            public ShippingParty(ShippingEntityType PartyType = ShippingEntityType.Unspecified)
            {
                Xml = new XElement(PartyType.ToString().ToUpper());
            }

            /// <summary>
            /// Only a root named SHIPPER maps to a specific party type; every other name gives
            /// Unspecified.
            /// </summary>
            public static ShippingParty FromXElement(XElement XElement)
            {
                ShippingEntityType ElementType = ShippingEntityType.Unspecified;
                switch(XElement.Name.LocalName)
                {
                    case "SHIPPER":
                        ElementType = ShippingEntityType.Shipper;
                        break;
                    default:
                        break;
                }
                ShippingParty r = new ShippingParty(ElementType);
                // The source children still belong to the source element, so they are copied into
                // Xml. Only Account and Company are filled in; City, Address and the other
                // properties stay null.
                r.Xml.Add(XElement.Elements());
                r.Account = TalvaTo.XmlLinq.TryGetElementValue(XElement, "ACCOUNT");
                r.Company = TalvaTo.XmlLinq.TryGetElementValue(XElement, "COMPANY");
                return r;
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

        public enum ChargeType
        {
            Base
            , Fuel
            , Total
        }

        public class Rates
        {
            /// <summary>
            /// Cached copies of the BASE, TOTAL and FUEL entries in Charges.
            /// </summary>
            private double? _base;
            private double? _total;
            private double? _fuel;
            public double Base
            {
                get
                {
                    // A missing key returns 0 without caching, so a later Charges entry is still
                    // picked up. Once a value has been read it is cached, so writing
                    // Charges["BASE"] directly afterwards does not change Base; use the setter,
                    // which updates both.
                    if (_base == null)
                    {
                        double x;
                        if (Charges.TryGetValue("BASE", out x))
                            _base = x;
                        else
                            return 0d;
                    }
                    return (double)_base;
                }
                set
                {
                    _base = value;
                    if (Charges.ContainsKey("BASE"))
                        Charges["BASE"] = value;
                    else
                        Charges.Add("BASE", value);
                }
            }
            public double Fuel
            {
                get
                {
                    if (_fuel == null)
                    {
                        double x;
                        if (Charges.TryGetValue("FUEL", out x))
                            _fuel = x;
                        else
                            return 0d;
                    }
                    return (double)_fuel;
                }
                set
                {
                    _fuel = value;
                    if (Charges.ContainsKey("FUEL"))
                        Charges["FUEL"] = value;
                    else
                        Charges.Add("FUEL", value);
                }
            }
            public double Total
            {
                get
                {
                    if (_total == null)
                    {
                        double x;
                        if (Charges.TryGetValue("TOTAL", out x))
                            _total = x;
                        else
                            return 0d;
                    }
                    return (double)_total;
                }
                set
                {
                    _total = value;
                    // The lowercase key still matches, because Charges compares keys
                    // case-insensitively.
                    if (Charges.ContainsKey("total"))
                        Charges["TOTAL"] = value;
                    else
                        Charges.Add("TOTAL", value);
                }
            }
            public Dictionary<string, double> Charges;
            public Rates()
            {
                // The case-insensitive comparer makes "base" and "BASE" the same charge.
                Charges = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            }

            /// <summary>
            /// BASE, TOTAL and FUEL come first, even when they are 0, followed by every other
            /// charge with its key uppercased. Amounts use the "0.00" format with the current
            /// culture's decimal separator. Example: BASE 10, FUEL 1.5 and Residential 3.2 give
            /// BASE 10.00, TOTAL 0.00, FUEL 1.50 and RESIDENTIAL 3.20.
            /// </summary>
            public XElement[] ToXml()
            {
                List<XElement> r = new List<XElement>();
                r.Add(new XElement("BASE", Base.ToString("0.00")));
                r.Add(new XElement("TOTAL", Total.ToString("0.00")));
                r.Add(new XElement("FUEL", Fuel.ToString("0.00")));
                foreach (KeyValuePair<string, double> c in Charges.Where(X => !"BASE;FUEL;TOTAL".Split(';').Contains(X.Key)))
                    r.Add(new XElement(c.Key.ToUpper(), c.Value.ToString("0.00")));
                return r.ToArray();
            }
        }

        public enum DocumentPrinterType
        {
            ThermalLabel
            , PlainPaper
        }
        public class ShippingCharge
        {
            public string ID { get; set; }
            public double Amount { get; set; }
            public ShippingCharge()
            {
            }
            public ShippingCharge(string ID, double Amount)
            {
                this.ID = ID;
                this.Amount = Amount;
            }
        }

        public enum RequestSourceType
        {
            Default
            , Clippership
            , Proship
            , Flagship
        }

        /// <summary>
        /// **X* Defines shipment party types
        /// </summary>
        public enum ShippingEntityType
        {
            /// <summary>
            /// The names in capitals become element names in GetShippingPartyDetails and
            /// ShippingParty, for example CONSIGNEE.
            /// </summary>
            Service
            , Shipper
            , Origin
            , Consignee
            , ThirdParty
            , Unspecified
        }

        public enum DocumentFormat
        {
            Unspecified
            , PDF
            , ZPL
            , EPL
            , DPL
            , PNG
            , GIF
        }

        /// <summary>
        /// Test is the first member, so a default ServerEnvironment value is Test;
        /// GetServerEnvironment returns Production unless TEST is set.
        /// </summary>
        public enum ServerEnvironment
        {
            Test
            , Production
        }

        /// <summary>
        /// Groups three RunningMode values into one array.
        /// </summary>
        public static RunningMode[] ProshipEnvironments = new RunningMode[] { RunningMode.ProshipILS
            , RunningMode.ProshipPSST, RunningMode.ProshipScriptedEngine };
    }
}
