using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentPackage
    /// </summary>
    [DataContract]
    public class ShipmentPackage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentPackage" /> class.
        /// </summary>
        /// <param name="description">description (not used here).</param>
        /// <param name="palletDescription">palletDescription (not used here).</param>
        /// <param name="numOfPieces">numOfPieces (not used here).</param>
        /// <param name="unitPrice">unitPrice (not used here).</param>
        /// <param name="packaging">packaging.</param>
        /// <param name="dimensions">dimensions.</param>
        /// <param name="dimWeight">dimWeight (not used here).</param>
        /// <param name="packageWeight">packageWeight.</param>
        /// <param name="largePackageIndicator">largePackageIndicator (not used here).</param>
        /// <param name="referenceNumber">referenceNumber (not used here).</param>
        /// <param name="additionalHandlingIndicator">additionalHandlingIndicator.</param>
        /// <param name="uPSPremier">uPSPremier (not used here).</param>
        /// <param name="packageServiceOptions">packageServiceOptions.</param>
        /// <param name="commodity">commodity (not used here).</param>
        /// <param name="hazMatPackageInformation">hazMatPackageInformation (not used here).</param>
        /// <param name="simpleRate">simpleRate (not used here).</param>
        public ShipmentPackage(object description = null, object palletDescription = null, object numOfPieces = null, object unitPrice = null, PackagePackaging packaging = null, PackageDimensions dimensions = null, object dimWeight = null, PackagePackageWeight packageWeight = null, object largePackageIndicator = null, object referenceNumber = null, string additionalHandlingIndicator = null, object uPSPremier = null, PackagePackageServiceOptions packageServiceOptions = null, object commodity = null, object hazMatPackageInformation = null, object simpleRate = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Packaging = packaging;
            this.Dimensions = dimensions;
            this.PackageWeight = packageWeight;
            this.AdditionalHandlingIndicator = additionalHandlingIndicator;
            this.PackageServiceOptions = packageServiceOptions;
        }

        /// <summary>
        /// Gets or Sets Packaging
        /// </summary>
        [DataMember(Name="Packaging", EmitDefaultValue=false)]
        public PackagePackaging Packaging { get; set; }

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
        /// Gets or Sets AdditionalHandlingIndicator
        /// </summary>
        [DataMember(Name="AdditionalHandlingIndicator", EmitDefaultValue=false)]
        public string AdditionalHandlingIndicator { get; set; }

        /// <summary>
        /// Gets or Sets PackageServiceOptions
        /// </summary>
        [DataMember(Name="PackageServiceOptions", EmitDefaultValue=false)]
        public PackagePackageServiceOptions PackageServiceOptions { get; set; }
    }
}
