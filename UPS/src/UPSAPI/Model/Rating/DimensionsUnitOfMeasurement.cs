using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// DimensionsUnitOfMeasurement
    /// </summary>
    [DataContract]
    public class DimensionsUnitOfMeasurement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionsUnitOfMeasurement" /> class.
        /// </summary>
        /// <param name="code">code.</param>
        /// <param name="description">description (not used here).</param>
        public DimensionsUnitOfMeasurement(string code = null, object description = null)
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
