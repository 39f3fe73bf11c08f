using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Security.Cryptography.X509Certificates;

namespace TalvaTo
{
	public class SOAP
	{
		/// <summary>
		/// These keys are the only prefixes CreateXAttribute accepts.
		/// </summary>
		public static Dictionary<string, XNamespace> NS = new Dictionary<string, XNamespace> { { "soap", "http://schemas.xmlsoap.org/soap/envelope/" }, { "xsi", "http://www.w3.org/2001/XMLSchema-instance" }, { "xsd", "http://www.w3.org/2001/XMLSchema" } };
		/// <summary>Creates a SOAP XML Envelope for processing SOAP requests</summary>
		/// <param name="SoapBodyContent">The content of the SOAP Body of the request.</param>
		public static XDocument CreateEnvelope(XElement SoapBodyContent, XElement SoapHeaderContent = null)
		{
			XDocument XDocEnvelope;
			XElement XESoapHeader = new XElement(NS["soap"] + "Header");
			if (SoapHeaderContent != null){ try { XESoapHeader.Add(SoapHeaderContent); } catch (Exception Except) { } }
			XElement XESoapBody = new XElement(NS["soap"] + "Body");
			if (SoapBodyContent != null){ try { XESoapBody.Add(SoapBodyContent); } catch (Exception Except) { } }
			XDocEnvelope = new XDocument(new XElement(NS["soap"] + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", NS["soap"]), XESoapHeader, XESoapBody));
			return XDocEnvelope;

		}//end CreateEnvelope()

		/// <summary>
		/// Returns the first child of Fault/detail when present, otherwise the first child of Body.
		/// detail is matched without a namespace. If Body has no child element, the second lookup
		/// throws.
		/// </summary>
		public static XElement ExtractBody(XDocument SoapEnvelope)
		{
			XElement XEBody;
			try
			{
				XEBody = SoapEnvelope.Element(NS["soap"] + "Envelope").Element(NS["soap"] + "Body").Element(NS["soap"] + "Fault").Element("detail").Elements().First();
			}
			catch
			{
				XEBody = SoapEnvelope.Element(NS["soap"] + "Envelope").Element(NS["soap"] + "Body").Elements().First();
			}//end if from a soap fault or not
			return XEBody;
		}//end ExtractBody(XDocument SoapEnvelope)

		/// <summary>
		/// An unknown prefix or a null Value returns null instead of throwing.
		/// </summary>
		public static XAttribute CreateXAttribute(string NamespacePrefix, string AttributeName, string Value)
		{
			try
			{
				XAttribute XAttribVal = new XAttribute(NS[NamespacePrefix] + AttributeName, Value);
				return XAttribVal;
			}//end try to retrieve soap envelope namespace
			catch { return null; }
		}//end CreateXAttribute(string AttributeName, string Value)

	}//end class SOAP wrappers
}//end namespace SoapWrappers
