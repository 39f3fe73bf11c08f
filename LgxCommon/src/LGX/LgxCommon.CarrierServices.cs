/*
 * Holds carrier configurations and their translation tables, read from JSON, and answers lookups
 * that map incoming or carrier codes to other values. Carriers is a keyed set of CarrierEngine
 * objects, and a CarrierInfo parsed from JSON joins it through Carriers.Add, sharing its settings,
 * services and translations. A translation table maps a type such as "service", "charge-type" or
 * "packaging" to a list of definitions. Each definition has match keys and a case-insensitive map
 * of values, and the CarrierInfo lookups walk these lists with fallbacks. ShippingServices stamps
 * ids onto the services set through its indexer, and ShipTransactionInfo gathers one transaction's
 * parts into a single SHIPTRANSINFO element.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfSharp.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Linq;

namespace LGX
{
	public partial class LgxCommon
	{
		public partial class Carriers : IDictionary<string, CarrierEngine>
		{
			/// <summary>
			/// Backing store for the carrier set; every IDictionary member below forwards to it, so
			/// ids follow Dictionary rules: case-sensitive, null rejected, and Add throws on a
			/// duplicate id.
			/// </summary>
			private Dictionary<string, CarrierEngine> _carriers = new Dictionary<string, CarrierEngine>();

			/// <summary>
			/// Returns the combined service translations from all carriers
			/// </summary>
			public LgxCommon.ShippingServiceTranslations Translations
			{
				get
				{
					// Built afresh on each read, so with no carriers it returns an empty set with
					// no "service" entry. Only the "service" type is merged, and the combined list
					// holds the same definition objects as the carriers' lists, so editing one
					// definition changes it for its carrier too.
					var translations = new LgxCommon.ShippingServiceTranslations();
					foreach (var carrier in this)
					{
						// Read with the indexer, so each carrier is expected to carry a "service"
						// entry.
						var t = carrier.Value.Translations["service"];
						// The first carrier's list is copied, so AddRange for later carriers leaves
						// every carrier's own "service" list as it is.
						if (translations.ContainsKey("service")) translations["service"].AddRange(t);
						else translations.Add("service", new List<ShippingServiceTranslationDefinition>(t));
					}
					return translations;
				}
			}

			#region IDictionary Implementation
			/// <summary>
			/// Reading an unknown id throws KeyNotFoundException; setting replaces any carrier with
			/// the same id, where Add throws.
			/// </summary>
			public CarrierEngine this[string key] { get => ((IDictionary<string, CarrierEngine>)_carriers)[key]; set => ((IDictionary<string, CarrierEngine>)_carriers)[key] = value; }

			public ICollection<string> Keys => ((IDictionary<string, CarrierEngine>)_carriers).Keys;

			public ICollection<CarrierEngine> Values => ((IDictionary<string, CarrierEngine>)_carriers).Values;

			public int Count => ((ICollection<KeyValuePair<string, CarrierEngine>>)_carriers).Count;

			public bool IsReadOnly => ((ICollection<KeyValuePair<string, CarrierEngine>>)_carriers).IsReadOnly;

			public void Add(string key, CarrierEngine value)
			{
				((IDictionary<string, CarrierEngine>)_carriers).Add(key, value);
			}

			public void Add(KeyValuePair<string, CarrierEngine> item)
			{
				((ICollection<KeyValuePair<string, CarrierEngine>>)_carriers).Add(item);
			}

			/// <summary>
			/// Adds an ICarrierEngine's carrier info, so its services and translations are looked up
			/// with those of the CarrierEngines.
			/// </summary>
			public void Add(CarrierInfo Info)
			{
				// The engine takes Info's Settings, Services and Translations by reference, so
				// changes made through either object show in the other; Description is not carried
				// over. Info.ID becomes the key, so it must be non-null and not already present.
				Add(Info.ID, new CarrierEngine { ID = Info.ID, Name = Info.Name, Settings = Info.Settings, Services = Info.Services, Translations = Info.Translations });
			}

			public void Clear()
			{
				((ICollection<KeyValuePair<string, CarrierEngine>>)_carriers).Clear();
			}

			public bool Contains(KeyValuePair<string, CarrierEngine> item)
			{
				return ((ICollection<KeyValuePair<string, CarrierEngine>>)_carriers).Contains(item);
			}

			public bool ContainsKey(string key)
			{
				return ((IDictionary<string, CarrierEngine>)_carriers).ContainsKey(key);
			}

			public void CopyTo(KeyValuePair<string, CarrierEngine>[] array, int arrayIndex)
			{
				((ICollection<KeyValuePair<string, CarrierEngine>>)_carriers).CopyTo(array, arrayIndex);
			}

			public IEnumerator<KeyValuePair<string, CarrierEngine>> GetEnumerator()
			{
				return ((IEnumerable<KeyValuePair<string, CarrierEngine>>)_carriers).GetEnumerator();
			}

			public bool Remove(string key)
			{
				return ((IDictionary<string, CarrierEngine>)_carriers).Remove(key);
			}

			public bool Remove(KeyValuePair<string, CarrierEngine> item)
			{
				return ((ICollection<KeyValuePair<string, CarrierEngine>>)_carriers).Remove(item);
			}

			public bool TryGetValue(string key, out CarrierEngine value)
			{
				return ((IDictionary<string, CarrierEngine>)_carriers).TryGetValue(key, out value);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable)_carriers).GetEnumerator();
			}
			#endregion
		}

		public class CarrierInfo
		{
			/// <summary>
			/// ID is left out of serialized JSON when null, while Name is written even when null.
			/// </summary>
			[Newtonsoft.Json.JsonProperty("carrier-id", NullValueHandling = NullValueHandling.Ignore)]
			public string ID
			{
				get;
				set;
			}

			/// <summary>
			/// Parse fills a missing name from ID, so a parsed CarrierInfo has a null Name only if
			/// its ID is null too.
			/// </summary>
			[Newtonsoft.Json.JsonProperty("carrier-name", NullValueHandling = NullValueHandling.Include)]
			public string Name
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("carrier-description", NullValueHandling = NullValueHandling.Ignore)]
			public string Description
			{
				get;
				set;
			}

			/// <summary>
			/// These three carry no JsonProperty attribute, so they are bound to JSON by their own
			/// property names.
			/// </summary>
			public LgxCommon.CarrierSettings Settings
			{
				get;
				set;
			}

			public LgxCommon.ShippingServices Services
			{
				get;
				set;
			}

			public LgxCommon.ShippingServiceTranslations Translations
			{
				get;
				set;
			}

			/// <summary>
			/// Reads a JSON configuration from Data, deserializes it and defaults the Name property to the ID in case it isn't populated.
			/// </summary>
			/// <param name="Data">JSON data to parse for CarrierInfo</param>
			/// <returns></returns>
			public static CarrierInfo Parse(string Data)
			{
				// Example: {"carrier-id":"c1"} gives ID "c1", and the next line sets Name to "c1"
				// as well.
				var ret = JsonConvert.DeserializeObject<CarrierInfo>(Data);
				if (ret.Name == null) ret.Name = ret.ID;
				return ret;
			}

			/// <summary>
			/// Loads a carrier configuration from File.
			/// </summary>
			/// <param name="File">File path and name to a carrier configuration JSON definition</param>
			/// <returns></returns>
			public static CarrierInfo Load(string File)
			{
				string Data = System.IO.File.ReadAllText(File);
				return Parse(Data);
			}

			/// <summary>
			/// Loads a carrier information from a data stream
			/// </summary>
			/// <param name="Stream">Stream to a carrier information JSON document</param>
			/// <returns></returns>
			public static CarrierInfo Load(System.IO.Stream Stream)
			{
				// Disposing the reader also disposes the given stream, so the caller's stream is
				// closed once this returns.
				using (System.IO.StreamReader s = new System.IO.StreamReader(Stream))
					return Parse(s.ReadToEnd());
			}

			/// <summary>
			/// Returns the LGX Label Translations for the specified translation type.
			/// </summary>
			/// <param name="TranslationType">Type of translation to lookup</param>
			/// <param name="TranslationKeyLookup">Value to use to lookup in the keys</param>
			/// <returns>A list of LGX Label Translations for the specified type.</returns>
			public Translations GetLgxTranslations(string TranslationType, string TranslationKeyLookup)
			{
				// Returns null when the type is absent but an empty Translations when the type
				// exists and nothing matches, so callers can tell the two apart. Example: for
				// definitions [{keys:["A"]},{is-default:true}], a lookup of "B" returns the second
				// one's values, and so does "a", since key matching is exact and case-sensitive.
				if (Translations.ContainsKey(TranslationType))
				{
					ShippingServiceTranslationDefinition translation = Translations[TranslationType].FirstOrDefault(t => t.Keys != null && t.Keys.Contains(TranslationKeyLookup));
					if (translation == null) translation = Translations[TranslationType].FirstOrDefault(t => t.IsDefault); // try to find a default
					if (translation == null) translation = Translations[TranslationType].FirstOrDefault(t => t.Keys == null); // else just return the first non-keyed definition
					// The new empty map is not stored, so adding to it leaves the carrier's tables
					// unchanged.
					if (translation == null) return new Translations();
					else return translation.Translations;
				}
				else return null;
			}

			public string GetLgxChargeType(string CarrierChargeType, string Default = null)
			{
				string ret = null;

				// Only an exact key match counts here: no is-default or unkeyed fallback is tried,
				// and Default is returned otherwise. Example: a definition with keys ["PREPAID"]
				// and value "lgx-charge-type" = "P" turns "PREPAID" into "P", while "prepaid" gets
				// Default.
				if (Translations.ContainsKey("charge-type"))
				{
					var charge = Translations["charge-type"].FirstOrDefault(t => t.Keys != null && t.Keys.Contains(CarrierChargeType));
					// A matched definition must hold an "lgx-charge-type" value, since the indexer
					// throws on a missing name; the name itself is found case-insensitively.
					if (charge != null) ret = charge.Translations["lgx-charge-type"];
				}

				if (ret == null) ret = Default;
				return ret;
			}

			public string GetCarrierPackaging(string IncomingPkgType, string Default = null)
			{
				string ret = null;
				// A carrier whose translations have no "packaging" table gets Default.
				if (!Translations.ContainsKey("packaging")) return Default;
				// Order: keyed match, then the caller's Default, then the table's is-default
				// definition, then the first unkeyed one. A non-null Default therefore always
				// beats the table's own defaults, and a keyed match whose value is null falls
				// through the same way.
				var pkg = Translations["packaging"].FirstOrDefault(t => t.Keys != null && t.Keys.Contains(IncomingPkgType));
				if (pkg != null) ret = pkg.Translations["carrier-packaging"];
				if (ret == null) ret = Default;
				// Example: with [{keys:["BOX"], carrier-packaging "02"}, {is-default,
				// carrier-packaging "01"}], "BOX" gives "02", "TUBE" with Default "X" gives "X",
				// and "TUBE" with no Default gives "01".
				if (ret == null)
				{
					pkg = Translations["packaging"].FirstOrDefault(t => t.IsDefault);
					if (pkg != null) ret = pkg.Translations["carrier-packaging"];
				}
				if (ret == null)
				{
					pkg = Translations["packaging"].FirstOrDefault(t => t.Keys == null);
					if (pkg != null) ret = pkg.Translations["carrier-packaging"];
				}
				return ret;
			}

			public void GetApiConfig(string SettingName, ServerEnvironment Environment)
			{
			}
		}

		public class ShippingServices : IDictionary<string, ShippingService>
		{
			/// <summary>
			/// Service ids use the default string comparer, so they are case-sensitive, unlike the
			/// value names in Translations.
			/// </summary>
			private Dictionary<string, ShippingService> _ShippingServices = new Dictionary<string, ShippingService>();
			/// <summary>
			/// Stays null unless the CarrierID constructor was used; Parse and Load take no carrier
			/// id.
			/// </summary>
			private string _carrier = null;

			public ShippingServices() { }

			public ShippingServices(string CarrierID)
			{
				// The indexer stamps this carrier id onto each service that names none. Add stores
				// services as they are.
				_carrier = CarrierID;
			}

			public static ShippingServices Parse(string Data)
			{
				return JsonConvert.DeserializeObject<ShippingServices>(Data);
			}

			public static ShippingServices Load(string File)
			{
				string Data = System.IO.File.ReadAllText(File);
				return Parse(Data);
			}

			public static ShippingServices Load(System.IO.Stream Stream)
			{
				using (System.IO.StreamReader s = new System.IO.StreamReader(Stream))
					return Parse(s.ReadToEnd());
			}

			public ShippingService this[string key]
			{
				get
				{
					// Throws KeyNotFoundException for an unknown id; TryGetValue probes without
					// throwing.
					return _ShippingServices[key];
				}
				set
				{
					// The setter writes into the service object itself, so a service with no id
					// stored under "ground" gets LgxId "ground" and keeps it if later stored under
					// another key.
					if (value.LgxId == null) value.LgxId = key;
					// A service without a carrier-id takes the one these services were made for, if
					// any. Every service is stored.
					if (value.CarrierID == null && _carrier != null) value.CarrierID = _carrier;
					_ShippingServices[key] = value;
				}
			}

			public ICollection<string> Keys
			{
				get
				{
					return _ShippingServices.Keys;
				}
			}

			public ICollection<ShippingService> Values
			{
				get
				{
					return _ShippingServices.Values;
				}
			}

			public int Count
			{
				get
				{
					return _ShippingServices.Count;
				}
			}

			public bool IsReadOnly => ((ICollection<KeyValuePair<string, ShippingService>>)_ShippingServices).IsReadOnly;

			public void Add(string key, ShippingService value)
			{
				// Throws on a duplicate key, where the indexer replaces the entry.
				_ShippingServices.Add(key, value);
			}

			public void Add(KeyValuePair<string, ShippingService> item)
			{
				((ICollection<KeyValuePair<string, ShippingService>>)_ShippingServices).Add(item);
			}

			public void Clear()
			{
				_ShippingServices.Clear();
			}

			public bool Contains(KeyValuePair<string, ShippingService> item)
			{
				return _ShippingServices.Contains(item);
			}

			public bool ContainsKey(string key)
			{
				return _ShippingServices.ContainsKey(key);
			}

			public void CopyTo(KeyValuePair<string, ShippingService>[] array, int arrayIndex)
			{
				((ICollection<KeyValuePair<string, ShippingService>>)_ShippingServices).CopyTo(array, arrayIndex);
			}

			public IEnumerator<KeyValuePair<string, ShippingService>> GetEnumerator()
			{
				return _ShippingServices.GetEnumerator();
			}

			public bool Remove(string key)
			{
				return _ShippingServices.Remove(key);
			}

			public bool Remove(KeyValuePair<string, ShippingService> item)
			{
				return ((ICollection<KeyValuePair<string, ShippingService>>)_ShippingServices).Remove(item);
			}

			public bool TryGetValue(string key, out ShippingService value)
			{
				return _ShippingServices.TryGetValue(key, out value);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return _ShippingServices.GetEnumerator();
			}
		}

		public class ShippingService : SettingsSet
		{
			public string LgxId
			{
				get
				{
					// Each of these properties reads and writes one entry of the settings set. The
					// getters return null when the entry is absent and otherwise the stored
					// value's ToString, so a number stored under "id" comes back as its text.
					if (ContainsKey("id")) return this["id"].ToString();
					else return null;
				}
				set
				{
					this["id"] = value;
				}
			}

			public string CarrierServiceId
			{
				get
				{
					if (ContainsKey("carrier-service-id")) return this["carrier-service-id"].ToString();
					else return null;
				}
				set
				{
					this["carrier-service-id"] = value;
				}
			}

			public string CarrierID
			{
				get
				{
					if (ContainsKey("carrier-id")) return this["carrier-id"].ToString();
					else return null;
				}
				set
				{
					this["carrier-id"] = value;
				}
			}

			public string Description
			{
				get { return GetString("description"); }
				set { this["description"] = value; }
			}

			/// <summary>
			/// The service XML, when one was set; otherwise built on each read by serializing the
			/// whole settings set, so changes made after reading one element are not seen in it.
			/// </summary>
			[JsonIgnore]
			public XElement Xml
			{
				get
				{
					if (_xml != null) return _xml;
					// Edits to this built element do not reach the settings, but assigning it back
					// through the setter pins it as the service XML.
					string xml = TalvaTo.XML.GetXmlFromObject(this);
					return XElement.Parse(xml);
				}
				// Assigning null returns to building the element from the settings on each read.
				set { _xml = value; }
			}
			private XElement _xml;
		}

		public class ShippingServiceTranslations : IDictionary<string, List<ShippingServiceTranslationDefinition>>
		{
			/// <summary>
			/// Maps a translation type such as "service", "charge-type" or "packaging" to its
			/// definitions; type names are case-sensitive, since the default comparer is used.
			/// </summary>
			private Dictionary<string, List<ShippingServiceTranslationDefinition>> _translations;

			public ShippingServiceTranslations()
			{
				_translations = new Dictionary<string, List<ShippingServiceTranslationDefinition>>();
			}

			public static ShippingServiceTranslations Parse(string Data)
			{
				// The JSON is an object of type names, each holding an array of definitions with
				// "keys", "values", "branch" and "is-default".
				return JsonConvert.DeserializeObject<ShippingServiceTranslations>(Data);
			}

			public static ShippingServiceTranslations Load(string File)
			{
				string Data = System.IO.File.ReadAllText(File);
				return Parse(Data);
			}

			public static ShippingServiceTranslations Load(System.IO.Stream Stream)
			{
				using (System.IO.StreamReader s = new System.IO.StreamReader(Stream))
					return Parse(s.ReadToEnd());
			}

			#region IDictionary
			public ICollection<string> Keys => ((IDictionary<string, List<ShippingServiceTranslationDefinition>>)_translations).Keys;

			public ICollection<List<ShippingServiceTranslationDefinition>> Values => ((IDictionary<string, List<ShippingServiceTranslationDefinition>>)_translations).Values;

			public int Count => ((ICollection<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>>)_translations).Count;

			public bool IsReadOnly => ((ICollection<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>>)_translations).IsReadOnly;

			/// <summary>
			/// Returns the stored list, not a copy, so changes to it change this set; an unknown
			/// type throws KeyNotFoundException.
			/// </summary>
			public List<ShippingServiceTranslationDefinition> this[string key] { get => ((IDictionary<string, List<ShippingServiceTranslationDefinition>>)_translations)[key]; set => ((IDictionary<string, List<ShippingServiceTranslationDefinition>>)_translations)[key] = value; }

			public bool ContainsKey(string key)
			{
				return ((IDictionary<string, List<ShippingServiceTranslationDefinition>>)_translations).ContainsKey(key);
			}

			public void Add(string key, List<ShippingServiceTranslationDefinition> value)
			{
				((IDictionary<string, List<ShippingServiceTranslationDefinition>>)_translations).Add(key, value);
			}

			public bool Remove(string key)
			{
				return ((IDictionary<string, List<ShippingServiceTranslationDefinition>>)_translations).Remove(key);
			}

			public bool TryGetValue(string key, out List<ShippingServiceTranslationDefinition> value)
			{
				return ((IDictionary<string, List<ShippingServiceTranslationDefinition>>)_translations).TryGetValue(key, out value);
			}

			public void Add(KeyValuePair<string, List<ShippingServiceTranslationDefinition>> item)
			{
				((ICollection<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>>)_translations).Add(item);
			}

			public void Clear()
			{
				((ICollection<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>>)_translations).Clear();
			}

			public bool Contains(KeyValuePair<string, List<ShippingServiceTranslationDefinition>> item)
			{
				return ((ICollection<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>>)_translations).Contains(item);
			}

			public void CopyTo(KeyValuePair<string, List<ShippingServiceTranslationDefinition>>[] array, int arrayIndex)
			{
				((ICollection<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>>)_translations).CopyTo(array, arrayIndex);
			}

			public bool Remove(KeyValuePair<string, List<ShippingServiceTranslationDefinition>> item)
			{
				return ((ICollection<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>>)_translations).Remove(item);
			}

			public IEnumerator<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>> GetEnumerator()
			{
				return ((IEnumerable<KeyValuePair<string, List<ShippingServiceTranslationDefinition>>>)_translations).GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable)_translations).GetEnumerator();
			}
			#endregion
		}

		public class ShippingServiceTranslationDefinition
		{
			/// <summary>
			/// A null Keys array marks a definition that the lookups use only as a last fallback;
			/// matching against a non-null array is exact and case-sensitive.
			/// </summary>
			[JsonProperty("keys")]
			public string[] Keys { get; set; }

			[JsonProperty("branch", NullValueHandling = NullValueHandling.Ignore)]
			public ShippingServiceBranch[] Branches { get; set; }

			/// <summary>
			/// Maps value names such as "lgx-charge-type" or "carrier-packaging" to their values.
			/// </summary>
			[JsonProperty("values")]
			public Translations Translations { get; set; }

			/// <summary>
			/// Stays false when omitted from the JSON; the lookups take the first definition that
			/// has it set.
			/// </summary>
			[JsonProperty("is-default", NullValueHandling = NullValueHandling.Ignore)]
			public bool IsDefault { get; set; }
		}

		public class Translations : IDictionary<string, string>
		{
			private Dictionary<string, string> _translations;

			public Translations()
			{
				// OrdinalIgnoreCase makes "Carrier-Packaging" find "carrier-packaging"; adding
				// both spellings throws, since they count as one key.
				_translations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			}

			#region IDictionary Implementation
			/// <summary>
			/// Reading a missing name throws, which is why a matched definition must carry the
			/// value name that a lookup reads.
			/// </summary>
			public string this[string key] { get => ((IDictionary<string, string>)_translations)[key]; set => ((IDictionary<string, string>)_translations)[key] = value; }

			public ICollection<string> Keys => ((IDictionary<string, string>)_translations).Keys;

			public ICollection<string> Values => ((IDictionary<string, string>)_translations).Values;

			public int Count => ((ICollection<KeyValuePair<string, string>>)_translations).Count;

			public bool IsReadOnly => ((ICollection<KeyValuePair<string, string>>)_translations).IsReadOnly;

			public void Add(string key, string value)
			{
				((IDictionary<string, string>)_translations).Add(key, value);
			}

			public void Add(KeyValuePair<string, string> item)
			{
				((ICollection<KeyValuePair<string, string>>)_translations).Add(item);
			}

			public void Clear()
			{
				((ICollection<KeyValuePair<string, string>>)_translations).Clear();
			}

			public bool Contains(KeyValuePair<string, string> item)
			{
				return ((ICollection<KeyValuePair<string, string>>)_translations).Contains(item);
			}

			public bool ContainsKey(string key)
			{
				return ((IDictionary<string, string>)_translations).ContainsKey(key);
			}

			public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
			{
				((ICollection<KeyValuePair<string, string>>)_translations).CopyTo(array, arrayIndex);
			}

			public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
			{
				return ((IEnumerable<KeyValuePair<string, string>>)_translations).GetEnumerator();
			}

			public bool Remove(string key)
			{
				return ((IDictionary<string, string>)_translations).Remove(key);
			}

			public bool Remove(KeyValuePair<string, string> item)
			{
				return ((ICollection<KeyValuePair<string, string>>)_translations).Remove(item);
			}

			public bool TryGetValue(string key, out string value)
			{
				return ((IDictionary<string, string>)_translations).TryGetValue(key, out value);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable)_translations).GetEnumerator();
			}
			#endregion
		}

		public class ShippingServiceBranch
		{
			[JsonProperty("criteria", NullValueHandling = NullValueHandling.Ignore)]
			public ShippingServiceBranchCriterion[] Criteria { get; set; }

			/// <summary>
			/// Branches nest to any depth, each level with its own Criteria and Values.
			/// </summary>
			[JsonProperty("branch", NullValueHandling = NullValueHandling.Ignore)]
			public ShippingServiceBranch[] Branches { get; set; }

			/// <summary>
			/// A plain Dictionary, so its names are case-sensitive, unlike those in Translations.
			/// </summary>
			[JsonProperty("values")]
			public Dictionary<string, string> Values { get; set; }
		}

		public class ShippingServiceBranchCriterion : IDictionary<string, Dictionary<string, object>>
		{
			/// <summary>
			/// Maps a name to a set of named values of any type, with case-sensitive names.
			/// </summary>
			private Dictionary<string, Dictionary<string, object>> _criterion;

			public ShippingServiceBranchCriterion()
			{
				_criterion = new Dictionary<string, Dictionary<string, object>>();
			}

			public Dictionary<string, object> this[string key] { get => ((IDictionary<string, Dictionary<string, object>>)_criterion)[key]; set => ((IDictionary<string, Dictionary<string, object>>)_criterion)[key] = value; }

			public ICollection<string> Keys => ((IDictionary<string, Dictionary<string, object>>)_criterion).Keys;

			public ICollection<Dictionary<string, object>> Values => ((IDictionary<string, Dictionary<string, object>>)_criterion).Values;

			public int Count => ((ICollection<KeyValuePair<string, Dictionary<string, object>>>)_criterion).Count;

			public bool IsReadOnly => ((ICollection<KeyValuePair<string, Dictionary<string, object>>>)_criterion).IsReadOnly;

			public void Add(string key, Dictionary<string, object> value)
			{
				((IDictionary<string, Dictionary<string, object>>)_criterion).Add(key, value);
			}

			public void Add(KeyValuePair<string, Dictionary<string, object>> item)
			{
				((ICollection<KeyValuePair<string, Dictionary<string, object>>>)_criterion).Add(item);
			}

			public void Clear()
			{
				((ICollection<KeyValuePair<string, Dictionary<string, object>>>)_criterion).Clear();
			}

			public bool Contains(KeyValuePair<string, Dictionary<string, object>> item)
			{
				return ((ICollection<KeyValuePair<string, Dictionary<string, object>>>)_criterion).Contains(item);
			}

			public bool ContainsKey(string key)
			{
				return ((IDictionary<string, Dictionary<string, object>>)_criterion).ContainsKey(key);
			}

			public void CopyTo(KeyValuePair<string, Dictionary<string, object>>[] array, int arrayIndex)
			{
				((ICollection<KeyValuePair<string, Dictionary<string, object>>>)_criterion).CopyTo(array, arrayIndex);
			}

			public IEnumerator<KeyValuePair<string, Dictionary<string, object>>> GetEnumerator()
			{
				return ((IEnumerable<KeyValuePair<string, Dictionary<string, object>>>)_criterion).GetEnumerator();
			}

			public bool Remove(string key)
			{
				return ((IDictionary<string, Dictionary<string, object>>)_criterion).Remove(key);
			}

			public bool Remove(KeyValuePair<string, Dictionary<string, object>> item)
			{
				return ((ICollection<KeyValuePair<string, Dictionary<string, object>>>)_criterion).Remove(item);
			}

			public bool TryGetValue(string key, out Dictionary<string, object> value)
			{
				return ((IDictionary<string, Dictionary<string, object>>)_criterion).TryGetValue(key, out value);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable)_criterion).GetEnumerator();
			}
		}

		public partial class ShipTransactionInfo
		{
			/// <summary>
			/// Of these properties, only Service, the four parties and ServerEnvironment go into
			/// ToXml.
			/// </summary>
			public XElement Transaction { get; set; }
			public ShippingParty UltimateDestination { get; set; }
			public RequestType RequestType { get; set; }
			public CarrierEngine CarrierEngine { get; set; }
			public ShippingService Service { get; set; }
			public ShippingParty Shipper { get; set; }
			public ShippingParty Origin { get; set; }
			public ShippingParty Consignee { get; set; }
			public ShippingParty ThirdParty { get; set; }
			public ServerEnvironment ServerEnvironment { get; set; }

			public XElement ToXml()
			{
				// Each part is added in its own try, so a null Service or party, or one whose Xml
				// fails, is left out while the others still go in. The order stays Service,
				// Shipper, Origin, Consignee, ThirdParty, ENVIRONMENT, minus any part left out.
				var r = new XElement("SHIPTRANSINFO");
				// The returned element is copied, so the element held by the service or party is
				// not attached under SHIPTRANSINFO.
				try { r.Add(new XElement(Service.Xml)); }
				catch {}
				try { r.Add(new XElement(Shipper.Xml)); }
				catch {}
				try { r.Add(new XElement(Origin.Xml)); }
				catch {}
				try { r.Add(new XElement(Consignee.Xml)); }
				catch {}
				try { r.Add(new XElement(ThirdParty.Xml)); }
				catch {}
				try { r.Add(new XElement("ENVIRONMENT", this.ServerEnvironment.ToString())); }
				catch {}

				return r;
			}
		}
	}
}
