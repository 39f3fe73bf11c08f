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
    /// SLEValueAddedServices
    /// </summary>
    [DataContract]
    public class SLEValueAddedServices
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SLEValueAddedServices" /> class.
        /// </summary>
        /// <param name="serviceCode">serviceCode.</param>
        /// <param name="value">value.</param>
        /// <param name="currency">currency.</param>
        public SLEValueAddedServices(string serviceCode = null, decimal? value = null, string currency = null)
        {
            this.ServiceCode = serviceCode;
            this.Value = value;
            this.Currency = currency;
        }

        /// <summary>
        /// Gets or Sets ServiceCode
        /// </summary>
        [DataMember(Name="serviceCode", EmitDefaultValue=false)]
        public string ServiceCode { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name="value", EmitDefaultValue=false)]
        public decimal? Value { get; set; }

        /// <summary>
        /// Gets or Sets Currency
        /// </summary>
        [DataMember(Name="currency", EmitDefaultValue=false)]
        public string Currency { get; set; }
    }
}
