using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Container for shipment results Form information.
    /// </summary>
    [DataContract]
    public class ShipmentResultsForm : IEquatable<ShipmentResultsForm>, IValidatableObject
    { 

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentResultsForm" /> class.
        /// </summary>
        /// <param name="code">Indicates form code. (required).</param>
        /// <param name="description">Indicates form description. (required).</param>
        /// <param name="image">Container for form image information..</param>
        /// <param name="formGroupId">Indicates shipment group number about a form..</param>
        /// <param name="formGroupIdName">Name of the FormGroupId..</param>
        public ShipmentResultsForm(string code = default(string), string description = default(string), FormImage image = default(FormImage), string formGroupId = default(string), string formGroupIdName = default(string))
        {
            // to ensure "code" is required (not null)
            if (code == null)
            {
                // Deserialization goes through this constructor because there is no parameterless
                // one, so a response missing Code fails here instead of producing a form with no
                // code.
                throw new InvalidDataException("code is a required property for ShipmentResultsForm and cannot be null");
            }
            else
            {
                // Code and Description are only checked for null, so an empty string passes.
                this.Code = code;
            }

            // to ensure "description" is required (not null)
            if (description == null)
            {
                throw new InvalidDataException("description is a required property for ShipmentResultsForm and cannot be null");
            }
            else
            {
                this.Description = description;
            }

            // Image, FormGroupId and FormGroupIdName are optional and may stay null. Null values
            // are left out of the JSON because EmitDefaultValue is false.
            this.Image = image;
            this.FormGroupId = formGroupId;
            this.FormGroupIdName = formGroupIdName;
        }

        /// <summary>
        /// Indicates form code.
        /// </summary>
        /// <value>Indicates form code.</value>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public string Code { get; set; }

        /// <summary>
        /// Indicates form description.
        /// </summary>
        /// <value>Indicates form description.</value>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Container for form image information.
        /// </summary>
        /// <value>Container for form image information.</value>
        [DataMember(Name="Image", EmitDefaultValue=false)]
        public FormImage Image { get; set; }

        /// <summary>
        /// Indicates shipment group number about a form.
        /// </summary>
        /// <value>Indicates shipment group number about a form.</value>
        [DataMember(Name="FormGroupId", EmitDefaultValue=false)]
        public string FormGroupId { get; set; }

        /// <summary>
        /// Name of the FormGroupId.
        /// </summary>
        /// <value>Name of the FormGroupId.</value>
        [DataMember(Name="FormGroupIdName", EmitDefaultValue=false)]
        public string FormGroupIdName { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null member is written as an empty value after its label, since
            // StringBuilder.Append of null adds nothing.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsForm {\n");
            sb.Append("  Code: ").Append(Code).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Image: ").Append(Image).Append("\n");
            sb.Append("  FormGroupId: ").Append(FormGroupId).Append("\n");
            sb.Append("  FormGroupIdName: ").Append(FormGroupIdName).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Uses indented formatting. Members marked JsonIgnore in other models never appear in
            // this output.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // If obj is null or of another type, the cast gives null, and the typed Equals returns
            // false.
            return this.Equals(obj as ShipmentResultsForm);
        }

        /// <summary>
        /// Returns true if ShipmentResultsForm instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentResultsForm to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsForm other)
        {
            if (other == null)
                return false;

            // Each member matches when both sides are null, both are the same reference, or the
            // left side's Equals agrees. If this member is null and the other is not, that member
            // does not match. Any member added here must also be added to GetHashCode, or equal
            // objects could hash differently.
            return 
                (
                    this.Code == other.Code ||
                    this.Code != null &&
                    this.Code.Equals(other.Code)
                ) && 
                (
                    this.Description == other.Description ||
                    this.Description != null &&
                    this.Description.Equals(other.Description)
                ) && 
                (
                    this.Image == other.Image ||
                    this.Image != null &&
                    this.Image.Equals(other.Image)
                ) && 
                (
                    this.FormGroupId == other.FormGroupId ||
                    this.FormGroupId != null &&
                    this.FormGroupId.Equals(other.FormGroupId)
                ) && 
                (
                    this.FormGroupIdName == other.FormGroupIdName ||
                    this.FormGroupIdName != null &&
                    this.FormGroupIdName.Equals(other.FormGroupIdName)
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
                // The hash starts at 41, and each non-null member folds in as hash * 59 +
                // memberHash. With only Code set and a code hash of 7, the result is 41 * 59 + 7 =
                // 2426. Null members are skipped, so the order of the checks below changes the
                // result.
                int hashCode = 41;
                if (this.Code != null)
                    hashCode = hashCode * 59 + this.Code.GetHashCode();
                if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
                if (this.Image != null)
                    hashCode = hashCode * 59 + this.Image.GetHashCode();
                if (this.FormGroupId != null)
                    hashCode = hashCode * 59 + this.FormGroupId.GetHashCode();
                if (this.FormGroupIdName != null)
                    hashCode = hashCode * 59 + this.FormGroupIdName.GetHashCode();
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
            // There are no property-level rules, so validation always reports success.
            yield break;
        }
    }

}
