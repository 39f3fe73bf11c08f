using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// LabelSpecificationInstruction
    /// </summary>
    [DataContract]
    public class LabelSpecificationInstruction
    {
    }
}
