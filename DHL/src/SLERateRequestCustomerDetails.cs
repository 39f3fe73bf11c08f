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
    /// SLERateRequestCustomerDetails
    /// </summary>
    [DataContract]
    public class SLERateRequestCustomerDetails
    {
        /// <summary>
        /// Gets or Sets ShipperDetails
        /// </summary>
        [DataMember(Name="shipperDetails", EmitDefaultValue=false)]
        public SLEAddressRatesRequest ShipperDetails { get; set; }

        /// <summary>
        /// Gets or Sets ReceiverDetails
        /// </summary>
        [DataMember(Name="receiverDetails", EmitDefaultValue=false)]
        public SLEAddressRatesRequest ReceiverDetails { get; set; }
    }
}
