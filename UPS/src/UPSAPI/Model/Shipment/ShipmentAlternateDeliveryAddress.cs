using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentAlternateDeliveryAddress
    /// </summary>
    [DataContract]
    public class ShipmentAlternateDeliveryAddress
    {
    }
}
