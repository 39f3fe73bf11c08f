using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentReferenceNumber
    /// </summary>
    [DataContract]
    public class ShipmentReferenceNumber
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentReferenceNumber" /> class.
        /// </summary>
        /// <param name="barCodeIndicator">barCodeIndicator (not used here).</param>
        /// <param name="code">code.</param>
        /// <param name="value">value.</param>
        public ShipmentReferenceNumber(object barCodeIndicator = null, string code = null, string value = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Code = code;
            this.Value = value;
        }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name="Value", EmitDefaultValue=false)]
        public string Value { get; set; }
    }
}
