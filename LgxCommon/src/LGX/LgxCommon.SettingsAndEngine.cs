/*
 * Holds carrier configuration and shipping data in dictionary wrappers whose keys are matched with
 * the TalvaTo.Misc.CaseInsensitive2 comparer. CarrierEngine.LoadShippers reads SHARED and SHIPPER:
 * sections of an ini file into a Shippers collection. The shared section is stored under the key
 * COMMON. Shippers.GetSettingsAsXml then writes the COMMON values and then one shipper's values
 * onto a single SHIPPER element and returns its children. CarrierEngine also resolves charge
 * types, packaging and translation sets from its Translations through ordered fallback chains.
 * Carriers.Services merges every engine's services into one collection.
 */
using TalvaTo;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LGX
{
    public partial class LgxCommon
    {
        public partial class Settings : IDictionary<string, LgxCommon.SettingsSet>
        {
            #region Implementation...
            /// <summary>
            /// Each member here forwards to the _SettingsSet dictionary through its interface, so
            /// lookup, removal and enumeration follow that dictionary's key comparer.
            /// </summary>
            public bool Contains(KeyValuePair<string, SettingsSet> item) { return ((ICollection<KeyValuePair<string, SettingsSet>>)_SettingsSet).Contains(item); }
            public bool ContainsKey(string key) { return ((IDictionary<string, SettingsSet>)_SettingsSet).ContainsKey(key); }
            public void CopyTo(KeyValuePair<string, SettingsSet>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, SettingsSet>>)_SettingsSet).CopyTo(array, arrayIndex); }
            public IEnumerator<KeyValuePair<string, SettingsSet>> GetEnumerator() { return ((IEnumerable<KeyValuePair<string, SettingsSet>>)_SettingsSet).GetEnumerator(); }
            public bool Remove(string key) { return ((IDictionary<string, SettingsSet>)_SettingsSet).Remove(key); }
            public bool Remove(KeyValuePair<string, SettingsSet> item) { return ((ICollection<KeyValuePair<string, SettingsSet>>)_SettingsSet).Remove(item); }
            public bool TryGetValue(string key, out SettingsSet value) { return ((IDictionary<string, SettingsSet>)_SettingsSet).TryGetValue(key, out value); }
            IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable)_SettingsSet).GetEnumerator(); }
            #endregion
        }
        /// <summary>
        /// Maps setting names to untyped values, which can be plain strings or JSON tokens such as
        /// JArray. GetString and GetList turn those values into strings.
        /// </summary>
        public class SettingsSet : IDictionary<string, object>
        {
            #region Properties / Methods
            /// <summary>
            /// Gives Default when the key is absent, otherwise the stored value's ToString. For
            /// example, a missing "timeout" with Default "30" returns "30".
            /// </summary>
            public string GetString(string Key, string Default = null)
            {
                string r = Default;
                if(this.ContainsKey(Key)) r = this[Key].ToString();
                return r;
            }
            /// <summary>
            /// The key must exist, because the indexer throws KeyNotFoundException on a missing
            /// key. A JArray yields one string per element, so ["A","B"] gives two entries. Any
            /// other non-null value gives a one-item list, and a null value returns null instead of
            /// an empty list.
            /// </summary>
            public List<string> GetList(string Key)
            {
                List<string> r = new List<string>();
                if(this[Key] is JArray)
                {
                    foreach(JToken x in (JArray)this[Key]) r.Add(x.ToString());
                }
                else if(this[Key] != null) r.Add(this[Key].ToString()); else r = null;
                return r;
            }
            #endregion

            #region IDictionary Implementation
            /// <summary>
            /// Backing store for every member of this class; the Add overloads below change the
            /// usual duplicate-key behaviour of Dictionary.Add.
            /// </summary>
            private Dictionary<string, object> _SettingsSet = new Dictionary<string, object>(TalvaTo.Misc.CaseInsensitive2);
            public object this[string key]
            {
                get => ((IDictionary<string, object>)_SettingsSet)[key];
                set => ((IDictionary<string, object>)_SettingsSet)[key] = value;
            }
            public ICollection<string> Keys => ((IDictionary<string, object>)_SettingsSet).Keys;

            public ICollection<object> Values => ((IDictionary<string, object>)_SettingsSet).Values;

            public int Count => ((ICollection<KeyValuePair<string, object>>)_SettingsSet).Count;

            public bool IsReadOnly => ((ICollection<KeyValuePair<string, object>>)_SettingsSet).IsReadOnly;

            /// <summary>
            /// Inserts when the key is absent. On an existing key it overwrites only if
            /// updateifexists is true, and otherwise leaves the old value in place without
            /// throwing.
            /// </summary>
            public void Add(string key, object value, bool updateifexists) { if (!((IDictionary<string, object>)_SettingsSet).ContainsKey(key)) ((IDictionary<string, object>)_SettingsSet).Add(key, value); else if (updateifexists) ((IDictionary<string, object>)_SettingsSet)[key] = value; }
            /// <summary>
            /// Unlike Dictionary.Add, a duplicate key does not throw: the first value stored is
            /// kept and the new one is dropped.
            /// </summary>
            public void Add(string key, object value) { if (!((IDictionary<string, object>)_SettingsSet).ContainsKey(key)) ((IDictionary<string, object>)_SettingsSet).Add(key, value); }
            /// <summary>
            /// This overload goes straight to the dictionary, so a duplicate key throws
            /// ArgumentException here, unlike the two Add overloads above.
            /// </summary>
            public void Add(KeyValuePair<string, object> item) { ((ICollection<KeyValuePair<string, object>>)_SettingsSet).Add(item); }
            public void Clear() { ((ICollection<KeyValuePair<string, object>>)_SettingsSet).Clear(); }
            public bool Contains(KeyValuePair<string, object> item) { return ((ICollection<KeyValuePair<string, object>>)_SettingsSet).Contains(item); }
            public bool ContainsKey(string key) { return ((IDictionary<string, object>)_SettingsSet).ContainsKey(key); }
            public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, object>>)_SettingsSet).CopyTo(array, arrayIndex); }
            public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return ((IEnumerable<KeyValuePair<string, object>>)_SettingsSet).GetEnumerator(); }
            public bool Remove(string key) { return ((IDictionary<string, object>)_SettingsSet).Remove(key); }
            public bool Remove(KeyValuePair<string, object> item) { return ((ICollection<KeyValuePair<string, object>>)_SettingsSet).Remove(item); }
            public bool TryGetValue(string key, out object value) { return ((IDictionary<string, object>)_SettingsSet).TryGetValue(key, out value); }
            IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable)_SettingsSet).GetEnumerator(); }
            #endregion
        }
        /// <summary>
        /// JSON shape of an API configuration block. Every property has NullValueHandling.Ignore,
        /// so null members are left out when serializing.
        /// </summary>
        public class ApiSettingsSet
        {
            /// <summary>
            /// StringEnumConverter reads and writes the environment as its enum member name rather
            /// than a number.
            /// </summary>
            [JsonProperty("environment", NullValueHandling = NullValueHandling.Ignore)]
            [JsonConverter(typeof(StringEnumConverter))]
            public ServerEnvironment? Environment { get; set; }
            [JsonProperty("uri-host", NullValueHandling = NullValueHandling.Ignore)]
            public string BaseURI { get; set; }
            /// <summary>
            /// The bracketed text is part of the literal JSON property name, not an indexer.
            /// </summary>
            [JsonProperty("uri-resource[rate]", NullValueHandling = NullValueHandling.Ignore)]
            public string RateResource { get; set; }
            [JsonProperty("uri-resource[ship]", NullValueHandling = NullValueHandling.Ignore)]
            public string ShipResource { get; set; }
            [JsonProperty("settings", NullValueHandling = NullValueHandling.Ignore)]
            public Settings Settings { get; set; }
            [JsonProperty("lists", NullValueHandling = NullValueHandling.Ignore)]
            public Dictionary<string, string[]> Lists { get; set; }
        }
        /// <summary>
        /// String-only counterpart of SettingsSet. Here Add passes straight through, so adding a
        /// duplicate key throws instead of being ignored.
        /// </summary>
        public class xSettings : IDictionary<string, string>
        {
            #region Implementation...
            private Dictionary<string, string> _settings;
            public xSettings() { _settings = new Dictionary<string, string>(TalvaTo.Misc.CaseInsensitive2); }
            public string this[string key] { get => ((IDictionary<string, string>)_settings)[key]; set => ((IDictionary<string, string>)_settings)[key] = value; }
            public ICollection<string> Keys => ((IDictionary<string, string>)_settings).Keys;
            public ICollection<string> Values => ((IDictionary<string, string>)_settings).Values;
            public int Count => ((ICollection<KeyValuePair<string, string>>)_settings).Count;
            public bool IsReadOnly => ((ICollection<KeyValuePair<string, string>>)_settings).IsReadOnly;
            public void Add(string key, string value) { ((IDictionary<string, string>)_settings).Add(key, value); }
            public void Add(KeyValuePair<string, string> item) { ((ICollection<KeyValuePair<string, string>>)_settings).Add(item); }
            public void Clear() { ((ICollection<KeyValuePair<string, string>>)_settings).Clear(); }
            public bool Contains(KeyValuePair<string, string> item) { return ((ICollection<KeyValuePair<string, string>>)_settings).Contains(item); }
            public bool ContainsKey(string key) { return ((IDictionary<string, string>)_settings).ContainsKey(key); }
            public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, string>>)_settings).CopyTo(array, arrayIndex); }
            public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ((IEnumerable<KeyValuePair<string, string>>)_settings).GetEnumerator(); }
            public bool Remove(string key) { return ((IDictionary<string, string>)_settings).Remove(key); }
            public bool Remove(KeyValuePair<string, string> item) { return ((ICollection<KeyValuePair<string, string>>)_settings).Remove(item); }
            public bool TryGetValue(string key, out string value) { return ((IDictionary<string, string>)_settings).TryGetValue(key, out value); }
            IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable)_settings).GetEnumerator(); }
            #endregion
        }
        /// <summary>
        /// Describes a shipping party. Only ID, GetElement and SetElement read or write the Xml
        /// element; the other properties are plain fields that are never written into Xml.
        /// </summary>
        public class ShippingParty
        {
            #region Properties / Methods
            /// <summary>
            /// Created once in the constructor; its element name comes from the party type.
            /// </summary>
            public XElement Xml { get; }
            /// <summary>
            /// Reads the child element "ID", giving "" when it is absent, and writes through to
            /// that element.
            /// </summary>
            public string ID { get { return XmlLinq.GetElementValueOrDefault(Xml, "ID", ""); } set { XmlLinq.SetOrAddElementValue(Xml, "ID", value); } }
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
            public string GetElement(string ElementName, string DefaultValue = "") { return XmlLinq.GetElementValueOrDefault(Xml, ElementName, DefaultValue); }
            public void SetElement(string ElementName, string Value = "") { XmlLinq.SetOrAddElementValue(Xml, ElementName, Value); }
            /// <summary>
            /// Builds printable address lines in this order: company, contact, phone, each Address
            /// line, then one line joining city, state, zip and country with spaces. Empty parts
            /// are skipped, so City "Austin", State "TX", Zip "78701", Country "US" with
            /// IncludeCountry false gives "Austin TX 78701".
            /// </summary>
            public string[] FullAddress(bool IncludeContact = true, bool IncludePhone = true, bool IncludeCountry = true)
            {
                List<string> r = new List<string>();
                if (!StringTools.NullOrEmpty(Company)) r.Add(Company);
                // The non-short-circuit & is harmless here because both operands are plain
                // booleans with no side effects.
                if (!StringTools.NullOrEmpty(Contact) & IncludeContact) r.Add(Contact);
                if (!StringTools.NullOrEmpty(Phone) & IncludePhone) r.Add(Phone);
                // Address lines are copied as they are, so an empty line in the array still
                // produces an empty output line.
                if (Address != null) foreach (string line in Address) r.Add(line);
                var lastLineParts = new List<string>();
                if (!StringTools.NullOrEmpty(City)) lastLineParts.Add(City);
                if (!StringTools.NullOrEmpty(State)) lastLineParts.Add(State);
                if (!StringTools.NullOrEmpty(Zip)) lastLineParts.Add(Zip);
                if (!StringTools.NullOrEmpty(Country) & IncludeCountry) lastLineParts.Add(Country);
                // When city, state, zip and the included country are all empty, no trailing line
                // is added at all.
                if (lastLineParts.Count > 0) r.Add(string.Join(" ", lastLineParts));
                return r.ToArray();
            }
            #endregion

            #region Constructors / Static Methods
            /// <summary>
            /// The root element is the upper-cased enum name, so ShippingEntityType.Shipper gives
            /// an element named SHIPPER.
            /// </summary>
            public ShippingParty(ShippingEntityType PartyType = ShippingEntityType.Unspecified)
            {
                Xml = new XElement(PartyType.ToString().ToUpper());
            }
            /// <summary>
            /// Only an element named SHIPPER maps to the Shipper type; any other name gives an
            /// Unspecified party.
            /// </summary>
            public static LgxCommon.ShippingParty FromXElement(XElement XElement)
            {
                var PartyType = ShippingEntityType.Unspecified;
                switch (XElement.Name.LocalName) { case "SHIPPER": PartyType = ShippingEntityType.Shipper; break; }
                var rv = new ShippingParty(PartyType);
                // Child elements that already have a parent are cloned by LINQ to XML, so the
                // source element is left unchanged. ID and GetElement then read from this copy.
                rv.Xml.Add(XElement.Elements());
                // Only Account and Company are taken from the XML; Contact, Phone, address parts
                // and Residential stay at their defaults.
                rv.Account = XmlLinq.TryGetElementValue(XElement, "ACCOUNT", null);
                rv.Company = XmlLinq.TryGetElementValue(XElement, "COMPANY", null);
                return rv;
            }
            #endregion
        }
        /// <summary>
        /// Shipper settings keyed by shipper ID. The reserved key COMMON holds values shared by all
        /// shippers.
        /// </summary>
        public class Shippers : IDictionary<string, Shipper>
        {
            #region Properties / Methods
            /// <summary>
            /// Starts with an ID element, then writes COMMON entries and then the requested
            /// shipper's entries. Both go through SetOrAddElementValue using the same upper-cased
            /// names, so a shipper key that repeats a COMMON key targets the same element. An
            /// unknown ShipperID still returns ID plus the COMMON values.
            /// </summary>
            public List<XElement> GetSettingsAsXml(string ShipperID)
            {
                var XShipper = new XElement("SHIPPER");
                XShipper.Add(new XElement("ID", ShipperID));
                if (this.ContainsKey("COMMON"))
                {
                    foreach(var mapping in this["COMMON"])
                    {
                        // Keys become element names, so each key must be a valid XML name. A key
                        // containing a space, for example, makes XElement throw.
                        XmlLinq.SetOrAddElementValue(XShipper, mapping.Key.ToUpper(), mapping.Value);
                    }
                }
                if(this.ContainsKey(ShipperID))
                {
                    foreach (var mapping in this[ShipperID])
                    {
                        XmlLinq.SetOrAddElementValue(XShipper, mapping.Key.ToUpper(), mapping.Value);
                    }
                }
                // Returns the children rather than the SHIPPER wrapper, with the ID element first.
                return XShipper.Elements().ToList();
            }
            #endregion

            #region Implementation...
            private Dictionary<string, Shipper> _shippers = new Dictionary<string, Shipper>(TalvaTo.Misc.CaseInsensitive2);
            public Shipper this[string key] { get => ((IDictionary<string, Shipper>)_shippers)[key]; set => ((IDictionary<string, Shipper>)_shippers)[key] = value; }
            public ICollection<string> Keys => ((IDictionary<string, Shipper>)_shippers).Keys;

            public ICollection<Shipper> Values => ((IDictionary<string, Shipper>)_shippers).Values;

            public int Count => ((ICollection<KeyValuePair<string, Shipper>>)_shippers).Count;

            public bool IsReadOnly => ((ICollection<KeyValuePair<string, Shipper>>)_shippers).IsReadOnly;

            public void Add(string key, Shipper value) { ((IDictionary<string, Shipper>)_shippers).Add(key, value); }
            /// <summary>
            /// Takes the key from the shipper's "id" entry. The entry must exist, or the indexer
            /// throws KeyNotFoundException, and a repeated id throws ArgumentException.
            /// </summary>
            public void Add(Shipper value) { string key = value["id"].ToString(); ((IDictionary<string, Shipper>)_shippers).Add(key, value); }
            /// <summary>
            /// LoadShippers adds through this overload, so two sections that produce the same key
            /// throw ArgumentException.
            /// </summary>
            public void Add(KeyValuePair<string, Shipper> item) { ((ICollection<KeyValuePair<string, Shipper>>)_shippers).Add(item); }
            public void Clear() { ((ICollection<KeyValuePair<string, Shipper>>)_shippers).Clear(); }
            public bool Contains(KeyValuePair<string, Shipper> item) { return ((ICollection<KeyValuePair<string, Shipper>>)_shippers).Contains(item); }
            public bool ContainsKey(string key) { return ((IDictionary<string, Shipper>)_shippers).ContainsKey(key); }
            public void CopyTo(KeyValuePair<string, Shipper>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, Shipper>>)_shippers).CopyTo(array, arrayIndex); }
            public IEnumerator<KeyValuePair<string, Shipper>> GetEnumerator() { return ((IEnumerable<KeyValuePair<string, Shipper>>)_shippers).GetEnumerator(); }
            public bool Remove(string key) { return ((IDictionary<string, Shipper>)_shippers).Remove(key); }
            public bool Remove(KeyValuePair<string, Shipper> item) { return ((ICollection<KeyValuePair<string, Shipper>>)_shippers).Remove(item); }
            public bool TryGetValue(string key, out Shipper value) { return ((IDictionary<string, Shipper>)_shippers).TryGetValue(key, out value); }
            IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable)_shippers).GetEnumerator(); }
            #endregion
        }
        /// <summary>
        /// Settings for one shipper section. LoadShippers stores its keys in lower case.
        /// </summary>
        public class Shipper : SettingsSet
        {
            #region Properties / Methods
            public List<XElement> GetSettingsAsXml()
            {
                var rv = new List<XElement>();
                return rv;
            }
            #endregion
        }
        /// <summary>
        /// Base type for carrier engines. It holds shared configuration and lookup helpers, and
        /// derived engines override the virtual operations they support.
        /// </summary>
        public class CarrierEngine
        {
            #region Indirect Properties
            [JsonIgnore]
            public LgxInterface LGXI { get { return _lgxi; } set { if (_lgxi == null) _lgxi = value; } }
            [JsonIgnore]
            public Logger Log { get { return _log; } set { if (_log == null) _log = value; } }
            public string ID { get { return _id; } set { if (_id == null) _id = value; } }
            public string Class { get { return _class; } set { if (_class == null) _class = value; } }
            public string Name { get { return _name; } set { if (_name == null) _name = value; } }
            public string CarrierIni { get; set; }
            public CarrierSettings Settings { get; set; }
            public ShippingServices Services { get; set; }
            public ShippingServiceTranslations Translations { get; set; }
            public Shippers Shippers { get; set; }
            #endregion

            #region Methods
            /// <summary>
            /// Each of these operations throws NotSupportedException unless a derived engine
            /// overrides it.
            /// </summary>
            public virtual List<XElement> Rate(XElement XRq) { throw new NotSupportedException(); }
            public virtual List<XElement> Ship(XElement XRq) { throw new NotSupportedException(); }
            public virtual List<XElement> Void(XElement XRq) { throw new NotSupportedException(); }
            public virtual List<XElement> Close(XElement XRq) { throw new NotSupportedException(); }
            /// <summary>
            /// Finds the first charge-type definition whose Keys contain the carrier code and
            /// returns its lgx-charge-type entry, otherwise Default. For example, Keys ["FSC"]
            /// mapped to "FUEL" turns "FSC" into "FUEL". There is no IsDefault fallback here, and
            /// Translations must not be null.
            /// </summary>
            public string GetLgxChargeType(string CarrierChargeType, string Default = null)
            {
                string rv = null;
                //Find charge type translation that includes the carrier charge type
                if (this.Translations.ContainsKey("charge-type"))
                {
                    ShippingServiceTranslationDefinition xlateDef = this.Translations["charge-type"].FirstOrDefault(t => t.Keys != null && t.Keys.Contains(CarrierChargeType));
                    if (xlateDef != null) rv = xlateDef.Translations["lgx-charge-type"];
                }
                return rv ?? Default;
            }

            /// <summary>
            /// The fallback order is: key match, then the caller's Default, then an IsDefault
            /// definition, then a definition with no Keys. A non-null Default therefore stops the
            /// configured defaults from being used.
            /// </summary>
            public string GetCarrierPackaging(string IncomingPkgType, string Default = null)
            {
                string result = null;
                // With no packaging category configured, the caller's Default is returned
                // directly.
                if (!this.Translations.ContainsKey("packaging")) return Default;
                //Look for the incoming type to map:
                var xd = this.Translations["packaging"].FirstOrDefault(t => t.Keys != null && t.Keys.Contains(IncomingPkgType));
                if (xd != null) result = xd.Translations["carrier-packaging"];
                // Example: with no key match and Default "02", the result is "02" even if an
                // IsDefault definition exists.
                if (result == null) result = Default;
                //Else, look for the default packaging type to map:
                if(result == null)
                {
                    xd = this.Translations["packaging"].FirstOrDefault(t => t.IsDefault);
                    if (xd != null) result = xd.Translations["carrier-packaging"];
                }
                //Otherwise, look for any packaging type that doesn't have a key...
                if (result == null)
                {
                    xd = this.Translations["packaging"].FirstOrDefault(t => t.Keys == null);
                    if (xd != null) result = xd.Translations["carrier-packaging"];
                }
                return result;
            }

            /// <summary>
            /// Returns null when the category is missing. When the category exists but nothing
            /// matches, it returns an empty Translations, so callers can tell "not configured" from
            /// "no mapping". The match order is key match, then IsDefault, then a definition with
            /// no Keys.
            /// </summary>
            public Translations GetLgxTranslations(string TranslationType, string TranslationKeyLookup)
            {
                if (this.Translations.ContainsKey(TranslationType))
                {
                    var t = this.Translations[TranslationType].FirstOrDefault(v => v.Keys != null && v.Keys.Contains(TranslationKeyLookup));
                    // no match found, look for the default...
                    if (t == null) t = this.Translations[TranslationType].FirstOrDefault(v => v.IsDefault);
                    // No initial default, either... but perhaps a final one?
                    if (t == null) t = this.Translations[TranslationType].FirstOrDefault(v => v.Keys == null);
                    if (t == null) return new Translations(); else return t.Translations;
                } 
                else return null;
            }
            /// <summary>
            /// A null or empty Ini falls back to CarrierIni. If the file does not exist, it logs an
            /// error and returns an empty Shippers.
            /// </summary>
            public Shippers LoadShippers(string Ini = null)
            {
                this.Log.LogDebug($"{this.ID}.LoadShippers('{Ini}') start...");
                if (string.IsNullOrEmpty(Ini)) Ini = this.CarrierIni;
                var rv = new Shippers();
                if (System.IO.File.Exists(Ini))
                {
                    var sections = TalvaTo.Ini.GetSections(Ini, 2048);
                    if (sections.Count() > 0) this.Log.LogDebug($"Ini sections:\n[{string.Join("]\n[", sections)}]"); else this.Log.LogWarn($"No sections found in ini.");
                    foreach (string s in sections)
                    {
                        this.Log.LogDebug($"Processing [{s}]...");
                        // Section names are compared in upper case. Only SHARED and SHIPPER:<id>
                        // sections are used and all others are skipped. The length check drops a
                        // bare "SHIPPER:" with no id.
                        if (s.ToUpper().Equals("SHARED") || (s.ToUpper().StartsWith("SHIPPER:") && s.Length > 8))
                        {
                            // The 8 characters removed are "SHIPPER:", and the rest keeps its
                            // original case, so "Shipper:WH1" gives key "WH1" and "shared" gives
                            // "COMMON".
                            string key = "COMMON"; if (!s.ToUpper().Equals("SHARED")) key = s.Substring(8);
                            var pair = new KeyValuePair<string, Shipper>(key, new Shipper());
                            var ks = TalvaTo.Ini.GetKeys(Ini, s, 2048);
                            this.Log.LogDebug($"[{s}] keys: {string.Join(";", ks)}");
                            foreach (string k in ks)
                            {
                                // Empty key names are skipped.
                                if (k.Length > 0)
                                {
                                    var v = TalvaTo.Ini.Read(Ini, s, k, "", 255);
                                    // Keys are lower-cased so the "id" lookup in
                                    // Shippers.Add(Shipper) works whatever case the ini uses. Keys
                                    // that differ only in case collapse to one entry, and the last
                                    // one read wins.
                                    pair.Value[k.ToLower()] = v;
                                    this.Log.LogTrace($"{k.ToLower()}={v}", false);
                                }
                            }
                            this.Log.LogDebug($"Shipper:\n{JsonConvert.SerializeObject(pair,Formatting.None)}");
                            rv.Add(pair);
                        }
                    }
                }
                else 
                { 
                    this.Log.LogError($"File not found ({Ini})."); 
                }
                this.Log.LogDebug($"{this.ID}.LoadShippers('{Ini}') end.");
                return rv;
            }
            #endregion

            #region Implementation...
            /// <summary>
            /// These backing fields stay null until the first non-null assignment through the
            /// set-once properties above.
            /// </summary>
            private string _id = null;
            private string _class = null;
            private string _name = null;
            private LgxInterface _lgxi = null;
            private TalvaTo.Logger _log = null;
            #endregion
        }
        public partial class Carriers : IDictionary<string, CarrierEngine>
        {
            #region Properties / Methods
            /// <summary>
            /// Builds a new collection on each read. It walks the carriers in enumeration order, so
            /// when two engines offer the same service key, the first carrier's service wins.
            /// </summary>
            public ShippingServices Services
            {
                get
                {
                    ShippingServices rv = new ShippingServices();
                    foreach(KeyValuePair<string, CarrierEngine> c in this)
                    {
                        foreach (var s in c.Value.Services) if(!rv.ContainsKey(s.Key))
                        {
                            // This writes CarrierID onto the engine's own service object, not a
                            // copy. Services skipped as duplicates keep whatever CarrierID they
                            // already had.
                            s.Value.CarrierID = c.Value.ID;
                            rv.Add(s.Key, s.Value);
                        }
                    }
                    return rv;
                }
            }
            #endregion
        }
    }
}
