using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using SwaggerDateConverter = IO.Swagger.Client.SwaggerDateConverter;

namespace IO.Swagger.Model
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
        public class SLECreateShipmentRequestContentExportDeclaration :  IEquatable<SLECreateShipmentRequestContentExportDeclaration>, IValidatableObject
    {
        /// <summary>
        /// Defines ExportReasonType
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ExportReasonTypeEnum
        {
            /// <summary>
            /// Enum Permanent for value: permanent
            /// </summary>
            [EnumMember(Value = "permanent")]
            Permanent = 1,

            /// <summary>
            /// Enum Temporary for value: temporary
            /// </summary>
            [EnumMember(Value = "temporary")]
            Temporary = 2,

            /// <summary>
            /// Enum Return for value: return
            /// </summary>
            [EnumMember(Value = "return")]
            Return = 3,

            /// <summary>
            /// Enum Usedexhibitiongoodstoorigin for value: used_exhibition_goods_to_origin
            /// </summary>
            [EnumMember(Value = "used_exhibition_goods_to_origin")]
            Usedexhibitiongoodstoorigin = 4,

            /// <summary>
            /// Enum Intercompanyuse for value: intercompany_use
            /// </summary>
            [EnumMember(Value = "intercompany_use")]
            Intercompanyuse = 5,

            /// <summary>
            /// Enum Commercialpurposeorsale for value: commercial_purpose_or_sale
            /// </summary>
            [EnumMember(Value = "commercial_purpose_or_sale")]
            Commercialpurposeorsale = 6,

            /// <summary>
            /// Enum Personalbelongingsorpersonaluse for value: personal_belongings_or_personal_use
            /// </summary>
            [EnumMember(Value = "personal_belongings_or_personal_use")]
            Personalbelongingsorpersonaluse = 7,

            /// <summary>
            /// Enum Sample for value: sample
            /// </summary>
            [EnumMember(Value = "sample")]
            Sample = 8,

            /// <summary>
            /// Enum Gift for value: gift
            /// </summary>
            [EnumMember(Value = "gift")]
            Gift = 9,

            /// <summary>
            /// Enum Returntoorigin for value: return_to_origin
            /// </summary>
            [EnumMember(Value = "return_to_origin")]
            Returntoorigin = 10,

            /// <summary>
            /// Enum Warrantyreplacement for value: warranty_replacement
            /// </summary>
            [EnumMember(Value = "warranty_replacement")]
            Warrantyreplacement = 11,

            /// <summary>
            /// Enum Diplomaticgoods for value: diplomatic_goods
            /// </summary>
            [EnumMember(Value = "diplomatic_goods")]
            Diplomaticgoods = 12,

            /// <summary>
            /// Enum Defencematerial for value: defence_material
            /// </summary>
            [EnumMember(Value = "defence_material")]
            Defencematerial = 13
        }

        /// <summary>
        /// Gets or Sets ExportReasonType
        /// </summary>
        [DataMember(Name="exportReasonType", EmitDefaultValue=false)]
        public ExportReasonTypeEnum? ExportReasonType { get; set; }
        /// <summary>
        /// Defines ShipmentType
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ShipmentTypeEnum
        {
            /// <summary>
            /// Enum Personal for value: personal
            /// </summary>
            [EnumMember(Value = "personal")]
            Personal = 1,

            /// <summary>
            /// Enum Commercial for value: commercial
            /// </summary>
            [EnumMember(Value = "commercial")]
            Commercial = 2
        }

        /// <summary>
        /// Gets or Sets ShipmentType
        /// </summary>
        [DataMember(Name="shipmentType", EmitDefaultValue=false)]
        public ShipmentTypeEnum? ShipmentType { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SLECreateShipmentRequestContentExportDeclaration" /> class.
        /// </summary>
        /// <param name="lineItems">lineItems.</param>
        /// <param name="invoice">invoice.</param>
        /// <param name="remarks">remarks.</param>
        /// <param name="additionalCharges">additionalCharges.</param>
        /// <param name="destinationPortName">Will be used in the GlobalFLE service    &lt;br/>It represents the sea or air destination name and not the receiver location.   &lt;br/>Use in case it&#39;s a commercial shipment that will be imported by ocean or air.   &lt;br/>Please check the GlobalFLE webservice documentation for details.&lt;br/> For compliance, this field is controlled by SPLC. Invalid Port Names will result in an error..</param>
        /// <param name="placeOfIncoterm">Will be used in the GlobalFLE service    &lt;br/>It represents the sea or air destination name and not the receiver location.   &lt;br/>Use in case it&#39;s a commercial shipment that will be imported by ocean or air.   &lt;br/>Please check the GlobalFLE webservice documentation for details.&lt;br/> For compliance, this field is controlled by SPLC. Invalid Port Names will result in an error..</param>
        /// <param name="payerVATNumber">payerVATNumber. Will be used in the GlobalFLE service.</param>
        /// <param name="recipientReference">useASCIICharacters 35  ADDITIONAL DIFFERENTIATION. &lt;br/>It represents a reference number that needs to be passed in the invoice print-out when it is generated. &lt;br/>Will be used in the GlobalFLE service.</param>
        /// <param name="exporter">exporter.</param>
        /// <param name="packageMarks">useASCIICharacters 255  IDENTIFYING LETTERS OR NUMBERS OR MARKS. &lt;br/>It represents the shipping marks to print on the invoice, usually there are the letter / number codes to make the cases identifiable &lt;br/>Will be used in the GlobalFLE service.</param>
        /// <param name="declarationNotes">declarationNotes.</param>
        /// <param name="exportReference">useASCIICharacters 35  EXPORT REFERENCE NUMBER. &lt;br/>It represents a reference number to be passed when the commercial invoice is generated. &lt;br/>Will be used in the GlobalFLE service.</param>
        /// <param name="exportReason">useASCIICharacters 255  EXPORT REASON. &lt;br/>It represents the reasons to print on the invoice &lt;br/>Will be used in the GlobalFLE service.</param>
        /// <param name="exportReasonType">Will be used in the GlobalFLE service. 
        /// Enums: &lt;br/>p-permanent &lt;br/>t-temporary &lt;br/>r-return &lt;br/> the following five enums are only used for Europe Countries(Belgium,Denmark,France,Germany,Ireland,Italy,Luxembourg,Netherlands,Spain,United Kingdom) &lt;br/>o-used exhibition goods to origin &lt;br/>i- intercompany use &lt;br/>c-commercial purpose or sale &lt;br/>b-personal belongings or personal use &lt;br/>s-sample &lt;br/> the following six enums only used for Israel &lt;br/>g-gift &lt;br/>e-return to origin &lt;br/>w-warranty replacement &lt;br/>d-diplomatic goods &lt;br/>m-defence material.
        /// </param>
        /// <param name="licenses">licenses.</param>
        /// <param name="shipmentType">Enums: &lt;br/>personal&lt;br/>commercial.
        /// </param>
        /// <param name="customsDocuments">customsDocuments.</param>
        public SLECreateShipmentRequestContentExportDeclaration(List<SLECreateShipmentRequestContentExportDeclarationLineItems> lineItems = null, SLECreateShipmentRequestContentExportDeclarationInvoice invoice = null, List<SLECreateShipmentRequestContentExportDeclarationRemarks> remarks = null, List<SLECreateShipmentRequestContentExportDeclarationAdditionalCharges> additionalCharges = null, string destinationPortName = null, string placeOfIncoterm = null, string payerVATNumber = null, string recipientReference = null, SLECreateShipmentRequestContentExportDeclarationExporter exporter = null, string packageMarks = null, List<SLECreateShipmentRequestContentExportDeclarationDeclarationNotes> declarationNotes = null, string exportReference = null, string exportReason = null, ExportReasonTypeEnum? exportReasonType = null, List<SLECreateShipmentRequestContentExportDeclarationLicenses> licenses = null, ShipmentTypeEnum? shipmentType = null, List<SLECreateShipmentRequestContentExportDeclarationCustomsDocuments1> customsDocuments = null)
        {
            // Every value is optional. A declaration built with no arguments has every property
            // null, serializes to "{}" and hashes to 41.
            this.LineItems = lineItems;
            this.Invoice = invoice;
            // The lists are kept by reference, not copied. Mutating the caller's list afterwards
            // changes what this declaration serializes and how it compares.
            this.Remarks = remarks;
            this.AdditionalCharges = additionalCharges;
            // DestinationPortName and PlaceOfIncoterm carry the same description but are separate
            // JSON fields. They are compared and hashed independently, and setting one does not
            // fill the other.
            this.DestinationPortName = destinationPortName;
            this.PlaceOfIncoterm = placeOfIncoterm;
            this.PayerVATNumber = payerVATNumber;
            this.RecipientReference = recipientReference;
            this.Exporter = exporter;
            this.PackageMarks = packageMarks;
            this.DeclarationNotes = declarationNotes;
            this.ExportReference = exportReference;
            this.ExportReason = exportReason;
            // Unlike the enums on the shipment request, ExportReasonType and ShipmentType are
            // nullable, so leaving them out yields null and omission from the JSON rather than a 0
            // value. On the wire a member is written as its full EnumMember string. For example,
            // Usedexhibitiongoodstoorigin becomes "used_exhibition_goods_to_origin", and reading
            // JSON expects those same strings.
            this.ExportReasonType = exportReasonType;
            this.Licenses = licenses;
            // ShipmentType is written as "personal" or "commercial" through StringEnumConverter
            // and the EnumMember values.
            this.ShipmentType = shipmentType;
            this.CustomsDocuments = customsDocuments;
        }
        
        /// <summary>
        /// Gets or Sets LineItems
        /// </summary>
        [DataMember(Name="lineItems", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestContentExportDeclarationLineItems> LineItems { get; set; }

        /// <summary>
        /// Gets or Sets Invoice
        /// </summary>
        [DataMember(Name="invoice", EmitDefaultValue=false)]
        public SLECreateShipmentRequestContentExportDeclarationInvoice Invoice { get; set; }


        /// <summary>
        /// Gets or Sets Remarks
        /// </summary>
        [DataMember(Name="remarks", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestContentExportDeclarationRemarks> Remarks { get; set; }

        /// <summary>
        /// Gets or Sets AdditionalCharges
        /// </summary>
        [DataMember(Name="additionalCharges", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestContentExportDeclarationAdditionalCharges> AdditionalCharges { get; set; }


        /// <summary>
        /// Will be used in the GlobalFLE service    &lt;br/>It represents the sea or air destination name and not the receiver location.   &lt;br/>Use in case it&#x27;s a commercial shipment that will be imported by ocean or air.   &lt;br/>Please check the GlobalFLE webservice documentation for details.&lt;br/> For compliance, this field is controlled by SPLC. Invalid Port Names will result in an error.
        /// </summary>
        /// <value>Will be used in the GlobalFLE service    &lt;br/>It represents the sea or air destination name and not the receiver location.   &lt;br/>Use in case it&#x27;s a commercial shipment that will be imported by ocean or air.   &lt;br/>Please check the GlobalFLE webservice documentation for details.&lt;br/> For compliance, this field is controlled by SPLC. Invalid Port Names will result in an error.</value>
        [DataMember(Name="destinationPortName", EmitDefaultValue=false)]
        public string DestinationPortName { get; set; }


        /// <summary>
        /// Will be used in the GlobalFLE service    &lt;br/>It represents the sea or air destination name and not the receiver location.   &lt;br/>Use in case it&#x27;s a commercial shipment that will be imported by ocean or air.   &lt;br/>Please check the GlobalFLE webservice documentation for details.&lt;br/> For compliance, this field is controlled by SPLC. Invalid Port Names will result in an error.
        /// </summary>
        /// <value>Will be used in the GlobalFLE service    &lt;br/>It represents the sea or air destination name and not the receiver location.   &lt;br/>Use in case it&#x27;s a commercial shipment that will be imported by ocean or air.   &lt;br/>Please check the GlobalFLE webservice documentation for details.&lt;br/> For compliance, this field is controlled by SPLC. Invalid Port Names will result in an error.</value>
        [DataMember(Name="placeOfIncoterm", EmitDefaultValue=false)]
        public string PlaceOfIncoterm { get; set; }


        /// <summary>
        /// Will be used in the GlobalFLE service
        /// </summary>
        /// <value>Will be used in the GlobalFLE service</value>
        [DataMember(Name="payerVATNumber", EmitDefaultValue=false)]
        public string PayerVATNumber { get; set; }


        /// <summary>
        /// useASCIICharacters 35  ADDITIONAL DIFFERENTIATION. &lt;br/>It represents a reference number that needs to be passed in the invoice print-out when it is generated. &lt;br/>Will be used in the GlobalFLE service
        /// </summary>
        /// <value>useASCIICharacters 35  ADDITIONAL DIFFERENTIATION. &lt;br/>It represents a reference number that needs to be passed in the invoice print-out when it is generated. &lt;br/>Will be used in the GlobalFLE service</value>
        [DataMember(Name="recipientReference", EmitDefaultValue=false)]
        public string RecipientReference { get; set; }

        /// <summary>
        /// Gets or Sets Exporter
        /// </summary>
        [DataMember(Name="exporter", EmitDefaultValue=false)]
        public SLECreateShipmentRequestContentExportDeclarationExporter Exporter { get; set; }


        /// <summary>
        /// useASCIICharacters 255  IDENTIFYING LETTERS OR NUMBERS OR MARKS. &lt;br/>It represents the shipping marks to print on the invoice, usually there are the letter / number codes to make the cases identifiable &lt;br/>Will be used in the GlobalFLE service
        /// </summary>
        /// <value>useASCIICharacters 255  IDENTIFYING LETTERS OR NUMBERS OR MARKS. &lt;br/>It represents the shipping marks to print on the invoice, usually there are the letter / number codes to make the cases identifiable &lt;br/>Will be used in the GlobalFLE service</value>
        [DataMember(Name="packageMarks", EmitDefaultValue=false)]
        public string PackageMarks { get; set; }

        /// <summary>
        /// Gets or Sets DeclarationNotes
        /// </summary>
        [DataMember(Name="declarationNotes", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestContentExportDeclarationDeclarationNotes> DeclarationNotes { get; set; }


        /// <summary>
        /// useASCIICharacters 35  EXPORT REFERENCE NUMBER. &lt;br/>It represents a reference number to be passed when the commercial invoice is generated. &lt;br/>Will be used in the GlobalFLE service
        /// </summary>
        /// <value>useASCIICharacters 35  EXPORT REFERENCE NUMBER. &lt;br/>It represents a reference number to be passed when the commercial invoice is generated. &lt;br/>Will be used in the GlobalFLE service</value>
        [DataMember(Name="exportReference", EmitDefaultValue=false)]
        public string ExportReference { get; set; }


        /// <summary>
        /// useASCIICharacters 255  EXPORT REASON. &lt;br/>It represents the reasons to print on the invoice &lt;br/>Will be used in the GlobalFLE service
        /// </summary>
        /// <value>useASCIICharacters 255  EXPORT REASON. &lt;br/>It represents the reasons to print on the invoice &lt;br/>Will be used in the GlobalFLE service</value>
        [DataMember(Name="exportReason", EmitDefaultValue=false)]
        public string ExportReason { get; set; }

        /// <summary>
        /// Gets or Sets Licenses
        /// </summary>
        [DataMember(Name="licenses", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestContentExportDeclarationLicenses> Licenses { get; set; }

        /// <summary>
        /// Gets or Sets CustomsDocuments
        /// </summary>
        [DataMember(Name="customsDocuments", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestContentExportDeclarationCustomsDocuments1> CustomsDocuments { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Debug text only. Invoice and Exporter appear through their own ToString. The six
            // list properties print only their type name, not their items, and null properties
            // print nothing after the label.
            var sb = new StringBuilder();
            sb.Append("class SLECreateShipmentRequestContentExportDeclaration {\n");
            sb.Append("  LineItems: ").Append(LineItems).Append("\n");
            sb.Append("  Invoice: ").Append(Invoice).Append("\n");
            sb.Append("  Remarks: ").Append(Remarks).Append("\n");
            sb.Append("  AdditionalCharges: ").Append(AdditionalCharges).Append("\n");
            sb.Append("  DestinationPortName: ").Append(DestinationPortName).Append("\n");
            sb.Append("  PlaceOfIncoterm: ").Append(PlaceOfIncoterm).Append("\n");
            sb.Append("  PayerVATNumber: ").Append(PayerVATNumber).Append("\n");
            sb.Append("  RecipientReference: ").Append(RecipientReference).Append("\n");
            sb.Append("  Exporter: ").Append(Exporter).Append("\n");
            sb.Append("  PackageMarks: ").Append(PackageMarks).Append("\n");
            sb.Append("  DeclarationNotes: ").Append(DeclarationNotes).Append("\n");
            sb.Append("  ExportReference: ").Append(ExportReference).Append("\n");
            sb.Append("  ExportReason: ").Append(ExportReason).Append("\n");
            // A nullable enum prints its member name, such as "Commercialpurposeorsale", not the
            // JSON string "commercial_purpose_or_sale", and prints nothing when null.
            sb.Append("  ExportReasonType: ").Append(ExportReasonType).Append("\n");
            sb.Append("  Licenses: ").Append(Licenses).Append("\n");
            sb.Append("  ShipmentType: ").Append(ShipmentType).Append("\n");
            sb.Append("  CustomsDocuments: ").Append(CustomsDocuments).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented JSON in which every null property is left out, so only values that were set
            // appear. An empty list is still written as [].
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Null, or an object of another type, yields false through the "as" cast.
            return this.Equals(input as SLECreateShipmentRequestContentExportDeclaration);
        }

        /// <summary>
        /// Returns true if SLECreateShipmentRequestContentExportDeclaration instances are equal
        /// </summary>
        /// <param name="input">Instance of SLECreateShipmentRequestContentExportDeclaration to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SLECreateShipmentRequestContentExportDeclaration input)
        {
            // Stops the property reads below from dereferencing a null argument.
            if (input == null)
                return false;

            // Each clause treats two nulls as equal. Strings compare ordinally and
            // case-sensitively, so "FOB Hamburg" and "fob hamburg" differ. Each list must hold
            // equal elements in the same order, so remarks [a, b] do not equal [b, a], and a null
            // list never equals an empty one. Invoice and Exporter compare through their own
            // Equals. The nullable enums compare by value.
            return 
                (
                    this.LineItems == input.LineItems ||
                    this.LineItems != null &&
                    input.LineItems != null &&
                    this.LineItems.SequenceEqual(input.LineItems)
                ) && 
                (
                    this.Invoice == input.Invoice ||
                    (this.Invoice != null &&
                    this.Invoice.Equals(input.Invoice))
                ) && 
                (
                    this.Remarks == input.Remarks ||
                    this.Remarks != null &&
                    input.Remarks != null &&
                    this.Remarks.SequenceEqual(input.Remarks)
                ) && 
                (
                    this.AdditionalCharges == input.AdditionalCharges ||
                    this.AdditionalCharges != null &&
                    input.AdditionalCharges != null &&
                    this.AdditionalCharges.SequenceEqual(input.AdditionalCharges)
                ) && 
                (
                    this.DestinationPortName == input.DestinationPortName ||
                    (this.DestinationPortName != null &&
                    this.DestinationPortName.Equals(input.DestinationPortName))
                ) && 
                (
                    this.PlaceOfIncoterm == input.PlaceOfIncoterm ||
                    (this.PlaceOfIncoterm != null &&
                    this.PlaceOfIncoterm.Equals(input.PlaceOfIncoterm))
                ) && 
                (
                    this.PayerVATNumber == input.PayerVATNumber ||
                    (this.PayerVATNumber != null &&
                    this.PayerVATNumber.Equals(input.PayerVATNumber))
                ) && 
                (
                    this.RecipientReference == input.RecipientReference ||
                    (this.RecipientReference != null &&
                    this.RecipientReference.Equals(input.RecipientReference))
                ) && 
                (
                    this.Exporter == input.Exporter ||
                    (this.Exporter != null &&
                    this.Exporter.Equals(input.Exporter))
                ) && 
                (
                    this.PackageMarks == input.PackageMarks ||
                    (this.PackageMarks != null &&
                    this.PackageMarks.Equals(input.PackageMarks))
                ) && 
                (
                    this.DeclarationNotes == input.DeclarationNotes ||
                    this.DeclarationNotes != null &&
                    input.DeclarationNotes != null &&
                    this.DeclarationNotes.SequenceEqual(input.DeclarationNotes)
                ) && 
                (
                    this.ExportReference == input.ExportReference ||
                    (this.ExportReference != null &&
                    this.ExportReference.Equals(input.ExportReference))
                ) && 
                (
                    this.ExportReason == input.ExportReason ||
                    (this.ExportReason != null &&
                    this.ExportReason.Equals(input.ExportReason))
                ) && 
                (
                    this.ExportReasonType == input.ExportReasonType ||
                    (this.ExportReasonType != null &&
                    this.ExportReasonType.Equals(input.ExportReasonType))
                ) && 
                (
                    this.Licenses == input.Licenses ||
                    this.Licenses != null &&
                    input.Licenses != null &&
                    this.Licenses.SequenceEqual(input.Licenses)
                ) && 
                (
                    this.ShipmentType == input.ShipmentType ||
                    (this.ShipmentType != null &&
                    this.ShipmentType.Equals(input.ShipmentType))
                ) && 
                (
                    this.CustomsDocuments == input.CustomsDocuments ||
                    this.CustomsDocuments != null &&
                    input.CustomsDocuments != null &&
                    this.CustomsDocuments.SequenceEqual(input.CustomsDocuments)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Every non-null property is folded in as hash * 59 + fieldHash from a seed of 41, in
            // declaration order. Null properties are skipped and add nothing. The product may wrap
            // past int range without an exception.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.LineItems != null)
                    foreach (var item in this.LineItems)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.Invoice != null)
                    hashCode = hashCode * 59 + this.Invoice.GetHashCode();
                if (this.Remarks != null)
                    foreach (var item in this.Remarks)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.AdditionalCharges != null)
                    foreach (var item in this.AdditionalCharges)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.DestinationPortName != null)
                    hashCode = hashCode * 59 + this.DestinationPortName.GetHashCode();
                if (this.PlaceOfIncoterm != null)
                    hashCode = hashCode * 59 + this.PlaceOfIncoterm.GetHashCode();
                if (this.PayerVATNumber != null)
                    hashCode = hashCode * 59 + this.PayerVATNumber.GetHashCode();
                if (this.RecipientReference != null)
                    hashCode = hashCode * 59 + this.RecipientReference.GetHashCode();
                if (this.Exporter != null)
                    hashCode = hashCode * 59 + this.Exporter.GetHashCode();
                if (this.PackageMarks != null)
                    hashCode = hashCode * 59 + this.PackageMarks.GetHashCode();
                if (this.DeclarationNotes != null)
                    foreach (var item in this.DeclarationNotes)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.ExportReference != null)
                    hashCode = hashCode * 59 + this.ExportReference.GetHashCode();
                if (this.ExportReason != null)
                    hashCode = hashCode * 59 + this.ExportReason.GetHashCode();
                // A nullable enum with a value hashes as its underlying number. With only
                // ShipmentType = Commercial (2) set, the result is 41 * 59 + 2 = 2421.
                if (this.ExportReasonType != null)
                    hashCode = hashCode * 59 + this.ExportReasonType.GetHashCode();
                if (this.Licenses != null)
                    foreach (var item in this.Licenses)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.ShipmentType != null)
                    hashCode = hashCode * 59 + this.ShipmentType.GetHashCode();
                if (this.CustomsDocuments != null)
                    foreach (var item in this.CustomsDocuments)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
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
            // Yields no results, so DataAnnotations validation always passes. The ASCII lengths of
            // 35 and 255 noted on RecipientReference, ExportReference, PackageMarks and
            // ExportReason are not checked here.
            yield break;
        }
    }
}
