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
    /// SLERatesTotalPriceBreakdown
    /// </summary>
    [DataContract]
    public class SLERatesTotalPriceBreakdown
    {
        /// <summary>
        /// Gets or Sets CurrencyType
        /// </summary>
        [DataMember(Name="currencyType", EmitDefaultValue=false)]
        public string CurrencyType { get; set; }

        /// <summary>
        /// Gets or Sets PriceBreakdown
        /// </summary>
        [DataMember(Name="priceBreakdown", EmitDefaultValue=false)]
        public List<SLERatesPriceBreakdown> PriceBreakdown { get; set; }
    }
}
