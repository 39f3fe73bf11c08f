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
    /// Weight
    /// </summary>
    [DataContract]
    public class Weight
    {
        /// <summary>
        /// Gets or Sets Provided
        /// </summary>
        [DataMember(Name="provided", EmitDefaultValue=false)]
        public decimal? Provided { get; set; }
    }
}
