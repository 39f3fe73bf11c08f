using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// FRSShipmentDataFreightDensityRate
    /// </summary>
    [DataContract]
    public class FRSShipmentDataFreightDensityRate
    {
    }
}
