using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Container for Shipment Results High Value Report information
    /// </summary>
    [DataContract]
    public class ShipmentResultsHighValueReport : IEquatable<ShipmentResultsHighValueReport>, IValidatableObject
    { 

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentResultsHighValueReport" /> class.
        /// </summary>
        /// <param name="image">Container for high value report image information. (required).</param>
        public ShipmentResultsHighValueReport(HighValueReportImage image = default(HighValueReportImage))
        {
            // to ensure "image" is required (not null)
            if (image == null)
            {
                // Image is the only member, and it must not be null. A report deserialized without
                // an image throws here.
                throw new InvalidDataException("image is a required property for ShipmentResultsHighValueReport and cannot be null");
            }
            else
            {
                this.Image = image;
            }
        }

        /// <summary>
        /// Container for high value report image information
        /// </summary>
        /// <value>Container for high value report image information</value>
        [DataMember(Name="Image", EmitDefaultValue=false)]
        public HighValueReportImage Image { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null Image appears as an empty value after its label.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsHighValueReport {\n");
            sb.Append("  Image: ").Append(Image).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented output. The Image member is omitted when null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Returns false for null or for any other type.
            return this.Equals(obj as ShipmentResultsHighValueReport);
        }

        /// <summary>
        /// Returns true if ShipmentResultsHighValueReport instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentResultsHighValueReport to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsHighValueReport other)
        {
            if (other == null)
                return false;

            // Equal when both Images are null, are the same reference, or Image.Equals agrees.
            return 
                (
                    this.Image == other.Image ||
                    this.Image != null &&
                    this.Image.Equals(other.Image)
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
                // With a null Image the hash is always 41. Otherwise it is 41 * 59 + Image hash,
                // so an Image hash of 10 gives 2429.
                int hashCode = 41;
                if (this.Image != null)
                    hashCode = hashCode * 59 + this.Image.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always valid, since no rules are defined.
            yield break;
        }
    }

}
