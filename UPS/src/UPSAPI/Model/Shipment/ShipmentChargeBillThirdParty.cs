using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentChargeBillThirdParty
    /// </summary>
    [DataContract]
    public class ShipmentChargeBillThirdParty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentChargeBillThirdParty" /> class.
        /// </summary>
        /// <param name="accountNumber">accountNumber.</param>
        /// <param name="certifiedElectronicMail">certifiedElectronicMail (not used here).</param>
        /// <param name="interchangeSystemCode">interchangeSystemCode (not used here).</param>
        /// <param name="address">address.</param>
        public ShipmentChargeBillThirdParty(string accountNumber = null, object certifiedElectronicMail = null, object interchangeSystemCode = null, BillThirdPartyAddress address = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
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
        public BillThirdPartyAddress Address { get; set; }
    }
}
