using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using UPSAPI.Client;
using UPSAPI.Converters;
using System.ComponentModel;
using UPSAPI.Utilities;
using System.IO.Compression;
using System.Xml.Serialization;
using UPSAPI.Models;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Disclaimer entry and one implementation of the OneOf disclaimer interface. Code is required
    /// and Description is optional.
    /// </summary>
    [DataContract]
    public class ShipmentResultsDisclaimer :  IEquatable<ShipmentResultsDisclaimer>, IValidatableObject, OneOfShipmentResponseShipmentResultsDisclaimer
    {
            /// <summary>
            /// Initializes a new instance of the <see cref="ShipmentResultsDisclaimer" /> class.
            /// </summary>
            /// <param name="code">code (required).</param>
            /// <param name="description">description.</param>
            public ShipmentResultsDisclaimer(string code = default(string), string description = default(string))
            {
                // to ensure "code" is required (not null)
                if (code == null)
                {
                    // Only a null code is rejected; an empty code string is allowed.
                    throw new InvalidDataException("code is a required property for ShipmentResultsDisclaimer and cannot be null");
                }
                else
                {
                    this.Code = code;
                }
                // Description may stay null, and it is then left out of the JSON.
                this.Description = description;
            }
            
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsDisclaimer {\n");
            // A null Description prints as an empty value after its label.
            sb.Append("  Code: ").Append(Code).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ShipmentResultsDisclaimer);
        }

        /// <summary>
        /// Returns true if ShipmentResultsDisclaimer instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentResultsDisclaimer to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsDisclaimer input)
        {
            if (input == null)
                return false;

            // Code and Description are compared with ordinal string equality, which is
            // case-sensitive.
            return 
                (
                    this.Code == input.Code ||
                    (this.Code != null &&
                    this.Code.Equals(input.Code))
                ) && 
                (
                    this.Description == input.Description ||
                    (this.Description != null &&
                    this.Description.Equals(input.Description))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Two disclaimers that differ only in Description usually get different hashes, since
            // both members feed the hash.
            unchecked // Overflow is fine, just wrap
            {
                var hashCode = 41;
                if (this.Code != null)
                    hashCode = hashCode * 59 + this.Code.GetHashCode();
                if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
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
            // No extra rules.
            yield break;
        }
    }

}
