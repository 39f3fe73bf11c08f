using static LGX.LgxCommon;
using LGX.ATSH;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using TalvaTo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml.Linq;
using AtsWebService = LGX.ATSH.AtsWebService;
using Properties = LGX.ATSH.Properties;

namespace LGX.Carriers
{
  /// <summary>
  /// Carrier engine that maps the shipping system's XML requests onto the courier web service calls
  /// Rate, Shipment, VoidShipment, Manifest and ManifestReport.
  /// </summary>
  public class ATSHealthcare : CarrierEngine
  {
    #region Shortcuts and temp variables

    /// <summary>
    /// Static scratch slots shared by every call of this engine. Each method overwrites the slots
    /// it uses before reading them.
    /// </summary>
    static TempVars Temp = new TempVars(10);

    #endregion

    #region Local class definitions

    static string Ini;

    /// <summary>
    /// Static, so the last constructed engine decides whether all instances accept requests. Each
    /// public method returns an ERROR element while this is false.
    /// </summary>
    public static bool Initialized = false;

    #region Classes for AtsWebService.ATS

    class AtsRateRequest
    {
      public string Account { get; set; }
      public string Username { get; set; }
      public string Password { get; set; }
      public string Docket { get; set; }
      public string ToAccount { get; set; }
      public string ToAttention { get; set; }
      public string ToName { get; set; }
      public string ToAddress1 { get; set; }
      public string ToAddress2 { get; set; }
      public string ToCity { get; set; }
      public string ToProvince { get; set; }
      public string ToCountry { get; set; }
      public string ToPostalCode { get; set; }
      public string ToPhone { get; set; }
      public string ToEMail { get; set; }
      public int Pieces { get; set; }
      public double Weight { get; set; }
      public string Pallets { get; set; }
      public string SaidToContain { get; set; }
      public string Value { get; set; }
      public string Instructions { get; set; }
      public string Service { get; set; }
      public string Accessorials { get; set; }
      public string Ref { get; set; }
      public string PO { get; set; }
      public XElement GetXml()
      {
        XElement XEl = new XElement("Shipment");
        foreach (PropertyInfo PI in typeof(ATSHealthcare.AtsShipRequest).GetProperties())
          if("System.String;System.Int32;System.Single".Split(';').Contains(PI.PropertyType.ToString(), StringComparer.CurrentCultureIgnoreCase))
            XEl.Add(new XElement(PI.Name,PI.GetValue(this)));
          else
          {
            switch (PI.Name)
            {
              default: XEl.Add(new XElement(PI.Name,PI.PropertyType)); break;
            }
          }
        return XEl;
      }
    }

    /// <summary>
    /// Request shape for the ship call, with the references, packages, appointment and time-release
    /// data that the rate call does not take.
    /// </summary>
    class AtsShipRequest
    {
      public string Account { get; set; }
      public string Username { get; set; }
      public string Password { get; set; }
      public string Docket { get; set; }
      public string ToAccount { get; set; }
      public string ToAttention { get; set; }
      public string ToName { get; set; }
      public string ToAddress1 { get; set; }
      public string ToAddress2 { get; set; }
      public string ToCity { get; set; }
      public string ToProvince { get; set; }
      public string ToCountry { get; set; }
      public string ToPostalCode { get; set; }
      public string ToPhone { get; set; }
      public string ToEMail { get; set; }
      public int Pieces { get; set; }
      public int Weight { get; set; }
      public int Pallets { get; set; }
      public int SaidToContain { get; set; }
      public float InsuranceValue { get; set; }
      public string Instructions { get; set; }
      public string Service { get; set; }
      public string Accessorials { get; set; }
      public AtsWebService.appointment Appointment { get; set; }
      public AtsWebService.timeRelease TimeRelease { get; set; }
      public List<AtsWebService.Reference> References { get; set; }
      public string WeightQualifier { get; set; }
      public List<AtsWebService.Package> Packages { get; set; }
      public XElement GetXml()
      {
        XElement XEl = new XElement("Shipment");
        foreach (PropertyInfo PI in typeof(ATSHealthcare.AtsShipRequest).GetProperties())
        {
          try
          {
            if ("System.String;System.Int32;System.Single".Split(';').Contains(PI.PropertyType.ToString(), StringComparer.CurrentCultureIgnoreCase))
              XEl.Add(new XElement(PI.Name, PI.GetValue(this)));
            else
            {
              switch (PI.Name)
              {
                case "References":
                  foreach (AtsWebService.Reference R in (List<AtsWebService.Reference>)PI.GetValue(this))
                  {
                    XEl.Add(new XElement("Reference",
                      new XElement("Po", R.po),
                      new XElement("Ref", R.reference)));
                  }
                    break;
                case "Packages":
                  foreach (AtsWebService.Package P in (List<AtsWebService.Package>)PI.GetValue(this))
                  {
                    XEl.Add(new XElement("Package",
                      new XElement("Weight", P.weight),
                      new XElement("Length", P.length),
                      new XElement("Width", P.width),
                      new XElement("Height", P.height)));
                  }
                  break;
                case "Appointment":
                  AtsWebService.appointment A = (AtsWebService.appointment)PI.GetValue(this);
                  XEl.Add(new XElement("Appointment",
                    new XElement("Date", A.Date),
                    new XElement("Confirmation", A.Confirmation)));
                  break;
                case "TimeRelease":
                  AtsWebService.timeRelease T = (AtsWebService.timeRelease)PI.GetValue(this);
                  XEl.Add(new XElement("TimeRelease",
                    new XElement("Date1", T.Date1),
                    new XElement("Date2", T.Date2)));
                  break;
                default:
                  XEl.Add(new XElement(PI.Name, PI.PropertyType));
                  break;
              }
            }
          }
          catch(Exception ex)
          {
            Console.WriteLine("{0}: {1}", PI.Name, ex);
          }
        }
        return XEl;
      }
    }

