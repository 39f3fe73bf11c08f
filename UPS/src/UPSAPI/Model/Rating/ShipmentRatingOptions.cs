using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ShipmentRatingOptions
    /// </summary>
    [DataContract]
    public class ShipmentRatingOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentRatingOptions" /> class.
        /// </summary>
        /// <param name="negotiatedRatesIndicator">negotiatedRatesIndicator.</param>
        /// <param name="fRSShipmentIndicator">fRSShipmentIndicator (not used here).</param>
        /// <param name="rateChartIndicator">rateChartIndicator (not used here).</param>
        /// <param name="userLevelDiscountIndicator">userLevelDiscountIndicator (not used here).</param>
        /// <param name="tPFCNegotiatedRatesIndicator">tPFCNegotiatedRatesIndicator (not used here).</param>
        public ShipmentRatingOptions(string negotiatedRatesIndicator = null, object fRSShipmentIndicator = null, object rateChartIndicator = null, object userLevelDiscountIndicator = null, object tPFCNegotiatedRatesIndicator = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.NegotiatedRatesIndicator = negotiatedRatesIndicator;
        }

        /// <summary>
        /// Gets or Sets NegotiatedRatesIndicator
        /// </summary>
        [DataMember(Name="NegotiatedRatesIndicator", EmitDefaultValue=false)]
        public string NegotiatedRatesIndicator { get; set; }
    }
}
