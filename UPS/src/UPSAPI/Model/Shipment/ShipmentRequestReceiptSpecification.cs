using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using SwaggerDateConverter = UPSAPI.Client.SwaggerDateConverter;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Shipment Request Receipt Specification.
    /// </summary>
    [DataContract]
    public class ShipmentRequestReceiptSpecification : IEquatable<ShipmentRequestReceiptSpecification>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentRequestReceiptSpecification" /> class.
        /// </summary>
        /// <param name="imageFormat">imageFormat (required).</param>
        public ShipmentRequestReceiptSpecification(ReceiptSpecificationImageFormat imageFormat = null)
        {
            // to ensure "ImageFormat" is required (not null)
            if (imageFormat == null)
            {
                // Throwing here guarantees that an object built through this constructor always
                // starts with an ImageFormat. The setter can still assign null afterwards.
                throw new InvalidDataException("imageFormat is a required property for ShipmentRequestReceiptSpecification and cannot be null");
            }
            else
            {
                // Because EmitDefaultValue is false, a null set later through the property leaves
                // ImageFormat out of the JSON rather than writing a null.
                this.ImageFormat = imageFormat;
            }
        }
        
        /// <summary>
        /// Gets or Sets ImageFormat
        /// </summary>
        [DataMember(Name="ImageFormat", EmitDefaultValue=false)]
        public ReceiptSpecificationImageFormat ImageFormat { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ShipmentRequestReceiptSpecification {\n");
            // A null ImageFormat appends nothing after the label, so the line still prints.
            sb.Append("  ImageFormat: ").Append(ImageFormat).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The output is indented JSON. Members are named by their DataMember names, and
            // members holding null are left out.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ShipmentRequestReceiptSpecification);
        }

        /// <summary>
        /// Returns true if ShipmentRequestReceiptSpecification instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentRequestReceiptSpecification to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentRequestReceiptSpecification input)
        {
            if (input == null)
                return false;

            // Equality depends only on ImageFormat. When both sides hold null this still counts as
            // equal.
            return 
                (
                    this.ImageFormat == input.ImageFormat ||
                    (this.ImageFormat != null &&
                    this.ImageFormat.Equals(input.ImageFormat))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // With ImageFormat null the hash stays 41. Otherwise it is 41 * 59 plus the format's
            // hash, so a format hash of 3 gives 2422.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.ImageFormat != null)
                    hashCode = hashCode * 59 + this.ImageFormat.GetHashCode();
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
            // The required check lives only in the constructor, so this yields no results even
            // when ImageFormat is null.
            yield break;
        }
    }

}
