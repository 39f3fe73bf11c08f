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
    /// SLEReference
    /// </summary>
    [DataContract]
    public class SLEReference
    {
        /// <summary>
        /// Defines TypeCode
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TypeCodeEnum
        {
            /// <summary>
            /// Enum CU for value: CU
            /// </summary>
            [EnumMember(Value = "CU")]
            CU = 1
        }

        /// <summary>
        /// Gets or Sets TypeCode
        /// </summary>
        [DataMember(Name="typeCode", EmitDefaultValue=false)]
        public TypeCodeEnum? TypeCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SLEReference" /> class.
        /// </summary>
        /// <param name="value">value.</param>
        /// <param name="typeCode">typeCode.</param>
        public SLEReference(string value = null, TypeCodeEnum? typeCode = null)
        {
            this.Value = value;
            this.TypeCode = typeCode;
        }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name="value", EmitDefaultValue=false)]
        public string Value { get; set; }
    }
}
