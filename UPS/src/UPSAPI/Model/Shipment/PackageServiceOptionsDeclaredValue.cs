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
    /// PackageServiceOptionsDeclaredValue
    /// </summary>
    [DataContract]
    public class PackageServiceOptionsDeclaredValue :  IEquatable<PackageServiceOptionsDeclaredValue>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageServiceOptionsDeclaredValue" /> class.
        /// </summary>
        /// <param name="type">type.</param>
        /// <param name="currencyCode">Currency code, taken from ISO 4217 Currency Codes..</param>
        /// <param name="monetaryValue">only numbers (0-9) and a decimal point (.) are allowed.</param>
        public PackageServiceOptionsDeclaredValue(DeclaredValueType type = null, string currencyCode = null, string monetaryValue = null)
        {
            // Null leaves CurrencyCode unset, which is the same as assigning null.
            if (currencyCode == null)
            {
            }
            else
            {
                this.CurrencyCode = currencyCode;
            }
            if (monetaryValue == null)
            {
            }
            else
            {
                // The amount stays a string, so the digits-and-point rule is not enforced and
                // "30.00" and "30" count as different values.
                this.MonetaryValue = monetaryValue;
            }
            // Type is assigned directly, so passing null stores null.
            this.Type = type;
        }
        
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name="Type", EmitDefaultValue=false)]
        public DeclaredValueType Type { get; set; }

        /// <summary>
        /// Currency code, taken from ISO 4217 Currency Codes.
        /// </summary>
        /// <value>Currency code, taken from ISO 4217 Currency Codes.</value>
        /// <example>USD</example>
        [DataMember(Name="CurrencyCode", EmitDefaultValue=false)]
        public string CurrencyCode { get; set; }
        
        /// <summary>
        /// only numbers (0-9) and a decimal point (.) are allowed
        /// </summary>
        /// <value>only numbers (0-9) and a decimal point (.) are allowed</value>
        /// <example>30.00</example>
        [DataMember(Name="MonetaryValue", EmitDefaultValue=false)]
        public string MonetaryValue { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class PackageServiceOptionsDeclaredValue {\n");
            // Type prints through its own ToString; a null Type leaves the field empty.
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  CurrencyCode: ").Append(CurrencyCode).Append("\n");
            sb.Append("  MonetaryValue: ").Append(MonetaryValue).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON presentation of the object
        /// </summary>
        /// <returns>JSON presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null properties are omitted from the JSON, so an empty declared value serialises to
            // {}.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Non-matching types and null both fall through to the typed overload, which returns
            // false.
            return this.Equals(input as PackageServiceOptionsDeclaredValue);
        }

        /// <summary>
        /// Returns true if PackageServiceOptionsDeclaredValue instances are equal
        /// </summary>
        /// <param name="input">Instance of PackageServiceOptionsDeclaredValue to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PackageServiceOptionsDeclaredValue input)
        {
            if (input == null)
                return false;

            // Strings compare by exact ordinal content, so "usd" and "USD" are treated as
            // different currencies.
            return 
                (
                    this.Type == input.Type ||
                    (this.Type != null &&
                    this.Type.Equals(input.Type))
                ) && 
                (
                    this.CurrencyCode == input.CurrencyCode ||
                    (this.CurrencyCode != null &&
                    this.CurrencyCode.Equals(input.CurrencyCode))
                ) && 
                (
                    this.MonetaryValue == input.MonetaryValue ||
                    (this.MonetaryValue != null &&
                    this.MonetaryValue.Equals(input.MonetaryValue))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Unchecked keeps the multiply from throwing in a checked build; the result simply
            // wraps around.
            unchecked // Overflow is fine, just wrap
            {
                // The seed 41 and the multiplier 59 combine the fields in order, so swapping two
                // non-null values usually changes the hash.
                int hashCode = 41;
                if (this.Type != null)
                    hashCode = hashCode * 59 + this.Type.GetHashCode();
                if (this.CurrencyCode != null)
                    hashCode = hashCode * 59 + this.CurrencyCode.GetHashCode();
                if (this.MonetaryValue != null)
                    hashCode = hashCode * 59 + this.MonetaryValue.GetHashCode();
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
            // Nothing is checked, so callers using this method always get an empty result.
            yield break;
        }
    }
}
