using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// NegotiatedRateChargesTotalChargesWithTaxes
    /// </summary>
    [DataContract]
    public class NegotiatedRateChargesTotalChargesWithTaxes
    {
    }
}
