using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Container for shipment results itemized negotiated rate chages information.
    /// </summary>
    [DataContract]
    public class ShipmentResultsNegotiatedRateCharges : IEquatable<ShipmentResultsNegotiatedRateCharges>, IValidatableObject
    { 

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentResultsNegotiatedRateCharges" /> class.
        /// </summary>
        /// <param name="itemizedCharges">ItemizedCharges.</param>
        /// <param name="taxCharges">TaxCharges.</param>
        /// <param name="totalCharge">TotalCharge.</param>
        /// <param name="totalChargesWithTaxes">TotalChargesWithTaxes.</param>
        public ShipmentResultsNegotiatedRateCharges(OneOfShipmentResultsNegotiatedRateChargesItemizedCharges itemizedCharges = default(OneOfShipmentResultsNegotiatedRateChargesItemizedCharges), OneOfShipmentResultsNegotiatedRateChargesTaxCharges taxCharges = default(OneOfShipmentResultsNegotiatedRateChargesTaxCharges), NegotiatedRateChargesTotalCharge totalCharge = default(NegotiatedRateChargesTotalCharge), NegotiatedRateChargesTotalChargesWithTaxes totalChargesWithTaxes = default(NegotiatedRateChargesTotalChargesWithTaxes))
        {
            // Every member is optional, so an instance with all nulls is allowed and serializes to
            // an empty JSON object.
            this.ItemizedCharges = itemizedCharges;
            this.TaxCharges = taxCharges;
            this.TotalCharge = totalCharge;
            this.TotalChargesWithTaxes = totalChargesWithTaxes;
        }

        /// <summary>
        /// Gets or Sets ItemizedCharges
        /// </summary>
        [DataMember(Name="ItemizedCharges", EmitDefaultValue=false)]
        public OneOfShipmentResultsNegotiatedRateChargesItemizedCharges ItemizedCharges { get; set; }

        /// <summary>
        /// Gets or Sets TaxCharges
        /// </summary>
        [DataMember(Name="TaxCharges", EmitDefaultValue=false)]
        public OneOfShipmentResultsNegotiatedRateChargesTaxCharges TaxCharges { get; set; }

        /// <summary>
        /// Gets or Sets TotalCharge
        /// </summary>
        [DataMember(Name="TotalCharge", EmitDefaultValue=false)]
        public NegotiatedRateChargesTotalCharge TotalCharge { get; set; }

        /// <summary>
        /// Gets or Sets TotalChargesWithTaxes
        /// </summary>
        [DataMember(Name="TotalChargesWithTaxes", EmitDefaultValue=false)]
        public NegotiatedRateChargesTotalChargesWithTaxes TotalChargesWithTaxes { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null members print as empty values after their labels.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsNegotiatedRateCharges {\n");
            sb.Append("  ItemizedCharges: ").Append(ItemizedCharges).Append("\n");
            sb.Append("  TaxCharges: ").Append(TaxCharges).Append("\n");
            sb.Append("  TotalCharge: ").Append(TotalCharge).Append("\n");
            sb.Append("  TotalChargesWithTaxes: ").Append(TotalChargesWithTaxes).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented JSON. Null members are left out.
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
            return this.Equals(obj as ShipmentResultsNegotiatedRateCharges);
        }

        /// <summary>
        /// Returns true if ShipmentResultsNegotiatedRateCharges instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentResultsNegotiatedRateCharges to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsNegotiatedRateCharges other)
        {
            if (other == null)
                return false;

            // Both sides null counts as equal for each member. Keep this list in step with
            // GetHashCode.
            return 
                (
                    this.ItemizedCharges == other.ItemizedCharges ||
                    this.ItemizedCharges != null &&
                    this.ItemizedCharges.Equals(other.ItemizedCharges)
                ) && 
                (
                    this.TaxCharges == other.TaxCharges ||
                    this.TaxCharges != null &&
                    this.TaxCharges.Equals(other.TaxCharges)
                ) && 
                (
                    this.TotalCharge == other.TotalCharge ||
                    this.TotalCharge != null &&
                    this.TotalCharge.Equals(other.TotalCharge)
                ) && 
                (
                    this.TotalChargesWithTaxes == other.TotalChargesWithTaxes ||
                    this.TotalChargesWithTaxes != null &&
                    this.TotalChargesWithTaxes.Equals(other.TotalChargesWithTaxes)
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
                // For each non-null member, hash = hash * 59 + memberHash, starting from 41. If
                // every member is null, the result stays 41. With only TotalCharge set and hashing
                // to 3, the result is 2422.
                int hashCode = 41;
                if (this.ItemizedCharges != null)
                    hashCode = hashCode * 59 + this.ItemizedCharges.GetHashCode();
                if (this.TaxCharges != null)
                    hashCode = hashCode * 59 + this.TaxCharges.GetHashCode();
                if (this.TotalCharge != null)
                    hashCode = hashCode * 59 + this.TotalCharge.GetHashCode();
                if (this.TotalChargesWithTaxes != null)
                    hashCode = hashCode * 59 + this.TotalChargesWithTaxes.GetHashCode();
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
            // No rules are defined, so validation always passes.
            yield break;
        }
    }

}
