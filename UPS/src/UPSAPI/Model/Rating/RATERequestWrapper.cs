using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.IO;
using System.ComponentModel.DataAnnotations;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RATERequestWrapper
    /// </summary>
    [DataContract]
    public class RATERequestWrapper : IEquatable<RATERequestWrapper>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RATERequestWrapper" /> class.
        /// </summary>
        /// <param name="rateRequest">rateRequest.</param>
        public RATERequestWrapper(RateRequest rateRequest = null)
        {
            
            
            // to ensure "rateRequest" is required (not null)
            if (rateRequest == null)
            {
                // A null rateRequest fails at construction, so every instance built through this
                // constructor carries a request; the property setter can still clear it
                // afterwards.
                throw new InvalidDataException("rateRequest is a required property for RATERequestWrapper and cannot be null");
            }
            else
            {
                
                // Stored by reference, so later changes to the passed RateRequest show through
                // this wrapper.
                this.RateRequest = rateRequest;
            }
            
        }
        
        /// <summary>
        /// Gets or Sets RateRequest
        /// </summary>
        [DataMember(Name="RateRequest", EmitDefaultValue=false)]
        public RateRequest RateRequest { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class RATERequestWrapper {\n");
            // A null RateRequest appends nothing, leaving the label with an empty value.
            sb.Append("  RateRequest: ").Append(RateRequest).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
        
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes through Newtonsoft, which honours the DataMember names, and
            // EmitDefaultValue=false drops a null RateRequest from the output.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as RATERequestWrapper);
        }

        /// <summary>
        /// Returns true if RATERequestWrapper instances are equal
        /// </summary>
        /// <param name="input">Instance of RATERequestWrapper to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RATERequestWrapper input)
        {
            if (input == null)
                return false;
            
            // Reference equality covers both-null and same-instance; otherwise RateRequest's own
            // Equals decides, so equality is only as deep as that method.
            return 
                (
                    this.RateRequest == input.RateRequest ||
                    (this.RateRequest != null &&
                    this.RateRequest.Equals(input.RateRequest))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping on overflow is intended; an overflow check here would throw for large field
            // hashes.
            unchecked // Overflow is fine, just wrap
            {
                // Starts at 41 and folds each non-null field as hash*59+field; with RateRequest
                // null the result is 41.
                int hashCode = 41;
                    if (this.RateRequest != null)
                    hashCode = hashCode * 59 + this.RateRequest.GetHashCode();
                return hashCode;
            }
        }

        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always succeeds for this shape.
            yield break;
        }
    }
}
