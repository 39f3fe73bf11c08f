using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// PackageServiceOptionsDeliveryConfirmation
    /// </summary>
    [DataContract]
    public class PackageServiceOptionsDeliveryConfirmation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageServiceOptionsDeliveryConfirmation" /> class.
        /// </summary>
        /// <param name="dCISType">dCISType.</param>
        public PackageServiceOptionsDeliveryConfirmation(string dCISType = null)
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
