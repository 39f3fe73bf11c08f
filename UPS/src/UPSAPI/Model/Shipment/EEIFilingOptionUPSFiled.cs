using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// EEIFilingOptionUPSFiled
    /// </summary>
    [DataContract]
    public class EEIFilingOptionUPSFiled
    {
    }
}
