using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using SwaggerDateConverter = IO.Swagger.Client.SwaggerDateConverter;

namespace IO.Swagger.Model
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
        public class SLECreateShipmentRequestContent :  IEquatable<SLECreateShipmentRequestContent>, IValidatableObject
    {
        /// <summary>
        /// Incoterms are a set of commercial contract rules and responsibilities used in international trade, established by the International Chamber of Commerce.           &lt;br />Applicable to: &lt;br />&lt;li>International shipments.&lt;/li>&lt;li>Shipments originating in Mexico, to be delivered to the U.S. if both sender and receiver are using B2B accounts.&lt;/li>
        /// </summary>
        /// <value>Incoterms are a set of commercial contract rules and responsibilities used in international trade, established by the International Chamber of Commerce.           &lt;br />Applicable to: &lt;br />&lt;li>International shipments.&lt;/li>&lt;li>Shipments originating in Mexico, to be delivered to the U.S. if both sender and receiver are using B2B accounts.&lt;/li></value>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum IncotermEnum
        {
            /// <summary>
            /// Enum EXW for value: EXW
            /// </summary>
            [EnumMember(Value = "EXW")]
            EXW = 1,

            /// <summary>
            /// Enum FCA for value: FCA
            /// </summary>
            [EnumMember(Value = "FCA")]
            FCA = 2,

            /// <summary>
            /// Enum CPT for value: CPT
            /// </summary>
            [EnumMember(Value = "CPT")]
            CPT = 3,

            /// <summary>
            /// Enum CIP for value: CIP
            /// </summary>
            [EnumMember(Value = "CIP")]
            CIP = 4,

            /// <summary>
            /// Enum DPU for value: DPU
            /// </summary>
            [EnumMember(Value = "DPU")]
            DPU = 5,

            /// <summary>
            /// Enum DAP for value: DAP
            /// </summary>
            [EnumMember(Value = "DAP")]
            DAP = 6,

            /// <summary>
            /// Enum DDP for value: DDP
            /// </summary>
            [EnumMember(Value = "DDP")]
            DDP = 7,

            /// <summary>
            /// Enum FAS for value: FAS
            /// </summary>
            [EnumMember(Value = "FAS")]
            FAS = 8,

            /// <summary>
            /// Enum FOB for value: FOB
            /// </summary>
            [EnumMember(Value = "FOB")]
            FOB = 9,

            /// <summary>
            /// Enum CFR for value: CFR
            /// </summary>
            [EnumMember(Value = "CFR")]
            CFR = 10,

            /// <summary>
            /// Enum CIF for value: CIF
            /// </summary>
            [EnumMember(Value = "CIF")]
            CIF = 11,

            /// <summary>
            /// Enum DAF for value: DAF
            /// </summary>
            [EnumMember(Value = "DAF")]
            DAF = 12,

            /// <summary>
            /// Enum DAT for value: DAT
            /// </summary>
            [EnumMember(Value = "DAT")]
            DAT = 13,

            /// <summary>
            /// Enum DDU for value: DDU
            /// </summary>
            [EnumMember(Value = "DDU")]
            DDU = 14,

            /// <summary>
            /// Enum DEQ for value: DEQ
            /// </summary>
            [EnumMember(Value = "DEQ")]
            DEQ = 15,

            /// <summary>
            /// Enum DES for value: DES
            /// </summary>
            [EnumMember(Value = "DES")]
            DES = 16
        }

        /// <summary>
        /// Gets or Sets Incoterm
        /// </summary>
        [DataMember(Name="incoterm", EmitDefaultValue=false)]
        public IncotermEnum Incoterm { get; set; }

        /// <summary>
        /// Defines UnitOfMeasurement
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum UnitOfMeasurementEnum
        {
            /// <summary>
            /// Enum Metric for value: metric
            /// </summary>
            [EnumMember(Value = "metric")]
            Metric = 1,

            /// <summary>
            /// Enum Imperial for value: imperial
            /// </summary>
            [EnumMember(Value = "imperial")]
            Imperial = 2
        }

        /// <summary>
        /// Gets or Sets UnitOfMeasurement
        /// </summary>
        [DataMember(Name="unitOfMeasurement", EmitDefaultValue=false)]
        public UnitOfMeasurementEnum UnitOfMeasurement { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SLECreateShipmentRequestContent" /> class.
        /// </summary>
        /// <param name="packages">packages.</param>
        /// <param name="isCustomsDeclarable">isCustomsDeclarable.</param>
        /// <param name="declaredValue">declaredValue.</param>
        /// <param name="declaredValueCurrency">useASCIICharacters 255.</param>
        /// <param name="exportDeclaration">exportDeclaration.</param>
        /// <param name="description">useASCIICharacters 70.</param>
        /// <param name="uSFilingTypeValue">useASCIICharacters 10.</param>
        /// <param name="incoterm">Incoterms are a set of commercial contract rules and responsibilities used in international trade, established by the International Chamber of Commerce.           &lt;br />Applicable to: &lt;br />&lt;li>International shipments.&lt;/li>&lt;li>Shipments originating in Mexico, to be delivered to the U.S. if both sender and receiver are using B2B accounts.&lt;/li>.</param>
        /// <param name="unitOfMeasurement">unitOfMeasurement.</param>
        public SLECreateShipmentRequestContent(List<SLEPackage> packages = null, bool? isCustomsDeclarable = null, decimal? declaredValue = null, string declaredValueCurrency = null, SLECreateShipmentRequestContentExportDeclaration exportDeclaration = null, string description = null, string uSFilingTypeValue = null, IncotermEnum incoterm = default(IncotermEnum), UnitOfMeasurementEnum unitOfMeasurement = default(UnitOfMeasurementEnum))
        {
            // The list reference is stored as passed, not copied, so later changes the caller
            // makes to it show up in this object, in its JSON and in equality checks.
            this.Packages = packages;
            this.IsCustomsDeclarable = isCustomsDeclarable;
            this.Description = description;
            // Incoterm and UnitOfMeasurement are plain enums whose members start at 1. When the
            // caller passes nothing they hold 0, and EmitDefaultValue=false makes Newtonsoft leave
            // a 0 out of the JSON entirely. Any named member is written as its EnumMember string,
            // such as "EXW" or "imperial".
            this.Incoterm = incoterm;
            this.UnitOfMeasurement = unitOfMeasurement;
            // A nullable value is omitted only when null. An explicit 0 declared value or a false
            // IsCustomsDeclarable is still written, because neither equals null, the default of a
            // nullable type.
            this.DeclaredValue = declaredValue;
            this.DeclaredValueCurrency = declaredValueCurrency;
            this.ExportDeclaration = exportDeclaration;
            this.USFilingTypeValue = uSFilingTypeValue;
        }

        /// <summary>
        /// Gets or Sets Packages
        /// </summary>
        [DataMember(Name="packages", EmitDefaultValue=false)]
        public List<SLEPackage> Packages { get; set; }

        /// <summary>
        /// Gets or Sets IsCustomsDeclarable
        /// </summary>
        [DataMember(Name="isCustomsDeclarable", EmitDefaultValue=false)]
        public bool? IsCustomsDeclarable { get; set; }

        /// <summary>
        /// Gets or Sets DeclaredValue
        /// </summary>
        [DataMember(Name="declaredValue", EmitDefaultValue=false)]
        public decimal? DeclaredValue { get; set; }

        /// <summary>
        /// useASCIICharacters 255
        /// </summary>
        /// <value>useASCIICharacters 255</value>
        [DataMember(Name="declaredValueCurrency", EmitDefaultValue=false)]
        public string DeclaredValueCurrency { get; set; }

        /// <summary>
        /// Gets or Sets ExportDeclaration
        /// </summary>
        [DataMember(Name="exportDeclaration", EmitDefaultValue=false)]
        public SLECreateShipmentRequestContentExportDeclaration ExportDeclaration { get; set; }


        /// <summary>
        /// useASCIICharacters 70
        /// </summary>
        /// <value>useASCIICharacters 70</value>
        [DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// useASCIICharacters 10
        /// </summary>
        /// <value>useASCIICharacters 10</value>
        [DataMember(Name="USFilingTypeValue", EmitDefaultValue=false)]
        public string USFilingTypeValue { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Debug text only. Enums print their member name, so Metric prints "Metric", not the
            // JSON string "metric". Null properties print nothing after their label.
            var sb = new StringBuilder();
            sb.Append("class SLECreateShipmentRequestContent {\n");
            // Appending a List writes its type name, not its contents, so individual packages
            // never appear in this text.
            sb.Append("  Packages: ").Append(Packages).Append("\n");
            sb.Append("  IsCustomsDeclarable: ").Append(IsCustomsDeclarable).Append("\n");
            sb.Append("  DeclaredValue: ").Append(DeclaredValue).Append("\n");
            sb.Append("  DeclaredValueCurrency: ").Append(DeclaredValueCurrency).Append("\n");
            // The nested declaration's own ToString runs here, so its multi-line block is embedded
            // under this label.
            sb.Append("  ExportDeclaration: ").Append(ExportDeclaration).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  USFilingTypeValue: ").Append(USFilingTypeValue).Append("\n");
            sb.Append("  Incoterm: ").Append(Incoterm).Append("\n");
            sb.Append("  UnitOfMeasurement: ").Append(UnitOfMeasurement).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Indented output. Null properties and unset enums (value 0) are left out, as their
            // DataMember attributes require.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any argument that is null or not of this type gives false through the "as" cast.
            return this.Equals(input as SLECreateShipmentRequestContent);
        }

        /// <summary>
        /// Returns true if SLECreateShipmentRequestContent instances are equal
        /// </summary>
        /// <param name="input">Instance of SLECreateShipmentRequestContent to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SLECreateShipmentRequestContent input)
        {
            if (input == null)
                return false;

            // Two nulls count as equal in every clause. Strings compare ordinally and
            // case-sensitively, so "usd" and "USD" differ. Decimals compare by value, so 1.0 and
            // 1.00 are equal. Packages must match element by element in the same order, and a null
            // list never equals an empty one.
            return 
                (
                    this.Packages == input.Packages ||
                    this.Packages != null &&
                    input.Packages != null &&
                    this.Packages.SequenceEqual(input.Packages)
                ) && 
                (
                    this.IsCustomsDeclarable == input.IsCustomsDeclarable ||
                    (this.IsCustomsDeclarable != null &&
                    this.IsCustomsDeclarable.Equals(input.IsCustomsDeclarable))
                ) && 
                (
                    this.DeclaredValue == input.DeclaredValue ||
                    (this.DeclaredValue != null &&
                    this.DeclaredValue.Equals(input.DeclaredValue))
                ) && 
                (
                    this.DeclaredValueCurrency == input.DeclaredValueCurrency ||
                    (this.DeclaredValueCurrency != null &&
                    this.DeclaredValueCurrency.Equals(input.DeclaredValueCurrency))
                ) && 
                (
                    this.ExportDeclaration == input.ExportDeclaration ||
                    (this.ExportDeclaration != null &&
                    this.ExportDeclaration.Equals(input.ExportDeclaration))
                ) && 
                (
                    this.Description == input.Description ||
                    (this.Description != null &&
                    this.Description.Equals(input.Description))
                ) && 
                (
                    this.USFilingTypeValue == input.USFilingTypeValue ||
                    (this.USFilingTypeValue != null &&
                    this.USFilingTypeValue.Equals(input.USFilingTypeValue))
                ) && 
                (
                    this.Incoterm == input.Incoterm ||
                    this.Incoterm.Equals(input.Incoterm)
                ) && 
                (
                    this.UnitOfMeasurement == input.UnitOfMeasurement ||
                    this.UnitOfMeasurement.Equals(input.UnitOfMeasurement)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Each non-null field is folded in as hash * 59 + fieldHash, starting from 41. The
            // arithmetic may wrap past int range without throwing.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.Packages != null)
                    foreach (var item in this.Packages)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.IsCustomsDeclarable != null)
                    hashCode = hashCode * 59 + this.IsCustomsDeclarable.GetHashCode();
                if (this.DeclaredValue != null)
                    hashCode = hashCode * 59 + this.DeclaredValue.GetHashCode();
                if (this.DeclaredValueCurrency != null)
                    hashCode = hashCode * 59 + this.DeclaredValueCurrency.GetHashCode();
                if (this.ExportDeclaration != null)
                    hashCode = hashCode * 59 + this.ExportDeclaration.GetHashCode();
                if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
                if (this.USFilingTypeValue != null)
                    hashCode = hashCode * 59 + this.USFilingTypeValue.GetHashCode();
                // Both enums are always folded in, even when 0. With every nullable field null,
                // Incoterm EXW (1) and Metric (1) give (41 * 59 + 1) * 59 + 1 = 142781.
                hashCode = hashCode * 59 + this.Incoterm.GetHashCode();
                hashCode = hashCode * 59 + this.UnitOfMeasurement.GetHashCode();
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
            // Yields no results, so DataAnnotations validation of this object always passes. The
            // ASCII length notes on the properties are not checked here.
            yield break;
        }
    }
}
