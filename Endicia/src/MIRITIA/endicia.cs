/*
 * Wraps a postal label web service for a host shipping framework, turning the framework's XML
 * requests into service calls and the replies back into lists of XML elements. The constructor
 * must run first: it loads the carrier configuration, embedded lookup lists and shippers, and sets
 * the static Initialized flag that every public operation checks before doing any work. Rate,
 * Ship, Void, Close, Validate and BuyPostage each resolve the shipper and parties, build one
 * request object, call the service, and map the reply or any exception into ERROR elements rather
 * than throwing. Ship can call BuyPostage itself to top up the postage balance, and may show a
 * customs dialog. Scratch values pass through a static Temp store that all of these methods share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Endicia;
using Endicia.EwsLabelService;
using TalvaTo;
using LgxCommon = LGX.LgxCommon;
using XPath = System.Xml.XPath.Extensions;

namespace MIRITIA
{
	/// <summary>
	/// Carrier engine driven by the host through an interface object passed to the constructor;
	/// each public operation takes one request element and returns a list of result or ERROR
	/// elements, and does not throw to the caller.
	/// </summary>
	public class Endicia
	{
	#region Constants
		/// <summary>
		/// Key of this carrier's element under the host configuration root and the tag used when
		/// saving transactions; the constructor assumes the embedded resource names and the
		/// settings file name are built from it.
		/// </summary>
		private const string CarrierID = "ENDICIA";
		/// <summary>
		/// Display name used only in the "not initialized" error text.
		/// </summary>
		private const string CarrierName = "USPS [Endicia]";
	#endregion
	#region Embedded Types
		public struct ChargeType
		{
			public string ID;
			public string Name;
			public bool ApplyFuel;
		}

		/// <summary>
		/// Member names are matched against free text by GetEnumSelectionString to fill the customs
		/// ContentsType, so renaming a member changes which input values match.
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

		public enum MailClass
		{
			PriorityMail,
			FirstClass
		}

		/// <summary>
		/// Allowed customs non-delivery choices; request or shipper text is matched against these
		/// names, with Return as the fallback text.
		/// </summary>
		private enum NonDeliveryOptions
		{
			Return,
			Abandon
		}

		/// <summary>
		/// Allowed customs restriction types; lower-case none is what a shipper with no
		/// DEFAULT_RESTRICTION ends up with.
		/// </summary>
		private enum RestrictionTypes
		{
			none,
			Other,
			Quarantine,
			SanitaryPhytosanitaryInspection
		}

		public struct Service
		{
			public MailClass MailClass;
			public string Code;
			public string Description;
			public string CSIntcode;
			public string Packaging;
		}
	#endregion
	#region Public Methods
		/// <summary>
		/// Builds the carrier's configuration under LGX.Config and fills the territory, military
		/// and customs state lists. Steps that fail only log, so a missing resource leaves its list
		/// empty but still lets initialization finish; only a missing settings file stops it early,
		/// leaving Initialized false.
		/// </summary>
		public Endicia(ref LGX.LgxCommon.LgxInterface LgxI)
		{
			ClassName = GetType().Name;
			// The engine-load log sits in the folder that holds the application base directory,
			// and is written before the carrier's own log exists so the load itself can be traced.
			Temp.Str[0] = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
			Logger LogI = new Logger((
				System.IO.Path.Combine(Temp.Str[0], "engine-load.log")), Logger.Level.DEBUG, 1000000, false);
			LogI.LogInfo($"Engine: {ClassName}");
			// Forces TLS 1.2 process-wide for every later service call made through
			// ServicePointManager.
			ServicePointManager.Expect100Continue = true;
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			LGX = LgxI;
			//Create configuration root element
			LGX.Config.Add(new XElement(CarrierID));
			// Later code reads this element by CarrierID, so the element added just above must
			// exist before the resource loaders append to it.
			XElement Config = LGX.Config.Element(CarrierID);
			LogI.LogDebug(Config.ToString());
			// Records INITIALIZED as N in the configuration; the in-code Initialized flag set at
			// the end is what the operations actually check.
			Config.Add(new XElement("INITIALIZED", "N"));
			// Log path is LOG_DIR plus "MIRITIA-ENDICIA.log"; LOG_LEVEL is read as an integer and
			// cast to Logger.Level, with 1 when absent.
			Config.Add(new XElement("LOG", System.IO.Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR"), (
				string.Format("MIRITIA-{0}.log", CarrierID)))));
			log = new Logger((Config.Element("LOG").Value), (Logger.Level)int.Parse((LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL", "1"))), 20000000);
			log.LogInfo($"{CarrierID}.Initialize(): Start.");
			if (log.GetLevel() >= Logger.Level.DEBUG)
			{
				log.LogDebug(string.Format("Embedded resources:\n{0}", string.Join("\n", Assembly.GetExecutingAssembly().GetManifestResourceNames())));
			}
			// Settings file is SETTINGS_DIR/ENDICIA.ini; its shipper list is loaded at the end of
			// the constructor.
			Ini = Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("SETTINGS_DIR"), string.Format("{0}.ini", CarrierID));
			// Without the settings file an ERROR element is added to the configuration and the
			// constructor returns before anything else is loaded, so Initialized stays false and
			// every operation answers "not initialized".
			if (!File.Exists(Ini))
			{
				Config.Add(new object[]{
					new XElement("ERROR", $"Config file not found: {Ini}"),
				});
				return;
			}
			// Each embedded list is loaded in its own try block so one bad or missing resource is
			// logged and the rest still load; resource names are matched case-insensitively as
			// ClassName.Resources.ENDICIA-<name>.xml.
			try
			{
				log.LogDebug("Building service list...");
				using (var CarrierResources = Assembly.GetExecutingAssembly().GetManifestResourceStream_CaseInsensitive($"{ClassName}.Resources.{CarrierID}-Services.xml"))
					LgxCommon.LoadXmlResourceStream(ref LGX, CarrierResources);
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug(e.ToString());
			}

			try
			{
				log.LogDebug("Building packaging list...");
				using (var CarrierResources = Assembly.GetExecutingAssembly().GetManifestResourceStream_CaseInsensitive($"{ClassName}.Resources.{CarrierID}-Packaging.xml"))
					LgxCommon.LoadXmlResourceStream(ref LGX, CarrierResources);
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug(e.ToString());
			}
			//Loading charges
			try
			{
				log.LogDebug("Building charges list...");
				using (var CarrierResources = Assembly.GetExecutingAssembly().GetManifestResourceStream_CaseInsensitive($"{ClassName}.Resources.{CarrierID}-Charges.xml"))
					LgxCommon.LoadXmlResourceStream(ref LGX, CarrierResources);
			}
			catch (Exception e)
			{
				log.LogDebug(e.ToString());
			}
			// Territory codes are later compared with the consignee country: a match turns the
			// country into a US state, and those flagged CUSTOMS_REQUIRED also trigger customs
			// forms in Ship.
			try
			{
				log.LogDebug("Building US territories list...");
				using (var CarrierResources = Assembly.GetExecutingAssembly().GetManifestResourceStream_CaseInsensitive($"{ClassName}.Resources.{CarrierID}-USTerritories.xml"))
					LgxCommon.LoadXmlResourceStream(ref LGX, CarrierResources, CarrierID);
				foreach (XElement Territory in LGX.Config.Element(CarrierID).Element("USTERRITORIES").Elements("USTERRITORY"))
				{
					USTerritories.Add(Territory.Element("CODE").Value);
					// CUSTOMS_REQUIRED defaults to N, so a territory lacks customs handling unless
					// its resource entry says otherwise.
					if (LgxCommon.CheckFlag(Territory.GetElementValueOrDefault("CUSTOMS_REQUIRED", "N")))
						CustomsStates.Add(Territory.Element("CODE").Value);
				}
			}
			catch (Exception e)
			{
				log.LogDebug(e.ToString());
			}
			// Military state codes are added to both lists unconditionally, so every military
			// destination is treated as needing customs.
			try
			{
				log.LogDebug("Building US military code list...");
				using (var CarrierResources = Assembly.GetExecutingAssembly().GetManifestResourceStream_CaseInsensitive($"{ClassName}.Resources.{CarrierID}-USMilitary.xml"))
					LgxCommon.LoadXmlResourceStream(ref LGX, CarrierResources, CarrierID);
				foreach (XElement USCode in LGX.Config.Element(CarrierID).Element("USMILITARY").Elements("STATECODE"))
				{
					USMilitary.Add(USCode.Value);
					CustomsStates.Add(USCode.Value);
				}
			}
			catch (Exception e)
			{
				log.LogDebug(e.ToString());
			}
			// Shippers from the settings file are appended under the carrier element, where
			// InitializeTransactionInfo and CreateShipper later look them up.
			LGX.Config.Element(CarrierID).Add(LGX.LoadShippers(Ini));
			log.LogDebug("Shippers: " + LGX.Config.Element(CarrierID).Element("SHIPPERS").ToString());
			log.LogInfo($"{ClassName}.Initialize(): End.");
			// Initialized is static, so after any one instance finishes this, the flag reads true
			// for all instances of the class.
			Initialized = true;
		}

		/// <summary>
		/// Prices a shipment with CalculatePostageRate and returns one ACTUAL element per returned
		/// price (TOTAL, BASE and SPECIAL), or ERROR elements; it does not create labels or write
		/// transactions.
		/// </summary>
		public List<XElement> Rate(XElement XRq)
		{
			// Below DEBUG only a short start line is logged; at DEBUG the full request XML is
			// written too.
			if (log.GetLevel() < Logger.Level.DEBUG)
			{
				log.LogInfo($"{ClassName}.Rate() start...");
			}
			else
			{
				log.LogDebug($"{ClassName}.Rate() start:\n{XRq}");
			}
			List<XElement> Results = new List<XElement>() { };
			// Every operation checks this first and returns a single ERROR element rather than
			// throwing.
			if (!Initialized)
			{
				Results.Add(new XElement("ERROR", $"{CarrierName} not initialized."));
				return Results;
			}

			LGX.LgxCommon.ShipTransactionInfo TI;
			// Shipper, origin, consignee and service are resolved by the host; a failure there is
			// returned as ERROR with a MESSAGE child.
			try
			{
				TI = LGX.InitializeTransactionInfo(XRq);
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug($"{e}");
				Results.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
				return Results;
			}

			try
			{
				log.LogDebug("Build transaction...");
				// TEST starting with N, or missing, selects the "Prod" URL setting; any other
				// value such as Y selects "Test".
				string sServerEnvironment = TI.Shipper.Xml.GetElementValueOrDefault("TEST", "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
				PostageRateRequest Request = new PostageRateRequest();
				Request.RequesterID = "YOUR_REQUESTER_ID";
				Request.CertifiedIntermediary = new CertifiedIntermediary();
				Request.CertifiedIntermediary.AccountID = TI.Shipper.Xml.GetElementValueOrDefault("ACCOUNT", "");
				Request.CertifiedIntermediary.PassPhrase = TI.Shipper.Xml.GetElementValueOrDefault("PASSPHRASE", "");
				Request.Machinable = "TRUE";
				Request.DeliveryTimeDays = "TRUE";
				Request.EstimatedDeliveryDate = "TRUE";
				// DateAdvance 0 prices the mail piece for today.
				Request.DateAdvance = 0;
				Request.SundayHolidayDelivery = "FALSE";
				Request.LiveAnimalSurcharge = "FALSE";
				log.LogDebug("Setting service info...");
				// The service's carrier id is sent as the mail class, so the service list resource
				// decides which class is quoted.
				Request.MailClass = TI.Service.CarrierServiceId;
				XElement Packaging;
				// Packaging is looked up first from the request's PACKAGE/PACKAGING code and then
				// from the service id; the matched entry's PACKAGE_TYPE_ID becomes the mail piece
				// shape. A lookup failure only logs a warning, and the request goes out without a
				// shape.
				try
				{
					Packaging = null;
					Temp.Str[0] = XRq.ReadXPath($"//PACKAGE/PACKAGING");
					if (!Temp.Str[0].NullOrEmpty())
						Packaging = LGX.GetPackaging(TI.Service.CarrierID, XRq.ReadXPath($"//PACKAGE/PACKAGING"));
					if (Packaging == null)
						Packaging = LGX.GetPackaging(TI.Service.CarrierID, TI.Service.LgxId);
					if (Packaging != null)
						Request.MailpieceShape = Packaging.Element("CARRIER_ELEMENTS").GetElementValueOrDefault("PACKAGE_TYPE_ID", "");
				}
				catch (Exception e)
				{
					log.LogWarn("No packaging found.");
					log.LogDebug(e.ToString());
				}
				log.LogDebug("Setting service options...");
				Request.Services = new SpecialServices();
				// Signature confirmation is turned on only when SIGNATURE_OPTION equals REQUIRED
				// in any letter case.
				Temp.Str[1] = XRq.ReadXPath($"//COMMON//SIGNATURE_OPTION");
				if (Temp.Str[1].ToUpper().Equals("REQUIRED"))
				{
					Request.Services.SignatureConfirmation = "ON";
				}
				// Wrapping the value in semicolons makes this a whole-token match: "yes" becomes
				// ";YES;", which is found, while an empty value gives ";;", which is not.
				if (";Y;YES;TRUE;".Contains($";{XRq.ReadXPath("//COMMON/INSURED").ToUpper()};"))
				{
					Request.Services.InsuredMail = "ON";
				}
				log.LogDebug("Setting package info...");
				// Each package group is expanded by its QUANTITY, default 1, and every pass writes
				// its weight, dimensions and insured value onto the same request object.
				foreach (XElement Package in XRq.Descendants("PACKAGE"))
				{
					log.LogDebug(Package.ToString());
					int PkgCount = int.Parse(Package.ReadXElement("QUANTITY", "1"));
					log.LogDebug("Pkgcount: " + PkgCount.ToString());
					for (int j = 1; j <= PkgCount; j += 1)
					{
						log.LogDebug(j.ToString() + " of " + PkgCount.ToString() + "...");
						// WEIGHT is read as pounds and converted to ounces: 2.5 gives 40.
						Double Weight = double.Parse(Package.ReadXElement("WEIGHT", "0"));
						Weight *= 16;
						Request.WeightOz = Weight;
						// DIMENSION is used when present, else DIMENSIONS; upper-casing lets
						// "10x6x4" split on X into three parts.
						Temp.Str[0] = Package.GetElementValueOrDefault("DIMENSION", Package.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
						string[] Dimensions = Temp.Str[0].Split(new string[] { "X" }, StringSplitOptions.None);
						// Dimensions are sent only when exactly three parts exist; a non-numeric
						// part throws and is caught by the outer handler as ERROR.
						if (Dimensions.Length == 3)
						{
							Double[] Dims = new []{ 
								double.Parse(Dimensions[0]),
								double.Parse(Dimensions[1]),
								double.Parse(Dimensions[2]),
							};
							Request.MailpieceDimensions = new global::Endicia.EwsLabelService.Dimensions();
							// Length, width and height are assigned by the helper from the three
							// parsed numbers rather than by their position in the input string.
							Request.MailpieceDimensions.Length = TalvaTo.Dimensions.GetLength(Dims);
							Request.MailpieceDimensions.Width = TalvaTo.Dimensions.GetWidth(Dims);
							Request.MailpieceDimensions.Height = TalvaTo.Dimensions.GetHeight(Dims);
						}
						// Insured value is sent with two decimals, for example 150 as "150.00",
						// and only when the package VALUE is above zero.
						if (Request.Services.InsuredMail == "ON")
						{
							Double InsValue = double.Parse(Package.GetElementValueOrDefault("VALUE", "0"));
							if (InsValue > 0)
								Request.InsuredValue = InsValue.ToString("N2");
						}
					}
				}
				log.LogDebug("Setting origin info...");
				Request.FromPostalCode = TI.Origin.Zip;
				Request.FromCountryCode = TI.Origin.Country;
				// An empty origin country is treated as US.
				if (Request.FromCountryCode.NullOrEmpty()) Request.FromCountryCode = "US";
				// US ZIP codes are cut to five digits: "12345-6789" keeps "12345", and
				// "123456789", with no dash, also keeps "12345".
				if (Request.FromCountryCode == "US")
				{
					Temp.Str[1] = Request.FromPostalCode;
					if (Temp.Str[1].Contains("-"))
					{
						Temp.Str[2] = Temp.Str[1].Split(new char[] { '-' })[1];
						Temp.Str[1] = Temp.Str[1].Split(new char[] { '-' })[0];
						Request.FromPostalCode = Temp.Str[1];
					}
					else if (Temp.Str[1].Length > 5)
						Request.FromPostalCode = Temp.Str[1].Substring(0, 5);
				}
				log.LogDebug("Setting destination info...");
				Request.ToState = TI.Consignee.State;
				Request.ToPostalCode = TI.Consignee.Zip;
				Request.ToCountryCode = TI.Consignee.Country;
				// A missing consignee country becomes US only when the service's INTERNATIONAL
				// value is one of the host's "no" values, compared case-insensitively.
				if (Request.ToCountryCode.NullOrEmpty())
					if (LgxCommon.NoValues.Contains(
						TI.Service.Xml.GetElementValueOrDefault("INTERNATIONAL", "N"),
						StringComparer.CurrentCultureIgnoreCase)
					)
						Request.ToCountryCode = "US";
				// A territory code given as the country moves into ToState and the country becomes
				// US, so the territory is priced as a domestic destination.
				if (USTerritories.Contains(Request.ToCountryCode))
				{
					Request.ToState = Request.ToCountryCode;
					Request.ToCountryCode = "US";
				}
				// The destination ZIP gets the same five-digit trimming as the origin.
				if (Request.ToCountryCode == "US")
				{
					Temp.Str[1] = Request.ToPostalCode;
					if (Temp.Str[1].Contains("-"))
					{
						Temp.Str[2] = Temp.Str[1].Split(new char[] { '-' })[1];
						Temp.Str[1] = Temp.Str[1].Split(new char[] { '-' })[0];
						Request.ToPostalCode = Temp.Str[1];
					}
					else if (Temp.Str[1].Length > 5)
						Request.ToPostalCode = Temp.Str[1].Substring(0, 5);
				}
				// Asks the service to include postage prices in the reply, which the mapping below
				// reads.
				Request.ResponseOptions = new ResponseOptions();
				Request.ResponseOptions.PostagePrice = "TRUE";
				log.LogDebug($"Request:\n{HidePassPhrase(TalvaTo.XML.GetXmlFromObject(Request))}");
				// The web service client is created per call and disposed at the end of the using
				// block.
				using (EwsLabelService WS = new EwsLabelService())
				{
					try
					{
						//set web service url
						WS.Url = global::Endicia.Properties.Settings.Default.Properties[$"{ClassName}_AllServices_URL_{sServerEnvironment}"].DefaultValue.ToString();
						// The URL comes from the setting named ClassName_AllServices_URL_ plus
						// Prod or Test, for example Endicia_AllServices_URL_Prod.
						log.LogDebug($"URL: {WS.Url}");
						//fire request
						PostageRateResponse Response = WS.CalculatePostageRate(Request);
						// The logged response is not masked; only requests pass through
						// HidePassPhrase.
						log.LogDebug($"Response:\n{TalvaTo.XML.GetXmlFromObject(Response)}");
						// Status 0 means success; any other status is returned as ERROR with the
						// service's message and the status as CODE.
						if (Response.Status == 0)
						{
							// Each returned price becomes its own ACTUAL element, so one call can
							// produce several results.
							foreach (PostagePrice PostageCharges in Response.PostagePrice)
							{
								XElement PostageXml = XElement.Parse(TalvaTo.XML.GetXmlFromObject(PostageCharges));
								log.LogDebug($"Postage XML:\n{PostageXml}");
								XElement Actual = new XElement("ACTUAL");
								Actual.Add(new XElement("TOTAL", PostageCharges.TotalAmount));
								Actual.Add(new XElement("BASE", PostageCharges.Postage.TotalAmount));
								Actual.Add(new XElement("SPECIAL", PostageCharges.Fees.TotalAmount));
								Results.Add(Actual);
							}
						}
						else
						{
							Results.Add(new XElement("ERROR", new[]
							{
								new XElement("MESSAGE", Response.ErrorMessage),
								new XElement("CODE", Response.Status),
							}));
						}
					}
					catch (FaultException e)
					{
						// Fault errors carry the fault code name in brackets after the message.
						Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message} [{e.Code.Name}]")));
					}
					catch (Exception e)
					{
						Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message}")));
					}
				}
			}
			catch (Exception e)
			{
				// Errors from building the request, such as a bad number in WEIGHT or VALUE, end
				// up here as ERROR with plain text.
				Results.Add(new XElement("ERROR", $"{e.Message}"));
			}
			log.LogDebug($"Result:\n{Results}");
			log.LogInfo($"{CarrierID}.Rate() end.");
			return Results;
		}

		/// <summary>
		/// Creates labels with GetPostageLabel, one call per physical package, and returns one
		/// SHIPMENT element with COMMON totals, a PACKAGES list with tracking numbers and label
		/// data, and any errors. Service faults for single packages are added to Results separately
		/// while the loop continues. When postage falls below the shipper's threshold, BuyPostage
		/// is called.
		/// </summary>
		public List<XElement> Ship(XElement XRq)
		{
			if (log.GetLevel() < Logger.Level.DEBUG)
			{
				log.LogInfo($"{ClassName}.Ship() start...");
			}
			else
			{
				log.LogDebug($"{ClassName}.Ship() start:\n{XRq}");
			}
			List<XElement> Results = new List<XElement>() { };
			if (!Initialized)
			{
				Results.Add(new XElement("ERROR", $"{CarrierName} not initialized."));
				return Results;
			}

			LGX.LgxCommon.ShipTransactionInfo TI;
			try
			{
				TI = LGX.InitializeTransactionInfo(XRq);
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug($"{e}");
				Results.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
				return Results;
			}

			try
			{
				log.LogDebug("Build transaction...");
				// Same Prod/Test URL choice as Rate; TESTMODE below is a separate shipper flag.
				string sServerEnvironment = TI.Shipper.Xml.GetElementValueOrDefault("TEST", "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
				// One client serves all packages of the shipment and is disposed after the last
				// one.
				using (EwsLabelService ew = new EwsLabelService())
				{
					//set web service url
					ew.Url = global::Endicia.Properties.Settings.Default.Properties[$"{ClassName}_AllServices_URL_{sServerEnvironment}"].DefaultValue.ToString();
					log.LogDebug($"URL: {ew.Url}");
					//create request object
					LabelRequest ewsShipRq = new LabelRequest();
					// TESTMODE, default NO, is matched against the host's "yes" values and sets
					// the request's Test flag.
					if (LgxCommon.YesValues.Contains(TI.Shipper.Xml.GetElementValueOrDefault("TESTMODE", "NO")))
						ewsShipRq.Test = "YES";
					ewsShipRq.RequesterID = "YOUR_REQUESTER_ID";
					ewsShipRq.PartnerCustomerID = TI.Shipper.Xml.GetElementValueOrDefault("LSECUSTOMERID", "");
					ewsShipRq.AccountID = TI.Shipper.Xml.GetElementValueOrDefault("ACCOUNT", "");
					ewsShipRq.PassPhrase = TI.Shipper.Xml.GetElementValueOrDefault("PASSPHRASE", "");
					ewsShipRq.ResponseOptions = new ResponseOptions();
					ewsShipRq.ResponseOptions.PostagePrice = "TRUE";
					ewsShipRq.Machinable = "TRUE";
					ewsShipRq.EstimatedDeliveryDate = "TRUE";
					ewsShipRq.SundayHolidayDelivery = "FALSE";
					ewsShipRq.LiveAnimalSurcharge = "FALSE";
					ewsShipRq.SpecialContents = "";
					// The transaction id is the local time as text. DateAdvance is the day count
					// from today to SHIPDATE, which defaults to today: a ship date two days ahead
					// gives 2, and an unparsable date throws to the outer handler.
					ewsShipRq.PartnerTransactionID = DateTime.Now.ToString();
					//ShipDate processing
					ewsShipRq.DateAdvance = (DateTime.Parse(XRq.ReadXPath($"//SHIPMENT//SHIPDATE", DateTime.Today.ToString("d"))) - DateTime.Today).Days;
					//Service and option processing
					ewsShipRq.MailClass = TI.Service.CarrierServiceId;
					//Shipper and requester processing
					log.LogDebug("Setting origin info...");
					// Origin address lines fill the four return-address slots in order; lines past
					// the fourth are not sent.
					ewsShipRq.FromCompany = TI.Origin.Company;
					log.LogDebug($"Company: {ewsShipRq.FromCompany}");
					ewsShipRq.FromName = TI.Origin.Contact;
					log.LogDebug($"Contact: {ewsShipRq.FromName}");
					// The line count is held in a shared Temp slot, so each slot below is filled
					// only when that many lines exist.
					Temp.Int[1] = TI.Origin.Address.Length;
					if (Temp.Int[1] >= 1)
					{
						ewsShipRq.ReturnAddress1 = TI.Origin.Address[0];
						log.LogDebug($"Address 1: {ewsShipRq.ReturnAddress1}");
					}
					if (Temp.Int[1] >= 2)
					{
						ewsShipRq.ReturnAddress2 = TI.Origin.Address[1];
						log.LogDebug($"Address 2: {ewsShipRq.ReturnAddress2}");
					}
					if (Temp.Int[1] >= 3)
					{
						ewsShipRq.ReturnAddress3 = TI.Origin.Address[2];
						log.LogDebug($"Address 3: {ewsShipRq.ReturnAddress3}");
					}
					if (Temp.Int[1] >= 4)
					{
						ewsShipRq.ReturnAddress4 = TI.Origin.Address[3];
						log.LogDebug($"Address 4: {ewsShipRq.ReturnAddress4}");
					}
					ewsShipRq.FromCity = TI.Origin.City;
					log.LogDebug($"City: {ewsShipRq.FromCity}");
					ewsShipRq.FromState = TI.Origin.State;
					log.LogDebug($"State: {ewsShipRq.FromState}");
					ewsShipRq.FromPostalCode = TI.Origin.Zip;
					log.LogDebug($"Zip: {ewsShipRq.FromPostalCode}");
					ewsShipRq.FromCountryCode = TI.Origin.Country;
					// An empty origin country is treated as US, as in Rate.
					if (ewsShipRq.FromCountryCode.Length == 0) ewsShipRq.FromCountryCode = "US";
					// Unlike Rate, the four digits after a dash are kept and sent separately as
					// FromZIP4: "12345-6789" gives 12345 and 6789.
					if (ewsShipRq.FromCountryCode == "US")
					{
						Temp.Str[1] = ewsShipRq.FromPostalCode;
						if (Temp.Str[1].Contains("-"))
						{
							Temp.Str[2] = Temp.Str[1].Split(new char[] { '-' })[1];
							Temp.Str[1] = Temp.Str[1].Split(new char[] { '-' })[0];
							ewsShipRq.FromPostalCode = Temp.Str[1];
							ewsShipRq.FromZIP4 = Temp.Str[2];
						}
						else if (Temp.Str[1].Length > 5)
							ewsShipRq.FromPostalCode = Temp.Str[1].Substring(0, 5);
					}
					log.LogDebug($"Country: {ewsShipRq.FromCountryCode}");
					// The country name comes from the host country list: the entry whose ISO
					// matches, then its first NAME whose SCAC attribute contains USPS; with no
					// match FromCountry stays unset.
					Temp.Xml[0] = LGX.Countries.Elements("COUNTRY")
						.Where(X => X.Attribute("ISO").Value == ewsShipRq.FromCountryCode)
						.FirstOrDefault();
					if (Temp.Xml[0] != null)
					{
						Temp.Xml[1] = Temp.Xml[0].Elements("NAME").Where(X => X.Attribute("SCAC").Value.Contains("USPS")).FirstOrDefault();
						if (Temp.Xml[1] != null)
							ewsShipRq.FromCountry = Temp.Xml[1].Value;
					}
					// An empty origin phone falls back to the shipper PHONE with dashes removed,
					// or to a fixed ten-digit default.
					ewsShipRq.FromPhone = TI.Origin.Phone;
					if (TI.Origin.Phone.Length == 0)
						ewsShipRq.FromPhone = TI.Shipper.Xml.GetElementValueOrDefault("PHONE", "9999999999").Replace("-", "");
					log.LogDebug($"Phone: {ewsShipRq.FromPhone}");
					log.LogDebug("Setting destination info...");
					ewsShipRq.ToCompany = TI.Consignee.Company;
					ewsShipRq.ToName = TI.Consignee.Contact;
					// Consignee address lines map to the four ToAddress slots the same way as the
					// origin lines.
					Temp.Int[1] = TI.Consignee.Address.Length;
					if (Temp.Int[1] >= 1)
						ewsShipRq.ToAddress1 = TI.Consignee.Address[0];
					if (Temp.Int[1] >= 2)
						ewsShipRq.ToAddress2 = TI.Consignee.Address[1];
					if (Temp.Int[1] >= 3)
						ewsShipRq.ToAddress3 = TI.Consignee.Address[2];
					if (Temp.Int[1] >= 4)
						ewsShipRq.ToAddress4 = TI.Consignee.Address[3];
					ewsShipRq.ToCity = TI.Consignee.City;
					ewsShipRq.ToState = TI.Consignee.State;
					ewsShipRq.ToPostalCode = TI.Consignee.Zip;
					ewsShipRq.ToCountryCode = TI.Consignee.Country;
					ewsShipRq.ToPhone = TI.Consignee.Phone.Replace("-", "");
					// The country is defaulted and territory codes are folded into US as in Rate;
					// the length check after that also turns any remaining empty country into US.
					if (ewsShipRq.ToCountryCode.NullOrEmpty())
						if (LgxCommon.NoValues.Contains(
							TI.Service.Xml.GetElementValueOrDefault("INTERNATIONAL", "N"),
							StringComparer.CurrentCultureIgnoreCase)
						)
							ewsShipRq.ToCountryCode = "US";
					if (USTerritories.Contains(ewsShipRq.ToCountryCode))
					{
						ewsShipRq.ToState = ewsShipRq.ToCountryCode;
						ewsShipRq.ToCountryCode = "US";
					}
					if (ewsShipRq.ToCountryCode.Length == 0) ewsShipRq.ToCountryCode = "US";
					// The destination ZIP is split into five digits and ToZIP4 the same way as the
					// origin.
					if (ewsShipRq.ToCountryCode == "US")
					{
						Temp.Str[1] = ewsShipRq.ToPostalCode;
						if (Temp.Str[1].Contains("-"))
						{
							Temp.Str[2] = Temp.Str[1].Split(new char[] { '-' })[1];
							Temp.Str[1] = Temp.Str[1].Split(new char[] { '-' })[0];
							ewsShipRq.ToPostalCode = Temp.Str[1];
							ewsShipRq.ToZIP4 = Temp.Str[2];
						}
						else if (Temp.Str[1].Length > 5)
							ewsShipRq.ToPostalCode = Temp.Str[1].Substring(0, 5);
					}
					// The destination country name is looked up with the same ISO and SCAC rule as
					// the origin.
					Temp.Xml[0] = LGX.Countries.Elements("COUNTRY")
						.Where(X => X.Attribute("ISO").Value == ewsShipRq.ToCountryCode)
						.FirstOrDefault();
					if (Temp.Xml[0] != null)
					{
						Temp.Xml[1] = Temp.Xml[0].Elements("NAME").Where(X => X.Attribute("SCAC").Value.Contains("USPS")).FirstOrDefault();
						if (Temp.Xml[1] != null)
							ewsShipRq.ToCountry = Temp.Xml[1].Value;
					}
					log.LogDebug("Setting reference info...");
					//multiple ref numbers, types, or a cost center
					List<XElement> ReferenceList = new List<XElement>() { };
					// With no COMMON element, FirstOrDefault returns null and the exception is
					// swallowed, leaving the list empty so the older flat reference fields are
					// used.
					try
					{ReferenceList = XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE").ToList();}
					catch{}
					// Up to four REFERENCE VALUE entries fill ReferenceID to ReferenceID4 in
					// document order; any extra entries are not sent.
					if (ReferenceList.Count > 0)
					{
						ewsShipRq.ReferenceID = ReferenceList[0].TryGetElementValue("VALUE", "");
						if (ReferenceList.Count > 1)
							ewsShipRq.ReferenceID2 = ReferenceList[1].TryGetElementValue("VALUE", "");
						if (ReferenceList.Count > 2)
							ewsShipRq.ReferenceID3 = ReferenceList[2].TryGetElementValue("VALUE", "");
						if (ReferenceList.Count > 3)
							ewsShipRq.ReferenceID4 = ReferenceList[3].TryGetElementValue("VALUE", "");
						// A reference of TYPE DEPT supplies the cost center; without one,
						// COST_CENTER is tried, then DEPARTMENT.
						Temp.Xml[1] = ReferenceList.Where<XElement>(x => x.GetElementValueOrDefault("TYPE", "") == "DEPT").FirstOrDefault();
						if (Temp.Xml[1] != null)
							ewsShipRq.CostCenterAlphaNumeric = Temp.Xml[1].GetElementValueOrDefault("VALUE", "");
						else
							ewsShipRq.CostCenterAlphaNumeric = XRq.ReadXPath($"//COMMON/COST_CENTER", XRq.ReadXPath($"//COMMON/DEPARTMENT", ""));
					}
					else
					{
						//old style single reference numbers and cost center
						ewsShipRq.CostCenterAlphaNumeric = XRq.ReadXPath($"//COST_CENTER", XRq.ReadXPath("//DEPARTMENT", ""));
						// Old-style fields are found anywhere in the request by tag name, with the
						// first match used.
						ewsShipRq.ReferenceID = XRq.ReadXPath($"//REFERENCE1","");
						ewsShipRq.ReferenceID2 = XRq.ReadXPath($"//REFERENCE2","");
						ewsShipRq.ReferenceID3 = XRq.ReadXPath($"//REFERENCE3","");
						ewsShipRq.ReferenceID4 = XRq.ReadXPath($"//REFERENCE4","");
					}
					//Rubber stamps
					TalvaTo.Template Template = new TalvaTo.Template();
					// Each rubber stamp text comes from the request when present, else from the
					// shipper default, and is run through the template processor with the request
					// XML so placeholders can be filled from the shipment.
					Temp.Str[1] = XRq.ReadXPath($"//COMMON//RUBBERSTAMP1", TI.Shipper.GetElement("RUBBERSTAMP1", ""));
					if (!Temp.Str[1].NullOrEmpty())
						ewsShipRq.RubberStamp1 = Template.Process(Temp.Str[1], XRq);
					Temp.Str[1] = XRq.ReadXPath($"//COMMON//RUBBERSTAMP2", TI.Shipper.GetElement("RUBBERSTAMP2", ""));
					if (!Temp.Str[1].NullOrEmpty())
						ewsShipRq.RubberStamp2 = Template.Process(Temp.Str[1], XRq);
					Temp.Str[1] = XRq.ReadXPath($"//COMMON//RUBBERSTAMP3", TI.Shipper.GetElement("RUBBERSTAMP3", ""));
					if (!Temp.Str[1].NullOrEmpty())
						ewsShipRq.RubberStamp3 = Template.Process(Temp.Str[1], XRq);

					// Declared outside the package loop and set inside it only on the
					// international and customs-state branches, so later packages see whatever an
					// earlier one left.
					bool IsInternational = false;
					{ //Scoping to free up temp vars
						// GroupNo counts PACKAGE elements, while iPkgNo counts physical packages
						// across all groups; iPkgNo is also the number matched against item
						// IN_PACKAGE values.
						int GroupNo = 0;
						int GroupCount = XRq.Descendants("PACKAGE").Count();
						int iPkgNo = 0;
						int TotalPkgCount = 0;
						// Total of all QUANTITY values, used in log lines and to decide whether
						// errors are tagged with a package number.
						foreach (XElement Package in XRq.Descendants("PACKAGE"))	TotalPkgCount += int.Parse(Package.GetElementValueOrDefault("QUANTITY", "1"));
						// All package results gather in this one element, which is added to
						// Results after the loops.
						XElement Shipment = new XElement("SHIPMENT");
						log.LogDebug("Setting package info...");
						// Every physical package gets its own label call, so a group with QUANTITY
						// 3 makes three calls using the same package data.
						foreach (XElement Package in XRq.Descendants("PACKAGE"))
						{
							GroupNo++;
							log.LogDebug($"Pkg group {GroupNo}/{GroupCount}\n{Package}");
							int PkgCount = int.Parse(Package.ReadXElement("QUANTITY", "1"));
							log.LogDebug("Pkgcount: " + PkgCount.ToString());
							for (int j = 1; j <= PkgCount; j += 1)
							{
								// Pre-increment makes iPkgNo start at 1: with groups of 2 and 1,
								// packages are numbered 1, 2 and 3.
								log.LogDebug($"Group {GroupNo}/{GroupCount}:{j}/{PkgCount}. Package {++iPkgNo}/{TotalPkgCount}...");
								//package specific processing
								log.LogDebug("Setting service info...");
								XElement Packaging;
								// Because the request object is reused, the shape is cleared first
								// so a value from an earlier package cannot leak into this one
								// when no packaging is found.
								try
								{
									Packaging = null;
									ewsShipRq.MailpieceShape = "";
									Temp.Str[0] = Package.GetElementValueOrDefault("PACKAGING");
									if (!Temp.Str[0].NullOrEmpty())
										Packaging = LGX.GetPackaging(TI.Service.CarrierID, Temp.Str[0]);
									if (Packaging == null)
										Packaging = LGX.GetPackaging(TI.Service.CarrierID, TI.Service.LgxId);
									if (Packaging != null)
										ewsShipRq.MailpieceShape = Packaging.ReadXPath("./CARRIER_ELEMENTS/PACKAGE_TYPE_ID", "");
								}
								catch (Exception e)
								{
									log.LogWarn("No packaging found.");
									log.LogDebug(e.ToString());
								}
								//Handle decimal case of OZ upstream
								Double Weight = double.Parse(Package.GetElementValueOrDefault("WEIGHT", "0"));
								// Pounds become ounces rounded to one decimal: 1.23 lb gives
								// 19.68, rounded to 19.7.
								Weight = Math.Round(Weight * 16, 1);
								ewsShipRq.WeightOz = Weight;
								// Cleared per package so a package without three dimensions does
								// not reuse the previous package's dimensions.
								ewsShipRq.MailpieceDimensions = null;
								Temp.Str[0] = Package.GetElementValueOrDefault("DIMENSION", Package.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
								string[] Dimensions = Temp.Str[0].Split(new string[] { "X" }, StringSplitOptions.None);
								if (Dimensions.Length == 3)
								{
									Double[] Dims = new []{
										double.Parse(Dimensions[0]),
										double.Parse(Dimensions[1]),
										double.Parse(Dimensions[2]),
									};
									ewsShipRq.MailpieceDimensions = new global::Endicia.EwsLabelService.Dimensions();
									ewsShipRq.MailpieceDimensions.Length = TalvaTo.Dimensions.GetLength(Dims);
									ewsShipRq.MailpieceDimensions.Width = TalvaTo.Dimensions.GetWidth(Dims);
									ewsShipRq.MailpieceDimensions.Height = TalvaTo.Dimensions.GetHeight(Dims);
								}
								log.LogDebug("Setting service options...");
								// A fresh options object is built per package and attached only
								// when at least one option is on.
								SpecialServices ss = new SpecialServices();
								bool Specified = false;
								if (LgxCommon.CheckFlag(XRq.ReadXPath($"//COMMON/SIGNATURE_OPTION"), new string[] { "REQUIRED" }))
								{
									ss.SignatureConfirmation = "ON";
									Specified = true;
								}
								if (LgxCommon.CheckFlag(XRq.ReadXPath($"//COMMON/INSURED")))
								{
									ss.InsuredMail = "ON";
									Specified = true;
								}
								if (LgxCommon.CheckFlag(XRq.ReadXPath($"//COMMON/CERTIFIED", "NO")))
								{
									ss.CertifiedMail = "ON";
									Specified = true;
								}
								if (LgxCommon.CheckFlag(XRq.ReadXPath($"//COMMON/REGISTERED", "NO")))
								{
									ss.RegisteredMail = "ON";
									Specified = true;
								}
								// Insured value and declared value are reset per package before
								// this package's VALUE is applied.
								ewsShipRq.InsuredValue = null;
								ewsShipRq.Value = 0;
								if (ss.InsuredMail == "ON")
								{
									Double InsValue = double.Parse(Package.GetElementValueOrDefault("VALUE", "0"));
									if (InsValue > 0)
									{
										ewsShipRq.InsuredValue = InsValue.ToString("N2");
										ewsShipRq.Value = float.Parse(ewsShipRq.InsuredValue);
									}
								}
								// When no option is on, Services is left as it is.
								if (Specified) ewsShipRq.Services = ss;
								// A zero or missing value is sent as 0.01.
								if (ewsShipRq.Value <= 0) ewsShipRq.Value = .01F;
								ewsShipRq.Description = XRq.ReadXPath($"//COMMON/DESCRIPTION", "");
								log.LogDebug("Setting printer info...");
								// Defaults are a 4x6 label with no subtype and no rotation; the
								// format and international branches below may change them.
								ewsShipRq.LabelType = "Default";
								ewsShipRq.LabelSubtype = "None";
								ewsShipRq.LabelSize = "4x6";
								ewsShipRq.ImageRotation = "None";
								Temp.Int[0] = 0;
								// LABEL_ROTATION must be exactly 90, 180 or 270 to be used; any
								// other value or unparsable text leaves "None".
								int.TryParse(TI.Shipper.GetElement("LABEL_ROTATION", "0"), out Temp.Int[0]);
								if (new int[] { 90, 180, 270 }.Contains(Temp.Int[0])) ewsShipRq.ImageRotation = $"Rotate{Temp.Int[0]}";
								// Label type comes from the request PRINT_SETTINGS first, then the
								// shipper, then this carrier's config, then GLOBAL.
								Temp.Str[1] = XRq.ReadXPath($"//PRINT_SETTINGS/LABEL_TYPE", TI.Shipper.Xml.GetElementValueOrDefault("LABEL_TYPE",
									LGX.Config.ReadXPath($"//{CarrierID}/LABEL_TYPE",
										LGX.Config.ReadXPath("//GLOBAL/LABEL_TYPE"))));
								// ZPL and EPL print at 203 dpi and PNG at 300; any other or empty
								// type falls back to PDF at 300.
								switch (Temp.Str[1])
								{
									case "ZPL":
										ewsShipRq.ImageFormat = "ZPLII";
										ewsShipRq.ImageResolution = "203";
										// For thermal formats only a 180-degree rotation is kept;
										// 90 and 270 are reset to "None".
										if (Temp.Int[0] != 180) ewsShipRq.ImageRotation = "None";
										break;
									case "EPL":
										ewsShipRq.ImageFormat = "EPL2";
										ewsShipRq.ImageResolution = "203";
										if (Temp.Int[0] != 180) ewsShipRq.ImageRotation = "None";
										break;
									case "PNG":
										ewsShipRq.ImageFormat = "PNG";
										ewsShipRq.ImageResolution = "300";
										break;
									default:
										ewsShipRq.ImageFormat = "PDF";
										ewsShipRq.ImageResolution = "300";
										break;
								}
								// For an international service every non-Letter piece gets an
								// integrated international label plus customs data below.
								if (LgxCommon.YesValues.Contains(TI.Service.Xml.GetElementValueOrDefault("INTERNATIONAL", "N"), StringComparer.OrdinalIgnoreCase))
								{
									IsInternational = !ewsShipRq.MailpieceShape.Equals("Letter",StringComparison.CurrentCultureIgnoreCase);
									if (IsInternational)
									{
										if (!ewsShipRq.MailpieceShape.Equals("Letter", StringComparison.CurrentCultureIgnoreCase))
										{
											ewsShipRq.LabelType = "International";
											ewsShipRq.LabelSubtype = "Integrated";
										}
									}
									else
									{
										// A Letter piece on an international service clears all
										// label layout fields so the service uses its own
										// defaults, and declares Documents as the contents.
										ewsShipRq.LabelType = null;
										ewsShipRq.LabelSubtype = null;
										ewsShipRq.ImageFormat = null;
										ewsShipRq.LabelSize = null;
										ewsShipRq.ImageRotation = null;
										ewsShipRq.ImageResolution = null;
										ewsShipRq.ContentsType = "Documents";
									}
								}
								else if (ewsShipRq.ToCountryCode == "US" && CustomsStates.Contains(ewsShipRq.ToState))
								{
									// A US destination whose state is in CustomsStates (flagged
									// territories and all military codes) gets an integrated
									// domestic label, with customs unless the piece is a Letter.
									IsInternational = !ewsShipRq.MailpieceShape.Equals("Letter", StringComparison.CurrentCultureIgnoreCase);
									ewsShipRq.LabelType = "Domestic";
									ewsShipRq.LabelSubtype = "Integrated";
								}
								// Customs data is built per package, so each label carries only
								// the items assigned to it.
								if (IsInternational)
								{
									log.LogDebug("Loading customs info...");
									CustomsInfo endCust = new CustomsInfo();
									List<CustomsItem> CustomsItems = new List<CustomsItem>();
									log.LogDebug("Lookup description...");
									// The contents text is CUSTOMS_CONTENTS_TYPE, else
									// DESCRIPTION, else the shipper DEFAULT_DESCRIPTION; when all
									// are empty no contents type is set.
									Temp.Str[1] = XRq.ReadXPath("//COMMON/CUSTOMS_CONTENTS_TYPE", XRq.ReadXPath("//COMMON/DESCRIPTION", TI.Shipper.GetElement("DEFAULT_DESCRIPTION", "")));
									if (Temp.Str[1].Length > 0)
									{
										// Text naming a ContentsTypes member becomes that member;
										// when the lookup returns nothing, Other is used and the
										// original text becomes the explanation.
										endCust.ContentsType = LgxCommon.GetEnumSelectionString(typeof(ContentsTypes), Temp.Str[1], "", true);
										if (endCust.ContentsType.NullOrEmpty())
											endCust.ContentsType = "Other";
										// Forces the exact spelling "Other" and keeps the raw text
										// as the explanation.
										if (endCust.ContentsType.Equals("Other", StringComparison.OrdinalIgnoreCase))
										{
											endCust.ContentsType = "Other";
											endCust.ContentsExplanation = Temp.Str[1];
										}
									}
									log.LogDebug($"ContentsType: {endCust.ContentsType}");
									log.LogDebug($"ContentsExplanation: {endCust.ContentsExplanation}");
									Temp.Str[1] = XRq.ReadXPath("//COMMON/CUSTOMS_SIGNER", "");
									if (!Temp.Str[1].NullOrEmpty())
										ewsShipRq.CustomsSigner = Temp.Str[1];
									// Certification defaults to Y when a signer is given and N
									// otherwise, and an explicit CUSTOMS_CERTIFY value overrides
									// it.
									Temp.Str[2] = Temp.Str[1].NullOrEmpty() ? "N" : "Y";
									if (LgxCommon.CheckFlag(XRq.ReadXPath("//COMMON/CUSTOMS_CERTIFY", Temp.Str[2])))
										ewsShipRq.CustomsCertify = "TRUE";
									endCust.EelPfc = XRq.ReadXPath("//COMMON/ITN", "");
									// Items come from the package first; if it has none, the
									// COMMON element's items are used. A missing SHIPMENT or
									// COMMON element is swallowed and leaves the list empty.
									IEnumerable<XElement> Items = new List<XElement>();
									try
									{
										Items = Package.Descendants("ITEM");
										if (Items.Count() == 0)
										{
											Items = XRq.Element("SHIPMENT").Element("COMMON").Descendants("ITEM");
										}
									}
									catch
									{
										log.LogDebug("No customs items found.");
									}
									log.LogDebug("Load customs items..");
									// An item is used when its IN_PACKAGE is 0 or missing, meaning
									// every package, or equals this package's number: package 2
									// takes items marked 0 or 2.
									foreach (XElement Item in Items.Where(X => new string[]{"0",iPkgNo.ToString()}.Contains(X.GetElementValueOrDefault("IN_PACKAGE", "0"))))
									{
										CustomsItem Customs = new CustomsItem();
										Customs.Description = Item.GetElementValueOrDefault("DESCRIPTION", "");
										log.LogDebug($"Description: {Customs.Description}");
										// Quantity stays 0 when QUANTITY is missing or not an
										// integer.
										Customs.Quantity = 0;
										if (int.TryParse(Item.GetElementValueOrDefault("QUANTITY", "0"), out Temp.Int[0]))
											Customs.Quantity = Temp.Int[0];
										log.LogDebug($"Quantity: {Customs.Quantity}");
										// Both Temp decimals are zeroed before parsing so a failed
										// parse cannot keep a value from the previous item.
										Temp.Dec[1] = 0;
										Temp.Dec[2] = 0;
										decimal.TryParse(Item.GetElementValueOrDefault("UNIT_WEIGHT", "0"), out Temp.Dec[1]);
										decimal.TryParse(Item.GetElementValueOrDefault("WEIGHT", "0.00625"), out Temp.Dec[2]);
										// Weight prefers UNIT_WEIGHT times quantity, in pounds,
										// converted to ounces: 0.5 lb times 3 gives 1.5 lb, which
										// is 24 oz.
										Temp.Dec[1] = Temp.Dec[1] * Customs.Quantity;
										// Without a positive unit total, WEIGHT is used instead,
										// defaulting to 0.00625 lb, which is 0.1 oz.
										if (Temp.Dec[1] > 0)
											Customs.Weight = Temp.Dec[1] * 16;
										else
											Customs.Weight = Temp.Dec[2] * 16;
										log.LogDebug($"Weight: {Customs.Weight}");
										Temp.Dec[1] = 0;
										Temp.Dec[2] = 0;
										decimal.TryParse(Item.GetElementValueOrDefault("UNIT_VALUE", "0"), out Temp.Dec[1]);
										decimal.TryParse(Item.GetElementValueOrDefault("VALUE", "0"), out Temp.Dec[2]);
										// Value prefers UNIT_VALUE times quantity, for example 10
										// times 3 gives 30; otherwise the item VALUE, default 0,
										// is used.
										Temp.Dec[1] = Temp.Dec[1] * Customs.Quantity;
										if (Temp.Dec[1] > 0) Customs.Value = Temp.Dec[1];
										else Customs.Value = Temp.Dec[2];
										log.LogDebug($"Value: {Customs.Value}");
										// HTS_CODE and SKU default to empty, and the origin
										// country defaults to the shipment origin.
										Customs.HSTariffNumber = Item.GetElementValueOrDefault("HTS_CODE", "");
										Customs.SKU = Item.GetElementValueOrDefault("SKU", "");
										Customs.CountryOfOrigin = Item.GetElementValueOrDefault("ORIGIN_COUNTRY", TI.Origin.Country);
										log.LogDebug($"Origin: {Customs.CountryOfOrigin}");
										CustomsItems.Add(Customs);
									}
									//Customs Dialog Popup
									if (LgxCommon.CheckFlag(TI.Shipper.Xml.GetElementValueOrDefault("ENABLECUSTOMSPROMPT", "N")))
									{
										// With the shipper prompt on, the dialog opens when no
										// item is complete (which includes an empty list) or when
										// any item has a zero quantity, value or weight, or lacks
										// both description and origin.
										if (CustomsItems.Where(it => it.Quantity > 0
											&& it.Value > 0 && it.Weight > 0
											&& it.Description.Length > 0
											&& it.CountryOfOrigin.Length > 0).Count() == 0
									 		|| CustomsItems.Where(it => 
													!(it.Quantity > 0 && it.Value > 0 && it.Weight > 0)
													|| (it.Description.NullOrEmpty() && it.CountryOfOrigin.NullOrEmpty())
												).Count() > 0)
										{
											// The form is one shared instance, so it is cleared
											// before each package's values are loaded.
											FormCustoms.ClearAll();
											FormCustoms.WindowTitle = $"Customs Info: Package {iPkgNo}";
											// Known items pre-fill the grid; a failure here is
											// logged and the dialog still opens, just without
											// them.
											if (CustomsItems.Count > 0)
											{
												try
												{
													DataTable T = FormCustoms.Contents;
													foreach (CustomsItem item in CustomsItems)
													{
														DataRow R = T.NewRow();
														R["Qty"] = item.Quantity;
														R["Description"] = item.Description;
														R["Weight"] = item.Weight;
														R["Value"] = item.Value;
														R["Origin"] = item.CountryOfOrigin;
														R["HS Code"] = item.HSTariffNumber;
														T.Rows.Add(R);
													}
													FormCustoms.Contents = T;
												}
												catch (Exception e)
												{
													log.LogError("Error adding items to form.");
													log.LogDebug(e.ToString());
												}
											}
											// For Other the form shows the free-text explanation
											// rather than the word Other.
											FormCustoms.ContentsType = endCust.ContentsType;
											if (FormCustoms.ContentsType == "Other")
												FormCustoms.ContentsType = endCust.ContentsExplanation;
											FormCustoms.ItnOrExemption = endCust.EelPfc;
											FormCustoms.Signer = ewsShipRq.CustomsSigner;
											log.LogDebug("Display customs dialog...");
											// Only OK applies the form; any other result keeps the
											// items and contents built above.
											if (FormCustoms.ShowDialog() == DialogResult.OK)
											{
												log.LogDebug($"Dialog Result={FormCustoms.DialogResult}");
												// Grid rows replace the item list completely;
												// unparsable numbers become 0.
												CustomsItems.Clear();
												foreach (DataRow row in FormCustoms.Contents.Rows)
												{
													CustomsItem item = new CustomsItem();
													Console.WriteLine(row["Qty"].GetType());
													Temp.Int[1] = 0;
													int.TryParse(row["Qty"].ToString(), out Temp.Int[1]);
													item.Quantity = Temp.Int[1];
													item.Description = row["Description"].ToString();
													Temp.Dec[1] = 0;
													decimal.TryParse(row["Weight"].ToString(), out Temp.Dec[1]);
													item.Weight = Temp.Dec[1];
													Temp.Dec[1] = 0;
													decimal.TryParse(row["Value"].ToString(), out Temp.Dec[1]);
													item.Value = Temp.Dec[1];
													item.CountryOfOrigin = row["Origin"].ToString();
													item.HSTariffNumber = row["HS Code"].ToString();
													CustomsItems.Add(item);
												}
												Temp.Str[1] = FormCustoms.ContentsType;
												// The edited contents text is matched to
												// ContentsTypes with the same Other fallback as
												// before the dialog.
												endCust.ContentsType = LgxCommon.GetEnumSelectionString(typeof(ContentsTypes), Temp.Str[1], "", true);
												if (endCust.ContentsType.NullOrEmpty())
													endCust.ContentsType = "Other";
												if (endCust.ContentsType.Equals("Other", StringComparison.OrdinalIgnoreCase))
												{
													endCust.ContentsType = "Other";
													endCust.ContentsExplanation = Temp.Str[1];
												}
												endCust.EelPfc = FormCustoms.ItnOrExemption;
												ewsShipRq.CustomsSigner = FormCustoms.Signer;
											}
										}
										else
										{
											// Reached when every item already passed the
											// completeness check, so no dialog was shown.
											log.LogDebug($"Dialog Result={FormCustoms.DialogResult}");
										}
									}
									//Set customs objects
									if (CustomsItems.Count > 0)
										endCust.CustomsItems = CustomsItems.ToArray();
									// Restriction text comes from the request RESTRICTION, else
									// the shipper DEFAULT_RESTRICTION, else "none", matched to
									// RestrictionTypes.
									endCust.RestrictionType = LgxCommon.GetEnumSelectionString(typeof(RestrictionTypes),
										XRq.ReadXPath($"//COMMON/RESTRICTION",
										TI.Shipper.GetElement("DEFAULT_RESTRICTION", "none")), "", true);
									// The optional reference, license, certificate and invoice
									// fields are sent as empty strings.
									endCust.SendersCustomsReference = "";
									endCust.ImportersCustomsReference = "";
									endCust.LicenseNumber = "";
									endCust.CertificateNumber = "";
									endCust.InvoiceNumber = "";
									// Non-delivery text comes from NONDELIVERYOPTION anywhere in
									// the request, else the shipper setting, else Return.
									endCust.NonDeliveryOption = LgxCommon.GetEnumSelectionString(typeof(NonDeliveryOptions),
										XRq.ReadXPath($"//NONDELIVERYOPTION", TI.Shipper.GetElement("NONDELIVERYOPTION", "Return")), "", true);
									// Attached to the shared request object; it is not cleared for
									// later packages that need no customs.
									ewsShipRq.CustomsInfo = endCust;
								}
								// At DEBUG the request is logged and saved with the passphrase
								// masked, tagged SHIPRQ.
								if (log.GetLevel() >= Logger.Level.DEBUG)
								{
									Temp.Str[1] = HidePassPhrase(TalvaTo.XML.GetXmlFromObject(ewsShipRq));
									log.LogDebug($"Request:\n{Temp.Str[1]}");
									// Stored through the host under this carrier with the given
									// tag; the response below is saved as SHIPRS.
									LGX.SaveTransaction(Temp.Str[1], CarrierID, "SHIPRQ");
								}
								//Send the request and add the response to the groupresults
								try
								{
									// One label call per physical package; a fault here is
									// recorded in Results and the loop goes on to the next
									// package.
									LabelRequestResponse Response = ew.GetPostageLabel(ewsShipRq);
									if (log.GetLevel() >= Logger.Level.DEBUG)
									{
										Temp.Str[1] = TalvaTo.XML.GetXmlFromObject(Response);
										log.LogDebug($"Response:\n{Temp.Str[1]}");
										LGX.SaveTransaction(Temp.Str[1], CarrierID, "SHIPRS");
									}
									// Status 0 means a label was created; any other value is
									// mapped to an error entry in the SHIPMENT.
									log.LogInfo($"Response status: {Response.Status}");
									if (Response.Status == 0)
									{
										log.LogTrace("Mapping charges...");
										// The first successful package creates COMMON with RATES,
										// ZONE and PACKAGES. Later packages add their TOTAL, BASE and
										// SPECIAL amounts to those totals, e.g. 7.50 then 8.25
										// gives TOTAL 15.75. The zone is taken from the first
										// successful package only.
										if (Shipment.Element("COMMON") == null)
										{
											// PACKAGES is created together with the first COMMON
											// so the package element below always has a parent.
											Shipment.Add(new XElement("COMMON"));
											XElement Actual = new XElement("ACTUAL");
											Actual.Add(new XElement("TOTAL", Response.PostagePrice.TotalAmount));
											Actual.Add(new XElement("BASE", Response.PostagePrice.Postage.TotalAmount));
											Actual.Add(new XElement("SPECIAL", Response.PostagePrice.Fees.TotalAmount));
											log.LogTrace($"Rates:\n{Actual}");
											Shipment.Element("COMMON").Add(new XElement("RATES", Actual));
											if (Shipment.Element("PACKAGES") == null)
												Shipment.Add(new XElement("PACKAGES"));
											Shipment.Element("COMMON").Add(new XElement("ZONE", Response.PostagePrice.Postage.Zone));
										}
										else
										{
											// Running totals are parsed back from the element
											// text; a value that fails to parse restarts that
											// total at zero.
											var Rate = Shipment.Element("COMMON").Element("RATES").Element("ACTUAL");
											decimal Value = 0;
											decimal.TryParse(Rate.Element("TOTAL").Value, out Value);
											Value += Response.PostagePrice.TotalAmount;
											Rate.Element("TOTAL").Value = Value.ToString();
											Value = 0;
											decimal.TryParse(Rate.Element("BASE").Value, out Value);
											Value += Response.PostagePrice.Postage.TotalAmount;
											Rate.Element("BASE").Value = Value.ToString();
											Value = 0;
											decimal.TryParse(Rate.Element("SPECIAL").Value, out Value);
											Value += Response.PostagePrice.Fees.TotalAmount;
											Rate.Element("SPECIAL").Value = Value.ToString();
										}
										// Each successful package adds one PACKAGE with its
										// tracking number.
										XElement xNewPkg = new XElement("PACKAGE");
										xNewPkg.Add(new XElement("TRACKING_NUMBER", Response.TrackingNumber));
										// Per-package rates are added only for groups with
										// QUANTITY above 1; single packages rely on the COMMON
										// totals.
										if (PkgCount > 1)
										{
											XElement Actual = new XElement("ACTUAL");
											Actual.Add(new XElement("TOTAL", Response.PostagePrice.TotalAmount));
											Actual.Add(new XElement("BASE", Response.PostagePrice.Postage.TotalAmount));
											Actual.Add(new XElement("SPECIAL", Response.PostagePrice.Fees.TotalAmount));
											log.LogTrace($"Rates:\n{Actual}");
											xNewPkg.Add(new XElement("RATES", Actual));
										}
										log.LogTrace("Mapping label data...");
										// Service format names map back to host names: ZPLII
										// becomes ZPL, EPL2 becomes EPL, and PNG or PDF pass
										// through unchanged.
										switch (ewsShipRq.ImageFormat)
										{
											case "ZPLII":
												Temp.Str[1] = "ZPL";
												break;
											case "EPL2":
												Temp.Str[1] = "EPL";
												break;
											default:
												Temp.Str[1] = ewsShipRq.ImageFormat;
												break;
										}
										// A label may arrive as an image list, as one base64
										// string, or both; every image found becomes its own LABEL
										// element.
										if (Response.Label != null)
										{
											foreach (ImageData Image in Response.Label.Image)
												xNewPkg.Add(new XElement("LABEL", 
													new XElement("DATA", Image.Value),
													new XElement("IMAGETYPE", Temp.Str[1])
												));
										}
										if (Response.Base64LabelImage != null)
											xNewPkg.Add(new XElement("LABEL",
													new XElement("DATA", Response.Base64LabelImage),
													new XElement("IMAGETYPE", Temp.Str[1])
												));
										Shipment.Element("PACKAGES").Add(xNewPkg);
										log.LogDebug("Check auto-replenish settings.");
										// The reported postage balance is added to COMMON after
										// each package, so a multi-package shipment holds several
										// POSTAGE_BALANCE elements.
										Temp.Dec[0] = Response.PostageBalance;
										Temp.Dec[1] = decimal.Parse(TI.Shipper.Xml.GetElementValueOrDefault("REPLENISH_BELOW", "0.00"));
										Temp.Dec[2] = decimal.Parse(TI.Shipper.Xml.GetElementValueOrDefault("REPLENISH_AMOUNT", "0.00"));
										Shipment.Element("COMMON").Add(new XElement("POSTAGE_BALANCE", Temp.Dec[0]));
										// Replenishing needs both shipper settings above zero and
										// the balance below the threshold: with balance 40,
										// REPLENISH_BELOW 50 and REPLENISH_AMOUNT 100, 100 is
										// bought.
										if (Temp.Dec[1] > 0 && Temp.Dec[2] > 0 && Temp.Dec[0] < Temp.Dec[1])
										{
											// BuyPostage reads the SHIPPER and PURCHASE_AMOUNT
											// children of this element; its root name is not
											// checked.
											XElement BuyPostageRq = new XElement("BUYPOSTAGEREQEUST");
											BuyPostageRq.Add(new XElement("SHIPPER", TI.Shipper.ID));
											BuyPostageRq.Add(new XElement("PURCHASE_AMOUNT", Temp.Dec[2]));
											// BuyPostage's results, including any ERROR, are
											// attached under PURCHASE_RESULTS without stopping the
											// shipment.
											List<XElement> BuyPostageRs = BuyPostage(BuyPostageRq);
											Shipment.Add(new XElement("PURCHASE_RESULTS", BuyPostageRs));
											// On success the new balance replaces the latest
											// POSTAGE_BALANCE, the one added for this package.
											XElement NewBalance = BuyPostageRs.Where(X => X.Name == "POSTAGE_BALANCE").FirstOrDefault();
											if (NewBalance != null)
												Shipment.Element("COMMON").Elements("POSTAGE_BALANCE").Last().Value = NewBalance.Value;
										}
									}
									else
									{
										// The error carries the service message and the status as
										// its code.
										XElement RespErr = LgxCommon.CreateXError(Response.ErrorMessage, $"{Response.Status}");
										// With more than one package in total, the error is tagged
										// with its package number and also listed under PACKAGES
										// so it lines up with the successful packages.
										if (TotalPkgCount > 1)
										{
											RespErr.Add(new XElement("PACKAGE_NO", iPkgNo));
											if(Shipment.Element("PACKAGES") == null)
												Shipment.Add(new XElement("PACKAGES"));
											Shipment.Element("PACKAGES").Add(new XElement("PACKAGE", RespErr));
										}
										// The error is also added directly to SHIPMENT in every
										// case.
										Shipment.Add(RespErr);
									}
								}
								catch (FaultException e)
								{
									// Fault and other exceptions from the label call go into
									// Results beside the SHIPMENT, not inside it.
									Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message} [{e.Code.Name}]")));
								}
								catch (Exception e)
								{
									Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message}")));
								}
							} //end pkgcount loop
						} //end pkg count group loop
						// SHIPMENT is added even when no package succeeded, so callers must look
						// inside it for errors.
						Results.Add(Shipment);
					} //end scoping
				}
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug($"{e}");
				// Exceptions while building the shared request fields, such as a bad SHIPDATE, end
				// here with plain-text ERROR.
				Results.Add(new XElement("ERROR", $"{e.Message}"));
			}
			log.LogDebug($"Result:\n{string.Join("\n",Results)}");
			log.LogInfo($"{CarrierID}.Ship() end.");
			return Results;
		}
	#endregion

	#region Private Methods
		/// <summary>
		/// Grid row check for the customs dialog: rejects a row whose quantity, weight or value is
		/// not above zero, whose description is empty, or whose origin is not an ISO code in the
		/// host country list. It cancels the row change, moves the cursor to the first bad cell and
		/// shows a warning.
		/// </summary>
		private void CustomsItems_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
		{
			log.LogDebug($"CustomsItems_RowValidating({sender}, {e}) start...");
			log.LogDebug($"{sender.GetType()}");
			DataGridView DGV = (DataGridView)sender;
			DataGridViewRow R = DGV.Rows[e.RowIndex];
			// The grid's blank new-entry row is not checked.
			if (R.IsNewRow) return;
			Temp.Int[1] = 0;
			// Text that does not parse counts as 0 and therefore fails the greater-than-zero test.
			int.TryParse(R.Cells["Qty"].Value.ToString(), out Temp.Int[1]);
			if (Temp.Int[1] <= 0)
			{
				e.Cancel = true;
				DGV.CurrentCell = R.Cells["Qty"];
				MessageBox.Show("Quantity must be greater than 0!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (R.Cells["Description"].Value.ToString().NullOrEmpty())
			{
				e.Cancel = true;
				DGV.CurrentCell = R.Cells["Description"];
				MessageBox.Show("Description required!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			Temp.Dec[1] = 0;
			decimal.TryParse(R.Cells["Weight"].Value.ToString(), out Temp.Dec[1]);
			if (Temp.Dec[1] <= 0)
			{
				e.Cancel = true;
				DGV.CurrentCell = R.Cells["Weight"];
				MessageBox.Show("Weight must be greater than 0!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			Temp.Dec[1] = 0;
			decimal.TryParse(R.Cells["Value"].Value.ToString(), out Temp.Dec[1]);
			if (Temp.Dec[1] <= 0)
			{
				e.Cancel = true;
				DGV.CurrentCell = R.Cells["Value"];
				MessageBox.Show("Value must be greater than 0!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			Temp.Str[1] = R.Cells["Origin"].Value.ToString().ToUpper();
			// Origin is upper-cased before matching, so "us" is accepted when "US" is in the
			// country list.
			if (LGX.Countries.Elements().Where(X => X.Attribute("ISO").Value == (Temp.Str[1])).Count() <= 0)
			{
				e.Cancel = true;
				DGV.CurrentCell = R.Cells["Origin"];
				MessageBox.Show("Valid origin country required!", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			log.LogDebug("CustomsItems_RowValidating() done.");
		}

		/// <summary>
		/// Masks the contents of every PassPhrase element in serialized XML so requests can be
		/// logged and saved.
		/// </summary>
		private static string HidePassPhrase(string Xml)
		{
			// Null or empty input is returned unchanged.
			if (Xml.NullOrEmpty()) return Xml;
			// The optional prefix also matches namespaced tags, the lazy match stops at the first
			// closing tag, and Singleline lets the content span lines:
			// "<PassPhrase>abc</PassPhrase>" becomes "<PassPhrase>****</PassPhrase>".
			return Regex.Replace(Xml, "(<(?:\\w+:)?PassPhrase[^>]*>).*?(</(?:\\w+:)?PassPhrase>)", "$1****$2", RegexOptions.Singleline);
		}

		/// <summary>
		/// Requests refunds for labels by tracking number and returns one VOID_RESULT per refund
		/// entry with its status text, or ERROR elements.
		/// </summary>
		public List<XElement> Void(XElement XRq)
		{
			if (log.GetLevel() < Logger.Level.DEBUG)
			{
				log.LogInfo($"{ClassName}.Void() start...");
			}
			else
			{
				log.LogDebug($"{ClassName}.Void() start:\n{XRq}");
			}			List<XElement> Results = new List<XElement>() { };
			if (!Initialized)
			{
				Results.Add(new XElement("ERROR", $"{CarrierName} not initialized."));
				return Results;
			}

			LGX.LgxCommon.ShipTransactionInfo TI;
			try
			{
				TI = LGX.InitializeTransactionInfo(XRq);
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug($"{e}");
				Results.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
				return Results;
			}

			try
			{
				log.LogDebug("Build transaction...");
				// Same Prod/Test choice as the other operations; the account comes from the
				// resolved shipper rather than its ACCOUNT element.
				string sServerEnvironment = TI.Shipper.Xml.GetElementValueOrDefault("TEST", "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
				RefundRequest Request = new RefundRequest();
				Request.RequesterID = "YOUR_REQUESTER_ID";
				Request.CertifiedIntermediary = new CertifiedIntermediary();
				Request.CertifiedIntermediary.AccountID = TI.Shipper.Account;
				Request.CertifiedIntermediary.PassPhrase = TI.Shipper.Xml.GetElementValueOrDefault("PASSPHRASE", "");
				// The request id joins VOID, the master tracking number (else the first
				// TRACKING_NUMBER) and a timestamp to hundredths of a second.
				Request.RequestID = $"VOID_{XRq.ReadXPath($"//MASTER_TRACKING_NUMBER", XRq.ReadXPath("//TRACKING_NUMBER", ""))}_{DateTime.Now.ToString("yyyyMMddHHmmssff")}";
				List<string> PICList = new List<string>();
				// Every PACKAGE with a TRACKING_NUMBER adds that number; packages without one are
				// skipped.
				foreach (XElement Package in XRq.Descendants("PACKAGE"))
					if (Package.GetElementValueOrDefault("TRACKING_NUMBER") != null)
						PICList.Add(Package.GetElementValueOrDefault("TRACKING_NUMBER"));
				// With no numbers the thrown exception is caught by the outer handler and returned
				// as ERROR text.
				if (PICList.Count > 0)
					Request.PicNumbers = PICList.ToArray();
				else
					throw new Exception("No tracking numbers to void.");
				log.LogDebug($"Request:\n{HidePassPhrase(TalvaTo.XML.GetXmlFromObject(Request))}");
				using (EwsLabelService WS = new EwsLabelService())
				{
					try
					{
						//set web service url
						WS.Url = global::Endicia.Properties.Settings.Default.Properties[$"{ClassName}_AllServices_URL_{sServerEnvironment}"].DefaultValue.ToString();
						log.LogDebug($"URL: {WS.Url}");
						//fire request
						RefundResponse Response = WS.GetRefund(Request);
						log.LogDebug($"Response:\n{TalvaTo.XML.GetXmlFromObject(Response)}");
						// An empty error message is treated as success, whatever each entry's own
						// status says.
						if (Response.ErrorMessage.NullOrEmpty())
						{
							foreach (LabelResponse Refund in Response.Refund)
							{
								Results.Add(new XElement("VOID_RESULT", Refund.RefundStatus));
							}
						}
						else
						{
							// A service-level error message becomes a single ERROR with a MESSAGE
							// child.
							Results.Add(new XElement("ERROR", new XElement("MESSAGE", Response.ErrorMessage)));
						}
					}
					catch (FaultException e)
					{
						Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message} [{e.Code.Name}]")));
					}
					catch (Exception e)
					{
						Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message}")));
					}
				}
			}
			catch (Exception e)
			{
				// Request-building failures, including the no-tracking-number case, are returned
				// as plain-text ERROR.
				Results.Add(new XElement("ERROR", $"{e.Message}"));
			}
			log.LogDebug($"Result:\n{Results}");
			log.LogInfo($"{CarrierID}.Void() end.");
			return Results;
		}
		/// <summary>
		/// Produces a SCAN form for the given tracking numbers when the shipper enables it,
		/// returning CARRIER, MANIFEST_NUMBER and a PDF MANIFEST document; without ENABLE_SCAN_FORM
		/// it returns an empty list. Errors are built with CreateXError, unlike the other
		/// operations.
		/// </summary>
		public List<XElement> Close(XElement XRq)
		{
			if (log.GetLevel() < Logger.Level.DEBUG)
			{
				log.LogInfo($"{ClassName}.Close() start...");
			}
			else
			{
				log.LogDebug($"{ClassName}.Close() start:\n{XRq}");
			}
			List<XElement> Results = new List<XElement>() { };
			if (!Initialized)
			{
				// Errors here use the host's error builder, so their shape can differ from the
				// plain ERROR elements in the other operations.
				Results.Add(LgxCommon.CreateXError($"{CarrierName} not initialized."));
				return Results;
			}

			LGX.LgxCommon.ShipTransactionInfo TI;
			try
			{
				TI = LGX.InitializeTransactionInfo(XRq);
				log.LogDebug(TI.ToXml().ToString());
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug($"{e}");
				Results.Add(LgxCommon.CreateXError(e.Message));
				return Results;
			}
			try
			{

				// ENABLE_SCAN_FORM defaults to N, so the shipper must turn it on.
				if (LgxCommon.CheckFlag(TI.Shipper.Xml.TryGetElementValue("ENABLE_SCAN_FORM", "N")))
				{
					SCANRequest Request = new SCANRequest();
					Request.RequesterID = "YOUR_REQUESTER_ID";
					Request.CertifiedIntermediary = new CertifiedIntermediary();
					Request.CertifiedIntermediary.AccountID = TI.Shipper.Account;
					Request.CertifiedIntermediary.PassPhrase = TI.Shipper.Xml.GetElementValueOrDefault("PASSPHRASE", "");
					List<string> PICList = new List<string>();
					// Every TRACKING_NUMBER anywhere in the request is included, whatever element
					// it sits under.
					foreach (XElement TrackingNumber in XRq.Descendants("TRACKING_NUMBER"))
						PICList.Add(TrackingNumber.Value);
					Request.PicNumbers = PICList.ToArray();
					// At DEBUG the masked request is logged and saved under the SCANRQ tag.
					if (log.GetLevel() >= Logger.Level.DEBUG)
					{
						Temp.Str[1] = HidePassPhrase(TalvaTo.XML.GetXmlFromObject(Request));
						log.LogDebug($"Response:\n{Temp.Str[1]}");
						LGX.SaveTransaction(Temp.Str[1], CarrierID, "SCANRQ");
					}
					// TLS 1.2 is set again, and the timeout is raised to 20 seconds; the host
					// proxy is used when one is configured.
					using (EwsLabelService ew = new EwsLabelService())
					{
						System.Net.ServicePointManager.Expect100Continue = true;
						System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
						ew.Timeout = 20000; //20 Seconds as response is slow
						if (LGX.Proxy != null) ew.Proxy = LGX.Proxy;
						//set web service url
						ew.Url = global::Endicia.Properties.Settings.Default.Properties[$"{ClassName}_AllServices_URL_{TI.ServerEnvironment}"].DefaultValue.ToString();
						// The URL key uses the environment from the transaction info, not the TEST
						// element test used by the other operations.
						log.LogDebug($"URL: {ew.Url}");
						SCANResponse Response = ew.GetSCAN(Request);
						if (log.GetLevel() >= Logger.Level.DEBUG)
						{
							Temp.Str[1] = TalvaTo.XML.GetXmlFromObject(Response);
							log.LogDebug($"Response:\n{Temp.Str[1]}");
							LGX.SaveTransaction(Temp.Str[1], CarrierID, "SCANRS");
						}
						// A non-empty error message means failure; otherwise the submission id
						// doubles as the manifest number and document id.
						if (!Response.ErrorMessage.NullOrEmpty())
						{
							log.LogError(Response.ErrorMessage);
							Results.Add(LgxCommon.CreateXError(Response.ErrorMessage));
						}
						else
						{
							// The SCAN form data is passed on as returned and labelled as PDF.
							Results.Add(new XElement("CARRIER", CarrierID));
							Results.Add(new XElement("MANIFEST_NUMBER", Response.SubmissionID));
							Results.Add(new XElement("MANIFEST", new XElement("DOCUMENT",
								new XElement("ID", Response.SubmissionID),
								new XElement("DATA", Response.SCANForm),
								new XElement("IMAGETYPE", "PDF")
							)));
						}
					}
				}
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug(e.ToString());
				Results.Add(LgxCommon.CreateXError(e.Message));
			}
			// Close does not log an end line or the results.
			return Results;
		}
		/// <summary>
		/// Checks the consignee address with the address validation call and returns the whole
		/// serialized response as a single element, or ERROR elements.
		/// </summary>
		public List<XElement> Validate(XElement XRq)
		{
			if (log.GetLevel() < Logger.Level.DEBUG)
			{
				log.LogInfo($"{ClassName}.Validate() start...");
			}
			else
			{
				log.LogDebug($"{ClassName}.Validate() start:\n{XRq}");
			}
			List<XElement> Results = new List<XElement>() { };
			if (!Initialized)
			{
				Results.Add(new XElement("ERROR", $"{CarrierName} not initialized."));
				return Results;
			}

			LGX.LgxCommon.ShipTransactionInfo TI;
			try
			{
				// Only the consignee and shipper are resolved here, so no origin or service is
				// needed in the request.
				TI = LGX.InitializeTransactionInfo(XRq, LgxCommon.ShippingEntityType.consignee, LgxCommon.ShippingEntityType.shipper);
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				log.LogDebug($"{e}");
				Results.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
				return Results;
			}

			try
			{
				log.LogDebug("Build transaction...");
				string sServerEnvironment = TI.Shipper.Xml.GetElementValueOrDefault("TEST", "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
				//create request object
				ValidateAddressInfoRequest Request = new ValidateAddressInfoRequest();
				Request.RequesterID = "YOUR_REQUESTER_ID";
				Request.CertifiedIntermediary = new CertifiedIntermediary();
				Request.CertifiedIntermediary.AccountID = TI.Shipper.Account;
				Request.CertifiedIntermediary.PassPhrase = TI.Shipper.Xml.GetElementValueOrDefault("PASSPHRASE", "");
				Request.Address = new ValidateAddressInfo();
				Request.Address.Company = TI.Consignee.Company;
				Request.Address.Name = TI.Consignee.Contact;
				// TryGet fills only the lines that exist, and a fourth address line is not sent.
				Request.Address.Address1 = TI.Consignee.Address.TryGet(0);
				Request.Address.Address2 = TI.Consignee.Address.TryGet(1);
				Request.Address.Address3 = TI.Consignee.Address.TryGet(2);
				Request.Address.City = TI.Consignee.City;
				Request.Address.State = TI.Consignee.State;
				Request.Address.PostalCode = TI.Consignee.Zip;
				Request.Address.CountryCode = TI.Consignee.Country;
				if (log.GetLevel() >= Logger.Level.DEBUG)
					{
						log.LogDebug($"Request:\n{HidePassPhrase(TalvaTo.XML.GetXmlFromObject(Request))}");
					}
				using (EwsLabelService WS = new EwsLabelService())
				{
					try
					{
						//set web service url
						WS.Url = global::Endicia.Properties.Settings.Default.Properties[$"{ClassName}_AllServices_URL_{sServerEnvironment}"].DefaultValue.ToString();
						log.LogDebug($"URL: {WS.Url}");
						//fire request
						ValidateAddressInfoResponse Response = WS.ValidateAddress(Request);
						if (log.GetLevel() >= Logger.Level.DEBUG)
						{
							log.LogDebug($"Response:\n{TalvaTo.XML.GetXmlFromObject(Response)}");
						}
						// The reply is not interpreted here; the caller reads the serialized
						// response elements itself.
						Results.Add(XElement.Parse(TalvaTo.XML.GetXmlFromObject(Response)));
					}
					catch (FaultException e)
					{
						Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message} [{e.Code.Name}]")));
					}
					catch (Exception e)
					{
						Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message}")));
					}
				}
			}
			catch (Exception e)
			{
				Results.Add(new XElement("ERROR", $"{e.Message}"));
			}
			log.LogDebug($"Result:\n{Results}");
			log.LogInfo($"{CarrierID}.Validate() end.");
			return Results;
		}

		/// <summary>
		/// Buys postage for a shipper named in the request's SHIPPER element, for the amount in the
		/// PURCHASE_AMOUNT child (default 0.00). It returns PURCHASE_AMOUNT and the new
		/// POSTAGE_BALANCE, which Ship reads by those names, or ERROR elements.
		/// </summary>
		public List<XElement> BuyPostage(XElement XRq)
		{
			if (log.GetLevel() < Logger.Level.DEBUG)
			{
				log.LogInfo($"{ClassName}.BuyPostage() start...");
			}
			else
			{
				log.LogDebug($"{ClassName}.BuyPostage() start:\n{XRq}");
			}
			List<XElement> Results = new List<XElement>() { };
			if (!Initialized)
			{
				Results.Add(new XElement("ERROR", $"{CarrierName} not initialized."));
				return Results;
			}

			//Load Shipper XML
			Temp.Str[0] = XRq.ReadXPath($"//SHIPPER");
			// Only a shipper is loaded here, not a full transaction, so the request needs no
			// parties or service.
			LGX.LgxCommon.ShippingParty TI = null;
			try
			{
				// CreateShipper may throw or return null; both cases return an ERROR before any
				// service call.
				TI = LGX.CreateShipper(CarrierID, Temp.Str[0]);
			}
			catch (Exception e)
			{
				log.LogError(e.Message);
				Results.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
				return Results;
			}
			if (TI == null)
			{
				log.LogError("Unable to load shipper");
				Results.Add(new XElement("ERROR", new XElement("MESSAGE", "Unable to load shipper")));
				return Results;
			}
			try
			{
				log.LogDebug("Build transaction...");
				// Prod or Test is chosen from the shipper's own TEST element, as in the other
				// operations.
				string sServerEnvironment = TI.Xml.GetElementValueOrDefault("TEST", "N").ToUpper().StartsWith("N") ? "Prod" : "Test";
				//create request object
				RecreditRequest Recredit = new RecreditRequest();
				Recredit.RequesterID = "YOUR_REQUESTER_ID";
				Recredit.CertifiedIntermediary = new CertifiedIntermediary();
				Recredit.CertifiedIntermediary.AccountID = TI.Xml.GetElementValueOrDefault("ACCOUNT", "");
				Recredit.CertifiedIntermediary.PassPhrase = TI.Xml.GetElementValueOrDefault("PASSPHRASE", "");
				// The amount is passed through as text, and is read only from a direct child of
				// the request.
				Recredit.RecreditAmount = XRq.GetElementValueOrDefault("PURCHASE_AMOUNT", "0.00");
				log.LogDebug($"Request:\n{HidePassPhrase(TalvaTo.XML.GetXmlFromObject(Recredit))}");
				using (EwsLabelService WS = new EwsLabelService())
				{
					try
					{
						//set web service url
						WS.Url = global::Endicia.Properties.Settings.Default.Properties[$"{ClassName}_AllServices_URL_{sServerEnvironment}"].DefaultValue.ToString();
						log.LogDebug($"URL: {WS.Url}");
						//fire request
						RecreditRequestResponse Response = WS.BuyPostage(Recredit);
						log.LogDebug($"Response:\n{TalvaTo.XML.GetXmlFromObject(Response)}");
						// Status 0 means the purchase went through; the echoed amount is the one
						// sent, not one confirmed by the reply.
						if (Response.Status == 0)
						{
							Results.Add(new XElement("PURCHASE_AMOUNT", Recredit.RecreditAmount));
							Results.Add(new XElement("POSTAGE_BALANCE", Response.CertifiedIntermediary.PostageBalance));
						}
						else
						{
							Results.Add(new XElement("ERROR", new[]
							{
								new XElement("MESSAGE", Response.ErrorMessage),
								new XElement("CODE", Response.Status),
							}));
						}
					}
					catch (FaultException e)
					{
						Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message} [{e.Code.Name}]")));
					}
					catch (Exception e)
					{
						Results.Add(new XElement("ERROR", new XElement("MESSAGE", $"{e.Message}")));
					}
				}
			}
			catch (Exception e)
			{
				Results.Add(new XElement("ERROR", $"{e.Message}"));
			}
			log.LogDebug($"Result:\n{Results}");
			log.LogInfo($"{CarrierID}.BuyPostage() end.");
			return Results;
		}
	#endregion

	#region Private Variables
		/// <summary>
		/// One dialog instance is shared by every package and every Ship call and is cleared before
		/// each use.
		/// </summary>
		private CalvoVel.FormEndiciaCustoms FormCustoms = new CalvoVel.FormEndiciaCustoms();
		private string ClassName;
		private Logger log;
		/// <summary>
		/// Static, so it tells whether any instance has finished the constructor, not whether this
		/// one has.
		/// </summary>
		public static bool Initialized = false;
		private LGX.LgxCommon.LgxInterface LGX;
		/// <summary>
		/// Static path of the settings file, set by each constructor.
		/// </summary>
		private static string Ini;
		/// <summary>
		/// Static scratch slots shared by all methods and all instances; a method reading a slot
		/// must have written it earlier in the same call.
		/// </summary>
		private static TalvaTo.TempVars Temp = new TalvaTo.TempVars(10);
		/// <summary>
		/// Territory codes from the embedded list, used to turn a consignee country into a US
		/// state.
		/// </summary>
		private List<string> USTerritories = new List<string>();
		private List<string> USMilitary = new List<string>();
		/// <summary>
		/// Military state codes are added here as well, so this list drives whether Ship builds
		/// customs data for US destinations.
		/// </summary>
		private List<string> CustomsStates = new List<string>(); //Uses USTerritories that require customs
	#endregion
	}
}
