using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsItemizedCharges
    /// </summary>
    [DataContract]
    public class PackageResultsItemizedCharges
    {
    }
}
