using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// BillingWeightUnitOfMeasurement
    /// </summary>
    [DataContract]
    public class BillingWeightUnitOfMeasurement
    {
    }
}
