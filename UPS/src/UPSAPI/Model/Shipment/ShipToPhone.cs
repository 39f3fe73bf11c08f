using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipToPhone
    /// </summary>
    [DataContract]
    public class ShipToPhone
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipToPhone" /> class.
        /// </summary>
        /// <param name="number">number.</param>
        /// <param name="extension">extension (not used here).</param>
        public ShipToPhone(string number = null, object extension = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Number = number;
        }

        /// <summary>
        /// Gets or Sets Number
        /// </summary>
        [DataMember(Name="Number", EmitDefaultValue=false)]
        public string Number { get; set; }
    }
}
