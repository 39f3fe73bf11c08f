using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentDisclaimer
    /// </summary>
    [DataContract]
    public class RatedShipmentDisclaimer
    {
    }
}
