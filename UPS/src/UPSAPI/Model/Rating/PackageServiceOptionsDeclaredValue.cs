using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// PackageServiceOptionsDeclaredValue
    /// </summary>
    [DataContract]
    public class PackageServiceOptionsDeclaredValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageServiceOptionsDeclaredValue" /> class.
        /// </summary>
        /// <param name="currencyCode">currencyCode.</param>
        /// <param name="monetaryValue">monetaryValue.</param>
        public PackageServiceOptionsDeclaredValue(string currencyCode = null, string monetaryValue = null)
        {
            this.CurrencyCode = currencyCode;
            this.MonetaryValue = monetaryValue;
        }

        /// <summary>
        /// Gets or Sets CurrencyCode
        /// </summary>
        [DataMember(Name="CurrencyCode", EmitDefaultValue=false)]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Gets or Sets MonetaryValue
        /// </summary>
        [DataMember(Name="MonetaryValue", EmitDefaultValue=false)]
        public string MonetaryValue { get; set; }
    }
}
