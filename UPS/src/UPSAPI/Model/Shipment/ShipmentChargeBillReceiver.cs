using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentChargeBillReceiver
    /// </summary>
    [DataContract]
    public class ShipmentChargeBillReceiver
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentChargeBillReceiver" /> class.
        /// </summary>
        /// <param name="accountNumber">accountNumber.</param>
        /// <param name="address">address.</param>
        public ShipmentChargeBillReceiver(string accountNumber = null, BillReceiverAddress address = null)
        {
            this.AccountNumber = accountNumber;
            this.Address = address;
        }

        /// <summary>
        /// Gets or Sets AccountNumber
        /// </summary>
        [DataMember(Name="AccountNumber", EmitDefaultValue=false)]
        public string AccountNumber { get; set; }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [DataMember(Name="Address", EmitDefaultValue=false)]
        public BillReceiverAddress Address { get; set; }
    }
}
