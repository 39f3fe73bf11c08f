namespace Canpar.CanparRatingService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3062.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CanparRatingServiceSoap11Binding", Namespace="http://ws.onlinerating.canshipws.canpar.com")]
    public partial class CanparRatingService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public CanparRatingService() {
            this.Url = global::Canpar.Properties.Settings.Default.Canpar_RateService_URL_Test;
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:rateShipment", RequestNamespace="http://ws.onlinerating.canshipws.canpar.com", ResponseNamespace="http://ws.onlinerating.canshipws.canpar.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public RateShipmentRs rateShipment([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] RateShipmentRq request) {
            object[] results = this.Invoke("rateShipment", new object[] {
                        request});
            return ((RateShipmentRs)(results[0]));
        }
    }
}
