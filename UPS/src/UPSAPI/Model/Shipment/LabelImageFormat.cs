using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// Label image formats; a label type that names none of them asks for the first (GIF).
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LabelImageFormat
    {
        /// <summary>
        /// Enum GIF for value: GIF
        /// </summary>
        [EnumMember(Value = "GIF")]
        GIF = 0,

        /// <summary>
        /// Enum ZPL for value: ZPL
        /// </summary>
        [EnumMember(Value = "ZPL")]
        ZPL = 1,

        /// <summary>
        /// Enum EPL for value: EPL
        /// </summary>
        [EnumMember(Value = "EPL")]
        EPL = 2,

        /// <summary>
        /// Enum SPL for value: SPL
        /// </summary>
        [EnumMember(Value = "SPL")]
        SPL = 3
    }
}
