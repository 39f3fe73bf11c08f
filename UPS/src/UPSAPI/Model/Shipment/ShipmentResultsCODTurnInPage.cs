using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UPSAPI.Client;
using UPSAPI.Converters;
using UPSAPI.Utilities;
using System.IO.Compression;
using System.Xml.Serialization;
using UPSAPI.Models;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Wrapper holding the image for the cash-on-delivery turn-in page; the image is required.
    /// </summary>
    [DataContract]
    public class ShipmentResultsCODTurnInPage :  IEquatable<ShipmentResultsCODTurnInPage>, IValidatableObject
    {
            /// <summary>
            /// Initializes a new instance of the <see cref="ShipmentResultsCODTurnInPage" /> class.
            /// </summary>
            /// <param name="image">image (required).</param>
            public ShipmentResultsCODTurnInPage(CODTurnInPageImage image = default(CODTurnInPageImage))
            {
                // to ensure "image" is required (not null)
                if (image == null)
                {
                    // Rejects a missing image at construction; the property setter remains public
                    // and accepts null later.
                    throw new InvalidDataException("image is a required property for ShipmentResultsCODTurnInPage and cannot be null");
                }
                else
                {
                    this.Image = image;
                }
            }
            
        /// <summary>
        /// Gets or Sets Image
        /// </summary>
        [DataMember(Name="Image", EmitDefaultValue=false)]
        public CODTurnInPageImage Image { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsCODTurnInPage {\n");
            // Image prints through its own ToString.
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
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ShipmentResultsCODTurnInPage);
        }

        /// <summary>
        /// Returns true if ShipmentResultsCODTurnInPage instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentResultsCODTurnInPage to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsCODTurnInPage input)
        {
            if (input == null)
                return false;

            // Equal when both images are null or the same reference, or when the image's Equals
            // returns true.
            return 
                (
                    this.Image == input.Image ||
                    (this.Image != null &&
                    this.Image.Equals(input.Image))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Example: with a null image the hash is the seed 41.
            unchecked // Overflow is fine, just wrap
            {
                var hashCode = 41;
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
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No extra rules.
            yield break;
        }
    }

}
