using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedPackageNegotiatedCharges
    /// </summary>
    [DataContract]
    public class RatedPackageNegotiatedCharges
    {
        /// <summary>
        /// Gets or Sets ItemizedCharges
        /// </summary>
        [DataMember(Name="ItemizedCharges", EmitDefaultValue=false)]
        public List<NegotiatedChargesItemizedCharges> ItemizedCharges { get; set; }
    }
}
