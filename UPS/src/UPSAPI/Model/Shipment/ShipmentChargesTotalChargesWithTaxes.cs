using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentChargesTotalChargesWithTaxes
    /// </summary>
    [DataContract]
    public class ShipmentChargesTotalChargesWithTaxes
    {
    }
}
