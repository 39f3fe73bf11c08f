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
   /// SLEProductsPickupCapabilities
   /// </summary>
  [DataContract]
  public class SLEProductsPickupCapabilities:  IEquatable<SLEProductsPickupCapabilities>,  IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the<see cref="SLEProductsPickupCapabilities" /> class.
    /// </summary>
    /// <param name="nextBusinessDay">NextBusinessDay.</param>
    /// <param name="localCutoffDateAndTime">LocalCutoffDateAndTime.</param>
    /// <param name="gMTCutoffTime">GMTCutoffTime.</param>
    /// <param name="pickupEarliest">PickupEarliest.</param>
    /// <param name="pickupLatest">PickupLatest.</param>
    /// <param name="originServiceAreaCode">OriginServiceAreaCode.</param>
    /// <param name="originFacilityAreaCode">OriginFacilityAreaCode.</param>
    /// <param name="pickupAdditionalDays">PickupAdditionalDays.</param>
    /// <param name="pickupDayOfWeek">PickupDayOfWeek.</param>
    public SLEProductsPickupCapabilities(bool? nextBusinessDay = null, string localCutoffDateAndTime = null, string gMTCutoffTime = null, string pickupEarliest = null, string pickupLatest = null, string originServiceAreaCode = null, string originFacilityAreaCode = null, decimal? pickupAdditionalDays = null, decimal? pickupDayOfWeek = null)
    {
      // Every parameter defaults to null. Cutoff, earliest and latest times are kept as the
      // strings received; nothing here parses or orders them.
      this.NextBusinessDay = nextBusinessDay;
      this.LocalCutoffDateAndTime = localCutoffDateAndTime;
      // The JSON key for this member is "GMTCutoffTime" with a leading capital, unlike the
      // camel-case keys beside it. It must match the reply exactly to be read.
      this.GMTCutoffTime = gMTCutoffTime;
      this.PickupEarliest = pickupEarliest;
      this.PickupLatest = pickupLatest;
      this.OriginServiceAreaCode = originServiceAreaCode;
      this.OriginFacilityAreaCode = originFacilityAreaCode;
      this.PickupAdditionalDays = pickupAdditionalDays;
      this.PickupDayOfWeek = pickupDayOfWeek;
    }
    

    /// <summary>
    /// Gets or Sets NextBusinessDay
    /// </summary>
    [DataMember(Name="nextBusinessDay", EmitDefaultValue=false)]
    public bool? NextBusinessDay { get; set; }

    /// <summary>
    /// Gets or Sets LocalCutoffDateAndTime
    /// </summary>
    [DataMember(Name="localCutoffDateAndTime", EmitDefaultValue=false)]
    public string LocalCutoffDateAndTime { get; set; }

    /// <summary>
    /// Gets or Sets GMTCutoffTime
    /// </summary>
    [DataMember(Name="GMTCutoffTime", EmitDefaultValue=false)]
    public string GMTCutoffTime { get; set; }

    /// <summary>
    /// Gets or Sets PickupEarliest
    /// </summary>
    [DataMember(Name="pickupEarliest", EmitDefaultValue=false)]
    public string PickupEarliest { get; set; }

    /// <summary>
    /// Gets or Sets PickupLatest
    /// </summary>
    [DataMember(Name="pickupLatest", EmitDefaultValue=false)]
    public string PickupLatest { get; set; }

    /// <summary>
    /// Gets or Sets OriginServiceAreaCode
    /// </summary>
    [DataMember(Name="originServiceAreaCode", EmitDefaultValue=false)]
    public string OriginServiceAreaCode { get; set; }

    /// <summary>
    /// Gets or Sets OriginFacilityAreaCode
    /// </summary>
    [DataMember(Name="originFacilityAreaCode", EmitDefaultValue=false)]
    public string OriginFacilityAreaCode { get; set; }

    /// <summary>
    /// Gets or Sets PickupAdditionalDays
    /// </summary>
    [DataMember(Name="pickupAdditionalDays", EmitDefaultValue=false)]
    public decimal? PickupAdditionalDays { get; set; }

    /// <summary>
    /// Gets or Sets PickupDayOfWeek
    /// </summary>
    [DataMember(Name="pickupDayOfWeek", EmitDefaultValue=false)]
    public decimal? PickupDayOfWeek { get; set; }
    

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // NextBusinessDay prints as "True" or "False". A null field prints nothing after its label,
      // and strings print as received.
      var sb = new StringBuilder();
      sb.Append("class SLEProductsPickupCapabilities {\n");
      sb.Append("  NextBusinessDay: ").Append(NextBusinessDay).Append("\n");
      sb.Append("  LocalCutoffDateAndTime: ").Append(LocalCutoffDateAndTime).Append("\n");
      sb.Append("  GMTCutoffTime: ").Append(GMTCutoffTime).Append("\n");
      sb.Append("  PickupEarliest: ").Append(PickupEarliest).Append("\n");
      sb.Append("  PickupLatest: ").Append(PickupLatest).Append("\n");
      sb.Append("  OriginServiceAreaCode: ").Append(OriginServiceAreaCode).Append("\n");
      sb.Append("  OriginFacilityAreaCode: ").Append(OriginFacilityAreaCode).Append("\n");
      sb.Append("  PickupAdditionalDays: ").Append(PickupAdditionalDays).Append("\n");
      sb.Append("  PickupDayOfWeek: ").Append(PickupDayOfWeek).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
      // Member names come from DataMember. Null members are left out because each one is marked
      // EmitDefaultValue=false.
      return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object input)
    {
      // For null or another type, the cast gives null and the result is false.
      return this.Equals(input as SLEProductsPickupCapabilities);
    }

    /// <summary>
    /// Returns true if SLEProductsPickupCapabilities instances are equal
    /// </summary>
    /// <param name="input">Instance of SLEProductsPickupCapabilities to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SLEProductsPickupCapabilities input)
    {
      if (input == null)
        return false;

      // A null NextBusinessDay is not equal to false. Strings compare ordinally and
      // case-sensitively. The decimals compare by value, so 3 and 3.0 match.
      return 
          (
              this.NextBusinessDay == input.NextBusinessDay ||
              this.NextBusinessDay != null &&
              this.NextBusinessDay.Equals(input.NextBusinessDay)
          ) && 
          (
              this.LocalCutoffDateAndTime == input.LocalCutoffDateAndTime ||
              this.LocalCutoffDateAndTime != null &&
              this.LocalCutoffDateAndTime.Equals(input.LocalCutoffDateAndTime)
          ) && 
          (
              this.GMTCutoffTime == input.GMTCutoffTime ||
              this.GMTCutoffTime != null &&
              this.GMTCutoffTime.Equals(input.GMTCutoffTime)
          ) && 
          (
              this.PickupEarliest == input.PickupEarliest ||
              this.PickupEarliest != null &&
              this.PickupEarliest.Equals(input.PickupEarliest)
          ) && 
          (
              this.PickupLatest == input.PickupLatest ||
              this.PickupLatest != null &&
              this.PickupLatest.Equals(input.PickupLatest)
          ) && 
          (
              this.OriginServiceAreaCode == input.OriginServiceAreaCode ||
              this.OriginServiceAreaCode != null &&
              this.OriginServiceAreaCode.Equals(input.OriginServiceAreaCode)
          ) && 
          (
              this.OriginFacilityAreaCode == input.OriginFacilityAreaCode ||
              this.OriginFacilityAreaCode != null &&
              this.OriginFacilityAreaCode.Equals(input.OriginFacilityAreaCode)
          ) && 
          (
              this.PickupAdditionalDays == input.PickupAdditionalDays ||
              this.PickupAdditionalDays != null &&
              this.PickupAdditionalDays.Equals(input.PickupAdditionalDays)
          ) && 
          (
              this.PickupDayOfWeek == input.PickupDayOfWeek ||
              this.PickupDayOfWeek != null &&
              this.PickupDayOfWeek.Equals(input.PickupDayOfWeek)
          );
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // unchecked keeps the multiply-add from throwing on overflow in checked builds; it wraps
      // instead.
      unchecked // Overflow is fine, just wrap
      {
        // With only NextBusinessDay set, true gives 41 * 59 + 1 = 2420 and false gives 2419. If it
        // is null, the step is skipped and the value stays 41.
        int hash = 41;
        
        // Properties are settable, so an instance must not change while it is a dictionary or set
        // key.
        if (this.NextBusinessDay != null)
          hash = hash * 59 + this.NextBusinessDay.GetHashCode();
        if (this.LocalCutoffDateAndTime != null)
          hash = hash * 59 + this.LocalCutoffDateAndTime.GetHashCode();
        if (this.GMTCutoffTime != null)
          hash = hash * 59 + this.GMTCutoffTime.GetHashCode();
        if (this.PickupEarliest != null)
          hash = hash * 59 + this.PickupEarliest.GetHashCode();
        if (this.PickupLatest != null)
          hash = hash * 59 + this.PickupLatest.GetHashCode();
        if (this.OriginServiceAreaCode != null)
          hash = hash * 59 + this.OriginServiceAreaCode.GetHashCode();
        if (this.OriginFacilityAreaCode != null)
          hash = hash * 59 + this.OriginFacilityAreaCode.GetHashCode();
        if (this.PickupAdditionalDays != null)
          hash = hash * 59 + this.PickupAdditionalDays.GetHashCode();
        if (this.PickupDayOfWeek != null)
          hash = hash * 59 + this.PickupDayOfWeek.GetHashCode();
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
      // Yields nothing, so validation always passes. No cutoff or day value is range-checked.
      yield break;
    }
  }
}
