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
    /// SLEAccount
    /// </summary>
    [DataContract]
    public class SLEAccount
    {
        /// <summary>
        /// Defines TypeCode
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TypeCodeEnum
        {
            /// <summary>
            /// Enum Shipper for value: shipper
            /// </summary>
            [EnumMember(Value = "shipper")]
            Shipper = 1,

            /// <summary>
            /// Enum Payer for value: payer
            /// </summary>
            [EnumMember(Value = "payer")]
            Payer = 2,

            /// <summary>
            /// Enum DutiesTaxes for value: duties-taxes
            /// </summary>
            [EnumMember(Value = "duties-taxes")]
            DutiesTaxes = 3
        }

        /// <summary>
        /// Gets or Sets TypeCode
        /// </summary>
        [DataMember(Name="typeCode", EmitDefaultValue=false)]
        public TypeCodeEnum TypeCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SLEAccount" /> class.
        /// </summary>
        /// <param name="typeCode">typeCode.</param>
        /// <param name="number">number.</param>
        public SLEAccount(TypeCodeEnum typeCode = default(TypeCodeEnum), string number = null)
        {
            this.TypeCode = typeCode;
            this.Number = number;
        }

        /// <summary>
        /// Gets or Sets Number
        /// </summary>
        [DataMember(Name="number", EmitDefaultValue=false)]
        public string Number { get; set; }
    }
}