    /// <summary>
    /// Working model for one rate or ship request. The constructor creates empty collections so
    /// accessorials, references and packages can be added without null checks.
    /// </summary>
    class AtsShipmentInfo
    {
      public string Account { get; set; }
      public string Username { get; set; }
      public string Password { get; set; }
      public string Docket { get; set; }
      public string ToAccount { get; set; }
      public string ToAttention { get; set; }
      public string ToName { get; set; }
      public string ToAddress1 { get; set; }
      public string ToAddress2 { get; set; }
      public string ToCity { get; set; }
      public string ToProvince { get; set; }
      public string ToCountry { get; set; }
      public string ToPostalCode { get; set; }
      public string ToPhone { get; set; }
      public string ToEMail { get; set; }
      public int Pieces { get; set; }
      public double Weight { get; set; }
      public int Pallets { get; set; }
      public int SaidToContain { get; set; }
      public float InsuranceValue { get; set; }
      public string Instructions { get; set; }
      public string Service { get; set; }
      public HashSet<string> Accessorials { get; set; }
      public AtsWebService.appointment Appointment { get; set; }
      public AtsWebService.timeRelease TimeRelease { get; set; }
      public List<AtsWebService.Reference> References { get; set; }
      public string WeightQualifier { get; set; }
      public List<AtsWebService.Package> Packages { get; set; }
      public AtsShipmentInfo()
      {
        Accessorials = new HashSet<string>();
        References = new List<AtsWebService.Reference>();
        Packages = new List<AtsWebService.Package>();
        Appointment = new AtsWebService.appointment();
        TimeRelease= new AtsWebService.timeRelease();
      }
      public XElement GetXml()
      {
        XElement XEl = new XElement("Shipment");
        foreach (PropertyInfo PI in typeof(ATSHealthcare.AtsShipmentInfo).GetProperties())
        {
          try
          {
            // Scalar properties are written as they are, and Password is written as ***. Lists and
            // nested types are expanded in the switch below, and any other type is written as its
            // type name.
            if ("System.String;System.Int32;System.Single;System.Double".Split(';').Contains(PI.PropertyType.ToString(), StringComparer.CurrentCultureIgnoreCase))
              XEl.Add(new XElement(PI.Name, PI.Name == "Password" ? "***" : PI.GetValue(this)));
            else
            {
              switch (PI.Name)
              {
                case "References":
                  foreach (AtsWebService.Reference R in (List<AtsWebService.Reference>)PI.GetValue(this))
                  {
                    XEl.Add(new XElement("Reference",
                      new XElement("Po", R.po),
                      new XElement("Ref", R.reference)));
                  }
                  break;
                case "Packages":
                  foreach (AtsWebService.Package P in (List<AtsWebService.Package>)PI.GetValue(this))
                  {
                    XEl.Add(new XElement("Package",
                      new XElement("Weight", P.weight),
                      new XElement("Length", P.length),
                      new XElement("Width", P.width),
                      new XElement("Height", P.height)));
                  }
                  break;
                case "Appointment":
                  AtsWebService.appointment A = (AtsWebService.appointment)PI.GetValue(this);
                  XEl.Add(new XElement("Appointment",
                    new XElement("Date", A.Date),
                    new XElement("Confirmation", A.Confirmation)));
                  break;
                case "TimeRelease":
                  AtsWebService.timeRelease T = (AtsWebService.timeRelease)PI.GetValue(this);
                  XEl.Add(new XElement("TimeRelease",
                    new XElement("Date1", T.Date1),
                    new XElement("Date2", T.Date2)));
                  break;
                case "Accessorials":
                  XEl.Add(new XElement("Accessorials", AccessorialsToString()));
                  break;
                default:
                  XEl.Add(new XElement(PI.Name, PI.PropertyType));
                  break;
              }
            }
          }
          catch (Exception ex)
          {
            Console.WriteLine("{0}: {1}", PI.Name, ex);
          }
        }
        return XEl;
      }
      XElement ZGetXml()
      {
        XElement XEl = new XElement("Shipment");
        foreach (PropertyInfo PI in typeof(ATSHealthcare.AtsShipRequest).GetProperties())
        {
          if ("System.String;System.Int32;System.Single".Split(';').Contains(PI.PropertyType.ToString(), StringComparer.CurrentCultureIgnoreCase))
            XEl.Add(new XElement(PI.Name, PI.GetValue(this)));
          else XEl.Add(new XElement(PI.Name, PI.PropertyType));
        }
        return XEl;
      }
      /// <summary>
      /// Comma-separated accessorial codes as the web service expects them. An empty set gives an
      /// empty string.
      /// </summary>
      public string AccessorialsToString()
      {
        return string.Join(",", Accessorials);
      }
    }

