/*
 * Builds shipping configuration and request objects. Initialize merges constructor settings with
 * config.ini, moving old key names and engine switches to their new places, into the Config tree,
 * then sets up the logger and an optional proxy. Service, packaging and charge-type lookups split
 * a source-qualified ID such as "CS.ABC" and search the Services, Packaging and ChargeTypes trees
 * with XPath escaped by XPathLiteral and XPathStep. Shipping parties come from a request's COMMON
 * block, from prefixed flat fields when an ORIGIN_ or CONSIGNEE_ postal code is present, or from
 * Config's shipper entries, and InitializeTransactionInfo combines these per request type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using TalvaTo;
using TalvaTo.Printing;

namespace Zenrivik
{
	/// <summary>
	/// An instance keeps the loaded Config and lookup trees in public mutable fields, and nothing
	/// in this class locks them while they are read or changed.
	/// </summary>
	public class ZenrivikInterface
	{
		/// <summary>
		/// Assembly whose manifest resource names are listed at trace level and whose embedded
		/// country list LoadCountries reads.
		/// </summary>
		Assembly ExeAsm = Assembly.GetExecutingAssembly();
		public Logger LOG;
		/// <summary>
		/// Stays null unless GLOBAL holds a non-empty PROXY_SERVER when Initialize runs.
		/// </summary>
		public IWebProxy Proxy = null;
		/// <summary>
		/// Root SYSTEM element. GLOBAL holds the constructor settings first, then the config.ini
		/// values and derived defaults, including ENGINES. Carrier lookups read elements named by
		/// carrier ID directly under this root, in the form {carrier}/SHIPPERS/SHIPPER.
		/// </summary>
		public XElement Config;
		/// <summary>
		/// Null until a LoadCountries overload succeeds. CreateShippingParty and
		/// GetShippingPartyDetails pass it to GetCountryISO for country values longer than two
		/// characters.
		/// </summary>
		public XElement Countries;
		/// <summary>
		/// Initialize sets Services, Packaging and ChargeTypes to empty roots. The lookups search
		/// whatever CARRIER elements these trees hold when they are called.
		/// </summary>
		public XElement Services;
		public XElement Packaging;
		public XElement ChargeTypes;
		/// <summary>
		/// Set from the process command line in Initialize, and stays UNSPECIFIED for any other
		/// executable name.
		/// </summary>
		public RunningEnvironment RunningEnvironment;
		
		/// <summary>
		/// This constructor skips Initialize, so LOG and Config stay null and must be assigned
		/// before any method that logs or reads Config.
		/// </summary>
		public ZenrivikInterface() { }		
		public ZenrivikInterface(params KeyValuePair<string,string>[] Settings) { Initialize(Settings); }
		/// <summary>
		/// A logger passed here is kept. When config.ini gives no LOG_LEVEL, its level is written
		/// into GLOBAL as LOG_LEVEL.
		/// </summary>
		public ZenrivikInterface(Logger log, params KeyValuePair<string, string>[] Settings)
		{
			LOG = log;
			Initialize(Settings);
		}
		private void Initialize(params KeyValuePair<string, string>[] Settings)
		{
			//Determine running environment...
			RunningEnvironment = RunningEnvironment.UNSPECIFIED;
			// Quotes are removed and the text lowercased before the file name is taken, so a
			// quoted "C:\App\ILS_SIS.exe" matches. Trailing arguments become part of the file
			// name, so the command line must end with the executable name to match.
			switch(Path.GetFileName(Environment.CommandLine.Replace("\"", "").ToLower()))
			{
				case "ils_sis.exe": RunningEnvironment = RunningEnvironment.PS_ILS; break;
			}

			//Load application configurations...
			Config = new XElement("SYSTEM");			
			// GLOBAL is filled with the constructor settings before ReadConfig appends ini values.
			// A setting given both ways therefore appears twice, and Element(name) returns the
			// constructor value because it comes first. For example, LOG_DIR passed as X and set
			// to Y in the ini leaves two LOG_DIR elements, and the logger uses X.
			Config.Add(new XElement("GLOBAL"));
			foreach(KeyValuePair<string,string> obj in Settings) Config.Element("GLOBAL").Add(new XElement(obj.Key, obj.Value));			
			// ReadConfig wraps its own failures as "Error loading configs", and this adds a second
			// wrapper, so the root cause sits two InnerException levels down.
			try { ReadConfig(); }
			catch (Exception ex) { throw new Exception("Unable to load configs.", ex); }

			//Set up logging...
			if (LOG == null) LOG = new Logger(Path.Combine(Config.Element("GLOBAL").Element("LOG_DIR").Value, "Zenrivik.log"), (Logger.Level)int.Parse(Config.Element("GLOBAL").Element("LOG_LEVEL").Value), 99000000);
			// The logger above is built only when none was passed. It uses LOG_DIR and the integer
			// LOG_LEVEL, both of which ReadConfig adds when they are missing. A non-numeric
			// LOG_LEVEL makes int.Parse throw outside the config wrapper.
			LOG.LogInfo("CYREFEN.Initialize() start.");
			LOG.LogDebug(Environment.CommandLine);
			// Resource names are listed only at TRACE or above, so higher level values mean more
			// output. The header is written once, before the first name.
			if(LOG.GetLevel() >= Logger.Level.TRACE)
			{
				string[] List = ExeAsm.GetManifestResourceNames();
				for(int i = 0; i < List.Length; i++)
				{
					if (i == 0) LOG.LogTrace("Embedded resources:");
					LOG.LogTrace("\t" + List[i], false);
				}
			}
			LOG.LogTrace(string.Format("Config:\n{0}", Config));

			//Initialize XML variables...
			Services = new XElement("SERVICES");
			Packaging = new XElement("PACKAGE_TYPES");
			ChargeTypes = new XElement("CHARGE_TYPES");

			//Check for proxy settings...
			LOG.LogDebug("Check for proxy settings...");
			// With a server and a positive PROXY_PORT the proxy uses both. A missing, zero or
			// non-numeric port leaves Port at 0, and the proxy is then built from the server
			// string alone.
			string Server = Config.Element("GLOBAL").GetElementValueOrDefault("PROXY_SERVER", null);
			if (!Server.NullOrEmpty())
			{				
				int Port = 0;
				int.TryParse(Config.Element("GLOBAL").GetElementValueOrDefault("PROXY_PORT", null), out Port);
				if(Port > 0)
				{
					Proxy = new WebProxy(Server, Port);
					LOG.LogInfo(string.Format("Proxy set to {0}:{1}", Server, Port));
				}
				else
				{
					Proxy = new WebProxy(Server);
					LOG.LogInfo(string.Format("Proxy set to {0}", Server));
				}
			}

			LOG.LogInfo("CYREFEN.Initialize() end.");
		}
		//--------------------------------------------------------------
		public CYREFENCommon.ShippingService CreateService(string ServiceID)
		{
			LOG.LogInfo(string.Format("{0}.CreateService('{1}') started.", GetType(), ServiceID));
			CYREFENCommon.ShippingService ServiceObj = new CYREFENCommon.ShippingService();

			ServiceObj.ID = ServiceID;
			XElement Carrier;

			#region [RESOLVE CARRIER]
			// ServiceID is split into a source and an ID. An ID starting with BWTI_ or PSALF_
			// keeps its whole text and gets source PS. Otherwise the first '.' becomes '^' when no
			// '^' is present, and the text before the first '^' is the source, so "CS.ABC" gives
			// source CS and ID ABC. Only the second part is kept, so "A^B^C" gives ID B. With no
			// separator the source stays empty.
			string SVC = ServiceID;
			string Source = "";
			if (SVC.StartsWith("BWTI_") || SVC.StartsWith("PSALF_")) Source = "PS";
			else
			{
				if (!SVC.Contains("^") && SVC.Contains("."))
					SVC = SVC.ReplaceFirst(".", "^");
				string[] SplitSVC = SVC.Split('^');
				if (SplitSVC.Length > 1)
				{
					Source = SplitSVC[0];
					SVC = SplitSVC[1];
				}
			}
			string XPath = string.Format("//CARRIER[SERVICE/SOURCES/{0}/ID={1}]", XPathStep(Source), XPathLiteral(SVC));
			LOG.LogDebug(string.Format("Service XPath: {0}", XPath));
			// XPathSelectElement returns the first match in document order, so when two carriers
			// list the same source and ID the earlier one wins.
			Carrier = Services.XPathSelectElement(XPath);
			if(Carrier == null) throw new Exception(string.Format("Unable to determine carrier for \"{0}\".", SVC));
			#endregion
			
			ServiceObj.CarrierID = Carrier.GetElementValueOrDefault("ID", null);
			// The service is found again with the same predicate inside the carrier already
			// matched. Reparsing its text gives a detached copy, so SOURCE_ID and CARRIER are
			// added to the copy and the Services tree is left as it was.
			ServiceObj.Xml = XElement.Parse(Carrier.XPathSelectElement(string.Format("./SERVICE[SOURCES/{0}/ID={1}]", XPathStep(Source), XPathLiteral(SVC))).ToString());
			// SOURCE_ID keeps the caller's full ID, such as "CS.ABC", not the split ID.
			ServiceObj.Xml.Add(new XElement("SOURCE_ID", ServiceID));
			ServiceObj.Xml.Add(new XElement("CARRIER",
				new XElement("ID", Carrier.Element("ID").Value),
				new XElement("NAME", Carrier.Element("NAME").Value)
				));
			// Both reads run against the copy. SERVICE_ID under CARRIER_ELEMENTS is where
			// CreateServiceElement puts the carrier's own code.
			ServiceObj.Description = ServiceObj.Xml.ReadXPath("//DESCRIPTION", "");
			ServiceObj.CarrierServiceID = ServiceObj.Xml.ReadXPath("//CARRIER_ELEMENTS/SERVICE_ID", "");
			LOG.LogInfo(string.Format("{0}.CreateService() done.", GetType()));
			LOG.LogDebug(string.Format("{0}", ServiceObj.Xml));

			return ServiceObj;
		}
		//----------------------------------------------
		public XElement GetService(string ServiceID)
		{
			// Uses the same resolution as CreateService but returns only the copied SERVICE
			// element with SOURCE_ID and CARRIER added. LoadServiceFromRequest stores this element
			// under the "service" key.
			LOG.LogInfo(string.Format("{0}.GetService('{1}') started.", GetType(), ServiceID));

			XElement Carrier;

			#region [RESOLVE CARRIER]
			string SVC = ServiceID;
			string Source = "";
			if (SVC.StartsWith("BWTI_") || SVC.StartsWith("PSALF_")) Source = "PS";
			else
			{
				if (!SVC.Contains("^") && SVC.Contains("."))
					SVC = SVC.ReplaceFirst(".", "^");
				string[] SplitSVC = SVC.Split('^');
				if (SplitSVC.Length > 1)
				{
					Source = SplitSVC[0];
					SVC = SplitSVC[1];
				}
			}
			string XPath = string.Format("//CARRIER[SERVICE/SOURCES/{0}/ID={1}]", XPathStep(Source), XPathLiteral(SVC));
			LOG.LogDebug(string.Format("Service XPath: {0}", XPath));
			Carrier = Services.XPathSelectElement(XPath);
                if (Carrier == null) throw new Exception(string.Format("Unable to determine carrier for \"{0}\".", SVC));
            #endregion
            XElement tempXml;
            // This is a detached copy, as in CreateService, so the additions below never reach
            // Services.
            tempXml = XElement.Parse(Carrier.XPathSelectElement(string.Format("./SERVICE[SOURCES/{0}/ID={1}]", XPathStep(Source), XPathLiteral(SVC))).ToString());
			tempXml.Add(new XElement("SOURCE_ID", ServiceID));
			tempXml.Add(new XElement("CARRIER",
				new XElement("ID", Carrier.Element("ID").Value),
				new XElement("NAME", Carrier.Element("NAME").Value)
				));

			LOG.LogInfo(string.Format("{0}.GetService() done.", GetType()));
			LOG.LogDebug(string.Format("{0}", tempXml));

			return tempXml;
		}
		//----------------------------------------------
		/// <summary>Get specific packaging type information.</summary>
		/// <param name="CarrierID">Identifier for Carrier.</param>
		/// <param name="PackageType">Identifier for package type you are looking for.</param>
		/// <param name="ReturnDefault">If package type not found, return default package type value.</param>
		/// <returns>Packaging type or default packaging type definition.</returns>
		public  XElement GetPackaging(string CarrierID, string PackageType, bool ReturnDefault = true)
		{
			LOG.LogInfo(string.Format("{0}.GetPackaging('{1}', '{2}') started.", GetType(), CarrierID, PackageType));

			XElement Carrier;
			XElement SvcPackaging;

			// Source and ID are split from PackageType by the same rules as CreateService.
			// CarrierID is matched exactly against the carrier's ID element, and an unknown
			// carrier throws.
			string Pkg = PackageType;
			string Source = "";
			if (Pkg.StartsWith("BWTI_") || Pkg.StartsWith("PSALF_")) Source = "PS";
			else
			{
				if (!Pkg.Contains("^") && Pkg.Contains("."))
					Pkg = Pkg.ReplaceFirst(".", "^");
				if (Pkg.Split('^').Length > 1)
				{
					Source = Pkg.Split('^')[0];
					Pkg = Pkg.Split('^')[1];
				}
			}

			Carrier = Packaging.XPathSelectElement(string.Format("//CARRIER[ID={0}]", XPathLiteral(CarrierID)));
			if (Carrier == null) throw new Exception(string.Format("No packaging types defined for {0}", CarrierID));

			// From here on PackageType only feeds the SOURCE_ID value. The lookup below uses Pkg
			// and Source.
			if (PackageType.StartsWith("CS."))
				PackageType = PackageType.Substring(2);

			SvcPackaging = Carrier.XPathSelectElement(string.Format("./PACKAGE_TYPE[SOURCES/{0}/ID={1}]", XPathStep(Source), XPathLiteral(Pkg)));

			// With no exact match and ReturnDefault set, the first PACKAGE_TYPE that holds a
			// DEFAULT child is used. With no such entry, or with ReturnDefault false, the method
			// returns null rather than throwing.
			if (SvcPackaging == null & ReturnDefault)
				SvcPackaging = Carrier.Elements("PACKAGE_TYPE").Where(X => X.Elements("DEFAULT").Count() > 0).FirstOrDefault();

			if (SvcPackaging != null)
			{
				// SvcPackaging is copied from the shared Packaging tree, so the SOURCE_ID and
				// CARRIER added below go into a detached copy.
				SvcPackaging = new XElement(SvcPackaging);
				SvcPackaging.Add(new XElement("SOURCE_ID", PackageType));
				SvcPackaging.Add(new XElement("CARRIER", new XElement("ID", Carrier.Element("ID").Value)));
			}

			LOG.LogInfo(string.Format("{0}.GetPackaging() done.", GetType()));
			if(SvcPackaging != null) LOG.LogDebug(string.Format("{0}", SvcPackaging));

			return SvcPackaging;
		}
		//----------------------------------------------
		/// <summary>Get specific packaging type information.</summary>
		/// <param name="CarrierID">Identifier for Carrier.</param>
		/// <param name="CarrierChargeID">Carrier's charge type identifier.</param>
		/// <returns>ChargeType definition.</returns>
		public XElement GetChargeType(string CarrierID, string CarrierChargeID)
		{
			LOG.LogInfo(string.Format("{0}.GetChargeType('{1}', '{2}') started.", GetType(), CarrierID, CarrierChargeID));

			XElement Carrier;
			XElement ChargeType = null;
			// Any failure is swallowed and yields null. An unknown carrier leaves Carrier null, so
			// the next line throws. A CHARGE_TYPE without CARRIER_ID that comes before the match
			// also throws while the list is scanned.
			try
			{
				Carrier = ChargeTypes.XPathSelectElement(string.Format("//CARRIER[ID={0}]", XPathLiteral(CarrierID)));
				// CARRIER_ID is compared ignoring case under the current culture. The first match
				// is returned as the node inside ChargeTypes, not as a copy.
				ChargeType = Carrier.Elements("CHARGE_TYPE").Where(X => X.Element("CARRIER_ID").Value.Equals(CarrierChargeID, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
			}
			catch { }

			LOG.LogInfo(string.Format("{0}.GetChargeType() done.", GetType()));
			if (ChargeType != null) LOG.LogDebug(string.Format("{0}", ChargeType));

			return ChargeType;

		}
        //----------------------------------------------
        public XElement GetShipper(string CarrierID, string ShipperID)
		{
			LOG.LogInfo(string.Format("{0}.GetShipper('{1}', '{2}') start...", GetType(), CarrierID, ShipperID));
			XElement Shipper = new XElement("SHIPPER");
			try
			{
				// The matched SHIPPER is added whole, so the result is a SHIPPER wrapping a
				// SHIPPER. XElement.Add ignores null, so an unconfigured shipper leaves the
				// wrapper empty instead of reaching the catch. A node that already has a parent is
				// cloned by Add, so Config is not changed.
				Shipper.Add(Config.XPathSelectElement(string.Format("./{0}/SHIPPERS/SHIPPER[ID={1}]", XPathStep(CarrierID), XPathLiteral(ShipperID))));
				LOG.LogDebug(string.Format("Shipper[{0}]: {1}", ShipperID, Shipper));
			}
			catch { return null; } //Return NULL if shipper not found.
			
			// Elements of the carrier's SHIPPERS/SHARED block follow as siblings of the nested
			// SHIPPER. This needs a carrier element named exactly CarrierID, and a missing level
			// is ignored.
			try { Shipper.Add(Config.Element(CarrierID).Element("SHIPPERS").Element("SHARED").Elements()); }
			catch { }
			
			LOG.LogInfo(string.Format("{0}.GetShipper('{1}', '{2}') done...", GetType(), CarrierID, ShipperID));
			return Shipper;
		}
		//----------------------------------------------
		public XElement LoadShipperFromRequest(XElement Request, ref Dictionary<string, XElement> ShipmentSettings)
		{
			LOG.LogInfo(string.Format("{0}.LoadShipperFromRequest() started.", GetType()));

			string xShipper = "";
			string xCarrier = "";

			xShipper = Request.ReadXPath("//SHIPPER", "");
			LOG.LogDebug("Shipper: " + xShipper);
			if (xShipper.Length == 0)
				throw new Exception("Required field missing: SHIPPER");
			// The service entry is loaded first when it is absent, because the shipper is looked
			// up under the service's carrier. An entry already present is used as it is.
			if (!ShipmentSettings.ContainsKey("service"))
				LoadServiceFromRequest(Request, ref ShipmentSettings);
			// CARRIER/ID comes from the block that GetService appends, so a "service" entry placed
			// in the dictionary by other code must carry it too.
			xCarrier = ShipmentSettings["service"].Element("CARRIER").Element("ID").Value;
			if (xCarrier.Length == 0)
				throw new Exception("Unable to determine carrier from shipment.");

			// The stored element is the node inside Config itself, not a copy, so changes made to
			// ShipmentSettings["shipper"] change Config.
			XElement tempXml = Config.XPathSelectElement(string.Format("./{0}/SHIPPERS/SHIPPER[ID={1}]", XPathStep(xCarrier), XPathLiteral(xShipper)));
			if (tempXml == null) throw new Exception(string.Format("Shipper \"{0}\" not configured for \"{1}\"", xShipper, xCarrier));
			// Existing keys are overwritten, so repeated calls keep one shipper and one service in
			// the dictionary.
			if (ShipmentSettings.ContainsKey("shipper"))
				ShipmentSettings["shipper"] = tempXml;
			else
				ShipmentSettings.Add("shipper", tempXml);
			LOG.LogInfo(string.Format("{0}.LoadShipperFromRequest() done.", GetType()));
			LOG.LogDebug(string.Format("{0}", tempXml));

			return tempXml;
		}
		//----------------------------------------------
		public XElement LoadServiceFromRequest(XElement Request, ref Dictionary<string, XElement> ShipmentSettings)
		{
			LOG.LogInfo(string.Format("{0}.LoadServiceFromRequest() started.", GetType()));

			// A request with no SERVICE element makes Value throw NullReferenceException. An
			// unknown service throws from GetService before the dictionary is touched.
			string x = Request.XPathSelectElement("//SERVICE").Value;
			LOG.LogDebug(string.Format("Service: {0}", x));

			XElement tempXml = GetService(x);
			if (ShipmentSettings.ContainsKey("service"))
				ShipmentSettings["service"] = tempXml;
			else
				ShipmentSettings.Add("service", tempXml);

			LOG.LogInfo(string.Format("{0}.LoadServiceFromRequest() done.", GetType()));
			LOG.LogDebug(string.Format("{0}", tempXml));			

			return tempXml;
		}
		//----------------------------------------------
		public string GetShipperSetting(string sCarrier, string sShipper, string sKey, string sDefault = "")
		{
			LOG.LogInfo("CYREFEN.GetShipperSetting('" + sShipper + "', '" + sKey + "', '" + sDefault + "') start.");
			string sVal = "";
			// The shipper's own element is tried first, then the carrier's SHARED block, then
			// sDefault. The null default lets a missing shipper value fall through to SHARED. sKey
			// is placed in the path unescaped, so it must be a valid XPath step such as ACCOUNT.
			sVal = Config.ReadXPath(string.Format("./{0}/SHIPPERS/SHIPPER[ID={1}]/{2}", XPathStep(sCarrier), XPathLiteral(sShipper), sKey), null);
			if (sVal == null) sVal = Config.ReadXPath(string.Format("./{0}/SHIPPERS/SHARED/{1}", XPathStep(sCarrier), sKey), sDefault);
			LOG.LogInfo("CYREFEN.GetShipperSetting() end ('" + sVal + "')");
			return sVal;
		}
		//----------------------------------------------
		public XElement CreateServiceElement(string Source, string CarrierServiceID, string Description = null)
		{
			// The five convenience overloads wrap single values into lists, and all of them end in
			// the overload that takes two lists.
			List<string> Sources = new List<string>() { Source };
			List<XElement> CarrierElements = new List<XElement>() { new XElement("SERVICE_ID", CarrierServiceID) };
			return CreateServiceElement(Sources, CarrierElements, Description);
		}

		public XElement CreateServiceElement(List<string> Sources, string CarrierServiceID, string Description = null)
		{
			List<XElement> CarrierElements = new List<XElement>() { new XElement("SERVICE_ID", CarrierServiceID) };
			return CreateServiceElement(Sources, CarrierElements, Description);
		}
		public XElement CreateServiceElement(string Source, XElement CarrierElement, string Description = null)
		{
			List<string> Sources = new List<string>() { Source };
			List<XElement> CarrierElements = new List<XElement>() { CarrierElement };
			return CreateServiceElement(Sources, CarrierElements, Description);
		}

		public XElement CreateServiceElement(List<string> Sources, XElement CarrierElement, string Description = null)
		{
			List<XElement> CarrierElements = new List<XElement>() { CarrierElement };
			return CreateServiceElement(Sources, CarrierElements, Description);
		}
		public XElement CreateServiceElement(string Source, List<XElement> CarrierElements, string Description = null)
		{
			List<string> Sources = new List<string>() { Source };
			return CreateServiceElement(Sources, CarrierElements, Description);
		}
		public XElement CreateServiceElement(List<string> Sources, List<XElement> CarrierElements, string Description = null)
		{
			// Builds the SERVICE shape that CreateService and GetService search: DESCRIPTION only
			// when one is given, SOURCES with one child per source name holding one ID per entry,
			// and CARRIER_ELEMENTS.
			XElement Service = new XElement("SERVICE");
			if (Description != null) Service.Add(new XElement("DESCRIPTION", Description));
			Service.Add(new XElement("SOURCES"));
			Service.Add(new XElement("CARRIER_ELEMENTS"));
			foreach(string s in Sources)
			{
				// Each source must be in the form "SOURCE^ID", and repeated sources share one
				// element. So ["CS^A", "CS^B", "PS^C"] gives CS with IDs A and B, and PS with ID
				// C. An entry without '^' has no part[1] and throws IndexOutOfRangeException.
				string[] part = s.Split('^');
				if (!Service.Element("SOURCES").Elements(part[0]).Any()) Service.Element("SOURCES").Add(new XElement(part[0]));
				Service.Element("SOURCES").Element(part[0]).Add(new XElement("ID", part[1]));
			}
			// Carrier elements that already belong to another tree are cloned by Add, so the
			// caller's trees are unchanged.
			foreach (XElement obj in CarrierElements) Service.Element("CARRIER_ELEMENTS").Add(obj);
			return Service;
		}
		//----------------------------------------------
		/// <summary>Return a ShipTransactionInfo object using information from XML Request.</summary>
		/// <param name="IncludeParameters">Lookup Parameters to a collection of shipment objects.</param>
		/// <returns>ShipTransactionInfo object.</returns>
		public CYREFENCommon.ShipTransactionInfo InitializeTransactionInfo(XElement Request, params object[] IncludeParameters)
		{
			// Below DEBUG only a marker is logged. At DEBUG or above the whole request is written
			// to the log.
			if(LOG.GetLevel() < Logger.Level.DEBUG) LOG.LogInfo(string.Format("{0}.InitializeTransactionInfo({1}, {2}) start...", GetType(), "<REQUEST>", "<PARAMS>"));
			else LOG.LogDebug(string.Format("{0}.InitializeTransactionInfo({1}, {2}) start:\n{3}", GetType(), "<REQUEST>", "<PARAMS>", Request));

			CYREFENCommon.ShipTransactionInfo Info = new CYREFENCommon.ShipTransactionInfo();

			//Set default params if none are specified...
			if (IncludeParameters.Length == 0)
			{
				// When the caller passes no parameters, the root element name picks the default
				// set. Any other root leaves the list empty, so nothing is loaded and an empty
				// Info is returned. Every default set includes Production, which enables the
				// test-flag check at the end.
				switch (Request.Name.LocalName)
				{
					case "RATEREQUEST": IncludeParameters = new object[] { CYREFENCommon.ServerEnvironment.Production, CYREFENCommon.ShippingEntityType.Service, CYREFENCommon.ShippingEntityType.Shipper, CYREFENCommon.ShippingEntityType.Origin, CYREFENCommon.ShippingEntityType.Consignee }; break;
					case "SHIPREQUEST": IncludeParameters = new object[] { CYREFENCommon.ServerEnvironment.Production, CYREFENCommon.ShippingEntityType.Service, CYREFENCommon.ShippingEntityType.Shipper, CYREFENCommon.ShippingEntityType.Origin, CYREFENCommon.ShippingEntityType.Consignee, CYREFENCommon.ShippingEntityType.ThirdParty }; break;
					case "VOIDREQUEST": IncludeParameters = new object[] { CYREFENCommon.ServerEnvironment.Production, CYREFENCommon.ShippingEntityType.Service, CYREFENCommon.ShippingEntityType.Shipper }; break;
					case "CLOSEREQUEST": IncludeParameters = new object[] { CYREFENCommon.ServerEnvironment.Production, CYREFENCommon.ShippingEntityType.Shipper }; break;
				}
			}

			//Load service definition...
			if (IncludeParameters.Contains(CYREFENCommon.ShippingEntityType.Service))
			{
				// The request's SERVICE text, or an empty ID when it is missing, goes to
				// CreateService, which throws when no carrier matches.
				Info.Service = CreateService(Request.ReadXPath("//SERVICE", ""));
				if (Info.Service == null) throw new Exception("Unable to determine service.");
			}
			//Load shipper info...
			if (IncludeParameters.Contains(CYREFENCommon.ShippingEntityType.Shipper))
			{
				// The loaded service is passed on, so the shipper and origin can fall back to the
				// carrier's configured shipper without resolving the service again.
				Info.Shipper = CreateShippingParty(CYREFENCommon.ShippingEntityType.Shipper, Request, Info.Service);
				if (Info.Shipper == null) throw new Exception("Unable to determine shipper.");
			}
			//Load origin info...
			if(IncludeParameters.Contains(CYREFENCommon.ShippingEntityType.Origin))
			{
				Info.Origin = CreateShippingParty(CYREFENCommon.ShippingEntityType.Origin, Request, Info.Service);
				if (Info.Origin == null) throw new Exception("Unable to determine origin.");
			}
			//Load destination info...
			if(IncludeParameters.Contains(CYREFENCommon.ShippingEntityType.Consignee))
			{
				// No service is passed here, because the consignee is read only from the request.
				Info.Consignee = CreateShippingParty(CYREFENCommon.ShippingEntityType.Consignee, Request);
				if (Info.Consignee == null) throw new Exception("Unable to determine consignee.");
			}
			//Load third party info...
			if (IncludeParameters.Contains(CYREFENCommon.ShippingEntityType.ThirdParty))
			{
				// TERMS defaults to "1". When it is 3, THIRDPARTY or TPB in any letter case, a
				// BILLTO party is required and CreateShippingParty throws without one. Otherwise a
				// missing BILLTO leaves ThirdParty null.
				bool allowNull = !"3;THIRDPARTY;TPB".Split(';').Contains(Request.ReadXPath("//COMMON/TERMS", "1"), StringComparer.OrdinalIgnoreCase);
				Info.ThirdParty = CreateShippingParty(CYREFENCommon.ShippingEntityType.ThirdParty, Request, allowNull);
			}

			//Load server environment...
			if (IncludeParameters.Contains(CYREFENCommon.ServerEnvironment.Production))
			{
				Info.ServerEnvironment = CYREFENCommon.ServerEnvironment.Production;
				// The environment switches to Test when the shipper's TEST value, default "N", is
				// one of YesValues. This reads Info.Shipper, so Production in the list needs
				// Shipper loaded as well.
				if (CYREFENCommon.YesValues.Contains(Info.Shipper.GetElement("TEST", "N"), StringComparer.OrdinalIgnoreCase)) Info.ServerEnvironment = CYREFENCommon.ServerEnvironment.Test;
			}

			LOG.LogInfo(string.Format("{0}.InitializeTransactionInfo({1}, {2}) done.", GetType(), "<REQUEST>", "<PARAMS>"));
			return Info;

		}
		//--------------------------------------------------------------
		public CYREFENCommon.ShippingParty CreateShipper(string ServiceID, string ShipperID)
		{
			// The built request has only SHIPPER and SERVICE and no COMMON block, so
			// CreateShippingParty goes straight to the carrier's configured shipper. Null is
			// returned when that yields nothing.
			XElement mockRequest = new XElement("REQUEST",
				new XElement("SHIPPER", ShipperID),
				new XElement("SERVICE", ServiceID)
				);

			return CreateShippingParty(CYREFENCommon.ShippingEntityType.Shipper, mockRequest, true);
		}
		//----------------------------------------------
		public CYREFENCommon.ShippingParty CreateShippingParty(CYREFENCommon.ShippingEntityType PartyType, XElement XRequest, bool AllowNullResponse = false)
		{
			// No service is passed, so the shipper fallback resolves one from the request's
			// SERVICE when it needs it.
			return CreateShippingParty(PartyType, XRequest, null, AllowNullResponse);
		}
		//----------------------------------------------
		public CYREFENCommon.ShippingParty CreateShippingParty(CYREFENCommon.ShippingEntityType PartyType, XElement XRequest, CYREFENCommon.ShippingService Service, bool AllowNullResponse = false)
		{
			//*********************************************************************
			//*
			//* @BUG 3245
			//* Support Proship calculated addresses @BUG 3245
			//*
			//* Ignore shipment common address for origin/consignee if postalCode is present...
			//* Origin/consignee data will be an attribute of the request and not require loading from the shipment XML
			//*
			//********************************************************************
			if (LOG.GetLevel() < Logger.Level.DEBUG) LOG.LogInfo(string.Format("{0}.CreateShippingParty({1}, {2}, {3}, {4}) start...", GetType(), PartyType, "<REQUEST>", "<SERVICE>", AllowNullResponse));
			else LOG.LogDebug(string.Format("{0}.CreateShippingParty({1}, {2}, {3}, {4}) start:\n{5}\n{6}", GetType(), PartyType, "<REQUEST>", "<SERVICE>", AllowNullResponse, XRequest, Service==null ? "<NULL>" : Service.Xml.ToString()));

			// Origin and consignee switch to flat prefixed fields when COMMON holds
			// ORIGIN_POSTALCODE or CONSIGNEE_POSTALCODE. The element only has to exist and may be
			// empty. Shipper and third party always use the block path.
			bool IGNORE_COMMON = false;
			if ((PartyType == CYREFENCommon.ShippingEntityType.Consignee && XRequest.XPathSelectElement("//COMMON/CONSIGNEE_POSTALCODE") != null)
				|| (PartyType == CYREFENCommon.ShippingEntityType.Origin && XRequest.XPathSelectElement("//COMMON/ORIGIN_POSTALCODE") != null))
				IGNORE_COMMON = true;
			
			CYREFENCommon.ShippingParty Party = new CYREFENCommon.ShippingParty();
			// Party.Xml is named after the type in capitals: SHIPPER, ORIGIN, CONSIGNEE or
			// THIRDPARTY. The flat-field branch reuses that name plus '_' as its prefix.
			Party.Xml = new XElement(Enum.GetName(typeof(CYREFENCommon.ShippingEntityType), PartyType).ToUpper());

			//*********************************************************************
			//*
			//* IF NOT IGNORE_COMMON
			//*
			//********************************************************************
			if (!IGNORE_COMMON)
			{
				XElement tempXml = null;
                #region [LOAD SHIPPING PARTY ELEMENT]
                //Load XML elements...				
                if (PartyType == CYREFENCommon.ShippingEntityType.Consignee) tempXml = XRequest.XPathSelectElement("//COMMON/SHIPTO");
				else if (PartyType == CYREFENCommon.ShippingEntityType.ThirdParty) tempXml = XRequest.XPathSelectElement("//COMMON/BILLTO");
				else if (PartyType == CYREFENCommon.ShippingEntityType.Origin || PartyType == CYREFENCommon.ShippingEntityType.Shipper)
				{
					// Origin and shipper first read SHIPFROM or COMMON/SHIPPER from the request.
					// Only when that block is absent are they built from Config.
					if (PartyType == CYREFENCommon.ShippingEntityType.Origin) tempXml = XRequest.XPathSelectElement("//COMMON/SHIPFROM");
					if (PartyType == CYREFENCommon.ShippingEntityType.Shipper) tempXml = XRequest.XPathSelectElement("//COMMON/SHIPPER");
					if (tempXml == null)
					{
						//Load shipper XML from carrier data...
						try
						{
							// The fallback merges the carrier's SHIPPERS/SHIPPER entry for this ID
							// with its SHIPPERS/COMMON block, the shape LoadShippers builds from
							// [SHIPPER:id] and [SHARED] sections. A missing entry makes Elements()
							// on null throw, which the inner catches log and skip. If neither adds
							// anything, the result is null.
							string ShipperID = XRequest.ReadXPath("//SHIPPER", "");
							tempXml = new XElement("SHIPPER");
							// CreateService throws for an unknown service. That lands in the outer
							// catch and gives a null party rather than this message.
							if (Service == null) Service = CreateService(XRequest.ReadXPath("//SERVICE", ""));
							if (Service == null) throw new Exception(string.Format("Unable to determine carrier for {0}", XRequest.ReadXPath("//SERVICE", "")));							

							//Add configured shipper information...
							try	{ tempXml.Add(Config.XPathSelectElement(string.Format("//{0}/SHIPPERS/SHIPPER[ID={1}]", XPathStep(Service.CarrierID), XPathLiteral(ShipperID))).Elements()); }
							catch { LOG.LogDebug(string.Format("No elements for {0}-{1}.", Service.CarrierID, ShipperID)); }
							//Add shared shipper information...
							try { tempXml.Add(Config.XPathSelectElement(string.Format("//{0}/SHIPPERS/COMMON", XPathStep(Service.CarrierID))).Elements()); }
							catch { LOG.LogDebug(string.Format("No shared elements for {0}.", Service.CarrierID)); }
							//Check for success...
							if (!tempXml.HasElements) tempXml = null;

							LOG.LogDebug(string.Format("Shipper[{0}-{1}]: {2}", Service.CarrierID, ShipperID, tempXml));
						}
						catch (Exception ex)
						{							
							// Any failure in the fallback is logged and treated as not found.
							// AllowNullResponse then decides whether the caller gets null or an
							// exception.
							tempXml = null;
							LOG.LogError(ex.Message);
							LOG.LogDebug(string.Format("{0}", ex));
						}
					}
				}
				#endregion
                //Load XML into entity...
                if (tempXml == null) Party = null;
				else
				{
					LOG.LogDebug(string.Format("Load entity from {0}...", tempXml.Name.LocalName));
					// The source's children already have a parent, so they are cloned. Later
					// SetOrAddElementValue calls therefore change only Party.Xml.
					Party.Xml.Add((tempXml.Elements()));

					Party.ID = Party.Xml.GetElementValueOrDefault("ID", null);
					
					Party.Account = Party.Xml.GetElementValueOrDefault("ACCOUNT", null);

					Party.Company = Party.Xml.GetElementValueOrDefault("COMPANY", "");
					Party.Contact = Party.Xml.GetElementValueOrDefault("CONTACT", "");

					List<string> Address = new List<string>();
					// Each address line is kept only when it is non-empty, up to four lines. So an
					// empty ADDRESS1 with ADDRESS2 "Suite 5" gives a one-entry array.
					if (tempXml.GetElementValueOrDefault("ADDRESS1", "").Length > 0) Address.Add(Party.Xml.GetElementValueOrDefault("ADDRESS1", ""));
					if (tempXml.GetElementValueOrDefault("ADDRESS2", "").Length > 0) Address.Add(Party.Xml.GetElementValueOrDefault("ADDRESS2", ""));
					if (tempXml.GetElementValueOrDefault("ADDRESS3", "").Length > 0) Address.Add(Party.Xml.GetElementValueOrDefault("ADDRESS3", ""));
					if (tempXml.GetElementValueOrDefault("ADDRESS4", "").Length > 0) Address.Add(Party.Xml.GetElementValueOrDefault("ADDRESS4", ""));
					Party.Address = Address.ToArray();

					Party.City = Party.Xml.GetElementValueOrDefault("CITY", "");
					Party.State = Party.Xml.GetElementValueOrDefault("STATE", "");
					// ZIP is used first, and the source's POSTALCODE is read only as its fallback.
					Party.Zip = Party.Xml.GetElementValueOrDefault("ZIP", tempXml.GetElementValueOrDefault("POSTALCODE", ""));
					Party.Country = Party.Xml.GetElementValueOrDefault("COUNTRY", "");
					// A country longer than two characters is taken as a name and mapped through
					// Countries. The result is written back so Xml and the property agree.
					if(Party.Country.Length > 2)
					{
						Party.Country = CYREFENCommon.GetCountryISO(Countries, Party.Country);
						Party.Xml.SetOrAddElementValue("COUNTRY", Party.Country);
					}

					// CITY_STATE is read only when CITY and STATE are both empty. For US or CA
					// with no state and a city longer than three characters, the combined text is
					// split by Misc.SplitCityState. Index 1 becomes the state and index 0 the
					// city, with "" as the TryGet default.
					if (Party.City.Length == 0 && Party.State.Length == 0) Party.City = Party.Xml.GetElementValueOrDefault("CITY_STATE", "");
					if (new string[] { "US", "CA" }.Contains(Party.Country) && Party.State.Length == 0 && Party.City.Length > 3)
					{
						Party.State = Misc.SplitCityState(Party.City).TryGet(1, "");
						Party.City = Misc.SplitCityState(Party.City).TryGet(0, "");
					}
					// CITY and STATE are written back after the split, so Xml carries the
					// separated values.
					Party.Xml.SetOrAddElementValue("CITY", Party.City);
					Party.Xml.SetOrAddElementValue("STATE", Party.State);

					Party.Phone = Party.Xml.GetElementValueOrDefault("PHONE", "");

					// Residential is true only when the value matches YesValues ignoring case. A
					// missing element counts as NO.
					Party.Residential = CYREFENCommon.YesValues.Contains(Party.Xml.GetElementValueOrDefault("RESIDENTIAL", "NO"), StringComparer.CurrentCultureIgnoreCase);
				}
			}
			//*********************************************************************
			//*
			//* ELSE (IGNORE_COMMON)
			//*
			//********************************************************************
			else
			{
				LOG.LogDebug(string.Format("Load entity [Proship mode]...", new object[]{}));
				// Only a consignee or origin can reach this branch, so the prefix is always
				// CONSIGNEE_ or ORIGIN_ and fields such as COMMON/CONSIGNEE_CITY are read.
				string prefix = "";
				if(PartyType == CYREFENCommon.ShippingEntityType.Consignee || PartyType == CYREFENCommon.ShippingEntityType.Origin)
					prefix = Party.Xml.Name.LocalName + "_";

				if (prefix.Length > 0)
				{
					LOG.LogDebug(string.Format("Load entity from {0}...", prefix));
					string element = "COMPANY";
					Party.Company = XRequest.ReadXPath(string.Format("//COMMON/{0}{1}", prefix, element), "");
					Party.Xml.Add(new XElement(element, Party.Company));

					element = "CONTACT";
					Party.Contact = XRequest.ReadXPath(string.Format("//COMMON/{0}{1}", prefix, element), "");
					Party.Xml.Add(new XElement(element, Party.Contact));

					List<string> Address = new List<string>();
					// Up to three address lines are read, each added only when non-empty. They are
					// stored as repeated ADDRESS elements rather than as ADDRESS1 to ADDRESS3.
					element = XRequest.ReadXPath(string.Format("//COMMON/{0}ADDRESS1", prefix, element), "");
					if(element.Length > 0) Address.Add(element);
					element = XRequest.ReadXPath(string.Format("//COMMON/{0}ADDRESS2", prefix, element), "");
					if(element.Length > 0) Address.Add(element);
					element = XRequest.ReadXPath(string.Format("//COMMON/{0}ADDRESS3", prefix, element), "");
					if (element.Length > 0) Address.Add(element);
					Party.Address = Address.ToArray();
					foreach (string add in Party.Address) Party.Xml.Add(new XElement("ADDRESS", add));

					element = "CITY";
					Party.City = XRequest.ReadXPath(string.Format("//COMMON/{0}{1}", prefix, element), "");
					Party.Xml.Add(new XElement(element, Party.City));

					element = "STATE";
					Party.State = XRequest.ReadXPath(string.Format("//COMMON/{0}{1}", prefix, element), "");
					Party.Xml.Add(new XElement(element, Party.State));

					element = "POSTALCODE";
					Party.Zip = XRequest.ReadXPath(string.Format("//COMMON/{0}{1}", prefix, element), "");
					// The POSTALCODE field is stored as ZIP, so both branches expose the same
					// element name.
					Party.Xml.Add(new XElement("ZIP", Party.Zip));

					element = "COUNTRY";
					Party.Country = XRequest.ReadXPath(string.Format("//COMMON/{0}{1}", prefix, element), "");
					Party.Xml.Add(new XElement(element, Party.Country));

					element = "PHONE";
					Party.Phone = XRequest.ReadXPath(string.Format("//COMMON/{0}{1}", prefix, element), "");
					Party.Xml.Add(new XElement(element, Party.Phone));

					element = "RESIDENTIAL";
					Party.Residential = CYREFENCommon.YesValues.Contains(XRequest.ReadXPath(string.Format("//COMMON/{0}{1}", prefix, element), "NO"), StringComparer.CurrentCultureIgnoreCase);
					// RESIDENTIAL is added only when it is true, with the value Y. Country names
					// are not mapped to ISO codes in this branch.
					if(Party.Residential) Party.Xml.Add(new XElement(element, "Y"));					
				}
			}

			if (LOG.GetLevel() < Logger.Level.DEBUG) LOG.LogInfo(string.Format("{0}.CreateShippingParty({1}, {2}, {3}, {4}) done.", GetType(), PartyType, "<REQUEST>", "<SERVICE>", AllowNullResponse));
			else LOG.LogDebug(string.Format("{0}.CreateShippingParty({1}, {2}, {3}, {4}) done:\n{5}", GetType(), PartyType, "<REQUEST>", "<SERVICE>", AllowNullResponse, (Party != null ? Party.Xml.ToString() : "{null}")));
			// Only the block branch can produce null. The flat-field branch always returns a
			// party, even when every field is empty.
			if(Party == null && !AllowNullResponse) throw new Exception(string.Format("Unable to load {0}", PartyType));
			return Party;

		}
		//--------------------------------------------------------------
		//--------------------------------------------------------------
		//--------------------------------------------------------------
		//--------------------------------------------------------------
		//--------------------------------------------------------------
		public enum ShippingParty { Shipper, Origin, Consignee, ThirdParty }
		//--------------------------------------------------------------

		//--------------------------------------------------------------
		/// <summary>Returns an element containing Shipper, Consignee or Origin information.</summary>
		/// <param name="PartyType">Shipper, Origin, or Consignee</param>
		public XElement GetShippingPartyDetails(
			ShippingParty PartyType,
			XElement Shipment,
			XElement Shipper
			)
		{
			// Works like CreateShippingParty but returns only an element, and takes the shipper
			// element from the caller instead of reading Config. The output order is COMPANY,
			// CONTACT, PHONE, the ADDRESS lines, CITY, STATE, ZIP, COUNTRY and an optional
			// RESIDENTIAL.
			LOG.LogInfo(string.Format("CYREFEN.GetShippingPartyDetails({0}, <Shipment>, <Shippers>) start.", PartyType));
			LOG.LogDebug(string.Format("Shipment:\n{0}", Shipment), false);
			LOG.LogDebug(string.Format("Shipper:\n{0}", Shipper), false);

			//*********************************************************************
			//*
			//* @BUG 3245
			//* Support Proship calculated addresses @BUG 3245
			//*
			//* Ignore shipment common address for origin/consignee if postalCode is present...
			//* Origin/consignee data will be an attribute of the request and not require loading from the shipment XML
			//*
			//********************************************************************
			string PartyString = Enum.GetName(typeof(ShippingParty), PartyType);
			bool IGNORE_COMMON = false;
			// These postal-code checks look only at COMMON directly under Shipment, while the
			// consignee block below searches all descendants.
			if((PartyType == ShippingParty.Consignee && Shipment.XPathSelectElement("./COMMON/CONSIGNEE_POSTALCODE") != null)
				|| (PartyType == ShippingParty.Origin && Shipment.XPathSelectElement("./COMMON/ORIGIN_POSTALCODE") != null))
				IGNORE_COMMON = true;

			XElement Party = new XElement(Enum.GetName(typeof(ShippingParty), PartyType).ToUpper());
			XElement PartySource = null;
			// xeTemplate maps each output element to the source element it is read from, so one
			// reading pass serves both layouts. ZIP maps to the prefixed POSTALCODE field in the
			// flat layout and to ZIP otherwise.
			Dictionary<string, string> xeTemplate = new Dictionary<string, string>();
			// Slot 0 holds the prefix or a log message. Slots 1 to 3 are reused for the address
			// lines and then for city, state and country, and slot 5 holds the ZIP.
			string[] srcValue = new string[10];		//Reusable source value placeholder.
			
			//*********************************************************************
			//*
			//* IF Proship @BUG 3245
			//*
			//********************************************************************
			if(IGNORE_COMMON)
			{
				LOG.LogDebug(string.Format("Get elements from Proship XML.", new object[]{}));
				srcValue[0] = "";
				if(PartyType == ShippingParty.Consignee) srcValue[0] = "CONSIGNEE_";
				else if(PartyType == ShippingParty.Origin) srcValue[0] = "ORIGIN_";

				if(srcValue[0].Length > 0)
				{
					// Flat fields are read from the COMMON element directly under Shipment.
					PartySource = Shipment.Element("COMMON");
					
					xeTemplate.Add("COMPANY", srcValue[0]+"COMPANY");
					xeTemplate.Add("CONTACT", srcValue[0]+"CONTACT");
					xeTemplate.Add("PHONE",   srcValue[0]+"PHONE");	
					xeTemplate.Add("ADDRESS1", srcValue[0]+"ADDRESS1");
					xeTemplate.Add("ADDRESS2", srcValue[0]+"ADDRESS2");
					xeTemplate.Add("ADDRESS3", srcValue[0]+"ADDRESS3");
					xeTemplate.Add("CITY", srcValue[0]+"CITY");
					xeTemplate.Add("STATE", srcValue[0]+"STATE");
					xeTemplate.Add("COUNTRY", srcValue[0]+"COUNTRY");
					xeTemplate.Add("ZIP", srcValue[0]+"POSTALCODE");
					xeTemplate.Add("RESIDENTIAL", srcValue[0]+"RESIDENTIAL");
				}
			}

			//*********************************************************************
			//*
			//* Else STANDARD
			//*
			//********************************************************************
			else
			{
				LOG.LogDebug(string.Format("Get elements from generic XML.", new object[]{}));
				if (PartyType == ShippingParty.Consignee)
				{
					// First() throws InvalidOperationException when no COMMON exists anywhere.
					// This is outside the try, so the exception reaches the caller. A COMMON
					// without SHIPTO leaves PartySource null and ends in the throw below.
					PartySource = Shipment.Descendants("COMMON").First().Element("SHIPTO");
				}
				else if (PartyType == ShippingParty.Origin)
				{
					try
					{
						// A missing COMMON or SHIPFROM makes PartySource.Name throw inside the
						// try, which switches the origin to the caller's Shipper element.
						PartySource = Shipment.Element("COMMON").Element("SHIPFROM");
						LOG.LogDebug(string.Format("SHIPFROM loaded from Shipment XML {0}.", PartySource.Name));
					}
					catch
					{
						// The SHIPPER value read here is used only for the log message.
						srcValue[0] = Shipment.XPathSelectElement("//SHIPPER").Value;
						LOG.LogDebug(string.Format("Load SHIPFROM from SHIPPER {0}.", srcValue[0]));
						PartySource = Shipper;
					}
				}
				else if (PartyType == ShippingParty.Shipper) PartySource = Shipper;

				//List of properties assigned...
				xeTemplate.Add("COMPANY", "COMPANY");
				xeTemplate.Add("CONTACT", "CONTACT");
				xeTemplate.Add("PHONE", "PHONE");
				xeTemplate.Add("ADDRESS1", "ADDRESS1");
				xeTemplate.Add("ADDRESS2", "ADDRESS2");
				xeTemplate.Add("ADDRESS3", "ADDRESS3");
				xeTemplate.Add("CITY", "CITY");
				xeTemplate.Add("STATE", "STATE");
				xeTemplate.Add("COUNTRY", "COUNTRY");
				xeTemplate.Add("ZIP", "ZIP");
				xeTemplate.Add("RESIDENTIAL", "RESIDENTIAL");
			}
			


			
			//Check for temp type (error/exit)
			if(PartySource == null)
			{
				// Reached for ThirdParty, which has no source in either layout, and for a
				// consignee or shipper whose source is missing.
				srcValue[0] = string.Format("Unhandled Party type {0}", PartyString);
				LOG.LogError(srcValue[0]);
				throw new Exception(srcValue[0]);
			}
			try
			{
				LOG.LogDebug(string.Format("Party source name: {0}", PartySource.Name));
				LOG.LogDebug(string.Format("Party source zip field: {0}", xeTemplate["ZIP"]));
				
				// From here on, errors are logged and the partly built Party is still returned.
				Party.Add(new XElement("COMPANY", PartySource.TryGetElementValue(xeTemplate["COMPANY"])));
				Party.Add(new XElement("CONTACT", PartySource.TryGetElementValue(xeTemplate["CONTACT"])));
				Party.Add(new XElement("PHONE", PartySource.TryGetElementValue(xeTemplate["PHONE"])));
				
				srcValue[1] = PartySource.TryGetElementValue(xeTemplate["ADDRESS1"]);
				srcValue[2] = PartySource.TryGetElementValue(xeTemplate["ADDRESS2"]);
				srcValue[3] = PartySource.TryGetElementValue(xeTemplate["ADDRESS3"]);
				// ADDRESS1 is written when it has text or when the other two lines are both empty,
				// so this step produces at least one ADDRESS element. All three lines empty gives
				// one empty ADDRESS, while only ADDRESS2 set gives just that line.
				if (srcValue[1].Length > 0 || (srcValue[2].Length == 0 && srcValue[3].Length == 0)) Party.Add(new XElement("ADDRESS", srcValue[1]));
				if (srcValue[2].Length > 0) Party.Add(new XElement("ADDRESS", srcValue[2]));
				if (srcValue[3].Length > 0) Party.Add(new XElement("ADDRESS", srcValue[3]));

				srcValue[1] = PartySource.TryGetElementValue(xeTemplate["CITY"]);
				srcValue[2] = PartySource.TryGetElementValue(xeTemplate["STATE"]);
				srcValue[3] = "";
				srcValue[4] = "";
				// CITY_STATE is used only when CITY and STATE are both empty. It fills the city
				// slot for the split below.
				if (srcValue[1].Length == 0 && srcValue[2].Length == 0) srcValue[1] = PartySource.TryGetElementValue("CITY_STATE");
				srcValue[3] = PartySource.TryGetElementValue(xeTemplate["COUNTRY"]);
				if (srcValue[3].Length > 2) srcValue[3] = CYREFENCommon.GetCountryISO(Countries, srcValue[3]);
				// The country is tested as a substring of "US;CA;", so US and CA qualify, and so
				// does an empty country. The split also needs a city longer than three characters
				// and an empty state, and it reads indexes [1] and [0] of the result directly.
				if ("US;CA;".Contains(srcValue[3]) && srcValue[1].Length > 3 && srcValue[2].Length == 0) 
				{
					srcValue[2] = Misc.SplitCityState(srcValue[1])[1];
					srcValue[1] = Misc.SplitCityState(srcValue[1])[0];
				}
				Party.Add(new XElement("CITY", srcValue[1]));
				Party.Add(new XElement("STATE", srcValue[2]));

				srcValue[5] = PartySource.TryGetElementValue(xeTemplate["ZIP"]);
				Party.Add(new XElement("ZIP", srcValue[5]));					
				Party.Add(new XElement("COUNTRY", srcValue[3]));						
				
				//Load residential field...
				srcValue[1] = PartySource.TryGetElementValue(xeTemplate["RESIDENTIAL"], "NO");
				// Any value starting with Y or T, such as "Yes" or "true", marks the party
				// residential. The default "NO" and any other value add no element.
				if (srcValue[1].ToUpper().StartsWith("Y") || srcValue[1].ToUpper().StartsWith("T"))
					Party.Add(new XElement("RESIDENTIAL", "Y"));
			}
			catch(Exception ex)
			{
				LOG.LogError(string.Format("{0}", ex));
			}

			LOG.LogDebug("Party:\n" + Party.ToString());
			LOG.LogInfo("CYREFEN.CreateShippingParty() end.");
			return Party;
		}
		//--------------------------------------------------------------
		public XElement LoadShippers(string Ini)
		{
			LOG.LogDebug("CYREFEN.LoadShippers('" + Ini + "') start.");
			XElement Shippers = new XElement("SHIPPERS");
			XElement tempXml;
			if (File.Exists(Ini))
			{
				IEnumerable<string> Sections = Ini.GetSections(2*1024);
				if(Sections.Count() > 0) LOG.LogDebug(string.Format("Ini sections:\n[{0}]", string.Join("]\n[", Sections)));
				else LOG.LogWarn("No sections found in ini.");

				foreach (string section in Sections)
				{
					LOG.LogDebug(string.Format("Processing [{0}]...", section));
					// && binds tighter than ||, so a section qualifies when it is SHARED, or when
					// it starts with SHIPPER: and has text after it. A bare [SHIPPER:] and all
					// other sections are skipped. Both tests ignore case.
					if (section.ToUpper().Equals("SHARED") || section.ToUpper().StartsWith("SHIPPER:") && section.Length > 8)
					{
						// SHARED becomes COMMON, the name that CreateShippingParty's fallback
						// reads. [SHIPPER:ABC] becomes SHIPPER with ID ABC, because Substring(8)
						// drops the eight-character prefix. A key named ID in that section adds a
						// second ID element after this one.
						if (section.ToUpper().Equals("SHARED")) tempXml = new XElement("COMMON");
						else
						{
							tempXml = new XElement("SHIPPER");
							tempXml.Add(new XElement("ID", section.Substring(8)));
						}

						string[] keys = Ini.GetKeys(section, 2048);
						LOG.LogDebug(string.Format("[{0}] keys: {1}", section, string.Join(";", keys)));
						foreach (string key in keys)
						{
							if (key.Length > 0)
							{
								string value = Ini.Read(section, key);
								// Key names are uppercased so they match element names such as
								// COMPANY or ADDRESS1. Values are kept as written.
								tempXml.Add(new XElement(key.ToUpper(), value));
								LOG.LogTrace(string.Format("{0}={1}", key.ToUpper(), value), false);
							}

						}
						LOG.LogDebug(string.Format("Shipper:\n{0}", tempXml));
						Shippers.Add(tempXml);
					}

				}						
			}
			else
			{
				// A missing file is logged, and an empty SHIPPERS element is returned rather than
				// null.
				LOG.LogError(string.Format("File not found ({0}).", Ini));
			}
			LOG.LogDebug("CYREFEN.LoadShippers('" + Ini + "') end.");
			return Shippers;
		}
		//--------------------------------------------------------------
		public List<XElement> LoadCarrierSettings(string Ini)
		{
			LOG.LogDebug("CYREFEN.LoadCarrierSettings('" + Ini + "') start.");
			// Stays null until a key is found. A missing file, no matching section, or only empty
			// keys all return null, so callers must check for it.
			List<XElement> CarrierSettings = null;
			if (File.Exists(Ini))
			{
				IEnumerable<string> Sections = Ini.GetSections(2*1024);
				if(Sections.Count() > 0) LOG.LogDebug(string.Format("Ini sections:\n[{0}]", string.Join("]\n[", Sections)));
				else LOG.LogWarn("No sections found in ini.");

				// Only [Settings] and [Settings:<machine name>] are read, in the order GetSections
				// returns them, and each key adds its own element. A key present in both sections
				// appears twice, with no override between them.
				foreach (string section in
					Sections.Where(X => X.Equals("Settings", StringComparison.CurrentCultureIgnoreCase)
					|| X.Equals(string.Format("Settings:{0}", Environment.MachineName), StringComparison.CurrentCultureIgnoreCase)))
				{
					LOG.LogDebug(string.Format("Processing [{0}]...", section));
					string[] keys = Ini.GetKeys(section, 2048);
					LOG.LogDebug(string.Format("[{0}] keys: {1}", section, string.Join(";", keys)));
					foreach (string key in keys)
					{
						if (key.Length > 0)
						{
							string value = Ini.Read(section, key);
							if (CarrierSettings == null) CarrierSettings = new List<XElement>();
							CarrierSettings.Add(new XElement(key.ToUpper(), value));
							LOG.LogTrace(string.Format("{0}={1}", key.ToUpper(), value), false);
						}

					}
				}
			}
			else
			{
				LOG.LogError(string.Format("File not found ({0}).", Ini));
			}
			LOG.LogDebug("CYREFEN.LoadCarrierSettings('" + Ini + "') end.");
			return CarrierSettings;

		}
		//---------------------------------------------
		public XElement LoadCountries()
		{
			LOG.LogDebug("CYREFEN.LoadCountries() start.");
			// The relative name resolves against the current working directory, which can differ
			// from the application directory. A local file takes priority over the embedded copy.
			if (File.Exists("COUNTRY_ISO.XML"))
			{
				try
				{
					LOG.LogInfo("Loading countries from COUNTRY_ISO.XML.");
					Countries = XElement.Load("COUNTRY_ISO.XML");
				}
				catch (Exception ex) { LOG.LogError("Error loading countries: " + ex.Message); }
			}
			else
			{
				LOG.LogInfo("Loading countries from embedded xml.");
				// Either failure is logged and leaves Countries as it was, possibly null, and that
				// value is returned.
				try { Countries = XElement.Load(ExeAsm.GetManifestResourceStream("Zenrivik.COUNTRY_ISO.XML")); }
				catch(Exception ex) { LOG.LogError("Error loading countries: " + ex.Message); }
			}
			LOG.LogTrace(string.Format("Countries:\n{0}", Countries));
			LOG.LogDebug("CYREFEN.LoadCountries() end.");
			return Countries;
		}
		//----------------------------------------------
		/// <summary>Save transaction data to transaction file.</summary>
		/// <param name="TransData">Transaction data string.</param>
		public void SaveTransaction(string TransData, string CarrierID, string TransType, string TransID = null)
		{
			// Without TRANSACTIONSSAVEDIR the method returns without saving anything.
			string SaveDir = Config.GetElementValueOrDefault("TRANSACTIONSSAVEDIR", null);
			if(SaveDir == null) return;

			//If TransID is null, TransactionID will be datetime in the format of: yyyyMMddHHmmssff (2-digit hundredths).
			try
			{
				// The default ID is sixteen digits of local time, ending in hundredths of a
				// second.
				if(TransID == null) TransID = DateTime.Now.ToString("yyyyMMddHHmmssff");
				// The base name is CarrierID_TransType_TransID with an xml extension, and
				// GetNextFileName picks the file to write. Every exception, including write
				// failures, is swallowed.
				string fName = FileFunctions.GetNextFileName(SaveDir, string.Format("{0}_{1}_{2}", CarrierID, TransType, TransID), "xml", true, true);
				File.WriteAllText(fName, TransData);
			}
			catch { }
		}
		//------------------------------------------------------------------------------------------------
		public XElement LoadCountries(Stream CountryFileStream)
		{
			// LOG is used after the load, so it must be set, even though this start message goes
			// to the console.
			Console.WriteLine("CYREFEN.LoadCountries() start.");
			// The stream is parsed, so malformed input throws, and the result is used as the
			// country list.
			XElement InputCountries = XElement.Load(CountryFileStream);

			if (InputCountries != null) Countries = InputCountries;
			else if (File.Exists("COUNTRY_ISO.XML"))
			{
				try
				{
					LOG.LogInfo("Loading countries from COUNTRY_ISO.XML.");
					Countries = XElement.Load("COUNTRY_ISO.XML");
				}
				catch (Exception ex) { LOG.LogError("Error loading countries: " + ex.Message); }
			}
			else
			{
				LOG.LogInfo("Loading countries from embedded xml.");
				try { Countries = XElement.Parse(Resources.ResourceFileToString(ExeAsm, "Zenrivik.COUNTRY_ISO.XML")); }
				catch (Exception ex) { LOG.LogError("Error loading countries: " + ex.Message); }
			}
			LOG.LogDebug(string.Format("Countries:\n{0}", this.Countries));
			LOG.LogDebug("CYREFEN.LoadCountries() end.");
			return Countries;
		}
		//------------------------------------------------------------------------------------------------
		public XElement GetService_OLD(string ServiceID)
		{
			LOG.LogDebug("GetService('" + ServiceID + "')");
			XElement Service = new XElement("SERVICE");

			// The text before the first '.' becomes TYPE and the rest becomes ID, so "CS.U12"
			// gives TYPE CS and ID U12. Without a '.' no TYPE element exists, and the switch below
			// throws NullReferenceException.
			if (ServiceID.Contains("."))
			{
				Service.Add(new XElement("TYPE", ServiceID.Substring(0, ServiceID.IndexOf("."))));
				ServiceID = ServiceID.Substring(ServiceID.IndexOf(".") + 1);
			}
			Service.Add(new XElement("ID", ServiceID));
			LOG.LogDebug(Service.ToString());
			switch (Service.Element("TYPE").Value)
			{
				case "CS":
					// For type CS the carrier is chosen by the ID's leading letters, tested in
					// this order. An ID matching none of them, or any other type, gets no CARRIER
					// or CARRIER_ID.
					if (ServiceID.StartsWith("U") || ServiceID.StartsWith("XU") || ServiceID.StartsWith("ZU"))
						Service.Add(
							new XElement("CARRIER", "UPS"),
							new XElement("CARRIER_ID", "UPS")
							);
					else if (ServiceID.StartsWith("F") || ServiceID.StartsWith("XF") || ServiceID.StartsWith("ZF"))
						Service.Add(
							new XElement("CARRIER", "FEDEX"),
							new XElement("CARRIER_ID", "FDX")
							);
					else if (ServiceID.StartsWith("P") || ServiceID.StartsWith("XE") || ServiceID.StartsWith("ZE"))
						Service.Add(
							new XElement("CARRIER", "USPS"),
							new XElement("CARRIER_ID", "USP")
							);
					else if (ServiceID.StartsWith("XP") || ServiceID.StartsWith("ZP"))
						Service.Add(
							new XElement("CARRIER", "PUROLATOR"),
							new XElement("CARRIER_ID", "PUR")
							);
					break;
				default:
					break;
			}
			LOG.LogDebug(Service.ToString());
			return Service;
		}
		//Builds an XPath 1.0 string literal for the given value.
		private static string XPathLiteral(string value)
		{
			// XPath 1.0 has no escape character, so the value is quoted with whichever quote it
			// lacks. A value with both is split at each apostrophe into concat, so a'b"c becomes
			// concat('a',"'",'b"c'). Null is treated as empty and gives ''.
			if (value == null) value = "";
			if (!value.Contains("'")) return "'" + value + "'";
			if (!value.Contains("\"")) return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}
		//Builds an XPath step matching an element by name (empty name yields an empty step).
		private static string XPathStep(string name)
		{
			// An empty step lets paths such as SOURCES/{0}/ID collapse to SOURCES//ID. A name is
			// matched through name(), for example *[name()='CS'], so IDs that are not valid
			// element names still form valid XPath.
			if (string.IsNullOrEmpty(name)) return "";
			return "*[name()=" + XPathLiteral(name) + "]";
		}
		private void ReadConfig()
		{
			CYREFENCommon.TempVars t = new CYREFENCommon.TempVars();

			try
			{
				//*****************************************************
				//* CONFIGURE SETTING_DIR & CONFIG_DIR
				//*****************************************************
				string xConfigDir = AppDomain.CurrentDomain.BaseDirectory;
				string iniFile = Path.Combine(xConfigDir, "Config.ini");
				if(!File.Exists(iniFile))
				{
					if(Path.GetFileName(Path.GetDirectoryName(iniFile)).Equals("bin", StringComparison.OrdinalIgnoreCase))
					{
						iniFile = Path.Combine(new DirectoryInfo(Path.GetDirectoryName(iniFile)).Parent.FullName, "config.ini");
					}
				}

				// A ConfigDir key in this first file is copied to CONFIG_DIR, and the old key is
				// written as null.
				t.Str[0] = Ini.Read(iniFile, "Settings", "ConfigDir", null);
				if (!t.Str[0].NullOrEmpty())
				{
					Ini.Write(iniFile, "Settings", "CONFIG_DIR", t.Str[0]);
					Ini.Write(iniFile, "Settings", "ConfigDir", null);
				}

				//*****************************************************
				//* MOVE OBSOLETE ELEMENTS TO NEW NAMES								
				//*****************************************************
				Dictionary<string, string> OldElementNames = new Dictionary<string, string>()
				{
					{ "ConfigDir", "SETTINGS_DIR" },
					{ "LogLevel", "LOG_LEVEL" },
					{ "LabelFolder", "LABEL_DIR" },
					{ "TransactionsDir", "TRANSACTION_DIR" },
					{ "ManifestFolder", "MANIFEST_DIR" },
					{ "LabelPrinter", "LABEL_PRINTER" },
					{ "LabelType", "LABEL_TYPE" },
					{ "PrependZpl", "PREPEND_ZPL" },
					{ "PrependZplFile", "PREPEND_ZPL_FILE" },
					{ "AppendZpl", "APPEND_ZPL" },
					{ "AppendZplFile", "APPEND_ZPL_FILE" }
				};

				// CONFIG_DIR, which defaults to the first file's own directory, points to the
				// config.ini that every later read and write uses. NewDir is also the SETTINGS_DIR
				// default.
				string NewDir = Ini.Read(iniFile, "Settings", "CONFIG_DIR", Path.GetDirectoryName(iniFile));
				iniFile = Path.Combine(NewDir, "config.ini");

				// Each old key name is copied to its new name and the old key is written as null.
				// This is done in both [Settings] and [Settings:<machine name>].
				foreach (KeyValuePair<string, string> obj in OldElementNames)
				{
					//Move and delete general values...
					t.Str[1] = "Settings";
					t.Str[0] = Ini.Read(iniFile, t.Str[1], obj.Key, null);
					if (!t.Str[0].NullOrEmpty())
					{						
						Ini.Write(iniFile, t.Str[1], obj.Value, t.Str[0]);
						Ini.Write(iniFile, t.Str[1], obj.Key, null);
					}

					//Move and delete machine-specific values...
					t.Str[1] = "Settings:"+Environment.MachineName;
					t.Str[0] = Ini.Read(iniFile, t.Str[1], obj.Key, null);
					if (!t.Str[0].NullOrEmpty())
					{						
						Ini.Write(iniFile, t.Str[1], obj.Value, t.Str[0]);
						Ini.Write(iniFile, t.Str[1], obj.Key, null);
					}
				}

				//*****************************************************
				//* CONFIGURE ENGINES								
				//*****************************************************
				//Handle engine settings.
				List<string> Keys = Ini.GetKeys(iniFile, "Settings", 2048).ToList();
				// Keys from both sections are merged without duplicates. Keys with a colon, such
				// as Enable:X, stay out of GLOBAL. The rest are added to GLOBAL, with the machine
				// section's value preferred over [Settings].
				Keys.AddRange(Ini.GetKeys(iniFile, "Settings:"+Environment.MachineName, 2048));
				Keys = Keys.Distinct().ToList();
				//Find all engine keys...
				foreach(string Key in Keys.Where(X => X.StartsWith("Enable:", StringComparison.CurrentCultureIgnoreCase)))
				{
					// For each Enable:NAME key the machine section's value wins over [Settings].
					// It is moved to [Engines] as NAME, since Substring(7) drops the
					// seven-character prefix. It is removed from [Settings] only, so the machine
					// section keeps its copy.
					t.Str[1] = Ini.Read(iniFile, "Settings:"+Environment.MachineName, Key, Ini.Read(iniFile, "Settings", Key));
					Ini.Write(iniFile, "Engines", Key.Substring(7), t.Str[1]);
					Ini.Write(iniFile, "Settings", Key, null);
				}
				
				//Add all other system config elements...
				foreach(string val in Keys.Where(X => !X.Contains(":")))
					Config.Element("GLOBAL").Add(new XElement(val.ToUpper(), Ini.Read(iniFile, "Settings:"+Environment.MachineName, val, Ini.Read(iniFile, "Settings", val))));
				
				//See if APP_DIR or LOG_DIR are missing...
				t.Str[1] = Config.Element("GLOBAL").GetElementValueOrDefault("APP_DIR", null);
				// APP_DIR defaults to the directory of the config.ini in use, and LOG_DIR to
				// APP_DIR\Logs. Both directories are created when missing, whether they were
				// configured or defaulted.
				if (t.Str[1] == null)
				{
					t.Str[1] = Path.GetDirectoryName(iniFile);
					Config.Element("GLOBAL").Add(new XElement("APP_DIR", t.Str[1]));
				}
				t.Str[2] = Config.Element("GLOBAL").GetElementValueOrDefault("LOG_DIR", null);
				if (t.Str[2] == null)
				{
					t.Str[2] = Path.Combine(Config.Element("GLOBAL").GetElementValueOrDefault("APP_DIR", Path.GetDirectoryName(iniFile)), "Logs");
					Config.Element("GLOBAL").Add(new XElement("LOG_DIR", t.Str[2]));
				}
				//Make sure each directory exists.
				if (!Directory.Exists(t.Str[1])) Directory.CreateDirectory(t.Str[1]);
				if (!Directory.Exists(t.Str[2])) Directory.CreateDirectory(t.Str[2]);
				//Load default PS_SHIPPING_INTERFACE settings.
				if (Config.Element("GLOBAL").GetElementValueOrDefault("LISTEN_PORT", null) == null) Config.Element("GLOBAL").Add(new XElement("LISTEN_PORT", 5730));
				// Without LOG_LEVEL the level of a logger passed in is kept, else INFO; LOG is still
				// null when ReadConfig runs from Initialize without one.
				if (Config.Element("GLOBAL").GetElementValueOrDefault("LOG_LEVEL", null) == null) Config.Element("GLOBAL").Add(new XElement("LOG_LEVEL", (int)(LOG == null ? Logger.Level.INFO : LOG.GetLevel())));
				// SETTINGS_DIR defaults to NewDir, and LABEL_DIR to SETTINGS_DIR\Document\Label.
				// MANIFEST_DIR defaults to the parent directory of LABEL_DIR combined with
				// Document\Manifest. These run in this order because each default reads the one
				// before it.
				if (Config.Element("GLOBAL").Elements("SETTINGS_DIR").FirstOrDefault() == null) Config.Element("GLOBAL").Add(new XElement("SETTINGS_DIR", NewDir));
				if (Config.Element("GLOBAL").Elements("LABEL_DIR").FirstOrDefault() == null) Config.Element("GLOBAL").Add(new XElement("LABEL_DIR", Path.Combine(Config.ReadXPath("//GLOBAL/SETTINGS_DIR", ""), "Document", "Label")));
				if (Config.Element("GLOBAL").Elements("MANIFEST_DIR").FirstOrDefault() == null) Config.Element("GLOBAL").Add(new XElement("MANIFEST_DIR", Path.Combine(Path.GetDirectoryName(Config.ReadXPath("//GLOBAL/LABEL_DIR", "")), "Document", "Manifest")));
				
				//Handle engine key, value pairs...
				List<XElement> Engines = new List<XElement>();
				// Only keys under [Engines] are considered, with the [Engines:<machine name>]
				// value winning and N as the default. An engine counts as enabled when its value
				// is in YesValues, ignoring case.
				foreach (string key in Ini.GetKeys(iniFile, "Engines", 2048))
				{
					if (CYREFENCommon.YesValues.Contains(Ini.Read(iniFile, "Engines:"+Environment.MachineName, key, Ini.Read(iniFile, "Engines", key, "N")), StringComparer.CurrentCultureIgnoreCase))
					{
						string name = key.ToUpper();
						string ClassEngine = null;
						string xClassEngineAssembly = null;
						try
						{
							// The class name and DLL come from the default values of application
							// settings named NAME_ClassName and NAME_DllFile. A missing setting
							// fails here and stops the whole config load, wrapped as "Error
							// loading NAME engine."
							ClassEngine = Zenrivik.Properties.Settings.Default.Properties[string.Format("{0}_ClassName", name)].DefaultValue.ToString();
							xClassEngineAssembly = Zenrivik.Properties.Settings.Default.Properties[string.Format("{0}_DllFile", name)].DefaultValue.ToString();
						}
						catch(Exception ex)
						{
							throw new Exception(string.Format("Error loading {0} engine.", name), ex);
						}
						if (ClassEngine == null || xClassEngineAssembly == null) { LOG.LogError(string.Format("Unknown engine: {0}", name)); }
						else
						{
							XElement Engine = new XElement(name);
							// The DLL path is resolved against the application base directory, not
							// CONFIG_DIR, and the file must exist or loading stops.
							xClassEngineAssembly = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xClassEngineAssembly);
							if (!File.Exists(xClassEngineAssembly)) throw new Exception(string.Format("Error loading {0} engine. File not found: {1}", name, xClassEngineAssembly));

							Engine.Add(new XElement("ASSEMBLY", xClassEngineAssembly));
							Engine.Add(new XElement("CLASS", ClassEngine));
							Engines.Add(Engine);
						}
					}
				}
				// GLOBAL/ENGINES gets one child per enabled engine, named after it and holding
				// ASSEMBLY and CLASS. With no engine enabled it is added empty.
				Config.Element("GLOBAL").Add(new XElement("ENGINES", Engines));
			}
			catch (Exception ex) { throw new Exception("Error loading configs", ex); }
		}
		#region [BWDIL methods]
		public List<XElement> PrintImage(string Printer, byte[] LabelData, string PrintSize, string ImagePrintSize)
		{
			// Failures are returned as error elements rather than thrown. An empty list means the
			// print call completed.
			List<XElement> Errors = new List<XElement>();
			float PrinterPageWidth = 0;
			float PrinterPageHeight = 0;

			//Parse printer page size...
			try
			{
				// PrintSize takes the form WIDTHXHEIGHT with a capital X, so "4X6" gives width 4
				// and height 6. A lower-case x, a missing part or non-numeric text adds an error.
				// A parsed size of zero or less skips printing without adding an error.
				PrinterPageWidth = float.Parse(PrintSize.Split('X')[0]);
				PrinterPageHeight = float.Parse(PrintSize.Split('X')[1]);
			}
			catch { Errors.Add(CYREFENCommon.CreateXError("Print error: unable to determine print size.")); }

			if (PrinterPageWidth > 0 && PrinterPageHeight > 0)
			{
				try
				{
					PrintImage MyImage = new PrintImage(LabelData, PrinterPageWidth, PrinterPageHeight);

					//Set image print area...
					string[] Size = ImagePrintSize.Split('X');
					// The image area is applied only when ImagePrintSize splits into exactly two
					// numbers; otherwise it is ignored. A null ImagePrintSize throws inside the
					// try and is reported as a print error.
					if (Size.Length == 2)
					{
						float width;
						float height;
						if (float.TryParse(Size[0], out width) && float.TryParse(Size[1], out height))
						{
							MyImage.SetImagePrintSize(width, height);
						}
					}

					LOG.LogDebug(string.Format("Call PrintImage('{0}')...", Printer));
					// Any exception from building the image or printing is logged and returned as
					// a print error.
					MyImage.Print(Printer);
				}
				catch (Exception ex)
				{
					LOG.LogError("Print error: " + ex.Message);
					Errors.Add(CYREFENCommon.CreateXError("Print error: " + ex.Message));
				}
			}
			return Errors;
		}
		#endregion
	}
}
