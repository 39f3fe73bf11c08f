/*
 * Connects the LGX shipping host to a postage label web service through the EwsLabelService
 * client. The constructor loads carrier info and the carrier ini into the host's configuration XML
 * and sets the static Initialized flag. Rate, Ship, Void, Close, Validate and BuyPostage each turn
 * an LGX request XElement into service requests, and the responses into a list of LGX result
 * elements. Each operation returns a not-initialized error while the flag is false, then resolves
 * the parties and service from the request; BuyPostage loads only the shipper. Rate and Ship
 * expand every PACKAGE by its QUANTITY into numbered copies, build requests for those copies in
 * the nested transaction lists (Rate lets copies with equal requests share one entry and one
 * call), call the service and sum per-package charges into one Shipment. Caught failures become
 * error elements in the returned list, so one result can carry errors beside a Shipment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using TalvaTo;
using static LGX.LgxCommon;
using System.Text.RegularExpressions;
using CalvoVel;
using EwsLabelService = Endicia.EwsLabelService;

namespace LGX
{
    namespace Carriers
    {
        public partial class Endicia : LgxCommon.ICarrierEngine
        {
            /// <summary>
            /// Per-carrier log, written to LGX-{CarrierClass}.log under the GLOBAL LOG_DIR setting.
            /// Every public operation checks its level to choose between a one-line start entry and
            /// a full dump of the request XML.
            /// </summary>
            Logger log;
            /// <summary>
            /// Host interface handed to the constructor and exposed read-only through LGXI. It
            /// supplies the configuration tree, the country list, transaction parsing, shipper
            /// loading, transaction saving and the proxy used by Close.
            /// </summary>
            LgxInterface LGX;
            /// <summary>
            /// Runtime type name of this engine. It names the log files, the upper-cased engine
            /// element under ENGINES and the ini file in SETTINGS_DIR. It also names the
            /// application setting keys from which Void, Close, Validate and BuyPostage read their
            /// service URLs.
            /// </summary>
            public string CarrierClass { get; }
            public string CarrierName { get; }
            /// <summary>
            /// Loaded once by the constructor and registered in the host's carrier list. Rate and
            /// Ship use it to translate packaging, charge types and label image types, and to read
            /// the territory lists and server URIs.
            /// </summary>
            public CarrierInfo CarrierInfo { get; }
            /// <summary>
            /// Engine element under the host's ENGINES node. The constructor fills it with STATUS,
            /// LOG, the ini settings and the SHIPPERS list, so its STATUS shows whether
            /// initialization got past the ini check.
            /// </summary>
            public XElement XCarrierConfig { get; }
            public Logger Log { get; }
            public LgxInterface LGXI { get { return LGX; } }
            /// <summary>
            /// Names the customs contents types that Ship maps request text onto with
            /// GetEnumSelectionString. Text that maps to nothing, or to Other, is sent as Other,
            /// with the text itself kept as the explanation.
            /// </summary>
            private enum ContentsTypes
            {
                Documents,
                Gift,
                Merchandise,
                Other,
                ReturnedGoods,
                Sample,
                HumanitarianDonation,
                DangerousGoods
            }
            private enum LabelImageType { EPL2, ZPLII, GIF, GIFMONOCHROME, JPEG, JPEGMONOCHROME, PNG, PNGMONOCHROME, BMPMONOCHROME, PDF, PDFVector, PDFVectorWithFonts }
            /// <summary>
            /// Choices for CustomsInfo.NonDeliveryOption; Ship defaults to Return when neither the
            /// request nor the shipper gives one.
            /// </summary>
            private enum NonDeliveryOptions { Return, Abandon }
            /// <summary>
            /// Choices for CustomsInfo.RestrictionType; Ship defaults to the lowercase name none
            /// when both the request and the shipper are silent.
            /// </summary>
            private enum RestrictionTypes { none, Other, Quarantine, SanitaryPhytosanitaryInspection }
            /// <summary>
            /// One customs dialog per engine object, reused for every package that needs prompting.
            /// Ship calls ClearAll before filling it, so rows from an earlier package do not carry
            /// over.
            /// </summary>
            private CalvoVel.FormEndiciaCustoms FormCustoms = new CalvoVel.FormEndiciaCustoms();
            /// <summary>
            /// Path of the carrier ini file, built by the constructor from GLOBAL SETTINGS_DIR and
            /// CarrierClass. Because it is static, the engine constructed last sets it for all
            /// instances.
            /// </summary>
            static string Ini;
            /// <summary>
            /// Static, so shared by every engine instance. The constructor sets it once the ini
            /// file is found and loaded, and each operation answers with a not-initialized error
            /// while it is false.
            /// </summary>
            public static bool Initialized = false;
            /// <summary>
            /// Static scratch slots shared by all methods and instances. A slot holds its value
            /// only until the next write: Ship, for example, parses the package filter into Int[1]
            /// and later overwrites that same slot with address line counts.
            /// </summary>
            static TempVars tmp = new TempVars(10);
            /// <summary>
            /// Groups rate requests by content. The key is the serialized XML of a
            /// PostageRateRequest, so packages whose requests come out identical share one entry,
            /// one service call and one response. The remaining IDictionary members pass straight
            /// through to the inner dictionary.
            /// </summary>
            public class EndiciaRateTransInfoList : IDictionary<string, EndiciaRateTransInfo>
            {
                /// <summary>
                /// Backing dictionary; keys are compared as exact strings of the serialized XML.
                /// </summary>
                Dictionary<string, EndiciaRateTransInfo> _RateTransInfoList;

                public EndiciaRateTransInfoList()
                {
                    this._RateTransInfoList = new Dictionary<string, EndiciaRateTransInfo>();
                }

                /// <summary>
                /// Adds a package to the entry for an equal request, or opens a new entry. With
                /// three packages whose requests serialize alike, the first call creates the entry
                /// with PackageNumbers {1}, and the next two grow it to {1, 2, 3}.
                /// </summary>
                public void Add(int PackageNumber, EwsLabelService.PostageRateRequest RateRequest)
                {
                    // Any field that differs, such as weight, dimensions or ZIP, yields a
                    // different key and therefore a separate service call.
                    string KeyRequest = XML.GetXmlFromObject(RateRequest);
                    if (_RateTransInfoList.ContainsKey(KeyRequest)) _RateTransInfoList[KeyRequest].PackageNumbers.Add(PackageNumber);
                    else _RateTransInfoList.Add(KeyRequest, new EndiciaRateTransInfo(PackageNumber, RateRequest));
                }

                /// <summary>
                /// Reads through to the dictionary, so a missing key throws KeyNotFoundException.
                /// Rate indexes only with keys taken from Keys or from an entry it has just
                /// matched.
                /// </summary>
                public EndiciaRateTransInfo this[string key] { get { return _RateTransInfoList[key]; } set { _RateTransInfoList[key] = value; } }
                public ICollection<string> Keys { get { return _RateTransInfoList.Keys; } }
                public ICollection<EndiciaRateTransInfo> Values { get { return _RateTransInfoList.Values; } }

                public int Count { get { return _RateTransInfoList.Count; } }

                public bool IsReadOnly { get { return ((ICollection<KeyValuePair<string, EndiciaRateTransInfo>>)_RateTransInfoList).IsReadOnly; } }

                /// <summary>
                /// Unlike the package overload, this one throws ArgumentException on a key that is
                /// already present instead of merging.
                /// </summary>
                public void Add(string key, EndiciaRateTransInfo value)
                {
                    ((IDictionary<string, EndiciaRateTransInfo>)_RateTransInfoList).Add(key, value);
                }

                public void Add(KeyValuePair<string, EndiciaRateTransInfo> item)
                {
                    ((ICollection<KeyValuePair<string, EndiciaRateTransInfo>>)_RateTransInfoList).Add(item);
                }

                public void Clear()
                {
                    ((ICollection<KeyValuePair<string, EndiciaRateTransInfo>>)_RateTransInfoList).Clear();
                }

                public bool Contains(KeyValuePair<string, EndiciaRateTransInfo> item)
                {
                    return ((ICollection<KeyValuePair<string, EndiciaRateTransInfo>>)_RateTransInfoList).Contains(item);
                }

                public bool ContainsKey(string key)
                {
                    return ((IDictionary<string, EndiciaRateTransInfo>)_RateTransInfoList).ContainsKey(key);
                }

                public void CopyTo(KeyValuePair<string, EndiciaRateTransInfo>[] array, int arrayIndex)
                {
                    ((ICollection<KeyValuePair<string, EndiciaRateTransInfo>>)_RateTransInfoList).CopyTo(array, arrayIndex);
                }

                public IEnumerator<KeyValuePair<string, EndiciaRateTransInfo>> GetEnumerator()
                {
                    return ((IEnumerable<KeyValuePair<string, EndiciaRateTransInfo>>)_RateTransInfoList).GetEnumerator();
                }

                public bool Remove(string key)
                {
                    return ((IDictionary<string, EndiciaRateTransInfo>)_RateTransInfoList).Remove(key);
                }

                public bool Remove(KeyValuePair<string, EndiciaRateTransInfo> item)
                {
                    return ((ICollection<KeyValuePair<string, EndiciaRateTransInfo>>)_RateTransInfoList).Remove(item);
                }

                public bool TryGetValue(string key, out EndiciaRateTransInfo value)
                {
                    return ((IDictionary<string, EndiciaRateTransInfo>)_RateTransInfoList).TryGetValue(key, out value);
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return ((System.Collections.IEnumerable)_RateTransInfoList).GetEnumerator();
                }
            }
            /// <summary>
            /// One distinct rate request together with every package number that shares it.
            /// RateResponse stays null until the service call for that request returns.
            /// </summary>
            public class EndiciaRateTransInfo
            {
                public List<int> PackageNumbers { get; set; }
                public EwsLabelService.PostageRateRequest RateRequest { get; }
                public EwsLabelService.PostageRateResponse RateResponse { get; set; }
                /// <summary>
                /// Starts the package list with the package that first produced this request; Add
                /// on the list appends later duplicates.
                /// </summary>
                public EndiciaRateTransInfo(int PackageNumber, EwsLabelService.PostageRateRequest RateRequest)
                {
                    this.PackageNumbers = new List<int>() { PackageNumber };
                    this.RateRequest = RateRequest;
                }
            }
            /// <summary>
            /// Ordered list holding one label request per package copy that Ship builds. Ship
            /// numbers its results by position in this list, starting at 1.
            /// </summary>
            public class EndiciaShipTransInfoList : IList<EndiciaShipTransInfo>
            {
                /// <summary>
                /// Backing list; insertion order is package order.
                /// </summary>
                List<EndiciaShipTransInfo> _ShipTransList;

                public EndiciaShipTransInfoList()
                {
                    this._ShipTransList = new List<EndiciaShipTransInfo>();
                }

                public EndiciaShipTransInfo this[int index] { get { return _ShipTransList[index]; } set { _ShipTransList[index] = value; } }

                public int Count { get { return _ShipTransList.Count; } }

                public bool IsReadOnly { get { return ((ICollection<EndiciaShipTransInfo>)_ShipTransList).IsReadOnly; } }

                /// <summary>
                /// Wraps the request in a new record with no response yet and appends it, keeping
                /// package order.
                /// </summary>
                public void Add(EwsLabelService.LabelRequest ShipRequest)
                {
                    EndiciaShipTransInfo ST = new EndiciaShipTransInfo(ShipRequest);
                    Add(ST);
                }

                public void Add(EndiciaShipTransInfo item)
                {
                    ((ICollection<EndiciaShipTransInfo>)_ShipTransList).Add(item);
                }

                public void Clear()
                {
                    ((ICollection<EndiciaShipTransInfo>)_ShipTransList).Clear();
                }

                public bool Contains(EndiciaShipTransInfo item)
                {
                    return ((ICollection<EndiciaShipTransInfo>)_ShipTransList).Contains(item);
                }

                public void CopyTo(EndiciaShipTransInfo[] array, int arrayIndex)
                {
                    ((ICollection<EndiciaShipTransInfo>)_ShipTransList).CopyTo(array, arrayIndex);
                }

                public IEnumerator<EndiciaShipTransInfo> GetEnumerator()
                {
                    return ((IEnumerable<EndiciaShipTransInfo>)_ShipTransList).GetEnumerator();
                }

                public int IndexOf(EndiciaShipTransInfo item)
                {
                    return ((IList<EndiciaShipTransInfo>)_ShipTransList).IndexOf(item);
                }

                public void Insert(int index, EndiciaShipTransInfo item)
                {
                    ((IList<EndiciaShipTransInfo>)_ShipTransList).Insert(index, item);
                }

                public bool Remove(EndiciaShipTransInfo item)
                {
                    return ((ICollection<EndiciaShipTransInfo>)_ShipTransList).Remove(item);
                }

                public void RemoveAt(int index)
                {
                    ((IList<EndiciaShipTransInfo>)_ShipTransList).RemoveAt(index);
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return ((System.Collections.IEnumerable)_ShipTransList).GetEnumerator();
                }
            }
            /// <summary>
            /// One label request and the response it received. ShipResponse stays null when the
            /// call threw, and Ship then reports no response for that package.
            /// </summary>
            public class EndiciaShipTransInfo
            {
                public EwsLabelService.LabelRequest ShipRequest { get; }
                public EwsLabelService.LabelRequestResponse ShipResponse { get; set; }
                public EndiciaShipTransInfo(EwsLabelService.LabelRequest ShipRequest)
                {
                    this.ShipRequest = ShipRequest;
                }
            }
            /// <summary>
            /// Masks the pass phrase before request XML is logged. A null input returns null.
            /// Otherwise the text of every PassPhrase element, with the tag name matched in any
            /// letter case, becomes four asterisks: &lt;PassPhrase&gt;abc&lt;/PassPhrase&gt; is
            /// logged as &lt;PassPhrase&gt;****&lt;/PassPhrase&gt;.
            /// </summary>
            private static string HidePassPhrase(string xml)
            {
                if (xml == null) return xml;
                // The pattern [^<]* stops at the next tag, so a match covers only a PassPhrase
                // element that holds plain text.
                return Regex.Replace(xml, "<PassPhrase>[^<]*</PassPhrase>", "<PassPhrase>****</PassPhrase>", RegexOptions.IgnoreCase);
            }
            /// <summary>
            /// Builds and registers the engine. The config, shipper and status elements it writes
            /// into the host's XML are what the operations read later, and Initialized is set only
            /// on the path where the ini file exists.
            /// </summary>
            public Endicia(ref LgxInterface LGXI)
            {
                //Ensure TLS12 always used.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                // Taken from the runtime type, so a subclass would get its own log, ini and config
                // names.
                CarrierClass = GetType().Name;
                LGX = LGXI;
                Logger initLog = new Logger(this.CarrierClass + "-init.log");
                // The log level is the integer in GLOBAL LOG_LEVEL, default 1, cast to
                // Logger.Level. int.Parse throws on non-numeric text, so a bad level stops
                // construction.
                log = new Logger(System.IO.Path.Combine(XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "LOG_DIR"), string.Format("LGX-{0}.log", this.CarrierClass)),
                    (Logger.Level)int.Parse(XmlLinq.TryGetElementValue(LGX.Config.Element("GLOBAL"), "LOG_LEVEL", "1")), 20000000);
                log.LogInfo($"{CarrierClass}.Initialize(): Start.");
                log.LogDebug("LoadCarrierInfo...");
                // Carrier info is loaded first because the host registration below and all later
                // translations depend on it.
                CarrierInfo = LoadCarrierInfo();
                log.LogDebug(Newtonsoft.Json.JsonConvert.SerializeObject(CarrierInfo));
                LGXI.Carriers.Add(CarrierInfo);
                //Carrier configuration element
                if (LGXI.Config.Element(ENGINES).Element(CarrierClass.ToUpper()) == null) LGXI.Config.Element(ENGINES).Add(new XElement(CarrierClass.ToUpper()));
                // The engine element is created on first use of this engine name, so the STATUS
                // and LOG children below always have a parent.
                XCarrierConfig = LGXI.Config.Element(ENGINES).Element(CarrierClass.ToUpper());
                // The Initializing... status marks an engine whose setup has not finished. The
                // branches below replace it with an error or with INITIALIZED.
                XCarrierConfig.Add(new XElement(STATUS, "Initializing..."));
                // Records the log file name and level so the host can find this engine's log.
                XCarrierConfig.Add(new XElement(LOG, new XElement(LOGFILE, this.log.GetFilename()), new XElement(LOGLEVEL, this.log.GetLevel())));
                // The ini file is named after the class, for example Endicia.ini, inside the
                // SETTINGS_DIR folder.
                Ini = System.IO.Path.Combine(XmlLinq.TryGetElementValue(LGX.Config.Element(GLOBAL), "SETTINGS_DIR"), $"{CarrierClass}.ini");
                // Without the ini, the STATUS text is replaced by an error element and Initialized
                // keeps its previous value. An engine built first, with no ini, therefore answers
                // every call with the not-initialized error.
                if (!System.IO.File.Exists(Ini))
                {
                    XCarrierConfig.Element(STATUS).RemoveAll();
                    XCarrierConfig.Element(STATUS).Add(CreateXError(String.Format("Config file not found: {0}", Ini)));
                }
                else
                {
                    // At DEBUG or above, writes each embedded resource name of this assembly to
                    // the log.
                    if (log.GetLevel() >= TalvaTo.Logger.Level.DEBUG)
                    {
                        log.LogDebug("Assembly resources:");
                        foreach (string s in Assembly.GetExecutingAssembly().GetManifestResourceNames()) log.LogDebug(s, false);
                    }
                    //Load carrier settings from ini file.
                    log.LogDebug(String.Format("Load Carrier settings from \"{0}\"...", Ini));
                    // The settings element is held in tmp.Obj[0] only long enough to test it for
                    // null; a null result leaves the settings out.
                    if ((tmp.Obj[0] = LGX.LoadCarrierSettings(Ini)) != null) XCarrierConfig.Add(tmp.Obj[0]);
                    //Load available shippers from ini.
                    log.LogDebug("Add shippers...");
                    // Adds the SHIPPERS element that the debug line below, and later transaction
                    // parsing, read back.
                    XCarrierConfig.Add(LGX.LoadShippers(Ini));
                    // Overwrites the Initializing... text written earlier.
                    XmlLinq.SetOrAddElementValue(XCarrierConfig, STATUS, "INITIALIZED");
                    log.LogDebug("Shippers: " + XCarrierConfig.Element(SHIPPERS).ToString());
                    log.LogInfo($"{CarrierClass}.Initialize(): End.");
                    // Set last, after every config step has succeeded. An exception before this
                    // point leaves it unchanged and propagates out of the constructor.
                    Initialized = true;
                }
            }

            /// <summary>
            /// Prices the request's packages. The returned list may hold error elements for failed
            /// calls and, unless an outer exception occurs, one Shipment element with per-package
            /// and summed charges.
            /// </summary>
            public List<XElement> Rate(XElement XRq)
            {
                // Below DEBUG only a start line is logged; at DEBUG the whole request XML is
                // written.
                if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo($"{CarrierClass}.Rate() start...");
                else log.LogDebug($"{CarrierClass}.Rate() start:\n{XRq.ToString()}");
                List<XElement> result = new List<XElement>();
                // Returns a single error element, without reading the request, when no engine has
                // finished initialization.
                if (!Initialized)
                {
                    result.Add(new XElement(ERROR, $"{CarrierName} not initialized."));
                    return result;
                }
                ShipTransactionInfo stInfo;
                try
                {
                    // Resolves shipper, origin, consignee, service and server environment from the
                    // request. Any exception becomes an ERROR element with a MESSAGE child and
                    // ends the call.
                    stInfo = LGX.InitializeTransactionInfo(XRq);
                }
                catch (Exception ex)
                {
                    log.LogError(ex.Message);
                    log.LogDebug($"{ex.ToString()}", false);
                    result.Add(new XElement(ERROR, new XElement("MESSAGE", ex.Message)));
                    return result;
                }
                //Generate request
                EndiciaRateTransInfoList RTInfoList = new EndiciaRateTransInfoList();
                try
                {
                    log.LogDebug("Build transaction...");
                    int? pkgFilter = new int?();
                    // CURRENT_PACKAGE, when it parses as an integer, restricts the work to that
                    // one package copy. The value is copied out of the shared tmp.Int[1] slot at
                    // once.
                    if (int.TryParse(XmlLinq.ReadXPath(XRq, "//PACKAGES/CURRENT_PACKAGE", ""), out tmp.Int[1])) pkgFilter = tmp.Int[1];
                    // iPkgNo counts package copies from 1 across all PACKAGE elements in document
                    // order. It is the number used for filtering, grouping and results.
                    int iPkgNo = 0;
                    int iPkgCount = 0;
                    foreach (XElement xPkg in XRq.Descendants(PACKAGE))
                    {
                        // QUANTITY, default 1, repeats a PACKAGE: a PACKAGE with QUANTITY 3 that
                        // starts at number n yields n, n+1 and n+2. The limit is read again on
                        // each pass.
                        for (int p = 0; p < XmlLinq.GetElementValueOrDefault(xPkg, QUANTITY, 1); p++)
                        {
                            iPkgNo++;
                            // With a filter of 3, copies 1 and 2 are skipped by continue, and copy
                            // 4 ends the inner loop by break, so only copy 3 gets a request. Each
                            // later PACKAGE still enters the loop once, takes the next number and
                            // breaks at once.
                            if (pkgFilter.HasValue)
                            {
                                if (pkgFilter > iPkgNo) continue;
                                if (pkgFilter < iPkgNo) break;
                            }
                            else if (p > 0)
                            {
                                // Without a filter, every copy after the first of a PACKAGE reuses
                                // the previous copy's request: the entry holding iPkgNo - 1 gets
                                // iPkgNo added. A QUANTITY 3 line thus makes one request that
                                // lists three packages.
                                RTInfoList[RTInfoList.First(rq => rq.Value.PackageNumbers.Contains(iPkgNo - 1)).Key].PackageNumbers.Add(iPkgNo);
                                continue;
                            }
                            string sTest = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, TEST, "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
                            // Each request sends the shipper's ACCOUNT and PASSPHRASE as the
                            // certified intermediary. The fixed flags go out as the strings TRUE
                            // and FALSE, and DateAdvance is 0.
                            EwsLabelService.PostageRateRequest EndiciaRequest = new EwsLabelService.PostageRateRequest();
                            EndiciaRequest.RequesterID = "YOUR_REQUESTER_ID";
                            EndiciaRequest.CertifiedIntermediary = new EwsLabelService.CertifiedIntermediary();
                            EndiciaRequest.CertifiedIntermediary.AccountID = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, ACCOUNT, "");
                            EndiciaRequest.CertifiedIntermediary.PassPhrase = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, PASSPHRASE, "");
                            EndiciaRequest.Machinable = "TRUE";
                            EndiciaRequest.DeliveryTimeDays = "TRUE";
                            EndiciaRequest.EstimatedDeliveryDate = "TRUE";
                            EndiciaRequest.DateAdvance = 0;
                            EndiciaRequest.SundayHolidayDelivery = "FALSE";
                            EndiciaRequest.LiveAnimalSurcharge = "FALSE";
                            //Service Defaults
                            log.LogDebug("Setting service info...");
                            // MailClass is the service's carrier id. The result loop later picks
                            // the price whose MailClass equals it.
                            EndiciaRequest.MailClass = stInfo.Service.CarrierServiceId;
                            // The LGX PACKAGING code is translated to a carrier mail piece shape;
                            // a missing code is passed to the translation as empty text.
                            EndiciaRequest.MailpieceShape = CarrierInfo.GetCarrierPackaging(XmlLinq.GetElementValueOrDefault(xPkg, PACKAGING, ""));
                            //Service Options
                            log.LogDebug("Setting service options...");
                            EndiciaRequest.Services = new EwsLabelService.SpecialServices();
                            // SIGNATURE_OPTION under COMMON, default NO. A value that CheckFlag
                            // matches against the yes values plus REQUIRED turns on signature
                            // confirmation; ADULT in any case turns on adult signature; anything
                            // else leaves both off.
                            tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "NO");
                            tmp.Str[2] = null;
                            if (CheckFlag(tmp.Str[1].ToUpper(), YesValues.Append("REQUIRED"))) EndiciaRequest.Services.SignatureConfirmation = "ON";
                            else if (tmp.Str[1].ToUpper().Equals("ADULT")) EndiciaRequest.Services.AdultSignature = "ON";
                            // COMMON/INSURED turns on insured mail, and a package HAZARDOUS flag,
                            // default N, marks the contents as Hazmat.
                            if (CheckFlag(XmlLinq.ReadXPath(XRq, "//COMMON/INSURED", ""))) EndiciaRequest.Services.InsuredMail = "ON";
                            if (CheckFlag(XmlLinq.GetElementValueOrDefault(xPkg, HAZARDOUS, "N"))) EndiciaRequest.SpecialContents = "Hazmat";
                            //Package
                            log.LogDebug("Setting package info...");
                            // WEIGHT is read in pounds and sent in ounces, so 2.5 becomes 40. A
                            // missing weight sends 0.
                            double pkgWeight = XmlLinq.GetElementValueOrDefault(xPkg, WEIGHT, 0.0);
                            pkgWeight = pkgWeight * 16.0;
                            EndiciaRequest.WeightOz = pkgWeight;
                            // DIMENSION, or else DIMENSIONS, is read as LxWxH with the x in either
                            // case, for example 12x10x4. Text that does not split into exactly
                            // three parts sends no dimensions, and a part that is not a number
                            // throws to the outer catch.
                            tmp.Str[0] = XmlLinq.GetElementValueOrDefault(xPkg, DIMENSION, XmlLinq.GetElementValueOrDefault(xPkg, DIMENSIONS, "")).ToUpper();
                            string[] sDim = tmp.Str[0].Split(new string[] { "X" }, StringSplitOptions.None);
                            if (sDim.Length == 3)
                            {
                                double[] dim = { double.Parse(sDim[0]), double.Parse(sDim[1]), double.Parse(sDim[2]) };
                                EndiciaRequest.MailpieceDimensions = new EwsLabelService.Dimensions();
                                // Dimensions.GetLength, GetWidth and GetHeight choose the three
                                // values from the parsed numbers.
                                EndiciaRequest.MailpieceDimensions.Length = Dimensions.GetLength(dim);
                                EndiciaRequest.MailpieceDimensions.Width = Dimensions.GetWidth(dim);
                                EndiciaRequest.MailpieceDimensions.Height = Dimensions.GetHeight(dim);
                            }
                            // The insured value is the package VALUE in N2 format, so 1234.5 is
                            // sent as 1,234.50 under a culture that groups with commas. It is sent
                            // only when insurance is on and the value is above zero.
                            if (EndiciaRequest.Services.InsuredMail == "ON")
                            {
                                double val = XmlLinq.GetElementValueOrDefault(xPkg, VALUE, 0.0);
                                if (val > 0) EndiciaRequest.InsuredValue = val.ToString("N2");
                            }
                            //Origin
                            //Get ZIP, zip3, zip4
                            log.LogDebug("Setting origin info...");
                            // An empty origin country defaults to US; only US postal codes are
                            // normalized below.
                            EndiciaRequest.FromPostalCode = stInfo.Origin.Zip;
                            EndiciaRequest.FromCountryCode = stInfo.Origin.Country;
                            if (StringTools.NullOrEmpty(EndiciaRequest.FromCountryCode)) EndiciaRequest.FromCountryCode = "US";
                            // A ZIP+4 such as 12345-6789 is cut to 12345, and a longer code
                            // without a hyphen, such as 123456789, is cut to its first five
                            // characters. The +4 part lands in tmp.Str[2], but rate requests do
                            // not send it.
                            if (EndiciaRequest.FromCountryCode == "US")
                            {
                                tmp.Str[1] = EndiciaRequest.FromPostalCode;
                                if (tmp.Str[1].Contains("-"))
                                {
                                    tmp.Str[2] = tmp.Str[1].Split('-')[1];
                                    tmp.Str[1] = tmp.Str[1].Split('-')[0];
                                    EndiciaRequest.FromPostalCode = tmp.Str[1];
                                }
                                else if (tmp.Str[1].Length > 5) EndiciaRequest.FromPostalCode = tmp.Str[1].Substring(0, 5);
                            }
                            //Destination
                            log.LogDebug("Setting destination info...");
                            // An empty destination country becomes US only when the service's
                            // INTERNATIONAL value, default N, is one of the no values. An
                            // international service with no country keeps the empty code.
                            EndiciaRequest.ToState = stInfo.Consignee.State;
                            EndiciaRequest.ToPostalCode = stInfo.Consignee.Zip;
                            EndiciaRequest.ToCountryCode = stInfo.Consignee.Country;
                            if (StringTools.NullOrEmpty(EndiciaRequest.ToCountryCode)) if (NoValues.Contains(XmlLinq.GetElementValueOrDefault(stInfo.Service.Xml, "INTERNATIONAL", "N"), StringComparer.CurrentCultureIgnoreCase)) EndiciaRequest.ToCountryCode = "US";
                            // A country code found in the us-territory list is treated as a US
                            // state: the code moves to ToState and ToCountryCode becomes US, so
                            // the ZIP step below applies too.
                            if (CarrierInfo.Settings.Lists["us-territory"].Contains(EndiciaRequest.ToCountryCode))
                            {
                                EndiciaRequest.ToState = EndiciaRequest.ToCountryCode;
                                EndiciaRequest.ToCountryCode = "US";
                            }
                            // Destination ZIPs are cut the same way as the origin's.
                            if (EndiciaRequest.ToCountryCode == "US")
                            {
                                tmp.Str[1] = EndiciaRequest.ToPostalCode;
                                if (tmp.Str[1].Contains("-"))
                                {
                                    tmp.Str[2] = tmp.Str[1].Split('-')[1];
                                    tmp.Str[1] = tmp.Str[1].Split('-')[0];
                                    EndiciaRequest.ToPostalCode = tmp.Str[1];
                                }
                                else if (tmp.Str[1].Length > 5) EndiciaRequest.ToPostalCode = tmp.Str[1].Substring(0, 5);
                            }
                            //ResponseOptions
                            EndiciaRequest.ResponseOptions = new EwsLabelService.ResponseOptions();
                            // Asks for the PostagePrice breakdown that the result loop reads.
                            EndiciaRequest.ResponseOptions.PostagePrice = "TRUE";
                            // The request is logged with its pass phrase masked by HidePassPhrase.
                            log.LogDebug($"Request:\n{HidePassPhrase(XML.GetXmlFromObject(EndiciaRequest))}");
                            // Add merges this request into an existing entry when its XML matches,
                            // so identical packages cost one call.
                            RTInfoList.Add(iPkgNo, EndiciaRequest);
                        }
                    }
                    // iPkgCount is the last package number reached. With a filter it also counts
                    // the one number taken by each PACKAGE after the filtered copy.
                    iPkgCount = iPkgNo;
                    //Submit request
                    foreach(string key in RTInfoList.Keys)
                    {
                        // A fresh service client is created for each distinct request and disposed
                        // after its call. A failure on one request is recorded, and the loop goes
                        // on to the next.
                        using (var endiciaService = new EwsLabelService.EwsLabelService())
                        {
                            try
                            {
                                // The endpoint is the server URI configured for the transaction's
                                // server environment, with /LabelService/EwsLabelService.asmx
                                // appended.
                                endiciaService.Url = $"{CarrierInfo.Settings.Servers[stInfo.ServerEnvironment].uri}/LabelService/EwsLabelService.asmx";
                                log.LogDebug($"URL: {endiciaService.Url}");
                                // The response is stored on the shared entry, so every package in
                                // its PackageNumbers reads the same response.
                                RTInfoList[key].RateResponse = endiciaService.CalculatePostageRate(RTInfoList[key].RateRequest);
                                log.LogDebug($"Response:\n{XML.GetXmlFromObject(RTInfoList[key].RateResponse)}");
                            }
                            catch (System.ServiceModel.FaultException fx)
                            {
                                // A FaultException becomes an error element carrying its code
                                // name. RateResponse stays null for this request.
                                result.Add(CreateXError(fx.Message, fx.Code.Name));
                            }
                            catch (Exception ex)
                            {
                                // Other exceptions are logged and turned into an error element;
                                // RateResponse stays null here too.
                                log.LogError(ex.Message);
                                log.LogDebug(ex.ToString());
                                result.Add(CreateXError(ex.Message));
                            }
                        }
                    }

                    // A fresh Charges object is made for the shipment, so a call where nothing
                    // prices still returns a Shipment with no packages.
                    Shipment shp = new Shipment();
                    shp.ActualRate = new Charges();
                    //Accumulate store all the rates found per each packages  
                    for (iPkgNo = 1; iPkgNo <= iPkgCount; iPkgNo++)
                    {
                        // Each package number is priced from the entry that lists it. A response
                        // shared by three packages is therefore added to the shipment three times:
                        // three copies at 8.50 give a shipment total of 25.50.
                        var RateTrans = RTInfoList.FirstOrDefault(X => X.Value.PackageNumbers.Contains(iPkgNo)).Value;
                        // A package the filter left out has no request, and a request that failed
                        // has no response and already gave its error; both are skipped.
                        if (RateTrans == null || RateTrans.RateResponse == null) continue;
                        EwsLabelService.PostageRateResponse rateResponse = RateTrans.RateResponse;
                        // A non-zero Status is a service-level error. It is reported with the
                        // status as its code, and that package adds nothing to the totals.
                        if(rateResponse.Status!=0)
                        {
                            result.Add(CreateXError(rateResponse.ErrorMessage, rateResponse.Status.ToString()));
                        } else
                        {
                            // Picks the price for the requested MailClass from the returned list.
                            // If none matches, postagePrice is null, and the next lines throw to
                            // the outer catch, so no Shipment is added.
                            EwsLabelService.PostagePrice postagePrice = rateResponse.PostagePrice.FirstOrDefault(P => P.MailClass.Equals(RateTrans.RateRequest.MailClass));
                            Package pkg = new Package();
                            pkg.ActualRate = new Charges();
                            // Total, base postage and the fee total are kept per package and
                            // summed into the shipment. The fee total is stored under the SPECIAL
                            // charge type.
                            pkg.ActualRate.Total = postagePrice.TotalAmount;
                            shp.ActualRate.Total += pkg.ActualRate.Total;
                            pkg.ActualRate.Base = postagePrice.Postage.TotalAmount;
                            shp.ActualRate.Base += pkg.ActualRate.Base;
                            pkg.ActualRate.SetCharge("SPECIAL", postagePrice.Fees.TotalAmount);
                            shp.ActualRate.SetCharge("SPECIAL", shp.ActualRate.GetCharge("SPECIAL") + postagePrice.Fees.TotalAmount);
                            //Other fees
                            foreach (PropertyInfo p in postagePrice.Fees.GetType().GetProperties().Where(X=> !X.Name.Equals("TotalAmount", StringComparison.OrdinalIgnoreCase )))
                            {
                                // Every Fees property other than TotalAmount is logged; only
                                // decimal properties above zero become charges.
                                log.LogDebug($"{p.Name}[{p.PropertyType}]={p.GetValue(postagePrice.Fees)}", false);
                                if (p.PropertyType.Equals(typeof(decimal)))
                                {
                                    decimal val = (decimal)p.GetValue(postagePrice.Fees);
                                    if (val > decimal.Zero)
                                    {
                                        // Each fee property is mapped to an LGX charge type
                                        // through CarrierInfo. Without a mapping it becomes OTHER_
                                        // plus its upper-cased name, so a property Foo worth 1.25
                                        // adds 1.25 under OTHER_FOO to both the package and the
                                        // shipment.
                                        string ChargeType = CarrierInfo.GetLgxChargeType(p.Name, $"OTHER_{p.Name.ToUpper()}");
                                        pkg.ActualRate.SetCharge(ChargeType, val);
                                        shp.ActualRate.SetCharge(ChargeType, shp.ActualRate.GetCharge(ChargeType) + val);
                                    }
                                }
                            }
                            // Only priced packages are added, so the shipment's package list can
                            // be shorter than the package count.
                            shp.Packages.Add(pkg);
                        }
                    }
                    // The Shipment element follows any error elements already in the list.
                    result.Add(shp.Xml);
                } 
                catch(Exception ex)
                {
                    // Any exception while building, pricing or summing becomes one error element
                    // here; entries already in the list stay.
                    result.Add(CreateXError(ex.Message));
                }

                log.LogDebug($"Result:\n{result.ToString()}");
                log.LogInfo($"{CarrierClass}.Rate() end.");
                return result;
            }
            /// <summary>
            /// Requests a label for every package copy. Unlike Rate, each copy gets its own request
            /// even when copies are identical, so QUANTITY 3 sends three label requests. The result
            /// holds errors for failed packages plus one Shipment with the successful packages'
            /// charges and label documents.
            /// </summary>
            public List<XElement> Ship(XElement XRq)
            {
                if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo($"{CarrierClass}.Ship() start...");
                else log.LogDebug($"{CarrierClass}.Ship() start:\n{XRq.ToString()}");
                List<XElement> result = new List<XElement>();
                if (!Initialized)
                {
                    result.Add(new XElement(ERROR, $"{CarrierName} not initialized."));
                    return result;
                }
                ShipTransactionInfo stInfo;
                try
                {
                    // Resolves parties and service as in Rate; a failure ends the call with an
                    // ERROR element that has a MESSAGE child.
                    stInfo = LGX.InitializeTransactionInfo(XRq);
                }
                catch (Exception e)
                {
                    log.LogError(e.Message);
                    log.LogDebug($"{e.ToString()}", false);
                    result.Add(new XElement(ERROR, new XElement(MESSAGE, e.Message)));
                    return result;
                }
                //Generate request
                EndiciaShipTransInfoList STInfoList = new EndiciaShipTransInfoList();
                try
                {
                    log.LogDebug("Build transaction...");
                    // The label type comes from the first source that has one: the request's
                    // PRINT_SETTINGS/LABEL_TYPE, the shipper's LABEL_TYPE, this engine's
                    // LABEL_TYPE in the config, then GLOBAL/LABEL_TYPE, and otherwise empty text.
                    string imageFormat = XmlLinq.ReadXPath(XRq, "//PRINT_SETTINGS/LABEL_TYPE", XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, LABEL_TYPE, XmlLinq.ReadXPath(LGX.Config, $"//{CarrierClass}/LABEL_TYPE", XmlLinq.ReadXPath(LGX.Config, $"//GLOBAL/LABEL_TYPE", ""))));
                    // The label-image-type translation of that type supplies the
                    // carrier-image-type, resolution, optional valid-rotations and save-type
                    // values used for every package below.
                    Translations t = CarrierInfo.GetLgxTranslations("label-image-type", imageFormat);
                    int? pkgFilter = new int?();
                    // Same package filter as Rate. The value leaves tmp.Int[1] right away, before
                    // that slot is reused for address line counts.
                    if (int.TryParse(XmlLinq.ReadXPath(XRq, "//PACKAGES/CURRENT_PACKAGE", ""), out tmp.Int[1])) pkgFilter = tmp.Int[1];
                    int iPkgNo = 0;
                    int iPkgCount = 0;
                    foreach (XElement xPkg in XRq.Descendants(PACKAGE))
                    {
                        // Every copy of a QUANTITY builds a complete request; Ship has no sharing
                        // step like Rate's.
                        for (int p = 0; p < XmlLinq.GetElementValueOrDefault(xPkg, QUANTITY, 1); p++)
                        {
                            iPkgNo++;
                            // With a filter only the matching copy is built; continue and break
                            // work as in Rate.
                            if (pkgFilter.HasValue)
                            {
                                if (pkgFilter > iPkgNo) continue;
                                if (pkgFilter < iPkgNo) break;
                            }
                            EwsLabelService.LabelRequest EndiciaRequest = new EwsLabelService.LabelRequest();
                            // TESTMODE, default NO, marks the request as a test when its value is
                            // one of the yes values; otherwise Test is left unset.
                            if (YesValues.Contains(XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, TESTMODE, "NO"))) EndiciaRequest.Test = "YES";
                            EndiciaRequest.RequesterID = "YOUR_REQUESTER_ID";
                            // LSECUSTOMERID from the shipper becomes the partner customer id, and
                            // ACCOUNT and PASSPHRASE are sent directly on the request.
                            EndiciaRequest.PartnerCustomerID = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, "LSECUSTOMERID", "");
                            EndiciaRequest.AccountID = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, ACCOUNT, "");
                            EndiciaRequest.PassPhrase = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, PASSPHRASE, "");
                            // The partner transaction id is the local time in the current
                            // culture's default format.
                            EndiciaRequest.PartnerTransactionID = DateTime.Now.ToString();
                            // DateAdvance is the number of whole days from today to the ship date.
                            // A ship date two days ahead gives 2, and a missing ship date gives 0.
                            // The default is written as the current culture's short date and
                            // read back with DateTime.Parse under the same culture.
                            EndiciaRequest.DateAdvance = (DateTime.Parse(XmlLinq.ReadXPath(XRq, "//SHIPMENT//SHIPDATE", DateTime.Today.ToString("d"))) - DateTime.Today).Days;
                            // Asks for the PostagePrice breakdown that the result loop reads.
                            EndiciaRequest.ResponseOptions = new EwsLabelService.ResponseOptions() { PostagePrice = "TRUE" };
                            EndiciaRequest.Machinable = "TRUE";
                            EndiciaRequest.EstimatedDeliveryDate = "TRUE";
                            log.LogDebug("Setting service info...");
                            // Mail class and shape are set as in Rate.
                            EndiciaRequest.MailClass = stInfo.Service.CarrierServiceId;
                            EndiciaRequest.MailpieceShape = CarrierInfo.GetCarrierPackaging(XmlLinq.GetElementValueOrDefault(xPkg, PACKAGING, ""));
                            //Origin
                            log.LogDebug("Setting origin info...");
                            EndiciaRequest.FromCompany = stInfo.Origin.Company;
                            log.LogDebug($"Company: {EndiciaRequest.FromCompany}");
                            EndiciaRequest.FromName = stInfo.Origin.Contact;
                            log.LogDebug($"Contact: {EndiciaRequest.FromName}");
                            // Up to four origin address lines map to ReturnAddress1 through
                            // ReturnAddress4 in order. Lines past the fourth are dropped, and
                            // missing lines leave their fields unset; tmp.Int[1] holds the line
                            // count.
                            tmp.Int[1] = stInfo.Origin.Address.Length;
                            if (tmp.Int[1] >= 1)
                            {
                                EndiciaRequest.ReturnAddress1 = stInfo.Origin.Address[0];
                                log.LogDebug($"Address 1: {EndiciaRequest.ReturnAddress1}");
                            }
                            if (tmp.Int[1] >= 2)
                            {
                                EndiciaRequest.ReturnAddress2 = stInfo.Origin.Address[1];
                                log.LogDebug($"Address 2: {EndiciaRequest.ReturnAddress2}");
                            }
                            if (tmp.Int[1] >= 3)
                            {
                                EndiciaRequest.ReturnAddress3 = stInfo.Origin.Address[2];
                                log.LogDebug($"Address 3: {EndiciaRequest.ReturnAddress3}");
                            }
                            if (tmp.Int[1] >= 4)
                            {
                                EndiciaRequest.ReturnAddress4 = stInfo.Origin.Address[3];
                                log.LogDebug($"Address 4: {EndiciaRequest.ReturnAddress4}");
                            }
                            EndiciaRequest.FromCity = stInfo.Origin.City;
                            log.LogDebug($"City: {EndiciaRequest.FromCity}");
                            EndiciaRequest.FromState = stInfo.Origin.State;
                            log.LogDebug($"State: {EndiciaRequest.FromState}");
                            EndiciaRequest.FromPostalCode = stInfo.Origin.Zip;
                            log.LogDebug($"Zip: {EndiciaRequest.FromPostalCode}");
                            EndiciaRequest.FromCountryCode = stInfo.Origin.Country;
                            // An empty origin country defaults to US before the ZIP split below.
                            if (EndiciaRequest.FromCountryCode.Length == 0) EndiciaRequest.FromCountryCode = "US";
                            // For US origins a hyphenated ZIP is split, so 12345-6789 sends
                            // FromPostalCode 12345 and FromZIP4 6789. A nine-digit code without a
                            // hyphen is cut to five characters and sends no ZIP4.
                            if (EndiciaRequest.FromCountryCode == "US")
                            {
                                tmp.Str[1] = EndiciaRequest.FromPostalCode;
                                if (tmp.Str[1].Contains("-"))
                                {
                                    tmp.Str[2] = tmp.Str[1].Split('-')[1];
                                    tmp.Str[1] = tmp.Str[1].Split('-')[0];
                                    EndiciaRequest.FromPostalCode = tmp.Str[1];
                                    EndiciaRequest.FromZIP4 = tmp.Str[2];
                                }
                                else if (tmp.Str[1].Length > 5) EndiciaRequest.FromPostalCode = tmp.Str[1].Substring(0, 5);
                            }
                            log.LogDebug($"Country: {EndiciaRequest.FromCountryCode}");
                            // The country name comes from the host's country list: first the
                            // COUNTRY whose ISO attribute matches, then its NAME whose SCAC
                            // attribute contains USPS. If either is missing, FromCountry stays
                            // unset and only the code is sent.
                            tmp.Xml[0] = LGX.Countries.Elements("COUNTRY").Where(X => X.Attribute("ISO").Value == EndiciaRequest.FromCountryCode).FirstOrDefault();
                            if (tmp.Xml[0] != null)
                            {
                                tmp.Xml[1] = tmp.Xml[0].Elements("NAME").Where(X => X.Attribute("SCAC").Value.Contains("USPS")).FirstOrDefault();
                                if (tmp.Xml[1] != null)
                                {
                                    EndiciaRequest.FromCountry = tmp.Xml[1].Value;
                                }
                            }
                            // An empty origin phone falls back to the shipper's PHONE with hyphens
                            // removed, so 555-123-4567 is sent as 5551234567; with no shipper
                            // phone, ten nines are sent. A non-empty origin phone is sent
                            // unchanged.
                            EndiciaRequest.FromPhone = stInfo.Origin.Phone;
                            if (stInfo.Origin.Phone.Length == 0) EndiciaRequest.FromPhone = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, PHONE, "9999999999").Replace("-", "");
                            log.LogDebug($"Phone: {EndiciaRequest.FromPhone}");
                            //destination
                            log.LogDebug("Setting destination info...");
                            EndiciaRequest.ToCompany = stInfo.Consignee.Company;
                            EndiciaRequest.ToName = stInfo.Consignee.Contact;
                            // Destination address lines map the same way as the origin's: four at
                            // most, in order.
                            tmp.Int[1] = stInfo.Consignee.Address.Length;
                            if (tmp.Int[1] >= 1) EndiciaRequest.ToAddress1 = stInfo.Consignee.Address[0];
                            if (tmp.Int[1] >= 2) EndiciaRequest.ToAddress2 = stInfo.Consignee.Address[1];
                            if (tmp.Int[1] >= 3) EndiciaRequest.ToAddress3 = stInfo.Consignee.Address[2];
                            if (tmp.Int[1] >= 4) EndiciaRequest.ToAddress4 = stInfo.Consignee.Address[3];
                            EndiciaRequest.ToCity = stInfo.Consignee.City;
                            EndiciaRequest.ToState = stInfo.Consignee.State;
                            EndiciaRequest.ToPostalCode = stInfo.Consignee.Zip;
                            EndiciaRequest.ToCountryCode = stInfo.Consignee.Country;
                            // Hyphens are stripped from the consignee phone.
                            EndiciaRequest.ToPhone = stInfo.Consignee.Phone.Replace("-", "");
                            // An empty destination country becomes US for a non-international
                            // service, and listed US territories then move to ToState with country
                            // US. A code still empty after both steps also becomes US, which
                            // covers international services as well.
                            if (StringTools.NullOrEmpty(EndiciaRequest.ToCountryCode)) if (NoValues.Contains(XmlLinq.GetElementValueOrDefault(stInfo.Service.Xml, "INTERNATIONAL", "N"), StringComparer.CurrentCultureIgnoreCase)) EndiciaRequest.ToCountryCode = "US";
                            if (CarrierInfo.Settings.Lists["us-territory"].Contains(EndiciaRequest.ToCountryCode))
                            {
                                EndiciaRequest.ToState = EndiciaRequest.ToCountryCode;
                                EndiciaRequest.ToCountryCode = "US";
                            }
                            if (EndiciaRequest.ToCountryCode.Length == 0) EndiciaRequest.ToCountryCode = "US";
                            // Same ZIP split as the origin, filling ToPostalCode and ToZIP4.
                            if (EndiciaRequest.ToCountryCode == "US")
                            {
                                tmp.Str[1] = EndiciaRequest.ToPostalCode;
                                if (tmp.Str[1].Contains("-"))
                                {
                                    tmp.Str[2] = tmp.Str[1].Split('-')[1];
                                    tmp.Str[1] = tmp.Str[1].Split('-')[0];
                                    EndiciaRequest.ToPostalCode = tmp.Str[1];
                                    EndiciaRequest.ToZIP4 = tmp.Str[2];
                                }
                                else if (tmp.Str[1].Length > 5) EndiciaRequest.ToPostalCode = tmp.Str[1].Substring(0, 5);
                            }
                            // The destination country name is looked up the same way as the
                            // origin's.
                            tmp.Xml[0] = LGX.Countries.Elements("COUNTRY").Where(X => X.Attribute("ISO").Value == EndiciaRequest.ToCountryCode).FirstOrDefault();
                            if (tmp.Xml[0] != null)
                            {
                                tmp.Xml[1] = tmp.Xml[0].Elements("NAME").Where(X => X.Attribute("SCAC").Value.Contains("USPS")).FirstOrDefault();
                                if (tmp.Xml[1] != null)
                                {
                                    EndiciaRequest.ToCountry = tmp.Xml[1].Value;
                                }
                            }

                            //Ship Reference
                            log.LogDebug("Setting reference info...");
                            // References are the REFERENCE children of the first COMMON element.
                            // With no COMMON element, FirstOrDefault returns null, the call
                            // throws, and the empty catch leaves the list empty.
                            List<XElement> xReferences = new List<XElement>();
                            try
                            {
                                xReferences = XRq.Descendants(COMMON).FirstOrDefault().Elements(REFERENCE).ToList<XElement>();
                            }
                            catch { }

                            // With references, the first four values fill ReferenceID through
                            // ReferenceID4 in order. The cost center is the value of the first
                            // reference whose TYPE is DEPT, else COMMON/COST_CENTER, else
                            // COMMON/DEPARTMENT, else empty.
                            if (xReferences.Count > 0)
                            {

                                EndiciaRequest.ReferenceID = XmlLinq.TryGetElementValue(xReferences[0], VALUE, "");
                                if (xReferences.Count > 1) EndiciaRequest.ReferenceID2 = XmlLinq.TryGetElementValue(xReferences[1], VALUE, "");
                                if (xReferences.Count > 2) EndiciaRequest.ReferenceID3 = XmlLinq.TryGetElementValue(xReferences[2], VALUE, "");
                                if (xReferences.Count > 3) EndiciaRequest.ReferenceID4 = XmlLinq.TryGetElementValue(xReferences[3], VALUE, "");
                                tmp.Xml[1] = xReferences.Where(x => XmlLinq.GetElementValueOrDefault(x, TYPE, "") == "DEPT").FirstOrDefault();
                                if (tmp.Xml[1] != null) EndiciaRequest.CostCenterAlphaNumeric = XmlLinq.GetElementValueOrDefault(tmp.Xml[1], VALUE, "");
                                else EndiciaRequest.CostCenterAlphaNumeric = XmlLinq.ReadXPath(XRq, "//COMMON/COST_CENTER", XmlLinq.ReadXPath(XRq, "//COMMON/DEPARTMENT", ""));
                            }
                            else
                            {
                                // Without REFERENCE elements, the fields come from COST_CENTER or
                                // DEPARTMENT and from REFERENCE1 through REFERENCE4 found anywhere
                                // in the request, each empty when absent.
                                EndiciaRequest.CostCenterAlphaNumeric = XmlLinq.ReadXPath(XRq, "//COST_CENTER", XmlLinq.ReadXPath(XRq, "//DEPARTMENT", ""));
                                EndiciaRequest.ReferenceID = XmlLinq.ReadXPath(XRq, "//REFERENCE1", "");
                                EndiciaRequest.ReferenceID2 = XmlLinq.ReadXPath(XRq, "//REFERENCE2", "");
                                EndiciaRequest.ReferenceID3 = XmlLinq.ReadXPath(XRq, "//REFERENCE3", "");
                                EndiciaRequest.ReferenceID4 = XmlLinq.ReadXPath(XRq, "//REFERENCE4", "");
                            }

                            //Rubber stamps
                            Template template = new Template();
                            // A rubber stamp text in the request's COMMON overrides the shipper's.
                            // Non-empty text is expanded by Template.Process against the request
                            // before it is sent.
                            tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//RUBBERSTAMP1", stInfo.Shipper.GetElement("RUBBERSTAMP1",""));
                            if (!StringTools.NullOrEmpty(tmp.Str[1])) EndiciaRequest.RubberStamp1 = template.Process(tmp.Str[1], XRq);
                            tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//RUBBERSTAMP2", stInfo.Shipper.GetElement("RUBBERSTAMP2", ""));
                            if (!StringTools.NullOrEmpty(tmp.Str[1])) EndiciaRequest.RubberStamp2 = template.Process(tmp.Str[1], XRq);
                            tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//RUBBERSTAMP3", stInfo.Shipper.GetElement("RUBBERSTAMP3", ""));
                            if (!StringTools.NullOrEmpty(tmp.Str[1])) EndiciaRequest.RubberStamp3 = template.Process(tmp.Str[1], XRq);

                            //SpecialServices
                            log.LogDebug("Setting service options...");
                            // Same signature, insurance and hazmat rules as in Rate. The options
                            // block further down can replace these Services.
                            EndiciaRequest.Services = new EwsLabelService.SpecialServices();
                            tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "NO");
                            tmp.Str[2] = null;
                            if (CheckFlag(tmp.Str[1].ToUpper(), YesValues.Append("REQUIRED"))) EndiciaRequest.Services.SignatureConfirmation = "ON";
                            else if (tmp.Str[1].ToUpper().Equals("ADULT")) EndiciaRequest.Services.AdultSignature = "ON";
                            if (CheckFlag(XmlLinq.ReadXPath(XRq, "//COMMON/INSURED", ""))) EndiciaRequest.Services.InsuredMail = "ON";
                            if (CheckFlag(XmlLinq.GetElementValueOrDefault(xPkg, HAZARDOUS, "N"))) EndiciaRequest.SpecialContents = "Hazmat";

                            //Package
                            log.LogDebug("Setting package info...");
                            // Weight goes from pounds to ounces, as in Rate.
                            double pkgWeight = XmlLinq.GetElementValueOrDefault(xPkg, WEIGHT, 0.0);
                            pkgWeight = pkgWeight * 16.0;
                            EndiciaRequest.WeightOz = pkgWeight;
                            // Dimensions are parsed as in Rate; a non-numeric part throws to the
                            // outer catch.
                            tmp.Str[0] = XmlLinq.GetElementValueOrDefault(xPkg, DIMENSION, XmlLinq.GetElementValueOrDefault(xPkg, DIMENSIONS, "")).ToUpper();
                            string[] sDim = tmp.Str[0].Split(new string[] { "X" }, StringSplitOptions.None);
                            if (sDim.Length == 3)
                            {
                                double[] dim = { double.Parse(sDim[0]), double.Parse(sDim[1]), double.Parse(sDim[2]) };
                                EndiciaRequest.MailpieceDimensions = new EwsLabelService.Dimensions();
                                EndiciaRequest.MailpieceDimensions.Length = Dimensions.GetLength(dim);
                                EndiciaRequest.MailpieceDimensions.Width = Dimensions.GetWidth(dim);
                                EndiciaRequest.MailpieceDimensions.Height = Dimensions.GetHeight(dim);
                            }
                            // Sets InsuredValue from the package VALUE; the options block below
                            // may set it again from the same VALUE.
                            if (EndiciaRequest.Services.InsuredMail == "ON")
                            {
                                double val = XmlLinq.GetElementValueOrDefault(xPkg, VALUE, 0.0);
                                if (val > 0) EndiciaRequest.InsuredValue = val.ToString("N2");
                            }
                            // fHasCustoms is decided in the printer region and gates the customs
                            // region.
                            bool fHasCustoms = false;
                            //EndiciaRequestOptions
                            log.LogDebug("Setting service options...");
                            // This second options block reads the same flags again, plus certified
                            // and registered mail. When any of them is set, Ops replaces the
                            // Services built above, keeping the signature set earlier. When
                            // none is set, the earlier Services stay in place.
                            EwsLabelService.SpecialServices Ops = new EwsLabelService.SpecialServices() { AdultSignature = EndiciaRequest.Services.AdultSignature, SignatureConfirmation = EndiciaRequest.Services.SignatureConfirmation };
                            // fAny records whether any option in this block was requested.
                            bool fAny = false;
                            // Only the literal text REQUIRED turns on signature confirmation here;
                            // a yes value kept from the block above stays on.
                            if (CheckFlag(XmlLinq.ReadXPath(XRq, "//COMMON/SIGNATURE_OPTION", ""), new string[] { "REQUIRED" }))
                            {
                                Ops.SignatureConfirmation = "ON";
                                fAny = true;
                            }
                            if (CheckFlag(XmlLinq.ReadXPath(XRq, "//COMMON/INSURED", "")))
                            {
                                Ops.InsuredMail = "ON";
                                fAny = true;
                            }
                            if (CheckFlag(XmlLinq.ReadXPath(XRq, "//COMMON/CERTIFIED", "NO")))
                            {
                                Ops.CertifiedMail = "ON";
                                fAny = true;
                            }
                            if (CheckFlag(XmlLinq.ReadXPath(XRq, "//COMMON/REGISTERED", "NO")))
                            {
                                Ops.RegisteredMail = "ON";
                                fAny = true;
                            }
                            // VALUE is parsed here with double.Parse, so non-numeric text throws
                            // to the outer catch. A positive value sets InsuredValue to two
                            // decimals and Value to that amount read back: 250 gives InsuredValue
                            // 250.00 and Value 250.
                            if (Ops.InsuredMail == "ON")
                            {
                                double InsVal = double.Parse(XmlLinq.GetElementValueOrDefault(xPkg, VALUE, "0"));
                                if (InsVal > 0)
                                {
                                    EndiciaRequest.InsuredValue = InsVal.ToString("N2");
                                    EndiciaRequest.Value = float.Parse(EndiciaRequest.InsuredValue);
                                }
                            }
                            if (fAny) EndiciaRequest.Services = Ops;

                            // Value never goes out as zero or less; with no insured amount it is
                            // set to 0.01.
                            if (EndiciaRequest.Value <= 0) EndiciaRequest.Value = 0.01F;
                            // DESCRIPTION under COMMON, empty when absent.
                            EndiciaRequest.Description = XmlLinq.ReadXPath(XRq, "//COMMON/DESCRIPTION", "");
                            #region printer info
                            log.LogDebug("Setting printer info...");                            
                            // Starts from a 4x6 label with no rotation. The lines below may rotate
                            // it, and the international branch may change or null these fields.
                            EndiciaRequest.LabelType = "Default";
                            EndiciaRequest.LabelSubtype = "None";
                            EndiciaRequest.LabelSize = "4x6";
                            EndiciaRequest.ImageRotation = "None";
                            tmp.Int[0] = 0;
                            // LABEL_ROTATION from the shipper counts only when it is 90, 180 or
                            // 270, giving Rotate90, Rotate180 or Rotate270. Any other number, or
                            // text that does not parse, leaves None.
                            int.TryParse(stInfo.Shipper.GetElement("LABEL_ROTATION", "0"), out tmp.Int[0]);
                            if (new int[] { 90, 180, 270 }.Contains(tmp.Int[0])) EndiciaRequest.ImageRotation = $"Rotate{tmp.Int[0]}";
                            // Image format and resolution come from the label type translation.
                            EndiciaRequest.ImageFormat = t["carrier-image-type"];
                            EndiciaRequest.ImageResolution = t["resolution"];
                            // When the translation lists valid rotations, a rotation missing from
                            // the comma list (case ignored) is replaced by the first listed one.
                            // With None,Rotate180 listed, Rotate90 becomes None.
                            if (t.ContainsKey("valid-rotations")) if (!t["valid-rotations"].Split(',').Contains(EndiciaRequest.ImageRotation, StringComparer.OrdinalIgnoreCase)) EndiciaRequest.ImageRotation = t["valid-rotations"].Split(',')[0];
                            fHasCustoms = false;
                            // Customs depends on the destination. International services take the
                            // first branch. US destinations whose state is in the
                            // us-territory-international or us-military list get a domestic
                            // integrated label with customs, unless the shape is Letter. All other
                            // US shipments send no customs.
                            if (CheckFlag(stInfo.Service["international"], null))
                            {
                                // International letters get no customs form. All label image
                                // settings but the resolution, which the label documents are
                                // given, are nulled so the service defaults apply, and the
                                // contents are declared as Documents. Every other international
                                // shape gets an integrated international label with customs.
                                if (EndiciaRequest.MailpieceShape.Equals("Letter", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    EndiciaRequest.LabelType = null;
                                    EndiciaRequest.LabelSubtype = null;
                                    EndiciaRequest.ImageFormat = null;
                                    EndiciaRequest.LabelSize = null;
                                    EndiciaRequest.ImageRotation = null;
                                    EndiciaRequest.ContentsType = "Documents";
                                }
                                else
                                {
                                    fHasCustoms = true;
                                    EndiciaRequest.LabelType = "International";
                                    EndiciaRequest.LabelSubtype = "Integrated";
                                }
                            }
                            else if (EndiciaRequest.ToCountryCode == "US")
                            {
                                if (CarrierInfo.Settings.Lists["us-territory-international"].Contains(EndiciaRequest.ToState) ||
                                    CarrierInfo.Settings.Lists["us-military"].Contains(EndiciaRequest.ToState))
                                {
                                    if (!EndiciaRequest.MailpieceShape.Equals("Letter", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        fHasCustoms = true;
                                        EndiciaRequest.LabelType = "Domestic";
                                        EndiciaRequest.LabelSubtype = "Integrated";
                                    }
                                }
                            }
                            #endregion
                            #region Customs
                            // Customs data are built only for the cases flagged above.
                            if (fHasCustoms)
                            {
                                log.LogDebug("Loading customs info...");
                                EwsLabelService.CustomsInfo CustomsInfo = new EwsLabelService.CustomsInfo();
                                List<EwsLabelService.CustomsItem> CustomsItemsList = new List<EwsLabelService.CustomsItem>();
                                log.LogDebug("Lookup description...");
                                //Get Content Type
                                tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON/CUSTOMS_CONTENTS_TYPE", XmlLinq.ReadXPath(XRq, "//COMMON/DESCRIPTION", stInfo.Shipper.GetElement("DEFAULT_DESCRIPTION", "")));
                                if (tmp.Str[1].Length > 0)
                                {
                                    CustomsInfo.ContentsType = GetEnumSelectionString(typeof(ContentsTypes), tmp.Str[1]);
                                    if (StringTools.NullOrEmpty(CustomsInfo.ContentsType)) CustomsInfo.ContentsType = "Other";
                                    if (CustomsInfo.ContentsType.Equals("Other", StringComparison.OrdinalIgnoreCase))
                                    {
                                        CustomsInfo.ContentsType = "Other";
                                        CustomsInfo.ContentsExplanation = tmp.Str[1];
                                    }
                                }
                                log.LogDebug($"ContentsType: {CustomsInfo.ContentsType}");
                                log.LogDebug($"ContentsExplanation: {CustomsInfo.ContentsExplanation}");
                                //Get Signer
                                tmp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON/CUSTOMS_SIGNER", "");
                                // A customs signer from the request is sent when present.
                                // Certification defaults to Y when a signer was given and to N
                                // when not, and CUSTOMS_CERTIFY overrides that default.
                                if (!StringTools.NullOrEmpty(tmp.Str[1])) EndiciaRequest.CustomsSigner = tmp.Str[1];
                                //Get Certify
                                tmp.Str[2] = StringTools.NullOrEmpty(tmp.Str[1]) ? "N" : "Y";
                                if (CheckFlag(XmlLinq.ReadXPath(XRq, "//COMMON/CUSTOMS_CERTIFY", tmp.Str[2]))) EndiciaRequest.CustomsCertify = "TRUE";
                                //Set ITN (opt)
                                CustomsInfo.EelPfc = XmlLinq.ReadXPath(XRq, "//COMMON/ITN", "");
                                //Customs Items
                                IEnumerable<XElement> xItems = new List<XElement>();
                                // Items are sought in three places, in order: ITEM elements inside
                                // this package; SHIPMENT/ITEMS/ITEM entries assigned to this
                                // package number by IN_PACKAGE or a positive QTY_IN_PKG_n; then
                                // ITEM elements under SHIPMENT/COMMON by the same test. A missing
                                // SHIPMENT, ITEMS or COMMON element throws, is logged, and leaves
                                // xItems as last assigned.
                                try
                                {
                                    xItems = xPkg.Descendants("ITEM");
                                    if (xItems.Count() == 0) xItems = XRq.Element("SHIPMENT").Element("ITEMS").Elements("ITEM").Where(X => XmlLinq.GetElementValueOrDefault(X, "IN_PACKAGE", 0) == iPkgNo || XmlLinq.GetElementValueOrDefault(X, $"QTY_IN_PKG_{iPkgNo}", 0) > 0);
                                    if (xItems.Count() == 0) xItems = XRq.Element("SHIPMENT").Element("COMMON").Descendants("ITEM").Where(X => XmlLinq.GetElementValueOrDefault(X, "IN_PACKAGE", 0) == iPkgNo || XmlLinq.GetElementValueOrDefault(X, $"QTY_IN_PKG_{iPkgNo}", 0) > 0);
                                }
                                catch
                                {
                                    log.LogDebug($"No customs items found.");
                                }
                                log.LogDebug("Load customs items..");
                                // Each item becomes one customs line; iPkgNo selects the
                                // per-package quantity.
                                foreach (XElement xItem in xItems)
                                {
                                    EwsLabelService.CustomsItem CustomsItem = new EwsLabelService.CustomsItem();
                                    CustomsItem.Description = XmlLinq.GetElementValueOrDefault(xItem, "DESCRIPTION", "");
                                    log.LogDebug($"Description: {CustomsItem.Description}");
                                    // Quantity is QTY_IN_PKG_n for this package number, else
                                    // QUANTITY, else 0.
                                    CustomsItem.Quantity = XmlLinq.GetElementValueOrDefault(xItem, $"QTY_IN_PKG_{iPkgNo}", XmlLinq.GetElementValueOrDefault(xItem, "QUANTITY", 0));
                                    log.LogDebug($"Quantity: {CustomsItem.Quantity}");

                                    // Weight is UNIT_WEIGHT times quantity when that product is
                                    // positive; otherwise it is WEIGHT, taken as the line total,
                                    // default 0.00625. Either way it goes from pounds to ounces:
                                    // UNIT_WEIGHT 0.5 with quantity 3 gives 24, and no weights at
                                    // all give 0.1.
                                    tmp.Dec[1] = 0; tmp.Dec[2] = 0;
                                    decimal.TryParse(XmlLinq.GetElementValueOrDefault(xItem, "UNIT_WEIGHT", "0"), out tmp.Dec[1]);
                                    decimal.TryParse(XmlLinq.GetElementValueOrDefault(xItem, "WEIGHT", "0.00625"), out tmp.Dec[2]);
                                    tmp.Dec[1] *= CustomsItem.Quantity;
                                    if (tmp.Dec[1] > decimal.Zero) CustomsItem.Weight = tmp.Dec[1] * 16; else CustomsItem.Weight = tmp.Dec[2] * 16;
                                    log.LogDebug($"Weight: {CustomsItem.Weight}");

                                    // Value is UNIT_VALUE times quantity when that is positive,
                                    // else the line VALUE; UNIT_VALUE 2.50 with quantity 4 gives
                                    // 10.00. Text that does not parse counts as 0.
                                    tmp.Dec[1] = 0; tmp.Dec[2] = 0;
                                    decimal.TryParse(XmlLinq.GetElementValueOrDefault(xItem, "UNIT_VALUE", "0"), out tmp.Dec[1]);
                                    decimal.TryParse(XmlLinq.GetElementValueOrDefault(xItem, "VALUE", "0"), out tmp.Dec[2]);                                    
                                    tmp.Dec[1] *= CustomsItem.Quantity;
                                    if (tmp.Dec[1] > decimal.Zero) CustomsItem.Value = tmp.Dec[1]; else CustomsItem.Value = tmp.Dec[2];
                                    log.LogDebug($"Value: {CustomsItem.Value}");

                                    // HTS code and SKU pass through, and each is empty when
                                    // absent.
                                    CustomsItem.HSTariffNumber = XmlLinq.GetElementValueOrDefault(xItem, HTS_CODE, "");
                                    CustomsItem.SKU = XmlLinq.GetElementValueOrDefault(xItem, "SKU", "");
                                    // Country of origin defaults to the shipment's origin country.
                                    CustomsItem.CountryOfOrigin = XmlLinq.GetElementValueOrDefault(xItem, "ORIGIN_COUNTRY", stInfo.Origin.Country);
                                    log.LogDebug($"Origin: {CustomsItem.CountryOfOrigin}");
                                    CustomsItemsList.Add(CustomsItem);
                                }
                                //now check if customs data prompt if necessary
                                if (CheckFlag(XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, "ENABLECUSTOMSPROMPT", "N")))
                                {                                    
                                    // The prompt opens when no item is complete, or when any item
                                    // lacks a positive quantity, value or weight, a description or
                                    // an origin. An empty item list meets the first test, so it
                                    // prompts too.
                                    if (CustomsItemsList.Where(it => it.Quantity > 0 && it.Value > decimal.Zero && it.Weight > decimal.Zero && it.Description.Length > 0 && it.CountryOfOrigin.Length > 0).Count() == 0
                                        || CustomsItemsList.Where(it => 
                                            it.Quantity <= 0 || it.Value <= decimal.Zero || it.Weight <= decimal.Zero || StringTools.NullOrEmpty(it.Description) || StringTools.NullOrEmpty(it.CountryOfOrigin)
                                        ).Count() > 0)
                                    {
                                        // ClearAll resets the shared form, and the title names the
                                        // package number being declared.
                                        FormCustoms.ClearAll();
                                        FormCustoms.WindowTitle = String.Format("Customs Info: Package {0}", iPkgNo);
                                        // Existing lines prefill the form's table, with weights
                                        // already in ounces. A failure while filling is logged,
                                        // and the dialog still opens.
                                        if (CustomsItemsList.Count > 0)
                                        {
                                            try
                                            {
                                                DataTable cDT = FormCustoms.Contents;
                                                foreach (EwsLabelService.CustomsItem Item in CustomsItemsList)
                                                {
                                                    DataRow dR = cDT.NewRow();
                                                    dR["Qty"] = Item.Quantity;
                                                    dR["Description"] = Item.Description;
                                                    dR["Weight"] = Item.Weight;
                                                    dR["Value"] = Item.Value;
                                                    dR["Origin"] = Item.CountryOfOrigin;
                                                    dR["HS Code"] = Item.HSTariffNumber;
                                                    cDT.Rows.Add(dR);
                                                }
                                                FormCustoms.Contents = cDT;
                                            }
                                            catch (Exception ex)
                                            {
                                                log.LogError("Error adding items to form.");
                                                log.LogDebug(ex.ToString());
                                            }

                                        }
                                        // For Other, the form shows the free-text explanation in
                                        // place of the type name.
                                        FormCustoms.ContentsType = CustomsInfo.ContentsType;
                                        if (FormCustoms.ContentsType == "Other") FormCustoms.ContentsType = CustomsInfo.ContentsExplanation;
                                        FormCustoms.ItnOrExemption = CustomsInfo.EelPfc;
                                        FormCustoms.Signer = EndiciaRequest.CustomsSigner;
                                        log.LogDebug("Display customs dialog...");
                                        // Only OK applies the form's values; any other result
                                        // keeps the items and customs fields built from the
                                        // request.
                                        if (FormCustoms.ShowDialog() == DialogResult.OK)
                                        {
                                            log.LogDebug($"Dialog Result={FormCustoms.DialogResult}");
                                            // The item list is rebuilt from the form rows. Weight
                                            // and value are taken as shown, without conversion,
                                            // and a cell that does not parse gives 0.
                                            CustomsItemsList.Clear();
                                            foreach (System.Data.DataRow Item in FormCustoms.Contents.Rows)
                                            {
                                                EwsLabelService.CustomsItem ci = new EwsLabelService.CustomsItem();
                                                Console.WriteLine(Item["Qty"].GetType());
                                                tmp.Int[1] = 0;
                                                int.TryParse(Item["Qty"].ToString(), out tmp.Int[1]);
                                                ci.Quantity = tmp.Int[1];
                                                ci.Description = Item["Description"].ToString();
                                                tmp.Dec[1] = 0;
                                                decimal.TryParse(Item["Weight"].ToString(), out tmp.Dec[1]);
                                                ci.Weight = tmp.Dec[1];
                                                tmp.Dec[1] = 0;
                                                decimal.TryParse(Item["Value"].ToString(), out tmp.Dec[1]);
                                                ci.Value = tmp.Dec[1];
                                                ci.CountryOfOrigin = Item["Origin"].ToString();
                                                ci.HSTariffNumber = Item["HS Code"].ToString();
                                                CustomsItemsList.Add(ci);

                                            }
                                            //Get Content Type
                                            tmp.Str[1] = FormCustoms.ContentsType;
                                            // The edited contents text goes through the same Other
                                            // mapping as the request text did.
                                            CustomsInfo.ContentsType = GetEnumSelectionString(typeof(ContentsTypes), tmp.Str[1]);
                                            if (StringTools.NullOrEmpty(CustomsInfo.ContentsType)) CustomsInfo.ContentsType = "Other";
                                            if (CustomsInfo.ContentsType.Equals("Other", StringComparison.OrdinalIgnoreCase))
                                            {
                                                CustomsInfo.ContentsType = "Other";
                                                CustomsInfo.ContentsExplanation = tmp.Str[1];
                                            }
                                            //Set ITN (opt)
                                            CustomsInfo.EelPfc = FormCustoms.ItnOrExemption;
                                            //Get Signer
                                            EndiciaRequest.CustomsSigner = FormCustoms.Signer;
                                        }
                                    } else
                                    {
                                        // With no prompt needed, this logs the form's DialogResult
                                        // as an earlier showing left it.
                                        log.LogDebug($"Dialog Result={FormCustoms.DialogResult}");
                                    }
                                }
                                // CustomsItems is set only when there are lines; with none it
                                // stays unset.
                                if (CustomsItemsList.Count > 0)
                                {
                                    CustomsInfo.CustomsItems = CustomsItemsList.ToArray();
                                }
                                // Restriction type comes from COMMON/RESTRICTION, else the
                                // shipper's DEFAULT_RESTRICTION, else none, mapped onto
                                // RestrictionTypes.
                                CustomsInfo.RestrictionType = GetEnumSelectionString(typeof(RestrictionTypes), XmlLinq.ReadXPath(XRq, "//COMMON/RESTRICTION", stInfo.Shipper.GetElement("DEFAULT_RESTRICTION", "none")));
                                // The sender and importer references and the license, certificate
                                // and invoice numbers are always sent as empty text.
                                CustomsInfo.SendersCustomsReference = "";
                                CustomsInfo.ImportersCustomsReference = "";
                                CustomsInfo.LicenseNumber = "";
                                CustomsInfo.CertificateNumber = "";
                                CustomsInfo.InvoiceNumber = "";
                                // The non-delivery option comes from NONDELIVERYOPTION anywhere in
                                // the request, else the shipper's value, else Return.
                                CustomsInfo.NonDeliveryOption = GetEnumSelectionString(typeof(NonDeliveryOptions), XmlLinq.ReadXPath(XRq, "//NONDELIVERYOPTION", stInfo.Shipper.GetElement("NONDELIVERYOPTION","Return")));
                                EndiciaRequest.CustomsInfo = CustomsInfo;
                            }
                            #endregion
                            // Appended in package order; the result loop relies on this order for
                            // its numbering.
                            STInfoList.Add(EndiciaRequest);
                        }

                    }
                    iPkgCount = iPkgNo;
                    // One service client serves every label request in turn, and its endpoint is
                    // built as in Rate.
                    using (var endiciaService = new EwsLabelService.EwsLabelService())
                    {
                        endiciaService.Url = $"{CarrierInfo.Settings.Servers[stInfo.ServerEnvironment].uri}/LabelService/EwsLabelService.asmx";
                        log.LogDebug($"URL: {endiciaService.Url}");
                        // Requests go out one at a time in list order. An exception for one is
                        // recorded, and the rest are still sent.
                        foreach (EndiciaShipTransInfo STInfo in STInfoList)
                        {
                            try
                            {
                                // Request and response XML are built only at DEBUG or above, with
                                // the request's pass phrase masked.
                                if (log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug($"Request:\n{HidePassPhrase(XML.GetXmlFromObject(STInfo.ShipRequest))}");
                                // The response is stored on the record; it stays null if the call
                                // throws.
                                STInfo.ShipResponse = endiciaService.GetPostageLabel(STInfo.ShipRequest);
                                if (log.GetLevel() >= Logger.Level.DEBUG) log.LogDebug($"Response:\n{XML.GetXmlFromObject(STInfo.ShipResponse)}");
                            }
                            catch (System.ServiceModel.FaultException fx)
                            {
                                // A FaultException becomes an error element carrying its code
                                // name.
                                result.Add(CreateXError(fx.Message, fx.Code.Name));
                            }
                            catch (Exception ex)
                            {
                                log.LogError(ex.Message);
                                log.LogDebug(ex.ToString());
                                result.Add(CreateXError(ex.Message));
                            }
                        }
                    }
                    // Results are numbered by position in STInfoList, starting at 1.
                    Shipment shp = new Shipment();
                    iPkgNo = 0;
                    foreach(EndiciaShipTransInfo STInfo in STInfoList)
                    {
                        iPkgNo++;
                        EwsLabelService.LabelRequestResponse ShipResponse = STInfo.ShipResponse;
                        // A request whose call threw has no response, so it gets its own error
                        // here in addition to the one recorded during the call.
                        if (ShipResponse == null)
                        {
                            result.Add(CreateXError("No response for package " + iPkgNo));
                            continue;
                        }
                        Package pkg = new Package();
                        // A non-zero Status becomes an error that names the package number, with
                        // the status as its code.
                        if (ShipResponse.Status != 0)
                        {
                            //Remove log id portion of callback message.
                            string eMessage = ShipResponse.ErrorMessage;
                            // The ' Error encountered (Log ID: n)' text is cut out of the service
                            // message.
                            Match m = Regex.Match(eMessage, " Error encountered \\(Log ID: \\d+\\)");
                            if (m.Success) eMessage = eMessage.Replace(m.Value, "");
                            // For status 1002 with 'Element not allowed: X.', the value the
                            // request sent for property X is spliced into the message, so ToZIP4
                            // holding 6789 reads ToZIP4[=6789]. If X is not a request property, or
                            // its value is null, the lookup throws to the outer catch.
                            if (ShipResponse.Status.Equals(1002))
                            {
                                //Attempt to parse missing element
                                //Try to extract the data from currently sent request
                                m = Regex.Match(eMessage, @"Element not allowed: (?'element'\w*).");
                                if (m.Success)
                                {
                                    if (m.Groups["element"] != null) eMessage = eMessage.Replace(m.Groups["element"].Value, $"{m.Groups["element"].Value}[={STInfo.ShipRequest.GetType().GetProperty(m.Groups["element"].Value).GetValue(STInfo.ShipRequest, null).ToString()}]");
                                }
                            }
                            result.Add(CreateXError($"{eMessage}(package {iPkgNo})", ShipResponse.Status.ToString()));
                        }
                        else
                        {
                            // Shipment charges are created on the first success, so a call in
                            // which every package fails yields a Shipment without ActualRate.
                            if (shp.ActualRate == null) shp.ActualRate = new Charges();
                            // Tracking number and charges are copied and summed as in Rate, one
                            // set per label.
                            pkg.TrackingNumber = STInfo.ShipResponse.TrackingNumber;
                            pkg.ActualRate = new Charges();
                            pkg.ActualRate.Total = STInfo.ShipResponse.PostagePrice.TotalAmount;
                            shp.ActualRate.Total += pkg.ActualRate.Total;
                            pkg.ActualRate.Base = STInfo.ShipResponse.PostagePrice.Postage.TotalAmount;
                            shp.ActualRate.Base += pkg.ActualRate.Base;
                            pkg.ActualRate.SetCharge("SPECIAL", STInfo.ShipResponse.PostagePrice.Fees.TotalAmount);
                            shp.ActualRate.SetCharge("SPECIAL", shp.ActualRate.GetCharge("SPECIAL") + STInfo.ShipResponse.PostagePrice.Fees.TotalAmount);
                            //Other fees
                            foreach (PropertyInfo p in STInfo.ShipResponse.PostagePrice.Fees.GetType().GetProperties().Where(X => !X.Name.Equals("TotalAmount", StringComparison.OrdinalIgnoreCase)))
                            {
                                log.LogDebug($"{p.Name}[{p.PropertyType}]={p.GetValue(STInfo.ShipResponse.PostagePrice.Fees)}", false);
                                if (p.PropertyType.Equals(typeof(decimal)))
                                {
                                    decimal val = (decimal)p.GetValue(STInfo.ShipResponse.PostagePrice.Fees);
                                    if (val > decimal.Zero)
                                    {
                                        string ChargeType = CarrierInfo.GetLgxChargeType(p.Name, $"OTHER_{p.Name.ToUpper()}");
                                        pkg.ActualRate.SetCharge(ChargeType, val);
                                        shp.ActualRate.SetCharge(ChargeType, shp.ActualRate.GetCharge(ChargeType) + val);
                                    }
                                }
                            }
                            // Every image in Label.Image becomes a thermal label document with the
                            // translation's save-type and the requested resolution. A non-empty
                            // Base64LabelImage is added as one more document.
                            pkg.Documents = new List<Document>();
                            foreach (EwsLabelService.ImageData img in ShipResponse.Label.Image)
                            {
                                pkg.Documents.Add(new Document()
                                {
                                    ImageData = img.Value,
                                    ImageType = t["save-type"],
                                    Resolution = int.Parse(STInfo.ShipRequest.ImageResolution),
                                    DocumentType = DocumentPrinterType.ThermalLabel
                                });
                            }
                            if (!String.IsNullOrEmpty(ShipResponse.Base64LabelImage))
                            {
                                pkg.Documents.Add(new Document()
                                {
                                    ImageData = ShipResponse.Base64LabelImage,
                                    ImageType = t["save-type"],
                                    Resolution = int.Parse(STInfo.ShipRequest.ImageResolution),
                                    DocumentType = DocumentPrinterType.ThermalLabel
                                });
                            }
                            shp.Packages.Add(pkg);
                        }
                    }
                    // The Shipment holds only successful packages and follows the error elements.
                    result.Add(shp.Xml);
                }
                catch (Exception ex)
                {
                    // Any exception while building requests or reading results becomes one ERROR
                    // element whose text is the message, with no MESSAGE child.
                    log.LogError(ex.Message);
                    log.LogDebug($"{ex.ToString()}");
                    result.Add(new XElement(ERROR, $"{ex.Message}"));
                }
                log.LogDebug($"Result:\n{string.Join("\n",result)}");
                log.LogInfo($"{CarrierClass}.Ship() end.");
                return result;
            }
            /// <summary>
            /// Row validation for a customs item grid. It checks a finished row's cells in turn; at
            /// the first bad one it cancels the row change, moves the current cell there and shows
            /// a single warning.
            /// </summary>
            private void CustomsItems_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
            {
                log.LogDebug($"CustomsItems_RowValidating({sender}, {e}) start...");
                log.LogDebug($"{sender.GetType()}");
                DataGridView dgv = (DataGridView)sender;
                DataGridViewRow dgr = ((DataGridView)sender).Rows[e.RowIndex];
                // The grid's empty new-entry row is not checked.
                if (dgr.IsNewRow) return;
                //Check Qty
                int icheck = 0;
                // Quantity, weight and value are each read with int.TryParse. A cell that does not
                // parse counts as 0 and fails its above-zero test.
                int.TryParse(dgr.Cells["Qty"].Value.ToString(), out icheck);
                if (icheck <= 0)
                {
                    e.Cancel = true;
                    dgv.CurrentCell = dgr.Cells["Qty"];
                    MessageBox.Show("Quantity must be greater than 0!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // A blank description stops validation at the Description cell.
                if (StringTools.NullOrEmpty(dgr.Cells["Description"].Value.ToString()))
                {
                    e.Cancel = true;
                    dgv.CurrentCell = dgr.Cells["Description"];
                    MessageBox.Show("Description required!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                icheck = 0;
                int.TryParse(dgr.Cells["Weight"].Value.ToString(), out icheck);
                if (icheck <= 0)
                {
                    e.Cancel = true;
                    dgv.CurrentCell = dgr.Cells["Weight"];
                    MessageBox.Show("Weight must be greater than 0!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                icheck = 0;
                int.TryParse(dgr.Cells["Value"].Value.ToString(), out icheck);
                if (icheck <= 0)
                {
                    e.Cancel = true;
                    dgv.CurrentCell = dgr.Cells["Value"];
                    MessageBox.Show("Value must be greater than 0!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Origin, upper-cased, must equal the ISO attribute of some element in the host's
                // country list.
                tmp.Str[1] = dgr.Cells["Origin"].Value.ToString().ToUpper();
                if (LGX.Countries.Elements().Where(X => X.Attribute("ISO").Value == tmp.Str[1]).Count() == 0)
                {
                    e.Cancel = true;
                    dgv.CurrentCell = dgr.Cells["Origin"];
                    MessageBox.Show("Valid origin country required!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                log.LogDebug("CustomsItems_RowValidating() done.");
            }
            /// <summary>
            /// Voids labels by tracking number through the service's refund call. It returns one
            /// VOID_RESULT per refund entry, or error elements.
            /// </summary>
            public List<XElement> Void(XElement XRq)
            {
                if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo($"{CarrierClass}.Void() start...");
                else log.LogDebug($"{CarrierClass}.Void() start:\n{XRq.ToString()}");
                List<XElement> result = new List<XElement>();
                if (!Initialized)
                {
                    result.Add(new XElement(ERROR, $"{CarrierName} not initialized."));
                    return result;
                }

                ShipTransactionInfo stInfo;
                try
                {
                    stInfo = LGX.InitializeTransactionInfo(XRq);
                }
                catch (Exception e)
                {
                    log.LogError(e.Message);
                    log.LogDebug($"{e.ToString()}", false);
                    result.Add(new XElement(ERROR, new XElement(MESSAGE, e.Message)));
                    return result;
                }

                try
                {
                    log.LogDebug("Build transaction...");
                    // A shipper TEST value starting with N, default N, selects the Prod URL
                    // setting; any other value selects Test.
                    string sTest = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, TEST, "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
                    EwsLabelService.RefundRequest EndiciaRequest = new EwsLabelService.RefundRequest();
                    EndiciaRequest.RequesterID = "YOUR_REQUESTER_ID";
                    EndiciaRequest.CertifiedIntermediary = new EwsLabelService.CertifiedIntermediary();
                    EndiciaRequest.CertifiedIntermediary.AccountID = stInfo.Shipper.Account;
                    EndiciaRequest.CertifiedIntermediary.PassPhrase = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, PASSPHRASE, "");
                    // RequestID is VOID_, then MASTER_TRACKING_NUMBER, or else TRACKING_NUMBER
                    // from anywhere in the request (empty if neither exists), then an underscore
                    // and the local time as yyyyMMddHHmmssff.
                    EndiciaRequest.RequestID = String.Format("VOID_{0}_{1}", XmlLinq.ReadXPath(XRq, "//MASTER_TRACKING_NUMBER", XmlLinq.ReadXPath(XRq, "//TRACKING_NUMBER", "")), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                    List<string> lPicNums = new List<string>();
                    // Every PACKAGE with a TRACKING_NUMBER contributes that number. With none, the
                    // call ends in an error before the service is contacted.
                    foreach (XElement xPkg in XRq.Descendants(PACKAGE)) if (XmlLinq.GetElementValueOrDefault(xPkg, TRACKING_NUMBER, (string)null) != null) lPicNums.Add(XmlLinq.GetElementValueOrDefault(xPkg, TRACKING_NUMBER, (string)null));
                    if (lPicNums.Count > 0) EndiciaRequest.PicNumbers = lPicNums.ToArray();
                    else throw new Exception("No tracking numbers to void.");
                    log.LogDebug($"Request:\n{HidePassPhrase(XML.GetXmlFromObject(EndiciaRequest))}");
                    using (var endiciaService = new EwsLabelService.EwsLabelService())
                    {
                        try
                        {
                            // The endpoint comes from the default value of the application setting
                            // named CarrierClass_AllServices_URL_ followed by Prod or Test.
                            endiciaService.Url = global::Endicia.Properties.Settings.Default.Properties[$"{CarrierClass}_AllServices_URL_{sTest}"].DefaultValue.ToString();
                            log.LogDebug($"URL: {endiciaService.Url}");
                            EwsLabelService.RefundResponse EndiciaResponse = endiciaService.GetRefund(EndiciaRequest);
                            log.LogDebug($"Response:\n{XML.GetXmlFromObject(EndiciaResponse)}");
                            // An empty ErrorMessage means success, and each Refund entry's
                            // RefundStatus is returned as its own VOID_RESULT.
                            if (StringTools.NullOrEmpty(EndiciaResponse.ErrorMessage))
                            {
                                foreach (EwsLabelService.LabelResponse Ship in EndiciaResponse.Refund)
                                {
                                    result.Add(new XElement(VOID_RESULT, Ship.RefundStatus));
                                }
                            }
                            else
                            {
                                // A service error message is returned in a MESSAGE child.
                                result.Add(new XElement(ERROR, new XElement(MESSAGE, EndiciaResponse.ErrorMessage)));
                            }
                        }
                        catch (System.ServiceModel.FaultException fx)
                        {
                            // A FaultException gives a MESSAGE with the fault code name in
                            // brackets.
                            result.Add(new XElement(ERROR, new XElement(MESSAGE, $"{fx.Message} [{fx.Code.Name}]")));
                        }
                        catch (Exception ex)
                        {
                            result.Add(new XElement(ERROR, new XElement(MESSAGE, $"{ex.Message}")));
                        }
                    }
                } catch (Exception e)
                {
                    // Errors from building the request, including the no-tracking-number case, end
                    // here as an ERROR with the message as its text.
                    result.Add(new XElement(ERROR, $"{e.Message}"));
                }
                log.LogDebug($"Result:\n{result}");
                log.LogInfo($"{CarrierClass}.Void() end.");
                return result;
            }
            /// <summary>
            /// Submits a SCAN form for the request's tracking numbers when the shipper's
            /// ENABLE_SCAN_FORM flag is set; with the flag off, the returned list is empty. On
            /// success the list holds CARRIER, MANIFEST_NUMBER and a MANIFEST document with the
            /// form as PDF data.
            /// </summary>
            public List<XElement> Close(XElement XRq)
            {
                if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo($"{CarrierClass}.Close() start...");
                else log.LogDebug($"{CarrierClass}.Close() start:\n{XRq.ToString()}");
                List<XElement> result = new List<XElement>();
                if (!Initialized)
                {
                    result.Add(CreateXError($"{CarrierName} not initialized."));
                    return result;
                }
                ShipTransactionInfo stInfo;
                try
                {
                    stInfo = LGX.InitializeTransactionInfo(XRq);
                    log.LogDebug(stInfo.ToXml().ToString());
                }
                catch (Exception e)
                {
                    log.LogError(e.Message);
                    log.LogDebug($"{e.ToString()}", false);
                    result.Add(CreateXError(e.Message));
                    return result;
                }
                //Generate request
                try
                {
                    if (CheckFlag(XmlLinq.TryGetElementValue(stInfo.Shipper.Xml, "ENABLE_SCAN_FORM", "N")))
                    {
                        EwsLabelService.SCANRequest EndiciaRequest = new EwsLabelService.SCANRequest();
                        EndiciaRequest.RequesterID = "YOUR_REQUESTER_ID";
                        EndiciaRequest.CertifiedIntermediary = new EwsLabelService.CertifiedIntermediary();
                        EndiciaRequest.CertifiedIntermediary.AccountID = stInfo.Shipper.Account;
                        EndiciaRequest.CertifiedIntermediary.PassPhrase = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, PASSPHRASE, "");
                        List<string> lPicNums = new List<string>();
                        // Every TRACKING_NUMBER element anywhere in the request is included, not
                        // only those under PACKAGE as in Void. An empty list is sent as it is.
                        foreach (XElement xPkg in XRq.Descendants(TRACKING_NUMBER)) lPicNums.Add(xPkg.Value);
                        EndiciaRequest.PicNumbers = lPicNums.ToArray();

                        // At DEBUG or above, the masked request is logged and saved through the
                        // host as an SCANRQ transaction.
                        if (!(log.GetLevel() < Logger.Level.DEBUG))
                        {
                            tmp.Str[1] = HidePassPhrase(XML.GetXmlFromObject(EndiciaRequest));
                            log.LogDebug($"Response:\n{tmp.Str[1]}");
                            this.LGX.SaveTransaction(tmp.Str[1], CarrierClass, "SCANRQ");
                        }
                        using (var endiciaService = new EwsLabelService.EwsLabelService())
                        {
                            // These ServicePointManager settings are process-wide and stay in
                            // effect after this call.
                            System.Net.ServicePointManager.Expect100Continue = true;
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                            endiciaService.Timeout = 20000; //Milliseconds, 20 sec.
                            // The host's proxy is used when one is set.
                            if (this.LGX.Proxy != null) endiciaService.Proxy = this.LGX.Proxy;
                            // Unlike Void, the setting name ends in the transaction's server
                            // environment rather than in Prod or Test.
                            endiciaService.Url = global::Endicia.Properties.Settings.Default.Properties[$"{CarrierClass}_AllServices_URL_{stInfo.ServerEnvironment}"].DefaultValue.ToString();
                            log.LogDebug($"URL: {endiciaService.Url}");
                            EwsLabelService.SCANResponse EndiciaResponse = endiciaService.GetSCAN(EndiciaRequest);
                            // At DEBUG or above, the response is logged and saved as an SCANRS
                            // transaction.
                            if (!(log.GetLevel() < Logger.Level.DEBUG))
                            {
                                tmp.Str[1] = XML.GetXmlFromObject(EndiciaResponse);
                                log.LogDebug($"Response:\n{tmp.Str[1]}");
                                this.LGX.SaveTransaction(tmp.Str[1], CarrierClass, "SCANRS");
                            }
                            // Any error message counts as failure, and no manifest elements are
                            // returned then.
                            if (!StringTools.NullOrEmpty(EndiciaResponse.ErrorMessage))
                            {
                                //error status...do not save manifest image.                              
                                log.LogError(EndiciaResponse.ErrorMessage);
                                result.Add(CreateXError(EndiciaResponse.ErrorMessage));
                            }
                            else
                            {
                                result.Add(new XElement(CARRIER, CarrierClass));
                                // The submission id serves as both the manifest number and the
                                // document ID.
                                result.Add(new XElement(MANIFEST_NUMBER, EndiciaResponse.SubmissionID));
                                result.Add(new XElement(MANIFEST, new XElement(DOCUMENT,
                                    new XElement(ID, EndiciaResponse.SubmissionID),
                                    new XElement(DATA, EndiciaResponse.SCANForm),
                                    new XElement(IMAGETYPE, "PDF"))));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.LogError(e.Message);
                    log.LogDebug(e.ToString());
                    result.Add(CreateXError(e.Message));
                }
                return result;
            }
            /// <summary>
            /// Sends the consignee address for validation and returns the service's response,
            /// serialized to XML, as a single element.
            /// </summary>
            public List<XElement> Validate(XElement XRq)
            {
                if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo($"{CarrierClass}.Validate() start...");
                else log.LogDebug($"{CarrierClass}.Validate() start:\n{XRq.ToString()}");
                List<XElement> result = new List<XElement>();
                if (!Initialized)
                {
                    result.Add(new XElement(ERROR, $"{CarrierName} not initialized."));
                    return result;
                }
                ShipTransactionInfo stInfo;
                try
                {
                    // Only the shipper and consignee entities are requested from
                    // InitializeTransactionInfo; the request uses nothing else.
                    stInfo = LGX.InitializeTransactionInfo(XRq, ShippingEntityType.Shipper, ShippingEntityType.Consignee);
                }
                catch (Exception e)
                {
                    log.LogError(e.Message);
                    log.LogDebug($"{e.ToString()}", false);
                    result.Add(new XElement(ERROR, new XElement(MESSAGE, e.Message)));
                    return result;
                }
                try
                {
                    log.LogDebug("Build transaction...");
                    string sTest = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, TEST, "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
                    EwsLabelService.ValidateAddressInfoRequest EndiciaRequest = new EwsLabelService.ValidateAddressInfoRequest();
                    EndiciaRequest.RequesterID = "YOUR_REQUESTER_ID";
                    EndiciaRequest.CertifiedIntermediary = new EwsLabelService.CertifiedIntermediary();
                    EndiciaRequest.CertifiedIntermediary.AccountID = stInfo.Shipper.Account;
                    EndiciaRequest.CertifiedIntermediary.PassPhrase = XmlLinq.GetElementValueOrDefault(stInfo.Shipper.Xml, PASSPHRASE, "");
                    EndiciaRequest.Address = new EwsLabelService.ValidateAddressInfo();
                    EndiciaRequest.Address.Company = stInfo.Consignee.Company;
                    EndiciaRequest.Address.Name = stInfo.Consignee.Contact;
                    // Up to three consignee address lines are sent; StringTools.TryGet supplies
                    // null for a line that is not there.
                    EndiciaRequest.Address.Address1 = StringTools.TryGet(stInfo.Consignee.Address, 0, null);
                    EndiciaRequest.Address.Address2 = StringTools.TryGet(stInfo.Consignee.Address, 1, null);
                    EndiciaRequest.Address.Address3 = StringTools.TryGet(stInfo.Consignee.Address, 2, null);
                    EndiciaRequest.Address.City = stInfo.Consignee.City;
                    EndiciaRequest.Address.State = stInfo.Consignee.State;
                    EndiciaRequest.Address.PostalCode = stInfo.Consignee.Zip;
                    EndiciaRequest.Address.CountryCode = stInfo.Consignee.Country;
                    if (log.GetLevel() >= Logger.Level.DEBUG)
                        log.LogDebug($"Request:\n{HidePassPhrase(XML.GetXmlFromObject(EndiciaRequest))}");
                    using (var endiciaService = new EwsLabelService.EwsLabelService())
                    {
                        try
                        {
                            // The endpoint is chosen from the Prod or Test setting, as in Void.
                            endiciaService.Url = global::Endicia.Properties.Settings.Default.Properties[$"{CarrierClass}_AllServices_URL_{sTest}"].DefaultValue.ToString();
                            log.LogDebug($"URL: {endiciaService.Url}");
                            EwsLabelService.ValidateAddressInfoResponse EndiciaResponse = endiciaService.ValidateAddress(EndiciaRequest);
                            if (log.GetLevel() >= Logger.Level.DEBUG)
                                log.LogDebug($"Response:\n{XML.GetXmlFromObject(EndiciaResponse)}");
                            // The whole response object goes back as XML, so all of its fields,
                            // error fields included, reach the caller unchanged.
                            result.Add(XElement.Parse(XML.GetXmlFromObject(EndiciaResponse)));
                        } catch (System.ServiceModel.FaultException fx)
                        {
                            result.Add(new XElement(ERROR, new XElement(MESSAGE, $"{fx.Message} [{fx.Code.Name}]")));
                        }
                        catch (Exception e)
                        {
                            result.Add(new XElement(ERROR, new XElement(MESSAGE, $"{e.Message}")));
                        }
                    }
                } catch (Exception e)
                {
                    result.Add(new XElement(ERROR, $"{e.Message}"));
                }
                log.LogDebug($"Result:\n{result}");
                log.LogInfo($"{CarrierClass}.Validate() end.");
                return result;
            }
            /// <summary>
            /// Adds funds to the shipper's postage account. The shipper is named by the request's
            /// SHIPPER value instead of being resolved through InitializeTransactionInfo. Success
            /// returns the purchase amount and the new balance.
            /// </summary>
            public List<XElement> BuyPostage(XElement XRq)
            {
                if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo($"{CarrierClass}.BuyPostage() start...");
                else log.LogDebug($"{CarrierClass}.BuyPostage() start:\n{XRq.ToString()}");
                List<XElement> result = new List<XElement>();
                if (!Initialized)
                {
                    result.Add(new XElement(ERROR, $"{CarrierName} not initialized."));
                    return result;
                }
                // The SHIPPER text, empty if absent, names the shipper that CreateShipper loads
                // for this carrier.
                tmp.Str[0] = XmlLinq.ReadXPath(XRq, "//SHIPPER", "");
                ShippingParty shipper = null;
                try
                {
                    shipper = LGX.CreateShipper(CarrierClass, tmp.Str[0]);
                } catch (Exception e)
                {
                    log.LogError(e.Message);
                    result.Add(new XElement(ERROR, new XElement(MESSAGE, e.Message)));
                    return result;
                }
                // A null shipper is reported the same way as an exception from loading.
                if (shipper == null)
                {
                    log.LogError("Unable to load shipper");
                    result.Add(new XElement(ERROR, new XElement(MESSAGE, "Unable to load shipper")));
                    return result;
                }
                
                //Generate request
                try
                {
                    log.LogDebug("Build transaction...");
                    // The TEST flag picks the Prod or Test URL setting, as in Void.
                    string sTest = XmlLinq.GetElementValueOrDefault(shipper.Xml, TEST, "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
                    EwsLabelService.RecreditRequest EndiciaRequest = new EwsLabelService.RecreditRequest();
                    EndiciaRequest.RequesterID = "YOUR_REQUESTER_ID";
                    EndiciaRequest.CertifiedIntermediary = new EwsLabelService.CertifiedIntermediary();
                    EndiciaRequest.CertifiedIntermediary.AccountID = XmlLinq.GetElementValueOrDefault(shipper.Xml, ACCOUNT, "");
                    EndiciaRequest.CertifiedIntermediary.PassPhrase = XmlLinq.GetElementValueOrDefault(shipper.Xml, PASSPHRASE, "");
                    // PURCHASE_AMOUNT must be a direct child of the request element. It is sent as
                    // text, default 0.00.
                    EndiciaRequest.RecreditAmount = XmlLinq.GetElementValueOrDefault(XRq, PURCHASE_AMOUNT, "0.00");
                    log.LogDebug($"Request:\n{HidePassPhrase(XML.GetXmlFromObject(EndiciaRequest))}");
                    
                    using (var endiciaService = new EwsLabelService.EwsLabelService())
                    {
                        try
                        {
                            endiciaService.Url = global::Endicia.Properties.Settings.Default.Properties[$"{CarrierClass}_AllServices_URL_{sTest}"].DefaultValue.ToString();
                            log.LogDebug($"URL: {endiciaService.Url}");
                            EwsLabelService.RecreditRequestResponse EndiciaResponse = endiciaService.BuyPostage(EndiciaRequest);
                            log.LogDebug($"Response:\n{XML.GetXmlFromObject(EndiciaResponse)}");
                            // Status 0 returns the amount as sent and the balance reported in the
                            // response's CertifiedIntermediary. Any other status returns the error
                            // message, with the status as CODE.
                            if (EndiciaResponse.Status == 0)
                            {
                                result.Add(new XElement(PURCHASE_AMOUNT, EndiciaRequest.RecreditAmount));
                                result.Add(new XElement(POSTAGE_BALANCE, EndiciaResponse.CertifiedIntermediary.PostageBalance));
                            }
                            else
                            {
                                result.Add(new XElement(ERROR, new XElement(MESSAGE, EndiciaResponse.ErrorMessage), new XElement(CODE, EndiciaResponse.Status)));
                            }
                        }
                        catch (System.ServiceModel.FaultException fx)
                        {
                            result.Add(new XElement(ERROR, new XElement(MESSAGE, $"{fx.Message} [{fx.Code.Name}]")));
                        }
                        catch (Exception ex)
                        {
                            result.Add(new XElement(ERROR, new XElement(MESSAGE, $"{ex.Message}")));
                        }
                    }
                } catch (Exception e)
                {
                    result.Add(new XElement(ERROR, $"{e.Message}"));
                }
                log.LogDebug($"Result:\n{result}");
                log.LogInfo($"{CarrierClass}.BuyPostage() end.");
                return result;
            }
        }
    }
}
