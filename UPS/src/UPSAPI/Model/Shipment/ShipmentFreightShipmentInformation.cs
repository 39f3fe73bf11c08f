using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentFreightShipmentInformation
    /// </summary>
    [DataContract]
    public class ShipmentFreightShipmentInformation
    {
    }
}
