using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// SHIPResponseWrapper
    /// </summary>
    [DataContract]
    public class SHIPResponseWrapper
    {
        /// <summary>
        /// Gets or Sets ShipmentResponse
        /// </summary>
        [DataMember(Name="ShipmentResponse", EmitDefaultValue=false)]
        public ShipmentResponse ShipmentResponse { get; set; }
    }
}
