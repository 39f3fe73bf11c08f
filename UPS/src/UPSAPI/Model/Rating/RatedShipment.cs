/*
 * Holds one rated shipment from a rating response as a Json.NET data contract, with charges,
 * weights, service and timing data kept as typed members or strings. Three members (shipment
 * alerts, itemized charges and rated packages) can arrive either as a JSON array or as a single
 * object, so each is first captured as a raw JToken. OnDeserialized then converts each token into
 * a typed list after Json.NET has filled the members. Equals and GetHashCode work on the raw
 * tokens rather than the converted lists, which keeps the two consistent with each other and with
 * what ToJson writes back out.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipment
    /// </summary>
    [DataContract]
    public class RatedShipment : IEquatable<RatedShipment>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RatedShipment" /> class.
        /// </summary>
        /// <param name="disclaimer">disclaimer.</param>
        /// <param name="service">service.</param>
        /// <param name="rateChart">rateChart.</param>
        /// <param name="ratedShipmentAlert">ratedShipmentAlert.</param>
        /// <param name="billableWeightCalculationMethod">billableWeightCalculationMethod.</param>
        /// <param name="ratingMethod">ratingMethod.</param>
        /// <param name="billingWeight">billingWeight.</param>
        /// <param name="transportationCharges">transportationCharges.</param>
        /// <param name="baseServiceCharge">baseServiceCharge.</param>
        /// <param name="itemizedCharges">itemizedCharges.</param>
        /// <param name="fRSShipmentData">fRSShipmentData.</param>
        /// <param name="serviceOptionsCharges">serviceOptionsCharges.</param>
        /// <param name="taxCharges">taxCharges.</param>
        /// <param name="totalCharges">totalCharges.</param>
        /// <param name="totalChargesWithTaxes">totalChargesWithTaxes.</param>
        /// <param name="negotiatedRateCharges">negotiatedRateCharges.</param>
        /// <param name="ratedPackage">ratedPackage.</param>
        /// <param name="timeInTransit">timeInTransit.</param>
        /// <param name="scheduledDeliveryDate">scheduledDeliveryDate.</param>
        /// <param name="roarRatedIndicator">roarRatedIndicator.</param>
        public RatedShipment(List<RatedShipmentDisclaimer> disclaimer = null, RatedShipmentService service = null, string rateChart = null, JToken ratedShipmentAlert = null, string billableWeightCalculationMethod = null, string ratingMethod = null, RatedShipmentBillingWeight billingWeight = null, RatedShipmentTransportationCharges transportationCharges = null, RatedShipmentBaseServiceCharge baseServiceCharge = null, JToken itemizedCharges = null, RatedShipmentFRSShipmentData fRSShipmentData = null, RatedShipmentServiceOptionsCharges serviceOptionsCharges = null, List<RatedShipmentTaxCharges> taxCharges = null, RatedShipmentTotalCharges totalCharges = null, RatedShipmentTotalChargesWithTaxes totalChargesWithTaxes = null, RatedShipmentNegotiatedRateCharges negotiatedRateCharges = null, JToken ratedPackage = null, RatedShipmentTimeInTransit timeInTransit = null, string scheduledDeliveryDate = null, string roarRatedIndicator = null)
        {
            // Every argument is optional and is stored as given, with no null checks or
            // validation, so an instance can be built with any mix of members missing.
            this.Service = service;
            this.BillingWeight = billingWeight;
            this.TransportationCharges = transportationCharges;
            this.ServiceOptionsCharges = serviceOptionsCharges;
            this.TotalCharges = totalCharges;
            // Only the raw token is kept here; RatedPackages stays null for an instance built
            // through this constructor, because the token-to-list conversion happens only in
            // OnDeserialized.
            this.RatedPackageOrPackages = ratedPackage;
            this.Disclaimer = disclaimer;
            this.RateChart = rateChart;
            // Like the package token, this alert token is not turned into RatedShipmentAlerts by
            // the constructor, so callers building an instance by hand must set that list
            // themselves if they need it.
            this.RatedShipmentAlertOrAlerts = ratedShipmentAlert;
            this.BillableWeightCalculationMethod = billableWeightCalculationMethod;
            this.RatingMethod = ratingMethod;
            this.BaseServiceCharge = baseServiceCharge;
            // The itemized token goes into a public property, so unlike the alert and package
            // tokens it can also be read or replaced from outside after construction.
            this.ItemizedChargeOrCharges = itemizedCharges;
            this.FRSShipmentData = fRSShipmentData;
            this.TaxCharges = taxCharges;
            this.TotalChargesWithTaxes = totalChargesWithTaxes;
            this.NegotiatedRateCharges = negotiatedRateCharges;
            this.TimeInTransit = timeInTransit;
            this.ScheduledDeliveryDate = scheduledDeliveryDate;
            this.RoarRatedIndicator = roarRatedIndicator;
        }
        
        /// <summary>
        /// Gets or Sets Disclaimer
        /// </summary>
        [DataMember(Name="Disclaimer", EmitDefaultValue=false)]
        public List<RatedShipmentDisclaimer> Disclaimer {get; set;}

        /// <summary>
        /// Gets or Sets Service
        /// </summary>
        [DataMember(Name="Service", EmitDefaultValue=false)]
        public RatedShipmentService Service { get; set; }

        /// <summary>
        /// Gets or Sets RateChart
        /// </summary>
        [DataMember(Name="RateChart", EmitDefaultValue=false)]
        public string RateChart { get; set; }

        /// <summary>
        /// Gets or Sets RatedShipmentAlert
        /// </summary>
        [DataMember(Name="RatedShipmentAlert", EmitDefaultValue=false)]
        private JToken RatedShipmentAlertOrAlerts { get; set; }
        /// <summary>
        /// JsonIgnore keeps this list out of ToJson, which writes the private token under the name
        /// RatedShipmentAlert instead, so edits made to the list after deserialization do not show
        /// up in the JSON output.
        /// </summary>
        [JsonIgnore]
        public List<RatedShipmentRatedShipmentAlert> RatedShipmentAlerts {get; set;}


        /// <summary>
        /// Gets or Sets BillableWeightCalculationMethod
        /// </summary>
        [DataMember(Name="BillableWeightCalculationMethod", EmitDefaultValue=false)]
        public string BillableWeightCalculationMethod { get; set; }

        /// <summary>
        /// Gets or Sets RatingMethod
        /// </summary>
        [DataMember(Name="RatingMethod", EmitDefaultValue=false)]
        public string RatingMethod { get; set; }

        /// <summary>
        /// Gets or Sets BillingWeight
        /// </summary>
        [DataMember(Name="BillingWeight", EmitDefaultValue=false)]
        public RatedShipmentBillingWeight BillingWeight { get; set; }

        /// <summary>
        /// Gets or Sets TransportationCharges
        /// </summary>
        [DataMember(Name="TransportationCharges", EmitDefaultValue=false)]
        public RatedShipmentTransportationCharges TransportationCharges { get; set; }

        /// <summary>
        /// Gets or Sets BaseServiceCharge
        /// </summary>
        [DataMember(Name="BaseServiceCharge", EmitDefaultValue=false)]
        public RatedShipmentBaseServiceCharge BaseServiceCharge { get; set; }

        /// <summary>
        /// Gets or Sets ItemizedCharges
        /// </summary>
        [DataMember(Name="ItemizedCharges", EmitDefaultValue=false)]
        public JToken ItemizedChargeOrCharges { get; set; }
        /// <summary>
        /// Filled only by OnDeserialized from ItemizedChargeOrCharges; replacing the token later
        /// does not refresh this list, and changing the list does not change the token that ToJson
        /// and Equals use.
        /// </summary>
        [JsonIgnore]
        public List<RatedShipmentItemizedCharges> ItemizedCharges {get; set;}


        /// <summary>
        /// Gets or Sets FRSShipmentData
        /// </summary>
        [DataMember(Name="FRSShipmentData", EmitDefaultValue=false)]
        public RatedShipmentFRSShipmentData FRSShipmentData { get; set; }

        /// <summary>
        /// Gets or Sets ServiceOptionsCharges
        /// </summary>
        [DataMember(Name="ServiceOptionsCharges", EmitDefaultValue=false)]
        public RatedShipmentServiceOptionsCharges ServiceOptionsCharges { get; set; }

        /// <summary>
        /// Gets or Sets TaxCharges
        /// </summary>
        [DataMember(Name="TaxCharges", EmitDefaultValue=false)]
        public List<RatedShipmentTaxCharges> TaxCharges { get; set; }

        /// <summary>
        /// Gets or Sets TotalCharges
        /// </summary>
        [DataMember(Name="TotalCharges", EmitDefaultValue=false)]
        public RatedShipmentTotalCharges TotalCharges { get; set; }

        /// <summary>
        /// Gets or Sets TotalChargesWithTaxes
        /// </summary>
        [DataMember(Name="TotalChargesWithTaxes", EmitDefaultValue=false)]
        public RatedShipmentTotalChargesWithTaxes TotalChargesWithTaxes { get; set; }

        /// <summary>
        /// Gets or Sets NegotiatedRateCharges
        /// </summary>
        [DataMember(Name="NegotiatedRateCharges", EmitDefaultValue=false)]
        public RatedShipmentNegotiatedRateCharges NegotiatedRateCharges { get; set; }

        /// <summary>
        /// Gets or Sets RatedPackage
        /// </summary>
        [DataMember(Name="RatedPackage", EmitDefaultValue=false)]
        private JToken RatedPackageOrPackages { get; set; }
        /// <summary>
        /// For input such as "RatedPackage": {"Weight": "1"} this ends up as a list of one element,
        /// and for an array of two package objects it holds two elements in array order.
        /// </summary>
        [JsonIgnore]
        public List<RatedShipmentRatedPackage> RatedPackages {get; set;}


        /// <summary>
        /// Gets or Sets TimeInTransit
        /// </summary>
        [DataMember(Name="TimeInTransit", EmitDefaultValue=false)]
        public RatedShipmentTimeInTransit TimeInTransit { get; set; }

        /// <summary>
        /// Gets or Sets ScheduledDeliveryDate
        /// </summary>
        [DataMember(Name="ScheduledDeliveryDate", EmitDefaultValue=false)]
        public string ScheduledDeliveryDate { get; set; }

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
            // Produces one labelled line per member between the class header and the closing
            // brace, in the same order as the members are declared.
            var sb = new System.Text.StringBuilder();
            sb.Append("class RatedShipment {\n");
            // StringBuilder.Append on a List writes the list's ToString result, which is its type
            // name and not its items, so Disclaimer and TaxCharges do not print their contents; a
            // null member appends nothing and leaves the label empty.
            sb.Append("  Disclaimer: ").Append(Disclaimer).Append("\n");
            sb.Append("  Service: ").Append(Service).Append("\n");
            sb.Append("  RateChart: ").Append(RateChart).Append("\n");
            // The raw token is printed here rather than RatedShipmentAlerts, so the line shows the
            // JSON text as received, whether it was an array or a single object.
            sb.Append("  RatedShipmentAlert: ").Append(RatedShipmentAlertOrAlerts).Append("\n");
            sb.Append("  BillableWeightCalculationMethod: ").Append(BillableWeightCalculationMethod).Append("\n");
            sb.Append("  RatingMethod: ").Append(RatingMethod).Append("\n");
            sb.Append("  BillingWeight: ").Append(BillingWeight).Append("\n");
            sb.Append("  TransportationCharges: ").Append(TransportationCharges).Append("\n");
            sb.Append("  BaseServiceCharge: ").Append(BaseServiceCharge).Append("\n");
            // As with the alerts, the itemized token is printed as JSON text, which also covers
            // instances built by hand where the ItemizedCharges list was never filled.
            sb.Append("  ItemizedCharges: ").Append(ItemizedChargeOrCharges).Append("\n");
            sb.Append("  FRSShipmentData: ").Append(FRSShipmentData).Append("\n");
            sb.Append("  ServiceOptionsCharges: ").Append(ServiceOptionsCharges).Append("\n");
            sb.Append("  TaxCharges: ").Append(TaxCharges).Append("\n");
            sb.Append("  TotalCharges: ").Append(TotalCharges).Append("\n");
            sb.Append("  TotalChargesWithTaxes: ").Append(TotalChargesWithTaxes).Append("\n");
            sb.Append("  NegotiatedRateCharges: ").Append(NegotiatedRateCharges).Append("\n");
            // The package token is printed, not the RatedPackages list, so this line shows the
            // package data in its original JSON shape.
            sb.Append("  RatedPackage: ").Append(RatedPackageOrPackages).Append("\n");
            sb.Append("  TimeInTransit: ").Append(TimeInTransit).Append("\n");
            sb.Append("  ScheduledDeliveryDate: ").Append(ScheduledDeliveryDate).Append("\n");
            sb.Append("  RoarRatedIndicator: ").Append(RoarRatedIndicator).Append("\n");
            sb.Append("}\n");
            // The returned text ends with a newline after the closing brace.
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET uses the DataMember names because the class is marked DataContract, which
            // also lets it write the private token properties; EmitDefaultValue=false leaves out
            // members that are null.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast yields null for null or for any object that is not a RatedShipment, and
            // the typed overload returns false for null.
            return this.Equals(input as RatedShipment);
        }

        /// <summary>
        /// Returns true if RatedShipment instances are equal
        /// </summary>
        /// <param name="input">Instance of RatedShipment to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RatedShipment input)
        {
            // A null argument is never equal; past this check every member must match for the
            // result to be true.
            if (input == null)
                return false;
            
            // Equality compares the raw tokens, not the converted lists, so the list properties
            // play no part. Disclaimer and TaxCharges use SequenceEqual, which needs the same
            // items in the same order. The alert, itemized and package tokens are compared by
            // content with JToken.DeepEquals.
            return 
                (
                    this.Disclaimer == input.Disclaimer ||
                    this.Disclaimer != null &&
                    input.Disclaimer != null &&
                    this.Disclaimer.SequenceEqual(input.Disclaimer)
                ) && 
                (
                    this.Service == input.Service ||
                    (this.Service != null &&
                        this.Service.Equals(input.Service))
                ) && 
                (
                    this.RateChart == input.RateChart ||
                    (this.RateChart != null &&
                        this.RateChart.Equals(input.RateChart))
                ) && 
                (
                    this.RatedShipmentAlertOrAlerts == input.RatedShipmentAlertOrAlerts ||
                    this.RatedShipmentAlertOrAlerts != null &&
                    input.RatedShipmentAlertOrAlerts != null &&
                    JToken.DeepEquals(this.RatedShipmentAlertOrAlerts, input.RatedShipmentAlertOrAlerts)
                ) && 
                (
                    this.BillableWeightCalculationMethod == input.BillableWeightCalculationMethod ||
                    (this.BillableWeightCalculationMethod != null &&
                        this.BillableWeightCalculationMethod.Equals(input.BillableWeightCalculationMethod))
                ) && 
                (
                    this.RatingMethod == input.RatingMethod ||
                    (this.RatingMethod != null &&
                        this.RatingMethod.Equals(input.RatingMethod))
                ) && 
                (
                    this.BillingWeight == input.BillingWeight ||
                    (this.BillingWeight != null &&
                        this.BillingWeight.Equals(input.BillingWeight))
                ) && 
                (
                    this.TransportationCharges == input.TransportationCharges ||
                    (this.TransportationCharges != null &&
                        this.TransportationCharges.Equals(input.TransportationCharges))
                ) && 
                (
                    this.BaseServiceCharge == input.BaseServiceCharge ||
                    (this.BaseServiceCharge != null &&
                        this.BaseServiceCharge.Equals(input.BaseServiceCharge))
                ) && 
                (
                    this.ItemizedChargeOrCharges == input.ItemizedChargeOrCharges ||
                    this.ItemizedChargeOrCharges != null &&
                    input.ItemizedChargeOrCharges != null &&
                    JToken.DeepEquals(this.ItemizedChargeOrCharges, input.ItemizedChargeOrCharges)
                ) && 
                (
                    this.FRSShipmentData == input.FRSShipmentData ||
                    (this.FRSShipmentData != null &&
                        this.FRSShipmentData.Equals(input.FRSShipmentData))
                ) && 
                (
                    this.ServiceOptionsCharges == input.ServiceOptionsCharges ||
                    (this.ServiceOptionsCharges != null &&
                        this.ServiceOptionsCharges.Equals(input.ServiceOptionsCharges))
                ) && 
                (
                    this.TaxCharges == input.TaxCharges ||
                    this.TaxCharges != null &&
                    input.TaxCharges != null &&
                    this.TaxCharges.SequenceEqual(input.TaxCharges)
                ) && 
                (
                    this.TotalCharges == input.TotalCharges ||
                    (this.TotalCharges != null &&
                        this.TotalCharges.Equals(input.TotalCharges))
                ) && 
                (
                    this.TotalChargesWithTaxes == input.TotalChargesWithTaxes ||
                    (this.TotalChargesWithTaxes != null &&
                        this.TotalChargesWithTaxes.Equals(input.TotalChargesWithTaxes))
                ) && 
                (
                    this.NegotiatedRateCharges == input.NegotiatedRateCharges ||
                    (this.NegotiatedRateCharges != null &&
                        this.NegotiatedRateCharges.Equals(input.NegotiatedRateCharges))
                ) && 
                (
                    this.RatedPackageOrPackages == input.RatedPackageOrPackages ||
                    this.RatedPackageOrPackages != null &&
                    input.RatedPackageOrPackages != null &&
                    JToken.DeepEquals(this.RatedPackageOrPackages, input.RatedPackageOrPackages)
                ) && 
                (
                    this.TimeInTransit == input.TimeInTransit ||
                    (this.TimeInTransit != null &&
                        this.TimeInTransit.Equals(input.TimeInTransit))
                ) && 
                (
                    this.ScheduledDeliveryDate == input.ScheduledDeliveryDate ||
                    (this.ScheduledDeliveryDate != null &&
                        this.ScheduledDeliveryDate.Equals(input.ScheduledDeliveryDate))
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
            // For example, with only RateChart set and its string hash equal to h, the result is
            // 41 * 59 + h, that is 2419 + h; with every member null the result stays 41.
            unchecked // Overflow is fine, just wrap
            {
                // Lists are hashed item by item and tokens by content, matching Equals, so two
                // equal shipments with separate list or token instances hash the same.
                int hashCode = 41;
                // A null list and an empty list both leave the running value unchanged, while a
                // list holding one null item multiplies it by 59 and adds 0, so 41 becomes 2419.
                if (this.Disclaimer != null)
                    foreach (var item in this.Disclaimer)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                // Each object member adds its own GetHashCode, so this hash agrees with Equals
                // only as far as those member types pair their Equals and GetHashCode.
                if (this.Service != null)
                    hashCode = hashCode * 59 + this.Service.GetHashCode();
                if (this.RateChart != null)
                    hashCode = hashCode * 59 + this.RateChart.GetHashCode();
                // JToken.EqualityComparer hashes the token by content, the same rule
                // JToken.DeepEquals uses in Equals, so two separately parsed but identical alert
                // tokens add the same amount.
                if (this.RatedShipmentAlertOrAlerts != null)
                    hashCode = hashCode * 59 + JToken.EqualityComparer.GetHashCode(this.RatedShipmentAlertOrAlerts);
                // String members use the string hash, which follows the same ordinal comparison
                // that string Equals uses in the equality check above.
                if (this.BillableWeightCalculationMethod != null)
                    hashCode = hashCode * 59 + this.BillableWeightCalculationMethod.GetHashCode();
                if (this.RatingMethod != null)
                    hashCode = hashCode * 59 + this.RatingMethod.GetHashCode();
                if (this.BillingWeight != null)
                    hashCode = hashCode * 59 + this.BillingWeight.GetHashCode();
                if (this.TransportationCharges != null)
                    hashCode = hashCode * 59 + this.TransportationCharges.GetHashCode();
                if (this.BaseServiceCharge != null)
                    hashCode = hashCode * 59 + this.BaseServiceCharge.GetHashCode();
                // The itemized token is hashed by content for the same reason as the alert token,
                // and its converted list is ignored just as it is in Equals.
                if (this.ItemizedChargeOrCharges != null)
                    hashCode = hashCode * 59 + JToken.EqualityComparer.GetHashCode(this.ItemizedChargeOrCharges);
                if (this.FRSShipmentData != null)
                    hashCode = hashCode * 59 + this.FRSShipmentData.GetHashCode();
                if (this.ServiceOptionsCharges != null)
                    hashCode = hashCode * 59 + this.ServiceOptionsCharges.GetHashCode();
                // Tax charges are mixed in item by item in list order, so the same items in
                // another order usually give a different hash, matching SequenceEqual.
                if (this.TaxCharges != null)
                    foreach (var item in this.TaxCharges)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.TotalCharges != null)
                    hashCode = hashCode * 59 + this.TotalCharges.GetHashCode();
                if (this.TotalChargesWithTaxes != null)
                    hashCode = hashCode * 59 + this.TotalChargesWithTaxes.GetHashCode();
                if (this.NegotiatedRateCharges != null)
                    hashCode = hashCode * 59 + this.NegotiatedRateCharges.GetHashCode();
                // The package token is the last of the three tokens to be hashed, in the same
                // member order that Equals checks.
                if (this.RatedPackageOrPackages != null)
                    hashCode = hashCode * 59 + JToken.EqualityComparer.GetHashCode(this.RatedPackageOrPackages);
                if (this.TimeInTransit != null)
                    hashCode = hashCode * 59 + this.TimeInTransit.GetHashCode();
                if (this.ScheduledDeliveryDate != null)
                    hashCode = hashCode * 59 + this.ScheduledDeliveryDate.GetHashCode();
                if (this.RoarRatedIndicator != null)
                    hashCode = hashCode * 59 + this.RoarRatedIndicator.GetHashCode();
                // Because each step multiplies before adding, the order of members matters:
                // swapping the values of two members generally changes the result.
                return hashCode;
            }
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through the IValidatableObject
        /// interface, for example from a validation framework.
        /// </summary>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so validation of this type never reports an error, whatever the
            // members hold.
            yield break;
        }

        /// <summary>
        /// Json.NET calls this after it has set every member, so the three tokens are in place
        /// before any conversion starts; it does not run for instances made through the constructor
        /// alone.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // The JToken members above hold either a json array or a single object.
            // This is where we do the conversion to lists.
            if( RatedShipmentAlertOrAlerts != null )
            {
                // Each of the three token blocks is independent, and a null token leaves its list
                // null rather than empty.
                try
                {
                    // A JSON array converts directly, so "RatedShipmentAlert": [a, b] gives a list
                    // of two alerts in array order.
                    RatedShipmentAlerts = RatedShipmentAlertOrAlerts.ToObject <List<RatedShipmentRatedShipmentAlert>>();
                } 
                catch
                {
                    // For some Reason these comes in as a singluar object in some cases.
                    // the code below will check for this rare occurance
                    var singleAlert = RatedShipmentAlertOrAlerts.ToObject<RatedShipmentRatedShipmentAlert>();
                    // If the single-object conversion also throws, that exception is not caught
                    // here and escapes from deserialization of the whole response.
                    RatedShipmentAlerts = new List<RatedShipmentRatedShipmentAlert> { singleAlert };
                }
            }

            // Same array-or-object handling as the alerts, applied to the public itemized token.
            if (ItemizedChargeOrCharges != null)
            {
                // Catching System.Exception here has the same effect as the bare catch used in the
                // other two blocks.
                try
                { 
                    // An empty JSON array yields an empty list, not null, so callers can tell
                    // "sent but empty" apart from "not sent".
                    ItemizedCharges = ItemizedChargeOrCharges.ToObject<List<RatedShipmentItemizedCharges>>();
                }
                catch (System.Exception)
                {
                    // For some Reason these comes in as a singluar object in some cases.
                    // the code below will check for this rare occurance
                    var singleItemizedCharge = ItemizedChargeOrCharges.ToObject<RatedShipmentItemizedCharges>();
                    // The fallback list always has exactly one element, the object converted from
                    // the token.
                    ItemizedCharges = new List<RatedShipmentItemizedCharges> { singleItemizedCharge };
                }
            }

            // The packages are converted last, but nothing here depends on the alert or itemized
            // conversions having run first.
            if( RatedPackageOrPackages != null )
            {
                // The first attempt assumes an array; a single JSON object makes the list
                // conversion throw, which sends control to the catch.
                try
                {
                    // On success each array element becomes one RatedShipmentRatedPackage, and the
                    // raw token is kept alongside for Equals, GetHashCode and ToJson.
                    RatedPackages = RatedPackageOrPackages.ToObject<List<RatedShipmentRatedPackage>>();
                }
                catch
                {
                    // For some Reason these comes in as a singluar object in some cases.
                    // the code below will check for this rare occurance
                    var singlePackage = RatedPackageOrPackages.ToObject<RatedShipmentRatedPackage>();
                    // One package object thus becomes a one-element list, so callers can always
                    // iterate RatedPackages once it is non-null.
                    RatedPackages = new List<RatedShipmentRatedPackage> { singlePackage };
                }
            }
        }

    }
}
