using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentChargesServiceOptionsCharges
    /// </summary>
    [DataContract]
    public class ShipmentChargesServiceOptionsCharges
    {
    }
}
