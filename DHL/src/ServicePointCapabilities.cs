/*
 * Holds the set of service and payment options one service point reports: nullable yes/no flags,
 * free-text titles, per-piece weight, dimension and count limits with their unit strings, a list
 * of strings, an HTML fragment and a code string. The constructor and public setters store each
 * value as given, and Json.NET or a data-contract serializer reads and writes them under the
 * camel-case names in the DataMember attributes. ToString and ToJson turn the current values into
 * text, while Equals and GetHashCode both walk the same properties, so an instance used as a
 * dictionary key or set member behaves consistently. Validate accepts every instance.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.Model 
{
    /// <summary>
    /// The DataContract attribute makes serialization opt-in: only members marked DataMember are
    /// read or written. Json.NET honours these attributes as well, so the Name values below are the
    /// JSON keys. EmitDefaultValue=false means a null property is left out of the output entirely
    /// rather than written as null.
    /// </summary>
    [DataContract]
    public class ServicePointCapabilities : IEquatable<ServicePointCapabilities>, IValidatableObject
    {
        
        /// <summary>
        /// Every parameter is optional and defaults to null, so callers can name only the options
        /// they know, e.g. new ServicePointCapabilities(parkingAvailable: true) leaves the other 31
        /// properties null. Values are stored as passed, with no null checks, range checks or unit
        /// checks, so a negative weight limit or an empty unit string is kept as is.
        /// </summary>
        public ServicePointCapabilities(bool? parkingAvailable = default(bool?), bool? disabledAccess = default(bool?), bool? shipmentDropOff = default(bool?), bool? shipmentCollection = default(bool?), bool? internationalShipping = default(bool?), bool? domesticShipping = default(bool?), bool? accountShippers = default(bool?), bool? labelPrinting = default(bool?), bool? insurance = default(bool?), bool? importCharges = default(bool?), bool? packaging = default(bool?), bool? receiverPaid = default(bool?), bool? visaProgram = default(bool?), bool? payWithCash = default(bool?), bool? payWithCreditCard = default(bool?), bool? payWithCheque = default(bool?), bool? payWithMobile = default(bool?), bool? payWithPayPal = default(bool?), string parkingTitle = default(string), string disabledAccessTitle = default(string), decimal? pieceWeightLimit = default(decimal?), string pieceWeightLimitUnit = default(string), Dimensions pieceDimensionsLimit = default(Dimensions), string pieceDimensionsLimitUnit = default(string), decimal? pieceCountLimit = default(decimal?), bool? accountPrepaidShippers = default(bool?), bool? prepaidShippers = default(bool?), bool? prePrintReturnLabel = default(bool?), bool? labelFree = default(bool?), List<string> ppcList = default(List<string>), string html = default(string), string capabilityCodes = default(string))
        {
            
            // The assignments are independent of each other, so their order has no effect. Adding
            // a property means adding it here, in ToString, Equals and GetHashCode to keep the
            // four in step.
            this.ParkingAvailable = parkingAvailable;
            this.DisabledAccess = disabledAccess;
            this.ShipmentDropOff = shipmentDropOff;
            this.ShipmentCollection = shipmentCollection;
            this.InternationalShipping = internationalShipping;
            this.DomesticShipping = domesticShipping;
            this.AccountShippers = accountShippers;
            this.LabelPrinting = labelPrinting;
            this.Insurance = insurance;
            this.ImportCharges = importCharges;
            this.Packaging = packaging;
            this.ReceiverPaid = receiverPaid;
            this.VisaProgram = visaProgram;
            this.PayWithCash = payWithCash;
            this.PayWithCreditCard = payWithCreditCard;
            this.PayWithCheque = payWithCheque;
            this.PayWithMobile = payWithMobile;
            this.PayWithPayPal = payWithPayPal;
            this.ParkingTitle = parkingTitle;
            this.DisabledAccessTitle = disabledAccessTitle;
            this.PieceWeightLimit = pieceWeightLimit;
            this.PieceWeightLimitUnit = pieceWeightLimitUnit;
            this.PieceDimensionsLimit = pieceDimensionsLimit;
            this.PieceDimensionsLimitUnit = pieceDimensionsLimitUnit;
            this.PieceCountLimit = pieceCountLimit;
            this.AccountPrepaidShippers = accountPrepaidShippers;
            this.PrepaidShippers = prepaidShippers;
            this.PrePrintReturnLabel = prePrintReturnLabel;
            this.LabelFree = labelFree;
            // The list reference is stored, so the caller and this object share one list: adding
            // to it later changes this object's PpcList, its equality and its hash code.
            this.PpcList = ppcList;
            this.Html = html;
            this.CapabilityCodes = capabilityCodes;
        }
        
        
        /// <summary>
        /// A null flag means the value was not supplied and is distinct from false. Because
        /// EmitDefaultValue is false, null is omitted from serialized output, while false is still
        /// written.
        /// </summary>
        [DataMember(Name="parkingAvailable", EmitDefaultValue=false)]
        public bool? ParkingAvailable { get; set; }
        
        
        [DataMember(Name="disabledAccess", EmitDefaultValue=false)]
        public bool? DisabledAccess { get; set; }
        
        
        [DataMember(Name="shipmentDropOff", EmitDefaultValue=false)]
        public bool? ShipmentDropOff { get; set; }
        
        
        [DataMember(Name="shipmentCollection", EmitDefaultValue=false)]
        public bool? ShipmentCollection { get; set; }
        
        
        [DataMember(Name="internationalShipping", EmitDefaultValue=false)]
        public bool? InternationalShipping { get; set; }
        
        
        [DataMember(Name="domesticShipping", EmitDefaultValue=false)]
        public bool? DomesticShipping { get; set; }
        
        
        [DataMember(Name="accountShippers", EmitDefaultValue=false)]
        public bool? AccountShippers { get; set; }
        
        
        [DataMember(Name="labelPrinting", EmitDefaultValue=false)]
        public bool? LabelPrinting { get; set; }
        
        
        [DataMember(Name="insurance", EmitDefaultValue=false)]
        public bool? Insurance { get; set; }
        
        
        [DataMember(Name="importCharges", EmitDefaultValue=false)]
        public bool? ImportCharges { get; set; }
        
        
        [DataMember(Name="packaging", EmitDefaultValue=false)]
        public bool? Packaging { get; set; }
        
        
        [DataMember(Name="receiverPaid", EmitDefaultValue=false)]
        public bool? ReceiverPaid { get; set; }
        
        
        [DataMember(Name="visaProgram", EmitDefaultValue=false)]
        public bool? VisaProgram { get; set; }
        
        
        [DataMember(Name="payWithCash", EmitDefaultValue=false)]
        public bool? PayWithCash { get; set; }
        
        
        [DataMember(Name="payWithCreditCard", EmitDefaultValue=false)]
        public bool? PayWithCreditCard { get; set; }
        
        
        [DataMember(Name="payWithCheque", EmitDefaultValue=false)]
        public bool? PayWithCheque { get; set; }
        
        
        [DataMember(Name="payWithMobile", EmitDefaultValue=false)]
        public bool? PayWithMobile { get; set; }
        
        
        [DataMember(Name="payWithPayPal", EmitDefaultValue=false)]
        public bool? PayWithPayPal { get; set; }
        
        
        /// <summary>
        /// Free text kept verbatim; nothing in this class ties it to ParkingAvailable, so a title
        /// can be present while the flag is null or false.
        /// </summary>
        [DataMember(Name="parkingTitle", EmitDefaultValue=false)]
        public string ParkingTitle { get; set; }
        
        
        [DataMember(Name="disabledAccessTitle", EmitDefaultValue=false)]
        public string DisabledAccessTitle { get; set; }
        
        
        /// <summary>
        /// The number carries no unit of its own; its meaning depends on PieceWeightLimitUnit, and
        /// this class never converts or checks the pair. Equality compares the decimal value only,
        /// so 10 and 10.0 are treated as equal.
        /// </summary>
        [DataMember(Name="pieceWeightLimit", EmitDefaultValue=false)]
        public decimal? PieceWeightLimit { get; set; }
        
        
        [DataMember(Name="pieceWeightLimitUnit", EmitDefaultValue=false)]
        public string PieceWeightLimitUnit { get; set; }
        
        
        /// <summary>
        /// Equality and hashing for this property are delegated to the Dimensions type's own Equals
        /// and GetHashCode, so the result depends on how that type defines them.
        /// </summary>
        [DataMember(Name="pieceDimensionsLimit", EmitDefaultValue=false)]
        public Dimensions PieceDimensionsLimit { get; set; }
        
        
        [DataMember(Name="pieceDimensionsLimitUnit", EmitDefaultValue=false)]
        public string PieceDimensionsLimitUnit { get; set; }
        
        
        /// <summary>
        /// Declared as decimal rather than an integer type, so a fractional count such as 2.5 is
        /// accepted and stored without rounding.
        /// </summary>
        [DataMember(Name="pieceCountLimit", EmitDefaultValue=false)]
        public decimal? PieceCountLimit { get; set; }
        
        
        [DataMember(Name="accountPrepaidShippers", EmitDefaultValue=false)]
        public bool? AccountPrepaidShippers { get; set; }
        
        
        [DataMember(Name="prepaidShippers", EmitDefaultValue=false)]
        public bool? PrepaidShippers { get; set; }
        
        
        [DataMember(Name="prePrintReturnLabel", EmitDefaultValue=false)]
        public bool? PrePrintReturnLabel { get; set; }
        
        
        [DataMember(Name="labelFree", EmitDefaultValue=false)]
        public bool? LabelFree { get; set; }
        
        
        /// <summary>
        /// Compared element by element in order, so ["A","B"] and ["B","A"] are unequal and
        /// duplicates count. A null list and an empty list are also unequal, and an empty list
        /// gives a different hash from a null one.
        /// </summary>
        [DataMember(Name="ppcList", EmitDefaultValue=false)]
        public List<string> PpcList { get; set; }
        
        
        /// <summary>
        /// Stored and compared as an opaque string; this class neither parses nor escapes it, and
        /// equality is an exact, case-sensitive match.
        /// </summary>
        [DataMember(Name="html", EmitDefaultValue=false)]
        public string Html { get; set; }
        
        
        /// <summary>
        /// A single string, not split into separate codes, so "A,B" and "B,A" compare as different
        /// values.
        /// </summary>
        [DataMember(Name="capabilityCodes", EmitDefaultValue=false)]
        public string CapabilityCodes { get; set; }
        
   
        
        
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line dump with one "  Name: value" line per property, in declaration
            // order, wrapped in a class header and closing brace. A null property shows as nothing
            // after the colon, so null and an empty string look the same here.
            var sb = new StringBuilder();
            sb.Append("class ServicePointCapabilities {\n");
            // Nullable booleans print as True or False, the standard bool text, and print as
            // nothing when null.
            sb.Append("  ParkingAvailable: ").Append(ParkingAvailable).Append("\n");
            sb.Append("  DisabledAccess: ").Append(DisabledAccess).Append("\n");
            sb.Append("  ShipmentDropOff: ").Append(ShipmentDropOff).Append("\n");
            sb.Append("  ShipmentCollection: ").Append(ShipmentCollection).Append("\n");
            sb.Append("  InternationalShipping: ").Append(InternationalShipping).Append("\n");
            sb.Append("  DomesticShipping: ").Append(DomesticShipping).Append("\n");
            sb.Append("  AccountShippers: ").Append(AccountShippers).Append("\n");
            sb.Append("  LabelPrinting: ").Append(LabelPrinting).Append("\n");
            sb.Append("  Insurance: ").Append(Insurance).Append("\n");
            sb.Append("  ImportCharges: ").Append(ImportCharges).Append("\n");
            sb.Append("  Packaging: ").Append(Packaging).Append("\n");
            sb.Append("  ReceiverPaid: ").Append(ReceiverPaid).Append("\n");
            sb.Append("  VisaProgram: ").Append(VisaProgram).Append("\n");
            sb.Append("  PayWithCash: ").Append(PayWithCash).Append("\n");
            sb.Append("  PayWithCreditCard: ").Append(PayWithCreditCard).Append("\n");
            sb.Append("  PayWithCheque: ").Append(PayWithCheque).Append("\n");
            sb.Append("  PayWithMobile: ").Append(PayWithMobile).Append("\n");
            sb.Append("  PayWithPayPal: ").Append(PayWithPayPal).Append("\n");
            sb.Append("  ParkingTitle: ").Append(ParkingTitle).Append("\n");
            sb.Append("  DisabledAccessTitle: ").Append(DisabledAccessTitle).Append("\n");
            // The decimal is boxed and formatted with the current culture, so the same limit can
            // print as 12.5 or 12,5 depending on the thread's culture; use ToJson for
            // culture-independent output.
            sb.Append("  PieceWeightLimit: ").Append(PieceWeightLimit).Append("\n");
            sb.Append("  PieceWeightLimitUnit: ").Append(PieceWeightLimitUnit).Append("\n");
            // Prints whatever the Dimensions type's ToString returns, not its individual fields,
            // unless that type overrides ToString.
            sb.Append("  PieceDimensionsLimit: ").Append(PieceDimensionsLimit).Append("\n");
            sb.Append("  PieceDimensionsLimitUnit: ").Append(PieceDimensionsLimitUnit).Append("\n");
            sb.Append("  PieceCountLimit: ").Append(PieceCountLimit).Append("\n");
            sb.Append("  AccountPrepaidShippers: ").Append(AccountPrepaidShippers).Append("\n");
            sb.Append("  PrepaidShippers: ").Append(PrepaidShippers).Append("\n");
            sb.Append("  PrePrintReturnLabel: ").Append(PrePrintReturnLabel).Append("\n");
            sb.Append("  LabelFree: ").Append(LabelFree).Append("\n");
            // Appending the list calls List<string>.ToString, which yields the generic type name
            // rather than the elements, so the list's contents never appear in this dump.
            sb.Append("  PpcList: ").Append(PpcList).Append("\n");
            sb.Append("  Html: ").Append(Html).Append("\n");
            sb.Append("  CapabilityCodes: ").Append(CapabilityCodes).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes with Json.NET using indented formatting and the DataMember names, and
            // null properties are left out because of EmitDefaultValue=false. The method is
            // virtual, so a subclass can change the output format.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for any object that is not a ServicePointCapabilities, and
            // the typed overload then returns false, so comparing with a string or another model
            // never throws. Instances of a subclass pass the cast and are compared on these
            // properties alone.
            return this.Equals(obj as ServicePointCapabilities);
        }

        /// <summary>
        /// Returns true if ServicePointCapabilities instances are equal
        /// </summary>
        /// <param name="input">Instance of ServicePointCapabilities to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ServicePointCapabilities input)
        {
            // A null argument is never equal, even when every property of this instance is null.
            if (input == null)
                return false;

            // Each property uses the same two-part test: == succeeds when both sides are null or
            // equal, otherwise a non-null left side defers to Equals. For example,
            // ParkingAvailable null against false fails == and has a null left side, so the whole
            // result is false; true against true passes on ==. Strings compare ordinally and
            // case-sensitively. PpcList instead needs both lists non-null and then uses
            // SequenceEqual, since == on lists compares references only. The && chain stops at the
            // first mismatch.
            return 
                (
                    this.ParkingAvailable == input.ParkingAvailable ||
                    (this.ParkingAvailable != null &&
                    this.ParkingAvailable.Equals(input.ParkingAvailable))
                ) && 
                (
                    this.DisabledAccess == input.DisabledAccess ||
                    (this.DisabledAccess != null &&
                    this.DisabledAccess.Equals(input.DisabledAccess))
                ) && 
                (
                    this.ShipmentDropOff == input.ShipmentDropOff ||
                    (this.ShipmentDropOff != null &&
                    this.ShipmentDropOff.Equals(input.ShipmentDropOff))
                ) && 
                (
                    this.ShipmentCollection == input.ShipmentCollection ||
                    (this.ShipmentCollection != null &&
                    this.ShipmentCollection.Equals(input.ShipmentCollection))
                ) && 
                (
                    this.InternationalShipping == input.InternationalShipping ||
                    (this.InternationalShipping != null &&
                    this.InternationalShipping.Equals(input.InternationalShipping))
                ) && 
                (
                    this.DomesticShipping == input.DomesticShipping ||
                    (this.DomesticShipping != null &&
                    this.DomesticShipping.Equals(input.DomesticShipping))
                ) && 
                (
                    this.AccountShippers == input.AccountShippers ||
                    (this.AccountShippers != null &&
                    this.AccountShippers.Equals(input.AccountShippers))
                ) && 
                (
                    this.LabelPrinting == input.LabelPrinting ||
                    (this.LabelPrinting != null &&
                    this.LabelPrinting.Equals(input.LabelPrinting))
                ) && 
                (
                    this.Insurance == input.Insurance ||
                    (this.Insurance != null &&
                    this.Insurance.Equals(input.Insurance))
                ) && 
                (
                    this.ImportCharges == input.ImportCharges ||
                    (this.ImportCharges != null &&
                    this.ImportCharges.Equals(input.ImportCharges))
                ) && 
                (
                    this.Packaging == input.Packaging ||
                    (this.Packaging != null &&
                    this.Packaging.Equals(input.Packaging))
                ) && 
                (
                    this.ReceiverPaid == input.ReceiverPaid ||
                    (this.ReceiverPaid != null &&
                    this.ReceiverPaid.Equals(input.ReceiverPaid))
                ) && 
                (
                    this.VisaProgram == input.VisaProgram ||
                    (this.VisaProgram != null &&
                    this.VisaProgram.Equals(input.VisaProgram))
                ) && 
                (
                    this.PayWithCash == input.PayWithCash ||
                    (this.PayWithCash != null &&
                    this.PayWithCash.Equals(input.PayWithCash))
                ) && 
                (
                    this.PayWithCreditCard == input.PayWithCreditCard ||
                    (this.PayWithCreditCard != null &&
                    this.PayWithCreditCard.Equals(input.PayWithCreditCard))
                ) && 
                (
                    this.PayWithCheque == input.PayWithCheque ||
                    (this.PayWithCheque != null &&
                    this.PayWithCheque.Equals(input.PayWithCheque))
                ) && 
                (
                    this.PayWithMobile == input.PayWithMobile ||
                    (this.PayWithMobile != null &&
                    this.PayWithMobile.Equals(input.PayWithMobile))
                ) && 
                (
                    this.PayWithPayPal == input.PayWithPayPal ||
                    (this.PayWithPayPal != null &&
                    this.PayWithPayPal.Equals(input.PayWithPayPal))
                ) && 
                (
                    this.ParkingTitle == input.ParkingTitle ||
                    (this.ParkingTitle != null &&
                    this.ParkingTitle.Equals(input.ParkingTitle))
                ) && 
                (
                    this.DisabledAccessTitle == input.DisabledAccessTitle ||
                    (this.DisabledAccessTitle != null &&
                    this.DisabledAccessTitle.Equals(input.DisabledAccessTitle))
                ) && 
                (
                    this.PieceWeightLimit == input.PieceWeightLimit ||
                    (this.PieceWeightLimit != null &&
                    this.PieceWeightLimit.Equals(input.PieceWeightLimit))
                ) && 
                (
                    this.PieceWeightLimitUnit == input.PieceWeightLimitUnit ||
                    (this.PieceWeightLimitUnit != null &&
                    this.PieceWeightLimitUnit.Equals(input.PieceWeightLimitUnit))
                ) && 
                (
                    this.PieceDimensionsLimit == input.PieceDimensionsLimit ||
                    (this.PieceDimensionsLimit != null &&
                    this.PieceDimensionsLimit.Equals(input.PieceDimensionsLimit))
                ) && 
                (
                    this.PieceDimensionsLimitUnit == input.PieceDimensionsLimitUnit ||
                    (this.PieceDimensionsLimitUnit != null &&
                    this.PieceDimensionsLimitUnit.Equals(input.PieceDimensionsLimitUnit))
                ) && 
                (
                    this.PieceCountLimit == input.PieceCountLimit ||
                    (this.PieceCountLimit != null &&
                    this.PieceCountLimit.Equals(input.PieceCountLimit))
                ) && 
                (
                    this.AccountPrepaidShippers == input.AccountPrepaidShippers ||
                    (this.AccountPrepaidShippers != null &&
                    this.AccountPrepaidShippers.Equals(input.AccountPrepaidShippers))
                ) && 
                (
                    this.PrepaidShippers == input.PrepaidShippers ||
                    (this.PrepaidShippers != null &&
                    this.PrepaidShippers.Equals(input.PrepaidShippers))
                ) && 
                (
                    this.PrePrintReturnLabel == input.PrePrintReturnLabel ||
                    (this.PrePrintReturnLabel != null &&
                    this.PrePrintReturnLabel.Equals(input.PrePrintReturnLabel))
                ) && 
                (
                    this.LabelFree == input.LabelFree ||
                    (this.LabelFree != null &&
                    this.LabelFree.Equals(input.LabelFree))
                ) && 
                (
                    this.PpcList == input.PpcList ||
                    this.PpcList != null &&
                    input.PpcList != null &&
                    this.PpcList.SequenceEqual(input.PpcList)
                ) && 
                (
                    this.Html == input.Html ||
                    (this.Html != null &&
                    this.Html.Equals(input.Html))
                ) && 
                (
                    this.CapabilityCodes == input.CapabilityCodes ||
                    (this.CapabilityCodes != null &&
                    this.CapabilityCodes.Equals(input.CapabilityCodes))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The unchecked block lets the repeated multiply-and-add wrap around on overflow
            // instead of throwing when the code is built with overflow checking on; wrapped values
            // are still valid hash codes.
            unchecked // Overflow is fine, just wrap
            {
                // The hash starts at 41 and, for each non-null property in declaration order,
                // becomes hash * 59 + that property's hash. Null properties are skipped rather
                // than mixed in as zero. For example, with only ParkingAvailable set to true,
                // whose hash is 1, the result is 41 * 59 + 1 = 2420.
                int hashCode = 41;
                // Nullable bool hashing uses the underlying value, so true and false give
                // different contributions while null adds nothing.
                if (this.ParkingAvailable != null)
                    hashCode = hashCode * 59 + this.ParkingAvailable.GetHashCode();
                if (this.DisabledAccess != null)
                    hashCode = hashCode * 59 + this.DisabledAccess.GetHashCode();
                if (this.ShipmentDropOff != null)
                    hashCode = hashCode * 59 + this.ShipmentDropOff.GetHashCode();
                if (this.ShipmentCollection != null)
                    hashCode = hashCode * 59 + this.ShipmentCollection.GetHashCode();
                if (this.InternationalShipping != null)
                    hashCode = hashCode * 59 + this.InternationalShipping.GetHashCode();
                if (this.DomesticShipping != null)
                    hashCode = hashCode * 59 + this.DomesticShipping.GetHashCode();
                if (this.AccountShippers != null)
                    hashCode = hashCode * 59 + this.AccountShippers.GetHashCode();
                if (this.LabelPrinting != null)
                    hashCode = hashCode * 59 + this.LabelPrinting.GetHashCode();
                if (this.Insurance != null)
                    hashCode = hashCode * 59 + this.Insurance.GetHashCode();
                if (this.ImportCharges != null)
                    hashCode = hashCode * 59 + this.ImportCharges.GetHashCode();
                if (this.Packaging != null)
                    hashCode = hashCode * 59 + this.Packaging.GetHashCode();
                if (this.ReceiverPaid != null)
                    hashCode = hashCode * 59 + this.ReceiverPaid.GetHashCode();
                if (this.VisaProgram != null)
                    hashCode = hashCode * 59 + this.VisaProgram.GetHashCode();
                if (this.PayWithCash != null)
                    hashCode = hashCode * 59 + this.PayWithCash.GetHashCode();
                if (this.PayWithCreditCard != null)
                    hashCode = hashCode * 59 + this.PayWithCreditCard.GetHashCode();
                if (this.PayWithCheque != null)
                    hashCode = hashCode * 59 + this.PayWithCheque.GetHashCode();
                if (this.PayWithMobile != null)
                    hashCode = hashCode * 59 + this.PayWithMobile.GetHashCode();
                if (this.PayWithPayPal != null)
                    hashCode = hashCode * 59 + this.PayWithPayPal.GetHashCode();
                // String hash codes in .NET can differ between runs of the process, so the overall
                // hash is only meaningful within one process and should not be stored or sent
                // elsewhere.
                if (this.ParkingTitle != null)
                    hashCode = hashCode * 59 + this.ParkingTitle.GetHashCode();
                if (this.DisabledAccessTitle != null)
                    hashCode = hashCode * 59 + this.DisabledAccessTitle.GetHashCode();
                // Decimals that compare equal, such as 10 and 10.0, also hash equally, which keeps
                // this line consistent with the decimal comparison in Equals.
                if (this.PieceWeightLimit != null)
                    hashCode = hashCode * 59 + this.PieceWeightLimit.GetHashCode();
                if (this.PieceWeightLimitUnit != null)
                    hashCode = hashCode * 59 + this.PieceWeightLimitUnit.GetHashCode();
                // The result here is only consistent with Equals if the Dimensions type gives
                // equal hashes for the instances its Equals treats as equal.
                if (this.PieceDimensionsLimit != null)
                    hashCode = hashCode * 59 + this.PieceDimensionsLimit.GetHashCode();
                if (this.PieceDimensionsLimitUnit != null)
                    hashCode = hashCode * 59 + this.PieceDimensionsLimitUnit.GetHashCode();
                if (this.PieceCountLimit != null)
                    hashCode = hashCode * 59 + this.PieceCountLimit.GetHashCode();
                if (this.AccountPrepaidShippers != null)
                    hashCode = hashCode * 59 + this.AccountPrepaidShippers.GetHashCode();
                if (this.PrepaidShippers != null)
                    hashCode = hashCode * 59 + this.PrepaidShippers.GetHashCode();
                if (this.PrePrintReturnLabel != null)
                    hashCode = hashCode * 59 + this.PrePrintReturnLabel.GetHashCode();
                if (this.LabelFree != null)
                    hashCode = hashCode * 59 + this.LabelFree.GetHashCode();
                // The list is folded from a seed of 17 as h * 31 + element hash, with a null
                // element counting as 0, so order matters just as it does for SequenceEqual. For
                // example, a list of two nulls gives 17 * 31 = 527, then 527 * 31 = 16337, before
                // being mixed into the outer hash. Lists with the same elements in the same order
                // therefore hash equally.
                if (this.PpcList != null)
                    hashCode = hashCode * 59 + this.PpcList.Aggregate(17, (h, s) => h * 31 + (s == null ? 0 : s.GetHashCode()));
                if (this.Html != null)
                    hashCode = hashCode * 59 + this.Html.GetHashCode();
                if (this.CapabilityCodes != null)
                    hashCode = hashCode * 59 + this.CapabilityCodes.GetHashCode();
                // Objects that Equals treats as equal always reach this line with the same value,
                // since both methods read the same properties; unequal objects may still collide.
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so every instance passes data-annotation validation, including
            // contradictory or negative limits and missing units; any such checks have to happen
            // in the calling code.
            yield break;
        }
    }
}
