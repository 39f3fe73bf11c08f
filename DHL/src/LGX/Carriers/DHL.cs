/*
 * Turns the host's XML rate and ship requests into JSON calls to the DHL REST API, and turns the
 * replies back into host XML results. The constructor takes its class name, config, carrier info
 * and logger from the host and then sets the static Initialized flag. Rate and Ship both start
 * with TransactionInit, which refuses to go on until that flag is set and builds a
 * ShipTransactionInfo (STI) from the request. Each then fills a request model from STI and the
 * request XML, and POSTs it with Basic credentials taken from shipper elements. A 4xx reply
 * becomes ERROR elements, and charges are read back with ParseCharges (rates) or
 * ParseCharges_Shipment (shipments). Exceptions raised while building, sending or parsing are
 * caught and returned as error elements. Ship also uses CreateCustomerDetails for the receiver,
 * payer and ultimate-consignee blocks.
 */
using IO.Swagger.Model;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Xml.Linq;
using System.Xml.XPath;

namespace LGX.Carriers
{
	/// <summary>
	/// Carrier engine built by the host with a reference to its interface; Rate and Ship are the
	/// two request entry points, and each returns a list of result or ERROR elements.
	/// </summary>
	public class DHL : LgxCommon.ICarrierEngine
	{
		/// <summary>
		/// Static, so it is shared by every instance: once any instance finishes its constructor,
		/// TransactionInit passes for all of them, and nothing in this class sets it back to false.
		/// </summary>
		public static bool Initialized = false;
		private static readonly HttpClient httpClient = new HttpClient();
		/// <summary>
		/// Scratch slots. Rate and Ship each declare their own local set per call.
		/// </summary>
		private static TalvaTo.TempVars tmp = new TalvaTo.TempVars(10);

		/// <summary>
		/// Host interface kept from the constructor; later used for InitializeTransactionInfo, the
		/// optional Proxy and the Config XML that Ship reads label settings from.
		/// </summary>
		private LgxCommon.LgxInterface LGX;
		private LgxCommon.ApiConfig DhlApiCfg;
		private static string Ini;

		#region Interface implementation

		/// <summary>
		/// These get-only properties are filled once in the constructor from the host's
		/// initialization lookup.
		/// </summary>
		public string CarrierClass { get; }
		public string CarrierName { get; }
		public LgxCommon.CarrierInfo CarrierInfo { get; }
		public XElement XCarrierConfig { get; }
		public TalvaTo.Logger Log { get; }
		public LgxCommon.LgxInterface LGXI { get { return LGX; } }

