using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// LabelSpecificationLabelImageFormat
    /// </summary>
    [DataContract]
    public class LabelSpecificationLabelImageFormat
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelSpecificationLabelImageFormat" /> class.
        /// </summary>
        /// <param name="code">code.</param>
        /// <param name="description">description (not used here).</param>
        public LabelSpecificationLabelImageFormat(LabelImageFormat? code = null, object description = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Code = code;
        }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public LabelImageFormat? Code { get; set; }
    }
}
