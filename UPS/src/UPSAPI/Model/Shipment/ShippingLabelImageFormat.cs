using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShippingLabelImageFormat
    /// </summary>
    [DataContract]
    public class ShippingLabelImageFormat
    {
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public LabelImageFormat? Code { get; set; }
    }
}
