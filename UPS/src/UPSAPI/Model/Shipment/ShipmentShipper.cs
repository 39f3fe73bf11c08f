using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// Required only when the shipment is a Return Service. If the &lt;b&gt;FromAddress&lt;/b&gt; is different than the &lt;b&gt;Shipper&lt;/b&gt; information the &lt;b&gt;Shipper&lt;/b&gt; information is required. If the Shipper Number is absent the return shipment will be rejected.
    /// </summary>
    [DataContract]
    public class ShipmentShipper : IEquatable<ShipmentShipper>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentShipper" /> class.
        /// </summary>
        /// <param name="name">Conditional: Up to 35 characters. Required for a Return Service..</param>
        /// <param name="attentionName">Optional: Up to 35 characters..</param>
        /// <param name="companyDisplayableName">Optional. Up to 35 characters. This element will be used to display a company name to the United States domestic recipients (Express and Express Plus only)..</param>
        /// <param name="taxIdentificationNumber">Optional. Up to 15 characters..</param>
        /// <param name="phone">phone.</param>
        /// <param name="shipperNumber">Conditional. Up to 10 digits. &lt;b&gt;Warning&lt;/b&gt;: Required for a Return service..</param>
        /// <param name="faxNumber">Optional. This tag must be alpha-numeric. Up to 15 characters..</param>
        /// <param name="eMailAddress">Optional. Up to 50 characters..</param>
        /// <param name="address">address (required).</param>
        public ShipmentShipper(string name = default(string), string attentionName = default(string), string companyDisplayableName = default(string), string taxIdentificationNumber = default(string), ShipperPhone phone = default(ShipperPhone), string shipperNumber = default(string), string faxNumber = default(string), string eMailAddress = default(string), ShipperAddress address = default(ShipperAddress))
        {
            // A null name leaves Name at its default of null. The empty branches do nothing else,
            // and no argument here is rejected.
            if (name == null)
            {
            }
            else
            {
                this.Name = name;
            }
            if (shipperNumber == null)
            {
            }
            else
            {
                this.ShipperNumber = shipperNumber;
            }
            // A null address is accepted and leaves Address null. The "required" in the parameter
            // text is not enforced by this constructor.
            if (address == null)
            {
            }
            else
            {
                this.Address = address;
            }
            // The remaining optional members are assigned directly. Null simply means the element
            // is omitted on serialization.
            this.AttentionName = attentionName;
            this.CompanyDisplayableName = companyDisplayableName;
            this.TaxIdentificationNumber = taxIdentificationNumber;
            this.Phone = phone;
            this.FaxNumber = faxNumber;
            this.EMailAddress = eMailAddress;
        }
        
        /// <summary>
        /// Conditional: Up to 35 characters. Required for a Return Service.
        /// </summary>
        /// <value>Conditional: Up to 35 characters. Required for a Return Service.</value>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Optional: Up to 35 characters.
        /// </summary>
        /// <value>Optional: Up to 35 characters.</value>
        [DataMember(Name="AttentionName", EmitDefaultValue=false)]
        public string AttentionName { get; set; }

        /// <summary>
        /// Optional. Up to 35 characters. This element will be used to display a company name to the United States domestic recipients (Express and Express Plus only).
        /// </summary>
        /// <value>Optional. Up to 35 characters. This element will be used to display a company name to the United States domestic recipients (Express and Express Plus only).</value>
        [DataMember(Name="CompanyDisplayableName", EmitDefaultValue=false)]
        public string CompanyDisplayableName { get; set; }

        /// <summary>
        /// Optional. Up to 15 characters.
        /// </summary>
        /// <value>Optional. Up to 15 characters.</value>
        [DataMember(Name="TaxIdentificationNumber", EmitDefaultValue=false)]
        public string TaxIdentificationNumber { get; set; }

        /// <summary>
        /// Gets or Sets Phone
        /// </summary>
        [DataMember(Name="Phone", EmitDefaultValue=false)]
        public ShipperPhone Phone { get; set; }

        /// <summary>
        /// Conditional. Up to 10 digits. &lt;b&gt;Warning&lt;/b&gt;: Required for a Return service.
        /// </summary>
        /// <value>Conditional. Up to 10 digits. &lt;b&gt;Warning&lt;/b&gt;: Required for a Return service.</value>
        [DataMember(Name="ShipperNumber", EmitDefaultValue=false)]
        public string ShipperNumber { get; set; }

        /// <summary>
        /// Optional. This tag must be alpha-numeric. Up to 15 characters.
        /// </summary>
        /// <value>Optional. This tag must be alpha-numeric. Up to 15 characters.</value>
        [DataMember(Name="FaxNumber", EmitDefaultValue=false)]
        public string FaxNumber { get; set; }

        /// <summary>
        /// Optional. Up to 50 characters.
        /// </summary>
        /// <value>Optional. Up to 50 characters.</value>
        [DataMember(Name="EMailAddress", EmitDefaultValue=false)]
        public string EMailAddress { get; set; }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [DataMember(Name="Address", EmitDefaultValue=false)]
        public ShipperAddress Address { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Nested Phone and Address print through their own ToString, and null members leave
            // the value after the label empty.
            var sb = new StringBuilder();
            sb.Append("class ShipmentShipper {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  AttentionName: ").Append(AttentionName).Append("\n");
            sb.Append("  CompanyDisplayableName: ").Append(CompanyDisplayableName).Append("\n");
            sb.Append("  TaxIdentificationNumber: ").Append(TaxIdentificationNumber).Append("\n");
            sb.Append("  Phone: ").Append(Phone).Append("\n");
            sb.Append("  ShipperNumber: ").Append(ShipperNumber).Append("\n");
            sb.Append("  FaxNumber: ").Append(FaxNumber).Append("\n");
            sb.Append("  EMailAddress: ").Append(EMailAddress).Append("\n");
            sb.Append("  Address: ").Append(Address).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null members are omitted from the JSON because of EmitDefaultValue=false on each
            // DataMember.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any object that is not a ShipmentShipper becomes null through the cast, and the
            // comparison then returns false.
            return this.Equals(input as ShipmentShipper);
        }

        /// <summary>
        /// Returns true if ShipmentShipper instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentShipper to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentShipper input)
        {
            if (input == null)
                return false;

            // Members match when both are null or when they are equal by value. String comparison
            // is ordinal and case-sensitive.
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
                    this.Phone == input.Phone ||
                    (this.Phone != null &&
                    this.Phone.Equals(input.Phone))
                ) && 
                (
                    this.ShipperNumber == input.ShipperNumber ||
                    (this.ShipperNumber != null &&
                    this.ShipperNumber.Equals(input.ShipperNumber))
                ) && 
                (
                    this.FaxNumber == input.FaxNumber ||
                    (this.FaxNumber != null &&
                    this.FaxNumber.Equals(input.FaxNumber))
                ) && 
                (
                    this.EMailAddress == input.EMailAddress ||
                    (this.EMailAddress != null &&
                    this.EMailAddress.Equals(input.EMailAddress))
                ) && 
                (
                    this.Address == input.Address ||
                    (this.Address != null &&
                    this.Address.Equals(input.Address))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Overflow wraps by design, because each step multiplies by 59.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, then hash*59 + memberHash for each non-null member in declaration
                // order. With only Name set and a hash of 3, the result is 41*59+3 = 2422.
                int hashCode = 41;
                if (this.Name != null)
                    hashCode = hashCode * 59 + this.Name.GetHashCode();
                if (this.AttentionName != null)
                    hashCode = hashCode * 59 + this.AttentionName.GetHashCode();
                if (this.CompanyDisplayableName != null)
                    hashCode = hashCode * 59 + this.CompanyDisplayableName.GetHashCode();
                if (this.TaxIdentificationNumber != null)
                    hashCode = hashCode * 59 + this.TaxIdentificationNumber.GetHashCode();
                if (this.Phone != null)
                    hashCode = hashCode * 59 + this.Phone.GetHashCode();
                if (this.ShipperNumber != null)
                    hashCode = hashCode * 59 + this.ShipperNumber.GetHashCode();
                if (this.FaxNumber != null)
                    hashCode = hashCode * 59 + this.FaxNumber.GetHashCode();
                if (this.EMailAddress != null)
                    hashCode = hashCode * 59 + this.EMailAddress.GetHashCode();
                if (this.Address != null)
                    hashCode = hashCode * 59 + this.Address.GetHashCode();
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
            // Always yields no results, so the length limits described on the members are not
            // checked here.
            yield break;
        }
    }
}
