using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using TalvaTo;

namespace CalvoVel
{
    using lgx = LGXCommon;

    public class LgxInterface
    {
        public enum ShippingParty { Shipper, Origin, Consignee, ThirdParty }

        private static lgx.TempVars tmp = new lgx.TempVars();
        private static string lgxcTempFile = Path.Combine(Path.GetTempPath(), "LGXCommon.txt");

        private static readonly System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient();
        private static readonly string LgxUriHost = "https://lgx-services.example/lgx";

        public string ClassName;
        public Logger LOG;
        public IWebProxy Proxy = null;
        public XElement Config;
        public XElement Countries;
        public XElement Services;
        public XElement Packaging;
        public XElement ChargeTypes;
        public XElement URLs;

        Assembly ExeAsm = Assembly.GetExecutingAssembly();
        private RunningEnvironment runningEnvironment;

        public LgxInterface()
        {
            Initialize(null, new List<KeyValuePair<string, string>>().ToArray());
        }

        public LgxInterface(params KeyValuePair<string, string>[] Settings)
        {
            Initialize(null, Settings);
        }

        public LgxInterface(Logger log, params KeyValuePair<string, string>[] Settings)
        {
            this.LOG = log;
            Initialize(null, Settings);
        }
        
        public LgxInterface(XElement XConfig, params KeyValuePair<string, string>[] Settings)
        {
            Initialize(XConfig, Settings);
        }

        private async void Initialize(XElement XConfig, params KeyValuePair<string, string>[] Settings)
        {
            ClassName = GetType().Name;

            try { File.Delete(lgxcTempFile); } catch { }

            tmp.Str[1] = Environment.CommandLine.Trim();

            File.AppendAllText(lgxcTempFile, tmp.Str[1] + "\n");

            if (tmp.Str[1].StartsWith("\""))
            {
                tmp.Str[1] = tmp.Str[1].Substring(1);

                if (tmp.Str[1].Contains('"')) tmp.Str[1] = tmp.Str[1].Substring(0, tmp.Str[1].IndexOf('"'));
            }
            if (tmp.Str[1].Contains(@"\")) tmp.Str[1] = tmp.Str[1].Substring(tmp.Str[1].LastIndexOf(@"\") + 1);

            File.AppendAllText(lgxcTempFile, string.Format("Command Line: {0}\n", tmp.Str[1]));

            switch (tmp.Str[1])
            {
                case "esc.exe":
                case "proship.exe":
                case "pstest.exe":
                    runningEnvironment = RunningEnvironment.PS_PSE;
                    break;
                case "ils_sis.exe":
                    runningEnvironment = RunningEnvironment.PS_ILS;
                    break;
                default:
                    runningEnvironment = RunningEnvironment.UNSPECIFIED;
                    break;
            }

            File.AppendAllText(lgxcTempFile, string.Format("Running Environment: {0}\n", runningEnvironment));

            //Initialize configuration.
            Config = new XElement("SYSTEM");
            Config.Add(new XElement("GLOBAL"));
            foreach (KeyValuePair<string, string> Setting in Settings) Config.Element("GLOBAL").Add(new XElement(Setting.Key, Setting.Value));
            if (lgx.ProshipEnvironments.Contains(runningEnvironment))
            {
                ReadProshipConfig(XConfig);
            }
            else
            {
                try
                {
                    ReadConfigIni();
                }
                catch (System.Exception ex)
                {
                    throw (new System.Exception("Unable to load configs.", ex));
                }
            }

            if (LOG == null)
                LOG = new Logger(
                        Path.Combine(
                                    Config.Element("GLOBAL").Element("LOG_DIR").Value, 
                                    "LGX.log"
                        ),
                        (TalvaTo.Logger.Level)int.Parse(Config.Element("GLOBAL").Element("LOG_LEVEL").Value),
                        99000000
                      );

            LOG.LogInfo("LGX.Initialize() start.");
            LOG.LogDebug(Environment.CommandLine);

            if (LOG.GetLevel() >= Logger.Level.TRACE)
            {
                string[] sResources = ExeAsm.GetManifestResourceNames();
                for (int i = 0; i< sResources.Length; i++)
                {
                    if (i == 0) LOG.LogTrace("Embedded resources:");
                    LOG.LogTrace("\t" + sResources[i], false);
                }
            }

            LOG.LogTrace(string.Format("Config:\n{0}", Config));

            Services = new XElement("SERVICES");
            Packaging = new XElement("PACKAGE_TYPES");
            ChargeTypes = new XElement("CHARGE_TYPES");

            #region Proxy settings
            LOG.LogDebug("Check for proxy settings...");
            string sProxyServer = XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "PROXY_SERVER", null);
            if (!StringTools.NullOrEmpty(sProxyServer))
            {
                int iPort = 0;
                int.TryParse(XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "PROXY_PORT", null), out iPort);
                if (iPort>0)
                {
                    Proxy = new WebProxy(sProxyServer, iPort);
                    LOG.LogInfo(string.Format("Proxy set to {0}:{1}", sProxyServer, iPort));
                }
                else
                {
                    Proxy = new WebProxy(sProxyServer);
                    LOG.LogInfo(string.Format("Proxy set to {0}", sProxyServer));
                }
            }

            #endregion

            #region Check License
            if (StringTools.NullOrEmpty(XmlLinq.ReadXPath(Config, "/GLOBAL/LICENSE", "")))
            {
                throw new Exception("License missing!");
            }
            else
            {
                try
                {
                    string response = LgxGet(string.Format("?action=checklicense&license={0}", XmlLinq.ReadXPath(Config, "/GLOBAL/LICENSE", "")));
                    LOG.LogDebug(response);
                    Cipher cipher = new Cipher("CIPHER_KEY_PLACEHOLDER");
                    response = cipher.Decrypt(response, null);
                    LOG.LogDebug(response);
                    Newtonsoft.Json.Linq.JObject jLicense = Newtonsoft.Json.Linq.JObject.Parse(response);

                    LOG.LogDebug(Newtonsoft.Json.JsonConvert.SerializeObject(jLicense));

                    if (jLicense["error"] != null)
                    {
                        throw new Exception(jLicense["error"].ToString());
                    }
                    else
                    {
                        //Add Software Option Information
                        Config.Element("GLOBAL").Element("LICENSE").AddAfterSelf(
                            new XElement("LICENSE_EXPIRES", jLicense["expiration"].ToString()),
                            new XElement("SOFTWAREID", jLicense["softwareId"].ToString())
                        );
                    }
                }
                catch (Exception ex)
                {
                    LOG.LogError("Error checking license: " + ex.Message);
                    LOG.LogDebug(ex.ToString());
                }
            }
            #endregion

            LOG.LogInfo("LGX.Initialize() end.");
        }

        public string LgxGet(string RequestQuery, int Timeout = 30)
        {
            LOG.LogInfo(string.Format("LgxGet('{0}', {1}) start...", RequestQuery, Timeout));

            Task<string> task = System.Threading.Tasks.Task.Run(() => httpClient.GetStringAsync($"{LgxUriHost}{RequestQuery}"));
            task.Wait(Timeout * 1000);
            string response = task.Result;
            LOG.LogDebug(response);

            Cipher cipher = new Cipher("CIPHER_KEY_PLACEHOLDER");
            response = cipher.Decrypt(response, null);

            LOG.LogInfo($"LgxGet() done");
            LOG.LogDebug(response);

            return response;
        }

