using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// OneOfShipmentResultsNegotiatedRateChargesTaxCharges
    /// </summary>
    public interface OneOfShipmentResultsNegotiatedRateChargesTaxCharges
    {
    }
}
