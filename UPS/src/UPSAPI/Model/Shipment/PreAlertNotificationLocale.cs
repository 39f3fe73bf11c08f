using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PreAlertNotificationLocale
    /// </summary>
    [DataContract]
    public class PreAlertNotificationLocale
    {
    }
}
