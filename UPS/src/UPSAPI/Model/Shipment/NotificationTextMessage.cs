using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// NotificationTextMessage
    /// </summary>
    [DataContract]
    public class NotificationTextMessage
    {
    }
}
