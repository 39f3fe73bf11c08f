using System;
using System.Linq;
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
    public class ShipmentShipmentRatingOptions : IEquatable<ShipmentShipmentRatingOptions>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentShipmentRatingOptions" /> class.
        /// </summary>
        /// <param name="negotiatedRatesIndicator">negotiatedRatesIndicator.</param>
        /// <param name="fRSShipmentIndicator">fRSShipmentIndicator.</param>
        /// <param name="rateChartIndicator">rateChartIndicator.</param>
        /// <param name="tPFCNegotiatedRatesIndicator">tPFCNegotiatedRatesIndicator.</param>
        /// <param name="userLevelDiscountIndicator">userLevelDiscountIndicator.</param>
        public ShipmentShipmentRatingOptions(string negotiatedRatesIndicator = null, string fRSShipmentIndicator = null, string rateChartIndicator = null, string tPFCNegotiatedRatesIndicator = null, string userLevelDiscountIndicator = null)
        {
            // All rating indicators are optional and stored as given. Null ones are omitted when
            // serialized; empty strings are kept.
            this.NegotiatedRatesIndicator = negotiatedRatesIndicator;
            this.FRSShipmentIndicator = fRSShipmentIndicator;
            this.RateChartIndicator = rateChartIndicator;
            this.TPFCNegotiatedRatesIndicator = tPFCNegotiatedRatesIndicator;
            this.UserLevelDiscountIndicator = userLevelDiscountIndicator;
        }
        
        /// <summary>
        /// Gets or Sets NegotiatedRatesIndicator
        /// </summary>
        [DataMember(Name="NegotiatedRatesIndicator", EmitDefaultValue=false)]
        public string NegotiatedRatesIndicator { get; set; }

        /// <summary>
        /// Gets or Sets FRSShipmentIndicator
        /// </summary>
        [DataMember(Name="FRSShipmentIndicator", EmitDefaultValue=false)]
        public string FRSShipmentIndicator { get; set; }

        /// <summary>
        /// Gets or Sets RateChartIndicator
        /// </summary>
        [DataMember(Name="RateChartIndicator", EmitDefaultValue=false)]
        public string RateChartIndicator { get; set; }

        /// <summary>
        /// Gets or Sets TPFCNegotiatedRatesIndicator
        /// </summary>
        [DataMember(Name="TPFCNegotiatedRatesIndicator", EmitDefaultValue=false)]
        public string TPFCNegotiatedRatesIndicator { get; set; }

        /// <summary>
        /// Gets or Sets UserLevelDiscountIndicator
        /// </summary>
        [DataMember(Name="UserLevelDiscountIndicator", EmitDefaultValue=false)]
        public string UserLevelDiscountIndicator { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null indicators print as empty values after their labels.
            var sb = new StringBuilder();
            sb.Append("class ShipmentShipmentRatingOptions {\n");
            sb.Append("  NegotiatedRatesIndicator: ").Append(NegotiatedRatesIndicator).Append("\n");
            sb.Append("  FRSShipmentIndicator: ").Append(FRSShipmentIndicator).Append("\n");
            sb.Append("  RateChartIndicator: ").Append(RateChartIndicator).Append("\n");
            sb.Append("  TPFCNegotiatedRatesIndicator: ").Append(TPFCNegotiatedRatesIndicator).Append("\n");
            sb.Append("  UserLevelDiscountIndicator: ").Append(UserLevelDiscountIndicator).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Only the indicators that are set appear in the JSON, under their DataMember names.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Objects of any other type, and null, are unequal.
            return this.Equals(input as ShipmentShipmentRatingOptions);
        }

        /// <summary>
        /// Returns true if ShipmentShipmentRatingOptions instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentShipmentRatingOptions to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentShipmentRatingOptions input)
        {
            if (input == null)
                return false;

            // Comparison is ordinal per indicator, with null matching only null.
            return 
                (
                    this.NegotiatedRatesIndicator == input.NegotiatedRatesIndicator ||
                    (this.NegotiatedRatesIndicator != null &&
                    this.NegotiatedRatesIndicator.Equals(input.NegotiatedRatesIndicator))
                ) && 
                (
                    this.FRSShipmentIndicator == input.FRSShipmentIndicator ||
                    (this.FRSShipmentIndicator != null &&
                    this.FRSShipmentIndicator.Equals(input.FRSShipmentIndicator))
                ) && 
                (
                    this.RateChartIndicator == input.RateChartIndicator ||
                    (this.RateChartIndicator != null &&
                    this.RateChartIndicator.Equals(input.RateChartIndicator))
                ) && 
                (
                    this.TPFCNegotiatedRatesIndicator == input.TPFCNegotiatedRatesIndicator ||
                    (this.TPFCNegotiatedRatesIndicator != null &&
                    this.TPFCNegotiatedRatesIndicator.Equals(input.TPFCNegotiatedRatesIndicator))
                ) && 
                (
                    this.UserLevelDiscountIndicator == input.UserLevelDiscountIndicator ||
                    (this.UserLevelDiscountIndicator != null &&
                    this.UserLevelDiscountIndicator.Equals(input.UserLevelDiscountIndicator))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The multiply chain is allowed to wrap on overflow.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, factor 59, and unset indicators are skipped. With only
                // NegotiatedRatesIndicator set, the result is 41*59 + its hash.
                int hashCode = 41;
                if (this.NegotiatedRatesIndicator != null)
                    hashCode = hashCode * 59 + this.NegotiatedRatesIndicator.GetHashCode();
                if (this.FRSShipmentIndicator != null)
                    hashCode = hashCode * 59 + this.FRSShipmentIndicator.GetHashCode();
                if (this.RateChartIndicator != null)
                    hashCode = hashCode * 59 + this.RateChartIndicator.GetHashCode();
                if (this.TPFCNegotiatedRatesIndicator != null)
                    hashCode = hashCode * 59 + this.TPFCNegotiatedRatesIndicator.GetHashCode();
                if (this.UserLevelDiscountIndicator != null)
                    hashCode = hashCode * 59 + this.UserLevelDiscountIndicator.GetHashCode();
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
            // This yields nothing, so every combination of indicators validates.
            yield break;
        }
    }

}
