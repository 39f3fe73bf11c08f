using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// InternationalFormsContacts
    /// </summary>
    [DataContract]
    public class InternationalFormsContacts
    {
    }
}
