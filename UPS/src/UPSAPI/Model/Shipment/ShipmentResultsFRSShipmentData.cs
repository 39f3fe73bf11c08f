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
    /// Container for Shipment resulst FRSShipmentData information
    /// </summary>
    [DataContract]
    public class ShipmentResultsFRSShipmentData : IEquatable<ShipmentResultsFRSShipmentData>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentResultsFRSShipmentData" /> class.
        /// </summary>
        /// <param name="transportationCharges">Container for TransportationCharges information. (required).</param>
        /// <param name="freightDensityRate">FreightDensityRate.</param>
        /// <param name="handlingUnits">HandlingUnits.</param>
        public ShipmentResultsFRSShipmentData(FRSShipmentDataTransportationCharges transportationCharges = default(FRSShipmentDataTransportationCharges), FRSShipmentDataFreightDensityRate freightDensityRate = default(FRSShipmentDataFreightDensityRate), OneOfShipmentResultsFRSShipmentDataHandlingUnits handlingUnits = default(OneOfShipmentResultsFRSShipmentDataHandlingUnits))
        {
            // to ensure "transportationCharges" is required (not null)
            if (transportationCharges == null)
            {
                // TransportationCharges is the only required member. Because deserialization uses
                // this constructor, a payload without it throws InvalidDataException.
                throw new InvalidDataException("transportationCharges is a required property for ShipmentResultsFRSShipmentData and cannot be null");
            }
            else
            {
                this.TransportationCharges = transportationCharges;
            }

            // FreightDensityRate and HandlingUnits are optional and stored as given, including
            // null.
            this.FreightDensityRate = freightDensityRate;
            this.HandlingUnits = handlingUnits;
        }

        /// <summary>
        /// Container for TransportationCharges information
        /// </summary>
        /// <value>Container for TransportationCharges information</value>
        [DataMember(Name="TransportationCharges", EmitDefaultValue=false)]
        public FRSShipmentDataTransportationCharges TransportationCharges { get; set; }

        /// <summary>
        /// Gets or Sets FreightDensityRate
        /// </summary>
        [DataMember(Name="FreightDensityRate", EmitDefaultValue=false)]
        public FRSShipmentDataFreightDensityRate FreightDensityRate { get; set; }

        /// <summary>
        /// Gets or Sets HandlingUnits
        /// </summary>
        [DataMember(Name="HandlingUnits", EmitDefaultValue=false)]
        public OneOfShipmentResultsFRSShipmentDataHandlingUnits HandlingUnits { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null member prints as an empty value after its label.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsFRSShipmentData {\n");
            sb.Append("  TransportationCharges: ").Append(TransportationCharges).Append("\n");
            sb.Append("  FreightDensityRate: ").Append(FreightDensityRate).Append("\n");
            sb.Append("  HandlingUnits: ").Append(HandlingUnits).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented JSON. Null members are omitted because of EmitDefaultValue=false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Non-matching types and null both end in false through the typed overload.
            return this.Equals(obj as ShipmentResultsFRSShipmentData);
        }

        /// <summary>
        /// Returns true if ShipmentResultsFRSShipmentData instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentResultsFRSShipmentData to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsFRSShipmentData other)
        {
            if (other == null)
                return false;

            // Two null members count as equal. For the other members, equality depends on how
            // their own types implement Equals.
            return 
                (
                    this.TransportationCharges == other.TransportationCharges ||
                    this.TransportationCharges != null &&
                    this.TransportationCharges.Equals(other.TransportationCharges)
                ) && 
                (
                    this.FreightDensityRate == other.FreightDensityRate ||
                    this.FreightDensityRate != null &&
                    this.FreightDensityRate.Equals(other.FreightDensityRate)
                ) && 
                (
                    this.HandlingUnits == other.HandlingUnits ||
                    this.HandlingUnits != null &&
                    this.HandlingUnits.Equals(other.HandlingUnits)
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
                // Same scheme as the other models: start at 41, and hash = hash * 59 + memberHash
                // for each non-null member. With two members hashing to 1 and 2, the result is (41
                // * 59 + 1) * 59 + 2 = 142782.
                int hashCode = 41;
                if (this.TransportationCharges != null)
                    hashCode = hashCode * 59 + this.TransportationCharges.GetHashCode();
                if (this.FreightDensityRate != null)
                    hashCode = hashCode * 59 + this.FreightDensityRate.GetHashCode();
                if (this.HandlingUnits != null)
                    hashCode = hashCode * 59 + this.HandlingUnits.GetHashCode();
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
            // There are no validation rules, so the result is always empty.
            yield break;
        }
    }

}
