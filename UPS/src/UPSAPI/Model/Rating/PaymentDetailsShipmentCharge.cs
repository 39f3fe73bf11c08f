using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// PaymentDetailsShipmentCharge
    /// </summary>
    [DataContract]
    public class PaymentDetailsShipmentCharge
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentDetailsShipmentCharge" /> class.
        /// </summary>
        /// <param name="type">type.</param>
        /// <param name="billShipper">billShipper.</param>
        /// <param name="billReceiver">billReceiver (not used here).</param>
        /// <param name="billThirdParty">billThirdParty (not used here).</param>
        /// <param name="consigneeBilledIndicator">consigneeBilledIndicator (not used here).</param>
        public PaymentDetailsShipmentCharge(string type = null, ShipmentChargeBillShipper billShipper = null, object billReceiver = null, object billThirdParty = null, object consigneeBilledIndicator = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Type = type;
            this.BillShipper = billShipper;
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name="Type", EmitDefaultValue=false)]
        public string Type { get; set; }

        /// <summary>
        /// Gets or Sets BillShipper
        /// </summary>
        [DataMember(Name="BillShipper", EmitDefaultValue=false)]
        public ShipmentChargeBillShipper BillShipper { get; set; }
    }
}
