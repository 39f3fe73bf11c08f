// Stand-in for R+L Carriers' RateQuote API: checks the apiKey and prices the quote from the
// items' class and weight and the additional services asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CarrierStub
{
    public class RLHandler : CarrierHandler
    {
        public override string Prefix => "/RateQuote";

        public const decimal Discount = 0.70m;
        public const decimal FuelRate = 0.255m;
        private static readonly Dictionary<string, (string Code, string Title, decimal Amount)> Services = new Dictionary<string, (string, string, decimal)>
        {
            { "DestinationLiftgate", ("LGATE", "Liftgate Service", 85m) },
            { "InsideDelivery", ("INSIDE", "Inside Delivery", 110m) },
        };
        private static readonly CultureInfo US = new CultureInfo("en-US");

        public override StubResponse Handle(StubRequest Request)
        {
            if (!Accepted.Contains(Request.Headers["apiKey"] ?? "")) return Errors(401, "Invalid API key");
            var quote = JObject.Parse(Request.Body)["RateQuote"];
            var items = quote?["Items"] as JArray;
            if (items == null || items.Count == 0) return Errors(400, "At least one item is required");
            foreach (string end in new[] { "Origin", "Destination" })
                if (((string)quote[end]?["CountryCode"] ?? "").Length != 3) return Errors(400, $"{end} country must be an ISO3 code");
            decimal gross = 0m;
            foreach (var item in items)
            {
                if (!decimal.TryParse((string)item["Class"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal cls)) return Errors(400, $"Invalid class '{item["Class"]}'");
                // Charges here come only from each item's class and weight, with the origin and
                // destination ignored; R+L's real rates also depend on the lane between them.
                gross += decimal.Parse((string)item["Weight"], CultureInfo.InvariantCulture) / 100m * (8m + cls * 0.12m);
            }
            gross = Math.Round(gross, 2);
            decimal discount = Math.Round(gross * Discount, 2), freight = gross - discount, fuel = Math.Round(freight * FuelRate, 2);
            var charges = new JArray(Charge("GROSS", "Gross Charge", gross), Charge("DISCNT", "Discount", discount), Charge("DISCNF", "Discounted Freight", freight),
                Charge("FUEL", "Fuel Surcharge", fuel, (FuelRate * 100).ToString("0.0", CultureInfo.InvariantCulture) + "%"));
            decimal net = freight + fuel;
            foreach (string service in ((JArray)quote["AdditionalServices"] ?? new JArray()).Select(S => (string)S))
                if (Services.TryGetValue(service, out var s)) { charges.Add(Charge(s.Code, s.Title, s.Amount)); net += s.Amount; }
            charges.Add(Charge("NET", "Net Charge", net));
            // Transit days come from a fixed formula on the item count rather than from the lane,
            // as they do with the real service.
            return StubResponse.Json(200, new JObject
            {
                ["Code"] = 200,
                ["Errors"] = new JArray(),
                ["RateQuote"] = new JObject
                {
                    ["Charges"] = charges,
                    ["ServiceLevels"] = new JArray(new JObject { ["Code"] = "STD", ["Title"] = "Standard", ["ServiceDays"] = 3 + items.Count / 20 },
                        new JObject { ["Code"] = "GSDS", ["Title"] = "Guaranteed", ["ServiceDays"] = 2 }),
                },
            });
        }

        private static JObject Charge(string Type, string Title, decimal Amount, string Rate = "") =>
            new JObject { ["Type"] = Type, ["Title"] = Title, ["Amount"] = Amount.ToString("C", US), ["Rate"] = Rate };

        private static StubResponse Errors(int Code, string Message) =>
            StubResponse.Json(Code, new JObject { ["Code"] = Code, ["Errors"] = new JArray(new JObject { ["ErrorMessage"] = Message }) });
    }
}
