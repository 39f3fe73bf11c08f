using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentPromotionalDiscountInformation
    /// </summary>
    [DataContract]
    public class ShipmentPromotionalDiscountInformation
    {
    }
}
