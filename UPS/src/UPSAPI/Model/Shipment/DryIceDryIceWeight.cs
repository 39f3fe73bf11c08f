using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// DryIceDryIceWeight
    /// </summary>
    [DataContract]
    public class DryIceDryIceWeight
    {
    }
}
