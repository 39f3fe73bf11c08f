/*
 * Reads carrier and shipper settings from INI files and country reference data from XML, and turns
 * them into XElement trees for the rest of LgxInterface. LoadShippers and LoadCarrierSettings each
 * read one INI file on demand and return a new tree. The two LoadCountries overloads store their
 * result in the shared Countries field and also return it. ReadConfigIni finds and rewrites
 * config.ini, then fills the GLOBAL element of the shared Config tree, which must already exist.
 * SaveTransaction later reads its target folder from Config, and GetService_OLD stands alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Drawing;
using TalvaTo;
using System.IO;
using Newtonsoft.Json;
using System.Web;
using System.Net.Http;
using RestSharp;
using DynData = System.Dynamic.ExpandoObject;
using System.Runtime.InteropServices;
using PdfSharp.Drawing.Layout;
using System.Dynamic;

namespace LGX {
	public partial class LgxCommon {
	    public partial class LgxInterface {
			/// <summary>
			/// Returns a SHIPPERS root holding one COMMON element for a [SHARED] section and one
			/// SHIPPER element per [SHIPPER:...] section, in file order. When the file is missing,
			/// the root comes back empty and no exception is thrown.
			/// </summary>
			public XElement LoadShippers(string Ini) {
				LOG.LogDebug("LGX.LoadShippers('" + Ini + "') start.");
				XElement XResp = new XElement("SHIPPERS");
				if (File.Exists(Ini)) {
					IEnumerable<string> ss = TalvaTo.Ini.GetSections(Ini, 2048);
					if (ss.Count() > 0) LOG.LogDebug($"Ini sections:\n[{string.Join("]\n[", ss)}]");
					else LOG.LogWarn("No sections found in ini.");
					foreach (string s in ss) {
						LOG.LogDebug($"Processing [{s}]...");
						// Section names match in any case, so [shared] and [Shipper:ABC] both
						// qualify. A bare [SHIPPER:] has length 8 and is skipped.
						if (s.ToUpper().Equals("SHARED") || (s.ToUpper().StartsWith("SHIPPER:") && s.Length > 8)) {
							XElement XShip;
							if (s.ToUpper().Equals("SHARED")) {
								XShip = new XElement("COMMON");
							} else {
								XShip = new XElement("SHIPPER");
								// The ID keeps its original case. For [Shipper:Abc1], Substring(8)
								// gives "Abc1".
								XShip.Add(new XElement("ID", s.Substring(8)));
							}
							string[] keys = TalvaTo.Ini.GetKeys(Ini, s, 2048);
							LOG.LogDebug($"[{s}] keys: {String.Join(";", keys)}");
							foreach (string key in keys) {
								if (key.Length > 0) {
									string sVal = TalvaTo.Ini.Read(Ini, s, key, "", 255);
									// Each key becomes an upper-cased child element name. Values
									// are read with a 255-character limit and an empty default.
									XShip.Add(new XElement(key.ToUpper(), sVal));
									LOG.LogTrace($"{key.ToUpper()}={sVal}", false);
								}
							}
							LOG.LogDebug($"Shipper:\n{XShip}");
							XResp.Add(XShip);
						}
					}
				} else {
					LOG.LogError($"File not found ({Ini}).");
				}
				LOG.LogDebug("LGX.LoadShippers('" + Ini + "') end.");
				return XResp;
			}

			/// <summary>
			/// Collects keys from [Settings] and from the section named for this machine into one
			/// flat list. Keys are not merged, so a key present in both sections appears twice, in
			/// the order the sections appear in the file.
			/// </summary>
			public List<XElement> LoadCarrierSettings(string Ini) {
				LOG.LogDebug("LGX.LoadCarrierSettings('" + Ini + "') start.");
				List<XElement> XResp = null;
				if (File.Exists(Ini)) {
					IEnumerable<string> ss = TalvaTo.Ini.GetSections(Ini, 2048);
					if (ss.Count() > 0) LOG.LogDebug($"Ini sections:\n[{string.Join("]\n[", ss)}]");
					else LOG.LogWarn("No sections found in ini.");
					// Only the two section names are accepted here, compared case-insensitively.
					// On machine PC1, that means [Settings] and [Settings:PC1].
					foreach (string s in ss.Where(X => X.Equals("Settings", StringComparison.CurrentCultureIgnoreCase) ||
							X.Equals($"Settings:{Environment.MachineName}", StringComparison.CurrentCultureIgnoreCase))) {
						LOG.LogDebug($"Processing [{s}]...");
						string[] keys = TalvaTo.Ini.GetKeys(Ini, s, 2048);
						LOG.LogDebug($"[{s}] keys: {String.Join(";", keys)}");
						foreach (string key in keys) {
							if (key.Length > 0) {
								string sVal = TalvaTo.Ini.Read(Ini, s, key, "", 255);
								// The list is created on the first key only. Callers get null, not
								// an empty list, when the file is missing or has no usable keys.
								if (XResp == null) XResp = new List<XElement>();
								XResp.Add(new XElement(key.ToUpper(), sVal));
								LOG.LogTrace($"{key.ToUpper()}={sVal}", false);
							}
						}
					}
				} else {
					LOG.LogError($"File not found ({Ini}).");
				}
				LOG.LogDebug("LGX.LoadCarrierSettings('" + Ini + "') end.");
				return XResp;
			}

			/// <summary>
			/// Loads the base country list, preferring COUNTRY_ISO.XML in the working directory
			/// over the embedded copy. If loading fails, the error is logged and Countries keeps
			/// whatever it held before.
			/// </summary>
			public XElement LoadCountries() {
				LOG.LogInfo($"{ClassName}.LoadCountries() start.");
				string isoEmb;
				if (File.Exists("COUNTRY_ISO.XML")) {
					try {
						LOG.LogInfo("Loading countries from COUNTRY_ISO.XML.");
						Countries = XElement.Load("COUNTRY_ISO.XML");
					} catch (Exception ex) {
						LOG.LogError("Error loading countries: " + ex.Message);
					}
				} else {
					LOG.LogInfo("Loading countries from embedded xml.");
					// The embedded name is built from this type's namespace plus
					// ".data.COUNTRY_ISO.XML".
					isoEmb = $"{GetType().Namespace}.data.COUNTRY_ISO.XML";
					try {
						Countries = XElement.Load(ExeAsm.GetManifestResourceStream(isoEmb));
					} catch (Exception ex) {
						LOG.LogError($"Error loading countries ({isoEmb}): {ex.Message}");
					}

				}

				foreach (var item in ExeAsm.GetManifestResourceNames())
					Console.WriteLine(item);

				// Extra per-country resources are named "<namespace>.COUNTRY-*.XML" in any case.
				// The root element name of each one must equal the ISO attribute of a country
				// element.
				foreach (string rscName in ExeAsm.GetManifestResourceNames().Where(X => X.StartsWith($"{GetType().Namespace}.COUNTRY-",StringComparison.CurrentCultureIgnoreCase) && X.EndsWith(".XML", StringComparison.CurrentCultureIgnoreCase))) {
					XElement XCtryInfo = XElement.Load(ExeAsm.GetManifestResourceStream(rscName));
					if (XCtryInfo != null) {
						// For example, a resource whose root is <US> has its child elements
						// appended under the country element with ISO="US". A resource with no
						// matching country is skipped.
						XElement XCty = Countries.Elements().Where(X => X.Attribute("ISO").Value.Equals(XCtryInfo.Name.LocalName)).FirstOrDefault();
						if (XCty != null) {
							LOG.LogDebug($"Adding {rscName} to {XCty.Name}");
							XCty.Add(XCtryInfo.Elements());
						}
					}
				}
				LOG.LogTrace($"Countries:\n{Countries}", true);
				LOG.LogInfo($"{ClassName}.LoadCountries() done.");
				return Countries;
			}

			/// <summary>
			/// Writes raw transaction text to the folder named by TRANSACTIONSSAVEDIR. Nothing is
			/// written when that setting is absent, and any exception during naming or writing is
			/// swallowed.
			/// </summary>
			public void SaveTransaction(string TransData, string CarrierID, string TransType, string TransID = null) {
				string tdir = XmlLinq.GetElementValueOrDefault(Config, "TRANSACTIONSSAVEDIR", null);
				if (tdir == null) return;
					try {
					// The default ID is a timestamp down to hundredths of a second. For example,
					// "2024..." style values give a file base such as "UPS_SHIP_<timestamp>".
					if (TransID == null) TransID = DateTime.Now.ToString("yyyyMMddHHmmssff");
					string tfile = FileFunctions.GetNextFileName(tdir, $"{CarrierID}_{TransType}_{TransID}", "xml", true, true);
					File.WriteAllText(tfile, TransData);
				} catch {}
			}

			/// <summary>
			/// Loads countries from a caller-supplied stream and stores the result in Countries.
			/// The stream is parsed without a try block, so XML errors propagate to the caller.
			/// </summary>
			public XElement LoadCountries(Stream CountryFileStream) {
				Console.WriteLine("LGX.LoadCountries() start.");
				XElement XResp = XElement.Load(CountryFileStream);
				if (XResp != null) {
					Countries = XResp;
				} else if (File.Exists("COUNTRY_ISO.XML")) {
					try {
						LOG.LogInfo("Loading countries from COUNTRY_ISO.XML.");
						Countries = XElement.Load("COUNTRY_ISO.XML");
					} catch (Exception ex) {
						LOG.LogError("Error loading countries: " + ex.Message);
					}
				} else {
					LOG.LogInfo("Loading countries from embedded xml.");
					try {
						// The embedded resource name here is fixed, not derived from the namespace
						// as in the parameterless overload.
						Countries = XElement.Parse(Resources.ResourceFileToString(ExeAsm, "Zenrivik.COUNTRY_ISO.XML"));
					} catch (Exception ex) {
						LOG.LogError("Error loading countries: " + ex.Message);
					}

				}

				LOG.LogDebug($"Countries:\n{Countries}");
				LOG.LogDebug("LGX.LoadCountries() end.");
				return Countries;
			}

			/// <summary>
			/// Builds a SERVICE element from a service code, and for type "CS" adds the carrier
			/// name and carrier ID.
			/// </summary>
			public XElement GetService_OLD(string ServiceID) {
				LOG.LogDebug("GetService('" + ServiceID + "')");
				XElement XResp = new XElement("SERVICE");
				// The code is split at the first dot. For "CS.XU12", TYPE becomes "CS" and ID
				// becomes "XU12"; a code without a dot gets no TYPE.
				if (ServiceID.Contains(".")) {
					XResp.Add(new XElement("TYPE", ServiceID.Substring(0, ServiceID.IndexOf("."))));
					ServiceID = ServiceID.Substring(ServiceID.IndexOf(".") + 1);
				}
				XResp.Add(new XElement("ID", ServiceID));
				LOG.LogDebug(XResp.ToString());
				// With no TYPE, the switch gets null and no carrier is added.
				switch (XResp.Element("TYPE")?.Value) {
					case "CS":
						// The checks run in order on the part after the dot. U, XU and ZU map to
						// UPS; F, XF and ZF to FedEx; P, XE and ZE to USPS; XP and ZP to
						// Purolator. Any other prefix gets no carrier.
						if (ServiceID.StartsWith("U") || ServiceID.StartsWith("XU") || ServiceID.StartsWith("ZU")) XResp.Add(new XElement("CARRIER", "UPS"), new XElement("CARRIER_ID", "UPS"));
						else if (ServiceID.StartsWith("F") || ServiceID.StartsWith("XF") || ServiceID.StartsWith("ZF")) XResp.Add(new XElement("CARRIER", "FEDEX"), new XElement("CARRIER_ID", "FDX"));
						else if (ServiceID.StartsWith("P") || ServiceID.StartsWith("XE") || ServiceID.StartsWith("ZE")) XResp.Add(new XElement("CARRIER", "USPS"), new XElement("CARRIER_ID", "USP"));
						else if (ServiceID.StartsWith("XP") || ServiceID.StartsWith("ZP")) XResp.Add(new XElement("CARRIER", "PUROLATOR"), new XElement("CARRIER_ID", "PUR"));
						break;
				}
				LOG.LogDebug(XResp.ToString());
				return XResp;
			}
			
			/// <summary>
			/// Locates config.ini and renames old keys inside it, then copies the merged settings
			/// into Config's GLOBAL element and fills in defaults. It also registers each enabled
			/// engine whose DLL exists. Every failure is rethrown wrapped as "Error loading
			/// configs".
			/// </summary>
			private void ReadConfigIni() {
				TempVars tv = new TempVars(10);
				try {
					tv.Str[0] = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
					Logger logConfig = new Logger(Path.Combine(tv.Str[0], "Config-load.log"), Logger.Level.TRACE);

					string appPath = AppDomain.CurrentDomain.BaseDirectory;
					string iniFile = Path.Combine(appPath, "config.ini");

					logConfig.LogDebug($"Config: {iniFile}", true);
					if (!File.Exists(iniFile)) {
						// When running from a folder named "bin" with no config.ini there, the
						// parent folder's config.ini is used instead.
						if (Path.GetFileName(Path.GetDirectoryName(iniFile)).Equals("bin", StringComparison.OrdinalIgnoreCase)) {
							DirectoryInfo parentDir = new DirectoryInfo(Path.GetDirectoryName(iniFile)).Parent;
							iniFile = Path.Combine(parentDir.FullName, "config.ini");
							logConfig.LogDebug($"Does not exist, try: {iniFile}", true);
						}
					}
					// SETTINGS_DIR in [Settings] can redirect to another folder's config.ini;
					// without it, the same file is kept.
					iniFile = Path.Combine(Ini.Read(iniFile, "Settings", "SETTINGS_DIR", Path.GetDirectoryName(iniFile), 255), "config.ini");
					logConfig.LogDebug($"Config: {iniFile}", true);
					if (Ini.GetSections(iniFile, 2048) == null) logConfig.LogError($"Unable to load sections from \"{iniFile}\".");
					else {
						foreach (string si in Ini.GetSections(iniFile, 2048)) {
							logConfig.LogDebug($"[{si}]", false);
							foreach (string key in Ini.GetKeys(iniFile, si, 2048)) {
								logConfig.LogDebug($"{key}={Ini.Read(iniFile, si, key, "", 255)}", false);
							}
							logConfig.LogDebug($"[END:{si}]", false);
						}
					}

					// Moves an old ConfigDir value to CONFIG_DIR by writing null to the old name.
					// This step runs on the file chosen so far, before the switch to CONFIG_DIR
					// below.
					tv.Str[0] = Ini.Read(iniFile, "Settings", "ConfigDir", null, 255);
					if (!StringTools.NullOrEmpty(tv.Str[0])) {
						Ini.Write(iniFile, "Settings", "CONFIG_DIR", tv.Str[0]);
						Ini.Write(iniFile, "Settings", "ConfigDir", null);
					}
					// Maps old key names to new ones. Each pair is applied to both [Settings] and
					// the machine section of the CONFIG_DIR file.
					Dictionary<string, string> ChgDict = new Dictionary<string, string>() {
						{"ConfigDir", "SETTINGS_DIR"},
						{"LogLevel", "LOG_LEVEL"},
						{"LabelFolder", "LABEL_DIR"},
						{"TransactionsDir", "TRANSACTION_DIR"},
						{"ManifestFolder", "MANIFEST_DIR"},
						{"LabelPrinter", "LABEL_PRINTER"},
						{"LabelType", "LABEL_TYPE"},
						{"PrependZpl", "PREPEND_ZPL"},
						{"PrependZplFile", "PREPEND_ZPL_FILE"},
						{"AppendZpl", "APPEND_ZPL"},
						{"AppendZplFile", "APPEND_ZPL_FILE"},
					};
					// From here on, every read and write uses CONFIG_DIR/config.ini, which
					// defaults to the current file's folder.
					string iniDir = Ini.Read(iniFile, "Settings", "CONFIG_DIR", Path.GetDirectoryName(iniFile), 255);
					iniFile = Path.Combine(iniDir, "config.ini");
					foreach (KeyValuePair<string, string> rn in ChgDict) {
						tv.Str[1] = "Settings";
						tv.Str[0] = Ini.Read(iniFile, tv.Str[1], rn.Key, null, 255);
						if (!StringTools.NullOrEmpty(tv.Str[0])) {
							Ini.Write(iniFile, tv.Str[1], rn.Value, tv.Str[0]);
							Ini.Write(iniFile, tv.Str[1], rn.Key, null);
						}
						tv.Str[1] = "Settings:" + Environment.MachineName;
						tv.Str[0] = Ini.Read(iniFile, tv.Str[1], rn.Key, null, 255);
						if (!StringTools.NullOrEmpty(tv.Str[0])) {
							Ini.Write(iniFile, tv.Str[1], rn.Value, tv.Str[0]);
							Ini.Write(iniFile, tv.Str[1], rn.Key, null);
						}
					}

					// Keys from both sections are combined, and Distinct removes exact duplicates
					// only, since the comparison is case-sensitive.
					List<string> ls = Ini.GetKeys(iniFile, "Settings", 2048).ToList();
					ls.AddRange(Ini.GetKeys(iniFile, "Settings:" + Environment.MachineName, 2048));
					ls = ls.Distinct().ToList();
					// Each "Enable:X" key moves into [Engines] as X, with the machine value taking
					// priority. For example, "Enable:UPS=Y" becomes [Engines] UPS=Y, and only the
					// [Settings] copy is written null.
					foreach (string key in ls.Where(X => X.StartsWith("Enable:", StringComparison.CurrentCultureIgnoreCase))) {
						tv.Str[1] = Ini.Read(iniFile, "Settings:" + Environment.MachineName, key, Ini.Read(iniFile, "Settings", key, "", 255), 255);
						Ini.Write(iniFile, "Engines", key.Substring(7), tv.Str[1]);
						Ini.Write(iniFile, "Settings", key, null);
					}
					logConfig.LogDebug("Read into XML...");
					// Keys without a colon become upper-cased GLOBAL elements. A value in the
					// machine section overrides the one in [Settings].
					foreach (string key in ls.Where(X => !X.Contains(":"))) Config.Element("GLOBAL").Add(new XElement(key.ToUpper(), Ini.Read(iniFile, "Settings:" + Environment.MachineName, key, Ini.Read(iniFile, "Settings", key, "", 255), 255)));

					logConfig.LogDebug("\n" + Config.ToString());

					// APP_DIR defaults to the config file's folder, and LOG_DIR defaults to
					// APP_DIR\Logs. Both folders are created when they are missing.
					tv.Str[1] = XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "APP_DIR", null);
					if (tv.Str[1] == null) {
						logConfig.LogDebug("Set APP_DIR...");
						tv.Str[1] = Path.GetDirectoryName(iniFile);
						Config.Element("GLOBAL").Add(new XElement("APP_DIR", tv.Str[1]));
					}
					
					tv.Str[2] = XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "LOG_DIR", null);
					if (tv.Str[2] == null) {
						logConfig.LogDebug("Set LOG_DIR...");
						tv.Str[2] = Path.Combine(XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "APP_DIR", Path.GetDirectoryName(iniFile)), "Logs");
						Config.Element("GLOBAL").Add(new XElement("LOG_DIR", tv.Str[2]));
					}
					logConfig.LogDebug($"Check/create APP_DIR ({tv.Str[1]})...");
					if (!Directory.Exists(tv.Str[1])) Directory.CreateDirectory(tv.Str[1]);
					logConfig.LogDebug($"Check/create LOG_DIR ({tv.Str[2]})...");
					if (!Directory.Exists(tv.Str[2])) Directory.CreateDirectory(tv.Str[2]);

					// These defaults are added only when the setting is absent. The port is 5730,
					// and the log level is stored as the integer value of Logger.Level.INFO.
					if (XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "LISTEN_PORT", null) == null) Config.Element("GLOBAL").Add(new XElement("LISTEN_PORT", 5730));
					if (XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "LOG_LEVEL", null) == null) Config.Element("GLOBAL").Add(new XElement("LOG_LEVEL", (int)Logger.Level.INFO));
					if (Config.Element("GLOBAL").Elements("SETTINGS_DIR").FirstOrDefault() == null) Config.Element("GLOBAL").Add(new XElement("SETTINGS_DIR", iniDir));
					// LABEL_DIR depends on SETTINGS_DIR, which is why SETTINGS_DIR is defaulted
					// first.
					if (Config.Element("GLOBAL").Elements("LABEL_DIR").FirstOrDefault() == null) Config.Element("GLOBAL").Add(new XElement("LABEL_DIR", Path.Combine(XmlLinq.ReadXPath(Config, "//GLOBAL/SETTINGS_DIR", ""), "Document", "Label")));
					// The manifest folder is a sibling of LABEL_DIR. With SETTINGS_DIR C:\Cfg,
					// LABEL_DIR is C:\Cfg\Document\Label and MANIFEST_DIR is
					// C:\Cfg\Document\Manifest.
					if (Config.Element("GLOBAL").Elements("MANIFEST_DIR").FirstOrDefault() == null) Config.Element("GLOBAL").Add(new XElement("MANIFEST_DIR", Path.Combine(Path.GetDirectoryName(XmlLinq.ReadXPath(Config, "//GLOBAL/LABEL_DIR", "")), "Manifest")));

					List<XElement> ens = new List<XElement>();

					foreach (string tc in Ini.GetKeys(iniFile, "Engines", 2048)) {
						// The machine-specific [Engines:<machine>] value wins over [Engines], and
						// "N" is used when neither section has the key.
						string disp = Ini.Read(iniFile, "Engines:" + Environment.MachineName, tc, Ini.Read(iniFile, "Engines", tc, "N", 255), 255);
						logConfig.LogDebug($"Engine:{tc}={disp}");
						if (CheckFlag(disp)) {
							string en = tc.ToUpper();
							string loadedlib = null;
							try {
								logConfig.LogDebug($"Loading {en}...");
								loadedlib = $"lormenia.carrier.{en.ToLower()}.dll";
								// The DLL is checked under the base directory. Any enabled engine
								// that fails aborts the whole configuration load.
								if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, loadedlib))) throw new Exception($"{en} library file not found: {loadedlib}");
								logConfig.LogDebug($"Dll: {loadedlib}");

								// Each enabled engine is recorded only as an empty element named
								// after it in upper case.
								XElement xen = new XElement(en);

								loadedlib = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, loadedlib);
								if (!File.Exists(loadedlib)) throw new Exception($"Error loading {en} engine. File not found: {loadedlib}");

								logConfig.LogDebug(xen.ToString());
								ens.Add(xen);
							} catch (Exception ex1) {
								logConfig.LogError(ex1.Message);
								throw new Exception($"Error loading {en} engine.", ex1);
							}
						}
					}
					logConfig.LogDebug(ens.ToString());
					// ENGINES is added even when no engine is enabled, in which case it is empty.
					Config.Element("GLOBAL").Add(new XElement("ENGINES", ens));
					logConfig.Close();
				} catch (Exception ex) {
					// The inner exception keeps the original cause, including the per-engine
					// errors raised above.
					throw new Exception("Error loading configs", ex);
				}
			}
		}
	}
}
