using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// OneOfShipmentResponseShipmentResultsControlLogReceipt
    /// </summary>
    public interface OneOfShipmentResponseShipmentResultsControlLogReceipt
    {
    }
}
