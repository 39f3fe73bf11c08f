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
    /// Data model for the insurance charges of the international forms. It is shaped like the
    /// freight charges class, but the two types never compare equal to each other.
    /// </summary>
    [DataContract]
    public class InternationalFormsInsuranceCharges :  IEquatable<InternationalFormsInsuranceCharges>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalFormsInsuranceCharges" /> class.
        /// </summary>
        /// <param name="monetaryValue">The monetary value for Insurance. (required).</param>
        public InternationalFormsInsuranceCharges(string monetaryValue = null)
        {
            // to ensure "monetaryValue" is required (not null)
            if (monetaryValue == null)
            {
                // Only null is rejected; the content of the string is not checked.
                throw new InvalidDataException("monetaryValue is a required property for InternationalFormsInsuranceCharges and cannot be null");
            }
            else
            {
                this.MonetaryValue = monetaryValue;
            }
        }
        
        /// <summary>
        /// The monetary value for Insurance
        /// </summary>
        /// <value>The monetary value for Insurance</value>
        [DataMember(Name="MonetaryValue", EmitDefaultValue=false)]
        public string MonetaryValue { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InternationalFormsInsuranceCharges {\n");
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
            return this.Equals(obj as InternationalFormsInsuranceCharges);
        }

        /// <summary>
        /// Returns true if InternationalFormsInsuranceCharges instances are equal
        /// </summary>
        /// <param name="other">Instance of InternationalFormsInsuranceCharges to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(InternationalFormsInsuranceCharges other)
        {
            if (other == null)
                return false;

            // The string comparison is ordinal, so different formats of the same amount do not
            // match.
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
                
                // Because of the unchecked block, the multiply-and-add wraps silently instead of
                // throwing on overflow.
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
            // Always succeeds; the constructor is the only guard.
            yield break;
        }
    }
}
