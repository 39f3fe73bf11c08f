using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// RatedShipmentTotalChargesWithTaxes
    /// </summary>
    [DataContract]
    public class RatedShipmentTotalChargesWithTaxes
    {
    }
}
