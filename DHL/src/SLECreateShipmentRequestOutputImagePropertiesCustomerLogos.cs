using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IO.Swagger.Model
{
    /// <summary>
    /// SLECreateShipmentRequestOutputImagePropertiesCustomerLogos
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestOutputImagePropertiesCustomerLogos : IEquatable<SLECreateShipmentRequestOutputImagePropertiesCustomerLogos>, IValidatableObject
    {
        /// <summary>
        /// Gets or Sets FileFormat
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum FileFormatEnum 
        {

            /// <summary>
            /// Enum PNG for value: PNG
            /// </summary>
            [EnumMember(Value = "PNG")]
            PNG = 1,

            /// <summary>
            /// Enum GIF for value: GIF
            /// </summary>
            [EnumMember(Value = "GIF")]
            GIF = 2,

            /// <summary>
            /// Enum JPEG for value: JPEG
            /// </summary>
            [EnumMember(Value = "JPEG")]
            JPEG = 3,

            /// <summary>
            /// Enum JPG for value: JPG
            /// </summary>
            [EnumMember(Value = "JPG")]
            JPG = 4

        }

        /// <summary>
        /// Gets or Sets FileFormat
        /// </summary>
        [DataMember(Name="fileFormat", EmitDefaultValue=false)]
        public FileFormatEnum FileFormat { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SLECreateShipmentRequestOutputImagePropertiesCustomerLogos" /> class.
        /// </summary>
        /// <param name="fileFormat">fileFormat.</param>
        /// <param name="content">content.</param>
        public SLECreateShipmentRequestOutputImagePropertiesCustomerLogos(FileFormatEnum fileFormat = default(FileFormatEnum), string content = null)
        {
            // FileFormat defaults to 0, which names no member, and EmitDefaultValue=false drops it
            // from the JSON. JPEG and JPG are separate members with separate wire strings, so
            // Equals and GetHashCode treat them as different formats.
            this.FileFormat = fileFormat;
            this.Content = content;
        }
        
        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name="content", EmitDefaultValue=false)]
        public string Content { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SLECreateShipmentRequestOutputImagePropertiesCustomerLogos {\n");
            // The member names here match their wire strings exactly, including the upper case, so
            // ToString and the JSON show the same text.
            sb.Append("  FileFormat: ").Append(FileFormat).Append("\n");
            sb.Append("  Content: ").Append(Content).Append("\n");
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
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SLECreateShipmentRequestOutputImagePropertiesCustomerLogos);
        }

        /// <summary>
        /// Returns true if SLECreateShipmentRequestOutputImagePropertiesCustomerLogos instances are equal
        /// </summary>
        /// <param name="input">Instance of SLECreateShipmentRequestOutputImagePropertiesCustomerLogos to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SLECreateShipmentRequestOutputImagePropertiesCustomerLogos input)
        {
            if (input == null)
                return false;

            // FileFormat compares by its numeric value. Content compares ordinally and
            // case-sensitively, and null matches only null.
            return 
                (
                    this.FileFormat == input.FileFormat ||
                    this.FileFormat.Equals(input.FileFormat)
                ) && 
                (
                    this.Content == input.Content ||
                    (this.Content != null &&
                    this.Content.Equals(input.Content))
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
                // Example: with FileFormat PNG (1) and Content null, the result is 41 * 59 + 1 =
                // 2420.
                var hashCode = 41;
                    hashCode = (hashCode * 59) + this.FileFormat.GetHashCode();
                if (this.Content != null)
                    hashCode = (hashCode * 59) + this.Content.GetHashCode();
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
            // Always reports no errors. Content is passed through unchecked, whatever FileFormat
            // says.
            yield break;
        }
    }

}
