using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentChargesTotalCharges
    /// </summary>
    [DataContract]
    public class ShipmentChargesTotalCharges
    {
        /// <summary>
        /// Gets or Sets MonetaryValue
        /// </summary>
        [DataMember(Name="MonetaryValue", EmitDefaultValue=false)]
        public string MonetaryValue { get; set; }
    }
}
