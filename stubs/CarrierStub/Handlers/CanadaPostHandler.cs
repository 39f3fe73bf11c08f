// Stand-in for Canada Post's SOAP web services (rating, shipment, manifest and artifact) with a
// WS-Security UsernameToken. Rates come from a small tariff over the parcel's billed weight, the
// service, the options asked for and the destination's taxes; shipments get new ids, tracking
// pins and a label artifact made from the request; void removes an untransmitted shipment it
// issued; transmit makes a manifest of the groups' shipments, whose document is an artifact too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using static CarrierStub.StubSoap;

namespace CarrierStub
{
    public class CanadaPostHandler : CarrierHandler
    {
        public override string Prefix => "/canpost/";

        public static readonly XNamespace Rating = "http://www.canadapost.ca/ws/soap/ship/rate/v4";
        public static readonly XNamespace Shipment = "http://www.canadapost.ca/ws/soap/shipment/v8";
        public static readonly XNamespace Manifest = "http://www.canadapost.ca/ws/soap/manifest/v8";
        public static readonly XNamespace Artifact = "http://www.canadapost.ca/ws/soap/artifact";
        private static readonly XNamespace Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        /// <summary>Service code, name, charge per parcel, charge per billed kg and days in transit.</summary>
        private static readonly Dictionary<string, (string Name, decimal Parcel, decimal PerKg, int Days)> Services = new Dictionary<string, (string, decimal, decimal, int)>
        {
            { "DOM.RP", ("Regular Parcel", 10.25m, 1.10m, 6) },
            { "DOM.EP", ("Expedited Parcel", 11.40m, 1.25m, 3) },
            { "DOM.XP", ("Xpresspost", 15.80m, 1.65m, 2) },
            { "DOM.PC", ("Priority", 24.60m, 2.10m, 1) },
            { "USA.EP", ("Expedited Parcel USA", 18.90m, 3.20m, 6) },
            { "USA.XP", ("Xpresspost USA", 27.50m, 4.10m, 3) },
            { "INT.XP", ("Xpresspost International", 42.00m, 8.75m, 5) },
            { "INT.IP.AIR", ("International Parcel Air", 32.50m, 7.40m, 8) },
        };
        /// <summary>
        /// These charges are fixed constants here, while Canada Post's fuel surcharge rate changes
        /// from period to period.
        /// </summary>
        public const decimal FuelRate = 0.185m, AutomationDiscount = 0.03m, SignatureFee = 3.00m, CoveragePer100 = 2.25m;

        private class Issued { public string MailedBy, Group, Pin, Service, Company, City, Postal, Artifact; public DateTime Date; public decimal Weight; public bool Transmitted; }
        private class Manifested { public string MailedBy, PoNumber, Artifact; public DateTime Date; }
        /// <summary>
        /// Shipments, manifests and artifacts exist only in these dictionaries of one handler
        /// instance. They are gone once the handler is recreated, unlike Canada Post, which keeps
        /// them on its servers. Every operation reads and writes them under the lock on shipments
        /// taken in Handle.
        /// </summary>
        private readonly Dictionary<string, Issued> shipments = new Dictionary<string, Issued>();
        private readonly Dictionary<string, Manifested> manifests = new Dictionary<string, Manifested>();
        private readonly Dictionary<string, (string Mime, string Image)> artifacts = new Dictionary<string, (string, string)>();
        private long issued;