		/// <summary>
		/// Required constructor for carrier engine.
		/// </summary>
		/// <param name="LGXI">Interface to host LGX object.</param>
		public DHL(ref LgxCommon.LgxInterface LGXI)
		{
			LGX = LGXI;
			// The returned lookup is keyed by Type, so each cast below takes the single value the
			// host stored for that type; if a lookup or cast throws, the constructor ends before
			// the flag is set.
			var InitData = LGX.InitializeCarrierEngine(this);
			this.CarrierClass = (string) InitData[typeof(string)];
			this.XCarrierConfig = (XElement)InitData[typeof(XElement)];
			this.CarrierInfo = (LgxCommon.CarrierInfo)InitData[typeof(LgxCommon.CarrierInfo)];
			this.Log = (TalvaTo.Logger)InitData[typeof(TalvaTo.Logger)];
			DHL.Initialized = true;		// If we have made it this far
		}
		/// <summary>
		/// Gatekeeper run at the start of Rate and Ship: on failure it appends one ERROR element to
		/// XReturn and returns false, and on success STI holds the parsed transaction. The
		/// not-initialized error puts its text directly in ERROR, while a parsing failure wraps the
		/// exception message in a MESSAGE child.
		/// </summary>
		private bool TransactionInit(XElement XRequest, ref List<XElement> XReturn, ref LgxCommon.ShipTransactionInfo STI)
		{
			if (!DHL.Initialized)
			{
				XReturn.Add(new XElement("ERROR", string.Format("{0} not initialized.", CarrierName)));
				return false;
			}

			try
			{
				Log.LogDebug("Initialize transaction info...");
				// Any exception from the host's parsing is logged twice, as the short message at
				// error level and as the full exception text at debug level, before it becomes an
				// error element.
				STI = LGX.InitializeTransactionInfo(XRequest);
				Log.LogDebug("Transaction info initialized...");
			}
			catch (Exception ex)
			{
				Log.LogError(ex.Message);
				Log.LogDebug(string.Format("{0}", ex));
				XReturn.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Calls the Rate() method on the specified 
		/// request.
		/// </summary>
		/// <param name="XRq">Rate request element</param>
		/// <returns>XElement with rates (or error content).</returns>
		public List<XElement> Rate(XElement XRq)
		{
			// Rate fills an SLERateRequest from STI and the request XML, POSTs it to the rates
			// endpoint and reads back the product whose code matches the requested service. On
			// success the list holds one Shipment element; otherwise it holds error elements.
			Log.LogInfo(string.Format("{0}.Rate() start...", this.CarrierClass));
			Log.LogDebug(XRq.ToString());
			List<XElement> LXR = new List<XElement>();
			var tmp = new TalvaTo.TempVars(10);

			LgxCommon.ShipTransactionInfo STI = null;
			// On failure the list already holds the error element and is returned before the
			// end-of-method log lines run.
			if (!TransactionInit(XRq, ref LXR, ref STI)) return LXR;


			try
			{
				//set security
				ServicePointManager.Expect100Continue = true;
				// ServicePointManager settings are process-wide, so this affects every connection
				// opened through it in the process, not only this request.
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

				Log.LogInfo("Creating UPS Rate Request...");

				// Create the request
				SLERateRequest dhlRateRq = new SLERateRequest();
				TimeSpan dhlPickupTime;
				string[] sPickupTime;

				try
				{
					// PICKUPTIME is split on ':', and absent parts default to hour 16, minute 0
					// and second 0: "9:30" gives 09:30:00 and "17" gives 17:00:00. A non-numeric
					// part makes int.Parse throw, and the catch falls back to 16:00.
					sPickupTime = STI.Shipper.GetElement("PICKUPTIME", "16:00").Split(':');
					dhlPickupTime = new TimeSpan(int.Parse(TalvaTo.StringTools.TryGet(sPickupTime, 0, "16")),int.Parse(TalvaTo.StringTools.TryGet(sPickupTime, 1, "0")), int.Parse(TalvaTo.StringTools.TryGet(sPickupTime, 2, "0")));
				}
				catch
				{
					dhlPickupTime = new TimeSpan(16, 0, 0);
				}

				// TimeSpan accepts hours above 23, so a PICKUPTIME of "25:00" lands at 01:00 on
				// the next day.
				var dhlppDateTime = DateTime.Today.Add(dhlPickupTime);
				// DateTime.Today has Local kind and Add keeps it, so K prints the local offset
				// after the literal GMT, for example T16:00:00GMT-05:00 when the machine is five
				// hours behind UTC.
				dhlRateRq.PlannedShippingDateAndTime = dhlppDateTime.ToString("yyyy-MM-ddTHH:mm:ss'GMT'K");
				// Set for every rate request, whatever service is chosen.
				dhlRateRq.IsCustomsDeclarable = true;
				dhlRateRq.Accounts = new List<SLEAccount>();
				// The rate request carries only the shipper account; payer and duties accounts are
				// added only in Ship.
				dhlRateRq.Accounts.Add(new SLEAccount(SLEAccount.TypeCodeEnum.Shipper, STI.Shipper.Account));
				// Package weights and dimensions are passed on from the XML without conversion,
				// under the imperial unit system.
				dhlRateRq.UnitOfMeasurement = SLERateRequest.UnitOfMeasurementEnum.Imperial;

				// Shipper
				Log.LogDebug("Setting shipper info...");
				dhlRateRq.CustomerDetails = new SLERateRequestCustomerDetails();
				dhlRateRq.CustomerDetails.ShipperDetails = new SLEAddressRatesRequest();
				// The third argument is the fallback for an address line that is absent, so
				// missing second or third lines go out as null.
				dhlRateRq.CustomerDetails.ShipperDetails.AddressLine1 = TalvaTo.StringTools.TryGet(STI.Shipper.Address, 0, null);
				dhlRateRq.CustomerDetails.ShipperDetails.AddressLine2 = TalvaTo.StringTools.TryGet(STI.Shipper.Address, 1, null);
				dhlRateRq.CustomerDetails.ShipperDetails.AddressLine3 = TalvaTo.StringTools.TryGet(STI.Shipper.Address, 2, null);
				dhlRateRq.CustomerDetails.ShipperDetails.CityName = STI.Shipper.City;
				dhlRateRq.CustomerDetails.ShipperDetails.ProvinceCode = STI.Shipper.State;
				dhlRateRq.CustomerDetails.ShipperDetails.CountryCode = STI.Shipper.Country;
				dhlRateRq.CustomerDetails.ShipperDetails.PostalCode = STI.Shipper.Zip;

				// ShipTo
				Log.LogDebug("Setting ship-to info...");
				dhlRateRq.CustomerDetails.ReceiverDetails = new SLEAddressRatesRequest();
				dhlRateRq.CustomerDetails.ReceiverDetails.AddressLine1 = TalvaTo.StringTools.TryGet(STI.Consignee.Address, 0, null);
				dhlRateRq.CustomerDetails.ReceiverDetails.AddressLine2 = TalvaTo.StringTools.TryGet(STI.Consignee.Address, 1, null);
				dhlRateRq.CustomerDetails.ReceiverDetails.AddressLine3 = TalvaTo.StringTools.TryGet(STI.Consignee.Address, 2, null);
				dhlRateRq.CustomerDetails.ReceiverDetails.CityName = STI.Consignee.City;
				dhlRateRq.CustomerDetails.ReceiverDetails.ProvinceCode = STI.Consignee.State;
				dhlRateRq.CustomerDetails.ReceiverDetails.CountryCode = STI.Consignee.Country;
				dhlRateRq.CustomerDetails.ReceiverDetails.PostalCode = STI.Consignee.Zip;

				// Shipment Info
				Log.LogDebug("Setting ship-from info...");

				// Also selects which product is read back: the response is searched for a product
				// with this same code.
				dhlRateRq.ProductCode = STI.Service.CarrierServiceId;
				dhlRateRq.ValueAddedServices = new List<SLEValueAddedServicesRates>();

				if (STI.Consignee.Residential)
				{
					dhlRateRq.ValueAddedServices.Add(new SLEValueAddedServicesRates("TK"));  // Unsure whether this option is available
				}

				// The double slash finds SIGNATURE_OPTION at any depth under COMMON. The branches
				// are exclusive and checked in order, so a value matching the required list never
				// reaches the adult or no-signature checks.
				tmp.Str[1] = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "");
				if (LgxCommon.CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), new string[] { "REQUIRED", "YES", "Y" }))
				{
					dhlRateRq.ValueAddedServices.Add(new SLEValueAddedServicesRates("SF"));  // Signature Required flag
				}
				else if (LgxCommon.CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), new string[] { "ADULT" }))
				{
					dhlRateRq.ValueAddedServices.Add(new SLEValueAddedServicesRates("SD"));  // Signature for Adult flag
				}
				else if (LgxCommon.CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), new string[] { "NO", "N", "NSR" }))
				{
					dhlRateRq.ValueAddedServices.Add(new SLEValueAddedServicesRates("SX"));  // No Signature Required flag
				}

				// Compared against the host's YesValues list, ignoring case; when the element is
				// absent the "NO" default adds no flag.
				if (LgxCommon.YesValues.Contains(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SATURDAY_DELIVERY", "NO"), StringComparer.CurrentCultureIgnoreCase))
				{
					dhlRateRq.ValueAddedServices.Add(new SLEValueAddedServicesRates("AA"));  // Saturday Delivery flag
				}

				if (LgxCommon.YesValues.Contains(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SATURDAY_PICKUP", "NO"), StringComparer.CurrentCultureIgnoreCase))
				{
					dhlRateRq.ValueAddedServices.Add(new SLEValueAddedServicesRates("AD"));  // Saturday Pickup flag
				}

				// With no INCOTERMS element the default DDU adds the DDU service; a value matching
				// neither check adds nothing. Ship reads COMMON/INCOTERM instead, for its customs
				// block.
				tmp.Str[1] = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/INCOTERMS", "DDU");
				if (LgxCommon.CheckFlag(tmp.Str[1], new string[] { "DDP" }))
				{
					dhlRateRq.ValueAddedServices.Add(new SLEValueAddedServicesRates("DD"));  // INCOTERMS: DDP
				}
				else if (LgxCommon.CheckFlag(tmp.Str[1], new string[] { "DDU" }))
				{
					dhlRateRq.ValueAddedServices.Add(new SLEValueAddedServicesRates("DS"));  // INCOTERMS: DDU
				}

				// Packaging
				// Load packaging from XML
				Log.LogDebug("Setting packages info...");

				dhlRateRq.Packages = new List<SLEPackageRR>();

				// Load the packages
				List<XElement> Pkgs = (XRq.XPathSelectElements("//PACKAGE")).ToList();
				// RunTot counts packages actually added, including QUANTITY copies, and GrpTot
				// counts PACKAGE nodes. For nodes with QUANTITY 3 and 1 the log labels are 1-1,
				// 2-1, 3-1 and 4-2.
				int RunTot = 0;
				int GrpTot = 0;
				foreach (XElement Pkg in Pkgs)
				{
					RunTot++;
					GrpTot++;
					Log.LogDebug(string.Format("PACKAGE[{0}-{1}]:\n{2}", RunTot, GrpTot, Pkg));

					SLEPackageRR PackageDHL = new SLEPackageRR();
					Log.LogDebug(string.Format("Creating package {0}...", RunTot));

					decimal Val;
					PackageDHL.TypeCode = null;  // Not sent in ratings
					// decimal.TryParse writes 0 when the text does not parse, so a bad or missing
					// WEIGHT is sent as 0 instead of failing the request.
					decimal.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "WEIGHT", "0"),out Val);
					PackageDHL.Weight = Val;
					// DIMENSION takes precedence over DIMENSIONS, and the text is upper-cased
					// before the three parsers read it.
					tmp.Str[0] = TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "DIMENSION", TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "DIMENSIONS", "")).ToUpper();
					// The && chain stops at the first failure, so Dimensions is set only when
					// length, width and height all parse; otherwise it is left unset for this
					// package.
					if (TalvaTo.Dimensions.TryGetLength(tmp.Str[0], out tmp.Dec[1]) && TalvaTo.Dimensions.TryGetWidth(tmp.Str[0], out tmp.Dec[2]) && TalvaTo.Dimensions.TryGetHeight(tmp.Str[0], out tmp.Dec[3]))
					{
						Log.LogDebug("Parse dimensions...");
						PackageDHL.Dimensions = new Dimensions1(tmp.Dec[1], tmp.Dec[2], tmp.Dec[3]);
					}

					// Serialization for the log is guarded by the level check, and its exceptions
					// are swallowed, so debug logging can never fail a rate.
					if (Log.GetLevel() >= TalvaTo.Logger.Level.Debug)
					{
						try
						{
							Log.LogDebug(string.Format("Package {0}-{1}:\n{2}", RunTot, GrpTot, TalvaTo.XML.GetXmlFromObject(PackageDHL)));
						}
						catch { }
					} 

					/* Support mixed cartons
					 * 
					 * Allows one PACKAGE node to define multiple packages 
					 * of identical dimensions & weights.
					 * 
					 * This supports the VB5 & GLX rating systems that accepted
					 * package spec'd in a table format, which allowed quantities.
					 */
					int PkgQty = 1;
					// If QUANTITY does not parse, this PACKAGE node adds one package. A quantity of
					// 0 or less adds no packages at all.
					PkgQty = TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "QUANTITY", 1);
					for (int i = 0; i < PkgQty; i++)
					{
						if (i > 0 ) RunTot++;  // First package is accounted for by the "pre-loop" RunTot++;
						Log.LogDebug(string.Format("Add package {0}-{1} ({2}/{3} of group)...", RunTot, GrpTot, i+1, PkgQty));
						// The same PackageDHL object is added QUANTITY times, so all the copies
						// are one instance and a later change to it would show in every copy.
						dhlRateRq.Packages.Add(PackageDHL);
					}
				}

				if (Log.GetLevel() >= TalvaTo.Logger.Level.Debug) Log.LogDebug(string.Format("Rate request:\n{0}", JsonConvert.SerializeObject(dhlRateRq)));

				Log.LogInfo(string.Format("Generate {0} api rate request...", this.CarrierClass));
				// The endpoint is the URI configured for the transaction's server environment with
				// "/rates" appended; the host proxy is applied only when it is set.
				var dhlOpts = new RestClientOptions(String.Format("{0}/rates", CarrierInfo.Settings.Servers[STI.ServerEnvironment].uri))
				{
					MaxTimeout = -1,
				};
				if (LGX.Proxy != null) dhlOpts.Proxy = LGX.Proxy;
				// A new RestClient is created for each call and is not shared between requests.
				var dhlClient = new RestClient(options: dhlOpts,
					configureDefaultHeaders: null,
					configureSerialization: null,
					useClientFactory: false);
				
				var dhlReq = new RestRequest();
				// Basic scheme: base64 of "username:password" from the shipper's APIUSERNAME and
				// APIPASSWORD elements, each defaulting to empty text.
				dhlReq.AddHeader("Authorization", $"Basic {TalvaTo.Base64.Encode($"{STI.Shipper.GetElement("APIUSERNAME","")}:{STI.Shipper.GetElement("APIPASSWORD","")}")}");

				// The body is serialized with Newtonsoft.Json here, so the text sent is whatever
				// JsonConvert produces for the request model.
				dhlReq.AddJsonBody(JsonConvert.SerializeObject(dhlRateRq));

				if (Log.GetLevel() >= TalvaTo.Logger.Level.Trace)
				{
					Log.LogTrace(string.Format("Request:\n"));
					// The Authorization value is masked so that credentials never reach the trace
					// log.
					foreach (var p in dhlReq.Parameters) Log.LogTrace(string.Format("{0}: {1}", p.Name, p.Name == "Authorization" ? "*****" : p.Value));
				}

				Log.LogInfo(string.Format("Sending request to {0}...", this.CarrierClass));

				// The asynchronous POST is waited on synchronously, so Rate blocks until the reply
				// arrives.
				var ascDhlRes = dhlClient.ExecutePostAsync(dhlReq).GetAwaiter();
				var dhlRes = ascDhlRes.GetResult();
				Log.LogDebug(string.Format("Response [{0}]", dhlRes.StatusCode));

				if (Log.GetLevel() >= TalvaTo.Logger.Level.Trace)
				{
					Log.LogTrace(string.Format("Response headers:\n"));
					foreach (var h in dhlRes.Headers) Log.LogTrace(string.Format("{0}: {1}", h.Name, h.Value));
				}

				// Any status whose decimal form starts with 4 (400 to 499) counts as an API error;
				// other statuses go on to be parsed as a rates reply.
				if (((int)dhlRes.StatusCode).ToString().StartsWith("4"))
				{
					// API Error response
					var dhlErrorResponse = JsonConvert.DeserializeObject<SLEErrorResponse>(dhlRes.Content);
					if (dhlErrorResponse.AdditionalDetails != null)
					{
						foreach (var ErrAdd in dhlErrorResponse.AdditionalDetails)
						{
							LXR.Add(LgxCommon.CreateXError(ErrAdd));
						}
					}
					throw new Exception(dhlErrorResponse.Detail);
				}

				Log.LogDebug(string.Format("Response:\n{0}", dhlRes.Content));

				var dhlRatesResponse = JsonConvert.DeserializeObject<SLERates>(dhlRes.Content);
				// First throws when no returned product has the requested code, and that
				// exception's message becomes the returned error element.
				var dhlRated = dhlRatesResponse.Products.First(X => X.ProductCode == dhlRateRq.ProductCode);

				LgxCommon.RateResults RR = new LgxCommon.RateResults();
				RR.Actual = new LgxCommon.Charges();
				RR.List = new LgxCommon.Charges();

				Log.LogDebug("Process RatedShipment...");

				LgxCommon.Shipment S = new LgxCommon.Shipment();
				// Weight.Provided is nullable, and .Value throws when the reply leaves it out,
				// which turns the whole rate into an error element.
				S.BilledWeight = (double)dhlRated.Weight.Provided.Value;
				// A missing rate type does not fail the call: ParseCharges returns charges holding
				// only an info note.
				S.ListRate = ParseCharges(dhlRated, "PULCL");  // PUBL available on 0800 error
				S.ActualRate = ParseCharges(dhlRated, "BILLC"); // BILLC not available on 0800 error (thus the need for letting us try to break down PUBL)

				// A successful rate returns exactly one element, the shipment XML with its list
				// and actual charges.
				LXR.Add(S.Xml);
			}
			catch (Exception ex)
			{
				// Catches exceptions from building, sending or parsing, and keeps any error
				// elements already added ahead of this one.
				LXR.Add(LgxCommon.CreateXError(ex.Message));
			}

			if (this.Log.GetLevel() >= TalvaTo.Logger.Level.Debug)
			{
				this.Log.LogDebug("Result:");
				foreach (XElement X in LXR) this.Log.LogDebug(X.ToString());
			}

			this.Log.LogInfo("UPS.Rate() end.");

			return LXR;
		}
		/// <summary>
		/// Builds charges for one rate type from a rated product. The total comes from TotalPrice;
		/// base, tax and discount come from TotalPriceBreakdown; itemized charges come from
		/// DetailedPriceBreakdown. Each itemized charge is stored under the host charge type that
		/// CarrierInfo maps its service code to, or "OTHER_" plus the code, and is also added to
		/// SPECIAL. If SPECIAL holds 0 at the start, charges of 5 and 2 leave it at 7.
		/// </summary>
		private LgxCommon.Charges ParseCharges(SLERatesProducts DhlRates, string RateType)
		{
			/// <remarks>
			/// Rate types:
			///		BASEC: "Commodity based charge", which drives DDP and Duties/Taxes
			///		BILLC: Contract (or account) rates
			///		PULCL: List rates
			/// Rate charge codes:
			/// 
			/// DHL Express Delivery Address (YYD)
			/// Duties and Taxes (DIT)
			/// Energy Surcharge (YYE)
			/// Freight (FRT)
			/// </remarks>
			Log.LogInfo($"ParseCharges(<{DhlRates}>, '{RateType}') start...");

			LgxCommon.Charges LXC = new LgxCommon.Charges();

			// Only the first entry with a matching CurrencyType is used; later entries of the same
			// type are ignored.
			var Total = DhlRates.TotalPrice.FirstOrDefault(X => X.CurrencyType == RateType);

			if (Total == null)
			{
				// With no total, no breakdown is read at all, and the charges carry just this info
				// note.
				if (RateType == "PULCL") LXC.AddInfo("List rates not returned.");
				else if (RateType == "BILLC") LXC.AddInfo("Contract rates not returned.");
				else LXC.AddInfo($"'{RateType}' rates not returned.");
			}
			else
			{
				LXC.Total = Total.Price;

				// The breakdown is optional; each of the three codes is matched exactly, and only
				// its first occurrence is used.
				var PriceBreakdown = DhlRates.TotalPriceBreakdown.FirstOrDefault(X => X.CurrencyType == RateType);
				if (PriceBreakdown != null)
				{
					var baseCharge = PriceBreakdown.PriceBreakdown.FirstOrDefault(X => X.TypeCode == "SPRQT");
					if (baseCharge != null) LXC.Base = baseCharge.Price;

					var taxes = PriceBreakdown.PriceBreakdown.FirstOrDefault(X => X.TypeCode == "STTXA");
					if (taxes != null) LXC.Add("TOTAL_TAX", taxes.Price);

					var disc = PriceBreakdown.PriceBreakdown.FirstOrDefault(X => X.TypeCode == "STDIS");
					if (disc != null) LXC.Add("DISCOUNT", disc.Price);
				}

				var Detail = DhlRates.DetailedPriceBreakdown.FirstOrDefault(X => X.CurrencyType == RateType);
				if (Detail != null)
				{
					// Entries with no service code or no price are skipped, so they add nothing to
					// SPECIAL.
					foreach (var Charge in Detail.Breakdown.Where(X => (X.ServiceCode != null) && X.Price.HasValue))
					{
						if (Charge.Price.HasValue)
						{
							LXC.SetCharge(CarrierInfo.GetLgxChargeType(Charge.ServiceCode, "OTHER_" + Charge.ServiceCode), Charge.Price.Value);
							LXC.SetCharge("SPECIAL", LXC.GetCharge("SPECIAL") + Charge.Price);
						}
					}
				}
			}

			Log.LogInfo("ParseCharges() done.");
			Log.LogDebug(LXC.ToXml().ToString());

			return LXC;
		}

		/// <summary>
		/// Same role as ParseCharges, but for the ShipmentCharges list of a created shipment. The
		/// base comes from the first ServiceBreakdown entry with a null TypeCode. Every coded entry
		/// that has a price is mapped through CarrierInfo and summed into SPECIAL, and no tax or
		/// discount lines are extracted.
		/// </summary>
		private LgxCommon.Charges ParseCharges_Shipment(List<SLECreateShipmentResponseShipmentCharges> DhlRates, string RateType)
		{
			/// <remarks>
			/// Rate types:
			///     BASEC: "Commodity based charge", which drives DDP and Duties/Taxes
			///     BILLC: Contract (or account) rates
			///     PULCL: List rates
			/// Rate charge codes:
			/// 
			/// DHL Express Delivery Address (YYD)
			/// Duties and Taxes (DIT)
			/// Energy Surcharge (YYE)
			/// Freight (FRT)
			/// </remarks>
			Log.LogInfo($"ParseCharges_Shipment(<{DhlRates}>, '{RateType}') start...");

			LgxCommon.Charges LXC = new LgxCommon.Charges();

			var Total = DhlRates.FirstOrDefault(X => X.CurrencyType == RateType);

			if (Total == null)
			{
				if (RateType == "PULCL") LXC.AddInfo("List rates not returned.");
				else if (RateType == "BILLC") LXC.AddInfo("Contract rates not returned."); 
				else LXC.AddInfo($"'{RateType}' rates not returned.");
			}
			else
			{
				LXC.Total = Total.Price;

				var PriceBreakdown = Total.ServiceBreakdown.FirstOrDefault(X => (X.TypeCode == null));  // At this level, the breakdown codes are nulled out
				
				if (PriceBreakdown != null)
				{					
					// If several entries have a null TypeCode, only the first becomes the base,
					// and the coded-charge loop below skips all of them.
					LXC.Base = PriceBreakdown.Price;
				}

				foreach (var Charge in Total.ServiceBreakdown.Where(X => (X.TypeCode != null) && X.Price.HasValue))
				{
					LXC.SetCharge(CarrierInfo.GetLgxChargeType(Charge.TypeCode, "OTHER_" + Charge.TypeCode), Charge.Price.Value);
					LXC.SetCharge("SPECIAL", LXC.GetCharge("SPECIAL") + Charge.Price);
				}

			}

			Log.LogInfo("ParseCharges_Shipment() done.");
			Log.LogDebug(LXC.ToXml().ToString());

			return LXC;
		}

		/// <summary>
		/// Calls the Ship() method on the carrier API.
		/// </summary>
		/// <param name="XRq">Ship request element</param>
		/// <returns>XElement with ship content (or error content).</returns>
		public List<XElement> Ship(XElement XRq)
		{
			// Ship builds an SLECreateShipmentRequest covering pickup, accounts, services, label
			// output, references, parties, packages and, for dutiable services, customs line
			// items. It posts the request to the shipments endpoint and turns the reply into a
			// Shipment with tracking numbers, charges and document images.
			Log.LogInfo(string.Format("{0}.Ship() start...", this.CarrierClass));
			Log.LogDebug(XRq.ToString());
			List<XElement> LXR = new List<XElement>();
			var tmp = new TalvaTo.TempVars(10);

			LgxCommon.ShipTransactionInfo STI = null;
			// On failure the list holds the error element and is returned before the start of the
			// request build.
			if (!TransactionInit(XRq, ref LXR, ref STI)) return LXR;

			try
			{
				Log.LogInfo("Creating DHL Ship Request...");
				SLECreateShipmentRequest dhlShipRq;

				// Create the request
				dhlShipRq = new SLECreateShipmentRequest();
				TimeSpan dhlPickupTime;
				string[] sPickupTime;

				try
				{
					// Same pickup-time parsing and 16:00 fallback as in Rate.
					sPickupTime = STI.Shipper.GetElement("PICKUPTIME", "16:00").Split(':');
					dhlPickupTime = new TimeSpan(int.Parse(TalvaTo.StringTools.TryGet(sPickupTime, 0, "16")), int.Parse(TalvaTo.StringTools.TryGet(sPickupTime, 1, "0")), int.Parse(TalvaTo.StringTools.TryGet(sPickupTime, 2, "0")));
				}
				catch
				{
					dhlPickupTime = new TimeSpan(16, 0, 0);
				}

				// COMMON/SHIPDATE gives the day, with today as the fallback, and the pickup time
				// is added to it.
				DateTime dhlppDateTime = TalvaTo.DateTimeTools.ParseDateString(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SHIPDATE", ""), DateTime.Today);
				dhlppDateTime = dhlppDateTime.Add(dhlPickupTime);

				// For residential, the pickup time must be at least an hour in the future.
				if (dhlppDateTime < DateTime.Now.AddHours(1)) dhlppDateTime = (DateTime.Now).AddHours(1);

				// After the one-hour clamp above, a request made at 15:30 for today's 16:00 pickup
				// goes out as 16:30, and later ship dates are left unchanged.
				dhlShipRq.PlannedShippingDateAndTime = dhlppDateTime.ToString("yyyy-MM-ddTHH:mm:ss'GMT'K");

				// PickupDetails
				dhlShipRq.Pickup = new Pickup();
				// A pickup is requested only when the shipper's REQUESTPICKUP flag is set;
				// otherwise the pickup block stays empty apart from IsRequested.
				dhlShipRq.Pickup.IsRequested = LgxCommon.CheckFlag(STI.Shipper.GetElement("REQUESTPICKUP", ""));
				if (LgxCommon.CheckFlag(STI.Shipper.GetElement("REQUESTPICKUP", "")))
				{
					// hh prints only the hours part of the TimeSpan, so 16:00 gives "16:00", but a
					// 25:00 pickup time drops its day and gives "01:00".
					dhlShipRq.Pickup.CloseTime = dhlPickupTime.ToString(@"hh\:mm");
					dhlShipRq.Pickup.PickupDetails = new PickupPickupDetails();
					dhlShipRq.Pickup.PickupDetails.PostalAddress = new SLEAddressCreateShipmentRequest();
					// Each pickup field prefers the shipper's PICKUP* element and falls back to
					// the transaction's origin party.
					dhlShipRq.Pickup.PickupDetails.PostalAddress.AddressLine1 = STI.Shipper.GetElement("PICKUPADDRESS1", TalvaTo.StringTools.TryGet(STI.Origin.Address, 0, null));
					dhlShipRq.Pickup.PickupDetails.PostalAddress.AddressLine2 = STI.Shipper.GetElement("PICKUPADDRESS2", TalvaTo.StringTools.TryGet(STI.Origin.Address, 1, null));
					dhlShipRq.Pickup.PickupDetails.PostalAddress.AddressLine3 = STI.Shipper.GetElement("PICKUPADDRESS3", TalvaTo.StringTools.TryGet(STI.Origin.Address, 2, null));
					dhlShipRq.Pickup.PickupDetails.PostalAddress.CityName = STI.Shipper.GetElement("PICKUPCITY", STI.Origin.City);
					dhlShipRq.Pickup.PickupDetails.PostalAddress.ProvinceCode = STI.Shipper.GetElement("PICKUPSTATE", STI.Origin.State);
					dhlShipRq.Pickup.PickupDetails.PostalAddress.CountryCode = STI.Shipper.GetElement("PICKUPCOUNTRY", STI.Origin.Country);
					dhlShipRq.Pickup.PickupDetails.PostalAddress.PostalCode = STI.Shipper.GetElement("PICKUPZIP", STI.Origin.Zip);
					dhlShipRq.Pickup.PickupDetails.ContactInformation = new SLEContact();
					dhlShipRq.Pickup.PickupDetails.ContactInformation.CompanyName = STI.Shipper.GetElement("COMPANY", STI.Origin.Company);
					dhlShipRq.Pickup.PickupDetails.ContactInformation.FullName = STI.Shipper.GetElement("CONTACT", STI.Origin.Contact);
					dhlShipRq.Pickup.PickupDetails.ContactInformation.Phone = STI.Shipper.GetElement("PHONE", STI.Origin.Phone);
					dhlShipRq.Pickup.PickupDetails.TypeCode = PickupPickupDetails.TypeCodeEnum.Business;
				}

				// LocationDetails not implemented (drop off location)

				// Qualifier Flags
				dhlShipRq.ProductCode = STI.Service.CarrierServiceId;

				// Accounts
				dhlShipRq.Accounts = new List<SLEAccount>();
				// The shipper account is always first, followed by the payer and the duties/taxes
				// accounts.
				dhlShipRq.Accounts.Add(new SLEAccount(SLEAccount.TypeCodeEnum.Shipper, STI.Shipper.Account));

				// Account/Payer (1/2/3)
				var PTA = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/TERMS", "1");
				var PTANbr = STI.Shipper.Account;
				if ("1;PREPAID".Split(';').Contains(PTA,StringComparer.OrdinalIgnoreCase)) PTANbr = STI.Shipper.Account;
				else if ("2;COLLECT".Split(';').Contains(PTA, StringComparer.OrdinalIgnoreCase)) PTANbr = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SHIPTO/ACCOUNT_NUMBER", "");
				else if ("3;THIRDPARTY;TPB".Split(';').Contains(PTA, StringComparer.OrdinalIgnoreCase)) PTANbr = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/BILLTO/ACCOUNT_NUMBER", "");
				else
				{
					Log.LogError("Invalid payment terms.");
					LXR.Add(new XElement("ERROR", new XElement("MESSAGE", "Invalid payment terms.")));
					return LXR;
				}
				dhlShipRq.Accounts.Add(new SLEAccount(SLEAccount.TypeCodeEnum.Payer, PTANbr));

				// DUTIES_TERMS falls back to TERMS and uses the same mapping; with TERMS COLLECT
				// and no DUTIES_TERMS, both the payer and the duties accounts are the ship-to
				// number.
				var DutiesTaxesTerms = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/DUTIES_TERMS", TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/TERMS", "1"));
				var DutiesTaxesAccount = STI.Shipper.Account;
				if ("1;PREPAID".Split(';').Contains(DutiesTaxesTerms, StringComparer.OrdinalIgnoreCase)) DutiesTaxesAccount = STI.Shipper.Account;
				else if ("2;COLLECT".Split(';').Contains(DutiesTaxesTerms, StringComparer.OrdinalIgnoreCase)) DutiesTaxesAccount = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SHIPTO/ACCOUNT_NUMBER", "");
				else if ("3;THIRDPARTY;TPB".Split(';').Contains(DutiesTaxesTerms, StringComparer.OrdinalIgnoreCase)) DutiesTaxesAccount = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/BILLTO/ACCOUNT_NUMBER", "");
				else
				{
					Log.LogError("Invalid payment terms.");
					LXR.Add(new XElement("ERROR", new XElement("MESSAGE", "Invalid payment terms.")));
					return LXR;
				}
				dhlShipRq.Accounts.Add(new SLEAccount(SLEAccount.TypeCodeEnum.DutiesTaxes, DutiesTaxesAccount));

				// Extra flags
				dhlShipRq.ValueAddedServices = new List<SLEValueAddedServices>();

				// Same residential, signature and Saturday service flags as in Rate; incoterms are
				// handled later, and only for dutiable services.
				if (STI.Consignee.Residential)
				{
					dhlShipRq.ValueAddedServices.Add(new SLEValueAddedServices("TK"));  // Unsure whether this option is available
				}

				tmp.Str[1] = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON//SIGNATURE_OPTION", "");
				if (LgxCommon.CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), new string[] { "REQUIRED", "YES", "Y" }))
				{
					dhlShipRq.ValueAddedServices.Add(new SLEValueAddedServices("SF"));  // Signature Required flag
				}
				else if (LgxCommon.CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), new string[] { "ADULT" }))
				{
					dhlShipRq.ValueAddedServices.Add(new SLEValueAddedServices("SD"));  // Signature for Adult flag
				}
				else if( LgxCommon.CheckSpecialServiceFlag(tmp.Str[1].ToUpper(), new string[] { "NO", "N", "NSR" }))
				{
					dhlShipRq.ValueAddedServices.Add(new SLEValueAddedServices("SX"));  // No Signature Required flag
				}

                if (LgxCommon.YesValues.Contains(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SATURDAY_DELIVERY", "NO"), StringComparer.CurrentCultureIgnoreCase))
                {
                    dhlShipRq.ValueAddedServices.Add(new SLEValueAddedServices("AA"));  // Saturday Delivery flag
                }

                if (LgxCommon.YesValues.Contains(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SATURDAY_PICKUP", "NO"), StringComparer.CurrentCultureIgnoreCase))
                {
                    dhlShipRq.ValueAddedServices.Add(new SLEValueAddedServices("AD"));  // Saturday Pickup flag
                }

                dhlShipRq.OutputImageProperties = new SLECreateShipmentRequestOutputImageProperties();

				// Print settings
				var DHLP = TalvaTo.XmlLinq.ReadXPath(XRq, "//PRINT_SETTINGS/LABEL_TYPE", TalvaTo.XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "LABEL_TYPE", TalvaTo.XmlLinq.ReadXPath(this.LGX.Config, string.Format("//{0}/LABEL_TYPE", CarrierInfo.ID), TalvaTo.XmlLinq.ReadXPath(this.LGX.Config, "//GLOBAL/LABEL_TYPE", ""))));
				var Int = 200;
				// DPI uses the same lookup chain, and its final default is "200".
				int.TryParse(TalvaTo.XmlLinq.ReadXPath(XRq, "//PRINT_SETTINGS/LABEL_DPI", TalvaTo.XmlLinq.GetElementValueOrDefault(STI.Shipper.Xml, "LABEL_DPI", TalvaTo.XmlLinq.ReadXPath(this.LGX.Config, string.Format("//{0}/LABEL_DPI", CarrierInfo.ID), TalvaTo.XmlLinq.ReadXPath(this.LGX.Config, "//GLOBAL/LABEL_DPI", "200")))), out Int);
				dhlShipRq.OutputImageProperties.PrinterDPI = Int;

				var PT = SLECreateShipmentRequestOutputImageProperties.EncodingFormatEnum.Pdf;
				// When DHLP does not name a member (matched without case), PT falls back to
				// the Pdf assigned above.
				if (!Enum.TryParse(DHLP, true, out PT)) PT = SLECreateShipmentRequestOutputImageProperties.EncodingFormatEnum.Pdf;

				dhlShipRq.OutputImageProperties.EncodingFormat = PT;				
				// Each document comes back as its own image, split per page, instead of one
				// combined image.
				dhlShipRq.OutputImageProperties.AllDocumentsInOneImage = false;
				dhlShipRq.OutputImageProperties.SplitDocumentsByPages = true;

				// Info for image options

				// Waybill - uses DHL 4x6 template
				dhlShipRq.OutputImageProperties.ImageOptions = new List<SLECreateShipmentRequestOutputImagePropertiesImageOptions>();
				// Three image options are requested in this order: the waybill and the label, each
				// with a named template, and the invoice.
				SLECreateShipmentRequestOutputImagePropertiesImageOptions IO = new SLECreateShipmentRequestOutputImagePropertiesImageOptions(0, null, null, null);
				IO.TypeCode = SLECreateShipmentRequestOutputImagePropertiesImageOptions.TypeCodeEnum.WaybillDoc;
				IO.TemplateName = "ARCH_6X4";
				dhlShipRq.OutputImageProperties.ImageOptions.Add(IO);

				// Label - uses DHL 4x6 (report_id 9201)
				IO = new SLECreateShipmentRequestOutputImagePropertiesImageOptions(0);
				IO.TypeCode = SLECreateShipmentRequestOutputImagePropertiesImageOptions.TypeCodeEnum.Label;
				IO.TemplateName = "ECOM26_A6_002";
				dhlShipRq.OutputImageProperties.ImageOptions.Add(IO);
				
				// Invoice, placeholder
				IO = new SLECreateShipmentRequestOutputImagePropertiesImageOptions(0);
				IO.TypeCode = SLECreateShipmentRequestOutputImagePropertiesImageOptions.TypeCodeEnum.Invoice;
				IO.IsRequested = true;
				dhlShipRq.OutputImageProperties.ImageOptions.Add(IO);

				// References
				List<XElement> REFLIST = new List<XElement>();
				try
				{
					// Reads REFERENCE children of the first COMMON; if there is no COMMON,
					// FirstOrDefault yields null, the resulting exception is swallowed and REFLIST
					// stays empty.
					REFLIST = (XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE")).ToList();
				}
				catch { }

				if (REFLIST.Count > 0)
				{
					// In this branch the list exists even when every VALUE turns out to be empty.
					dhlShipRq.CustomerReferences = new List<SLEReference>();

					// Stopping at 2 references until we see what breaks
					tmp.Int[1] = 0;
					// Every REFERENCE counts toward the two, including those with an empty VALUE:
					// for VALUEs "", "A", "B" only "A" is sent.
					foreach (XElement Ref in REFLIST)
					{
						tmp.Int[1]++;
						if (tmp.Int[1] > 2) break;

						tmp.Str[1] = TalvaTo.XmlLinq.GetElementValueOrDefault(Ref, "VALUE", "");
						if (!string.IsNullOrEmpty(tmp.Str[1]))
						{
							if (dhlShipRq.CustomerReferences == null) dhlShipRq.CustomerReferences = new List<SLEReference>();
							dhlShipRq.CustomerReferences.Add(new SLEReference(tmp.Str[1], SLEReference.TypeCodeEnum.CU));
						}
					}
				}
				else
				{
					// Fallback form: the REFERENCE1 and REFERENCE2 elements, and the list is
					// created only when one of them has text.
					for (int i = 1; i <= 2; i++)
					{
						tmp.Str[1] = TalvaTo.XmlLinq.ReadXPath(XRq, $"//COMMON/REFERENCE{i}", (string)null);
						if (!string.IsNullOrEmpty(tmp.Str[1]))
						{
							if (dhlShipRq.CustomerReferences == null) dhlShipRq.CustomerReferences = new List<SLEReference>();
							dhlShipRq.CustomerReferences.Add(new SLEReference(tmp.Str[1], SLEReference.TypeCodeEnum.CU));
						}
					}
				}

				// Shipper
				Log.LogDebug("Setting shipper info...");
				// Shipper details are built here directly from STI.Shipper, with the same EIN,
				// TAXID and EOR rules that CreateCustomerDetails uses for the other parties.
				dhlShipRq.CustomerDetails = new SLECreateShipmentRequestCustomerDetails();
				dhlShipRq.CustomerDetails.ShipperDetails = new SLECreateShipmentRequestCustomerDetailsShipperDetails();
				dhlShipRq.CustomerDetails.ShipperDetails.PostalAddress = new SLEAddressCreateShipmentRequest();
				dhlShipRq.CustomerDetails.ShipperDetails.PostalAddress.AddressLine1 = TalvaTo.StringTools.TryGet(STI.Shipper.Address, 0, null);
				dhlShipRq.CustomerDetails.ShipperDetails.PostalAddress.AddressLine2 = TalvaTo.StringTools.TryGet(STI.Shipper.Address, 1, null);
				dhlShipRq.CustomerDetails.ShipperDetails.PostalAddress.AddressLine3 = TalvaTo.StringTools.TryGet(STI.Shipper.Address, 2, null);
				dhlShipRq.CustomerDetails.ShipperDetails.PostalAddress.CityName = STI.Shipper.City;
				dhlShipRq.CustomerDetails.ShipperDetails.PostalAddress.ProvinceCode = STI.Shipper.State;
				dhlShipRq.CustomerDetails.ShipperDetails.PostalAddress.CountryCode = STI.Shipper.Country;
				dhlShipRq.CustomerDetails.ShipperDetails.PostalAddress.PostalCode = STI.Shipper.Zip;

				dhlShipRq.CustomerDetails.ShipperDetails.ContactInformation = new SLEContact();
				dhlShipRq.CustomerDetails.ShipperDetails.ContactInformation.CompanyName = STI.Shipper.Company;
				dhlShipRq.CustomerDetails.ShipperDetails.ContactInformation.FullName = STI.Shipper.Contact;
				dhlShipRq.CustomerDetails.ShipperDetails.ContactInformation.Phone = STI.Shipper.Phone;

				List<SLERegistrationNumbers> Regnums = new List<SLERegistrationNumbers>();
				// A registration number's country defaults to the shipper's country when its
				// *_COUNTRY element is missing.
				if (!string.IsNullOrEmpty(STI.Shipper.GetElement("EIN", ""))) Regnums.Add(new SLERegistrationNumbers(SLERegistrationNumbers.TypeCodeEnum.EIN, STI.Shipper.GetElement("EIN", ""), STI.Shipper.GetElement("EIN_COUNTRY", STI.Shipper.Country)));
				if (!string.IsNullOrEmpty(STI.Shipper.GetElement("TAXID", ""))) Regnums.Add(new SLERegistrationNumbers(SLERegistrationNumbers.TypeCodeEnum.FED, STI.Shipper.GetElement("TAXID", ""), STI.Shipper.GetElement("TAXID_COUNTRY", STI.Shipper.Country)));
				if (!string.IsNullOrEmpty(STI.Shipper.GetElement("EOR", ""))) Regnums.Add(new SLERegistrationNumbers(SLERegistrationNumbers.TypeCodeEnum.EOR, STI.Shipper.GetElement("EOR", ""), STI.Shipper.GetElement("EOR_COUNTRY", STI.Shipper.Country)));
				if (Regnums.Count > 0) dhlShipRq.CustomerDetails.ShipperDetails.RegistrationNumbers = Regnums;

				// ShipTo
				Log.LogDebug("Setting ship-to info...");
				// Receiver details come from the consignee party through the generic helper.
				dhlShipRq.CustomerDetails.ReceiverDetails = CreateCustomerDetails<SLECreateShipmentRequestCustomerDetailsReceiverDetails>(STI.Consignee);  // Provided STI.Consignee is populated with "ShipTo" info
				if (Log.GetLevel() >= TalvaTo.Logger.Level.Trace) Log.LogTrace(JsonConvert.SerializeObject(dhlShipRq.CustomerDetails.ReceiverDetails));

				// Third party (third party account type passed in Account/Payer)
				if ("3;THIRDPARTY;TPB".Split(';').Contains(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/TERMS", "1"), StringComparer.OrdinalIgnoreCase)) dhlShipRq.CustomerDetails.PayerDetails = CreateCustomerDetails<SLECreateShipmentRequestCustomerDetailsPayerDetails>(STI.ThirdParty);

				// Ultimate Destination (Sold To)
				if (STI.UltimateDestination != null) dhlShipRq.CustomerDetails.UltimateConsigneeDetails = CreateCustomerDetails<SLECreateShipmentRequestCustomerDetailsUltimateConsigneeDetails>(STI.UltimateDestination);

				// Shipment info
				Log.LogDebug("Loading shipment info...");

				dhlShipRq.Content = new SLECreateShipmentRequestContent();
				dhlShipRq.Content.Description = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/DESCRIPTION", "");
				dhlShipRq.Content.UnitOfMeasurement = SLECreateShipmentRequestContent.UnitOfMeasurementEnum.Imperial;
				// The filing value is set only when COMMON/ITN has text.
				if (!string.IsNullOrEmpty(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/ITN", ""))) dhlShipRq.Content.USFilingTypeValue = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/ITN", "");

				// Packages - Quirk of DHL API Package content is seprate from weights.  We're bundling for it.
				Log.LogDebug("Setting packages info...");

				dhlShipRq.Content.Packages = new List<SLEPackage>();

				// Load the packages
				List<XElement> Pkgs = (XRq.XPathSelectElements("//PACKAGE")).ToList();
				decimal Insured = 0;
				decimal Declared = 0;
				int RunTot = 0;
				int GrpTot = 0;
				foreach (XElement Pkg in Pkgs)
				{
					RunTot++;
					GrpTot++;
					
					int PkgQty = 1;
					// Same rule as in Rate(): a non-numeric QUANTITY adds one package, and a
					// non-positive one means the loop below adds no packages for this node.
					PkgQty = TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "QUANTITY", 1);

					Log.LogDebug(string.Format("PACKAGE[{0}-{1}]:\n{2}", RunTot, GrpTot, Pkg));

					SLEPackage PackageDHL = new SLEPackage();
					Log.LogDebug(string.Format("Creating package {0}...", RunTot));
					PackageDHL.TypeCode = null;
					// Unlike Rate, decimal.Parse throws on a non-numeric WEIGHT, and the outer
					// catch returns that as an error element.
					PackageDHL.Weight = decimal.Parse(TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "WEIGHT", "0"));

					tmp.Str[0] = TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "DIMENSION", TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "DIMENSIONS", "")).ToUpper();
					if (TalvaTo.Dimensions.TryGetLength(tmp.Str[0], out tmp.Dec[1]) && TalvaTo.Dimensions.TryGetWidth(tmp.Str[0], out tmp.Dec[2]) && TalvaTo.Dimensions.TryGetHeight(tmp.Str[0], out tmp.Dec[3]))
					{
						Log.LogDebug("Parse dimensions...");
						PackageDHL.Dimensions = new Dimensions(tmp.Dec[1], tmp.Dec[2], tmp.Dec[3]);
					}

					// A package without its own DESCRIPTION uses COMMON/DESCRIPTION.
					PackageDHL.Description = TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "DESCRIPTION", TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/DESCRIPTION", ""));

					decimal Val = 0;
					decimal Ins = 0;
					decimal.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "VALUE", "0"), out Val);
					// INSURED_AMOUNT defaults to the VALUE text: VALUE 50 with QUANTITY 2 adds 100
					// to both Declared and Insured.
					decimal.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(Pkg, "INSURED_AMOUNT", Val.ToString()), out Ins);

					// The value will be computed down at an item level.
					// (And declared value will be populated based on the computed item value)
					Declared += Val * PkgQty;
					Insured += Ins * PkgQty;

					Log.LogDebug($"Package {GrpTot}: {JsonConvert.SerializeObject(PackageDHL)}");

					for (int i = 0; i < PkgQty; i++)
					{
						if (i > 0) RunTot++;  // First package is accounted for by the "pre-loop" RunTot++;
						Log.LogDebug(string.Format("Add package {0}-{1} ({2}/{3} of group)...", RunTot, GrpTot, i+1, PkgQty));
						// As in Rate, every copy added for one PACKAGE node is the same object.
						dhlShipRq.Content.Packages.Add(PackageDHL);  // Only what's provided in package spec
					}
				}

				if (LgxCommon.CheckFlag(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/INSURED", "NO")))
				{
					// Added before the customs block resets the totals, so the insured amount sent
					// here is the package-value sum, in USD.
					dhlShipRq.ValueAddedServices.Add(new SLEValueAddedServices("II", Insured, "USD"));  // Insurance flag
				}

				// Support for customs items
				tmp.Str[1] = "N";
				// The service's "dutiable" entry, converted to text, decides whether customs data
				// is built; it defaults to "N".
				if (STI.Service.TryGetValue("dutiable", out object Dutiable)) tmp.Str[1] = Dutiable.ToString();
				if (LgxCommon.CheckFlag(tmp.Str[1], LgxCommon.YesValues) == true)
				{
					dhlShipRq.Content.IsCustomsDeclarable = true;
					// The totals restart at zero so that the declared value is rebuilt only from
					// item values.
					Declared = 0;
					Insured = 0;
					Log.LogDebug("Loading customs info...");

					dhlShipRq.Content.ExportDeclaration = new SLECreateShipmentRequestContentExportDeclaration();

					// Gather ExportReasonType items
					SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum ExportReasonType = SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum.Permanent;
					// The request's COMMON/EXPORT_REASON is tried first, then the shipper's
					// EXPORTREASON, and Permanent is used when neither names a member; the check
					// further down may replace this value.
					if (!Enum.TryParse<SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum>(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/EXPORT_REASON", "XXXXXXXXXX"), true, out ExportReasonType))
						if (!Enum.TryParse<SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum>(STI.Shipper.GetElement("EXPORTREASON", "XXXXXXXXXX"), true, out ExportReasonType))
							ExportReasonType = SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum.Permanent;
					dhlShipRq.Content.ExportDeclaration.ExportReasonType = ExportReasonType;

					SLECreateShipmentRequestContent.IncotermEnum IncotermType;
					// The order here is the other way round: the shipper's INCOTERM first, then
					// the request's COMMON/INCOTERM, with DDU as the default.
					if (!Enum.TryParse<SLECreateShipmentRequestContent.IncotermEnum>(STI.Shipper.GetElement("INCOTERM", ""), true, out IncotermType))
						if (!Enum.TryParse<SLECreateShipmentRequestContent.IncotermEnum>(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/INCOTERM", ""), true, out IncotermType))
							IncotermType = SLECreateShipmentRequestContent.IncotermEnum.DDU;
					dhlShipRq.Content.Incoterm = IncotermType;

					Log.LogDebug("Load customs items..");
					//See if there are any items levels
					List<XElement> Items = new List<XElement>();
					try
					{
						// Takes ITEM children of the first ITEMS element; with no ITEMS, the null
						// result throws, the exception is swallowed and Items stays empty.
						Items = (XRq.XPathSelectElement("//ITEMS").Elements("ITEM")).ToList();
					}
					catch { }

					if (Items.Count == 0)
					{
						//Maybe items are spread around in pkgs
						foreach (XElement Package in XRq.Descendants("PACKAGE"))
						{
							// Fallback: ITEM elements nested anywhere inside each PACKAGE.
							Items.AddRange(Package.Descendants("ITEM").ToList());
						}
					}

					if (Items.Count > 0)
					{
						// Add ExportDeclaration/LineItems subnodes
						var ItemNbr = 0;
						foreach (XElement Itm in Items)
						{
							Log.LogDebug(Itm.ToString());

							SLECreateShipmentRequestContentExportDeclarationLineItems LineItem = new SLECreateShipmentRequestContentExportDeclarationLineItems();
							// Line items are numbered from 1 in the order they were read, and
							// error messages cite this number.
							LineItem.Number = ++ItemNbr;
							LineItem.Description = TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "DESCRIPTION", "");
							LineItem.Quantity = new SLECreateShipmentRequestContentExportDeclarationQuantity();
							LineItem.Quantity.Value = 0;
							if (Int32.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "QUANTITY", "0"), out tmp.Int[0])) LineItem.Quantity.Value = tmp.Int[0];
							// A missing, non-numeric or zero QUANTITY aborts the whole shipment
							// with this error.
							if (LineItem.Quantity.Value < 1) throw new Exception(string.Format("Quantity must be at least 1 (line item {0})", ItemNbr));

							SLECreateShipmentRequestContentExportDeclarationQuantity.UnitOfMeasurementEnum UnitOfMeasurement = SLECreateShipmentRequestContentExportDeclarationQuantity.UnitOfMeasurementEnum.EA;
							if (!Enum.TryParse<SLECreateShipmentRequestContentExportDeclarationQuantity.UnitOfMeasurementEnum>(TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "UNIT", "EA"), true, out UnitOfMeasurement)) UnitOfMeasurement = SLECreateShipmentRequestContentExportDeclarationQuantity.UnitOfMeasurementEnum.EA;
							LineItem.Quantity.UnitOfMeasurement = UnitOfMeasurement;

							decimal UnitPrice = 0;
							decimal.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "UNIT_VALUE", "0"), out UnitPrice);
							// UNIT_VALUE is a per-unit price and is multiplied by the quantity
							// into both totals.
							if (UnitPrice > 0)
							{
								// We're okay with a specified unit price.
								Insured += UnitPrice * LineItem.Quantity.Value.Value;
								Declared += UnitPrice * LineItem.Quantity.Value.Value;
							}
							else
							{
								// Otherwise VALUE is read as the line total: VALUE 30 with
								// QUANTITY 4 adds 30 to the totals and gives a unit price of 7.5.
								decimal.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "VALUE", "0"), out UnitPrice);
								if (UnitPrice > 0)
								{
									// Okay, we got a total, we can compute the unit price
									Insured += UnitPrice;
									Declared += UnitPrice;
									UnitPrice = UnitPrice / LineItem.Quantity.Value.Value;
								}
							}

							// Also rejects items with neither value, and tiny results such as
							// VALUE 0.003 over 10 units, which gives 0.0003.
							if (UnitPrice < .001M) throw new Exception(string.Format("Unit price must be at least 0.001 (line item {0})", ItemNbr));
							LineItem.Price = UnitPrice;

							// The per-item reason is set only when the element is present, and
							// unrecognized text becomes Permanent.
							string DR = TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "EXPORT_REASON", "");
							if (!string.IsNullOrEmpty(DR))
							{
								SLECreateShipmentRequestContentExportDeclarationLineItems.ExportReasonTypeEnum ItemERT = SLECreateShipmentRequestContentExportDeclarationLineItems.ExportReasonTypeEnum.Permanent;
								if (!Enum.TryParse(DR, true, out ItemERT)) ItemERT = SLECreateShipmentRequestContentExportDeclarationLineItems.ExportReasonTypeEnum.Permanent;
								LineItem.ExportReasonType = ItemERT;
							}

							// ORIGIN_COUNTRY falls back to the shipper's MANUFACTURER_COUNTRY, and
							// empty text after both aborts the shipment.
							LineItem.ManufacturerCountry = TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "ORIGIN_COUNTRY", STI.Shipper.GetElement("MANUFACTURER_COUNTRY", ""));
							if (string.IsNullOrEmpty(LineItem.ManufacturerCountry)) throw new Exception(string.Format("Origin country required (line item {0})", ItemNbr));

							decimal UntWeight = 0;  // Record the unit weight so that we can build a total list for 0.001 items (a DHL API requirement "failsafe")
							decimal.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "WEIGHT", "0"), out UntWeight);
							// WEIGHT is the line total; when it is missing, UNIT_WEIGHT times the
							// quantity is used, so 0.5 over 3 units gives 1.5.
							if (UntWeight == 0)
							{
								// No total weight was specified, we'll see if we can compute it
								decimal.TryParse(TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "UNIT_WEIGHT", "0"), out UntWeight);
								if (UntWeight > 0)
								{
									UntWeight = UntWeight * LineItem.Quantity.Value.Value;
								}
							}

							LineItem.Weight = new SLECreateShipmentRequestContentExportDeclarationWeight();
							// Net and gross are the same, and floored at 0.001 when no weight was
							// found.
							LineItem.Weight.NetValue = Math.Max(UntWeight,.001M);
							LineItem.Weight.GrossValue = Math.Max(UntWeight,.001M);

							Log.LogDebug("Checking for commodity codes...");
							SLECreateShipmentRequestContentExportDeclarationCommodityCodes DHLCCIn = new SLECreateShipmentRequestContentExportDeclarationCommodityCodes();
							SLECreateShipmentRequestContentExportDeclarationCommodityCodes DHLCCOut = new SLECreateShipmentRequestContentExportDeclarationCommodityCodes();
							DHLCCIn.TypeCode = SLECreateShipmentRequestContentExportDeclarationCommodityCodes.TypeCodeEnum.Inbound;
							DHLCCOut.TypeCode = SLECreateShipmentRequestContentExportDeclarationCommodityCodes.TypeCodeEnum.Outbound;
							// The inbound code comes from COMMCODE_INB, or else HTS_CODE; the
							// outbound code from COMMCODE_OUTB, or else SCHB_CODE. Null means
							// absent, and only the present codes are sent.
							DHLCCIn.Value = TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "COMMCODE_INB");
							if (DHLCCIn.Value == null) DHLCCIn.Value = TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "HTS_CODE");  // For XML import format
							DHLCCOut.Value = TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "COMMCODE_OUTB");
							if (DHLCCOut.Value == null) DHLCCOut.Value = TalvaTo.XmlLinq.GetElementValueOrDefault(Itm, "SCHB_CODE");   // For XML import format

							if ((DHLCCIn.Value != null) || (DHLCCOut.Value != null))
							{
								Log.LogDebug("Adding commodity codes...");
								LineItem.CommodityCodes = new List<SLECreateShipmentRequestContentExportDeclarationCommodityCodes>();
								if (DHLCCIn.Value != null) LineItem.CommodityCodes.Add(DHLCCIn);
								if (DHLCCOut.Value != null) LineItem.CommodityCodes.Add(DHLCCOut);
								Log.LogDebug($"Commodity codes: {JsonConvert.SerializeObject(LineItem.CommodityCodes)}");
							}

							// LineItems is created on the first item, so it stays null when no
							// items were found.
							if (dhlShipRq.Content.ExportDeclaration.LineItems == null) dhlShipRq.Content.ExportDeclaration.LineItems = new List<SLECreateShipmentRequestContentExportDeclarationLineItems>();

							Log.LogDebug($"Item {ItemNbr}: {JsonConvert.SerializeObject(LineItem)}");
							dhlShipRq.Content.ExportDeclaration.LineItems.Add(LineItem);
						}
					}

					// Both totals grow by the same amounts in the item loop, so this is the item
					// sum: one item of VALUE 30 and one of 2 × UNIT_VALUE 10 gives 50.
					dhlShipRq.Content.DeclaredValue = Insured;  // We only include Items, not the Insured amount (if supplied)
					// Currency comes from //SHIPMENT/COMMON/CURRENCY, then the shipper's CURRENCY
					// element, then USD.
					dhlShipRq.Content.DeclaredValueCurrency = TalvaTo.XmlLinq.ReadXPath(XRq, "//SHIPMENT/COMMON/CURRENCY", STI.Shipper.GetElement("CURRENCY", "USD"));

					// Populate ExportReferenceType as a ENUM or as text
					var ExRsn = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON//EXPORT_REASON", STI.Shipper.GetElement("EXPORT_REASON", ""));
					if (Enum.GetNames(typeof(SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum)).Contains(ExRsn, StringComparer.OrdinalIgnoreCase) == true)
					{
						SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum ExportReasonTypeEnum = SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum.Permanent;
						Enum.TryParse<SLECreateShipmentRequestContentExportDeclaration.ExportReasonTypeEnum>(ExRsn, true, out ExportReasonTypeEnum);
						dhlShipRq.Content.ExportDeclaration.ExportReasonType = ExportReasonTypeEnum;
					}
					else if (!string.IsNullOrEmpty(ExRsn))
					{
						// Let's try try send as text
						dhlShipRq.Content.ExportDeclaration.ExportReason = ExRsn;
					}

					// The shipper reference is used both as the export reference and, read through
					// a shorter path, as the invoice number.
					dhlShipRq.Content.ExportDeclaration.ExportReference = TalvaTo.XmlLinq.ReadXPath(XRq, "//SHIPMENT/COMMON/SHIPPER_REFERENCE", "");

					// DHL is expecting these fields to be populated for Ad Hoc shipments (i.e., invoice number is apparently critical and shipment fails when not provided)
					dhlShipRq.Content.ExportDeclaration.Invoice = new SLECreateShipmentRequestContentExportDeclarationInvoice();
					dhlShipRq.Content.ExportDeclaration.Invoice.Number = TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SHIPPER_REFERENCE", "");
					// The invoice date follows the same ship-date rule as the planned shipping
					// date, but without the pickup time.
					dhlShipRq.Content.ExportDeclaration.Invoice.Date = TalvaTo.DateTimeTools.ParseDateString(TalvaTo.XmlLinq.ReadXPath(XRq, "//COMMON/SHIPDATE", ""), DateTime.Today);
				}

				// Add flag to return estimate values in response payload
				dhlShipRq.GetRateEstimates = true;

				// API-specific
				if (Log.GetLevel() >= TalvaTo.Logger.Level.Debug) Log.LogDebug($"Ship request:\n{JsonConvert.SerializeObject(dhlShipRq)}");

				Log.LogInfo(string.Format("Generate {0} api ship request...", this.CarrierClass));
				// Same client setup, proxy handling and Basic credentials as in Rate, against the
				// "/shipments" endpoint.
				var dhlOpts = new RestClientOptions(String.Format("{0}/shipments", CarrierInfo.Settings.Servers[STI.ServerEnvironment].uri))
				{
					MaxTimeout = -1,
				};
				if (LGX.Proxy != null) dhlOpts.Proxy = LGX.Proxy;
				var dhlClient = new RestClient(options: dhlOpts,
					configureDefaultHeaders: null,
					configureSerialization: null,
					useClientFactory: false);

				var dhlReq = new RestRequest();
				dhlReq.AddHeader("Authorization", $"Basic {TalvaTo.Base64.Encode($"{STI.Shipper.GetElement("APIUSERNAME","")}:{STI.Shipper.GetElement("APIPASSWORD","")}")}");
				dhlReq.AddJsonBody(JsonConvert.SerializeObject(dhlShipRq));

				if (Log.GetLevel() >= TalvaTo.Logger.Level.Trace)
				{
					Log.LogTrace(string.Format("Request:\n"));
					foreach (var p in dhlReq.Parameters) Log.LogTrace(string.Format("{0}: {1}", p.Name, p.Name == "Authorization" ? "*****" : p.Value));
				}

				Log.LogInfo(string.Format("Sending request to {0}...", this.CarrierClass));

				var ascDhlRes = dhlClient.ExecutePostAsync(dhlReq).GetAwaiter();
				var dhlRes = ascDhlRes.GetResult();
				Log.LogDebug(string.Format("Response [{0}]:\n{1}", dhlRes.StatusCode, dhlRes.Content));

				if (Log.GetLevel() >= TalvaTo.Logger.Level.Trace)
				{
					Log.LogTrace(string.Format("Response headers:\n"));
					foreach (var h in dhlRes.Headers) Log.LogTrace(string.Format("{0}: {1}", h.Name, h.Value));
				}

				// A 401 is handled before the general 4xx case. The first reason's message is
				// appended when the body parses, giving "Unauthorized: " plus that message;
				// otherwise the parse error is logged and plain "Unauthorized" is thrown.
				if (dhlRes.StatusCode == HttpStatusCode.Unauthorized)
				{
					string ErrorText = "Unauthorized";
					try
					{
						Log.LogDebug("Deserialize unauthorized reponse...");
						var dhlErrorResponseU = JsonConvert.DeserializeObject<SLEUnauthorizedResponse>(dhlRes.Content);
						ErrorText += ": " + dhlErrorResponseU.reasons[0].msg;
					}
					catch (Exception ex)
					{
						Log.LogError(ex.Message);
						Log.LogDebug(ex.ToString());
					}

					throw new Exception(ErrorText);
				}
				else if (((int)dhlRes.StatusCode).ToString().StartsWith("4"))
				{
					// API Error response
					var dhlErrorResponse = JsonConvert.DeserializeObject<SLEErrorResponse>(dhlRes.Content);
					if (dhlErrorResponse.AdditionalDetails != null)
					{
						foreach (var ErrAdd in dhlErrorResponse.AdditionalDetails)
						{
							Log.LogError(ErrAdd);
							tmp.Str[1] = ErrAdd;
							// Leading '#' characters are stripped first, then leading '/', so
							// "#/content/x" is reported as "content/x".
							tmp.Str[1] = tmp.Str[1].TrimStart('#');
							tmp.Str[1] = tmp.Str[1].TrimStart('/');
							LXR.Add(LgxCommon.CreateXError(tmp.Str[1]));
						}
					}
					throw new Exception(dhlErrorResponse.Detail);
				}

				// API-specific
				var dhlShipResponse = JsonConvert.DeserializeObject<SLECreateShipmentResponse>(dhlRes.Content);

				Log.LogDebug("Process shipment results...");
				LgxCommon.Shipment S = new LgxCommon.Shipment();
				S.MasterTrackingNumber = dhlShipResponse.ShipmentTrackingNumber;
				Log.LogDebug($"Master tracking: {S.MasterTrackingNumber}");
				// List and account charges are read from the same ShipmentCharges list, filtered
				// by rate type.
				S.ListRate = ParseCharges_Shipment(dhlShipResponse.ShipmentCharges, "PULCL");
				S.ActualRate = ParseCharges_Shipment(dhlShipResponse.ShipmentCharges, "BILLC");

				Log.LogDebug("Process package results...");

				S.Packages = new List<LgxCommon.Package>();
				int TP = 0;
				foreach (var Pkg in dhlShipResponse.Packages)
				{
					Log.LogDebug($"Retrieving package {++TP}...");
					if (Log.GetLevel() >= TalvaTo.Logger.Level.Trace) Log.LogTrace($"Package {TP}:\n{JsonConvert.SerializeObject(Pkg)}");

					LgxCommon.Package LGP = new LgxCommon.Package();
					LGP.TrackingNumber = Pkg.TrackingNumber;
					// VolumetricWeight is the billed weight here, and a null value stays null.
					LGP.BilledWeight = Pkg.VolumetricWeight == null ? (double?)null : (double)Pkg.VolumetricWeight;

					if (Pkg.Documents != null)
					{
						LGP.Documents = new List<LgxCommon.Document>();
						foreach (var Dox in Pkg.Documents)
						{
							Log.LogDebug($"Process pkg document:\n{JsonConvert.SerializeObject(Dox)}");
							// Package documents of type "label", in any case, are marked as
							// thermal labels; other types keep the Document's default printer
							// type.
							if (Dox.TypeCode.Equals("label", StringComparison.InvariantCultureIgnoreCase))
							{
								LgxCommon.Document LD = new LgxCommon.Document();
								LD.DocumentType = LgxCommon.DocumentPrinterType.ThermalLabel;
								LD.ImageData = Dox.Content;
								LD.ImageType = Dox.ImageFormat.ToString();
								Log.LogDebug($"Add label to pkg:\n{JsonConvert.SerializeObject(LD)}");
								LGP.Documents.Add(LD);
							}
							else
							{
								LgxCommon.Document LD = new LgxCommon.Document();
								LD.ImageData = Dox.Content;
								LD.ImageType = Dox.ImageFormat.ToString();
								Log.LogDebug($"Add otherdoc to pkg:\n{JsonConvert.SerializeObject(LD)}");
								LGP.Documents.Add(LD);
							}
						}
					}
					S.Packages.Add(LGP);
				}

				// Parse documents.
				int PkgNum = 0;
				// Shipment-level labels are handed out by index, the first label to the first
				// package and so on, and labels past the package count are kept as "Waybill". With
				// two packages and three labels, the third becomes the waybill. Here the "label"
				// match is exact and case-sensitive.
				foreach (var Dox in dhlShipResponse.Documents) // also base64 encoded
				{
					// The base64 content is shortened in this log line so that whole images are
					// not written to the log.
					Log.LogDebug($"{{\"imageFormat\": \"{Dox.ImageFormat}\",\"typeCode\": \"{Dox.TypeCode}\",\"content\": \"{TalvaTo.StringTools.Abbreviate(Dox.Content, 20, -1, null, true)}\"}}");
					if (Dox.TypeCode == "label")
					{
						LgxCommon.Document LD = new LgxCommon.Document();
						LD.ImageData = Dox.Content;
						LD.ImageType = Dox.ImageFormat;
						LD.DocumentType = LgxCommon.DocumentPrinterType.ThermalLabel;
						if (S.Packages.Count > PkgNum) S.Packages[PkgNum].Documents.Add(LD);
						else
						{
							LD.Description = "Waybill";
							S.Documents.Add(LD);  //... there's one waybill even if the shipment has items
						}
						PkgNum++;
					}
					else
					{
						// Every document that is not a label is stored as a plain-paper
						// "Commercial Invoice".
						LgxCommon.Document LD = new LgxCommon.Document();
						LD.ImageData = Dox.Content;
						LD.ImageType = Dox.ImageFormat;
						LD.DocumentType = LgxCommon.DocumentPrinterType.PlainPaper;
						LD.Description = "Commercial Invoice";
						S.Documents.Add(LD);
					}
				}

				// A successful shipment returns exactly one element, the Shipment XML.
				LXR.Add(S.Xml);
			}
			catch (Exception ex)
			{
				LXR.Add(LgxCommon.CreateXError(ex.Message));
			}

			Log.LogInfo("LGX.DHL.Ship() end.");

			if (Log.GetLevel() >= TalvaTo.Logger.Level.Debug)
			{
				foreach (XElement X in LXR) Log.LogDebug(X.ToString());
			}
			return LXR;
		}

		/// <summary>
		/// Builds contact, postal address and EIN, FED or EOR registration numbers from one party,
		/// then creates whichever of the four detail types TReturnType names. RegistrationNumbers
		/// stays unset when the party has none. Convert.ChangeType hands back the same object
		/// because it already has the requested type, and any other type argument throws "not
		/// implemented".
		/// </summary>
		private TReturnType CreateCustomerDetails<TReturnType>(LgxCommon.ShippingParty Party)
		{
			// Contact
			var Contact = new SLEContact();
			Contact.CompanyName = Party.Company;
			Contact.FullName = Party.Contact;
			Contact.Phone = Party.Phone;

			// Postal Address
			SLEAddressCreateShipmentRequest Postal = new SLEAddressCreateShipmentRequest();
			// Missing second and third address lines come through as null, as in Rate.
			Postal.AddressLine1 = TalvaTo.StringTools.TryGet(Party.Address, 0, null);
			Postal.AddressLine2 = TalvaTo.StringTools.TryGet(Party.Address, 1, null);
			Postal.AddressLine3 = TalvaTo.StringTools.TryGet(Party.Address, 2, null);
			Postal.CityName = Party.City;
			Postal.ProvinceCode = Party.State;
			Postal.PostalCode = Party.Zip;
			Postal.CountryCode = Party.Country;

			// Registration numbers
			List<SLERegistrationNumbers> Regnums = new List<SLERegistrationNumbers>();
			if (!string.IsNullOrEmpty(Party.GetElement("EIN", ""))) Regnums.Add(new SLERegistrationNumbers(SLERegistrationNumbers.TypeCodeEnum.EIN, Party.GetElement("EIN", ""), Party.GetElement("EIN_COUNTRY", Party.Country)));
			if (!string.IsNullOrEmpty(Party.GetElement("TAXID", ""))) Regnums.Add(new SLERegistrationNumbers(SLERegistrationNumbers.TypeCodeEnum.FED, Party.GetElement("TAXID", ""), Party.GetElement("TAXID_COUNTRY", Party.Country)));
			if (!string.IsNullOrEmpty(Party.GetElement("EOR", ""))) Regnums.Add(new SLERegistrationNumbers(SLERegistrationNumbers.TypeCodeEnum.EOR, Party.GetElement("EOR", ""), Party.GetElement("EOR_COUNTRY", Party.Country)));

			if (typeof(TReturnType) == typeof(SLECreateShipmentRequestCustomerDetailsShipperDetails))
			{
				var R = new SLECreateShipmentRequestCustomerDetailsShipperDetails();
				R.ContactInformation = Contact;
				R.PostalAddress = Postal;
				if (Regnums.Count > 0) R.RegistrationNumbers = Regnums;
				return (TReturnType)Convert.ChangeType(R,typeof(TReturnType));
			}
			else if(typeof(TReturnType) == typeof(SLECreateShipmentRequestCustomerDetailsReceiverDetails))
			{
				var R = new SLECreateShipmentRequestCustomerDetailsReceiverDetails();
				R.ContactInformation = Contact;
				R.PostalAddress = Postal;
				if (Regnums.Count > 0) R.RegistrationNumbers = Regnums;
				return (TReturnType)Convert.ChangeType(R, typeof(TReturnType));
			}
			else if (typeof(TReturnType) == typeof(SLECreateShipmentRequestCustomerDetailsUltimateConsigneeDetails))
			{
				var R = new SLECreateShipmentRequestCustomerDetailsUltimateConsigneeDetails();
				R.ContactInformation = Contact;
				R.PostalAddress = Postal;
				if (Regnums.Count > 0) R.RegistrationNumbers = Regnums;
				return (TReturnType)Convert.ChangeType(R, typeof(TReturnType));
			}
			else if (typeof(TReturnType) == typeof(SLECreateShipmentRequestCustomerDetailsPayerDetails))
			{
				var R = new SLECreateShipmentRequestCustomerDetailsPayerDetails();
				R.ContactInformation = Contact;
				R.PostalAddress = Postal;
				if (Regnums.Count > 0) R.RegistrationNumbers = Regnums;
				return (TReturnType)Convert.ChangeType(R, typeof(TReturnType));
			}
			else throw new Exception(string.Format("Type {0} not implemented", typeof(TReturnType)));
		}

		#endregion
	}
}
