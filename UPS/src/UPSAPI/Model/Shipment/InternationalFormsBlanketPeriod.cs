using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// InternationalFormsBlanketPeriod
    /// </summary>
    [DataContract]
    public class InternationalFormsBlanketPeriod
    {
    }
}
