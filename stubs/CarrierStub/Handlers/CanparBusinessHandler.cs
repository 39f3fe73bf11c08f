// Stand-in for Canpar's web service CanshipBusinessService (SOAP 1.1): processShipment checks the
// shipment (the service's error list), issues a shipment id and a barcode per package;
// getLabelsAdvancedV2 draws those labels from the shipment as ZPL (FORMAT=ZEBRA), PDF or thermal
// PNG; voidShipment removes a shipment it issued; endOfDay closes the shipper's shipments of the
// day under a new manifest number and getManifest lists them in a PDF. Bad logins answer the
// service's error.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using static CarrierStub.CanparRatingHandler;
using static CarrierStub.StubSoap;

namespace CarrierStub
{
    public class CanparBusinessHandler : CarrierHandler
    {
        public override string Prefix => "/canshipws/services/CanshipBusinessService";

        public static readonly XNamespace WsBusiness = "http://ws.business.canshipws.canpar.com";

        private class Issued
        {
            public int Id;
            public string ShipperNum, Service, Manifest;
            public DateTime Date;
            public XElement Shipment;
            public List<(int Id, string Barcode, decimal Weight)> Packages = new List<(int, string, decimal)>();
        }

        /// <summary>
        /// Shipments and manifests live only in these dictionaries of one handler. Ids count up
        /// from the starting values of lastShipment, lastPackage and lastManifest, so they begin
        /// again with each new handler, unlike Canpar's service, which keeps its records.
        /// </summary>
        private readonly Dictionary<int, Issued> shipments = new Dictionary<int, Issued>();
        private readonly Dictionary<string, List<Issued>> manifests = new Dictionary<string, List<Issued>>();
        private int lastShipment = 40000000, lastPackage, lastManifest = 700000;

        public override StubResponse Handle(StubRequest Request)
        {
            XElement call;
            try { call = StubSoap.Body(Request); }
            catch { return StubSoap.Fault("Client", "Malformed SOAP request"); }
            XElement rq = Child(call, "request");
            bool login = Accepted.Contains(Value(rq, "user_id") + ":" + Value(rq, "password"));
            List<XElement> answer;
            lock (shipments)
            {
                switch (call.Name.LocalName)
                {
                    case "processShipment": answer = ProcessShipment(rq, login); break;
                    case "getLabelsAdvancedV2": answer = login ? Labels(rq) : Error(BadLogin); break;
                    case "voidShipment": answer = login ? Void(rq) : Error(BadLogin); break;
                    case "endOfDay": answer = login ? EndOfDay(rq) : Error(BadLogin); break;
                    case "getManifest": answer = login ? Manifest(rq) : Error(BadLogin); break;
                    default: return StubSoap.Fault("Client", "Unknown operation " + call.Name.LocalName);
                }
            }
            return StubSoap.Envelope(new XElement(WsBusiness + call.Name.LocalName + "Response", new XElement(WsBusiness + "return", answer)));
        }

        private static List<XElement> Error(string Message) => new List<XElement> { new XElement(WsDto + "error", Message) };

        private List<XElement> ProcessShipment(XElement Rq, bool Login)
        {
            XElement shipment = Child(Rq, "shipment");
            string problem = Login ? Validate(shipment) : BadLogin;
            if (problem != null)
                return new List<XElement> { new XElement(WsDto + "processShipmentResult", new XElement(WsDto + "errors", problem)) };

            var issued = new Issued
            {
                Id = ++lastShipment,
                ShipperNum = Value(shipment, "shipper_num"),
                Service = Value(shipment, "service_type"),
                Date = DateTime.TryParse(Value(shipment, "shipping_date"), out DateTime date) ? date.Date : DateTime.Today,
                Shipment = shipment,
            };
            var packages = new List<XElement>();
            foreach (XElement package in shipment.Elements().Where(X => X.Name.LocalName == "packages"))
            {
                int id = ++lastPackage;
                string barcode = $"D{issued.ShipperNum.PadLeft(8, '0')}{id:D10}001";
                issued.Packages.Add((id, barcode, Number(package, "reported_weight")));
                packages.Add(new XElement(Dto + "packages", new XElement(Dto + "barcode", barcode), new XElement(Dto + "id", id),
                    new XElement(Dto + "reported_weight", Value(package, "reported_weight"))));
            }
            shipments.Add(issued.Id, issued);
            return new List<XElement> { new XElement(WsDto + "processShipmentResult", new XElement(WsDto + "shipment",
                new XElement(Dto + "id", issued.Id), packages,
                new XElement(Dto + "service_type", issued.Service), new XElement(Dto + "shipper_num", issued.ShipperNum))) };
        }