        public lgx.ShippingService CreateService(string ServiceID, XElement Shipment = null)
        {
            LOG.LogInfo($"{this.GetType()}.CreateService('{ServiceID}') started.");

            lgx.ShippingService service = new lgx.ShippingService();
            service.ID = ServiceID;

            XElement XServices;
            string Source = ServiceID;
            string sShipperID = "";

            //is it from proship?
            if (Source.StartsWith("BWTI_") || Source.StartsWith("PSALF_"))
                sShipperID = "PS";
            else
            {
                //it is not from proship, find where it's from.
                if (!Source.Contains("^") && Source.Contains("."))
                    Source = Misc.ReplaceFirst(Source, ".", "^");
                string[] sParts = Source.Split('^');
                if (sParts.Length > 1)
                {
                    sShipperID = sParts[0];
                    Source = sParts[1];
                }
            }

            string sPath = $"//CARRIER[SERVICE/SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]";
            LOG.LogDebug($"Service XPath: {sPath}");
            XServices = Services.XPathSelectElement(sPath);

            if (XServices == null)
                throw new Exception($"Unable to determine carrier for \"{Source}\".");

            service.CarrierID = XmlLinq.GetElementValueOrDefault(XServices, "ID", null);

            service.Xml = XElement.Parse(XServices.XPathSelectElement($"./SERVICE[SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]").ToString());
            service.Xml.Add(new XElement("SOURCE_ID", ServiceID));
            service.Xml.Add(
                new XElement("CARRIER",
                            new XElement("ID", XServices.Element("ID").Value),
                            new XElement("NAME", XServices.Element("NAME").Value)
                )
            );

            service.Description = XmlLinq.ReadXPath(service.Xml, "//DESCRIPTION", "");

            XElement carrierServiceIDElements = new XElement("SERVICE_ID");
            try
            {
                carrierServiceIDElements = service.Xml.Element("CARRIER_ELEMENTS").Elements("SERVICE_ID").FirstOrDefault() ?? carrierServiceIDElements;
            }
            catch
            {
            }

            //Set the CarrierServiceID now, either directly or from the first matching CASE.
            service.CarrierServiceID = null;
            if (!carrierServiceIDElements.HasElements)
                service.CarrierServiceID = carrierServiceIDElements.Value;
            else
            {
                //Make sure it has CURRENT_PACKAGE element cause it won't exist for rating.
                if (Shipment != null)
                {
                    if (Shipment.Descendants("CURRENT_PACKAGE").FirstOrDefault() == null)
                    {
                        try
                        {
                            Shipment.XPathSelectElement(".//PACKAGES").Add(new XElement("CURRENT_PACKAGE", "1"));
                        }
                        catch { }
                    }

                    //Use the first CASE whose IF condition matches the shipment.
                    foreach (XElement element in carrierServiceIDElements.Elements("CASE"))
                    {
                        XElement xIf = element.Element("IF");
                        if (xIf != null)
                        {
                            Console.WriteLine(element.Element("IF").Value);
                            if ((bool)Shipment.XPathEvaluate(xIf.Value))
                            {
                                if (element.Element("THEN") != null)
                                {
                                    service.CarrierServiceID = element.Element("THEN").Value;
                                    Console.WriteLine(service.CarrierServiceID);
                                }
                                break;
                            }
                        }
                    }
                }
            }

            LOG.LogInfo($"{this.GetType()}.CreateService() done.");
            LOG.LogDebug(string.Format("{0}", service.Xml));

            return service;
        }

        public XElement GetService(string ServiceID)
        {
            LOG.LogInfo($"{this.GetType()}.GetService('{ServiceID}') started.");

            XElement XCarrier;
            XElement service;

            string Source = ServiceID;
            string sShipperID = "";

            //is it from proship?
            if (Source.StartsWith("BWTI_") || Source.StartsWith("PSALF_"))
                sShipperID = "PS";
            else
            {
                //it is not from proship, find where it's from.
                if (!Source.Contains("^") && Source.Contains("."))
                    Source = Misc.ReplaceFirst(Source, ".", "^");
                string[] sParts = Source.Split('^');
                if (sParts.Length > 1)
                {
                    sShipperID = sParts[0];
                    Source = sParts[1];
                }
            }

            string sPath = $"//CARRIER[SERVICE/SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]";
            LOG.LogDebug($"Service XPath: {sPath}");
            XCarrier = Services.XPathSelectElement(sPath);

            if (XCarrier == null)
                throw new Exception($"Unable to determine carrier for \"{Source}\".");

            service = XElement.Parse(XCarrier.XPathSelectElement($"./SERVICE[SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]").ToString());
            service.Add(new XElement("SOURCE_ID", ServiceID));
            service.Add(
                new XElement("CARRIER",
                            new XElement("ID", XCarrier.Element("ID").Value),
                            new XElement("NAME", XCarrier.Element("NAME").Value)
                )
            );

            LOG.LogInfo($"{this.GetType()}.GetService() done.");
            LOG.LogDebug(string.Format("{0}", service));

            return service;
        }

        public string GetURL(string CarrierID, lgx.ServerEnvironment Environment, string Action)
        {
            LOG.LogInfo($"{this.GetType()}.GetURL('{CarrierID}', '{Environment}', '{Action}') started.");

            string sURL = XmlLinq.ReadXPath(Config, $".//{CarrierID}/URLS/{(Environment == lgx.ServerEnvironment.Production ? "PRODUCTION" : "SANDBOX")}/{Action}", "");

            if (StringTools.NullOrEmpty(sURL))
            {
                string ex = string.Format("Unable to determine URL for {0}>{1}>{2}", CarrierID, Environment, Action);
                LOG.LogError(ex);
                throw (new Exception(ex));
            }

            LOG.LogDebug($"URL: {sURL}");

            LOG.LogInfo($"{this.GetType()}.GetURL('{CarrierID}', '{Environment}', '{Action}') done.");
            LOG.LogDebug(sURL, false);

            return sURL;
        }

        public XElement GetPackaging(string CarrierID, string PackageType, bool ReturnDefault = true)
        {
            LOG.LogInfo(string.Format("{0}.GetPackaging('{1}', '{2}') started.", this.GetType(), CarrierID, PackageType));

            XElement XCarrier;
            XElement package;

            string Source = PackageType;
            string sShipperID = "";

            //is it from proship?
            if (Source.StartsWith("BWTI_") || Source.StartsWith("PSALF_"))
                sShipperID = "PS";
            else
            {
                //it is not from proship, find where it's from.
                if (!Source.Contains("^") && Source.Contains("."))
                    Source = Misc.ReplaceFirst(Source, ".", "^");
                if (Source.Split('^').Length > 1)
                {
                    sShipperID = Source.Split('^')[0];
                    Source = Source.Split('^')[1];
                }
            }

            XCarrier = Packaging.XPathSelectElement($"//CARRIER[ID={XPathLiteral(CarrierID)}]");

            if (XCarrier == null)
                throw new Exception($"No packaging types defined for {CarrierID}");

            if (PackageType.StartsWith("CS."))           //Service Type "CS" means Combined Service Type.
                PackageType = PackageType.Substring(2);

            package = XCarrier.XPathSelectElement($"./PACKAGE_TYPE[SOURCES/{XPathStep(sShipperID)}/ID={XPathLiteral(Source)}]");

            if (package == null & ReturnDefault)
                // Return default
                package = XCarrier.Elements("PACKAGE_TYPE").Where(X => X.Elements("DEFAULT").Count() > 0).FirstOrDefault();

            if (package != null)
            {
                package.Add(new XElement("SOURCE_ID", PackageType));

                package.Add(
                    new XElement("CARRIER",
                        new XElement("ID", XCarrier.Element("ID").Value)
                    )
                );
            }

            LOG.LogInfo(string.Format("{0}.GetPackaging() done.", this.GetType()));
            if (package != null) LOG.LogDebug(string.Format("{0}", package));

            return package;
        }

        public XElement GetChargeType(string CarrierID, string CarrierChargeID)
        {
            LOG.LogInfo($"{this.GetType()}.GetChargeType('{CarrierID}', '{CarrierChargeID}') started.");

            XElement XCarrier;
            XElement XChargeType = null;

            try
            {
                XCarrier = ChargeTypes.XPathSelectElement($"//CARRIER[ID={XPathLiteral(CarrierID)}]");
                XChargeType = XCarrier.XPathSelectElement($"./CHARGE_TYPE[CARRIER_ID={XPathLiteral(CarrierChargeID)}]");
            }
            catch
            {
            }

            LOG.LogInfo($"{this.GetType()}.GetChargeType() done.");
            if (XChargeType != null)
                LOG.LogDebug(string.Format("{0}", XChargeType));

            return XChargeType;
        }

        public XElement GetShipper(string CarrierID, string ShipperID)
        {
            LOG.LogInfo($"{this.GetType()}.GetShipper('{CarrierID}', '{ShipperID}') start...");

            XElement shipper = new XElement("SHIPPER");

            try
            {
                shipper.Add(Config.XPathSelectElement($"./{CarrierID}/SHIPPERS/SHIPPER[ID={XPathLiteral(ShipperID)}]"));
                LOG.LogDebug($"Shipper[{ShipperID}]: {shipper}");
            }
            catch
            {
                return null;
            }

            try
            {
                shipper.Add(Config.Element(CarrierID).Element("SHIPPERS").Element("SHARED").Elements());
            }
            catch
            { }

            LOG.LogInfo($"{this.GetType()}.GetShipper('{CarrierID}', '{ShipperID}') done...");
            return shipper;
        }

        public XElement LoadShipperFromRequest(XElement Request, ref Dictionary<string, XElement> ShipmentSettings)
        {
            LOG.LogInfo($"{this.GetType()}.LoadShipperFromRequest() started.");

            string Shipper = "";
            string carrierID = "";

            Shipper = XmlLinq.ReadXPath(Request, "//SHIPPER", "");
            LOG.LogDebug("Shipper: " + Shipper);

            //Shipper is required
            if (Shipper.Length == 0)
                throw new Exception("Required field missing: SHIPPER");

            if (!ShipmentSettings.ContainsKey("service"))
                LoadServiceFromRequest(Request, ref ShipmentSettings);

            carrierID = (ShipmentSettings["service"].Element("CARRIER").Element("ID").Value);

            if (carrierID.Length == 0) throw new Exception("Unable to determine carrier from shipment.");

            XElement xShipper = Config.XPathSelectElement($"./{carrierID}/SHIPPERS/SHIPPER[ID={XPathLiteral(Shipper)}]");

            if (xShipper == null)
                throw new Exception(string.Format("Shipper \"{0}\" not configured for \"{1}\"", Shipper, carrierID));

            //Set shipment settings
            if (ShipmentSettings.ContainsKey("shipper"))
                ShipmentSettings["shipper"] = xShipper;
            else
                ShipmentSettings.Add("shipper", xShipper);

            LOG.LogInfo($"{this.GetType()}.LoadShipperFromRequest() done.");
            LOG.LogDebug(string.Format("{0}", xShipper));

            return xShipper;
        }

