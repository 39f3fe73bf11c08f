using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using static LGX.LgxCommon;
using TalvaTo;
using EstesWSDL = global::Estes.EstesWSDL;

namespace CalvoVel.Carriers
{
    public class Estes
    {
        private const string CarrierID = "ESTES";
        private const string CarrierName = "Estes Express";
        private string ClassName;
        private static LGXCommon.TempVars Tmp = new LGXCommon.TempVars();
        private TalvaTo.Logger log;
        private LgxInterface LGX;
        public static bool Initialized = false;
        private static string Ini;
        public XElement XServices;

        public Estes(ref LgxInterface LGXI)
        {
            ClassName = this.GetType().Name;
            LGX = LGXI;

            LGX.Config.Add(new XElement(CarrierID));
            LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
            LGX.Config.Element(CarrierID).Add(new XElement("LOG", Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR"), string.Format("MIRITIA-{0}.log", CarrierID))));

            log = new TalvaTo.Logger(LGX.Config.Element(CarrierID).TryGetElementValue("LOG"), (TalvaTo.Logger.Level)int.Parse(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL", "1")), 20000000);

            log.LogInfo(string.Format("{0}.Initialize(): Start.", ClassName), true);

            Ini = Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("SETTINGS_DIR"), string.Format("{0}.ini", CarrierID));
            if (log.GetLevel() >= TalvaTo.Logger.Level.DEBUG)
            {
                log.LogDebug("Assembly resources:", true);
                foreach (string res in Assembly.GetExecutingAssembly().GetManifestResourceNames())
                    log.LogDebug(res, false);
            }

            foreach (string rn in new[] { "Services", "Packaging", "Charges" })
            {
                try
                {
                    log.LogDebug(string.Format("Load {0}...", rn), true);
                    using (Stream XmlStream = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(
                        Assembly.GetExecutingAssembly(), string.Format("{0}.Resources.{0}-{1}.xml", ClassName, rn)))
                    {
                        LGXCommon.LoadXmlResourceStream(ref LGX, XmlStream);
                    }
                }
                catch (Exception e)
                {
                    log.LogError(string.Format("Error loading {0}.", rn), true);
                    log.LogDebug(e.ToString(), true);
                }
            }


            Tmp.Xml[0] = LGX.LoadShippers(Ini);
            LGX.Config.Element(CarrierID).Add(Tmp.Xml[0]);
            Tmp.Obj[0] = LGX.LoadCarrierSettings(Ini);
            if (Tmp.Obj[0] != null)
                LGX.Config.Element(CarrierID).Add(Tmp.Obj[0]);

            log.LogInfo(string.Format("{0}.Initialize(): End.", ClassName), true);
            log.LogDebug(string.Format("{0}", LGX.Config.Element(CarrierID)), false);

            Initialized = true;
            LGX.Config.Element(CarrierID).SetOrAddElementValue("INITIALIZED", "Y");
        }

        public List<XElement> Rate(XElement XRq)
        {
            if (log.GetLevel() < TalvaTo.Logger.Level.DEBUG)
                log.LogInfo(string.Format("{0}.Rate() start...", ClassName), true);
            else
                log.LogDebug(string.Format("{0}.Rate() start:\n{1}", ClassName, XRq), true);

            var Rslt = new List<XElement>();
            if (!Initialized) { Rslt.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName))); return Rslt; }

            ShipTransactionInfo TI;
            try { TI = LGX.InitializeTransactionInfo(XRq); }
            catch (Exception e) { log.LogError(e.Message, true); log.LogDebug(string.Format("{0}", e), false); Rslt.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message))); return Rslt; }

            try
            {
                var RateRq = new EstesWSDL.rateRequest();
                RateRq.requestID = string.Format("{0}_{1}_{2}_{3}",TI.Origin.Zip, TI.Consignee.Zip,"", DateTime.Now.ToString("yyyMMddHHmmssff"));
                RateRq.account = TI.Shipper.Account;
                RateRq.originPoint = new EstesWSDL.PointType();
                RateRq.originPoint.countryCode = TI.Origin.Country;
                RateRq.originPoint.postalCode = TI.Origin.Zip;
                RateRq.originPoint.city = TI.Origin.City;
                RateRq.originPoint.stateProvince = TI.Origin.State;
                if (RateRq.originPoint.city.NullOrEmpty()) RateRq.originPoint.city = "X"; 
                if (RateRq.originPoint.stateProvince.NullOrEmpty()) RateRq.originPoint.stateProvince = "XX"; 
                RateRq.destinationPoint = new EstesWSDL.PointType();
                RateRq.destinationPoint.countryCode = TI.Consignee.Country;
                RateRq.destinationPoint.postalCode = TI.Consignee.Zip;
                RateRq.destinationPoint.city = TI.Consignee.City;
                RateRq.destinationPoint.stateProvince = TI.Consignee.State;
                if (RateRq.destinationPoint.city.NullOrEmpty()) RateRq.destinationPoint.city = "X";
                if (RateRq.destinationPoint.stateProvince.NullOrEmpty()) RateRq.destinationPoint.stateProvince = "XX";
                RateRq.payor = "S";
                RateRq.terms = "P";
                var Commodities = new EstesWSDL.BaseCommoditiesType();
                var BaseCommodityList = new List<EstesWSDL.BaseCommodityType>();
                foreach (var xItem in XRq.XPathSelectElements("//ITEMS/ITEM"))
                {
                    int Qty = int.Parse(xItem.GetElementValueOrDefault("QUANTITY", "1"));
                    for (int i = 0; i < Qty; i++)
                    {
                        BaseCommodityList.Add(new EstesWSDL.BaseCommodityType());
                        Tmp.Str[2] = xItem.GetElementValueOrDefault("NMFC_CLASS", "");
                        Tmp.Dec[2] = 0;
                        decimal.TryParse(Tmp.Str[2], out Tmp.Dec[2]);
                        Tmp.Str[2] = Tmp.Dec[2].ToString("0.0");
                        if (Tmp.Str[2].EndsWith(".0")) Tmp.Str[2] = Tmp.Str[2].Substring(0, Tmp.Str[2].IndexOf("."));
                        BaseCommodityList.Last().@class = decimal.Parse(Tmp.Str[2]);
                        BaseCommodityList.Last().weight = Math.Ceiling(decimal.Parse(xItem.GetElementValueOrDefault("WEIGHT", "0"))).ToString("0");
                    }
                }
                Commodities.commodity = BaseCommodityList.ToArray();
                RateRq.Item = Commodities;

                var Services = new List<string>();
                if (TI.Consignee.Residential) Services.Add("HD");
                if (LGXCommon.YesValues.Contains(XRq.ReadXPath("//COMMON/LIFTGATE", "N"), StringComparer.CurrentCultureIgnoreCase)) Services.Add("LGATE");
                if (LGXCommon.YesValues.Contains(XRq.ReadXPath("//COMMON/INSIDE_DELIVERY", "N"), StringComparer.CurrentCultureIgnoreCase)) Services.Add("INS");
                if (Services.Count > 0) RateRq.accessorials = Services.ToArray();
                if (log.GetLevel() >= TalvaTo.Logger.Level.DEBUG)
                    log.LogDebug(string.Format("Rate request:\n{0}", TalvaTo.XML.GetXmlFromObject(RateRq)), true);

                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var WS = new EstesWSDL.RateQuoteService();
                WS.Url = TI.Shipper.Xml.GetElementValueOrDefault("RATEQUOTE_URL", WS.Url);
                WS.auth = new EstesWSDL.AuthenticationType();
                WS.auth.user = TI.Shipper.Xml.GetElementValueOrDefault("APIUSERNAME");
                WS.auth.password = TI.Shipper.Xml.GetElementValueOrDefault("APIPASSWORD");
                var Quote = WS.getQuote(RateRq);
                if (log.GetLevel() >= TalvaTo.Logger.Level.DEBUG)
                    log.LogDebug(string.Format("Rate response:\n{0}", TalvaTo.XML.GetXmlFromObject(Quote)), true);
                var ServiceRate = Quote.quoteInfo.Where(x => x.serviceLevel.id.Equals(TI.Service.CarrierServiceId)).FirstOrDefault();
                if (log.GetLevel() >= TalvaTo.Logger.Level.DEBUG)
                    log.LogDebug(string.Format("Service rate:\n{0}", TalvaTo.XML.GetXmlFromObject(ServiceRate)), true);

                var RateResult = new RateResults();
                RateResult.Actual = new Charges();
                RateResult.List = new Charges();

                Tmp.Dec[1] = 1 - ServiceRate.pricing.discount;

                RateResult.List.Base = 0;
                foreach(var c in ServiceRate.commodityInfo)
                {
                    RateResult.List.Base += c.charge;
                    RateResult.Actual.Base += c.charge * Tmp.Dec[1];
                }
                RateResult.List.Total = ServiceRate.pricing.totalPrice + ServiceRate.pricing.totalDiscount;
                RateResult.Actual.Total = ServiceRate.pricing.totalPrice;


                XElement Unmapped = null;
                foreach (var e in ServiceRate.accessorialInfo)
                {
                    Tmp.Dbl[1] = (double)e.charge;
                    Tmp.Str[1] = e.code;
                    var XCharge = LGX.GetChargeType(CarrierID, Tmp.Str[1]);
                    if (XCharge == null)
                    {
                        Rslt.Add(new XElement("INFO", new XElement("MESSAGE", string.Format("Unmapped charge [{0}]: {1}", Tmp.Str[1], e.description))));
                        if (Unmapped == null) Unmapped = new XElement("CHARGE_TYPES");
                        Unmapped.Add(new XElement("CHARGE_TYPE", new XElement("ID", Tmp.Str[1]), new XElement("NAME", e.description)));
                    }
                    else
                        Tmp.Str[1] = XCharge.GetElementValueOrDefault("LGX_ID", "OTHER");
                    RateResult.Actual.Add(Tmp.Str[1], (decimal)Tmp.Dbl[1]);
                    RateResult.List.Add(Tmp.Str[1], (decimal)Tmp.Dbl[1]);
                    Tmp.Dbl[0] -= Tmp.Dbl[1];
                }

                try
                {
                    Tmp.Str[1] = ServiceRate.delivery.date.ToString("MM/dd/yyyy");
                    Rslt.Add(new XElement("DELIVERY_DATE", Tmp.Str[1]));
                }
                catch (Exception e) { log.LogDebug(string.Format("Unable to read delivery date."), true); log.LogDebug(e.ToString(), true); }
                try
                {
                    Tmp.Str[1] = ServiceRate.serviceLevel.lane;
                    Tmp.Int[1] = 0;
                    int.TryParse(Tmp.Str[1], out Tmp.Int[1]);
                    if (Tmp.Int[1] > 0) Rslt.Add(new XElement("TRANSIT_DAYS", Tmp.Int[1]));
                }
                catch (Exception e) { log.LogDebug(string.Format("Unable to read transit days."), true); log.LogDebug(e.ToString(), true); }

                Rslt.Add(new XElement("RATES", RateResult.ToXml()));
                if (Unmapped != null) Rslt.Add(Unmapped);
            }
            catch (Exception e) { log.LogError(e.Message, true); log.LogDebug(e.ToString(), true); Rslt.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message))); }
            if (log.GetLevel() >= TalvaTo.Logger.Level.DEBUG)
            {
                log.LogDebug("Result:", true);
                foreach (var e in Rslt) log.LogDebug(e.ToString(), false);
            }
            log.LogInfo(string.Format("{0}.Rate() end.", ClassName), true);

            return Rslt;
        }
    }

}

namespace Estes.EstesWSDL
{
    using System;
    using System.Web.Services;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.estesexpress.com/schema/vocabulary")]
    public enum PackagingType {
        
        BD,
        
        BG,
        
        BK,
        
        BL,
        
        BR,
        
        BX,
        
        CN,
        
        CR,
        
        CS,
        
        CT,
        
        CY,
        
        DR,
        
        JC,
        
        KT,
        
        PC,
        
        PK,
        
        PL,
        
        PT,
        
        RE,
        
        RL,
        
        SK,
        
        TL,
        
        TO,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.estesexpress.com/schema/2019/01/ratequote")]
    public enum YesNoBlankType {
        
        Y,
        
        N,
        
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void echoCompletedEventHandler(object sender, echoCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void getQuoteCompletedEventHandler(object sender, getQuoteCompletedEventArgs e);
}
