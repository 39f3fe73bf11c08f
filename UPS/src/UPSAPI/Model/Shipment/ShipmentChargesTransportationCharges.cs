using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentChargesTransportationCharges
    /// </summary>
    [DataContract]
    public class ShipmentChargesTransportationCharges
    {
    }
}
