using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using UPSAPI.Model.Rating;
using System.ComponentModel.DataAnnotations;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RATEResponseWrapper
    /// </summary>
    [DataContract]
    public class RATEResponseWrapper : IEquatable<RATEResponseWrapper>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RATEResponseWrapper" /> class.
        /// </summary>
        /// <param name="rateResponse">rateResponse (required).</param>
        public RATEResponseWrapper(RateResponse rateResponse = null)
        {
            
            
            // to ensure "rateResponse" is required (not null)
            if (rateResponse == null)
            {
                // A null rateResponse fails at construction; the setter can still clear it
                // afterwards.
                throw new InvalidDataException("rateResponse is a required property for RATEResponseWrapper and cannot be null");
            }
            else
            {
                
                // Kept by reference, not copied.
                this.RateResponse = rateResponse;
            }
            
        }
        
        /// <summary>
        /// Gets or Sets RateResponse
        /// </summary>
        [DataMember(Name="RateResponse", EmitDefaultValue=false)]
        public RateResponse RateResponse { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class RATEResponseWrapper {\n");
            // An empty value after the label means RateResponse is null.
            sb.Append("  RateResponse: ").Append(RateResponse).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
        
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null members are left out of the JSON because of EmitDefaultValue=false.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as RATEResponseWrapper);
        }

        /// <summary>
        /// Returns true if RATEResponseWrapper instances are equal
        /// </summary>
        /// <param name="input">Instance of RATEResponseWrapper to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RATEResponseWrapper input)
        {
            if (input == null)
                return false;
            
            // Both null or the same instance counts as equal; otherwise RateResponse.Equals
            // decides, and that returns false for a null argument.
            return 
                (
                    this.RateResponse == input.RateResponse ||
                    (this.RateResponse != null &&
                    this.RateResponse.Equals(input.RateResponse))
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
                // With RateResponse null the hash is 41; otherwise 41*59 plus its hash, wrapping
                // on overflow.
                int hashCode = 41;
                    if (this.RateResponse != null)
                    hashCode = hashCode * 59 + this.RateResponse.GetHashCode();
                return hashCode;
            }
        }

        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Validation always succeeds.
            yield break;
        }
    }
}
