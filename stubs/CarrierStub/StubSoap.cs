// Stand-in helpers for the SOAP 1.1 carrier APIs: reading the call out of the envelope and
// answering with an envelope or a fault.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace CarrierStub
{
    public static class StubSoap
    {
        public static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>The first element of the request's soap:Body (the operation called).</summary>
        public static XElement Body(StubRequest Request) =>
            XDocument.Parse(Request.Body).Root.Element(Env + "Body").Elements().First();

        /// <summary>The soap:Header element with this local name, else null.</summary>
        public static XElement Header(StubRequest Request, string LocalName) =>
            XDocument.Parse(Request.Body).Root.Element(Env + "Header")?.Elements().FirstOrDefault(X => X.Name.LocalName == LocalName);

        /// <summary>The child element with this local name, whatever its namespace, else null.</summary>
        public static XElement Child(XElement Parent, string Name) => Parent?.Elements().FirstOrDefault(X => X.Name.LocalName == Name);

        public static string Value(XElement Parent, string Name, string Default = "") => Child(Parent, Name)?.Value ?? Default;

        public static decimal Number(XElement Parent, string Name) =>
            decimal.TryParse(Value(Parent, Name), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : 0m;

        /// <summary>An amount as the carriers' XML gives it: two decimals.</summary>
        public static string Money(decimal Amount) => Amount.ToString("0.00", CultureInfo.InvariantCulture);

        public static StubResponse Envelope(XElement Content, int Status = 200) =>
            new StubResponse
            {
                Status = Status,
                ContentType = "text/xml; charset=utf-8",
                Body = Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "utf-8", null),
                    new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Env), new XElement(Env + "Body", Content))).ToString())
            };

        public static StubResponse Fault(string Code, string Message) =>
            Envelope(new XElement(Env + "Fault", new XElement("faultcode", "soap:" + Code), new XElement("faultstring", Message)), 500);
    }
}
