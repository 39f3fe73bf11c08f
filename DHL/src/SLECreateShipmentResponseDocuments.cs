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
    /// SLECreateShipmentResponseDocuments
    /// </summary>
    [DataContract]
    public class SLECreateShipmentResponseDocuments
    {
        /// <summary>
        /// Gets or Sets ImageFormat
        /// </summary>
        [DataMember(Name="imageFormat", EmitDefaultValue=false)]
        public string ImageFormat { get; set; }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name="content", EmitDefaultValue=false)]
        public string Content { get; set; }

        /// <summary>
        /// Gets or Sets TypeCode
        /// </summary>
        [DataMember(Name="typeCode", EmitDefaultValue=false)]
        public string TypeCode { get; set; }
    }
}