        public XElement LoadServiceFromRequest(XElement Request, ref Dictionary<string, XElement> ShipmentSettings)
        {
            LOG.LogInfo($"{this.GetType()}.LoadServiceFromRequest() started.");

            string Service = "";

            Service = Request.XPathSelectElement("//SERVICE").Value;

            LOG.LogDebug(string.Format("Service: {0}", Service));

            XElement xService = GetService(Service);

            //Add shipment settings
            if (ShipmentSettings.ContainsKey("service"))
                ShipmentSettings["service"] = xService;
            else
                ShipmentSettings.Add("service", xService);

            LOG.LogInfo($"{this.GetType()}.LoadServiceFromRequest() done.");
            LOG.LogDebug(string.Format("{0}", xService));

            return xService;
        }

        public string GetShipperSetting(string sCarrier, string sShipper, string sKey, string sDefault = "")
        {
            LOG.LogInfo("LGX.GetShipperSetting('" + sShipper + "', '" + sKey + "', '" + sDefault + "') start.");
            string r;
            r = XmlLinq.ReadXPath(Config, string.Format("./{0}/SHIPPERS/SHIPPER[ID={1}]/{2}", sCarrier, XPathLiteral(sShipper), sKey), null);
            if (r == null)
                r = XmlLinq.ReadXPath(Config, string.Format("./{0}/SHIPPERS/SHARED/{1}", sCarrier, sKey), sDefault);

            LOG.LogInfo("LGX.GetShipperSetting() end ('" + r + "')");
            return r;
        }

