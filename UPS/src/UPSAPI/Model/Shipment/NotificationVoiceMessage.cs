using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// NotificationVoiceMessage
    /// </summary>
    [DataContract]
    public class NotificationVoiceMessage
    {
    }
}
