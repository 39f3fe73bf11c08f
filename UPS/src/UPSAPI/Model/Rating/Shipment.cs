using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// Shipment
    /// </summary>
    [DataContract]
    public class Shipment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Shipment" /> class.
        /// </summary>
        /// <param name="originRecordTransactionTimestamp">originRecordTransactionTimestamp (not used here).</param>
        /// <param name="shipper">shipper.</param>
        /// <param name="shipTo">shipTo.</param>
        /// <param name="shipFrom">shipFrom.</param>
        /// <param name="alternateDeliveryAddress">alternateDeliveryAddress (not used here).</param>
        /// <param name="shipmentIndicationType">shipmentIndicationType (not used here).</param>
        /// <param name="paymentDetails">paymentDetails.</param>
        /// <param name="fRSPaymentInformation">fRSPaymentInformation (not used here).</param>
        /// <param name="freightShipmentInformation">freightShipmentInformation (not used here).</param>
        /// <param name="goodsNotInFreeCirculationIndicator">goodsNotInFreeCirculationIndicator (not used here).</param>
        /// <param name="service">service.</param>
        /// <param name="numOfPieces">numOfPieces (not used here).</param>
        /// <param name="shipmentTotalWeight">shipmentTotalWeight (not used here).</param>
        /// <param name="documentsOnlyIndicator">documentsOnlyIndicator (not used here).</param>
        /// <param name="package">package.</param>
        /// <param name="shipmentServiceOptions">shipmentServiceOptions.</param>
        /// <param name="shipmentRatingOptions">shipmentRatingOptions.</param>
        /// <param name="invoiceLineTotal">invoiceLineTotal (not used here).</param>
        /// <param name="ratingMethodRequestedIndicator">ratingMethodRequestedIndicator.</param>
        /// <param name="taxInformationIndicator">taxInformationIndicator (not used here).</param>
        /// <param name="promotionalDiscountInformation">promotionalDiscountInformation (not used here).</param>
        /// <param name="deliveryTimeInformation">deliveryTimeInformation.</param>
        /// <param name="masterCartonIndicator">masterCartonIndicator (not used here).</param>
        /// <param name="wWEShipmentIndicator">wWEShipmentIndicator (not used here).</param>
        public Shipment(object originRecordTransactionTimestamp = null, Shipper shipper = null, ShipTo shipTo = null, ShipFrom shipFrom = null, object alternateDeliveryAddress = null, object shipmentIndicationType = null, ShipmentPaymentDetails paymentDetails = null, object fRSPaymentInformation = null, object freightShipmentInformation = null, object goodsNotInFreeCirculationIndicator = null, Service service = null, object numOfPieces = null, object shipmentTotalWeight = null, object documentsOnlyIndicator = null, List<Package> package = null, ShipmentServiceOptions shipmentServiceOptions = null, ShipmentRatingOptions shipmentRatingOptions = null, object invoiceLineTotal = null, string ratingMethodRequestedIndicator = null, object taxInformationIndicator = null, object promotionalDiscountInformation = null, DeliveryTimeInformation deliveryTimeInformation = null, object masterCartonIndicator = null, object wWEShipmentIndicator = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Shipper = shipper;
            this.ShipTo = shipTo;
            this.ShipFrom = shipFrom;
            this.PaymentDetails = paymentDetails;
            this.Service = service;
            this.Package = package;
            this.ShipmentServiceOptions = shipmentServiceOptions;
            this.ShipmentRatingOptions = shipmentRatingOptions;
            this.RatingMethodRequestedIndicator = ratingMethodRequestedIndicator;
            this.DeliveryTimeInformation = deliveryTimeInformation;
        }

        /// <summary>
        /// Gets or Sets Shipper
        /// </summary>
        [DataMember(Name="Shipper", EmitDefaultValue=false)]
        public Shipper Shipper { get; set; }

        /// <summary>
        /// Gets or Sets ShipTo
        /// </summary>
        [DataMember(Name="ShipTo", EmitDefaultValue=false)]
        public ShipTo ShipTo { get; set; }

        /// <summary>
        /// Gets or Sets ShipFrom
        /// </summary>
        [DataMember(Name="ShipFrom", EmitDefaultValue=false)]
        public ShipFrom ShipFrom { get; set; }

        /// <summary>
        /// Gets or Sets PaymentDetails
        /// </summary>
        [DataMember(Name="PaymentDetails", EmitDefaultValue=false)]
        public ShipmentPaymentDetails PaymentDetails { get; set; }

        /// <summary>
        /// Gets or Sets Service
        /// </summary>
        [DataMember(Name="Service", EmitDefaultValue=false)]
        public Service Service { get; set; }

        /// <summary>
        /// Gets or Sets Package
        /// </summary>
        [DataMember(Name="Package", EmitDefaultValue=false)]
        public List<Package> Package { get; set; }

        /// <summary>
        /// Gets or Sets ShipmentServiceOptions
        /// </summary>
        [DataMember(Name="ShipmentServiceOptions", EmitDefaultValue=false)]
        public ShipmentServiceOptions ShipmentServiceOptions { get; set; }

        /// <summary>
        /// Gets or Sets ShipmentRatingOptions
        /// </summary>
        [DataMember(Name="ShipmentRatingOptions", EmitDefaultValue=false)]
        public ShipmentRatingOptions ShipmentRatingOptions { get; set; }

        /// <summary>
        /// Gets or Sets RatingMethodRequestedIndicator
        /// </summary>
        [DataMember(Name="RatingMethodRequestedIndicator", EmitDefaultValue=false)]
        public string RatingMethodRequestedIndicator { get; set; }

        /// <summary>
        /// Gets or Sets DeliveryTimeInformation
        /// </summary>
        [DataMember(Name="DeliveryTimeInformation", EmitDefaultValue=false)]
        public DeliveryTimeInformation DeliveryTimeInformation { get; set; }
    }
}
