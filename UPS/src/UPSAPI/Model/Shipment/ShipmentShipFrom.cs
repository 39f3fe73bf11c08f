using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// Ship from information.
    /// </summary>
    [DataContract]
    public class ShipmentShipFrom : IEquatable<ShipmentShipFrom>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentShipFrom" /> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="attentionName">Attention name.</param>
        /// <param name="companyDisplayableName">Company displayable name.</param>
        /// <param name="taxIdentificationNumber">Tax identification number.</param>
        /// <param name="taxIDType">taxIDType.</param>
        /// <param name="phone">phone.</param>
        /// <param name="faxNumber">Fax number.</param>
        /// <param name="address">address.</param>
        /// <param name="vendorInfo">vendorInfo.</param>
        public ShipmentShipFrom(string name = null, string attentionName = null, string companyDisplayableName = null, string taxIdentificationNumber = null, ShipFromTaxIDType taxIDType = null, ShipFromPhone phone = null, string faxNumber = null, ShipFromAddress address = null, ShipFromVendorInfo vendorInfo = null)
        {
            // All sender fields are optional, so an empty sender can be built and serializes as an
            // empty object.
            this.Name = name;
            // Assignment order does not matter; each setter only stores its value.
            this.Address = address;
            this.AttentionName = attentionName;
            this.CompanyDisplayableName = companyDisplayableName;
            this.TaxIdentificationNumber = taxIdentificationNumber;
            this.TaxIDType = taxIDType;
            this.Phone = phone;
            this.FaxNumber = faxNumber;
            this.VendorInfo = vendorInfo;
        }
        
        /// <summary>
        /// Name
        /// </summary>
        /// <value>Name</value>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Attention name
        /// </summary>
        /// <value>Attention name</value>
        [DataMember(Name="AttentionName", EmitDefaultValue=false)]
        public string AttentionName { get; set; }

        /// <summary>
        /// Company displayable name
        /// </summary>
        /// <value>Company displayable name</value>
        [DataMember(Name="CompanyDisplayableName", EmitDefaultValue=false)]
        public string CompanyDisplayableName { get; set; }

        /// <summary>
        /// Tax identification number
        /// </summary>
        /// <value>Tax identification number</value>
        [DataMember(Name="TaxIdentificationNumber", EmitDefaultValue=false)]
        public string TaxIdentificationNumber { get; set; }

        /// <summary>
        /// Gets or Sets TaxIDType
        /// </summary>
        [DataMember(Name="TaxIDType", EmitDefaultValue=false)]
        public ShipFromTaxIDType TaxIDType { get; set; }

        /// <summary>
        /// Gets or Sets Phone
        /// </summary>
        [DataMember(Name="Phone", EmitDefaultValue=false)]
        public ShipFromPhone Phone { get; set; }

        /// <summary>
        /// Fax number
        /// </summary>
        /// <value>Fax number</value>
        [DataMember(Name="FaxNumber", EmitDefaultValue=false)]
        public string FaxNumber { get; set; }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [DataMember(Name="Address", EmitDefaultValue=false)]
        public ShipFromAddress Address { get; set; }

        /// <summary>
        /// Gets or Sets VendorInfo
        /// </summary>
        [DataMember(Name="VendorInfo", EmitDefaultValue=false)]
        public ShipFromVendorInfo VendorInfo { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Phone, Address, TaxIDType and VendorInfo print through their own ToString. Null
            // strings show as empty labels.
            var sb = new StringBuilder();
            sb.Append("class ShipmentShipFrom {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  AttentionName: ").Append(AttentionName).Append("\n");
            sb.Append("  CompanyDisplayableName: ").Append(CompanyDisplayableName).Append("\n");
            sb.Append("  TaxIdentificationNumber: ").Append(TaxIdentificationNumber).Append("\n");
            sb.Append("  TaxIDType: ").Append(TaxIDType).Append("\n");
            sb.Append("  Phone: ").Append(Phone).Append("\n");
            sb.Append("  FaxNumber: ").Append(FaxNumber).Append("\n");
            sb.Append("  Address: ").Append(Address).Append("\n");
            sb.Append("  VendorInfo: ").Append(VendorInfo).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null members are dropped from the JSON, so an object built with no arguments
            // serializes as {}.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null argument or another type becomes null through "as" and compares false.
            return this.Equals(input as ShipmentShipFrom);
        }

        /// <summary>
        /// Returns true if ShipmentShipFrom instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentShipFrom to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentShipFrom input)
        {
            // Equality is structural over all nine members, not by identity.
            if (input == null)
                return false;

            // String members compare by ordinal value, and nested members through their own Equals
            // after a reference check. Both-null counts as a match for every member.
            return 
                (
                    this.Name == input.Name ||
                    (this.Name != null &&
                    this.Name.Equals(input.Name))
                ) && 
                (
                    this.AttentionName == input.AttentionName ||
                    (this.AttentionName != null &&
                    this.AttentionName.Equals(input.AttentionName))
                ) && 
                (
                    this.CompanyDisplayableName == input.CompanyDisplayableName ||
                    (this.CompanyDisplayableName != null &&
                    this.CompanyDisplayableName.Equals(input.CompanyDisplayableName))
                ) && 
                (
                    this.TaxIdentificationNumber == input.TaxIdentificationNumber ||
                    (this.TaxIdentificationNumber != null &&
                    this.TaxIdentificationNumber.Equals(input.TaxIdentificationNumber))
                ) && 
                (
                    this.TaxIDType == input.TaxIDType ||
                    (this.TaxIDType != null &&
                    this.TaxIDType.Equals(input.TaxIDType))
                ) && 
                (
                    this.Phone == input.Phone ||
                    (this.Phone != null &&
                    this.Phone.Equals(input.Phone))
                ) && 
                (
                    this.FaxNumber == input.FaxNumber ||
                    (this.FaxNumber != null &&
                    this.FaxNumber.Equals(input.FaxNumber))
                ) && 
                (
                    this.Address == input.Address ||
                    (this.Address != null &&
                    this.Address.Equals(input.Address))
                ) && 
                (
                    this.VendorInfo == input.VendorInfo ||
                    (this.VendorInfo != null &&
                    this.VendorInfo.Equals(input.VendorInfo))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Overflow wraps silently, which is required with nine members multiplied in.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, factor 59, and null members are skipped. With only Name set, the hash
                // is 41*59 + Name's hash.
                int hashCode = 41;
                // Mutating any of these members changes the hash, so the object should not change
                // while it is held in a hashed collection.
                if (this.Name != null)
                    hashCode = hashCode * 59 + this.Name.GetHashCode();
                if (this.AttentionName != null)
                    hashCode = hashCode * 59 + this.AttentionName.GetHashCode();
                if (this.CompanyDisplayableName != null)
                    hashCode = hashCode * 59 + this.CompanyDisplayableName.GetHashCode();
                if (this.TaxIdentificationNumber != null)
                    hashCode = hashCode * 59 + this.TaxIdentificationNumber.GetHashCode();
                if (this.TaxIDType != null)
                    hashCode = hashCode * 59 + this.TaxIDType.GetHashCode();
                if (this.Phone != null)
                    hashCode = hashCode * 59 + this.Phone.GetHashCode();
                if (this.FaxNumber != null)
                    hashCode = hashCode * 59 + this.FaxNumber.GetHashCode();
                if (this.Address != null)
                    hashCode = hashCode * 59 + this.Address.GetHashCode();
                if (this.VendorInfo != null)
                    hashCode = hashCode * 59 + this.VendorInfo.GetHashCode();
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
            // Nothing is reported, so no sender field is ever flagged as missing by
            // DataAnnotations.
            yield break;
        }
    }

}
