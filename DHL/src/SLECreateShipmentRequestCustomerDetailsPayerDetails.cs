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
    /// SLECreateShipmentRequestCustomerDetailsPayerDetails
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestCustomerDetailsPayerDetails
    {
        /// <summary>
        /// Gets or Sets PostalAddress
        /// </summary>
        [DataMember(Name="postalAddress", EmitDefaultValue=false)]
        public SLEAddressCreateShipmentRequest PostalAddress { get; set; }

        /// <summary>
        /// Gets or Sets ContactInformation
        /// </summary>
        [DataMember(Name="contactInformation", EmitDefaultValue=false)]
        public SLEContact ContactInformation { get; set; }

        /// <summary>
        /// Gets or Sets RegistrationNumbers
        /// </summary>
        [DataMember(Name="registrationNumbers", EmitDefaultValue=false)]
        public List<SLERegistrationNumbers> RegistrationNumbers { get; set; }
    }
}
