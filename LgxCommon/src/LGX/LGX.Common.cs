/*
 * Turns an XML shipping request into structured party and transaction data for the LGX interface.
 * InitializeTransactionInfo picks which parts to load from the request's root element name,
 * resolves the service first, and then calls CreateShippingParty for each party, passing the
 * service along. CreateShippingParty reads a party in one of two layouts: a nested element under
 * COMMON (SHIPTO, BILLTO, UDEST, SHIPFROM) or shipper data from the Config XML for the service's
 * carrier, or else flat prefixed fields under COMMON. GetShippingPartyDetails separately builds a
 * normalized party XElement from a shipment and a shipper element. All three share the LOG,
 * Config, Countries and YesValues members of the enclosing class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using TalvaTo;

namespace LGX
{
    public partial class LgxCommon
    {
        public partial class LgxInterface
        {
            /// <summary>
            /// Builds a ShipTransactionInfo from a request. When IncludeParameters is empty, the
            /// root element name picks a default set of parts to load. Otherwise the caller's list
            /// is used as given, and RequestType is left at its default. Each part is loaded only
            /// when its enum value is in the list.
            /// </summary>
            [Obsolete("Use CarrierEngine.CreateTransactionInfo instead.")]
            public ShipTransactionInfo InitializeTransactionInfo(XElement Request, params object[] IncludeParameters)
            {
                // Below Debug only a start line is logged. At Debug or above the whole request XML
                // is written as well.
                if (LOG.GetLevel() < Logger.Level.Debug)
                    LOG.LogInfo($"{this.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) start...");
                else
                    LOG.LogDebug($"{this.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) start:\n{Request}");

                ShipTransactionInfo r = new ShipTransactionInfo();

                if (IncludeParameters.Length == 0)
                {
                    // Only these four root names (exact case) pick a default set. Any other name
                    // leaves IncludeParameters empty, so none of the checks below match and r is
                    // returned with only its constructor defaults.
                    switch (Request.Name.LocalName)
                    {
                        case "RATEREQUEST":
                            r.RequestType = RequestType.Rate;
                            IncludeParameters = new object[] {
                                ServerEnvironment.Production, ShippingEntityType.Service, ShippingEntityType.Shipper, ShippingEntityType.Origin, ShippingEntityType.Consignee
                                };
                            break;
                        case "SHIPREQUEST":
                            r.RequestType = RequestType.Ship;
                            IncludeParameters = new object[] {
                                ServerEnvironment.Production, ShippingEntityType.Service, ShippingEntityType.Shipper, ShippingEntityType.Origin, ShippingEntityType.Consignee,
                                ShippingEntityType.ThirdParty, ShippingEntityType.UltimateDestination
                                };
                            break;
                        case "VOIDREQUEST":
                            r.RequestType = RequestType.Void;
                            IncludeParameters = new object[] {
                                ServerEnvironment.Production, ShippingEntityType.Service, ShippingEntityType.Shipper
                                };
                            break;
                        case "CLOSEREQUEST":
                            r.RequestType = RequestType.Close;
                            IncludeParameters = new object[] {
                                ServerEnvironment.Production, ShippingEntityType.Shipper
                                };
                            break;
                        default:
                            break;
                    }
                }

                // The list holds boxed enums of two types. Contains uses Equals, which matches
                // only on the same enum type and value, so ServerEnvironment.Production is never
                // taken for a ShippingEntityType. Service is loaded first because Shipper and
                // Origin receive r.Service.
                if (IncludeParameters.Contains(ShippingEntityType.Service))
                {
                    r.Service = GetService(Request.ReadXPath("//SERVICE", ""), Request);
                    if (r.Service is null)
                        throw new Exception("Unable to determine service.");
                }

                if (IncludeParameters.Contains(ShippingEntityType.Shipper))
                {
                    r.Shipper = CreateShippingParty(ShippingEntityType.Shipper, Request, r.Service, AllowNullResponse: false);
                    if (r.Shipper is null)
                        throw new Exception("Unable to determine shipper.");
                }

                if (IncludeParameters.Contains(ShippingEntityType.Origin))
                {
                    r.Origin = CreateShippingParty(ShippingEntityType.Origin, Request, r.Service, AllowNullResponse: false);
                    if (r.Origin is null)
                        throw new Exception("Unable to determine origin.");
                }

                if (IncludeParameters.Contains(ShippingEntityType.Consignee))
                {
                    // Consignee uses the overload without a service. The consignee path in
                    // CreateShippingParty never looks up a carrier, so no service is needed.
                    r.Consignee = CreateShippingParty(ShippingEntityType.Consignee, Request, AllowNullResponse: false);
                    if (r.Consignee is null)
                        throw new Exception("Unable to determine consignee.");
                }

                if (IncludeParameters.Contains(ShippingEntityType.ThirdParty))
                {
                    // TERMS defaults to "1" when it is absent. The match ignores case, so "tpb" or
                    // "ThirdParty" both count. When the terms are third party the BILLTO party is
                    // required and a missing one throws; otherwise a missing one is allowed and
                    // leaves r.ThirdParty null.
                    string[] Values = "3;THIRDPARTY;TPB".Split(';');
                    bool isThirdParty = Values.Contains(Request.ReadXPath("//COMMON/TERMS", "1"), StringComparer.OrdinalIgnoreCase);

                    r.ThirdParty = CreateShippingParty(ShippingEntityType.ThirdParty, Request, AllowNullResponse: !isThirdParty);
                }

                if (IncludeParameters.Contains(ShippingEntityType.UltimateDestination))
                {
                    // The ultimate destination is always optional, so r.UltimateDestination may be
                    // null.
                    r.UltimateDestination = CreateShippingParty(ShippingEntityType.UltimateDestination, Request, AllowNullResponse: true);
                }

                // This dereferences r.Shipper, so Shipper must also be requested; every default
                // set includes both. The environment becomes Test when the shipper's TEST value
                // matches YesValues, with its APITEST value (or "N") passed as the fallback.
                if (IncludeParameters.Contains(ServerEnvironment.Production))
                {
                    r.ServerEnvironment = ServerEnvironment.Production;
                    if (YesValues.Contains(r.Shipper.GetElement("TEST", r.Shipper.GetElement("APITEST", "N")), StringComparer.OrdinalIgnoreCase))
                        r.ServerEnvironment = ServerEnvironment.Test;
                }

                LOG.LogInfo($"{this.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) done.");

                return r;
            }

            /// <summary>
            /// Wraps the two IDs in a minimal REQUEST element so CreateShippingParty can find them
            /// through its //SHIPPER and //SERVICE XPath reads. A shipper with no configured data
            /// yields null instead of an exception.
            /// </summary>
            public LgxCommon.ShippingParty CreateShipper(string ServiceID, string ShipperID)
            {
                XElement Request = new XElement("REQUEST",
                    new XElement("SHIPPER", ShipperID), new XElement("SERVICE", ServiceID));

                return CreateShippingParty(ShippingEntityType.Shipper, Request, AllowNullResponse: true);
            }

            /// <summary>
            /// Passes a null service. For Shipper or Origin parties the service is then resolved
            /// from the request's SERVICE element inside the main overload.
            /// </summary>
            public LgxCommon.ShippingParty CreateShippingParty(ShippingEntityType PartyType, XElement XRequest, bool AllowNullResponse = false)
            {
                return CreateShippingParty(PartyType, XRequest, null, AllowNullResponse);
            }

            /// <summary>
            /// Creates a shipping party by bits and pieces
            /// </summary>
            /// <param name="PartyType">What kind of thing is this?</param>
            /// <param name="XRequest">Where will we be getting data?</param>
            /// <param name="Service">What is the default carrier for this transaction?</param>
            /// <param name="AllowNullResponse">Should we allow a null response for the party?</param>
            /// <returns></returns>
            public LgxCommon.ShippingParty CreateShippingParty(ShippingEntityType PartyType, XElement XRequest, ShippingService Service, bool AllowNullResponse = false)
            {
                // Below the Debug log level only a short line is written. At higher levels the full
                // request and service XML are dumped.
                if (LOG.GetLevel() < Logger.Level.Debug)
                    LOG.LogInfo($"{this.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) start...");
                else
                    LOG.LogDebug($"{this.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) start:\n{XRequest}\n{(Service is null ? "<NULL>" : Service.Xml.ToString())}");

                // The flat layout is chosen when COMMON carries a prefixed *_COUNTRY field for
                // Consignee, Origin or UltimateDestination. Shipper and ThirdParty always use the
                // nested or config path.
                bool bIsProship = false;

                if ((PartyType == ShippingEntityType.Consignee && !(XRequest.XPathSelectElement("//COMMON/CONSIGNEE_COUNTRY") is null)) ||
                    (PartyType == ShippingEntityType.Origin && !(XRequest.XPathSelectElement("//COMMON/ORIGIN_COUNTRY") is null)) ||
                    (PartyType == ShippingEntityType.UltimateDestination && !(XRequest.XPathSelectElement("//COMMON/ULTIMATE_DESTINATION_COUNTRY") is null)))
                {
                    bIsProship = true;
                }

                // r starts as an empty party of the given type. In the flat layout, the name of
                // its Xml element supplies the field prefix further down.
                LgxCommon.ShippingParty r = new LgxCommon.ShippingParty(PartyType);

                if (!bIsProship)
                {
                    XElement XParty = null;

                    // Each party type maps to one nested element under COMMON. A type with no
                    // mapping keeps XParty null, so r becomes null.
                    if (PartyType == ShippingEntityType.Consignee)
                        XParty = XRequest.XPathSelectElement("//COMMON/SHIPTO");
                    else if (PartyType == ShippingEntityType.ThirdParty)
                        XParty = XRequest.XPathSelectElement("//COMMON/BILLTO");
                    else if (PartyType == ShippingEntityType.UltimateDestination)
                        XParty = XRequest.XPathSelectElement("//COMMON/UDEST");
                    else if (PartyType == ShippingEntityType.Origin || PartyType == ShippingEntityType.Shipper)
                    {
                        XParty = null;
                        // Origin first tries SHIPFROM. If that is missing, it falls through to the
                        // same config lookup used for Shipper.
                        if (PartyType == ShippingEntityType.Origin)
                            XParty = XRequest.XPathSelectElement("//COMMON/SHIPFROM");
                        if (XParty is null)
                        {
                            try
                            {
                                // With no SHIPPER element the ID is "", which matches only a
                                // configured shipper whose ID element is empty.
                                string tmpShipper = XRequest.ReadXPath("//SHIPPER", "");

                                XParty = new XElement("SHIPPER");

                                if (Service is null)
                                    Service = GetService(XRequest.ReadXPath("//SERVICE", ""), XRequest);

                                // Throwing here lands in the catch below. The carrier message is
                                // logged, and the caller sees null or the later "Unable to load"
                                // exception.
                                if (Service is null)
                                    throw new Exception($"Unable to determine carrier for {XRequest.ReadXPath("//SERVICE", "")}");

                                try
                                {
                                    // The carrier ID is used as an element name in the Config
                                    // XPath. First throws when no shipper has a matching ID child
                                    // (exact, case-sensitive match), and that is caught and only
                                    // logged.
                                    XParty.Add(Config.XPathSelectElements($"//{Service.CarrierID}/SHIPPERS/SHIPPER")
                                        .First(s => s.Elements("ID").Any(id => id.Value == tmpShipper)).Elements());
                                }
                                catch
                                {
                                    LOG.LogDebug($"No elements for {Service.CarrierID}-{tmpShipper}.");
                                }

                                try
                                {
                                    // The carrier's shared COMMON children are appended after the
                                    // shipper-specific ones. When COMMON is absent,
                                    // XPathSelectElement returns null and calling Elements on it
                                    // throws, which is caught here.
                                    XParty.Add(Config.XPathSelectElement($"//{Service.CarrierID}/SHIPPERS/COMMON").Elements());
                                }
                                catch
                                {
                                    LOG.LogDebug($"No shared elements for {Service.CarrierID}.");
                                }

                                // Having neither shipper-specific nor shared elements counts as
                                // not found.
                                if (!XParty.HasElements)
                                    XParty = null;

                                LOG.LogDebug($"Shipper[{Service.CarrierID}-{tmpShipper}]: {XParty}");
                            }
                            catch (Exception ex)
                            {
                                // Any failure in the config lookup is folded into a null party, so
                                // the caller never sees the original exception type.
                                XParty = null;
                                LOG.LogError(ex.Message);
                                LOG.LogDebug($"{ex}");
                            }
                        }
                    }

                    if (XParty is null)
                        r = null;
                    else
                    {
                        LOG.LogDebug($"Load entity from {XParty.Name.LocalName}...");
                        // Add everything in XParty (children)
                        r.Xml.Add(XParty.Elements());

                        // extract useful data for routing, account identification, etc...
                        r.ID = r.Xml.GetElementValueOrDefault("ID", null);
                        r.Account = r.Xml.GetElementValueOrDefault("ACCOUNT", null);

                        // shared data - normalized
                        r.Company = r.Xml.GetElementValueOrDefault("COMPANY", "");
                        r.Contact = r.Xml.GetElementValueOrDefault("CONTACT", "");

                        List<string> tmpAddressParts = new List<string>();
                        // Only non-empty lines from ADDRESS1 to ADDRESS4 are kept, in order. For
                        // example, "1 Main", "", "Suite 5" gives a two-item Address array.
                        if (XParty.GetElementValueOrDefault("ADDRESS1", "").Length > 0)
                            tmpAddressParts.Add(r.Xml.GetElementValueOrDefault("ADDRESS1", ""));
                        if (XParty.GetElementValueOrDefault("ADDRESS2", "").Length > 0)
                            tmpAddressParts.Add(r.Xml.GetElementValueOrDefault("ADDRESS2", ""));
                        if (XParty.GetElementValueOrDefault("ADDRESS3", "").Length > 0)
                            tmpAddressParts.Add(r.Xml.GetElementValueOrDefault("ADDRESS3", ""));
                        if (XParty.GetElementValueOrDefault("ADDRESS4", "").Length > 0)
                            tmpAddressParts.Add(r.Xml.GetElementValueOrDefault("ADDRESS4", ""));
                        r.Address = tmpAddressParts.ToArray();

                        r.City = r.Xml.GetElementValueOrDefault("CITY", "");
                        r.State = r.Xml.GetElementValueOrDefault("STATE", "");
                        // ZIP wins over POSTALCODE. POSTALCODE is read from XParty only when ZIP
                        // is missing.
                        r.Zip = r.Xml.GetElementValueOrDefault("ZIP", XParty.GetElementValueOrDefault("POSTALCODE", ""));
                        r.Country = r.Xml.GetElementValueOrDefault("COUNTRY", "");

                        // Values longer than two characters are treated as names and resolved
                        // through GetCountryISO with the Countries table. The result also replaces
                        // COUNTRY in Xml, so the later US/CA check sees the resolved value.
                        if (r.Country.Length > 2)
                        {
                            r.Country = LGX.LgxCommon.GetCountryISO(Countries, r.Country);
                            r.Xml.SetOrAddElementValue("COUNTRY", r.Country);
                        }

                        // Edge case: If we do not have city and state, but we have a "CITY_STATE", extract
                        if (r.City.Length == 0 && r.State.Length == 0)
                            r.City = r.Xml.GetElementValueOrDefault("CITY_STATE", "");

                        // Edge case: If we have US with no state, split it
                        if ("US;CA".Split(';').Contains(r.Country) && r.State.Length == 0 && r.City.Length > 3)
                        {
                            // State is taken from the split before City is overwritten; swapping
                            // these two lines would split the already shortened city. TryGet
                            // returns "" when the split has fewer parts. The match on "US" or "CA"
                            // is exact and case-sensitive.
                            r.State = Misc.SplitCityState(r.City).TryGet<string>(1, "");
                            r.City = Misc.SplitCityState(r.City).TryGet<string>(0, "");
                        }

                        // Normalize the attempted "city only" - toss it back in as City
                        r.Xml.SetOrAddElementValue("CITY", r.City);
                        // STATE is written back even when it is empty, so downstream readers
                        // always find the element.
                        r.Xml.SetOrAddElementValue("STATE", r.State);

                        r.Phone = r.Xml.GetElementValueOrDefault("PHONE", "");
                        // A missing RESIDENTIAL defaults to "NO". The compare against YesValues
                        // ignores case using the current culture.
                        r.Residential = YesValues.Contains(r.Xml.GetElementValueOrDefault("RESIDENTIAL", "NO"), StringComparer.CurrentCultureIgnoreCase);

                    }
                }
                else
                {
                    LOG.LogDebug($"Load entity [Proship mode]...");
                    string tmpProshipPrefix = "";

                    // Only Consignee, Origin and UltimateDestination reach this branch, so the
                    // prefix is never empty here. For Consignee and Origin the Xml element name
                    // must match the COMMON field prefix, for example CONSIGNEE_COMPANY.
                    if (PartyType == ShippingEntityType.Consignee || PartyType == ShippingEntityType.Origin)
                        tmpProshipPrefix = $"{r.Xml.Name.LocalName}_";
                    else if (PartyType == ShippingEntityType.UltimateDestination)
                        tmpProshipPrefix = "ULTIMATE_DESTINATION_";

                    if (tmpProshipPrefix.Length > 0)
                    {
                        LOG.LogDebug($"Load entity from {tmpProshipPrefix}...");
                        string tmpFieldName = "COMPANY";
                        // Every field is read with a default of "". The element is added even when
                        // empty, except for addresses and RESIDENTIAL.
                        r.Company = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}{tmpFieldName}", "");
                        r.Xml.Add(new XElement(tmpFieldName, r.Company));

                        tmpFieldName = "CONTACT";
                        r.Contact = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}{tmpFieldName}", "");
                        r.Xml.Add(new XElement(tmpFieldName, r.Contact));

                        List<string> tmpAddressParts = new List<string>();
                        // tmpFieldName is reused here to hold values rather than names. Only three
                        // address lines are read in this layout.
                        tmpFieldName = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}ADDRESS1", "");
                        if (tmpFieldName.Length > 0)
                            tmpAddressParts.Add(tmpFieldName);
                        tmpFieldName = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}ADDRESS2", "");
                        if (tmpFieldName.Length > 0)
                            tmpAddressParts.Add(tmpFieldName);
                        tmpFieldName = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}ADDRESS3", "");
                        if (tmpFieldName.Length > 0)
                            tmpAddressParts.Add(tmpFieldName);
                        r.Address = tmpAddressParts.ToArray();
                        // Address lines are stored as repeated ADDRESS elements, unlike the nested
                        // path, which keeps the source's ADDRESS1 to ADDRESS4 names.
                        foreach (string tmpPart in r.Address)
                            r.Xml.Add(new XElement("ADDRESS", tmpPart));

                        tmpFieldName = "CITY";
                        r.City = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}{tmpFieldName}", "");
                        r.Xml.Add(new XElement(tmpFieldName, r.City));

                        tmpFieldName = "STATE";
                        r.State = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}{tmpFieldName}", "");
                        r.Xml.Add(new XElement(tmpFieldName, r.State));

                        tmpFieldName = "POSTALCODE";
                        // Read from the POSTALCODE field but stored under ZIP, matching the name
                        // the nested path uses.
                        r.Zip = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}{tmpFieldName}", "");
                        r.Xml.Add(new XElement("ZIP", r.Zip));

                        tmpFieldName = "COUNTRY";
                        // Unlike the nested path, there is no ISO country lookup and no city/state
                        // split in this layout.
                        r.Country = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}{tmpFieldName}", "");
                        r.Xml.Add(new XElement(tmpFieldName, r.Country));

                        tmpFieldName = "PHONE";
                        r.Phone = XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}{tmpFieldName}", "");
                        r.Xml.Add(new XElement(tmpFieldName, r.Phone));

                        tmpFieldName = "RESIDENTIAL";
                        r.Residential = YesValues.Contains(XRequest.ReadXPath($"//COMMON/{tmpProshipPrefix}{tmpFieldName}", "NO"), StringComparer.CurrentCultureIgnoreCase);
                        // RESIDENTIAL is added as "Y" only when true. A non-residential party has
                        // no such element.
                        if (r.Residential)
                            r.Xml.Add(new XElement(tmpFieldName, "Y"));
                    }
                }

                if (LOG.GetLevel() < Logger.Level.Debug)
                    LOG.LogInfo($"{this.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) done.");
                else
                    LOG.LogDebug($"{this.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) done:\n{(r is null ? "{null}" : r.Xml.ToString())}");

                // A null party can come only from the nested or config path. It is returned only
                // when the caller allowed it.
                if (r is null && !AllowNullResponse)
                    throw new Exception($"Unable to load {PartyType}");

                return r;
            }

            /// <summary>
            /// Builds a new party element named after the upper-cased enum name. Its children are
            /// COMPANY, CONTACT, PHONE, one or more ADDRESS, CITY, STATE, ZIP, COUNTRY and an
            /// optional RESIDENTIAL, read from either prefixed COMMON fields or a nested source
            /// element. tmpElements is a scratch array: slot 0 holds the prefix or messages, slots
            /// 1 to 3 hold address, then city/state/country values, and slot 5 holds the zip.
            /// </summary>
            public XElement GetShippingPartyDetails(ShippingParty PartyType, XElement Shipment, XElement Shipper)
            {
                LOG.LogInfo($"LGX.GetShippingPartyDetails({PartyType}, <Shipment>, <Shippers>) start.");
                LOG.LogDebug($"Shipment:\n{Shipment}", false);
                LOG.LogDebug($"Shipper:\n{Shipper}", false);

                string PartyEnumString = Enum.GetName(typeof(ShippingParty), PartyType);

                bool tmpUseProship = false;
                // Unlike CreateShippingParty, this method detects the flat layout by a
                // *_POSTALCODE field, and only in the shipment's direct COMMON child.
                if ((PartyType == ShippingParty.Consignee && !(Shipment.XPathSelectElement("./COMMON/CONSIGNEE_POSTALCODE") is null)) ||
                    (PartyType == ShippingParty.Origin && !(Shipment.XPathSelectElement("./COMMON/ORIGIN_POSTALCODE") is null)))
                {
                    tmpUseProship = true;
                }

                XElement Party = new XElement(Enum.GetName(typeof(ShippingParty), PartyType).ToUpper());

                // Source XML for common data
                XElement XSource = null;

                // Maps each output field name to the source element name it is read from, with the
                // prefix included in the flat layout.
                Dictionary<string, string> tmpMapping = new Dictionary<string, string>();
                string[] tmpElements = new string[10];
                if (tmpUseProship)
                {
                    LOG.LogDebug("Get elements from Proship XML.");

                    tmpElements[0] = "";
                    // Determine source
                    if (PartyType == ShippingParty.Consignee)
                        tmpElements[0] = "CONSIGNEE_";
                    else if (PartyType == ShippingParty.Origin)
                        tmpElements[0] = "ORIGIN_";

                    // Only Consignee and Origin enable the flat layout, so the prefix is always
                    // set within this block.
                    if (tmpElements[0].Length > 0)
                    {
                        XSource = Shipment.Element("COMMON");

                        tmpMapping.Add("COMPANY", $"{tmpElements[0]}COMPANY");
                        tmpMapping.Add("CONTACT", $"{tmpElements[0]}CONTACT");
                        tmpMapping.Add("PHONE", $"{tmpElements[0]}PHONE");
                        tmpMapping.Add("ADDRESS1", $"{tmpElements[0]}ADDRESS1");
                        tmpMapping.Add("ADDRESS2", $"{tmpElements[0]}ADDRESS2");
                        tmpMapping.Add("ADDRESS3", $"{tmpElements[0]}ADDRESS3");
                        tmpMapping.Add("CITY", $"{tmpElements[0]}CITY");
                        tmpMapping.Add("STATE", $"{tmpElements[0]}STATE");
                        tmpMapping.Add("COUNTRY", $"{tmpElements[0]}COUNTRY");
                        tmpMapping.Add("ZIP", $"{tmpElements[0]}POSTALCODE");
                        tmpMapping.Add("RESIDENTIAL", $"{tmpElements[0]}RESIDENTIAL");
                    }
                }
                else
                {
                    LOG.LogDebug("Get elements from generic XML.");

                    // Determine source
                    if (PartyType == ShippingParty.Consignee)
                    {
                        // First throws when the shipment has no COMMON descendant. That call sits
                        // outside the try below, so the exception reaches the caller.
                        XSource = Shipment.Descendants("COMMON").First().Element("SHIPTO");
                    }
                    else if (PartyType == ShippingParty.Origin)
                    {
                        try
                        {
                            // A missing COMMON or SHIPFROM throws, either here or on XSource.Name
                            // in the log line. Either way control moves to the catch, which uses
                            // the supplied shipper element instead.
                            XSource = Shipment.Element("COMMON").Element("SHIPFROM");
                            LOG.LogDebug($"SHIPFROM loaded from Shipment XML {XSource.Name}.");
                        }
                        catch
                        {
                            // The SHIPPER value is read only for the log message. If the shipment
                            // has no SHIPPER element, this line throws out of the catch.
                            tmpElements[0] = Shipment.XPathSelectElement("//SHIPPER").Value;
                            LOG.LogDebug($"Load SHIPFROM from SHIPPER {tmpElements[0]}.");
                            XSource = Shipper;
                        }
                    }
                    else if (PartyType == ShippingParty.Shipper) XSource = Shipper;

                    // Map the source-specific XML entry
                    tmpMapping.Add("COMPANY", "COMPANY");
                    tmpMapping.Add("CONTACT", "CONTACT");
                    tmpMapping.Add("PHONE", "PHONE");
                    tmpMapping.Add("ADDRESS1", "ADDRESS1");
                    tmpMapping.Add("ADDRESS2", "ADDRESS2");
                    tmpMapping.Add("ADDRESS3", "ADDRESS3");
                    tmpMapping.Add("CITY", "CITY");
                    tmpMapping.Add("STATE", "STATE");
                    tmpMapping.Add("COUNTRY", "COUNTRY");
                    tmpMapping.Add("ZIP", "ZIP");
                    tmpMapping.Add("RESIDENTIAL", "RESIDENTIAL");
                }

                // ThirdParty, UltimateDestination and any other type have no source, and neither
                // does a consignee without SHIPTO. All of these end here with an exception.
                if (XSource is null)
                {
                    tmpElements[0] = $"Unhandled Party type {PartyEnumString}";
                    LOG.LogError(tmpElements[0]);
                    throw new Exception(tmpElements[0]);
                }

                // Any exception in this block is logged but not rethrown. Party is then returned
                // holding only the elements added before the failure.
                try
                {
                    LOG.LogDebug($"Party source name: {XSource.Name}");
                    LOG.LogDebug($"Party source zip field: {tmpMapping["ZIP"]}");

                    // base DAT attributes
                    Party.Add(new XElement("COMPANY", XSource.TryGetElementValue(tmpMapping["COMPANY"], "")));
                    Party.Add(new XElement("CONTACT", XSource.TryGetElementValue(tmpMapping["CONTACT"], "")));
                    Party.Add(new XElement("PHONE", XSource.TryGetElementValue(tmpMapping["PHONE"], "")));
                    tmpElements[1] = XSource.TryGetElementValue(tmpMapping["ADDRESS1"], "");
                    tmpElements[2] = XSource.TryGetElementValue(tmpMapping["ADDRESS2"], "");
                    tmpElements[3] = XSource.TryGetElementValue(tmpMapping["ADDRESS3"], "");
                    // ADDRESS1 is written when it has text, or when all three lines are empty, so
                    // Party always gets at least one ADDRESS. For example, "", "Bldg 4", "" gives
                    // a single ADDRESS "Bldg 4".
                    if (tmpElements[1].Length > 0 || (tmpElements[2].Length == 0 && tmpElements[3].Length == 0))
                        Party.Add(new XElement("ADDRESS", tmpElements[1]));
                    if (tmpElements[2].Length > 0)
                        Party.Add(new XElement("ADDRESS", tmpElements[2]));
                    if (tmpElements[3].Length > 0)
                        Party.Add(new XElement("ADDRESS", tmpElements[3]));

                    tmpElements[1] = XSource.TryGetElementValue(tmpMapping["CITY"], "");
                    tmpElements[2] = XSource.TryGetElementValue(tmpMapping["STATE"], "");
                    tmpElements[3] = ""; // Place holder: country
                    tmpElements[4] = ""; // Place holder: full city/state
                    // Edge case: If we do not have city and state, but we have a "CITY_STATE", extract
                    if (tmpElements[1].Length == 0 && tmpElements[2].Length == 0)
                        tmpElements[1] = XSource.TryGetElementValue("CITY_STATE", "");

                    tmpElements[3] = XSource.TryGetElementValue(tmpMapping["COUNTRY"], "");
                    if (tmpElements[3].Length > 2)
                        tmpElements[3] = LgxCommon.GetCountryISO(Countries, tmpElements[3]);

                    // Edge case: If we have US with no state, split it
                    if ("US;CA".Split(';').Contains(tmpElements[3]) && tmpElements[1].Length > 3 && tmpElements[2].Length == 0)
                    {
                        tmpElements[2] = Misc.SplitCityState(tmpElements[1])[1];
                        tmpElements[1] = Misc.SplitCityState(tmpElements[1])[0];
                    }
                    Party.Add(new XElement("CITY", tmpElements[1]));
                    Party.Add(new XElement("STATE", tmpElements[2]));

                    tmpElements[5] = XSource.TryGetElementValue(tmpMapping["ZIP"], "");
                    Party.Add(new XElement("ZIP", tmpElements[5]));
                    Party.Add(new XElement("COUNTRY", tmpElements[3]));

                    tmpElements[1] = XSource.TryGetElementValue(tmpMapping["RESIDENTIAL"], "NO");
                    // Any value starting with Y or T, in any case, such as "yes", "True" or "t",
                    // counts as residential. The "NO" default does not.
                    if (tmpElements[1].ToUpper().StartsWith("Y") || tmpElements[1].ToUpper().StartsWith("T"))
                        Party.Add(new XElement("RESIDENTIAL", "Y"));
                }
                catch (Exception ex)
                {
                    LOG.LogError($"{ex}");
                }

                LOG.LogDebug("Party:\n" + Party.ToString());
                LOG.LogInfo("LGX.CreateShippingParty() end.");
                return Party;
            }
        }

        // LgxInterface End
    }
}
