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
    /// PackageServiceOptionsCOD
    /// </summary>
    [DataContract]
    public class PackageServiceOptionsCOD :  IEquatable<PackageServiceOptionsCOD>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageServiceOptionsCOD" /> class.
        /// </summary>
        /// <param name="cODFundsCode">The type of funds accepted.  Only valid value is &#x27;0&#x27;- CHECK, CASHIERS CHECK OR MONEY ORDER..</param>
        /// <param name="cODAmount">CODAmount.</param>
        public PackageServiceOptionsCOD(string cODFundsCode = null, CODCODAmount cODAmount = null)
        {
            // A null argument leaves the property unset, which is also null, so omitting a value
            // and passing null give the same object.
            if (cODFundsCode == null)
            {
            }
            else
            {
                // The funds code is stored as given; nothing here checks it against the documented
                // values.
                this.CODFundsCode = cODFundsCode;
            }
            if (cODAmount == null)
            {
            }
            else
            {
                this.CODAmount = cODAmount;
            }
        }
        
        /// <summary>
        /// The type of funds accepted.  Only valid value is &#x27;0&#x27;- CHECK, CASHIERS CHECK OR MONEY ORDER.
        /// </summary>
        /// <value>The type of funds accepted.  Only valid value is &#x27;0&#x27;- CHECK, CASHIERS CHECK OR MONEY ORDER.</value>
        [DataMember(Name="CODFundsCode", EmitDefaultValue=false)]
        public string CODFundsCode { get; set; }
        
        /// <summary>
        /// Gets or Sets CODAmount
        /// </summary>
        [DataMember(Name="CODAmount", EmitDefaultValue=false)]
        public CODCODAmount CODAmount { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null property appends nothing, so an absent value prints as an empty field after
            // its label.
            var sb = new StringBuilder();
            sb.Append("class PackageServiceOptionsCOD {\n");
            sb.Append("  CODFundsCode: ").Append(CODFundsCode).Append("\n");
            // CODAmount prints through its own ToString, so its nested text is placed on this line
            // as is.
            sb.Append("  CODAmount: ").Append(CODAmount).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON presentation of the object
        /// </summary>
        /// <returns>JSON presentation of the object</returns>
        public virtual string ToJson()
        {
            // Properties left null are dropped from the JSON because each DataMember sets
            // EmitDefaultValue to false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null or a different type fails the cast, and the typed overload then returns
            // false.
            return this.Equals(input as PackageServiceOptionsCOD);
        }

        /// <summary>
        /// Returns true if PackageServiceOptionsCOD instances are equal
        /// </summary>
        /// <param name="input">Instance of PackageServiceOptionsCOD to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PackageServiceOptionsCOD input)
        {
            if (input == null)
                return false;

            // Each pair matches when both are null or both refer to the same object; otherwise it
            // falls back to the value's own Equals, which compares strings by content and case.
            return 
                (
                    this.CODFundsCode == input.CODFundsCode ||
                    (this.CODFundsCode != null &&
                    this.CODFundsCode.Equals(input.CODFundsCode))
                ) && 
                (
                    this.CODAmount == input.CODAmount ||
                    (this.CODAmount != null &&
                    this.CODAmount.Equals(input.CODAmount))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping on overflow is safe here because only the equality of hash codes matters,
            // not their size.
            unchecked // Overflow is fine, just wrap
            {
                // Null properties are skipped, so an object with every property null hashes to 41.
                int hashCode = 41;
                if (this.CODFundsCode != null)
                    hashCode = hashCode * 59 + this.CODFundsCode.GetHashCode();
                if (this.CODAmount != null)
                    hashCode = hashCode * 59 + this.CODAmount.GetHashCode();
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
            // No rule is checked here, so validation of this object always succeeds.
            yield break;
        }
    }
}
