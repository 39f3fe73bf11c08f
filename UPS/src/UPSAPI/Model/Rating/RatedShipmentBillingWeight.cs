using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentBillingWeight
    /// </summary>
    [DataContract]
    public class RatedShipmentBillingWeight
    {
        /// <summary>
        /// Gets or Sets Weight
        /// </summary>
        [DataMember(Name="Weight", EmitDefaultValue=false)]
        public string Weight { get; set; }
    }
}
