using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ProductEEIInformation
    /// </summary>
    [DataContract]
    public class ProductEEIInformation
    {
    }
}
