using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ShipperAddress
    /// </summary>
    [DataContract]
    public class ShipperAddress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipperAddress" /> class.
        /// </summary>
        /// <param name="addressLine">addressLine.</param>
        /// <param name="city">city.</param>
        /// <param name="stateProvinceCode">stateProvinceCode.</param>
        /// <param name="postalCode">postalCode.</param>
        /// <param name="countryCode">countryCode.</param>
        public ShipperAddress(List<string> addressLine = null, string city = null, string stateProvinceCode = null, string postalCode = null, string countryCode = null)
        {
            this.AddressLine = addressLine;
            this.City = city;
            this.StateProvinceCode = stateProvinceCode;
            this.PostalCode = postalCode;
            this.CountryCode = countryCode;
        }

        /// <summary>
        /// Gets or Sets AddressLine
        /// </summary>
        [DataMember(Name="AddressLine", EmitDefaultValue=false)]
        public List<string> AddressLine { get; set; }

        /// <summary>
        /// Gets or Sets City
        /// </summary>
        [DataMember(Name="City", EmitDefaultValue=false)]
        public string City { get; set; }

        /// <summary>
        /// Gets or Sets StateProvinceCode
        /// </summary>
        [DataMember(Name="StateProvinceCode", EmitDefaultValue=false)]
        public string StateProvinceCode { get; set; }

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