        private List<XElement> Labels(XElement Rq)
        {
            if (!int.TryParse(Value(Rq, "id"), out int id) || !shipments.TryGetValue(id, out Issued issued))
                return Error($"Shipment {Value(Rq, "id")} not found.");
            var parameters = Rq.Elements().Where(X => X.Name.LocalName == "parameters").ToDictionary(P => Value(P, "key").ToUpper(), P => Value(P, "value").ToUpper());
            parameters.TryGetValue("FORMAT", out string format);
            if (format == null) format = parameters.TryGetValue("TYPE", out string type) && type == "THERMAL" ? "PNG" : "PDF";
            XElement to = Child(issued.Shipment, "delivery_address"), from = Child(issued.Shipment, "pickup_address");
            var labels = new List<XElement>();
            for (int i = 0; i < issued.Packages.Count; i++)
            {
                var lines = new List<string> { $"CANPAR {Services[issued.Service].Name.ToUpper()}", $"FROM: {Value(from, "name")}, {Value(from, "city")} {Value(from, "province")} {Value(from, "postal_code")}",
                    $"TO: {Value(to, "name")}", Value(to, "attention"), Value(to, "address_line_1"), $"{Value(to, "city")} {Value(to, "province")} {Value(to, "postal_code")}",
                    $"PKG {i + 1} OF {issued.Packages.Count}  {issued.Packages[i].Weight} LB  SHIPMENT {issued.Id}", issued.Packages[i].Barcode };
                byte[] label;
                // Labels are the text lines drawn as ZPL with a Code 128 barcode, as a PDF page or
                // as a PNG, not Canpar's label layout. A FORMAT other than ZEBRA or PDF falls
                // through to the PNG branch.
                if (format == "ZEBRA")
                    label = Encoding.ASCII.GetBytes("^XA^CI28\n" + string.Concat(lines.Take(lines.Count - 1).Select((L, n) => $"^FO40,{40 + n * 50}^A0N,36,36^FD{L}^FS\n")) +
                        $"^FO40,{60 + lines.Count * 50}^BY3^BCN,200,Y,N,N^FD{issued.Packages[i].Barcode}^FS\n^XZ\n");
                else if (format == "PDF")
                    label = StubPdf.Page(lines);
                else
                    label = Png(lines);
                labels.Add(new XElement(WsDto + "labels", Convert.ToBase64String(label)));
            }
            return labels;
        }

        /// <summary>A 4 x 6 in thermal label at 300 dpi with the lines of text.</summary>
        private static byte[] Png(List<string> Lines)
        {
            using (var bitmap = new Bitmap(1200, 1800))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 36, GraphicsUnit.Pixel))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                for (int n = 0; n < Lines.Count; n++)
                    graphics.DrawString(Lines[n], font, Brushes.Black, 45, 45 + n * 60);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        private List<XElement> Void(XElement Rq)
        {
            if (!int.TryParse(Value(Rq, "id"), out int id) || !shipments.TryGetValue(id, out Issued issued))
                return Error($"Shipment {Value(Rq, "id")} not found.");
            if (issued.Manifest != null)
                return Error($"Shipment {id} is on manifest {issued.Manifest} and cannot be voided.");
            shipments.Remove(id);
            return new List<XElement>();
        }

        private List<XElement> EndOfDay(XElement Rq)
        {
            DateTime date = DateTime.TryParse(Value(Rq, "date"), out DateTime d) ? d.Date : DateTime.Today;
            string shipper = Value(Rq, "shipper_num");
            var closing = shipments.Values.Where(S => S.ShipperNum == shipper && S.Manifest == null && S.Date == date).ToList();
            if (closing.Count == 0)
                return Error($"No shipments to close for shipper {shipper} on {date:yyyy-MM-dd}.");
            string manifest = (++lastManifest).ToString();
            foreach (var s in closing) s.Manifest = manifest;
            manifests.Add(manifest, closing);
            return new List<XElement> { new XElement(WsDto + "manifest_num", manifest) };
        }

        private List<XElement> Manifest(XElement Rq)
        {
            string number = Value(Rq, "manifest_num");
            if (!manifests.TryGetValue(number, out List<Issued> closed) || closed[0].ShipperNum != Value(Rq, "shipper_num"))
                return Error($"Manifest {number} not found.");
            var lines = new List<string> { $"CANPAR MANIFEST {number}", $"SHIPPER {closed[0].ShipperNum}  DATE {closed[0].Date:yyyy-MM-dd}" };
            foreach (var s in closed)
            {
                XElement to = Child(s.Shipment, "delivery_address");
                lines.Add($"SHIPMENT {s.Id}  {Services[s.Service].Name}  {Value(to, "name")}, {Value(to, "city")} {Value(to, "province")}");
                if (Value(Rq, "type") == "D")
                    lines.AddRange(s.Packages.Select(P => $"    {P.Barcode}  {P.Weight} LB"));
            }
            lines.Add($"TOTAL {closed.Count} SHIPMENTS, {closed.Sum(S => S.Packages.Count)} PACKAGES, {closed.Sum(S => S.Packages.Sum(P => P.Weight))} LB");
            return new List<XElement> { new XElement(WsDto + "manifest", Convert.ToBase64String(StubPdf.Page(lines, 612, 792))) };
        }
    }
}
