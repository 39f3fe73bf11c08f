namespace Canpar.CanparBusinessService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3062.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CanshipBusinessServiceSoap11Binding", Namespace="http://ws.business.canshipws.canpar.com")]
    public partial class CanshipBusinessService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public CanshipBusinessService() {
            this.Url = global::Canpar.Properties.Settings.Default.Canpar_ShipService_URL_Test;
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:processShipment", RequestNamespace="http://ws.business.canshipws.canpar.com", ResponseNamespace="http://ws.business.canshipws.canpar.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public ProcessShipmentRs processShipment([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] ProcessShipmentRq request) {
            object[] results = this.Invoke("processShipment", new object[] {
                        request});
            return ((ProcessShipmentRs)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getLabelsAdvancedV2", RequestNamespace="http://ws.business.canshipws.canpar.com", ResponseNamespace="http://ws.business.canshipws.canpar.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetLabelsAdvancedV2Rs getLabelsAdvancedV2([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetLabelsAdvancedV2Rq request) {
            object[] results = this.Invoke("getLabelsAdvancedV2", new object[] {
                        request});
            return ((GetLabelsAdvancedV2Rs)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:voidShipment", RequestNamespace="http://ws.business.canshipws.canpar.com", ResponseNamespace="http://ws.business.canshipws.canpar.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public VoidShipmentRs voidShipment([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] VoidShipmentRq request) {
            object[] results = this.Invoke("voidShipment", new object[] {
                        request});
            return ((VoidShipmentRs)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:endOfDay", RequestNamespace="http://ws.business.canshipws.canpar.com", ResponseNamespace="http://ws.business.canshipws.canpar.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public EndOfDayRs endOfDay([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] EndOfDayRq request) {
            object[] results = this.Invoke("endOfDay", new object[] {
                        request});
            return ((EndOfDayRs)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getManifest", RequestNamespace="http://ws.business.canshipws.canpar.com", ResponseNamespace="http://ws.business.canshipws.canpar.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetManifestRs getManifest([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetManifestRq request) {
            object[] results = this.Invoke("getManifest", new object[] {
                        request});
            return ((GetManifestRs)(results[0]));
        }
    }
}
