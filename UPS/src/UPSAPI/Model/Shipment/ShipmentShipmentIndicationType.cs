using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// No current documentation.
    /// </summary>
    [DataContract]
    public class ShipmentShipmentIndicationType : IEquatable<ShipmentShipmentIndicationType>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentShipmentIndicationType" /> class.
        /// </summary>
        /// <param name="code">code (required).</param>
        /// <param name="description">description.</param>
        public ShipmentShipmentIndicationType(string code = null, string description = null)
        {
            // to ensure "code" is required (not null)
            if (code == null)
            {
                // Code must be non-null at construction. An empty string passes this check.
                throw new System.IO.InvalidDataException("code is a required property for ShipmentShipmentIndicationType and cannot be null");
            }
            else
            {
                // Later assignment through the setter is not checked, so Code can still become
                // null.
                this.Code = code;
            }
            // Description is optional and omitted from the output when null.
            this.Description = description;
        }
        
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null Description prints as an empty value after its label.
            var sb = new StringBuilder();
            sb.Append("class ShipmentShipmentIndicationType {\n");
            sb.Append("  Code: ").Append(Code).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The JSON uses the keys "Code" and "Description", and a null Description is left out.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Null or a foreign type yields false.
            return this.Equals(input as ShipmentShipmentIndicationType);
        }

        /// <summary>
        /// Returns true if ShipmentShipmentIndicationType instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentShipmentIndicationType to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentShipmentIndicationType input)
        {
            if (input == null)
                return false;

            // Both strings compare ordinally and case-sensitively, so codes differing only in case
            // are unequal.
            return 
                (
                    this.Code == input.Code ||
                    (this.Code != null &&
                    this.Code.Equals(input.Code))
                ) && 
                (
                    this.Description == input.Description ||
                    (this.Description != null &&
                    this.Description.Equals(input.Description))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping arithmetic keeps the hash computation from throwing.
            unchecked // Overflow is fine, just wrap
            {
                // Example: with Code hash 5 and Description null, the result is 41*59+5 = 2424.
                int hashCode = 41;
                if (this.Code != null)
                    hashCode = hashCode * 59 + this.Code.GetHashCode();
                if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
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
            // No results are produced, so the required Code is enforced only by the constructor.
            yield break;
        }
    }

}
