// Stand-in for Canpar's web service CanparRatingService (SOAP 1.1): rateShipment prices the
// shipment of the request by service, billed weight and the distance band between the pickup and
// delivery postal codes, adds fuel, the extra charges asked for and the sales taxes of the
// delivery province. Bad logins answer the service's error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using static CarrierStub.StubSoap;

namespace CarrierStub
{
    public class CanparRatingHandler : CarrierHandler
    {
        public override string Prefix => "/canshipws/services/CanparRatingService";

        public static readonly XNamespace Ws = "http://ws.onlinerating.canshipws.canpar.com";
        public static readonly XNamespace WsDto = "http://ws.dto.canshipws.canpar.com/xsd";
        public static readonly XNamespace Dto = "http://dto.canshipws.canpar.com/xsd";

        /// <summary>Service type, name, tariff factor and days in transit.</summary>
        public static readonly Dictionary<string, (string Name, decimal Factor, int Days)> Services = new Dictionary<string, (string, decimal, int)>
        {
            { "1", ("Ground", 1.00m, 3) },
            { "2", ("U.S.A.", 1.60m, 5) },
            { "5", ("Select", 1.35m, 2) },
            { "E", ("Overnight", 1.90m, 1) },
        };
        public const decimal FuelRate = 0.20m;
        public const string BadLogin = "Invalid user id or password.";

        /// <summary>Postal regions in east-west order: the first letter of a Canadian postal code.</summary>
        private const string Regions = "A|BCE|GHJ|KLMNP|R|S|T|V|XY";

        public override StubResponse Handle(StubRequest Request)
        {
            XElement call;
            try { call = StubSoap.Body(Request); }
            catch { return StubSoap.Fault("Client", "Malformed SOAP request"); }
            if (call.Name.LocalName != "rateShipment") return StubSoap.Fault("Client", "Unknown operation " + call.Name.LocalName);
            XElement rq = Child(call, "request");
            XElement answer = new XElement(WsDto + "error");
            if (!Accepted.Contains(Value(rq, "user_id") + ":" + Value(rq, "password")))
                answer.Value = BadLogin;
            else
            {
                XElement shipment = Child(rq, "shipment");
                string problem = Validate(shipment);
                if (problem != null) answer.Value = problem;
                else answer = new XElement(WsDto + "processShipmentResult", new XElement(WsDto + "shipment", Price(shipment)));
            }
            return StubSoap.Envelope(new XElement(Ws + "rateShipmentResponse", new XElement(Ws + "return", answer)));
        }

        /// <summary>Whether the element is sent and not xsi:nil (the clients send unset objects as nil).</summary>
        public static bool Given(XElement Parent, string Name) =>
            Child(Parent, Name) != null && (string)Child(Parent, Name).Attribute(XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "nil") != "true";

        /// <summary>The error the service gives for a shipment it cannot take, else null.</summary>
        public static string Validate(XElement Shipment)
        {
            string service = Value(Shipment, "service_type");
            if (!Services.ContainsKey(service)) return $"Invalid service type '{service}'.";
            foreach (string party in new[] { "pickup_address", "delivery_address" })
                if (Value(Child(Shipment, party), "postal_code").Trim().Length == 0) return $"{party} postal code is required.";
            if (service == "2" ^ Value(Child(Shipment, "delivery_address"), "country") == "US") return $"Service type '{service}' does not serve {Value(Child(Shipment, "delivery_address"), "country")}.";
            var packages = Shipment.Elements().Where(X => X.Name.LocalName == "packages").ToList();
            if (packages.Count == 0) return "At least one package is required.";
            if (packages.Any(P => Number(P, "reported_weight") <= 0)) return "Package weight must be greater than 0.";
            return null;
        }

        /// <summary>1 in the same region, one more for each region between, 9 for the U.S.A.</summary>
        public static int Band(string From, string To)
        {
            int Region(string Postal) => Postal.Length > 0 && char.IsLetter(Postal[0]) ? Regions.Split('|').ToList().FindIndex(R => R.Contains(char.ToUpper(Postal[0]))) : -1;
            int a = Region(From.Trim()), b = Region(To.Trim());
            return a < 0 || b < 0 ? 9 : 1 + Math.Abs(a - b);
        }

        /// <summary>
        /// The charges of the shipment, as the service's shipment fields: billed weight (reported or
        /// dimensional, L x W x H / 139 in), freight (7.50 + 0.85 a pound, 15 % more a band, times
        /// the service factor), fuel, extra care, declared value, residential, C.O.D. and taxes.
        /// </summary>
        public static List<XElement> Price(XElement Shipment)
        {
            var packages = Shipment.Elements().Where(X => X.Name.LocalName == "packages").ToList();
            XElement delivery = Child(Shipment, "delivery_address");
            string service = Value(Shipment, "service_type");
            decimal billed = packages.Sum(P => Math.Max(Math.Ceiling(Number(P, "reported_weight")), Math.Ceiling(Number(P, "length") * Number(P, "width") * Number(P, "height") / 139m)));
            int band = Band(Value(Child(Shipment, "pickup_address"), "postal_code"), Value(delivery, "postal_code"));
            decimal freight = Math.Round((7.50m + 0.85m * billed) * (1m + 0.15m * (band - 1)) * Services[service].Factor, 2);
            decimal fuel = Math.Round(freight * FuelRate, 2);
            decimal xc = 5.00m * packages.Count(P => Value(P, "xc") == "true");
            decimal dv = Math.Round(packages.Sum(P => Math.Max(0m, Number(P, "declared_value") - 100m)) * 0.01m, 2);
            decimal ra = Value(delivery, "residential") == "true" ? 4.25m : 0m;
            decimal cod = packages.Any(P => Given(P, "cod")) ? 6.50m : 0m;
            decimal subtotal = freight + fuel + xc + dv + ra + cod;
            var taxes = new List<(string Code, decimal Rate)>();
            switch (Value(delivery, "province"))
            {
                case "ON": taxes.Add(("HST", 0.13m)); break;
                case "NB": case "NL": case "NS": case "PE": taxes.Add(("HST", 0.15m)); break;
                case "QC": taxes.Add(("GST", 0.05m)); taxes.Add(("QST", 0.09975m)); break;
                default: if (Value(delivery, "country", "CA") == "CA") taxes.Add(("GST", 0.05m)); break;
            }
            var r = new List<XElement>
            {
                new XElement(Dto + "billed_weight", Money(billed)),
                new XElement(Dto + "billed_weight_unit", "L"),
                new XElement(Dto + "cod_charge", Money(cod)),
                new XElement(Dto + "dv_charge", Money(dv)),
                new XElement(Dto + "freight_charge", Money(freight)),
                new XElement(Dto + "fuel_surcharge", Money(fuel)),
                new XElement(Dto + "ra_charge", Money(ra)),
                new XElement(Dto + "service_type", service),
                new XElement(Dto + "subtotal", Money(subtotal)),
            };
            decimal total = subtotal;
            for (int i = 0; i < taxes.Count; i++)
            {
                decimal tax = Math.Round(subtotal * taxes[i].Rate, 2);
                total += tax;
                r.Add(new XElement(Dto + $"tax_charge_{i + 1}", Money(tax)));
                r.Add(new XElement(Dto + $"tax_code_{i + 1}", taxes[i].Code));
            }
            r.Add(new XElement(Dto + "total", Money(total)));
            r.Add(new XElement(Dto + "transit_time", Services[service].Days + band / 3));
            r.Add(new XElement(Dto + "xc_charge", Money(xc)));
            r.Add(new XElement(Dto + "zone", band));
            return r;
        }
    }
}
