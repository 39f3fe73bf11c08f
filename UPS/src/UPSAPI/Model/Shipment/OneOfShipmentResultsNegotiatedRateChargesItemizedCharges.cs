using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// OneOfShipmentResultsNegotiatedRateChargesItemizedCharges
    /// </summary>
    public interface OneOfShipmentResultsNegotiatedRateChargesItemizedCharges
    {
    }
}
