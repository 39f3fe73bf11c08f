using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// InternationalFormsDiscount
    /// </summary>
    [DataContract]
    public class InternationalFormsDiscount
    {
    }
}
