using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// No current documentation.
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptionsPreAlertNotification : IEquatable<ShipmentServiceOptionsPreAlertNotification>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentServiceOptionsPreAlertNotification" /> class.
        /// </summary>
        /// <param name="eMailMessage">eMailMessage.</param>
        /// <param name="voiceMessage">voiceMessage.</param>
        /// <param name="textMessage">textMessage.</param>
        /// <param name="locale">locale (required).</param>
        public ShipmentServiceOptionsPreAlertNotification(PreAlertNotificationEMailMessage eMailMessage = null, PreAlertNotificationVoiceMessage voiceMessage = null, PreAlertNotificationTextMessage textMessage = null, PreAlertNotificationLocale locale = null)
        {
            // to ensure "locale" is required (not null)
            if (locale == null)
            {
                // Locale is the single required member here. A missing locale fails construction
                // even if every message part is supplied.
                throw new System.IO.InvalidDataException("locale is a required property for ShipmentServiceOptionsPreAlertNotification and cannot be null");
            }
            else
            {
                // As with the other models, the requirement is enforced only in the constructor;
                // setting Locale to null later is not rejected.
                this.Locale = locale;
            }
            // The e-mail, voice and text parts may all be null. Nulls are omitted from the
            // serialized output.
            this.EMailMessage = eMailMessage;
            this.VoiceMessage = voiceMessage;
            this.TextMessage = textMessage;
        }
        
        /// <summary>
        /// Gets or Sets EMailMessage
        /// </summary>
        [DataMember(Name="EMailMessage", EmitDefaultValue=false)]
        public PreAlertNotificationEMailMessage EMailMessage { get; set; }

        /// <summary>
        /// Gets or Sets VoiceMessage
        /// </summary>
        [DataMember(Name="VoiceMessage", EmitDefaultValue=false)]
        public PreAlertNotificationVoiceMessage VoiceMessage { get; set; }

        /// <summary>
        /// Gets or Sets TextMessage
        /// </summary>
        [DataMember(Name="TextMessage", EmitDefaultValue=false)]
        public PreAlertNotificationTextMessage TextMessage { get; set; }

        /// <summary>
        /// Gets or Sets Locale
        /// </summary>
        [DataMember(Name="Locale", EmitDefaultValue=false)]
        public PreAlertNotificationLocale Locale { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null members print as empty text after their labels. Nested parts print through
            // their own ToString.
            var sb = new StringBuilder();
            sb.Append("class ShipmentServiceOptionsPreAlertNotification {\n");
            sb.Append("  EMailMessage: ").Append(EMailMessage).Append("\n");
            sb.Append("  VoiceMessage: ").Append(VoiceMessage).Append("\n");
            sb.Append("  TextMessage: ").Append(TextMessage).Append("\n");
            sb.Append("  Locale: ").Append(Locale).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Member names in the JSON come from the DataMember attributes, and null members are
            // omitted.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A non-matching type or null becomes null through "as" and yields false.
            return this.Equals(input as ShipmentServiceOptionsPreAlertNotification);
        }

        /// <summary>
        /// Returns true if ShipmentServiceOptionsPreAlertNotification instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentServiceOptionsPreAlertNotification to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentServiceOptionsPreAlertNotification input)
        {
            if (input == null)
                return false;

            // The members are compared in declaration order and the check stops at the first
            // mismatch. Two nulls count as equal for each member.
            return 
                (
                    this.EMailMessage == input.EMailMessage ||
                    (this.EMailMessage != null &&
                    this.EMailMessage.Equals(input.EMailMessage))
                ) && 
                (
                    this.VoiceMessage == input.VoiceMessage ||
                    (this.VoiceMessage != null &&
                    this.VoiceMessage.Equals(input.VoiceMessage))
                ) && 
                (
                    this.TextMessage == input.TextMessage ||
                    (this.TextMessage != null &&
                    this.TextMessage.Equals(input.TextMessage))
                ) && 
                (
                    this.Locale == input.Locale ||
                    (this.Locale != null &&
                    this.Locale.Equals(input.Locale))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Overflow is allowed to wrap so the running product never throws.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, factor 59, and null members add nothing. With only Locale set, the
                // result is 41*59 + Locale's hash.
                int hashCode = 41;
                if (this.EMailMessage != null)
                    hashCode = hashCode * 59 + this.EMailMessage.GetHashCode();
                if (this.VoiceMessage != null)
                    hashCode = hashCode * 59 + this.VoiceMessage.GetHashCode();
                if (this.TextMessage != null)
                    hashCode = hashCode * 59 + this.TextMessage.GetHashCode();
                if (this.Locale != null)
                    hashCode = hashCode * 59 + this.Locale.GetHashCode();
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
            // No results are produced, so validating through DataAnnotations never reports a
            // missing locale.
            yield break;
        }
    }

}
