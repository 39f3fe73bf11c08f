using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentRequest
    /// </summary>
    [DataContract]
    public class ShipmentRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentRequest" /> class.
        /// </summary>
        /// <param name="request">request.</param>
        /// <param name="shipment">shipment.</param>
        /// <param name="labelSpecification">labelSpecification.</param>
        /// <param name="receiptSpecification">receiptSpecification (not used here).</param>
        public ShipmentRequest(ShipmentRequestRequest request = null, ShipmentRequestShipment shipment = null, ShipmentRequestLabelSpecification labelSpecification = null, object receiptSpecification = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Request = request;
            this.Shipment = shipment;
            this.LabelSpecification = labelSpecification;
        }

        /// <summary>
        /// Gets or Sets Request
        /// </summary>
        [DataMember(Name="Request", EmitDefaultValue=false)]
        public ShipmentRequestRequest Request { get; set; }

        /// <summary>
        /// Gets or Sets Shipment
        /// </summary>
        [DataMember(Name="Shipment", EmitDefaultValue=false)]
        public ShipmentRequestShipment Shipment { get; set; }

        /// <summary>
        /// Gets or Sets LabelSpecification
        /// </summary>
        [DataMember(Name="LabelSpecification", EmitDefaultValue=false)]
        public ShipmentRequestLabelSpecification LabelSpecification { get; set; }
    }
}
