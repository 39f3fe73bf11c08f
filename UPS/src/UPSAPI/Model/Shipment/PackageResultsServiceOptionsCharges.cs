using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsServiceOptionsCharges
    /// </summary>
    [DataContract]
    public class PackageResultsServiceOptionsCharges
    {
    }
}
