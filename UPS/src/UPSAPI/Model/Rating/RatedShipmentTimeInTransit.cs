using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentTimeInTransit
    /// </summary>
    [DataContract]
    public class RatedShipmentTimeInTransit
    {
    }
}
