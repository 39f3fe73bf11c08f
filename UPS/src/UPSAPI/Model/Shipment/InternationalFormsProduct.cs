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
    /// Data model for one commodity line on the international forms. Only Description is required.
    /// The conditional requirements in the member docs are not enforced in this class.
    /// </summary>
    [DataContract]
    public class InternationalFormsProduct :  IEquatable<InternationalFormsProduct>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalFormsProduct" /> class.
        /// </summary>
        /// <param name="description">The description of the Commodity. (required).</param>
        /// <param name="unit">Defines the type and number of units relevant to the commodity measured in a definable unit of measurement.  For example, ten dozen units of commodity typically are too numerous to list and would be defined as something like 120 Units of Quantities..</param>
        /// <param name="commodityCode">ProductIdentifierCd.</param>
        /// <param name="partNumber">MfgIdentifierCd.</param>
        /// <param name="originCountryCode">OriginCountryCode.</param>
        /// <param name="jointProductionIndicator">Chemicals and artificial resin flags.  Required if the primary or secondary commodity code includes chapter 29, or the chapter 39 series codes of 3907100000 or 3907200000..</param>
        /// <param name="netCostCode">Net Cost Method.  Required for commodities included in chapters 29 and 39..</param>
        /// <param name="netCostDateRange">NetCostDateRange.</param>
        /// <param name="preferenceCriteria">Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada..</param>
        /// <param name="producerInfo">Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada..</param>
        /// <param name="marksAndNumbers">Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada.  Indicate marks and numbers that are ascribed on the packages, for example, A1, containerID number, etc. Do not include the words \&quot;as addressed\&quot; when such markings are on the commercial packages. .</param>
        /// <param name="numberOfPackagesPerCommodity">Provide the number of packages containing the commodity. String..</param>
        /// <param name="productWeight">ProductWeight.</param>
        /// <param name="vehicleID">VIN Number.  Commodities do not contain power driven containers. Thus no last export report is required.  Error returned if header SED total value is zero, and more than one commodity indicating item number 8703240160..</param>
        /// <param name="scheduleB">ScheduleB.</param>
        /// <param name="exportType">ExportType.</param>
        /// <param name="sEDTotalValue">Required to ship non-document shipments..</param>
        /// <param name="excludeFromForm">ExcludeFromForm.</param>
        /// <param name="packingListInfo">PackingListInfo.</param>
        /// <param name="eEIInformation">EEIInformation.</param>
        public InternationalFormsProduct(List<string> description = null, ProductUnit unit = null, string commodityCode = null, string partNumber = null, string originCountryCode = null, string jointProductionIndicator = null, string netCostCode = null, ProductNetCostDateRange netCostDateRange = null, string preferenceCriteria = null, string producerInfo = null, string marksAndNumbers = null, string numberOfPackagesPerCommodity = null, ProductProductWeight productWeight = null, string vehicleID = null, ProductScheduleB scheduleB = null, string exportType = null, string sEDTotalValue = null, ProductExcludeFromForm excludeFromForm = null, ProductPackingListInfo packingListInfo = null, ProductEEIInformation eEIInformation = null)
        {
            // to ensure "description" is required (not null)
            if (description == null)
            {
                // A null description list is rejected, but an empty list or one holding null
                // entries is accepted.
                throw new InvalidDataException("description is a required property for InternationalFormsProduct and cannot be null");
            }
            else
            {
                // The caller's list is stored by reference, not copied. Later changes to it are
                // visible through this object and change its hash.
                this.Description = description;
            }
            
            // All other members are optional. They stay null when omitted and are then left out of
            // the JSON.
            this.Unit = unit;
            this.CommodityCode = commodityCode;
            this.PartNumber = partNumber;
            this.OriginCountryCode = originCountryCode;
            this.JointProductionIndicator = jointProductionIndicator;
            this.NetCostCode = netCostCode;
            this.NetCostDateRange = netCostDateRange;
            this.PreferenceCriteria = preferenceCriteria;
            this.ProducerInfo = producerInfo;
            this.MarksAndNumbers = marksAndNumbers;
            this.NumberOfPackagesPerCommodity = numberOfPackagesPerCommodity;
            this.ProductWeight = productWeight;
            this.VehicleID = vehicleID;
            this.ScheduleB = scheduleB;
            this.ExportType = exportType;
            this.SEDTotalValue = sEDTotalValue;
            this.ExcludeFromForm = excludeFromForm;
            this.PackingListInfo = packingListInfo;
            this.EEIInformation = eEIInformation;
        }
        
        /// <summary>
        /// The description of the Commodity
        /// </summary>
        /// <value>The description of the Commodity</value>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public List<string> Description { get; set; }
        /// <summary>
        /// Defines the type and number of units relevant to the commodity measured in a definable unit of measurement.  For example, ten dozen units of commodity typically are too numerous to list and would be defined as something like 120 Units of Quantities.
        /// </summary>
        /// <value>Defines the type and number of units relevant to the commodity measured in a definable unit of measurement.  For example, ten dozen units of commodity typically are too numerous to list and would be defined as something like 120 Units of Quantities.</value>
        [DataMember(Name="Unit", EmitDefaultValue=false)]
        public ProductUnit Unit { get; set; }
        /// <summary>
        /// Gets or Sets CommodityCode
        /// </summary>
        [DataMember(Name="CommodityCode", EmitDefaultValue=false)]
        public string CommodityCode { get; set; }
        /// <summary>
        /// Gets or Sets PartNumber
        /// </summary>
        [DataMember(Name="PartNumber", EmitDefaultValue=false)]
        public string PartNumber { get; set; }
        /// <summary>
        /// Gets or Sets OriginCountryCode
        /// </summary>
        [DataMember(Name="OriginCountryCode", EmitDefaultValue=false)]
        public string OriginCountryCode { get; set; }
        /// <summary>
        /// Chemicals and artificial resin flags.  Required if the primary or secondary commodity code includes chapter 29, or the chapter 39 series codes of 3907100000 or 3907200000.
        /// </summary>
        /// <value>Chemicals and artificial resin flags.  Required if the primary or secondary commodity code includes chapter 29, or the chapter 39 series codes of 3907100000 or 3907200000.</value>
        [DataMember(Name="JointProductionIndicator", EmitDefaultValue=false)]
        public string JointProductionIndicator { get; set; }
        /// <summary>
        /// Net Cost Method.  Required for commodities included in chapters 29 and 39.
        /// </summary>
        /// <value>Net Cost Method.  Required for commodities included in chapters 29 and 39.</value>
        [DataMember(Name="NetCostCode", EmitDefaultValue=false)]
        public string NetCostCode { get; set; }
        /// <summary>
        /// Gets or Sets NetCostDateRange
        /// </summary>
        [DataMember(Name="NetCostDateRange", EmitDefaultValue=false)]
        public ProductNetCostDateRange NetCostDateRange { get; set; }
        /// <summary>
        /// Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada.
        /// </summary>
        /// <value>Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada.</value>
        [DataMember(Name="PreferenceCriteria", EmitDefaultValue=false)]
        public string PreferenceCriteria { get; set; }
        /// <summary>
        /// Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada.
        /// </summary>
        /// <value>Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada.</value>
        [DataMember(Name="ProducerInfo", EmitDefaultValue=false)]
        public string ProducerInfo { get; set; }
        /// <summary>
        /// Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada.  Indicate marks and numbers that are ascribed on the packages, for example, A1, containerID number, etc. Do not include the words \&quot;as addressed\&quot; when such markings are on the commercial packages. 
        /// </summary>
        /// <value>Required for commodities originating in Mexico or Canada when the sold to country is not Mexico or Canada.  Indicate marks and numbers that are ascribed on the packages, for example, A1, containerID number, etc. Do not include the words \&quot;as addressed\&quot; when such markings are on the commercial packages. </value>
        [DataMember(Name="MarksAndNumbers", EmitDefaultValue=false)]
        public string MarksAndNumbers { get; set; }
        /// <summary>
        /// Provide the number of packages containing the commodity. String.
        /// </summary>
        /// <value>Provide the number of packages containing the commodity. String.</value>
        [DataMember(Name="NumberOfPackagesPerCommodity", EmitDefaultValue=false)]
        public string NumberOfPackagesPerCommodity { get; set; }
        /// <summary>
        /// Gets or Sets ProductWeight
        /// </summary>
        [DataMember(Name="ProductWeight", EmitDefaultValue=false)]
        public ProductProductWeight ProductWeight { get; set; }
        /// <summary>
        /// VIN Number.  Commodities do not contain power driven containers. Thus no last export report is required.  Error returned if header SED total value is zero, and more than one commodity indicating item number 8703240160.
        /// </summary>
        /// <value>VIN Number.  Commodities do not contain power driven containers. Thus no last export report is required.  Error returned if header SED total value is zero, and more than one commodity indicating item number 8703240160.</value>
        [DataMember(Name="VehicleID", EmitDefaultValue=false)]
        public string VehicleID { get; set; }
        /// <summary>
        /// Gets or Sets ScheduleB
        /// </summary>
        [DataMember(Name="ScheduleB", EmitDefaultValue=false)]
        public ProductScheduleB ScheduleB { get; set; }
        /// <summary>
        /// Gets or Sets ExportType
        /// </summary>
        [DataMember(Name="ExportType", EmitDefaultValue=false)]
        public string ExportType { get; set; }
        /// <summary>
        /// Required to ship non-document shipments.
        /// </summary>
        /// <value>Required to ship non-document shipments.</value>
        [DataMember(Name="SEDTotalValue", EmitDefaultValue=false)]
        public string SEDTotalValue { get; set; }
        /// <summary>
        /// Gets or Sets ExcludeFromForm
        /// </summary>
        [DataMember(Name="ExcludeFromForm", EmitDefaultValue=false)]
        public ProductExcludeFromForm ExcludeFromForm { get; set; }
        /// <summary>
        /// Gets or Sets PackingListInfo
        /// </summary>
        [DataMember(Name="PackingListInfo", EmitDefaultValue=false)]
        public ProductPackingListInfo PackingListInfo { get; set; }
        /// <summary>
        /// Gets or Sets EEIInformation
        /// </summary>
        [DataMember(Name="EEIInformation", EmitDefaultValue=false)]
        public ProductEEIInformation EEIInformation { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InternationalFormsProduct {\n");
            // StringBuilder.Append(object) calls the List's ToString, which prints its type name
            // rather than the description lines.
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Unit: ").Append(Unit).Append("\n");
            sb.Append("  CommodityCode: ").Append(CommodityCode).Append("\n");
            sb.Append("  PartNumber: ").Append(PartNumber).Append("\n");
            sb.Append("  OriginCountryCode: ").Append(OriginCountryCode).Append("\n");
            sb.Append("  JointProductionIndicator: ").Append(JointProductionIndicator).Append("\n");
            sb.Append("  NetCostCode: ").Append(NetCostCode).Append("\n");
            sb.Append("  NetCostDateRange: ").Append(NetCostDateRange).Append("\n");
            sb.Append("  PreferenceCriteria: ").Append(PreferenceCriteria).Append("\n");
            sb.Append("  ProducerInfo: ").Append(ProducerInfo).Append("\n");
            sb.Append("  MarksAndNumbers: ").Append(MarksAndNumbers).Append("\n");
            sb.Append("  NumberOfPackagesPerCommodity: ").Append(NumberOfPackagesPerCommodity).Append("\n");
            sb.Append("  ProductWeight: ").Append(ProductWeight).Append("\n");
            sb.Append("  VehicleID: ").Append(VehicleID).Append("\n");
            sb.Append("  ScheduleB: ").Append(ScheduleB).Append("\n");
            sb.Append("  ExportType: ").Append(ExportType).Append("\n");
            sb.Append("  SEDTotalValue: ").Append(SEDTotalValue).Append("\n");
            sb.Append("  ExcludeFromForm: ").Append(ExcludeFromForm).Append("\n");
            sb.Append("  PackingListInfo: ").Append(PackingListInfo).Append("\n");
            sb.Append("  EEIInformation: ").Append(EEIInformation).Append("\n");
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
            return this.Equals(obj as InternationalFormsProduct);
        }

        /// <summary>
        /// Returns true if InternationalFormsProduct instances are equal
        /// </summary>
        /// <param name="other">Instance of InternationalFormsProduct to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(InternationalFormsProduct other)
        {
            if (other == null)
                return false;

            // Description is compared element by element, in order, with SequenceEqual. Two
            // distinct lists with the same strings therefore count as equal.
            return 
                (
                    this.Description == other.Description ||
                    this.Description != null &&
                    other.Description != null &&
                    this.Description.SequenceEqual(other.Description)
                ) && 
                (
                    this.Unit == other.Unit ||
                    this.Unit != null &&
                    this.Unit.Equals(other.Unit)
                ) && 
                (
                    this.CommodityCode == other.CommodityCode ||
                    this.CommodityCode != null &&
                    this.CommodityCode.Equals(other.CommodityCode)
                ) && 
                (
                    this.PartNumber == other.PartNumber ||
                    this.PartNumber != null &&
                    this.PartNumber.Equals(other.PartNumber)
                ) && 
                (
                    this.OriginCountryCode == other.OriginCountryCode ||
                    this.OriginCountryCode != null &&
                    this.OriginCountryCode.Equals(other.OriginCountryCode)
                ) && 
                (
                    this.JointProductionIndicator == other.JointProductionIndicator ||
                    this.JointProductionIndicator != null &&
                    this.JointProductionIndicator.Equals(other.JointProductionIndicator)
                ) && 
                (
                    this.NetCostCode == other.NetCostCode ||
                    this.NetCostCode != null &&
                    this.NetCostCode.Equals(other.NetCostCode)
                ) && 
                (
                    this.NetCostDateRange == other.NetCostDateRange ||
                    this.NetCostDateRange != null &&
                    this.NetCostDateRange.Equals(other.NetCostDateRange)
                ) && 
                (
                    this.PreferenceCriteria == other.PreferenceCriteria ||
                    this.PreferenceCriteria != null &&
                    this.PreferenceCriteria.Equals(other.PreferenceCriteria)
                ) && 
                (
                    this.ProducerInfo == other.ProducerInfo ||
                    this.ProducerInfo != null &&
                    this.ProducerInfo.Equals(other.ProducerInfo)
                ) && 
                (
                    this.MarksAndNumbers == other.MarksAndNumbers ||
                    this.MarksAndNumbers != null &&
                    this.MarksAndNumbers.Equals(other.MarksAndNumbers)
                ) && 
                (
                    this.NumberOfPackagesPerCommodity == other.NumberOfPackagesPerCommodity ||
                    this.NumberOfPackagesPerCommodity != null &&
                    this.NumberOfPackagesPerCommodity.Equals(other.NumberOfPackagesPerCommodity)
                ) && 
                (
                    this.ProductWeight == other.ProductWeight ||
                    this.ProductWeight != null &&
                    this.ProductWeight.Equals(other.ProductWeight)
                ) && 
                (
                    this.VehicleID == other.VehicleID ||
                    this.VehicleID != null &&
                    this.VehicleID.Equals(other.VehicleID)
                ) && 
                (
                    this.ScheduleB == other.ScheduleB ||
                    this.ScheduleB != null &&
                    this.ScheduleB.Equals(other.ScheduleB)
                ) && 
                (
                    this.ExportType == other.ExportType ||
                    this.ExportType != null &&
                    this.ExportType.Equals(other.ExportType)
                ) && 
                (
                    this.SEDTotalValue == other.SEDTotalValue ||
                    this.SEDTotalValue != null &&
                    this.SEDTotalValue.Equals(other.SEDTotalValue)
                ) && 
                (
                    this.ExcludeFromForm == other.ExcludeFromForm ||
                    this.ExcludeFromForm != null &&
                    this.ExcludeFromForm.Equals(other.ExcludeFromForm)
                ) && 
                (
                    this.PackingListInfo == other.PackingListInfo ||
                    this.PackingListInfo != null &&
                    this.PackingListInfo.Equals(other.PackingListInfo)
                ) && 
                (
                    this.EEIInformation == other.EEIInformation ||
                    this.EEIInformation != null &&
                    this.EEIInformation.Equals(other.EEIInformation)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 41;
                
                // Description is hashed string by string, in order, so two products that are
                // equal through SequenceEqual hash the same.
                if (this.Description != null)
                    foreach (var item in this.Description)
                        hash = hash * 59 + (item == null ? 0 : item.GetHashCode());
                
                // The order of these steps matters: each one multiplies the running hash by 59
                // before adding. Reordering them changes every hash value.
                if (this.Unit != null)
                    hash = hash * 59 + this.Unit.GetHashCode();
                
                if (this.CommodityCode != null)
                    hash = hash * 59 + this.CommodityCode.GetHashCode();
                
                if (this.PartNumber != null)
                    hash = hash * 59 + this.PartNumber.GetHashCode();
                
                if (this.OriginCountryCode != null)
                    hash = hash * 59 + this.OriginCountryCode.GetHashCode();
                
                if (this.JointProductionIndicator != null)
                    hash = hash * 59 + this.JointProductionIndicator.GetHashCode();
                
                if (this.NetCostCode != null)
                    hash = hash * 59 + this.NetCostCode.GetHashCode();
                
                if (this.NetCostDateRange != null)
                    hash = hash * 59 + this.NetCostDateRange.GetHashCode();
                
                if (this.PreferenceCriteria != null)
                    hash = hash * 59 + this.PreferenceCriteria.GetHashCode();
                
                if (this.ProducerInfo != null)
                    hash = hash * 59 + this.ProducerInfo.GetHashCode();
                
                if (this.MarksAndNumbers != null)
                    hash = hash * 59 + this.MarksAndNumbers.GetHashCode();
                
                if (this.NumberOfPackagesPerCommodity != null)
                    hash = hash * 59 + this.NumberOfPackagesPerCommodity.GetHashCode();
                
                if (this.ProductWeight != null)
                    hash = hash * 59 + this.ProductWeight.GetHashCode();
                
                if (this.VehicleID != null)
                    hash = hash * 59 + this.VehicleID.GetHashCode();
                
                if (this.ScheduleB != null)
                    hash = hash * 59 + this.ScheduleB.GetHashCode();
                
                if (this.ExportType != null)
                    hash = hash * 59 + this.ExportType.GetHashCode();
                
                if (this.SEDTotalValue != null)
                    hash = hash * 59 + this.SEDTotalValue.GetHashCode();
                
                if (this.ExcludeFromForm != null)
                    hash = hash * 59 + this.ExcludeFromForm.GetHashCode();
                
                if (this.PackingListInfo != null)
                    hash = hash * 59 + this.PackingListInfo.GetHashCode();
                
                if (this.EEIInformation != null)
                    hash = hash * 59 + this.EEIInformation.GetHashCode();
                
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
            // Always succeeds. The rules based on commodity chapter and country of origin are left
            // to the receiver of the request.
            yield break;
        }
    }
}
