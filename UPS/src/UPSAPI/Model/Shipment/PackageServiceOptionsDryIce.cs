using System;
using System.Linq;
using System.IO;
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
    /// PackageServiceOptionsDryIce
    /// </summary>
    [DataContract]
    public class PackageServiceOptionsDryIce :  IEquatable<PackageServiceOptionsDryIce>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageServiceOptionsDryIce" /> class.
        /// </summary>
        /// <param name="regulationSet">For Dry Ice where the package contains: » 2.5 kgs or greater of dry ice, the only valid value is ATA.  » 200 grams or greater of dry ice for medical waste/products, the only valid values are CFR and IATA. (required).</param>
        /// <param name="dryIceWeight">Required for Dry Ice (required).</param>
        /// <param name="medicalUseIndicator">Required for Dry Ice if transporting Medical Waste or Medical Products..</param>
        public PackageServiceOptionsDryIce(string regulationSet = null, DryIceDryIceWeight dryIceWeight = null, string medicalUseIndicator = null)
        {
            //to ensure "regulationSet" is required (not null)
            
            if (regulationSet == null)
            {
                // Construction fails at once without a regulation set, so no instance is ever
                // built without one through this constructor; the property setter can still clear
                // it later.
                throw new InvalidDataException("regulationSet is a required property for PackageServiceOptionsDryIce and cannot be null");
            }
            else
            {
                // The value is not checked against the codes named in the property summary.
                this.RegulationSet = regulationSet;
            }
            //to ensure "dryIceWeight" is required (not null)
            
            if (dryIceWeight == null)
            {
                // The weight object is required as well; the regulation set is checked first, so
                // with both missing only its error is reported.
                throw new InvalidDataException("dryIceWeight is a required property for PackageServiceOptionsDryIce and cannot be null");
            }
            else
            {
                this.DryIceWeight = dryIceWeight;
            }
            // The medical flag is optional and stored as given, null included.
            this.MedicalUseIndicator = medicalUseIndicator;
        }
        
        /// <summary>
        /// For Dry Ice where the package contains: » 2.5 kgs or greater of dry ice, the only valid value is ATA.  » 200 grams or greater of dry ice for medical waste/products, the only valid values are CFR and IATA.
        /// </summary>
        /// <value>For Dry Ice where the package contains: » 2.5 kgs or greater of dry ice, the only valid value is ATA.  » 200 grams or greater of dry ice for medical waste/products, the only valid values are CFR and IATA.</value>
        [DataMember(Name="RegulationSet", EmitDefaultValue=false)]
        public string RegulationSet { get; set; }
        
        /// <summary>
        /// Required for Dry Ice
        /// </summary>
        /// <value>Required for Dry Ice</value>
        /// <example>2</example>
        [DataMember(Name="DryIceWeight", EmitDefaultValue=false)]
        public DryIceDryIceWeight DryIceWeight { get; set; }
        
        /// <summary>
        /// Required for Dry Ice if transporting Medical Waste or Medical Products.
        /// </summary>
        /// <value>Required for Dry Ice if transporting Medical Waste or Medical Products.</value>
        /// <example>Y</example>
        [DataMember(Name="MedicalUseIndicator", EmitDefaultValue=false)]
        public string MedicalUseIndicator { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // ToString does not re-check the required fields, because setters may have cleared
            // them after construction.
            var sb = new StringBuilder();
            sb.Append("class PackageServiceOptionsDryIce {\n");
            sb.Append("  RegulationSet: ").Append(RegulationSet).Append("\n");
            // The weight prints through its own ToString.
            sb.Append("  DryIceWeight: ").Append(DryIceWeight).Append("\n");
            sb.Append("  MedicalUseIndicator: ").Append(MedicalUseIndicator).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON presentation of the object
        /// </summary>
        /// <returns>JSON presentation of the object</returns>
        public virtual string ToJson()
        {
            // A required property set to null after construction is silently left out of the JSON
            // instead of raising an error.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null or different type makes the typed comparison return false.
            return this.Equals(input as PackageServiceOptionsDryIce);
        }

        /// <summary>
        /// Returns true if PackageServiceOptionsDryIce instances are equal
        /// </summary>
        /// <param name="input">Instance of PackageServiceOptionsDryIce to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PackageServiceOptionsDryIce input)
        {
            if (input == null)
                return false;

            // The weight is compared through its own Equals, so this equality is only as deep as
            // that type's Equals makes it.
            return 
                (
                    this.RegulationSet == input.RegulationSet ||
                    (this.RegulationSet != null &&
                    this.RegulationSet.Equals(input.RegulationSet))
                ) && 
                (
                    this.DryIceWeight == input.DryIceWeight ||
                    (this.DryIceWeight != null &&
                    this.DryIceWeight.Equals(input.DryIceWeight))
                ) && 
                (
                    this.MedicalUseIndicator == input.MedicalUseIndicator ||
                    (this.MedicalUseIndicator != null &&
                    this.MedicalUseIndicator.Equals(input.MedicalUseIndicator))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Wrapping is intended; the multiply can overflow once a large string hash is
            // combined.
            unchecked // Overflow is fine, just wrap
            {
                // Only non-null fields feed the hash, in the same order as the equality check.
                int hashCode = 41;
                if (this.RegulationSet != null)
                    hashCode = hashCode * 59 + this.RegulationSet.GetHashCode();
                if (this.DryIceWeight != null)
                    hashCode = hashCode * 59 + this.DryIceWeight.GetHashCode();
                if (this.MedicalUseIndicator != null)
                    hashCode = hashCode * 59 + this.MedicalUseIndicator.GetHashCode();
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
            // The required-field checks live only in the constructor; nothing is checked here.
            yield break;
        }
    }
}
