using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ResponseTransactionReference
    /// </summary>
    [DataContract]
    public class ResponseTransactionReference
    {
    }
}
