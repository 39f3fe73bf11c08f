using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentTaxCharges
    /// </summary>
    [DataContract]
    public class RatedShipmentTaxCharges
    {
    }
}
