using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsShippingReceipt
    /// </summary>
    [DataContract]
    public class PackageResultsShippingReceipt
    {
    }
}
