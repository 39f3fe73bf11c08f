using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// DeliveryConfirmation
    /// </summary>
    [DataContract]
    public class DeliveryConfirmation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryConfirmation" /> class.
        /// </summary>
        /// <param name="dCISType">dCISType.</param>
        public DeliveryConfirmation(string dCISType = null)
        {
            this.DCISType = dCISType;
        }

        /// <summary>
        /// Gets or Sets DCISType
        /// </summary>
        [DataMember(Name="DCISType", EmitDefaultValue=false)]
        public string DCISType { get; set; }
    }
}
