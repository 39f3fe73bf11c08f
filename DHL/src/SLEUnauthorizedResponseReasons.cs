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
    /// SLEUnauthorizedResponseReasons
    /// </summary>
    [DataContract]
    public class SLEUnauthorizedResponseReasons
    {
        /// <summary>
        /// Gets or Sets msg
        /// </summary>
        [DataMember(Name="msg", EmitDefaultValue=false)]
        public string msg { get; set; }
    }
}
