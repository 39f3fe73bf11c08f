using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// Request
    /// </summary>
    [DataContract]
    public class Request
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Request" /> class.
        /// </summary>
        /// <param name="requestOption">requestOption.</param>
        /// <param name="subVersion">subVersion.</param>
        /// <param name="transactionReference">transactionReference (not used here).</param>
        public Request(string requestOption = null, string subVersion = null, object transactionReference = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.RequestOption = requestOption;
            this.SubVersion = subVersion;
        }

        /// <summary>
        /// Gets or Sets RequestOption
        /// </summary>
        [DataMember(Name="RequestOption", EmitDefaultValue=false)]
        public string RequestOption { get; set; }

        /// <summary>
        /// Gets or Sets SubVersion
        /// </summary>
        [DataMember(Name="SubVersion", EmitDefaultValue=false)]
        public string SubVersion { get; set; }
    }
}
