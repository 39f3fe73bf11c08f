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
    /// SLECreateShipmentRequestContentExportDeclarationWeight
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestContentExportDeclarationWeight
    {
        /// <summary>
        /// Gets or Sets NetValue
        /// </summary>
        [DataMember(Name="netValue", EmitDefaultValue=false)]
        public decimal? NetValue { get; set; }

        /// <summary>
        /// Gets or Sets GrossValue
        /// </summary>
        [DataMember(Name="grossValue", EmitDefaultValue=false)]
        public decimal? GrossValue { get; set; }
    }
}
