using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentDGSignatoryInfo
    /// </summary>
    [DataContract]
    public class ShipmentDGSignatoryInfo
    {
    }
}
