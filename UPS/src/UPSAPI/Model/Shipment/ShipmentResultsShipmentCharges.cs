using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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
    /// Container for Shipment results Shipment Charges information.
    /// </summary>
    [DataContract]
    public class ShipmentResultsShipmentCharges : IEquatable<ShipmentResultsShipmentCharges>, IValidatableObject
    { 

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentResultsShipmentCharges" /> class.
        /// </summary>
        /// <param name="rateChart">RateChart.</param>
        /// <param name="baseServiceCharge">BaseServiceCharge.</param>
        /// <param name="transportationCharges">TransportationCharges. (required).</param>
        /// <param name="itemizedCharges">ItemizedCharges.</param>
        /// <param name="serviceOptionsCharges">ServiceOptionsCharges. (required).</param>
        /// <param name="taxCharges">TaxCharges.</param>
        /// <param name="totalCharges">TotalCharges. (required).</param>
        /// <param name="totalChargesWithTaxes">TotalChargesWithTaxes.</param>
        public ShipmentResultsShipmentCharges(string rateChart = default(string), ShipmentChargesBaseServiceCharge baseServiceCharge = default(ShipmentChargesBaseServiceCharge), ShipmentChargesTransportationCharges transportationCharges = default(ShipmentChargesTransportationCharges), JToken itemizedCharges = default(JToken), ShipmentChargesServiceOptionsCharges serviceOptionsCharges = default(ShipmentChargesServiceOptionsCharges), OneOfShipmentResultsShipmentChargesTaxCharges taxCharges = default(OneOfShipmentResultsShipmentChargesTaxCharges), ShipmentChargesTotalCharges totalCharges = default(ShipmentChargesTotalCharges), ShipmentChargesTotalChargesWithTaxes totalChargesWithTaxes = default(ShipmentChargesTotalChargesWithTaxes))
        {
            // to ensure "transportationCharges" is required (not null)
            if (transportationCharges == null)
            {
                // TransportationCharges, ServiceOptionsCharges and TotalCharges are required. They
                // are checked in that order, so the first null one determines the exception
                // message.
                throw new InvalidDataException("transportationCharges is a required property for ShipmentResultsShipmentCharges and cannot be null");
            }
            else
            {
                this.TransportationCharges = transportationCharges;
            }

            // to ensure "serviceOptionsCharges" is required (not null)
            if (serviceOptionsCharges == null)
            {
                throw new InvalidDataException("serviceOptionsCharges is a required property for ShipmentResultsShipmentCharges and cannot be null");
            }
            else
            {
                this.ServiceOptionsCharges = serviceOptionsCharges;
            }

            // to ensure "totalCharges" is required (not null)
            if (totalCharges == null)
            {
                throw new InvalidDataException("totalCharges is a required property for ShipmentResultsShipmentCharges and cannot be null");
            }
            else
            {
                this.TotalCharges = totalCharges;
            }

            // The other members are optional and stored as given, including null.
            this.RateChart = rateChart;
            this.BaseServiceCharge = baseServiceCharge;
            // This raw token may be a single object or an array. The typed properties are filled
            // after deserialization.
            this.ItemizedCharges = itemizedCharges;
            this.TaxCharges = taxCharges;
            this.TotalChargesWithTaxes = totalChargesWithTaxes;
        }

        /// <summary>
        /// Gets or Sets RateChart
        /// </summary>
        [DataMember(Name="RateChart", EmitDefaultValue=false)]
        public string RateChart { get; set; }

        /// <summary>
        /// Gets or Sets BaseServiceCharge
        /// </summary>
        [DataMember(Name="BaseServiceCharge", EmitDefaultValue=false)]
        public ShipmentChargesBaseServiceCharge BaseServiceCharge { get; set; }

        /// <summary>
        /// Gets or Sets TransportationCharges
        /// </summary>
        [DataMember(Name="TransportationCharges", EmitDefaultValue=false)]
        public ShipmentChargesTransportationCharges TransportationCharges { get; set; }

        /// <summary>
        /// Gets or Sets ItemizedCharges
        /// </summary>
        [DataMember(Name="ItemizedCharges", EmitDefaultValue=false)]
        public JToken ItemizedCharges { get; set; }

        /// <summary>
        /// Single itemized charge for the shipment
        /// </summary>
        [JsonIgnore]
        public ShipmentChargesItemizedCharges ItemizedCharge { get; set; }

        /// <summary>
        /// Itemized charges for the shipment
        /// </summary>
        [JsonIgnore]
        public List<ShipmentChargesItemizedCharges> ItemizedChargesList { get; set; }

        /// <summary>
        /// Gets or Sets ServiceOptionsCharges
        /// </summary>
        [DataMember(Name="ServiceOptionsCharges", EmitDefaultValue=false)]
        public ShipmentChargesServiceOptionsCharges ServiceOptionsCharges { get; set; }

        /// <summary>
        /// Gets or Sets TaxCharges
        /// </summary>
        [DataMember(Name="TaxCharges", EmitDefaultValue=false)]
        public OneOfShipmentResultsShipmentChargesTaxCharges TaxCharges { get; set; }

        /// <summary>
        /// Gets or Sets TotalCharges
        /// </summary>
        [DataMember(Name="TotalCharges", EmitDefaultValue=false)]
        public ShipmentChargesTotalCharges TotalCharges { get; set; }

        /// <summary>
        /// Gets or Sets TotalChargesWithTaxes
        /// </summary>
        [DataMember(Name="TotalChargesWithTaxes", EmitDefaultValue=false)]
        public ShipmentChargesTotalChargesWithTaxes TotalChargesWithTaxes { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Only the raw ItemizedCharges token is printed, not its typed forms.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsShipmentCharges {\n");
            sb.Append("  RateChart: ").Append(RateChart).Append("\n");
            sb.Append("  BaseServiceCharge: ").Append(BaseServiceCharge).Append("\n");
            sb.Append("  TransportationCharges: ").Append(TransportationCharges).Append("\n");
            sb.Append("  ItemizedCharges: ").Append(ItemizedCharges).Append("\n");
            sb.Append("  ServiceOptionsCharges: ").Append(ServiceOptionsCharges).Append("\n");
            sb.Append("  TaxCharges: ").Append(TaxCharges).Append("\n");
            sb.Append("  TotalCharges: ").Append(TotalCharges).Append("\n");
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
            // ItemizedCharge and ItemizedChargesList are JsonIgnore, so the JSON carries only the
            // raw ItemizedCharges token.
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
            return this.Equals(obj as ShipmentResultsShipmentCharges);
        }

        /// <summary>
        /// Returns true if ShipmentResultsShipmentCharges instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentResultsShipmentCharges to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsShipmentCharges other)
        {
            if (other == null)
                return false;

            // Compares only the DataMember properties. The typed itemized views derived from
            // ItemizedCharges are not compared.
            return 
                (
                    this.RateChart == other.RateChart ||
                    this.RateChart != null &&
                    this.RateChart.Equals(other.RateChart)
                ) && 
                (
                    this.BaseServiceCharge == other.BaseServiceCharge ||
                    this.BaseServiceCharge != null &&
                    this.BaseServiceCharge.Equals(other.BaseServiceCharge)
                ) && 
                (
                    this.TransportationCharges == other.TransportationCharges ||
                    this.TransportationCharges != null &&
                    this.TransportationCharges.Equals(other.TransportationCharges)
                ) && 
                (
                    this.ItemizedCharges == other.ItemizedCharges ||
                    this.ItemizedCharges != null &&
                    JToken.DeepEquals(this.ItemizedCharges, other.ItemizedCharges)
                ) && 
                (
                    this.ServiceOptionsCharges == other.ServiceOptionsCharges ||
                    this.ServiceOptionsCharges != null &&
                    this.ServiceOptionsCharges.Equals(other.ServiceOptionsCharges)
                ) && 
                (
                    this.TaxCharges == other.TaxCharges ||
                    this.TaxCharges != null &&
                    this.TaxCharges.Equals(other.TaxCharges)
                ) && 
                (
                    this.TotalCharges == other.TotalCharges ||
                    this.TotalCharges != null &&
                    this.TotalCharges.Equals(other.TotalCharges)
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
                // Start at 41, then hash = hash * 59 + memberHash for each non-null member in the
                // order listed. With only RateChart set and hashing to 2, the result is 2421.
                int hashCode = 41;
                if (this.RateChart != null)
                    hashCode = hashCode * 59 + this.RateChart.GetHashCode();
                if (this.BaseServiceCharge != null)
                    hashCode = hashCode * 59 + this.BaseServiceCharge.GetHashCode();
                if (this.TransportationCharges != null)
                    hashCode = hashCode * 59 + this.TransportationCharges.GetHashCode();
                if (this.ItemizedCharges != null)
                    hashCode = hashCode * 59 + JToken.EqualityComparer.GetHashCode(this.ItemizedCharges);
                if (this.ServiceOptionsCharges != null)
                    hashCode = hashCode * 59 + this.ServiceOptionsCharges.GetHashCode();
                if (this.TaxCharges != null)
                    hashCode = hashCode * 59 + this.TaxCharges.GetHashCode();
                if (this.TotalCharges != null)
                    hashCode = hashCode * 59 + this.TotalCharges.GetHashCode();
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
        #region POST schema processing

        /// <summary>
        /// Runs after members are populated, so it sees the final ItemizedCharges token.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // A missing token leaves both ItemizedCharge and ItemizedChargesList null.
            if (ItemizedCharges != null)
            {
                // Unlike the package model, the single-object form is tried first, and both
                // attempts always run. For an object, ItemizedCharge is set and
                // ItemizedChargesList stays null. For an array, only ItemizedChargesList is set.
                try
                {
                    // just in case it is not an array
                    ItemizedCharge = ItemizedCharges.ToObject<ShipmentChargesItemizedCharges>();
                }
                catch( Exception ) {}

                // This conversion does not depend on the result of the first attempt. A failure
                // leaves ItemizedChargesList null without any error.
                try
                {
                    // item charges returns as array
                    ItemizedChargesList = ItemizedCharges.ToObject<List<ShipmentChargesItemizedCharges>>();
                }
                catch (Exception) { }

            }
        }
        #endregion
    }

}
