using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PreAlertNotificationEMailMessage
    /// </summary>
    [DataContract]
    public class PreAlertNotificationEMailMessage
    {
    }
}
