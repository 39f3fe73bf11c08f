/*
 * Connects the program's XML shipping requests to the carrier's web services for rating, shipment
 * creation, voiding and end-of-day close. Each call is answered with a list of XML elements:
 * rates, a shipment with tracking numbers and labels, manifests, VOID, INFO or ERROR. Every public
 * operation checks the static Initialized flag, builds transaction info from the request, fills
 * the service's request objects and converts the response. CreatePhoneNumber,
 * CreateSpecialServices and CreateAddress take the estimating or shipping variant of a type as
 * object and branch on its runtime type. Each client gets the environment's base URI, the optional
 * proxy, GetApiCredentials and a request context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;

using static LGX.LgxCommon;
using TalvaTo;

namespace LGX.Carriers
{
	/// <summary>
	/// Carrier engine whose four overrides report failures as elements in the returned list rather
	/// than by throwing. Errors from building transaction info return at once. Errors from request
	/// building or web calls are caught at the end and appended as one ERROR element.
	/// </summary>
	public class Puro : LgxCommon.CarrierEngine
	{
		/// <summary>
		/// Static, so one value is shared by every instance. Each constructor call overwrites it
		/// with its own InitializeEngine result, and all four public operations return a lone ERROR
		/// element while it is false.
		/// </summary>
		public static bool Initialized = false;

		/// <summary>
		/// Scratch slots shared by every method and instance in this class. CreatePhoneNumber
		/// writes the Temp.Obj[0] slot it is handed. CreateSpecialServices and GetApiCredentials
		/// overwrite Str and Dec slots that the callers also use, so a caller must not rely on a
		/// slot's value surviving one of those calls.
		/// </summary>
		private static TalvaTo.TempVars Temp = new TalvaTo.TempVars(10);
		private static string Ini;

		public struct Service
		{
			public string Code;
			public string Description;
			public string CSIntcode;
		}

		/// <summary>
		/// Tells CreateSpecialServices whether it is filling options for a single piece or for the
		/// whole shipment, which decides the set of request flags it reads.
		/// </summary>
		private enum ContainerType
		{
			Shipment,
			Package
		}

		/// <summary>
		/// Marks which web service's option types CreateSpecialServices must build. Its
		/// runtime-type check only ever selects Rate or Ship.
		/// </summary>
		private enum TransType
		{
			Rate,
			Ship,
			Void,
			Close
		}

		/// <summary>
		/// Intermediate result of CreatePhoneNumber. The digits are split into these parts first,
		/// then copied onto whichever service's phone type the caller passed in.
		/// </summary>
		private class PhoneNumber
		{
			public string CountryCode { get; set; }
			public string AreaCode { get; set; }
			public string Phone { get; set; }
			public string Extension { get; set; }
		}

		public static XDocument XDCountries;

		/// <summary>
		/// InitializeEngine receives this engine and the host interface. Its boolean result becomes
		/// the shared Initialized flag that every operation checks first.
		/// </summary>
		public Puro(LgxCommon.LgxInterface LGXI)
		{
			Initialized = LgxExtensions.InitializeEngine(this, LGXI);
		}

		/// <summary>
		/// Prices the requested service. It can first pre-validate the consignee and query service
		/// options. It then sends GetFullEstimate, twice if a city/province error is auto-fixed,
		/// and turns the estimate whose ServiceID matches the requested service into one Shipment
		/// rate element. The list may also carry INFO and ERROR elements.
		/// </summary>
		public override List<XElement> Rate(XElement XRq)
		{
			if (this.Log.GetLevel() >= Logger.Level.Trace) this.Log.LogDebug($"{this.Class}.Rate() start:\n{XRq}", true);
			else this.Log.LogInfo($"{this.Class}.Rate() start...", true);

			List<XElement> xml_RESPONSE = new List<XElement>();

			// Returning before the request is parsed keeps a failed engine setup from reaching the
			// web services. The caller gets a single ERROR element whose text names the engine.
			if (Initialized == false)
			{
				xml_RESPONSE.Add(new XElement("ERROR", $"{this.Name} not initialized."));
				return xml_RESPONSE;
			}

			ShipTransactionInfo TI;

			try
			{
				// The transaction info supplies the parties, the carrier service ID and the server
				// environment used by everything below. If it cannot be built, the method returns
				// an ERROR element with a MESSAGE child right away.
				TI = this.CreateTransactionInfo(XRq);
			}
			catch (Exception ex)
			{
				this.Log.LogError(ex.Message, true);
				this.Log.LogDebug($"{ex}", false);

				xml_RESPONSE.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
				return xml_RESPONSE;
			}

			// One Stopwatch is restarted before each pre-validation call, so every logged duration
			// covers only that single round trip.
			var SW = new Stopwatch();
			try
			{
				if (TI.Origin.Country.Equals("CA") || TI.Shipper.Country.Equals("CA") || TI.Consignee.Country.Equals("CA"))
				{
					XElement pro = this.LGXI.Countries.Elements().Where(X => X.Attribute("ISO").Equals("CA")).FirstOrDefault();
					if ((pro != null))
					{
					}
				}

				// Pre-validation runs only when the shipper's PREVALIDATECITYPROVINCE setting is
				// found in YesValues, compared without regard to case. The default N is used when
				// the setting is absent.
				if (LgxCommon.YesValues.Contains(TI.Shipper.GetElement("PREVALIDATECITYPROVINCE", "N"), StringComparer.CurrentCultureIgnoreCase))
				{
					// Both clients are disposed when these blocks end. They share the
					// environment's base URI but call different service paths. Each needs its own
					// credentials and request context because the context types belong to
					// different service namespaces.
					using (var ssWS_SERVICEAVAIL = new Purolator.ServiceAvailabilityServiceV2_0.ServiceAvailabilityService())
					{
						using (var ssWS_RATING = new Purolator.EstimateServiceV2_2.EstimatingService())
						{
							ssWS_SERVICEAVAIL.Url = $"{this.Settings.BaseURI(TI.ServerEnvironment)}/EWS/V2/ServiceAvailability/ServiceAvailabilityService.asmx";
							this.Log.LogDebug($"URL[{TI.ServerEnvironment}]: {ssWS_SERVICEAVAIL.Url}", true);
							if ((this.LGXI.Proxy != null)) ssWS_SERVICEAVAIL.Proxy = this.LGXI.Proxy;
							ssWS_SERVICEAVAIL.Credentials = GetApiCredentials(TI);
							// The request context travels with every call: version 2.0, English,
							// an empty group ID and a fixed reference text. Void uses version 2.1
							// and the documents service uses 1.3 instead.
							ssWS_SERVICEAVAIL.RequestContextValue = new Purolator.ServiceAvailabilityServiceV2_0.RequestContext();
							ssWS_SERVICEAVAIL.RequestContextValue.Version = "2.0";
							ssWS_SERVICEAVAIL.RequestContextValue.Language = Purolator.ServiceAvailabilityServiceV2_0.Language.en;
							ssWS_SERVICEAVAIL.RequestContextValue.GroupID = "";
							ssWS_SERVICEAVAIL.RequestContextValue.RequestReference = "RequestReference";

							ssWS_RATING.Url = $"{this.Settings.BaseURI(TI.ServerEnvironment)}/EWS/v2/Estimating/EstimatingService.asmx";
							this.Log.LogDebug($"URL[{TI.ServerEnvironment}]: {ssWS_RATING.Url}", true);
							if ((this.LGXI.Proxy != null))
							{
								this.Log.LogDebug("Setting proxy...", true);
								ssWS_RATING.Proxy = this.LGXI.Proxy;
							}
							ssWS_RATING.Credentials = GetApiCredentials(TI);
							ssWS_RATING.RequestContextValue = new Purolator.EstimateServiceV2_2.RequestContext();
							ssWS_RATING.RequestContextValue.Version = "2.0";
							ssWS_RATING.RequestContextValue.Language = Purolator.EstimateServiceV2_2.Language.en;
							ssWS_RATING.RequestContextValue.GroupID = "";
							ssWS_RATING.RequestContextValue.RequestReference = "RequestReference";

							// Only the consignee's postal code and country go into the validation
							// request, so the service is asked which city and province belong to
							// that code.
							var oRequest_VALIDATE = new Purolator.ServiceAvailabilityServiceV2_0.ValidateCityPostalCodeZipRequestContainer();
							var shortAddress = new Purolator.ServiceAvailabilityServiceV2_0.ShortAddress();
							shortAddress.PostalCode = TI.Consignee.Zip;
							shortAddress.Country = TI.Consignee.Country;
							oRequest_VALIDATE.Addresses = new Purolator.ServiceAvailabilityServiceV2_0.ShortAddress[] { shortAddress };
							if (this.Log.GetLevel() >= Logger.Level.Trace)
							{
								this.Log.LogDebug($"Request context:\n{ssWS_RATING.RequestContextValue.GetXmlFromObject()}", true);
								this.Log.LogDebug($"Request:\n{oRequest_VALIDATE.GetXmlFromObject()}", true);
							}

							this.Log.LogDebug("Sending ValidateCityPostalCodeZip...", true);
							SW.Restart();
							// check city / state combination
							var oResponse_VALIDATE = ssWS_SERVICEAVAIL.ValidateCityPostalCodeZip(oRequest_VALIDATE);
							SW.Stop();
							this.Log.LogDebug($"Response received in {SW.ElapsedMilliseconds}-ms.", true);
							if (this.Log.GetLevel() >= Logger.Level.Trace) this.Log.LogDebug($"Response:\n{oResponse_VALIDATE.GetXmlFromObject()}", true);

							// Only the first suggestion counts. If its city or province differs
							// from the sent short address, the consignee in the transaction info
							// is overwritten and an INFO element with code CITYSTATEFIX reports
							// the new pair. The service-options query and the full estimate below
							// then use the corrected values.
							var suggestedAddress = oResponse_VALIDATE.SuggestedAddresses.FirstOrDefault();
							if (suggestedAddress != null)
							{
								if ((shortAddress.City != suggestedAddress.Address.City) || (shortAddress.Province != suggestedAddress.Address.Province))
								{
									TI.Consignee.City = suggestedAddress.Address.City;
									TI.Consignee.State = suggestedAddress.Address.Province;

									xml_RESPONSE.Add(new XElement("INFO", new XElement("MESSAGE", $"City/State updated to {TI.Consignee.City}, {TI.Consignee.State}"), new XElement("CODE", "CITYSTATEFIX"), new XElement("NEW_CITY", TI.Consignee.City), new XElement("NEW_STATE", TI.Consignee.State)));
								}
							}
							// get service options for the requested ship date
							var requestOptions = new Purolator.ServiceAvailabilityServiceV2_0.GetServicesOptionsRequestContainer();
							requestOptions.BillingAccountNumber = TI.Shipper.Account;
							requestOptions.ShipmentDate = DateTime.Today.ToString("yyyy-MM-dd");
							// The ship date defaults to today. A SHIPDATE value that DateTimeTools
							// can parse replaces it, and either way it is sent formatted as
							// yyyy-MM-dd.
							if (DateTimeTools.TryParseDateString(XRq.ReadXPath("//SHIPDATE", DateTime.Today.ToString("yyyy-MM-dd")), out Temp.DateTime[0])) requestOptions.ShipmentDate = Temp.DateTime[0].ToString("yyyy-MM-dd");

							var addressConsignee = new Purolator.ServiceAvailabilityServiceV2_0.ShortAddress();
							addressConsignee.City = TI.Consignee.City;
							addressConsignee.Province = TI.Consignee.State;
							addressConsignee.PostalCode = TI.Consignee.Zip;
							addressConsignee.Country = TI.Consignee.Country;
							requestOptions.ReceiverAddress = addressConsignee;

							// The sender side of the options query is built from the origin party,
							// not the shipper, so the pickup location is what the service checks.
							var addressShipper = new Purolator.ServiceAvailabilityServiceV2_0.ShortAddress();
							addressShipper.City = TI.Origin.City;
							addressShipper.Province = TI.Origin.State;
							addressShipper.PostalCode = TI.Origin.Zip;
							addressShipper.Country = TI.Origin.Country;
							requestOptions.SenderAddress = addressShipper;

							if (this.Log.GetLevel() >= Logger.Level.Trace)
							{
								this.Log.LogDebug($"Request:\n{requestOptions.GetXmlFromObject()}", true);
							}

							this.Log.LogDebug("Sending GetServiceOptions request...", true);
							SW.Restart();
							var optionsResponse = ssWS_SERVICEAVAIL.GetServicesOptions(requestOptions);
							SW.Stop();
							this.Log.LogDebug($"Response received in {SW.ElapsedMilliseconds}-ms.", true);
							if (this.Log.GetLevel() >= Logger.Level.Trace) this.Log.LogDebug($"Response:\n{optionsResponse.GetXmlFromObject()}", true);

							// The service IDs returned for this lane are gathered only to be
							// written to the debug log as a comma-separated list.
							var services = new List<string>();
							foreach (var service in optionsResponse.Services)
								services.Add(service.ID);
							this.Log.LogDebug("Service: " + string.Join(", ", services), true);

							// validate origin/destination
							var validateRequest = new Purolator.EstimateServiceV2_2.GetQuickEstimateRequestContainer();
							validateRequest.BillingAccountNumber = TI.Shipper.Account;
							validateRequest.SenderPostalCode = TI.Origin.Zip;
							// The quick estimate is sent with customer packaging and a pound total
							// built below. Its response goes only to the trace log.
							validateRequest.PackageType = "CustomerPackaging";
							validateRequest.ReceiverAddress = new Purolator.EstimateServiceV2_2.ShortAddress();
							validateRequest.ReceiverAddress.City = shortAddress.City;
							validateRequest.ReceiverAddress.Province = shortAddress.Province;
							validateRequest.ReceiverAddress.PostalCode = shortAddress.PostalCode;
							validateRequest.ReceiverAddress.Country = shortAddress.Country;

							validateRequest.TotalWeight = new Purolator.EstimateServiceV2_2.TotalWeight();
							validateRequest.TotalWeight.WeightUnit = Purolator.EstimateServiceV2_2.WeightUnit.lb;
							validateRequest.TotalWeight.Value = 0;

							foreach (var xPACKAGE in XRq.XPathSelectElements("//PACKAGE"))
							{
								this.Log.LogDebug($"Pkg:\n{xPACKAGE}", true);

								// The weight total adds weight × quantity for every PACKAGE
								// anywhere in the request. Packages of 2.5 lb × 2 and 4 lb × 1
								// give 9 lb. A WEIGHT that fails to parse adds nothing. A
								// non-numeric QUANTITY makes int.Parse throw, which the outer
								// catch turns into an ERROR element.
								var qty = int.Parse(xPACKAGE.GetElementValueOrDefault("QUANTITY", "1"));
								if (decimal.TryParse(xPACKAGE.GetElementValueOrDefault("WEIGHT", "0"), out Temp.Dec[1]))
									validateRequest.TotalWeight.Value += (Temp.Dec[1] * qty);
							}

							if (this.Log.GetLevel() >= Logger.Level.Trace)
							{
								this.Log.LogDebug($"Request:\n{validateRequest.GetXmlFromObject()}", true);
							}

							this.Log.LogDebug("Sending GetQuickEstimate request...", true);
							SW.Restart();
							var validateResponse = ssWS_RATING.GetQuickEstimate(validateRequest);
							SW.Stop();
							this.Log.LogDebug($"Response received in {SW.ElapsedMilliseconds}-ms.", true);
							if (this.Log.GetLevel() >= Logger.Level.Trace) this.Log.LogDebug($"Response:\n{validateResponse.GetXmlFromObject()}", true);
						}
					}
				}

				// proceed to rating request
				var request = new Purolator.EstimateServiceV2_2.GetFullEstimateRequestContainer();
				// Alternative services are switched off in the request, and the returned estimate
				// is still matched by ServiceID further down.
				request.ShowAlternativeServicesIndicator = false;
				request.Shipment = new Purolator.EstimateServiceV2_2.Shipment();

				request.Shipment.SenderInformation = new Purolator.EstimateServiceV2_2.SenderInformation();
				request.Shipment.SenderInformation.Address = new Purolator.EstimateServiceV2_2.Address();
				request.Shipment.SenderInformation.Address.Company = TI.Shipper.Company;
				request.Shipment.SenderInformation.Address.Name = TI.Shipper.Contact;
				request.Shipment.SenderInformation.Address.StreetNumber = "";
				// The shipper's first three address lines map to StreetName, StreetAddress2 and
				// StreetAddress3. StreetNumber and StreetType stay empty, so the whole first line
				// is carried in StreetName.
				request.Shipment.SenderInformation.Address.StreetName = TI.Shipper.Address.TryGet(0);
				request.Shipment.SenderInformation.Address.StreetType = "";
				request.Shipment.SenderInformation.Address.StreetAddress2 = TI.Shipper.Address.TryGet(1);
				request.Shipment.SenderInformation.Address.StreetAddress3 = TI.Shipper.Address.TryGet(2);
				request.Shipment.SenderInformation.Address.City = TI.Shipper.City;
				request.Shipment.SenderInformation.Address.Province = TI.Shipper.State;
				request.Shipment.SenderInformation.Address.PostalCode = TI.Shipper.Zip;
				request.Shipment.SenderInformation.Address.Country = TI.Shipper.Country;
				// The slot holds a fresh estimating PhoneNumber so CreatePhoneNumber takes its
				// estimating branch by runtime type. The phone comes from the origin party while
				// the rest of this address comes from the shipper. On a parse failure the slot
				// becomes null and the address is left without a phone.
				Temp.Obj[0] = new Purolator.EstimateServiceV2_2.PhoneNumber();
				if (CreatePhoneNumber(TI.Origin.Phone, ref Temp.Obj[0])) request.Shipment.SenderInformation.Address.PhoneNumber = (Purolator.EstimateServiceV2_2.PhoneNumber)Temp.Obj[0];

				request.Shipment.ReceiverInformation = new Purolator.EstimateServiceV2_2.ReceiverInformation();
				request.Shipment.ReceiverInformation.Address = new Purolator.EstimateServiceV2_2.Address();
				request.Shipment.ReceiverInformation.Address.Company = TI.Consignee.Company;
				request.Shipment.ReceiverInformation.Address.Name = TI.Consignee.Contact;
				request.Shipment.ReceiverInformation.Address.StreetName = TI.Consignee.Address.TryGet(0);
				request.Shipment.ReceiverInformation.Address.StreetAddress2 = TI.Consignee.Address.TryGet(1);
				request.Shipment.ReceiverInformation.Address.StreetAddress3 = TI.Consignee.Address.TryGet(2);
				request.Shipment.ReceiverInformation.Address.City = TI.Consignee.City;
				request.Shipment.ReceiverInformation.Address.Province = TI.Consignee.State;
				request.Shipment.ReceiverInformation.Address.PostalCode = TI.Consignee.Zip;
				request.Shipment.ReceiverInformation.Address.Country = TI.Consignee.Country;
				Temp.Obj[0] = new Purolator.EstimateServiceV2_2.PhoneNumber();
				if (CreatePhoneNumber(TI.Consignee.Phone, ref Temp.Obj[0])) request.Shipment.ReceiverInformation.Address.PhoneNumber = (Purolator.EstimateServiceV2_2.PhoneNumber)Temp.Obj[0];

				request.Shipment.PackageInformation = new Purolator.EstimateServiceV2_2.PackageInformation();
				// This ServiceID must equal the ServiceID of one returned estimate, or no rate
				// element is produced.
				request.Shipment.PackageInformation.ServiceID = TI.Service.CarrierServiceId;
				request.Shipment.PackageInformation.Description = XRq.ReadXPath("//DESCRIPTION", "");

				request.Shipment.PackageInformation.OptionsInformation = new Purolator.EstimateServiceV2_2.OptionsInformation();

				var totWeight = 0M;
				var Pieces = new List<Purolator.EstimateServiceV2_2.Piece>();

				// Each PACKAGE becomes one Piece that is appended QUANTITY times. A package with
				// QUANTITY 3 yields three array entries referring to the same object, so they
				// share weight, dimensions and options.
				foreach (var xPACKAGE in XRq.XPathSelectElements("//PACKAGE"))
				{
					this.Log.LogDebug($"Pkg:\n{xPACKAGE}", true);

					decimal weight = 0;
					if (decimal.TryParse(xPACKAGE.GetElementValueOrDefault("WEIGHT", "0"), out weight) == false) this.Log.LogDebug("Unable to parse weight", true);
					var thisPkg = new Purolator.EstimateServiceV2_2.Piece();
					thisPkg.Weight = new Purolator.EstimateServiceV2_2.Weight();
					// Piece weight has a floor of 1 lb. A weight of 0.4 is sent as 1, and an
					// unparsable WEIGHT parses as 0 and is also sent as 1, while 12.5 stays 12.5.
					thisPkg.Weight.Value = Math.Max(weight, 1);
					thisPkg.Weight.WeightUnit = Purolator.EstimateServiceV2_2.WeightUnit.lb;

					// DIMENSION is preferred over DIMENSIONS, and the text is upper-cased before
					// parsing. Dimensions are set, in inches, only when length, width and height
					// all parse; otherwise the piece is sent without any.
					Temp.Str[0] = xPACKAGE.GetElementValueOrDefault("DIMENSION", xPACKAGE.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
					if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
					{
						this.Log.LogDebug("Dimensions: ", false);
						thisPkg.Length = new Purolator.EstimateServiceV2_2.Dimension();
						thisPkg.Length.Value = Temp.Dec[1];
						thisPkg.Length.DimensionUnit = Purolator.EstimateServiceV2_2.DimensionUnit.@in;
						thisPkg.Width = new Purolator.EstimateServiceV2_2.Dimension();
						thisPkg.Width.Value = Temp.Dec[2];
						thisPkg.Width.DimensionUnit = Purolator.EstimateServiceV2_2.DimensionUnit.@in;
						thisPkg.Height = new Purolator.EstimateServiceV2_2.Dimension();
						thisPkg.Height.Value = Temp.Dec[3];
						thisPkg.Height.DimensionUnit = Purolator.EstimateServiceV2_2.DimensionUnit.@in;
					}

					// The piece is passed as object so CreateSpecialServices can see from its
					// runtime type that it is an estimating package. It then attaches the
					// per-package handling options to this same object.
					object piece = thisPkg;
					CreateSpecialServices(ref piece, xPACKAGE, TI);

					var pkgCount = int.Parse(xPACKAGE.GetElementValueOrDefault("QUANTITY", "1"));
					this.Log.LogDebug($"Pkgcount: " + pkgCount, true);
					for (var pkgNum = 0; (pkgNum < pkgCount); pkgNum++)
					{
						this.Log.LogDebug($"{pkgNum} of {pkgCount}...", true);

						Pieces.Add(thisPkg);
						totWeight += weight;
					}
				}

				this.Log.LogInfo("Package array built.", true);
				request.Shipment.PackageInformation.PiecesInformation = Pieces.ToArray();
				// TotalPieces counts the expanded entries. Two packages with QUANTITY 3 and 1 give
				// 4.
				request.Shipment.PackageInformation.TotalPieces = Pieces.Count;
				request.Shipment.PackageInformation.TotalWeight = new Purolator.EstimateServiceV2_2.TotalWeight();
				request.Shipment.PackageInformation.TotalWeight.Value = totWeight;
				request.Shipment.PackageInformation.TotalWeight.WeightUnit = Purolator.EstimateServiceV2_2.WeightUnit.lb;

				this.Log.LogDebug("Build special services...", true);
				// The shipment-level options object is wrapped as object for the same runtime-type
				// dispatch. This call reads the whole request for declared value, COD, signature,
				// Saturday delivery and dangerous goods.
				var specialObj = (object)request.Shipment.PackageInformation.OptionsInformation;
				CreateSpecialServices(ref specialObj, XRq, TI);

				// Rating always bills the sender's registered account, whatever terms the request
				// carries. Payment terms are only read in Ship.
				request.Shipment.PaymentInformation = new Purolator.EstimateServiceV2_2.PaymentInformation();
				request.Shipment.PaymentInformation.RegisteredAccountNumber = TI.Shipper.Account;
				request.Shipment.PaymentInformation.PaymentType = Purolator.EstimateServiceV2_2.PaymentType.Sender;
				request.Shipment.PaymentInformation.BillingAccountNumber = request.Shipment.PaymentInformation.RegisteredAccountNumber;

				request.Shipment.PickupInformation = new Purolator.EstimateServiceV2_2.PickupInformation();
				request.Shipment.PickupInformation.PickupType = Purolator.EstimateServiceV2_2.PickupType.PreScheduled;

				// A new estimating client is created for the full estimate; the pre-validation
				// clients were already disposed when their block ended.
				using (var ssSVC = new Purolator.EstimateServiceV2_2.EstimatingService())
				{
					ssSVC.Url = $"{this.Settings.BaseURI(TI.ServerEnvironment)}/EWS/v2/Estimating/EstimatingService.asmx";
					this.Log.LogDebug($"URL[{TI.ServerEnvironment}]: {ssSVC.Url}", true);
					if (this.LGXI.Proxy != null) ssSVC.Proxy = this.LGXI.Proxy;
					ssSVC.Credentials = GetApiCredentials(TI);

					ssSVC.RequestContextValue = new Purolator.EstimateServiceV2_2.RequestContext();
					ssSVC.RequestContextValue.Version = "2.0";
					ssSVC.RequestContextValue.Language = Purolator.EstimateServiceV2_2.Language.en;
					ssSVC.RequestContextValue.GroupID = "";
					ssSVC.RequestContextValue.RequestReference = "RequestReference";

					Purolator.EstimateServiceV2_2.GetFullEstimateResponseContainer response;

					// The loop body runs once, and a second time only when the first response
					// carried the city/province error and the receiver was rewritten. The
					// attemptNum <= 1 guard blocks any further retry, so at most two
					// GetFullEstimate calls go out.
					var attemptNum = 0;
					var doRetry = false;
					while ((attemptNum == 0) || doRetry)
					{
						doRetry = false;
						attemptNum++;

						if (this.Log.GetLevel() >= Logger.Level.Trace)
						{
							this.Log.LogDebug($"Request:\n{request.GetXmlFromObject()}", true);
						}

						response = ssSVC.GetFullEstimate(request);

						if (this.Log.GetLevel() >= Logger.Level.Trace)
						{
							this.Log.LogDebug($"Response:\n{response.GetXmlFromObject()}", true);
						}

						if (attemptNum <= 1)
						{
							// try to fix city/state mismatch.
							if (LgxCommon.YesValues.Contains(TI.Shipper.GetElement("AUTOFIXCITYPROVINCE", "N"), StringComparer.CurrentCultureIgnoreCase))
							{
								// Only error code 1100674 is examined, and only when the shipper's
								// AUTOFIXCITYPROVINCE setting is in YesValues. The text after the
								// case-insensitive marker IS ONLY VALID FOR is handed to
								// Misc.SplitCityState for the receiver's city and province.
								var cityStateError = response.ResponseInformation.Errors.Where(X => X.Code == "1100674").FirstOrDefault();
								if (cityStateError != null)
								{
									Temp.Str[1] = "IS ONLY VALID FOR";
									if (cityStateError.Description.Contains(Temp.Str[1], StringComparison.CurrentCultureIgnoreCase))
									{
										// The marker's position is searched in the upper-cased
										// description and applied to the original text. For a
										// description ending in "is only valid for Toronto, ON."
										// the remainder is " Toronto, ON.", and the trailing
										// period is removed before splitting.
										var citystate = cityStateError.Description.Substring(cityStateError.Description.ToUpper().IndexOf(Temp.Str[1]) + Temp.Str[1].Length);
										if (citystate.EndsWith(".")) citystate = citystate.Substring(0, citystate.Length - 1);
										request.Shipment.ReceiverInformation.Address.City = Misc.SplitCityState(citystate).TryGet(0, "");
										request.Shipment.ReceiverInformation.Address.Province = Misc.SplitCityState(citystate).TryGet(1, "");

										xml_RESPONSE.Add(new XElement("INFO", new XElement("MESSAGE", $"City/State updated to {request.Shipment.ReceiverInformation.Address.City}, {request.Shipment.ReceiverInformation.Address.Province}"), new XElement("CODE", "CITYSTATEFIX"), new XElement("NEW_CITY", request.Shipment.ReceiverInformation.Address.City), new XElement("NEW_STATE", request.Shipment.ReceiverInformation.Address.Province)));

										// continue skips the message and error handling below, so
										// the rejected first response contributes only the
										// CITYSTATEFIX INFO, and the loop resends with the
										// corrected receiver.
										doRetry = true;
										continue;
									}
								}
							}
						}

						if (response.ResponseInformation.InformationalMessages != null)
						{
							// Every informational message from the carrier is passed on as an INFO
							// element holding its MESSAGE and CODE.
							foreach (var info in response.ResponseInformation.InformationalMessages) xml_RESPONSE.Add(new XElement("INFO", new XElement("MESSAGE", info.Message), new XElement("CODE", info.Code)));
						}

						if (response.ResponseInformation.Errors != null)
						{
							// Any error ends the call. Code 1100491 becomes a fixed "Invalid
							// service." message and every other code keeps the carrier's
							// description. The method returns with the INFO elements gathered so
							// far and no rate.
							if (response.ResponseInformation.Errors.Count() > 0)
							{
								foreach (var error in response.ResponseInformation.Errors)
								{
									if (error.Code == "1100491") xml_RESPONSE.Add(LgxCommon.CreateXError("Invalid service.", error.Code));
									else xml_RESPONSE.Add(LgxCommon.CreateXError(error.Description, error.Code));
								}
								return xml_RESPONSE;
							}
						}

						// Picks the estimate for the requested service. If none matches, nothing
						// is added, and the caller gets only the INFO elements collected.
						var lgxRates = response.ShipmentEstimates.Where(X => (X.ServiceID == TI.Service.CarrierServiceId)).FirstOrDefault();
						if (lgxRates != null)
						{
							var lgxParcel = new Shipment();
							var thisXShipment = new System.Xml.Linq.XElement("SHIPMENT", new XElement("COMMON", new XElement("RATES")), new XElement("PACKAGES"));
							var xRates = new System.Xml.Linq.XElement("ACTUAL");

							// Base and total prices are copied unchanged. Option prices and
							// surcharges are then added to the rate, each under the name
							// GetLgxChargeType gives for its ID or type.
							lgxParcel.ActualRate.Base = lgxRates.BasePrice;
							lgxParcel.ActualRate.Total = lgxRates.TotalPrice;
							xRates.Add(new XElement("TOTAL", lgxRates.TotalPrice));
							xRates.Add(new XElement("BASE", lgxRates.BasePrice));

							// Stays null unless an option ID starting with ResidentialSignature or
							// a ResidentialDelivery surcharge is seen. So RESIDENTIAL is added
							// only as true and is left out otherwise, never sent as false.
							bool? isResidential = null;
							var surchargeSum = 0M;
							if (lgxRates.OptionPrices != null)
							{
								foreach (var surcharge in lgxRates.OptionPrices)
								{
									var sChargeName = surcharge.ID;
									surchargeSum += surcharge.Amount;
									sChargeName = GetLgxChargeType(sChargeName, sChargeName);
									lgxParcel.ActualRate.Add(sChargeName, surcharge.Amount);
									xRates.Add(new XElement(sChargeName, surcharge.Amount));
									if (surcharge.ID.StartsWith("ResidentialSignature", StringComparison.OrdinalIgnoreCase)) isResidential = true;
								}
							}

							if (lgxRates.Surcharges != null)
							{
								foreach (var surcharge in lgxRates.Surcharges)
								{
									var sChargeName = surcharge.Type;
									surchargeSum += surcharge.Amount;
									sChargeName = GetLgxChargeType(sChargeName, sChargeName);
									lgxParcel.ActualRate.Add(sChargeName, surcharge.Amount);
									xRates.Add(new XElement(sChargeName, surcharge.Amount));
									if (surcharge.Type.Equals("ResidentialDelivery", StringComparison.OrdinalIgnoreCase)) isResidential = true;
								}
							}

							xRates.Add(new XElement("SURCHARGES", surchargeSum));

							// Each tax is stored on the rate as its type plus _TAX and summed into
							// TAX_TOTAL. Taxes of 1.30 and 0.65 give TAX_TOTAL 1.95, and a zero
							// total is still added.
							Temp.Dec[1] = 0;
							foreach (var tax in lgxRates.Taxes)
							{
								xRates.Add(new XElement($"{tax.Type}_TAX", tax.Amount));
								lgxParcel.ActualRate.Add($"{tax.Type}_TAX", tax.Amount);
								Temp.Dec[1] += tax.Amount;
							}
							lgxParcel.ActualRate.Add("TAX_TOTAL", Temp.Dec[1]);

							if (isResidential != null) lgxParcel.Other.Add(new KeyValuePair<XName, object>("RESIDENTIAL", isResidential));

							thisXShipment.Element("COMMON").Element("RATES").Add(xRates);
							xml_RESPONSE.Add(lgxParcel.Xml);
						}
					}
				}
			}

			catch (Exception ex)
			{
				// Exceptions from any step, including a failed credentials lookup, land here. They
				// become one ERROR element appended after whatever INFO was already collected.
				this.Log.LogError(ex.Message, true);
				this.Log.LogDebug(ex.ToString(), true);

				xml_RESPONSE.Add(LgxCommon.CreateXError(ex.Message));
			}

			this.Log.LogInfo($"{this.Class}.Rate() end.", true);
			// At trace level every returned element is logged before the list goes back to the
			// caller.
			if (this.Log.GetLevel() >= Logger.Level.Trace)
			{
				foreach (var response in xml_RESPONSE) this.Log.LogDebug(response.ToString(), false);
			}

			return xml_RESPONSE;
		}

		/// <summary>
		/// Creates the shipment with the carrier, retrying once after an auto-fixed city/province.
		/// It then fetches labels for the shipment PIN and returns one Shipment element with
		/// tracking numbers and documents, or ERROR elements.
		/// </summary>
		public override List<XElement> Ship(XElement XRq)
		{
			if (this.Log.GetLevel() >= Logger.Level.Trace) this.Log.LogDebug($"{this.Class}.Ship() start:\n{XRq}", true);
			else this.Log.LogInfo($"{this.Class}.Ship() start...", true);

			List<XElement> xml_RESPONSE = new List<XElement>();

			if (Initialized == false)
			{
				xml_RESPONSE.Add(new XElement("ERROR", $"{this.Name} not initialized."));
				return xml_RESPONSE;
			}

			ShipTransactionInfo TI;
			try
			{
				TI = this.CreateTransactionInfo(XRq);
			}

			catch (Exception ex)
			{
				this.Log.LogError(ex.Message, true);
				this.Log.LogDebug($"{ex}", false);

				xml_RESPONSE.Add(LgxCommon.CreateXError(ex.Message));
				return xml_RESPONSE;
			}

			try
			{
				var request = new Purolator.ShippingServiceV2_2.CreateShipmentRequestContainer();
				request.Shipment = new Purolator.ShippingServiceV2_2.Shipment();

				var senderAddress = new Purolator.ShippingServiceV2_2.Address();
				// Contact and company are cut to 30 characters. With an empty contact, the company
				// moves into Name and Company is left blank: contact empty and company text C
				// gives Name C and Company empty.
				Temp.Str[1] = TI.Shipper.Contact.Truncate(30);
				Temp.Str[2] = TI.Shipper.Company.Truncate(30);
				senderAddress.Name = Temp.Str[1].NullOrEmpty() ? Temp.Str[2] : Temp.Str[1];
				senderAddress.Company = Temp.Str[1].NullOrEmpty() ? "" : Temp.Str[2];
				senderAddress.StreetNumber = "";
				// Street lines are cut to 30, 25 and 25 characters and the city to 30. Province,
				// postal code and country pass through unchanged.
				senderAddress.StreetName = TI.Shipper.Address.TryGet(0, "").Truncate(30);
				senderAddress.StreetType = "";
				senderAddress.StreetAddress2 = TI.Shipper.Address.TryGet(1, "").Truncate(25);
				senderAddress.StreetAddress3 = TI.Shipper.Address.TryGet(2, "").Truncate(25);
				senderAddress.City = TI.Shipper.City.Truncate(30);
				senderAddress.Province = TI.Shipper.State;
				senderAddress.PostalCode = TI.Shipper.Zip;
				senderAddress.Country = TI.Shipper.Country;
				// A missing phone is replaced by ten nines, which CreatePhoneNumber splits into
				// area code 999 and number 9999999.
				Temp.Str[0] = TI.Shipper.Phone.NullOrEmpty() ? "9999999999" : TI.Shipper.Phone;
				Temp.Obj[0] = new Purolator.ShippingServiceV2_2.PhoneNumber();
				if (CreatePhoneNumber(Temp.Str[0], ref Temp.Obj[0])) senderAddress.PhoneNumber = (Purolator.ShippingServiceV2_2.PhoneNumber)Temp.Obj[0];

				request.Shipment.SenderInformation = new Purolator.ShippingServiceV2_2.SenderInformation();
				request.Shipment.SenderInformation.Address = senderAddress;

				// The origin party is printed as the from address on the label.
				// FromOnLabelIndicatorSpecified has to be true as well, because the XML serializer
				// leaves a value-type field out while its Specified flag is false.
				var originAddress = new Purolator.ShippingServiceV2_2.Address();
				Temp.Str[1] = TI.Origin.Contact.Truncate(30);
				Temp.Str[2] = TI.Origin.Company.Truncate(30);
				originAddress.Name = Temp.Str[1].NullOrEmpty() ? Temp.Str[2] : Temp.Str[1];
				originAddress.Company = Temp.Str[1].NullOrEmpty() ? "" : Temp.Str[2];
				originAddress.StreetNumber = "";
				originAddress.StreetName = TI.Origin.Address.TryGet(0, "").Truncate(30);
				originAddress.StreetType = "";
				originAddress.StreetAddress2 = TI.Origin.Address.TryGet(1, "").Truncate(25);
				originAddress.StreetAddress3 = TI.Origin.Address.TryGet(2, "").Truncate(25);
				originAddress.City = TI.Origin.City.Truncate(30);
				originAddress.Province = TI.Origin.State;
				originAddress.PostalCode = TI.Origin.Zip;
				originAddress.Country = TI.Origin.Country;
				Temp.Str[0] = TI.Origin.Phone.NullOrEmpty() ? "9999999999" : TI.Origin.Phone;
				Temp.Obj[0] = new Purolator.ShippingServiceV2_2.PhoneNumber();
				if (CreatePhoneNumber(Temp.Str[0], ref Temp.Obj[0])) originAddress.PhoneNumber = (Purolator.ShippingServiceV2_2.PhoneNumber)Temp.Obj[0];

				request.Shipment.FromOnLabelInformation = new Purolator.ShippingServiceV2_2.FromOnLabelInformation();
				request.Shipment.FromOnLabelInformation.Address = originAddress;
				request.Shipment.FromOnLabelIndicator = true;
				request.Shipment.FromOnLabelIndicatorSpecified = true;

				var receiverAddress = new Purolator.ShippingServiceV2_2.Address();
				Temp.Str[1] = TI.Consignee.Contact.Truncate(30);
				Temp.Str[2] = TI.Consignee.Company.Truncate(30);
				receiverAddress.Name = Temp.Str[1].NullOrEmpty() ? Temp.Str[2] : Temp.Str[1];
				receiverAddress.Company = Temp.Str[1].NullOrEmpty() ? "" : Temp.Str[2];
				// The receiver's first street line may hold 35 characters, five more than the
				// sender and origin lines.
				receiverAddress.StreetName = TI.Consignee.Address.TryGet(0, "").Truncate(35);
				receiverAddress.StreetAddress2 = TI.Consignee.Address.TryGet(1, "").Truncate(25);
				receiverAddress.StreetAddress3 = TI.Consignee.Address.TryGet(2, "").Truncate(25);
				receiverAddress.City = TI.Consignee.City.Truncate(30);
				receiverAddress.Province = TI.Consignee.State;
				receiverAddress.PostalCode = TI.Consignee.Zip;
				receiverAddress.Country = TI.Consignee.Country;
				Temp.Str[0] = TI.Consignee.Phone.NullOrEmpty() ? "9999999999" : TI.Consignee.Phone;
				Temp.Obj[0] = new Purolator.ShippingServiceV2_2.PhoneNumber();
				if (CreatePhoneNumber(Temp.Str[0], ref Temp.Obj[0])) receiverAddress.PhoneNumber = (Purolator.ShippingServiceV2_2.PhoneNumber)Temp.Obj[0];

				request.Shipment.ReceiverInformation = new Purolator.ShippingServiceV2_2.ReceiverInformation();
				request.Shipment.ReceiverInformation.Address = receiverAddress;

				request.Shipment.PackageInformation = new Purolator.ShippingServiceV2_2.PackageInformation();
				request.Shipment.PackageInformation.ServiceID = TI.Service.CarrierServiceId;
				request.Shipment.PackageInformation.Description = XRq.ReadXPath("//DESCRIPTION", "");
				var totWeight = 0M;
				var Pieces = new List<Purolator.ShippingServiceV2_2.Piece>();
				// Pieces are built as in Rate but with the shipping service's types. Here an
				// unparsable WEIGHT is logged as an error, and the piece still goes out at the 1
				// lb floor.
				foreach (var xPACKAGE in XRq.XPathSelectElements("//PACKAGE"))
				{
					this.Log.LogDebug($"Pkg:\n{xPACKAGE}", true);

					decimal weight = 0;
					if (decimal.TryParse(xPACKAGE.GetElementValueOrDefault("WEIGHT", "0"), out weight) == false) this.Log.LogError("Unable to parse weight.", true);

					var thisPkg = new Purolator.ShippingServiceV2_2.Piece();
					thisPkg.Weight = new Purolator.ShippingServiceV2_2.Weight();
					thisPkg.Weight.Value = Math.Max(weight, 1);
					thisPkg.Weight.WeightUnit = Purolator.ShippingServiceV2_2.WeightUnit.lb;

					Temp.Str[0] = xPACKAGE.GetElementValueOrDefault("DIMENSION", xPACKAGE.GetElementValueOrDefault("DIMENSIONS", "")).ToUpper();
					if (Dimensions.TryGetLength(Temp.Str[0], out Temp.Dec[1]) && Dimensions.TryGetWidth(Temp.Str[0], out Temp.Dec[2]) && Dimensions.TryGetHeight(Temp.Str[0], out Temp.Dec[3]))
					{
						this.Log.LogDebug("Dimensions: ", false);
						thisPkg.Length = new Purolator.ShippingServiceV2_2.Dimension();
						thisPkg.Length.Value = Temp.Dec[1];
						thisPkg.Length.DimensionUnit = Purolator.ShippingServiceV2_2.DimensionUnit.@in;
						thisPkg.Width = new Purolator.ShippingServiceV2_2.Dimension();
						thisPkg.Width.Value = Temp.Dec[2];
						thisPkg.Width.DimensionUnit = Purolator.ShippingServiceV2_2.DimensionUnit.@in;
						thisPkg.Height = new Purolator.ShippingServiceV2_2.Dimension();
						thisPkg.Height.Value = Temp.Dec[3];
						thisPkg.Height.DimensionUnit = Purolator.ShippingServiceV2_2.DimensionUnit.@in;
					}

					object piece = thisPkg;
					CreateSpecialServices(ref piece, xPACKAGE, TI);

					var pkgCount = int.Parse(xPACKAGE.GetElementValueOrDefault("QUANTITY", "1"));
					this.Log.LogDebug($"Pkgcount: " + pkgCount, true);
					for (var pkgNum = 0; (pkgNum < pkgCount); pkgNum++)
					{
						this.Log.LogDebug($"{pkgNum} of {pkgCount}...", true);
						Pieces.Add(thisPkg);
						totWeight += weight;
					}
				}

				request.Shipment.PackageInformation.PiecesInformation = Pieces.ToArray();
				request.Shipment.PackageInformation.TotalPieces = Pieces.Count;
				request.Shipment.PackageInformation.TotalWeight = new Purolator.ShippingServiceV2_2.TotalWeight();
				request.Shipment.PackageInformation.TotalWeight.Value = totWeight;
				request.Shipment.PackageInformation.TotalWeight.WeightUnit = Purolator.ShippingServiceV2_2.WeightUnit.lb;

				// OptionsInformation is created after the pieces and then filled with
				// shipment-level options drawn from the whole request.
				request.Shipment.PackageInformation.OptionsInformation = new Purolator.ShippingServiceV2_2.OptionsInformation();
				var specialObj = (object)request.Shipment.PackageInformation.OptionsInformation;
				CreateSpecialServices(ref specialObj, XRq, TI);

				var paymentInformation = new Purolator.ShippingServiceV2_2.PaymentInformation();
				paymentInformation.RegisteredAccountNumber = TI.Shipper.Account;
				// Terms come from COMMON/TERMS, default 1, matched case-sensitively. 1, PREPAID or
				// empty bills the shipper's account; 2 or COLLECT the SHIPTO account number; 3 or
				// THIRDPARTY the BILLTO account number. Anything else, such as prepaid in lower
				// case, returns an ERROR before any web call.
				Temp.Str[1] = XRq.ReadXPath("//COMMON/TERMS", "1");
				Temp.Str[2] = "";
				if (Temp.Str[1].Equals("1") || Temp.Str[1].Equals("PREPAID") || Temp.Str[1].Length == 0)
				{
					paymentInformation.PaymentType = Purolator.ShippingServiceV2_2.PaymentType.Sender;
					paymentInformation.BillingAccountNumber = paymentInformation.RegisteredAccountNumber;
				}
				else if (Temp.Str[1].Equals("2") || Temp.Str[1].Equals("COLLECT"))
				{
					paymentInformation.PaymentType = Purolator.ShippingServiceV2_2.PaymentType.Receiver;
					paymentInformation.BillingAccountNumber = XRq.ReadXPath("//COMMON/SHIPTO/ACCOUNT_NUMBER", "");
				}
				else if (Temp.Str[1].Equals("3") || Temp.Str[1].Equals("THIRDPARTY"))
				{
					paymentInformation.PaymentType = Purolator.ShippingServiceV2_2.PaymentType.ThirdParty;
					paymentInformation.BillingAccountNumber = XRq.ReadXPath("//COMMON/BILLTO/ACCOUNT_NUMBER", "");
				}
				else
				{
					this.Log.LogDebug($"Invalid payment terms: " + Temp.Str[1], true);
					xml_RESPONSE.Add(new XElement("ERROR", new XElement("MESSAGE", "Invalid payment terms: " + Temp.Str[1])));
					return xml_RESPONSE;
				}
				request.Shipment.PaymentInformation = paymentInformation;

				request.Shipment.PickupInformation = new Purolator.ShippingServiceV2_2.PickupInformation();
				request.Shipment.PickupInformation.PickupType = Purolator.ShippingServiceV2_2.PickupType.PreScheduled;

				var Others = new List<XElement>();
				try
				{
					// If the request has no COMMON element, FirstOrDefault yields null. The
					// exception this raises is swallowed, Others stays empty, and the REFERENCE1
					// to REFERENCE4 fallback below is used.
					Others = XRq.Descendants("COMMON").FirstOrDefault().Elements("REFERENCE").ToList();
				}
				catch
				{
				}

				request.Shipment.OtherInformation = new Purolator.ShippingServiceV2_2.OtherInformation();
				request.Shipment.OtherInformation.SpecialInstructions = XRq.ReadXPath("//COMMON/SPECIAL_INSTRUCTIONS", "");

				request.Shipment.TrackingReferenceInformation = new Purolator.ShippingServiceV2_2.TrackingReferenceInformation();
				if (Others.Count > 0)
				{
					// The first four REFERENCE elements fill Reference1 to Reference4 in document
					// order from their VALUE children. A REFERENCE typed DEPT also sets the cost
					// centre; otherwise COST_CENTER is used, then DEPARTMENT, then empty. Three
					// references with the second typed DEPT fill Reference1–3, and the second also
					// becomes the cost centre.
					if (Others.Count > 0) request.Shipment.TrackingReferenceInformation.Reference1 = XmlLinq.TryGetElementValue(Others[0], "VALUE", "");
					if (Others.Count > 1) request.Shipment.TrackingReferenceInformation.Reference2 = XmlLinq.TryGetElementValue(Others[1], "VALUE", "");
					if (Others.Count > 2) request.Shipment.TrackingReferenceInformation.Reference3 = XmlLinq.TryGetElementValue(Others[2], "VALUE", "");
					if (Others.Count > 3) request.Shipment.TrackingReferenceInformation.Reference4 = XmlLinq.TryGetElementValue(Others[3], "VALUE", "");
					Temp.Xml[1] = Others.Where(x => x.GetElementValueOrDefault("TYPE", "") == "DEPT").FirstOrDefault();
					if ((Temp.Xml[1] != null)) request.Shipment.OtherInformation.CostCentre = Temp.Xml[1].GetElementValueOrDefault("VALUE", "");
					else request.Shipment.OtherInformation.CostCentre = XRq.ReadXPath("//COMMON/COST_CENTER", XRq.ReadXPath("//COMMON/DEPARTMENT", ""));
				}
				else
				{
					request.Shipment.TrackingReferenceInformation.Reference1 = XRq.ReadXPath("//COMMON/REFERENCE1", "");
					request.Shipment.TrackingReferenceInformation.Reference2 = XRq.ReadXPath("//COMMON/REFERENCE2", "");
					request.Shipment.TrackingReferenceInformation.Reference3 = XRq.ReadXPath("//COMMON/REFERENCE3", "");
					request.Shipment.TrackingReferenceInformation.Reference4 = XRq.ReadXPath("//COMMON/REFERENCE4", "");
					request.Shipment.OtherInformation.CostCentre = XRq.ReadXPath("//COMMON/COST_CENTER", XRq.ReadXPath("//COMMON/DEPARTMENT", ""));
				}

				request.PrinterType = Purolator.ShippingServiceV2_2.PrinterType.Thermal;

				using (var ssSVC = new Purolator.ShippingServiceV2_2.ShippingService())
				{
					ssSVC.Url = $"{this.Settings.BaseURI(TI.ServerEnvironment)}/EWS/v2/Shipping/ShippingService.asmx";
					this.Log.LogDebug($"URL[{TI.ServerEnvironment}]: {ssSVC.Url}", true);
					if (this.LGXI.Proxy != null) ssSVC.Proxy = this.LGXI.Proxy;
					ssSVC.Credentials = GetApiCredentials(TI);
					ssSVC.RequestContextValue = new Purolator.ShippingServiceV2_2.RequestContext();
					ssSVC.RequestContextValue.Version = "2.0";
					ssSVC.RequestContextValue.Language = Purolator.ShippingServiceV2_2.Language.en;
					ssSVC.RequestContextValue.GroupID = "";
					ssSVC.RequestContextValue.RequestReference = "RequestReference";

					Purolator.ShippingServiceV2_2.CreateShipmentResponseContainer response;

					// Same retry scheme as in Rate. The first response may trigger one resend
					// after a city/province fix, so at most two CreateShipment calls are made.
					int attemptNum = 0;
					var doRetry = false;
					while ((attemptNum == 0) || doRetry)
					{
						doRetry = false;
						attemptNum++;

						if (this.Log.GetLevel() >= Logger.Level.Trace)
						{
							this.Log.LogDebug($"Request:\n{request.GetXmlFromObject()}", true);
						}

						response = ssSVC.CreateShipment(request);

						if (this.Log.GetLevel() >= Logger.Level.Trace)
						{
							this.Log.LogDebug($"Response:\n{response.GetXmlFromObject()}", true);
						}

						if (attemptNum <= 1)
						{
							// try to fix city/state mismatch.
							if (LgxCommon.YesValues.Contains(TI.Shipper.GetElement("AUTOFIXCITYPROVINCE", "N"), StringComparer.CurrentCultureIgnoreCase))
							{
								var cityStateError = response.ResponseInformation.Errors.Where(X => X.Code == "1100674").FirstOrDefault();
								if (cityStateError != null)
								{
									Temp.Str[1] = "IS ONLY VALID FOR";
									if (cityStateError.Description.Contains(Temp.Str[1], StringComparison.CurrentCultureIgnoreCase))
									{
										// The remainder after the marker loses its final period
										// and is split at commas. " Toronto, ON" gives Toronto and
										// ON after trimming. A remainder without a comma makes
										// index 1 throw, and the outer catch returns that as an
										// ERROR.
										var citystate = cityStateError.Description.Substring(cityStateError.Description.ToUpper().IndexOf(Temp.Str[1]) + Temp.Str[1].Length);
										if (citystate.EndsWith(".")) citystate = citystate.Truncate(citystate.Length - 1);
										request.Shipment.ReceiverInformation.Address.City = citystate.Split(',')[0].Trim();
										request.Shipment.ReceiverInformation.Address.Province = citystate.Split(',')[1].Trim();

										xml_RESPONSE.Add(new XElement("INFO", new XElement("MESSAGE", $"City/State updated to {request.Shipment.ReceiverInformation.Address.City}, {request.Shipment.ReceiverInformation.Address.Province}"), new XElement("CODE", "CITYSTATEFIX"), new XElement("NEW_CITY", request.Shipment.ReceiverInformation.Address.City), new XElement("NEW_STATE", request.Shipment.ReceiverInformation.Address.Province)));

										doRetry = true;
										continue;
									}
								}
							}
						}

						if (response.ResponseInformation.InformationalMessages != null)
						{
							foreach (var info in response.ResponseInformation.InformationalMessages) xml_RESPONSE.Add(new XElement("INFO", new XElement("MESSAGE", info.Message), new XElement("CODE", info.Code)));
						}

						// For each error, the text falls back to AdditionalInformation when the
						// description is empty. Any error returns before a shipment or labels are
						// produced.
						if (response.ResponseInformation.Errors.Count() > 0)
						{
							foreach (var error in response.ResponseInformation.Errors)
							{
								if (error.Code == "1100491") xml_RESPONSE.Add(LgxCommon.CreateXError("Invalid service.", error.Code));
								else
								{
									Temp.Str[1] = error.Description;
									if (Temp.Str[1].NullOrEmpty()) Temp.Str[1] = error.AdditionalInformation;
									xml_RESPONSE.Add(LgxCommon.CreateXError(Temp.Str[1], error.Code));
								}
							}
							return xml_RESPONSE;
						}

						var shipment = new Shipment();
						// The shipment PIN becomes the master tracking number, and each piece PIN
						// becomes a package, in the order the response lists them.
						shipment.MasterTrackingNumber = response.ShipmentPIN.Value;
						shipment.Packages = new List<Package>();
						foreach (var piecePIN in response.PiecePINs)
							shipment.Packages.Add(new Package(piecePIN.Value));

						// Labels come from the documents service, with context version 1.3. They
						// are requested synchronously for the shipment PIN alone.
						using (var ssDOC = new Purolator.ShippingDocumentsServiceV1_5.ShippingDocumentsService())
						{
							ssDOC.Url = $"{this.Settings.BaseURI(TI.ServerEnvironment)}/EWS/V1/ShippingDocuments/ShippingDocumentsService.asmx";
							this.Log.LogDebug($"URL[{TI.ServerEnvironment}]: {ssDOC.Url}", true);
							if (this.LGXI.Proxy != null) ssDOC.Proxy = this.LGXI.Proxy;
							ssDOC.Credentials = GetApiCredentials(TI);
							ssDOC.RequestContextValue = new Purolator.ShippingDocumentsServiceV1_5.RequestContext();
							ssDOC.RequestContextValue.Version = "1.3";
							ssDOC.RequestContextValue.Language = Purolator.ShippingDocumentsServiceV1_5.Language.en;
							ssDOC.RequestContextValue.GroupID = "";
							ssDOC.RequestContextValue.RequestReference = "RequestReference";

							var request_DOC = new Purolator.ShippingDocumentsServiceV1_5.GetDocumentsRequestContainer();

							// GET LABELS IN REQUIRED FORMAT - USE PUROLATOR-SUPPORTED FORMAT AND FALLBACK TO PDF IF ANYTHING ELSE IS GIVEN
							Temp.Str[1] = XRq.ReadXPath("//LABEL_TYPE", TI.Shipper.GetElement("LABEL_TYPE", this.LGXI.Config.ReadXPath($"//{this.Class.ToUpper()}/LABEL_TYPE", this.LGXI.Config.ReadXPath("//GLOBAL/LABEL_TYPE", "PDF"))));
							if ((new[] { "ZPL", "EPL", "DPL", "PDF" }.Contains(Temp.Str[1]) == false)) Temp.Str[1] = "PDF";
							request_DOC.OutputType = Temp.Str[1];
							request_DOC.Synchronous = true;
							request_DOC.SynchronousSpecified = true;

							var DocumentCriteria = new List<Purolator.ShippingDocumentsServiceV1_5.DocumentCriteria>();
							DocumentCriteria.Add(new Purolator.ShippingDocumentsServiceV1_5.DocumentCriteria());
							DocumentCriteria.Last().PIN = new Purolator.ShippingDocumentsServiceV1_5.PIN();
							DocumentCriteria.Last().PIN.Value = response.ShipmentPIN.Value;
							// The document type is read from the service's own XML and defaults to
							// DomesticBillOfLadingThermal.
							DocumentCriteria.Last().DocumentTypes = new string[] { TI.Service.Xml.ReadXPath("//LABEL_TYPE", "DomesticBillOfLadingThermal") };
							request_DOC.DocumentCriterium = DocumentCriteria.ToArray();

							if (this.Log.GetLevel() >= Logger.Level.Trace)
							{
								this.Log.LogDebug($"Request:\n{request_DOC.GetXmlFromObject()}", true);
							}

							var response_DOC = ssDOC.GetDocuments(request_DOC);

							if (this.Log.GetLevel() >= Logger.Level.Trace)
							{
								this.Log.LogDebug($"Response:\n{response_DOC.GetXmlFromObject()}", true);
							}

							foreach (var doc in response_DOC.Documents)
							{
								// Each document is attached to the package whose tracking number
								// equals its PIN. A PIN matching no piece gets a new package
								// first, so its label data still reaches the output.
								var pkg = shipment.Packages.Where(X => X.TrackingNumber.Equals(doc.PIN.Value)).FirstOrDefault();
								foreach (var docdetail in doc.DocumentDetails)
								{
									if (pkg == null)
									{
										this.Log.LogDebug($"No package {doc.PIN.Value}. Adding package to add label data to...", true);
										shipment.Packages.Add(new Package(doc.PIN.Value));
										pkg = shipment.Packages.Where(X => X.TrackingNumber.Equals(doc.PIN.Value)).FirstOrDefault();
									}

									if ((pkg != null))
									{
										this.Log.LogDebug($"Adding label data to package {doc.PIN.Value}...", true);
										// The document carries the chosen output type, so the
										// caller can tell which label format the data holds.
										pkg.Documents.Add(new Document(docdetail.Data, request_DOC.OutputType));
									}
								}
							}
						}
						// Only a pass that gets past the fix-and-retry and the error checks
						// reaches this line, so at most one Shipment element is added.
						xml_RESPONSE.Add(shipment.Xml);
					}
				}
			}

			catch (Exception ex)
			{
				this.Log.LogError(ex.Message, true);
				this.Log.LogDebug($"{ex}", true);

				xml_RESPONSE.Add(LgxCommon.CreateXError(ex.Message));
			}

			this.Log.LogInfo($"{this.Class}.Ship() end.", true);
			if (this.Log.GetLevel() >= Logger.Level.Trace)
			{
				foreach (var response in xml_RESPONSE) this.Log.LogDebug(response.ToString(), false);
			}

			return xml_RESPONSE;
		}

		/// <summary>
		/// End-of-day close. It sends Consolidate, then asks the documents service for the manifest
		/// of CLOSE_DATE, downloads each manifest file and returns one MANIFEST element per batch.
		/// Consolidate errors are reported but do not stop the manifest request; manifest errors
		/// end the method.
		/// </summary>
		public override List<XElement> Close(XElement XRq)
		{
			if (this.Log.GetLevel() >= Logger.Level.Trace) this.Log.LogDebug($"{this.Class}.Close() start:\n{XRq}", true);
			else this.Log.LogInfo($"{this.Class}.Close() start...", true);

			List<XElement> xml_RESPONSE = new List<XElement>();

			if (Initialized == false)
			{
				xml_RESPONSE.Add(new XElement("ERROR", $"{this.Name} not initialized."));
				return xml_RESPONSE;
			}

			ShipTransactionInfo TI;

			try
			{
				TI = this.CreateTransactionInfo(XRq);
				// The environment, service and shipper taken from the request are logged so a
				// close can be traced to the account it ran for.
				this.Log.LogDebug($"TransactionInfo:\n\tEnv: {TI.ServerEnvironment}\nService:\n{TI.Service}\nShipper:\n{TI.Shipper}", true);
			}

			catch (Exception ex)
			{
				this.Log.LogError(ex.Message, true);
				this.Log.LogDebug($"{ex}", false);

				xml_RESPONSE.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
				return xml_RESPONSE;
			}

			try
			{
				using (var ssSVC = new Purolator.ShippingServiceV2_2.ShippingService())
				{
					this.Log.LogDebug("Send close request...", true);
					ssSVC.Url = $"{this.Settings.BaseURI(TI.ServerEnvironment)}/EWS/v2/Shipping/ShippingService.asmx";
					this.Log.LogDebug($"URL[{TI.ServerEnvironment}]: {ssSVC.Url}", true);
					if (this.LGXI.Proxy != null) ssSVC.Proxy = this.LGXI.Proxy;
					ssSVC.Credentials = GetApiCredentials(TI);

					ssSVC.RequestContextValue = new Purolator.ShippingServiceV2_2.RequestContext();
					ssSVC.RequestContextValue.Version = "2.0";
					ssSVC.RequestContextValue.Language = Purolator.ShippingServiceV2_2.Language.en;
					ssSVC.RequestContextValue.GroupID = "";
					ssSVC.RequestContextValue.RequestReference = "RequestReference";

					// No field of the consolidate request is set here; it goes out empty under
					// this client's credentials and request context.
					var requestMFST = new Purolator.ShippingServiceV2_2.ConsolidateRequestContainer();

					if (this.Log.GetLevel() >= Logger.Level.Trace)
					{
						this.Log.LogDebug($"Request context:\n{ssSVC.RequestContextValue.GetXmlFromObject()}", true);
						this.Log.LogDebug($"Request:\n{requestMFST.GetXmlFromObject()}", true);
					}

					var responseMFST = ssSVC.Consolidate(requestMFST);

					if (this.Log.GetLevel() >= Logger.Level.Trace)
					{
						this.Log.LogDebug($"Response:\n{responseMFST.GetXmlFromObject()}", true);
					}

					if (responseMFST.ResponseInformation.InformationalMessages != null)
					{
						foreach (var info in responseMFST.ResponseInformation.InformationalMessages) xml_RESPONSE.Add(new XElement("INFORMATION", new XElement("MESSAGE", info.Message), new XElement("CODE", info.Code)));
					}

					// Errors are appended without returning, so the manifest request below is
					// still made after a failed consolidate.
					if (responseMFST.ResponseInformation.Errors.Count() > 0)
					{
						foreach (var error in responseMFST.ResponseInformation.Errors)
						{
							xml_RESPONSE.Add(LgxCommon.CreateXError(error.Description, error.Code));
						}
					}
				}

				using (var ssDOC = new Purolator.ShippingDocumentsServiceV1_5.ShippingDocumentsService())
				{
					this.Log.LogDebug("Send manifest request...", true);
					// ServicePointManager settings are process-wide. They stay in effect for every
					// later HTTP request in the process, not only for this client.
					ServicePointManager.Expect100Continue = true;
					ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
					ssDOC.Url = this.Settings.BaseURI(TI.ServerEnvironment) + "/EWS/V1/ShippingDocuments/ShippingDocumentsService.asmx";
					this.Log.LogDebug("URL: " + ssDOC.Url, true);
					if (this.LGXI.Proxy != null) ssDOC.Proxy = this.LGXI.Proxy;
					ssDOC.Credentials = GetApiCredentials(TI);

					ssDOC.RequestContextValue = new Purolator.ShippingDocumentsServiceV1_5.RequestContext();
					ssDOC.RequestContextValue.Version = "1.3";
					ssDOC.RequestContextValue.Language = Purolator.ShippingDocumentsServiceV1_5.Language.en;
					ssDOC.RequestContextValue.GroupID = "";
					ssDOC.RequestContextValue.RequestReference = "RequestReference";

					var requestMFSTDOC = new Purolator.ShippingDocumentsServiceV1_5.GetShipmentManifestDocumentRequestContainer();
					Purolator.ShippingDocumentsServiceV1_5.GetShipmentManifestDocumentResponseContainer responseMFSTDOC;

					var ManifestDocument = new List<Purolator.ShippingDocumentsServiceV1_5.ShipmentManifestDocumentCriteria>();
					ManifestDocument.Add(new Purolator.ShippingDocumentsServiceV1_5.ShipmentManifestDocumentCriteria());
					// The manifest date defaults to today. A parseable CLOSE_DATE, whose fallback
					// text is today as yyyyMMdd, overrides it, and the date is sent as yyyy-MM-dd.
					Temp.DateTime[1] = DateTime.Today;
					if (DateTimeTools.TryParseDateString(XRq.ReadXPath("//CLOSE_DATE", DateTime.Today.ToString("yyyyMMdd")), out Temp.DateTime[2])) Temp.DateTime[1] = Temp.DateTime[2];
					ManifestDocument.Last().ManifestDate = Temp.DateTime[1].ToString("yyyy-MM-dd");
					requestMFSTDOC.ShipmentManifestDocumentCriterium = ManifestDocument.ToArray();

					if (this.Log.GetLevel() >= Logger.Level.Trace)
					{
						this.Log.LogDebug($"Request:\n{requestMFSTDOC.GetXmlFromObject()}", true);
					}

					responseMFSTDOC = ssDOC.GetShipmentManifestDocument(requestMFSTDOC);

					if (this.Log.GetLevel() >= Logger.Level.Trace)
					{
						this.Log.LogDebug($"Response:\n{responseMFSTDOC.GetXmlFromObject()}", true);
					}

					if (responseMFSTDOC.ResponseInformation.InformationalMessages != null)
					{
						foreach (var info in responseMFSTDOC.ResponseInformation.InformationalMessages) xml_RESPONSE.Add(new XElement("INFORMATION", new XElement("MESSAGE", info.Message), new XElement("CODE", info.Code)));
					}

					if (responseMFSTDOC.ResponseInformation.Errors.Count() > 0)
					{
						foreach (var error in responseMFSTDOC.ResponseInformation.Errors)
						{
							xml_RESPONSE.Add(LgxCommon.CreateXError(error.Description, error.Code));
						}
						return xml_RESPONSE;
					}

					// Each batch becomes one MANIFEST tagged with the upper-cased class name as
					// CARRIER and the batch's manifest date. Every detail URL in the batch is
					// downloaded and embedded base64-encoded as a DOCUMENT.
					foreach (var batch in responseMFSTDOC.ManifestBatches)
					{
						Temp.Xml[1] = new XElement("MANIFEST", new XElement("CARRIER", this.Class.ToUpper()));
						Temp.Xml[1].Add(new XElement("CLOSE_DATE", batch.ShipmentManifestDate));
						foreach (var detail in batch.ManifestBatchDetails)
						{
							// The file is fetched with a WebClient through the same proxy but
							// without the API credentials. A failed download throws, which ends
							// the loop and leaves the earlier batches plus one ERROR in the list.
							using (var oWC = new System.Net.WebClient())
							{
								if (this.LGXI.Proxy != null) oWC.Proxy = this.LGXI.Proxy;
								this.Log.LogDebug($"Download manifest from {detail.URL}", true);
								var ManifestFile = oWC.DownloadData(detail.URL);
								this.Log.LogDebug($"Manifest downloaded ({ManifestFile.Length} bytes).", true);

								Temp.Xml[2] = new XElement("DOCUMENT");
								// ID is today's date, not the close date, and IMAGETYPE is set to
								// PDF whatever the downloaded file contains.
								Temp.Xml[2].Add(new XElement("ID", DateTime.Today.ToString("yyyy-MM-dd")));
								Temp.Xml[2].Add(new XElement("DATA", Base64.Encode(ManifestFile)));
								Temp.Xml[2].Add(new XElement("IMAGETYPE", "PDF"));
								Temp.Xml[2].Add(new XElement("URL", detail.URL));
								Temp.Xml[2].Add(new XElement("DOC_TYPE", detail.DocumentType));
								Temp.Xml[2].Add(new XElement("DOC_STATUS", detail.DocumentStatus));
								Temp.Xml[2].Add(new XElement("DESCRIPTION", detail.Description));
							}
							Temp.Xml[1].Add(Temp.Xml[2]);
						}
						xml_RESPONSE.Add(Temp.Xml[1]);
					}
				}
			}
			catch (Exception ex)
			{
				// This catch records only the message as an ERROR, with no log entry, and the list
				// returned keeps everything built before the failure.
				xml_RESPONSE.Add(LgxCommon.CreateXError(ex.Message));
			}

			return xml_RESPONSE;
		}

		/// <summary>
		/// Voids the shipment named by MASTER_TRACKING_NUMBER. It answers with VOID Y or N taken
		/// from the service's ShipmentVoided flag, or with ERROR elements.
		/// </summary>
		public override List<XElement> Void(XElement XRq)
		{
			if (this.Log.GetLevel() >= Logger.Level.Trace) this.Log.LogDebug($"{this.Class}.Void() start:\n{XRq}", true);
			else this.Log.LogInfo($"{this.Class}.Void() start...", true);

			var xml_RESPONSE = new List<XElement>();

			if (Initialized == false)
			{
				xml_RESPONSE.Add(new XElement("ERROR", $"{this.Name} not initialized."));
				return xml_RESPONSE;
			}

			ShipTransactionInfo TI;
			try
			{
				TI = this.CreateTransactionInfo(XRq);
			}

			catch (Exception ex)
			{
				this.Log.LogError(ex.Message, true);
				this.Log.LogDebug($"{ex}", false);

				xml_RESPONSE.Add(LgxCommon.CreateXError(ex.Message));
				return xml_RESPONSE;
			}

			try
			{
				using (var ssSVC = new Purolator.ShippingServiceV2_2.ShippingService())
				{
					ssSVC.Url = $"{this.Settings.BaseURI(TI.ServerEnvironment)}/EWS/v2/Shipping/ShippingService.asmx";
					this.Log.LogDebug("URL: " + ssSVC.Url, true);
					if (this.LGXI.Proxy != null) ssSVC.Proxy = this.LGXI.Proxy;
					ssSVC.Credentials = GetApiCredentials(TI);
					ssSVC.RequestContextValue = new Purolator.ShippingServiceV2_2.RequestContext();
					ssSVC.RequestContextValue.Version = "2.1";
					ssSVC.RequestContextValue.Language = Purolator.ShippingServiceV2_2.Language.en;
					ssSVC.RequestContextValue.GroupID = "";
					ssSVC.RequestContextValue.RequestReference = "RequestReference";

					var reqVOID = new Purolator.ShippingServiceV2_2.VoidShipmentRequestContainer();
					reqVOID.PIN = new Purolator.ShippingServiceV2_2.PIN();
					// An absent MASTER_TRACKING_NUMBER sends an empty PIN, leaving the outcome to
					// the service's error response.
					reqVOID.PIN.Value = XRq.ReadXPath("//MASTER_TRACKING_NUMBER", "");
					if (this.Log.GetLevel() >= Logger.Level.Trace)
					{
						this.Log.LogDebug($"Request:\n{reqVOID.GetXmlFromObject()}", true);
					}
					var reqVOIDResponse = ssSVC.VoidShipment(reqVOID);

					if (this.Log.GetLevel() >= Logger.Level.Trace)
					{
						this.Log.LogDebug($"Response:\n{reqVOIDResponse.GetXmlFromObject()}", true);
					}

					if (reqVOIDResponse.ResponseInformation.InformationalMessages != null)
					{
						foreach (var info in reqVOIDResponse.ResponseInformation.InformationalMessages) xml_RESPONSE.Add(new XElement("INFORMATION", new XElement("MESSAGE", info.Message), new XElement("CODE", info.Code)));
					}

					// Any error returns before the VOID element, so callers see either errors or a
					// VOID answer, never both.
					if (reqVOIDResponse.ResponseInformation.Errors.Count() > 0)
					{
						foreach (var error in reqVOIDResponse.ResponseInformation.Errors)
						{
							xml_RESPONSE.Add(LgxCommon.CreateXError(error.Description, error.Code));
						}
						return xml_RESPONSE;
					}

					xml_RESPONSE.Add(new XElement("VOID", reqVOIDResponse.ShipmentVoided ? "Y" : "N"));
				}
			}

			catch (Exception ex)
			{
				this.Log.LogError(ex.Message, true);
				this.Log.LogDebug($"{ex}", true);

				xml_RESPONSE.Add(LgxCommon.CreateXError(ex.Message));
			}

			this.Log.LogInfo($"{this.Class}.Void() end.", true);
			if (this.Log.GetLevel() >= Logger.Level.Trace)
			{
				foreach (var response in xml_RESPONSE) this.Log.LogDebug(response.ToString(), false);
			}

			return xml_RESPONSE;
		}

		/// <summary>
		/// Collects option ID/value pairs for one piece or for the whole shipment, converts them to
		/// the option type of the matching service, and replaces the container's Options array.
		/// Returns false for an unsupported container or when no option applies; in both cases
		/// Options are left as they were.
		/// </summary>
		private bool CreateSpecialServices(ref object PuroContainerObj, XElement XSource, ShipTransactionInfo TI)
		{
			this.Log.LogInfo($"CreateSpecialServices({PuroContainerObj.GetType()}, {XSource.Name}, {TI.Service.CarrierServiceId}) start.", true);
			TransType PuroTransactionType;
			ContainerType PuroContainerType;

			var SpecialServiceHash = new List<KeyValuePair<string, string>>();

			// The runtime type picks both service and level. An estimating or shipping Piece means
			// per-package; an estimating or shipping OptionsInformation means shipment. Exact type
			// equality is used, so any other type returns false.
			if (PuroContainerObj.GetType() == typeof(Purolator.EstimateServiceV2_2.Piece))
			{
				PuroTransactionType = TransType.Rate;
				PuroContainerType = ContainerType.Package;
			}
			else if (PuroContainerObj.GetType() == typeof(Purolator.ShippingServiceV2_2.Piece))
			{
				PuroTransactionType = TransType.Ship;
				PuroContainerType = ContainerType.Package;
			}
			else if (PuroContainerObj.GetType() == typeof(Purolator.EstimateServiceV2_2.OptionsInformation))
			{
				PuroTransactionType = TransType.Rate;
				PuroContainerType = ContainerType.Shipment;
			}
			else if (PuroContainerObj.GetType() == typeof(Purolator.ShippingServiceV2_2.OptionsInformation))
			{
				PuroTransactionType = TransType.Ship;
				PuroContainerType = ContainerType.Shipment;
			}
			else
				return false;

			if (PuroContainerType == ContainerType.Package)
			{
				// additional handling flag
				if (LgxCommon.CheckSpecialServiceFlag(XSource.GetElementValueOrDefault("ADDITIONAL_HANDLING")))
				{
					SpecialServiceHash.Add(new KeyValuePair<string, string>("SpecialHandling", "true"));
					SpecialServiceHash.Add(new KeyValuePair<string, string>("SpecialHandlingType", "AdditionalHandling"));
				}
				else if (LgxCommon.CheckSpecialServiceFlag(XSource.GetElementValueOrDefault("LARGE_PACKAGE")))
				{
					SpecialServiceHash.Add(new KeyValuePair<string, string>("SpecialHandling", "true"));
					SpecialServiceHash.Add(new KeyValuePair<string, string>("SpecialHandlingType", "LargePackage"));
				}
			}
			else if (PuroContainerType == ContainerType.Shipment)
			{
				// declaredvalue
				var decInsAmt = 0M;
				// Declared value uses COMMON/INS_AMOUNT when it is positive; otherwise it is the
				// sum of every package's INS_AMOUNT. Packages insured for 100 and 50 give
				// DeclaredValue 150. Unparsable amounts count as 0, and nothing is added when the
				// result is 0 or less.
				decimal.TryParse(XSource.ReadXPath("//COMMON/INS_AMOUNT", "0"), out decInsAmt);
				if (decInsAmt <= 0)
				{
					foreach (var xPACKAGE in XSource.XPathSelectElements("//PACKAGE"))
					{
						Temp.Dec[1] = 0;
						if (decimal.TryParse(xPACKAGE.GetElementValueOrDefault("INS_AMOUNT", "0"), out Temp.Dec[1])) decInsAmt += Temp.Dec[1];
					}
				}
				if (decInsAmt > 0) SpecialServiceHash.Add(new KeyValuePair<string, string>("DeclaredValue", decInsAmt.ToString()));

				var decCODAmt = 0M;
				var strCodType = "";
				// COD uses COMMON/COD/COD_AMOUNT with its FUNDS_TYPE when positive. Otherwise
				// package amounts are summed, and the funds type comes from the first package at
				// which the running total turns positive. Packages of 0 and 40 with type G give
				// amount 40 paid by money order.
				decimal.TryParse(XSource.ReadXPath("//COMMON/COD/COD_AMOUNT", "0"), out decCODAmt);
				if (decCODAmt > 0) strCodType = XSource.ReadXPath("//COMMON/COD/FUNDS_TYPE", "");
				else
				{
					foreach (var xPACKAGE in XSource.XPathSelectElements("//PACKAGE"))
					{
						Temp.Dec[1] = 0;
						if (decimal.TryParse(xPACKAGE.ReadXPath("./COD/COD_AMOUNT", "0"), out Temp.Dec[1])) decCODAmt += Temp.Dec[1];
						if ((decCODAmt > 0) && strCodType.NullOrEmpty()) strCodType = xPACKAGE.ReadXPath("./COD/FUNDS_TYPE", "");
					}
				}

				if (decCODAmt > 0)
				{
					SpecialServiceHash.Add(new KeyValuePair<string, string>("ExpressCheque", "true"));
					Temp.Str[1] = "ExpressChequeMethodOfPayment";
					Temp.Str[2] = strCodType;
					// Only funds type G maps to MoneyOrder. Every other value, empty included,
					// maps to Cheque.
					switch (Temp.Str[2])
					{
						case "G":
							Temp.Str[3] = "MoneyOrder";
							break;
						default:
							Temp.Str[3] = "Cheque";
							break;
					}
					SpecialServiceHash.Add(new KeyValuePair<string, string>(Temp.Str[1], Temp.Str[3]));
					SpecialServiceHash.Add(new KeyValuePair<string, string>("ExpressChequeAmount", decCODAmt.ToString()));

					LgxCommon.ShippingParty codAddress;
					// A shipper with any element whose name starts with CODRETURN gets a separate
					// return address built from those elements, skipping empty address lines.
					// Otherwise the shipper party itself is the COD return address.
					if (TI.Shipper.Xml.Elements().Where(x => x.Name.LocalName.StartsWith("CODRETURN")).Count() == 0) codAddress = TI.Shipper;
					else
					{
						var addresses = new List<string>();
						Temp.Str[1] = TI.Shipper.GetElement("CODRETURNADDRESS1", "");
						Temp.Str[2] = TI.Shipper.GetElement("CODRETURNADDRESS2", "");
						Temp.Str[3] = TI.Shipper.GetElement("CODRETURNADDRESS3", "");
						if (!Temp.Str[1].NullOrEmpty()) addresses.Add(Temp.Str[1]);
						if (!Temp.Str[2].NullOrEmpty()) addresses.Add(Temp.Str[2]);
						if (!Temp.Str[3].NullOrEmpty()) addresses.Add(Temp.Str[3]);

						codAddress = new LgxCommon.ShippingParty(LgxCommon.ShippingEntityType.Shipper);
						codAddress.Company = TI.Shipper.GetElement("CODRETURNCOMPANY", "");
						codAddress.Contact = TI.Shipper.GetElement("CODRETURNCONTACT", "");
						codAddress.Address = addresses.ToArray();
						codAddress.City = TI.Shipper.GetElement("CODRETURNCITY", "");
						codAddress.State = TI.Shipper.GetElement("CODRETURNSTATE", "");
						codAddress.Zip = TI.Shipper.GetElement("CODRETURNZIP", "");
						codAddress.Country = TI.Shipper.GetElement("CODRETURNCOUNTRY", "");
					}

					// The return address is set directly on the container's ExpressChequeAddress
					// rather than added to the option list. CreateAddress fills a new address of
					// the service that matches the transaction.
					if (PuroTransactionType == TransType.Rate)
					{
						object puroAddress = new Purolator.EstimateServiceV2_2.Address();
						if (CreateAddress(ref puroAddress, codAddress)) ((Purolator.EstimateServiceV2_2.OptionsInformation)PuroContainerObj).ExpressChequeAddress = (Purolator.EstimateServiceV2_2.Address)puroAddress;
					}
					else if (PuroTransactionType == TransType.Ship)
					{
						object puroAddress = new Purolator.ShippingServiceV2_2.Address();
						if (CreateAddress(ref puroAddress, codAddress)) ((Purolator.ShippingServiceV2_2.OptionsInformation)PuroContainerObj).ExpressChequeAddress = (Purolator.ShippingServiceV2_2.Address)puroAddress;
					}
				}

				// SIGNATURE_OPTION is read from anywhere under COMMON, default N, and checked in
				// order: adult, then yes or REQUIRED, then release. Only the first match adds an
				// option. A direct signature uses the domestic option when origin and consignee
				// countries are equal, otherwise the international one.
				Temp.Str[1] = XSource.ReadXPath("//COMMON//SIGNATURE_OPTION", "N");
				if (LgxCommon.CheckSpecialServiceFlag(Temp.Str[1], "A", "ADULT"))
				{
					// adult sig
					SpecialServiceHash.Add(new KeyValuePair<string, string>("AdultSignatureRequired", "true"));
				}
				else if (LgxCommon.CheckSpecialServiceFlag(Temp.Str[1], LgxCommon.YesValues) || LgxCommon.CheckSpecialServiceFlag(Temp.Str[1], "REQUIRED"))
				{
					// direct sig
					if (TI.Origin.Country == TI.Consignee.Country) Temp.Str[2] = "ResidentialSignatureDomestic";
					else Temp.Str[2] = "ResidentialSignatureIntl";
					SpecialServiceHash.Add(new KeyValuePair<string, string>(Temp.Str[2], "true"));
				}
				else if (LgxCommon.CheckSpecialServiceFlag(Temp.Str[1], "RELEASE", "R"))
				{
					// release sig
					SpecialServiceHash.Add(new KeyValuePair<string, string>("OriginSignatureNotRequired", "true"));
				}

				// Saturday delivery is a shipment-wide flag taken from COMMON/SATURDAY_DELIVERY,
				// default N.
				if (LgxCommon.CheckSpecialServiceFlag(XSource.ReadXPath("//COMMON/SATURDAY_DELIVERY", "N")))
				{
					// sat del
					SpecialServiceHash.Add(new KeyValuePair<string, string>("SaturdayDelivery", "true"));
				}

				// Only the first hazardous package is used: break ends the scan, so the shipment
				// gets one DangerousGoods class and mode even if packages differ.
				foreach (var xPACKAGE in XSource.XPathSelectElements("//PACKAGE"))
				{
					if (LgxCommon.CheckSpecialServiceFlag(xPACKAGE.GetElementValueOrDefault("HAZARDOUS", "N")))
					{
						string strDgClass = "";
						string strDgMode = "";
						SpecialServiceHash.Add(new KeyValuePair<string, string>("DangerousGoods", "true"));
						Temp.Str[1] = xPACKAGE.GetElementValueOrDefault("HAZ_CLASS", "");
						// HAZ_CLASS is matched upper-cased with underscores removed, so
						// limited_qty and LIMITED_QTY both give LimitedQuantities. The two UN
						// numbers are passed on in their original spelling: un_3373 matches and is
						// sent as un_3373.
						switch (Temp.Str[1].ToUpper().Replace("_", ""))
						{
							case "LIMITEDQUANTITY":
							case "LIMITEDQTY":
								strDgClass = "LimitedQuantities";
								break;
							case "LESSTHAN500KGEXEMPT":
							case "LESSTHAN500KG":
								strDgClass = "LessThan500kgExempt";
								break;
							case "UN3373":
							case "UN1845":
								strDgClass = Temp.Str[1];
								break;
							case "FULLYREGULATED":
								strDgClass = "FullyRegulated";
								break;
						}
						// A missing or unrecognised class falls back to LimitedQuantities when the
						// package's LIMITED_QTY flag is set, else to FullyRegulated.
						if (strDgClass.NullOrEmpty())
						{
							if (LgxCommon.CheckSpecialServiceFlag(xPACKAGE.GetElementValueOrDefault("LIMITED_QTY", "N"))) strDgClass = "LimitedQuantities";
							else strDgClass = "FullyRegulated";
						}

						// Mode is Air when the carrier service ID contains Express in any letter
						// case, otherwise Ground.
						strDgMode = "Ground";
						if (TI.Service.CarrierServiceId.Contains("Express", StringComparison.OrdinalIgnoreCase)) strDgMode = "Air";

						SpecialServiceHash.Add(new KeyValuePair<string, string>("DangerousGoodsClass", strDgClass));
						SpecialServiceHash.Add(new KeyValuePair<string, string>("DangerousGoodsMode", strDgMode));
						break;
					}
				}
			}

			// Returning here leaves the container's existing Options untouched and tells the
			// caller nothing was added.
			if (SpecialServiceHash.Count == 0) return false;

			// compile options list
			var dtoRate = new List<Purolator.EstimateServiceV2_2.OptionIDValuePair>();
			var dtoRequest = new List<Purolator.ShippingServiceV2_2.OptionIDValuePair>();

			foreach (var kvp in SpecialServiceHash)
			{
				if (PuroTransactionType == TransType.Rate)
				{
					var thisOption = new Purolator.EstimateServiceV2_2.OptionIDValuePair();
					thisOption.ID = kvp.Key;
					thisOption.Value = kvp.Value;
					this.Log.LogDebug($"Adding {thisOption.GetType()}: <{thisOption.ID}, {thisOption.Value}>", true);
					dtoRate.Add(thisOption);
				}
				else if (PuroTransactionType == TransType.Ship)
				{
					var thisOption = new Purolator.ShippingServiceV2_2.OptionIDValuePair();
					thisOption.ID = kvp.Key;
					thisOption.Value = kvp.Value;
					this.Log.LogDebug($"Adding {thisOption.GetType()}: <{thisOption.ID}, {thisOption.Value}>", true);
					dtoRequest.Add(thisOption);
				}
			}


			// add to object
			var optionAdded = false;
			// The new array replaces any Options already on the container rather than adding to
			// them.
			if (PuroTransactionType == TransType.Rate)
			{
				if (PuroContainerType == ContainerType.Package)
				{
					((Purolator.EstimateServiceV2_2.Piece)PuroContainerObj).Options = dtoRate.ToArray();
					optionAdded = true;
				}
				else if (PuroContainerType == ContainerType.Shipment)
				{
					((Purolator.EstimateServiceV2_2.OptionsInformation)PuroContainerObj).Options = dtoRate.ToArray();
					optionAdded = true;
				}
			}

			else if (PuroTransactionType == TransType.Ship)
			{
				if (PuroContainerType == ContainerType.Package)
				{
					((Purolator.ShippingServiceV2_2.Piece)PuroContainerObj).Options = dtoRequest.ToArray();
					optionAdded = true;
				}
				if (PuroContainerType == ContainerType.Shipment)
				{
					((Purolator.ShippingServiceV2_2.OptionsInformation)PuroContainerObj).Options = dtoRequest.ToArray();
					optionAdded = true;
				}
			}

			this.Log.LogInfo($"CreateSpecialServices() done [{optionAdded}].", true);
			return optionAdded;
		}

		/// <summary>
		/// Splits a free-form number into country code 1, area code, seven-digit number and
		/// extension, then copies the parts onto the estimating or shipping PhoneNumber passed as
		/// object. Returns false, and sets the reference to null, only when an exception occurs.
		/// </summary>
		private bool CreatePhoneNumber(string PhoneNumber, ref object PuroPhoneObj)
		{
			this.Log.LogInfo($"{this.Class}.CreatePhoneNumber({PhoneNumber}, {PuroPhoneObj.GetType()}) start...", true);
			var Phone = new PhoneNumber();

			try
			{
				Phone.Phone = PhoneNumber.DigitsOnly();
				Phone.CountryCode = "1";
				// TrimStart removes every leading 1, not just one. Digits 1416555012345 become
				// 416555012345, then area code 416, number 5550123 and extension 45 through the
				// two length checks below.
				Phone.Phone = Phone.Phone.TrimStart('1');
				// Seven or fewer digits leave AreaCode and Extension null, so 5550123 is sent as
				// the number alone.
				if (Phone.Phone.Length > 7)
				{
					Phone.AreaCode = Phone.Phone.Substring(0, 3);
					Phone.Phone = Phone.Phone.Substring(3);
				}
				if (Phone.Phone.Length > 7)
				{
					Phone.Extension = Phone.Phone.Substring(7);
					Phone.Phone = Phone.Phone.Substring(0, 7);
				}

				if (PuroPhoneObj.GetType() == typeof(Purolator.EstimateServiceV2_2.PhoneNumber))
				{
					((Purolator.EstimateServiceV2_2.PhoneNumber)PuroPhoneObj).CountryCode = Phone.CountryCode;
					((Purolator.EstimateServiceV2_2.PhoneNumber)PuroPhoneObj).AreaCode = Phone.AreaCode;
					((Purolator.EstimateServiceV2_2.PhoneNumber)PuroPhoneObj).Phone = Phone.Phone;
					((Purolator.EstimateServiceV2_2.PhoneNumber)PuroPhoneObj).Extension = Phone.Extension;
				}
				else if (PuroPhoneObj.GetType() == typeof(Purolator.ShippingServiceV2_2.PhoneNumber))
				{
					((Purolator.ShippingServiceV2_2.PhoneNumber)PuroPhoneObj).CountryCode = Phone.CountryCode;
					((Purolator.ShippingServiceV2_2.PhoneNumber)PuroPhoneObj).AreaCode = Phone.AreaCode;
					((Purolator.ShippingServiceV2_2.PhoneNumber)PuroPhoneObj).Phone = Phone.Phone;
					((Purolator.ShippingServiceV2_2.PhoneNumber)PuroPhoneObj).Extension = Phone.Extension;
				}
			}
			catch (Exception ex)
			{
				this.Log.LogError("Error parsing phone number.", true);
				this.Log.LogDebug($"{ex}", false);
				// A null reference, reported through the false return, tells the caller not to
				// attach this phone to its address.
				PuroPhoneObj = null;
			}

			this.Log.LogInfo($"{this.Class}.CreatePhoneNumber({PhoneNumber}, {PuroPhoneObj?.GetType()}) done.", true);
			if (this.Log.GetLevel() >= Logger.Level.Trace && PuroPhoneObj != null) this.Log.LogDebug($"Phone:\n{PuroPhoneObj}", true);

			return PuroPhoneObj != null;
		}

		/// <summary>
		/// Copies a shipping party onto an estimating or shipping Address passed as object. The
		/// first address line becomes StreetName, lines two and three StreetAddress2/3, and street
		/// number and type are empty. Returns false and sets nothing for any other type.
		/// </summary>
		private bool CreateAddress(ref object PuroAddressObj, LgxCommon.ShippingParty Party)
		{
			this.Log.LogInfo($"{this.Class}.CreateAddress({PuroAddressObj.GetType()}, {Party.GetType()}) start...", true);
			this.Log.LogDebug($"{Party.Xml}", true);

			bool blnResp = false;

			if (PuroAddressObj.GetType() == typeof(Purolator.EstimateServiceV2_2.Address))
			{
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).Company = Party.Company;
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).Name = Party.Contact;
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).StreetNumber = "";
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).StreetName = Party.Address.TryGet(0);
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).StreetType = "";
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).StreetAddress2 = Party.Address.TryGet(1);
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).StreetAddress3 = Party.Address.TryGet(2);
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).City = Party.City;
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).Province = Party.State;
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).PostalCode = Party.Zip;
				((Purolator.EstimateServiceV2_2.Address)PuroAddressObj).Country = Party.Country;
				blnResp = true;
			}
			else if (PuroAddressObj.GetType() == typeof(Purolator.ShippingServiceV2_2.Address))
			{
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).Company = Party.Company;
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).Name = Party.Contact;
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).StreetNumber = "";
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).StreetName = Party.Address.TryGet(0);
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).StreetType = "";
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).StreetAddress2 = Party.Address.TryGet(1);
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).StreetAddress3 = Party.Address.TryGet(2);
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).City = Party.City;
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).Province = Party.State;
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).PostalCode = Party.Zip;
				((Purolator.ShippingServiceV2_2.Address)PuroAddressObj).Country = Party.Country;
				blnResp = true;
			}

			this.Log.LogInfo($"{this.Class}.CreateAddress({PuroAddressObj.GetType()}, {Party.GetType()}) done.", true);
			return blnResp;
		}

		/// <summary>
		/// Credentials come from the shipper's APIUSERNAME and APIPASSWORD. If either is empty,
		/// AUTHORIZATIONKEY is base64-decoded and split at a colon. In the Test environment, fixed
		/// built-in values fill in when both sources fail. Exceptions are logged and ignored, and
		/// if user or key is still empty the method throws, which each caller's outer catch reports
		/// as an ERROR.
		/// </summary>
		private NetworkCredential GetApiCredentials(ShipTransactionInfo ShipTI)
		{
			this.Log.LogInfo($"{this.Class}.GetApiCredentials({ShipTI.Shipper.ID}) start.", true);

			var strUser = ShipTI.Shipper.Xml.GetElementValueOrDefault("APIUSERNAME", "");
			var strKey = ShipTI.Shipper.Xml.GetElementValueOrDefault("APIPASSWORD", "");
			this.Log.LogDebug($"APIUser={strUser}", true);

			try
			{
				if (strUser.NullOrEmpty() || strKey.NullOrEmpty())
				{
					Temp.Str[1] = ShipTI.Shipper.Xml.GetElementValueOrDefault("AUTHORIZATIONKEY");
					if (!Temp.Str[1].NullOrEmpty())
					{
						Temp.Str[1] = ShipTI.Shipper.Xml.GetElementValueOrDefault("AUTHORIZATIONKEY");
						Temp.Str[2] = Base64.DecodeToString(Temp.Str[1]);
						// Only a decoded value that contains a colon is used. The text before the
						// first colon becomes the user and the text after it, up to any second
						// colon, the key.
						if (Temp.Str[2].Contains(":"))
						{
							strUser = Temp.Str[2].Split(':')[0];
							strKey = Temp.Str[2].Split(':')[1];
						}
					}
					// Checked again after decoding. Outside the Test environment, empty values are
					// left for the throw at the end of the method.
					if (strUser.NullOrEmpty() || strKey.NullOrEmpty())
						if (ShipTI.ServerEnvironment == LgxCommon.ServerEnvironment.Test)
					{
						this.Log.LogDebug($"No credentials found, use MIRITIA dev credentials...", true);
						strUser = "YOUR_DEV_API_KEY";
						strKey = "YOUR_DEV_API_PASSWORD";
					}
				}
			}
			catch (Exception ex)
			{
				this.Log.LogError($"{ex}", true);
			}

			this.Log.LogInfo($"{this.Class}.GetApiCredentials({ShipTI}) done.", true);
			if (!strUser.NullOrEmpty() && !strKey.NullOrEmpty()) return new NetworkCredential(strUser, strKey);
			else throw new Exception("Unable to determine API credentials");
		}
	}
}
