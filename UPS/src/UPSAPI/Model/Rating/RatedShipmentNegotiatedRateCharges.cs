using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentNegotiatedRateCharges
    /// </summary>
    [DataContract]
    public class RatedShipmentNegotiatedRateCharges
    {
        /// <summary>
        /// Gets or Sets BaseServiceCharge
        /// </summary>
        [DataMember(Name="BaseServiceCharge", EmitDefaultValue=false)]
        public NegotiatedRateChargesBaseServiceCharge BaseServiceCharge { get; set; }

        /// <summary>
        /// Gets or Sets ItemizedCharges
        /// </summary>
        [DataMember(Name="ItemizedCharges", EmitDefaultValue=false)]
        public List<NegotiatedRateChargesItemizedCharges> ItemizedCharges { get; set; }

        /// <summary>
        /// Gets or Sets TotalCharge
        /// </summary>
        [DataMember(Name="TotalCharge", EmitDefaultValue=false)]
        public NegotiatedRateChargesTotalCharge TotalCharge { get; set; }
    }
}
