using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// EEIFilingOptionShipperFiled
    /// </summary>
    [DataContract]
    public class EEIFilingOptionShipperFiled
    {
    }
}
