using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// CODTurnInPageImage
    /// </summary>
    [DataContract]
    public class CODTurnInPageImage
    {
    }
}
