// Stand-in for UPS's web service: the REST rating, shipping and void APIs with an OAuth Bearer
// token. Rates come from a small tariff over the request's packages (weight or dimensional
// weight, service, accessorials, fuel, negotiated discount where asked); shipping issues 1Z
// tracking numbers and GIF or thermal labels made from the request; void removes what it issued.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CarrierStub
{
    public class UpsHandler : CarrierHandler
    {
        public override string Prefix => "/ups/api/";

        /// <summary>Service code, name and tariff factor.</summary>
        private static readonly Dictionary<string, (string Name, decimal Factor)> Services = new Dictionary<string, (string, decimal)>
        {
            { "01", ("UPS Next Day Air", 3.10m) }, { "02", ("UPS 2nd Day Air", 2.05m) }, { "03", ("UPS Ground", 1.00m) },
            { "07", ("UPS Worldwide Express", 4.20m) }, { "08", ("UPS Worldwide Expedited", 3.60m) }, { "11", ("UPS Standard", 1.40m) },
            { "12", ("UPS 3 Day Select", 1.55m) }, { "13", ("UPS Next Day Air Saver", 2.80m) }, { "14", ("UPS Next Day Air Early", 4.50m) },
            { "59", ("UPS 2nd Day Air A.M.", 2.30m) }, { "65", ("UPS Worldwide Saver", 3.90m) },
            { "92", ("UPS SurePost Less Than 1 lb", 0.80m) }, { "93", ("UPS SurePost 1 lb or Greater", 0.85m) },
        };
        /// <summary>
        /// The fuel surcharge is a fixed 15 % here, while UPS adjusts its real fuel surcharge from
        /// a published index.
        /// </summary>
        public const decimal FuelRate = 0.15m, NegotiatedBase = 0.80m, Residential = 5.55m, SaturdayDelivery = 16.00m,
            AdditionalHandling = 24.00m, Cod = 15.00m, Signature = 6.20m, AdultSignature = 7.45m;

        private readonly ConcurrentDictionary<string, List<string>> shipments = new ConcurrentDictionary<string, List<string>>();
        private int sequence;

        public override StubResponse Handle(StubRequest Request)
        {
            if (!Accepted.Contains(Request.BearerToken ?? "")) return Error(401, "250002", "Invalid Authentication Information.");
            Match rate = Regex.Match(Request.Path, @"/api/rating/v\w+/(Rate|Shop)$", RegexOptions.IgnoreCase);
            Match ship = Regex.Match(Request.Path, @"/api/shipments/v\w+/ship$", RegexOptions.IgnoreCase);
            Match cancel = Regex.Match(Request.Path, @"/api/shipments/v\w+/void/cancel/(\w+)$", RegexOptions.IgnoreCase);
            if (cancel.Success && Request.Method == "DELETE") return Void(cancel.Groups[1].Value);
            if (!(rate.Success || ship.Success) || Request.Method != "POST") return Error(404, "250001", "Invalid resource " + Request.Path);
            JObject body;
            try { body = JObject.Parse(Request.Body); }
            catch { return Error(400, "250003", "Malformed JSON in the request body."); }
            JObject shipment = body.SelectToken(rate.Success ? "RateRequest.Shipment" : "ShipmentRequest.Shipment") as JObject;
            string problem = Validate(shipment, ship.Success);
            if (problem != null) return Error(400, "120100", problem);
            return rate.Success ? Rate(shipment) : Ship(body, shipment);
        }

        /// <summary>UPS's error shape: response.errors[] with code and message.</summary>
        private static StubResponse Error(int Status, string Code, string Message) =>
            StubResponse.Json(Status, new JObject { ["response"] = new JObject { ["errors"] = new JArray(new JObject { ["code"] = Code, ["message"] = Message }) } });

        private static string Validate(JObject Shipment, bool Shipping)
        {
            if (Shipment == null) return "Missing or invalid Shipment.";
            string code = (string)Shipment.SelectToken("Service.Code");
            if (!Services.ContainsKey(code ?? "")) return $"Invalid or missing service code '{code}'.";
            foreach (string party in new[] { "Shipper", "ShipTo", "ShipFrom" })
                if (string.IsNullOrEmpty((string)Shipment.SelectToken(party + ".Address.PostalCode"))) return $"Missing or invalid {party} postal code.";
            if (string.IsNullOrEmpty((string)Shipment.SelectToken("Shipper.ShipperNumber"))) return "Missing or invalid shipper number.";
            if (!(Shipment["Package"] is JArray packages) || packages.Count == 0) return "Missing or invalid package.";
            foreach (var package in packages)
                if (!decimal.TryParse((string)package.SelectToken("PackageWeight.Weight"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal weight) || weight <= 0)
                    return "Package weight must be greater than 0.";
            if (Shipping && string.IsNullOrEmpty((string)Shipment.SelectToken("ShipTo.Name"))) return "Missing or invalid ship to name.";
            if (Shipping && Shipment.SelectToken("PaymentInformation.ShipmentCharge[0].Type") == null) return "Missing or invalid payment information.";
            return null;
        }

        /// <summary>The charges of one package: billable weight, base by service, package accessorials.</summary>
        private static (decimal Billable, decimal Base, List<(string Code, decimal Amount)> Charges) PricePackage(JToken Package, decimal Factor)
        {
            decimal weight = decimal.Parse((string)Package.SelectToken("PackageWeight.Weight"), CultureInfo.InvariantCulture);
            if ((string)Package.SelectToken("PackageWeight.UnitOfMeasurement.Code") == "OZS") weight /= 16m;
            decimal dim = 0m;
            if (Package["Dimensions"] != null)
                dim = new[] { "Length", "Width", "Height" }.Select(D => decimal.Parse((string)Package.SelectToken("Dimensions." + D), CultureInfo.InvariantCulture)).Aggregate((A, B) => A * B) / 139m;
            decimal billable = Math.Max(1m, Math.Ceiling(Math.Max(weight, dim)));
            var charges = new List<(string, decimal)>();
            if (Package["AdditionalHandlingIndicator"] != null) charges.Add(("100", AdditionalHandling));
            if (Package.SelectToken("PackageServiceOptions.COD") != null) charges.Add(("110", Cod));
            string dcis = (string)Package.SelectToken("PackageServiceOptions.DeliveryConfirmation.DCISType");
            if (dcis == "2" || dcis == "3") charges.Add(("120", dcis == "2" ? Signature : AdultSignature));
            if (decimal.TryParse((string)Package.SelectToken("PackageServiceOptions.DeclaredValue.MonetaryValue"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value) && value > 100m)
                charges.Add(("400", Math.Ceiling((value - 100m) / 100m) * 1.35m));
            return (billable, Math.Round(Factor * (8.00m + 0.90m * billable), 2), charges);
        }

        private class Price
        {
            public List<(decimal Billable, decimal Base, List<(string Code, decimal Amount)> Charges)> Packages;
            public List<(string Code, decimal Amount)> Shipment = new List<(string, decimal)>();
            public decimal Base, Fuel, Total, Billable, NegotiatedBase, NegotiatedFuel, NegotiatedTotal;
            public decimal PackageCharges => Packages.Sum(P => P.Charges.Sum(C => C.Amount));
        }

        /// <summary>Base, shipment and package accessorials, fuel on all but declared value; the negotiated rate takes 20 % off the base.</summary>
        private static Price PriceShipment(JObject Shipment)
        {
            // Rates here depend only on weight, service and options; UPS's real rates also vary by
            // the zone between origin and destination, which this stub never reads.
            decimal factor = Services[(string)Shipment.SelectToken("Service.Code")].Factor;
            var price = new Price { Packages = ((JArray)Shipment["Package"]).Select(P => PricePackage(P, factor)).ToList() };
            if (Shipment.SelectToken("ShipTo.Address.ResidentialAddressIndicator") != null) price.Shipment.Add(("270", Residential));
            if (Shipment.SelectToken("ShipmentServiceOptions.SaturdayDeliveryIndicator") != null) price.Shipment.Add(("300", SaturdayDelivery));
            string dcis = (string)Shipment.SelectToken("ShipmentServiceOptions.DeliveryConfirmation.DCISType");
            if (dcis == "1" || dcis == "2") price.Shipment.Add(("120", dcis == "1" ? Signature : AdultSignature));
            price.Base = price.Packages.Sum(P => P.Base);
            price.Billable = price.Packages.Sum(P => P.Billable);
            decimal extras = price.Shipment.Sum(C => C.Amount) + price.PackageCharges;
            decimal fuelExtras = extras - price.Packages.Sum(P => P.Charges.Where(C => C.Code == "400").Sum(C => C.Amount));
            price.Fuel = Math.Round((price.Base + fuelExtras) * FuelRate, 2);
            price.Total = price.Base + extras + price.Fuel;
            price.NegotiatedBase = Math.Round(price.Base * NegotiatedBase, 2);
            price.NegotiatedFuel = Math.Round((price.NegotiatedBase + fuelExtras) * FuelRate, 2);
            price.NegotiatedTotal = price.NegotiatedBase + extras + price.NegotiatedFuel;
            return price;
        }

        private static JObject Money(decimal Value) => new JObject { ["CurrencyCode"] = "USD", ["MonetaryValue"] = Value.ToString("0.00", CultureInfo.InvariantCulture) };
        private static JObject Weight(decimal Value) => new JObject { ["UnitOfMeasurement"] = new JObject { ["Code"] = "LBS", ["Description"] = "Pounds" }, ["Weight"] = Value.ToString("0.0", CultureInfo.InvariantCulture) };
        private static JArray Itemized(IEnumerable<(string Code, decimal Amount)> Charges) =>
            new JArray(Charges.Select(C => { var m = Money(C.Amount); m.AddFirst(new JProperty("Code", C.Code)); return m; }));
        private static bool Negotiated(JObject Shipment) => Shipment.SelectToken("ShipmentRatingOptions.NegotiatedRatesIndicator") != null;
        private static JObject Status() => new JObject { ["ResponseStatus"] = new JObject { ["Code"] = "1", ["Description"] = "Success" } };

        private StubResponse Rate(JObject Shipment)
        {
            var price = PriceShipment(Shipment);
            string code = (string)Shipment.SelectToken("Service.Code");
            var alert = new JObject { ["Code"] = "110971", ["Description"] = "Your invoice may vary from the displayed reference rates" };
            var rated = new JObject
            {
                ["Service"] = new JObject { ["Code"] = code, ["Description"] = Services[code].Name },
                ["RatedShipmentAlert"] = new JArray(alert),
                ["BillingWeight"] = Weight(price.Billable),
                ["TransportationCharges"] = Money(price.Total - price.PackageCharges),
                ["BaseServiceCharge"] = Money(price.Base),
                ["ItemizedCharges"] = Itemized(price.Shipment.Concat(new[] { ("375", price.Fuel) })),
                ["ServiceOptionsCharges"] = Money(price.PackageCharges),
                ["TotalCharges"] = Money(price.Total),
            };
            if (Shipment["RatingMethodRequestedIndicator"] != null) { rated["RatingMethod"] = "01"; rated["BillableWeightCalculationMethod"] = "02"; }
            if (Negotiated(Shipment))
                rated["NegotiatedRateCharges"] = new JObject
                {
                    ["BaseServiceCharge"] = Money(price.NegotiatedBase),
                    ["ItemizedCharges"] = Itemized(price.Shipment.Concat(new[] { ("375", price.NegotiatedFuel) })),
                    ["TotalCharge"] = Money(price.NegotiatedTotal),
                };
            rated["RatedPackage"] = new JArray(price.Packages.Select(P =>
            {
                var package = new JObject { ["BaseServiceCharge"] = Money(P.Base), ["ServiceOptionsCharges"] = Money(P.Charges.Sum(C => C.Amount)),
                    ["TotalCharges"] = Money(P.Base + P.Charges.Sum(C => C.Amount)), ["BillingWeight"] = Weight(P.Billable) };
                if (P.Charges.Count > 0)
                {
                    package["ItemizedCharges"] = Itemized(P.Charges);
                    if (Negotiated(Shipment)) package["NegotiatedCharges"] = new JObject { ["ItemizedCharges"] = Itemized(P.Charges) };
                }
                return package;
            }));
            var response = Status();
            response["Alert"] = new JArray(alert);
            return StubResponse.Json(200, new JObject { ["RateResponse"] = new JObject { ["Response"] = response, ["RatedShipment"] = rated } });
        }

        private StubResponse Ship(JObject Body, JObject Shipment)
        {
            var price = PriceShipment(Shipment);
            string format = (string)Body.SelectToken("ShipmentRequest.LabelSpecification.LabelImageFormat.Code") ?? "GIF";
            if (!new[] { "GIF", "ZPL", "EPL", "SPL" }.Contains(format)) return Error(400, "120500", $"Invalid label image format '{format}'.");
            string account = ((string)Shipment.SelectToken("Shipper.ShipperNumber")).ToUpper().PadRight(6, '0').Substring(0, 6);
            string code = (string)Shipment.SelectToken("Service.Code");
            var tracking = price.Packages.Select(P => "1Z" + account + code + Interlocked.Increment(ref sequence).ToString("D8")).ToList();
            shipments[tracking[0]] = tracking;
            var results = price.Packages.Select((P, I) =>
            {
                var lines = new List<string> { "UPS " + Services[code].Name.Substring(4).ToUpper(), "TRACKING #: " + tracking[I], $"PACKAGE {I + 1} OF {tracking.Count}  {P.Billable} LBS",
                    $"SHIP FROM: {Shipment.SelectToken("Shipper.Name")}, {Shipment.SelectToken("ShipFrom.Address.City")} {Shipment.SelectToken("ShipFrom.Address.PostalCode")}",
                    $"SHIP TO: {Shipment.SelectToken("ShipTo.Name")}, {Shipment.SelectToken("ShipTo.Address.City")} {Shipment.SelectToken("ShipTo.Address.StateProvinceCode")} {Shipment.SelectToken("ShipTo.Address.PostalCode")}" };
                var result = new JObject
                {
                    ["TrackingNumber"] = tracking[I],
                    ["BaseServiceCharge"] = Money(P.Base),
                    ["ServiceOptionsCharges"] = Money(P.Charges.Sum(C => C.Amount)),
                    ["ShippingLabel"] = new JObject { ["ImageFormat"] = new JObject { ["Code"] = format, ["Description"] = format }, ["GraphicImage"] = Convert.ToBase64String(Label(format, lines)) },
                };
                if (P.Charges.Count > 0) result["ItemizedCharges"] = Itemized(P.Charges);
                return result;
            }).ToList();
            var shipmentResults = new JObject
            {
                ["ShipmentCharges"] = new JObject
                {
                    ["BaseServiceCharge"] = Money(price.Base),
                    ["TransportationCharges"] = Money(price.Total - price.PackageCharges),
                    ["ItemizedCharges"] = Itemized(price.Shipment.Concat(new[] { ("375", price.Fuel) })),
                    ["ServiceOptionsCharges"] = Money(price.PackageCharges),
                    ["TotalCharges"] = Money(price.Total),
                },
                ["BillingWeight"] = Weight(price.Billable),
                ["ShipmentIdentificationNumber"] = tracking[0],
                // One package comes back as an object, several as an array, as UPS answers.
                ["PackageResults"] = results.Count == 1 ? (JToken)results[0] : new JArray(results),
            };
            if (Negotiated(Shipment)) shipmentResults["NegotiatedRateCharges"] = new JObject { ["TotalCharge"] = Money(price.NegotiatedTotal) };
            if (Shipment["RatingMethodRequestedIndicator"] != null) { shipmentResults["RatingMethod"] = "01"; shipmentResults["BillableWeightCalculationMethod"] = "02"; }
            return StubResponse.Json(200, new JObject { ["ShipmentResponse"] = new JObject { ["Response"] = Status(), ["ShipmentResults"] = shipmentResults } });
        }

        /// <summary>A label with the lines: a 1400 x 800 GIF (4 x 6 in at 200 dpi, turned, with UPS's 200 blank columns) or thermal printer text.</summary>
        public static byte[] Label(string Format, List<string> Lines)
        {
            // Thermal output prints only the text lines, without the barcodes a real UPS label
            // carries.
            if (Format == "ZPL" || Format == "SPL")
                return Encoding.ASCII.GetBytes("^XA^LH0,0" + string.Concat(Lines.Select((L, I) => $"^FO40,{40 + I * 60}^A0N,40,40^FD{L}^FS")) + "^XZ");
            if (Format == "EPL")
                return Encoding.ASCII.GetBytes("N\n" + string.Concat(Lines.Select((L, I) => $"A40,{40 + I * 60},0,4,1,1,N,\"{L}\"\n")) + "P1\n");
            // The GIF holds text lines only, without the barcodes and routing codes of a real UPS
            // label.
            using (var bitmap = new Bitmap(1400, 800))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 28))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                // The label reads top to bottom once it is turned a quarter to the right.
                graphics.TranslateTransform(0, 800);
                graphics.RotateTransform(-90);
                for (int i = 0; i < Lines.Count; i++) graphics.DrawString(Lines[i], font, Brushes.Black, 30, 40 + i * 70);
                bitmap.Save(stream, ImageFormat.Gif);
                return stream.ToArray();
            }
        }

        private StubResponse Void(string Id)
        {
            if (!shipments.TryRemove(Id, out var packages))
                return Error(400, "190117", $"The shipment identification number {Id} was not found or is already voided.");
            return StubResponse.Json(200, new JObject
            {
                ["VoidShipmentResponse"] = new JObject
                {
                    ["Response"] = Status(),
                    ["SummaryResult"] = new JObject { ["Status"] = new JObject { ["Code"] = "1", ["Description"] = "Voided" } },
                    ["PackageLevelResult"] = new JArray(packages.Select(T => new JObject { ["TrackingNumber"] = T, ["Status"] = new JObject { ["Code"] = "1", ["Description"] = "Voided" } })),
                }
            });
        }
    }
}
