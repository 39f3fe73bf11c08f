using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// BillThirdPartyAddress
    /// </summary>
    [DataContract]
    public class BillThirdPartyAddress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BillThirdPartyAddress" /> class.
        /// </summary>
        /// <param name="postalCode">postalCode.</param>
        /// <param name="countryCode">countryCode.</param>
        public BillThirdPartyAddress(string postalCode = null, string countryCode = null)
        {
            this.PostalCode = postalCode;
            this.CountryCode = countryCode;
        }

        /// <summary>
        /// Gets or Sets PostalCode
        /// </summary>
        [DataMember(Name="PostalCode", EmitDefaultValue=false)]
        public string PostalCode { get; set; }

        /// <summary>
        /// Gets or Sets CountryCode
        /// </summary>
        [DataMember(Name="CountryCode", EmitDefaultValue=false)]
        public string CountryCode { get; set; }
    }
}
