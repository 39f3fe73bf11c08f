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
    /// SLECreateShipmentRequestOnDemandDelivery
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestOnDemandDelivery : IEquatable<SLECreateShipmentRequestOnDemandDelivery>, IValidatableObject
    {
        /// <summary>
        /// Gets or Sets DeliveryOption
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum DeliveryOptionEnum 
        {

            /// <summary>
            /// Enum Servicepoint for value: servicepoint
            /// </summary>
            [EnumMember(Value = "servicepoint")]
            Servicepoint = 1,

            /// <summary>
            /// Enum Neighbour for value: neighbour
            /// </summary>
            [EnumMember(Value = "neighbour")]
            Neighbour = 2,

            /// <summary>
            /// Enum SignatureRelease for value: signatureRelease
            /// </summary>
            [EnumMember(Value = "signatureRelease")]
            SignatureRelease = 3

        }

        /// <summary>
        /// Gets or Sets DeliveryOption
        /// </summary>
        [DataMember(Name="deliveryOption", EmitDefaultValue=false)]
        public DeliveryOptionEnum DeliveryOption { get; set; }
        /// <summary>
        /// Gets or Sets WhereToLeave
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum WhereToLeaveEnum 
        {

            /// <summary>
            /// Enum Concierge for value: concierge
            /// </summary>
            [EnumMember(Value = "concierge")]
            Concierge = 1,

            /// <summary>
            /// Enum Neighbour for value: neighbour
            /// </summary>
            [EnumMember(Value = "neighbour")]
            Neighbour = 2

        }

        /// <summary>
        /// Gets or Sets WhereToLeave
        /// </summary>
        [DataMember(Name="whereToLeave", EmitDefaultValue=false)]
        public WhereToLeaveEnum? WhereToLeave { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SLECreateShipmentRequestOnDemandDelivery" /> class.
        /// </summary>
        /// <param name="deliveryOption">deliveryOption.</param>
        /// <param name="location">location.</param>
        /// <param name="specialInstructions">specialInstructions.</param>
        /// <param name="gateCode">gateCode.</param>
        /// <param name="whereToLeave">whereToLeave.</param>
        /// <param name="neighbourName">neighbourName.</param>
        /// <param name="neighbourHouseNumber">neighbourHouseNumber.</param>
        /// <param name="authorizerName">authorizerName.</param>
        /// <param name="servicePointId">servicePointId.</param>
        /// <param name="requestedDeliveryDate">requestedDeliveryDate.</param>
        public SLECreateShipmentRequestOnDemandDelivery(DeliveryOptionEnum deliveryOption = default(DeliveryOptionEnum), string location = null, string specialInstructions = null, string gateCode = null, WhereToLeaveEnum? whereToLeave = null, string neighbourName = null, string neighbourHouseNumber = null, string authorizerName = null, string servicePointId = null, string requestedDeliveryDate = null)
        {
            // DeliveryOption defaults to 0, which names no member of DeliveryOptionEnum. Because
            // the member has EmitDefaultValue=false, a 0 is left out of the JSON, so a caller that
            // never picks an option sends no deliveryOption field at all. Servicepoint, Neighbour
            // and SignatureRelease (1 to 3) are always written, each as its EnumMember string
            // through the enum's StringEnumConverter.
            this.DeliveryOption = deliveryOption;
            this.Location = location;
            this.SpecialInstructions = specialInstructions;
            this.GateCode = gateCode;
            // WhereToLeave is nullable, so the default null is omitted from the JSON rather than
            // sent as 0. Its Neighbour member has the same wire string "neighbour" as
            // DeliveryOptionEnum.Neighbour, but the two are separate types and do not compare
            // equal.
            this.WhereToLeave = whereToLeave;
            this.NeighbourName = neighbourName;
            this.NeighbourHouseNumber = neighbourHouseNumber;
            this.AuthorizerName = authorizerName;
            this.ServicePointId = servicePointId;
            // The strings are stored and serialized exactly as given. Nothing here trims, parses
            // or formats them, and that includes RequestedDeliveryDate.
            this.RequestedDeliveryDate = requestedDeliveryDate;
        }
        
        /// <summary>
        /// Gets or Sets Location
        /// </summary>
        [DataMember(Name="location", EmitDefaultValue=false)]
        public string Location { get; set; }

        /// <summary>
        /// Gets or Sets SpecialInstructions
        /// </summary>
        [DataMember(Name="specialInstructions", EmitDefaultValue=false)]
        public string SpecialInstructions { get; set; }

        /// <summary>
        /// Gets or Sets GateCode
        /// </summary>
        [DataMember(Name="gateCode", EmitDefaultValue=false)]
        public string GateCode { get; set; }


        /// <summary>
        /// Gets or Sets NeighbourName
        /// </summary>
        [DataMember(Name="neighbourName", EmitDefaultValue=false)]
        public string NeighbourName { get; set; }

        /// <summary>
        /// Gets or Sets NeighbourHouseNumber
        /// </summary>
        [DataMember(Name="neighbourHouseNumber", EmitDefaultValue=false)]
        public string NeighbourHouseNumber { get; set; }

        /// <summary>
        /// Gets or Sets AuthorizerName
        /// </summary>
        [DataMember(Name="authorizerName", EmitDefaultValue=false)]
        public string AuthorizerName { get; set; }

        /// <summary>
        /// Gets or Sets ServicePointId
        /// </summary>
        [DataMember(Name="servicePointId", EmitDefaultValue=false)]
        public string ServicePointId { get; set; }

        /// <summary>
        /// Gets or Sets RequestedDeliveryDate
        /// </summary>
        [DataMember(Name="requestedDeliveryDate", EmitDefaultValue=false)]
        public string RequestedDeliveryDate { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Enum members print by their C# names, such as SignatureRelease, not by their wire
            // strings, such as signatureRelease. A null field prints as nothing after its label.
            // This text will therefore not match the JSON sent.
            var sb = new StringBuilder();
            sb.Append("class SLECreateShipmentRequestOnDemandDelivery {\n");
            sb.Append("  DeliveryOption: ").Append(DeliveryOption).Append("\n");
            sb.Append("  Location: ").Append(Location).Append("\n");
            sb.Append("  SpecialInstructions: ").Append(SpecialInstructions).Append("\n");
            sb.Append("  GateCode: ").Append(GateCode).Append("\n");
            sb.Append("  WhereToLeave: ").Append(WhereToLeave).Append("\n");
            sb.Append("  NeighbourName: ").Append(NeighbourName).Append("\n");
            sb.Append("  NeighbourHouseNumber: ").Append(NeighbourHouseNumber).Append("\n");
            sb.Append("  AuthorizerName: ").Append(AuthorizerName).Append("\n");
            sb.Append("  ServicePointId: ").Append(ServicePointId).Append("\n");
            sb.Append("  RequestedDeliveryDate: ").Append(RequestedDeliveryDate).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes through the DataMember names and the StringEnumConverter. Null strings, a
            // null WhereToLeave and a 0 DeliveryOption are all left out. The method is virtual, so
            // a derived model can replace the output.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null, or an object of another type, becomes a null argument to the typed overload,
            // which then returns false.
            return this.Equals(input as SLECreateShipmentRequestOnDemandDelivery);
        }

        /// <summary>
        /// Returns true if SLECreateShipmentRequestOnDemandDelivery instances are equal
        /// </summary>
        /// <param name="input">Instance of SLECreateShipmentRequestOnDemandDelivery to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SLECreateShipmentRequestOnDemandDelivery input)
        {
            if (input == null)
                return false;

            // A field matches when both sides are null or string.Equals holds. String.Equals is
            // ordinal and case-sensitive, so "Neighbour" and "neighbour" differ, and null never
            // equals an empty string. Every field takes part, so two requests that differ only in
            // SpecialInstructions are unequal.
            return 
                (
                    this.DeliveryOption == input.DeliveryOption ||
                    this.DeliveryOption.Equals(input.DeliveryOption)
                ) && 
                (
                    this.Location == input.Location ||
                    (this.Location != null &&
                    this.Location.Equals(input.Location))
                ) && 
                (
                    this.SpecialInstructions == input.SpecialInstructions ||
                    (this.SpecialInstructions != null &&
                    this.SpecialInstructions.Equals(input.SpecialInstructions))
                ) && 
                (
                    this.GateCode == input.GateCode ||
                    (this.GateCode != null &&
                    this.GateCode.Equals(input.GateCode))
                ) && 
                (
                    this.WhereToLeave == input.WhereToLeave ||
                    (this.WhereToLeave != null &&
                    this.WhereToLeave.Equals(input.WhereToLeave))
                ) && 
                (
                    this.NeighbourName == input.NeighbourName ||
                    (this.NeighbourName != null &&
                    this.NeighbourName.Equals(input.NeighbourName))
                ) && 
                (
                    this.NeighbourHouseNumber == input.NeighbourHouseNumber ||
                    (this.NeighbourHouseNumber != null &&
                    this.NeighbourHouseNumber.Equals(input.NeighbourHouseNumber))
                ) && 
                (
                    this.AuthorizerName == input.AuthorizerName ||
                    (this.AuthorizerName != null &&
                    this.AuthorizerName.Equals(input.AuthorizerName))
                ) && 
                (
                    this.ServicePointId == input.ServicePointId ||
                    (this.ServicePointId != null &&
                    this.ServicePointId.Equals(input.ServicePointId))
                ) && 
                (
                    this.RequestedDeliveryDate == input.RequestedDeliveryDate ||
                    (this.RequestedDeliveryDate != null &&
                    this.RequestedDeliveryDate.Equals(input.RequestedDeliveryDate))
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
                // The seed 41 and the multiplier 59 are applied over the fields in declaration
                // order. unchecked lets the product wrap instead of throwing on overflow. Null
                // fields are skipped, which stays consistent with Equals treating two nulls as
                // equal. Example: DeliveryOption Neighbour (2) with every other field null gives
                // 41 * 59 + 2 = 2421.
                var hashCode = 41;
                    // DeliveryOption is a non-nullable enum, so it is always mixed in, even when
                    // it is 0.
                    hashCode = (hashCode * 59) + this.DeliveryOption.GetHashCode();
                if (this.Location != null)
                    hashCode = (hashCode * 59) + this.Location.GetHashCode();
                if (this.SpecialInstructions != null)
                    hashCode = (hashCode * 59) + this.SpecialInstructions.GetHashCode();
                if (this.GateCode != null)
                    hashCode = (hashCode * 59) + this.GateCode.GetHashCode();
                if (this.WhereToLeave != null)
                    hashCode = (hashCode * 59) + this.WhereToLeave.GetHashCode();
                if (this.NeighbourName != null)
                    hashCode = (hashCode * 59) + this.NeighbourName.GetHashCode();
                if (this.NeighbourHouseNumber != null)
                    hashCode = (hashCode * 59) + this.NeighbourHouseNumber.GetHashCode();
                if (this.AuthorizerName != null)
                    hashCode = (hashCode * 59) + this.AuthorizerName.GetHashCode();
                if (this.ServicePointId != null)
                    hashCode = (hashCode * 59) + this.ServicePointId.GetHashCode();
                if (this.RequestedDeliveryDate != null)
                    hashCode = (hashCode * 59) + this.RequestedDeliveryDate.GetHashCode();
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
            // Always reports no errors. No field is checked for presence or length, and nothing is
            // checked against the chosen DeliveryOption.
            yield break;
        }
    }

}
