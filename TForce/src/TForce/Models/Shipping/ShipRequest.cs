/*
 * Newtonsoft.Json data classes for a freight shipping call. A ShipRequest carries the parties,
 * payment, handling units, commodities, references, instructions, service options, an optional
 * pickup request and the documents to produce, and a ShipResponse or ErrorResponse is read back.
 * Many optional members carry NullValueHandling.Ignore, so a null reference leaves its key out of
 * the JSON, while members without the attribute are written even when null. Nothing here checks or
 * fills in values, so the caller must set every required field before serializing. The types
 * mirror the Rating namespace by name, yet they are separate classes with extra fields such as
 * address lines, contacts and commodity values.
 */
using System;
using Newtonsoft.Json;


namespace TForce.Models.Shipping
{
    /// <summary>
    /// Root object for a shipment call. Of the members after payment, only documents has no ignore
    /// attribute, so a null documents is sent as JSON null.
    /// </summary>
    public class ShipRequest
    {
        public RequestOptions requestOptions { get; set; }
        public Entity shipFrom { get; set; }
        public Entity shipTo { get; set; }
        public PaymentInfo payment { get; set; }
        /// <summary>
        /// handlingUnitOne and handlingUnitTwo each take a count and a type code, while
        /// handlingUnits below lists pieces, packaging and dimensions for each unit. Any of these
        /// can be left null, and it then drops out of the JSON.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public HandlingUnitContainer handlingUnitOne { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public HandlingUnitContainer handlingUnitTwo { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public HandlingUnitDetails[] handlingUnits { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Commodity[] commodities { get; set; }
        /// <summary>
        /// existingShipment names a shipment by bolId and pro as strings, whereas
        /// ShipResponseDetail returns bolId as an int. A returned id therefore has to be converted
        /// to a string before it is sent back here.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ExistingShipment existingShipment { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Reference[] references { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Instructions instructions { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ServiceOptions serviceOptions { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public PickupRequest pickupRequest { get; set; }
        public Documents documents { get;set; }
    }

    /// <summary>
    /// Successful reply. Unlike the rating reply, detail is a single object, not an array.
    /// </summary>
    public class ShipResponse
    {
        public Summary summary { get; set; }
        public ShipResponseDetail detail { get; set; }
        
    }

    /// <summary>
    /// Error body shaped like Summary, with a status and a transaction id, so the same fields can
    /// be read from either reply.
    /// </summary>
    public class ErrorResponse
    {
        public Status responseStatus { get; set; }
        public TransactionReference transactionReference { get; set; }
    }

