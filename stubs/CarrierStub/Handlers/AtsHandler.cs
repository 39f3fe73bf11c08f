// Stand-in for ATS Healthcare's web service: the ASMX service ATS (SOAP 1.1, positional arguments)
// with Rate, Shipment, VoidShipment, Manifest and ManifestReport, and the label and manifest PDFs
// its answers point at. Logins are "account:username:password"; rates come from a small tariff
// over service, weight, declared value and accessorials, with the destination province's tax
// included, as ATS quotes them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace CarrierStub
{
    public class AtsHandler : CarrierHandler
    {
        public override string Prefix => "/ats/";
        private static readonly XNamespace Ns = "http://tempuri.org/";

        /// <summary>Service code, description, base charge and charge per pound.</summary>
        private static readonly Dictionary<string, (string Name, decimal Base, decimal PerLb)> Services = new Dictionary<string, (string, decimal, decimal)>
        {
            { "REG", ("Regular", 12.50m, 0.40m) },
            { "RUSH", ("Rush", 22.00m, 0.60m) },
            { "SD", ("Same Day", 45.00m, 0.95m) },
        };
        private static readonly Dictionary<string, decimal> Accessorials = new Dictionary<string, decimal>
        {
            { "HD", 6.00m }, { "DG", 35.00m }, { "HS", 18.00m }, { "NS", 0m },
        };
        /// <summary>Tax percentage by destination province; 5 (GST) elsewhere.</summary>
        private static readonly Dictionary<string, decimal> Tax = new Dictionary<string, decimal>
        {
            { "ON", 13m }, { "NB", 15m }, { "NL", 15m }, { "NS", 15m }, { "PE", 15m }, { "QC", 14.975m },
        };
        public const decimal ValueRate = 0.005m;

        private class Issued
        {
            public string Account, Tracking, Service, ToName, ToCity, ToProvince, ToPostalCode, Manifest;
            public int Pieces, Weight;
            public decimal Rate;
        }
        private readonly Dictionary<string, Issued> shipments = new Dictionary<string, Issued>();
        private readonly Dictionary<string, List<Issued>> manifests = new Dictionary<string, List<Issued>>();
        private int issued, closed;

        public override StubResponse Handle(StubRequest Request)
        {
            if (Request.Method == "GET") return Document(Request.Path.Substring(Prefix.Length));
            XElement call;
            try { call = StubSoap.Body(Request); }
            catch { return StubSoap.Fault("Client", "Server was unable to read request."); }
            if (call.Name.Namespace != Ns) return StubSoap.Fault("Client", "Server did not recognize the value of HTTP Header SOAPAction.");
            string account = Arg(call, "Account");
            bool login = Accepted.Contains($"{account}:{Arg(call, "Username")}:{Arg(call, "Password")}");
            switch (call.Name.LocalName)
            {
                case "Rate": return Answer(call, Rate(call, login));
                case "Shipment": return Answer(call, Ship(call, account, login));
                case "VoidShipment": return Answer(call, Void(call, account, login));
                case "Manifest": return Answer(call, Manifest(call, account, login));
                case "ManifestReport": return Answer(call, Report(call, account, login));
            }
            return StubSoap.Fault("Client", "Server did not recognize the value of HTTP Header SOAPAction.");
        }

        private static string Arg(XElement Call, string Name) => (string)Call.Element(Ns + Name) ?? "";

        private static decimal Number(XElement Call, string Name) =>
            decimal.TryParse(Arg(Call, Name), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal n) ? n : 0m;

        private static StubResponse Answer(XElement Call, XElement Result) =>
            StubSoap.Envelope(new XElement(Ns + (Call.Name.LocalName + "Response"), new XElement(Ns + (Call.Name.LocalName + "Result"), Result.Elements())));

        private static XElement Data(params object[] Fields) => new XElement("Data", Fields);

        private static XElement Field(string Name, object Value) => new XElement(Ns + Name, Value);

        /// <summary>The tax-included charge: base and weight by service, declared value, accessorials.</summary>
        public static decimal Price(string Service, decimal Weight, decimal Value, string AccessorialCodes, string Province)
        {
            var service = Services[Service];
            decimal charge = service.Base + Math.Ceiling(Weight) * service.PerLb + Value * ValueRate;
            foreach (string code in AccessorialCodes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                if (Accessorials.ContainsKey(code.Trim())) charge += Accessorials[code.Trim()];
            decimal tax = Tax.TryGetValue(Province, out decimal t) ? t : 5m;
            return Math.Round(charge * (1 + tax / 100m), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>The code and message of a rejected rate or shipment, else null.</summary>
        private static (string Code, string Message)? Check(XElement Call, bool Login)
        {
            if (!Login) return ("001", "Invalid account, username or password.");
            if (!Services.ContainsKey(Arg(Call, "Service"))) return ("002", $"Service {Arg(Call, "Service")} is not available.");
            if (Arg(Call, "ToPostalCode").Trim().Length == 0)
                return ("010", "Entered ZIP Code was not a valid ATS location.  This transaction will not be processed, contact ATS as there has been an error.");
            return null;
        }

        /// <summary>Status is the service code when rated, else "\"message\",code".</summary>
        private XElement Rate(XElement Call, bool Login)
        {
            var problem = Check(Call, Login);
            if (problem != null) return Data(Field("Status", $"\"{problem.Value.Message}\",{problem.Value.Code}"), Field("Rate", 0));
            decimal rate = Price(Arg(Call, "Service"), Number(Call, "Weight"), Number(Call, "Value"), Arg(Call, "Accessorials"), Arg(Call, "ToProvince"));
            return Data(Field("Status", Arg(Call, "Service")), Field("Rate", rate.ToString(CultureInfo.InvariantCulture)));
        }

        private XElement Ship(XElement Call, string Account, bool Login)
        {
            var problem = Check(Call, Login);
            if (problem == null && !(Call.Element(Ns + "Packages")?.Elements(Ns + "Package").Any() ?? false)) problem = ("003", "At least one package is required.");
            if (problem != null) return Data(Field("Status", problem.Value.Code), Field("Message", problem.Value.Message), Field("Rate", 0));
            // Tracking numbers are a fixed start plus a counter kept on this handler instance, so
            // they begin again with each new instance and repeat across runs, where a carrier's
            // tracking numbers stay unique.
            var shipment = new Issued
            {
                Account = Account,
                Tracking = "ATS" + (4100000 + Interlocked.Increment(ref issued)),
                Service = Arg(Call, "Service"),
                ToName = Arg(Call, "ToName"),
                ToCity = Arg(Call, "ToCity"),
                ToProvince = Arg(Call, "ToProvince"),
                ToPostalCode = Arg(Call, "ToPostalCode"),
                Pieces = (int)Number(Call, "Pieces"),
                Weight = (int)Number(Call, "Weight"),
            };
            shipment.Rate = Price(shipment.Service, shipment.Weight, Number(Call, "InsuranceValue"), Arg(Call, "Accessorials"), shipment.ToProvince);
            lock (shipments) shipments[shipment.Tracking] = shipment;
            return Data(Field("Status", "010"), Field("Message", "Shipment created."), Field("Tracking", shipment.Tracking),
                Field("Rate", shipment.Rate.ToString(CultureInfo.InvariantCulture)), Field("Label", $"{BaseUrl}{Prefix}label/{shipment.Tracking}.pdf"));
        }

        private XElement Void(XElement Call, string Account, bool Login)
        {
            if (!Login) return Data(Field("Status", "001"), Field("Message", "Invalid account, username or password."));
            string tracking = Arg(Call, "Tracking");
            lock (shipments)
            {
                if (!shipments.TryGetValue(tracking, out Issued shipment) || shipment.Account != Account)
                    return Data(Field("Status", "100"), Field("Message", $"Shipment {tracking} not found."));
                if (shipment.Manifest != null)
                    return Data(Field("Status", "101"), Field("Message", $"Shipment {tracking} is on manifest {shipment.Manifest} and cannot be voided."));
                shipments.Remove(tracking);
            }
            return Data(Field("Status", "000"), Field("Message", $"Shipment {tracking} voided."));
        }

        /// <summary>Closes the account's open shipments named in Trackings, or all of them when it names none.</summary>
        private XElement Manifest(XElement Call, string Account, bool Login)
        {
            if (!Login) return Data(Field("Status", "001"), Field("Message", "Invalid account, username or password."));
            var named = Call.Element(Ns + "Trackings")?.Elements().Select(X => X.Value).ToList() ?? new List<string>();
            lock (shipments)
            {
                foreach (string tracking in named)
                    if (!shipments.TryGetValue(tracking, out Issued s) || s.Account != Account || s.Manifest != null)
                        return Data(Field("Status", "200"), Field("Message", $"Shipment {tracking} is not open on account {Account}."));
                var open = shipments.Values.Where(S => S.Account == Account && S.Manifest == null && (named.Count == 0 || named.Contains(S.Tracking))).ToList();
                if (open.Count == 0) return Data(Field("Status", "201"), Field("Message", "No shipments to manifest."));
                string manifest = "M" + (880000 + Interlocked.Increment(ref closed));
                foreach (var s in open) s.Manifest = manifest;
                manifests[manifest] = open;
                return Data(Field("Status", "000"), Field("Message", $"{open.Count} shipment(s) manifested."), Field("Manifest", manifest));
            }
        }

        private XElement Report(XElement Call, string Account, bool Login)
        {
            if (!Login) return Data(Field("Status", "001"), Field("Message", "Invalid account, username or password."));
            string manifest = Arg(Call, "Manifest");
            lock (shipments)
                if (!manifests.TryGetValue(manifest, out var list) || list.Any(S => S.Account != Account))
                    return Data(Field("Status", "300"), Field("Message", $"Manifest {manifest} not found."));
            return Data(Field("Status", "000"), Field("Manifest", $"{BaseUrl}{Prefix}manifest/{manifest}.pdf"));
        }

        /// <summary>GET label/&lt;tracking&gt;.pdf (a 4x4 inch label) or manifest/&lt;number&gt;.pdf.</summary>
        private StubResponse Document(string Path)
        {
            string id = System.IO.Path.GetFileNameWithoutExtension(Path);
            lock (shipments)
            {
                if (Path.StartsWith("label/") && shipments.TryGetValue(id, out Issued s))
                    return Pdf(StubPdf.Page(new[] { "ATS HEALTHCARE", $"{Services[s.Service].Name.ToUpper()}  {s.Tracking}",
                        $"TO {s.ToName}", $"{s.ToCity} {s.ToProvince} {s.ToPostalCode}", $"{s.Pieces} PCS  {s.Weight} LB" }, 288, 288));
                if (Path.StartsWith("manifest/") && manifests.TryGetValue(id, out var list))
                    return Pdf(StubPdf.Page(new[] { $"ATS HEALTHCARE MANIFEST {id}", $"ACCOUNT {list[0].Account}" }
                        .Concat(list.Select(S => $"{S.Tracking}  {S.Pieces} PCS  {S.Weight} LB  {S.ToName} {S.ToCity}"))
                        .Concat(new[] { $"{list.Count} SHIPMENT(S)  {list.Sum(S => S.Pieces)} PCS" })));
            }
            return StubResponse.Text(404, "Not found: " + Path);
        }

        private static StubResponse Pdf(byte[] Data) => new StubResponse { Status = 200, ContentType = "application/pdf", Body = Data };
    }
}
