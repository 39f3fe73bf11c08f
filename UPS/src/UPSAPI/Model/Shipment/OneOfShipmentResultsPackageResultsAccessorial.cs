using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// OneOfShipmentResultsPackageResultsAccessorial
    /// </summary>
    public interface OneOfShipmentResultsPackageResultsAccessorial
    {
    }
}
