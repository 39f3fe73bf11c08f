// Stand-in for GLS's web service, the GLS US REST API under /Rest/v1: GET token hands out a Token
// and its TokenExpiry in response headers for good Username/Password headers; every other call
// must carry a live Token header. RatesAndTransitTimes prices each service from weight, dimensions,
// distance and options; POST Shipment issues tracking numbers with a ZPL or PDF label made from the
// request; DELETE Shipment removes a shipment it issued and answers an error for any other.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CarrierStub
{
    public class GlsHandler : CarrierHandler
    {
        public override string Prefix => "/Rest/v1/";

        /// <summary>Service code, name, base charge, charge per pound and days in transit.</summary>
        private static readonly Dictionary<string, (string Name, decimal Base, decimal PerLb, int Days)> Services = new Dictionary<string, (string, decimal, decimal, int)>
        {
            { "CPS", ("GLS Ground", 6.50m, 0.45m, 2) },
            { "PDS", ("GLS Priority Overnight", 14.00m, 1.10m, 1) },
            { "EPS", ("GLS Early Priority Overnight", 24.00m, 1.30m, 1) },
            { "NPS", ("GLS Noon Priority Overnight", 18.00m, 1.20m, 1) },
            { "SDS", ("GLS Saturday Delivery", 29.00m, 1.40m, 1) },
        };
        public const decimal FuelRate = 0.15m;
        public const decimal DimDivisor = 166m;
        public const decimal CodFee = 12.00m;
        private static readonly Dictionary<string, decimal> SignatureFees = new Dictionary<string, decimal> { { "SIG_REQD", 3.50m }, { "ADULT_SIG_REQD", 6.00m } };
        public const decimal ResidentialFee = 4.25m;
        public static readonly TimeSpan TokenLife = TimeSpan.FromHours(1);

        /// <summary>
        /// Tokens and shipments live only in this handler's memory, so a restart of the stub
        /// forgets every issued token and shipment, unlike the real service.
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTime> tokens = new ConcurrentDictionary<string, DateTime>();
        private readonly ConcurrentDictionary<string, string> shipments = new ConcurrentDictionary<string, string>();
        private int issued;
        /// <summary>GET token: a Token and its TokenExpiry in the response headers, for good Username/Password headers.</summary>
        private StubResponse Token(StubRequest Request)
        {
            if (Request.Method != "GET") return Error(405, "Method Not Allowed", "405", "Use GET to request a token");
            if (!Accepted.Contains((Request.Headers["Username"] ?? "") + ":" + (Request.Headers["Password"] ?? "")))
                return Error(401, "Unauthorized", "401", "Invalid username or password");
            string token = Guid.NewGuid().ToString("N").ToUpperInvariant();
            DateTime expiry = DateTime.Now.Add(TokenLife);
            tokens[token] = expiry;
            var response = StubResponse.Json(200, new JObject { ["StatusCode"] = 200, ["StatusDescription"] = "OK", ["ErrorCount"] = 0, ["ErrorDetail"] = new JArray() });
            response.Headers["Token"] = token;
            response.Headers["TokenExpiry"] = expiry.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
            return response;
        }

        public override StubResponse Handle(StubRequest Request)
        {
            string resource = Request.Path.Substring(Prefix.Length);
            if (resource.Equals("token", StringComparison.OrdinalIgnoreCase)) return Token(Request);
            string token = Request.Headers["Token"] ?? "";
            if (!(Accepted.Contains(token) || (tokens.TryGetValue(token, out DateTime expiry) && expiry > DateTime.Now)))
                return Error(401, "Unauthorized", "401", "Invalid or expired token");
            JObject body;
            try { body = JObject.Parse(Request.Body); }
            catch { return Error(400, "Bad Request", "400", "Malformed JSON"); }
            if (string.IsNullOrEmpty((string)body["AccountNumber"])) return Error(400, "Bad Request", "ACCT", "AccountNumber is required");

            if (resource.Equals("RatesAndTransitTimes", StringComparison.OrdinalIgnoreCase) && Request.Method == "POST") return Rate(body);
            if (resource.Equals("Shipment", StringComparison.OrdinalIgnoreCase) && Request.Method == "POST") return Ship(body);
            if (resource.Equals("Shipment", StringComparison.OrdinalIgnoreCase) && Request.Method == "DELETE") return Delete(body);
            return Error(404, "Not Found", "404", $"No resource {Request.Method} {Request.Path}");
        }

        /// <summary>The GLS error shape: status, error count and details.</summary>
        private static StubResponse Error(int Status, string Description, string Code, string Detail) =>
            StubResponse.Json(Status, new JObject
            {
                ["StatusCode"] = Status,
                ["StatusDescription"] = Description,
                ["ErrorCount"] = 1,
                ["ErrorDetail"] = new JArray(new JObject { ["ErrorCode"] = Code, ["ErrorDescription"] = Detail }),
            });

        private static StubResponse Ok(JObject Answer)
        {
            Answer["StatusCode"] = 200;
            Answer["StatusDescription"] = "OK";
            Answer["ErrorCount"] = 0;
            Answer["ErrorDetail"] = new JArray();
            return StubResponse.Json(200, Answer);
        }

        /// <summary>Zone 1 to 8 from the distance between the first three digits of the ZIP codes.</summary>
        private static int Zone(string From, string To)
        {
            if (!int.TryParse(new string((From ?? "").Take(3).ToArray()), out int from) || !int.TryParse(new string((To ?? "").Take(3).ToArray()), out int to)) return 0;
            // The zone comes from the numeric gap between three-digit ZIP prefixes, one zone per
            // 100, capped at 8, rather than a carrier zone chart. For example, 100 to 945 gives 1
            // + 845 / 100 = 9, capped to 8.
            return Math.Min(8, 1 + Math.Abs(from - to) / 100);
        }

        /// <summary>
        /// The charges of one package: transport by billable weight (the weight or L x W x H / 166,
        /// whichever is more, a started pound counting as a pound) and zone, fuel, insurance over the
        /// first 100 of declared value, COD fee, and residential and signature fees.
        /// </summary>
        public static JObject Price(string Service, decimal Weight, JToken Dimensions, int Zone, JToken Options)
        {
            decimal billable = Weight;
            if (Dimensions != null)
                billable = Math.Max(billable, (decimal)Dimensions["Length"] * (decimal)Dimensions["Width"] * (decimal)Dimensions["Height"] / DimDivisor);
            billable = Math.Ceiling(billable);
            decimal transport = Math.Round((Services[Service].Base + Services[Service].PerLb * billable) * (1m + 0.10m * (Zone - 1)), 2);
            decimal fuel = Math.Round(transport * FuelRate, 2);
            decimal declared = (decimal?)Options["DeclaredValue"] ?? 0m;
            decimal insurance = declared > 100m ? Math.Ceiling((declared - 100m) / 100m) * 1.00m : 0m;
            JToken cod = Options["CODValue"];
            decimal codCharge = cod != null && (cod.Type == JTokenType.Boolean ? (bool)cod : (decimal)cod > 0m) ? CodFee : 0m;
            var other = new JArray();
            if ((string)Options["DeliveryAddressType"] == "R") other.Add(new JObject { ["Code"] = "RES", ["Fee"] = ResidentialFee });
            if (SignatureFees.TryGetValue((string)Options["SignatureCode"] ?? "", out decimal fee)) other.Add(new JObject { ["Code"] = (string)Options["SignatureCode"] == "SIG_REQD" ? "SIG" : "ASIG", ["Fee"] = fee });
            return new JObject
            {
                ["TransportationCharge"] = transport,
                ["FuelSurcharge"] = fuel,
                ["InsuranceCharge"] = insurance,
                ["CODCharge"] = codCharge,
                ["OtherCharge"] = other,
                ["TotalCharge"] = transport + fuel + insurance + codCharge + other.Sum(O => (decimal)O["Fee"]),
                ["BillableWeight"] = billable,
            };
        }

        private StubResponse Rate(JObject Body)
        {
            if (!((decimal?)Body["PackageWeight"] > 0m)) return Error(400, "Bad Request", "WGT", "PackageWeight must be greater than 0");
            int zone = Zone((string)Body["OriginZip"], (string)Body["DestinationZip"]);
            if (zone == 0) return Error(400, "Bad Request", "ZIP", "OriginZip and DestinationZip are required");
            DateTime shipDate = DateTime.TryParse((string)Body["ShipDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : DateTime.Today;
            var types = Services.Select(S => new JObject
            {
                ["ServiceCode"] = S.Key,
                ["ServiceDescription"] = S.Value.Name,
                ["DeliveryDate"] = shipDate.AddDays(S.Value.Days + zone / 4).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                ["ShipmentCharges"] = Price(S.Key, (decimal)Body["PackageWeight"], Body["PackageDimension"], zone, Body),
            });
            return Ok(new JObject { ["OriginZip"] = Body["OriginZip"], ["DestinationZip"] = Body["DestinationZip"], ["DeliveryServiceTypes"] = new JArray(types) });
        }

        private StubResponse Ship(JObject Body)
        {
            var shipment = Body["Shipment"] as JObject;
            if (shipment == null) return Error(400, "Bad Request", "SHP", "Shipment is required");
            string service = (string)shipment["ServiceCode"] ?? "";
            if (!Services.ContainsKey(service)) return Error(400, "Bad Request", "SVC", $"Invalid ServiceCode '{service}'");
            if (string.IsNullOrEmpty((string)shipment["ShipToCompany"]) && string.IsNullOrEmpty((string)shipment["ShipToAttention"])) return Error(400, "Bad Request", "SHIPTO", "ShipToCompany or ShipToAttention is required");
            if (string.IsNullOrEmpty((string)shipment["DeliveryAddress1"])) return Error(400, "Bad Request", "ADDR", "DeliveryAddress1 is required");
            if (!((decimal?)shipment["Weight"] > 0m)) return Error(400, "Bad Request", "WGT", "Weight must be greater than 0");
            int zone = Zone((string)shipment["PickupZip"], (string)shipment["DeliveryZip"]);
            if (zone == 0) return Error(400, "Bad Request", "ZIP", "PickupZip and DeliveryZip are required");
            string labelType = (string)shipment["ShipmentLabelType"] ?? "";
            if (!new[] { "ZPL_SHORT_LABEL", "ZPL_LONG_LABEL", "PDF_4X5LABEL", "PAPER_LABEL" }.Contains(labelType)) return Error(400, "Bad Request", "LBL", $"Invalid ShipmentLabelType '{labelType}'");

            // Tracking numbers here are sequential from a fixed base and restart from that base
            // whenever the stub restarts.
            string tracking = (540000000000L + Interlocked.Increment(ref issued)).ToString(CultureInfo.InvariantCulture);
            shipments[tracking] = (string)Body["AccountNumber"];
            JObject charges = Price(service, (decimal)shipment["Weight"], shipment["Dimensions"], zone, shipment);
            var lines = new List<string>
            {
                Services[service].Name.ToUpperInvariant(), $"TRACKING {tracking}", $"REF {shipment["ShipmentReference"]} {shipment["TrackingNumber"]}",
                $"FROM {shipment["ShipperCompany"]} {shipment["PickupCity"]} {shipment["PickupState"]} {shipment["PickupZip"]}",
                $"TO {shipment["ShipToCompany"]} {shipment["ShipToAttention"]}", $"{shipment["DeliveryAddress1"]} {shipment["DeliveryAddress2"]}".Trim(),
                $"{shipment["DeliveryCity"]} {shipment["DeliveryState"]} {shipment["DeliveryZip"]}",
                $"WEIGHT {charges["BillableWeight"]} LBS ZONE {zone} {shipment["SignatureCode"]}",
            };
            var answer = new JObject { ["TrackingNumber"] = tracking, ["ServiceCode"] = service, ["ShipmentCharges"] = charges };
            // The label is a plain text layout with one Code 128 barcode built from the request
            // fields, not a carrier-formatted GLS label.
            if (labelType.StartsWith("ZPL"))
                answer["ThermalLabel"] = "^XA^CI28" + string.Concat(lines.Select((L, I) => $"^FO40,{40 + I * 50}^A0N,30,30^FD{L}^FS")) +
                    $"^FO40,{60 + lines.Count * 50}^BCN,120,Y,N,N^FD{tracking}^FS^XZ";
            else
                answer["PaperLabel"] = Convert.ToBase64String(labelType == "PAPER_LABEL" ? StubPdf.Page(lines, 612, 792) : StubPdf.Page(lines, 288, 360));
            return Ok(answer);
        }

        private StubResponse Delete(JObject Body)
        {
            string tracking = (string)Body["TrackingNumber"] ?? "";
            if (!shipments.TryGetValue(tracking, out string account) || account != (string)Body["AccountNumber"])
                return Error(404, $"Shipment {tracking} not found for account {Body["AccountNumber"]}", "404", "Shipment not found");
            shipments.TryRemove(tracking, out _);
            return Ok(new JObject { ["TrackingNumber"] = tracking, ["Message"] = "Shipment deleted" });
        }
    }
}
