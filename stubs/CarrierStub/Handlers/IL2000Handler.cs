// Stand-in for IL2000's nsync shipments API: checks the ILToken and answers a posted LTL shipment
// with the freight it computes from the shipment's line items.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CarrierStub
{
    public class IL2000Handler : CarrierHandler
    {
        public override string Prefix => "/nsync/";

        /// <summary>Every shipment posted with an accepted token, as received.</summary>
        public List<JObject> Shipments { get; } = new List<JObject>();
        private int quotes;

        public override StubResponse Handle(StubRequest Request)
        {
            string auth = Request.Headers["Authorization"] ?? "";
            string token = auth.StartsWith("ILToken ") ? auth.Substring(8).Trim() : "";
            if (!Accepted.Contains(token)) return StubResponse.Text(401, "Invalid ILToken");
            if (Request.Method != "POST" || !Request.Path.Equals("/nsync/shipments", StringComparison.OrdinalIgnoreCase))
                return StubResponse.Text(404, "Unknown resource " + Request.Path);

            var shipment = JObject.Parse(Request.Body);
            var items = (JArray)shipment["lineItems"] ?? new JArray();
            if (items.Count == 0) return StubResponse.Json(400, new { message = "At least one line item is required" });
            lock (Shipments) Shipments.Add(shipment);

            // Per line: weight x rate per cwt by class (8 + class x 0.12), pieces counted.
            var lines = items.Select(I => new JObject
            {
                ["nmfcClass"] = I["nmfcClass"],
                ["numberOfPieces"] = I["numberOfPieces"],
                ["weight"] = I["weight"],
                ["cube"] = (int)I["length"] * (int)I["width"] * (int)I["height"] / 1728m,
                ["charge"] = Math.Round((decimal)I["weight"] / 100m * (8m + (decimal)I["nmfcClass"] * 0.12m), 2),
            }).ToList();
            return StubResponse.Json(200, new JObject
            {
                ["quoteId"] = "Q" + Interlocked.Increment(ref quotes),
                ["totalPieces"] = lines.Sum(L => (int)L["numberOfPieces"]),
                ["totalWeight"] = lines.Sum(L => (decimal)L["weight"]),
                ["shipmentCost"] = lines.Sum(L => (decimal)L["charge"]),
                ["lineItems"] = new JArray(lines),
            });
        }
    }
}
