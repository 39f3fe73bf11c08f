using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentChargeBillShipper
    /// </summary>
    [DataContract]
    public class ShipmentChargeBillShipper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentChargeBillShipper" /> class.
        /// </summary>
        /// <param name="accountNumber">accountNumber.</param>
        /// <param name="creditCard">creditCard (not used here).</param>
        /// <param name="alternatePaymentMethod">alternatePaymentMethod (not used here).</param>
        public ShipmentChargeBillShipper(string accountNumber = null, object creditCard = null, object alternatePaymentMethod = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.AccountNumber = accountNumber;
        }

        /// <summary>
        /// Gets or Sets AccountNumber
        /// </summary>
        [DataMember(Name="AccountNumber", EmitDefaultValue=false)]
        public string AccountNumber { get; set; }
    }
}
