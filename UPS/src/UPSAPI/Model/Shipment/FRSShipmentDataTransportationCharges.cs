using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// FRSShipmentDataTransportationCharges
    /// </summary>
    [DataContract]
    public class FRSShipmentDataTransportationCharges
    {
    }
}
