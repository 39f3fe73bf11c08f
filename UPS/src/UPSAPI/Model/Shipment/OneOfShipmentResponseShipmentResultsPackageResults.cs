using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// OneOfShipmentResponseShipmentResultsPackageResults
    /// </summary>
    public interface OneOfShipmentResponseShipmentResultsPackageResults
    {
    }
}
