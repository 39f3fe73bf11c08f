/*
 * Describes one product entry as a serializable data contract: nested pickup and delivery
 * capability objects and lists of breakdown, mutually exclusive and dependency rule groups form a
 * tree that Json.NET writes using the DataMember names. Every property is nullable and settable,
 * and the constructor only stores what it is given. Equality and hashing walk the same twelve
 * properties in declaration order, relying on the nested objects' own Equals and GetHashCode, so
 * two products match only when every field and every list element matches. ToString gives a debug
 * dump, ToJson an indented JSON form, and validation adds no checks.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using IO.Swagger;

namespace IO.Swagger.Model
{
   /// <summary>
   /// SLEProductsProducts
   /// </summary>
  [DataContract]
  public class SLEProductsProducts:  IEquatable<SLEProductsProducts>,  IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the<see cref="SLEProductsProducts" /> class.
    /// </summary>
    /// <param name="productName">ProductName.</param>
    /// <param name="productCode">ProductCode.</param>
    /// <param name="localProductCode">LocalProductCode.</param>
    /// <param name="localProductCountryCode">LocalProductCountryCode.</param>
    /// <param name="networkTypeCode">NetworkTypeCode.</param>
    /// <param name="isCustomerAgreement">IsCustomerAgreement.</param>
    /// <param name="weight">Weight.</param>
    /// <param name="breakdown">Breakdown.</param>
    /// <param name="serviceCodeMutuallyExclusiveGroups">ServiceCodeMutuallyExclusiveGroups.</param>
    /// <param name="serviceCodeDependencyRuleGroups">ServiceCodeDependencyRuleGroups.</param>
    /// <param name="pickupCapabilities">PickupCapabilities.</param>
    /// <param name="deliveryCapabilities">DeliveryCapabilities.</param>
    public SLEProductsProducts(string productName = null, string productCode = null, string localProductCode = null, string localProductCountryCode = null, string networkTypeCode = null, bool? isCustomerAgreement = null, Weight weight = null, List<SLEProductsBreakdown> breakdown = null, List<SLEProductsServiceCodeMutuallyExclusiveGroups> serviceCodeMutuallyExclusiveGroups = null, List<SLEProductsServiceCodeDependencyRuleGroups> serviceCodeDependencyRuleGroups = null, SLEProductsPickupCapabilities pickupCapabilities = null, SLEProductsDeliveryCapabilities deliveryCapabilities = null)
    {
      // The constructor assigns references as given and copies no list or nested object, so a
      // caller who later changes a list passed in here also changes this product, and its hash
      // code with it.
      this.ProductName = productName;
      this.ProductCode = productCode;
      this.LocalProductCode = localProductCode;
      this.LocalProductCountryCode = localProductCountryCode;
      this.NetworkTypeCode = networkTypeCode;
      this.IsCustomerAgreement = isCustomerAgreement;
      this.Weight = weight;
      this.Breakdown = breakdown;
      this.ServiceCodeMutuallyExclusiveGroups = serviceCodeMutuallyExclusiveGroups;
      this.ServiceCodeDependencyRuleGroups = serviceCodeDependencyRuleGroups;
      this.PickupCapabilities = pickupCapabilities;
      this.DeliveryCapabilities = deliveryCapabilities;
    }
    

    /// <summary>
    /// Gets or Sets ProductName
    /// </summary>
    [DataMember(Name="productName", EmitDefaultValue=false)]
    public string ProductName { get; set; }

    /// <summary>
    /// Gets or Sets ProductCode
    /// </summary>
    [DataMember(Name="productCode", EmitDefaultValue=false)]
    public string ProductCode { get; set; }

    /// <summary>
    /// Gets or Sets LocalProductCode
    /// </summary>
    [DataMember(Name="localProductCode", EmitDefaultValue=false)]
    public string LocalProductCode { get; set; }

    /// <summary>
    /// Gets or Sets LocalProductCountryCode
    /// </summary>
    [DataMember(Name="localProductCountryCode", EmitDefaultValue=false)]
    public string LocalProductCountryCode { get; set; }

    /// <summary>
    /// Gets or Sets NetworkTypeCode
    /// </summary>
    [DataMember(Name="networkTypeCode", EmitDefaultValue=false)]
    public string NetworkTypeCode { get; set; }

    /// <summary>
    /// Gets or Sets IsCustomerAgreement
    /// </summary>
    [DataMember(Name="isCustomerAgreement", EmitDefaultValue=false)]
    public bool? IsCustomerAgreement { get; set; }

    /// <summary>
    /// Gets or Sets Weight
    /// </summary>
    [DataMember(Name="weight", EmitDefaultValue=false)]
    public Weight Weight { get; set; }

    /// <summary>
    /// Gets or Sets Breakdown
    /// </summary>
    [DataMember(Name="breakdown", EmitDefaultValue=false)]
    public List<SLEProductsBreakdown> Breakdown { get; set; }

    /// <summary>
    /// Gets or Sets ServiceCodeMutuallyExclusiveGroups
    /// </summary>
    [DataMember(Name="serviceCodeMutuallyExclusiveGroups", EmitDefaultValue=false)]
    public List<SLEProductsServiceCodeMutuallyExclusiveGroups> ServiceCodeMutuallyExclusiveGroups { get; set; }

    /// <summary>
    /// Gets or Sets ServiceCodeDependencyRuleGroups
    /// </summary>
    [DataMember(Name="serviceCodeDependencyRuleGroups", EmitDefaultValue=false)]
    public List<SLEProductsServiceCodeDependencyRuleGroups> ServiceCodeDependencyRuleGroups { get; set; }

    /// <summary>
    /// Gets or Sets PickupCapabilities
    /// </summary>
    [DataMember(Name="pickupCapabilities", EmitDefaultValue=false)]
    public SLEProductsPickupCapabilities PickupCapabilities { get; set; }

    /// <summary>
    /// Gets or Sets DeliveryCapabilities
    /// </summary>
    [DataMember(Name="deliveryCapabilities", EmitDefaultValue=false)]
    public SLEProductsDeliveryCapabilities DeliveryCapabilities { get; set; }
    

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // A null property appends nothing, so a missing field shows as an empty value after its
      // label.
      var sb = new StringBuilder();
      sb.Append("class SLEProductsProducts {\n");
      sb.Append("  ProductName: ").Append(ProductName).Append("\n");
      sb.Append("  ProductCode: ").Append(ProductCode).Append("\n");
      sb.Append("  LocalProductCode: ").Append(LocalProductCode).Append("\n");
      sb.Append("  LocalProductCountryCode: ").Append(LocalProductCountryCode).Append("\n");
      sb.Append("  NetworkTypeCode: ").Append(NetworkTypeCode).Append("\n");
      sb.Append("  IsCustomerAgreement: ").Append(IsCustomerAgreement).Append("\n");
      sb.Append("  Weight: ").Append(Weight).Append("\n");
      // Lists are appended through their own ToString, which for List<T> prints the type name
      // rather than the elements, so the dump does not show list contents.
      sb.Append("  Breakdown: ").Append(Breakdown).Append("\n");
      sb.Append("  ServiceCodeMutuallyExclusiveGroups: ").Append(ServiceCodeMutuallyExclusiveGroups).Append("\n");
      sb.Append("  ServiceCodeDependencyRuleGroups: ").Append(ServiceCodeDependencyRuleGroups).Append("\n");
      // Nested capabilities print their own multi-line class block, so this value spans several
      // lines of the output.
      sb.Append("  PickupCapabilities: ").Append(PickupCapabilities).Append("\n");
      sb.Append("  DeliveryCapabilities: ").Append(DeliveryCapabilities).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
      // Json.NET honours the DataContract and DataMember attributes, so keys use the camelCase
      // names declared above, and with EmitDefaultValue=false null properties are left out instead
      // of being written as null.
      return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object input)
    {
      // The as cast yields null for a null argument or an object of another type, and the typed
      // overload then returns false; an instance of a derived type is still compared by these
      // fields.
      return this.Equals(input as SLEProductsProducts);
    }

    /// <summary>
    /// Returns true if SLEProductsProducts instances are equal
    /// </summary>
    /// <param name="input">Instance of SLEProductsProducts to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SLEProductsProducts input)
    {
      // A null argument is never equal, even when every property of this instance is null.
      if (input == null)
        return false;

      // Each clause first tries ==, which is true when both sides are null; otherwise this side
      // must be non-null and its Equals must agree. Lists use SequenceEqual, so element order
      // matters, and a null list does not equal an empty one because null versus an empty list
      // fails both the == test and the both-non-null test. The clauses short-circuit, so
      // comparison stops at the first mismatch.
      return 
          (
              this.ProductName == input.ProductName ||
              this.ProductName != null &&
              this.ProductName.Equals(input.ProductName)
          ) && 
          (
              this.ProductCode == input.ProductCode ||
              this.ProductCode != null &&
              this.ProductCode.Equals(input.ProductCode)
          ) && 
          (
              this.LocalProductCode == input.LocalProductCode ||
              this.LocalProductCode != null &&
              this.LocalProductCode.Equals(input.LocalProductCode)
          ) && 
          (
              this.LocalProductCountryCode == input.LocalProductCountryCode ||
              this.LocalProductCountryCode != null &&
              this.LocalProductCountryCode.Equals(input.LocalProductCountryCode)
          ) && 
          (
              this.NetworkTypeCode == input.NetworkTypeCode ||
              this.NetworkTypeCode != null &&
              this.NetworkTypeCode.Equals(input.NetworkTypeCode)
          ) && 
          (
              this.IsCustomerAgreement == input.IsCustomerAgreement ||
              this.IsCustomerAgreement != null &&
              this.IsCustomerAgreement.Equals(input.IsCustomerAgreement)
          ) && 
          (
              this.Weight == input.Weight ||
              this.Weight != null &&
              this.Weight.Equals(input.Weight)
          ) && 
          (
              this.Breakdown == input.Breakdown ||
              this.Breakdown != null &&
              input.Breakdown != null &&
              this.Breakdown.SequenceEqual(input.Breakdown)
          ) && 
          (
              this.ServiceCodeMutuallyExclusiveGroups == input.ServiceCodeMutuallyExclusiveGroups ||
              this.ServiceCodeMutuallyExclusiveGroups != null &&
              input.ServiceCodeMutuallyExclusiveGroups != null &&
              this.ServiceCodeMutuallyExclusiveGroups.SequenceEqual(input.ServiceCodeMutuallyExclusiveGroups)
          ) && 
          (
              this.ServiceCodeDependencyRuleGroups == input.ServiceCodeDependencyRuleGroups ||
              this.ServiceCodeDependencyRuleGroups != null &&
              input.ServiceCodeDependencyRuleGroups != null &&
              this.ServiceCodeDependencyRuleGroups.SequenceEqual(input.ServiceCodeDependencyRuleGroups)
          ) && 
          (
              this.PickupCapabilities == input.PickupCapabilities ||
              this.PickupCapabilities != null &&
              this.PickupCapabilities.Equals(input.PickupCapabilities)
          ) && 
          (
              this.DeliveryCapabilities == input.DeliveryCapabilities ||
              this.DeliveryCapabilities != null &&
              this.DeliveryCapabilities.Equals(input.DeliveryCapabilities)
          );
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // unchecked lets hash * 59 wrap around the int range instead of throwing, even if the
      // project enables overflow checking.
      unchecked // Overflow is fine, just wrap
      {
        // Example: with only ProductCode set to a string whose hash is h, the result is 41 * 59 +
        // h = 2419 + h; with every property null the result is 41.
        int hash = 41;
        
        // A null property is skipped rather than mixed in, which keeps the hash consistent with
        // Equals, where two nulls compare equal.
        if (this.ProductName != null)
          hash = hash * 59 + this.ProductName.GetHashCode();
        if (this.ProductCode != null)
          hash = hash * 59 + this.ProductCode.GetHashCode();
        if (this.LocalProductCode != null)
          hash = hash * 59 + this.LocalProductCode.GetHashCode();
        if (this.LocalProductCountryCode != null)
          hash = hash * 59 + this.LocalProductCountryCode.GetHashCode();
        if (this.NetworkTypeCode != null)
          hash = hash * 59 + this.NetworkTypeCode.GetHashCode();
        if (this.IsCustomerAgreement != null)
          hash = hash * 59 + this.IsCustomerAgreement.GetHashCode();
        if (this.Weight != null)
          hash = hash * 59 + this.Weight.GetHashCode();
        // Each list element is folded in turn, with a null element counted as 0 so that element
        // positions still shift the hash; a null list and an empty list both add nothing and hash
        // alike, which is allowed even though Equals treats them as different.
        if (this.Breakdown != null)
          foreach (var item in this.Breakdown)
            hash = hash * 59 + (item == null ? 0 : item.GetHashCode());
        if (this.ServiceCodeMutuallyExclusiveGroups != null)
          foreach (var item in this.ServiceCodeMutuallyExclusiveGroups)
            hash = hash * 59 + (item == null ? 0 : item.GetHashCode());
        if (this.ServiceCodeDependencyRuleGroups != null)
          foreach (var item in this.ServiceCodeDependencyRuleGroups)
            hash = hash * 59 + (item == null ? 0 : item.GetHashCode());
        // The nested capability hashes come from their own GetHashCode, which seeds 41 and
        // multiplies by 59 the same way over their own fields.
        if (this.PickupCapabilities != null)
          hash = hash * 59 + this.PickupCapabilities.GetHashCode();
        if (this.DeliveryCapabilities != null)
          hash = hash * 59 + this.DeliveryCapabilities.GetHashCode();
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
      // No results are produced, so validating a product reports nothing from this method and does
      // not reach the nested objects or list elements.
      yield break;
    }
  }
}
