/*
 * Holds one package's results from a shipment response and turns the loosely typed ItemizedCharges
 * JSON into a typed list once deserialization ends. The constructor rejects a null tracking number
 * and stores every other part unchecked. When Json.NET deserializes the type, it fills the
 * DataMember properties and then calls the OnDeserialized hook, which reads the raw
 * ItemizedCharges token and sets ItemizedChargesList, and sets ItemizedCharge as well when the
 * token is a single object. Equality and hashing cover every serialized property and compare
 * ItemizedCharges by JSON content, while the two JsonIgnore properties derived from it play no
 * part in equality, hashing, ToString or ToJson.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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
    /// Container for shipment results package results information.
    /// </summary>
    [DataContract]
    public class ShipmentResultsPackageResults : IEquatable<ShipmentResultsPackageResults>, IValidatableObject, OneOfShipmentResponseShipmentResultsPackageResults
    { 

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentResultsPackageResults" /> class.
        /// </summary>
        /// <param name="trackingNumber">Unique package identifier. (required).</param>
        /// <param name="rateModifier">RateModifier.</param>
        /// <param name="baseServiceCharge">BaseServiceCharge.</param>
        /// <param name="serviceOptionsCharges">ServiceOptionsCharges.</param>
        /// <param name="shippingLabel">ShippingLabel.</param>
        /// <param name="shippingReceipt">ShippingReceipt.</param>
        /// <param name="uSPSPICNumber">USPSPICNumber.</param>
        /// <param name="cN22Number">Container for CN22 number information.</param>
        /// <param name="accessorial">Accessorial.</param>
        /// <param name="simpleRate">SimpleRate.</param>
        /// <param name="form">Form.</param>
        /// <param name="itemizedCharges">ItemizedCharges.</param>
        /// <param name="negotiatedCharges">NegotiatedCharges.</param>
        public ShipmentResultsPackageResults(string trackingNumber = default(string), PackageResultsRateModifier rateModifier = default(PackageResultsRateModifier), PackageResultsBaseServiceCharge baseServiceCharge = default(PackageResultsBaseServiceCharge), PackageResultsServiceOptionsCharges serviceOptionsCharges = default(PackageResultsServiceOptionsCharges), PackageResultsShippingLabel shippingLabel = default(PackageResultsShippingLabel), PackageResultsShippingReceipt shippingReceipt = default(PackageResultsShippingReceipt), string uSPSPICNumber = default(string), string cN22Number = default(string), OneOfShipmentResultsPackageResultsAccessorial accessorial = default(OneOfShipmentResultsPackageResultsAccessorial), PackageResultsSimpleRate simpleRate = default(PackageResultsSimpleRate), PackageResultsForm form = default(PackageResultsForm), JToken itemizedCharges = default(JToken), PackageResultsNegotiatedCharges negotiatedCharges = default(PackageResultsNegotiatedCharges))
        {
            // to ensure "trackingNumber" is required (not null)
            if (trackingNumber == null)
            {
                // The exception is System.IO.InvalidDataException. If Json.NET builds the object
                // through this constructor, a response that lacks TrackingNumber fails here
                // instead of producing an object without one.
                throw new InvalidDataException("trackingNumber is a required property for ShipmentResultsPackageResults and cannot be null");
            }
            else
            {
                this.TrackingNumber = trackingNumber;
            }

            // The remaining arguments are optional and are stored as given, null included; nulls
            // are later left out of ToJson output because every DataMember sets
            // EmitDefaultValue=false.
            this.RateModifier = rateModifier;
            this.BaseServiceCharge = baseServiceCharge;
            this.ServiceOptionsCharges = serviceOptionsCharges;
            this.ShippingLabel = shippingLabel;
            this.ShippingReceipt = shippingReceipt;
            this.USPSPICNumber = uSPSPICNumber;
            this.CN22Number = cN22Number;
            this.Accessorial = accessorial;
            this.SimpleRate = simpleRate;
            this.Form = form;
            // Setting ItemizedCharges here does not fill ItemizedChargesList or ItemizedCharge;
            // only the OnDeserialized hook derives those, so a hand-built instance leaves both
            // null.
            this.ItemizedCharges = itemizedCharges;
            this.NegotiatedCharges = negotiatedCharges;
        }

        /// <summary>
        /// Unique package identifier.
        /// </summary>
        /// <value>Unique package identifier.</value>
        [DataMember(Name="TrackingNumber", EmitDefaultValue=false)]
        public string TrackingNumber { get; set; }

        /// <summary>
        /// Gets or Sets RateModifier
        /// </summary>
        [DataMember(Name="RateModifier", EmitDefaultValue=false)]
        public PackageResultsRateModifier RateModifier { get; set; }

        /// <summary>
        /// Gets or Sets BaseServiceCharge
        /// </summary>
        [DataMember(Name="BaseServiceCharge", EmitDefaultValue=false)]
        public PackageResultsBaseServiceCharge BaseServiceCharge { get; set; }

        /// <summary>
        /// Gets or Sets ServiceOptionsCharges
        /// </summary>
        [DataMember(Name="ServiceOptionsCharges", EmitDefaultValue=false)]
        public PackageResultsServiceOptionsCharges ServiceOptionsCharges { get; set; }

        /// <summary>
        /// Gets or Sets ShippingLabel
        /// </summary>
        [DataMember(Name="ShippingLabel", EmitDefaultValue=false)]
        public PackageResultsShippingLabel ShippingLabel { get; set; }

        /// <summary>
        /// Gets or Sets ShippingReceipt
        /// </summary>
        [DataMember(Name="ShippingReceipt", EmitDefaultValue=false)]
        public PackageResultsShippingReceipt ShippingReceipt { get; set; }

        /// <summary>
        /// Gets or Sets USPSPICNumber
        /// </summary>
        [DataMember(Name="USPSPICNumber", EmitDefaultValue=false)]
        public string USPSPICNumber { get; set; }

        /// <summary>
        /// Container for CN22 number information
        /// </summary>
        /// <value>Container for CN22 number information</value>
        [DataMember(Name="CN22Number", EmitDefaultValue=false)]
        public string CN22Number { get; set; }

        /// <summary>
        /// Gets or Sets Accessorial
        /// </summary>
        [DataMember(Name="Accessorial", EmitDefaultValue=false)]
        public OneOfShipmentResultsPackageResultsAccessorial Accessorial { get; set; }

        /// <summary>
        /// Gets or Sets SimpleRate
        /// </summary>
        [DataMember(Name="SimpleRate", EmitDefaultValue=false)]
        public PackageResultsSimpleRate SimpleRate { get; set; }

        /// <summary>
        /// Gets or Sets Form
        /// </summary>
        [DataMember(Name="Form", EmitDefaultValue=false)]
        public PackageResultsForm Form { get; set; }

        /// <summary>
        /// Gets or Sets ItemizedCharges
        /// </summary>
        [DataMember(Name="ItemizedCharges", EmitDefaultValue=false)]
        public JToken ItemizedCharges { get; set; }

        /// <summary>
        /// Single itemized charge for the package
        /// </summary>
        [JsonIgnore]
        public PackageResultsItemizedCharges ItemizedCharge { get; set; }

        /// <summary>
        /// Itemized charges for the package
        /// </summary>
        [JsonIgnore]
        public List<PackageResultsItemizedCharges> ItemizedChargesList { get; set; }

        /// <summary>
        /// Gets or Sets NegotiatedCharges
        /// </summary>
        [DataMember(Name="NegotiatedCharges", EmitDefaultValue=false)]
        public PackageResultsNegotiatedCharges NegotiatedCharges { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each nested part is appended through its own ToString, and a null part appends
            // nothing, so its line ends right after the label.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResultsPackageResults {\n");
            sb.Append("  TrackingNumber: ").Append(TrackingNumber).Append("\n");
            sb.Append("  RateModifier: ").Append(RateModifier).Append("\n");
            sb.Append("  BaseServiceCharge: ").Append(BaseServiceCharge).Append("\n");
            sb.Append("  ServiceOptionsCharges: ").Append(ServiceOptionsCharges).Append("\n");
            sb.Append("  ShippingLabel: ").Append(ShippingLabel).Append("\n");
            sb.Append("  ShippingReceipt: ").Append(ShippingReceipt).Append("\n");
            sb.Append("  USPSPICNumber: ").Append(USPSPICNumber).Append("\n");
            sb.Append("  CN22Number: ").Append(CN22Number).Append("\n");
            sb.Append("  Accessorial: ").Append(Accessorial).Append("\n");
            sb.Append("  SimpleRate: ").Append(SimpleRate).Append("\n");
            sb.Append("  Form: ").Append(Form).Append("\n");
            // A JToken's ToString yields indented JSON, so this entry can span several lines in
            // the output.
            sb.Append("  ItemizedCharges: ").Append(ItemizedCharges).Append("\n");
            sb.Append("  NegotiatedCharges: ").Append(NegotiatedCharges).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Because the class is a DataContract, Json.NET writes only DataMember properties
            // under their given names; ItemizedChargesList and ItemizedCharge are never written.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for an object of any other type, and the typed overload then
            // returns false.
            return this.Equals(obj as ShipmentResultsPackageResults);
        }

        /// <summary>
        /// Returns true if ShipmentResultsPackageResults instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentResultsPackageResults to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResultsPackageResults other)
        {
            // A null argument is never equal, even though two null fields on both sides count as a
            // match below.
            if (other == null)
                return false;

            // Each clause holds when both values are the same reference, both null included, or
            // when this side is non-null and Equals the other; a null on this side against a value
            // on the other is unequal. ItemizedCharges uses JToken.DeepEquals, so two tokens
            // parsed separately from identical JSON compare equal.
            return 
                (
                    this.TrackingNumber == other.TrackingNumber ||
                    this.TrackingNumber != null &&
                    this.TrackingNumber.Equals(other.TrackingNumber)
                ) && 
                (
                    this.RateModifier == other.RateModifier ||
                    this.RateModifier != null &&
                    this.RateModifier.Equals(other.RateModifier)
                ) && 
                (
                    this.BaseServiceCharge == other.BaseServiceCharge ||
                    this.BaseServiceCharge != null &&
                    this.BaseServiceCharge.Equals(other.BaseServiceCharge)
                ) && 
                (
                    this.ServiceOptionsCharges == other.ServiceOptionsCharges ||
                    this.ServiceOptionsCharges != null &&
                    this.ServiceOptionsCharges.Equals(other.ServiceOptionsCharges)
                ) && 
                (
                    this.ShippingLabel == other.ShippingLabel ||
                    this.ShippingLabel != null &&
                    this.ShippingLabel.Equals(other.ShippingLabel)
                ) && 
                (
                    this.ShippingReceipt == other.ShippingReceipt ||
                    this.ShippingReceipt != null &&
                    this.ShippingReceipt.Equals(other.ShippingReceipt)
                ) && 
                (
                    this.USPSPICNumber == other.USPSPICNumber ||
                    this.USPSPICNumber != null &&
                    this.USPSPICNumber.Equals(other.USPSPICNumber)
                ) && 
                (
                    this.CN22Number == other.CN22Number ||
                    this.CN22Number != null &&
                    this.CN22Number.Equals(other.CN22Number)
                ) && 
                (
                    this.Accessorial == other.Accessorial ||
                    this.Accessorial != null &&
                    this.Accessorial.Equals(other.Accessorial)
                ) && 
                (
                    this.SimpleRate == other.SimpleRate ||
                    this.SimpleRate != null &&
                    this.SimpleRate.Equals(other.SimpleRate)
                ) && 
                (
                    this.Form == other.Form ||
                    this.Form != null &&
                    this.Form.Equals(other.Form)
                ) && 
                (
                    this.ItemizedCharges == other.ItemizedCharges ||
                    this.ItemizedCharges != null &&
                    JToken.DeepEquals(this.ItemizedCharges, other.ItemizedCharges)
                ) && 
                (
                    this.NegotiatedCharges == other.NegotiatedCharges ||
                    this.NegotiatedCharges != null &&
                    this.NegotiatedCharges.Equals(other.NegotiatedCharges)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The arithmetic is unchecked so that multiplying a large hash by 59 wraps around
            // instead of throwing an OverflowException in a checked build.
            unchecked // Overflow is fine, just wrap
            {
                // The hash starts at 41 and folds in each non-null property as hash * 59 + part.
                // With only TrackingNumber set and its hash h, the result is 41 * 59 + h = 2419 +
                // h.
                int hashCode = 41;
                // Null properties are skipped rather than added as zero, and since every property
                // is settable, changing one after the object is stored in a hash-based collection
                // changes its hash.
                if (this.TrackingNumber != null)
                    hashCode = hashCode * 59 + this.TrackingNumber.GetHashCode();
                if (this.RateModifier != null)
                    hashCode = hashCode * 59 + this.RateModifier.GetHashCode();
                if (this.BaseServiceCharge != null)
                    hashCode = hashCode * 59 + this.BaseServiceCharge.GetHashCode();
                if (this.ServiceOptionsCharges != null)
                    hashCode = hashCode * 59 + this.ServiceOptionsCharges.GetHashCode();
                if (this.ShippingLabel != null)
                    hashCode = hashCode * 59 + this.ShippingLabel.GetHashCode();
                if (this.ShippingReceipt != null)
                    hashCode = hashCode * 59 + this.ShippingReceipt.GetHashCode();
                if (this.USPSPICNumber != null)
                    hashCode = hashCode * 59 + this.USPSPICNumber.GetHashCode();
                if (this.CN22Number != null)
                    hashCode = hashCode * 59 + this.CN22Number.GetHashCode();
                if (this.Accessorial != null)
                    hashCode = hashCode * 59 + this.Accessorial.GetHashCode();
                if (this.SimpleRate != null)
                    hashCode = hashCode * 59 + this.SimpleRate.GetHashCode();
                if (this.Form != null)
                    hashCode = hashCode * 59 + this.Form.GetHashCode();
                // JToken.EqualityComparer hashes by content, matching the DeepEquals test in
                // Equals, so tokens with equal JSON give equal hashes.
                if (this.ItemizedCharges != null)
                    hashCode = hashCode * 59 + JToken.EqualityComparer.GetHashCode(this.ItemizedCharges);
                if (this.NegotiatedCharges != null)
                    hashCode = hashCode * 59 + this.NegotiatedCharges.GetHashCode();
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
            // Nothing is checked here; the tracking number check in the constructor is the only
            // required-value rule this type enforces.
            yield break;
        }
        #region POST schema processing

        /// <summary>
        /// The OnDeserialized attribute makes the serializer call this method after it has set all
        /// DataMember properties, so ItemizedCharges is already populated when it runs.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // When the response has no ItemizedCharges, both ItemizedChargesList and
            // ItemizedCharge stay null.
            if (ItemizedCharges != null)
            {
                // The list form is tried first; when the token is a JSON array, only
                // ItemizedChargesList is set and ItemizedCharge stays null.
                try
                {
                    // item charges returns as array
                    ItemizedChargesList = ItemizedCharges.ToObject<List<PackageResultsItemizedCharges>>();
                }
                catch (Exception)
                {
                    // Converting a single JSON object to a list throws, so the single form is
                    // tried next; if that also throws, the error is swallowed and both derived
                    // properties remain null.
                    try
                    {
                        // just in case it is not an array
                        ItemizedCharge = ItemizedCharges.ToObject<PackageResultsItemizedCharges>();
                        // Wrapping the single charge in a one-element list means callers can read
                        // ItemizedChargesList for both response shapes, with ItemizedCharge
                        // pointing at the same object as that list's only entry.
                        ItemizedChargesList = new List<PackageResultsItemizedCharges>() { ItemizedCharge };
                    }
                    catch
                    {
                        // swallow let it be null
                    }
                }
                
            }

        }
        #endregion
    }

}
