using global::System;
using global::System.CodeDom.Compiler;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Diagnostics;
using global::System.Web.Services;
using global::System.Web.Services.Protocols;
using global::System.Xml.Serialization;

namespace UPS.UPS_ShipService {
    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.7.3062.0")]
    public delegate void ProcessShipmentCompletedEventHandler(object sender, ProcessShipmentCompletedEventArgs e);

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.7.3062.0")]
    public delegate void ProcessShipConfirmCompletedEventHandler(object sender, ProcessShipConfirmCompletedEventArgs e);

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.7.3062.0")]
    public delegate void ProcessShipAcceptCompletedEventHandler(object sender, ProcessShipAcceptCompletedEventArgs e);
}
