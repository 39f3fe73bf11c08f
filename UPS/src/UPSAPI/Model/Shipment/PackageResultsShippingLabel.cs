using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsShippingLabel
    /// </summary>
    [DataContract]
    public class PackageResultsShippingLabel
    {
        /// <summary>
        /// Gets or Sets ImageFormat
        /// </summary>
        [DataMember(Name="ImageFormat", EmitDefaultValue=false)]
        public ShippingLabelImageFormat ImageFormat { get; set; }

        /// <summary>
        /// Gets or Sets GraphicImage
        /// </summary>
        [DataMember(Name="GraphicImage", EmitDefaultValue=false)]
        public string GraphicImage { get; set; }
    }
}
