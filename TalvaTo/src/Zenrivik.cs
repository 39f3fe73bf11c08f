using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;

namespace TalvaTo
{
	public static class Zenrivik
	{
		/// <summary>
		/// Builds &lt;SHIPPERS&gt; with a SHARED element and one SHIPPER element per
		/// "Shipper:&lt;id&gt;" section. Section names match case-insensitively, and a bare
		/// "Shipper:" is skipped. A missing file gives an empty root. [Shipper:12] with acct=5
		/// becomes
		/// &lt;SHIPPER&gt;&lt;ID&gt;12&lt;/ID&gt;&lt;ACCT&gt;5&lt;/ACCT&gt;&lt;/SHIPPER&gt;.
		/// </summary>
		public static XDocument LoadShippers(string IniFile)
		{
			XDocument XDocShippers = new XDocument();
			XDocShippers.Add(new XElement("SHIPPERS"));
			if (File.Exists(IniFile))
			{
				foreach (string SectionName in Ini.GetSections(IniFile))
				{
					if (SectionName.ToUpper().Equals("SHARED") || (SectionName.ToUpper().StartsWith("SHIPPER:") && SectionName.Length > 8))
					{
						XElement XEle;
						if (SectionName.ToUpper().Equals("SHARED")) XEle = new XElement("SHARED");
						else
						{
							XEle = new XElement("SHIPPER");
							// The ID keeps its original case, and lookups compare it exactly.
							XEle.Add(new XElement("ID", SectionName.Substring(8)));
						}//end if shared, else not shared
						string[] sKeys = Ini.GetKeys(IniFile, SectionName);
						foreach (string Key in sKeys)
							if (Key.Length > 0)
							{
								string sValue = Ini.Read(IniFile, SectionName, Key, "");
								// Keys become upper-case element names, so a key that is not a
								// valid XML name throws.
								XEle.Add(new XElement(Key.ToUpper(), sValue));
							}//end for each key
						XDocShippers.Root.Add(XEle);
					}//end if section 
				}//end for each section
			}//end if ini file exists
			return XDocShippers;
		}//end LoadShippers()

		/// <summary>
		/// A shipper-specific value wins, then SHARED, then sDefault. sKey must be upper case to
		/// match. An sShipper containing an apostrophe breaks the XPath, which reads as not found.
		/// </summary>
		public static string GetShipperSetting(XElement XEShippers, string sShipper, string sKey, string sDefault = "")
		{
			string sReturn = "";
			sReturn = XElemRead(XEShippers, "//SHIPPER[ID='" + sShipper + "']/" + sKey, null);
			if (sReturn == null)
				sReturn = XElemRead(XEShippers, "//SHARED/" + sKey, sDefault);
			return sReturn;
		}//end GetShipperSetting(XElement XEShipper, string sKey, string Default = "")

		/// <summary>
		/// Any failure, including no match, returns sDefault.
		/// </summary>
		private static string XElemRead(XElement XElem, string sXPath, string sDefault = "")
		{
			string sReturn = "";
			try
			{
				sReturn = XElem.XPathSelectElement(sXPath).Value;
			}
			catch
			{
				sReturn = sDefault;
			}
			return sReturn;
		}//end XElemRead(XElement XElem, string sXPath, string Default="")

		public static XElement GetService(string ServiceID)
		{
			Debug.LogWrite("GetService('" + ServiceID + "')", true);
			XElement XE = new XElement("SERVICE");
			string Carrier = "";
			string CarrierIdentifier = "";
			// "CS.U01" gives TYPE CS and ID U01. Three parts give TYPE PS with the whole string as
			// ID, which is how dotted prefixes such as "ELS.USPS" are reached. Any other count
			// adds no TYPE, and the switch then throws NullReferenceException.
			string[] BREAK_OUT_VALUES = ServiceID.Split('.');
			if (BREAK_OUT_VALUES.Length == 2) { XE.Add(new XElement("TYPE", BREAK_OUT_VALUES[0])); ServiceID = BREAK_OUT_VALUES[1]; }
			else if (BREAK_OUT_VALUES.Length == 3) { XE.Add(new XElement("TYPE", "PS")); }
			XE.Add(new XElement("ID", ServiceID));
			Debug.LogWrite(XE.ToString(), true);
			// An unmatched type or prefix adds no CARRIER or CARRIER_ID element.
			switch (XE.Element("TYPE").Value)
			{
				case ("CS"):
					if (ServiceID.StartsWith("U") || ServiceID.StartsWith("XU") || ServiceID.StartsWith("ZU")){ XE.Add(new XElement("CARRIER", "UPS"), new XElement("CARRIER_ID", "UPS"));}
					else if (ServiceID.StartsWith("F") || ServiceID.StartsWith("XF") || ServiceID.StartsWith("ZF")){ XE.Add(new XElement("CARRIER", "FEDEX"), new XElement("CARRIER_ID", "FDX"));}
					else if (ServiceID.StartsWith("P") || ServiceID.StartsWith("XE") || ServiceID.StartsWith("ZE")) { XE.Add(new XElement("CARRIER", "USPS"), new XElement("CARRIER_ID", "USP"));}
					else if (ServiceID.StartsWith("XP") || ServiceID.StartsWith("ZP")) { XE.Add(new XElement("CARRIER", "PUROLATOR"), new XElement("CARRIER_ID", "PUR"));}
					break;
				case ("PS"):
					if (ServiceID.StartsWith("BWTI_UPS"))
						XE.Add(new XElement("CARRIER", "UPS"), new XElement("CARRIER_ID", "UPS"));
					else if (ServiceID.StartsWith("BWTI_FXRS"))
						XE.Add(new XElement("CARRIER", "FEDEX"), new XElement("CARRIER_ID", "FDX"));
					else if (ServiceID.StartsWith("BWTI_USPS") || ServiceID.StartsWith("ELS.USPS"))
						XE.Add(new XElement("CARRIER", "USPS"), new XElement("CARRIER_ID", "USP"));
					else if (ServiceID.StartsWith("PS_ALF.PUROCA"))
						XE.Add(new XElement("CARRIER", "PUROLATOR"), new XElement("CARRIER_ID", "PUR"));
					break;
			}//end switch
			Debug.LogWrite(XE.ToString(), true);
			return XE;
		}//end GetServices(string ServiceID)

		/// <summary>Reads a value from a dictionary containing configuration values</summary>
		/// <param name="Config">The Dictionary to read from</param>
		/// <param name="Key">The Key to read</param>
		/// <param name="Default">The default value to use if the key is not found in the dictionary (or dictionary is empty)</param>
		public static string Read(this Dictionary<string, string> Config, string Key, string Default = "")
		{
			// A missing key, null key or null dictionary all return Default.
			string Return;
			try { Return = Config[Key]; }
			catch { Return = Default; }
			return Return;
		}//end Read(this Dictionary<string, string> Config, string Key, string Default = "")
	}
}
