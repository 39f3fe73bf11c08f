using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PackageResultsForm
    /// </summary>
    [DataContract]
    public class PackageResultsForm
    {
    }
}
