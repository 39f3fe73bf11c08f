using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// OneOfShipmentResponseShipmentResultsDisclaimer
    /// </summary>
    public interface OneOfShipmentResponseShipmentResultsDisclaimer
    {
    }
}
