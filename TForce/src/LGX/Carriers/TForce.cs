/*
 * Implements the freight carrier engine for one carrier: it turns the program's XML rate and ship
 * requests into the carrier's JSON models, posts them over REST with a bearer token, and maps the
 * JSON replies back into Shipment XML or error elements. The constructor fills the shared Tokens
 * list, with one entry per distinct shipper token ID, and tries to refresh each. Rate and Ship
 * both call RefreshToken first. RefreshToken serves a token from memory, then from the carrier
 * INI, then from a remote token service, and writes any new token to a JSON file and to the INI.
 * Every failure is reported as an error element in the returned list, so neither Rate nor Ship
 * throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using LGX.Carriers;
using static LGX.LgxCommon;
using TalvaTo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using TForce;
using TForce.Models.Rating;
using TForce.Models.Shipping;
using Commodity = TForce.Models.Shipping.Commodity;
using Entity = TForce.Models.Rating.Entity;
using NMFC = TForce.Models.Rating.NMFC;
using Weight = TForce.Models.Rating.Weight;
using Shipment = LGX.LgxCommon.Shipment;

namespace LGX.Carriers
{
    /// <summary>
    /// Carrier engine whose Rate and Ship overrides share the same token cache and the same
    /// request-building rules: terms select the payer, XML flags add accessorial codes, and ITEM
    /// elements become commodities.
    /// </summary>
    public class TForce : CarrierEngine
	{
		/// <summary>
		/// Holds one access/refresh token pair and their UTC expiry times, keyed by ID; a null ID
		/// stands for the shipper's default token.
		/// </summary>
		public class Token
		{
			public string ID = null;

			/// <summary>
			/// Set from the token service's refresh_expires_date; it stays DateTime.MinValue when
			/// that value cannot be parsed.
			/// </summary>
			public DateTime RefreshTokenExpires;

			public string RefreshToken = null;

			/// <summary>
			/// Compared against a UTC "now" plus 30 minutes to decide whether the access token can
			/// be reused.
			/// </summary>
			public DateTime AccessTokenExpires;

			public string AccessToken = null;

			public Token(string ID = null)
			{
				this.ID = ID;
			}
		}

		/// <summary>
		/// One Token per distinct ID. RefreshToken replaces entries in place by index and never
		/// adds to the list, so every ID it is given must first be added by the constructor.
		/// </summary>
		private List<Token> Tokens = new List<Token>();

		/// <summary>
		/// Base setup must run before the loop, because the loop reads Shippers and RefreshToken
		/// reads the carrier INI and configuration.
		/// </summary>
		public TForce(ref LgxInterface LGXI)
			: base()
		{
			this.InitializeEngine(LGXI);
			foreach (KeyValuePair<string, Shipper> shipper in Shippers)
			{
				// Shippers without a token setting yield a null ID. The first of them adds a
				// Token(null), and every later null is skipped as a duplicate.
				string sTokenId = shipper.GetString("token");
				
				// Deduplicates on ID, so two shippers that share a token ID share one cache entry
				// and cause only one refresh at load.
				if (Tokens.Where(x => x.ID == sTokenId).Count() == 0)
				{
					Token token = new Token(sTokenId);

					Tokens.Add(token);

					// try to refresh token on load
					try
					{
						// Failures are swallowed so that one bad token cannot stop the engine from
						// loading. RefreshToken also catches its own errors and returns null, and
						// the entry then stays empty until Rate or Ship retries.
						RefreshToken(sTokenId);
					}
					catch { }

					// Logs the Token added to the list. When RefreshToken succeeded it has
					// replaced that list entry, so this still shows the empty starting token.
					Log.LogDebug(string.Format("{0} token:\n{1}", shipper.Key, JsonConvert.SerializeObject(token)), true);
				}
			}
		}

		/// <summary>
		/// Get an existing token or if expiring geta new token.
		/// </summary>
		/// <returns>Token</returns>
		public Token RefreshToken(string TokenID = null)
		{
			Log.LogInfo(string.Format("RefreshToken({0}) started...", TokenID), true);

			// FindIndex returns -1 for an ID that the constructor never added, and Tokens[idx]
			// then throws. Callers must therefore pass an ID that came from a shipper's token
			// setting.
			int idx = Tokens.FindIndex(x => x.ID == TokenID);

			Log.LogDebug(string.Format("AccessToken expiration: {0}", Tokens[idx].AccessTokenExpires), true);
			DateTime dtNow = DateTime.Now;
			// On the machine named here, "now" is moved one hour earlier, so a cached token there
			// is reused for up to an hour longer than elsewhere.
			if (Environment.MachineName.Equals("test-machine-1", Misc.CaseInsensitive)) dtNow = dtNow.AddHours(-1);
			Log.LogDebug(string.Format("Current date/time (UTC): {0}", dtNow.ToUniversalTime()), true);
			// The first of three sources: the in-memory token is reused only while more than 30
			// minutes remain. For example, with expiry at 12:00 UTC and now at 11:31 UTC, 11:31 +
			// 30 = 12:01 is not before 12:00, so a new token is sought.
			if (!string.IsNullOrEmpty(Tokens[idx].AccessToken) && Tokens[idx].AccessTokenExpires > dtNow.ToUniversalTime().AddMinutes(30))
			{
				// existing access token still valid
				Log.LogDebug("Existing AccessToken is valid, exit RefreshToken().", true);
				return Tokens[idx];
			}
			Log.LogInfo("New AccessToken required. ", true);

			Token token;
			token = new Token(TokenID);
			// INI section name: "TOKEN" for a null or empty ID, "TOKEN:ABC" for ID "ABC". The same
			// name is used for the read below and for the write after a fresh fetch.
			string sSection = string.Format("TOKEN{0}", string.IsNullOrEmpty(TokenID) ? "" : ":" + TokenID);

			// The token stored in the INI is used while it has more than 30 minutes left.
			token.AccessToken = Ini.Read(CarrierIni, sSection, "AccessToken", null, 32767);
			// The format matches the one used on write. A missing or unparsable value leaves
			// AccessTokenExpires at DateTime.MinValue, which fails the check below and moves on to
			// the remote fetch.
			DateTime.TryParseExact(Ini.Read(CarrierIni, sSection, "AccessTokenExpires", ""), "yyyy-MM-ddTHH:mm:ssK", new CultureInfo("en-US"), DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out token.AccessTokenExpires);
			if (!string.IsNullOrEmpty(token.AccessToken) && token.AccessTokenExpires > DateTime.UtcNow.AddMinutes(30))
			{
				// still valid
				Log.LogInfo(string.Format("New AccessToken loaded from \"{0}\"->[{1}].", CarrierIni, sSection), true);
				Tokens[idx] = token;

				return token;
			}

			// get token from storage
			try
			{
				// Third source: the remote token service is queried with the licence number from
				// the global configuration. The tokenid parameter is added only for a named token,
				// so the default token is requested without it.
				string sGetToken = string.Format("?action=gettoken&carrier=tforce-api&license={0}", XmlLinq.ReadXPath(LGXI.Config, "/GLOBAL/LICENSE/NUMBER"));
				if (TokenID != null) sGetToken += "&tokenid=" + TokenID;
				Log.LogDebug(string.Format("Request new token: {0}", sGetToken), true);

				string sJsonToken = LGXI.LgxGet(sGetToken);
				Log.LogDebug("Token response received.", true);

				Log.LogDebug("Token response received.", true);

				JObject tk = JObject.Parse(sJsonToken);

				// An "error" property turns into an exception, which the catch at the end logs
				// before returning null.
				if (tk["error"] != null)
					throw new Exception(tk["error"].ToString());

				token = new Token(TokenID);

				token.AccessToken = tk["access_token"].ToString();
				token.RefreshToken = tk["refresh_token"].ToString();

				// The access token is treated as a JWT. Each dot-separated segment is tried as
				// base64url JSON, and segments that fail to decode or parse (such as the
				// signature) are skipped by the empty catch.
				string[] at = token.AccessToken.Split('.');
				foreach (string a in at)
				{
					try
					{
						int mod4;
						// Restores the '=' padding that base64url drops. For example, a segment of
						// length 10 gives (4 - 10 % 4) % 4 = 2, so it is padded to 12 characters;
						// a length of 12 gives 0.
						mod4 = (4 - a.Length % 4) % 4;
						string j = Encoding.UTF8.GetString(Base64.Decode(a.Replace('-', '+').Replace('_', '/').PadRight(a.Length + mod4, '=')));
						Log.LogDebug(j);
						JObject jo = JObject.Parse(j);
						// Only the payload segment that has both "aud" and "exp" sets the expiry.
						// If no segment has them, AccessTokenExpires stays DateTime.MinValue and
						// the next call fetches again.
						if (jo.ContainsKey("aud") && jo.ContainsKey("exp"))
						{
							// "exp" is Unix seconds;
							// DateTimeOffset.FromUnixTimeSeconds(...).DateTime gives a UTC time
							// with Kind Unspecified, which the expiry check above compares against a UTC "now".
							token.AccessTokenExpires = DateTimeOffset.FromUnixTimeSeconds(jo["exp"].Value<Int64>()).DateTime;
							break;
						}
					}
					catch { }
				}

				// Parse datetime string robustly (CA formatting)
				var dt = DateTime.MinValue;
				// A failed parse leaves dt at DateTime.MinValue, which is then stored as the
				// refresh expiry.
				DateTime.TryParseExact(tk["refresh_expires_date"].ToString(), "yyyy-MM-ddTHH:mm:ssK", new CultureInfo("en-US"), DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out dt);

				token.RefreshTokenExpires = dt;

				// if successful, the access token will not be null.
				// if refresh token is expired an error message will be sent
				// and the refresh token will be null.
				if (!string.IsNullOrEmpty(token.AccessToken))
				{
					Log.LogInfo(string.Format("New AccessToken received."), true);

					// Keys use hyphens, unlike the INI keys below, and times are written as UTC in
					// the same format as the INI values.
					JObject jo = new JObject();
					jo.Add(new JProperty("access-token", token.AccessToken));
					jo.Add(new JProperty("access-token-expires",	token.AccessTokenExpires.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK")));
					jo.Add(new JProperty("refresh-token", token.RefreshToken));
					jo.Add(new JProperty("refresh-token-expires", token.RefreshTokenExpires.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK")));

					// The file goes into the configured SETTINGS_DIR, named from ID and the token
					// ID (or "default"), lower-cased, and it is overwritten on each fetch.
					File.WriteAllText(Path.Combine(XmlLinq.TryGetElementValue(LGXI.Config.Element("GLOBAL"), "SETTINGS_DIR", ""), string.Format("token.{0}.{1}.json", ID, TokenID != null ? TokenID : "default").ToLower()), JsonConvert.SerializeObject(jo, Newtonsoft.Json.Formatting.Indented));

					// The same values go into the carrier INI under "TOKEN" or "TOKEN:<id>", with
					// times written as UTC in the same format that the INI read above parses.
					Ini.Write(CarrierIni, sSection, "AccessToken", token.AccessToken);
					Ini.Write(CarrierIni, sSection, "AccessTokenExpires", token.AccessTokenExpires.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK"));
					Ini.Write(CarrierIni, sSection, "RefreshToken", token.RefreshToken);
					Ini.Write(CarrierIni, sSection, "RefreshTokenExpires", token.RefreshTokenExpires.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK"));

					Tokens[idx] = token;

					return token;
				}

				Log.LogDebug(JsonConvert.SerializeObject(tk), true);
				// An empty access token with no "error" property is logged in full and reported to
				// the caller as null, without any change to the cache.
				return null;
			}
			catch (Exception ex)
			{
				// Any failure in the fetch, parse or save (network, JSON, file or INI) ends here.
				// The cached entry keeps its old value and null is returned.
				Log.LogError(ex.Message, true);
				Log.LogDebug(ex.ToString(), true);
				return null;
			}
		}

		/// <summary>
		/// Builds one rate request for the transaction's service, posts it, and returns either a
		/// single Shipment XML with charges or error elements. When the carrier returns no detail
		/// for the requested service, the list comes back empty with no error.
		/// </summary>
		public override List<XElement> Rate(XElement XRq)
		{
			Log.LogInfo(string.Format("{0}.Rate() start...", Class), true);
			Log.LogDebug(XRq.ToString());

			List<XElement> xl = new List<XElement>();
			ShipTransactionInfo TI;

			try
			{
				// A request that cannot be turned into transaction info ends here with one ERROR
				// element, before any token or network work is done.
				TI = this.CreateTransactionInfo(XRq);
			}
			catch (Exception ex)
			{
				Log.LogError(ex.Message, true);
				Log.LogDebug(string.Format("{0}", ex));
				xl.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
				return xl;
			}

			// get token
			Token token = RefreshToken(TI.Shipper.GetElement("TOKEN", null));

			// Left null when building fails, which skips the send step below and leaves only the
			// error element in the list.
			RatingRequest tfRateRq = null;

			try
			{
				Log.LogInfo(string.Format("Creating {0} Rate Request...", Class), true);

				tfRateRq = new RatingRequest();

				tfRateRq.requestOptions = new global::TForce.Models.Rating.RequestOptions();

				tfRateRq.requestOptions.serviceCode = TI.Service.CarrierServiceId;
				// Rates always use today's date as the pickup date, even when the request has a
				// ship date.
				tfRateRq.requestOptions.pickupDate = DateTime.Today.ToString("yyyy-MM-dd"); // Ship Date
				tfRateRq.requestOptions.type = "L";
				tfRateRq.requestOptions.densityEligible = false;
				tfRateRq.requestOptions.timeInTransit = true;
				tfRateRq.requestOptions.quoteNumber = true;
				tfRateRq.requestOptions.customerContext = ""; // Client Reference Number

				tfRateRq.shipFrom = new global::TForce.Models.Rating.Entity();
				tfRateRq.shipFrom.address = new global::TForce.Models.Rating.Address();
				tfRateRq.shipFrom.address.city = TI.Origin.City;
				tfRateRq.shipFrom.address.statePronviceCode = TI.Origin.State;
				// NormalizeZip throws on a null zip. That exception is caught here and reported as
				// a request-building error.
				tfRateRq.shipFrom.address.postalCode = NormalizeZip(TI.Origin.Zip, TI.Origin.Country);
				tfRateRq.shipFrom.address.country = TI.Origin.Country;
				tfRateRq.shipFrom.isResidential = TI.Origin.Residential;

				tfRateRq.shipTo = new global::TForce.Models.Rating.Entity();
				tfRateRq.shipTo.address = new global::TForce.Models.Rating.Address();
				tfRateRq.shipTo.address.city = TI.Consignee.City;
				tfRateRq.shipTo.address.statePronviceCode = TI.Consignee.State;
				tfRateRq.shipTo.address.postalCode = NormalizeZip(TI.Consignee.Zip, TI.Consignee.Country);
				tfRateRq.shipTo.address.country = TI.Consignee.Country;
				tfRateRq.shipTo.isResidential = TI.Consignee.Residential;

				tfRateRq.payment = new global::TForce.Models.Rating.PaymentInfo();
				tfRateRq.payment.payer = new global::TForce.Models.Rating.Entity();
				tfRateRq.payment.payer.address = new global::TForce.Models.Rating.Address();

				// TERMS defaults to "1" (prepaid). Matching ignores case, so "collect" and
				// "Collect" both select the collect branch. A value that matches no branch leaves
				// billingCode unset and the payer address empty.
				string terms = XmlLinq.ReadXPath(XRq, "//COMMON/TERMS", "1");
				if (new[] { "1", "PREPAID" }.Contains(terms, StringComparer.OrdinalIgnoreCase))
				{
					// prepaid
					tfRateRq.payment.billingCode = "10";
					tfRateRq.payment.payer.address.city = TI.Origin.City;
					tfRateRq.payment.payer.address.statePronviceCode = TI.Origin.State;
					tfRateRq.payment.payer.address.postalCode = NormalizeZip(TI.Origin.Zip, TI.Origin.Country);
					tfRateRq.payment.payer.address.country = TI.Origin.Country;
				}
				else if (new[] { "2", "COLLECT" }.Contains(terms, StringComparer.OrdinalIgnoreCase))
				{
					// collect
					tfRateRq.payment.billingCode = "40";
					tfRateRq.payment.payer.address.city = TI.Consignee.City;
					tfRateRq.payment.payer.address.statePronviceCode = TI.Consignee.State;
					tfRateRq.payment.payer.address.postalCode = NormalizeZip(TI.Consignee.Zip, TI.Consignee.Country);
					tfRateRq.payment.payer.address.country = TI.Consignee.Country;
				}
				else if (new[] { "3", "THIRDPARTY", "TPB" }.Contains(terms, StringComparer.OrdinalIgnoreCase))
				{
					// third party
					tfRateRq.payment.billingCode = "30";
					tfRateRq.payment.payer.address.city = TI.ThirdParty.City;
					tfRateRq.payment.payer.address.statePronviceCode = TI.ThirdParty.State;
					tfRateRq.payment.payer.address.postalCode = NormalizeZip(TI.ThirdParty.Zip, TI.ThirdParty.Country);
					tfRateRq.payment.payer.address.country = TI.ThirdParty.Country;
				}

				List<string> orgServices = new List<string>();
				List<string> desServices = new List<string>();
				
				// Origin services
				if (TI.Origin.Residential) orgServices.Add("RESP");

				// Destination services
				if (TI.Consignee.Residential) desServices.Add("RESD");
				// YesValues decides which flag values count as yes. A missing flag defaults to
				// "N", which adds no code.
				if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/LIFTGATE", "N"), StringComparer.CurrentCultureIgnoreCase)) desServices.Add("LADL");
				if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/CALL_BEFORE_DELIVERY", "N"), StringComparer.CurrentCultureIgnoreCase)) desServices.Add("NTFN");
				if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/INSIDE_DELIVERY", "N"), StringComparer.CurrentCultureIgnoreCase)) desServices.Add("INDE");

				tfRateRq.serviceOptions = new global::TForce.Models.Rating.ServiceOptions();
				tfRateRq.serviceOptions.pickup = orgServices.ToArray();
				tfRateRq.serviceOptions.delivery = desServices.ToArray();

				List<global::TForce.Models.Rating.Commodity> reqCommodities = new List<global::TForce.Models.Rating.Commodity>();

				// Every ITEM is sent, including zero-quantity ones; QUANTITY defaults to 1 and
				// WEIGHT to 0.
				foreach (var item in XRq.XPathSelectElements("//ITEMS/ITEM"))
				{
					var reqCommodity = new global::TForce.Models.Rating.Commodity();

					reqCommodity.Class = XmlLinq.GetElementValueOrDefault(item, "NMFC_CLASS");

					string sNmfc = XmlLinq.GetElementValueOrDefault(item, "NMFC_CODE");
					if (!string.IsNullOrEmpty(sNmfc))
					{
						reqCommodity.nmfc = new NMFC();
						// codes in xml may be in XXXXXX.YY form
						reqCommodity.nmfc.prime = sNmfc;
						// A dotted code is split at the first dot: "123456.01" gives prime
						// "123456" and sub "01". NMFC_SUB is used only when the code has no dot.
						if (sNmfc.Contains("."))
						{
							reqCommodity.nmfc.sub = sNmfc.Substring(sNmfc.IndexOf(".") + 1);
							reqCommodity.nmfc.prime = sNmfc.Substring(0, sNmfc.IndexOf("."));
						}
						else if (!string.IsNullOrEmpty(XmlLinq.GetElementValueOrDefault(item, "NMFC_SUB")))
							reqCommodity.nmfc.sub = XmlLinq.GetElementValueOrDefault(item, "NMFC_SUB");
					}

					reqCommodity.pieces = XmlLinq.GetElementValueOrDefault(item, "QUANTITY", 1);

					reqCommodity.weight = new Weight();
					reqCommodity.weight.weightUnit = XmlLinq.GetElementValueOrDefault(item, "WEIGHT_UOM", "LBS");
					reqCommodity.weight.weight = XmlLinq.GetElementValueOrDefault(item, "WEIGHT", 0m);

					// The packaging value is mapped to the carrier's code by the shared
					// GetCarrierPackaging lookup.
					reqCommodity.packagingType = GetCarrierPackaging(XmlLinq.GetElementValueOrDefault(item, "PACKAGING"));

					reqCommodities.Add(reqCommodity);
				}
				tfRateRq.commodities = reqCommodities.ToArray();

				Log.LogDebug(JsonConvert.SerializeObject(tfRateRq), true);
			}
			catch (Exception ex)
			{
				string sError = string.Format("Error building {0} rate request: {1}", Class, ex.Message);
				Log.LogError(sError, true);
				Log.LogDebug(ex.ToString(), true);

				xl.Add(CreateXError(sError));

				tfRateRq = null;
			}


			if (tfRateRq != null)
			{
				try
				{
					// An empty commodity list is rejected before the token is used or any
					// connection is made; the message ends up as an error element through the
					// catch below.
					if (tfRateRq.commodities.Count() == 0)
						throw new Exception("At least one commodity is required");

					HttpStatusCode statusCode = 0;
					RestResponse response = null;

					using (RestClient client = TI.CreateRestClient())
					{
						RestRequest request = new RestRequest();
						request.AddHeader("Content-Type", "application/json");
						request.AddHeader("Cache-Control", "no-cache");
						// If RefreshToken returned null, reading AccessToken here throws, and the
						// catch below reports that exception's message.
						request.AddHeader("Authorization", string.Format("Bearer {0}", token.AccessToken));

						request.AddJsonBody(JsonConvert.SerializeObject(tfRateRq, Newtonsoft.Json.Formatting.Indented));

						Log.LogInfo(string.Format("Sending {0} request to {1}...", Class, client.Options.BaseUrl.AbsoluteUri), true);
						// The asynchronous POST is blocked on, so Rate stays synchronous for its
						// caller. The response is read after the client is disposed, using the
						// copies kept in statusCode and response.
						response = client.ExecutePostAsync(request).GetAwaiter().GetResult();
						statusCode = response.StatusCode;
						Log.LogDebug(string.Format("Response ({0}): {1}", statusCode, response.Content), true);
					}

					if (statusCode == HttpStatusCode.OK)
					{
						var responseBody = JsonConvert.DeserializeObject<RatingResponse>(response.Content);

						// The reply can hold details for several services; only the first one
						// whose code equals the requested service code is used.
						Detail detail = responseBody.detail.FirstOrDefault(d => d.service.code == tfRateRq.requestOptions.serviceCode);

						if (detail != null)
						{
							Log.LogDebug(JsonConvert.SerializeObject(detail), true);

							Shipment ship = new Shipment();

							ship.ActualRate = new Charges();
							// The total is parsed from the carrier's string with the current
							// culture. A parse failure is caught below and returned as an error
							// element.
							ship.ActualRate.Total = decimal.Parse(detail.shipmentCharges.total.value);

							foreach (var r in detail.rate)
							{
								// Only positive charge lines are added. Each carrier code is
								// mapped to a program charge type, falling back to "OTHER_" plus
								// the code, for example "OTHER_FSC" for an unmapped "FSC".
								if (r.value > 0)
									ship.ActualRate.Add(GetLgxChargeType(r.code, "OTHER_" + r.code), r.value);
							}

							xl.Add(ship.Xml);
						}
					}
					else if (statusCode == HttpStatusCode.BadRequest)
					{
						// A 400 reply is read as a RatingResponse, and its message becomes the
						// error text.
						var responseBody = JsonConvert.DeserializeObject<RatingResponse>(response.Content);
						xl.Add(CreateXError(responseBody.message));
					}
					else if (statusCode == HttpStatusCode.Unauthorized)
					{
						xl.Add(CreateXError("Invalid authorization token"));
					}
					else
					{
						// Any other status is reported with its number, for example "TForce rate
						// request failed (500)" when Class holds "TForce".
						xl.Add(CreateXError(string.Format("{0} rate request failed ({1})", Class, (int)statusCode)));
					}
				}
				catch (Exception ex)
				{
					xl.Add(CreateXError(ex.Message));
				}
			}

			Log.LogInfo(string.Format("{0}.Rate() done.", Class), true);
			Log.LogDebug(xl.ToString());

			return xl;
		}

		/// <summary>
		/// Builds and validates a shipment request, posts it, and returns a Shipment XML with the
		/// PRO number, BOL ID, charges and documents. Validation problems are all returned
		/// together, and no request is sent while any of them exists.
		/// </summary>
		public override List<XElement> Ship(XElement XRq)
		{
			Log.LogInfo(string.Format("{0}.Ship() start...", Class), true);
			Log.LogDebug(XRq.ToString());

			List<XElement> xl = new List<XElement>();
			ShipTransactionInfo TI;

			try
			{
				TI = this.CreateTransactionInfo(XRq);
			}
			catch (Exception ex)
			{
				Log.LogError(ex.Message, true);
				Log.LogDebug(string.Format("{0}", ex));
				xl.Add(CreateXError(ex.Message));
				return xl;
			}

			// get token
			Token token = RefreshToken(TI.Shipper.GetElement("TOKEN", null));

			ShipRequest tfRq = null;

			try
			{
				// Validation errors are gathered rather than thrown, so the caller sees every
				// missing field at once; any error cancels the send once the request is built.
				List<XElement> errors = new List<XElement>();

				Log.LogInfo(string.Format("Creating {0} Ship Request...", Class), true);

				// Defaults to today when SHIP_DATE is missing or empty; otherwise the parsed value
				// from TryParseDateString is used.
				DateTime dtShp = DateTime.Today;
				if (!string.IsNullOrEmpty(XmlLinq.ReadXPath(XRq, "//SHIPMENT/COMMON/SHIP_DATE", "")))
					DateTimeTools.TryParseDateString(XmlLinq.ReadXPath(XRq, "//SHIPMENT/COMMON/SHIP_DATE", ""), out dtShp);

				tfRq = new ShipRequest();

				Log.LogDebug("Generate request options...", true);
				tfRq.requestOptions = new global::TForce.Models.Shipping.RequestOptions();

				tfRq.requestOptions.serviceCode = TI.Service.CarrierServiceId;
				tfRq.requestOptions.pickupDate = dtShp.ToString("yyyy-MM-dd");

				tfRq.requestOptions.densityEligible = false;
				tfRq.requestOptions.previewRate = true;
				tfRq.requestOptions.timeInTransit = true;
				// The shipper reference is passed through as the customer context, with an empty
				// string when it is absent.
				tfRq.requestOptions.customerContext = XmlLinq.ReadXPath(XRq, "//SHIPMENT/COMMON/SHIPPER_REFERENCE", ""); 
				tfRq.requestOptions.bolPrintFormat = "VICS";
				Log.LogDebug(JsonConvert.SerializeObject(tfRq.requestOptions), true);

				Log.LogDebug("Generate shipfrom ...", true);
				tfRq.shipFrom = new global::TForce.Models.Shipping.Entity();
				tfRq.shipFrom.address = new global::TForce.Models.Shipping.Address();
				tfRq.shipFrom.name = TI.Origin.Company;
				tfRq.shipFrom.phone = new global::TForce.Models.Shipping.Phone() { number = TI.Origin.Phone };
				// Only the first address line is sent. TryGet gives an empty value when the list
				// has no entries, and that trips the check below.
				tfRq.shipFrom.address.addressLine = TI.Origin.Address.TryGet(0);
				tfRq.shipFrom.address.city = TI.Origin.City;
				tfRq.shipFrom.address.stateProvinceCode = TI.Origin.State;
				tfRq.shipFrom.address.postalCode = NormalizeZip(TI.Origin.Zip, TI.Origin.Country);
				tfRq.shipFrom.address.country = TI.Origin.Country;
				tfRq.shipFrom.isResidential = TI.Origin.Residential;
				Log.LogDebug(JsonConvert.SerializeObject(tfRq.shipFrom), true);

				// These checks run on the values after normalizing, so a zip that is all spaces
				// counts as missing.
				if (string.IsNullOrEmpty(tfRq.shipFrom.address.addressLine)) errors.Add(CreateXError("Ship from address line required"));
				if (string.IsNullOrEmpty(tfRq.shipFrom.address.city)) errors.Add(CreateXError("Ship from city required"));
				if (string.IsNullOrEmpty(tfRq.shipFrom.address.stateProvinceCode)) errors.Add(CreateXError("Ship from state/province required"));
				if (string.IsNullOrEmpty(tfRq.shipFrom.address.postalCode)) errors.Add(CreateXError("Ship from postal code required"));
				if (string.IsNullOrEmpty(tfRq.shipFrom.address.country)) errors.Add(CreateXError("Ship from country required"));

				Log.LogDebug("Generate shipto...", true);
				tfRq.shipTo = new global::TForce.Models.Shipping.Entity();
				tfRq.shipTo.address = new global::TForce.Models.Shipping.Address();
				tfRq.shipTo.name = TI.Consignee.Company;
				// Contact and phone are set only when present, so empty values are left out of the
				// JSON rather than sent as blank strings.
				if (!string.IsNullOrEmpty(TI.Consignee.Contact)) tfRq.shipTo.contact = TI.Consignee.Contact;
				if (!string.IsNullOrEmpty(TI.Consignee.Phone)) tfRq.shipTo.phone = new global::TForce.Models.Shipping.Phone() { number = TI.Consignee.Phone };
				tfRq.shipTo.address.addressLine = TI.Consignee.Address.TryGet(0);
				tfRq.shipTo.address.city = TI.Consignee.City;
				tfRq.shipTo.address.stateProvinceCode = TI.Consignee.State;
				tfRq.shipTo.address.postalCode = NormalizeZip(TI.Consignee.Zip, TI.Consignee.Country);
				tfRq.shipTo.address.country = TI.Consignee.Country;
				tfRq.shipTo.isResidential = TI.Consignee.Residential;
				Log.LogDebug(JsonConvert.SerializeObject(tfRq.shipTo), true);

				if (string.IsNullOrEmpty(tfRq.shipTo.address.addressLine)) errors.Add(CreateXError("Ship to address line required"));
				if (string.IsNullOrEmpty(tfRq.shipTo.address.city)) errors.Add(CreateXError("Ship to city required"));
				if (string.IsNullOrEmpty(tfRq.shipTo.address.stateProvinceCode)) errors.Add(CreateXError("Ship to state/province required"));
				if (string.IsNullOrEmpty(tfRq.shipTo.address.postalCode)) errors.Add(CreateXError("Ship to postal code required"));
				if (string.IsNullOrEmpty(tfRq.shipTo.address.country)) errors.Add(CreateXError("Ship to country required"));

				Log.LogDebug("Generate payment...", true);
				tfRq.payment = new global::TForce.Models.Shipping.PaymentInfo();
				tfRq.payment.payer = new global::TForce.Models.Shipping.Entity();
				tfRq.payment.payer.address = new global::TForce.Models.Shipping.Address();

				// The same TERMS rules as Rate apply, but here the payer is a full party (name,
				// contact, phone and address). Prepaid bills the shipper rather than the origin
				// address.
				string terms = XmlLinq.ReadXPath(XRq, "//COMMON/TERMS", "1");
				if (new[] { "1", "PREPAID" }.Contains(terms, StringComparer.OrdinalIgnoreCase))
				{
					// prepaid
					tfRq.payment.billingCode = "10";
					tfRq.payment.payer.name = TI.Shipper.Company;
					// A PAYERCONTACT element on the shipper takes precedence over the shipper's
					// contact.
					tfRq.payment.payer.contact = TI.Shipper.GetElement("PAYERCONTACT", TI.Shipper.Contact);
					tfRq.payment.payer.phone = new global::TForce.Models.Shipping.Phone() { number = TI.Shipper.Phone };
					tfRq.payment.payer.address.addressLine = TI.Shipper.Address.TryGet(0);
					tfRq.payment.payer.address.city = TI.Shipper.City;
					tfRq.payment.payer.address.stateProvinceCode = TI.Shipper.State;
					tfRq.payment.payer.address.postalCode = NormalizeZip(TI.Shipper.Zip, TI.Shipper.Country);
					tfRq.payment.payer.address.country = TI.Shipper.Country;
				}
				else if (new[] { "2", "COLLECT" }.Contains(terms, StringComparer.OrdinalIgnoreCase))
				{
					// collect
					tfRq.payment.billingCode = "40";
					tfRq.payment.payer.name = TI.Consignee.Company;
					tfRq.payment.payer.contact = TI.Consignee.Contact;
					tfRq.payment.payer.phone = new global::TForce.Models.Shipping.Phone() { number = TI.Consignee.Phone };
					tfRq.payment.payer.address.addressLine = TI.Consignee.Address.TryGet(0);
					tfRq.payment.payer.address.city = TI.Consignee.City;
					tfRq.payment.payer.address.stateProvinceCode = TI.Consignee.State;
					tfRq.payment.payer.address.postalCode = NormalizeZip(TI.Consignee.Zip, TI.Consignee.Country);
					tfRq.payment.payer.address.country = TI.Consignee.Country;
				}
				else if (new[] { "3", "THIRDPARTY", "TPB" }.Contains(terms, StringComparer.OrdinalIgnoreCase))
				{
					// third party
					tfRq.payment.billingCode = "30";
					tfRq.payment.payer.name = TI.ThirdParty.Company;
					tfRq.payment.payer.contact = TI.ThirdParty.Contact;
					tfRq.payment.payer.phone = new global::TForce.Models.Shipping.Phone() { number = TI.ThirdParty.Phone };
					tfRq.payment.payer.address.addressLine = TI.ThirdParty.Address.TryGet(0);
					tfRq.payment.payer.address.city = TI.ThirdParty.City;
					tfRq.payment.payer.address.stateProvinceCode = TI.ThirdParty.State;
					tfRq.payment.payer.address.postalCode = NormalizeZip(TI.ThirdParty.Zip, TI.ThirdParty.Country);
					tfRq.payment.payer.address.country = TI.ThirdParty.Country;
				}
				Log.LogDebug(JsonConvert.SerializeObject(tfRq.payment), true);

				// A payer contact is required. A TERMS value that matches no branch leaves the
				// contact null, so it always produces this error.
				if (string.IsNullOrEmpty(tfRq.payment.payer.contact)) errors.Add(CreateXError("Payer contact is required"));

				Log.LogDebug("Generate handling units...", true);
				// support new mode multi unit
				XElement xHandlingUnit = XRq.Descendants("HANDLING_UNIT").FirstOrDefault();
				XElement xLooseUnits = XRq.Descendants("LOOSE_UNITS").FirstOrDefault();

				if (xHandlingUnit != null)
				{
					// A HANDLING_UNIT with a positive QUANTITY becomes handlingUnitOne, and its
					// packaging is mapped to the carrier's type code.
					if (XmlLinq.GetElementValueOrDefault(xHandlingUnit, "QUANTITY", 0) > 0)
					{
						tfRq.handlingUnitOne = new HandlingUnitContainer();
						tfRq.handlingUnitOne.quantity = XmlLinq.GetElementValueOrDefault(xHandlingUnit, "QUANTITY", 0);
						tfRq.handlingUnitOne.typeCode = GetCarrierPackaging(XmlLinq.GetElementValueOrDefault(xHandlingUnit, "PACKAGING"));

						Log.LogDebug(string.Format("HandlingUnitOne: {0}", JsonConvert.SerializeObject(tfRq.handlingUnitOne)), true);
					}
					else if (xLooseUnits == null)
					{
						// A zero or missing handling-unit quantity is an error only when no
						// LOOSE_UNITS element exists; with loose units present, the handling unit
						// is just left out.
						errors.Add(CreateXError("Handling unit quantity must be greater than 0"));
					}
				}

				if (xLooseUnits != null)
				{
					// Loose units with a zero or missing quantity are left out without an error.
					if (XmlLinq.GetElementValueOrDefault(xLooseUnits, "QUANTITY", 0) > 0)
					{
						tfRq.handlingUnitTwo = new HandlingUnitContainer();
						tfRq.handlingUnitTwo.quantity = XmlLinq.GetElementValueOrDefault(xLooseUnits, "QUANTITY", 0);
						tfRq.handlingUnitTwo.typeCode = GetCarrierPackaging(XmlLinq.GetElementValueOrDefault(xLooseUnits, "PACKAGING"));

						Log.LogDebug(string.Format("HandlingUnitTwo: {0}", JsonConvert.SerializeObject(tfRq.handlingUnitTwo)), true);
					}
				}

				List<Commodity> reqCommodities = new List<Commodity>();

				Log.LogDebug("Generate commodities...", true);
				// Unlike Rate, items with a zero or missing QUANTITY are skipped here, so a
				// request whose items all have zero quantity fails the commodity check before
				// sending.
				foreach (var item in XRq.XPathSelectElements("//ITEMS/ITEM").Where(I => XmlLinq.GetElementValueOrDefault(I, "QUANTITY", 0) > 0))
				{
					var reqCommodity = new Commodity();

					reqCommodity.Class = XmlLinq.GetElementValueOrDefault(item, "NMFC_CLASS", "");

					reqCommodity.weight = new global::TForce.Models.Shipping.Weight();
					reqCommodity.weight.weight = XmlLinq.GetElementValueOrDefault(item, "WEIGHT", 0m);
					// Weight is always sent in pounds, and any WEIGHT_UOM on the item is not read.
					reqCommodity.weight.weightUnit = "LBS";
					reqCommodity.pieces = XmlLinq.GetElementValueOrDefault(item, "QUANTITY", 0);

					string sNmfc = XmlLinq.GetElementValueOrDefault(item, "NMFC_CODE");
					if (!string.IsNullOrEmpty(sNmfc))
					{
						reqCommodity.nmfc = new global::TForce.Models.Shipping.NMFC();
						// codes in xml may be in XXXXXX.YY form
						reqCommodity.nmfc.prime = sNmfc;
						if (sNmfc.Contains("."))
						{
							reqCommodity.nmfc.sub = sNmfc.Substring(sNmfc.IndexOf(".") + 1);
							reqCommodity.nmfc.prime = sNmfc.Substring(0, sNmfc.IndexOf("."));
						}
						else if (!string.IsNullOrEmpty(XmlLinq.GetElementValueOrDefault(item, "NMFC_SUB")))
							reqCommodity.nmfc.sub = XmlLinq.GetElementValueOrDefault(item, "NMFC_SUB");
					}

					reqCommodity.description = XmlLinq.GetElementValueOrDefault(item, "DESCRIPTION", ""); // Shipping Description
					if (string.IsNullOrEmpty(reqCommodity.description)) errors.Add(CreateXError("Commodity description required"));

					reqCommodity.commodityValue = new CommodityValue();
					reqCommodity.commodityValue.value = XmlLinq.GetElementValueOrDefault(item, "VALUE", 0m);
					reqCommodity.commodityValue.currency = "USD";

					// Packaging comes from the item first, then from the first PACKAGE/PACKAGING
					// in the request; "BOX" is passed as the fallback argument.
					reqCommodity.packagingType = GetCarrierPackaging(XmlLinq.GetElementValueOrDefault(item, "PACKAGING", XmlLinq.ReadXPath(XRq, "//PACKAGE/PACKAGING", "")), "BOX");

					reqCommodities.Add(reqCommodity);
				}
				tfRq.commodities = reqCommodities.ToArray();
				Log.LogDebug(JsonConvert.SerializeObject(tfRq.commodities), true);

				Log.LogDebug("Generate service options...", true);
				List<string> orgServices = new List<string>();
				List<string> desServices = new List<string>();
				// Origin Services
				if (TI.Origin.Residential) orgServices.Add("RESP");

				// Destination Services
				if (TI.Consignee.Residential) desServices.Add("RESD");
				if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/LIFTGATE", "N"), StringComparer.CurrentCultureIgnoreCase)) desServices.Add("LADL");
				if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/INSIDE_DELIVERY", "N"), StringComparer.CurrentCultureIgnoreCase)) desServices.Add("INDE");
				if (YesValues.Contains(XmlLinq.ReadXPath(XRq, "//COMMON/CALL_BEFORE_DELIVERY", "N"), StringComparer.CurrentCultureIgnoreCase)) desServices.Add("NTFN");

				tfRq.serviceOptions = new global::TForce.Models.Shipping.ServiceOptions();
				tfRq.serviceOptions.pickup = orgServices.ToArray();
				tfRq.serviceOptions.delivery = desServices.ToArray();
				Log.LogDebug(JsonConvert.SerializeObject(tfRq.serviceOptions), true);

				Log.LogDebug("Generate documents...", true);
				tfRq.documents = new global::TForce.Models.Shipping.Documents();

				List<global::TForce.Models.Shipping.Image> images = new List<global::TForce.Models.Shipping.Image>();

				// BOL
				global::TForce.Models.Shipping.Image image = new global::TForce.Models.Shipping.Image();
				// The document types requested here ("20" and "30") are the same codes that the
				// response mapping below uses to tell paper documents from labels.
				image.type = "20";
				// Separate Page
				image.format = "01";
				images.Add(image);

				// Label
				image = new global::TForce.Models.Shipping.Image();
				image.type = "30";
				// Separate Page
				image.format = "01";
				image.label = new global::TForce.Models.Shipping.Label();
				image.label.type = "07";
				image.label.numberOfStickers = 1;
				images.Add(image);

				tfRq.documents.image = images.ToArray();
				Log.LogDebug(JsonConvert.SerializeObject(tfRq.documents), true);

				// The collected errors replace a send. Setting tfRq to null skips the network
				// block, so the caller receives only the validation messages.
				if (errors.Count > 0)
				{
					xl.AddRange(errors);
					tfRq = null;
				}
			}
			catch (Exception ex)
			{
				string sError = string.Format("Error building {0} ship request: {1}", Class, ex.Message);
				Log.LogError(sError, true);
				Log.LogDebug(ex.ToString(), true);

				xl.Add(CreateXError(sError));

				tfRq = null;
			}

			if (tfRq != null)
			{
				try
				{
					// This check only matters when validation passed, since tfRq is null
					// otherwise.
					if (tfRq.commodities.Count() == 0)
						throw new Exception("At least one commodity is required");

					HttpStatusCode statusCode = 0;
					RestResponse response = null;

					using (RestClient client = TI.CreateRestClient())
					{
						RestRequest request = new RestRequest();
						request.AddHeader("Content-Type", "application/json");
						request.AddHeader("Cache-Control", "no-cache");
						// A null token from RefreshToken makes this line throw, and the catch
						// below reports the exception message as the error.
						request.AddHeader("Authorization", string.Format("Bearer {0}", token.AccessToken));

						request.AddJsonBody(JsonConvert.SerializeObject(tfRq));

						Log.LogInfo(string.Format("Sending {0} request to {1}...", Class, client.Options.BaseUrl.AbsoluteUri), true);
						Log.LogDebug(JsonConvert.SerializeObject(tfRq));
						response = client.ExecutePostAsync(request).GetAwaiter().GetResult();
						statusCode = response.StatusCode;
						Log.LogDebug(string.Format("Response ({0}): {1}", statusCode, response.Content), true);
					}

					if (statusCode == HttpStatusCode.OK)
					{
						ShipResponse shipResponse = JsonConvert.DeserializeObject<ShipResponse>(response.Content);

						Shipment ship = new Shipment();

						// The PRO number serves as both the master tracking number and the
						// tracking number of the single package created below.
						ship.MasterTrackingNumber = shipResponse.detail.pro;

						ship.Packages.Add(new Package());
						ship.Packages[0].TrackingNumber = shipResponse.detail.pro;
						ship.Other.Add(new KeyValuePair<XName, object>("BOLID", shipResponse.detail.bolId));

						// might break for multi rates, using first match
						RateDetail rateDetail = shipResponse.detail.rateDetail.FirstOrDefault(X => X.service.code == TI.Service.CarrierServiceId);

						// When no rate detail matches the service, the shipment is still returned,
						// just without ActualRate.
						if (rateDetail != null)
						{
							Log.LogDebug(JsonConvert.SerializeObject(rateDetail), true);
							ship.ActualRate = new Charges();
							ship.ActualRate.Total = decimal.Parse(rateDetail.shipmentCharges.total.value);

							foreach (var r in rateDetail.rate)
							{
								if (r.value > 0)
									ship.ActualRate.Add(GetLgxChargeType(r.code, "OTHER_" + r.code), r.value);
							}
						}

						// Every returned image is attached to the first package as PDF data. Type
						// "20" is marked for plain paper and "30" for a thermal label; any other
						// type is added with its DocumentType unset.
						if (shipResponse.detail.documents != null)
						{
							ship.Packages[0].Documents = new List<Document>();

							foreach (var image in shipResponse.detail.documents.image)
							{
								Document doc = new Document();
								doc.ImageType = "pdf";
								doc.ImageData = image.data;

								if (image.type == "20")
								{
									doc.DocumentType = DocumentPrinterType.PlainPaper;
								}
								else if (image.type == "30")
								{
									doc.DocumentType = DocumentPrinterType.ThermalLabel;
								}
								ship.Packages[0].Documents.Add(doc);
							}
						}

						xl.Add(ship.Xml);
					}
					else if (statusCode == HttpStatusCode.BadRequest)
					{
						// A 400 reply for Ship uses a different error model from Rate; the text
						// comes from responseStatus.description.
						ErrorResponse errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(response.Content);
						xl.Add(CreateXError(errorResponse.responseStatus.description));
					}
					else if (statusCode == HttpStatusCode.Unauthorized)
					{
						xl.Add(CreateXError("Invalid authorization token"));
					}
					else
					{
						xl.Add(CreateXError(string.Format("{0} ship request failed ({1})", Class, (int)statusCode)));
					}
				}
				catch (Exception ex)
				{
					xl.Add(CreateXError(ex.Message));
				}
			}

			Log.LogInfo(string.Format("{0}.Ship() done.", Class), true);
			Log.LogDebug(xl.ToString());

			return xl;
		}

		/// <summary>
		/// Removes every space and then truncates to 5 characters for "US" and to 6 for any other
		/// country. For example, "12345-6789" becomes "12345", and "K1A 0B1" with "CA" becomes
		/// "K1A0B1".
		/// </summary>
		public string NormalizeZip(string Zip, string Country = "US")
		{
			Zip = Zip.Replace(" ", "");
			// The comparison is exact and case-sensitive, so "us" or a null country takes the
			// 6-character branch.
			if (Country == "US")
				Zip = Zip.Substring(0, Math.Min(5, Zip.Length));
			else
				Zip = Zip.Substring(0, Math.Min(6, Zip.Length));

			return Zip;
		}
	}
}
