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
   /// SLEProductsDeliveryCapabilities
   /// </summary>
  [DataContract]
  public class SLEProductsDeliveryCapabilities:  IEquatable<SLEProductsDeliveryCapabilities>,  IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the<see cref="SLEProductsDeliveryCapabilities" /> class.
    /// </summary>
    /// <param name="deliveryTypeCode">DeliveryTypeCode.</param>
    /// <param name="estimatedDeliveryDateAndTime">EstimatedDeliveryDateAndTime.</param>
    /// <param name="destinationServiceAreaCode">DestinationServiceAreaCode.</param>
    /// <param name="destinationFacilityAreaCode">DestinationFacilityAreaCode.</param>
    /// <param name="deliveryAdditionalDays">DeliveryAdditionalDays.</param>
    /// <param name="deliveryDayOfWeek">DeliveryDayOfWeek.</param>
    /// <param name="totalTransitDays">TotalTransitDays.</param>
    public SLEProductsDeliveryCapabilities(string deliveryTypeCode = null, string estimatedDeliveryDateAndTime = null, string destinationServiceAreaCode = null, string destinationFacilityAreaCode = null, decimal? deliveryAdditionalDays = null, decimal? deliveryDayOfWeek = null, decimal? totalTransitDays = null)
    {
      // Every parameter defaults to null, so any subset of the reply's fields can be given. Values
      // are stored as passed, with no checks or conversion.
      this.DeliveryTypeCode = deliveryTypeCode;
      this.EstimatedDeliveryDateAndTime = estimatedDeliveryDateAndTime;
      this.DestinationServiceAreaCode = destinationServiceAreaCode;
      this.DestinationFacilityAreaCode = destinationFacilityAreaCode;
      this.DeliveryAdditionalDays = deliveryAdditionalDays;
      this.DeliveryDayOfWeek = deliveryDayOfWeek;
      this.TotalTransitDays = totalTransitDays;
    }
    

    /// <summary>
    /// Gets or Sets DeliveryTypeCode
    /// </summary>
    [DataMember(Name="deliveryTypeCode", EmitDefaultValue=false)]
    public string DeliveryTypeCode { get; set; }

    /// <summary>
    /// Gets or Sets EstimatedDeliveryDateAndTime
    /// </summary>
    [DataMember(Name="estimatedDeliveryDateAndTime", EmitDefaultValue=false)]
    public string EstimatedDeliveryDateAndTime { get; set; }

    /// <summary>
    /// Gets or Sets DestinationServiceAreaCode
    /// </summary>
    [DataMember(Name="destinationServiceAreaCode", EmitDefaultValue=false)]
    public string DestinationServiceAreaCode { get; set; }

    /// <summary>
    /// Gets or Sets DestinationFacilityAreaCode
    /// </summary>
    [DataMember(Name="destinationFacilityAreaCode", EmitDefaultValue=false)]
    public string DestinationFacilityAreaCode { get; set; }

    /// <summary>
    /// Gets or Sets DeliveryAdditionalDays
    /// </summary>
    [DataMember(Name="deliveryAdditionalDays", EmitDefaultValue=false)]
    public decimal? DeliveryAdditionalDays { get; set; }

    /// <summary>
    /// Gets or Sets DeliveryDayOfWeek
    /// </summary>
    [DataMember(Name="deliveryDayOfWeek", EmitDefaultValue=false)]
    public decimal? DeliveryDayOfWeek { get; set; }

    /// <summary>
    /// Gets or Sets TotalTransitDays
    /// </summary>
    [DataMember(Name="totalTransitDays", EmitDefaultValue=false)]
    public decimal? TotalTransitDays { get; set; }
    

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // A null string or a null number appends nothing, so an absent field prints as its label
      // followed by an empty value. Numbers print with decimal's ToString in the current culture.
      var sb = new StringBuilder();
      sb.Append("class SLEProductsDeliveryCapabilities {\n");
      sb.Append("  DeliveryTypeCode: ").Append(DeliveryTypeCode).Append("\n");
      sb.Append("  EstimatedDeliveryDateAndTime: ").Append(EstimatedDeliveryDateAndTime).Append("\n");
      sb.Append("  DestinationServiceAreaCode: ").Append(DestinationServiceAreaCode).Append("\n");
      sb.Append("  DestinationFacilityAreaCode: ").Append(DestinationFacilityAreaCode).Append("\n");
      sb.Append("  DeliveryAdditionalDays: ").Append(DeliveryAdditionalDays).Append("\n");
      sb.Append("  DeliveryDayOfWeek: ").Append(DeliveryDayOfWeek).Append("\n");
      sb.Append("  TotalTransitDays: ").Append(TotalTransitDays).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
      // JSON member names come from the DataMember names. EmitDefaultValue=false makes Json.NET
      // leave out null members. The method is virtual, so a derived type can change the output.
      return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object input)
    {
      // For null or any other type, the cast gives null, so the result is false. A derived-class
      // instance is compared on these fields only.
      return this.Equals(input as SLEProductsDeliveryCapabilities);
    }

    /// <summary>
    /// Returns true if SLEProductsDeliveryCapabilities instances are equal
    /// </summary>
    /// <param name="input">Instance of SLEProductsDeliveryCapabilities to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SLEProductsDeliveryCapabilities input)
    {
      if (input == null)
        return false;

      // A field matches when both sides are null, or when this side is non-null and Equals the
      // other side. Strings compare ordinally and case-sensitively, so "ab" and "AB" differ.
      // Decimals compare by value, so 2.0 and 2.00 match.
      return 
          (
              this.DeliveryTypeCode == input.DeliveryTypeCode ||
              this.DeliveryTypeCode != null &&
              this.DeliveryTypeCode.Equals(input.DeliveryTypeCode)
          ) && 
          (
              this.EstimatedDeliveryDateAndTime == input.EstimatedDeliveryDateAndTime ||
              this.EstimatedDeliveryDateAndTime != null &&
              this.EstimatedDeliveryDateAndTime.Equals(input.EstimatedDeliveryDateAndTime)
          ) && 
          (
              this.DestinationServiceAreaCode == input.DestinationServiceAreaCode ||
              this.DestinationServiceAreaCode != null &&
              this.DestinationServiceAreaCode.Equals(input.DestinationServiceAreaCode)
          ) && 
          (
              this.DestinationFacilityAreaCode == input.DestinationFacilityAreaCode ||
              this.DestinationFacilityAreaCode != null &&
              this.DestinationFacilityAreaCode.Equals(input.DestinationFacilityAreaCode)
          ) && 
          (
              this.DeliveryAdditionalDays == input.DeliveryAdditionalDays ||
              this.DeliveryAdditionalDays != null &&
              this.DeliveryAdditionalDays.Equals(input.DeliveryAdditionalDays)
          ) && 
          (
              this.DeliveryDayOfWeek == input.DeliveryDayOfWeek ||
              this.DeliveryDayOfWeek != null &&
              this.DeliveryDayOfWeek.Equals(input.DeliveryDayOfWeek)
          ) && 
          (
              this.TotalTransitDays == input.TotalTransitDays ||
              this.TotalTransitDays != null &&
              this.TotalTransitDays.Equals(input.TotalTransitDays)
          );
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // unchecked lets the multiply-add wrap past int.MaxValue instead of throwing in builds that
      // check overflow.
      unchecked // Overflow is fine, just wrap
      {
        // With only DeliveryTypeCode set and its hash h, the result is 41 * 59 + h = 2419 + h.
        // Adding a second field with hash k gives (2419 + h) * 59 + k. Field order therefore
        // matters.
        int hash = 41;
        
        // Null fields are skipped, not mixed in as zero. Properties are settable, so changing a
        // field after the instance is used as a dictionary or set key leaves it in the wrong
        // bucket.
        if (this.DeliveryTypeCode != null)
          hash = hash * 59 + this.DeliveryTypeCode.GetHashCode();
        if (this.EstimatedDeliveryDateAndTime != null)
          hash = hash * 59 + this.EstimatedDeliveryDateAndTime.GetHashCode();
        if (this.DestinationServiceAreaCode != null)
          hash = hash * 59 + this.DestinationServiceAreaCode.GetHashCode();
        if (this.DestinationFacilityAreaCode != null)
          hash = hash * 59 + this.DestinationFacilityAreaCode.GetHashCode();
        if (this.DeliveryAdditionalDays != null)
          hash = hash * 59 + this.DeliveryAdditionalDays.GetHashCode();
        if (this.DeliveryDayOfWeek != null)
          hash = hash * 59 + this.DeliveryDayOfWeek.GetHashCode();
        if (this.TotalTransitDays != null)
          hash = hash * 59 + this.TotalTransitDays.GetHashCode();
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
      // Yields no results, so validation always passes, whatever the field values, nulls included.
      yield break;
    }
  }
}
