using System;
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
    /// Options for how labels are delivered. Both members are optional, and the constructor
    /// performs no checks.
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptionsLabelDelivery : IEquatable<ShipmentServiceOptionsLabelDelivery>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentServiceOptionsLabelDelivery" /> class.
        /// </summary>
        public ShipmentServiceOptionsLabelDelivery(LabelDeliveryEMail eMail = default(LabelDeliveryEMail), string labelLinksIndicator = default(string))
        {
            // EMail is stored by reference. Any change to that object shows up here and in the
            // equality result.
            this.EMail = eMail;
            this.LabelLinksIndicator = labelLinksIndicator;
        }
        
        /// <summary>
        /// Gets or Sets EMail
        /// </summary>
        [DataMember(Name="EMail", EmitDefaultValue=false)]
        public LabelDeliveryEMail EMail { get; set; }

        /// <summary>
        /// Gets or Sets LabelLinksIndicator
        /// </summary>
        [DataMember(Name="LabelLinksIndicator", EmitDefaultValue=false)]
        public string LabelLinksIndicator { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ShipmentServiceOptionsLabelDelivery {\n");
            sb.Append("  EMail: ").Append(EMail).Append("\n");
            sb.Append("  LabelLinksIndicator: ").Append(LabelLinksIndicator).Append("\n");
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
            // An argument of any other type becomes null through the cast and compares unequal.
            return this.Equals(obj as ShipmentServiceOptionsLabelDelivery);
        }

        /// <summary>
        /// Returns true if ShipmentServiceOptionsLabelDelivery instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentServiceOptionsLabelDelivery to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentServiceOptionsLabelDelivery other)
        {
            if (other == null)
                return false;

            // Two nulls are equal. When this side is null and the other is not, the first test
            // fails and the null guard stops the second, so the result is false.
            return 
                (
                    this.EMail == other.EMail ||
                    this.EMail != null &&
                    this.EMail.Equals(other.EMail)
                ) && 
                (
                    this.LabelLinksIndicator == other.LabelLinksIndicator ||
                    this.LabelLinksIndicator != null &&
                    this.LabelLinksIndicator.Equals(other.LabelLinksIndicator)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Worked number: with both members null, the result is the seed 41. Each non-null
            // member multiplies the running value by 59 before adding its own hash.
            unchecked // Overflow is fine, just wrap
            {
                int hash = 41;
                if (this.EMail != null)
                    hash = hash * 59 + this.EMail.GetHashCode();
                if (this.LabelLinksIndicator != null)
                    hash = hash * 59 + this.LabelLinksIndicator.GetHashCode();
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
            // No validation results are ever produced. An instance with both members null passes.
            yield break;
        }
    }

}
