/*
 * Holds the shipment results part of a shipping response: charges, billing weight, identification
 * number, package results, images, forms and link strings. An instance comes either from the
 * constructor, which refuses a null billing weight, or from JSON deserialization, which maps each
 * DataMember name to its property. PackageResults is kept as a raw JToken because the payload may
 * carry one package object or an array of them. After deserialization, OnDeserialized turns that
 * token into the typed PackageResultList, and into PackageResult as well when only a single object
 * was sent. Equality, hashing, ToString and ToJson all work on the 22 serialized members and
 * ignore the two derived package properties.
 */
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
    /// With DataContract on the class, serialization is opt-in: only members marked DataMember are
    /// read and written, so PackageResult and PackageResultList (JsonIgnore, no DataMember) never
    /// appear in JSON. Disclaimer and ControlLogReceipt are typed by interfaces that
    /// ShipmentResultsDisclaimer and ShipmentResultsControlLogReceipt implement, so either of those
    /// concrete classes can be stored there.
    /// </summary>
    [DataContract]
    public class ShipmentResponseShipmentResults :  IEquatable<ShipmentResponseShipmentResults>, IValidatableObject
    {
            /// <summary>
            /// Initializes a new instance of the <see cref="ShipmentResponseShipmentResults" /> class.
            /// </summary>
            /// <param name="disclaimer">disclaimer.</param>
            /// <param name="shipmentCharges">shipmentCharges.</param>
            /// <param name="negotiatedRateCharges">negotiatedRateCharges.</param>
            /// <param name="fRSShipmentData">fRSShipmentData.</param>
            /// <param name="ratingMethod">ratingMethod.</param>
            /// <param name="billableWeightCalculationMethod">billableWeightCalculationMethod.</param>
            /// <param name="billingWeight">billingWeight (required).</param>
            /// <param name="shipmentIdentificationNumber">shipmentIdentificationNumber.</param>
            /// <param name="mIDualReturnShipmentKey">mIDualReturnShipmentKey.</param>
            /// <param name="barCodeImage">barCodeImage.</param>
            /// <param name="packageResults">packageResults.</param>
            /// <param name="controlLogReceipt">controlLogReceipt.</param>
            /// <param name="form">form.</param>
            /// <param name="cODTurnInPage">cODTurnInPage.</param>
            /// <param name="highValueReport">highValueReport.</param>
            /// <param name="labelURL">labelURL.</param>
            /// <param name="localLanguageLabelURL">localLanguageLabelURL.</param>
            /// <param name="receiptURL">receiptURL.</param>
            /// <param name="localLanguageReceiptURL">localLanguageReceiptURL.</param>
            /// <param name="dGPaperImage">dGPaperImage.</param>
            /// <param name="masterCartonID">masterCartonID.</param>
            /// <param name="roarRatedIndicator">roarRatedIndicator.</param>
            public ShipmentResponseShipmentResults(OneOfShipmentResponseShipmentResultsDisclaimer disclaimer = default(OneOfShipmentResponseShipmentResultsDisclaimer), ShipmentResultsShipmentCharges shipmentCharges = default(ShipmentResultsShipmentCharges), ShipmentResultsNegotiatedRateCharges negotiatedRateCharges = default(ShipmentResultsNegotiatedRateCharges), ShipmentResultsFRSShipmentData fRSShipmentData = default(ShipmentResultsFRSShipmentData), string ratingMethod = default(string), string billableWeightCalculationMethod = default(string), ShipmentResultsBillingWeight billingWeight = default(ShipmentResultsBillingWeight), string shipmentIdentificationNumber = default(string), string mIDualReturnShipmentKey = default(string), string barCodeImage = default(string), JToken packageResults = default(JToken), OneOfShipmentResponseShipmentResultsControlLogReceipt controlLogReceipt = default(OneOfShipmentResponseShipmentResultsControlLogReceipt), ShipmentResultsForm form = default(ShipmentResultsForm), ShipmentResultsCODTurnInPage cODTurnInPage = default(ShipmentResultsCODTurnInPage), ShipmentResultsHighValueReport highValueReport = default(ShipmentResultsHighValueReport), string labelURL = default(string), string localLanguageLabelURL = default(string), string receiptURL = default(string), string localLanguageReceiptURL = default(string), OneOfShipmentResponseShipmentResultsDGPaperImage dGPaperImage = default(OneOfShipmentResponseShipmentResultsDGPaperImage), string masterCartonID = default(string), string roarRatedIndicator = default(string))
            {
                // to ensure "billingWeight" is required (not null)
                if (billingWeight == null)
                {
                    // BillingWeight is the only argument checked. A null here throws
                    // InvalidDataException before any other member is assigned, so no half-built
                    // object is returned. If a deserializer builds the object through this
                    // constructor, a payload without BillingWeight fails at this point.
                    throw new InvalidDataException("billingWeight is a required property for ShipmentResponseShipmentResults and cannot be null");
                }
                else
                {
                    // The weight object is stored by reference, not copied, so later changes made
                    // through the caller's reference show up here.
                    this.BillingWeight = billingWeight;
                }
                // Every remaining argument is stored as given, with no null or format check. A
                // null member is left out of JSON output because each DataMember sets
                // EmitDefaultValue=false.
                this.Disclaimer = disclaimer;
                this.ShipmentCharges = shipmentCharges;
                this.NegotiatedRateCharges = negotiatedRateCharges;
                this.FRSShipmentData = fRSShipmentData;
                this.RatingMethod = ratingMethod;
                this.BillableWeightCalculationMethod = billableWeightCalculationMethod;
                this.ShipmentIdentificationNumber = shipmentIdentificationNumber;
                this.MIDualReturnShipmentKey = mIDualReturnShipmentKey;
                this.BarCodeImage = barCodeImage;
                // Only the raw token is stored here. PackageResult and PackageResultList are
                // filled only by OnDeserialized, so an instance built directly through this
                // constructor has both of them null, even when packageResults is set.
                this.PackageResults = packageResults;
                this.ControlLogReceipt = controlLogReceipt;
                this.Form = form;
                this.CODTurnInPage = cODTurnInPage;
                this.HighValueReport = highValueReport;
                this.LabelURL = labelURL;
                this.LocalLanguageLabelURL = localLanguageLabelURL;
                this.ReceiptURL = receiptURL;
                this.LocalLanguageReceiptURL = localLanguageReceiptURL;
                // DGPaperImage is typed by an interface, like Disclaimer and ControlLogReceipt, so
                // its Equals, GetHashCode and ToString come from whichever concrete type is
                // stored.
                this.DGPaperImage = dGPaperImage;
                this.MasterCartonID = masterCartonID;
                this.RoarRatedIndicator = roarRatedIndicator;
            }
            
        /// <summary>
        /// Gets or Sets Disclaimer
        /// </summary>
        [DataMember(Name="Disclaimer", EmitDefaultValue=false)]
        public OneOfShipmentResponseShipmentResultsDisclaimer Disclaimer { get; set; }

        /// <summary>
        /// Gets or Sets ShipmentCharges
        /// </summary>
        [DataMember(Name="ShipmentCharges", EmitDefaultValue=false)]
        public ShipmentResultsShipmentCharges ShipmentCharges { get; set; }

        /// <summary>
        /// Gets or Sets NegotiatedRateCharges
        /// </summary>
        [DataMember(Name="NegotiatedRateCharges", EmitDefaultValue=false)]
        public ShipmentResultsNegotiatedRateCharges NegotiatedRateCharges { get; set; }

        /// <summary>
        /// Gets or Sets FRSShipmentData
        /// </summary>
        [DataMember(Name="FRSShipmentData", EmitDefaultValue=false)]
        public ShipmentResultsFRSShipmentData FRSShipmentData { get; set; }

        /// <summary>
        /// Gets or Sets RatingMethod
        /// </summary>
        [DataMember(Name="RatingMethod", EmitDefaultValue=false)]
        public string RatingMethod { get; set; }

        /// <summary>
        /// Gets or Sets BillableWeightCalculationMethod
        /// </summary>
        [DataMember(Name="BillableWeightCalculationMethod", EmitDefaultValue=false)]
        public string BillableWeightCalculationMethod { get; set; }

        /// <summary>
        /// Gets or Sets BillingWeight
        /// </summary>
        [DataMember(Name="BillingWeight", EmitDefaultValue=false)]
        public ShipmentResultsBillingWeight BillingWeight { get; set; }

        /// <summary>
        /// Gets or Sets ShipmentIdentificationNumber
        /// </summary>
        [DataMember(Name="ShipmentIdentificationNumber", EmitDefaultValue=false)]
        public string ShipmentIdentificationNumber { get; set; }

        /// <summary>
        /// Gets or Sets MIDualReturnShipmentKey
        /// </summary>
        [DataMember(Name="MIDualReturnShipmentKey", EmitDefaultValue=false)]
        public string MIDualReturnShipmentKey { get; set; }

        /// <summary>
        /// Gets or Sets BarCodeImage
        /// </summary>
        [DataMember(Name="BarCodeImage", EmitDefaultValue=false)]
        public string BarCodeImage { get; set; }

        /// <summary>
        /// Gets or Sets PackageResults
        /// </summary>
        [DataMember(Name="PackageResults", EmitDefaultValue=false)]
        public  JToken PackageResults { get; set; }


        /// <summary>
        /// PackageResults when it was received as a single object
        /// </summary>
        [JsonIgnore]
        public ShipmentResultsPackageResults PackageResult { get; set; }

        /// <summary>
        /// PackageResults as a list of entries
        /// </summary>
        [JsonIgnore]
        public List<ShipmentResultsPackageResults> PackageResultList { get; set; }

        /// <summary>
        /// Gets or Sets ControlLogReceipt
        /// </summary>
        [DataMember(Name="ControlLogReceipt", EmitDefaultValue=false)]
        public OneOfShipmentResponseShipmentResultsControlLogReceipt ControlLogReceipt { get; set; }

        /// <summary>
        /// Gets or Sets Form
        /// </summary>
        [DataMember(Name="Form", EmitDefaultValue=false)]
        public ShipmentResultsForm Form { get; set; }

        /// <summary>
        /// Gets or Sets CODTurnInPage
        /// </summary>
        [DataMember(Name="CODTurnInPage", EmitDefaultValue=false)]
        public ShipmentResultsCODTurnInPage CODTurnInPage { get; set; }

        /// <summary>
        /// Gets or Sets HighValueReport
        /// </summary>
        [DataMember(Name="HighValueReport", EmitDefaultValue=false)]
        public ShipmentResultsHighValueReport HighValueReport { get; set; }

        /// <summary>
        /// Gets or Sets LabelURL
        /// </summary>
        [DataMember(Name="LabelURL", EmitDefaultValue=false)]
        public string LabelURL { get; set; }

        /// <summary>
        /// Gets or Sets LocalLanguageLabelURL
        /// </summary>
        [DataMember(Name="LocalLanguageLabelURL", EmitDefaultValue=false)]
        public string LocalLanguageLabelURL { get; set; }

        /// <summary>
        /// Gets or Sets ReceiptURL
        /// </summary>
        [DataMember(Name="ReceiptURL", EmitDefaultValue=false)]
        public string ReceiptURL { get; set; }

        /// <summary>
        /// Gets or Sets LocalLanguageReceiptURL
        /// </summary>
        [DataMember(Name="LocalLanguageReceiptURL", EmitDefaultValue=false)]
        public string LocalLanguageReceiptURL { get; set; }

        /// <summary>
        /// Gets or Sets DGPaperImage
        /// </summary>
        [DataMember(Name="DGPaperImage", EmitDefaultValue=false)]
        public OneOfShipmentResponseShipmentResultsDGPaperImage DGPaperImage { get; set; }

        /// <summary>
        /// Gets or Sets MasterCartonID
        /// </summary>
        [DataMember(Name="MasterCartonID", EmitDefaultValue=false)]
        public string MasterCartonID { get; set; }

        /// <summary>
        /// Gets or Sets RoarRatedIndicator
        /// </summary>
        [DataMember(Name="RoarRatedIndicator", EmitDefaultValue=false)]
        public string RoarRatedIndicator { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds one line per serialized member, in declaration order, inside a "class
            // ShipmentResponseShipmentResults { ... }" frame. A null member prints as nothing
            // after its label, because StringBuilder.Append with a null object appends nothing.
            var sb = new StringBuilder();
            sb.Append("class ShipmentResponseShipmentResults {\n");
            // Disclaimer prints through the stored object's ToString. For
            // ShipmentResultsDisclaimer that is a nested multi-line block, so the output is not
            // indented per level.
            sb.Append("  Disclaimer: ").Append(Disclaimer).Append("\n");
            sb.Append("  ShipmentCharges: ").Append(ShipmentCharges).Append("\n");
            sb.Append("  NegotiatedRateCharges: ").Append(NegotiatedRateCharges).Append("\n");
            sb.Append("  FRSShipmentData: ").Append(FRSShipmentData).Append("\n");
            sb.Append("  RatingMethod: ").Append(RatingMethod).Append("\n");
            sb.Append("  BillableWeightCalculationMethod: ").Append(BillableWeightCalculationMethod).Append("\n");
            sb.Append("  BillingWeight: ").Append(BillingWeight).Append("\n");
            sb.Append("  ShipmentIdentificationNumber: ").Append(ShipmentIdentificationNumber).Append("\n");
            sb.Append("  MIDualReturnShipmentKey: ").Append(MIDualReturnShipmentKey).Append("\n");
            sb.Append("  BarCodeImage: ").Append(BarCodeImage).Append("\n");
            // The JToken prints as its JSON text, so an array of packages shows here as a
            // multi-line JSON fragment.
            sb.Append("  PackageResults: ").Append(PackageResults).Append("\n");
            sb.Append("  ControlLogReceipt: ").Append(ControlLogReceipt).Append("\n");
            sb.Append("  Form: ").Append(Form).Append("\n");
            sb.Append("  CODTurnInPage: ").Append(CODTurnInPage).Append("\n");
            sb.Append("  HighValueReport: ").Append(HighValueReport).Append("\n");
            sb.Append("  LabelURL: ").Append(LabelURL).Append("\n");
            sb.Append("  LocalLanguageLabelURL: ").Append(LocalLanguageLabelURL).Append("\n");
            sb.Append("  ReceiptURL: ").Append(ReceiptURL).Append("\n");
            sb.Append("  LocalLanguageReceiptURL: ").Append(LocalLanguageReceiptURL).Append("\n");
            sb.Append("  DGPaperImage: ").Append(DGPaperImage).Append("\n");
            sb.Append("  MasterCartonID: ").Append(MasterCartonID).Append("\n");
            sb.Append("  RoarRatedIndicator: ").Append(RoarRatedIndicator).Append("\n");
            sb.Append("}\n");
            // The derived PackageResult and PackageResultList never appear in this text; only the
            // raw PackageResults token does.
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes through Newtonsoft.Json with indentation. Null members are dropped
            // (EmitDefaultValue=false), and only DataMember properties are written, so the output
            // holds the raw PackageResults token and not the parsed list.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast turns a null or an object of another type into null, and the typed
            // overload then returns false for it.
            return this.Equals(input as ShipmentResponseShipmentResults);
        }

        /// <summary>
        /// Returns true if ShipmentResponseShipmentResults instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentResponseShipmentResults to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentResponseShipmentResults input)
        {
            // A null argument is never equal. Past this check, each of the 22 members must match,
            // and the chain stops at the first member that differs.
            if (input == null)
                return false;

            // Member-by-member comparison in which null equals null. String members use ordinal
            // string equality, and PackageResults is compared by content with JToken.DeepEquals.
            return 
                (
                    this.Disclaimer == input.Disclaimer ||
                    (this.Disclaimer != null &&
                    this.Disclaimer.Equals(input.Disclaimer))
                ) && 
                (
                    this.ShipmentCharges == input.ShipmentCharges ||
                    (this.ShipmentCharges != null &&
                    this.ShipmentCharges.Equals(input.ShipmentCharges))
                ) && 
                (
                    this.NegotiatedRateCharges == input.NegotiatedRateCharges ||
                    (this.NegotiatedRateCharges != null &&
                    this.NegotiatedRateCharges.Equals(input.NegotiatedRateCharges))
                ) && 
                (
                    this.FRSShipmentData == input.FRSShipmentData ||
                    (this.FRSShipmentData != null &&
                    this.FRSShipmentData.Equals(input.FRSShipmentData))
                ) && 
                (
                    this.RatingMethod == input.RatingMethod ||
                    (this.RatingMethod != null &&
                    this.RatingMethod.Equals(input.RatingMethod))
                ) && 
                (
                    this.BillableWeightCalculationMethod == input.BillableWeightCalculationMethod ||
                    (this.BillableWeightCalculationMethod != null &&
                    this.BillableWeightCalculationMethod.Equals(input.BillableWeightCalculationMethod))
                ) && 
                (
                    this.BillingWeight == input.BillingWeight ||
                    (this.BillingWeight != null &&
                    this.BillingWeight.Equals(input.BillingWeight))
                ) && 
                (
                    this.ShipmentIdentificationNumber == input.ShipmentIdentificationNumber ||
                    (this.ShipmentIdentificationNumber != null &&
                    this.ShipmentIdentificationNumber.Equals(input.ShipmentIdentificationNumber))
                ) && 
                (
                    this.MIDualReturnShipmentKey == input.MIDualReturnShipmentKey ||
                    (this.MIDualReturnShipmentKey != null &&
                    this.MIDualReturnShipmentKey.Equals(input.MIDualReturnShipmentKey))
                ) && 
                (
                    this.BarCodeImage == input.BarCodeImage ||
                    (this.BarCodeImage != null &&
                    this.BarCodeImage.Equals(input.BarCodeImage))
                ) && 
                (
                    this.PackageResults == input.PackageResults ||
                    (this.PackageResults != null &&
                    JToken.DeepEquals(this.PackageResults, input.PackageResults))
                ) && 
                (
                    this.ControlLogReceipt == input.ControlLogReceipt ||
                    (this.ControlLogReceipt != null &&
                    this.ControlLogReceipt.Equals(input.ControlLogReceipt))
                ) && 
                (
                    this.Form == input.Form ||
                    (this.Form != null &&
                    this.Form.Equals(input.Form))
                ) && 
                (
                    this.CODTurnInPage == input.CODTurnInPage ||
                    (this.CODTurnInPage != null &&
                    this.CODTurnInPage.Equals(input.CODTurnInPage))
                ) && 
                (
                    this.HighValueReport == input.HighValueReport ||
                    (this.HighValueReport != null &&
                    this.HighValueReport.Equals(input.HighValueReport))
                ) && 
                (
                    this.LabelURL == input.LabelURL ||
                    (this.LabelURL != null &&
                    this.LabelURL.Equals(input.LabelURL))
                ) && 
                (
                    this.LocalLanguageLabelURL == input.LocalLanguageLabelURL ||
                    (this.LocalLanguageLabelURL != null &&
                    this.LocalLanguageLabelURL.Equals(input.LocalLanguageLabelURL))
                ) && 
                (
                    this.ReceiptURL == input.ReceiptURL ||
                    (this.ReceiptURL != null &&
                    this.ReceiptURL.Equals(input.ReceiptURL))
                ) && 
                (
                    this.LocalLanguageReceiptURL == input.LocalLanguageReceiptURL ||
                    (this.LocalLanguageReceiptURL != null &&
                    this.LocalLanguageReceiptURL.Equals(input.LocalLanguageReceiptURL))
                ) && 
                (
                    this.DGPaperImage == input.DGPaperImage ||
                    (this.DGPaperImage != null &&
                    this.DGPaperImage.Equals(input.DGPaperImage))
                ) && 
                (
                    this.MasterCartonID == input.MasterCartonID ||
                    (this.MasterCartonID != null &&
                    this.MasterCartonID.Equals(input.MasterCartonID))
                ) && 
                (
                    this.RoarRatedIndicator == input.RoarRatedIndicator ||
                    (this.RoarRatedIndicator != null &&
                    this.RoarRatedIndicator.Equals(input.RoarRatedIndicator))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Combines member hashes in the order Equals lists them: start at 41, and for each
            // non-null member multiply by 59 and add that member's hash. Example: with only
            // BillingWeight set and its hash h, the result is 41 * 59 + h = 2419 + h. Null members
            // are skipped rather than mixed in as zero.
            unchecked // Overflow is fine, just wrap
            {
                // unchecked lets the multiply-and-add wrap around on int overflow instead of
                // throwing, even in a build that turns on overflow checking.
                var hashCode = 41;
                // Disclaimer and the other interface-typed members hash through the concrete
                // object's own GetHashCode. ShipmentResultsDisclaimer, for example, mixes Code and
                // Description with the same 41 and 59 scheme.
                if (this.Disclaimer != null)
                    hashCode = hashCode * 59 + this.Disclaimer.GetHashCode();
                if (this.ShipmentCharges != null)
                    hashCode = hashCode * 59 + this.ShipmentCharges.GetHashCode();
                if (this.NegotiatedRateCharges != null)
                    hashCode = hashCode * 59 + this.NegotiatedRateCharges.GetHashCode();
                if (this.FRSShipmentData != null)
                    hashCode = hashCode * 59 + this.FRSShipmentData.GetHashCode();
                // String members use string.GetHashCode. On .NET Core this hash is randomized per
                // process, so the combined value must not be stored or compared across runs.
                if (this.RatingMethod != null)
                    hashCode = hashCode * 59 + this.RatingMethod.GetHashCode();
                if (this.BillableWeightCalculationMethod != null)
                    hashCode = hashCode * 59 + this.BillableWeightCalculationMethod.GetHashCode();
                // BillingWeight hashes through ShipmentResultsBillingWeight.GetHashCode, which
                // mixes UnitOfMeasurement and Weight. Two equal weights therefore give the same
                // contribution here, matching the Equals comparison.
                if (this.BillingWeight != null)
                    hashCode = hashCode * 59 + this.BillingWeight.GetHashCode();
                if (this.ShipmentIdentificationNumber != null)
                    hashCode = hashCode * 59 + this.ShipmentIdentificationNumber.GetHashCode();
                if (this.MIDualReturnShipmentKey != null)
                    hashCode = hashCode * 59 + this.MIDualReturnShipmentKey.GetHashCode();
                if (this.BarCodeImage != null)
                    hashCode = hashCode * 59 + this.BarCodeImage.GetHashCode();
                // JToken.EqualityComparer hashes by content, which matches the JToken.DeepEquals
                // used in Equals. Two tokens with the same JSON structure and values therefore
                // give the same hash even when they are different instances.
                if (this.PackageResults != null)
                    hashCode = hashCode * 59 + JToken.EqualityComparer.GetHashCode(this.PackageResults);
                if (this.ControlLogReceipt != null)
                    hashCode = hashCode * 59 + this.ControlLogReceipt.GetHashCode();
                if (this.Form != null)
                    hashCode = hashCode * 59 + this.Form.GetHashCode();
                if (this.CODTurnInPage != null)
                    hashCode = hashCode * 59 + this.CODTurnInPage.GetHashCode();
                if (this.HighValueReport != null)
                    hashCode = hashCode * 59 + this.HighValueReport.GetHashCode();
                if (this.LabelURL != null)
                    hashCode = hashCode * 59 + this.LabelURL.GetHashCode();
                if (this.LocalLanguageLabelURL != null)
                    hashCode = hashCode * 59 + this.LocalLanguageLabelURL.GetHashCode();
                if (this.ReceiptURL != null)
                    hashCode = hashCode * 59 + this.ReceiptURL.GetHashCode();
                if (this.LocalLanguageReceiptURL != null)
                    hashCode = hashCode * 59 + this.LocalLanguageReceiptURL.GetHashCode();
                if (this.DGPaperImage != null)
                    hashCode = hashCode * 59 + this.DGPaperImage.GetHashCode();
                if (this.MasterCartonID != null)
                    hashCode = hashCode * 59 + this.MasterCartonID.GetHashCode();
                if (this.RoarRatedIndicator != null)
                    hashCode = hashCode * 59 + this.RoarRatedIndicator.GetHashCode();
                // Both derived package properties are left out of the hash, so two objects with
                // equal PackageResults tokens hash the same whatever their parsed lists hold.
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
            // Yields no results, so DataAnnotations validation of this object always passes. The
            // required BillingWeight is enforced only by the constructor.
            yield break;
        }

        /// <summary>
        /// Newtonsoft.Json honors this System.Runtime.Serialization attribute and calls the method
        /// once the members have been filled from JSON. PackageResults is already set at that point
        /// and can be converted.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // Mapping PackageResults from type Newtonsoft.Json.Linq.JToken to System.Collections.Generic.List<ShipmentResultsPackageResults>
            if (this.PackageResults != null)
            {
                // The array form is tried first. ToObject throws when the token is a single JSON
                // object rather than an array, and that exception sends control to the fallback
                // below.
                try
                {
                    // For an array token, each element becomes one ShipmentResultsPackageResults
                    // entry. PackageResult stays null in this branch, so callers that need every
                    // package should read PackageResultList.
                    this.PackageResultList = this.PackageResults.ToObject<List<ShipmentResultsPackageResults>>();
                }
                catch
                {
                    // The fallback reads the token as one package object. If it fits neither
                    // shape, the inner empty catch drops the exception and the rest of the
                    // deserialized object is still returned, with no typed package data.
                    try
                    {
                        // The single parsed object is kept on its own in PackageResult, which is
                        // set only when the payload held one object.
                        this.PackageResult = this.PackageResults.ToObject<ShipmentResultsPackageResults>();
                        // The single object is wrapped in a one-element list. Whenever either
                        // parse succeeds, PackageResultList is filled, so callers can iterate it
                        // without checking which JSON shape arrived. Example: an object payload
                        // gives PackageResult = p and PackageResultList = [p], count 1.
                        this.PackageResultList = new List<ShipmentResultsPackageResults>() { this.PackageResult };
                    }
                    catch { }
                }
            }
        }

    }
}
