using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsSimpleRate
    /// </summary>
    [DataContract]
    public class PackageResultsSimpleRate
    {
    }
}
