/*
 * Plain data classes that Newtonsoft.Json maps to and from the JSON of a freight rating call. A
 * RatingRequest holds the request options, both ends, the payer, the service options and the
 * commodities, and a RatingResponse carries a summary plus one Detail per returned service. The
 * classes hold no logic and no shared state, so every rule lives in the property types and the
 * JSON attributes. Property names are already in the service's camel case, so without an attribute
 * each name is the JSON key as it stands. These types share names with those in the Shipping
 * namespace but are separate classes, so one can't be passed where the other is expected.
 */
using System;
using Newtonsoft.Json;

namespace TForce.Models.Rating
{
    /// <summary>
    /// Root object sent for a quote. None of its members has a NullValueHandling attribute, so
    /// under default settings any member left null is written as a JSON null rather than dropped.
    /// </summary>
    public class RatingRequest
    {
        public RequestOptions requestOptions { get; set; }
        public Entity shipFrom { get; set; }
        public Entity shipTo { get; set; }
        public PaymentInfo payment { get; set; } 
        public ServiceOptions serviceOptions { get; set; }      
        public Commodity[] commodities { get; set; }
    }
    /// <summary>
    /// Top-level reply. Besides the statuses nested in summary and in each Detail, it carries its
    /// own statusCode and message strings.
    /// </summary>
    public class RatingResponse
    {
        public Summary summary { get; set; }
        public Detail[] detail { get; set; }
        public string statusCode { get; set; }
        public string message { get; set; }
    }
    public class Status
    {
        public string code { get; set; }
        public string message { get; set; }
    }
    public class RequestOptions
    {
        public string serviceCode { get; set; }
        public string pickupDate { get; set; }
        public string type { get; set; }
        /// <summary>
        /// These flags are value types, so each one is always sent as true or false, and leaving
        /// one unset sends false.
        /// </summary>
        public bool densityEligible { get; set; }
        public bool timeInTransit { get; set; }
        public bool quoteNumber { get; set; }
        public string customerContext { get; set; }
    }
    public class Entity
    {
        public Address address { get; set; }
        public bool isResidential { get; set; }
    }
    public class Address
    {
        public string city { get; set; }
        /// <summary>
        /// The JSON key is set by the attribute, so the property name does not change the key the
        /// service receives.
        /// </summary>
        [JsonProperty(PropertyName = "stateProvinceCode")]
        public string statePronviceCode { get; set; }
        public string postalCode { get; set; }
        public string country { get; set; }
    }
    public class PaymentInfo
    {
        public Entity payer { get; set; }
        public string billingCode { get; set; }
    }
    public class ServiceOptions
    {
        public string[] pickup { get; set; }
        public string[] delivery { get; set; }
    }
    public class Shipment
    {
        public bool freezableProtection { get; set; } // default: false
        public UnitValue extremeLength { get; set; }
        public UnitValue adjustedHeight { get; set; }
        public SortAndSegregate sortAndSegregate { get; set; }
        public ExcessValue excessValue { get; set; }
    }
    public class UnitValue
    {
        public string value { get; set; }
        public string unit { get; set; }
    }
    public class SortAndSegregate
    {
        public int quantity { get; set; }
    }
    public class ExcessValue
    {
        public string value { get; set; }
        public string currency { get; set; }
    }
    public class HandlingUnitQuantities
    {
        public QtyType packaged { get; set; }
        public QtyType loose { get; set; }
    }
    public class QtyType
    {
        public int quantity { get; set; }
        public string typeCode { get; set; }
    }
    /// <summary>
    /// One line item of freight; the same class appears in the request and, through
    /// Detail.commodities, in the response.
    /// </summary>
    public class Commodity
    {
        /// <summary>
        /// class is a C# keyword, so the property is named Class and the attribute restores the
        /// JSON key.
        /// </summary>
        [JsonProperty(PropertyName = "class")]
        public string Class { get; set; }
        /// <summary>
        /// When nmfc is null its key is left out of the JSON instead of being sent as null;
        /// dimensions below works the same way.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public NMFC nmfc { get; set; }
        public Int32 pieces { get; set; }
        public Weight weight { get; set; }
        public string packagingType { get; set; }
        public bool dangerousGoods { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dimensions dimensions { get; set; }
    }
    public class NMFC
    {
        public string prime { get; set; }
        /// <summary>
        /// A null sub is omitted, so an NMFC can carry only a prime code.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string sub { get; set; }
    }
    public class Weight
    {
        /// <summary>
        /// decimal keeps the number exact in base ten, and the unit travels beside it as a separate
        /// string.
        /// </summary>
        public Decimal weight { get; set; }
        public string weightUnit { get; set; }
    }
    public class Dimensions
    {
        public decimal length { get; set; }
        public decimal width { get; set; }
        public decimal height { get; set; }
        public string unit { get; set; }
    }
    public class HandlingUnit
    {
        public Int32 pieces { get; set; }
        public Weight weight { get; set; }
        public string packagingType { get; set; }
        public bool dangerousGoods { get; set; }
        public Dimensions dimensions { get; set; }
    }
    public class Summary
    {
        public Status responseStatus { get; set; }
        public TransactionReference transactionReference { get; set; }
        public string classDensityIndicator { get; set; }
        public string quoteNumber { get; set; }
        public bool minimumChargesApplied { get; set; }
        public string customerContext { get; set; }
        public bool isRegisteredUser { get; set; } 
        public bool publishedRates { get; set; }
    }
    public class TransactionReference
    {
        public string transactionId { get; set; }
    }
    /// <summary>
    /// One rated service: rate lists the individual charge lines, shipmentCharges holds a total,
    /// and timeInTransit reuses ValueUnit.
    /// </summary>
    public class Detail
    {
        public Status detailStatus { get; set; }
        public Status[] alerts { get; set; }
        public Service service { get; set; }
        public Rate[] rate { get; set; }        
        public Commodity[] commodities { get; set; }
        public ShipmentCharges shipmentCharges { get; set; }
        public ShipmentWeights shipmentWeights { get; set; }
        public ServiceCenters serviceCenter { get; set; }
        public RatedAs[] ratedAs { get; set; }
        public ValueUnit timeInTransit { get; set; }
    }
    public class Service
    {
        public string code { get; set; }
        public string description { get; set; }
    }
    public class Rate
    {
        public string code { get; set; }
        public string description { get; set; }
        /// <summary>
        /// This value is a decimal while Total.value is a string, so the two amounts need different
        /// handling before they are compared or summed.
        /// </summary>
        public decimal value { get; set; }
        public string unit { get; set; }
    }
    public class ShipmentCharges
    {
        public Total total { get; set; }
    }
    public class Total
    {
        /// <summary>
        /// The amount is kept as a string with its currency beside it, and turning it into a number
        /// is left to the caller.
        /// </summary>
        public string value { get; set; }
        public string currency { get; set; }
    }
    public class ShipmentWeights
    {
        public ValueUnit billable { get; set; }
    }
    public class ValueUnit
    {
        public string value { get; set; }
        public string unit { get; set; }
    }
    public class ServiceCenters
    {
        public ServiceCenter origin { get; set; }
        public ServiceCenter destination { get; set; }
    }
    public class ServiceCenter
    {
        public string code { get; set; }
        public string name { get; set; }
    }
    /// <summary>
    /// Each entry pairs a freight class with a weight, both strings. The class key again needs the
    /// attribute because of the keyword.
    /// </summary>
    public class RatedAs
    {
        [JsonProperty(PropertyName = "class")]
        public string freightclass { get; set; }
        public string weight { get; set; }
    }
}
