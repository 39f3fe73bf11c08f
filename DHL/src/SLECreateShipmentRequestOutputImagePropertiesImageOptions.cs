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
    /// SLECreateShipmentRequestOutputImagePropertiesImageOptions
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestOutputImagePropertiesImageOptions
    {
        /// <summary>
        /// Defines TypeCode
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TypeCodeEnum
        {
            /// <summary>
            /// Enum Label for value: label
            /// </summary>
            [EnumMember(Value = "label")]
            Label = 1,

            /// <summary>
            /// Enum WaybillDoc for value: waybillDoc
            /// </summary>
            [EnumMember(Value = "waybillDoc")]
            WaybillDoc = 2,

            /// <summary>
            /// Enum Invoice for value: invoice
            /// </summary>
            [EnumMember(Value = "invoice")]
            Invoice = 3
        }

        /// <summary>
        /// Gets or Sets TypeCode
        /// </summary>
        [DataMember(Name="typeCode", EmitDefaultValue=false)]
        public TypeCodeEnum TypeCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SLECreateShipmentRequestOutputImagePropertiesImageOptions" /> class.
        /// </summary>
        /// <param name="typeCode">typeCode.</param>
        /// <param name="templateName">templateName.</param>
        /// <param name="isRequested">isRequested.</param>
        /// <param name="hideAccountNumber">hideAccountNumber.</param>
        public SLECreateShipmentRequestOutputImagePropertiesImageOptions(TypeCodeEnum typeCode = default(TypeCodeEnum), string templateName = null, bool? isRequested = null, bool? hideAccountNumber = null)
        {
            this.TypeCode = typeCode;
            this.TemplateName = templateName;
            this.IsRequested = isRequested;
            this.HideAccountNumber = hideAccountNumber;
        }

        /// <summary>
        /// Gets or Sets TemplateName
        /// </summary>
        [DataMember(Name="templateName", EmitDefaultValue=false)]
        public string TemplateName { get; set; }

        /// <summary>
        /// Gets or Sets IsRequested
        /// </summary>
        [DataMember(Name="isRequested", EmitDefaultValue=false)]
        public bool? IsRequested { get; set; }

        /// <summary>
        /// Gets or Sets HideAccountNumber
        /// </summary>
        [DataMember(Name="hideAccountNumber", EmitDefaultValue=false)]
        public bool? HideAccountNumber { get; set; }
    }
}
