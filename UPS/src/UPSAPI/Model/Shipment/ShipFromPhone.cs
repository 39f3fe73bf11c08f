using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipFromPhone
    /// </summary>
    [DataContract]
    public class ShipFromPhone
    {
    }
}