        private static string XPathLiteral(string value)
        {
            if (value == null) value = "";
            if (!value.Contains("'")) return "'" + value + "'";
            if (!value.Contains("\"")) return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private static string XPathStep(string name)
        {
            return string.IsNullOrEmpty(name) ? "" : $"*[name()={XPathLiteral(name)}]";
        }

        public XElement CreateServiceElement(string Source, string CarrierServiceID, string Description = null)
        {
            List<string> Sources = new List<string> { Source };
            List<XElement> CarrierElements = new List<XElement> { new XElement("SERVICE_ID", CarrierServiceID) };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(List<string> Sources, string CarrierServiceID, string Description = null)
        {
            List<XElement> CarrierElements = new List<XElement> { new XElement("SERVICE_ID", CarrierServiceID) };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(string Source, XElement CarrierElement, string Description = null)
        {
            List<string> Sources = new List<string> { Source };
            List<XElement> CarrierElements = new List<XElement> { CarrierElement };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(List<string> Sources, XElement CarrierElement, string Description = null)
        {
            List<XElement> CarrierElements = new List<XElement> { CarrierElement };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(string Source, List<XElement> CarrierElements, string Description = null)
        {
            List<string> Sources = new List<string> { Source };
            return CreateServiceElement(Sources, CarrierElements, Description);
        }

        public XElement CreateServiceElement(List<string> Sources, List<XElement> CarrierElements, string Description = null)
        {
            XElement service = new XElement("SERVICE");
            if (Description != null)
                service.Add(new XElement("DESCRIPTION", Description));
            service.Add(new XElement("SOURCES"));
            service.Add(new XElement("CARRIER_ELEMENTS"));

            foreach (string source in Sources)
            {
                string[] s = source.Split('^');
                if (!service.Element("SOURCES").Elements(s[0]).Any())
                    service.Element("SOURCES").Add(new XElement(s[0]));

                service.Element("SOURCES").Element(s[0]).Add(new XElement("ID", s[1]));
            }

            foreach (XElement carrierElement in CarrierElements)
                service.Element("CARRIER_ELEMENTS").Add(carrierElement);

            return service;
        }

        public lgx.ShipTransactionInfo InitializeTransactionInfo(XElement Request, params object[] IncludeParameters)
        {
            if (LOG.GetLevel() < Logger.Level.DEBUG) LOG.LogInfo($"{this.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) start...");
            else LOG.LogDebug($"{this.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) start:\n{Request}");

            lgx.ShipTransactionInfo transactionInfo = new lgx.ShipTransactionInfo();

            //Default parameters by request type.
            if (IncludeParameters.Length == 0)
            {
                switch (Request.Name.LocalName)
                {
                    case "RATEREQUEST":
                        IncludeParameters = new object[] { lgx.ServerEnvironment.Production, lgx.ShippingEntityType.Service, lgx.ShippingEntityType.Shipper, lgx.ShippingEntityType.Origin, lgx.ShippingEntityType.Consignee };
                        break;
                    case "SHIPREQUEST":
                        IncludeParameters = new object[] { lgx.ServerEnvironment.Production, lgx.ShippingEntityType.Service, lgx.ShippingEntityType.Shipper, lgx.ShippingEntityType.Origin, lgx.ShippingEntityType.Consignee, lgx.ShippingEntityType.ThirdParty };
                        break;
                    case "VOIDREQUEST":
                        IncludeParameters = new object[] { lgx.ServerEnvironment.Production, lgx.ShippingEntityType.Service, lgx.ShippingEntityType.Shipper };
                        break;
                    case "CLOSEREQUEST":
                        IncludeParameters = new object[] { lgx.ServerEnvironment.Production, lgx.ShippingEntityType.Shipper };
                        break;
                }
            }

            //Order does not matter when loading these parameters.
            if (IncludeParameters.Contains(lgx.ShippingEntityType.Service))
            {
                transactionInfo.Service = CreateService(XmlLinq.ReadXPath(Request, "//SERVICE", ""), Request);
                if (transactionInfo.Service == null) throw new System.Exception("Unable to determine service.");
            }
            if (IncludeParameters.Contains(lgx.ShippingEntityType.Shipper))
            {
                transactionInfo.Shipper = CreateShippingParty(lgx.ShippingEntityType.Shipper, Request, transactionInfo.Service);
                if (transactionInfo.Shipper == null) throw new System.Exception("Unable to determine shipper.");
            }
            if (IncludeParameters.Contains(lgx.ShippingEntityType.Origin))
            {
                transactionInfo.Origin = CreateShippingParty(lgx.ShippingEntityType.Origin, Request, transactionInfo.Service);
                if (transactionInfo.Origin == null) throw new System.Exception("Unable to determine origin.");
            }
            if (IncludeParameters.Contains(lgx.ShippingEntityType.Consignee))
            {
                transactionInfo.Consignee = CreateShippingParty(lgx.ShippingEntityType.Consignee, Request);
                if (transactionInfo.Consignee == null) throw new System.Exception("Unable to determine consignee.");
            }
            if (IncludeParameters.Contains(lgx.ShippingEntityType.ThirdParty))
            {
                bool thirdPartyTerms = "3;THIRDPARTY;TPB".Split(';').Contains(XmlLinq.ReadXPath(Request, "//COMMON/TERMS", "1"), StringComparer.OrdinalIgnoreCase);
                transactionInfo.ThirdParty = CreateShippingParty(lgx.ShippingEntityType.ThirdParty, Request, !thirdPartyTerms);
            }

            if (IncludeParameters.Contains(lgx.ServerEnvironment.Production))
            {
                transactionInfo.ServerEnvironment = lgx.ServerEnvironment.Production;
                if (lgx.YesValues.Contains(transactionInfo.Shipper.GetElement("TEST",  "N"), StringComparer.OrdinalIgnoreCase))
                    transactionInfo.ServerEnvironment = lgx.ServerEnvironment.Test;
            }

            LOG.LogInfo($"{this.GetType()}.InitializeTransactionInfo({"<REQUEST>"}, {"<PARAMS>"}) done.");
            return transactionInfo;
        }

        public lgx.ShippingParty CreateShipper(string ServiceID, string ShipperID)
        {
            XElement xRequest = new XElement("REQUEST",
                new XElement("SHIPPER", ShipperID),
                new XElement("SERVICE", ServiceID)
            );

            return CreateShippingParty(lgx.ShippingEntityType.Shipper, xRequest, null, true);
        }

        public lgx.ShippingParty CreateShippingParty(lgx.ShippingEntityType PartyType, XElement XRequest, bool AllowNullResponse = false)
        {
            return CreateShippingParty(PartyType, XRequest, null, AllowNullResponse);
        }
        public lgx.ShippingParty CreateShippingParty(lgx.ShippingEntityType PartyType, XElement XRequest, lgx.ShippingService Service, bool AllowNullResponse = false)
        {
            if (LOG.GetLevel() < Logger.Level.DEBUG) LOG.LogInfo($"{this.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) start...");
            else LOG.LogDebug($"{this.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) start:\n{XRequest}\n{(Service == null ? "<NULL>" : Service.Xml.ToString())}");

            bool bIsProshipMode = false;

            if ((PartyType == lgx.ShippingEntityType.Consignee && XRequest.XPathSelectElement("//COMMON/CONSIGNEE_POSTALCODE") != null) ||
                PartyType == lgx.ShippingEntityType.Origin && XRequest.XPathSelectElement("//COMMON/ORIGIN_POSTALCODE") != null)
                bIsProshipMode = true;

            lgx.ShippingParty party = new lgx.ShippingParty(PartyType);

            if (!bIsProshipMode)
            {
                XElement XParty = null;

                if (PartyType == lgx.ShippingEntityType.Consignee)
                    XParty = XRequest.XPathSelectElement("//COMMON/SHIPTO");
                else if (PartyType == lgx.ShippingEntityType.ThirdParty)
                    XParty = XRequest.XPathSelectElement("//COMMON/BILLTO");
                else if (PartyType == lgx.ShippingEntityType.Origin || PartyType == lgx.ShippingEntityType.Shipper)
                {
                    XParty = null;
                    if (PartyType == lgx.ShippingEntityType.Origin)
                        XParty = XRequest.XPathSelectElement("//COMMON/SHIPFROM");
                    if (XParty == null)
                    {
                        //The XMLs doesn't have SHIPFROM element. Therefore, we create the party element.
                        try
                        {
                            string sExplictShipper = XmlLinq.ReadXPath(XRequest, "//SHIPPER", "");
                            XParty = new XElement("SHIPPER");
                            if (Service == null) Service = CreateService(XmlLinq.ReadXPath(XRequest, "//SERVICE", ""), XRequest);
                            if (Service == null)
                                throw new System.Exception(string.Format("Unable to determine carrier for {0}", XmlLinq.ReadXPath(XRequest, "//SERVICE", "")));
                            try
                            {
                                XParty.Add(Config.XPathSelectElement($"//{Service.CarrierID}/SHIPPERS/SHIPPER[ID={XPathLiteral(sExplictShipper)}]").Elements());
                            }
                            catch
                            {
                                LOG.LogDebug($"No elements for {Service.CarrierID}-{sExplictShipper}.");
                            }
                            try
                            {
                                XParty.Add(Config.XPathSelectElement($"//{Service.CarrierID}/SHIPPERS/COMMON").Elements());
                            }
                            catch
                            {
                                LOG.LogDebug($"No shared elements for {Service.CarrierID}.");
                            }

                            if (!XParty.HasElements) XParty = null;

                            LOG.LogDebug($"Shipper[{Service.CarrierID}-{sExplictShipper}]: {XParty}");
                        }
                        catch (Exception ex2)
                        {
                            XParty = null;
                            LOG.LogError(ex2.Message);
                            LOG.LogDebug($"{ex2}");
                        }
                    }
                }

                if (XParty == null)
                    party = null;
                else
                {
                    LOG.LogDebug($"Load entity from {XParty.Name.LocalName}...");

                    party.Xml.Add(XParty.Elements());

                    party.ID = XmlLinq.GetElementValueOrDefault(party.Xml, "ID", null);
                    party.Account = XmlLinq.GetElementValueOrDefault(party.Xml, "ACCOUNT", null);
                    party.Company = XmlLinq.GetElementValueOrDefault(party.Xml, "COMPANY", "");
                    party.Contact = XmlLinq.GetElementValueOrDefault(party.Xml, "CONTACT", "");

                    List<string> sAddress = new List<string>();
                    if (XmlLinq.GetElementValueOrDefault(XParty, "ADDRESS1", "").Length > 0) sAddress.Add(XmlLinq.GetElementValueOrDefault(party.Xml, "ADDRESS1", ""));
                    if (XmlLinq.GetElementValueOrDefault(XParty, "ADDRESS2", "").Length > 0) sAddress.Add(XmlLinq.GetElementValueOrDefault(party.Xml, "ADDRESS2", ""));
                    if (XmlLinq.GetElementValueOrDefault(XParty, "ADDRESS3", "").Length > 0) sAddress.Add(XmlLinq.GetElementValueOrDefault(party.Xml, "ADDRESS3", ""));
                    if (XmlLinq.GetElementValueOrDefault(XParty, "ADDRESS4", "").Length > 0) sAddress.Add(XmlLinq.GetElementValueOrDefault(party.Xml, "ADDRESS4", ""));
                    party.Address = sAddress.ToArray();

                    party.City = XmlLinq.GetElementValueOrDefault(party.Xml, "CITY", "");
                    party.State = XmlLinq.GetElementValueOrDefault(party.Xml, "STATE", "");
                    party.Zip = XmlLinq.GetElementValueOrDefault(party.Xml, "ZIP", XmlLinq.GetElementValueOrDefault(XParty, "POSTALCODE", ""));
                    party.Country = XmlLinq.GetElementValueOrDefault(party.Xml, "COUNTRY", "");
                    if (party.Country.Length > 2)
                    {
                        party.Country = lgx.GetCountryISO(Countries, party.Country);
                        XmlLinq.SetOrAddElementValue(party.Xml, "COUNTRY", party.Country);
                    }
                    if (party.City.Length == 0 && party.State.Length == 0)
                        party.City = XmlLinq.GetElementValueOrDefault(party.Xml, "CITY_STATE", "");
                    if ("US;CA".Split(';').Contains(party.Country) && party.State.Length == 0 && party.City.Length > 3)
                    {
                        // Sometimes City has the city and state in it. Let's split that out
                        party.State = StringTools.TryGet(Misc.SplitCityState(party.City), 1, "");
                        party.City = StringTools.TryGet(Misc.SplitCityState(party.City), 0, "");
                    }
                    XmlLinq.SetOrAddElementValue(party.Xml, "CITY", party.City);
                    XmlLinq.SetOrAddElementValue(party.Xml, "STATE", party.State);

                    party.Phone = XmlLinq.GetElementValueOrDefault(party.Xml, "PHONE", "");
                    party.Residential = lgx.YesValues.Contains(XmlLinq.GetElementValueOrDefault(party.Xml, "RESIDENTIAL", "NO"), StringComparer.CurrentCultureIgnoreCase);
                }
            }
            else
            {
                LOG.LogDebug($"Load entity [Proship mode]...");

                string xShipmentElement = "";

                if (PartyType == lgx.ShippingEntityType.Consignee || PartyType == lgx.ShippingEntityType.Origin)
                    xShipmentElement = party.Xml.Name.LocalName + "_";

                if (xShipmentElement.Length > 0)
                {
                    LOG.LogDebug($"Load entity from {xShipmentElement}...");

                    string sElementName = "COMPANY";
                    party.Company = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}{sElementName}", "");
                    party.Xml.Add(new XElement(sElementName, party.Company));
                    sElementName = "CONTACT";
                    party.Contact = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}{sElementName}", "");
                    party.Xml.Add(new XElement(sElementName, party.Contact));

                    List<string> sAddress = new List<string>();
                    sElementName = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}ADDRESS1", "");
                    if (sElementName.Length > 0) sAddress.Add(sElementName);
                    sElementName = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}ADDRESS2", "");
                    if (sElementName.Length > 0) sAddress.Add(sElementName);
                    sElementName = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}ADDRESS3", "");
                    if (sElementName.Length > 0) sAddress.Add(sElementName);
                    party.Address = sAddress.ToArray();
                    foreach (string address in party.Address) party.Xml.Add(new XElement("ADDRESS", address));

                    sElementName = "CITY";
                    party.City = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}{sElementName}", "");
                    party.Xml.Add(new XElement(sElementName, party.City));
                    sElementName = "STATE";
                    party.State = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}{sElementName}", "");
                    party.Xml.Add(new XElement(sElementName, party.State));
                    sElementName = "POSTALCODE";
                    party.Zip = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}{sElementName}", "");
                    party.Xml.Add(new XElement("ZIP", party.Zip));
                    sElementName = "COUNTRY";
                    party.Country = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}{sElementName}", "");
                    party.Xml.Add(new XElement(sElementName, party.Country));

