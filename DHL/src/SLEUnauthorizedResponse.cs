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
    /// SLEUnauthorizedResponse
    /// </summary>
    [DataContract]
    public class SLEUnauthorizedResponse
    {
        /// <summary>
        /// Gets or Sets reasons
        /// </summary>
        [DataMember(Name="reasons", EmitDefaultValue=false)]
        public List<SLEUnauthorizedResponseReasons> reasons { get; set; }
    }
}
