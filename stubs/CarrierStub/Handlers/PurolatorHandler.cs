// Stand-in for Purolator's E-Ship web services (ASMX, SOAP 1.1): Estimating v2, ServiceAvailability
// v2, Shipping v2 and ShippingDocuments v1 under /EWS/. Every call needs the key and password as
// HTTP Basic credentials (401 with a Basic challenge otherwise) and a RequestContext header.
// Estimates come from a small tariff by billed weight and service, with option prices, a fuel and
// a residential surcharge and the destination province's taxes; CreateShipment issues a shipment
// PIN and piece PINs, GetDocuments makes the labels from the shipment, Consolidate closes the day,
// GetShipmentManifestDocument answers the URL of a manifest served here, and VoidShipment removes
// a shipment it issued.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace CarrierStub
{
    public class PurolatorHandler : CarrierHandler
    {
        public override string Prefix => "/EWS/";

        private static readonly XNamespace V1 = "http://purolator.com/pws/datatypes/v1";
        private static readonly XNamespace V2 = "http://purolator.com/pws/datatypes/v2";

        /// <summary>Service ID: base charge, charge per billed lb, destination ("CA", "US" or other) and days in transit.</summary>
        private static readonly Dictionary<string, (decimal Base, decimal PerLb, string Zone, int Days)> Services = new Dictionary<string, (decimal, decimal, string, int)>
        {
            { "PurolatorExpress", (18.50m, 1.10m, "CA", 1) },
            { "PurolatorExpress9AM", (42.00m, 1.25m, "CA", 1) },
            { "PurolatorExpress10:30AM", (32.00m, 1.20m, "CA", 1) },
            { "PurolatorGround", (12.00m, 0.65m, "CA", 3) },
            { "PurolatorExpressU.S.", (38.00m, 1.90m, "US", 2) },
            { "PurolatorGroundU.S.", (24.00m, 1.05m, "US", 5) },
            { "PurolatorExpressInternational", (65.00m, 3.40m, "INTL", 4) },
        };
        /// <summary>Options priced when their value is "true" (SpecialHandling per piece); DeclaredValue is priced by amount.</summary>
        private static readonly Dictionary<string, decimal> OptionPrices = new Dictionary<string, decimal>
        {
            { "SaturdayDelivery", 25m }, { "ResidentialSignatureDomestic", 5m }, { "ResidentialSignatureIntl", 7.50m }, { "AdultSignatureRequired", 7.50m },
            { "OriginSignatureNotRequired", 0m }, { "DangerousGoods", 40m }, { "ExpressCheque", 15m }, { "SpecialHandling", 20m },
        };
        /// <summary>
        /// Fuel is a fixed 15% of the base price here, while Purolator's own fuel surcharge rate is
        /// set by the carrier and changes over time.
        /// </summary>
        public const decimal FuelRate = 0.15m;
        public const decimal ResidentialDelivery = 4.75m;
        /// <summary>Taxes by destination province; provinces not named pay GST only.</summary>
        private static readonly Dictionary<string, (string Type, decimal Rate)[]> Taxes = new Dictionary<string, (string, decimal)[]>
        {
            { "ON", new[] { ("HST", 0.13m) } }, { "NB", new[] { ("HST", 0.15m) } }, { "NS", new[] { ("HST", 0.15m) } },
            { "NL", new[] { ("HST", 0.15m) } }, { "PE", new[] { ("HST", 0.15m) } }, { "QC", new[] { ("GST", 0.05m), ("PSTQST", 0.09975m) } },
        };
        /// <summary>The city and province of a Canadian postal code's first letter.</summary>
        private static readonly Dictionary<char, (string City, string Province)> Regions = new Dictionary<char, (string, string)>
        {
            { 'A', ("ST. JOHN'S", "NL") }, { 'B', ("HALIFAX", "NS") }, { 'C', ("CHARLOTTETOWN", "PE") }, { 'E', ("MONCTON", "NB") },
            { 'G', ("QUEBEC", "QC") }, { 'H', ("MONTREAL", "QC") }, { 'J', ("SHERBROOKE", "QC") }, { 'K', ("OTTAWA", "ON") },
            { 'L', ("MISSISSAUGA", "ON") }, { 'M', ("TORONTO", "ON") }, { 'N', ("LONDON", "ON") }, { 'P', ("SUDBURY", "ON") },
            { 'R', ("WINNIPEG", "MB") }, { 'S', ("REGINA", "SK") }, { 'T', ("CALGARY", "AB") }, { 'V', ("VANCOUVER", "BC") },
            { 'X', ("YELLOWKNIFE", "NT") }, { 'Y', ("WHITEHORSE", "YT") },
        };

        public class Shipment
        {
            public string PIN, User, ServiceID, Sender, Receiver, CloseDate;
            public List<string> PiecePINs = new List<string>();
            public List<decimal> Weights = new List<decimal>();
        }

        /// <summary>Shipments issued and not voided, by shipment PIN.</summary>
        public Dictionary<string, Shipment> Shipments { get; } = new Dictionary<string, Shipment>();
        private readonly Dictionary<string, (string User, string Date)> manifests = new Dictionary<string, (string, string)>();
        private long pins = 329000000000;

        public override StubResponse Handle(StubRequest Request)
        {
            if (Request.Method == "GET" && Request.Path.StartsWith("/EWS/Manifests/", StringComparison.OrdinalIgnoreCase)) return Manifest(Request.Path);
            string user = Request.BasicCredentials;
            if (user == null || !Accepted.Contains(user))
            {
                var denied = StubResponse.Text(401, "401 - Unauthorized: Access is denied due to invalid credentials.", "text/html");
                denied.Headers["WWW-Authenticate"] = "Basic realm=\"webservices.purolator.com\"";
                return denied;
            }
            user = user.Split(':')[0];
            XElement body;
            try
            {
                body = StubSoap.Body(Request);
                if (StubSoap.Header(Request, "RequestContext") == null) return StubSoap.Fault("Client", "The RequestContext header is required.");
            }
            catch (Exception ex) { return StubSoap.Fault("Client", "Invalid SOAP message: " + ex.Message); }

            XNamespace ns = body.Name.Namespace;
            lock (Shipments)
                switch (body.Name.LocalName)
                {
                    case "ValidateCityPostalCodeZipRequest": return Answer(ns, "ValidateCityPostalCodeZipResponse", Validate(body));
                    case "GetServicesOptionsRequest": return Answer(ns, "GetServicesOptionsResponse", Options(body));
                    case "GetQuickEstimateRequest": return Answer(ns, "GetQuickEstimateResponse", QuickEstimate(body));
                    case "GetFullEstimateRequest": return Answer(ns, "GetFullEstimateResponse", FullEstimate(body));
                    case "CreateShipmentRequest": return Answer(ns, "CreateShipmentResponse", Create(body, user));
                    case "GetDocumentsRequest": return Answer(ns, "GetDocumentsResponse", Documents(body));
                    case "ConsolidateRequest": return Answer(ns, "ConsolidateResponse", Consolidate(user));
                    case "GetShipmentManifestDocumentRequest": return Answer(ns, "GetShipmentManifestDocumentResponse", ManifestDocument(body, user));
                    case "VoidShipmentRequest": return Answer(ns, "VoidShipmentResponse", Void(body, user));
                }
            return StubSoap.Fault("Client", $"Unknown operation {body.Name.LocalName} at {Request.Path}");
        }

        /// <summary>The response element: ResponseInformation (errors and messages) first, then the content.</summary>
        private static StubResponse Answer(XNamespace Ns, string Name, (List<(string Code, string Text)> Errors, List<XElement> Content) Result) =>
            StubSoap.Envelope(Strip(new XElement(Ns + Name,
                new XElement("ResponseInformation", new XElement("Errors", Result.Errors.Select(E => new XElement("Error", new XElement("Code", E.Code), new XElement("Description", E.Text), new XElement("AdditionalInformation"))))),
                Result.Errors.Count > 0 ? null : Result.Content), Ns));

        /// <summary>Puts every unqualified element into the service's namespace.</summary>
        private static XElement Strip(XElement Element, XNamespace Ns)
        {
            foreach (var e in Element.DescendantsAndSelf()) if (e.Name.Namespace == XNamespace.None) e.Name = Ns + e.Name.LocalName;
            return Element;
        }

        private static (List<(string, string)>, List<XElement>) Ok(params XElement[] Content) => (new List<(string, string)>(), Content.ToList());
        private static (List<(string, string)>, List<XElement>) Fail(string Code, string Text) => (new List<(string, string)> { (Code, Text) }, null);

        private static string V(XElement Element, params string[] Path)
        {
            foreach (string name in Path) Element = Element?.Elements().FirstOrDefault(E => E.Name.LocalName == name);
            return Element?.Value ?? "";
        }
        private static IEnumerable<XElement> All(XElement Element, params string[] Path) =>
            Path.Aggregate(new[] { Element }.AsEnumerable(), (set, name) => set.Where(E => E != null).SelectMany(E => E.Elements().Where(C => C.Name.LocalName == name)));
        private static decimal D(string Value) => decimal.TryParse(Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : 0m;
        private static string Money(decimal Value) => Math.Round(Value, 2).ToString("0.00", CultureInfo.InvariantCulture);
        private static string Postal(string Code) => (Code ?? "").Replace(" ", "").ToUpperInvariant();

        /// <summary>The region of a Canadian postal code, else null.</summary>
        private static (string City, string Province)? Region(string PostalCode)
        {
            string pc = Postal(PostalCode);
            // Only the first two characters are checked (a letter, then a digit), so a code such
            // as "M5V" plus three more characters of any kind passes, unlike the full
            // letter-digit-letter digit-letter-digit format of Canadian postal codes. The city and
            // province then come from the first letter alone, so every X code gives NT, although
            // Canada Post's X codes also cover Nunavut.
            if (pc.Length != 6 || !char.IsLetter(pc[0]) || !char.IsDigit(pc[1]) || !Regions.ContainsKey(pc[0])) return null;
            return Regions[pc[0]];
        }

        private static string Zone(string Country) => Country == "CA" ? "CA" : Country == "US" ? "US" : "INTL";

        /// <summary>Checks an address the way the services do: a Canadian postal code must lie in the province given.</summary>
        private static (string, string)? CheckAddress(XElement Address, string Party)
        {
            if (Address == null) return ("1100520", $"{Party} address is required.");
            if (V(Address, "Country") != "CA") return null;
            var region = Region(V(Address, "PostalCode"));
            if (region == null) return ("1100551", $"{Party} postal code '{V(Address, "PostalCode")}' is invalid.");
            if (!string.Equals(V(Address, "Province"), region.Value.Province, StringComparison.OrdinalIgnoreCase))
                return ("1100674", $"{Party} postal code {Postal(V(Address, "PostalCode"))} IS ONLY VALID FOR {region.Value.City}, {region.Value.Province}.");
            return null;
        }

        private (List<(string, string)>, List<XElement>) Validate(XElement Body)
        {
            var suggested = new List<XElement>();
            foreach (var address in All(Body, "Addresses", "ShortAddress"))
            {
                // The suggestion is the one city tied to the code's first letter, not the code's
                // actual city, and addresses outside Canada, US ZIP codes included, get no
                // suggestion at all, although the real service also validates US ZIP codes.
                var region = V(address, "Country") == "CA" ? Region(V(address, "PostalCode")) : null;
                if (region != null)
                    suggested.Add(new XElement("SuggestedAddress", new XElement("Address", new XElement("City", region.Value.City), new XElement("Province", region.Value.Province),
                        new XElement("Country", "CA"), new XElement("PostalCode", Postal(V(address, "PostalCode")))), new XElement("ResponseInformation", new XElement("Errors"))));
            }
            return Ok(new XElement("SuggestedAddresses", suggested));
        }

        private (List<(string, string)>, List<XElement>) Options(XElement Body)
        {
            // Each service comes back with no options list, unlike the real GetServicesOptions,
            // which also lists the options offered for each service.
            string zone = Zone(V(Body, "ReceiverAddress", "Country"));
            return Ok(new XElement("Services", Services.Where(S => S.Value.Zone == zone).Select(S =>
                new XElement("Service", new XElement("ID", S.Key), new XElement("Description", S.Key), new XElement("PackageType", "CustomerPackaging")))));
        }

        /// <summary>Billed weight of a piece: the weight or the dimensional weight (in³ / 139), whole lb up.</summary>
        private static decimal Billed(XElement Piece)
        {
            decimal weight = D(V(Piece, "Weight", "Value"));
            decimal cube = D(V(Piece, "Length", "Value")) * D(V(Piece, "Width", "Value")) * D(V(Piece, "Height", "Value"));
            return Math.Ceiling(Math.Max(weight, cube / 139m));
        }

        /// <summary>The estimate of one service for a shipment of this billed weight.</summary>
        private static XElement Estimate(string ServiceID, decimal BilledWeight, XElement Receiver, IEnumerable<XElement> Options, int SpecialPieces)
        {
            var tariff = Services[ServiceID];
            // The base price is a flat fee plus a rate per billed lb from the fixed Services
            // table. Origin and distance play no part, unlike Purolator's rates. For example,
            // PurolatorGround at 10 billed lb gives 12.00 + 0.65 × 10 = 18.50, and fuel adds 2.78.
            decimal basePrice = Math.Round(tariff.Base + tariff.PerLb * BilledWeight, 2);
            var optionPrices = new List<(string ID, decimal Amount)>();
            foreach (var option in Options)
            {
                string id = V(option, "ID"), value = V(option, "Value");
                if (id == "DeclaredValue") optionPrices.Add((id, Math.Ceiling(D(value) / 100m) * 2.00m));
                else if (id == "SpecialHandling" && value == "true") { if (optionPrices.All(O => O.ID != id)) optionPrices.Add((id, OptionPrices[id] * Math.Max(SpecialPieces, 1))); }
                else if (OptionPrices.ContainsKey(id) && value == "true" && OptionPrices[id] > 0) optionPrices.Add((id, OptionPrices[id]));
            }
            var surcharges = new List<(string Type, decimal Amount)> { ("Fuel", Math.Round(basePrice * FuelRate, 2)) };
            // A receiver without a company is a residence.
            if (string.IsNullOrEmpty(V(Receiver, "Company"))) surcharges.Add(("ResidentialDelivery", ResidentialDelivery));
            decimal subtotal = basePrice + optionPrices.Sum(O => O.Amount) + surcharges.Sum(S => S.Amount);
            var taxes = V(Receiver, "Country") != "CA" ? new (string, decimal)[0]
                : (Taxes.TryGetValue(V(Receiver, "Province").ToUpperInvariant(), out var rates) ? rates : new[] { ("GST", 0.05m) }).Select(T => (T.Item1, Math.Round(subtotal * T.Item2, 2))).ToArray();
            return new XElement("ShipmentEstimate",
                new XElement("ServiceID", ServiceID),
                new XElement("ShipmentDate", DateTime.Today.ToString("yyyy-MM-dd")),
                new XElement("ExpectedDeliveryDate", DateTime.Today.AddDays(tariff.Days).ToString("yyyy-MM-dd")),
                new XElement("EstimatedTransitDays", tariff.Days),
                new XElement("BasePrice", Money(basePrice)),
                new XElement("Surcharges", surcharges.Select(S => new XElement("Surcharge", new XElement("Amount", Money(S.Amount)), new XElement("Type", S.Type), new XElement("Description", S.Type)))),
                new XElement("Taxes", taxes.Select(T => new XElement("Tax", new XElement("Amount", Money(T.Item2)), new XElement("Type", T.Item1), new XElement("Description", T.Item1)))),
                new XElement("OptionPrices", optionPrices.Select(O => new XElement("OptionPrice", new XElement("Amount", Money(O.Amount)), new XElement("ID", O.ID), new XElement("Description", O.ID)))),
                new XElement("TotalPrice", Money(subtotal + taxes.Sum(T => T.Item2))));
        }

        private (List<(string, string)>, List<XElement>) QuickEstimate(XElement Body)
        {
            var receiver = Body.Elements().FirstOrDefault(E => E.Name.LocalName == "ReceiverAddress");
            string zone = Zone(V(receiver, "Country"));
            // Only the receiver's country and the total weight are used. The sender's postal code,
            // which the real GetQuickEstimate takes, is ignored here, so two shipments to the same
            // country with the same weight always get the same estimates.
            decimal weight = Math.Ceiling(D(V(Body, "TotalWeight", "Value")));
            if (weight <= 0) return Fail("1100508", "Total weight must be greater than 0.");
            return Ok(new XElement("ShipmentEstimates", Services.Where(S => S.Value.Zone == zone).Select(S => Estimate(S.Key, weight, receiver, new XElement[0], 0))));
        }

        /// <summary>The checks CreateShipment and GetFullEstimate share: service, route, addresses and pieces.</summary>
        private static (string, string)? CheckShipment(XElement Shipment)
        {
            string service = V(Shipment, "PackageInformation", "ServiceID");
            var receiver = All(Shipment, "ReceiverInformation", "Address").FirstOrDefault();
            if (!Services.ContainsKey(service) || Services[service].Zone != Zone(V(receiver, "Country")))
                return ("1100491", $"Service '{service}' is not available for this shipment.");
            var problem = CheckAddress(All(Shipment, "SenderInformation", "Address").FirstOrDefault(), "Sender") ?? CheckAddress(receiver, "Receiver");
            if (problem != null) return problem;
            var pieces = All(Shipment, "PackageInformation", "PiecesInformation", "Piece").ToList();
            if (pieces.Count == 0) return ("1100502", "At least one piece is required.");
            if (pieces.Any(P => D(V(P, "Weight", "Value")) <= 0)) return ("1100508", "Piece weight must be greater than 0.");
            if (V(Shipment, "PaymentInformation", "PaymentType") != "Sender" && V(Shipment, "PaymentInformation", "BillingAccountNumber") == "")
                return ("1100580", "Billing account number is required for this payment type.");
            return null;
        }

        private static XElement Price(XElement Shipment)
        {
            var pieces = All(Shipment, "PackageInformation", "PiecesInformation", "Piece").ToList();
            var options = All(Shipment, "PackageInformation", "OptionsInformation", "Options", "OptionIDValuePair").Concat(pieces.SelectMany(P => All(P, "Options", "OptionIDValuePair")));
            int special = pieces.Count(P => All(P, "Options", "OptionIDValuePair").Any(O => V(O, "ID") == "SpecialHandling"));
            return Estimate(V(Shipment, "PackageInformation", "ServiceID"), pieces.Sum(Billed), All(Shipment, "ReceiverInformation", "Address").First(), options, special);
        }

        private (List<(string, string)>, List<XElement>) FullEstimate(XElement Body)
        {
            var shipment = All(Body, "Shipment").FirstOrDefault();
            var problem = CheckShipment(shipment);
            if (problem != null) return Fail(problem.Value.Item1, problem.Value.Item2);
            return Ok(new XElement("ShipmentEstimates", Price(shipment)));
        }

        private (List<(string, string)>, List<XElement>) Create(XElement Body, string User)
        {
            var shipment = All(Body, "Shipment").FirstOrDefault();
            var problem = CheckShipment(shipment);
            if (problem != null) return Fail(problem.Value.Item1, problem.Value.Item2);
            var pieces = All(shipment, "PackageInformation", "PiecesInformation", "Piece").ToList();
            var issued = new Shipment { User = User, ServiceID = V(shipment, "PackageInformation", "ServiceID") };
            foreach (var piece in pieces)
            {
                issued.PiecePINs.Add((Interlocked.Increment(ref pins)).ToString());
                issued.Weights.Add(D(V(piece, "Weight", "Value")));
            }
            issued.PIN = issued.PiecePINs[0];
            var from = All(shipment, "FromOnLabelInformation", "Address").FirstOrDefault() ?? All(shipment, "SenderInformation", "Address").First();
            var to = All(shipment, "ReceiverInformation", "Address").First();
            issued.Sender = $"{V(from, "Name")} {V(from, "Company")}|{V(from, "StreetName")}|{V(from, "City")} {V(from, "Province")} {V(from, "PostalCode")}";
            issued.Receiver = $"{V(to, "Name")} {V(to, "Company")}|{V(to, "StreetName")}|{V(to, "City")} {V(to, "Province")} {V(to, "PostalCode")}";
            Shipments[issued.PIN] = issued;
            return Ok(new XElement("ShipmentPIN", new XElement("Value", issued.PIN)),
                new XElement("PiecePINs", issued.PiecePINs.Select(P => new XElement("PIN", new XElement("Value", P)))));
        }

        /// <summary>One label per piece, in the output type asked for.</summary>
        private static string Label(Shipment Shipment, int Piece, string DocumentType, string OutputType)
        {
            var lines = new List<string> { "PUROLATOR " + DocumentType, Shipment.ServiceID, $"PIN {Shipment.PiecePINs[Piece]}", $"PIECE {Piece + 1} OF {Shipment.PiecePINs.Count}  {Shipment.Weights[Piece]:0.##} LB" };
            lines.AddRange(("FROM " + Shipment.Sender).Split('|'));
            lines.AddRange(("TO " + Shipment.Receiver).Split('|'));
            string text;
            switch (OutputType)
            {
                // The ZPL and EPL labels end in a Code 128 barcode of the piece PIN (the ^BC and B
                // commands), but the DPL label holds only text lines, unlike a real Purolator
                // label, which carries barcodes.
                case "ZPL": text = "^XA" + string.Concat(lines.Select((L, i) => $"^FO40,{40 + i * 50}^A0N,36,36^FD{L}^FS")) + $"^FO40,{60 + lines.Count * 50}^BCN,120,Y,N,N^FD{Shipment.PiecePINs[Piece]}^FS^XZ"; break;
                case "EPL": text = "N\n" + string.Concat(lines.Select((L, i) => $"A40,{40 + i * 50},0,4,1,1,N,\"{L}\"\n")) + $"B40,{60 + lines.Count * 50},0,1,3,7,120,B,\"{Shipment.PiecePINs[Piece]}\"\nP1\n"; break;
                case "DPL": text = "\u0002L\nD11\n" + string.Concat(lines.Select((L, i) => $"1911S01{700 - i * 40:0000}0040{L}\n")) + "E\n"; break;
                default: return Convert.ToBase64String(StubPdf.Page(lines));
            }
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(text));
        }

        private (List<(string, string)>, List<XElement>) Documents(XElement Body)
        {
            string output = V(Body, "OutputType");
            if (!new[] { "PDF", "ZPL", "EPL", "DPL" }.Contains(output)) return Fail("1100720", $"OutputType '{output}' is not supported.");
            var documents = new List<XElement>();
            foreach (var criteria in All(Body, "DocumentCriterium", "DocumentCriteria"))
            {
                string pin = V(criteria, "PIN", "Value");
                if (!Shipments.TryGetValue(pin, out var shipment)) return Fail("1100705", $"PIN {pin} was not found.");
                var types = All(criteria, "DocumentTypes", "DocumentType").Select(T => T.Value).ToList();
                documents.AddRange(shipment.PiecePINs.Select((P, i) => new XElement("Document", new XElement("PIN", new XElement("Value", P)), new XElement("DocumentDetails",
                    types.Select(T => new XElement("DocumentDetail", new XElement("DocumentType", T), new XElement("Description", $"{T} {P}"),
                        new XElement("DocumentStatus", "Completed"), new XElement("URL"), new XElement("Data", Label(shipment, i, T, output))))))));
            }
            return Ok(new XElement("Documents", documents));
        }

        private (List<(string, string)>, List<XElement>) Consolidate(string User)
        {
            foreach (var shipment in Shipments.Values.Where(S => S.User == User && S.CloseDate == null)) shipment.CloseDate = DateTime.Today.ToString("yyyy-MM-dd");
            return Ok();
        }

        private (List<(string, string)>, List<XElement>) ManifestDocument(XElement Body, string User)
        {
            var batches = new List<XElement>();
            foreach (string date in All(Body, "ShipmentManifestDocumentCriterium", "ShipmentManifestDocumentCriteria").Select(C => V(C, "ManifestDate")))
            {
                if (!Shipments.Values.Any(S => S.User == User && S.CloseDate == date)) return Fail("1100770", $"No consolidated shipments for {date}.");
                string id = $"{User}-{date}";
                manifests[id] = (User, date);
                batches.Add(new XElement("ManifestBatch", new XElement("ShipmentManifestDate", date), new XElement("ManifestCloseDateTime", DateTime.Now.ToString("s")),
                    new XElement("ManifestBatchDetails", new XElement("ManifestBatchDetail", new XElement("DocumentType", "ShipmentManifest"), new XElement("Description", $"Shipment manifest {date}"),
                        new XElement("DocumentStatus", "Completed"), new XElement("URL", $"{BaseUrl}/EWS/Manifests/{Uri.EscapeDataString(id)}.pdf")))));
            }
            return Ok(new XElement("ManifestBatches", batches));
        }

        /// <summary>The manifest PDF: every shipment consolidated on that date.</summary>
        private StubResponse Manifest(string Path)
        {
            string id = Uri.UnescapeDataString(Path.Substring("/EWS/Manifests/".Length)).Replace(".pdf", "");
            lock (Shipments)
            {
                if (!manifests.TryGetValue(id, out var manifest)) return StubResponse.Text(404, "Manifest not found");
                var lines = new List<string> { "PUROLATOR SHIPMENT MANIFEST", $"DATE {manifest.Date}" };
                foreach (var s in Shipments.Values.Where(S => S.User == manifest.User && S.CloseDate == manifest.Date))
                    lines.Add($"{s.PIN} {s.ServiceID} {s.PiecePINs.Count} PCS {s.Weights.Sum():0.##} LB TO {s.Receiver.Split('|').Last()}");
                return new StubResponse { Status = 200, ContentType = "application/pdf", Body = StubPdf.Page(lines, 612, 792) };
            }
        }

        private (List<(string, string)>, List<XElement>) Void(XElement Body, string User)
        {
            string pin = V(Body, "PIN", "Value");
            if (!Shipments.TryGetValue(pin, out var shipment) || shipment.User != User) return Fail("1100236", $"Shipment PIN {pin} was not found.");
            if (shipment.CloseDate != null) return Fail("1100237", $"Shipment PIN {pin} was consolidated on {shipment.CloseDate} and cannot be voided.");
            Shipments.Remove(pin);
            return Ok(new XElement("ShipmentVoided", "true"));
        }
    }
}
