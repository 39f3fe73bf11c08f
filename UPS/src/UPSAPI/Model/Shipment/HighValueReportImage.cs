using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// HighValueReportImage
    /// </summary>
    [DataContract]
    public class HighValueReportImage
    {
    }
}
