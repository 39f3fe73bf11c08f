using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ProductUnit
    /// </summary>
    [DataContract]
    public class ProductUnit
    {
    }
}
