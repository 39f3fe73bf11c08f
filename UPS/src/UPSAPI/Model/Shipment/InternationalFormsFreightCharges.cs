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
    /// Data model for the freight charges of the international forms. The amount is kept as a
    /// string and is never parsed or range-checked here.
    /// </summary>
    [DataContract]
    public class InternationalFormsFreightCharges :  IEquatable<InternationalFormsFreightCharges>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalFormsFreightCharges" /> class.
        /// </summary>
        /// <param name="monetaryValue">The monetary value for Freight Charges. (required).</param>
        public InternationalFormsFreightCharges(string monetaryValue = null)
        {
            // to ensure "monetaryValue" is required (not null)
            if (monetaryValue == null)
            {
                // A null amount is rejected, but an empty or non-numeric string is accepted as is.
                throw new InvalidDataException("monetaryValue is a required property for InternationalFormsFreightCharges and cannot be null");
            }
            else
            {
                this.MonetaryValue = monetaryValue;
            }
        }
        
        /// <summary>
        /// The monetary value for Freight Charges
        /// </summary>
        /// <value>The monetary value for Freight Charges</value>
        [DataMember(Name="MonetaryValue", EmitDefaultValue=false)]
        public string MonetaryValue { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InternationalFormsFreightCharges {\n");
            sb.Append("  MonetaryValue: ").Append(MonetaryValue).Append("\n");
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
            return this.Equals(obj as InternationalFormsFreightCharges);
        }

        /// <summary>
        /// Returns true if InternationalFormsFreightCharges instances are equal
        /// </summary>
        /// <param name="other">Instance of InternationalFormsFreightCharges to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(InternationalFormsFreightCharges other)
        {
            if (other == null)
                return false;

            // The comparison is ordinal and case-sensitive, so "10.00" and "10" are different
            // values.
            return 
                (
                    this.MonetaryValue == other.MonetaryValue ||
                    this.MonetaryValue != null &&
                    this.MonetaryValue.Equals(other.MonetaryValue)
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
                
                // When MonetaryValue is null, the hash stays at the seed 41. This only happens if
                // the property was set to null after construction.
                if (this.MonetaryValue != null)
                    hash = hash * 59 + this.MonetaryValue.GetHashCode();
                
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
            // Always succeeds; nothing checks the format of the amount.
            yield break;
        }
    }
}
