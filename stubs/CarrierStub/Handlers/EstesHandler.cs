// Stand-in for Estes Express's web service RateQuoteService (SOAP 1.1): getQuote checks the auth
// header and quotes every service level from the request: each commodity priced by weight, class
// and the distance band between the postal codes, the account discount, fuel and the accessorials
// asked for, with the transit days and delivery date. Bad logins and bad requests get a SOAP fault.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using static CarrierStub.StubSoap;

namespace CarrierStub
{
    public class EstesHandler : CarrierHandler
    {
        public override string Prefix => "/tools/rating/ratequote/v4.0/services/RateQuoteService";

        public static readonly XNamespace Rq = "http://ws.estesexpress.com/schema/2019/01/ratequote";

        /// <summary>Service level, name and tariff factor.</summary>
        public static readonly Dictionary<string, (string Name, decimal Factor)> Levels = new Dictionary<string, (string, decimal)>
        {
            { "LTL", ("LTL Standard Transit", 1.00m) },
            { "PM", ("Guaranteed LTL Standard Transit: 5PM", 1.30m) },
            { "AM", ("Guaranteed LTL Standard Transit: 12PM", 1.50m) },
        };
        /// <summary>Accessorial code, description and charge.</summary>
        public static readonly Dictionary<string, (string Name, decimal Charge)> Accessorials = new Dictionary<string, (string, decimal)>
        {
            { "LGATE", ("Liftgate Service", 95m) },
            { "INS", ("Inside Delivery", 110m) },
            { "HD", ("Home Delivery", 85m) },
        };
        public const decimal Discount = 0.60m;
        public const decimal FuelRate = 0.25m;

        public override StubResponse Handle(StubRequest Request)
        {
            XElement call;
            try { call = StubSoap.Body(Request); }
            catch { return Fault("Client", "Malformed SOAP request", "100"); }
            if (call.Name.LocalName != "rateRequest") return Fault("Client", "Unknown operation " + call.Name.LocalName, "100");
            XElement auth = StubSoap.Header(Request, "auth");
            if (!Accepted.Contains(Value(auth, "user") + ":" + Value(auth, "password")))
                return Fault("Client", "Invalid user name or password.", "401");

            var commodities = (Child(call, "baseCommodities")?.Elements() ?? Enumerable.Empty<XElement>()).Where(X => X.Name.LocalName == "commodity").ToList();
            if (commodities.Count == 0) return Fault("Client", "At least one commodity is required.", "110");
            foreach (var c in commodities)
            {
                if (Number(c, "class") <= 0) return Fault("Client", $"Invalid freight class '{Value(c, "class")}'.", "120");
                if (Number(c, "weight") <= 0) return Fault("Client", "Commodity weight must be greater than 0.", "121");
            }
            string from = Value(Child(call, "originPoint"), "postalCode"), to = Value(Child(call, "destinationPoint"), "postalCode");
            if (from.Trim().Length == 0 || to.Trim().Length == 0) return Fault("Client", "Origin and destination postal codes are required.", "130");
            var asked = (Child(call, "accessorials")?.Elements() ?? Enumerable.Empty<XElement>()).Select(X => X.Value).Where(Accessorials.ContainsKey).Distinct().ToList();

            int band = Band(from, to);
            var quotes = Levels.Keys.Select(level => Quote(level, commodities, band, asked));
            return StubSoap.Envelope(new XElement(Rq + "rateQuote",
                new XElement(Rq + "requestID", Value(call, "requestID")),
                new XElement(Rq + "quoteInfo", quotes)));
        }

        /// <summary>One service level: commodities at (8 + class x 0.12) a hundredweight, 10 % more a band.</summary>
        private static XElement Quote(string Level, List<XElement> Commodities, int Band, List<string> Asked)
        {
            // Charges here come from a fixed formula of weight, class, distance band and level
            // factor rather than a carrier tariff, so amounts match no real Estes quote.
            var charges = Commodities.Select(c => Math.Round(Number(c, "weight") / 100m * (8m + Number(c, "class") * 0.12m) * (1m + 0.10m * Band) * Levels[Level].Factor, 2)).ToList();
            decimal gross = charges.Sum(), discount = Math.Round(gross * Discount, 2), fuel = Math.Round((gross - discount) * FuelRate, 2);
            var accessorials = new List<XElement> { Accessorial("FUEL", "Fuel Surcharge", fuel) };
            accessorials.AddRange(Asked.Select(a => Accessorial(a, Accessorials[a].Name, Accessorials[a].Charge)));
            int days = 1 + Band;
            return new XElement(Rq + "quote",
                new XElement(Rq + "serviceLevel", new XElement(Rq + "id", Level), new XElement(Rq + "name", Levels[Level].Name), new XElement(Rq + "lane", days)),
                new XElement(Rq + "pricing",
                    new XElement(Rq + "discount", Money(Discount)),
                    new XElement(Rq + "totalDiscount", Money(discount)),
                    new XElement(Rq + "totalPrice", Money(gross - discount + accessorials.Sum(a => Number(a, "charge"))))),
                new XElement(Rq + "delivery", new XElement(Rq + "date", BusinessDays(DateTime.Today, days).ToString("yyyy-MM-dd"))),
                new XElement(Rq + "commodityInfo", charges.Select(c => new XElement(Rq + "commodity", new XElement(Rq + "charge", Money(c))))),
                new XElement(Rq + "accessorialInfo", accessorials));
        }

        private static XElement Accessorial(string Code, string Description, decimal Charge) =>
            new XElement(Rq + "accessorial", new XElement(Rq + "code", Code), new XElement(Rq + "description", Description), new XElement(Rq + "charge", Money(Charge)));

        /// <summary>The difference of the postal codes' first digits (the national areas), 0 to 9.</summary>
        public static int Band(string From, string To) =>
            char.IsDigit(From.Trim()[0]) && char.IsDigit(To.Trim()[0]) ? Math.Abs(From.Trim()[0] - To.Trim()[0]) : 9;

        private static DateTime BusinessDays(DateTime From, int Days)
        {
            while (Days > 0)
            {
                From = From.AddDays(1);
                if (From.DayOfWeek != DayOfWeek.Saturday && From.DayOfWeek != DayOfWeek.Sunday) Days--;
            }
            return From;
        }

        /// <summary>The service's fault: faultstring and an error with code and message in detail.</summary>
        private static StubResponse Fault(string Code, string Message, string ErrorCode) =>
            StubSoap.Envelope(new XElement(StubSoap.Env + "Fault", new XElement("faultcode", "soap:" + Code), new XElement("faultstring", Message),
                new XElement("detail", new XElement(Rq + "error", new XElement(Rq + "code", ErrorCode), new XElement(Rq + "message", Message)))), 500);
    }
}
