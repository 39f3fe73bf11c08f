using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ShipmentPaymentDetails
    /// </summary>
    [DataContract]
    public class ShipmentPaymentDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentPaymentDetails" /> class.
        /// </summary>
        /// <param name="shipmentCharge">shipmentCharge.</param>
        /// <param name="splitDutyVATIndicator">splitDutyVATIndicator (not used here).</param>
        public ShipmentPaymentDetails(List<PaymentDetailsShipmentCharge> shipmentCharge = null, object splitDutyVATIndicator = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.ShipmentCharge = shipmentCharge;
        }

        /// <summary>
        /// Gets or Sets ShipmentCharge
        /// </summary>
        [DataMember(Name="ShipmentCharge", EmitDefaultValue=false)]
        public List<PaymentDetailsShipmentCharge> ShipmentCharge { get; set; }
    }
}
