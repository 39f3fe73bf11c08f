/*
 * Connects a shipping host to Canada Post's SOAP services for rating, creating, voiding and
 * closing shipments, and for downloading their label and manifest documents. The constructor
 * registers the carrier in the shared LGX configuration, loads the embedded service and charge
 * tables and the shipper settings, and then sets the static Initialized flag that each public
 * operation checks first. Rate, Ship, Void and Close each turn an XML request into a
 * ShipTransactionInfo and build the service request. Each then reads the endpoint URL from
 * application settings by server environment, removes the security timestamp from the binding and
 * maps the reply into a list of result or ERROR elements. Ship gives every shipment a
 * shipper-and-date group ID, Close rebuilds the same IDs from SHIP_DATE values to transmit those
 * groups, and both fetch documents through GetArtifact. The static Temp slots are scratch storage
 * that many steps overwrite in turn.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using CalvoVel;
using static LGX.LgxCommon;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;
using System.Security.Cryptography;
using TalvaTo;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.ServiceModel;
using CanadaPost.ratingservice;
using ratingservice = CanadaPost.ratingservice;
using shipmentservice = CanadaPost.shipmentservice;
using manifestservice = CanadaPost.manifestservice;
using artifactservice = CanadaPost.artifactservice;
using Properties = CanadaPost.Properties;

namespace MIRITIA
{
	public class CANPOST
	{
		public const string CarrierID = "CANPOST";
		public const string CarrierName = "Canada Post";
		/// <summary>
		/// Static, so it is shared by every instance. It is set to true only at the end of the
		/// constructor, so a constructor that throws part way leaves it as it was. While it is
		/// false, Rate, Ship, Void and Close each return a single "not initialized" ERROR element
		/// without touching the services.
		/// </summary>
		public static bool Initialized = false;
		/// <summary>
		/// Holds GetType().Name, so it is "CANPOST" for this class. It prefixes the embedded
		/// resource names and every settings key used to find a service URL, so renaming the class
		/// or deriving from it changes which resources and settings are found.
		/// </summary>
		public string ClassName;
		private Logger log;
		private LgxInterface LGX;
		/// <summary>
		/// Static path of CANPOST.ini in the GLOBAL SETTINGS_DIR. Each constructor reassigns it,
		/// and the shippers are loaded from it.
		/// </summary>
		static private string Ini;
		/// <summary>
		/// Static scratch slots that all instances and calls share. A slot keeps its value only
		/// until the next step writes it. In Rate, for example, Str[0] first holds the dimension
		/// string and later the service URL, and Str[1] is reused for the signature option, service
		/// IDs and settings keys.
		/// </summary>
		private static LGXCommon.TempVars Temp = new LGXCommon.TempVars();
		public const System.Security.Authentication.SslProtocols _Tls12 = System.Security.Authentication.SslProtocols.Tls12;
		public const System.Net.SecurityProtocolType Tls12 = System.Net.SecurityProtocolType.Tls12;
		public static XDocument XDCountries;

		public CANPOST(ref LgxInterface LGXI)
		{
			ClassName = GetType().Name;
			LGX = LGXI;

			// Sets TLS 1.2 on the application-wide ServicePointManager before any service client
			// is created, so other HTTP clients in the same process are affected as well.
			System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

			// Adds a CANPOST section to the shared configuration. Its INITIALIZED value is written
			// as N and this class does not change it; the operations check the static Initialized
			// field instead. Constructing a second instance adds a second section, and
			// Element(CarrierID) keeps returning the first one.
			LGX.Config.Add(new XElement(CarrierID));
			LGX.Config.Element(CarrierID).Add(new XElement("INITIALIZED", "N"));
			// The log file path is LOG_DIR combined with "MIRITIA-CANPOST.log", stored under the
			// new section so the Logger below can read it back.
			LGX.Config.Element(CarrierID).Add(new XElement("LOG", Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_DIR"), string.Format("MIRITIA-{0}.log", CarrierID))));
			// LOG_LEVEL defaults to "1" and is cast to Logger.Level. A non-numeric value makes
			// int.Parse throw out of the constructor, which leaves Initialized false.
			log = new Logger(LGX.Config.Element(CarrierID).TryGetElementValue("LOG"), (Logger.Level)int.Parse(LGX.Config.Element("GLOBAL").TryGetElementValue("LOG_LEVEL", "1")), 20000000);
			log.LogInfo(string.Format("{0}.Initialize(): Start.", ClassName), true);

			Ini = Path.Combine(LGX.Config.Element("GLOBAL").TryGetElementValue("SETTINGS_DIR"), string.Format("{0}.ini", CarrierID));

			// Dependency files are extracted only when logging is at DEBUG or finer. At lower
			// levels the loop does not run and nothing is written to disk.
			if (log.GetLevel() >= Logger.Level.DEBUG)
			{
				log.LogDebug("Resource files:", true);
				foreach(string R in Assembly.GetExecutingAssembly().GetManifestResourceNames())
				{
					log.LogDebug($"\t{R}", false);

					// The prefix is "CANPOST.Dependancies.", compared ignoring case. The file name
					// is the rest of the resource name, so "CANPOST.Dependancies.Foo.dll" is
					// written as "Foo.dll" beside the executing assembly. FileMode.Create
					// overwrites any existing file of that name.
					Temp.Str[0] = $"{ClassName}.Dependancies.";
					if (R.StartsWith(Temp.Str[0], StringComparison.CurrentCultureIgnoreCase))
					{
						using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(R))
						{
							using (FileStream outputFileStream = new FileStream(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), R.Substring(Temp.Str[0].Length)), FileMode.Create))
							{
								stream.CopyTo(outputFileStream);
							}
						}
					}
				}
			}

			log.LogDebug("Building service list...", true);
			// Loads the embedded Services.xml into LGX, looking up the resource name without
			// regard to case. GetService and CreateService, used later by Ship and Rate, depend on
			// this table.
			using (Stream stream = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.Services.xml"))
			{
				LGXCommon.LoadXmlResourceStream(ref LGX, stream, null);
			}

			log.LogDebug("Building charges list...", true);
			// Loads the embedded Charges.xml the same way. GetChargeType relies on it to map
			// adjustment and option codes to LGX charge IDs when rates are read.
			using (Stream stream = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), $"{ClassName}.Resources.Charges.xml"))
			{
				LGXCommon.LoadXmlResourceStream(ref LGX, stream, null);
			}

			try
			{
				// At TRACE level, logs the first charge type whose CARRIER/ID is CANPOST. The
				// empty catch ignores a missing element, so a charge table without this carrier
				// does not stop initialization.
				if (log.GetLevel() >= Logger.Level.TRACE) log.LogTrace(LGX.ChargeTypes.Elements().Where(X => X.Element("CARRIER").Element("ID").Value.Equals(CarrierID)).FirstOrDefault().ToString(), true);
			}
			catch { }

			try
			{
				// Looks up one service and writes its carrier SERVICE_ID to the console. A failed
				// lookup only prints the exception message and initialization goes on.
				XElement svcElem = LGX.GetService("CS^CP-XP");
				Console.WriteLine(svcElem.Element("CARRIER_ELEMENTS").Element("SERVICE_ID").Value);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}

			// The shippers read from the ini file go under the CANPOST section, where later
			// requests resolve the shipper account, credentials and contract.
			LGX.Config.Element(CarrierID).Add(LGX.LoadShippers(Ini));

			log.LogDebug("CanadaPost.Initialize(): End.", true);
			// Set last, so the operations are enabled only after the resources and shippers have
			// loaded without an exception.
			Initialized = true;
		}

		/// <summary>
		/// String front end to Rate(XElement). It parses the request, so malformed XML throws to
		/// the caller instead of returning an ERROR element. Each result element is serialized
		/// without indentation, one string per element, in the same order.
		/// </summary>
		public List<String> Rate(string XmlStringRq)
		{
			XElement XRq = XElement.Parse(XmlStringRq);

			List<XElement> XRs = Rate(XRq);

			List<string> RsList = new List<string>();
			foreach(XElement X in XRs)
				RsList.Add(X.ToString(SaveOptions.DisableFormatting));

			return RsList;
		}

		/// <summary>
		/// Builds one getrates request from the current package, calls the rating service and folds
		/// the reply into a single Shipment element. Carrier messages, faults and other failures
		/// are instead returned as ERROR elements, so errors come back in the list rather than as
		/// exceptions. The only early exits are an uninitialized carrier and a request that
		/// InitializeTransactionInfo rejects.
		/// </summary>
		public List<XElement> Rate(XElement XRq)
		{
			// Below DEBUG only a start line is logged. At DEBUG or finer the whole request XML is
			// written too.
			if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo(string.Format("{0}.Rate() start...", ClassName), true);
			else log.LogDebug(string.Format("{0}.Rate() start:\n{1}", ClassName, XRq), true);

			List<XElement> XRs = new List<XElement>();
			if (!Initialized)
			{
				XRs.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
				return XRs;
			}

			ShipTransactionInfo TI = null;
			// Resolves shipper, origin, consignee and server environment from the request. If that
			// fails, the method returns one ERROR with a MESSAGE child and builds no request.
			try { TI = LGX.InitializeTransactionInfo(XRq); }
			catch (Exception ex)
			{
				log.LogError(ex.Message, true);
				log.LogDebug(string.Format("{0}", ex), false);
				XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
				return XRs;
			}

			try
			{
				log.LogDebug("Build transaction...", true);
				getratesrequest RateRq = new getratesrequest();
				getratesresponse RateRs = new getratesresponse();

				RateRq.locale = "EN";

				RateRq.mailingscenario = new getratesrequestMailingscenario();
				RateRq.mailingscenario.customernumber = TI.Shipper.Account;
				// A shipper without a CONTRACT element sends an empty contract ID, not a missing
				// one.
				RateRq.mailingscenario.contractid = TI.Shipper.Xml.GetElementValueOrDefault("CONTRACT", "");

				log.LogDebug("Setting service options...", true);
				List<getratesrequestMailingscenarioOption> RqOptions = new List<getratesrequestMailingscenarioOption>();

				// Any SIGNATURE_OPTION below COMMON, compared after upper-casing, so "required"
				// also adds the SO option.
				Temp.Str[1] = XRq.ReadXPath("//COMMON//SIGNATURE_OPTION");
				if (Temp.Str[1].ToUpper().Equals("REQUIRED"))
				{
					RqOptions.Add(new getratesrequestMailingscenarioOption());
					RqOptions.Last().optioncode = "SO";
				}

				// Each delimiter-wrapped value is checked as a whole token, so only Y, YES or TRUE
				// in any case turn insurance on. An empty INSURED gives ";;", which is not in the
				// list, so no coverage is added.
				if (";Y;YES;TRUE;".Contains(";" + XRq.ReadXPath("//COMMON/INSURED").ToUpper() + ";"))
				{
					RqOptions.Add(new getratesrequestMailingscenarioOption());
					RqOptions.Last().optioncode = "COV";
					// The coverage amount starts from the INSURED_AMOUNT found by the //PACKAGE
					// path and is replaced below by the selected package's own amount when one is
					// found. A non-numeric value throws and ends up as an ERROR element.
					RqOptions.Last().optionamount = decimal.Parse(XRq.ReadXPath("//PACKAGE/INSURED_AMOUNT", "0"));
					RqOptions.Last().optionamountSpecified = true;
				}

				// The options array is left null when no option applies, rather than set to an
				// empty array.
				if (RqOptions.Count > 0)
					RateRq.mailingscenario.options = RqOptions.ToArray();

				log.LogDebug("Setting package info...", true);
				Temp.Int[0] = 1;
				// CURRENT_PACKAGE is a 1-based position across all package units. If it fails to
				// parse, TryParse writes 0 to the slot, no unit can match, and no parcel
				// characteristics are sent.
				int.TryParse(XRq.ReadXPath("//PACKAGES/CURRENT_PACKAGE", "1"), out Temp.Int[0]);
				Temp.Int[1] = 0;
				XElement XPkg = null;
				foreach (XElement X in XRq.XPathSelectElements("//PACKAGES/PACKAGE"))
				{
					// Each PACKAGE counts QUANTITY times. With quantities 2 and 3 and
					// CURRENT_PACKAGE 4, the first package covers units 1 and 2 and the second
					// covers 3 to 5, so the second package is chosen. A position past the total
					// leaves XPkg null.
					for (int j = int.Parse(X.ReadXElement("QUANTITY", "1")), i = 0; i < j; i++)
					{
						Temp.Int[1]++;
						if (Temp.Int[1] == Temp.Int[0])
						{
							XPkg = X;
							break;
						}
					}

					if (XPkg != null) { break; }
				}

				if (XPkg != null)
				{
					log.LogDebug("Setting package info...", true);
					// A COV option takes the chosen package's INSURED_AMOUNT, which defaults to 0
					// when that package has none.
					foreach (var O in RqOptions) if (O.optioncode == "COV") O.optionamount = decimal.Parse(XPkg.ReadXElement("INSURED_AMOUNT", "0"));
					log.LogDebug(XPkg.ToString(), false);
					// A missing WEIGHT parses as 0. A non-numeric one throws and becomes an ERROR
					// element.
					decimal d = decimal.Parse(XPkg.ReadXElement("WEIGHT", "0"));
					// The decimal constructor with scale 5 gives 2.20462. Unless CONVERT_TO_KG
					// starts with something other than Y (the default is Y), the weight is taken
					// as pounds and divided by it to give kilograms.
					if (LGX.Config.Element(CarrierID).TryGetElementValue("CONVERT_TO_KG", "Y").ToUpper().StartsWith("Y"))
						d /= new decimal(220462, 0, 0, false, 5);
					getratesrequestMailingscenarioParcelcharacteristics wtAndDims = new getratesrequestMailingscenarioParcelcharacteristics();
					// The weight is scaled to ten-thousandths and cast to int, which drops any
					// further digits before RoundUp is applied with 10. For 5 lb, 5 / 2.20462 =
					// 2.26796..., and scaling and truncating gives 22679 before rounding.
					d = (decimal)TalvaTo.MathTools.RoundUp((int)(d * 10000), 10) / 10000;
					wtAndDims.weight = d;

					// DIMENSION is read first, then DIMENSIONS, and the text is upper-cased before
					// the length, width and height are parsed from it.
					Temp.Str[0] = XPkg.GetElementValueOrDefault("DIMENSION", XPkg.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
					// Dimensions are sent only when all three parse and all three are greater than
					// zero. Otherwise the request carries the weight alone.
					if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
					{
						if (Temp.Dec[1] > 0 && Temp.Dec[2] > 0 && Temp.Dec[3] > 0)
						{
							// By default each side is multiplied by 2.54 (254 at scale 2), taking
							// inches to centimetres. Setting CONVERT_TO_CM to a value not starting
							// with Y sends the values unchanged.
							if (LGX.Config.Element(CarrierID).TryGetElementValue("CONVERT_TO_CM", "Y").ToUpper().StartsWith("Y"))
							{
								Temp.Dec[1] = Temp.Dec[1] * new decimal(254, 0, 0, false, 2);
								Temp.Dec[2] = Temp.Dec[2] * new decimal(254, 0, 0, false, 2);
								Temp.Dec[3] = Temp.Dec[3] * new decimal(254, 0, 0, false, 2);
							}
							wtAndDims.dimensions = new getratesrequestMailingscenarioParcelcharacteristicsDimensions();
							// Decimal Math.Round to one place uses banker's rounding. A 12.5 in
							// side becomes 31.750 cm and is sent as 31.8, and 10 in becomes 25.4.
							wtAndDims.dimensions.length = System.Math.Round(Temp.Dec[1], 1);
							wtAndDims.dimensions.width = System.Math.Round(Temp.Dec[2], 1);
							wtAndDims.dimensions.height = System.Math.Round(Temp.Dec[3], 1);
						}
					}

					// The parcel block is attached only when a package was selected.
					RateRq.mailingscenario.parcelcharacteristics = wtAndDims;
				}

				log.LogDebug("Setting origin info...", true);
				// The origin postal code is passed as given; unlike Ship, spaces are not removed
				// here.
				RateRq.mailingscenario.originpostalcode = TI.Origin.Zip;

				log.LogDebug("Setting destination info...", true);
				RateRq.mailingscenario.destination = new getratesrequestMailingscenarioDestination();
				object oDest = null;
				// CA uses the domestic destination type and US the United States type, each with
				// only a postal or ZIP code. Every other country code, including an empty one,
				// uses the international type with country code and postal code.
				switch (TI.Consignee.Country)
				{
					case "CA":
						oDest = new getratesrequestMailingscenarioDestinationDomestic();
						((getratesrequestMailingscenarioDestinationDomestic)oDest).postalcode = TI.Consignee.Zip;
						break;
					case "US":
						oDest = new getratesrequestMailingscenarioDestinationUnitedstates();
						((getratesrequestMailingscenarioDestinationUnitedstates)oDest).zipcode = TI.Consignee.Zip;
						break;
					default:
						oDest = new getratesrequestMailingscenarioDestinationInternational();
						((getratesrequestMailingscenarioDestinationInternational)oDest).countrycode = TI.Consignee.Country;
						((getratesrequestMailingscenarioDestinationInternational)oDest).postalcode = TI.Consignee.Zip;
						break;
				}
				if (oDest != null)
					RateRq.mailingscenario.destination.Item = oDest;

				log.LogDebug("Setting service info...", true);
				// Each SERVICE element in the request is resolved through CreateService to its
				// carrier service ID, and duplicates are dropped. Two LGX services that share one
				// carrier code produce a single entry, so one quote covers both.
				List<String> Services = new List<String>();
				foreach (XElement X in XRq.Descendants("SERVICE"))
				{
					Temp.Obj[1] = LGX.CreateService(X.Value, XRq);
					Temp.Str[1] = ((ShippingService)Temp.Obj[1]).CarrierServiceId;
					if (!Services.Contains(Temp.Str[1]))
						Services.Add(Temp.Str[1]);
				}
				RateRq.mailingscenario.services = Services.ToArray();

				log.LogDebug(string.Format("Request:\n{0}", TalvaTo.XML.GetXmlFromObject(RateRq)), true);


				// The settings key is "CANPOST_RateService_URL_" plus the server environment, and
				// the compiled DefaultValue of that setting is used. A missing key makes the
				// lookup throw, which is turned into "Unable to determine URL" and returned
				// through the outer catch as an ERROR element.
				Temp.Str[0] = "";
				try
				{
					Temp.Str[1] = $"{ClassName}_RateService_URL_{TI.ServerEnvironment}";
					Temp.Str[0] = Properties.Settings.Default.Properties[Temp.Str[1]].DefaultValue.ToString();
					log.LogDebug($"URL ({Temp.Str[1]}): {Temp.Str[0]}", true);
				}
				catch (Exception ex)
				{
					log.LogError($"Unable to determine URL for {Temp.Str[1]}", true);
					log.LogDebug($"{ex}", true);
					throw new Exception("Unable to determine URL");
				}


				// The client takes its binding from the "RatingPort" endpoint configuration and
				// its address from the URL read above.
				using (ratingservice.RatingPortTypeClient RateClient = new ratingservice.RatingPortTypeClient("RatingPort", Temp.Str[0]))
				{
					try
					{
						// Username credentials come from the shipper's APIUSERNAME and
						// APIPASSWORD, each empty when absent. Only the user name is logged.
						RateClient.ClientCredentials.UserName.UserName = TI.Shipper.Xml.GetElementValueOrDefault("APIUSERNAME", "");
						RateClient.ClientCredentials.UserName.Password = TI.Shipper.Xml.GetElementValueOrDefault("APIPASSWORD", "");
						if (log.GetLevel() >= Logger.Level.DEBUG)
							log.LogDebug($"Credentials: {RateClient.ClientCredentials.UserName.UserName}", true);

						// The binding is rebuilt as a CustomBinding from its own elements with the
						// security element's timestamp turned off, so requests carry no
						// WS-Security timestamp. This needs a security element in the configured
						// binding; without one, Find returns null and the call fails into the
						// catch below.
						var bindingElements = RateClient.Endpoint.Binding.CreateBindingElements();
						bindingElements.Find<System.ServiceModel.Channels.SecurityBindingElement>().IncludeTimestamp = false;
						RateClient.Endpoint.Binding = new System.ServiceModel.Channels.CustomBinding(bindingElements);

						RateRs = RateClient.GetRates(RateRq);
						if (log.GetLevel() >= Logger.Level.DEBUG)
							log.LogDebug($"Response:\n{XML.GetXmlFromObject(RateRs)}", true);

						Shipment shp = new Shipment();
						// The reply's Item is either a price quote list or a messages object, and
						// the type check chooses between them. Any other type reaches the cast to
						// messages and fails into the generic catch.
						if (RateRs.Item.GetType() == typeof(getratesresponsePricequotes))
						{
							log.LogDebug("Read in price quote...", true);
							getratesresponsePricequotes rsPriceQuotes = (getratesresponsePricequotes)RateRs.Item;
							// Each quote's values go into the same Shipment. Totals overwrite on
							// every pass, so only the last quote's Total and Base remain. A second
							// quote's taxes, adjustments and options overwrite the same keys, as
							// Charges keeps one amount per charge type.
							foreach (getratesresponsePricequotesPricequote rsPriceQuote in rsPriceQuotes.pricequote)
							{
								if (log.GetLevel() >= Logger.Level.DEBUG)
									log.LogDebug($"PriceQuote:\n{XML.GetXmlFromObject(rsPriceQuote)}", true);

								try
								{
									// Total and Base are read in separate try blocks, so a missing
									// price detail logs an error and leaves that figure unset
									// without dropping the taxes and charges that follow.
									shp.ActualRate.Total = rsPriceQuote.pricedetails.due;
								}
								catch (Exception ex)
								{
									log.LogError("Error reading total charge.", true);
									log.LogDebug($"{ex}", true);
								}

								try
								{
									shp.ActualRate.Base = rsPriceQuote.pricedetails.@base;
								}
								catch (Exception ex)
								{
									log.LogError("Error reading base charge.", true);
									log.LogDebug($"{ex}", true);
								}

								log.LogDebug("Read in taxes...", true);
								// GST, PST and HST are always added, even when zero. A missing
								// taxes block throws here and the whole rate becomes an ERROR
								// element.
								shp.ActualRate.Add("GST_TAX", rsPriceQuote.pricedetails.taxes.gst.Value);
								shp.ActualRate.Add("PST_TAX", rsPriceQuote.pricedetails.taxes.pst.Value);
								shp.ActualRate.Add("HST_TAX", rsPriceQuote.pricedetails.taxes.hst.Value);
								// TAX_TOTAL is added only when the three taxes sum above zero. For
								// example, GST 1.50 with PST and HST at 0 gives TAX_TOTAL 1.50,
								// while all zeros add no TAX_TOTAL.
								Temp.Dec[0] = (rsPriceQuote.pricedetails.taxes.gst.Value + rsPriceQuote.pricedetails.taxes.pst.Value + rsPriceQuote.pricedetails.taxes.hst.Value);
								if (Temp.Dec[0] > 0)
									shp.ActualRate.Add("TAX_TOTAL", Temp.Dec[0]);

								// Adjustments and options are optional in the reply, so each list
								// is walked only when present.
								if (rsPriceQuote.pricedetails.adjustments != null)
								{
									log.LogDebug("Read in adjustments...", true);
									foreach (getratesresponsePricequotesPricequotePricedetailsAdjustment rsAdjustment in rsPriceQuote.pricedetails.adjustments)
									{
										if (log.GetLevel() >= Logger.Level.DEBUG)
											log.LogDebug($"Adjustment:\n{XML.GetXmlFromObject(rsAdjustment)}", true);
										try
										{
											log.LogDebug($"Get charge type for {rsAdjustment.adjustmentcode}", true);
											Temp.Xml[1] = LGX.GetChargeType(CarrierID, rsAdjustment.adjustmentcode);
											// The charge key is the charge type's LGX_ID, or the
											// raw adjustment code when LGX_ID is missing. A failed
											// lookup is logged and skips only that adjustment.
											shp.ActualRate.Add(Temp.Xml[1].GetElementValueOrDefault("LGX_ID", rsAdjustment.adjustmentcode), rsAdjustment.adjustmentcost);
										}
										catch (Exception ex)
										{
											log.LogError(ex.Message, true);
										}
									}
								}

								if (rsPriceQuote.pricedetails.options != null)
								{
									log.LogDebug("Read in options...", true);
									foreach (getratesresponsePricequotesPricequotePricedetailsOption rsOption in rsPriceQuote.pricedetails.options)
									{
										if (log.GetLevel() >= Logger.Level.DEBUG)
											log.LogDebug($"Option:\n{XML.GetXmlFromObject(rsOption)}", true);

										try
										{
											log.LogDebug($"Get charge type for {rsOption.optioncode}", true);
											Temp.Xml[1] = LGX.GetChargeType(CarrierID, rsOption.optioncode);
											// Option prices are mapped the same way as
											// adjustments, under LGX_ID or the raw option code,
											// and one failing option does not stop the rest.
											shp.ActualRate.Add(Temp.Xml[1].GetElementValueOrDefault("LGX_ID", rsOption.optioncode), rsOption.optionprice);
										}
										catch (Exception ex)
										{
											log.LogError(ex.Message, true);
										}
									}
								}
							}

							// One Shipment element is returned for the whole reply and is built
							// only after every quote has been read.
							XRs.Add(shp.Xml);
						}
						else
						{
							log.LogDebug("Read in messages...", true);
							// Every carrier message becomes its own ERROR carrying the description
							// and code, and no Shipment element is returned.
							messages m = (messages)RateRs.Item;
							foreach (messagesMessage message in m.message)
							{
								XRs.Add(LGXCommon.CreateXError(message.description, message.code));
							}
						}


					}
					catch (FaultException ex)
					{
						log.LogError(ex.Message, true);
						log.LogDebug(ex.ToString(), true);
						// A SOAP fault keeps its fault code name as the error code. Other
						// exceptions inside the call carry no code.
						XRs.Add(LGXCommon.CreateXError(ex.Message, ex.Code.Name));
					}
					catch (Exception ex)
					{
						log.LogError(ex.Message, true);
						log.LogDebug(ex.ToString(), true);
						XRs.Add(LGXCommon.CreateXError(ex.Message, null));
					}
				}
			}
			catch (Exception ex)
			{
				// Catches failures while building the request, such as a bad number or the URL
				// lookup, and returns them as one ERROR element.
				log.LogError(ex.Message, true);
				log.LogDebug(ex.ToString(), true);
				XRs.Add(LGXCommon.CreateXError(ex.Message, null));
			}

			// At DEBUG every returned element is logged, so the log shows exactly what the caller
			// receives.
			if (log.GetLevel() >= Logger.Level.DEBUG)
			{
				log.LogDebug("Result:", true);
				foreach (XElement xe in XRs) log.LogDebug(xe.ToString(), false);
			}

			log.LogInfo(string.Format("{0}.Rate() end.", CarrierID), true);

			return XRs;
		}

		/// <summary>
		/// Creates one Canada Post shipment for the current package, downloads each returned
		/// document and maps the result into a Shipment element. A failed document download voids
		/// the new shipment through Void. Carrier messages, faults and build errors come back as
		/// ERROR elements in the list, and the only early returns are an uninitialized carrier and
		/// a request that InitializeTransactionInfo rejects.
		/// </summary>
		public List<XElement> Ship(XElement XRq)
		{
			if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo(string.Format("{0}.Ship() start...", ClassName), true);
			else log.LogDebug(string.Format("{0}.Ship() start:\n{1}", ClassName, XRq), true);

			List<XElement> XRs = new List<XElement>();
			if (!Initialized)
			{
				XRs.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
				return XRs;
			}

			ShipTransactionInfo TI = null;
			try { TI = LGX.InitializeTransactionInfo(XRq); }
			catch (Exception ex)
			{
				log.LogError(ex.Message, true);
				log.LogDebug(string.Format("{0}", ex), false);
				XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
				return XRs;
			}

			try
			{
				log.LogDebug("Build xml transaction...", true);
				LGXCommon.ServerEnvironment svrEnv = LGXCommon.GetServerEnvironment(TI.Shipper.Xml);
				Temp.Str[0] = "";
				try
				{
					// The URL comes from the "CANPOST_ShipmentService_URL_" setting for the
					// transaction's server environment. Void uses the same key, so both operations
					// reach the same service.
					Temp.Str[1] = $"{ClassName}_ShipmentService_URL_{TI.ServerEnvironment}";
					Temp.Str[0] = Properties.Settings.Default.Properties[Temp.Str[1]].DefaultValue.ToString();
					log.LogDebug($"URL ({Temp.Str[1]}): {Temp.Str[0]}", true);
				}
				catch (Exception ex)
				{
					log.LogError($"Unable to determine URL for {Temp.Str[1]}", true);
					log.LogDebug($"{ex}", true);
					throw new Exception("Unable to determine URL");
				}

				using (shipmentservice.ShipmentPortTypeClient ShipClient = new shipmentservice.ShipmentPortTypeClient("ShipmentPort", Temp.Str[0]))
				{
					ShipClient.ClientCredentials.UserName.UserName = TI.Shipper.Xml.GetElementValueOrDefault("APIUSERNAME", "");
					ShipClient.ClientCredentials.UserName.Password = TI.Shipper.Xml.GetElementValueOrDefault("APIPASSWORD", "");
					if (log.GetLevel() >= Logger.Level.DEBUG)
						log.LogDebug($"Credentials: {ShipClient.ClientCredentials.UserName.UserName}", true);

					shipmentservice.createshipmentrequest ShipRq = new shipmentservice.createshipmentrequest();
					ShipRq.locale = "EN";
					// The shipper's account number is sent as the mailing customer.
					ShipRq.mailedby = TI.Shipper.Account;
		
					ShipRq.shipment = new shipmentservice.ShipmentType();
					// SHIPDATE must sit at SHIPMENT/COMMON directly under the request root. When
					// absent it defaults to today, and it is parsed with the current culture.
					DateTime ShipDate = DateTime.Parse(XRq.Element("SHIPMENT").Element("COMMON").TryGetElementValue("SHIPDATE", DateTime.Now.ToString("yyyy-MM-dd")));
					// The group ID is the shipper ID plus the ship date as yyyyMMdd. Close
					// rebuilds this exact pattern from SHIP_DATE values to choose which groups to
					// transmit, so changing the format here or there breaks manifesting.
					ShipRq.shipment.Item = $"{TI.Shipper.ID}_{ShipDate:yyyyMMdd}";
					// With XmlSerializer-generated types, a value type is written only when its
					// matching Specified flag is true, so every such value set here is paired with
					// its flag.
					ShipRq.shipment.cpcpickupindicator = true;
					ShipRq.shipment.cpcpickupindicatorSpecified = true;
					ShipRq.shipment.requestedshippingpoint = TI.Origin.Zip;
					ShipRq.shipment.expectedmailingdate = ShipDate;
					ShipRq.shipment.expectedmailingdateSpecified = true;
					ShipRq.shipment.deliveryspec = new shipmentservice.DeliverySpecType();

					log.LogDebug("Setting service info...", true);
					// Only the first SERVICE element is used. SOURCE_ID records the requested LGX
					// service on the element GetService returned, and the carrier code comes from
					// its CARRIER_ELEMENTS/SERVICE_ID.
					XElement eService = LGX.GetService(XRq.XPathSelectElement("//SERVICE").Value);
					eService.Add(new XElement("SOURCE_ID", XRq.XPathSelectElement("//SERVICE").Value));
					log.LogDebug($"Service: {eService}", true);
					ShipRq.shipment.deliveryspec.servicecode = eService.Element("CARRIER_ELEMENTS").Element("SERVICE_ID").Value;
		
					log.LogDebug("Setting sender address...", true);
					ShipRq.shipment.deliveryspec.sender = new shipmentservice.SenderType();
					ShipRq.shipment.deliveryspec.sender.name = TI.Origin.Contact;
					ShipRq.shipment.deliveryspec.sender.company = TI.Origin.Company;
					ShipRq.shipment.deliveryspec.sender.contactphone = TI.Origin.Phone;
					ShipRq.shipment.deliveryspec.sender.addressdetails = new shipmentservice.AddressDetailsType();
					ShipRq.shipment.deliveryspec.sender.addressdetails.addressline1 = TI.Origin.Address.TryGet(0);
					ShipRq.shipment.deliveryspec.sender.addressdetails.addressline2 = TI.Origin.Address.TryGet(1);
					ShipRq.shipment.deliveryspec.sender.addressdetails.city = TI.Origin.City;
					ShipRq.shipment.deliveryspec.sender.addressdetails.provstate = TI.Origin.State;
					// Spaces are removed from the postal code, so "K1A 0B1"-style input is sent as
					// six characters. An empty country defaults to CA.
					ShipRq.shipment.deliveryspec.sender.addressdetails.postalzipcode = TI.Origin.Zip.Replace(" ", "");
					ShipRq.shipment.deliveryspec.sender.addressdetails.countrycode = TI.Origin.Country.NullOrEmpty() ? "CA" : TI.Origin.Country;
		
					log.LogDebug("Setting destination address...", true);
					ShipRq.shipment.deliveryspec.destination = new shipmentservice.DestinationType();
					ShipRq.shipment.deliveryspec.destination.name = TI.Consignee.Contact;
					ShipRq.shipment.deliveryspec.destination.company = TI.Consignee.Company;
					ShipRq.shipment.deliveryspec.destination.clientvoicenumber = TI.Consignee.Phone;
					ShipRq.shipment.deliveryspec.destination.addressdetails = new shipmentservice.DestinationAddressDetailsType();
					ShipRq.shipment.deliveryspec.destination.addressdetails.addressline1 = TI.Consignee.Address.TryGet(0);
					ShipRq.shipment.deliveryspec.destination.addressdetails.addressline2 = TI.Consignee.Address.TryGet(1);
					ShipRq.shipment.deliveryspec.destination.addressdetails.city = TI.Consignee.City;
					ShipRq.shipment.deliveryspec.destination.addressdetails.provstate = TI.Consignee.State;
					// The consignee postal code is stripped of spaces and the country defaults to
					// CA in the same way as the sender's.
					ShipRq.shipment.deliveryspec.destination.addressdetails.postalzipcode = TI.Consignee.Zip.Replace(" ", "");
					ShipRq.shipment.deliveryspec.destination.addressdetails.countrycode = TI.Consignee.Country.NullOrEmpty() ? "CA" : TI.Consignee.Country;
					// Special instructions from COMMON go into the destination's additional
					// address information.
					ShipRq.shipment.deliveryspec.destination.additionaladdressinfo = XRq.ReadXPath("//COMMON/SPECIAL_INSTRUCTIONS");

					log.LogDebug("Setting service options...", true);
					List<shipmentservice.OptionType> RqOptions = new List<shipmentservice.OptionType>();

					// The signature option matches Rate. Insurance here is decided by
					// CheckSpecialServiceFlag against YesValues, not by Rate's fixed Y, YES and
					// TRUE token list.
					Temp.Str[1] = XRq.ReadXPath("//COMMON//SIGNATURE_OPTION");
					if (Temp.Str[1].ToUpper().Equals("REQUIRED"))
					{
						shipmentservice.OptionType sig = new shipmentservice.OptionType();
						sig.optioncode = "SO";
						RqOptions.Add(sig);
					}

					if (LGXCommon.CheckSpecialServiceFlag(XRq.ReadXPath("//COMMON/INSURED"), LGXCommon.YesValues))
					{
						shipmentservice.OptionType cov = new shipmentservice.OptionType();
						cov.optioncode = "COV";
						cov.optionamount = decimal.Parse(XRq.ReadXPath("//PACKAGE/INSURED_AMOUNT", "0"));
						cov.optionamountSpecified = true;
						RqOptions.Add(cov);
					}

					if (RqOptions.Count > 0)
						ShipRq.shipment.deliveryspec.options = RqOptions.ToArray();

					Temp.Int[0] = 1;
					// Package selection, weight conversion, rounding and dimension rules are the
					// same as in Rate. Only the request types differ, so a change to one copy has
					// to be made in the other.
					int.TryParse(XRq.ReadXPath("//PACKAGES/CURRENT_PACKAGE", "1"), out Temp.Int[0]);
					Temp.Int[1] = 0;
					XElement XPkg = null;
					foreach (XElement X in XRq.XPathSelectElements("//PACKAGES/PACKAGE"))
					{
						int iPkgQty = int.Parse(X.ReadXElement("QUANTITY", "1"));
						for (int i=0;i<iPkgQty;i++)
						{
							Temp.Int[1]++;
							if (Temp.Int[1] == Temp.Int[0])
							{
								XPkg = X;
								break;
							}
						}

						if (XPkg != null) { break; }
					}

					if (XPkg != null)
					{
						log.LogDebug("Setting package info...", true);
						foreach (var O in RqOptions) if (O.optioncode == "COV") O.optionamount = decimal.Parse(XPkg.ReadXElement("INSURED_AMOUNT", "0"));
						log.LogDebug(XPkg.ToString(), false);
						decimal d = decimal.Parse(XPkg.ReadXElement("WEIGHT", "0"));
						if (LGX.Config.Element(CarrierID).TryGetElementValue("CONVERT_TO_KG", "Y").ToUpper().StartsWith("Y"))
							d /= new decimal(220462, 0, 0, false, 5);

						shipmentservice.ParcelCharacteristicsType wtAndDims = new shipmentservice.ParcelCharacteristicsType();
						d = (decimal)TalvaTo.MathTools.RoundUp((int)(d * 10000), 10) / 10000;
						wtAndDims.weight = d;

						Temp.Str[0] = XPkg.GetElementValueOrDefault("DIMENSION", XPkg.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
						if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
						{
							if (Temp.Dec[1] > 0 && Temp.Dec[2] > 0 && Temp.Dec[3] > 0)
							{
								if (LGX.Config.Element(CarrierID).TryGetElementValue("CONVERT_TO_CM", "Y").ToUpper().StartsWith("Y"))
								{
									Temp.Dec[1] = Temp.Dec[1] * new decimal(254, 0, 0, false, 2);
									Temp.Dec[2] = Temp.Dec[2] * new decimal(254, 0, 0, false, 2);
									Temp.Dec[3] = Temp.Dec[3] * new decimal(254, 0, 0, false, 2);
								}

								wtAndDims.dimensions = new shipmentservice.ParcelCharacteristicsTypeDimensions();
								wtAndDims.dimensions.length = System.Math.Round(Temp.Dec[1], 1);
								wtAndDims.dimensions.width = System.Math.Round(Temp.Dec[2], 1);
								wtAndDims.dimensions.height = System.Math.Round(Temp.Dec[3], 1);
							}
						}

						ShipRq.shipment.deliveryspec.parcelcharacteristics = wtAndDims;
					}

					log.LogDebug("Setting printing info...", true);
					// ZPL on 4x6 stock is the starting choice. The encoding can then be replaced
					// by the label type below, but the 4x6 output format stays.
					ShipRq.shipment.deliveryspec.printpreferences = new shipmentservice.PrintPreferencesType();
					ShipRq.shipment.deliveryspec.printpreferences.encoding = shipmentservice.PrintPreferencesTypeEncoding.ZPL;
					ShipRq.shipment.deliveryspec.printpreferences.encodingSpecified = true;
					ShipRq.shipment.deliveryspec.printpreferences.outputformat = shipmentservice.PrintPreferencesTypeOutputformat.Item4x6;
					ShipRq.shipment.deliveryspec.printpreferences.outputformatSpecified = true;
					try
					{
						// The label type is taken from the request's LABEL_TYPE, else the
						// shipper's LABEL_TYPE, else the configuration's, else "PDF". Enum.Parse
						// is case-sensitive, and a value that names no encoding member is only
						// logged, leaving ZPL in place.
						Temp.Str[1] = XRq.ReadXPath("//LABEL_TYPE", TI.Shipper.GetElement("LABEL_TYPE", LGX.Config.ReadXPath("//LABEL_TYPE", "PDF")));
						ShipRq.shipment.deliveryspec.printpreferences.encoding = (shipmentservice.PrintPreferencesTypeEncoding)Enum.Parse(typeof(shipmentservice.PrintPreferencesTypeEncoding), Temp.Str[1]);
					}
					catch (Exception)
					{
						log.LogDebug($"Error setting label type to {Temp.Str[1]}", true);
					}

					ShipRq.shipment.deliveryspec.preferences = new shipmentservice.PreferencesType();
					// The label shows packing instructions and hides both the postage rate and the
					// insured value.
					ShipRq.shipment.deliveryspec.preferences.showpackinginstructions = true;
					ShipRq.shipment.deliveryspec.preferences.showpostagerate = false;
					ShipRq.shipment.deliveryspec.preferences.showpostagerateSpecified = true;
					ShipRq.shipment.deliveryspec.preferences.showinsuredvalue = false;
					ShipRq.shipment.deliveryspec.preferences.showinsuredvalueSpecified = true;

					List<XElement> references = new List<XElement>();
					// REFERENCE elements are read from the first COMMON element. If there is no
					// COMMON, the exception is swallowed and the list stays empty, which selects
					// the fallback branch.
					try { references = XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE").ToList(); }
					catch { }

					ShipRq.shipment.deliveryspec.references = new shipmentservice.ReferencesType();
					if(references.Count > 0)
					{
						// The first two REFERENCE values fill customer references 1 and 2, and any
						// further references are ignored.
						ShipRq.shipment.deliveryspec.references.customerref1 = references[0].GetElementValueOrDefault("VALUE", "");
						if (references.Count > 1)
							ShipRq.shipment.deliveryspec.references.customerref2 = references[1].GetElementValueOrDefault("VALUE", "");
						// The cost centre is the VALUE of the first REFERENCE typed DEPT, else
						// COMMON/DEPARTMENT.
						Temp.Xml[1] = references.Where(x => x.GetElementValueOrDefault("TYPE", "") == "DEPT").FirstOrDefault();
						if (Temp.Xml[1] != null)
							ShipRq.shipment.deliveryspec.references.costcentre = Temp.Xml[1].GetElementValueOrDefault("VALUE", null);
						else
							ShipRq.shipment.deliveryspec.references.costcentre = XRq.ReadXPath("//COMMON/DEPARTMENT");
					}
					else
					{
						// Without REFERENCE elements, the flat REFERENCE1, REFERENCE2 and
						// DEPARTMENT fields are used instead.
						ShipRq.shipment.deliveryspec.references.customerref1 = XRq.ReadXPath("//COMMON/REFERENCE1");
						ShipRq.shipment.deliveryspec.references.customerref2 = XRq.ReadXPath("//COMMON/REFERENCE2");
						ShipRq.shipment.deliveryspec.references.costcentre = XRq.ReadXPath("//COMMON/DEPARTMENT");
					}

					ShipRq.shipment.deliveryspec.settlementinfo = new shipmentservice.SettlementInfoType();
					// Payment is by account under the shipper's contract. A paid-by customer is
					// sent only when PAIDBYNUMBER is non-empty, so an empty value leaves the field
					// out.
					ShipRq.shipment.deliveryspec.settlementinfo.contractid = TI.Shipper.Xml.GetElementValueOrDefault("CONTRACT", "");
					ShipRq.shipment.deliveryspec.settlementinfo.intendedmethodofpayment = "Account";
					Temp.Str[1] = TI.Shipper.Xml.GetElementValueOrDefault("PAIDBYNUMBER", "");
					if (!Temp.Str[1].NullOrEmpty())
						ShipRq.shipment.deliveryspec.settlementinfo.paidbycustomer = Temp.Str[1];

					try
					{
						// The same timestamp-free binding rebuild as in Rate, done before the
						// service call.
						var bindingElements = ShipClient.Endpoint.Binding.CreateBindingElements();
						bindingElements.Find<System.ServiceModel.Channels.SecurityBindingElement>().IncludeTimestamp = false;
						ShipClient.Endpoint.Binding = new System.ServiceModel.Channels.CustomBinding(bindingElements);
						if (log.GetLevel() >= Logger.Level.DEBUG)
							log.LogDebug($"Request:\n{XML.GetXmlFromObject(ShipRq)}", true);

						shipmentservice.createshipmentresponse ShipRs = ShipClient.CreateShipment(ShipRq);

						if (log.GetLevel() >= Logger.Level.DEBUG)
							log.LogDebug($"Response:\n{XML.GetXmlFromObject(ShipRs)}", true);

						// A ShipmentInfoDetailType reply means the shipment exists. Any other
						// reply is read as messages and returned as ERROR elements.
						if (ShipRs.Item.GetType() == typeof(shipmentservice.ShipmentInfoDetailType))
						{
							shipmentservice.ShipmentInfoDetailType siDetail = (shipmentservice.ShipmentInfoDetailType)ShipRs.Item;
							// The shipment ID becomes the shipment number and CARRIER_SHIPMENT_ID,
							// and the group ID is returned as PICKUP_NUMBER. The single package
							// gets the tracking PIN and holds every document.
							Shipment OShp = new Shipment(siDetail.shipmentid);
							LGXCommon.Add(OShp.Other, "CARRIER_SHIPMENT_ID", siDetail.shipmentid);
							LGXCommon.Add(OShp.Other, "PICKUP_NUMBER", siDetail.groupid);
							OShp.Packages.Add(new Package(siDetail.trackingpin));
							foreach (shipmentservice.ArtifactType Doc in siDetail.artifacts)
							{
								try
								{
									log.LogDebug($"GetArtifact {Doc.artifactid}...", true);
									artifactservice.getartifactresponseArtifactdata RsDoc = GetArtifact(Doc.artifactid, TI);
									// The image type is the last part of the upper-cased MIME
									// type, so "application/pdf" is stored as "PDF".
									OShp.Packages[0].Documents.Add(new Document(RsDoc.image, RsDoc.mimetype.ToUpper().Split('/').Last()));
								}
								catch (Exception ex)
								{
									// For each artifact that fails to download, an ERROR is added
									// and a Void is sent for the whole shipment.
									// MASTER_TRACKING_NUMBER carries the shipment ID that Void
									// sends as the shipment to cancel. The void result is wrapped
									// in VOID_RESPONSE, the loop moves on to any remaining
									// artifacts, and the Shipment element is still added after the
									// loop.
									log.LogError($"{ex}", true);
									XRs.Add(new XElement("ERROR", new XElement("MESSAGE", "There was a problem retrieving the label.")));
									XElement VoidRq = new XElement("VOIDREQUEST");
									VoidRq.Add(new XElement("SHIPPER", TI.Shipper.ID));
									VoidRq.Add(new XElement("SERVICE", TI.Service.LgxId));
									VoidRq.Add(new XElement("TRACKING_NUMBER", siDetail.trackingpin));
									VoidRq.Add(new XElement("MASTER_TRACKING_NUMBER", siDetail.shipmentid));
									XRs.Add(new XElement("VOID_RESPONSE", Void(VoidRq)));
								}
							}
							XRs.Add(OShp.Xml);
						}
						else
						{
							shipmentservice.messages m = (shipmentservice.messages)ShipRs.Item;
							foreach (shipmentservice.messagesMessage message in m.message)
							{
								XRs.Add(LGXCommon.CreateXError(message.description, message.code));
							}
						}
					}
					catch(FaultException ex)
					{
						// A SOAP fault keeps its code name. These inner errors are not logged
						// individually; they appear only in the DEBUG result dump.
						XRs.Add(LGXCommon.CreateXError(ex.Message, ex.Code.Name));
					}
					catch (Exception ex)
					{
						XRs.Add(LGXCommon.CreateXError(ex.Message, null));
					}
				}
			}
			catch (Exception ex)
			{
				// Catches failures while building the request, such as a missing SERVICE element
				// or the URL lookup, and returns them as a single ERROR element.
				XRs.Add(LGXCommon.CreateXError(ex.Message, null));
			}

			if (log.GetLevel() >= Logger.Level.DEBUG)
			{
				foreach (XElement xe in XRs) log.LogDebug(xe.ToString(), false);
			}

			log.LogInfo(string.Format("{0}.Ship() end.", ClassName), true);

			return XRs;
		}

		/// <summary>
		/// Cancels one shipment by its shipment ID. A true reply gives a RESULT of SUCCESS, carrier
		/// messages give ERROR elements with CODE and MESSAGE, and exceptions give ERROR elements.
		/// Ship also calls this to roll back a shipment whose documents could not be downloaded.
		/// </summary>
		public List<XElement> Void(XElement XRq)
		{
			log.LogInfo(string.Format("{0}.Void() start.", ClassName), true);
			log.LogDebug(string.Format("{0}", XRq), false);

			List<XElement> XRs = new List<XElement>();
			if (!Initialized)
			{
				XRs.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
				return XRs;
			}

			ShipTransactionInfo TI = null;
			try { TI = LGX.InitializeTransactionInfo(XRq); }
			catch (Exception ex)
			{
				log.LogError(ex.Message, true);
				log.LogDebug(string.Format("{0}", ex), false);
				XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
				return XRs;
			}

			try
			{
				log.LogDebug("Build xml transaction...", true);
				shipmentservice.voidshipmentrequest wsRq = new shipmentservice.voidshipmentrequest();
				// The account and the credentials below come from GetShipperSetting for the
				// shipper ID, not from the TI.Shipper fields that Rate and Ship use, so they must
				// be present in the shipper settings.
				wsRq.mailedby = LGX.GetShipperSetting(CarrierID, TI.Shipper.ID, "ACCOUNT", "");
				// The shipment ID to void is read from MASTER_TRACKING_NUMBER, which Ship fills
				// with the carrier shipment ID when it rolls back.
				wsRq.shipmentid = XRq.ReadXPath("//MASTER_TRACKING_NUMBER");
				log.LogDebug(string.Format("Request:\n{0}", TalvaTo.XML.GetXmlFromObject(wsRq)), true);

				Temp.Str[0] = "";
				try
				{
					Temp.Str[1] = $"{ClassName}_ShipmentService_URL_{TI.ServerEnvironment}";
					Temp.Str[0] = Properties.Settings.Default.Properties[Temp.Str[1]].DefaultValue.ToString();
					log.LogDebug($"URL ({Temp.Str[1]}): {Temp.Str[0]}", true);
				}
				catch (Exception ex)
				{
					log.LogError($"Unable to determine URL for {Temp.Str[1]}", true);
					log.LogDebug($"{ex}", true);
					throw new Exception("Unable to determine URL");
				}

				using (shipmentservice.ShipmentPortTypeClient wsClient = new shipmentservice.ShipmentPortTypeClient("ShipmentPort", Temp.Str[0]))
				{
					wsClient.ClientCredentials.UserName.UserName = LGX.GetShipperSetting(CarrierID, TI.Shipper.ID, "APIUSERNAME", "");
					wsClient.ClientCredentials.UserName.Password = LGX.GetShipperSetting(CarrierID, TI.Shipper.ID, "APIPASSWORD", "");

					try
					{
						var bindingElements = wsClient.Endpoint.Binding.CreateBindingElements();
						bindingElements.Find<System.ServiceModel.Channels.SecurityBindingElement>().IncludeTimestamp = false;
						wsClient.Endpoint.Binding = new System.ServiceModel.Channels.CustomBinding(bindingElements);

						shipmentservice.voidshipmentresponse wsRs = wsClient.VoidShipment(wsRq);
						log.LogDebug(string.Format("Response:\n{0}", TalvaTo.XML.GetXmlFromObject(wsRs)), true);
						// A boolean reply adds SUCCESS only when it is true. A false reply adds
						// nothing, so the caller gets an empty list.
						if (wsRs.Item.GetType() == typeof(bool))
						{
							bool vr = (bool)wsRs.Item;
							if (vr) XRs.Add(new XElement("RESULT", "SUCCESS"));
						}
						else
						{
							shipmentservice.messages m = (shipmentservice.messages)wsRs.Item;
							foreach (shipmentservice.messagesMessage message in m.message)
							{
								// Unlike Rate and Ship, these errors are built inline with CODE
								// and MESSAGE children instead of through CreateXError.
								XRs.Add(new XElement("ERROR", new XElement("CODE", message.code), new XElement("MESSAGE", message.description)));
							}
						}
					}
					catch (Exception ex)
					{
						log.LogError(ex.Message, true);
						log.LogDebug(string.Format("{0}", ex), true);
						XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
					}
				}
			}
			catch (Exception ex)
			{
				// This outer ERROR holds the message as text directly, with no MESSAGE child,
				// unlike the other ERROR elements returned here.
				XRs.Add(new XElement("ERROR", ex.Message));
			}

			if (log.GetLevel() >= Logger.Level.DEBUG)
			{
				log.LogDebug("Result:", true);
				foreach (XElement xe in XRs) log.LogDebug(xe.ToString(), false);
			}

			log.LogInfo(string.Format("{0}.Void() end.", CarrierID), true);

			return XRs;
		}

		/// <summary>
		/// Transmits the shipper's shipment groups for the requested ship dates, or fetches the
		/// existing manifests when there is nothing to transmit. It then polls for each manifest's
		/// artifact ID and downloads its document. The results are transmit errors followed by INFO
		/// and MANIFEST elements, and each MANIFEST carries ARTIFACT_ID, PO_NUMBER, DOCUMENT or its
		/// own ERROR.
		/// </summary>
		public List<XElement> Close(XElement XRq)
		{
			if (log.GetLevel() < Logger.Level.DEBUG) log.LogInfo(string.Format("{0}.Close() start...", ClassName), true);
			else log.LogDebug(string.Format("{0}.Close() start:\n{1}", ClassName, XRq), true);

			List<XElement> XRs = new List<XElement>();
			if (!Initialized)
			{
				XRs.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
				return XRs;
			}

			ShipTransactionInfo TI = null;
			try { TI = LGX.InitializeTransactionInfo(XRq); }
			catch (Exception ex)
			{
				log.LogError(ex.Message, true);
				log.LogDebug(string.Format("{0}", ex), false);
				XRs.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
				return XRs;
			}

			try
			{
				log.LogDebug("Generate close IDs...", true);
				List<string> CloseIDs = new List<string>();


				// The range starts inverted, with start at MaxValue and end at MinValue, so the
				// first date sets both ends and later dates can only widen it. With no SHIP_DATE
				// elements the range stays inverted and no group IDs are sent.
				manifestservice.getmanifestsrequest CLRq = new manifestservice.getmanifestsrequest();
				CLRq.start = DateTime.MaxValue;
				CLRq.end = DateTime.MinValue;
				CLRq.endSpecified = true;
				foreach (XElement shp in XRq.Descendants("SHIP_DATE"))
				{
					// An unparsable SHIP_DATE counts as today.
					Temp.DateTime[1] = DateTime.Today;
					if (DateTimeTools.TryParseDateString(shp.Value, out Temp.DateTime[2]))
						Temp.DateTime[1] = Temp.DateTime[2];
					if (Temp.DateTime[1] < CLRq.start) CLRq.start = Temp.DateTime[1];
					if (Temp.DateTime[1] > CLRq.end) CLRq.end = Temp.DateTime[1];
					// The IDs use the same shipper-ID-plus-yyyyMMdd pattern that Ship assigns as
					// the group ID. Two SHIP_DATE values on the same day produce one ID.
					Temp.Str[1] = $"{TI.Shipper.ID}_{Temp.DateTime[1].ToString("yyyyMMdd")}";
					if (!CloseIDs.Contains(Temp.Str[1]))
						CloseIDs.Add(Temp.Str[1]);
				}
				log.LogDebug($"Close IDs: {string.Join(", ", CloseIDs)}", true);

				Temp.Str[0] = "";
				try
				{
					Temp.Str[1] = $"{ClassName}_ManifestService_URL_{TI.ServerEnvironment}";
					Temp.Str[0] = Properties.Settings.Default.Properties[Temp.Str[1]].DefaultValue.ToString();
					log.LogDebug($"URL ({Temp.Str[1]}): {Temp.Str[0]}", true);
				}
				catch (Exception ex)
				{
					log.LogError($"Unable to determine URL for {Temp.Str[1]}", true);
					log.LogDebug($"{ex}", true);
					throw new Exception("Unable to determine URL");
				}

				using (manifestservice.ManifestPortTypeClient CLClient = new manifestservice.ManifestPortTypeClient("ManifestPort", Temp.Str[0]))
				{
					// Credentials come from the shipper's GetElement values, empty when absent.
					CLClient.ClientCredentials.UserName.UserName = TI.Shipper.GetElement("APIUSERNAME", "");
					CLClient.ClientCredentials.UserName.Password = TI.Shipper.GetElement("APIPASSWORD", "");

					// The stopwatch times the service calls so that artifact-ID requests can be
					// spaced out and the retry time limited.
					Stopwatch toStopWatch = new Stopwatch();
					toStopWatch.Start();
					long tolastactivity = 0;
					long tolongestactivity = 0;
					try
					{
						var bindingElements = CLClient.Endpoint.Binding.CreateBindingElements();
						bindingElements.Find<System.ServiceModel.Channels.SecurityBindingElement>().IncludeTimestamp = false;
						CLClient.Endpoint.Binding = new System.ServiceModel.Channels.CustomBinding(bindingElements);

						log.LogDebug($"Creating transmit request for {TI.Shipper.ID}...", true);
						manifestservice.transmitshipmentsrequest TSRq = new manifestservice.transmitshipmentsrequest();
						TSRq.transmitset = new manifestservice.ShipmentTransmitSetType();
						TSRq.locale = "EN";
						TSRq.mailedby = TI.Shipper.Account;
						// The shipping point is SHIPPINGPOINT, else the shipper's postal code,
						// which is sent here without removing spaces.
						TSRq.transmitset.requestedshippingpoint = TI.Shipper.GetElement("SHIPPINGPOINT", TI.Shipper.Zip);
						TSRq.transmitset.cpcpickupindicator = true;
						TSRq.transmitset.cpcpickupindicatorSpecified = true;
						TSRq.transmitset.detailedmanifests = true;
						TSRq.transmitset.methodofpayment = "Account";
						TSRq.transmitset.manifestaddress = new manifestservice.ManifestAddressType();
						TSRq.transmitset.manifestaddress.manifestcompany = TI.Shipper.Company;
						TSRq.transmitset.manifestaddress.manifestname = TI.Shipper.Contact;
						TSRq.transmitset.manifestaddress.phonenumber = TI.Shipper.Phone;
						TSRq.transmitset.manifestaddress.addressdetails = new manifestservice.AddressDetailsType();
						TSRq.transmitset.manifestaddress.addressdetails.addressline1 = TI.Shipper.Address.TryGet(0);
						TSRq.transmitset.manifestaddress.addressdetails.addressline2 = TI.Shipper.Address.TryGet(1);
						TSRq.transmitset.manifestaddress.addressdetails.city = TI.Shipper.City;
						TSRq.transmitset.manifestaddress.addressdetails.provstate = TI.Shipper.State;
						TSRq.transmitset.manifestaddress.addressdetails.postalzipcode = TI.Shipper.Zip;
						// The country must parse as a member of the generated country-code enum,
						// with CA used when it is empty. Enum.Parse throws for an unknown code and
						// the close fails with the generic transmit error.
						TSRq.transmitset.manifestaddress.addressdetails.countrycode = (manifestservice.AddressDetailsTypeCountrycode)Enum.Parse(typeof(manifestservice.AddressDetailsTypeCountrycode), TI.Shipper.Country.NullOrEmpty() ? "CA" : TI.Shipper.Country);
						TSRq.transmitset.manifestaddress.addressdetails.countrycodeSpecified = true;
						// Only the groups built from the request's ship dates are transmitted.
						TSRq.transmitset.groupids = CloseIDs.ToArray();
						if (log.GetLevel() >= Logger.Level.DEBUG)
							log.LogDebug($"Request:\n{XML.GetXmlFromObject(TSRq)}", true);
						manifestservice.transmitshipmentsresponse TSRs = CLClient.TransmitShipments(TSRq);

						if (log.GetLevel() >= Logger.Level.DEBUG)
							log.LogDebug($"Response:\n{XML.GetXmlFromObject(TSRs)}", true);
						log.LogDebug($"Response item type: {TSRs.Item.GetType()}", true);
						// The time of the transmit reply starts the five-second spacing for the
						// first artifact-ID request.
						tolastactivity = toStopWatch.ElapsedMilliseconds;
						tolongestactivity = tolastactivity;
						List<XElement> XLog = new List<XElement>();
						manifestservice.ManifestsType manifests = null;
						if (TSRs.Item.GetType() == typeof(manifestservice.messages))
						{
							manifestservice.messages m = (manifestservice.messages)TSRs.Item;
							foreach (manifestservice.messagesMessage message in m.message)
							{
								Temp.Str[1] = message.description;
								Temp.Str[2] = message.code;
								log.LogInfo($"{Temp.Str[1]} ({Temp.Str[2]})", true);
								// 9122 is the service's "nothing to transmit" code. In that case
								// the existing manifests for the date range are fetched instead,
								// so their documents can still be returned. Any other message is
								// a transmit error and is returned as such.
								if (Temp.Str[2] == "9122") //Nothing to transmit
									Temp.Str[1] = "Nothing to transmit.";
								else
								{
									// Any message other than the one handled above becomes an
									// ERROR and skips the manifest lookup for that message.
									XRs.Add(LGXCommon.CreateXError(Temp.Str[1], Temp.Str[2]));
									continue;
								}
								XLog.Add(new XElement("INFO", new XElement("MESSAGE", Temp.Str[1]), new XElement("CODE", Temp.Str[2])));

								// The manifest lookup reuses the date range built from SHIP_DATE
								// values. It runs once for each matching message, and only a
								// ManifestsType reply is kept.
								CLRq.locale = "EN";
								CLRq.mailedby = TI.Shipper.Account;
								if (log.GetLevel() >= Logger.Level.DEBUG)
									log.LogDebug($"Request:\n{XML.GetXmlFromObject(CLRq)}", true);
								manifestservice.getmanifestsresponse CLRs = CLClient.GetManifests(CLRq);

								if (log.GetLevel() >= Logger.Level.DEBUG)
									log.LogDebug($"Response:\n{XML.GetXmlFromObject(CLRs)}", true);
								log.LogDebug($"Response item type: {CLRs.Item.GetType()}", true);

								if (CLRs.Item.GetType().Equals(typeof(manifestservice.ManifestsType)))
									manifests = (manifestservice.ManifestsType)CLRs.Item;
							}
						}

						// When the transmit did not lead to a lookup result, a transmit reply that
						// is itself a manifest list is used.
						if (manifests == null)
							if (TSRs.Item.GetType().Equals(typeof(manifestservice.ManifestsType)))
								manifests = (manifestservice.ManifestsType)TSRs.Item;

						// Every manifest ID becomes a MANIFEST element in XLog, which is polled
						// and filled in below.
						if (manifests != null)
							foreach (string manifest in manifests.manifestid)
								XLog.Add(new XElement("MANIFEST", new XElement("MANIFEST_NUMBER", manifest)));

						foreach(XElement CL in XLog.Where(X => X.Name.LocalName == "MANIFEST"))
						{
							string manifestid = CL.GetElementValueOrDefault("MANIFEST_NUMBER", null);
							// A MANIFEST with an empty number is skipped and returned as it is.
							if (manifestid.NullOrEmpty())
							{
								log.LogDebug("No manifest #, skipping...", true);
								continue;
							}

							log.LogDebug($"Request artifact ID for {manifestid}...", true);
							manifestservice.getmanifestartifactidrequest CARq = new manifestservice.getmanifestartifactidrequest();
							CARq.locale = "EN";
							CARq.mailedby = TI.Shipper.Account;
							CARq.manifestid = manifestid;

							bool artifactcreated = false;
							// The start time for this manifest only; the retry limit below is
							// measured from here.
							long activitystarted = toStopWatch.ElapsedMilliseconds;
							while (!artifactcreated)
							{
								// Each artifact-ID request waits, sleeping in 500 ms steps, until
								// at least five seconds have passed since the previous service
								// reply. If the transmit reply came at 1200 ms, the first request
								// goes out no earlier than 6200 ms.
								if (tolastactivity > 0)
								{
									log.LogDebug("Allow at least 5 seconds before requesting artifact ID...", true);
									while (toStopWatch.ElapsedMilliseconds - tolastactivity < 5000) System.Threading.Thread.Sleep(500);
								}

								if (log.GetLevel() >= Logger.Level.DEBUG)
									log.LogDebug($"Request:\n{XML.GetXmlFromObject(CARq)}", true);
								manifestservice.getmanifestartifactidresponse CARs = CLClient.GetManifestArtifactId(CARq);

								if (log.GetLevel() >= Logger.Level.DEBUG)
									log.LogDebug($"Response:\n{XML.GetXmlFromObject(CARs)}", true);
								// Each reply resets the spacing clock, so retries go out about
								// five seconds after the previous answer.
								tolastactivity = toStopWatch.ElapsedMilliseconds;
								tolongestactivity = tolastactivity;
								// A ManifestType reply supplies the artifact ID and PO number and
								// ends polling for this manifest.
								if (CARs.Item.GetType() == typeof(manifestservice.ManifestType))
								{
									manifestservice.ManifestType ManifestInfo = (manifestservice.ManifestType)CARs.Item;
									CL.Add(new XElement("ARTIFACT_ID", ManifestInfo.artifactid));
									CL.Add(new XElement("PO_NUMBER", ManifestInfo.ponumber));
									artifactcreated = true;
									break;
								}
								else
								{
									manifestservice.messages m = (manifestservice.messages)CARs.Item;
									//9153: Error transmitting manifest, the request was not processed because of a system or communication issue; try again in several minutes.
									if (m.message.Count(X => X.code.Equals("9153")) > 0)
									{
										// On the busy code, polling repeats until more than 30
										// seconds have passed since this manifest's polling began,
										// then adds a timeout ERROR to the manifest and stops.
										if (toStopWatch.ElapsedMilliseconds - activitystarted > 30000)
										{
											CL.Add(LGXCommon.CreateXError("Timeout waiting for transmit process to complete.", null));
											break;
										}
									}
									else
									{
										// Any other message ends polling for this manifest, and
										// its messages go to the top-level result instead of onto
										// the manifest.
										foreach (manifestservice.messagesMessage message in m.message)
										{
											XRs.Add(LGXCommon.CreateXError(message.description, message.code));
										}
										break;
									}
								}
							}

							// A document is fetched only when an artifact ID was found. A
							// download that fails adds its error to this manifest, and the
							// other manifests and their documents are still returned.
							if (CL.GetElementValueOrDefault("ARTIFACT_ID", null) != null)
							{
								try
								{
									artifactservice.getartifactresponseArtifactdata artifact = GetArtifact(CL.GetElementValueOrDefault("ARTIFACT_ID", null), TI);
									CL.Add(new XElement("DOCUMENT", new XElement("DATA", artifact.image), new XElement("IMAGETYPE", artifact.mimetype.ToUpper().Split('/').Last())));
								}
								catch (Exception ex)
								{
									CL.Add(LGXCommon.CreateXError(ex.Message, null));
								}
							}
						}

						// INFO and MANIFEST entries are appended after any transmit errors, in the
						// order they were created.
						if (XLog.Count > 0)
						{
							foreach (XElement X in XLog)
								XRs.Add(X);
						}
					}
					catch(Exception ex)
					{
						// Any exception during transmit or polling adds one generic "Error
						// transmitting manifest." element. The exception text is only logged, and
						// entries already in XLog are not returned.
						XRs.Add(LGXCommon.CreateXError("Error transmitting manifest.", null));
						log.LogError($"Error transmitting manifest: {ex.Message}", true);
					}
				}
			}
			catch (Exception ex)
			{
				XRs.Add(LGXCommon.CreateXError("Error transmitting manifest.", null));
				log.LogError($"Error transmitting manifest: {ex.Message}", true);
			}

			if (log.GetLevel() >= Logger.Level.DEBUG)
			{
				log.LogDebug("Result:", true);
				foreach (XElement xe in XRs) log.LogDebug(xe.ToString(), false);
			}

			log.LogInfo(string.Format("{0}.Close() end.", CarrierID), true);

			return XRs;
		}

		/// <summary>
		/// Downloads one artifact from the artifact service and returns its data. It throws "There
		/// was an error downloading the document." on any failure, which Ship and Close catch per
		/// document.
		/// </summary>
		artifactservice.getartifactresponseArtifactdata GetArtifact(string ArtifactID, ShipTransactionInfo TI)
		{
			log.LogInfo($"{ClassName}.GetArtifact({ArtifactID}, {TI.Shipper.ID}) started.", true);

			artifactservice.getartifactresponseArtifactdata ArtifactInfo = null;

			try
			{
				// The key is "CANPOST_ArtifactService_URL_" plus the environment. A missing key
				// throws and is wrapped like every other failure.
				string url = Properties.Settings.Default.Properties[$"{ClassName}_ArtifactService_URL_{TI.ServerEnvironment.ToString()}"].DefaultValue.ToString();
				log.LogDebug($"URL[{TI.ServerEnvironment}]: {url}", true);
				using (artifactservice.ArtifactPortTypeClient ArtifactClient = new artifactservice.ArtifactPortTypeClient("ArtifactPort", url))
				{
					var bindingElements = ArtifactClient.Endpoint.Binding.CreateBindingElements();
					bindingElements.Find<System.ServiceModel.Channels.SecurityBindingElement>().IncludeTimestamp = false;
					ArtifactClient.Endpoint.Binding = new System.ServiceModel.Channels.CustomBinding(bindingElements);

					ArtifactClient.ClientCredentials.UserName.UserName = TI.Shipper.Xml.GetElementValueOrDefault("APIUSERNAME", "");
					ArtifactClient.ClientCredentials.UserName.Password = TI.Shipper.Xml.GetElementValueOrDefault("APIPASSWORD", "");

					artifactservice.getartifactrequest ArtifactRq = new artifactservice.getartifactrequest();
					ArtifactRq.artifactid = ArtifactID;
					if (log.GetLevel() >= Logger.Level.DEBUG)
						log.LogDebug($"Request:\n{XML.GetXmlFromObject(ArtifactRq)}", true);
					artifactservice.getartifactresponse ArtifactRs = ArtifactClient.GetArtifact(ArtifactRq);

					if (log.GetLevel() >= Logger.Level.DEBUG)
						log.LogDebug($"Response:\n{XML.GetXmlFromObject(ArtifactRs)}", true);
					// An artifactdata reply holds the image and MIME type. Otherwise every message
					// is logged before the exception is thrown.
					if (ArtifactRs.Item.GetType() == typeof(artifactservice.getartifactresponseArtifactdata))
					{
						ArtifactInfo = (artifactservice.getartifactresponseArtifactdata)ArtifactRs.Item;
						log.LogDebug($"Artifact downloaded: {ArtifactInfo.image.Length} bytes, {ArtifactInfo.mimetype}", true);
					}
					else
					{
						artifactservice.messages m = (artifactservice.messages)ArtifactRs.Item;
						foreach (artifactservice.messagesMessage message in m.message)
							log.LogError($"{message.description} ({message.code})", true);
						// This exception is caught by the generic catch below and rewrapped, so
						// callers see the generic text as the inner message. The service's
						// description and code reach only the log.
						throw new Exception("There was an error downloading the document.", new Exception($"{m.message[0].description} ({m.message[0].code})"));
					}
				}
			}
			catch (FaultException ex)
			{
				log.LogError(ex.Message, true);
				log.LogDebug($"{ex}", true);
				throw new Exception("There was an error downloading the document.", new Exception(ex.Message));
			}
			catch (Exception ex)
			{
				log.LogError(ex.Message, true);
				log.LogDebug($"{ex}", true);
				// Every failure, including the one thrown above, leaves as the same outer message
				// with the original message as the inner exception.
				throw new Exception("There was an error downloading the document.", new Exception(ex.Message));
			}

			log.LogInfo($"{ClassName}.GetArtifact({ArtifactID}, {TI.Shipper.ID}) done. ()", true);
			return ArtifactInfo;
		}

		/// <summary>
		/// Returns the artifact as an ARTIFACT element with DATA and IMAGETYPE instead of the raw
		/// data. It takes a shipping party and finds its environment through GetServerEnvironment,
		/// and its settings key has no class-name prefix: "ArtifactService_URL_" plus the
		/// environment.
		/// </summary>
		XElement GetArtifact(string ArtifactID, LGXCommon.ShippingParty Shipper)
		{
			log.LogInfo(string.Format("{0}.GetArtifact({1}, {2}) started.", CarrierID, ArtifactID, Shipper.ID), true);

			artifactservice.getartifactrequest RqArtifact = new artifactservice.getartifactrequest();
			XElement XRs = null;

			try
			{
				RqArtifact.artifactid = ArtifactID;
				log.LogDebug(string.Format("Request:\n{0}", TalvaTo.XML.GetXmlFromObject(RqArtifact)), true);

				LGXCommon.ServerEnvironment svrEnv = LGXCommon.GetServerEnvironment(Shipper.Xml);
				string URL = Properties.Settings.Default.Properties[$"ArtifactService_URL_{svrEnv}"].DefaultValue.ToString();
				using (artifactservice.ArtifactPortTypeClient RsClient = new artifactservice.ArtifactPortTypeClient("ArtifactPort", URL))
				{
					RsClient.ClientCredentials.UserName.UserName = Shipper.Xml.GetElementValueOrDefault("APIUSERNAME", "");
					RsClient.ClientCredentials.UserName.Password = Shipper.Xml.GetElementValueOrDefault("APIPASSWORD", "");

					var bindingElements = RsClient.Endpoint.Binding.CreateBindingElements();
					bindingElements.Find<System.ServiceModel.Channels.SecurityBindingElement>().IncludeTimestamp = false;
					RsClient.Endpoint.Binding = new System.ServiceModel.Channels.CustomBinding(bindingElements);

					artifactservice.getartifactresponse ArtifactRs = RsClient.GetArtifact(RqArtifact);

					log.LogDebug(string.Format("Response:\n{0}", TalvaTo.XML.GetXmlFromObject(ArtifactRs)), true);
					if (ArtifactRs.Item.GetType() == typeof(artifactservice.getartifactresponseArtifactdata))
					{
						// IMAGETYPE is derived the same way as in the other overload, from the
						// last part of the upper-cased MIME type.
						XRs = new XElement("ARTIFACT");
						artifactservice.getartifactresponseArtifactdata RsArtifact = (artifactservice.getartifactresponseArtifactdata)ArtifactRs.Item;
						XRs.Add(new XElement("DATA", RsArtifact.image));
						XRs.Add(new XElement("IMAGETYPE", RsArtifact.mimetype.ToUpper().Split('/').Last()));
					}
					else
					{
						artifactservice.messages m = (artifactservice.messages)ArtifactRs.Item;
						foreach (artifactservice.messagesMessage message in m.message)
							log.LogError(string.Format("{0} ({1})", message.description, message.code), true);
						// As in the other overload, the generic catch below rewraps this
						// exception, so the message detail is kept only in the log.
						throw new Exception("There was an error downloading the document.", new Exception(string.Format("{0} ({1})", m.message[0].description, m.message[0].code)));
					}
				}
			}
			catch (FaultException ex)
			{
				log.LogError(ex.Message, true);
				log.LogDebug(string.Format("{0}", ex), true);
				throw new Exception("There was an error downloading the document.", new Exception(ex.Message));
			}
			catch (Exception ex)
			{
				log.LogError(ex.Message, true);
				log.LogDebug(string.Format("{0}", ex), true);
				throw new Exception("There was an error downloading the document.", new Exception(ex.Message));
			}

			log.LogInfo(string.Format("{0}.GetArtifact({1}, {2}) done.", CarrierID, ArtifactID, Shipper.ID), true);

			return XRs;
		}

		public void EmbedDll()
		{
			// Unresolved assemblies are loaded from resources named CanadaPost.<name>.dll. When no
			// such resource exists, the handler returns null. Each call adds another handler.
			AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
			{
				// Only the simple assembly name is used, so a request for "Foo, Version=...,
				// Culture=neutral" looks for the resource "CanadaPost.Foo.dll".
				String resourceName = $"CanadaPost." + new AssemblyName(args.Name).Name + ".dll";
				using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
				{
					if (stream == null) return null;
					Byte[] assemblyData = new Byte[stream.Length];
					// The resource is read with a single Read call into a buffer the size of the
					// stream, and the assembly is loaded from those bytes, not from a file.
					stream.Read(assemblyData, 0, assemblyData.Length);
					Assembly _assembly = Assembly.Load(assemblyData);
					log.LogDebug(_assembly.FullName, true);
					return _assembly;
				}
			};
		}
	}
}
