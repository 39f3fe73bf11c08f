using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// SHIPRequestWrapper
    /// </summary>
    [DataContract]
    public class SHIPRequestWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SHIPRequestWrapper" /> class.
        /// </summary>
        /// <param name="shipmentRequest">shipmentRequest.</param>
        public SHIPRequestWrapper(ShipmentRequest shipmentRequest = null)
        {
            this.ShipmentRequest = shipmentRequest;
        }

        /// <summary>
        /// Gets or Sets ShipmentRequest
        /// </summary>
        [DataMember(Name="ShipmentRequest", EmitDefaultValue=false)]
        public ShipmentRequest ShipmentRequest { get; set; }
    }
}
