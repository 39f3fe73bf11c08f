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
    /// SLERegistrationNumbers
    /// </summary>
    [DataContract]
    public class SLERegistrationNumbers
    {
        /// <summary>
        /// Defines TypeCode
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TypeCodeEnum
        {
            /// <summary>
            /// Enum EIN for value: EIN
            /// </summary>
            [EnumMember(Value = "EIN")]
            EIN = 1,

            /// <summary>
            /// Enum FED for value: FED
            /// </summary>
            [EnumMember(Value = "FED")]
            FED = 2,

            /// <summary>
            /// Enum EOR for value: EOR
            /// </summary>
            [EnumMember(Value = "EOR")]
            EOR = 3
        }

        /// <summary>
        /// Gets or Sets TypeCode
        /// </summary>
        [DataMember(Name="typeCode", EmitDefaultValue=false)]
        public TypeCodeEnum TypeCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SLERegistrationNumbers" /> class.
        /// </summary>
        /// <param name="typeCode">typeCode.</param>
        /// <param name="number">number.</param>
        /// <param name="issuerCountryCode">issuerCountryCode.</param>
        public SLERegistrationNumbers(TypeCodeEnum typeCode = default(TypeCodeEnum), string number = null, string issuerCountryCode = null)
        {
            this.TypeCode = typeCode;
            this.Number = number;
            this.IssuerCountryCode = issuerCountryCode;
        }

        /// <summary>
        /// Gets or Sets Number
        /// </summary>
        [DataMember(Name="number", EmitDefaultValue=false)]
        public string Number { get; set; }

        /// <summary>
        /// Gets or Sets IssuerCountryCode
        /// </summary>
        [DataMember(Name="issuerCountryCode", EmitDefaultValue=false)]
        public string IssuerCountryCode { get; set; }
    }
}
