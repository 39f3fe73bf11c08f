using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// Package
    /// </summary>
    [DataContract]
    public class Package
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Package" /> class.
        /// </summary>
        /// <param name="packagingType">packagingType.</param>
        /// <param name="dimensions">dimensions.</param>
        /// <param name="dimWeight">dimWeight (not used here).</param>
        /// <param name="packageWeight">packageWeight.</param>
        /// <param name="commodity">commodity (not used here).</param>
        /// <param name="largePackageIndicator">largePackageIndicator (not used here).</param>
        /// <param name="packageServiceOptions">packageServiceOptions.</param>
        /// <param name="additionalHandlingIndicator">additionalHandlingIndicator.</param>
        /// <param name="simpleRate">simpleRate (not used here).</param>
        /// <param name="uPSPremier">uPSPremier (not used here).</param>
        /// <param name="oversizeIndicator">oversizeIndicator (not used here).</param>
        /// <param name="minimumBillableWeightIndicator">minimumBillableWeightIndicator (not used here).</param>
        public Package(PackagePackagingType packagingType = null, PackageDimensions dimensions = null, object dimWeight = null, PackagePackageWeight packageWeight = null, object commodity = null, object largePackageIndicator = null, PackagePackageServiceOptions packageServiceOptions = null, string additionalHandlingIndicator = null, object simpleRate = null, object uPSPremier = null, object oversizeIndicator = null, object minimumBillableWeightIndicator = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.PackagingType = packagingType;
            this.Dimensions = dimensions;
            this.PackageWeight = packageWeight;
            this.PackageServiceOptions = packageServiceOptions;
            this.AdditionalHandlingIndicator = additionalHandlingIndicator;
        }

        /// <summary>
        /// Gets or Sets PackagingType
        /// </summary>
        [DataMember(Name="PackagingType", EmitDefaultValue=false)]
        public PackagePackagingType PackagingType { get; set; }

        /// <summary>
        /// Gets or Sets Dimensions
        /// </summary>
        [DataMember(Name="Dimensions", EmitDefaultValue=false)]
        public PackageDimensions Dimensions { get; set; }

        /// <summary>
        /// Gets or Sets PackageWeight
        /// </summary>
        [DataMember(Name="PackageWeight", EmitDefaultValue=false)]
        public PackagePackageWeight PackageWeight { get; set; }

        /// <summary>
        /// Gets or Sets PackageServiceOptions
        /// </summary>
        [DataMember(Name="PackageServiceOptions", EmitDefaultValue=false)]
        public PackagePackageServiceOptions PackageServiceOptions { get; set; }

        /// <summary>
        /// Gets or Sets AdditionalHandlingIndicator
        /// </summary>
        [DataMember(Name="AdditionalHandlingIndicator", EmitDefaultValue=false)]
        public string AdditionalHandlingIndicator { get; set; }
    }
}
