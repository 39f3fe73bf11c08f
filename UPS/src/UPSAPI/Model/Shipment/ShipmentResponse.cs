using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace UPSAPI.Model.Shipment {
    /// <summary>
    /// ShipmentResponse
    /// </summary>
    [DataContract]
    public class ShipmentResponse :  IEquatable<ShipmentResponse>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentResponse" /> class.
        /// </summary>
        /// <param name="response">Response (required).</param>
        /// <param name="shipmentResults">ShipmentResults (required).</param>
        public ShipmentResponse(ShipmentResponseResponse response = null, ShipmentResponseShipmentResults shipmentResults = null)
        {
            
            // to ensure "response" is required (not null)
            if (response == null) {
                // Constructing a response without the Response block fails at once with
                // InvalidDataException. The default null parameter value therefore always throws
                // if it is left unset.
                throw new InvalidDataException("response is a required property for ShipmentResponse and cannot be null");
            }
            else
            {
                // After construction Response is non-null, but the public setter still allows it
                // to be set to null later.
                this.Response = response;
            }
            
            // to ensure "shipmentResults" is required (not null)
            if (shipmentResults == null) {
                // ShipmentResults is required in the same way. It is checked after Response, so
                // when both are missing the error names response.
                throw new InvalidDataException("shipmentResults is a required property for ShipmentResponse and cannot be null");
            }
            else
            {
                this.ShipmentResults = shipmentResults;
            }
            
        }
        
        /// <summary>
        /// Gets or Sets Response
        /// </summary>
        [DataMember(Name="Response", EmitDefaultValue=false)]
        public ShipmentResponseResponse Response { get; set; }
        
        /// <summary>
        /// Gets or Sets ShipmentResults
        /// </summary>
        [DataMember(Name="ShipmentResults", EmitDefaultValue=false)]
        public ShipmentResponseShipmentResults ShipmentResults { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a two-line readable dump of the reply. A null member prints as an empty value
            // after its colon.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResponse {\n");
            sb.Append("  Response: ").Append(Response).Append("\n");
            sb.Append("  ShipmentResults: ").Append(ShipmentResults).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented JSON using the DataMember names. A member that is null at the time of the
            // call is left out.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A non-ShipmentResponse argument, or null, becomes null through the "as" cast and
            // compares unequal.
            return this.Equals(input as ShipmentResponse);
        }

        /// <summary>
        /// Returns true if ShipmentResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResponse input)
        {
            if (input == null)
                return false;

            // Both members must be null on both sides or equal by their own Equals. Nested types
            // decide what equal means for them.
            return 
                (
                    this.Response == input.Response ||
                    (this.Response != null &&
                    this.Response.Equals(input.Response))
                ) && 
                (
                    this.ShipmentResults == input.ShipmentResults ||
                    (this.ShipmentResults != null &&
                    this.ShipmentResults.Equals(input.ShipmentResults))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The seed 41 and multiplier 59 match the request model. With both members set to
            // hashes r and s, the result is (41*59+r)*59+s, wrapping on overflow.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.Response != null)
                    hashCode = hashCode * 59 + this.Response.GetHashCode();
                if (this.ShipmentResults != null)
                    hashCode = hashCode * 59 + this.ShipmentResults.GetHashCode();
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
            // No validation rules are applied here. The non-null guarantees come only from the
            // constructor checks.
            yield break;
        }
    }

}
