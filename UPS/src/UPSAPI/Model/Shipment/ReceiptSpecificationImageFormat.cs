using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ReceiptSpecificationImageFormat
    /// </summary>
    [DataContract]
    public class ReceiptSpecificationImageFormat
    {
    }
}
