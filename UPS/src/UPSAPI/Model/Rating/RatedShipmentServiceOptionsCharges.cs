using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentServiceOptionsCharges
    /// </summary>
    [DataContract]
    public class RatedShipmentServiceOptionsCharges
    {
    }
}
