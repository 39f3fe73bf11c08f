using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// Data model for other charges on the international forms. Both the amount and the description
    /// are required at construction.
    /// </summary>
    [DataContract]
    public class InternationalFormsOtherCharges :  IEquatable<InternationalFormsOtherCharges>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalFormsOtherCharges" /> class.
        /// </summary>
        /// <param name="monetaryValue">The Monetary Value for Other Charges. (required).</param>
        /// <param name="description">The Description for Other Charges. (required).</param>
        public InternationalFormsOtherCharges(string monetaryValue = null, string description = null)
        {
            // to ensure "monetaryValue" is required (not null)
            if (monetaryValue == null)
            {
                // The checks run in order, so a null amount is reported even if the description is
                // also null.
                throw new InvalidDataException("monetaryValue is a required property for InternationalFormsOtherCharges and cannot be null");
            }
            else
            {
                this.MonetaryValue = monetaryValue;
            }
            // to ensure "description" is required (not null)
            if (description == null)
            {
                // This is reached only after MonetaryValue has been assigned, but the throw still
                // discards the whole instance.
                throw new InvalidDataException("description is a required property for InternationalFormsOtherCharges and cannot be null");
            }
            else
            {
                this.Description = description;
            }
        }
        
        /// <summary>
        /// The Monetary Value for Other Charges
        /// </summary>
        /// <value>The Monetary Value for Other Charges</value>
        [DataMember(Name="MonetaryValue", EmitDefaultValue=false)]
        public string MonetaryValue { get; set; }
        /// <summary>
        /// The Description for Other Charges
        /// </summary>
        /// <value>The Description for Other Charges</value>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InternationalFormsOtherCharges {\n");
            sb.Append("  MonetaryValue: ").Append(MonetaryValue).Append("\n");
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
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as InternationalFormsOtherCharges);
        }

        /// <summary>
        /// Returns true if InternationalFormsOtherCharges instances are equal
        /// </summary>
        /// <param name="other">Instance of InternationalFormsOtherCharges to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(InternationalFormsOtherCharges other)
        {
            if (other == null)
                return false;

            // Both members must match for the objects to be equal. Swapping the amount and
            // description values changes the hash, because each step multiplies by 59.
            return 
                (
                    this.MonetaryValue == other.MonetaryValue ||
                    this.MonetaryValue != null &&
                    this.MonetaryValue.Equals(other.MonetaryValue)
                ) && 
                (
                    this.Description == other.Description ||
                    this.Description != null &&
                    this.Description.Equals(other.Description)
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
                int hash = 41;
                
                // Worked example: with both members set, the hash is (41*59 + h(MonetaryValue))*59
                // + h(Description), which wraps on overflow.
                if (this.MonetaryValue != null)
                    hash = hash * 59 + this.MonetaryValue.GetHashCode();
                
                if (this.Description != null)
                    hash = hash * 59 + this.Description.GetHashCode();
                
                return hash;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always succeeds.
            yield break;
        }
    }
}
