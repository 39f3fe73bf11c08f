using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ShipmentServiceOptions
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentServiceOptions" /> class.
        /// </summary>
        /// <param name="saturdayPickupIndicator">saturdayPickupIndicator.</param>
        /// <param name="saturdayDeliveryIndicator">saturdayDeliveryIndicator.</param>
        /// <param name="sundayDeliveryIndicator">sundayDeliveryIndicator (not used here).</param>
        /// <param name="availableServicesOption">availableServicesOption (not used here).</param>
        /// <param name="accessPointCOD">accessPointCOD (not used here).</param>
        /// <param name="deliverToAddresseeOnlyIndicator">deliverToAddresseeOnlyIndicator (not used here).</param>
        /// <param name="directDeliveryOnlyIndicator">directDeliveryOnlyIndicator (not used here).</param>
        /// <param name="cOD">cOD (not used here).</param>
        /// <param name="deliveryConfirmation">deliveryConfirmation.</param>
        /// <param name="returnOfDocumentIndicator">returnOfDocumentIndicator (not used here).</param>
        /// <param name="uPScarbonneutralIndicator">uPScarbonneutralIndicator (not used here).</param>
        /// <param name="certificateOfOriginIndicator">certificateOfOriginIndicator (not used here).</param>
        /// <param name="pickupOptions">pickupOptions (not used here).</param>
        /// <param name="deliveryOptions">deliveryOptions (not used here).</param>
        /// <param name="restrictedArticles">restrictedArticles (not used here).</param>
        /// <param name="shipperExportDeclarationIndicator">shipperExportDeclarationIndicator (not used here).</param>
        /// <param name="commercialInvoiceRemovalIndicator">commercialInvoiceRemovalIndicator (not used here).</param>
        /// <param name="importControl">importControl (not used here).</param>
        /// <param name="returnService">returnService (not used here).</param>
        /// <param name="sDLShipmentIndicator">sDLShipmentIndicator (not used here).</param>
        /// <param name="ePRAIndicator">ePRAIndicator (not used here).</param>
        /// <param name="insideDelivery">insideDelivery (not used here).</param>
        /// <param name="itemDisposalIndicator">itemDisposalIndicator (not used here).</param>
        public ShipmentServiceOptions(string saturdayPickupIndicator = null, string saturdayDeliveryIndicator = null, object sundayDeliveryIndicator = null, object availableServicesOption = null, object accessPointCOD = null, object deliverToAddresseeOnlyIndicator = null, object directDeliveryOnlyIndicator = null, object cOD = null, DeliveryConfirmation deliveryConfirmation = null, object returnOfDocumentIndicator = null, object uPScarbonneutralIndicator = null, object certificateOfOriginIndicator = null, object pickupOptions = null, object deliveryOptions = null, object restrictedArticles = null, object shipperExportDeclarationIndicator = null, object commercialInvoiceRemovalIndicator = null, object importControl = null, object returnService = null, object sDLShipmentIndicator = null, object ePRAIndicator = null, object insideDelivery = null, object itemDisposalIndicator = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.SaturdayPickupIndicator = saturdayPickupIndicator;
            this.SaturdayDeliveryIndicator = saturdayDeliveryIndicator;
            this.DeliveryConfirmation = deliveryConfirmation;
        }

        /// <summary>
        /// Gets or Sets SaturdayPickupIndicator
        /// </summary>
        [DataMember(Name="SaturdayPickupIndicator", EmitDefaultValue=false)]
        public string SaturdayPickupIndicator { get; set; }

        /// <summary>
        /// Gets or Sets SaturdayDeliveryIndicator
        /// </summary>
        [DataMember(Name="SaturdayDeliveryIndicator", EmitDefaultValue=false)]
        public string SaturdayDeliveryIndicator { get; set; }

        /// <summary>
        /// Gets or Sets DeliveryConfirmation
        /// </summary>
        [DataMember(Name="DeliveryConfirmation", EmitDefaultValue=false)]
        public DeliveryConfirmation DeliveryConfirmation { get; set; }
    }
}