                    sElementName = "PHONE";
                    party.Phone = XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}{sElementName}", "");
                    party.Xml.Add(new XElement(sElementName, party.Phone));
                    sElementName = "RESIDENTIAL";
                    party.Residential = lgx.YesValues.Contains(XmlLinq.ReadXPath(XRequest, $"//COMMON/{xShipmentElement}{sElementName}", "NO"), StringComparer.CurrentCultureIgnoreCase);
                    if (party.Residential) party.Xml.Add(new XElement(sElementName, "Y"));
                }
            }

            if (LOG.GetLevel() < Logger.Level.DEBUG) LOG.LogInfo($"{this.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) done.");
            else LOG.LogDebug($"{this.GetType()}.CreateShippingParty({PartyType}, {"<REQUEST>"}, {"<SERVICE>"}, {AllowNullResponse}) done:\n{(party != null ? party.Xml.ToString() : "{null}")}");

            if (party == null && !AllowNullResponse) throw (new Exception($"Unable to load {PartyType}"));

            return party;
        }

        public XElement GetShippingPartyDetails(ShippingParty PartyType, XElement Shipment, XElement Shipper)
        {
            LOG.LogInfo("LGX.GetShippingPartyDetails(" + PartyType + ", <Shipment>, <Shippers>) start.");
            LOG.LogDebug("Shipment:\n" + Shipment.ToString(), false);
            LOG.LogDebug("Shipper:\n" + Shipper.ToString(), false);

            string sPartyType = Enum.GetName(typeof(ShippingParty), PartyType);
            bool bIsProshipMode = false;

            if ((PartyType == ShippingParty.Consignee && Shipment.XPathSelectElement("./COMMON/CONSIGNEE_POSTALCODE") != null) ||
                PartyType == ShippingParty.Origin && Shipment.XPathSelectElement("./COMMON/ORIGIN_POSTALCODE") != null)
                bIsProshipMode = true;

            XElement Party = new XElement(Enum.GetName(typeof(ShippingParty), PartyType).ToUpper());

            XElement XSource = null;
            Dictionary<string, string> Elements = new Dictionary<string, string>();			//PartyDetails
            string[] Vars = new string[10];

            if (bIsProshipMode)
            {
                // We are in compat mode.
                LOG.LogDebug(string.Format("Get elements from Proship XML."));

                Vars[0] = "";
                if (PartyType == ShippingParty.Consignee) Vars[0] = "CONSIGNEE_";
                else if (PartyType == ShippingParty.Origin) Vars[0] = "ORIGIN_";
                if (Vars[0].Length > 0)
                {
                    XSource = Shipment.Element("COMMON");
                    Elements.Add("COMPANY", Vars[0] + "COMPANY");
                    Elements.Add("CONTACT", Vars[0] + "CONTACT");
                    Elements.Add("PHONE", Vars[0] + "PHONE");
                    Elements.Add("ADDRESS1", Vars[0] + "ADDRESS1");
                    Elements.Add("ADDRESS2", Vars[0] + "ADDRESS2");
                    Elements.Add("ADDRESS3", Vars[0] + "ADDRESS3");
                    Elements.Add("CITY", Vars[0] + "CITY");
                    Elements.Add("STATE", Vars[0] + "STATE");
                    Elements.Add("COUNTRY", Vars[0] + "COUNTRY");
                    Elements.Add("ZIP", Vars[0] + "POSTALCODE");
                    Elements.Add("RESIDENTIAL", Vars[0] + "RESIDENTIAL");
                }
            }
            else
            {
                LOG.LogDebug(string.Format("Get elements from generic XML."));

                if (PartyType == ShippingParty.Consignee)
                {
                    XSource = Shipment.Descendants("COMMON").First().Element("SHIPTO");
                }
                else if (PartyType == ShippingParty.Origin)
                {
                    try
                    {
                        XSource = Shipment.Element("COMMON").Element("SHIPFROM");
                        LOG.LogDebug(string.Format("SHIPFROM loaded from Shipment XML {0}.", XSource.Name));
                    }
                    catch
                    {
                        Vars[0] = Shipment.XPathSelectElement("//SHIPPER").Value;
                        LOG.LogDebug(string.Format("Load SHIPFROM from SHIPPER {0}.", Vars[0]));
                        XSource = Shipper;
                    }
                }

                Elements.Add("COMPANY", "COMPANY");
                Elements.Add("CONTACT", "CONTACT");
                Elements.Add("PHONE", "PHONE");
                Elements.Add("ADDRESS1", "ADDRESS1");
                Elements.Add("ADDRESS2", "ADDRESS2");
                Elements.Add("ADDRESS3", "ADDRESS3");
                Elements.Add("CITY", "CITY");
                Elements.Add("STATE", "STATE");
                Elements.Add("COUNTRY", "COUNTRY");
                Elements.Add("ZIP", "ZIP");
                Elements.Add("RESIDENTIAL", "RESIDENTIAL");
            }

            if (XSource == null)
            {
                Vars[0] = string.Format("Unhandled Party type {0}", sPartyType);
                LOG.LogError(Vars[0]);
                throw new Exception(Vars[0]);
            }
            else
            {
                //Get party information

                try
                {
                    LOG.LogDebug(string.Format("Party source name: {0}", XSource.Name));
                    LOG.LogDebug(string.Format("Party source zip field: {0}", Elements["ZIP"]));

                    Party.Add(new XElement("COMPANY", XmlLinq.TryGetElementValue(XSource, Elements["COMPANY"], "")));
                    Party.Add(new XElement("CONTACT", XmlLinq.TryGetElementValue(XSource, Elements["CONTACT"], "")));
                    Party.Add(new XElement("PHONE", XmlLinq.TryGetElementValue(XSource, Elements["PHONE"], "")));
                    Vars[1] = XmlLinq.TryGetElementValue(XSource, Elements["ADDRESS1"], "");
                    Vars[2] = XmlLinq.TryGetElementValue(XSource, Elements["ADDRESS2"], "");
                    Vars[3] = XmlLinq.TryGetElementValue(XSource, Elements["ADDRESS3"], "");
                    if (Vars[1].Length > 0 || (Vars[2].Length == 0 && Vars[3].Length == 0))
                        Party.Add(new XElement("ADDRESS", Vars[1]));
                    if (Vars[2].Length > 0)
                        Party.Add(new XElement("ADDRESS", Vars[2]));
                    if (Vars[3].Length > 0)
                        Party.Add(new XElement("ADDRESS", Vars[3]));
                    Vars[1] = XmlLinq.TryGetElementValue(XSource, Elements["CITY"], "");
                    Vars[2] = XmlLinq.TryGetElementValue(XSource, Elements["STATE"], "");
                    Vars[3] = "";
                    Vars[4] = "";
                    if (Vars[1].Length == 0 && Vars[2].Length == 0)
                        Vars[1] = XmlLinq.TryGetElementValue(XSource, "CITY_STATE", "");
                    Vars[3] = XmlLinq.TryGetElementValue(XSource, Elements["COUNTRY"], "");
                    if (Vars[3].Length > 2)
                        Vars[3] = lgx.GetCountryISO(Countries, Vars[3]);
                    if ("US;CA;".Contains(Vars[3]) && Vars[1].Length > 3 && Vars[2].Length == 0)
                    {
                        Vars[2] = Misc.SplitCityState(Vars[1])[1];
                        Vars[1] = Misc.SplitCityState(Vars[1])[0];
                    }
                    Party.Add(new XElement("CITY", Vars[1]));
                    Party.Add(new XElement("STATE", Vars[2]));
                    Vars[5] = XmlLinq.TryGetElementValue(XSource, Elements["ZIP"], "");
                    Party.Add(new XElement("ZIP", Vars[5]));
                    Party.Add(new XElement("COUNTRY", Vars[3]));
                    Vars[1] = XmlLinq.TryGetElementValue(XSource, Elements["RESIDENTIAL"], "NO");
                    if (Vars[1].ToUpper().StartsWith("Y") || Vars[1].ToUpper().StartsWith("T"))
                        Party.Add(new XElement("RESIDENTIAL", "Y"));
                }
                catch (Exception ex)
                {
                    LOG.LogError(string.Format("{0}", ex));
                }
            }

            LOG.LogDebug("Party:\n" + Party.ToString(), true);
            LOG.LogInfo("LGX.CreateShippingParty() end.");

            return Party;
        }

        public XElement LoadShippers(string Ini)
        {
            LOG.LogDebug("LGX.LoadShippers('" + Ini + "') start.");

            XElement shippers = new XElement("SHIPPERS");

            if (File.Exists(Ini))
            {
                IEnumerable<string> Sections = TalvaTo.Ini.GetSections(Ini, 2048);
                if (Sections.Count() > 0) LOG.LogDebug(string.Format("Ini sections:\n[{0}]", string.Join("]\n[", Sections)));
                else LOG.LogWarn("No sections found in ini.");
                foreach (string Section in Sections)
                {
                    LOG.LogDebug(string.Format("Processing [{0}]...", Section));
                    if (Section.ToUpper().Equals("SHARED") || (Section.ToUpper().StartsWith("SHIPPER:") && Section.Length > 8))
                    {
                        XElement shipper;
                        if (Section.ToUpper().Equals("SHARED"))
                        {
                            shipper = new XElement("COMMON");
                        }
                        else
                        {
                            shipper = new XElement("SHIPPER");
                            shipper.Add(new XElement("ID", Section.Substring(8)));
                        }

                        string[] Keys = TalvaTo.Ini.GetKeys(Ini, Section, 2048);
                        LOG.LogDebug(string.Format("[{0}] keys: {1}", Section, string.Join(";", Keys)));
                        foreach (string Key in Keys)
                        {
                            if (Key.Length > 0)
                            {
                                string Value = TalvaTo.Ini.Read(Ini, Section, Key, "");
                                shipper.Add(new XElement(Key.ToUpper(), Value));
                                LOG.LogTrace(string.Format("{0}={1}", Key.ToUpper(), Value), false);
                            }
                        }

                        LOG.LogDebug(string.Format("Shipper:\n{0}", shipper));
                        shippers.Add(shipper);
                    }
                }
            }
            else
            {
                LOG.LogError(string.Format("File not found ({0}).", Ini));
            }

            LOG.LogDebug("LGX.LoadShippers('" + Ini + "') end.");
            return shippers;
        }

        public List<XElement> LoadCarrierSettings(string Ini)
        {
            LOG.LogDebug("LGX.LoadCarrierSettings('" + Ini + "') start.");

            List<XElement> settings = null;

            if (File.Exists(Ini))
            {
                IEnumerable<string> Sections = TalvaTo.Ini.GetSections(Ini, 2048);
                if (Sections.Count() > 0) LOG.LogDebug(string.Format("Ini sections:\n[{0}]", string.Join("]\n[", Sections)));
                else LOG.LogWarn("No sections found in ini.");
                foreach (string Section in Sections.Where(X => X.Equals("Settings", StringComparison.CurrentCultureIgnoreCase) || X.Equals($"Settings:{Environment.MachineName}", StringComparison.CurrentCultureIgnoreCase)))
                {
                    LOG.LogDebug(string.Format("Processing [{0}]...", Section));

                    string[] Keys = TalvaTo.Ini.GetKeys(Ini, Section, 2048);
                    LOG.LogDebug(string.Format("[{0}] keys: {1}", Section, string.Join(";", Keys)));
                    foreach (string Key in Keys)
                    {
                        if (Key.Length > 0)
                        {
                            string Value = TalvaTo.Ini.Read(Ini, Section, Key, "");
                            if (settings == null) settings = new List<XElement>();
                            settings.Add(new XElement(Key.ToUpper(), Value));
                            LOG.LogTrace(string.Format("{0}={1}", Key.ToUpper(), Value), false);
                        }
                    }
                }
            }
            else
            {
                LOG.LogError(string.Format("File not found ({0}).", Ini));
            }

            LOG.LogDebug("LGX.LoadCarrierSettings('" + Ini + "') end.");
            return settings;
        }

        public XElement LoadCountries()
        {
            LOG.LogInfo($"{this.ClassName}.LoadCountries() start.");

            if (File.Exists("COUNTRY_ISO.XML"))
            {
                try
                {
                    LOG.LogInfo("Loading countries from COUNTRY_ISO.XML.");
                    Countries = XElement.Load("COUNTRY_ISO.XML");
                }
                catch (Exception ex)
                {
                    LOG.LogError("Error loading countries: " + ex.Message);
                }
            }
            else
            {
                LOG.LogInfo("Loading countries from embedded xml.");
                string cntryXml = $"{GetType().Namespace}.COUNTRY_ISO.XML";
                try
                {
                        Countries = XElement.Load(ExeAsm.GetManifestResourceStream(cntryXml));
                }
                catch (Exception ex)
                {
                    LOG.LogError($"Error loading countries ({cntryXml}): {ex.Message}");
                }
            }

            foreach (var resName in ExeAsm.GetManifestResourceNames()) Console.WriteLine(resName);
            foreach (string sCtryRes in ExeAsm.GetManifestResourceNames().Where(X => X.StartsWith($"{GetType().Namespace}.COUNTRY-",StringComparison.CurrentCultureIgnoreCase) && X.EndsWith(".XML", StringComparison.CurrentCultureIgnoreCase)))
            {
                XElement XCtryInfo = XElement.Load(ExeAsm.GetManifestResourceStream(sCtryRes));
                if (XCtryInfo != null)
                {
                    XElement XCtryISO = Countries.Elements().Where(X => X.Attribute("ISO").Value.Equals(XCtryInfo.Name.LocalName)).FirstOrDefault();
                    if (XCtryISO != null)
                    {
                        LOG.LogDebug($"Adding {sCtryRes} to {XCtryISO.Name}");
                        XCtryISO.Add(XCtryInfo.Elements());
                    }
                }
            }

            LOG.LogTrace($"Countries:\n{Countries}");
            LOG.LogInfo($"{this.ClassName}.LoadCountries() done.");
            return Countries;
        }

        public void SaveTransaction(string TransData, string CarrierID, string TransType, string TransID = null)
        {
            string sTransactionDir = XmlLinq.GetElementValueOrDefault(Config, "TRANSACTIONSSAVEDIR", null);
            if (sTransactionDir == null) return;

            try
            {
                if (TransID == null) TransID = DateTime.Now.ToString("yyyyMMddHHmmssff");
                string sSaveFile = FileFunctions.GetNextFileName(sTransactionDir, $"{CarrierID}_{TransType}_{TransID}", "xml", true, true);
                File.WriteAllText(sSaveFile, TransData);
            }
            catch { }
        }

        #region Deprecated Code
        public System.Xml.Linq.XElement LoadCountries(System.IO.Stream CountryFileStream)
        {
            Console.WriteLine("LGX.LoadCountries() start.");
            XElement XCountries = XElement.Load(CountryFileStream);

            // See if we have a country file locally. This allows us to edit and test local changes to the file.
            if (File.Exists("COUNTRY_ISO.XML"))
            {
                try
                {
                    LOG.LogInfo("Loading countries from COUNTRY_ISO.XML.", true);
                    Countries = XElement.Load("COUNTRY_ISO.XML");
                }
                catch (Exception ex)
                {
                    LOG.LogError("Error loading countries: " + ex.Message, true);
                }
            }
            else
            {
                LOG.LogInfo("Loading countries from embedded xml.", true);
                try
                {
                    Countries = XElement.Parse(TalvaTo.Resources.ResourceFileToString(ExeAsm, "Zenrivik.COUNTRY_ISO.XML"));
                }
                catch (Exception ex)
                {
                    LOG.LogError("Error loading countries: " + ex.Message, true);
                }
            }

            LOG.LogDebug(string.Format("Countries:\n{0}", Countries), true);
            LOG.LogDebug("LGX.LoadCountries() end.", true);

            return Countries;
            #endregion
        }

        #region FedEx GetService
        public XElement GetService_OLD(string ServiceID)
        {
            LOG.LogDebug("GetService('" + ServiceID + "')");

            XElement service = new XElement("SERVICE");

            //All Services ID needs to use the CarrierID.ServiceCode format
            if (ServiceID.Contains("."))
            {
                service.Add(new XElement("TYPE", ServiceID.Substring(0, ServiceID.IndexOf("."))));
                ServiceID = ServiceID.Substring(ServiceID.IndexOf(".") + 1);
            }

            service.Add(new XElement("ID", ServiceID));

            LOG.LogDebug(service.ToString(), true);

            switch (service.Element("TYPE").Value)
            {
                case "CS":
                    if (ServiceID.StartsWith("U") || ServiceID.StartsWith("XU") || ServiceID.StartsWith("ZU"))
                        service.Add(new XElement("CARRIER", "UPS"),
                                    new XElement("CARRIER_ID", "UPS"));
                    else if (ServiceID.StartsWith("F") || ServiceID.StartsWith("XF") || ServiceID.StartsWith("ZF"))
                        service.Add(new XElement("CARRIER", "FEDEX"),
                                    new XElement("CARRIER_ID", "FDX"));
                    else if (ServiceID.StartsWith("P") || ServiceID.StartsWith("XE") || ServiceID.StartsWith("ZE"))
                        service.Add(new XElement("CARRIER", "USPS"),
                                    new XElement("CARRIER_ID", "USP"));
                    else if (ServiceID.StartsWith("XP") || ServiceID.StartsWith("ZP"))
                        service.Add(new XElement("CARRIER", "PUROLATOR"),
                                    new XElement("CARRIER_ID", "PUR"));
                    break;
            }

            LOG.LogDebug(service.ToString(), true);

            return service;
        }
        #endregion

        private void ReadConfigIni()
        {
            lgx.TempVars temp = new lgx.TempVars();

            try
            {
                temp.Str[0] = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);

                Logger tempLOG = new Logger(Path.Combine(temp.Str[0], "Config-load.log"), Logger.Level.DEBUG, 0, false);

                string[] sCountryNames = new string[10];
                string sAppDir = AppDomain.CurrentDomain.BaseDirectory;
                string sIni;

                sIni = Path.Combine(sAppDir, "Config.ini");

                tempLOG.LogDebug("Config: " + sIni);

                if (!File.Exists(sIni))
                {
                    if (Path.GetFileName(Path.GetDirectoryName(sIni)).Equals("bin", System.StringComparison.OrdinalIgnoreCase))
                    {
                        //When running nested in a bin folder, the config.ini pointing to the real settings is one level up.
                        sIni = Path.Combine(new DirectoryInfo(Path.GetDirectoryName(sIni)).Parent.FullName, "config.ini");
                        tempLOG.LogDebug("Does not exist, try: " + sIni);
                    }
                }

                sIni = Path.Combine(
                                    Ini.Read(sIni, "Settings", "SETTINGS_DIR", Path.GetDirectoryName(sIni)),
                                    "config.ini"
                );

                tempLOG.LogDebug("Config: " + sIni);

                IEnumerable<string> sections = Ini.GetSections(sIni, 2048);

                if (sections == null)
                    tempLOG.LogError($"Unable to load sections from \"{sIni}\".");
                else
                {
                    foreach (string section in Ini.GetSections(sIni, 2048))
                    {
                        tempLOG.LogDebug($"[{section}]", false);
                        foreach (string key in Ini.GetKeys(sIni, section, 2048))
                        {
                            tempLOG.LogDebug($"{key}={Ini.Read(sIni, section, key, "")}", false);
                        }
                        tempLOG.LogDebug($"[END:{section}]", false);
                    }
                }

                //ConfigDir to Settings_DIR compat..
                temp.Str[0] = Ini.Read(sIni, "Settings", "ConfigDir");
                if (!TalvaTo.StringTools.NullOrEmpty(temp.Str[0]))
                {
                    Ini.Write(sIni, "Settings", "CONFIG_DIR", temp.Str[0]);
                    Ini.Write(sIni, "Settings", "ConfigDir", null);
                }

                //################################################################################
                //compatibiltiy with old repository style write to current standards
                //################################################################################
                    Dictionary<string, string> oldSettingKeysCompat = new Dictionary<string, string>{
                    { "ConfigDir", "SETTINGS_DIR" },
                    { "LogLevel", "LOG_LEVEL" },
                    { "LabelFolder", "LABEL_DIR" },
                    { "TransactionsDir", "TRANSACTION_DIR" },
                    { "ManifestFolder", "MANIFEST_DIR" },
                    { "LabelPrinter","LABEL_PRINTER" },
                    { "LabelType","LABEL_TYPE" },
                    { "PrependZpl","PREPEND_ZPL" },
                    { "PrependZplFile","PREPEND_ZPL_FILE" },
                    { "AppendZpl","APPEND_ZPL" },
                    { "AppendZplFile","APPEND_ZPL_FILE" }
                };

                string sIniSettingsDir = Ini.Read(sIni, "Settings", "CONFIG_DIR", System.IO.Path.GetDirectoryName(sIni));
                sIni = Path.Combine(sIniSettingsDir, "config.ini");
                foreach (KeyValuePair<string, string> key in oldSettingKeysCompat)
                {
                    //###########################
                    //copy to settings key
                    temp.Str[1] = "Settings";
                    temp.Str[0] = Ini.Read(sIni, temp.Str[1], key.Key);
                    //write if something is found
                    if (!TalvaTo.StringTools.NullOrEmpty(temp.Str[0]))
                    {
                        Ini.Write(sIni, temp.Str[1], key.Value, temp.Str[0]);
                        Ini.Write(sIni, temp.Str[1], key.Key, null);
                    }
                    //###########################
                    //copy to machine key
                    temp.Str[1] = "Settings:" + System.Environment.MachineName;
                    temp.Str[0] = Ini.Read(sIni, temp.Str[1], key.Key);
                    //write if something is found
                    if (!TalvaTo.StringTools.NullOrEmpty(temp.Str[0]))
                    {
                        Ini.Write(sIni, temp.Str[1], key.Value, temp.Str[0]);
                        Ini.Write(sIni, temp.Str[1], key.Key, null);
                    }
                }
                //################################################################################
                //end compat.
                //################################################################################

                //Known Settings, other settings will be added automatically
                List<string> knownSettings = Ini.GetKeys(sIni, "Settings", 2048).ToList();
                knownSettings.AddRange(Ini.GetKeys(sIni, "Settings:" + System.Environment.MachineName, 2048));
                knownSettings = knownSettings.Distinct().ToList();

                //Convert Enable:* keys in Settings section into Engines section.
                foreach (string key in knownSettings.Where(X => X.StartsWith("Enable:", StringComparison.CurrentCultureIgnoreCase)))
                {
                    temp.Str[1] = Ini.Read(sIni, "Settings:" + Environment.MachineName, key, Ini.Read(sIni, "Settings", key, ""));
                    Ini.Write(sIni, "Engines", key.Substring("Enable:".Length), temp.Str[1]);
                    Ini.Write(sIni, "Settings", key, null); //Remove
                }

                tempLOG.LogDebug("Read into XML...");

                //Place other top level settings into config.
                foreach (string sKey in knownSettings.Where(X => !X.Contains(":")))
                    Config.Element("GLOBAL").Add(new XElement(sKey.ToUpper(), Ini.Read(sIni, "Settings:" + System.Environment.MachineName, sKey, Ini.Read(sIni, "Settings", sKey, ""))));

                // Application directory
                temp.Str[1] = XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "APP_DIR", null);
                if (temp.Str[1] == null)
                {
                    tempLOG.LogDebug("Set APP_DIR...");
                    temp.Str[1] = Path.GetDirectoryName(sIni);
                    Config.Element("GLOBAL").Add(new XElement("APP_DIR", temp.Str[1]));
                }

                //Log Dir...
                temp.Str[2] = XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "LOG_DIR", null);
                if (temp.Str[2] == null)
                {
                    tempLOG.LogDebug("Set LOG_DIR...");
                    temp.Str[2] = Path.Combine(XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "APP_DIR", Path.GetDirectoryName(sIni)), "Logs");
                    Config.Element("GLOBAL").Add(new XElement("LOG_DIR", temp.Str[2]));
                }

                //Check or create needed directories
                tempLOG.LogDebug($"Check/create APP_DIR ({temp.Str[1]})...");
                if (!Directory.Exists(temp.Str[1])) Directory.CreateDirectory(temp.Str[1]);
                tempLOG.LogDebug($"Check/create LOG_DIR ({temp.Str[2]})...");
                if (!Directory.Exists(temp.Str[2])) Directory.CreateDirectory(temp.Str[2]);

                //default config file setting (will be replaced if in specified setting file).
                if (XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "LISTEN_PORT", null) == null)
                    Config.Element("GLOBAL").Add(new XElement("LISTEN_PORT", 5730));
                if (XmlLinq.GetElementValueOrDefault(Config.Element("GLOBAL"), "LOG_LEVEL", null) == null)
                    Config.Element("GLOBAL").Add(new XElement("LOG_LEVEL", 3)); //Log Level, default is 3.

                // Settings directory
                if (Config.Element("GLOBAL").Elements("SETTINGS_DIR").FirstOrDefault() == null)
                    Config.Element("GLOBAL").Add(new XElement("SETTINGS_DIR", sIniSettingsDir));

                // Label Dir.
                if (Config.Element("GLOBAL").Elements("LABEL_DIR").FirstOrDefault() == null)
                    Config.Element("GLOBAL").Add(new XElement("LABEL_DIR", Path.Combine(XmlLinq.ReadXPath(Config, "//GLOBAL/SETTINGS_DIR", ""), "Document", "Label")));

                //Manifest Dir.
                if (Config.Element("GLOBAL").Elements("MANIFEST_DIR").FirstOrDefault() == null)
                    Config.Element("GLOBAL").Add(new XElement("MANIFEST_DIR", Path.Combine(Path.GetDirectoryName(XmlLinq.ReadXPath(Config, "//GLOBAL/LABEL_DIR", "")), "Manifest")));

                List<XElement> carriers = new List<XElement>();
                //Carrier settings
                foreach (string key in Ini.GetKeys(sIni, "Engines", 2048))
                {
                    string value = Ini.Read(sIni, "Engines:" + Environment.MachineName, key, Ini.Read(sIni, "Engines", key, "N"));
                    tempLOG.LogDebug($"Engine:{key}={value}");
                    if (LGXCommon.CheckFlag(value))
                    {
                        //Need to load the carrier.

                        string sExternal = key.ToUpper();
                        string sClassName = null;
                        string sDllFile = null;

                        try
                        {
                            tempLOG.LogDebug($"Loading {sExternal}...");

                            try
                            {
                                sClassName = CalvoVel.Properties.Settings.Default.Properties[$"{sExternal}_ClassName"].DefaultValue.ToString();
                            }
                            catch
                            {
                                sClassName = $"MIRITIA.{sExternal}";
                            }
                            tempLOG.LogDebug($"Class: {sClassName}");
                            try
                            {
                                sDllFile = CalvoVel.Properties.Settings.Default.Properties[$"{sExternal}_DllFile"].DefaultValue.ToString();
                            }
                            catch
                            {
                                sDllFile = $"miritia.lgx.carrier.{sExternal.ToLower()}.dll";
                            }
                            tempLOG.LogDebug($"Dll: {sDllFile}");
                        }
                        catch (Exception ex)
                        {
                            throw new Exception($"Error loading {sExternal} engine.", ex);
                        }

                        if (sClassName == null || sDllFile == null)
                            continue;

                        XElement XEngine = new XElement(sExternal);

                        sDllFile = Path.Combine(sAppDir, sDllFile);
                        if (!File.Exists(sDllFile)) throw new Exception($"Error loading {sExternal} engine. File not found: {sDllFile}");
                        XEngine.Add(new XElement("ASSEMBLY", sDllFile));
                        XEngine.Add(new XElement("CLASS", sClassName));

                        tempLOG.LogDebug(XEngine.ToString());
                        carriers.Add(XEngine);
                    }
                }
                tempLOG.LogDebug(carriers.ToString());
                Config.Element("GLOBAL").Add(new XElement("ENGINES", carriers));

                tempLOG.Close();
            }
            catch (System.Exception ex)
            {
                throw (new System.Exception("Error loading configs", ex));
            }
        }

        /// <summary>
        /// Reads configuration information from the Proship configuration file.
        /// </summary>
        private void ReadProshipConfig(XElement XConfig)
        {
            lgx.TempVars temp = new lgx.TempVars();

            try
            {
                temp.Str[0] = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);

                Config.Element("GLOBAL").Add(new XElement("LOG_DIR", Path.Combine(XmlLinq.ReadXPath(XConfig, "./LOG_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Proship", "Server")))));
                Config.Element("GLOBAL").Add(new XElement("LOG_LEVEL", XmlLinq.ReadXPath(XConfig, "./LOG_LEVEL", "4")));

                Logger tempLOG = new Logger(Path.Combine(XmlLinq.ReadXPath(Config, "//GLOBAL/LOG_DIR", ""), "lgx-config-load.log"), Logger.Level.DEBUG, 0, false);

                tempLOG.LogDebug(XConfig.ToString());

                //Setup the direct post section.
                string[] sCountryNames = new string[10];

                string sAppDir = AppDomain.CurrentDomain.BaseDirectory;
                temp.Str[1] = XConfig.Name.LocalName;   //Ex. <GLS>, <USPS>, <FedEx>
                if (temp.Str[1].StartsWith("SCRIPTED_", StringComparison.OrdinalIgnoreCase))
                    temp.Str[1] = temp.Str[1].Substring(9);
                string sDirectPostDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Proship", "Server", "Scripted Engines", temp.Str[1]);  //Ex: <Proship_Install_Dir>/Server/Scripted Engines/GLS
                XElement xConfigEngines = new XElement("ENGINES");

                string[] ValidEngines = new string[] { "GLS", "INTELCOM" };
                //Add engines for each account; one engine per name.
                foreach (XElement account in XConfig.Element("ACCOUNTS").Elements("ACCOUNT"))
                {
                    string sShipper = XmlLinq.GetElementValueOrDefault(account, "SYMBOL", "");
                    foreach (XElement xEngine in account.Elements().Where(X => ValidEngines.Contains(X.Name.LocalName) && XmlLinq.GetElementValueOrDefault(X, "ENABLED", "False").Equals("True", StringComparison.OrdinalIgnoreCase)))
                    {
                        string sExternal = xEngine.Name.LocalName.ToUpper();
                        tempLOG.LogDebug($"Checking for engine {sExternal} in shipper {sShipper}...");

                        if (!ValidEngines.Contains(xEngine.Name.LocalName.ToUpper()))
                        {
                            tempLOG.LogError($"{sExternal} is not a valid LGX engine, skipping.");
                        }
                        else if (!XmlLinq.GetElementValueOrDefault(xEngine, "ENABLED", "False").Equals("True", StringComparison.CurrentCultureIgnoreCase))
                        {
                            tempLOG.LogInfo($"{sExternal} is not enabled for {sShipper}, skipping.");
                        }
                        else
                        {
                            if (xConfigEngines.Elements(sExternal).Count() == 0)
                            {
                                string sClassName = null;
                                string sDllFile = null;

                                try
                                {
                                    tempLOG.LogDebug($"Loading {sExternal}...");
                                    sClassName = CalvoVel.Properties.Settings.Default.Properties[$"{sExternal}_ClassName"].DefaultValue.ToString();
                                    tempLOG.LogDebug($"Class: {sClassName}");
                                    sDllFile = CalvoVel.Properties.Settings.Default.Properties[$"{sExternal}_DllFile"].DefaultValue.ToString();
                                    tempLOG.LogDebug($"Dll {sDllFile}");
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception($"Error loading {sExternal} engine.", ex);
                                }

                                if (sClassName != null && sDllFile != null)
                                {
                                    XElement XEngine = new XElement(sExternal);

                                    sDllFile = Path.Combine(sDirectPostDir, sDllFile);
                                    if (!File.Exists(sDllFile)) throw new Exception($"Error loading {sExternal} engine. File not found: {sDllFile}");
                                    XEngine.Add(new XElement("ASSEMBLY", sDllFile));
                                    XEngine.Add(new XElement("CLASS", sClassName));

                                    tempLOG.LogDebug(XEngine.ToString());
                                    xConfigEngines.Add(XEngine);
                                    XConfig.Add(sExternal);         //compat
                                }
                            }

                            temp.Str[0] = XmlLinq.GetElementValueOrDefault(account, "SYMBOL", null);

                            XElement XShipper = new XElement("SHIPPER");
                            XShipper.Add(new XElement("ID", temp.Str[0]));
                            tempLOG.LogDebug($"Adding shipper {temp.Str[0]} to {sExternal}...");

                            // Add the fields from Proship into our configuration
                            foreach (XElement xAcctField in xEngine.Elements())
                            {
                                XShipper.Add(xAcctField);
                            }

                            //look for proship shipper info to merge in
                            XElement proSection = XConfig.Element("SHIPPERS").Elements("SHIPPER").Where(X => X.Element("SYMBOL").Value.Equals(temp.Str[0])).FirstOrDefault();
                            if (proSection != null)
                            {
                                XShipper.Add(new XElement("COMPANY", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "COMPANY", "")));
                                XShipper.Add(new XElement("CONTACT", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "CONTACT", "")));
                                XShipper.Add(new XElement("ADDRESS1", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "ADDRESS1", "")));
                                XShipper.Add(new XElement("ADDRESS2", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "ADDRESS2", "")));
                                XShipper.Add(new XElement("CITY", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "CITY", "")));
                                XShipper.Add(new XElement("STATE", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "STATEPROVINCE", "")));
                                XShipper.Add(new XElement("ZIP", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "POSTALCODE", "")));
                                XShipper.Add(new XElement("COUNTRY", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "COUNTRY", "")));
                                XShipper.Add(new XElement("PHONE", XmlLinq.TryGetElementValue(proSection.Element("INFO"), "PHONE", "")));
                            }
                            tempLOG.LogDebug(XShipper.ToString());

                            if (Config.Element(sExternal) == null) Config.Add(new XElement(sExternal));
                            if (Config.Element(sExternal).Element("SHIPPERS") == null) Config.Element(sExternal).Add(new XElement("SHIPPERS"));
                            Config.Element(sExternal).Element("SHIPPERS").Add(XShipper);
                        }
                    }
                }

                tempLOG.LogDebug(xConfigEngines.ToString());
                Config.Element("GLOBAL").Add(xConfigEngines);
                tempLOG.Close();
            }
            catch (System.Exception ex)
            {
                throw (new System.Exception("Error loading configs", ex));
            }
        }

        public List<XElement> PrintImage(string Printer, byte[] LabelData, string PrintSize, string ImagePrintSize)
        {
            LOG.LogInfo(string.Format("PrintImage({0}, [{1} bytes], {2}, {3}) start...", Printer, LabelData.Length, PrintSize, ImagePrintSize));

            List<XElement> Messages = new List<XElement>();
            float fX = 0;
            float fY = 0;

            try
            {
                fX = float.Parse(PrintSize.Split('X')[0]);
                fY = float.Parse(PrintSize.Split('X')[1]);
            }
            catch
            {
                Messages.Add(lgx.CreateXError("Print error: unable to determine print size.", null));
            }

            if (fX > 0 && fY > 0)
            {
                try
                {
                    TalvaTo.Printing.PrintImage pi = new TalvaTo.Printing.PrintImage(LabelData, fX, fY);
                    string[] img = ImagePrintSize.Split('X');
                    if (img.Length == 2)
                    {
                        if (float.TryParse(img[0], out fX) && float.TryParse(img[1], out fY))
                        {
                            pi.SetImagePrintSize(fX, fY);
                        }
                    }
                    LOG.LogDebug(string.Format("Call PrintImage.Print('{0}')...", Printer));
                    pi.Print(Printer);
                }
                catch (Exception ex)
                {
                    LOG.LogError("Print error: " + ex.Message);
                    Messages.Add(lgx.CreateXError("Print error: " + ex.Message, null));
                }
            }

            LOG.LogInfo("PrintImage() done.");

            return Messages;
        }
    }
}
