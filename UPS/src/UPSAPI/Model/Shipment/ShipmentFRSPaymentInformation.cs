using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentFRSPaymentInformation
    /// </summary>
    [DataContract]
    public class ShipmentFRSPaymentInformation
    {
    }
}
