using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using SwaggerDateConverter = UPSAPI.Client.SwaggerDateConverter;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Shipment Request Request.
    /// </summary>
    [DataContract]
    public class ShipmentRequestRequest : IEquatable<ShipmentRequestRequest>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentRequestRequest" /> class.
        /// </summary>
        /// <param name="requestOption">requestOption.</param>
        /// <param name="subVersion">subVersion.</param>
        /// <param name="transactionReference">transactionReference.</param>
        public ShipmentRequestRequest(string requestOption = null, string subVersion = null, RequestTransactionReference transactionReference = null)
        {
            // Skipping the assignment leaves RequestOption null, which is the same as assigning
            // the null argument. Either way the member is then omitted from JSON.
            if (requestOption != null)
            {
                this.RequestOption = requestOption;
            }
            // Null arguments are stored as null, and the member is dropped from serialized output
            // because EmitDefaultValue is false.
            this.SubVersion = subVersion;
            this.TransactionReference = transactionReference;
        }
        
        /// <summary>
        /// Gets or Sets RequestOption
        /// </summary>
        [DataMember(Name="RequestOption", EmitDefaultValue=false)]
        public string RequestOption { get; set; }

        /// <summary>
        /// Gets or Sets SubVersion
        /// </summary>
        [DataMember(Name="SubVersion", EmitDefaultValue=false)]
        public string SubVersion { get; set; }

        /// <summary>
        /// Gets or Sets TransactionReference
        /// </summary>
        [DataMember(Name="TransactionReference", EmitDefaultValue=false)]
        public RequestTransactionReference TransactionReference { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ShipmentRequestRequest {\n");
            // Members holding null print as an empty value after the label rather than being left
            // out.
            sb.Append("  RequestOption: ").Append(RequestOption).Append("\n");
            sb.Append("  SubVersion: ").Append(SubVersion).Append("\n");
            sb.Append("  TransactionReference: ").Append(TransactionReference).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Each referenced member is serialized through its own DataMember attributes, so
            // nested nulls are omitted in the same way.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ShipmentRequestRequest);
        }

        /// <summary>
        /// Returns true if ShipmentRequestRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentRequestRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentRequestRequest input)
        {
            if (input == null)
                return false;

            // Strings compare by value with ordinal comparison, so differences in case or culture
            // make the requests unequal. A null on one side only is never equal.
            return 
                (
                    this.RequestOption == input.RequestOption ||
                    (this.RequestOption != null &&
                    this.RequestOption.Equals(input.RequestOption))
                ) && 
                (
                    this.SubVersion == input.SubVersion ||
                    (this.SubVersion != null &&
                    this.SubVersion.Equals(input.SubVersion))
                ) && 
                (
                    this.TransactionReference == input.TransactionReference ||
                    (this.TransactionReference != null &&
                    this.TransactionReference.Equals(input.TransactionReference))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Only members that are not null contribute, in a fixed order, so swapping the values
            // of RequestOption and SubVersion changes the hash. With only SubVersion hashing to 1,
            // the result is 41 * 59 + 1 = 2420.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.RequestOption != null)
                    hashCode = hashCode * 59 + this.RequestOption.GetHashCode();
                if (this.SubVersion != null)
                    hashCode = hashCode * 59 + this.SubVersion.GetHashCode();
                if (this.TransactionReference != null)
                    hashCode = hashCode * 59 + this.TransactionReference.GetHashCode();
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
            // No constraints are enforced, so any combination of nulls passes validation.
            yield break;
        }
    }

}
