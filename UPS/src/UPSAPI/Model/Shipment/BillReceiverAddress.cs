using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// BillReceiverAddress
    /// </summary>
    [DataContract]
    public class BillReceiverAddress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BillReceiverAddress" /> class.
        /// </summary>
        /// <param name="postalCode">postalCode.</param>
        public BillReceiverAddress(string postalCode = null)
        {
            this.PostalCode = postalCode;
        }

        /// <summary>
        /// Gets or Sets PostalCode
        /// </summary>
        [DataMember(Name="PostalCode", EmitDefaultValue=false)]
        public string PostalCode { get; set; }
    }
}
