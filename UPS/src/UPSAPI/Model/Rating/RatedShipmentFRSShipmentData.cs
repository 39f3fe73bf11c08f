using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentFRSShipmentData
    /// </summary>
    [DataContract]
    public class RatedShipmentFRSShipmentData
    {
    }
}
