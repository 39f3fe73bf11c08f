using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RateResponse
    /// </summary>
    [DataContract]
    public class RateResponse : IEquatable<RateResponse>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RateResponse" /> class.
        /// </summary>
        /// <param name="response">response.</param>
        /// <param name="ratedShipment">ratedShipment.</param>
        public RateResponse(RateResponseResponse response = null, RatedShipment ratedShipment = null)
        {
            // Both parts may stay null; nothing here requires the service to send either.
            this.Response = response;
            this.RatedShipment = ratedShipment;
        }
        
        /// <summary>
        /// Gets or Sets Response
        /// </summary>
        [DataMember(Name="Response", EmitDefaultValue=false)]
        public RateResponseResponse Response { get; set; }
        /// <summary>
        /// Gets or Sets RatedShipment
        /// </summary>
        [DataMember(Name="RatedShipment", EmitDefaultValue=false)]
        public RatedShipment RatedShipment {get; set;}

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class RateResponse {\n");
            sb.Append("  Response: ").Append(Response).Append("\n");
            sb.Append("  RatedShipment: ").Append(RatedShipment).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
        
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as RateResponse);
        }

        /// <summary>
        /// Returns true if RateResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of RateResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RateResponse input)
        {
            if (input == null)
                return false;
            
            // RatedShipment also requires the other side non-null before calling Equals, while
            // Response leaves that to RateResponseResponse.Equals, which returns false for null.
            return 
                (
                    this.Response == input.Response ||
                    (this.Response != null &&
                    this.Response.Equals(input.Response))
                ) && 
                (
                    this.RatedShipment == input.RatedShipment ||
                    (this.RatedShipment != null &&
                        input.RatedShipment != null &&
                        this.RatedShipment.Equals(input.RatedShipment))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Same 41/59 fold as the other shapes; a null field is skipped rather than folded as
            // zero, so two objects differing only in which field is null can share a hash.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.Response != null)
                    hashCode = hashCode * 59 + this.Response.GetHashCode();
                if (this.RatedShipment != null)
                    hashCode = hashCode * 59 + this.RatedShipment.GetHashCode();
                return hashCode;
            }
        }

        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Validation always passes; no field is checked.
            yield break;
        }
    }
}
