using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// LabelDeliveryEMail
    /// </summary>
    [DataContract]
    public class LabelDeliveryEMail
    {
    }
}
