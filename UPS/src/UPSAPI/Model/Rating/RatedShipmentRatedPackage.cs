using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentRatedPackage
    /// </summary>
    [DataContract]
    public class RatedShipmentRatedPackage
    {
        /// <summary>
        /// Gets or Sets BaseServiceCharge
        /// </summary>
        [DataMember(Name="BaseServiceCharge", EmitDefaultValue=false)]
        public RatedPackageBaseServiceCharge BaseServiceCharge { get; set; }

        /// <summary>
        /// Gets or Sets TotalCharges
        /// </summary>
        [DataMember(Name="TotalCharges", EmitDefaultValue=false)]
        public RatedPackageTotalCharges TotalCharges { get; set; }

        /// <summary>
        /// Gets or Sets BillingWeight
        /// </summary>
        [DataMember(Name="BillingWeight", EmitDefaultValue=false)]
        public RatedPackageBillingWeight BillingWeight { get; set; }

        /// <summary>
        /// Gets or Sets ItemizedCharges
        /// </summary>
        [DataMember(Name="ItemizedCharges", EmitDefaultValue=false)]
        public List<RatedPackageItemizedCharges> ItemizedCharges { get; set; }

        /// <summary>
        /// Gets or Sets NegotiatedCharges
        /// </summary>
        [DataMember(Name="NegotiatedCharges", EmitDefaultValue=false)]
        public RatedPackageNegotiatedCharges NegotiatedCharges { get; set; }
    }
}
