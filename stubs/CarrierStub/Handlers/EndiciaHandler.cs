// Stand-in for Endicia's web service, the Endicia Label Server (ASMX, SOAP 1.1) at
// /LabelService/EwsLabelService.asmx. Every call carries an AccountID and PassPhrase that must be
// one of the accepted "account:passphrase" pairs, else it answers the bad pass phrase status.
// CalculatePostageRate prices the piece from weight (or dimensional weight), zone, mail class,
// mailpiece shape and special services; GetPostageLabel does the same, takes the postage from the
// account's balance, issues a tracking number and answers a label in the image format asked for
// (PDF, ZPLII, EPL2, PNG, GIF, JPEG) made from the request, with its customs lines; GetRefund
// approves the refund of pieces it issued and denies any other; GetSCAN makes the SCAN form (a
// PDF) of the shipped pieces; ValidateAddress normalises a complete US address and rejects an
// incomplete one; BuyPostage raises the account's postage balance.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using static CarrierStub.StubSoap;

namespace CarrierStub
{
    /// <summary>
    /// Imitates the Endicia Label Server SOAP calls and keeps all state in memory. Each call's
    /// AccountID and PassPhrase are checked against Accepted before the operation runs, and a
    /// refused call still gets the operation's normal response wrapper with status 1001. Price
    /// serves both rating and labelling, so a label costs what the rate call quoted. Label takes
    /// the postage from the balances map and records the piece, Refund removes a piece of the same
    /// account and credits its postage back, Scan marks pieces with a submission number and
    /// Recredit adds to the balance. Rates, zones, tracking numbers and address corrections come
    /// from fixed tables and formulas, not from postal data.
    /// </summary>
    public class EndiciaHandler : CarrierHandler
    {
        public override string Prefix => "/LabelService/";
        public static readonly XNamespace Ns = "www.envmgr.com/LabelService";

        /// <summary>Mail class: base postage of the first pound, postage of each further pound, international, heaviest pound.</summary>
        private static readonly Dictionary<string, (decimal Base, decimal PerLb, bool International, int MaxLb)> MailClasses = new Dictionary<string, (decimal, decimal, bool, int)>
        {
            { "Priority", (8.00m, 0.95m, false, 70) },
            { "PriorityExpress", (26.00m, 2.40m, false, 70) },
            { "GroundAdvantage", (5.20m, 0.70m, false, 70) },
            { "MediaMail", (4.00m, 0.70m, false, 70) },
            { "PriorityMailInternational", (45.00m, 3.10m, true, 66) },
            { "PriorityMailExpressInternational", (62.00m, 3.90m, true, 66) },
            { "FirstClassPackageInternationalService", (16.00m, 6.50m, true, 4) },
        };
        /// <summary>Flat rate shapes, priced the same for any weight and zone by Priority Mail (Express costs three times as much).</summary>
        private static readonly Dictionary<string, decimal> FlatRates = new Dictionary<string, decimal>
        {
            { "FlatRateEnvelope", 9.85m }, { "SmallFlatRateBox", 10.40m }, { "MediumFlatRateBox", 17.60m }, { "LargeFlatRateBox", 24.75m },
        };
        /// <summary>Special service fees; insurance is InsurancePer100 for each started 100 of insured value.</summary>
        private static readonly Dictionary<string, decimal> Fees = new Dictionary<string, decimal>
        {
            { "SignatureConfirmation", 3.65m }, { "AdultSignature", 8.40m }, { "CertifiedMail", 4.40m }, { "RegisteredMail", 15.75m },
        };
        public const decimal InsurancePer100 = 2.75m;
        /// <summary>Zones raise the postage by this share each; international zones: CA 1, MX 2, elsewhere 5.</summary>
        public const decimal ZoneStep = 0.08m;
        public const decimal DimDivisor = 166m;
        /// <summary>
        /// Any account the stub has not seen yet starts with this balance, so a new account can buy
        /// labels without BuyPostage; balances last only as long as the handler.
        /// </summary>
        public const decimal OpeningBalance = 500.00m;

