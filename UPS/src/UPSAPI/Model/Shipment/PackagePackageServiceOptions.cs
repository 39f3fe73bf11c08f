using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackagePackageServiceOptions
    /// </summary>
    [DataContract]
    public class PackagePackageServiceOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackagePackageServiceOptions" /> class.
        /// </summary>
        /// <param name="deliveryConfirmation">deliveryConfirmation.</param>
        /// <param name="declaredValue">declaredValue.</param>
        /// <param name="cOD">cOD.</param>
        /// <param name="accessPointCOD">accessPointCOD (not used here).</param>
        /// <param name="shipperReleaseIndicator">shipperReleaseIndicator (not used here).</param>
        /// <param name="notification">notification (not used here).</param>
        /// <param name="hazMat">hazMat (not used here).</param>
        /// <param name="dryIce">dryIce (not used here).</param>
        /// <param name="uPSPremiumCareIndicator">uPSPremiumCareIndicator (not used here).</param>
        /// <param name="proactiveIndicator">proactiveIndicator (not used here).</param>
        /// <param name="packageIdentifier">packageIdentifier (not used here).</param>
        /// <param name="clinicalTrialsID">clinicalTrialsID (not used here).</param>
        /// <param name="refrigerationIndicator">refrigerationIndicator (not used here).</param>
        public PackagePackageServiceOptions(PackageServiceOptionsDeliveryConfirmation deliveryConfirmation = null, PackageServiceOptionsDeclaredValue declaredValue = null, PackageServiceOptionsCOD cOD = null, object accessPointCOD = null, object shipperReleaseIndicator = null, object notification = null, object hazMat = null, object dryIce = null, object uPSPremiumCareIndicator = null, object proactiveIndicator = null, object packageIdentifier = null, object clinicalTrialsID = null, object refrigerationIndicator = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.DeliveryConfirmation = deliveryConfirmation;
            this.DeclaredValue = declaredValue;
            this.COD = cOD;
        }

        /// <summary>
        /// Gets or Sets DeliveryConfirmation
        /// </summary>
        [DataMember(Name="DeliveryConfirmation", EmitDefaultValue=false)]
        public PackageServiceOptionsDeliveryConfirmation DeliveryConfirmation { get; set; }

        /// <summary>
        /// Gets or Sets DeclaredValue
        /// </summary>
        [DataMember(Name="DeclaredValue", EmitDefaultValue=false)]
        public PackageServiceOptionsDeclaredValue DeclaredValue { get; set; }

        /// <summary>
        /// Gets or Sets COD
        /// </summary>
        [DataMember(Name="COD", EmitDefaultValue=false)]
        public PackageServiceOptionsCOD COD { get; set; }
    }
}
