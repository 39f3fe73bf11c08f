using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipFromVendorInfo
    /// </summary>
    [DataContract]
    public class ShipFromVendorInfo
    {
    }
}
