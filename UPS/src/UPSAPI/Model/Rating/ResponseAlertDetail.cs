using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ResponseAlertDetail
    /// </summary>
    [DataContract]
    public class ResponseAlertDetail
    {
    }
}
