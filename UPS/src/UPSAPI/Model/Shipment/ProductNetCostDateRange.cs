using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ProductNetCostDateRange
    /// </summary>
    [DataContract]
    public class ProductNetCostDateRange
    {
    }
}
