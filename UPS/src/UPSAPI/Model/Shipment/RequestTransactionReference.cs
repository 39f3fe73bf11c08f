using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// RequestTransactionReference
    /// </summary>
    [DataContract]
    public class RequestTransactionReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTransactionReference" /> class.
        /// </summary>
        /// <param name="customerContext">customerContext.</param>
        public RequestTransactionReference(string customerContext = null)
        {
            this.CustomerContext = customerContext;
        }

        /// <summary>
        /// Gets or Sets CustomerContext
        /// </summary>
        [DataMember(Name="CustomerContext", EmitDefaultValue=false)]
        public string CustomerContext { get; set; }
    }
}
