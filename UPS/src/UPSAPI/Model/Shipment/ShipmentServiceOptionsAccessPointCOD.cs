using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentServiceOptionsAccessPointCOD
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptionsAccessPointCOD
    {
    }
}
