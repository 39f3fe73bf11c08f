using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PreAlertNotificationTextMessage
    /// </summary>
    [DataContract]
    public class PreAlertNotificationTextMessage
    {
    }
}
