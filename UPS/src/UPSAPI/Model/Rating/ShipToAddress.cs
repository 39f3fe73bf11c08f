using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ShipToAddress
    /// </summary>
    [DataContract]
    public class ShipToAddress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipToAddress" /> class.
        /// </summary>
        /// <param name="addressLine">addressLine.</param>
        /// <param name="city">city.</param>
        /// <param name="stateProvinceCode">stateProvinceCode.</param>
        /// <param name="postalCode">postalCode.</param>
        /// <param name="countryCode">countryCode.</param>
        /// <param name="residentialAddressIndicator">residentialAddressIndicator.</param>
        public ShipToAddress(List<string> addressLine = null, string city = null, string stateProvinceCode = null, string postalCode = null, string countryCode = null, string residentialAddressIndicator = null)
        {
            this.AddressLine = addressLine;
            this.City = city;
            this.StateProvinceCode = stateProvinceCode;
            this.PostalCode = postalCode;
            this.CountryCode = countryCode;
            this.ResidentialAddressIndicator = residentialAddressIndicator;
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

        /// <summary>
        /// Gets or Sets ResidentialAddressIndicator
        /// </summary>
        [DataMember(Name="ResidentialAddressIndicator", EmitDefaultValue=false)]
        public string ResidentialAddressIndicator { get; set; }

        /// <summary>
        /// Sends ResidentialAddressIndicator for a residential address and leaves it out otherwise: the
        /// indicator is a presence flag, so an empty string turns it on and null drops the element.
        /// </summary>
        public void SetResidential(bool Residential = true)
        {
            if (Residential) ResidentialAddressIndicator = ""; else ResidentialAddressIndicator = null;
        }
    }
}
