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
    /// SLERatesDetailedPriceBreakdown
    /// </summary>
    [DataContract]
    public class SLERatesDetailedPriceBreakdown
    {
        /// <summary>
        /// Gets or Sets CurrencyType
        /// </summary>
        [DataMember(Name="currencyType", EmitDefaultValue=false)]
        public string CurrencyType { get; set; }

        /// <summary>
        /// Gets or Sets Breakdown
        /// </summary>
        [DataMember(Name="breakdown", EmitDefaultValue=false)]
        public List<SLERatesBreakdown> Breakdown { get; set; }
    }
}
