using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// OneOfShipmentResultsShipmentChargesTaxCharges
    /// </summary>
    public interface OneOfShipmentResultsShipmentChargesTaxCharges
    {
    }
}
