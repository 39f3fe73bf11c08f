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
    /// SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes : IEquatable<SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes>, IValidatableObject
    {
        /// <summary>
        /// Gets or Sets SymbologyCode
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum SymbologyCodeEnum 
        {

            /// <summary>
            /// Enum _93 for value: 93
            /// </summary>
            [EnumMember(Value = "93")]
            _93 = 1,

            /// <summary>
            /// Enum _39 for value: 39
            /// </summary>
            [EnumMember(Value = "39")]
            _39 = 2,

            /// <summary>
            /// Enum _128 for value: 128
            /// </summary>
            [EnumMember(Value = "128")]
            _128 = 3

        }

        /// <summary>
        /// Gets or Sets SymbologyCode
        /// </summary>
        [DataMember(Name="symbologyCode", EmitDefaultValue=false)]
        public SymbologyCodeEnum SymbologyCode { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes" /> class.
        /// </summary>
        /// <param name="content">content.</param>
        /// <param name="textBelowBarcode">textBelowBarcode.</param>
        /// <param name="symbologyCode">symbologyCode.</param>
        public SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes(string content = null, string textBelowBarcode = null, SymbologyCodeEnum symbologyCode = default(SymbologyCodeEnum))
        {
            // SymbologyCode defaults to 0, which names no member. EmitDefaultValue=false drops
            // that 0 from the JSON, while any chosen symbology is always sent.
            this.Content = content;
            this.SymbologyCode = symbologyCode;
            this.TextBelowBarcode = textBelowBarcode;
        }
        
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name="content", EmitDefaultValue=false)]
        public string Content { get; set; }

        /// <summary>
        /// Gets or Sets TextBelowBarcode
        /// </summary>
        [DataMember(Name="textBelowBarcode", EmitDefaultValue=false)]
        public string TextBelowBarcode { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes {\n");
            sb.Append("  Content: ").Append(Content).Append("\n");
            sb.Append("  TextBelowBarcode: ").Append(TextBelowBarcode).Append("\n");
            // Prints C# member names such as _128. The underscore is there only because an
            // identifier cannot start with a digit. In the JSON the StringEnumConverter writes
            // "128" as a quoted string, not a number.
            sb.Append("  SymbologyCode: ").Append(SymbologyCode).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes);
        }

        /// <summary>
        /// Returns true if SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes instances are equal
        /// </summary>
        /// <param name="input">Instance of SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SLECreateShipmentRequestOutputImagePropertiesCustomerBarcodes input)
        {
            if (input == null)
                return false;

            // Content and TextBelowBarcode compare ordinally and case-sensitively, and null
            // matches only null. SymbologyCode compares by its numeric value.
            return 
                (
                    this.Content == input.Content ||
                    (this.Content != null &&
                    this.Content.Equals(input.Content))
                ) && 
                (
                    this.TextBelowBarcode == input.TextBelowBarcode ||
                    (this.TextBelowBarcode != null &&
                    this.TextBelowBarcode.Equals(input.TextBelowBarcode))
                ) && 
                (
                    this.SymbologyCode == input.SymbologyCode ||
                    this.SymbologyCode.Equals(input.SymbologyCode)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // Example: with Content and TextBelowBarcode null and SymbologyCode _128 (3), the
                // result is 41 * 59 + 3 = 2422.
                var hashCode = 41;
                if (this.Content != null)
                    hashCode = (hashCode * 59) + this.Content.GetHashCode();
                if (this.TextBelowBarcode != null)
                    hashCode = (hashCode * 59) + this.TextBelowBarcode.GetHashCode();
                    // SymbologyCode is a non-nullable enum, so it is always mixed in, even when it
                    // is 0.
                    hashCode = (hashCode * 59) + this.SymbologyCode.GetHashCode();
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
            // Always reports no errors. Content is not checked against the chosen symbology, and
            // an unset symbology of 0 passes.
            yield break;
        }
    }

}
