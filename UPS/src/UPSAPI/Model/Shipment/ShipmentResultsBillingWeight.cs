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
    /// Billing weight made of a unit and a weight. The weight is kept as the string received and is
    /// not parsed into a number.
    /// </summary>
    [DataContract]
    public class ShipmentResultsBillingWeight :  IEquatable<ShipmentResultsBillingWeight>, IValidatableObject
    {
            /// <summary>
            /// Initializes a new instance of the <see cref="ShipmentResultsBillingWeight" /> class.
            /// </summary>
            /// <param name="unitOfMeasurement">unitOfMeasurement (required).</param>
            /// <param name="weight">weight (required).</param>
            public ShipmentResultsBillingWeight(BillingWeightUnitOfMeasurement unitOfMeasurement = default(BillingWeightUnitOfMeasurement), string weight = default(string))
            {
                // to ensure "unitOfMeasurement" is required (not null)
                if (unitOfMeasurement == null)
                {
                    // Unit is checked before weight, so when both are null the unit error is the
                    // one reported.
                    throw new InvalidDataException("unitOfMeasurement is a required property for ShipmentResultsBillingWeight and cannot be null");
                }
                else
                {
                    this.UnitOfMeasurement = unitOfMeasurement;
                }
                // to ensure "weight" is required (not null)
                if (weight == null)
                {
                    // Only null is rejected here; an empty or non-numeric weight string is
                    // accepted.
                    throw new InvalidDataException("weight is a required property for ShipmentResultsBillingWeight and cannot be null");
                }
                else
                {
                    this.Weight = weight;
                }
            }
            
        /// <summary>
        /// Gets or Sets UnitOfMeasurement
        /// </summary>
        [DataMember(Name="UnitOfMeasurement", EmitDefaultValue=false)]
        public BillingWeightUnitOfMeasurement UnitOfMeasurement { get; set; }

        /// <summary>
        /// Gets or Sets Weight
        /// </summary>
        [DataMember(Name="Weight", EmitDefaultValue=false)]
        public string Weight { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The unit line uses that object's own ToString output.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsBillingWeight {\n");
            sb.Append("  UnitOfMeasurement: ").Append(UnitOfMeasurement).Append("\n");
            sb.Append("  Weight: ").Append(Weight).Append("\n");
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
            return this.Equals(input as ShipmentResultsBillingWeight);
        }

        /// <summary>
        /// Returns true if ShipmentResultsBillingWeight instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentResultsBillingWeight to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsBillingWeight input)
        {
            if (input == null)
                return false;

            // Weight is compared as a string, so different spellings of the same number, such as
            // "1.0" and "1", count as unequal.
            return 
                (
                    this.UnitOfMeasurement == input.UnitOfMeasurement ||
                    (this.UnitOfMeasurement != null &&
                    this.UnitOfMeasurement.Equals(input.UnitOfMeasurement))
                ) && 
                (
                    this.Weight == input.Weight ||
                    (this.Weight != null &&
                    this.Weight.Equals(input.Weight))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Example: a unit hash of 3 and a weight hash of 5 give (41 * 59 + 3) * 59 + 5 =
            // 142,903.
            unchecked // Overflow is fine, just wrap
            {
                var hashCode = 41;
                if (this.UnitOfMeasurement != null)
                    hashCode = hashCode * 59 + this.UnitOfMeasurement.GetHashCode();
                if (this.Weight != null)
                    hashCode = hashCode * 59 + this.Weight.GetHashCode();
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
            // No extra rules beyond the constructor's null checks.
            yield break;
        }
    }

}
