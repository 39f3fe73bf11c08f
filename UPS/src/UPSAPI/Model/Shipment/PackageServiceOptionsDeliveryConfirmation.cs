using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageServiceOptionsDeliveryConfirmation
    /// </summary>
    [DataContract]
    public class PackageServiceOptionsDeliveryConfirmation :  IEquatable<PackageServiceOptionsDeliveryConfirmation>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageServiceOptionsDeliveryConfirmation" /> class.
        /// </summary>
        /// <param name="dCISType">DCISType.</param>
        /// <param name="dCISNumber">DCIS Reference Number..</param>
        public PackageServiceOptionsDeliveryConfirmation(string dCISType = null, string dCISNumber = null)
        {
            // A null type leaves the property unset; the branch and a plain assignment have the
            // same effect.
            if (dCISType == null)
            {
            }
            else
            {
                this.DCISType = dCISType;
            }
            // The number is stored as given, including null or an empty string.
            this.DCISNumber = dCISNumber;
        }
        
        /// <summary>
        /// Gets or Sets DCISType
        /// </summary>
        [DataMember(Name="DCISType", EmitDefaultValue=false)]
        public string DCISType { get; set; }

        /// <summary>
        /// DCIS Reference Number.
        /// </summary>
        /// <value>DCIS Reference Number.</value>
        [DataMember(Name="DCISNumber", EmitDefaultValue=false)]
        public string DCISNumber { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null fields print as a label followed by nothing.
            var sb = new StringBuilder();
            sb.Append("class PackageServiceOptionsDeliveryConfirmation {\n");
            sb.Append("  DCISType: ").Append(DCISType).Append("\n");
            sb.Append("  DCISNumber: ").Append(DCISNumber).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON presentation of the object
        /// </summary>
        /// <returns>JSON presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null fields are left out of the output because EmitDefaultValue is false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The cast yields null for a foreign type, and the typed overload then returns false.
            return this.Equals(input as PackageServiceOptionsDeliveryConfirmation);
        }

        /// <summary>
        /// Returns true if PackageServiceOptionsDeliveryConfirmation instances are equal
        /// </summary>
        /// <param name="input">Instance of PackageServiceOptionsDeliveryConfirmation to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PackageServiceOptionsDeliveryConfirmation input)
        {
            if (input == null)
                return false;

            // Two objects with both fields null are equal; an empty string and null are not.
            return 
                (
                    this.DCISType == input.DCISType ||
                    (this.DCISType != null &&
                    this.DCISType.Equals(input.DCISType))
                ) && 
                (
                    this.DCISNumber == input.DCISNumber ||
                    (this.DCISNumber != null &&
                    this.DCISNumber.Equals(input.DCISNumber))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Overflow wraps silently, and only a consistent result per value is needed.
            unchecked // Overflow is fine, just wrap
            {
                // Fields that are null add nothing, so objects differing only in
                // null-versus-missing hash alike.
                int hashCode = 41;
                if (this.DCISType != null)
                    hashCode = hashCode * 59 + this.DCISType.GetHashCode();
                if (this.DCISNumber != null)
                    hashCode = hashCode * 59 + this.DCISNumber.GetHashCode();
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
            // No field rules are checked here, so validation always passes.
            yield break;
        }
    }
}
