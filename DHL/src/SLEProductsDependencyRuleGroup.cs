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
   /// SLEProductsDependencyRuleGroup
   /// </summary>
  [DataContract]
  public class SLEProductsDependencyRuleGroup:  IEquatable<SLEProductsDependencyRuleGroup>,  IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the<see cref="SLEProductsDependencyRuleGroup" /> class.
    /// </summary>
    /// <param name="dependencyRuleName">DependencyRuleName.</param>
    /// <param name="dependencyDescription">DependencyDescription.</param>
    /// <param name="dependencyCondition">DependencyCondition.</param>
    /// <param name="requiredServiceCodes">RequiredServiceCodes.</param>
    public SLEProductsDependencyRuleGroup(string dependencyRuleName = null, string dependencyDescription = null, string dependencyCondition = null, List<SLEProductsRequiredServiceCodes> requiredServiceCodes = null)
    {
      // All parameters default to null. The list is stored by reference, so later changes the
      // caller makes to it show up here and in Equals.
      this.DependencyRuleName = dependencyRuleName;
      this.DependencyDescription = dependencyDescription;
      this.DependencyCondition = dependencyCondition;
      this.RequiredServiceCodes = requiredServiceCodes;
    }
    

    /// <summary>
    /// Gets or Sets DependencyRuleName
    /// </summary>
    [DataMember(Name="dependencyRuleName", EmitDefaultValue=false)]
    public string DependencyRuleName { get; set; }

    /// <summary>
    /// Gets or Sets DependencyDescription
    /// </summary>
    [DataMember(Name="dependencyDescription", EmitDefaultValue=false)]
    public string DependencyDescription { get; set; }

    /// <summary>
    /// Gets or Sets DependencyCondition
    /// </summary>
    [DataMember(Name="dependencyCondition", EmitDefaultValue=false)]
    public string DependencyCondition { get; set; }

    /// <summary>
    /// Gets or Sets RequiredServiceCodes
    /// </summary>
    [DataMember(Name="requiredServiceCodes", EmitDefaultValue=false)]
    public List<SLEProductsRequiredServiceCodes> RequiredServiceCodes { get; set; }
    

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class SLEProductsDependencyRuleGroup {\n");
      sb.Append("  DependencyRuleName: ").Append(DependencyRuleName).Append("\n");
      sb.Append("  DependencyDescription: ").Append(DependencyDescription).Append("\n");
      sb.Append("  DependencyCondition: ").Append(DependencyCondition).Append("\n");
      // The list is appended through List's own ToString, which gives the type name rather than
      // the entries.
      sb.Append("  RequiredServiceCodes: ").Append(RequiredServiceCodes).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
      return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object input)
    {
      return this.Equals(input as SLEProductsDependencyRuleGroup);
    }

    /// <summary>
    /// Returns true if SLEProductsDependencyRuleGroup instances are equal
    /// </summary>
    /// <param name="input">Instance of SLEProductsDependencyRuleGroup to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SLEProductsDependencyRuleGroup input)
    {
      if (input == null)
        return false;

      // Strings match when both are null or equal by ordinal, case-sensitive Equals.
      // RequiredServiceCodes matches only when both lists are null, or both are non-null with the
      // same count and order, each pair compared by the element type's Equals. A null list and an
      // empty list differ.
      return 
          (
              this.DependencyRuleName == input.DependencyRuleName ||
              this.DependencyRuleName != null &&
              this.DependencyRuleName.Equals(input.DependencyRuleName)
          ) && 
          (
              this.DependencyDescription == input.DependencyDescription ||
              this.DependencyDescription != null &&
              this.DependencyDescription.Equals(input.DependencyDescription)
          ) && 
          (
              this.DependencyCondition == input.DependencyCondition ||
              this.DependencyCondition != null &&
              this.DependencyCondition.Equals(input.DependencyCondition)
          ) && 
          (
              this.RequiredServiceCodes == input.RequiredServiceCodes ||
              this.RequiredServiceCodes != null &&
              input.RequiredServiceCodes != null &&
              this.RequiredServiceCodes.SequenceEqual(input.RequiredServiceCodes)
          );
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // unchecked lets the running hash wrap on overflow instead of throwing in checked builds.
      unchecked // Overflow is fine, just wrap
      {
        // With only DependencyRuleName set and its hash h, the result is 2419 + h. Null fields are
        // skipped, and the order of the steps changes the result.
        int hash = 41;
        
        if (this.DependencyRuleName != null)
          hash = hash * 59 + this.DependencyRuleName.GetHashCode();
        if (this.DependencyDescription != null)
          hash = hash * 59 + this.DependencyDescription.GetHashCode();
        if (this.DependencyCondition != null)
          hash = hash * 59 + this.DependencyCondition.GetHashCode();
        if (this.RequiredServiceCodes != null)
          foreach (var item in this.RequiredServiceCodes)
            hash = hash * 59 + (item != null ? item.GetHashCode() : 0);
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
      // Yields nothing, so any combination of values, nulls included, passes validation.
      yield break;
    }
  }
}
