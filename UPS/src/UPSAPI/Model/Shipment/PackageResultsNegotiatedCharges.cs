using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsNegotiatedCharges
    /// </summary>
    [DataContract]
    public class PackageResultsNegotiatedCharges
    {
    }
}