    /// <summary>
    /// Used by replies, alerts and pickup results; here description sits beside code and message.
    /// </summary>
    public class Status
    {
        public string code { get; set; }
        public string message { get; set; }
        public string description { get; set; }
    }
    public class RequestOptions
    {
        public string serviceCode { get; set; }
        public string pickupDate { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool densityEligible { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool previewRate { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool timeInTransit { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string customerContext { get; set; }
        public string bolPrintFormat { get; set; }
    }
    /// <summary>
    /// Party record used for shipFrom, shipTo and payment.payer. name and address are always
    /// written, while the other members are written only when set.
    /// </summary>
    public class Entity
    {
        public string name { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string email { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Phone phone { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string contact { get; set; }
        public Address address { get; set; }
        /// <summary>
        /// Because this is nullable, leaving it unset omits the key instead of sending false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? isResidential { get; set; }
    }
    /// <summary>
    /// Phone number used by Entity, DangerousGoods and Requester; a null extension is left out.
    /// </summary>
    public class Phone
    {
        public string number { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string extension { get; set; }
    }
    public class Address
    {
        public string addressLine { get; set; }
        public string city { get; set; }
        public string stateProvinceCode { get; set; }
        public string postalCode { get; set; }
        public string country { get; set; }
    }
    public class PaymentInfo
    {
        public Entity payer { get; set; }
        public string billingCode { get; set; }
    }
    /// <summary>
    /// The pickup and delivery lists are always written, as null when unset, while the shipment
    /// extras are sent only when shipment is non-null.
    /// </summary>
    public class ServiceOptions
    {
        public string[] pickup { get; set; }
        public string[] delivery { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ShipmentOptions shipment { get; set; }
    }
    public class ShipmentOptions
    {
        public bool freezableProtection { get; set; } // default: false
        public UnitValue extremeLength { get; set; }
        public UnitValue adjustedHeight { get; set; }
        public SortAndSegregate sortAndSegregate { get; set; }
        public ExcessValue excessValue { get; set; }
        /// <summary>
        /// Holds a name and a Phone for the dangerous-goods option.
        /// </summary>
        public DangerousGoods dangerousGoods { get; set; }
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
    /// Line item for the shipment. description, nmfc, dimensions and commodityValue drop out when
    /// null, while class, pieces, weight, packagingType and dangerousGoods are always written.
    /// </summary>
    public class Commodity
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string description { get; set; }
        /// <summary>
        /// class is a C# keyword, so the property is Class and the attribute restores the JSON key.
        /// </summary>
        [JsonProperty(PropertyName = "class")]
        public string Class { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public NMFC nmfc { get; set; }
        public int pieces { get; set; }
        public Weight weight { get; set; }
        public string packagingType { get; set; }
        public bool dangerousGoods { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dimensions dimensions { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CommodityValue commodityValue { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int commodityID { get; set; }
    }
    public class NMFC
    {
        public string prime { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string sub { get; set; }
    }
    public class Weight
    {
        public decimal weight { get; set; }
        public string weightUnit { get; set; }
    }
    public class Dimensions
    {
        public decimal length { get; set; }
        public decimal width { get; set; }
        public decimal height { get; set; }
        public string unit { get; set; }
    }
    public class HandlingUnitContainer
    {
        public int quantity { get; set; }
        public string typeCode { get; set; }
    }
    /// <summary>
    /// Details for one entry in handlingUnits. Unlike Commodity it has no weight or class, and its
    /// dimensions are omitted when null.
    /// </summary>
    public class HandlingUnitDetails
    {
        public int pieces { get; set; }
        public string packagingType { get; set; }
        public bool dangerousGoods { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Dimensions dimensions { get; set; }
    }
    public class CommodityValue
    {
        public decimal value { get; set; }
        public string currency { get; set; }
    }
    public class ExistingShipment
    {
        public string bolId { get; set; }
        public string pro { get; set; }
    }
    /// <summary>
    /// Reference entry with its own quantity and weight; both are value types and are always sent,
    /// as 0 when unset.
    /// </summary>
    public class Reference
    {        
        public string number { get; set; }
        public string type { get; set; }
        public Int32 quantity { get; set; }
        public decimal weight { get; set; }
    }
    public class Instructions
    {
        public string pickup { get; set; }
        public string handling { get; set; }
        public string delivery { get; set; }
    }
    public class DangerousGoods
    {
        public string name { get; set; }
        public Phone phone { get; set; }
    }
    /// <summary>
    /// Optional pickup scheduling sent inside the ship request. pickup holds the date, time, open
    /// time and close time as strings in whatever format the caller supplies. requester holds the
    /// requester's details, and pom with pomIndicator carries a number and the notification
    /// settings.
    /// </summary>
    public class PickupRequest
    {
        public Pickup pickup { get; set; }
        public Requester requester { get; set; }
        public bool pomIndicator { get; set; }
        public POM pom { get; set; }
    }
    public class Pickup
    {
        public string date { get; set; }
        public string time { get; set; }
        public string openTime { get; set; }
        public string closeTime { get; set; }
    }
    public class Requester
    {
        public string companyName { get; set; }
        public string contactName { get; set; }
        public string email { get; set; }
        public Phone phone { get; set; }
        public bool thirdParty { get; set; }
    }
    public class POM
    {
        public string number { get; set; }
        public string numberType { get; set; }
        public PickupNotification pickupNotification { get; set; }
    }
    public class PickupNotification
    {
        public string companyName { get; set; }
        public string contactName { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Each entry pairs one email address with a list of event type strings.
        /// </summary>
        public EmailNotification[] emailNotification { get; set; }
    }
    public class EmailNotification
    {
        public string email { get; set; }
        public string[] eventType { get; set; }
    }
    public class Documents
    {
        public Image[] image { get; set; }
    }
    /// <summary>
    /// Image is used both for requested documents and for documents in the reply. status, label and
    /// data are omitted when null, so a request can give just type and format.
    /// </summary>
    public class Image
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string status { get; set; }
        public string type { get; set; }
        public string format { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Label label { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string data { get; set; }
    }
    public class Label
    {
        public string type { get; set; }
        /// <summary>
        /// startPosition and numberOfStickers are ints, so they are sent as 0 when left unset.
        /// </summary>
        public int startPosition { get; set; }
        public int numberOfStickers { get; set; }
    }
    public class Summary
    {
        public Status responseStatus { get; set; }
        public TransactionReference transactionReference { get; set; }
    }
    public class TransactionReference
    {
        public string transactionId { get; set; }
    }
    /// <summary>
    /// Reply detail: the bol id as an int, the pro number, the origin service center as a plain
    /// string, the pickup result, the rate lines and the returned documents.
    /// </summary>
    public class ShipResponseDetail {
        public int bolId { get; set; }
        public string pro { get; set; }
        public string originServiceCenter { get; set;}
        public PickupDetails pickup { get; set; }
        public RateDetail[] rateDetail { get; set; }
        public DocumentDetail documents { get; set; }
    }
    public class PickupDetails
    {
        public Status responseStatus { get; set; }
        public PickupTransactionReference transactionReference { get; set; }
    }
    /// <summary>
    /// Pickup result fields: a confirmation number plus flags for whether an email was sent and
    /// whether the origin or destination is rural.
    /// </summary>
    public class PickupTransactionReference
    {
        public string confirmationNumber { get; set; }
        public bool emailSent { get; set; }
        public bool originIsRural { get; set; }
        public bool destinationIsRural { get; set; }
    }
    public class RateDetail
    {
        public Status[] alerts { get; set; }
        public Service service { get; set; }
        public Rate[] rate { get; set; }
        public ShipmentCharges shipmentCharges { get; set; }
        public ShipmentWeights shipmentWeights { get; set; }
        /// <summary>
        /// Here timeInTransit is its own type with a timeInTransit field, while the rating reply
        /// uses ValueUnit with a value field instead.
        /// </summary>
        public TimeInTransit timeInTransit { get; set; }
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
        public decimal value { get; set; }
        public string unit { get; set; }
    }
    public class ShipmentCharges
    {
        public Total total { get; set; }
    }
    public class TimeInTransit
    {
        public string timeInTransit { get; set; }
        public string unit { get; set; }
    }
    public class DocumentDetail
    {
        public Image[] image { get; set; }
    }
    /// <summary>
    /// Amount as a string next to its currency. It must be parsed before any arithmetic, whereas
    /// Rate.value is already a decimal.
    /// </summary>
    public class Total
    {
        public string value { get; set; }
        public string currency { get; set; }
    }
    /// <summary>
    /// Billable weight as a value and a unit, both strings.
    /// </summary>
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
}
