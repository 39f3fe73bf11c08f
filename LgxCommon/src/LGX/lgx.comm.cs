/*
 * Builds carrier settings from a Proship configuration and prints label images, alongside the
 * enums and carrier-engine interface that the rest of LgxCommon shares. ReadProshipConfig walks
 * the ACCOUNTS section of a scripted-engine config. For each account with an enabled GLS or
 * INTELCOM child, it adds a SHIPPER entry under that engine's node in Config, and it records each
 * engine once in a GLOBAL/ENGINES list. PrintImage parses a label size written as "widthXheight"
 * and sends the image bytes to a named printer. It reports failures as a list of error elements
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Serialization;
using TalvaTo;

namespace LGX
{
    public partial class LgxCommon
    {
        public enum RequestType { Rate, Ship, Void, Close, Token };
        public enum RequestSourceType { Default, Clippership, Proship, Flagship, Api, Web };
        /// <summary>
        /// Default, Sis and Proship are aliases that share the values of Unspecified, ProshipILS
        /// and ProshipScriptedEngine, so comparing against either name of a pair gives the same
        /// result.
        /// </summary>
        public enum RunningMode { Unspecified, Service, Application, ProshipILS, ProshipPSST, ProshipScriptedEngine, Default = Unspecified, Sis = ProshipILS, Proship = ProshipScriptedEngine };
        // ServerEnvironment and DocumentPrinterType names are written out and read back (settings
        // names, file names, XML), so each value keeps one name and has no alias.
        public enum ServerEnvironment { Test, Production };
        /// <summary>
        /// None and Png share the values of Unspecified and PNG.
        /// </summary>
        public enum DocumentFormat { Unspecified, PDF, ZPL, EPL, DPL, PNG, GIF, JPG, EZPL, SPL, None = Unspecified, Png = PNG };
        public enum DocumentPrinterType { ThermalLabel, PlainPaper };
        public enum Source { Clippership, Proship, Flagship };
        /// <summary>
        /// The explicit numbers fix each member's stored value, so reordering the members does not
        /// change what an existing integer means.
        /// </summary>
        public enum ShippingEntityType
        {
            Service = 0,
            Shipper = 1,
            Origin = 2,
            Consignee = 3,
            ThirdParty = 4,
            UltimateDestination = 5,
            Unspecified = 6
        }

        public enum ChargeType { Base, Fuel, Total };

        /// <summary>
        /// Rate and Ship each take one request element and return a list of result elements; the
        /// other members expose the engine's identity, its configuration element, its logger and
        /// its owning LgxInterface.
        /// </summary>
        public interface ICarrierEngine
        {
            string CarrierClass { get; }
            string CarrierName { get; }
            CarrierInfo CarrierInfo { get; }
            XElement XCarrierConfig { get; }
            List<XElement> Rate(XElement XRq);
            List<XElement> Ship(XElement XRq);
            Logger Log { get; }
            LgxInterface LGXI { get; }
        }

        public partial class LgxInterface
        {
            public enum ShippingParty { Shipper, Origin, Consignee, ThirdParty }

            /// <summary>
            /// Static, so this one instance is shared by every LgxInterface object.
            /// </summary>
            static TempVars tmp = new TempVars(10);

            static string lgxcTempFile = Path.Combine(Path.GetTempPath(), "LGXCommon.txt");
            /// <summary>
            /// A single static client is reused for every request instead of being created per
            /// call.
            /// </summary>
            static readonly HttpClient httpClient = new HttpClient();
            private static readonly string LgxUriHost = "https://services.example/lgx/";

            /// <summary>
            /// Expects Config to already hold a GLOBAL element, and expects XConfig to contain
            /// ACCOUNTS and SHIPPERS. Any exception, including a missing element, surfaces as
            /// "Error loading configs" with the cause as its inner exception.
            /// </summary>
            private void ReadProshipConfig(XElement XConfig)
            {
                TempVars temp = new TempVars(10);
                try
                {
                    temp.Str[0] = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);

                    // When XConfig has no LOG_DIR, logs go under Program Files
                    // (x86)\Proship\Server; LOG_LEVEL defaults to "4".
                    Config.Element("GLOBAL").Add(new XElement("LOG_DIR", Path.Combine(XConfig.ReadXPath("./LOG_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Proship", "Server")))));
                    Config.Element("GLOBAL").Add(new XElement("LOG_LEVEL", XConfig.ReadXPath("./LOG_LEVEL", "4")));

                    // Reads back the LOG_DIR just added, so this line must follow the one above;
                    // this load log is written at DEBUG level whatever LOG_LEVEL says.
                    Logger LOGTEMP = new Logger(Path.Combine(Config.ReadXPath("//GLOBAL/LOG_DIR", ""), "lgx-config-load.log"), Logger.Level.DEBUG);
                    LOGTEMP.LogDebug(XConfig.ToString());

                    //The main carrier being invoked is named "SCRIPTED_XXX", where XXX is the value; need it without the "SCRIPTED_"
                    temp.Str[1] = XConfig.Name.LocalName;
                    // For example "SCRIPTED_GLS" becomes "GLS"; 9 is the length of "SCRIPTED_",
                    // and the prefix test ignores case.
                    if (temp.Str[1].StartsWith("SCRIPTED_", StringComparison.OrdinalIgnoreCase))
                        temp.Str[1] = temp.Str[1].Substring(9);
                    // With the example above this is Program Files (x86)\Proship\Server\Scripted
                    // Engines\GLS.
                    string EngineRelPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Proship", "Server", "Scripted Engines", temp.Str[1]);

                    //Next, roll up through all the accounts / carriers in this config
                    XElement ConfigEngines = new XElement("ENGINES");
                    string[] ValidEngines = { "GLS", "INTELCOM" };
                    foreach (XElement XAccount in XConfig.Element("ACCOUNTS").Elements("ACCOUNT"))
                    {
                        string ShipperSymbol = XAccount.GetElementValueOrDefault("SYMBOL", "");
                        // Only children whose names match GLS or INTELCOM exactly, and whose
                        // ENABLED value is "True" in any casing, get through this filter.
                        foreach (XElement XEngine in XAccount.Elements().Where(X => ValidEngines.Contains(X.Name.LocalName) &&
                            X.GetElementValueOrDefault("ENABLED", "False").Equals("True", StringComparison.OrdinalIgnoreCase)))
                        {
                            string EngineName = XEngine.Name.LocalName.ToUpper();
                            LOGTEMP.LogDebug(string.Format("Checking for engine {0} in shipper {1}...", EngineName, ShipperSymbol));
                            if (!ValidEngines.Contains(XEngine.Name.LocalName.ToUpper()))
                            {
                                LOGTEMP.LogError(string.Format("{0} is not a valid LGX engine, skipping.", EngineName));
                                continue;
                            }
                            if (!XEngine.GetElementValueOrDefault("ENABLED", "False").Equals("True", StringComparison.CurrentCultureIgnoreCase))
                            {
                                LOGTEMP.LogInfo(string.Format("{0} is not enabled for {1}, skipping.", EngineName, ShipperSymbol));
                                continue;
                            }

                            //if engine hasn't been read in yet, add it to the list
                            if (ConfigEngines.Elements(EngineName).Count() == 0)
                            {
                                string CarrierAssemblyPath = null;
                                try
                                {
                                    LOGTEMP.LogDebug(string.Format("Loading {0}...", EngineName));
                                    CarrierAssemblyPath = string.Format("lormenia.carrier.{0}.dll", EngineName.ToLower());
                                    // The library name is built from the lower-cased engine name,
                                    // so engine GLS resolves to lormenia.carrier.gls.dll in the
                                    // application's base directory.
                                    CarrierAssemblyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CarrierAssemblyPath);
                                    if (!File.Exists(CarrierAssemblyPath))
                                        throw new Exception($"Error loading {EngineName} engine. File not found: {CarrierAssemblyPath}");
                                    LOGTEMP.LogDebug(XEngine.ToString());
                                }
                                catch (Exception X)
                                {
                                    LOGTEMP.LogError(X.Message);
                                    // Rethrown with the engine name; the outer catch wraps it
                                    // again, so the file-not-found message ends up two inner
                                    // exceptions deep.
                                    throw new Exception($"Error loading {EngineName} engine.", X);
                                }

                                XElement ConfigEngine = new XElement(EngineName);
                                CarrierAssemblyPath = Path.Combine(EngineRelPath, CarrierAssemblyPath);
                                if (!File.Exists(CarrierAssemblyPath))
                                    throw new Exception($"Error loading {EngineName} engine. File not found: {CarrierAssemblyPath}");
                                LOGTEMP.LogDebug(ConfigEngine.ToString());
                                ConfigEngines.Add(ConfigEngine);

                                XConfig.Add(EngineName);
                            }

                            //Grab all the Account and Carrier settings
                            XElement ConfigShipper = new XElement("SHIPPER");
                            // An account without SYMBOL gives a null ID, which produces an empty
                            // ID element, and the SHIPPERS lookup below then finds no match.
                            temp.Str[0] = XAccount.GetElementValueOrDefault("SYMBOL", null);
                            ConfigShipper.Add(new XElement("ID", temp.Str[0]));

                            LOGTEMP.LogDebug(string.Format("Adding shipper {0} to {1}...", temp.Str[0], EngineName));
                            // Each engine setting, such as ENABLED, is copied under the shipper;
                            // LINQ to XML clones an element that already has a parent, so XConfig
                            // keeps its own children.
                            foreach (XElement XValue in XEngine.Elements())
                            {
                                ConfigShipper.Add(XValue);
                            }
                            //Most of what is needed for a Carrier Config is in the ACCOUNT and it's assoc. carrier nodes, but grab a few shipper params
                            XElement XShipperNode = XConfig.Element("SHIPPERS").Elements("SHIPPER").Where(X => X.Element("SYMBOL").Value.Equals(temp.Str[0])).FirstOrDefault();
                            if (XShipperNode != null)
                            {

                                //The tendering shipper; address, contact info, and other settings used application wide
                                ConfigShipper.Add(new XElement("COMPANY", XShipperNode.Element("INFO").TryGetElementValue("COMPANY", "")));
                                ConfigShipper.Add(new XElement("CONTACT", XShipperNode.Element("INFO").TryGetElementValue("CONTACT", "")));
                                ConfigShipper.Add(new XElement("ADDRESS1", XShipperNode.Element("INFO").TryGetElementValue("ADDRESS1", "")));
                                ConfigShipper.Add(new XElement("ADDRESS2", XShipperNode.Element("INFO").TryGetElementValue("ADDRESS2", "")));
                                ConfigShipper.Add(new XElement("CITY", XShipperNode.Element("INFO").TryGetElementValue("CITY", "")));
                                ConfigShipper.Add(new XElement("STATE", XShipperNode.Element("INFO").TryGetElementValue("STATEPROVINCE", "")));
                                ConfigShipper.Add(new XElement("ZIP", XShipperNode.Element("INFO").TryGetElementValue("POSTALCODE", "")));
                                ConfigShipper.Add(new XElement("COUNTRY", XShipperNode.Element("INFO").TryGetElementValue("COUNTRY", "")));
                                ConfigShipper.Add(new XElement("PHONE", XShipperNode.Element("INFO").TryGetElementValue("PHONE", "")));
                            }
                            LOGTEMP.LogDebug(ConfigShipper.ToString());
                            // Creates the engine node and its SHIPPERS container on first use, so
                            // the shippers of all accounts collect under one
                            // Config/ENGINE/SHIPPERS.
                            if (Config.Element(EngineName) == null) Config.Add(new XElement(EngineName));
                            if (Config.Element(EngineName).Element("SHIPPERS") == null) Config.Element(EngineName).Add(new XElement("SHIPPERS"));
                            Config.Element(EngineName).Element("SHIPPERS").Add(ConfigShipper);
                        }//foreach X in Account
                    }//foreach account
                    LOGTEMP.LogDebug(ConfigEngines.ToString());
                    // ENGINES is attached only after every account has been processed, so it lists
                    // each enabled engine once.
                    Config.Element("GLOBAL").Add(ConfigEngines);

                    LOGTEMP.Close();
                }
                catch (Exception X)
                {
                    throw new Exception("Error loading configs", X);
                }
            }

            /// <summary>
            /// Returns an empty list on success; errors are added as elements rather than thrown,
            /// so callers must check the count.
            /// </summary>
            public List<XElement> PrintImage(string Printer, byte[] LabelData, string PrintSize, string ImagePrintSize)
            {
                LOG.LogInfo($"PrintImage({Printer}, [{LabelData.Length} bytes], {PrintSize}, {ImagePrintSize}) start...");
                var XErrors = new List<XElement>();

                float labelWidthInch = 0;
                float labelHeightInch = 0;

                try
                {
                    // "4X6" gives width 4 and height 6. The separator must be an uppercase X:
                    // "4x6" has no second part, so indexing it throws, and that becomes the
                    // print-size error.
                    labelWidthInch = float.Parse(PrintSize.Split('X')[0]);
                    labelHeightInch = float.Parse(PrintSize.Split('X')[1]);
                }
                catch
                {
                    XErrors.Add(LgxCommon.CreateXError("Print error: unable to determine print size.", null));
                }

                // If parsing failed, or either size is zero or negative, nothing is printed and
                // only the size error, if any, is returned.
                if (labelWidthInch > 0 && labelHeightInch > 0)
                {
                    try
                    {
                        TalvaTo.Printing.PrintImage p = new TalvaTo.Printing.PrintImage(LabelData, labelWidthInch, labelHeightInch);

                        // The image size is optional: it is applied only when it splits into
                        // exactly two numbers, otherwise it is silently ignored and the printer
                        // uses its own sizing.
                        string[] imageSize = ImagePrintSize.Split('X');
                        if (imageSize.Length == 2)
                        {
                            if (float.TryParse(imageSize[0], out float ips_x) && float.TryParse(imageSize[1], out float ips_y))
                            {
                                p.SetImagePrintSize(ips_x, ips_y);
                            }
                        }

                        LOG.LogDebug($"Call PrintImage.Print('{Printer}')...");
                        p.Print(Printer);
                    }
                    catch (Exception X)
                    {
                        LOG.LogError("Print error: " + X.Message);
                        // A printing failure is logged and also returned, so the caller gets the
                        // message without catching anything.
                        XErrors.Add(LgxCommon.CreateXError("Print error: " + X.Message, null));
                    }
                }

                LOG.LogInfo($"PrintImage() done.");
                return XErrors;
            }
        }
    }
}
