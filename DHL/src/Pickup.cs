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
    /// Pickup
    /// </summary>
    [DataContract]
    public class Pickup
    {
        /// <summary>
        /// Gets or Sets IsRequested
        /// </summary>
        [DataMember(Name="isRequested", EmitDefaultValue=false)]
        public bool? IsRequested { get; set; }

        /// <summary>
        /// Gets or Sets CloseTime
        /// </summary>
        [DataMember(Name="closeTime", EmitDefaultValue=false)]
        public string CloseTime { get; set; }

        /// <summary>
        /// Gets or Sets PickupDetails
        /// </summary>
        [DataMember(Name="pickupDetails", EmitDefaultValue=false)]
        public PickupPickupDetails PickupDetails { get; set; }
    }
}
