using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IO.Swagger.Model
{
    /// <summary>
    /// SLERatesBreakdown
    /// </summary>
    [DataContract]
    public class SLERatesBreakdown
    {
        /// <summary>
        /// Gets or Sets ServiceCode
        /// </summary>
        [DataMember(Name="serviceCode", EmitDefaultValue=false)]
        public string ServiceCode { get; set; }

        /// <summary>
        /// Gets or Sets Price
        /// </summary>
        [DataMember(Name="price", EmitDefaultValue=false)]
        public decimal? Price { get; set; }
    }
}
