using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PaymentInformationShipmentCharge
    /// </summary>
    [DataContract]
    public class PaymentInformationShipmentCharge
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentInformationShipmentCharge" /> class.
        /// </summary>
        /// <param name="type">type.</param>
        /// <param name="billShipper">billShipper.</param>
        /// <param name="billReceiver">billReceiver.</param>
        /// <param name="billThirdParty">billThirdParty.</param>
        /// <param name="consigneeBilledIndicator">consigneeBilledIndicator.</param>
        public PaymentInformationShipmentCharge(string type = null, ShipmentChargeBillShipper billShipper = null, ShipmentChargeBillReceiver billReceiver = null, ShipmentChargeBillThirdParty billThirdParty = null, string consigneeBilledIndicator = null)
        {
            this.Type = type;
            this.BillShipper = billShipper;
            this.BillReceiver = billReceiver;
            this.BillThirdParty = billThirdParty;
            this.ConsigneeBilledIndicator = consigneeBilledIndicator;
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

        /// <summary>
        /// Gets or Sets BillReceiver
        /// </summary>
        [DataMember(Name="BillReceiver", EmitDefaultValue=false)]
        public ShipmentChargeBillReceiver BillReceiver { get; set; }

        /// <summary>
        /// Gets or Sets BillThirdParty
        /// </summary>
        [DataMember(Name="BillThirdParty", EmitDefaultValue=false)]
        public ShipmentChargeBillThirdParty BillThirdParty { get; set; }

        /// <summary>
        /// Gets or Sets ConsigneeBilledIndicator
        /// </summary>
        [DataMember(Name="ConsigneeBilledIndicator", EmitDefaultValue=false)]
        public string ConsigneeBilledIndicator { get; set; }
    }
}
