// Stand-in for the TForce Freight REST API: rating and shipping with a Bearer token. Rates come
// from a small class tariff over the request's commodities; shipping issues PRO numbers and
// builds the BOL and label PDFs from the request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CarrierStub
{
    public class TForceHandler : CarrierHandler
    {
        public override string Prefix => "/tforce/";

        /// <summary>Service code, description, tariff factor and days in transit.</summary>
        private static readonly Dictionary<string, (string Name, decimal Factor, int Days)> Services = new Dictionary<string, (string, decimal, int)>
        {
            { "308", ("TForce Freight LTL", 1.00m, 3) },
            { "309", ("TForce Freight LTL - Guaranteed", 1.35m, 3) },
            { "334", ("TForce Freight LTL - Guaranteed A.M.", 1.60m, 2) },
        };
        private static readonly Dictionary<string, decimal> Accessorials = new Dictionary<string, decimal>
        {
            { "LADL", 75m }, { "INDE", 95m }, { "RESD", 85m }, { "RESP", 85m }, { "NTFN", 15m },
        };
        public const decimal MinimumCharge = 95m;
        public const decimal FuelRate = 0.24m;

        private int shipments;

        public override StubResponse Handle(StubRequest Request)
        {
            bool rating = Request.Path.EndsWith("/rating/getRate", StringComparison.OrdinalIgnoreCase);
            if (!Accepted.Contains(Request.BearerToken ?? ""))
                return rating ? StubResponse.Json(401, new { statusCode = "401", message = "Invalid token" })
                              : Error(401, "Unauthorized", "Invalid token");
            JObject body;
            try { body = JObject.Parse(Request.Body); }
            catch { return rating ? StubResponse.Json(400, new { statusCode = "400", message = "Malformed JSON" }) : Error(400, "Bad Request", "Malformed JSON"); }

            string problem = Validate(body, !rating);
            if (rating)
                return problem != null ? StubResponse.Json(400, new { statusCode = "400", message = problem }) : Rate(body);
            if (Request.Path.EndsWith("/shipping/ship", StringComparison.OrdinalIgnoreCase))
                return problem != null ? Error(400, "Bad Request", problem) : Ship(body);
            return StubResponse.Text(404, "Unknown TForce resource " + Request.Path);
        }

        private static StubResponse Error(int Status, string Message, string Description) =>
            StubResponse.Json(Status, new { responseStatus = new { code = Status.ToString(), message = Message, description = Description }, transactionReference = new { transactionId = Guid.NewGuid().ToString() } });

        private static string Validate(JObject Body, bool Shipping)
        {
            string code = (string)Body.SelectToken("requestOptions.serviceCode");
            if (!Services.ContainsKey(code ?? "")) return $"Invalid service code '{code}'";
            foreach (string party in new[] { "shipFrom", "shipTo" })
                if (string.IsNullOrEmpty((string)Body.SelectToken(party + ".address.postalCode"))) return $"{party} postal code is required";
            var commodities = Body["commodities"] as JArray;
            if (commodities == null || commodities.Count == 0) return "At least one commodity is required";
            foreach (var item in commodities)
            {
                if (!decimal.TryParse((string)item["class"], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal cls) || cls <= 0)
                    return $"Invalid freight class '{item["class"]}'";
                if ((decimal?)item.SelectToken("weight.weight") <= 0) return "Commodity weight must be greater than 0";
                if (Shipping && string.IsNullOrEmpty((string)item["description"])) return "Commodity description is required";
            }
            if (Shipping && string.IsNullOrEmpty((string)Body.SelectToken("shipFrom.name"))) return "shipFrom name is required";
            return null;
        }

        /// <summary>The charges of one service: gross by class and weight, fuel and accessorials.</summary>
        public static (List<JObject> Lines, decimal Total, decimal Weight) Price(JObject Body, string ServiceCode)
        {
            // The pricing ignores the ship-from and ship-to addresses; TForce's real tariffs
            // depend on the lane between them.
            decimal gross = 0m, weight = 0m;
            foreach (var item in (JArray)Body["commodities"])
            {
                decimal lbs = (decimal)item.SelectToken("weight.weight");
                if (((string)item.SelectToken("weight.weightUnit") ?? "LBS").StartsWith("K", StringComparison.OrdinalIgnoreCase)) lbs *= 2.20462m;
                decimal cls = decimal.Parse((string)item["class"], System.Globalization.CultureInfo.InvariantCulture);
                weight += lbs;
                gross += lbs / 100m * (8m + cls * 0.12m);
            }
            gross = Math.Round(Math.Max(gross, MinimumCharge) * Services[ServiceCode].Factor, 2);
            var lines = new List<JObject> { Line("LND_GROSS", "Gross charge", gross), Line("FUEL_SUR", "Fuel surcharge", Math.Round(gross * FuelRate, 2)) };
            foreach (string option in (Body.SelectToken("serviceOptions.pickup") ?? new JArray()).Concat(Body.SelectToken("serviceOptions.delivery") ?? new JArray()).Select(X => (string)X))
                if (Accessorials.ContainsKey(option)) lines.Add(Line(option, option, Accessorials[option]));
            return (lines, lines.Sum(L => (decimal)L["value"]), Math.Round(weight, 0));
        }

        private static JObject Line(string Code, string Description, decimal Value) =>
            new JObject { ["code"] = Code, ["description"] = Description, ["value"] = Value, ["unit"] = "USD" };

        private static JObject RateDetail(JObject Body, string Code)
        {
            var price = Price(Body, Code);
            return new JObject
            {
                ["service"] = new JObject { ["code"] = Code, ["description"] = Services[Code].Name },
                ["rate"] = new JArray(price.Lines),
                ["shipmentCharges"] = new JObject { ["total"] = new JObject { ["value"] = price.Total.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), ["currency"] = "USD" } },
                ["shipmentWeights"] = new JObject { ["billable"] = new JObject { ["value"] = price.Weight.ToString(System.Globalization.CultureInfo.InvariantCulture), ["unit"] = "LBS" } },
            };
        }

        private StubResponse Rate(JObject Body)
        {
            var details = Services.Keys.Select(code =>
            {
                var detail = RateDetail(Body, code);
                detail["timeInTransit"] = new JObject { ["value"] = Services[code].Days.ToString(), ["unit"] = "Days" };
                return detail;
            });
            return StubResponse.Json(200, new JObject
            {
                ["summary"] = new JObject { ["responseStatus"] = new JObject { ["code"] = "OK", ["message"] = "Success" }, ["quoteNumber"] = "Q" + DateTime.Now.ToString("yyMMddHHmmssfff") },
                ["detail"] = new JArray(details),
            });
        }

        private StubResponse Ship(JObject Body)
        {
            int n = Interlocked.Increment(ref shipments);
            string pro = (400000000 + n).ToString();
            int bolId = 7000000 + n;
            string code = (string)Body.SelectToken("requestOptions.serviceCode");
            var commodities = ((JArray)Body["commodities"]).Select(C => $"{C["pieces"]} x {C["description"]} class {C["class"]} {C.SelectToken("weight.weight")} LBS").ToList();
            var images = new JArray();
            foreach (var image in (JArray)Body.SelectToken("documents.image") ?? new JArray())
            {
                var lines = new List<string> { (string)image["type"] == "20" ? $"BILL OF LADING {bolId}" : "TFORCE FREIGHT", $"PRO {pro}",
                    $"FROM {Body.SelectToken("shipFrom.name")} {Body.SelectToken("shipFrom.address.city")} {Body.SelectToken("shipFrom.address.postalCode")}",
                    $"TO {Body.SelectToken("shipTo.name")} {Body.SelectToken("shipTo.address.city")} {Body.SelectToken("shipTo.address.postalCode")}" };
                if ((string)image["type"] == "20") lines.AddRange(commodities);
                // Each document is a single page of plain text lines, without the barcodes and
                // layout of TForce's real bill of lading and label.
                images.Add(new JObject { ["type"] = image["type"], ["format"] = image["format"], ["status"] = "10", ["data"] = Convert.ToBase64String(StubPdf.Page(lines)) });
            }
            return StubResponse.Json(200, new JObject
            {
                ["summary"] = new JObject { ["responseStatus"] = new JObject { ["code"] = "OK", ["message"] = "Success" } },
                ["detail"] = new JObject
                {
                    ["bolId"] = bolId,
                    ["pro"] = pro,
                    ["rateDetail"] = new JArray(RateDetail(Body, code)),
                    ["documents"] = new JObject { ["image"] = images },
                },
            });
        }
    }
}
