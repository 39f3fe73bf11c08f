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
    /// SLERatesProducts
    /// </summary>
    [DataContract]
    public class SLERatesProducts
    {
        /// <summary>
        /// Gets or Sets ProductCode
        /// </summary>
        [DataMember(Name="productCode", EmitDefaultValue=false)]
        public string ProductCode { get; set; }

        /// <summary>
        /// Gets or Sets Weight
        /// </summary>
        [DataMember(Name="weight", EmitDefaultValue=false)]
        public Weight Weight { get; set; }

        /// <summary>
        /// Gets or Sets TotalPrice
        /// </summary>
        [DataMember(Name="totalPrice", EmitDefaultValue=false)]
        public List<SLERatesTotalPrice> TotalPrice { get; set; }

        /// <summary>
        /// Gets or Sets TotalPriceBreakdown
        /// </summary>
        [DataMember(Name="totalPriceBreakdown", EmitDefaultValue=false)]
        public List<SLERatesTotalPriceBreakdown> TotalPriceBreakdown { get; set; }

        /// <summary>
        /// Gets or Sets DetailedPriceBreakdown
        /// </summary>
        [DataMember(Name="detailedPriceBreakdown", EmitDefaultValue=false)]
        public List<SLERatesDetailedPriceBreakdown> DetailedPriceBreakdown { get; set; }
    }
}
