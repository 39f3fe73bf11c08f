using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsRateModifier
    /// </summary>
    [DataContract]
    public class PackageResultsRateModifier
    {
    }
}
