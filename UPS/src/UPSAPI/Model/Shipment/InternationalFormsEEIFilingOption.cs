using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// Data model for the EEI filing option of the international forms. The constructor demands a
    /// non-null Code, but the property setters take any value afterwards, including null.
    /// </summary>
    [DataContract]
    public class InternationalFormsEEIFilingOption :  IEquatable<InternationalFormsEEIFilingOption>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalFormsEEIFilingOption" /> class.
        /// </summary>
        /// <param name="code">The EEI Filing Option. (required).</param>
        /// <param name="eMailAddress">EMailAddress.</param>
        /// <param name="description">Description.</param>
        /// <param name="uPSFiled">UPSFiled.</param>
        /// <param name="shipperFiled">ShipperFiled.</param>
        public InternationalFormsEEIFilingOption(string code = null, string eMailAddress = null, string description = null, EEIFilingOptionUPSFiled uPSFiled = null, EEIFilingOptionShipperFiled shipperFiled = null)
        {
            // to ensure "code" is required (not null)
            if (code == null)
            {
                // This throws before any property is set, so a failed call leaves no partly built
                // object. An empty string is not null and passes.
                throw new InvalidDataException("code is a required property for InternationalFormsEEIFilingOption and cannot be null");
            }
            else
            {
                this.Code = code;
            }
            
            // The optional members are stored as given; null is allowed and is left out of the
            // serialized output because EmitDefaultValue is false.
            this.EMailAddress = eMailAddress;
            this.Description = description;
            this.UPSFiled = uPSFiled;
            this.ShipperFiled = shipperFiled;
        }
        
        /// <summary>
        /// The EEI Filing Option
        /// </summary>
        /// <value>The EEI Filing Option</value>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public string Code { get; set; }
        /// <summary>
        /// EMailAddress
        /// </summary>
        /// <value>EMailAddress</value>
        [DataMember(Name="EMailAddress", EmitDefaultValue=false)]
        public string EMailAddress { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        /// <value>Description</value>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }
        /// <summary>
        /// Gets or Sets UPSFiled
        /// </summary>
        [DataMember(Name="UPSFiled", EmitDefaultValue=false)]
        public EEIFilingOptionUPSFiled UPSFiled { get; set; }
        /// <summary>
        /// Gets or Sets ShipperFiled
        /// </summary>
        [DataMember(Name="ShipperFiled", EmitDefaultValue=false)]
        public EEIFilingOptionShipperFiled ShipperFiled { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InternationalFormsEEIFilingOption {\n");
            sb.Append("  Code: ").Append(Code).Append("\n");
            sb.Append("  EMailAddress: ").Append(EMailAddress).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  UPSFiled: ").Append(UPSFiled).Append("\n");
            sb.Append("  ShipperFiled: ").Append(ShipperFiled).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
      /// <summary>
      /// Returns the JSON string presentation of the object
      /// </summary>
      /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as InternationalFormsEEIFilingOption);
        }

        /// <summary>
        /// Returns true if InternationalFormsEEIFilingOption instances are equal
        /// </summary>
        /// <param name="other">Instance of InternationalFormsEEIFilingOption to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(InternationalFormsEEIFilingOption other)
        {
            if (other == null)
                return false;

            // This compares each member by value. Two nulls match through the == branch. For the
            // nested option types, the result depends on their own Equals overrides.
            return 
                (
                    this.Code == other.Code ||
                    this.Code != null &&
                    this.Code.Equals(other.Code)
                ) && 
                (
                    this.EMailAddress == other.EMailAddress ||
                    this.EMailAddress != null &&
                    this.EMailAddress.Equals(other.EMailAddress)
                ) && 
                (
                    this.Description == other.Description ||
                    this.Description != null &&
                    this.Description.Equals(other.Description)
                ) && 
                (
                    this.UPSFiled == other.UPSFiled ||
                    this.UPSFiled != null &&
                    this.UPSFiled.Equals(other.UPSFiled)
                ) && 
                (
                    this.ShipperFiled == other.ShipperFiled ||
                    this.ShipperFiled != null &&
                    this.ShipperFiled.Equals(other.ShipperFiled)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Hash codes from string members differ between processes on .NET Framework only if
            // randomized string hashing is enabled. Do not persist these values.
            unchecked // Overflow is fine, just wrap
            {
                int hash = 41;
                
                // Null members are skipped rather than mixed in as zero. This keeps the hash
                // consistent with Equals, where two nulls are equal.
                if (this.Code != null)
                    hash = hash * 59 + this.Code.GetHashCode();
                
                if (this.EMailAddress != null)
                    hash = hash * 59 + this.EMailAddress.GetHashCode();
                
                if (this.Description != null)
                    hash = hash * 59 + this.Description.GetHashCode();
                
                if (this.UPSFiled != null)
                    hash = hash * 59 + this.UPSFiled.GetHashCode();
                
                if (this.ShipperFiled != null)
                    hash = hash * 59 + this.ShipperFiled.GetHashCode();
                
                return hash;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No checks are made beyond the constructor's null guard, so validation always
            // succeeds.
            yield break;
        }
    }
}