    #endregion

    #endregion

    #region Public methods

    public ATSHealthcare(LgxInterface LGXI)
    {
      Initialized = LgxExtensions.InitializeEngine(this, LGXI);
    }

    override public List<XElement> Rate(XElement XRq)
    {
      if (Log.GetLevel() < Logger.Level.Debug) Log.LogInfo(string.Format("{0}.Rate() start...", Class));
      else Log.LogDebug(string.Format("{0}.Rate() start:\n{1}", Class, XRq));

      List<XElement> XRs = new List<XElement>();
      if (!Initialized)
      {
        XRs.Add(new XElement("ERROR", string.Format("{0} not initialized.", Name)));
        return (XRs);
      }
      ShipTransactionInfo TransInfo;


      try
      {
        TransInfo = LgxExtensions.CreateTransactionInfo(this, XRq);
      }
      catch (Exception ex)
      {
        Log.LogError(ex.Message);
        Log.LogDebug(string.Format("{0}", ex), false);
        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
        return XRs;
      }

      try
      {
        // Pieces, weight and value start at zero because the package loop below only adds to them.
        AtsShipmentInfo Rq = new AtsShipmentInfo
        {
          Account = TransInfo.Shipper.Account,
          Pieces = 0,
          Weight = 0,
          InsuranceValue = 0
        };
        // In the test environment, credentials from the settings replace the shipper's own.
        if (TransInfo.ServerEnvironment == ServerEnvironment.Test)
        {
          Log.LogInfo("Using test credentials...");
          Rq.Username = Properties.Settings.Default.API_Username_Test;
          Rq.Password = Properties.Settings.Default.API_Password_Test;
        }
        else
        {
          Rq.Username = XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "USERNAME", "");
          Rq.Password = XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "PASSWORD", "");
        }
        // A DOCKET anywhere in the request takes precedence over the DOCKET configured on the
        // shipper.
        Rq.Docket= XmlLinq.ReadXPath(XRq, "//DOCKET", XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "DOCKET", null));
        Rq.ToAccount = "";
        Rq.ToAttention = TransInfo.Consignee.Contact;
        Rq.ToName = TransInfo.Consignee.Company;
        // Missing address lines are sent as a single space rather than left empty.
        Rq.ToAddress1 = TransInfo.Consignee.Address.TryGet(0, " ");
        Rq.ToAddress2 = TransInfo.Consignee.Address.TryGet(1, " ");
        Rq.ToCity = TransInfo.Consignee.City;
        Rq.ToProvince = TransInfo.Consignee.State;
        Rq.ToCountry = TransInfo.Consignee.Country;
        Rq.ToPostalCode = TransInfo.Consignee.Zip;
        Rq.ToPhone = TransInfo.Consignee.Phone;
        Rq.ToEMail = "";
        // Accessorial codes are collected in a set, so adding one twice sends it once. They are
        // joined with commas, as in HD,DG.
        if (TransInfo.Consignee.Residential) Rq.Accessorials.Add("HD");
        Rq.Service = TransInfo.Service.CarrierServiceId;

        foreach (XElement Pkg in XRq.Descendants("PACKAGE"))
        {
          int    Quantity = 1;
          double Weight = 0;
          decimal Value = 0;
          // Missing QUANTITY, WEIGHT or VALUE each default to 1, an unparseable QUANTITY is 1 and
          // an unparseable WEIGHT or VALUE becomes 0. Totals are per line times quantity, so two
          // units of 2.5 add 5 to the weight.
          Quantity = XmlLinq.GetElementValueOrDefault(Pkg, "QUANTITY", 1);
          double.TryParse(XmlLinq.GetElementValueOrDefault(Pkg, "WEIGHT", "1"), out Weight);
          decimal.TryParse(XmlLinq.GetElementValueOrDefault(Pkg, "VALUE", "1"), out Value);
          Rq.Pieces += Quantity;
          Rq.Weight += (Weight * Quantity);
          Rq.InsuranceValue += (float)(Value * Quantity);
          if(Pkg.Elements().Where(x => x.Name=="HAZARDOUS").Count()>0) Rq.Accessorials.Add("DG");
        }

        Temp.Str[1] = XmlLinq.ReadXPath(XRq, "//COMMON/SIGNATURE", "");
        // NS is added only when the signature option matches RELEASE or R.
        if (CheckSpecialServiceFlag(Temp.Str[1], "RELEASE", "R")) Rq.Accessorials.Add("NS");

        Rq.Pallets = 0;
        Rq.SaidToContain = 0;
        Rq.Instructions = "";

