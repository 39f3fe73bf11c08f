using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentReturnService
    /// </summary>
    [DataContract]
    public class ShipmentReturnService
    {
    }
}
