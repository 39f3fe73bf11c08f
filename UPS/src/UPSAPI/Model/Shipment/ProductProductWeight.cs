using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ProductProductWeight
    /// </summary>
    [DataContract]
    public class ProductProductWeight
    {
    }
}
