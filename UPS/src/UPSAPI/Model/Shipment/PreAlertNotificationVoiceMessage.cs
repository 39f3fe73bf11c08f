using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// PreAlertNotificationVoiceMessage
    /// </summary>
    [DataContract]
    public class PreAlertNotificationVoiceMessage
    {
    }
}
