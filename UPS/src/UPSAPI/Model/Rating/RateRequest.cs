using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RateRequest
    /// </summary>
    [DataContract]
    public class RateRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RateRequest" /> class.
        /// </summary>
        /// <param name="request">request.</param>
        /// <param name="pickupType">pickupType (not used here).</param>
        /// <param name="customerClassification">customerClassification (not used here).</param>
        /// <param name="shipment">shipment.</param>
        public RateRequest(Request request = null, object pickupType = null, object customerClassification = null, Shipment shipment = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Request = request;
            this.Shipment = shipment;
        }

        /// <summary>
        /// Gets or Sets Request
        /// </summary>
        [DataMember(Name="Request", EmitDefaultValue=false)]
        public Request Request { get; set; }

        /// <summary>
        /// Gets or Sets Shipment
        /// </summary>
        [DataMember(Name="Shipment", EmitDefaultValue=false)]
        public Shipment Shipment { get; set; }
    }
}
