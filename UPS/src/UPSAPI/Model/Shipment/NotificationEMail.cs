using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// NotificationEMail
    /// </summary>
    [DataContract]
    public class NotificationEMail
    {
    }
}
