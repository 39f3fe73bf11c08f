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
    /// SLECreateShipmentRequestCustomerDetails
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestCustomerDetails
    {
        /// <summary>
        /// Gets or Sets ShipperDetails
        /// </summary>
        [DataMember(Name="shipperDetails", EmitDefaultValue=false)]
        public SLECreateShipmentRequestCustomerDetailsShipperDetails ShipperDetails { get; set; }

        /// <summary>
        /// Gets or Sets ReceiverDetails
        /// </summary>
        [DataMember(Name="receiverDetails", EmitDefaultValue=false)]
        public SLECreateShipmentRequestCustomerDetailsReceiverDetails ReceiverDetails { get; set; }

        /// <summary>
        /// Gets or Sets PayerDetails
        /// </summary>
        [DataMember(Name="payerDetails", EmitDefaultValue=false)]
        public SLECreateShipmentRequestCustomerDetailsPayerDetails PayerDetails { get; set; }

        /// <summary>
        /// Gets or Sets UltimateConsigneeDetails
        /// </summary>
        [DataMember(Name="ultimateConsigneeDetails", EmitDefaultValue=false)]
        public SLECreateShipmentRequestCustomerDetailsUltimateConsigneeDetails UltimateConsigneeDetails { get; set; }
    }
}
