using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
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
    /// Response header model. ResponseStatus is the only required member; Alert stays a raw JToken
    /// because the reply may carry one alert object or an array of them.
    /// </summary>
    [DataContract]
    public class ShipmentResponseResponse :  IEquatable<ShipmentResponseResponse>, IValidatableObject
    {
            /// <summary>
            /// Initializes a new instance of the <see cref="ShipmentResponseResponse" /> class.
            /// </summary>
            /// <param name="responseStatus">responseStatus (required).</param>
            /// <param name="alert">alert.</param>
            /// <param name="transactionReference">transactionReference.</param>
            public ShipmentResponseResponse(ResponseResponseStatus responseStatus = default(ResponseResponseStatus), JToken alert = default(JToken), ResponseTransactionReference transactionReference = default(ResponseTransactionReference))
            {
                // to ensure "responseStatus" is required (not null)
                if (responseStatus == null)
                {
                    // Constructing without a status fails at once, so no instance built through
                    // this constructor ever has a null ResponseStatus.
                    throw new InvalidDataException("responseStatus is a required property for ShipmentResponseResponse and cannot be null");
                }
                else
                {
                    this.ResponseStatus = responseStatus;
                }

                // Alert and TransactionReference are optional and may stay null; null members are
                // left out of the JSON because EmitDefaultValue is false.
                this.Alert = alert;

                this.TransactionReference = transactionReference;
            }
            
        /// <summary>
        /// Gets or Sets ResponseStatus
        /// </summary>
        [DataMember(Name="ResponseStatus", EmitDefaultValue=false)]
        public ResponseResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// Gets or Sets Alert
        /// </summary>
        [DataMember(Name="Alert", EmitDefaultValue=false)]
        public  JToken Alert { get; set; }


        /// <summary>
        /// Alert when it was received as a single object
        /// </summary>
        [JsonIgnore]
        public ResponseAlert AlertSingle { get; set; }

        /// <summary>
        /// Alert as a list of entries
        /// </summary>
        [JsonIgnore]
        public List<ResponseAlert> AlertList { get; set; }

        /// <summary>
        /// Gets or Sets TransactionReference
        /// </summary>
        [DataMember(Name="TransactionReference", EmitDefaultValue=false)]
        public ResponseTransactionReference TransactionReference { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Plain text dump for logging; null members print as an empty value after the label.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResponseResponse {\n");
            sb.Append("  ResponseStatus: ").Append(ResponseStatus).Append("\n");
            sb.Append("  Alert: ").Append(Alert).Append("\n");
            sb.Append("  TransactionReference: ").Append(TransactionReference).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes the raw Alert token, not AlertSingle or AlertList, since both of those
            // are marked JsonIgnore.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ShipmentResponseResponse);
        }

        /// <summary>
        /// Returns true if ShipmentResponseResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentResponseResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResponseResponse input)
        {
            if (input == null)
                return false;

            // Each member matches when both are null or the same reference, or when Equals on this
            // side returns true. Alert is compared as a JToken by content, with JToken.DeepEquals,
            // rather than by comparing the parsed alert lists.
            return 
                (
                    this.ResponseStatus == input.ResponseStatus ||
                    (this.ResponseStatus != null &&
                    this.ResponseStatus.Equals(input.ResponseStatus))
                ) && 
                (
                    this.Alert == input.Alert ||
                    (this.Alert != null &&
                    JToken.DeepEquals(this.Alert, input.Alert))
                ) && 
                (
                    this.TransactionReference == input.TransactionReference ||
                    (this.TransactionReference != null &&
                    this.TransactionReference.Equals(input.TransactionReference))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Seed 41 and multiplier 59, skipping null members. Example with one member hashing to
            // 7: 41 * 59 + 7 = 2426.
            unchecked // Overflow is fine, just wrap
            {
                var hashCode = 41;
                if (this.ResponseStatus != null)
                    hashCode = hashCode * 59 + this.ResponseStatus.GetHashCode();
                if (this.Alert != null)
                    hashCode = hashCode * 59 + JToken.EqualityComparer.GetHashCode(this.Alert);
                if (this.TransactionReference != null)
                    hashCode = hashCode * 59 + this.TransactionReference.GetHashCode();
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
            // No extra validation rules; the only required check is the null test in the
            // constructor.
            yield break;
        }

        /// <summary>
        /// Runs after deserialization to fill AlertList from the raw token. AlertSingle is set only
        /// when the token is a single object, not an array.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // Mapping Alert from type Newtonsoft.Json.Linq.JToken to System.Collections.Generic.List<ResponseAlert>
            if (this.Alert != null)
            {
                try
                {
                    // First try the token as an array of alerts.
                    this.AlertList = this.Alert.ToObject<List<ResponseAlert>>();
                }
                catch (Exception)
                {
                    // Falls back to a single alert wrapped in a one-item list. If this conversion
                    // also throws, the exception escapes and deserialization fails.
                    this.AlertSingle = this.Alert.ToObject<ResponseAlert>();
                    this.AlertList = new List<ResponseAlert>() { this.AlertSingle };
                }
            }
        }

    }
}
