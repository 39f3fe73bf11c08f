/*
 * Holds the restricted-article flags of a shipment's service options as seven optional string
 * indicators and serializes them by their DataMember names. Callers set any subset through the
 * constructor or the setters. ToJson, Equals and GetHashCode all read the same seven properties,
 * so a new indicator must be added to the constructor, ToString, Equals and GetHashCode together,
 * or these members will disagree. No indicator is required and none is checked.
 */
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
    public class ShipmentServiceOptionsRestrictedArticles : IEquatable<ShipmentServiceOptionsRestrictedArticles>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentServiceOptionsRestrictedArticles" /> class.
        /// </summary>
        /// <param name="diagnosticSpecimensIndicator">diagnosticSpecimensIndicator.</param>
        /// <param name="alcoholicBeveragesIndicator">alcoholicBeveragesIndicator.</param>
        /// <param name="perishablesIndicator">perishablesIndicator.</param>
        /// <param name="plantsIndicator">plantsIndicator.</param>
        /// <param name="seedsIndicator">seedsIndicator.</param>
        /// <param name="specialExceptionsIndicator">specialExceptionsIndicator.</param>
        /// <param name="tobaccoIndicator">tobaccoIndicator.</param>
        public ShipmentServiceOptionsRestrictedArticles(string diagnosticSpecimensIndicator = null, string alcoholicBeveragesIndicator = null, string perishablesIndicator = null, string plantsIndicator = null, string seedsIndicator = null, string specialExceptionsIndicator = null, string tobaccoIndicator = null)
        {
            // Every argument defaults to null and is stored as given, with no null check. An
            // instance built with no arguments is valid and has all seven indicators null.
            this.DiagnosticSpecimensIndicator = diagnosticSpecimensIndicator;
            this.AlcoholicBeveragesIndicator = alcoholicBeveragesIndicator;
            this.PerishablesIndicator = perishablesIndicator;
            this.PlantsIndicator = plantsIndicator;
            this.SeedsIndicator = seedsIndicator;
            this.SpecialExceptionsIndicator = specialExceptionsIndicator;
            // A null indicator has EmitDefaultValue=false on its DataMember, which Json.NET
            // honours, so it is left out of the serialized output rather than written as null.
            this.TobaccoIndicator = tobaccoIndicator;
        }
        
        /// <summary>
        /// Gets or Sets DiagnosticSpecimensIndicator
        /// </summary>
        [DataMember(Name="DiagnosticSpecimensIndicator", EmitDefaultValue=false)]
        public string DiagnosticSpecimensIndicator { get; set; }

        /// <summary>
        /// Gets or Sets AlcoholicBeveragesIndicator
        /// </summary>
        [DataMember(Name="AlcoholicBeveragesIndicator", EmitDefaultValue=false)]
        public string AlcoholicBeveragesIndicator { get; set; }

        /// <summary>
        /// Gets or Sets PerishablesIndicator
        /// </summary>
        [DataMember(Name="PerishablesIndicator", EmitDefaultValue=false)]
        public string PerishablesIndicator { get; set; }

        /// <summary>
        /// Gets or Sets PlantsIndicator
        /// </summary>
        [DataMember(Name="PlantsIndicator", EmitDefaultValue=false)]
        public string PlantsIndicator { get; set; }

        /// <summary>
        /// Gets or Sets SeedsIndicator
        /// </summary>
        [DataMember(Name="SeedsIndicator", EmitDefaultValue=false)]
        public string SeedsIndicator { get; set; }

        /// <summary>
        /// Gets or Sets SpecialExceptionsIndicator
        /// </summary>
        [DataMember(Name="SpecialExceptionsIndicator", EmitDefaultValue=false)]
        public string SpecialExceptionsIndicator { get; set; }

        /// <summary>
        /// Gets or Sets TobaccoIndicator
        /// </summary>
        [DataMember(Name="TobaccoIndicator", EmitDefaultValue=false)]
        public string TobaccoIndicator { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line dump with one labelled line per indicator, in declaration order.
            var sb = new StringBuilder();
            sb.Append("class ShipmentServiceOptionsRestrictedArticles {\n");
            // Appending a null string adds nothing, so an unset indicator shows as its label
            // followed directly by the newline, for example "  PlantsIndicator: \n".
            sb.Append("  DiagnosticSpecimensIndicator: ").Append(DiagnosticSpecimensIndicator).Append("\n");
            sb.Append("  AlcoholicBeveragesIndicator: ").Append(AlcoholicBeveragesIndicator).Append("\n");
            sb.Append("  PerishablesIndicator: ").Append(PerishablesIndicator).Append("\n");
            sb.Append("  PlantsIndicator: ").Append(PlantsIndicator).Append("\n");
            sb.Append("  SeedsIndicator: ").Append(SeedsIndicator).Append("\n");
            sb.Append("  SpecialExceptionsIndicator: ").Append(SpecialExceptionsIndicator).Append("\n");
            sb.Append("  TobaccoIndicator: ").Append(TobaccoIndicator).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET reads the DataContract attributes, so the JSON keys are the DataMember
            // names, such as "TobaccoIndicator". Indented formatting adds line breaks and spaces
            // but does not change the content.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The "as" cast turns null, or an object of any other type, into null, which the typed
            // overload answers with false.
            return this.Equals(input as ShipmentServiceOptionsRestrictedArticles);
        }

        /// <summary>
        /// Returns true if ShipmentServiceOptionsRestrictedArticles instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentServiceOptionsRestrictedArticles to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentServiceOptionsRestrictedArticles input)
        {
            // A null argument is never equal to an instance. The method is not reached through a
            // null receiver, so equality is never reported between two nulls here.
            if (input == null)
                return false;

            // For each indicator, the == test treats two nulls as equal, and String.Equals
            // otherwise compares ordinally and case-sensitively. For example, "Y" and "y" differ,
            // and null versus "" differ. All seven must match, and evaluation stops at the first
            // mismatch.
            return 
                (
                    this.DiagnosticSpecimensIndicator == input.DiagnosticSpecimensIndicator ||
                    (this.DiagnosticSpecimensIndicator != null &&
                    this.DiagnosticSpecimensIndicator.Equals(input.DiagnosticSpecimensIndicator))
                ) && 
                (
                    this.AlcoholicBeveragesIndicator == input.AlcoholicBeveragesIndicator ||
                    (this.AlcoholicBeveragesIndicator != null &&
                    this.AlcoholicBeveragesIndicator.Equals(input.AlcoholicBeveragesIndicator))
                ) && 
                (
                    this.PerishablesIndicator == input.PerishablesIndicator ||
                    (this.PerishablesIndicator != null &&
                    this.PerishablesIndicator.Equals(input.PerishablesIndicator))
                ) && 
                (
                    this.PlantsIndicator == input.PlantsIndicator ||
                    (this.PlantsIndicator != null &&
                    this.PlantsIndicator.Equals(input.PlantsIndicator))
                ) && 
                (
                    this.SeedsIndicator == input.SeedsIndicator ||
                    (this.SeedsIndicator != null &&
                    this.SeedsIndicator.Equals(input.SeedsIndicator))
                ) && 
                (
                    this.SpecialExceptionsIndicator == input.SpecialExceptionsIndicator ||
                    (this.SpecialExceptionsIndicator != null &&
                    this.SpecialExceptionsIndicator.Equals(input.SpecialExceptionsIndicator))
                ) && 
                (
                    this.TobaccoIndicator == input.TobaccoIndicator ||
                    (this.TobaccoIndicator != null &&
                    this.TobaccoIndicator.Equals(input.TobaccoIndicator))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The arithmetic may wrap past int.MaxValue without throwing. The result is still
            // deterministic for the same indicator values.
            unchecked // Overflow is fine, just wrap
            {
                // The running value starts at 41 and is multiplied by 59 before each non-null
                // indicator's hash is added. With every indicator null the result stays 41.
                int hashCode = 41;
                // A null indicator is skipped entirely rather than mixed in as zero. With only
                // DiagnosticSpecimensIndicator set to a string whose hash is h, the result is 41 *
                // 59 + h = 2419 + h.
                if (this.DiagnosticSpecimensIndicator != null)
                    hashCode = hashCode * 59 + this.DiagnosticSpecimensIndicator.GetHashCode();
                if (this.AlcoholicBeveragesIndicator != null)
                    hashCode = hashCode * 59 + this.AlcoholicBeveragesIndicator.GetHashCode();
                if (this.PerishablesIndicator != null)
                    hashCode = hashCode * 59 + this.PerishablesIndicator.GetHashCode();
                if (this.PlantsIndicator != null)
                    hashCode = hashCode * 59 + this.PlantsIndicator.GetHashCode();
                if (this.SeedsIndicator != null)
                    hashCode = hashCode * 59 + this.SeedsIndicator.GetHashCode();
                if (this.SpecialExceptionsIndicator != null)
                    hashCode = hashCode * 59 + this.SpecialExceptionsIndicator.GetHashCode();
                // Because skipped nulls leave no trace, an instance with only TobaccoIndicator set
                // to the same string also hashes to 2419 + h. Equals still tells the two apart, so
                // hashing stays consistent with equality.
                if (this.TobaccoIndicator != null)
                    hashCode = hashCode * 59 + this.TobaccoIndicator.GetHashCode();
                // Equal instances have identical non-null indicators in the same order, so they
                // produce the same value.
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
            // The iterator yields no results, so DataAnnotations validation reports this object as
            // valid whatever its indicator strings contain.
            yield break;
        }
    }

}
