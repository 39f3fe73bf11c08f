using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IO.Swagger.Model
{
    /// <summary>
    /// SLECreateShipmentResponse
    /// </summary>
    [DataContract]
    public class SLECreateShipmentResponse
    {
        /// <summary>
        /// Gets or Sets ShipmentTrackingNumber
        /// </summary>
        [DataMember(Name="shipmentTrackingNumber", EmitDefaultValue=false)]
        public string ShipmentTrackingNumber { get; set; }

        /// <summary>
        /// Gets or Sets Packages
        /// </summary>
        [DataMember(Name="packages", EmitDefaultValue=false)]
        public List<SLECreateShipmentResponsePackages> Packages { get; set; }

        /// <summary>
        /// Gets or Sets Documents
        /// </summary>
        [DataMember(Name="documents", EmitDefaultValue=false)]
        public List<SLECreateShipmentResponseDocuments> Documents { get; set; }

        /// <summary>
        /// Gets or Sets ShipmentCharges
        /// </summary>
        [DataMember(Name="shipmentCharges", EmitDefaultValue=false)]
        public List<SLECreateShipmentResponseShipmentCharges> ShipmentCharges { get; set; }
    }
}
