using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// UPSPremiumCareFormLanguageForUPSPremiumCare
    /// </summary>
    [DataContract]
    public class UPSPremiumCareFormLanguageForUPSPremiumCare
    {
    }
}
