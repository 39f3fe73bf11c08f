using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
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
    /// PackageServiceOptionsHazMat
    /// </summary>
    [DataContract]
    public class PackageServiceOptionsHazMat :  IEquatable<PackageServiceOptionsHazMat>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageServiceOptionsHazMat" /> class.
        /// </summary>
        /// <param name="packagingTypeQuantity">Numeric characters only..</param>
        /// <param name="recordIdentifier1">Indicates if this HazMat package is being added to an existing Hazardous Materials list within this shipment..</param>
        /// <param name="recordIdentifier2">Indicates if Hash Line Prefix will be used to mark this HazMat package..</param>
        /// <param name="recordIdentifier3">This element is used to add an additional line to Hazardous Material descriptive note..</param>
        /// <param name="subRiskClass">Required in instances where the material has a subsidiary risk. If more than one is present then all should be listed and separated by a space..</param>
        /// <param name="aDRItemNumber">The ADR Item Number field identifies up to 3 numbers or references if there is an exception; e.g. reference to 5.2.1, 2.2.x.8, or 2.1, 5.2.1, 2.2, or SP164, SP122, 3.3.1..</param>
        /// <param name="aDRPackingGroupLetter">At the present time there is only one value. In future there may be more than one value..</param>
        /// <param name="technicalName">Required for  Chemical Materials, NOS, Dangerous Goods Otherwise Not Specified; or  Waste, Other   Regulated Substance, Liquid, NOS; or  Waste, Other   Regulated Substance, Solid, NOS; or  Other Regulated Substances, (commodities shipped under Special Provision 318: Class 9; UN3077 ; PG III by ground only) COMMERCIAL HAZARDOUS GOODS..</param>
        /// <param name="hazardLabelRequired">Required for the following Marine Pollutant materials:   Environmentally Hazardous substance, Liquid NOS  Environmentally hazardous substance, Solid    NOS   (Alphabetic only)      (Special Provisions B54)  Valid Values are ‘Yes’ or ‘No’.</param>
        /// <param name="classDivisionNumber">For Packing Group field values refer HazMat Class, Numbers and Packing Groups in the UPS Service Guide..</param>
        /// <param name="referenceNumber">Required for Marine Pollutants (Special Provision – B54): Only up to 30 Characters..</param>
        /// <param name="quantity">Only numbers (0-9) and a decimal point (.) are allowed..</param>
        /// <param name="uOM">UOM must be one of the IATA/DOT recognized codes..</param>
        /// <param name="packagingType">Required for all the  types of HazMat shipments. IATA Dangerous Goods Regulations and 49 CFR define packaging materials or containers by their unique corresponding codes. For examples of these codes and their corresponding physical packing characteristics contained in those codes refer to ‘HAZMAT Packaging code’ in the UPS Service Guide..</param>
        /// <param name="iDNumber">Required for Dangerous Goods or Hazmat Commodities  (PackagingTypeQuantity=0)  Required for Exception Quantities, Limited Quantities, Limited Quantity   Materials of Trade     (PackagingTypeQuantity=N,1,2)  ID Number must be either of:  UN followed by 4 Digits (e.g. UN1234)  or NA followed by 4 Digits (e.g. NA1234) .</param>
        /// <param name="properShippingName">Required for Hazardous Materials Shipments (required).</param>
        /// <param name="additionalDescription">Recommended for Hazardous Materials Shipments..</param>
        /// <param name="packagingGroupType">Required if specified by the DOT, it is not necessary for materials that fall under packaging exemptions, excepted quantities and special provisions. More information available in the UPS Service Guide..</param>
        /// <param name="packagingInstructionCode">Required for Class 5.2 (Organic Peroxides) stating the packaging exemption are described in 49 CFR 173.27 and in IATA DGR Packaging Instruction 520..</param>
        /// <param name="emergencyPhone">Required for Hazardous Materials ground shipments.</param>
        /// <param name="emergencyContact">Required for Hazardous Materials ground shipments..</param>
        /// <param name="reportableQuantity">Required for Marine Pollutant which reaches the reportable quantity limit. Refer to DOT CFR 172.101 for the reportable quantity..</param>
        /// <param name="regulationSet">It is optional to use this field in case of Hazardous shipment. (required).</param>
        /// <param name="transportationMode">Required for shipments within UK, France and Germany in case of hazardous shipment. (required).</param>
        /// <param name="commodityRegulatedLevelCode">Required for shipments from France, Germany and UK..</param>
        /// <param name="transportCategory">Required for shipments from France, Germany and UK..</param>
        /// <param name="tunnelRestrictionCode">Required for shipments from France, Germany and UK..</param>
        /// <param name="chemicalRecordIdentifier">Required for shipments originating within France..</param>
        /// <param name="localTechnicalName">Required for shipments originating within France..</param>
        /// <param name="localProperShippingName">Required for shipments originating within France..</param>
        public PackageServiceOptionsHazMat(string packagingTypeQuantity = null, string recordIdentifier1 = null, string recordIdentifier2 = null, string recordIdentifier3 = null, string subRiskClass = null, string aDRItemNumber = null, string aDRPackingGroupLetter = null, string technicalName = null, string hazardLabelRequired = null, string classDivisionNumber = null, string referenceNumber = null, string quantity = null, string uOM = null, string packagingType = null, string iDNumber = null, string properShippingName = null, string additionalDescription = null, string packagingGroupType = null, string packagingInstructionCode = null, string emergencyPhone = null, string emergencyContact = null, string reportableQuantity = null, string regulationSet = null, string transportationMode = null, string commodityRegulatedLevelCode = null, string transportCategory = null, string tunnelRestrictionCode = null, string chemicalRecordIdentifier = null, string localTechnicalName = null, string localProperShippingName = null)
        {
            //to ensure "properShippingName" is required (not null)
            
            if (properShippingName == null)
            {
                // ProperShippingName is checked first, so when several required values are missing
                // the error names this one.
                throw new InvalidDataException("properShippingName is a required property for PackageServiceOptionsHazMat and cannot be null");
            }
            else
            {
                this.ProperShippingName = properShippingName;
            }
            //to ensure "regulationSet" is required (not null)
            
            if (regulationSet == null)
            {
                // The regulation set is required by this constructor even though its property
                // summary calls the field optional.
                throw new InvalidDataException("regulationSet is a required property for PackageServiceOptionsHazMat and cannot be null");
            }
            else
            {
                this.RegulationSet = regulationSet;
            }
            //to ensure "transportationMode" is required (not null)
            
            if (transportationMode == null)
            {
                // TransportationMode is the third and last required value; all three must be
                // non-null before any optional field is assigned.
                throw new InvalidDataException("transportationMode is a required property for PackageServiceOptionsHazMat and cannot be null");
            }
            else
            {
                this.TransportationMode = transportationMode;
            }
            // The optional fields are stored as given with no format checks, so the digit-only,
            // length and code rules in their summaries are not enforced here.
            this.PackagingTypeQuantity = packagingTypeQuantity;
            this.RecordIdentifier1 = recordIdentifier1;
            this.RecordIdentifier2 = recordIdentifier2;
            this.RecordIdentifier3 = recordIdentifier3;
            this.SubRiskClass = subRiskClass;
            // This member serialises under the JSON name aDRItemNumber, with a lower-case first
            // letter, unlike most of the other fields.
            this.ADRItemNumber = aDRItemNumber;
            // The JSON name is aDRPackingGroupLetter, lower-case first letter, matching
            // aDRItemNumber rather than the property name.
            this.ADRPackingGroupLetter = aDRPackingGroupLetter;
            this.TechnicalName = technicalName;
            this.HazardLabelRequired = hazardLabelRequired;
            this.ClassDivisionNumber = classDivisionNumber;
            this.ReferenceNumber = referenceNumber;
            // Quantity stays a string, so the digits-and-point rule is not applied and "1.0" and
            // "1" count as different values.
            this.Quantity = quantity;
            this.UOM = uOM;
            this.PackagingType = packagingType;
            // The UN-or-NA-plus-four-digits format from the summary is not checked; any string,
            // including null, is kept.
            this.IDNumber = iDNumber;
            this.AdditionalDescription = additionalDescription;
            this.PackagingGroupType = packagingGroupType;
            this.PackagingInstructionCode = packagingInstructionCode;
            // Emergency phone and contact are optional here even though the summaries mark them as
            // required for ground shipments.
            this.EmergencyPhone = emergencyPhone;
            this.EmergencyContact = emergencyContact;
            this.ReportableQuantity = reportableQuantity;
            // The fields required for shipments from certain countries are not checked; origin is
            // not known to this class.
            this.CommodityRegulatedLevelCode = commodityRegulatedLevelCode;
            this.TransportCategory = transportCategory;
            this.TunnelRestrictionCode = tunnelRestrictionCode;
            this.ChemicalRecordIdentifier = chemicalRecordIdentifier;
            this.LocalTechnicalName = localTechnicalName;
            this.LocalProperShippingName = localProperShippingName;
        }
        
        /// <summary>
        /// Numeric characters only.
        /// </summary>
        /// <value>Numeric characters only.</value>
        [DataMember(Name="PackagingTypeQuantity", EmitDefaultValue=false)]
        public string PackagingTypeQuantity { get; set; }

        /// <summary>
        /// Indicates if this HazMat package is being added to an existing Hazardous Materials list within this shipment.
        /// </summary>
        /// <value>Indicates if this HazMat package is being added to an existing Hazardous Materials list within this shipment.</value>
        [DataMember(Name="RecordIdentifier1", EmitDefaultValue=false)]
        public string RecordIdentifier1 { get; set; }

        /// <summary>
        /// Indicates if Hash Line Prefix will be used to mark this HazMat package.
        /// </summary>
        /// <value>Indicates if Hash Line Prefix will be used to mark this HazMat package.</value>
        [DataMember(Name="RecordIdentifier2", EmitDefaultValue=false)]
        public string RecordIdentifier2 { get; set; }

        /// <summary>
        /// This element is used to add an additional line to Hazardous Material descriptive note.
        /// </summary>
        /// <value>This element is used to add an additional line to Hazardous Material descriptive note.</value>
        [DataMember(Name="RecordIdentifier3", EmitDefaultValue=false)]
        public string RecordIdentifier3 { get; set; }

        /// <summary>
        /// Required in instances where the material has a subsidiary risk. If more than one is present then all should be listed and separated by a space.
        /// </summary>
        /// <value>Required in instances where the material has a subsidiary risk. If more than one is present then all should be listed and separated by a space.</value>
        [DataMember(Name="SubRiskClass", EmitDefaultValue=false)]
        public string SubRiskClass { get; set; }

        /// <summary>
        /// The ADR Item Number field identifies up to 3 numbers or references if there is an exception; e.g. reference to 5.2.1, 2.2.x.8, or 2.1, 5.2.1, 2.2, or SP164, SP122, 3.3.1.
        /// </summary>
        /// <value>The ADR Item Number field identifies up to 3 numbers or references if there is an exception; e.g. reference to 5.2.1, 2.2.x.8, or 2.1, 5.2.1, 2.2, or SP164, SP122, 3.3.1.</value>
        [DataMember(Name="aDRItemNumber", EmitDefaultValue=false)]
        public string ADRItemNumber { get; set; }

        /// <summary>
        /// At the present time there is only one value. In future there may be more than one value.
        /// </summary>
        /// <value>At the present time there is only one value. In future there may be more than one value.</value>
        [DataMember(Name="aDRPackingGroupLetter", EmitDefaultValue=false)]
        public string ADRPackingGroupLetter { get; set; }

        /// <summary>
        /// Required for  Chemical Materials, NOS, Dangerous Goods Otherwise Not Specified; or  Waste, Other   Regulated Substance, Liquid, NOS; or  Waste, Other   Regulated Substance, Solid, NOS; or  Other Regulated Substances, (commodities shipped under Special Provision 318: Class 9; UN3077 ; PG III by ground only) COMMERCIAL HAZARDOUS GOODS.
        /// </summary>
        /// <value>Required for  Chemical Materials, NOS, Dangerous Goods Otherwise Not Specified; or  Waste, Other   Regulated Substance, Liquid, NOS; or  Waste, Other   Regulated Substance, Solid, NOS; or  Other Regulated Substances, (commodities shipped under Special Provision 318: Class 9; UN3077 ; PG III by ground only) COMMERCIAL HAZARDOUS GOODS.</value>
        [DataMember(Name="TechnicalName", EmitDefaultValue=false)]
        public string TechnicalName { get; set; }

        /// <summary>
        /// Required for the following Marine Pollutant materials:   Environmentally Hazardous substance, Liquid NOS  Environmentally hazardous substance, Solid    NOS   (Alphabetic only)      (Special Provisions B54)  Valid Values are ‘Yes’ or ‘No’.
        /// </summary>
        /// <value>Required for the following Marine Pollutant materials:   Environmentally Hazardous substance, Liquid NOS  Environmentally hazardous substance, Solid    NOS   (Alphabetic only)      (Special Provisions B54)  Valid Values are ‘Yes’ or ‘No’.</value>
        [DataMember(Name="HazardLabelRequired", EmitDefaultValue=false)]
        public string HazardLabelRequired { get; set; }

        /// <summary>
        /// For Packing Group field values refer HazMat Class, Numbers and Packing Groups in the UPS Service Guide.
        /// </summary>
        /// <value>For Packing Group field values refer HazMat Class, Numbers and Packing Groups in the UPS Service Guide.</value>
        [DataMember(Name="ClassDivisionNumber", EmitDefaultValue=false)]
        public string ClassDivisionNumber { get; set; }

        /// <summary>
        /// Required for Marine Pollutants (Special Provision – B54): Only up to 30 Characters.
        /// </summary>
        /// <value>Required for Marine Pollutants (Special Provision – B54): Only up to 30 Characters.</value>
        [DataMember(Name="ReferenceNumber", EmitDefaultValue=false)]
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// Only numbers (0-9) and a decimal point (.) are allowed.
        /// </summary>
        /// <value>Only numbers (0-9) and a decimal point (.) are allowed.</value>
        [DataMember(Name="Quantity", EmitDefaultValue=false)]
        public string Quantity { get; set; }

        /// <summary>
        /// UOM must be one of the IATA/DOT recognized codes.
        /// </summary>
        /// <value>UOM must be one of the IATA/DOT recognized codes.</value>
        [DataMember(Name="UOM", EmitDefaultValue=false)]
        public string UOM { get; set; }

        /// <summary>
        /// Required for all the  types of HazMat shipments. IATA Dangerous Goods Regulations and 49 CFR define packaging materials or containers by their unique corresponding codes. For examples of these codes and their corresponding physical packing characteristics contained in those codes refer to ‘HAZMAT Packaging code’ in the UPS Service Guide.
        /// </summary>
        /// <value>Required for all the  types of HazMat shipments. IATA Dangerous Goods Regulations and 49 CFR define packaging materials or containers by their unique corresponding codes. For examples of these codes and their corresponding physical packing characteristics contained in those codes refer to ‘HAZMAT Packaging code’ in the UPS Service Guide.</value>
        [DataMember(Name="PackagingType", EmitDefaultValue=false)]
        public string PackagingType { get; set; }

        /// <summary>
        /// Required for Dangerous Goods or Hazmat Commodities  (PackagingTypeQuantity=0)  Required for Exception Quantities, Limited Quantities, Limited Quantity   Materials of Trade     (PackagingTypeQuantity=N,1,2)  ID Number must be either of:  UN followed by 4 Digits (e.g. UN1234)  or NA followed by 4 Digits (e.g. NA1234) .
        /// </summary>
        /// <value>Required for Dangerous Goods or Hazmat Commodities  (PackagingTypeQuantity=0)  Required for Exception Quantities, Limited Quantities, Limited Quantity   Materials of Trade     (PackagingTypeQuantity=N,1,2)  ID Number must be either of:  UN followed by 4 Digits (e.g. UN1234)  or NA followed by 4 Digits (e.g. NA1234) .</value>
        [DataMember(Name="IDNumber", EmitDefaultValue=false)]
        public string IDNumber { get; set; }

        /// <summary>
        /// Required for Hazardous Materials Shipments
        /// </summary>
        /// <value>Required for Hazardous Materials Shipments</value>
        [DataMember(Name="ProperShippingName", EmitDefaultValue=false)]
        public string ProperShippingName { get; set; }

        /// <summary>
        /// Recommended for Hazardous Materials Shipments.
        /// </summary>
        /// <value>Recommended for Hazardous Materials Shipments.</value>
        [DataMember(Name="AdditionalDescription", EmitDefaultValue=false)]
        public string AdditionalDescription { get; set; }

        /// <summary>
        /// Required if specified by the DOT, it is not necessary for materials that fall under packaging exemptions, excepted quantities and special provisions. More information available in the UPS Service Guide.
        /// </summary>
        /// <value>Required if specified by the DOT, it is not necessary for materials that fall under packaging exemptions, excepted quantities and special provisions. More information available in the UPS Service Guide.</value>
        [DataMember(Name="PackagingGroupType", EmitDefaultValue=false)]
        public string PackagingGroupType { get; set; }

        /// <summary>
        /// Required for Class 5.2 (Organic Peroxides) stating the packaging exemption are described in 49 CFR 173.27 and in IATA DGR Packaging Instruction 520.
        /// </summary>
        /// <value>Required for Class 5.2 (Organic Peroxides) stating the packaging exemption are described in 49 CFR 173.27 and in IATA DGR Packaging Instruction 520.</value>
        [DataMember(Name="PackagingInstructionCode", EmitDefaultValue=false)]
        public string PackagingInstructionCode { get; set; }

        /// <summary>
        /// Required for Hazardous Materials ground shipments
        /// </summary>
        /// <value>Required for Hazardous Materials ground shipments</value>
        [DataMember(Name="EmergencyPhone", EmitDefaultValue=false)]
        public string EmergencyPhone { get; set; }

        /// <summary>
        /// Required for Hazardous Materials ground shipments.
        /// </summary>
        /// <value>Required for Hazardous Materials ground shipments.</value>
        [DataMember(Name="EmergencyContact", EmitDefaultValue=false)]
        public string EmergencyContact { get; set; }

        /// <summary>
        /// Required for Marine Pollutant which reaches the reportable quantity limit. Refer to DOT CFR 172.101 for the reportable quantity.
        /// </summary>
        /// <value>Required for Marine Pollutant which reaches the reportable quantity limit. Refer to DOT CFR 172.101 for the reportable quantity.</value>
        [DataMember(Name="ReportableQuantity", EmitDefaultValue=false)]
        public string ReportableQuantity { get; set; }

        /// <summary>
        /// It is optional to use this field in case of Hazardous shipment.
        /// </summary>
        /// <value>It is optional to use this field in case of Hazardous shipment.</value>
        [DataMember(Name="RegulationSet", EmitDefaultValue=false)]
        public string RegulationSet { get; set; }

        /// <summary>
        /// Required for shipments within UK, France and Germany in case of hazardous shipment.
        /// </summary>
        /// <value>Required for shipments within UK, France and Germany in case of hazardous shipment.</value>
        [DataMember(Name="TransportationMode", EmitDefaultValue=false)]
        public string TransportationMode { get; set; }

        /// <summary>
        /// Required for shipments from France, Germany and UK.
        /// </summary>
        /// <value>Required for shipments from France, Germany and UK.</value>
        [DataMember(Name="CommodityRegulatedLevelCode", EmitDefaultValue=false)]
        public string CommodityRegulatedLevelCode { get; set; }

        /// <summary>
        /// Required for shipments from France, Germany and UK.
        /// </summary>
        /// <value>Required for shipments from France, Germany and UK.</value>
        [DataMember(Name="TransportCategory", EmitDefaultValue=false)]
        public string TransportCategory { get; set; }

        /// <summary>
        /// Required for shipments from France, Germany and UK.
        /// </summary>
        /// <value>Required for shipments from France, Germany and UK.</value>
        [DataMember(Name="TunnelRestrictionCode", EmitDefaultValue=false)]
        public string TunnelRestrictionCode { get; set; }

        /// <summary>
        /// Required for shipments originating within France.
        /// </summary>
        /// <value>Required for shipments originating within France.</value>
        [DataMember(Name="ChemicalRecordIdentifier", EmitDefaultValue=false)]
        public string ChemicalRecordIdentifier { get; set; }

        /// <summary>
        /// Required for shipments originating within France.
        /// </summary>
        /// <value>Required for shipments originating within France.</value>
        [DataMember(Name="LocalTechnicalName", EmitDefaultValue=false)]
        public string LocalTechnicalName { get; set; }

        /// <summary>
        /// Required for shipments originating within France.
        /// </summary>
        /// <value>Required for shipments originating within France.</value>
        [DataMember(Name="LocalProperShippingName", EmitDefaultValue=false)]
        public string LocalProperShippingName { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Every field appears on its own line in constructor order, and null values print as
            // empty fields.
            var sb = new StringBuilder();
            sb.Append("class PackageServiceOptionsHazMat {\n");
            sb.Append("  PackagingTypeQuantity: ").Append(PackagingTypeQuantity).Append("\n");
            sb.Append("  RecordIdentifier1: ").Append(RecordIdentifier1).Append("\n");
            sb.Append("  RecordIdentifier2: ").Append(RecordIdentifier2).Append("\n");
            sb.Append("  RecordIdentifier3: ").Append(RecordIdentifier3).Append("\n");
            sb.Append("  SubRiskClass: ").Append(SubRiskClass).Append("\n");
            sb.Append("  ADRItemNumber: ").Append(ADRItemNumber).Append("\n");
            sb.Append("  ADRPackingGroupLetter: ").Append(ADRPackingGroupLetter).Append("\n");
            sb.Append("  TechnicalName: ").Append(TechnicalName).Append("\n");
            sb.Append("  HazardLabelRequired: ").Append(HazardLabelRequired).Append("\n");
            sb.Append("  ClassDivisionNumber: ").Append(ClassDivisionNumber).Append("\n");
            sb.Append("  ReferenceNumber: ").Append(ReferenceNumber).Append("\n");
            sb.Append("  Quantity: ").Append(Quantity).Append("\n");
            sb.Append("  UOM: ").Append(UOM).Append("\n");
            sb.Append("  PackagingType: ").Append(PackagingType).Append("\n");
            sb.Append("  IDNumber: ").Append(IDNumber).Append("\n");
            // The required fields print empty if a setter cleared them after construction, since
            // no check is repeated here.
            sb.Append("  ProperShippingName: ").Append(ProperShippingName).Append("\n");
            sb.Append("  AdditionalDescription: ").Append(AdditionalDescription).Append("\n");
            sb.Append("  PackagingGroupType: ").Append(PackagingGroupType).Append("\n");
            sb.Append("  PackagingInstructionCode: ").Append(PackagingInstructionCode).Append("\n");
            sb.Append("  EmergencyPhone: ").Append(EmergencyPhone).Append("\n");
            sb.Append("  EmergencyContact: ").Append(EmergencyContact).Append("\n");
            sb.Append("  ReportableQuantity: ").Append(ReportableQuantity).Append("\n");
            sb.Append("  RegulationSet: ").Append(RegulationSet).Append("\n");
            sb.Append("  TransportationMode: ").Append(TransportationMode).Append("\n");
            sb.Append("  CommodityRegulatedLevelCode: ").Append(CommodityRegulatedLevelCode).Append("\n");
            sb.Append("  TransportCategory: ").Append(TransportCategory).Append("\n");
            sb.Append("  TunnelRestrictionCode: ").Append(TunnelRestrictionCode).Append("\n");
            sb.Append("  ChemicalRecordIdentifier: ").Append(ChemicalRecordIdentifier).Append("\n");
            sb.Append("  LocalTechnicalName: ").Append(LocalTechnicalName).Append("\n");
            sb.Append("  LocalProperShippingName: ").Append(LocalProperShippingName).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON presentation of the object
        /// </summary>
        /// <returns>JSON presentation of the object</returns>
        public virtual string ToJson()
        {
            // Null fields are left out of the JSON, including required ones that were cleared
            // after construction.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Null and other types give false through the typed overload.
            return this.Equals(input as PackageServiceOptionsHazMat);
        }

        /// <summary>
        /// Returns true if PackageServiceOptionsHazMat instances are equal
        /// </summary>
        /// <param name="input">Instance of PackageServiceOptionsHazMat to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PackageServiceOptionsHazMat input)
        {
            if (input == null)
                return false;

            // All thirty fields must match by exact string content, with both-null counting as
            // equal; one differing field makes the objects unequal.
            return 
                (
                    this.PackagingTypeQuantity == input.PackagingTypeQuantity ||
                    (this.PackagingTypeQuantity != null &&
                    this.PackagingTypeQuantity.Equals(input.PackagingTypeQuantity))
                ) && 
                (
                    this.RecordIdentifier1 == input.RecordIdentifier1 ||
                    (this.RecordIdentifier1 != null &&
                    this.RecordIdentifier1.Equals(input.RecordIdentifier1))
                ) && 
                (
                    this.RecordIdentifier2 == input.RecordIdentifier2 ||
                    (this.RecordIdentifier2 != null &&
                    this.RecordIdentifier2.Equals(input.RecordIdentifier2))
                ) && 
                (
                    this.RecordIdentifier3 == input.RecordIdentifier3 ||
                    (this.RecordIdentifier3 != null &&
                    this.RecordIdentifier3.Equals(input.RecordIdentifier3))
                ) && 
                (
                    this.SubRiskClass == input.SubRiskClass ||
                    (this.SubRiskClass != null &&
                    this.SubRiskClass.Equals(input.SubRiskClass))
                ) && 
                (
                    this.ADRItemNumber == input.ADRItemNumber ||
                    (this.ADRItemNumber != null &&
                    this.ADRItemNumber.Equals(input.ADRItemNumber))
                ) && 
                (
                    this.ADRPackingGroupLetter == input.ADRPackingGroupLetter ||
                    (this.ADRPackingGroupLetter != null &&
                    this.ADRPackingGroupLetter.Equals(input.ADRPackingGroupLetter))
                ) && 
                (
                    this.TechnicalName == input.TechnicalName ||
                    (this.TechnicalName != null &&
                    this.TechnicalName.Equals(input.TechnicalName))
                ) && 
                (
                    this.HazardLabelRequired == input.HazardLabelRequired ||
                    (this.HazardLabelRequired != null &&
                    this.HazardLabelRequired.Equals(input.HazardLabelRequired))
                ) && 
                (
                    this.ClassDivisionNumber == input.ClassDivisionNumber ||
                    (this.ClassDivisionNumber != null &&
                    this.ClassDivisionNumber.Equals(input.ClassDivisionNumber))
                ) && 
                (
                    this.ReferenceNumber == input.ReferenceNumber ||
                    (this.ReferenceNumber != null &&
                    this.ReferenceNumber.Equals(input.ReferenceNumber))
                ) && 
                (
                    this.Quantity == input.Quantity ||
                    (this.Quantity != null &&
                    this.Quantity.Equals(input.Quantity))
                ) && 
                (
                    this.UOM == input.UOM ||
                    (this.UOM != null &&
                    this.UOM.Equals(input.UOM))
                ) && 
                (
                    this.PackagingType == input.PackagingType ||
                    (this.PackagingType != null &&
                    this.PackagingType.Equals(input.PackagingType))
                ) && 
                (
                    this.IDNumber == input.IDNumber ||
                    (this.IDNumber != null &&
                    this.IDNumber.Equals(input.IDNumber))
                ) && 
                (
                    this.ProperShippingName == input.ProperShippingName ||
                    (this.ProperShippingName != null &&
                    this.ProperShippingName.Equals(input.ProperShippingName))
                ) && 
                (
                    this.AdditionalDescription == input.AdditionalDescription ||
                    (this.AdditionalDescription != null &&
                    this.AdditionalDescription.Equals(input.AdditionalDescription))
                ) && 
                (
                    this.PackagingGroupType == input.PackagingGroupType ||
                    (this.PackagingGroupType != null &&
                    this.PackagingGroupType.Equals(input.PackagingGroupType))
                ) && 
                (
                    this.PackagingInstructionCode == input.PackagingInstructionCode ||
                    (this.PackagingInstructionCode != null &&
                    this.PackagingInstructionCode.Equals(input.PackagingInstructionCode))
                ) && 
                (
                    this.EmergencyPhone == input.EmergencyPhone ||
                    (this.EmergencyPhone != null &&
                    this.EmergencyPhone.Equals(input.EmergencyPhone))
                ) && 
                (
                    this.EmergencyContact == input.EmergencyContact ||
                    (this.EmergencyContact != null &&
                    this.EmergencyContact.Equals(input.EmergencyContact))
                ) && 
                (
                    this.ReportableQuantity == input.ReportableQuantity ||
                    (this.ReportableQuantity != null &&
                    this.ReportableQuantity.Equals(input.ReportableQuantity))
                ) && 
                (
                    this.RegulationSet == input.RegulationSet ||
                    (this.RegulationSet != null &&
                    this.RegulationSet.Equals(input.RegulationSet))
                ) && 
                (
                    this.TransportationMode == input.TransportationMode ||
                    (this.TransportationMode != null &&
                    this.TransportationMode.Equals(input.TransportationMode))
                ) && 
                (
                    this.CommodityRegulatedLevelCode == input.CommodityRegulatedLevelCode ||
                    (this.CommodityRegulatedLevelCode != null &&
                    this.CommodityRegulatedLevelCode.Equals(input.CommodityRegulatedLevelCode))
                ) && 
                (
                    this.TransportCategory == input.TransportCategory ||
                    (this.TransportCategory != null &&
                    this.TransportCategory.Equals(input.TransportCategory))
                ) && 
                (
                    this.TunnelRestrictionCode == input.TunnelRestrictionCode ||
                    (this.TunnelRestrictionCode != null &&
                    this.TunnelRestrictionCode.Equals(input.TunnelRestrictionCode))
                ) && 
                (
                    this.ChemicalRecordIdentifier == input.ChemicalRecordIdentifier ||
                    (this.ChemicalRecordIdentifier != null &&
                    this.ChemicalRecordIdentifier.Equals(input.ChemicalRecordIdentifier))
                ) && 
                (
                    this.LocalTechnicalName == input.LocalTechnicalName ||
                    (this.LocalTechnicalName != null &&
                    this.LocalTechnicalName.Equals(input.LocalTechnicalName))
                ) && 
                (
                    this.LocalProperShippingName == input.LocalProperShippingName ||
                    (this.LocalProperShippingName != null &&
                    this.LocalProperShippingName.Equals(input.LocalProperShippingName))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // With thirty fields the running product overflows regularly, and unchecked lets it
            // wrap instead of throwing.
            unchecked // Overflow is fine, just wrap
            {
                // Each non-null field multiplies the running value by 59 before adding its hash,
                // so the order of the checks must match the equality fields to keep hashing stable
                // across changes.
                int hashCode = 41;
                if (this.PackagingTypeQuantity != null)
                    hashCode = hashCode * 59 + this.PackagingTypeQuantity.GetHashCode();
                if (this.RecordIdentifier1 != null)
                    hashCode = hashCode * 59 + this.RecordIdentifier1.GetHashCode();
                if (this.RecordIdentifier2 != null)
                    hashCode = hashCode * 59 + this.RecordIdentifier2.GetHashCode();
                if (this.RecordIdentifier3 != null)
                    hashCode = hashCode * 59 + this.RecordIdentifier3.GetHashCode();
                if (this.SubRiskClass != null)
                    hashCode = hashCode * 59 + this.SubRiskClass.GetHashCode();
                if (this.ADRItemNumber != null)
                    hashCode = hashCode * 59 + this.ADRItemNumber.GetHashCode();
                if (this.ADRPackingGroupLetter != null)
                    hashCode = hashCode * 59 + this.ADRPackingGroupLetter.GetHashCode();
                if (this.TechnicalName != null)
                    hashCode = hashCode * 59 + this.TechnicalName.GetHashCode();
                if (this.HazardLabelRequired != null)
                    hashCode = hashCode * 59 + this.HazardLabelRequired.GetHashCode();
                if (this.ClassDivisionNumber != null)
                    hashCode = hashCode * 59 + this.ClassDivisionNumber.GetHashCode();
                if (this.ReferenceNumber != null)
                    hashCode = hashCode * 59 + this.ReferenceNumber.GetHashCode();
                if (this.Quantity != null)
                    hashCode = hashCode * 59 + this.Quantity.GetHashCode();
                if (this.UOM != null)
                    hashCode = hashCode * 59 + this.UOM.GetHashCode();
                if (this.PackagingType != null)
                    hashCode = hashCode * 59 + this.PackagingType.GetHashCode();
                if (this.IDNumber != null)
                    hashCode = hashCode * 59 + this.IDNumber.GetHashCode();
                if (this.ProperShippingName != null)
                    hashCode = hashCode * 59 + this.ProperShippingName.GetHashCode();
                if (this.AdditionalDescription != null)
                    hashCode = hashCode * 59 + this.AdditionalDescription.GetHashCode();
                if (this.PackagingGroupType != null)
                    hashCode = hashCode * 59 + this.PackagingGroupType.GetHashCode();
                if (this.PackagingInstructionCode != null)
                    hashCode = hashCode * 59 + this.PackagingInstructionCode.GetHashCode();
                if (this.EmergencyPhone != null)
                    hashCode = hashCode * 59 + this.EmergencyPhone.GetHashCode();
                if (this.EmergencyContact != null)
                    hashCode = hashCode * 59 + this.EmergencyContact.GetHashCode();
                if (this.ReportableQuantity != null)
                    hashCode = hashCode * 59 + this.ReportableQuantity.GetHashCode();
                if (this.RegulationSet != null)
                    hashCode = hashCode * 59 + this.RegulationSet.GetHashCode();
                if (this.TransportationMode != null)
                    hashCode = hashCode * 59 + this.TransportationMode.GetHashCode();
                if (this.CommodityRegulatedLevelCode != null)
                    hashCode = hashCode * 59 + this.CommodityRegulatedLevelCode.GetHashCode();
                if (this.TransportCategory != null)
                    hashCode = hashCode * 59 + this.TransportCategory.GetHashCode();
                if (this.TunnelRestrictionCode != null)
                    hashCode = hashCode * 59 + this.TunnelRestrictionCode.GetHashCode();
                if (this.ChemicalRecordIdentifier != null)
                    hashCode = hashCode * 59 + this.ChemicalRecordIdentifier.GetHashCode();
                if (this.LocalTechnicalName != null)
                    hashCode = hashCode * 59 + this.LocalTechnicalName.GetHashCode();
                if (this.LocalProperShippingName != null)
                    hashCode = hashCode * 59 + this.LocalProperShippingName.GetHashCode();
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
            // The constructor's null checks are the only validation; this method always returns an
            // empty result.
            yield break;
        }
    }
}
