using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using SwaggerDateConverter = UPSAPI.Client.SwaggerDateConverter;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Shipment Request Label Specification.
    /// </summary>
    [DataContract]
    public class ShipmentRequestLabelSpecification : IEquatable<ShipmentRequestLabelSpecification>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentRequestLabelSpecification" /> class.
        /// </summary>
        /// <param name="labelImageFormat">labelImageFormat.</param>
        /// <param name="hTTPUserAgent">Supports the context where the user is printing labels from a location where Internet access is not available. Set the attribute value to Mozilla/4.5 (compatible; MSIE 6.0; Windows NT 5.0) to generate a Web Page UniversalRecordForm (URF) for each package..</param>
        /// <param name="labelStockSize">labelStockSize.</param>
        /// <param name="instruction">instruction.</param>
        /// <param name="characterSet">characterSet.</param>
        public ShipmentRequestLabelSpecification(LabelSpecificationLabelImageFormat labelImageFormat = null, string hTTPUserAgent = null, LabelSpecificationLabelStockSize labelStockSize = null, List<LabelSpecificationInstruction> instruction = null, string characterSet = null)
        {
            // The null checks make no difference at construction, because a skipped assignment
            // leaves the property at its default of null anyway.
            if (labelImageFormat != null)
            {
                this.LabelImageFormat = labelImageFormat;
            }
            if (labelStockSize != null)
            {
                this.LabelStockSize = labelStockSize;
            }
            // These three are assigned without a check, so a null argument stores null, and
            // serialization then leaves the member out because EmitDefaultValue is false.
            this.HTTPUserAgent = hTTPUserAgent;
            // The caller's list is stored as given, so changes the caller makes to it later show
            // up in this object.
            this.Instruction = instruction;
            this.CharacterSet = characterSet;
        }
        
        /// <summary>
        /// Gets or Sets LabelImageFormat
        /// </summary>
        [DataMember(Name="LabelImageFormat", EmitDefaultValue=false)]
        public LabelSpecificationLabelImageFormat LabelImageFormat { get; set; }

        /// <summary>
        /// Supports the context where the user is printing labels from a location where Internet access is not available. Set the attribute value to Mozilla/4.5 (compatible; MSIE 6.0; Windows NT 5.0) to generate a Web Page UniversalRecordForm (URF) for each package.
        /// </summary>
        /// <value>Supports the context where the user is printing labels from a location where Internet access is not available. Set the attribute value to Mozilla/4.5 (compatible; MSIE 6.0; Windows NT 5.0) to generate a Web Page UniversalRecordForm (URF) for each package.</value>
        [DataMember(Name="HTTPUserAgent", EmitDefaultValue=false)]
        public string HTTPUserAgent { get; set; }

        /// <summary>
        /// Gets or Sets LabelStockSize
        /// </summary>
        [DataMember(Name="LabelStockSize", EmitDefaultValue=false)]
        public LabelSpecificationLabelStockSize LabelStockSize { get; set; }

        /// <summary>
        /// Gets or Sets Instruction
        /// </summary>
        [DataMember(Name="Instruction", EmitDefaultValue=false)]
        public List<LabelSpecificationInstruction> Instruction { get; set; }

        /// <summary>
        /// Gets or Sets CharacterSet
        /// </summary>
        [DataMember(Name="CharacterSet", EmitDefaultValue=false)]
        public string CharacterSet { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ShipmentRequestLabelSpecification {\n");
            // A null member appends nothing, so the line still appears, ending right after the
            // colon.
            sb.Append("  LabelImageFormat: ").Append(LabelImageFormat).Append("\n");
            sb.Append("  HTTPUserAgent: ").Append(HTTPUserAgent).Append("\n");
            sb.Append("  LabelStockSize: ").Append(LabelStockSize).Append("\n");
            // StringBuilder.Append(object) calls ToString on the list, which prints the list's
            // type name rather than its items.
            sb.Append("  Instruction: ").Append(Instruction).Append("\n");
            sb.Append("  CharacterSet: ").Append(CharacterSet).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ShipmentRequestLabelSpecification);
        }

        /// <summary>
        /// Returns true if ShipmentRequestLabelSpecification instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentRequestLabelSpecification to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentRequestLabelSpecification input)
        {
            if (input == null)
                return false;

            // Two members match when both are null or when Equals holds on them. A null on this
            // side with a value on the other side is never equal.
            return 
                (
                    this.LabelImageFormat == input.LabelImageFormat ||
                    (this.LabelImageFormat != null &&
                    this.LabelImageFormat.Equals(input.LabelImageFormat))
                ) && 
                (
                    this.HTTPUserAgent == input.HTTPUserAgent ||
                    (this.HTTPUserAgent != null &&
                    this.HTTPUserAgent.Equals(input.HTTPUserAgent))
                ) && 
                (
                    this.LabelStockSize == input.LabelStockSize ||
                    (this.LabelStockSize != null &&
                    this.LabelStockSize.Equals(input.LabelStockSize))
                ) && 
                (
                    this.Instruction == input.Instruction ||
                    this.Instruction != null &&
                    input.Instruction != null &&
                    this.Instruction.SequenceEqual(input.Instruction)
                ) && 
                (
                    this.CharacterSet == input.CharacterSet ||
                    (this.CharacterSet != null &&
                    this.CharacterSet.Equals(input.CharacterSet))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Each member that is not null folds into the hash as hash * 59 + member hash,
            // starting from 41. With only CharacterSet set to a string whose hash is 7, the result
            // is 41 * 59 + 7 = 2426.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.LabelImageFormat != null)
                    hashCode = hashCode * 59 + this.LabelImageFormat.GetHashCode();
                if (this.HTTPUserAgent != null)
                    hashCode = hashCode * 59 + this.HTTPUserAgent.GetHashCode();
                if (this.LabelStockSize != null)
                    hashCode = hashCode * 59 + this.LabelStockSize.GetHashCode();
                // The list is hashed item by item, as Equals compares it. Two equal objects
                // holding separate but matching lists therefore hash the same.
                if (this.Instruction != null)
                    foreach (var item in this.Instruction)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.CharacterSet != null)
                    hashCode = hashCode * 59 + this.CharacterSet.GetHashCode();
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
            // No rules are checked here, so validation always succeeds for this type.
            yield break;
        }
    }

}
