using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// OneOfShipmentResultsFRSShipmentDataHandlingUnits
    /// </summary>
    public interface OneOfShipmentResultsFRSShipmentDataHandlingUnits
    {
    }
}
