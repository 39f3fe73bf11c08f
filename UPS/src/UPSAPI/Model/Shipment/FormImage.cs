using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// FormImage
    /// </summary>
    [DataContract]
    public class FormImage
    {
    }
}