        public override StubResponse Handle(StubRequest Request)
        {
            XElement call;
            try { call = StubSoap.Body(Request); }
            catch { return StubSoap.Fault("Client", "The request is not a SOAP 1.1 envelope."); }
            XElement token = StubSoap.Header(Request, "Security")?.Element(Wsse + "UsernameToken");
            string credentials = token != null ? $"{(string)token.Element(Wsse + "Username")}:{(string)token.Element(Wsse + "Password")}" : Request.BasicCredentials;
            if (!Accepted.Contains(credentials ?? ""))
                return StubSoap.Fault("Client", "AAA Authentication Failure");
            lock (shipments)
            {
                switch (call.Name.LocalName)
                {
                    case "get-rates-request": return GetRates(call);
                    case "create-shipment-request": return CreateShipment(call);
                    case "void-shipment-request": return VoidShipment(call);
                    case "transmit-shipments-request": return TransmitShipments(call);
                    case "get-manifests-request": return GetManifests(call);
                    case "get-manifest-artifact-id-request": return GetManifestArtifactId(call);
                    case "get-artifact-request": return GetArtifact(call);
                    default: return StubSoap.Fault("Client", $"Unknown operation {call.Name.LocalName} at {Request.Path}");
                }
            }
        }

        private static string Value(XElement Parent, string Path)
        {
            XElement e = Parent;
            foreach (string name in Path.Split('/')) e = e?.Elements().FirstOrDefault(X => X.Name.LocalName == name);
            return e?.Value;
        }

