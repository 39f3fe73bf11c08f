// Stand-in for Intelcom's v2 API: package labels (served as PDFs at the url it returns) and
// bookings of shipped packages, behind an x-api-key.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CarrierStub
{
    public class IntelcomHandler : CarrierHandler
    {
        public override string Prefix => "/v2/";

        private readonly Dictionary<string, byte[]> labels = new Dictionary<string, byte[]>();
        /// <summary>Booked manifests, as received.</summary>
        public List<JObject> Bookings { get; } = new List<JObject>();

        public override StubResponse Handle(StubRequest Request)
        {
            if (Request.Method == "GET" && Request.Path.StartsWith("/v2/labels/"))
            {
                string id = Request.Path.Substring("/v2/labels/".Length).Replace(".pdf", "");
                lock (labels)
                    return labels.TryGetValue(id, out byte[] pdf) ? new StubResponse { Status = 200, ContentType = "application/pdf", Body = pdf } : StubResponse.Text(404, "No label " + id);
            }
            if (!Accepted.Contains(Request.Headers["x-api-key"] ?? "")) return Error(401, "Invalid API key");
            JObject body = JObject.Parse(Request.Body);
            if (Request.Path == "/v2/packagelabel") return Label(body);
            if (Request.Path == "/v2/bookings") return Booking(body);
            return Error(404, "Unknown resource " + Request.Path);
        }

        private static StubResponse Error(int Code, string Message) => StubResponse.Json(Code, new { code = Code, message = Message });

        private StubResponse Label(JObject Body)
        {
            string id = (string)Body["clientTrackingID"];
            foreach (string field in new[] { "zipCode", "city", "addressLine1" })
                if (string.IsNullOrEmpty((string)Body["shipTo"]?[field])) return Error(400, $"shipTo.{field} is required");
            if (string.IsNullOrEmpty(id)) return Error(400, "clientTrackingID is required");
            lock (labels)
            {
                if (labels.ContainsKey(id)) return Error(409, $"Tracking ID {id} already exists");
                labels[id] = StubPdf.Page(new[] { "INTELCOM", id, (string)Body["shipTo"]["fullName"], (string)Body["shipTo"]["addressLine1"],
                    $"{Body["shipTo"]["city"]} {Body["shipTo"]["province"]} {Body["shipTo"]["zipCode"]}", $"{Body["package"]?["weight"]?["value"]} lb" });
            }
            return StubResponse.Json(200, new JObject
            {
                ["context"] = new JObject { ["clientTrackingID"] = id },
                ["url"] = $"{BaseUrl}/v2/labels/{id}.pdf",
            });
        }

        private StubResponse Booking(JObject Body)
        {
            var packages = Body["shipments"].SelectMany(S => S["packages"]).ToList();
            lock (labels)
            {
                var unknown = packages.Select(P => (string)P["tracking_ID"]).FirstOrDefault(T => !labels.ContainsKey(T ?? ""));
                if (packages.Count == 0 || unknown != null) return Error(400, packages.Count == 0 ? "No packages to book" : $"Unknown tracking ID {unknown}");
            }
            lock (Bookings) Bookings.Add(Body);
            return StubResponse.Json(200, new JObject
            {
                ["booking_number"] = "B" + Bookings.Count.ToString("00000"),
                ["client_booking_number"] = Body["client_booking_number"],
                ["pieces"] = packages.Count,
            });
        }
    }
}