        public const int BadPassPhrase = 1001, ElementNotAllowed = 1002, InvalidValue = 1003, InsufficientPostage = 1004, CustomsIncomplete = 1005, AddressIncomplete = 1006;

        private class Piece
        {
            public string Account, MailClass, Scan;
            public decimal Postage;
        }
        private readonly ConcurrentDictionary<string, Piece> pieces = new ConcurrentDictionary<string, Piece>();
        private readonly ConcurrentDictionary<string, decimal> balances = new ConcurrentDictionary<string, decimal>();
        private int issued, scans;

        public override StubResponse Handle(StubRequest Request)
        {
            XElement call;
            try { call = StubSoap.Body(Request); }
            catch { return StubSoap.Fault("Client", "Server was unable to read request."); }
            XElement rq = call.Elements().FirstOrDefault();
            if (rq == null) return StubSoap.Fault("Client", "Server was unable to read request.");
            string account = V(rq.Element(Ns + "CertifiedIntermediary") ?? rq, "AccountID");
            string phrase = V(rq.Element(Ns + "CertifiedIntermediary") ?? rq, "PassPhrase");
            bool known = Accepted.Contains($"{account}:{phrase}");
            switch (call.Name.LocalName)
            {
                case "CalculatePostageRate":
                    return Answer(call, "PostageRateResponse", known ? Rate(rq) : Refused());
                case "GetPostageLabel":
                    return Answer(call, "LabelRequestResponse", known ? Label(rq, account) : Refused());
                case "GetRefund":
                    return Answer(call, "RefundResponse", known ? Refund(rq, account) : Refused());
                case "GetSCAN":
                    return Answer(call, "SCANResponse", known ? Scan(rq, account) : Refused());
                case "ValidateAddress":
                    return Answer(call, "ValidateAddressInfoResponse", known ? Validate(rq) : Refused());
                case "BuyPostage":
                    return Answer(call, "RecreditRequestResponse", known ? Recredit(rq, account) : Refused());
                default:
                    return StubSoap.Fault("Client", $"Server did not recognize the value of HTTP Header SOAPAction: {Request.Headers["SOAPAction"]}.");
            }
        }

        /// <summary>The postage balance of an account (it opens with OpeningBalance).</summary>
        public decimal Balance(string Account) => balances.GetOrAdd(Account, OpeningBalance);

        private static string V(XElement Parent, string Name) => Parent?.Element(Ns + Name)?.Value ?? "";
        private static string A(XElement Element, string Name) => Element?.Attribute(Name)?.Value ?? "";
        private static XElement X(string Name, params object[] Content) => new XElement(Ns + Name, Content);
        private static decimal Number(string Text) =>
            decimal.TryParse(Text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value) ? value : 0m;

        private static StubResponse Answer(XElement Call, string Result, List<object> Content) =>
            StubSoap.Envelope(new XElement(Ns + (Call.Name.LocalName + "Response"), X(Result, Content.ToArray())));

        private static List<object> Error(int Status, string Message) =>
            new List<object> { X("Status", Status), X("ErrorMessage", $"{Message} Error encountered (Log ID: {Math.Abs(Message.GetHashCode()) % 100000})") };

        private static List<object> Refused() => Error(BadPassPhrase, "The AccountID or PassPhrase is not valid.");

