using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentPaymentInformation
    /// </summary>
    [DataContract]
    public class ShipmentPaymentInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentPaymentInformation" /> class.
        /// </summary>
        /// <param name="shipmentCharge">shipmentCharge.</param>
        /// <param name="splitDutyVATIndicator">splitDutyVATIndicator (not used here).</param>
        public ShipmentPaymentInformation(List<PaymentInformationShipmentCharge> shipmentCharge = null, object splitDutyVATIndicator = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.ShipmentCharge = shipmentCharge;
        }

        /// <summary>
        /// Gets or Sets ShipmentCharge
        /// </summary>
        [DataMember(Name="ShipmentCharge", EmitDefaultValue=false)]
        public List<PaymentInformationShipmentCharge> ShipmentCharge { get; set; }
    }
}
