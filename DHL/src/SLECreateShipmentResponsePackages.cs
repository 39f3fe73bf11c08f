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
    /// SLECreateShipmentResponsePackages
    /// </summary>
    [DataContract]
    public class SLECreateShipmentResponsePackages
    {
        /// <summary>
        /// Gets or Sets TrackingNumber
        /// </summary>
        [DataMember(Name="trackingNumber", EmitDefaultValue=false)]
        public string TrackingNumber { get; set; }

        /// <summary>
        /// Gets or Sets VolumetricWeight
        /// </summary>
        [DataMember(Name="volumetricWeight", EmitDefaultValue=false)]
        public decimal? VolumetricWeight { get; set; }

        /// <summary>
        /// Gets or Sets Documents
        /// </summary>
        [DataMember(Name="documents", EmitDefaultValue=false)]
        public List<SLECreateShipmentResponseDocuments> Documents { get; set; }
    }
}
