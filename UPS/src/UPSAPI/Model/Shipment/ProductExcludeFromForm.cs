using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ProductExcludeFromForm
    /// </summary>
    [DataContract]
    public class ProductExcludeFromForm
    {
    }
}