        private static decimal Number(XElement Parent, string Path) =>
            decimal.TryParse(Value(Parent, Path), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : 0m;

        private static StubResponse Answer(XNamespace Ns, string Name, params object[] Content) =>
            StubSoap.Envelope(new XElement(Ns + Name, Content));

        private static StubResponse Messages(XNamespace Ns, string Name, string Code, string Description) =>
            Answer(Ns, Name, new XElement(Ns + "messages", new XElement(Ns + "message", new XElement(Ns + "code", Code), new XElement(Ns + "description", Description))));

        /// <summary>The service codes that go to a destination country: DOM to Canada, USA to the US, INT elsewhere.</summary>
        private static string Family(string Country) => Country == "CA" ? "DOM." : Country == "US" ? "USA." : "INT.";

        /// <summary>GST, PST and HST percentages of a Canadian postal code's province; none outside Canada.</summary>
        private static (decimal Gst, decimal Pst, decimal Hst) TaxRates(string Country, string Postal)
        {
            if (Country != "CA") return (0m, 0m, 0m);
            char province = char.ToUpperInvariant((Postal ?? " ").FirstOrDefault());
            if ("ABCE".IndexOf(province) >= 0) return (0m, 0m, 15m);
            if ("KLMNP".IndexOf(province) >= 0) return (0m, 0m, 13m);
            return (5m, 0m, 0m);
        }

        /// <summary>The price details of one service for a parcel, its options and its destination.</summary>
        private static XElement PriceDetails(XNamespace Ns, string Code, decimal Weight, decimal Length, decimal Width, decimal Height,
            IEnumerable<XElement> Options, bool Contract, string Origin, string Country, string Postal)
        {
            decimal billed = Math.Max(Weight, Length * Width * Height / 6000m);
            decimal zone = Country == "CA" && char.ToUpperInvariant((Origin ?? " ")[0]) != char.ToUpperInvariant((Postal ?? " ")[0]) ? 1.25m : 1m;
            // The base comes from this stub's own two-part tariff, not Canada Post's rates. It is
            // a per-parcel charge plus a charge per billed kg, times 1.25 when the Canadian origin
            // and destination postal codes begin with different letters. For example, DOM.EP at 2
            // kg with the 1.25 factor gives (11.40 + 1.25 × 2) × 1.25 = 17.375, which rounds to
            // 17.38.
            decimal @base = Math.Round((Services[Code].Parcel + Services[Code].PerKg * billed) * zone, 2);
            var options = new List<(string Code, decimal Price)>();
            foreach (XElement option in Options)
            {
                string code = Value(option, "option-code");
                if (code == "SO") options.Add((code, SignatureFee));
                else if (code == "COV") options.Add((code, Math.Ceiling(Number(option, "option-amount") / 100m) * CoveragePer100));
            }
            var adjustments = new List<(string Code, decimal Cost)> { ("FUELSC", Math.Round(@base * FuelRate, 2)) };
            if (Contract) adjustments.Add(("AUTDISC", -Math.Round(@base * AutomationDiscount, 2)));
            decimal net = @base + options.Sum(O => O.Price) + adjustments.Sum(A => A.Cost);
            var rates = TaxRates(Country, Postal);
            decimal gst = Math.Round(net * rates.Gst / 100m, 2), pst = Math.Round(net * rates.Pst / 100m, 2), hst = Math.Round(net * rates.Hst / 100m, 2);
            return new XElement(Ns + "price-details",
                new XElement(Ns + "base", Money(@base)),
                new XElement(Ns + "taxes",
                    new XElement(Ns + "gst", new XAttribute("percent", rates.Gst), Money(gst)),
                    new XElement(Ns + "pst", new XAttribute("percent", rates.Pst), Money(pst)),
                    new XElement(Ns + "hst", new XAttribute("percent", rates.Hst), Money(hst))),
                new XElement(Ns + "due", Money(net + gst + pst + hst)),
                new XElement(Ns + "options", options.Select(O => new XElement(Ns + "option", new XElement(Ns + "option-code", O.Code), new XElement(Ns + "option-price", Money(O.Price))))),
                new XElement(Ns + "adjustments", adjustments.Select(A => new XElement(Ns + "adjustment", new XElement(Ns + "adjustment-code", A.Code), new XElement(Ns + "adjustment-cost", Money(A.Cost))))));
        }

        private StubResponse GetRates(XElement Call)
        {
            XElement scenario = Call.Element(Rating + "mailing-scenario");
            if (string.IsNullOrEmpty(Value(scenario, "customer-number")))
                return Messages(Rating, "get-rates-response", "9101", "The customer number is required.");
            decimal weight = Number(scenario, "parcel-characteristics/weight");
            if (weight <= 0m)
                return Messages(Rating, "get-rates-response", "9102", "The parcel weight must be greater than 0.");
            XElement destination = scenario.Element(Rating + "destination")?.Elements().FirstOrDefault();
            string country = destination?.Name.LocalName == "domestic" ? "CA" : destination?.Name.LocalName == "united-states" ? "US" : Value(destination, "country-code") ?? "";
            string postal = Value(destination, "postal-code") ?? Value(destination, "zip-code");
            var codes = scenario.Element(Rating + "services")?.Elements(Rating + "service-code").Select(X => X.Value).ToList() ?? new List<string>();
            if (codes.Count == 0) codes = Services.Keys.Where(K => K.StartsWith(Family(country))).ToList();
            string unavailable = codes.FirstOrDefault(C => !Services.ContainsKey(C) || !C.StartsWith(Family(country)));
            if (unavailable != null)
                return Messages(Rating, "get-rates-response", "9110", $"The service {unavailable} is not available to {country}.");
            var options = scenario.Element(Rating + "options")?.Elements(Rating + "option").ToList() ?? new List<XElement>();
            bool contract = !string.IsNullOrEmpty(Value(scenario, "contract-id"));
            return Answer(Rating, "get-rates-response", new XElement(Rating + "price-quotes", codes.Select(code => new XElement(Rating + "price-quote",
                new XElement(Rating + "service-code", code),
                new XElement(Rating + "service-name", Services[code].Name),
                PriceDetails(Rating, code, weight, Number(scenario, "parcel-characteristics/dimensions/length"), Number(scenario, "parcel-characteristics/dimensions/width"),
                    Number(scenario, "parcel-characteristics/dimensions/height"), options, contract, Value(scenario, "origin-postal-code"), country, postal),
                new XElement(Rating + "service-standard", new XElement(Rating + "expected-transit-time", Services[code].Days))))));
        }

        private StubResponse CreateShipment(XElement Call)
        {
            const string name = "create-shipment-response";
            string mailedBy = Value(Call, "mailed-by");
            XElement shipment = Call.Element(Shipment + "shipment");
            XElement spec = shipment?.Element(Shipment + "delivery-spec");
            string code = Value(spec, "service-code");
            string country = Value(spec, "destination/address-details/country-code");
            string problem = string.IsNullOrEmpty(mailedBy) ? "The mailed-by customer number is required."
                : !Services.ContainsKey(code ?? "") ? $"The service code '{code}' is not valid."
                : !code.StartsWith(Family(country)) ? $"The service {code} is not available to {country}."
                : string.IsNullOrEmpty(Value(spec, "sender/address-details/postal-zip-code")) ? "The sender postal code is required."
                : string.IsNullOrEmpty(Value(spec, "destination/address-details/postal-zip-code")) ? "The destination postal code is required."
                : Number(spec, "parcel-characteristics/weight") <= 0m ? "The parcel weight must be greater than 0."
                : null;
            if (problem != null) return Messages(Shipment, name, "8500", problem);

            long n = ++issued;
            // Ids, pins and artifact ids are fixed bases plus the counter issued, which
            // TransmitShipments also advances. Shipment and manifest artifact ids therefore never
            // collide within one handler. Unlike the real service, the values repeat once a new
            // handler starts counting from zero again.
            string id = (340531309186000000L + n).ToString(), pin = (7023210039414000L + n).ToString(), artifact = (10000000L + n).ToString();
            DateTime.TryParse(Value(shipment, "expected-mailing-date"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date);
            var record = new Issued
            {
                MailedBy = mailedBy, Group = Value(shipment, "group-id"), Pin = pin, Service = code, Date = date.Date, Weight = Number(spec, "parcel-characteristics/weight"),
                Company = Value(spec, "destination/company") ?? Value(spec, "destination/name"), City = Value(spec, "destination/address-details/city"),
                Postal = Value(spec, "destination/address-details/postal-zip-code"), Artifact = artifact,
            };
            shipments[id] = record;
            var lines = new List<string> { "CANADA POST", Services[code].Name.ToUpper(), $"PIN {pin}",
                $"FROM {Value(spec, "sender/company")} {Value(spec, "sender/address-details/city")} {Value(spec, "sender/address-details/postal-zip-code")}",
                $"TO {record.Company} {record.City} {record.Postal} {country}", $"WEIGHT {record.Weight.ToString(CultureInfo.InvariantCulture)} KG",
                $"REF {Value(spec, "references/customer-ref-1")}" };
            bool zpl = Value(spec, "print-preferences/encoding") == "ZPL";
            // The label is only the lines above as text, not Canada Post's label layout. The ZPL
            // case also adds a Code 128 barcode of the pin. Any encoding other than ZPL, including
            // none, gives a PDF.
            artifacts[artifact] = zpl
                ? ("application/zpl", Convert.ToBase64String(Encoding.ASCII.GetBytes("^XA" + string.Concat(lines.Select((L, i) => $"^FO40,{40 + 60 * i}^A0N,40,40^FD{L}^FS")) + $"^FO40,500^BCN,160,Y,N,N^FD{pin}^FS^XZ")))
                : ("application/pdf", Convert.ToBase64String(StubPdf.Page(lines)));
            return Answer(Shipment, name, new XElement(Shipment + "shipment-info",
                new XElement(Shipment + "shipment-id", id),
                new XElement(Shipment + "tracking-pin", pin),
                new XElement(Shipment + "group-id", record.Group),
                new XElement(Shipment + "artifacts", new XElement(Shipment + "artifact", new XElement(Shipment + "artifact-id", artifact), new XElement(Shipment + "page-index", 0)))));
        }

        private StubResponse VoidShipment(XElement Call)
        {
            const string name = "void-shipment-response";
            string id = Value(Call, "shipment-id") ?? "";
            if (!shipments.TryGetValue(id, out Issued record) || record.MailedBy != Value(Call, "mailed-by"))
                return Messages(Shipment, name, "8062", $"The shipment {id} was not found.");
            if (record.Transmitted)
                return Messages(Shipment, name, "8064", $"The shipment {id} has been transmitted and cannot be voided.");
            shipments.Remove(id);
            artifacts.Remove(record.Artifact);
            return Answer(Shipment, name, new XElement(Shipment + "void-shipment-success", "true"));
        }

        private StubResponse TransmitShipments(XElement Call)
        {
            const string name = "transmit-shipments-response";
            string mailedBy = Value(Call, "mailed-by");
            XElement set = Call.Element(Manifest + "transmit-set");
            var groups = set?.Element(Manifest + "group-ids")?.Elements(Manifest + "group-id").Select(X => X.Value).ToList() ?? new List<string>();
            var ids = new List<XElement>();
            foreach (var group in shipments.Where(S => S.Value.MailedBy == mailedBy && !S.Value.Transmitted && groups.Contains(S.Value.Group)).GroupBy(S => S.Value.Group).ToList())
            {
                long n = ++issued;
                string manifestId = (4000000000L + n).ToString(), po = (8400000000L + n).ToString(), artifact = (10000000L + n).ToString();
                var lines = new List<string> { "CANADA POST MANIFEST", $"PO {po}", $"MANIFEST {manifestId}", $"GROUP {group.Key}",
                    $"MAILED BY {mailedBy} {Value(set, "manifest-address/manifest-company")}", $"SHIPPING POINT {Value(set, "requested-shipping-point")}" };
                foreach (var shipment in group)
                {
                    shipment.Value.Transmitted = true;
                    lines.Add($"{shipment.Value.Pin} {shipment.Value.Service} {shipment.Value.Weight.ToString(CultureInfo.InvariantCulture)} KG {shipment.Value.Company} {shipment.Value.Postal}");
                }
                lines.Add($"{group.Count()} PARCEL(S)");
                // The manifest document is likewise a single page of text lines: header, one line
                // per parcel and a count. It is not Canada Post's manifest form.
                artifacts[artifact] = ("application/pdf", Convert.ToBase64String(StubPdf.Page(lines, 612, 792)));
                manifests[manifestId] = new Manifested { MailedBy = mailedBy, PoNumber = po, Artifact = artifact, Date = group.First().Value.Date };
                ids.Add(new XElement(Manifest + "manifest-id", manifestId));
            }
            if (ids.Count == 0)
                return Messages(Manifest, name, "9122", "There are no shipments to transmit.");
            return Answer(Manifest, name, new XElement(Manifest + "manifests", ids));
        }

        private StubResponse GetManifests(XElement Call)
        {
            const string name = "get-manifests-response";
            DateTime.TryParse(Value(Call, "start"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime start);
            DateTime end = DateTime.TryParse(Value(Call, "end"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime e) ? e : DateTime.Today;
            var found = manifests.Where(M => M.Value.MailedBy == Value(Call, "mailed-by") && M.Value.Date >= start.Date && M.Value.Date <= end.Date).ToList();
            if (found.Count == 0)
                return Messages(Manifest, name, "9124", "No manifests were found for the dates given.");
            return Answer(Manifest, name, new XElement(Manifest + "manifests", found.Select(M => new XElement(Manifest + "manifest-id", M.Key))));
        }

        private StubResponse GetManifestArtifactId(XElement Call)
        {
            const string name = "get-manifest-artifact-id-response";
            string id = Value(Call, "manifest-id") ?? "";
            if (!manifests.TryGetValue(id, out Manifested manifest) || manifest.MailedBy != Value(Call, "mailed-by"))
                return Messages(Manifest, name, "9150", $"The manifest {id} was not found.");
            return Answer(Manifest, name, new XElement(Manifest + "manifest", new XElement(Manifest + "po-number", manifest.PoNumber), new XElement(Manifest + "artifact-id", manifest.Artifact)));
        }

        private StubResponse GetArtifact(XElement Call)
        {
            const string name = "get-artifact-response";
            string id = Value(Call, "artifact-id") ?? "";
            if (!artifacts.TryGetValue(id, out var artifact))
                return Messages(Artifact, name, "9104", $"The artifact {id} was not found.");
            return Answer(Artifact, name, new XElement(Artifact + "artifact-data", new XElement(Artifact + "image", artifact.Image), new XElement(Artifact + "mime-type", artifact.Mime)));
        }
    }
}
