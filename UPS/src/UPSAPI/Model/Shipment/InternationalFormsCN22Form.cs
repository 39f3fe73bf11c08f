using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// InternationalFormsCN22Form
    /// </summary>
    [DataContract]
    public class InternationalFormsCN22Form
    {
    }
}
