using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// NotificationLocale
    /// </summary>
    [DataContract]
    public class NotificationLocale
    {
    }
}
