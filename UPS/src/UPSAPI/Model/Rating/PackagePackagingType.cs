using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// PackagePackagingType
    /// </summary>
    [DataContract]
    public class PackagePackagingType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackagePackagingType" /> class.
        /// </summary>
        /// <param name="code">code.</param>
        /// <param name="description">description (not used here).</param>
        public PackagePackagingType(string code = null, object description = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Code = code;
        }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public string Code { get; set; }
    }
}
