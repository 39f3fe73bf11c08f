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
    /// SLERateRequest
    /// </summary>
    [DataContract]
    public class SLERateRequest
    {
        /// <summary>
        /// Defines UnitOfMeasurement
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum UnitOfMeasurementEnum
        {
            /// <summary>
            /// Enum Imperial for value: imperial
            /// </summary>
            [EnumMember(Value = "imperial")]
            Imperial = 1
        }

        /// <summary>
        /// Gets or Sets UnitOfMeasurement
        /// </summary>
        [DataMember(Name="unitOfMeasurement", EmitDefaultValue=false)]
        public UnitOfMeasurementEnum UnitOfMeasurement { get; set; }

        /// <summary>
        /// Gets or Sets CustomerDetails
        /// </summary>
        [DataMember(Name="customerDetails", EmitDefaultValue=false)]
        public SLERateRequestCustomerDetails CustomerDetails { get; set; }

        /// <summary>
        /// Gets or Sets Accounts
        /// </summary>
        [DataMember(Name="accounts", EmitDefaultValue=false)]
        public List<SLEAccount> Accounts { get; set; }

        /// <summary>
        /// Gets or Sets ProductCode
        /// </summary>
        [DataMember(Name="productCode", EmitDefaultValue=false)]
        public string ProductCode { get; set; }

        /// <summary>
        /// Gets or Sets ValueAddedServices
        /// </summary>
        [DataMember(Name="valueAddedServices", EmitDefaultValue=false)]
        public List<SLEValueAddedServicesRates> ValueAddedServices { get; set; }

        /// <summary>
        /// Gets or Sets PlannedShippingDateAndTime
        /// </summary>
        [DataMember(Name="plannedShippingDateAndTime", EmitDefaultValue=false)]
        public string PlannedShippingDateAndTime { get; set; }

        /// <summary>
        /// Gets or Sets IsCustomsDeclarable
        /// </summary>
        [DataMember(Name="isCustomsDeclarable", EmitDefaultValue=false)]
        public bool? IsCustomsDeclarable { get; set; }

        /// <summary>
        /// Gets or Sets Packages
        /// </summary>
        [DataMember(Name="packages", EmitDefaultValue=false)]
        public List<SLEPackageRR> Packages { get; set; }
    }
}
