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
    /// SLEValueAddedServicesRates
    /// </summary>
    [DataContract]
    public class SLEValueAddedServicesRates
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SLEValueAddedServicesRates" /> class.
        /// </summary>
        /// <param name="serviceCode">serviceCode.</param>
        public SLEValueAddedServicesRates(string serviceCode = null)
        {
            this.ServiceCode = serviceCode;
        }

        /// <summary>
        /// Gets or Sets ServiceCode
        /// </summary>
        [DataMember(Name="serviceCode", EmitDefaultValue=false)]
        public string ServiceCode { get; set; }
    }
}
