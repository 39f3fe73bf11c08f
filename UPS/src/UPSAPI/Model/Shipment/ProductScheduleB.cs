using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ProductScheduleB
    /// </summary>
    [DataContract]
    public class ProductScheduleB
    {
    }
}
