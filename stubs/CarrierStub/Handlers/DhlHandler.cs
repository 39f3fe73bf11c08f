// Stand-in for DHL Express's web service (MyDHL API, REST/JSON with Basic authentication): POST
// .../rates prices the requested product from the packages' weights and dimensions by a small
// tariff; POST .../shipments issues a waybill and piece numbers, prices the shipment the same way
// and builds the labels and the commercial invoice (base64 PDF, or ZPL labels) from the request.
// Errors come in DHL's shapes: 401 {reasons:[{msg}]}, 4xx {detail, additionalDetails:[...]}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CarrierStub
{
    /// <summary>
    /// Imitates the MyDHL rates and shipments endpoints. Handle checks the Basic credentials
    /// against Accepted, routes by path suffix, rejects any method but POST, parses the JSON and
    /// runs Validate, which gathers every problem into one 400 answer. Rate and Ship both call
    /// Price, which sums the billable weights from Weigh and applies the fixed Products tariff, a
    /// flat account discount and a fuel share, so a quote and a shipment of the same packages cost
    /// the same. Ship numbers waybills from a counter held by the handler, and builds labels and an
    /// optional commercial invoice from the request's own fields rather than a carrier layout.
    /// </summary>
    public class DhlHandler : CarrierHandler
    {
        public override string Prefix => "/mydhlapi/";

        /// <summary>Product code, name, base charge, charge per billable lb and days in transit.</summary>
        private static readonly Dictionary<string, (string Name, decimal Base, decimal PerLb, int Days)> Products = new Dictionary<string, (string, decimal, decimal, int)>
        {
            { "P", ("EXPRESS WORLDWIDE", 45.00m, 4.10m, 3) },
            { "D", ("EXPRESS WORLDWIDE DOC", 38.00m, 3.20m, 3) },
            { "E", ("EXPRESS 9:00", 85.00m, 5.80m, 2) },
            { "Y", ("EXPRESS 12:00", 65.00m, 4.90m, 2) },
            { "X", ("EXPRESS ENVELOPE", 30.00m, 3.00m, 3) },
            { "W", ("ECONOMY SELECT", 30.00m, 2.60m, 6) },
            { "N", ("DOMESTIC EXPRESS", 20.00m, 1.50m, 1) },
        };
        /// <summary>Flat value-added service charges; II (insurance) is 1 % of its value, at least 10.</summary>
        private static readonly Dictionary<string, (string Name, decimal Charge)> Services = new Dictionary<string, (string, decimal)>
        {
            { "SF", ("DIRECT SIGNATURE", 5.50m) }, { "SD", ("ADULT SIGNATURE", 7.50m) }, { "TK", ("RESIDENTIAL ADDRESS", 6.00m) },
            { "AA", ("SATURDAY DELIVERY", 30.00m) }, { "AD", ("SATURDAY PICKUP", 30.00m) }, { "DD", ("DUTIES & TAXES PAID", 20.00m) },
        };
        /// <summary>
        /// Fuel and discount are fixed shares here, so every answer uses the same rates; the live
        /// service's fuel surcharge is not a constant. Example: a base of 100.00 gives list fuel
        /// 18.50, and account fuel of 80.00 × 0.185 = 14.80.
        /// </summary>
        public const decimal FuelRate = 0.185m;
        public const decimal AccountDiscount = 0.20m;

        private int shipments;

        public override StubResponse Handle(StubRequest Request)
        {
            if (!Accepted.Contains(Request.BasicCredentials ?? ""))
                return StubResponse.Json(401, new JObject { ["reasons"] = new JArray(new JObject { ["msg"] = "Invalid Credentials" }), ["details"] = new JObject { ["msgId"] = Guid.NewGuid().ToString("N") } });
            bool rating = Request.Path.EndsWith("/rates", StringComparison.OrdinalIgnoreCase);
            if (!rating && !Request.Path.EndsWith("/shipments", StringComparison.OrdinalIgnoreCase))
                return Error(404, Request.Path, "Not Found", "Unknown resource " + Request.Path);
            if (!Request.Method.Equals("POST", StringComparison.OrdinalIgnoreCase))
                return Error(405, Request.Path, "Method Not Allowed", $"{Request.Method} is not allowed on {Request.Path}");
            JObject body;
            try { body = JObject.Parse(Request.Body); }
            catch (Exception ex) { return Error(400, Request.Path, "Bad request", "Malformed JSON: " + ex.Message); }

            var problems = Validate(body, !rating);
            if (problems.Count > 0)
                return Error(400, Request.Path, "Bad request", problems.Count == 1 ? problems[0] : "Multiple problems found, see Additional Details", problems);
            return rating ? Rate(body) : Ship(body);
        }

        private static StubResponse Error(int Status, string Instance, string Message, string Detail, List<string> AdditionalDetails = null)
        {
            var error = new JObject { ["instance"] = Instance, ["detail"] = Detail, ["title"] = Status == 400 ? "Validation error" : Message, ["message"] = Message, ["status"] = Status.ToString() };
            if (AdditionalDetails != null && AdditionalDetails.Count > 1) error["additionalDetails"] = new JArray(AdditionalDetails);
            return StubResponse.Json(Status, error);
        }

        private static List<string> Validate(JObject Body, bool Shipping)
        {
            var problems = new List<string>();
            string product = (string)Body["productCode"];
            if (!Products.ContainsKey(product ?? "")) problems.Add($"#/productCode: '{product}' is not a valid product");
            if (string.IsNullOrEmpty((string)Body["plannedShippingDateAndTime"])) problems.Add("#: required key [plannedShippingDateAndTime] not found");
            var accounts = Body["accounts"] as JArray ?? new JArray();
            if (!accounts.Any(A => (string)A["typeCode"] == "shipper" && !string.IsNullOrEmpty((string)A["number"]))) problems.Add("#/accounts: a shipper account number is required");
            for (int i = 0; i < accounts.Count; i++)
                if (string.IsNullOrEmpty((string)accounts[i]["number"])) problems.Add($"#/accounts/{i}/number: expected minLength: 1, actual: 0");
            foreach (string party in new[] { "shipperDetails", "receiverDetails" })
            {
                string path = Shipping ? $"customerDetails.{party}.postalAddress" : $"customerDetails.{party}";
                string pointer = "#/" + path.Replace('.', '/');
                if (Body.SelectToken(path) == null) { problems.Add($"#/customerDetails: required key [{party}] not found"); continue; }
                if (((string)Body.SelectToken(path + ".countryCode") ?? "").Length != 2) problems.Add($"{pointer}/countryCode: expected length 2");
                if (string.IsNullOrEmpty((string)Body.SelectToken(path + ".cityName"))) problems.Add($"{pointer}: required key [cityName] not found");
                if (Shipping && string.IsNullOrEmpty((string)Body.SelectToken($"customerDetails.{party}.contactInformation.phone"))) problems.Add($"#/customerDetails/{party}/contactInformation: required key [phone] not found");
            }
            var packages = (Shipping ? Body.SelectToken("content.packages") : Body["packages"]) as JArray;
            string packagesAt = Shipping ? "#/content/packages" : "#/packages";
            if (packages == null || packages.Count == 0) problems.Add($"{packagesAt}: expected minimum item count: 1");
            else
                for (int i = 0; i < packages.Count; i++)
                {
                    if (((decimal?)packages[i]["weight"] ?? 0m) < 0.001m) problems.Add($"{packagesAt}/{i}/weight: {packages[i]["weight"] ?? 0} is not higher or equal to 0.001");
                    if (Shipping && packages[i]["dimensions"] == null) problems.Add($"{packagesAt}/{i}: required key [dimensions] not found");
                }
            if (!Shipping) return problems;

            string format = (string)Body.SelectToken("outputImageProperties.encodingFormat") ?? "pdf";
            if (format != "pdf" && format != "zpl") problems.Add($"#/outputImageProperties/encodingFormat: {format} is not a valid enum value");
            if ((bool?)Body.SelectToken("content.isCustomsDeclarable") == true)
            {
                if (((decimal?)Body.SelectToken("content.declaredValue") ?? 0m) <= 0m) problems.Add("#/content/declaredValue: must be greater than 0 for a customs declarable shipment");
                var items = Body.SelectToken("content.exportDeclaration.lineItems") as JArray;
                if (items == null || items.Count == 0) problems.Add("#/content/exportDeclaration: required key [lineItems] not found");
                else
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (string.IsNullOrEmpty((string)items[i]["description"])) problems.Add($"#/content/exportDeclaration/lineItems/{i}/description: expected minLength: 1, actual: 0");
                        if (((string)items[i]["manufacturerCountry"] ?? "").Length != 2) problems.Add($"#/content/exportDeclaration/lineItems/{i}/manufacturerCountry: expected length 2");
                    }
            }
            return problems;
        }

        /// <summary>Billable weight of one package: the greater of its weight and its dimensional weight, up to the next half unit.</summary>
        private static (decimal Actual, decimal Volumetric, decimal Billable) Weigh(JToken Package, bool Metric)
        {
            decimal weight = (decimal)Package["weight"];
            decimal volumetric = 0m;
            var dims = Package["dimensions"];
            if (dims != null) volumetric = Math.Round((decimal)dims["length"] * (decimal)dims["width"] * (decimal)dims["height"] / (Metric ? 5000m : 139m), 2);
            return (weight, volumetric, Math.Ceiling(Math.Max(weight, volumetric) * 2m) / 2m);
        }

        /// <summary>The list (PULCL) and account (BILLC) charges of one product for the request's packages and services.</summary>
        private static (decimal Actual, decimal Volumetric, decimal Billable, decimal Base, decimal Discount, decimal ListFuel, decimal AccountFuel, List<(string Code, string Name, decimal Charge)> Extras)
            Price(JObject Body, JArray Packages)
        {
            var product = Products[(string)Body["productCode"]];
            bool metric = (string)(Body["unitOfMeasurement"] ?? Body.SelectToken("content.unitOfMeasurement")) == "metric";
            var weights = Packages.Select(P => Weigh(P, metric)).ToList();
            decimal billable = weights.Sum(W => W.Billable);
            decimal baseCharge = Math.Round(product.Base + product.PerLb * billable, 2);
            decimal discount = Math.Round(baseCharge * AccountDiscount, 2);
            var extras = new List<(string, string, decimal)>();
            foreach (var service in (Body["valueAddedServices"] as JArray ?? new JArray()))
            {
                string code = (string)service["serviceCode"];
                if (code == "II") extras.Add(("II", "SHIPMENT INSURANCE", Math.Max(10m, Math.Round(((decimal?)service["value"] ?? 0m) * 0.01m, 2))));
                else if (Services.ContainsKey(code ?? "")) extras.Add((code, Services[code].Name, Services[code].Charge));
            }
            return (weights.Sum(W => W.Actual), weights.Sum(W => W.Volumetric), billable, baseCharge, discount,
                Math.Round(baseCharge * FuelRate, 2), Math.Round((baseCharge - discount) * FuelRate, 2), extras);
        }

        private static JObject Money(string CurrencyType, decimal Price) => new JObject { ["currencyType"] = CurrencyType, ["priceCurrency"] = "USD", ["price"] = Price };

        private StubResponse Rate(JObject Body)
        {
            string code = (string)Body["productCode"];
            var price = Price(Body, (JArray)Body["packages"]);
            decimal extras = price.Extras.Sum(E => E.Charge);
            decimal listTotal = price.Base + price.ListFuel + extras;
            decimal accountTotal = price.Base - price.Discount + price.AccountFuel + extras;
            JArray Details(decimal Fuel) => new JArray(new[] { new JObject { ["name"] = Products[code].Name, ["price"] = price.Base } }
                .Concat(new[] { new JObject { ["name"] = "FUEL SURCHARGE", ["serviceCode"] = "FF", ["price"] = Fuel } })
                .Concat(price.Extras.Select(E => new JObject { ["name"] = E.Name, ["serviceCode"] = E.Code, ["price"] = E.Charge })));
            var product = new JObject
            {
                ["productName"] = Products[code].Name,
                ["productCode"] = code,
                ["networkTypeCode"] = "TD",
                ["weight"] = new JObject { ["volumetric"] = price.Volumetric, ["provided"] = price.Actual, ["unitOfMeasurement"] = (string)Body["unitOfMeasurement"] },
                ["totalPrice"] = new JArray(Money("BILLC", accountTotal), Money("PULCL", listTotal)),
                ["totalPriceBreakdown"] = new JArray(
                    new JObject { ["currencyType"] = "BILLC", ["priceCurrency"] = "USD", ["priceBreakdown"] = new JArray(new JObject { ["typeCode"] = "SPRQT", ["price"] = price.Base }, new JObject { ["typeCode"] = "STDIS", ["price"] = price.Discount }) },
                    new JObject { ["currencyType"] = "PULCL", ["priceCurrency"] = "USD", ["priceBreakdown"] = new JArray(new JObject { ["typeCode"] = "SPRQT", ["price"] = price.Base }) }),
                ["detailedPriceBreakdown"] = new JArray(
                    new JObject { ["currencyType"] = "BILLC", ["priceCurrency"] = "USD", ["breakdown"] = Details(price.AccountFuel) },
                    new JObject { ["currencyType"] = "PULCL", ["priceCurrency"] = "USD", ["breakdown"] = Details(price.ListFuel) }),
                ["deliveryCapabilities"] = new JObject { ["deliveryTypeCode"] = "QDDC", ["totalTransitDays"] = Products[code].Days.ToString() },
            };
            return StubResponse.Json(200, new JObject { ["products"] = new JArray(product) });
        }

        private StubResponse Ship(JObject Body)
        {
            int n = Interlocked.Increment(ref shipments);
            // Waybills come from an in-memory counter: the first shipment gets 5300000007, the
            // second 5300000014, and numbering starts again whenever the handler is created anew.
            string waybill = (5300000000L + n * 7L).ToString();
            string code = (string)Body["productCode"];
            var packages = (JArray)Body.SelectToken("content.packages");
            var price = Price(Body, packages);
            bool metric = (string)Body.SelectToken("content.unitOfMeasurement") == "metric";
            bool zpl = (string)Body.SelectToken("outputImageProperties.encodingFormat") == "zpl";
            var options = Body.SelectToken("outputImageProperties.imageOptions") as JArray ?? new JArray();
            string template = (string)options.FirstOrDefault(O => (string)O["typeCode"] == "label")?["templateName"] ?? "ECOM26_84_001";
            string Party(string Name) => $"{Body.SelectToken($"customerDetails.{Name}.contactInformation.companyName")} {Body.SelectToken($"customerDetails.{Name}.postalAddress.cityName")} {Body.SelectToken($"customerDetails.{Name}.postalAddress.postalCode")} {Body.SelectToken($"customerDetails.{Name}.postalAddress.countryCode")}";
            string references = string.Join(" ", (Body["customerReferences"] as JArray ?? new JArray()).Select(R => (string)R["value"]));

            var pieces = new JArray();
            var documents = new JArray();
            for (int i = 0; i < packages.Count; i++)
            {
                string piece = $"JD01{waybill}{i + 1:D6}";
                var weight = Weigh(packages[i], metric);
                pieces.Add(new JObject { ["referenceNumber"] = i + 1, ["trackingNumber"] = piece, ["trackingUrl"] = $"{BaseUrl}/mydhlapi/shipments/{waybill}/tracking?PieceID={piece}", ["volumetricWeight"] = weight.Volumetric });
                var lines = new List<string> { "DHL " + Products[code].Name, $"TEMPLATE {template}", $"WAYBILL {waybill}", $"PIECE {i + 1}/{packages.Count} {piece}",
                    $"FROM {Party("shipperDetails")}", $"TO {Party("receiverDetails")}", $"WEIGHT {weight.Actual} {(metric ? "KG" : "LB")}", $"REF {references}" };
                string content = zpl
                    ? Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("^XA" + string.Concat(lines.Select((L, j) => $"^FO30,{30 + j * 40}^A0N,30,30^FD{L}^FS")) + $"^FO30,400^BY3^BCN,120,Y,N,N^FD{piece}^FS^XZ"))
                    : Convert.ToBase64String(StubPdf.Page(lines));
                documents.Add(new JObject { ["imageFormat"] = zpl ? "ZPL" : "PDF", ["content"] = content, ["typeCode"] = "label" });
            }

            var items = Body.SelectToken("content.exportDeclaration.lineItems") as JArray;
            if (items != null && options.Any(O => (string)O["typeCode"] == "invoice" && (bool?)O["isRequested"] == true))
            {
                var lines = new List<string> { "COMMERCIAL INVOICE", $"INVOICE {Body.SelectToken("content.exportDeclaration.invoice.number")} DATE {Body.SelectToken("content.exportDeclaration.invoice.date")}",
                    $"WAYBILL {waybill}", $"EXPORTER {Party("shipperDetails")}", $"CONSIGNEE {Party("receiverDetails")}",
                    $"EXPORT REASON {Body.SelectToken("content.exportDeclaration.exportReasonType") ?? Body.SelectToken("content.exportDeclaration.exportReason")} INCOTERM {Body.SelectToken("content.incoterm")}" };
                foreach (var item in items)
                    lines.Add($"{item["number"]}. {item.SelectToken("quantity.value")} {item.SelectToken("quantity.unitOfMeasurement")} {item["description"]} @ {((decimal?)item["price"] ?? 0m).ToString("0.00", CultureInfo.InvariantCulture)} ORIGIN {item["manufacturerCountry"]} HS {string.Join("/", (item["commodityCodes"] as JArray ?? new JArray()).Select(C => (string)C["value"]))}");
                lines.Add($"TOTAL DECLARED VALUE {Body.SelectToken("content.declaredValue")} {Body.SelectToken("content.declaredValueCurrency")}");
                documents.Add(new JObject { ["imageFormat"] = "PDF", ["content"] = Convert.ToBase64String(StubPdf.Page(lines, 612, 792)), ["typeCode"] = "invoice" });
            }

            var answer = new JObject
            {
                ["url"] = $"{BaseUrl}/mydhlapi/shipments/{waybill}",
                ["shipmentTrackingNumber"] = waybill,
                ["trackingUrl"] = $"{BaseUrl}/mydhlapi/shipments/{waybill}/tracking",
                ["packages"] = pieces,
                ["documents"] = documents,
            };
            if ((bool?)Body["getRateEstimates"] == true)
            {
                JObject Charges(string CurrencyType, decimal Base, decimal Fuel)
                {
                    var breakdown = new JArray(new JObject { ["name"] = Products[code].Name, ["price"] = Base }, new JObject { ["name"] = "FUEL SURCHARGE", ["serviceCode"] = "FF", ["typeCode"] = "FF", ["price"] = Fuel });
                    foreach (var extra in price.Extras) breakdown.Add(new JObject { ["name"] = extra.Name, ["serviceCode"] = extra.Code, ["typeCode"] = extra.Code, ["price"] = extra.Charge });
                    var charges = Money(CurrencyType, Base + Fuel + price.Extras.Sum(E => E.Charge));
                    charges["serviceBreakdown"] = breakdown;
                    return charges;
                }
                answer["shipmentCharges"] = new JArray(Charges("BILLC", price.Base - price.Discount, price.AccountFuel), Charges("PULCL", price.Base, price.ListFuel));
            }
            return StubResponse.Json(201, answer);
        }
    }
}
