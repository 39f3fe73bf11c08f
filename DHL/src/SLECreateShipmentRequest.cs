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
    /// SLECreateShipmentRequest
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequest
    {
        /// <summary>
        /// Gets or Sets PlannedShippingDateAndTime
        /// </summary>
        [DataMember(Name="plannedShippingDateAndTime", EmitDefaultValue=false)]
        public string PlannedShippingDateAndTime { get; set; }

        /// <summary>
        /// Gets or Sets Pickup
        /// </summary>
        [DataMember(Name="pickup", EmitDefaultValue=false)]
        public Pickup Pickup { get; set; }

        /// <summary>
        /// Gets or Sets ProductCode
        /// </summary>
        [DataMember(Name="productCode", EmitDefaultValue=false)]
        public string ProductCode { get; set; }

        /// <summary>
        /// Gets or Sets GetRateEstimates
        /// </summary>
        [DataMember(Name="getRateEstimates", EmitDefaultValue=false)]
        public bool? GetRateEstimates { get; set; }

        /// <summary>
        /// Gets or Sets Accounts
        /// </summary>
        [DataMember(Name="accounts", EmitDefaultValue=false)]
        public List<SLEAccount> Accounts { get; set; }

        /// <summary>
        /// Gets or Sets ValueAddedServices
        /// </summary>
        [DataMember(Name="valueAddedServices", EmitDefaultValue=false)]
        public List<SLEValueAddedServices> ValueAddedServices { get; set; }

        /// <summary>
        /// Gets or Sets OutputImageProperties
        /// </summary>
        [DataMember(Name="outputImageProperties", EmitDefaultValue=false)]
        public SLECreateShipmentRequestOutputImageProperties OutputImageProperties { get; set; }

        /// <summary>
        /// Gets or Sets CustomerReferences
        /// </summary>
        [DataMember(Name="customerReferences", EmitDefaultValue=false)]
        public List<SLEReference> CustomerReferences { get; set; }

        /// <summary>
        /// Gets or Sets CustomerDetails
        /// </summary>
        [DataMember(Name="customerDetails", EmitDefaultValue=false)]
        public SLECreateShipmentRequestCustomerDetails CustomerDetails { get; set; }

        /// <summary>
        /// Gets or Sets Content
        /// </summary>
        [DataMember(Name="content", EmitDefaultValue=false)]
        public SLECreateShipmentRequestContent Content { get; set; }
    }
}
