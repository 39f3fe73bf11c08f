using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedPackageBillingWeight
    /// </summary>
    [DataContract]
    public class RatedPackageBillingWeight
    {
        /// <summary>
        /// Gets or Sets Weight
        /// </summary>
        [DataMember(Name="Weight", EmitDefaultValue=false)]
        public string Weight { get; set; }
    }
}
