using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// LabelSpecificationLabelStockSize
    /// </summary>
    [DataContract]
    public class LabelSpecificationLabelStockSize
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelSpecificationLabelStockSize" /> class.
        /// </summary>
        /// <param name="height">height.</param>
        /// <param name="width">width.</param>
        public LabelSpecificationLabelStockSize(string height = null, string width = null)
        {
            this.Height = height;
            this.Width = width;
        }

        /// <summary>
        /// Gets or Sets Height
        /// </summary>
        [DataMember(Name="Height", EmitDefaultValue=false)]
        public string Height { get; set; }

        /// <summary>
        /// Gets or Sets Width
        /// </summary>
        [DataMember(Name="Width", EmitDefaultValue=false)]
        public string Width { get; set; }
    }
}
