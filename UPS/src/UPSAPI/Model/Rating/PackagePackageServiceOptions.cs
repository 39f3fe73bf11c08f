using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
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
        /// <param name="accessPointCOD">accessPointCOD (not used here).</param>
        /// <param name="cOD">cOD.</param>
        /// <param name="declaredValue">declaredValue.</param>
        /// <param name="shipperDeclaredValue">shipperDeclaredValue (not used here).</param>
        /// <param name="shipperReleaseIndicator">shipperReleaseIndicator (not used here).</param>
        /// <param name="proactiveIndicator">proactiveIndicator (not used here).</param>
        /// <param name="refrigerationIndicator">refrigerationIndicator (not used here).</param>
        /// <param name="uPSPremiumCareIndicator">uPSPremiumCareIndicator (not used here).</param>
        /// <param name="hazMat">hazMat (not used here).</param>
        /// <param name="dryIce">dryIce (not used here).</param>
        public PackagePackageServiceOptions(PackageServiceOptionsDeliveryConfirmation deliveryConfirmation = null, object accessPointCOD = null, PackageServiceOptionsCOD cOD = null, PackageServiceOptionsDeclaredValue declaredValue = null, object shipperDeclaredValue = null, object shipperReleaseIndicator = null, object proactiveIndicator = null, object refrigerationIndicator = null, object uPSPremiumCareIndicator = null, object hazMat = null, object dryIce = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.DeliveryConfirmation = deliveryConfirmation;
            this.COD = cOD;
            this.DeclaredValue = declaredValue;
        }

        /// <summary>
        /// Gets or Sets DeliveryConfirmation
        /// </summary>
        [DataMember(Name="DeliveryConfirmation", EmitDefaultValue=false)]
        public PackageServiceOptionsDeliveryConfirmation DeliveryConfirmation { get; set; }

        /// <summary>
        /// Gets or Sets COD
        /// </summary>
        [DataMember(Name="COD", EmitDefaultValue=false)]
        public PackageServiceOptionsCOD COD { get; set; }

        /// <summary>
        /// Gets or Sets DeclaredValue
        /// </summary>
        [DataMember(Name="DeclaredValue", EmitDefaultValue=false)]
        public PackageServiceOptionsDeclaredValue DeclaredValue { get; set; }
    }
}