        if (Log.GetLevel() >= Logger.Level.Debug)
        {
          try
          {
            Log.LogDebug(string.Format("Request:\n{0}", Rq.GetXml()));
          }
          catch { }
          // The password is masked only while the object is serialised for the log. The finally
          // block restores it before the web service call that needs the real value.
          string Pwd = Rq.Password;
          try
          {
            Rq.Password = "***";
            Log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(Rq)));
          }
          catch { }
          finally { Rq.Password = Pwd; }
        }

        using (AtsWebService.ATS Ats = new AtsWebService.ATS())
        {
          Log.LogDebug(string.Format("URL: {0}", Ats.Url));
          if (LGXI.Proxy != null) Ats.Proxy = LGXI.Proxy;

          AtsWebService.RateData RD = Ats.Rate(Rq.Account, Rq.Username, Rq.Password, Rq.Docket,
            Rq.ToAccount, Rq.ToAttention, Rq.ToName, Rq.ToAddress1, Rq.ToAddress2, Rq.ToCity, Rq.ToProvince, Rq.ToCountry, Rq.ToPostalCode,
            Rq.ToPhone, Rq.ToEMail,
            Rq.Pieces, Rq.Weight, Rq.Pallets.ToString(), Rq.SaidToContain.ToString(), Rq.InsuranceValue.ToString(),
            Rq.Instructions, Rq.Service, Rq.AccessorialsToString(), "", "");
          if (Log.GetLevel() >= Logger.Level.Debug) Log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(RD)));

          // A successful rate call echoes the requested service code in Status. Any other value is
          // treated as an error.
          if (RD.Status != Rq.Service)
          {
            // A status with a comma is split, and its first two segments are passed separately to
            // CreateXError. Any text after a second comma is dropped.
            if(RD.Status.Split(',').Count()>1) XRs.Add(CreateXError(RD.Status.Split(',')[1].Trim(), RD.Status.Split(',')[0].Trim()));
            else XRs.Add(CreateXError(RD.Status));
          }
          else
          {
            Shipment Shp = new Shipment();
            Temp.Dec[0] = Convert.ToDecimal(RD.Rate);
            Shp.ActualRate.Total = Temp.Dec[0];
            Temp.Dec[1] = 0;
            // The rate is looked up per destination province under a key such as TAX-ON in the
            // shipper XML, as a percentage. A missing, unparseable or zero value skips the split,
            // so the whole amount becomes the base.
            decimal.TryParse(XmlLinq.TryGetElementValue(TransInfo.Shipper.Xml, string.Format("TAX-{0}", Rq.ToProvince), "0"), out Temp.Dec[1]);
            if (Temp.Dec[1] > 0)
            {
              Temp.Dec[1] = Temp.Dec[1] / 100;
              // The returned rate includes tax, so the tax is backed out of the gross amount
              // rather than added to it. At 13%, a total of 113.00 gives 113 - 113/1.13 = 13.00
              // tax and 100.00 base. At 5%, a total of 50.00 gives 2.38095…, which rounds up to
              // 2.39 and leaves a base of 47.61.
              Temp.Dec[2] = Temp.Dec[0] - Temp.Dec[0] / (1M + Temp.Dec[1]);
              // Rounding up to the next cent makes the tax never less than the exact share, and
              // the base absorbs the difference, so base plus tax always equals the quoted total.
              Temp.Dec[2] = Math.Ceiling(Temp.Dec[2] * 100) / 100;
              Shp.ActualRate.Add("TAX_TOTAL", Temp.Dec[2]);
              Temp.Dec[0] -= Temp.Dec[2];
            }
            Shp.ActualRate.Base = Temp.Dec[0];
            XRs.Add(Shp.Xml);
          }

        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex.Message);
        Log.LogDebug(ex.ToString());
        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
      }

      Log.LogInfo(string.Format("{0}.Rate() end.", Class));
      if (Log.GetLevel() >= Logger.Level.Debug){
        foreach (XElement X in XRs) Log.LogDebug(X.ToString(), false);
      }

      return XRs;
    }

    override public List<XElement> Ship(XElement XRq)
    {
      if (Log.GetLevel() < Logger.Level.Debug) Log.LogInfo(string.Format("{0}.Ship() start...", Class));
      else Log.LogDebug(string.Format("{0}.Ship() start:\n{1}", Class, XRq));

      List<XElement> XRs = new List<XElement>();
      if (!Initialized)
      {
        XRs.Add(new XElement("ERROR", string.Format("{0} not initialized.", Name)));
        return (XRs);
      }
      ShipTransactionInfo TransInfo;

      try
      {
        TransInfo = LgxExtensions.CreateTransactionInfo(this, XRq);
      }
      catch (Exception ex)
      {
        Log.LogError(ex.Message);
        Log.LogDebug(string.Format("{0}", ex), false);
        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
        return XRs;
      }

      try
      {
        AtsShipmentInfo Rq = new AtsShipmentInfo
        {
          Account = TransInfo.Shipper.Account
        };
        if (TransInfo.ServerEnvironment == ServerEnvironment.Test)
        {
          Log.LogInfo("Using test credentials...");
          Rq.Username = Properties.Settings.Default.API_Username_Test;
          Rq.Password = Properties.Settings.Default.API_Password_Test;
        }
        else
        {
          Rq.Username = XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "USERNAME", "");
          Rq.Password = XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "PASSWORD", "");
        }
        Rq.Docket = XmlLinq.ReadXPath(XRq, "//DOCKET", XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "DOCKET", null));
        Rq.ToAccount = "";
        Rq.ToAttention = TransInfo.Consignee.Contact;
        Rq.ToName = TransInfo.Consignee.Company;
        Rq.ToAddress1 = TransInfo.Consignee.Address.TryGet(0, " ");
        Rq.ToAddress2 = TransInfo.Consignee.Address.TryGet(1, " ");
        Rq.ToCity = TransInfo.Consignee.City;
        Rq.ToProvince = TransInfo.Consignee.State;
        Rq.ToCountry = TransInfo.Consignee.Country;
        Rq.ToPostalCode = TransInfo.Consignee.Zip;
        Rq.ToPhone = TransInfo.Consignee.Phone;
        Rq.ToEMail = "";
        if (TransInfo.Consignee.Residential) Rq.Accessorials.Add("HD");
        Rq.Service = TransInfo.Service.CarrierServiceId;
        // This replaces the empty list from the constructor, so only the packages built below are
        // sent.
        Rq.Packages = new List<AtsWebService.Package>();

        // Pieces and Weight start at zero and receive the loop totals once the packages are
        // expanded.
        Rq.Pieces = 0;
        Rq.Weight = 0;
        double Weight = 0;
        float Value = 0;
        int Pieces = 0;
        foreach (XElement Pkg in XRq.Descendants("PACKAGE"))
        {
          int Quantity = 1;
          double PkgWeight = 0;
          decimal PkgValue = 0;
          Temp.Int[0] = 1;
          Temp.Dec[0] = 0;
          Temp.Dec[1] = 0;
          // An unreadable QUANTITY counts as one piece, as a missing one does.
          Quantity = XmlLinq.GetElementValueOrDefault(Pkg, "QUANTITY", 1);
          double.TryParse(XmlLinq.GetElementValueOrDefault(Pkg, "WEIGHT", "1"), out PkgWeight);
          decimal.TryParse(XmlLinq.GetElementValueOrDefault(Pkg, "VALUE", "1"), out PkgValue);
          Temp.Str[0] = XmlLinq.GetElementValueOrDefault(Pkg, "DIMENSION",
            XmlLinq.GetElementValueOrDefault(Pkg, "DIMENSIONS", ""));

          // Each unit of QUANTITY becomes its own package entry with the same weight and
          // dimensions. A package line with QUANTITY 3 sends three packages and adds 3 to Pieces.
          for (int i = 0; i < Quantity; i++)
          {
            Rq.Packages.Add(new AtsWebService.Package());
            Rq.Packages.Last().weight = PkgWeight;
            // Dimensions are set only when length, width and height all parse. Otherwise the
            // package is sent with its dimension fields left at their defaults.
            if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1])
              && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2])
              && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
            {
              Rq.Packages.Last().length = Convert.ToDouble(Temp.Dec[1]);
              Rq.Packages.Last().width = Convert.ToDouble(Temp.Dec[2]);
              Rq.Packages.Last().height = Convert.ToDouble(Temp.Dec[3]);
            }
            if (Log.GetLevel() >= Logger.Level.Debug)
            { try { Log.LogDebug(string.Format("Package added:\n{0}", Rq.Packages.Last())); } catch { } }
            // The Contains check guards against a second DG, but the set would also ignore one.
            if (Pkg.Elements().Where(x => x.Name == "HAZARDOUS").Count() > 0 && !Rq.Accessorials.Contains("DG")) Rq.Accessorials.Add("DG");

            Weight += PkgWeight;
            Value += (float)PkgValue;
            Pieces++;
            Log.LogDebug(string.Format("Cumulative: Weight={0}; Value={1}, Pieces={2}", Weight, Value, Pieces));
          }
        }
        Rq.Pieces += Pieces;
        // Weight is rounded up once, after summing, not per package. Three packages of 0.4 give
        // 1.2, which is sent as 2.
        Rq.Weight += (int)Math.Ceiling(Weight);

        // The declared value is sent only when INSURANCE holds a yes-value. Otherwise
        // InsuranceValue stays 0 even though package values were summed.
        if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "INSURANCE", "NO"), StringComparer.CurrentCultureIgnoreCase)) Rq.InsuranceValue = Value;

        if (CheckSpecialServiceFlag(XmlLinq.ReadXPath(XRq, "//COMMON/HEATED", "NO"))) Rq.Accessorials.Add("HS");
        Rq.Pallets = 0;
        Rq.SaidToContain = 0;
        Rq.Instructions = "";

        // Exactly one reference entry is always sent, and the branches below only fill its PO and
        // reference fields.
        Rq.References.Add(new AtsWebService.Reference());
        List<XElement> XRefs = new List<XElement>();
        // If there is no COMMON element, FirstOrDefault yields null. The exception is swallowed
        // and the list stays empty, so the fallback branch below is used.
        try { XRefs = XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE").ToList(); } catch { }
        if (XRefs.Count > 0)
        {
          // The PO comes from the first REFERENCE whose TYPE is PO, and the reference comes from
          // the first REFERENCE of any other type. Any further references are not sent.
          Temp.Xml[1] = XRefs.Where(X => XmlLinq.TryGetElementValue(X,"TYPE","")== "PO").FirstOrDefault();
          if (Temp.Xml[1] != null) Rq.References.Last().po = XmlLinq.TryGetElementValue(Temp.Xml[1], "VALUE","");
          Temp.Xml[2] = XRefs.Where(X => XmlLinq.TryGetElementValue(X, "TYPE", "") != "PO").FirstOrDefault();
          if (Temp.Xml[2] != null) Rq.References.Last().reference = XmlLinq.TryGetElementValue(Temp.Xml[2], "VALUE", "");
        }
        else
        {
          // Without REFERENCE elements, PO_NO and REFERENCE1 are used, each defaulting to a single
          // space.
          Rq.References.Last().po = XmlLinq.ReadXPath(XRq, "//COMMON/PO_NO", " ");
          Rq.References.Last().reference = XmlLinq.ReadXPath(XRq, "//COMMON/REFERENCE1", " ");
          Log.LogDebug(string.Format("Reference added:\nPO={0}; Reference={1}", Rq.References.Last().po, Rq.References.Last().reference));
        }

        if (Log.GetLevel() >= Logger.Level.Debug)
        {
          try { Log.LogDebug(string.Format("Request:\n{0}", Rq.GetXml())); } catch { }
          string Pwd = Rq.Password;
          try { Rq.Password = "***"; Log.LogDebug(string.Format("Request:\n{0}", XML.GetXmlFromObject(Rq))); } catch { } finally { Rq.Password = Pwd; }
        }

        using (AtsWebService.ATS Ats = new AtsWebService.ATS())
        {
          Log.LogDebug(string.Format("URL: {0}", Ats.Url));
          if (LGXI.Proxy != null) Ats.Proxy = LGXI.Proxy;
          AtsWebService.ShipmentData SD = Ats.Shipment(Rq.Account, Rq.Username, Rq.Password, Rq.Docket,
            "", Rq.ToAccount, Rq.ToAttention, Rq.ToName, Rq.ToAddress1, Rq.ToAddress2, Rq.ToCity, Rq.ToProvince, Rq.ToCountry, Rq.ToPostalCode, Rq.ToPhone, Rq.ToEMail,
            Rq.SaidToContain, Rq.InsuranceValue, Rq.Service, Rq.AccessorialsToString(), Rq.Appointment, Rq.TimeRelease, Rq.References.ToArray(), Rq.WeightQualifier,
            Rq.Pieces, (int)Math.Ceiling(Rq.Weight), Rq.Pallets, Rq.Packages.ToArray());
          if (Log.GetLevel() >= Logger.Level.Debug) Log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(SD)));

          // Shipment success is signalled by status 010. Void, Manifest and ManifestReport treat
          // 000 as success instead.
          if (SD.Status == "010")
          {
            Shipment Shp = new Shipment
            {
              MasterTrackingNumber = SD.Tracking
            };
            // Package IDs are derived from the master tracking number. Three pieces on ABC123 give
            // ABC123-1, ABC123-2 and ABC123-3.
            for (int i = 1; i <= Rq.Pieces; i++) Shp.Packages.Add(new Package(string.Format("{0}-{1}", SD.Tracking, i)));
            Temp.Dec[0] = Convert.ToDecimal(SD.Rate);
            Shp.ActualRate.Total = Temp.Dec[0];
            Temp.Dec[1] = 0;
            decimal.TryParse(XmlLinq.TryGetElementValue(TransInfo.Shipper.Xml, string.Format("TAX-{0}", Rq.ToProvince), "0"), out Temp.Dec[1]);
            if (Temp.Dec[1] > 0)
            {
              Temp.Dec[1] = Temp.Dec[1] / 100;
              // Same backing-out of tax as in Rate: base = total / (1 + rate) and tax = total -
              // base, rounded up to the cent. Here the charge is named TAX, where Rate uses
              // TAX_TOTAL.
              Temp.Dec[2] = Temp.Dec[0] - Temp.Dec[0] / (1M + Temp.Dec[1]);
              Temp.Dec[2] = Math.Ceiling(Temp.Dec[2] * 100) / 100;
              Shp.ActualRate.Add("TAX", Temp.Dec[2]);
              Temp.Dec[0] -= Temp.Dec[2];
            }
            Shp.ActualRate.Base = Temp.Dec[0];
            using (System.Net.WebClient WC = new System.Net.WebClient())
            {
              Log.LogDebug(string.Format("Download label from {0}", SD.Label));
              byte[] LabelData = WC.DownloadData(SD.Label);
              Log.LogDebug(string.Format("Label downloaded ({0} bytes).", LabelData.Length));
              // ModifyLabel writes the new PDF back into LabelData only after the rebuilt document
              // has been saved. If it fails, the label as downloaded is attached unchanged.
              if (CheckFlag(TransInfo.Shipper.GetElement("ENABLE4X6LABEL", "N")))
                ModifyLabel(ref LabelData, TransInfo);
              // One label is returned for the whole shipment and attached only to the first
              // package. That package's ID is then replaced by the master tracking number.
              Shp.Packages[0].Documents.Add(new Document(Base64.Encode(LabelData), "PDF", DocumentPrinterType.ThermalLabel));
              Shp.Packages[0].ID = SD.Tracking;
            }
            XRs.Add(Shp.Xml);
          }
          else
          {
            XRs.Add(new XElement("ERROR", new XElement("MESSAGE", SD.Message), new XElement("CODE", SD.Status)));
          }
        }


      }
      catch(Exception ex)
      {
        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
        Log.LogError(ex.Message);
      }

      Log.LogInfo(string.Format("{0}.Ship() end.", Class));
      if (Log.GetLevel() >= Logger.Level.Debug)
      {
        foreach (XElement X in XRs) Log.LogDebug(X.ToString(), false);
      }

      return XRs;
    }

    /************************************************************************/
    /// <returns>Success</returns>
    /************************************************************************/
    private bool ModifyLabel(ref byte[] PdfData, ShipTransactionInfo TransInfo)
    {
      Log.LogInfo("ModifyLabel() start.");
      try
      {
        string SavePath = Path.GetTempFileName();
        // XPdfForm is opened from a file path here, so the downloaded bytes are first written to a
        // temporary file.
        File.WriteAllBytes(SavePath, PdfData);
        using (XPdfForm Form = XPdfForm.FromFile(SavePath))
        {
          PdfDocument New = new PdfDocument();
          XImage LogoXImg;
          using (Stream LogoStream = TalvaTo.Resources.GetManifestResourceStream_CaseInsensitive(
            Assembly.GetExecutingAssembly(), string.Format("{0}.Resources.{0}-logo.png", Class)))
          {
            LogoXImg = XImage.FromStream(LogoStream);
          }
          XFont Font9 = new XFont("Helvetica", 9);
          XFont Font9B = new XFont("Helvetica", 9, XFontStyleEx.Bold);

          for (int i = 0; i < Form.PageCount; i++)
          {
            Console.WriteLine("Page {0}".PadRight(80, '='), i + 1);
            PdfPage Page = New.AddPage();
            Page.Width = XUnit.FromInch(4);
            Page.Height = XUnit.FromInch(6);
            XGraphics Gfx = XGraphics.FromPdfPage(Page);
            XTextFormatter TF = new XTextFormatter(Gfx);

            Form.PageNumber = i + 1;
            // The negative offsets let the logo run slightly past the top-left edge of the page.
            Gfx.DrawImage(LogoXImg, XUnit.FromInch(-0.1), XUnit.FromInch(-0.1), XUnit.FromInch(1.6), XUnit.FromInch(0.9));
            Gfx.DrawString("FROM:", Font9B, XBrushes.Black, XUnit.FromInch(1.3), XUnit.FromInch(0.1), new XStringFormat());
            TF.DrawString(string.Join("\n", TransInfo.Origin.FullAddress(true, true, true)), Font9, XBrushes.Black, new XRect(XUnit.FromInch(1.75), XUnit.FromInch(0.1), XUnit.FromInch(2.2), XUnit.FromInch(0.8)), new XStringFormat());
            // The rotation affects only what is drawn after it. The logo and sender header stay
            // upright, and the carrier label is turned upside down.
            Gfx.RotateAtTransform(180, new XPoint(Page.Width / 2, Page.Height / 2));
            // This 4x4 inch area from 1 to 5 inches down is symmetric about the page centre, so
            // after the 180 degree turn it still covers the same area of the 4x6 page.
            Gfx.DrawImage(Form, new XRect(0, XUnit.FromInch(1), XUnit.FromInch(4), XUnit.FromInch(4)));
          }
          using (MemoryStream XMS = new MemoryStream())
          {
            New.Save(XMS);
            PdfData = XMS.ToArray();
          }
          File.Delete(SavePath);
        }
        Log.LogInfo("ModifyLabel() done.");
        return true;
      }
      catch(Exception ex)
      {
        Log.LogError("Error modifying label.");
        Log.LogDebug(ex.ToString());
        return false;
      }
    }

    override public List<XElement> Void(XElement XRq)
    {
      if (Log.GetLevel() < Logger.Level.Debug) Log.LogInfo(string.Format("{0}.Void() start...", Class));
      else Log.LogDebug(string.Format("{0}.Void() start:\n{1}", Class, XRq));

      List<XElement> XRs = new List<XElement>();
      if (!Initialized)
      {
        XRs.Add(new XElement("ERROR", string.Format("{0} not initialized.", Name)));
        return (XRs);
      }
      ShipTransactionInfo TransInfo;

      try
      {
        TransInfo = LgxExtensions.CreateTransactionInfo(this, XRq);
      }
      catch (Exception ex)
      {
        Log.LogError(ex.Message);
        Log.LogDebug(string.Format("{0}", ex), false);
        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
        return XRs;
      }

      try
      {
        using (AtsWebService.ATS Ats = new AtsWebService.ATS())
        {
          if (TransInfo.ServerEnvironment == ServerEnvironment.Test)
          {
            Log.LogInfo("Using test credentials...");
            Temp.Str[1] = Properties.Settings.Default.API_Username_Test;
            Temp.Str[2] = Properties.Settings.Default.API_Password_Test;
          }
          else
          {
            Temp.Str[1] = XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "USERNAME", "");
            Temp.Str[2] = XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "PASSWORD", "");
          }
          Log.LogDebug(string.Format("URL: {0}", Ats.Url));
          if (LGXI.Proxy != null) Ats.Proxy = LGXI.Proxy;
          AtsWebService.VoidShipmentData VD = Ats.VoidShipment(TransInfo.Shipper.Account, Temp.Str[1], Temp.Str[2],
            XmlLinq.ReadXPath(XRq,"MASTER_TRACKING_NUMBER", ""));

          if (Log.GetLevel() >= Logger.Level.Debug) Log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(VD)));

          // A successful void adds nothing, so an empty result list means the shipment was voided.
          if (VD.Status == "000")
          {
            // success
          }
          else
          {
            XRs.Add(new XElement("ERROR", new XElement("MESSAGE", VD.Message), new XElement("CODE", VD.Status)));
            return XRs;
          }
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex.Message);
        Log.LogDebug(ex.ToString());
        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
      }
      Log.LogInfo(string.Format("{0}.Void() end.", Class));
      if (Log.GetLevel() >= Logger.Level.Debug)
      {
        foreach (XElement X in XRs) Log.LogDebug(X.ToString(), false);
      }

      return XRs;
    }

    override public List<XElement> Close(XElement XRq)
    {
      if (Log.GetLevel() < Logger.Level.Debug) Log.LogInfo(string.Format("{0}.Close() start...", Class));
      else Log.LogDebug(string.Format("{0}.Close() start:\n{1}", Class, XRq));

      List<XElement> XRs = new List<XElement>();
      if (!Initialized)
      {
        XRs.Add(new XElement("ERROR", string.Format("{0} not initialized.", Name)));
        return (XRs);
      }
      ShipTransactionInfo TransInfo;

      try
      {
        TransInfo = LgxExtensions.CreateTransactionInfo(this, XRq);
      }
      catch (Exception ex)
      {
        Log.LogError(ex.Message);
        Log.LogDebug(string.Format("{0}", ex), false);
        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
        return XRs;
      }

      try
      {
        List<string> TrackingNumbers = new List<string>();
        foreach (XElement X in XRq.Descendants("MASTER_TRACKING_NUMBER")) TrackingNumbers.Add(X.Value);
        using (AtsWebService.ATS Ats = new AtsWebService.ATS())
        {
          Log.LogDebug(string.Format("URL: {0}", Ats.Url));
          if (LGXI.Proxy != null) Ats.Proxy = LGXI.Proxy;

          Log.LogDebug("Send close request...");
          // Close always takes credentials from the shipper XML, whatever the server environment.
          AtsWebService.ManifestData MD = Ats.Manifest(TransInfo.Shipper.Account, XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "USERNAME", ""), XmlLinq.GetElementValueOrDefault(TransInfo.Shipper.Xml, "PASSWORD", ""), TrackingNumbers.ToArray());
          if (Log.GetLevel() >= Logger.Level.Debug) Log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(MD)));
          if (MD.Status == "000")
          {
            XRs.Add(new XElement("CARRIER", Class));
            XRs.Add(new XElement("MANIFEST_NUMBER", MD.Manifest));
            Log.LogDebug("Send manifest request...");
            // Closing takes two calls. Manifest returns the manifest number, and ManifestReport
            // returns where the manifest PDF can be downloaded.
            AtsWebService.ManifestReportData ReportData = Ats.ManifestReport(TransInfo.Shipper.Account, TransInfo.Shipper.GetElement("USERNAME", ""), TransInfo.Shipper.GetElement("PASSWORD", ""), MD.Manifest);
            if (Log.GetLevel() >= Logger.Level.Debug) Log.LogDebug(string.Format("Response:\n{0}", XML.GetXmlFromObject(ReportData)));
            // If the report call does not return 000, only CARRIER and MANIFEST_NUMBER are
            // returned, with no ERROR element.
            if (ReportData.Status == "000")
            {
              using (System.Net.WebClient WC = new System.Net.WebClient())
              {
                Log.LogDebug(string.Format("Download manifest from {0}", ReportData.Manifest));
                byte[] ManifestData = WC.DownloadData(ReportData.Manifest);
                Log.LogDebug(string.Format("Manifest downloaded ({0} bytes).", ManifestData.Length));

                // The manifest is returned twice: first with the downloaded PDF in Base64, then
                // with the download location in DATA.
                XRs.Add(new XElement("MANIFEST", new XElement("DOCUMENT", new XElement("ID", MD.Manifest), new XElement("DATA", Base64.Encode(ManifestData)), new XElement("IMAGETYPE", "PDF"))));
              }
              XRs.Add(new XElement("MANIFEST", new XElement("ID", MD.Manifest), new XElement("DATA", ReportData.Manifest), new XElement("TYPE", "PDF")));
            }
          }
          else
          {
            XRs.Add(new XElement("ERROR", new XElement("MESSAGE", MD.Message), new XElement("CODE", MD.Status)));
            return XRs;
          }

        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex.Message);
        Log.LogDebug(ex.ToString());
        XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
      }
      Log.LogInfo(string.Format("{0}.Close() end.", Class));
      if (Log.GetLevel() >= Logger.Level.Debug)
      {
        foreach (XElement X in XRs) Log.LogDebug(X.ToString(), false);
      }

      return XRs;
    }

    #endregion
  }
}
