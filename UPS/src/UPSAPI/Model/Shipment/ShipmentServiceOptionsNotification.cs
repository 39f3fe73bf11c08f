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
    /// Request for shipment options to define notification types.
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptionsNotification : IEquatable<ShipmentServiceOptionsNotification>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentServiceOptionsNotification" /> class.
        /// </summary>
        /// <param name="notificationCode">Notification code. Current valid codes are:_x000D_ 012 - Return Exchange_x000D_ 013 - FFL Pre-Alert_x000D_ 014 - FFL Delivery_x000D_ 015 - FFL Exception_x000D_ 016 - Authorize Exchange_x000D_ 020 - Ship Notification_x000D_ 008 - QV In-Transit_x000D_ 009 - QV Delivery_x000D_ 010 - QV Exception_x000D_ (required).</param>
        /// <param name="eMail">eMail (required).</param>
        /// <param name="voiceMessage">voiceMessage.</param>
        /// <param name="textMessage">textMessage.</param>
        /// <param name="locale">locale.</param>
        public ShipmentServiceOptionsNotification(string notificationCode = null, NotificationEMail eMail = null, NotificationVoiceMessage voiceMessage = null, NotificationTextMessage textMessage = null, NotificationLocale locale = null)
        {
            // to ensure "notificationCode" is required (not null)
            if (notificationCode == null)
            {
                // The exception is thrown before any property is assigned, so a failed call never
                // yields a partly built object.
                throw new System.IO.InvalidDataException("notificationCode is a required property for ShipmentServiceOptionsNotification and cannot be null");
            }
            else
            {
                // The null check runs only here; the public setter still accepts null later, so a
                // null code can reach serialization after construction.
                this.NotificationCode = notificationCode;
            }
            // to ensure "eMail" is required (not null)
            if (eMail == null)
            {
                // Checked after the code, so when both are null the message names
                // notificationCode, not eMail.
                throw new System.IO.InvalidDataException("eMail is a required property for ShipmentServiceOptionsNotification and cannot be null");
            }
            else
            {
                this.EMail = eMail;
            }
            // The optional parts are stored as given, null included; nulls are left out of the
            // output because of EmitDefaultValue=false.
            this.VoiceMessage = voiceMessage;
            this.TextMessage = textMessage;
            this.Locale = locale;
        }
        
        /// <summary>
        /// Notification code. Current valid codes are:_x000D_ 012 - Return Exchange_x000D_ 013 - FFL Pre-Alert_x000D_ 014 - FFL Delivery_x000D_ 015 - FFL Exception_x000D_ 016 - Authorize Exchange_x000D_ 020 - Ship Notification_x000D_ 008 - QV In-Transit_x000D_ 009 - QV Delivery_x000D_ 010 - QV Exception_x000D_
        /// </summary>
        /// <value>Notification code. Current valid codes are:_x000D_ 012 - Return Exchange_x000D_ 013 - FFL Pre-Alert_x000D_ 014 - FFL Delivery_x000D_ 015 - FFL Exception_x000D_ 016 - Authorize Exchange_x000D_ 020 - Ship Notification_x000D_ 008 - QV In-Transit_x000D_ 009 - QV Delivery_x000D_ 010 - QV Exception_x000D_</value>
        [DataMember(Name="NotificationCode", EmitDefaultValue=false)]
        public string NotificationCode { get; set; }

        /// <summary>
        /// Gets or Sets EMail
        /// </summary>
        [DataMember(Name="EMail", EmitDefaultValue=false)]
        public NotificationEMail EMail { get; set; }

        /// <summary>
        /// Gets or Sets VoiceMessage
        /// </summary>
        [DataMember(Name="VoiceMessage", EmitDefaultValue=false)]
        public NotificationVoiceMessage VoiceMessage { get; set; }

        /// <summary>
        /// Gets or Sets TextMessage
        /// </summary>
        [DataMember(Name="TextMessage", EmitDefaultValue=false)]
        public NotificationTextMessage TextMessage { get; set; }

        /// <summary>
        /// Gets or Sets Locale
        /// </summary>
        [DataMember(Name="Locale", EmitDefaultValue=false)]
        public NotificationLocale Locale { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null member is appended as nothing, so it prints as an empty value after its
            // label. Nested objects print through their own ToString and may span several lines.
            var sb = new StringBuilder();
            sb.Append("class ShipmentServiceOptionsNotification {\n");
            sb.Append("  NotificationCode: ").Append(NotificationCode).Append("\n");
            sb.Append("  EMail: ").Append(EMail).Append("\n");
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
            // Newtonsoft.Json reads the DataMember names and drops null members, so the JSON keys
            // match the DataMember names, not the C# property names.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null or a different type turns into null through "as" and so compares unequal.
            return this.Equals(input as ShipmentServiceOptionsNotification);
        }

        /// <summary>
        /// Returns true if ShipmentServiceOptionsNotification instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentServiceOptionsNotification to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentServiceOptionsNotification input)
        {
            // Reference equality of this with input is not tested first, so every member is always
            // compared.
            if (input == null)
                return false;

            // Each member first uses ==, which is true when both are null. For the nested types
            // this is a reference test that falls back to their Equals. Strings compare by value
            // and are case-sensitive.
            return 
                (
                    this.NotificationCode == input.NotificationCode ||
                    (this.NotificationCode != null &&
                    this.NotificationCode.Equals(input.NotificationCode))
                ) && 
                (
                    this.EMail == input.EMail ||
                    (this.EMail != null &&
                    this.EMail.Equals(input.EMail))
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
            // Wrapping on overflow is intended, because the multiply chain exceeds int range after
            // a few members.
            unchecked // Overflow is fine, just wrap
            {
                // Seed 41, multiplier 59. With only NotificationCode set and its hash being 7, the
                // result is 41*59+7 = 2426. A null member is skipped, not mixed in as zero.
                int hashCode = 41;
                // The properties are mutable, so changing one after the object is used as a
                // dictionary key or set entry moves its hash and the entry can no longer be found.
                if (this.NotificationCode != null)
                    hashCode = hashCode * 59 + this.NotificationCode.GetHashCode();
                if (this.EMail != null)
                    hashCode = hashCode * 59 + this.EMail.GetHashCode();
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
            // This yields no results, so DataAnnotations validation always passes. The only
            // enforced rule is the constructor null check.
            yield break;
        }
    }

}
