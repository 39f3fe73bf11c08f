using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.ComponentModel.DataAnnotations;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RateResponseResponse
    /// </summary>
    [DataContract]
    public class RateResponseResponse : IEquatable<RateResponseResponse>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RateResponseResponse" /> class.
        /// </summary>
        /// <param name="responseStatus">responseStatus (required).</param>
        /// <param name="alert">alert.</param>
        /// <param name="alertDetail">alertDetail.</param>
        /// <param name="transactionReference">transactionReference.</param>
        public RateResponseResponse(ResponseResponseStatus responseStatus = null, JToken alert = null, JToken alertDetail = null, ResponseTransactionReference transactionReference = null)
        {
            
            
            // to ensure "responseStatus" is required (not null)
            if (responseStatus == null)
            {
                // A missing ResponseStatus fails at construction; the setter can still clear it
                // afterwards.
                throw new InvalidDataException("responseStatus is a required property for RateResponseResponse and cannot be null");
            }
            else
            {
                
                this.ResponseStatus = responseStatus;
            }
            
            // Raw tokens are kept as received; Alert and AlertDetail stay null when built this way
            // because only OnDeserialized fills them.
            this.AlertOrAlerts = alert;
            this.AlertDetailOrDetails = alertDetail;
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
        private JToken AlertOrAlerts { get; set; }

        /// <summary>
        /// Ignored by JSON so the wire name Alert maps to the raw token; this list is derived from
        /// it after deserialization.
        /// </summary>
        [JsonIgnore]
        public List<ResponseAlert> Alert {get; set;}

        /// <summary>
        /// Gets or Sets AlertDetail
        /// </summary>
        [DataMember(Name="AlertDetail", EmitDefaultValue=false)]

        private JToken AlertDetailOrDetails { get; set; }
        /// <summary>
        /// Derived from AlertDetailOrDetails after deserialization; the raw token owns the wire
        /// name AlertDetail.
        /// </summary>
        [JsonIgnore]
        public List<ResponseAlertDetail> AlertDetail {get; set;}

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
            var sb = new System.Text.StringBuilder();
            sb.Append("class RateResponseResponse {\n");
            sb.Append("  ResponseStatus: ").Append(ResponseStatus).Append("\n");
            // Prints the converted lists; List's ToString gives its type name, not the items.
            sb.Append("  Alert: ").Append(Alert).Append("\n");
            sb.Append("  AlertDetail: ").Append(AlertDetail).Append("\n");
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
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as RateResponseResponse);
        }

        /// <summary>
        /// Returns true if RateResponseResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of RateResponseResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RateResponseResponse input)
        {
            if (input == null)
                return false;
            
            // Compares the converted lists, not the raw tokens, with SequenceEqual, so item order
            // matters; objects that were only constructed, with null lists, compare equal on these
            // fields.
            return 
                (
                    this.ResponseStatus == input.ResponseStatus ||
                    (this.ResponseStatus != null &&
                    this.ResponseStatus.Equals(input.ResponseStatus))
                ) && 
                (
                    this.Alert == input.Alert ||
                    this.Alert != null &&
                    input.Alert != null &&
                    this.Alert.SequenceEqual(input.Alert)
                ) && 
                (
                    this.AlertDetail == input.AlertDetail ||
                    this.AlertDetail != null &&
                    input.AlertDetail != null &&
                    this.AlertDetail.SequenceEqual(input.AlertDetail)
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
            // Wrapping on overflow is intended.
            unchecked // Overflow is fine, just wrap
            {
                // Lists are hashed item by item, matching Equals, so equal alert lists in separate
                // instances hash the same.
                int hashCode = 41;
                if (this.ResponseStatus != null)
                    hashCode = hashCode * 59 + this.ResponseStatus.GetHashCode();
                if (this.Alert != null)
                    foreach (var item in this.Alert)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.AlertDetail != null)
                    foreach (var item in this.AlertDetail)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.TransactionReference != null)
                    hashCode = hashCode * 59 + this.TransactionReference.GetHashCode();
                return hashCode;
            }
        }

        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Validation always succeeds; ResponseStatus is enforced only by the constructor.
            yield break;
        }

        /// <summary>
        /// Runs once the raw tokens are filled, turning each into a list whether it arrived as an
        /// array or a single object.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // The JToken members above hold either a json array or a single object.
            // This is where we do the conversion to lists.
            if( AlertOrAlerts != null )
            {
                // Tries the array form first; a lone object throws and is handled below.
                try
                {
                    Alert = AlertOrAlerts.ToObject <List<ResponseAlert>>();
                } 
                catch
                {
                    // For some Reason these comes in as a singluar object in some cases.
                    // the code below will check for this rare occurance
                    var singleAlert = AlertOrAlerts.ToObject<ResponseAlert>();
                    // The single alert becomes a one-item list; if it also fails to convert,
                    // deserialization throws.
                    Alert = new List<ResponseAlert> { singleAlert };
                }
            }

            // Same array-or-object handling for alert details.
            if( AlertDetailOrDetails != null )
            {
                try
                {
                    AlertDetail = AlertDetailOrDetails.ToObject<List<ResponseAlertDetail>>();
                }
                catch
                {
                    // For some Reason these comes in as a singluar object in some cases.
                    // the code below will check for this rare occurance
                    var singleDetail = AlertDetailOrDetails.ToObject<ResponseAlertDetail>();
                    // A lone detail becomes a one-item list, so AlertDetail is always a list once
                    // set.
                    AlertDetail = new List<ResponseAlertDetail> { singleDetail };
                }
            }
        }
     }
}
