/*
 * Holds the output-image settings of a shipment request: printer DPI, the encoding format, five
 * nullable flags and three lists of nested barcode, logo and image-option objects. Instances are
 * built through the constructor or by a JSON serializer, which uses the DataMember names; the enum
 * is written as its EnumMember text, such as "zpl", by the StringEnumConverter on its type. Equals
 * and GetHashCode walk the same ten properties in the same order, so equal instances hash alike
 * and can be used as dictionary keys or in sets. Validate accepts every state.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IO.Swagger.Model
{
    /// <summary>
    /// SLECreateShipmentRequestOutputImageProperties
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestOutputImageProperties : IEquatable<SLECreateShipmentRequestOutputImageProperties>, IValidatableObject
    {
        /// <summary>
        /// Gets or Sets EncodingFormat
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum EncodingFormatEnum 
        {

            /// <summary>
            /// Enum Pdf for value: pdf
            /// </summary>
            [EnumMember(Value = "pdf")]
            Pdf = 1,

            /// <summary>
            /// Enum Zpl for value: zpl
            /// </summary>
            [EnumMember(Value = "zpl")]
            Zpl = 2,

            /// <summary>
            /// Enum Lp2 for value: lp2
            /// </summary>
            [EnumMember(Value = "lp2")]
            Lp2 = 3,

            /// <summary>
            /// Enum Epl for value: epl
            /// </summary>
            [EnumMember(Value = "epl")]
            Epl = 4

        }

        /// <summary>
        /// Gets or Sets EncodingFormat
        /// </summary>
        [DataMember(Name="encodingFormat", EmitDefaultValue=false)]
        public EncodingFormatEnum? EncodingFormat { get; set; }

        /// <summary>
        /// Gets or Sets PrinterDPI
        /// </summary>
        [DataMember(Name="printerDPI", EmitDefaultValue=false)]
        public int? PrinterDPI { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SLECreateShipmentRequestOutputImageProperties" /> class.
        /// </summary>
        /// <param name="printerDPI">printerDPI.</param>
        /// <param name="customerBarcodes">customerBarcodes.</param>
        /// <param name="customerLogos">customerLogos.</param>
        /// <param name="encodingFormat">encodingFormat (default to EncodingFormatEnum.Pdf).</param>
        /// <param name="imageOptions">imageOptions.</param>
        /// <param name="splitTransportAndWaybillDocLabels">splitTransportAndWaybillDocLabels.</param>
        /// <param name="allDocumentsInOneImage">allDocumentsInOneImage.</param>
        /// <param name="splitDocumentsByPages">splitDocumentsByPages.</param>
        /// <param name="splitInvoiceAndReceipt">splitInvoiceAndReceipt.</param>
        /// <param name="receiptAndLabelsInOneImage">receiptAndLabelsInOneImage.</param>
        public SLECreateShipmentRequestOutputImageProperties(int? printerDPI = null, List<SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes> customerBarcodes = null, List<SLECreateShipmentRequestOutputImagePropertiesCustomerLogos> customerLogos = null, EncodingFormatEnum? encodingFormat = EncodingFormatEnum.Pdf, List<SLECreateShipmentRequestOutputImagePropertiesImageOptions> imageOptions = null, bool? splitTransportAndWaybillDocLabels = null, bool? allDocumentsInOneImage = null, bool? splitDocumentsByPages = null, bool? splitInvoiceAndReceipt = null, bool? receiptAndLabelsInOneImage = null)
        {
            // The DPI is stored as given, with no range check, so zero or negative values pass
            // through to serialization.
            this.PrinterDPI = printerDPI;
            // The instance keeps the caller's list reference, not a copy, so later adds or removes
            // on that list show up here and change Equals and GetHashCode results.
            this.CustomerBarcodes = customerBarcodes;
            this.CustomerLogos = customerLogos;
            // use default value if no "encodingFormat" provided
            if (encodingFormat == null)
            {
                // An explicit null argument is also replaced by Pdf, so EncodingFormat is never
                // null right after construction; only a later set to null can clear it.
                this.EncodingFormat = EncodingFormatEnum.Pdf;
            }
            else
            {
                this.EncodingFormat = encodingFormat;
            }
            // As with the barcode and logo lists, this list is shared with the caller by
            // reference.
            this.ImageOptions = imageOptions;
            // Each flag keeps null when not supplied, which is distinct from false here and in
            // Equals, and a null flag is left out of the output because of EmitDefaultValue=false.
            this.SplitTransportAndWaybillDocLabels = splitTransportAndWaybillDocLabels;
            this.AllDocumentsInOneImage = allDocumentsInOneImage;
            this.SplitDocumentsByPages = splitDocumentsByPages;
            this.SplitInvoiceAndReceipt = splitInvoiceAndReceipt;
            this.ReceiptAndLabelsInOneImage = receiptAndLabelsInOneImage;
        }
        
        /// <summary>
        /// Gets or Sets CustomerBarcodes
        /// </summary>
        [DataMember(Name="customerBarcodes", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes> CustomerBarcodes { get; set; }

        /// <summary>
        /// Gets or Sets CustomerLogos
        /// </summary>
        [DataMember(Name="customerLogos", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestOutputImagePropertiesCustomerLogos> CustomerLogos { get; set; }


        /// <summary>
        /// Gets or Sets ImageOptions
        /// </summary>
        [DataMember(Name="imageOptions", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestOutputImagePropertiesImageOptions> ImageOptions { get; set; }

        /// <summary>
        /// Gets or Sets SplitTransportAndWaybillDocLabels
        /// </summary>
        [DataMember(Name="splitTransportAndWaybillDocLabels", EmitDefaultValue=false)]
        public bool? SplitTransportAndWaybillDocLabels { get; set; }

        /// <summary>
        /// Gets or Sets AllDocumentsInOneImage
        /// </summary>
        [DataMember(Name="allDocumentsInOneImage", EmitDefaultValue=false)]
        public bool? AllDocumentsInOneImage { get; set; }

        /// <summary>
        /// Gets or Sets SplitDocumentsByPages
        /// </summary>
        [DataMember(Name="splitDocumentsByPages", EmitDefaultValue=false)]
        public bool? SplitDocumentsByPages { get; set; }

        /// <summary>
        /// Gets or Sets SplitInvoiceAndReceipt
        /// </summary>
        [DataMember(Name="splitInvoiceAndReceipt", EmitDefaultValue=false)]
        public bool? SplitInvoiceAndReceipt { get; set; }

        /// <summary>
        /// Gets or Sets ReceiptAndLabelsInOneImage
        /// </summary>
        [DataMember(Name="receiptAndLabelsInOneImage", EmitDefaultValue=false)]
        public bool? ReceiptAndLabelsInOneImage { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds one line per property in constructor-parameter order; a null value appends
            // nothing, so an unset PrinterDPI yields "  PrinterDPI: " followed by a newline.
            var sb = new StringBuilder();
            sb.Append("class SLECreateShipmentRequestOutputImageProperties {\n");
            sb.Append("  PrinterDPI: ").Append(PrinterDPI).Append("\n");
            // Appending a List calls its ToString, which gives the list's type name, not its
            // elements, so this line does not show the barcodes themselves.
            sb.Append("  CustomerBarcodes: ").Append(CustomerBarcodes).Append("\n");
            sb.Append("  CustomerLogos: ").Append(CustomerLogos).Append("\n");
            // The boxed enum prints its member name, such as Pdf, not the EnumMember text "pdf"
            // that ToJson writes.
            sb.Append("  EncodingFormat: ").Append(EncodingFormat).Append("\n");
            sb.Append("  ImageOptions: ").Append(ImageOptions).Append("\n");
            sb.Append("  SplitTransportAndWaybillDocLabels: ").Append(SplitTransportAndWaybillDocLabels).Append("\n");
            sb.Append("  AllDocumentsInOneImage: ").Append(AllDocumentsInOneImage).Append("\n");
            sb.Append("  SplitDocumentsByPages: ").Append(SplitDocumentsByPages).Append("\n");
            sb.Append("  SplitInvoiceAndReceipt: ").Append(SplitInvoiceAndReceipt).Append("\n");
            sb.Append("  ReceiptAndLabelsInOneImage: ").Append(ReceiptAndLabelsInOneImage).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serialises the whole object with indentation; the nested list elements are written
            // through their own DataMember attributes, and the enum appears as its EnumMember
            // string.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as-cast yields null for any other type or for null, so the typed overload below
            // returns false in both cases.
            return this.Equals(input as SLECreateShipmentRequestOutputImageProperties);
        }

        /// <summary>
        /// Returns true if SLECreateShipmentRequestOutputImageProperties instances are equal
        /// </summary>
        /// <param name="input">Instance of SLECreateShipmentRequestOutputImageProperties to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SLECreateShipmentRequestOutputImageProperties input)
        {
            // Comparing with null is always false, which keeps the member accesses below from
            // throwing.
            if (input == null)
                return false;

            // Scalars are equal when both are null or both hold the same value. Lists are equal
            // when they are the same reference, or when both are non-null and SequenceEqual finds
            // the same elements in the same order by the element type's default equality; so [a,
            // b] differs from [b, a], and an empty list differs from null. The comparison stops at
            // the first property that differs.
            return 
                (
                    this.PrinterDPI == input.PrinterDPI ||
                    (this.PrinterDPI != null &&
                    this.PrinterDPI.Equals(input.PrinterDPI))
                ) && 
                (
                    this.CustomerBarcodes == input.CustomerBarcodes ||
                    this.CustomerBarcodes != null &&
                    input.CustomerBarcodes != null &&
                    this.CustomerBarcodes.SequenceEqual(input.CustomerBarcodes)
                ) && 
                (
                    this.CustomerLogos == input.CustomerLogos ||
                    this.CustomerLogos != null &&
                    input.CustomerLogos != null &&
                    this.CustomerLogos.SequenceEqual(input.CustomerLogos)
                ) && 
                (
                    this.EncodingFormat == input.EncodingFormat ||
                    (this.EncodingFormat != null &&
                    this.EncodingFormat.Equals(input.EncodingFormat))
                ) && 
                (
                    this.ImageOptions == input.ImageOptions ||
                    this.ImageOptions != null &&
                    input.ImageOptions != null &&
                    this.ImageOptions.SequenceEqual(input.ImageOptions)
                ) && 
                (
                    this.SplitTransportAndWaybillDocLabels == input.SplitTransportAndWaybillDocLabels ||
                    (this.SplitTransportAndWaybillDocLabels != null &&
                    this.SplitTransportAndWaybillDocLabels.Equals(input.SplitTransportAndWaybillDocLabels))
                ) && 
                (
                    this.AllDocumentsInOneImage == input.AllDocumentsInOneImage ||
                    (this.AllDocumentsInOneImage != null &&
                    this.AllDocumentsInOneImage.Equals(input.AllDocumentsInOneImage))
                ) && 
                (
                    this.SplitDocumentsByPages == input.SplitDocumentsByPages ||
                    (this.SplitDocumentsByPages != null &&
                    this.SplitDocumentsByPages.Equals(input.SplitDocumentsByPages))
                ) && 
                (
                    this.SplitInvoiceAndReceipt == input.SplitInvoiceAndReceipt ||
                    (this.SplitInvoiceAndReceipt != null &&
                    this.SplitInvoiceAndReceipt.Equals(input.SplitInvoiceAndReceipt))
                ) && 
                (
                    this.ReceiptAndLabelsInOneImage == input.ReceiptAndLabelsInOneImage ||
                    (this.ReceiptAndLabelsInOneImage != null &&
                    this.ReceiptAndLabelsInOneImage.Equals(input.ReceiptAndLabelsInOneImage))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Every non-null property folds in as hash = hash * 59 + value hash, in the same
            // property order that Equals checks.
            unchecked // Overflow is fine, just wrap
            {
                // Worked example: with PrinterDPI = 300 and every other property null, the result
                // is 41 * 59 + 300 = 2419 + 300 = 2719, since an int hashes to its own value.
                var hashCode = 41;
                if (this.PrinterDPI != null)
                    hashCode = (hashCode * 59) + this.PrinterDPI.GetHashCode();
                // Each element folds in on its own, in list order, with a null element adding 0
                // after the multiply; so a list holding one null hashes differently from an empty
                // list, while an empty list and a null list both add nothing.
                if (this.CustomerBarcodes != null)
                    foreach (var item in this.CustomerBarcodes)
                        hashCode = (hashCode * 59) + (item == null ? 0 : item.GetHashCode());
                if (this.CustomerLogos != null)
                    foreach (var item in this.CustomerLogos)
                        hashCode = (hashCode * 59) + (item == null ? 0 : item.GetHashCode());
                // After the constructor this branch is normally taken because EncodingFormat
                // defaults to Pdf.
                if (this.EncodingFormat != null)
                    hashCode = (hashCode * 59) + this.EncodingFormat.GetHashCode();
                if (this.ImageOptions != null)
                    foreach (var item in this.ImageOptions)
                        hashCode = (hashCode * 59) + (item == null ? 0 : item.GetHashCode());
                // Nullable flags add the hash of their bool value only when set, so null and false
                // give different hashes as they give different Equals results.
                if (this.SplitTransportAndWaybillDocLabels != null)
                    hashCode = (hashCode * 59) + this.SplitTransportAndWaybillDocLabels.GetHashCode();
                if (this.AllDocumentsInOneImage != null)
                    hashCode = (hashCode * 59) + this.AllDocumentsInOneImage.GetHashCode();
                if (this.SplitDocumentsByPages != null)
                    hashCode = (hashCode * 59) + this.SplitDocumentsByPages.GetHashCode();
                if (this.SplitInvoiceAndReceipt != null)
                    hashCode = (hashCode * 59) + this.SplitInvoiceAndReceipt.GetHashCode();
                if (this.ReceiptAndLabelsInOneImage != null)
                    hashCode = (hashCode * 59) + this.ReceiptAndLabelsInOneImage.GetHashCode();
                // Instances that are equal under Equals reach the same value here, because both
                // methods look at the same properties and treat null and element order the same
                // way.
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
            // Yields no results, so every combination of values, including negative DPI or empty
            // lists, is reported as valid.
            yield break;
        }
    }

}