        /// <summary>Postage and fees of one piece, or the error status and message.</summary>
        private static (XElement Price, decimal Total, int Status, string Message) Price(XElement Rq)
        {
            string mailClass = V(Rq, "MailClass"), shape = V(Rq, "MailpieceShape"), to = V(Rq, "ToCountryCode");
            if (!MailClasses.TryGetValue(mailClass, out var tariff)) return (null, 0, InvalidValue, $"Invalid MailClass '{mailClass}'.");
            if (to == "") to = "US";
            if (!tariff.International && to != "US") return (null, 0, ElementNotAllowed, "Element not allowed: ToCountryCode.");
            if (tariff.International && to == "US") return (null, 0, InvalidValue, $"{mailClass} needs a destination outside the US.");
            decimal ounces = Number(V(Rq, "WeightOz"));
            if (ounces <= 0) return (null, 0, InvalidValue, "WeightOz must be greater than 0.");
            if (V(Rq, "FromPostalCode") == "") return (null, 0, InvalidValue, "FromPostalCode is required.");
            if (to == "US" && V(Rq, "ToPostalCode") == "") return (null, 0, InvalidValue, "ToPostalCode is required.");

            decimal pounds = Math.Max(1m, Math.Ceiling(ounces / 16m));
            var dims = Rq.Element(Ns + "MailpieceDimensions");
            decimal volume = Number(V(dims, "Length")) * Number(V(dims, "Width")) * Number(V(dims, "Height"));
            if (volume > 1728m) pounds = Math.Max(pounds, Math.Ceiling(volume / DimDivisor));
            if (pounds > tariff.MaxLb) return (null, 0, InvalidValue, $"WeightOz exceeds the {tariff.MaxLb} lb limit of {mailClass}.");

            decimal postage;
            if (FlatRates.TryGetValue(shape, out decimal flat) && mailClass.StartsWith("Priority"))
                postage = mailClass == "PriorityExpress" ? flat * 3 : flat;
            else
                postage = Math.Round((tariff.Base + tariff.PerLb * (pounds - 1)) * (1 + ZoneStep * (Zone(V(Rq, "FromPostalCode"), V(Rq, "ToPostalCode"), to) - 1)), 2);

            var services = Rq.Element(Ns + "Services");
            var fees = new List<XElement>();
            foreach (var fee in Fees)
                if (V(services, fee.Key) == "ON") fees.Add(X(fee.Key, Money(fee.Value)));
            if (V(services, "InsuredMail") == "ON")
            {
                decimal insured = Number(V(Rq, "InsuredValue").Replace(",", ""));
                if (insured <= 0) return (null, 0, InvalidValue, "InsuredValue is required for InsuredMail.");
                fees.Add(X("InsuredMail", Money(Math.Ceiling(insured / 100m) * InsurancePer100)));
            }
            decimal feeTotal = fees.Sum(F => Number(F.Value));
            var price = X("PostagePrice", new XAttribute("TotalAmount", Money(postage + feeTotal)),
                X("MailClass", mailClass),
                X("Postage", new XAttribute("TotalAmount", Money(postage))),
                X("Fees", new XAttribute("TotalAmount", Money(feeTotal)), fees));
            return (price, postage + feeTotal, 0, null);
        }

        /// <summary>Domestic zone 1 to 8 from the distance of the ZIP3s; international: CA 1, MX 2, else 5.</summary>
        public static int Zone(string FromZip, string ToZip, string ToCountry)
        {
            if (ToCountry != "US") return ToCountry == "CA" ? 1 : ToCountry == "MX" ? 2 : 5;
            int.TryParse(new string(FromZip.Take(3).ToArray()), out int from);
            int.TryParse(new string(ToZip.Take(3).ToArray()), out int to);
            // The zone is only the numeric gap between the first three ZIP digits, one zone per
            // 100, capped at 8: 100xx to 945xx gives 1 + 845 / 100 = 9, so 8, and a prefix that
            // does not parse counts as 0. Real USPS zones come from zone charts, not from this
            // formula.
            return Math.Min(8, 1 + Math.Abs(from - to) / 100);
        }

        private List<object> Rate(XElement Rq)
        {
            var price = Price(Rq);
            if (price.Status != 0) return Error(price.Status, price.Message);
            return new List<object> { X("Status", 0), price.Price };
        }

