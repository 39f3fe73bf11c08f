using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// DeliveryTimeInformation
    /// </summary>
    [DataContract]
    public class DeliveryTimeInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryTimeInformation" /> class.
        /// </summary>
        /// <param name="packageBillType">packageBillType.</param>
        /// <param name="pickup">pickup (not used here).</param>
        /// <param name="returnContractServices">returnContractServices (not used here).</param>
        public DeliveryTimeInformation(string packageBillType = null, object pickup = null, object returnContractServices = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.PackageBillType = packageBillType;
        }

        /// <summary>
        /// Gets or Sets PackageBillType
        /// </summary>
        [DataMember(Name="PackageBillType", EmitDefaultValue=false)]
        public string PackageBillType { get; set; }
    }
}
