using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ResponseAlert
    /// </summary>
    [DataContract]
    public class ResponseAlert
    {
    }
}
