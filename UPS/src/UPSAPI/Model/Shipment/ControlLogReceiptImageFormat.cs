using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ControlLogReceiptImageFormat
    /// </summary>
    [DataContract]
    public class ControlLogReceiptImageFormat
    {
    }
}
