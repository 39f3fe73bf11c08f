using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// Label method option. Code is required at construction, and Description is optional.
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptionsLabelMethod : IEquatable<ShipmentServiceOptionsLabelMethod>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentServiceOptionsLabelMethod" /> class.
        /// </summary>
        public ShipmentServiceOptionsLabelMethod(string code = default(string), string description = default(string))
        {
            // to ensure "code" is required (not null)
            if (code == null)
            {
                // Only null is rejected. An empty Code string is accepted and then omitted from
                // nothing, because EmitDefaultValue only drops null.
                throw new InvalidDataException("code is a required property for ShipmentServiceOptionsLabelMethod and cannot be null");
            }
            else
            {
                // The public setter allows Code to be set to null later, which gets past this
                // constructor check. The member would then be left out of the serialized output.
                this.Code = code;
            }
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
            sb.Append("class ShipmentServiceOptionsLabelMethod {\n");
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
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ShipmentServiceOptionsLabelMethod);
        }

        /// <summary>
        /// Returns true if ShipmentServiceOptionsLabelMethod instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentServiceOptionsLabelMethod to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentServiceOptionsLabelMethod other)
        {
            if (other == null)
                return false;

            // Strings are compared ordinally and case-sensitively through string.Equals, so codes
            // differing only in letter case are not equal.
            return 
                (
                    this.Code == other.Code ||
                    this.Code != null &&
                    this.Code.Equals(other.Code)
                ) && 
                (
                    this.Description == other.Description ||
                    this.Description != null &&
                    this.Description.Equals(other.Description)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Worked number: when only Code is set, the hash is 2419 plus Code.GetHashCode(). The
            // order of the steps must follow the member order to stay stable.
            unchecked // Overflow is fine, just wrap
            {
                int hash = 41;
                if (this.Code != null)
                    hash = hash * 59 + this.Code.GetHashCode();
                if (this.Description != null)
                    hash = hash * 59 + this.Description.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No results are ever returned, so the null Code rule is not rechecked during
            // validation.
            yield break;
        }
    }

}
