using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentServiceOptionsDeliveryConfirmation
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptionsDeliveryConfirmation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentServiceOptionsDeliveryConfirmation" /> class.
        /// </summary>
        /// <param name="dCISType">dCISType.</param>
        /// <param name="dCNNumber">dCNNumber (not used here).</param>
        public ShipmentServiceOptionsDeliveryConfirmation(string dCISType = null, object dCNNumber = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.DCISType = dCISType;
        }

        /// <summary>
        /// Gets or Sets DCISType
        /// </summary>
        [DataMember(Name="DCISType", EmitDefaultValue=false)]
        public string DCISType { get; set; }
    }
}
