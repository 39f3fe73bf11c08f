using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// PackagePackageWeight
    /// </summary>
    [DataContract]
    public class PackagePackageWeight
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackagePackageWeight" /> class.
        /// </summary>
        /// <param name="unitOfMeasurement">unitOfMeasurement.</param>
        /// <param name="weight">weight.</param>
        public PackagePackageWeight(PackageWeightUnitOfMeasurement unitOfMeasurement = null, string weight = null)
        {
            this.UnitOfMeasurement = unitOfMeasurement;
            this.Weight = weight;
        }

        /// <summary>
        /// Gets or Sets UnitOfMeasurement
        /// </summary>
        [DataMember(Name="UnitOfMeasurement", EmitDefaultValue=false)]
        public PackageWeightUnitOfMeasurement UnitOfMeasurement { get; set; }

        /// <summary>
        /// Gets or Sets Weight
        /// </summary>
        [DataMember(Name="Weight", EmitDefaultValue=false)]
        public string Weight { get; set; }
    }
}
