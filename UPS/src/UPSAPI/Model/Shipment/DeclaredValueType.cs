using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// DeclaredValueType
    /// </summary>
    [DataContract]
    public class DeclaredValueType
    {
    }
}
