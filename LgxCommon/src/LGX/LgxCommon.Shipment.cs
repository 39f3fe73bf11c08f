/*
 * Models carrier results as object graphs and turns them into LGX XML. A Shipment owns its
 * packages, documents, rates and extra elements, and its Xml getter builds SHIPMENT/COMMON and
 * SHIPMENT/PACKAGES, handing each package to Package.Xml. Rates at both levels come from
 * Charges.ToXml, which writes one upper-cased element per charge type. Charges keeps at most one
 * Charge per type name, compared without regard to case, so adding a type that is already present
 * replaces its amount. RateResults wraps an actual and a list Charges the same way under ACTUAL
 * and LIST, and ApiConfig maps each server environment to a URI and a settings dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LGX
{
    public partial class LgxCommon
    {
        public class ApiConfig
        {
            public class ServerInfo
            {
                public string uri { get; set; }
                public Dictionary<string, string> settings { get; set; }
            }
            public Dictionary<ServerEnvironment, ServerInfo> servers { get; set; }
        }

        public class RateResults
        {
            public XElement Xml { get; set; }
            public Charges Actual { get; set; }
            public Charges List { get; set; }
            /// <summary>
            /// Both parts start null, so ToXml returns an empty array until one of them is
            /// assigned.
            /// </summary>
            public RateResults()
            {
                Actual = null;
                List = null;
            }
            /// <summary>
            /// Skips null parts and ignores Xml; for example, with only Actual set and holding Base
            /// 10, the result is the single element ACTUAL containing BASE 10.
            /// </summary>
            public XElement[] ToXml()
            {
                var r = new List<XElement>();
                if (Actual != null) r.Add(new XElement("ACTUAL", Actual.ToXml()));
                if (List != null) r.Add(new XElement("LIST", List.ToXml()));
                return r.ToArray();

            }
        }

        public class Shipment
        {
            public Shipment()
            {
                this.Initialize();
            }
            public Shipment(string MasterTrackingNumber)
            {
                this.MasterTrackingNumber = MasterTrackingNumber;
                this.Initialize();
            }

            /// <summary>
            /// Every collection and both Charges start non-null, because the Xml getter calls
            /// ActualRate.ToXml, ListRate.ToXml and enumerates Other with no null checks; those
            /// three must stay non-null when replaced.
            /// </summary>
            private void Initialize()
            {
                Packages = new List<Package>();
                ActualRate = new Charges();
                ListRate = new Charges();
                Other = new List<KeyValuePair<XName, object>>();
                Documents = new List<Document>();
            }

            public string MasterTrackingNumber { get; set; }
            public List<Package> Packages { get; set; }
            public List<Document> Documents { get; set; }
            public double? BilledWeight { get; set; }
            public string Zone { get; set; }
            public Charges ListRate { get; set; }
            public Charges ActualRate { get; set; }
            /// <summary>
            /// Each pair becomes one child of COMMON, in list order and after RATES; a key used
            /// twice yields two elements with the same name.
            /// </summary>
            public List<KeyValuePair<XName, object>> Other {get; set;}

            /// <summary>
            /// Builds a new tree on every get, so editing the returned element does not change the
            /// Shipment.
            /// </summary>
            public XElement Xml
            {
                get
                {
                    XElement r = new XElement("SHIPMENT"
                        , new XElement("COMMON")
                        , new XElement("PACKAGES"));
                    // A null optional value leaves its element out entirely rather than writing an
                    // empty one.
                    if (MasterTrackingNumber != null) r.Element("COMMON").Add(new XElement("MASTER_TRACKING_NUMBER", MasterTrackingNumber));
                    if (BilledWeight != null) r.Element("COMMON").Add(new XElement("BILLED_WEIGHT", BilledWeight));
                    if (Zone != null) r.Element("COMMON").Add(new XElement("ZONE", Zone));
                    // An unused Charges produces an empty array (its list is still null), so RATES
                    // is only added when there is at least one charge or INFO note.
                    var Charges = ActualRate.ToXml();
                    if (Charges.Count() > 0) TalvaTo.XmlLinq.SetOrAddElementValue(r.Element("COMMON"), "RATES", new XElement("ACTUAL", Charges));
                    Charges = ListRate.ToXml();
                    if (Charges.Count() > 0) TalvaTo.XmlLinq.SetOrAddElementValue(r.Element("COMMON"), "RATES", new XElement("LIST", Charges));
                    foreach (var el in Other) r.Element("COMMON").Add(new XElement(el.Key, el.Value));
                    // Shipment documents go under COMMON/DOCUMENTS as LABEL/DOCUMENT elements, written as a package writes its own.
                    if (Documents != null && Documents.Count > 0) r.Element("COMMON").Add(new XElement("DOCUMENTS", new Package { Documents = Documents }.Xml.Elements()));
                    // Packages is checked for null here, unlike Other and the rates, so assigning
                    // null to it only drops the package elements.
                    if (Packages != null)
                        foreach (Package P in Packages) r.Element("PACKAGES").Add(P.Xml);
                    return r;
                }
            }            

        }

        public class Package
        {
            public Package()
            {
                this.Initialize();
            }

            public Package(string TrackingNumber)
            {
                // Initialize does not touch TrackingNumber, so the order of these two lines does
                // not matter.
                this.Initialize();
                this.TrackingNumber = TrackingNumber;
            }

            private void Initialize()
            {
                Documents = new List<Document>();
                ActualRate = new Charges();
                ListRate = new Charges();
            }

            public double? Weight { get; set; }
            public double? BilledWeight { get; set; }
            public TalvaTo.Dimensions Dimensions { get; set; }
            public string TrackingNumber { get; set; }
            public string ID { get; set; }
            public List<Document> Documents {get; set;}
            public Charges ListRate { get; set; }
            public Charges ActualRate { get; set; }


            public XElement Xml
            {
                get
                {
                    XElement r = new XElement("PACKAGE");
                    if (Weight != null) r.Add(new XElement("WEIGHT", Weight));
                    if (BilledWeight != null) r.Add(new XElement("BILLED_WEIGHT", BilledWeight));
                    // XElement writes a non-XML object as its ToString text, so the content of
                    // DIMENSIONS is whatever Dimensions.ToString returns.
                    if (Dimensions != null) r.Add(new XElement("DIMENSIONS", Dimensions));
                    if (TrackingNumber != null) r.Add(new XElement("TRACKING_NUMBER", TrackingNumber));
                    if (ID != null) r.Add(new XElement("ID", ID));

                    // Documents must be non-null. ThermalLabel becomes LABEL (DATA, IMAGETYPE,
                    // optional RESOLUTION); PlainPaper becomes DOCUMENT, which adds PRINTERTYPE
                    // and a non-empty DESCRIPTION. A document of any other type writes nothing.
                    foreach (Document L in Documents)
                    {
                        if (L.DocumentType.Equals(DocumentPrinterType.ThermalLabel))
                        {
                            XElement label = new XElement("LABEL"
                            , new XElement("DATA", L.ImageData)
                            , new XElement("IMAGETYPE", L.ImageType));
                            if (L.Resolution != null) label.Add(new XElement("RESOLUTION", L.Resolution));
                            r.Add(label);
                        }
                        else if(L.DocumentType.Equals(DocumentPrinterType.PlainPaper))
                        {
                            XElement doc = new XElement("DOCUMENT"
                                , new XElement("DATA", L.ImageData)
                                , new XElement("IMAGETYPE", L.ImageType));
                            // The enum value is written by name, for example PlainPaper.
                            doc.Add(new XElement("PRINTERTYPE", L.DocumentType));
                            if (L.Resolution != null) doc.Add(new XElement("RESOLUTION", L.Resolution));
                            if(!TalvaTo.StringTools.NullOrEmpty(L.Description)) doc.Add(new XElement("DESCRIPTION", L.Description));
                            r.Add(doc);
                        }
                    }
                    
                    // RATES comes after the labels and documents, so a package reads WEIGHT,
                    // BILLED_WEIGHT, DIMENSIONS, TRACKING_NUMBER, ID, LABEL/DOCUMENT elements,
                    // then RATES.
                    var Charges = ActualRate.ToXml();
                    if (Charges.Count() > 0) TalvaTo.XmlLinq.SetOrAddElementValue(r, "RATES", new XElement("ACTUAL", Charges));
                    Charges = ListRate.ToXml();
                    if (Charges.Count() > 0) TalvaTo.XmlLinq.SetOrAddElementValue(r, "RATES", new XElement("LIST", Charges));
                    return r;
                }
            }
        }

        public class Document
        {
            public string ImageData { get; set; }
            public string ImageType { get; set; }
            public int? Resolution { get; set; }
            public string Description { get; set; }
            public DocumentPrinterType DocumentType { get; set; }

            /// <summary>
            /// A Document built with no arguments, like the constructors without a type argument,
            /// is a thermal label.
            /// </summary>
            public Document()
            {
                DocumentType = DocumentPrinterType.ThermalLabel;
            }
            public Document(string LabelData, string LabelImageType)
                : this(LabelData, LabelImageType, DocumentPrinterType.ThermalLabel)
            {
            }
            public Document(string LabelData, string LabelImageType, int Resolution)
                : this(LabelData, LabelImageType, Resolution, DocumentPrinterType.ThermalLabel)
            {
            }
            public Document(string LabelData, string LabelImageType, DocumentPrinterType DocumentType)
            {
                ImageData = LabelData;
                ImageType = LabelImageType;
                this.DocumentType = DocumentType;
            }
            public Document(string LabelData, string LabelImageType, int Resolution, DocumentPrinterType DocumentType)
            {
                ImageData = LabelData;
                ImageType = LabelImageType;
                this.Resolution = Resolution;
                this.DocumentType = DocumentType;
            }
        }

        /// <summary>
        /// The charge list is created on the first Add; until then GetCharge returns 0 and ToXml
        /// returns only the INFO notes, while the ICollection members read _charges directly.
        /// </summary>
        public class Charges : ICollection<Charge>
        {
            private List<Charge> _charges;
            private List<string> _info;

            /// <summary>
            /// A note on the charges (such as a rate type the carrier did not return), written by ToXml as INFO.
            /// </summary>
            public void AddInfo(string Message)
            {
                if (_info == null) _info = new List<string>();
                _info.Add(Message);
            }

            /// <summary>
            /// Base, Fuel and Total read and write entries named after the ChargeType value;
            /// assigning null throws, because Add reads .Value.
            /// </summary>
            public decimal? Base
            {
                get { return GetCharge(ChargeType.Base); }
                set { this.Add(ChargeType.Base, value); }
            }
            public decimal? Fuel
            {
                get { return GetCharge(ChargeType.Fuel); }
                set { this.Add(ChargeType.Fuel, value); }
            }
            public decimal? Total
            {
                get { return GetCharge(ChargeType.Total); }
                set { this.Add(ChargeType.Total, value); }
            }

            /// <summary>
            /// A missing charge reads as 0, so accumulating 5 on an absent Fuel stores and returns
            /// 5, and then adding 2 more returns 7. AmountToAdd must not be null.
            /// </summary>
            public decimal? Accumulate(ChargeType ChargeType, decimal? AmountToAdd)
            {
                return Accumulate(ChargeType.ToString(), AmountToAdd);
            }
            public decimal? Accumulate(string ChargeType, decimal? AmountToAdd)
            {
                decimal r = GetCharge(ChargeType).Value + AmountToAdd.Value;
                SetCharge(ChargeType, r);
                return r;
            }
            public void SetCharge(ChargeType ChargeType, decimal? ChargeAmount)
            {
                SetCharge(ChargeType.ToString(), ChargeAmount);
            }
            /// <summary>
            /// When no charge of that type exists, First throws and the catch falls back to Add,
            /// which appends it. ChargeAmount must be non-null, since Add reads .Value again
            /// outside the try.
            /// </summary>
            public void SetCharge(string ChargeType, decimal? ChargeAmount)
            {
                try
                {
                    _charges.Where(r => r.Type.Equals(ChargeType, StringComparison.OrdinalIgnoreCase)).First().Amount = ChargeAmount.Value;
                }
                catch
                {
                    this.Add(ChargeType, ChargeAmount.Value);
                }
            }
            public decimal? GetCharge(ChargeType ChargeType)
            {
                return GetCharge(ChargeType.ToString());
            }
            /// <summary>
            /// Never returns null: with no matching type, FirstOrDefault yields null and reading
            /// Amount throws, which the catch turns into 0. With no list yet, Where throws and the
            /// result is also 0.
            /// </summary>
            public decimal? GetCharge(string ChargeType)
            {
                decimal? r;
                try
                {
                    r = _charges.Where(c => c.Type.Equals(ChargeType, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Amount;
                }
                catch
                {
                    r = default(decimal);
                }
                return r;
            }

            public int Count
            {
                get
                {
                    return ((ICollection<Charge>)_charges).Count;
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return ((ICollection<Charge>)_charges).IsReadOnly;
                }
            }

            public void Add(ChargeType ChargeType, decimal? ChargeAmount)
            {
                this.Add(ChargeType.ToString(), ChargeAmount);
            }

            public void Add(string ChargeType, decimal? ChargeAmount)
            {
                this.Add(new Charge { Type = ChargeType, Amount = ChargeAmount.Value});
            }

            /// <summary>
            /// Replacing an amount keeps the stored spelling of Type. For example, Add("base", 10)
            /// then Add("BASE", 12) leaves one entry typed "base" with amount 12.
            /// </summary>
            public void Add(Charge item)
            {
                if (_charges == null) _charges = new List<Charge>();
                try
                {
                    _charges.Where(r => r.Type.Equals(item.Type, StringComparison.OrdinalIgnoreCase)).First().Amount = item.Amount;
                }
                catch
                {
                    ((ICollection<Charge>)_charges).Add(item);
                }
            }

            public void Clear()
            {
                ((ICollection<Charge>)_charges).Clear();
            }

            /// <summary>
            /// Matches by type name only, without regard to case, so a Charge with the same type
            /// but a different amount still counts as contained.
            /// </summary>
            public bool Contains(Charge item)
            {
                return this.Contains(item.Type);
            }

            public bool Contains(string RateType)
            {
                bool r = false;
                if (_charges.Where(c => c.Type.Equals(RateType, StringComparison.OrdinalIgnoreCase)).Count() > 0)
                    r = true;
                return r;
            }

            public void CopyTo(Charge[] array, int arrayIndex)
            {
                ((ICollection<Charge>)_charges).CopyTo(array, arrayIndex);
            }

            public IEnumerator<Charge> GetEnumerator()
            {
                return ((IEnumerable<Charge>)_charges).GetEnumerator();
            }

            /// <summary>
            /// Charge does not override Equals, so this removes only that exact instance, not
            /// another Charge with the same type and amount.
            /// </summary>
            public bool Remove(Charge item)
            {
                return ((ICollection<Charge>)_charges).Remove(item);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return ((System.Collections.IEnumerable)_charges).GetEnumerator();
            }

            /// <summary>
            /// Each charge becomes an element named after its upper-cased Type, for example Type
            /// "Fuel" with 2.5 gives FUEL 2.5, so a Type must form a valid XML name. INFO notes
            /// follow the charges in the order they were added.
            /// </summary>
            public XElement[] ToXml()
            {
                var r = new List<XElement>();
                if (_charges != null)
                    foreach (Charge E in _charges)
                        r.Add(new XElement(E.Type.ToUpper(), E.Amount));
                if (_info != null)
                    foreach (string I in _info)
                        r.Add(new XElement("INFO", I));

                return r.ToArray();
            }
        }

        /// <summary>
        /// Charges keeps at most one Charge per Type, compared without regard to case.
        /// </summary>
        public class Charge
        {
            public string Type { get; set; }
            public decimal Amount { get; set; }
        }
    }
}