        private List<object> Label(XElement Rq, string Account)
        {
            var price = Price(Rq);
            if (price.Status != 0) return Error(price.Status, price.Message);
            if (V(Rq, "ToAddress1") == "" || V(Rq, "ToCity") == "") return Error(InvalidValue, "ToAddress1 and ToCity are required.");
            string labelType = A(Rq, "LabelType");
            var customs = Rq.Element(Ns + "CustomsInfo");
            var lines = new List<string>();
            if (labelType == "International" || (labelType == "Domestic" && A(Rq, "LabelSubtype") == "Integrated"))
            {
                if (customs == null) return Error(CustomsIncomplete, "CustomsInfo is required for this label.");
                if (V(customs, "ContentsType") == "") return Error(CustomsIncomplete, "ContentsType is required.");
                var items = customs.Element(Ns + "CustomsItems")?.Elements(Ns + "CustomsItem").ToList() ?? new List<XElement>();
                if (items.Count == 0) return Error(CustomsIncomplete, "At least one CustomsItem is required.");
                lines.Add($"CUSTOMS DECLARATION CN22 - {V(customs, "ContentsType")} {V(customs, "ContentsExplanation")}".TrimEnd());
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    if (Number(V(item, "Quantity")) <= 0 || Number(V(item, "Value")) <= 0 || Number(V(item, "Weight")) <= 0 || V(item, "Description") == "" || V(item, "CountryOfOrigin") == "")
                        return Error(CustomsIncomplete, $"CustomsItem {i + 1} needs Quantity, Value, Weight, Description and CountryOfOrigin.");
                    lines.Add($"{V(item, "Quantity")} x {V(item, "Description")} {V(item, "Weight")} oz ${V(item, "Value")} {V(item, "CountryOfOrigin")} {V(item, "HSTariffNumber")}".TrimEnd());
                }
                if (V(customs, "EelPfc") != "") lines.Add("ITN/EXEMPTION " + V(customs, "EelPfc"));
                if (V(Rq, "CustomsSigner") != "") lines.Add($"SIGNED {V(Rq, "CustomsSigner")}{(V(Rq, "CustomsCertify") == "TRUE" ? " (CERTIFIED)" : "")}");
            }
            decimal balance = Balance(Account);
            if (balance < price.Total) return Error(InsufficientPostage, $"Insufficient postage balance ({Money(balance)}).");
            balances[Account] = balance - price.Total;

            int n = Interlocked.Increment(ref issued);
            string mailClass = V(Rq, "MailClass");
            // Tracking numbers are built from the issue counter, so the third label, if it is
            // domestic, gets 94001 followed by seventeen digits ending in 3. They start again with
            // a new handler, and no check digit is computed.
            string tracking = MailClasses[mailClass].International
                ? (mailClass == "PriorityMailExpressInternational" ? "EC" : mailClass == "PriorityMailInternational" ? "CP" : "LX") + n.ToString("D9") + "US"
                : "94001" + n.ToString("D17");
            pieces[tracking] = new Piece { Account = Account, MailClass = mailClass, Postage = price.Total };

            lines.InsertRange(0, new[]
            {
                $"USPS {mailClass.ToUpper()}{(A(Rq, "Test") == "YES" ? " - SAMPLE DO NOT MAIL" : "")}",
                $"USPS TRACKING # {tracking}",
                $"FROM {V(Rq, "FromCompany")} {V(Rq, "FromName")} {V(Rq, "ReturnAddress1")} {V(Rq, "FromCity")} {V(Rq, "FromState")} {V(Rq, "FromPostalCode")}",
                $"TO {V(Rq, "ToCompany")} {V(Rq, "ToName")} {V(Rq, "ToAddress1")} {V(Rq, "ToCity")} {V(Rq, "ToState")} {V(Rq, "ToPostalCode")} {V(Rq, "ToCountryCode")}",
                $"{V(Rq, "WeightOz")} OZ {V(Rq, "MailpieceShape")} POSTAGE ${price.Price.Attribute("TotalAmount").Value}",
            });
            foreach (string stamp in new[] { "RubberStamp1", "RubberStamp2", "RubberStamp3", "ReferenceID" })
                if (V(Rq, stamp) != "") lines.Add(V(Rq, stamp));
            return new List<object>
            {
                X("Status", 0),
                X("Label", X("Image", new XAttribute("PartNumber", 1), Convert.ToBase64String(Image(A(Rq, "ImageFormat"), lines)))),
                X("TrackingNumber", tracking),
                X("FinalPostage", Money(price.Total)),
                X("TransactionID", n),
                X("PostageBalance", Money(balances[Account])),
                price.Price,
            };
        }

