namespace UPS.UPS_RateWS_20200721 {
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Web.Services;
    using global::System.Web.Services.Protocols;
    using global::System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.7.3062.0")]
    public delegate void ProcessRateCompletedEventHandler(object sender, ProcessRateCompletedEventArgs e);
}
