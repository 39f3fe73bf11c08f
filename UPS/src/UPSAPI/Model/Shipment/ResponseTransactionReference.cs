using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ResponseTransactionReference
    /// </summary>
    [DataContract]
    public class ResponseTransactionReference
    {
    }
}
