using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentServiceOptionsCOD
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptionsCOD
    {
    }
}
