using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UPSAPI.Client;
using UPSAPI.Converters;
using UPSAPI.Utilities;
using System.IO.Compression;
using System.Xml.Serialization;
using UPSAPI.Models;


namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Control log receipt, and one of the allowed implementations of the OneOf control-log-receipt
    /// interface that the shipment results type uses.
    /// </summary>
    [DataContract]
    public class ShipmentResultsControlLogReceipt :  IEquatable<ShipmentResultsControlLogReceipt>, IValidatableObject, OneOfShipmentResponseShipmentResultsControlLogReceipt
    {
            /// <summary>
            /// Initializes a new instance of the <see cref="ShipmentResultsControlLogReceipt" /> class.
            /// </summary>
            /// <param name="imageFormat">imageFormat (required).</param>
            /// <param name="graphicImage">graphicImage (required).</param>
            public ShipmentResultsControlLogReceipt(ControlLogReceiptImageFormat imageFormat = default(ControlLogReceiptImageFormat), string graphicImage = default(string))
            {
                // to ensure "imageFormat" is required (not null)
                if (imageFormat == null)
                {
                    // Format is checked before image, so when both are missing the format error is
                    // the one reported.
                    throw new InvalidDataException("imageFormat is a required property for ShipmentResultsControlLogReceipt and cannot be null");
                }
                else
                {
                    this.ImageFormat = imageFormat;
                }
                // to ensure "graphicImage" is required (not null)
                if (graphicImage == null)
                {
                    // Only null is rejected; the image string content is not inspected.
                    throw new InvalidDataException("graphicImage is a required property for ShipmentResultsControlLogReceipt and cannot be null");
                }
                else
                {
                    // The image string is stored as received, with no decoding or copying.
                    this.GraphicImage = graphicImage;
                }
            }
            
        /// <summary>
        /// Gets or Sets ImageFormat
        /// </summary>
        [DataMember(Name="ImageFormat", EmitDefaultValue=false)]
        public ControlLogReceiptImageFormat ImageFormat { get; set; }

        /// <summary>
        /// Gets or Sets GraphicImage
        /// </summary>
        [DataMember(Name="GraphicImage", EmitDefaultValue=false)]
        public string GraphicImage { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsControlLogReceipt {\n");
            // GraphicImage is printed in full, so this text can be as long as the image string.
            sb.Append("  ImageFormat: ").Append(ImageFormat).Append("\n");
            sb.Append("  GraphicImage: ").Append(GraphicImage).Append("\n");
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
            return this.Equals(input as ShipmentResultsControlLogReceipt);
        }

        /// <summary>
        /// Returns true if ShipmentResultsControlLogReceipt instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentResultsControlLogReceipt to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsControlLogReceipt input)
        {
            if (input == null)
                return false;

            // The image is compared as a full string.
            return 
                (
                    this.ImageFormat == input.ImageFormat ||
                    (this.ImageFormat != null &&
                    this.ImageFormat.Equals(input.ImageFormat))
                ) && 
                (
                    this.GraphicImage == input.GraphicImage ||
                    (this.GraphicImage != null &&
                    this.GraphicImage.Equals(input.GraphicImage))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The image string is hashed in full on each call.
            unchecked // Overflow is fine, just wrap
            {
                var hashCode = 41;
                if (this.ImageFormat != null)
                    hashCode = hashCode * 59 + this.ImageFormat.GetHashCode();
                if (this.GraphicImage != null)
                    hashCode = hashCode * 59 + this.GraphicImage.GetHashCode();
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
            // No extra rules.
            yield break;
        }
    }

}