        /// <summary>The label in the image format asked for (PDF when none is).</summary>
        public static byte[] Image(string Format, List<string> Lines)
        {
            switch (Format)
            {
                case "ZPLII":
                    var zpl = new StringBuilder("^XA^CI28\n");
                    for (int i = 0; i < Lines.Count; i++) zpl.Append($"^FO30,{30 + i * 40}^A0N,28,28^FD{Lines[i]}^FS\n");
                    return Encoding.UTF8.GetBytes(zpl.Append("^XZ\n").ToString());
                case "EPL2":
                    var epl = new StringBuilder("\nN\n");
                    for (int i = 0; i < Lines.Count; i++) epl.Append($"A30,{30 + i * 40},0,3,1,1,N,\"{Lines[i].Replace("\"", "'")}\"\n");
                    return Encoding.UTF8.GetBytes(epl.Append("P1\n").ToString());
                case "PNG":
                case "GIF":
                case "JPEG":
                    using (var bitmap = new Bitmap(400, 600))
                    using (var graphics = Graphics.FromImage(bitmap))
                    using (var font = new Font(FontFamily.GenericSansSerif, 9f))
                    using (var stream = new MemoryStream())
                    {
                        graphics.Clear(Color.White);
                        for (int i = 0; i < Lines.Count; i++) graphics.DrawString(Lines[i], font, Brushes.Black, new RectangleF(10, 10 + i * 30, 380, 30));
                        bitmap.Save(stream, Format == "PNG" ? System.Drawing.Imaging.ImageFormat.Png : Format == "GIF" ? System.Drawing.Imaging.ImageFormat.Gif : System.Drawing.Imaging.ImageFormat.Jpeg);
                        return stream.ToArray();
                    }
                default:
                    return StubPdf.Page(Lines);
            }
        }

        private static List<string> PicNumbers(XElement Rq) =>
            Rq.Element(Ns + "PicNumbers")?.Elements(Ns + "PicNumber").Select(P => P.Value).ToList() ?? new List<string>();

        private List<object> Refund(XElement Rq, string Account)
        {
            var numbers = PicNumbers(Rq);
            if (numbers.Count == 0) return new List<object> { X("ErrorMessage", "No PicNumbers to refund.") };
            var result = new List<object>();
            foreach (string number in numbers)
            {
                bool approved = pieces.TryGetValue(number, out Piece piece) && piece.Account == Account && pieces.TryRemove(number, out piece);
                if (approved) balances.AddOrUpdate(Account, OpeningBalance + piece.Postage, (K, B) => B + piece.Postage);
                result.Add(X("Refund", X("PicNumber", number), X("RefundStatus", approved ? "Approved" : "Denied"),
                    X("RefundStatusMessage", approved ? $"Refund of {Money(piece.Postage)} approved." : "Unknown piece or already refunded.")));
            }
            return result;
        }

        private List<object> Scan(XElement Rq, string Account)
        {
            var numbers = PicNumbers(Rq);
            // Without piece numbers the form takes every piece of the account that is on no form yet.
            if (numbers.Count == 0) numbers = pieces.Where(P => P.Value.Account == Account && P.Value.Scan == null).Select(P => P.Key).OrderBy(P => P).ToList();
            if (numbers.Count == 0) return new List<object> { X("ErrorMessage", "No pieces to submit.") };
            foreach (string number in numbers)
            {
                if (!pieces.TryGetValue(number, out Piece piece) || piece.Account != Account) return new List<object> { X("ErrorMessage", $"Unknown piece {number}.") };
                if (piece.Scan != null) return new List<object> { X("ErrorMessage", $"Piece {number} is already on SCAN form {piece.Scan}.") };
            }
            string submission = (70000000 + Interlocked.Increment(ref scans)).ToString();
            var lines = new List<string> { "USPS PS FORM 5630 - SHIPMENT CONFIRMATION ACCEPTANCE NOTICE", $"SUBMISSION {submission}", $"ACCOUNT {Account} {DateTime.Today:MM/dd/yyyy}", $"PIECES {numbers.Count}" };
            foreach (string number in numbers)
            {
                pieces[number].Scan = submission;
                lines.Add($"{number} {pieces[number].MailClass} ${Money(pieces[number].Postage)}");
            }
            lines.Add($"TOTAL POSTAGE ${Money(numbers.Sum(N => pieces[N].Postage))}");
            return new List<object> { X("SubmissionID", submission), X("SCANForm", Convert.ToBase64String(StubPdf.Page(lines, 612, 792))) };
        }

        private static readonly Dictionary<string, string> Abbreviations = new Dictionary<string, string>
        {
            { "STREET", "ST" }, { "AVENUE", "AVE" }, { "ROAD", "RD" }, { "DRIVE", "DR" }, { "BOULEVARD", "BLVD" }, { "LANE", "LN" }, { "COURT", "CT" },
            { "PLACE", "PL" }, { "SUITE", "STE" }, { "APARTMENT", "APT" }, { "NORTH", "N" }, { "SOUTH", "S" }, { "EAST", "E" }, { "WEST", "W" },
        };

        private static string Normal(string Text) =>
            string.Join(" ", Regex.Replace(Text.ToUpperInvariant(), @"[.,#]", " ").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(W => Abbreviations.TryGetValue(W, out string A) ? A : W));

        private static List<object> Validate(XElement Rq)
        {
            var address = Rq.Element(Ns + "Address");
            string country = V(address, "CountryCode") == "" ? "US" : V(address, "CountryCode");
            if (country != "US") return Error(InvalidValue, $"Addresses in {country} cannot be validated.");
            var missing = new[] { "Address1", "City", "State", "PostalCode" }.Where(F => V(address, F).Trim() == "").ToList();
            if (missing.Count > 0) return Error(AddressIncomplete, $"Address incomplete: {string.Join(", ", missing)} missing.");
            string zip5 = new string(V(address, "PostalCode").Where(char.IsDigit).Take(5).ToArray());
            if (zip5.Length != 5) return Error(InvalidValue, $"Invalid PostalCode '{V(address, "PostalCode")}'.");
            string line1 = Normal(V(address, "Address1"));
            // The ZIP+4 add-on is a hash of the normalised first line and the ZIP5, kept below
            // 10000, not a looked-up value; the same address always gets the same add-on.
            int plus4 = line1.Concat(zip5).Aggregate(17, (H, C) => (H * 31 + C) % 10000);
            var normal = new List<object>();
            foreach (string field in new[] { "Company", "Name", "Address1", "Address2", "Address3", "City", "State" })
                if (V(address, field) != "") normal.Add(X(field, Normal(V(address, field))));
            normal.Add(X("PostalCode", $"{zip5}-{plus4:D4}"));
            normal.Add(X("CountryCode", "US"));
            return new List<object> { X("Status", 0), X("Address", normal) };
        }

        private List<object> Recredit(XElement Rq, string Account)
        {
            decimal amount = Number(V(Rq, "RecreditAmount"));
            if (amount < 10m || amount > 99999.99m) return Error(InvalidValue, $"Invalid RecreditAmount '{V(Rq, "RecreditAmount")}': 10.00 to 99999.99.");
            decimal balance = balances.AddOrUpdate(Account, OpeningBalance + amount, (K, B) => B + amount);
            return new List<object>
            {
                X("Status", 0),
                X("CertifiedIntermediary", X("AccountID", Account), X("PostageBalance", Money(balance))),
            };
        }
    }
}
