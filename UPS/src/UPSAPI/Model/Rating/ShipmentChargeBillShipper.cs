using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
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
        public ShipmentChargeBillShipper(string accountNumber = null)
        {
            this.AccountNumber = accountNumber;
        }

        /// <summary>
        /// Gets or Sets AccountNumber
        /// </summary>
        [DataMember(Name="AccountNumber", EmitDefaultValue=false)]
        public string AccountNumber { get; set; }
    }
}
