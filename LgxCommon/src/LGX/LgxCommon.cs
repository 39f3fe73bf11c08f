/*
 * Static helpers for shipping work. They test string flags against lists of accepted values, look
 * up country ISO codes, split free-form address lines into named elements, parse enums with
 * fallbacks, and build ERROR elements. They also turn a service code into a carrier
 * ShippingService by walking translation branches whose criteria compare numeric shipment fields.
 * Carrier configuration is loaded from embedded resources: XML into an LgxInterface, JSON into a
 * CarrierInfo. LoadCarrierInfo fills in the Services and Translations of the types that
 * GetShippingService consumes. LabelMod draws onto and crops PDF labels, and CarrierSettings
 * resolves each setting from an environment-named set first, then from the "default" set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

using TalvaTo;

namespace LGX
{
	public partial class LgxCommon
	{
		#region Public Properties 


		/// <summary>
		/// Default accepted list for CheckFlag, compared ignoring case, so "yes", "y", "True" and
		/// "1" all read as on.
		/// </summary>
		public static string[] YesValues = { "YES", "Y", "TRUE", "1" };
		/// <summary>
		/// The negative counterparts of YesValues.
		/// </summary>
		public static string[] NoValues = { "NO", "N", "FALSE", "0" };
		/// <summary>
		/// The three RunningMode values grouped as the Proship modes.
		/// </summary>
		public static RunningMode[] ProshipModes = { RunningMode.ProshipILS, RunningMode.ProshipPSST, RunningMode.ProshipScriptedEngine };
		/// <summary>
		/// Newtonsoft settings that skip a reference back to an object already being serialized
		/// instead of throwing on the loop.
		/// </summary>
		public static JsonSerializerSettings JssIgnoreLoops = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
		#endregion


		/// <summary>
		/// Returns the two character ISO abbreviation for the country name provided.  
		/// Empty string returned if the country name supplied isn't found in the predefined country XML definition.
		/// </summary>
		/// <param name="CountryName">The full name of the country your looking for </param>
		public static string GetCountryISO(XElement Countries, string CountryName)
		{
			string r = "";

			// The XPath equality test is case-sensitive, so a match needs the NAME values in the
			// XML to be stored in upper case.
			string name = CountryName.ToUpper();
			// XPath 1.0 string literals have no escape, so a name with an apostrophe is wrapped in
			// double quotes; "COTE D'IVOIRE" becomes NAME="COTE D'IVOIRE".
			string quote = name.Contains("'") ? "\"" : "'";
			// For "CANADA" the query is ./COUNTRY[NAME='CANADA']/@ISO, and "" is passed as the
			// value to fall back on.
			r = Countries.ReadXPath(string.Format("./COUNTRY[NAME={1}{0}{1}]/@ISO", name, quote), "");

			return r;
		}

		public static bool CheckFlag(object FlagValue, IEnumerable<string> YesValuesList = null)
		{
			// The object is turned into a string first, so a null FlagValue throws here, while
			// CheckSpecialServiceFlag returns false for null.
			return CheckFlag(FlagValue.ToString(), YesValuesList);
		}

		public static bool CheckFlag(string FlagValue, IEnumerable<string> YesValuesList = null)
		{
			// Membership is ordinal and ignores case: "true" and "y" pass, while "on" fails unless
			// a custom list contains it.
			if (YesValuesList == null) YesValuesList = YesValues;

			return YesValuesList.Contains(FlagValue, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Determines whether a string-based flag has a value meaning it's 'turned on'/'Yes'/'Checked'.
		/// This method is the same as the CheckFlag() method, except that if the 'SpecialService' parameter
		/// is null, then then method always returns false.  This allows for a flag to be null and not treated as 'true'.
		/// </summary>
		public static bool CheckSpecialServiceFlag(string SpecialServiceFlag, params string[] EnabledValues)
		{
			bool r = false;

			if ((SpecialServiceFlag != null))
			{
				// Values passed by the caller replace this default entirely; the default is
				// narrower than YesValues, since "1" does not enable a special service.
				if (EnabledValues.Length == 0) EnabledValues = new string[] { "Y", "YES", "TRUE" };
				if (EnabledValues.Contains(SpecialServiceFlag, StringComparer.OrdinalIgnoreCase)) r = true;
			}

			return r;
		}

		public static bool StandardizeAddress(ref XElement Address)
		{
			// Gathers the non-empty values of every child whose name starts with ADDRESS_LINE, in
			// document order.
			List<string> addressLines = new List<string>();

			foreach (var x in Address.Elements().Where(X => X.Name.LocalName.StartsWith("ADDRESS_LINE") && !X.Value.NullOrEmpty()))
				addressLines.Add(x.Value);

			// Rewrites only when there are at least three such lines and COMPANY, NAME, ADDRESS1,
			// CITY and STATE are all empty or absent; otherwise the element is left untouched and
			// false is returned.
			if (addressLines.Count() >= 3 && Address.GetElementValueOrDefault("COMPANY", "").Length == 0 &&
					Address.GetElementValueOrDefault("NAME", "").Length == 0 &&
					Address.GetElementValueOrDefault("ADDRESS1", "").Length == 0 &&
					Address.GetElementValueOrDefault("CITY", "").Length == 0 &&
					Address.GetElementValueOrDefault("STATE", "").Length == 0)
			{

				string country = Address.GetElementValueOrDefault("COUNTRY", "");
				// The empty string is in the list, so an address with no COUNTRY is treated like
				// US or CA when the state is detected.
				List<string> USCA = new List<string>() { "", "US", "CA" };
				List<XElement> xaddr = new List<XElement>();

				//try to determine state and strip it from address line
				var av = addressLines.Last();
				if (av.Length >= 2)
				{
					// The last two characters are taken as the state when the country is blank, US
					// or CA, when the line is exactly two characters, or when a space or comma
					// sits just before them; "SPRINGFIELD, IL" gives STATE "IL" and leaves
					// "SPRINGFIELD,".
					if (USCA.Contains(country) || av.Length == 2 || (av.Length > 2 && " ,".Contains(av.Substring(av.Length - 3, 1))))
					{
						xaddr.Add(new XElement("STATE", av.Substring(av.Length - 2, 2)));
						// The trailing comma left by this cut is removed in the next step, so the
						// example line becomes "SPRINGFIELD".
						addressLines[addressLines.Count - 1] = av.Substring(0, av.Length - 2).Trim();
					}
				}

				//Strip off trailing comma
				if (addressLines.Last().EndsWith(","))
					addressLines[addressLines.Count - 1] = addressLines.Last().Substring(0, addressLines.Last().Length - 1).Trim();

				//Strip off whitespace 
				for (int i = addressLines.Count - 1; i >= 0; i--)
				{
					// The loop walks backwards so that RemoveAt on blank lines does not shift the
					// indexes still to be visited.
					addressLines[i] = addressLines[i].Trim();
					if (addressLines[i].Length == 0) addressLines.RemoveAt(i);
				}

				//Last line is a City/Town
				xaddr.Add(new XElement("CITY", addressLines.Last()));
				// Whatever line is last after the state is taken out becomes CITY.
				addressLines.RemoveAt(addressLines.Count - 1);

				//let's try to grab an attention line
				for (int i = 0; i < addressLines.Count; i++)
				{
					// Only the first line starting with ATTN, in any case, becomes NAME; the break
					// stops the loop while the indexes are still valid after the removal.
					if (addressLines[i].StartsWith("ATTN", StringComparison.OrdinalIgnoreCase))
					{
						xaddr.Add(new XElement("NAME", addressLines[i]));
						addressLines.RemoveAt(i);
						break;
					}
				}

				//First line is the company name
				if (addressLines.Count > 0)
				{
					// After the ATTN line is taken out, the first remaining line is the company.
					xaddr.Add(new XElement("COMPANY", addressLines[0]));
					addressLines.RemoveAt(0);
				}

				//If there's still a name line to be mapped, let's add it
				if (xaddr.Find(x => x.Name == "NAME") == null)
				{
					// A plain name line is taken only when no ATTN line was found, at least two
					// lines remain and the line begins with a letter. A street line such as "12
					// MAIN ST" stays an address line, and so does a lone remaining line.
					if (addressLines.Count > 1 && Char.IsLetter(addressLines[0], 0))
					{
						xaddr.Add(new XElement("NAME", addressLines[0]));
						addressLines.RemoveAt(0);
					}
				}

				//do the actual moving
				try
				{
					// Each block removes any existing element of that name and then prepends the
					// new one. Since AddFirst prepends, the order STATE, CITY, ADDRESSn..ADDRESS1,
					// NAME, COMPANY leaves the final order COMPANY, NAME, ADDRESS1.., CITY, STATE.
					// The catches absorb a missing old element and a name never found.
					string sName = "STATE";
					try { Address.Element(sName).Remove(); } catch { }
					Address.AddFirst(xaddr.Find(x => x.Name == sName));
				}
				catch { }

				try
				{
					string sName = "CITY";
					try { Address.Element(sName).Remove(); } catch { }
					Address.AddFirst(xaddr.Find(x => x.Name == sName));
				}
				catch { }

				// At most four remaining lines become ADDRESS1 to ADDRESS4, and any further lines
				// are dropped. Going from the last to the first makes ADDRESS1 end up first. The
				// original ADDRESS_LINE elements stay in place.
				for (int i = Math.Min(addressLines.Count, 4) - 1; i >= 0; i--)
				{
					try
					{
						string sName = string.Format("ADDRESS{0}", i + 1);
						xaddr.Add(new XElement(sName, addressLines[i]));
						try { Address.Element(sName).Remove(); } catch { }
						Address.AddFirst(xaddr.Find(x => x.Name == sName));
					}
					catch { }
				}

				try
				{
					string sName = "NAME";
					try { Address.Element(sName).Remove(); } catch { }
					Address.AddFirst(xaddr.Find(x => x.Name == sName));
				}
				catch { }

				try
				{
					string sName = "COMPANY";
					try { Address.Element(sName).Remove(); } catch { }
					Address.AddFirst(xaddr.Find(x => x.Name == sName));
				}
				catch { }

				// Worked through, the lines "NORTH DEPOT", "ATTN SHIPPING", "12 MAIN ST",
				// "SPRINGFIELD, IL" give COMPANY "NORTH DEPOT", NAME "ATTN SHIPPING", ADDRESS1 "12
				// MAIN ST", CITY "SPRINGFIELD" and STATE "IL".
				return true;

			}
			return false;

		}

		/// <summary>
		/// Attempts to parse a string value into an item from the provided enum type.
		/// Returns an object that can be cast to the enum type.
		/// </summary>
		/// <param name="EnumType">Enum type to cast to/from</param>
		/// <param name="Value">String to parse adn determine enum selection on</param>
		public static object GetEnumSelection(Type EnumType, string Value, object Default = null, bool IgnoreCase = true)
		{
			object r = null;
			try
			{
				// Enum.Parse accepts member names and numeric strings, and throws on a null, empty
				// or unknown name.
				r = Enum.Parse(EnumType, Value, IgnoreCase);
			}
			catch
			{
				// The fallback is used only when Default is exactly of EnumType; otherwise a
				// failed parse returns null.
				if (Default != null && Default.GetType() == EnumType) r = Default;
			}

			return r;
		}

		/// <summary>
		/// Returns the string name of the enum item if it exists in the enum.
		/// Is just a nice wrapper demonstrate that GetEnumSelection() takes care of the input validation. 
		/// </summary>
		public static string GetEnumSelectionString(Type EnumType, string Value, string Default = "", bool IgnoreCase = true)
		{
			string r = null;
			try
			{
				// Default here is a string, so it never passes the type check in GetEnumSelection.
				// A failed parse yields null, Enum.GetName then throws on null, and the catch
				// returns Default. A numeric value with no named member gives null instead.
				r = Enum.GetName(EnumType, GetEnumSelection(EnumType, Value, Default, IgnoreCase));
			}
			catch
			{
				r = Default;
			}

			return r;
		}

		public static XElement CreateXError(string ErrorMessage, string ErrorCode = null)
		{
			// Produces ERROR containing MESSAGE, with a CODE child added only for a non-empty
			// code.
			XElement r = new XElement("ERROR", new XElement("MESSAGE", ErrorMessage));
			if (!ErrorCode.NullOrEmpty()) r.Add(new XElement("CODE", ErrorCode));
			return r;
		}

		/// <summary>
		/// Returns a ShippingService object based on the service code provided.  Automatically translates estes service codes into carrier service codes, if they don't match
		/// </summary>
		public static ShippingService GetShippingService(ShippingServices ServicesInfo, ShippingServiceTranslations Translations, string ServiceCode, XElement XShipment = null)
		{
			// Takes the first "service" translation whose Keys include the code; with no such
			// entry, First throws.
			var Service = Translations["service"].First(X => (X.Keys.Contains(ServiceCode)));

			string sCarrierSvcID = null;
			if (Service.Branches != null)
			{
				foreach (ShippingServiceBranch branch in Service.Branches)
				{
					// Branches are tried in order, and the first one that yields a carrier service
					// id wins.
					sCarrierSvcID = ProcessTranslationBranch(branch, XShipment);
					if (sCarrierSvcID != null) { break; }
				}

			}

			// With no branches, or none passing, the translation's own "service-id" value is used.
			if (sCarrierSvcID == null) sCarrierSvcID = Service.Translations["service-id"];

			// The id is matched against the Key of each entry in ServicesInfo, and the first match
			// supplies the returned ShippingService.
			if (sCarrierSvcID != null) 
				return ServicesInfo.First(X => X.Key == sCarrierSvcID).Value;
			else
				return null;
		}

		/// <summary>
		/// Evaluates one branch as an AND of its criteria, then searches its child branches
		/// depth-first. A failed branch returns null so that the caller moves on to the next
		/// sibling.
		/// </summary>
		internal static string ProcessTranslationBranch(ShippingServiceBranch branch, XElement XShipment)
		{

			string Result = null;
			bool Success = true;

			if (branch.Criteria != null)
			{
				foreach (ShippingServiceBranchCriterion criterion in branch.Criteria)
				{

					bool EvalBoolean = false;
					try
					{
						// The "field" is an XPath relative to XShipment; a field that is absent
						// leaves value null, and the NullReferenceException lands in the catch,
						// failing the criterion.
						var value = XShipment.XPathSelectElement(criterion["compare"]["field"].ToString());
						// Only these numeric comparisons can pass, so any other comparison word,
						// or a field or value that is not a number, leaves EvalBoolean false.
						if (new[] { "LT", "LTE", "GT", "GTE", "<", "<=", ">", ">=" }.Contains(criterion["compare"]["comparison"].ToString()))
						{
							float v;
							if (float.TryParse(value.Value, out v))
							{
								float c;
								if (float.TryParse(criterion["compare"]["value"].ToString(), out c))
								{
									// For field "WEIGHT", comparison "GT" and value "150", a
									// shipment WEIGHT of "200" gives 200 > 150, which is true, so
									// the criterion passes.
									switch (criterion["compare"]["comparison"])
									{
										case "LT":
										case "<":
											EvalBoolean = v < c;
											break;
										case "LTE":
										case "<=":
											EvalBoolean = v <= c;
											break;
										case "GT":
										case ">":
											EvalBoolean = v > c;
											break;
										case "GTE":
										case ">=":
											EvalBoolean = v >= c;
											break;

									}

								}
							}
						}


					}
					catch
					{
						EvalBoolean = false;
					}
					if (!EvalBoolean)
					{
						// One failing criterion stops the loop and marks the whole branch as
						// failed, so its children are never examined.
						Success = false;
						Result = null;
						break;

					}
				}
			}
			// A branch with no criteria counts as passed, so its children, or its own service-id,
			// always apply.
			if (Success && branch.Branches != null)
			{
				foreach (ShippingServiceBranch child in branch.Branches)
				{
					Result = ProcessTranslationBranch(child, XShipment);
					if (Result != null) break;
				}
			}

			// When its criteria passed and no child produced an id, the branch falls back to its own service-id value.
			if (Success && Result == null)
				Result = branch.Values["service-id"];

			// The result is null for a failed branch, otherwise a child's id or the branch's own
			// value.
			return Result;
		}

		/// <summary>
		/// Loads a carrier XML config from a resource stream into the current LGX Config
		/// </summary>
		public static bool LoadXmlResourceStream(ref LgxInterface LGXI, System.IO.Stream ResourceStream, string CarrierID = null)
		{
			try
			{
				// The root name decides the target. PACKAGE_TYPES, CHARGE_TYPES and SERVICES are
				// merged into the matching LgxInterface element, and any other root gets a fresh
				// child of the same name under Config.
				XElement Data = XElement.Load(ResourceStream);

				XElement Target;

				//Special case for packaging
				switch (Data.Name.LocalName)
				{
					case "PACKAGE_TYPES":
						Target = LGXI.Packaging;
						break;

					case "CHARGE_TYPES":
						Target = LGXI.ChargeTypes;
						break;

					case "SERVICES":
						Target = LGXI.Services;
						break;

					default:
						if (CarrierID != null)
						{
							//Setup node for carrier to make cleaner separation between carrier files
							LGXI.Config.Element(CarrierID).Add(new XElement(Data.Name.LocalName));
							// When CarrierID is given, the Config element for that carrier must
							// already exist; otherwise the exception is caught below and false is
							// returned.
							Target = LGXI.Config.Element(CarrierID).Element(Data.Name.LocalName);
						}
						else
						{
							LGXI.Config.Add(new XElement(Data.Name.LocalName));
							Target = LGXI.Config.Element(Data.Name.LocalName);
						}
						break;
				}

				// All children of the loaded root are appended to the chosen target.
				foreach (var d in Data.Elements())
					Target.Add(d);


				return true;
			}
			catch (Exception ex)
			{
				// Failures are logged through LGXI.LOG and reported as false rather than thrown.
				LGXI.LOG.LogError(ex.Message, true);
				return false;
			}
		}

		/// <summary>
		/// Returns the stream of the calling assembly's embedded resource matching the given path, file name and extension.
		/// </summary>
		public static System.IO.Stream GetResourceStream(string Path, string Filename, string Extension)
		{
			// GetCallingAssembly names the assembly of the method that called this one, so the
			// lookup is in the caller's own resources.
			System.Reflection.Assembly CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();
			Console.WriteLine(CallingAssembly.GetName().Name);

			Console.WriteLine("All resources:");
			foreach (var res in CallingAssembly.GetManifestResourceNames()) Console.WriteLine("\t" + res);

			Console.WriteLine("Filtered resources:");

			// The dots are unescaped regex wildcards, and \w*- allows any word prefix ending in a
			// hyphen. Path "Carrier.settings", Filename "services" and Extension "json" match
			// "Carrier.settings.abc-services.json". IsMatch is not anchored, so the pattern can
			// also match inside a longer name.
			string regxPattern = string.Format("{0}.{1}{2}.{3}", Path, @"\w*-", Filename, Extension);
			// First takes the earliest matching name in manifest order.
			var resourceName = CallingAssembly.GetManifestResourceNames().First(R => (Regex.IsMatch(R, regxPattern)));

			if (resourceName != null)
				return CallingAssembly.GetManifestResourceStream(resourceName);
			else
				return null;
		}


		public static CarrierInfo LoadCarrierInfo(System.Reflection.Assembly CarrierAssembly = null, string CarrierClass = null, string CarrierPrefix = null)
		{
			CarrierInfo r = null;
			CarrierSettings settings = null;

			// With no arguments, the lookup uses the caller's assembly and accepts any class
			// segment and any hyphen-ended prefix.
			if (CarrierAssembly == null) CarrierAssembly = System.Reflection.Assembly.GetCallingAssembly();
			if (CarrierClass == null) CarrierClass = @"\w*";
			if (CarrierPrefix == null) CarrierPrefix = @"\w*-";

			string regxPattern = null;
			string resourceName = null;
			string[] names = CarrierAssembly.GetManifestResourceNames();
			Console.WriteLine(string.Join(",", names));

			#region Settings File Processing
			try
			{
				// The four resources load in a fixed order, settings, carrier, services and
				// translations. Each failure is rethrown with the pattern that failed in its
				// message and the cause as the inner exception. By default this one matches names
				// such as "X.settings.abc-settings.json".
				regxPattern = string.Format(@"{0}.settings.{1}settings.json", CarrierClass, CarrierPrefix);
				resourceName = names.First(R => (Regex.IsMatch(R, regxPattern)));

				settings = CarrierSettings.Load(CarrierAssembly.GetManifestResourceStream(resourceName));
			}
			catch (Exception ex) { throw new Exception(string.Format("Unable to load settings [{0}]", regxPattern), ex); }
			#endregion

			#region Carrier Info File Processing
			try
			{
				regxPattern = string.Format(@"{0}.settings.{1}carrier.json", CarrierClass, CarrierPrefix);
				r = CarrierInfo.Load(CarrierAssembly.GetManifestResourceStream(names.First(R => (Regex.IsMatch(R, regxPattern)))));
			}
			catch (Exception ex) { throw new Exception(string.Format("Unable to load carrier info [{0}]", regxPattern), ex); }

			// The carrier file must supply an ID; an empty one aborts the load before services and
			// translations are read.
			if (string.IsNullOrEmpty(r.ID)) throw new Exception("Carrier info details invalid, missing carrier ID");

			// Settings can only be attached here, after CarrierInfo.Load has created the object.
			r.Settings = settings;

			#endregion

			#region Carrier Services File Processing
			try
			{
				regxPattern = string.Format(@"{0}.settings.{1}services.json", CarrierClass, CarrierPrefix);
				resourceName = names.First(R => (Regex.IsMatch(R, regxPattern)));

				r.Services = ShippingServices.Load(CarrierAssembly.GetManifestResourceStream(resourceName));
			}
			catch (Exception ex) { throw new Exception(string.Format("Unable to load services [{0}]", regxPattern), ex); }
			#endregion

			#region Carrier Translations File Processing
			try
			{
				regxPattern = string.Format(@"{0}.settings.{1}translations.json", CarrierClass, CarrierPrefix);
				resourceName = names.First(R => (Regex.IsMatch(R, regxPattern)));

				r.Translations = ShippingServiceTranslations.Load(CarrierAssembly.GetManifestResourceStream(resourceName));
			}
			catch (Exception ex) { throw new Exception(string.Format("Unable to load translations [{0}]", regxPattern), ex); }
			#endregion
			return r;
		}


		
		public static void LabelMod(ref XElement XShipment, XElement XShipRequest)
		{


			// The leading // finds the first LABELMODS anywhere in the request; with none, labels
			// are left unchanged.
			XElement XMods = XShipRequest.XPathSelectElement("//PRINT_OPTIONS/LABELMODS");

			if (XMods == null) return;

			foreach(var pkg in XShipment.Descendants("PACKAGE"))
			{
				foreach (var label in pkg.Elements("LABEL"))
				{
					string imagetype = label.GetElementValueOrDefault("IMAGETYPE", null);
					// Only PDF labels are changed, and only when the LABELMODS type attribute
					// names the same image type, ignoring case.
					if (imagetype.Equals("PDF", StringComparison.OrdinalIgnoreCase) && XMods.Attribute("type").Value.Equals(imagetype, StringComparison.OrdinalIgnoreCase))
					{
						
						PdfSharp.Pdf.PdfDocument dLabel;
						using (System.IO.MemoryStream sLabel = new System.IO.MemoryStream())
						{
							byte[] bytes = Base64.Decode(label.GetElementValueOrDefault("DATA", null));
							sLabel.Write(bytes, 0, bytes.Length);
							// The decoded DATA bytes are opened as a PDF document so that each
							// page can be drawn on.
							dLabel = PdfSharp.Pdf.IO.PdfReader.Open(sLabel);
						}

						foreach (var page in dLabel.Pages)
						{

							// Each page gets its own XGraphics, and every modification element in
							// ELEMENTS is applied to every page.
							var gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page);

							foreach (var element in XMods.Element("ELEMENTS").Elements())
							{
								Console.WriteLine(element.ToString());

								double? x = null;


								double? y = null;

								try
								{
									if(element.Element("XY") != null)
									{
										// XY is read as "x,y" in inches, for example "1.5,2" gives
										// x 1.5 and y 2; separate X and Y elements fill in
										// whatever XY did not supply.
										y = double.Parse(element.Element("XY").Value.Split(',')[1]);
										x = double.Parse(element.Element("XY").Value.Split(',')[0]);
									}
								}
								catch { }

								try { if (!x.HasValue) x = double.Parse(element.TryGetElementValue("X", null)); }
								catch { }

								try { if (!y.HasValue) y = double.Parse(element.TryGetElementValue("Y", null)); }
								catch { }


								// An element with either coordinate missing or unparsable is
								// skipped.
								if (x.HasValue && y.HasValue)
								{

									if (element.Name.LocalName.ToLower() == "rectangle")
									{
										double? Rwidth = null;
										double? Rheight = null;

										

										try
										{
											if (element.Element("SIZE") != null)
											{
												// SIZE is "widthXheight" in inches, with the X in
												// either case, for example "2x0.5".
												Rheight = double.Parse(element.Element("SIZE").Value.ToUpper().Split('X')[1]);
												Rwidth = double.Parse(element.Element("SIZE").Value.ToUpper().Split('X')[0]);
											}
										}
										catch { }
										// Both sizes must be positive, and a null size compares
										// false. The rectangle is filled white at the given point,
										// blanking that part of the label.
										if (Rwidth > 0 && Rheight > 0)
											gfx.DrawRectangle(PdfSharp.Drawing.XBrushes.White, new PdfSharp.Drawing.XRect(PdfSharp.Drawing.XUnit.FromInch(x.Value), PdfSharp.Drawing.XUnit.FromInch(y.Value), PdfSharp.Drawing.XUnit.FromInch(Rwidth.Value), PdfSharp.Drawing.XUnit.FromInch(Rheight.Value)));
									}
									else if (element.Name.LocalName.ToLower() == "string")
									{
										string text = element.TryGetElementValue("TEXT", null);
										if (string.IsNullOrEmpty(text)) continue;

										Template template = new Template();
										// The TEXT is processed as a template against the ship
										// request before it is drawn.
										text = template.Process(text, XShipRequest);

										int fsize = 12;
										// The font size falls back to 12 points when FONT-SIZE is
										// absent.
										int.TryParse(element.TryGetElementValue("FONT-SIZE", "12"),out fsize);

										PdfSharp.Drawing.XFontStyleEx fstyle = 0;
										// FONT-STYLE is parsed ignoring case into XFontStyleEx;
										// otherwise the zero value is kept.
										if (element.Element("FONT-STYLE") != null) Enum.TryParse(element.Element("FONT-STYLE").Value, true, out fstyle );

										PdfSharp.Drawing.XFont font = new PdfSharp.Drawing.XFont(element.TryGetElementValue("FONT-NAME", "Arial"), fsize, fstyle);

										PdfSharp.Drawing.XStringFormat Format = PdfSharp.Drawing.XStringFormats.BaseLineLeft;

										try
										{
											// ALIGNMENT names one of the XStringFormats, such as Center.
											// Any failure keeps the baseline-left default.
											if (element.Element("ALIGNMENT") != null) Format = (PdfSharp.Drawing.XStringFormat)typeof(PdfSharp.Drawing.XStringFormats).GetProperty(element.Element("ALIGNMENT").Value).GetValue(null);
										}
										catch { }

										// Text is drawn in black at the inch position converted to
										// points, using the chosen string format.
										gfx.DrawString(text, font, PdfSharp.Drawing.XBrushes.Black, PdfSharp.Drawing.XUnit.FromInch(x.Value), PdfSharp.Drawing.XUnit.FromInch(y.Value), Format);

									}
								}
							}

							if(XMods.Element("RESIZE") != null)
							{
								XElement XResize = XMods.Element("RESIZE");

								// The current page size in inches is the default, so a dimension
								// that cannot be parsed keeps the page's own value.
								double rWidth = page.Width.Inch;
								double rHeight = page.Height.Inch;

								try
								{
									// SIZE is "widthXheight", as in "4x6"; when it is absent or
									// malformed, separate WIDTH and HEIGHT elements are tried
									// instead.
									rHeight = double.Parse( XResize.Element("SIZE").Value.ToUpper().Split('X')[1]);
									rWidth = double.Parse(XResize.Element("SIZE").Value.ToUpper().Split('X')[0]);
								}
								catch
								{
									try { double.TryParse(XResize.TryGetElementValue("WIDTH", rWidth.ToString()), out rWidth); }
									catch { }
									try { double.TryParse(XResize.TryGetElementValue("HEIGHT", rHeight.ToString()), out rHeight); }
									catch { }
								}

								if(rWidth > 0 && rHeight > 0)
								{
                                    // Inches become points at 72 per inch, so "4x6" gives 288 by
                                    // 432.
                                    rWidth = PdfSharp.Drawing.XUnit.FromInch(rWidth);
                                    rHeight = PdfSharp.Drawing.XUnit.FromInch(rHeight);

                                    // The new MediaBox starts at the page size minus the new size.
                                    // In PDF space, where y grows upward, this keeps the top-right
                                    // area. A 612 by 792 page resized to 288 by 432 gets a box
                                    // from (324, 360).
                                    if (rWidth != page.Width || rHeight != page.Height)
										page.MediaBox = new PdfSharp.Pdf.PdfRectangle(new PdfSharp.Drawing.XPoint(page.Width - rWidth, page.Height - rHeight), new PdfSharp.Drawing.XSize(rWidth, rHeight));
								}

							}

							Console.WriteLine("{0}x{1}", page.Width, page.Height );
						}

						// The changed document is saved and re-encoded into DATA, replacing the
						// original label bytes.
						using (System.IO.MemoryStream newLabel = new System.IO.MemoryStream())
						{
							dLabel.Save(newLabel);
							label.Element("DATA").Value = Base64.Encode(newLabel.ToArray());

						}

					}


				}
			}
		}

		#region Child Classes



		public partial class Settings : IDictionary<string, SettingsSet>
		{

			/// <summary>
			/// Backing store for the IDictionary members, keyed with the
			/// TalvaTo.Misc.CaseInsensitive2 comparer.
			/// </summary>
			private Dictionary<string, SettingsSet> _SettingsSet;

			public Settings()
			{
				this._SettingsSet = new Dictionary<string, SettingsSet>(TalvaTo.Misc.CaseInsensitive2);
			}

			#region IDictionary implementation
			/// <summary>
			/// Reading a key that is absent throws KeyNotFoundException, so callers such as
			/// GetSetting check ContainsKey first.
			/// </summary>
			public SettingsSet this[string key] { get => ((IDictionary<string, SettingsSet>)_SettingsSet)[key]; set => ((IDictionary<string, SettingsSet>)_SettingsSet)[key] = value; }

			public ICollection<string> Keys => ((IDictionary<string, SettingsSet>)_SettingsSet).Keys;

			public ICollection<SettingsSet> Values => ((IDictionary<string, SettingsSet>)_SettingsSet).Values;

			public int Count => ((ICollection<KeyValuePair<string, SettingsSet>>)_SettingsSet).Count;

			public bool IsReadOnly => ((ICollection<KeyValuePair<string, SettingsSet>>)_SettingsSet).IsReadOnly;

			public void Add(string key, SettingsSet value)
			{
				((IDictionary<string, SettingsSet>)_SettingsSet).Add(key, value);
			}

			public void Add(KeyValuePair<string, SettingsSet> item)
			{
				((ICollection<KeyValuePair<string, SettingsSet>>)_SettingsSet).Add(item);
			}

			public void Clear()
			{
				((ICollection<KeyValuePair<string, SettingsSet>>)_SettingsSet).Clear();
			}
			#endregion

		}

		/// <summary>
		/// An extension of the common LGX Settings class used in conjunction with JSON based config files to access setting values
		/// from the proper configuration.
		/// This is dependendent on having a settings set of 'default' which stores the major parts of settings required to communicate
		/// with the carrier API.
		/// </summary>
		public class CarrierSettings : LgxCommon.Settings
		{
			public static CarrierSettings Parse(string Data)
			{
				// Each top-level JSON property becomes a settings set keyed by its name, for
				// example "default" or an environment name.
				return JsonConvert.DeserializeObject<CarrierSettings>(Data);
			}

			public static CarrierSettings Load(string File)
			{
				string DATA = System.IO.File.ReadAllText(File);
				return Parse(DATA);
			}

			public static CarrierSettings Load(System.IO.Stream Stream)
			{
				// Disposing the StreamReader also closes the resource stream passed in.
				using (System.IO.StreamReader sr = new System.IO.StreamReader(Stream))
				{
					return Parse(sr.ReadToEnd());
				}
			}

			public string BaseURI(LgxCommon.ShipTransactionInfo TI)
			{
				// Reads "uri-host" from the set named after the environment, falling back to the
				// "default" set.
				return GetSetting("uri-host", TI.ServerEnvironment);
			}

			public string BaseURI(LgxCommon.ServerEnvironment Environment)
			{
				return GetSetting("uri-host", Environment);
			}


			/// <summary>
			/// The server of each environment: its uri-host, and every setting of the "default" set
			/// overlaid with the environment's own set.
			/// </summary>
			[JsonIgnore]
			public Dictionary<ServerEnvironment, ApiConfig.ServerInfo> Servers
			{
				get
				{
					// Builds an entry for every ServerEnvironment value. Each entry starts from
					// the "default" set and lets the environment's own set override matching keys.
					// Values are turned into strings, and null stays null.
					var servers = new Dictionary<ServerEnvironment, ApiConfig.ServerInfo>();
					foreach (ServerEnvironment environment in Enum.GetValues(typeof(ServerEnvironment)))
					{
						var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						foreach (string set in new[] { "default", environment.ToString() })
							if (ContainsKey(set)) foreach (var setting in this[set]) settings[setting.Key] = setting.Value?.ToString();
						servers[environment] = new ApiConfig.ServerInfo { uri = BaseURI(environment), settings = settings };
					}
					return servers;
				}
			}

			/// <summary>
			/// The named lists of the "lists" set (JSON arrays of codes, such as "us-territory"), each
			/// as a string array.
			/// </summary>
			[JsonIgnore]
			public Dictionary<string, string[]> Lists
			{
				get
				{
					var lists = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
					// A list that GetList cannot produce becomes an empty array rather than null.
					if (ContainsKey("lists")) foreach (var list in this["lists"]) lists[list.Key] = this["lists"].GetList(list.Key)?.ToArray() ?? new string[0];
					return lists;
				}
			}

			public string GetSetting(string Setting, LgxCommon.ServerEnvironment ServerEnvironment, string Default = null)
			{
				return GetSetting(Setting, ServerEnvironment.ToString(), Default);
			}

			public string GetSetting(string Setting, string SettingsSet = null, string Default = null)
			{
				// The lookup order is the named set, then the "default" set, then Default. A
				// setting missing from the environment's set is taken from "default" when present
				// there.
				if ((SettingsSet != null) && ContainsKey(SettingsSet) && (this[SettingsSet].ContainsKey(Setting)))
					return this[SettingsSet][Setting].ToString();
				else if (ContainsKey("default") && (this["default"].ContainsKey(Setting)))
					return this["default"][Setting].ToString();
				else
					return Default;
			}
		}
		#endregion
	}
}
