using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentService
    /// </summary>
    [DataContract]
    public class RatedShipmentService
    {
    }
}
