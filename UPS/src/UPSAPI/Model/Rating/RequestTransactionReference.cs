using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RequestTransactionReference
    /// </summary>
    [DataContract]
    public class RequestTransactionReference : IEquatable<RequestTransactionReference>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTransactionReference" /> class.
        /// </summary>
        /// <param name="customerContext">customerContext.</param>
        public RequestTransactionReference(string customerContext = null)
        {
            // May be null; with EmitDefaultValue=false a null value is left out of the request
            // JSON.
            this.CustomerContext = customerContext;
        }
        
        /// <summary>
        /// Gets or Sets CustomerContext
        /// </summary>
        [DataMember(Name="CustomerContext", EmitDefaultValue=false)]
        public string CustomerContext { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class RequestTransactionReference {\n");
            sb.Append("  CustomerContext: ").Append(CustomerContext).Append("\n");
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
            return this.Equals(input as RequestTransactionReference);
        }

        /// <summary>
        /// Returns true if RequestTransactionReference instances are equal
        /// </summary>
        /// <param name="input">Instance of RequestTransactionReference to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RequestTransactionReference input)
        {
            if (input == null)
                return false;
            
            // Ordinal, case-sensitive comparison of CustomerContext; two nulls are equal.
            return 
                (
                    this.CustomerContext == input.CustomerContext ||
                    (this.CustomerContext != null &&
                    this.CustomerContext.Equals(input.CustomerContext))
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
                // Null gives 41; otherwise 41*59 plus the string hash, wrapped on overflow.
                int hashCode = 41;
                if (this.CustomerContext != null)
                    hashCode = hashCode * 59 + this.CustomerContext.GetHashCode();
                return hashCode;
            }
        }

        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Validation always succeeds; CustomerContext has no checked length or format.
            yield break;
        }
    }
}
