using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipFromTaxIDType
    /// </summary>
    [DataContract]
    public class ShipFromTaxIDType
    {
    }
}
