using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsBaseServiceCharge
    /// </summary>
    [DataContract]
    public class PackageResultsBaseServiceCharge
    {
    }
}
