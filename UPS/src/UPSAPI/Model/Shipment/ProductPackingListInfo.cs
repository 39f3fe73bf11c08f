using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ProductPackingListInfo
    /// </summary>
    [DataContract]
    public class ProductPackingListInfo
    {
    }
}
