namespace Loomis.LoomisBusinessService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3062.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="USSBusinessServiceSoap11Binding", Namespace="http://ws.business.uss.transforce.ca")]
    public class USSBusinessService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback getShipmentsBeforeDayOperationCompleted;

        private System.Threading.SendOrPostCallback endOfDayOperationCompleted;

        private System.Threading.SendOrPostCallback searchShipmentsByPinOperationCompleted;

        private System.Threading.SendOrPostCallback searchShipmentsByDeliveryNameOperationCompleted;

        private System.Threading.SendOrPostCallback endOfDayBySINOperationCompleted;

        private System.Threading.SendOrPostCallback searchAddressBookByPostalCodeOperationCompleted;

        private System.Threading.SendOrPostCallback deleteAddressBookOperationCompleted;

        private System.Threading.SendOrPostCallback processShipmentOperationCompleted;

        private System.Threading.SendOrPostCallback voidShipmentOperationCompleted;

        private System.Threading.SendOrPostCallback getManifestOperationCompleted;

        private System.Threading.SendOrPostCallback endOfDayByBulkIdOperationCompleted;

        private System.Threading.SendOrPostCallback searchShipmentsByDeliveryAddressIdOperationCompleted;

        private System.Threading.SendOrPostCallback getLabelsAdvancedV2OperationCompleted;

        private System.Threading.SendOrPostCallback searchShipmentsByShippingDateOperationCompleted;

        private System.Threading.SendOrPostCallback getShipmentsAfterDayOperationCompleted;

        private System.Threading.SendOrPostCallback searchAddressBookByReferenceOperationCompleted;

        private System.Threading.SendOrPostCallback saveAddressBookOperationCompleted;

        private System.Threading.SendOrPostCallback endOfDayByIdOperationCompleted;

        private System.Threading.SendOrPostCallback getVersionOperationCompleted;

        private System.Threading.SendOrPostCallback searchAddressBookByNameOperationCompleted;

        private System.Threading.SendOrPostCallback getLabelsOperationCompleted;

        private System.Threading.SendOrPostCallback searchShipmentsByManifestNumOperationCompleted;

        private System.Threading.SendOrPostCallback getLabelsAdvancedOperationCompleted;

        private System.Threading.SendOrPostCallback searchAddressBookByCityOperationCompleted;

        private System.Threading.SendOrPostCallback searchAddressBookByPhoneOperationCompleted;

        private System.Threading.SendOrPostCallback searchAddressBookByAddressIdOperationCompleted;

        private System.Threading.SendOrPostCallback searchShipmentsByReferenceOperationCompleted;

        private System.Threading.SendOrPostCallback searchAddressBookByProvinceOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;
        
        public USSBusinessService() {
            this.Url = global::Loomis.Properties.Settings.Default.ShipService_URL_Test;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event getShipmentsBeforeDayCompletedEventHandler getShipmentsBeforeDayCompleted;
        
        public event endOfDayCompletedEventHandler endOfDayCompleted;
        
        public event searchShipmentsByPinCompletedEventHandler searchShipmentsByPinCompleted;
        
        public event searchShipmentsByDeliveryNameCompletedEventHandler searchShipmentsByDeliveryNameCompleted;
        
        public event endOfDayBySINCompletedEventHandler endOfDayBySINCompleted;
        
        public event searchAddressBookByPostalCodeCompletedEventHandler searchAddressBookByPostalCodeCompleted;
        
        public event deleteAddressBookCompletedEventHandler deleteAddressBookCompleted;
        
        public event processShipmentCompletedEventHandler processShipmentCompleted;
        
        public event voidShipmentCompletedEventHandler voidShipmentCompleted;
        
        public event getManifestCompletedEventHandler getManifestCompleted;
        
        public event endOfDayByBulkIdCompletedEventHandler endOfDayByBulkIdCompleted;
        
        public event searchShipmentsByDeliveryAddressIdCompletedEventHandler searchShipmentsByDeliveryAddressIdCompleted;
        
        public event getLabelsAdvancedV2CompletedEventHandler getLabelsAdvancedV2Completed;
        
        public event searchShipmentsByShippingDateCompletedEventHandler searchShipmentsByShippingDateCompleted;
        
        public event getShipmentsAfterDayCompletedEventHandler getShipmentsAfterDayCompleted;
        
        public event searchAddressBookByReferenceCompletedEventHandler searchAddressBookByReferenceCompleted;
        
        public event saveAddressBookCompletedEventHandler saveAddressBookCompleted;
        
        public event endOfDayByIdCompletedEventHandler endOfDayByIdCompleted;
        
        public event getVersionCompletedEventHandler getVersionCompleted;
        
        public event searchAddressBookByNameCompletedEventHandler searchAddressBookByNameCompleted;
        
        public event getLabelsCompletedEventHandler getLabelsCompleted;
        
        public event searchShipmentsByManifestNumCompletedEventHandler searchShipmentsByManifestNumCompleted;
        
        public event getLabelsAdvancedCompletedEventHandler getLabelsAdvancedCompleted;
        
        public event searchAddressBookByCityCompletedEventHandler searchAddressBookByCityCompleted;
        
        public event searchAddressBookByPhoneCompletedEventHandler searchAddressBookByPhoneCompleted;
        
        public event searchAddressBookByAddressIdCompletedEventHandler searchAddressBookByAddressIdCompleted;
        
        public event searchShipmentsByReferenceCompletedEventHandler searchShipmentsByReferenceCompleted;
        
        public event searchAddressBookByProvinceCompletedEventHandler searchAddressBookByProvinceCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getShipmentsBeforeDay", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetShipmentsBeforeDayRs getShipmentsBeforeDay([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetShipmentsBeforeDayRq request) {
            object[] results = this.Invoke("getShipmentsBeforeDay", new object[] {
                        request});
            return ((GetShipmentsBeforeDayRs)(results[0]));
        }
        
        public void getShipmentsBeforeDayAsync(GetShipmentsBeforeDayRq request) {
            this.getShipmentsBeforeDayAsync(request, null);
        }
        
        public void getShipmentsBeforeDayAsync(GetShipmentsBeforeDayRq request, object userState) {
            if ((this.getShipmentsBeforeDayOperationCompleted == null)) {
                this.getShipmentsBeforeDayOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetShipmentsBeforeDayOperationCompleted);
            }
            this.InvokeAsync("getShipmentsBeforeDay", new object[] {
                        request}, this.getShipmentsBeforeDayOperationCompleted, userState);
        }
        
        private void OngetShipmentsBeforeDayOperationCompleted(object arg) {
            if ((this.getShipmentsBeforeDayCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getShipmentsBeforeDayCompleted(this, new getShipmentsBeforeDayCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:endOfDay", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public EndOfDayRs endOfDay([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] EndOfDayRq request) {
            object[] results = this.Invoke("endOfDay", new object[] {
                        request});
            return ((EndOfDayRs)(results[0]));
        }
        
        public void endOfDayAsync(EndOfDayRq request) {
            this.endOfDayAsync(request, null);
        }
        
        public void endOfDayAsync(EndOfDayRq request, object userState) {
            if ((this.endOfDayOperationCompleted == null)) {
                this.endOfDayOperationCompleted = new System.Threading.SendOrPostCallback(this.OnendOfDayOperationCompleted);
            }
            this.InvokeAsync("endOfDay", new object[] {
                        request}, this.endOfDayOperationCompleted, userState);
        }
        
        private void OnendOfDayOperationCompleted(object arg) {
            if ((this.endOfDayCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.endOfDayCompleted(this, new endOfDayCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchShipmentsByPin", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchShipmentsByPinRs searchShipmentsByPin([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchShipmentsByPinRq request) {
            object[] results = this.Invoke("searchShipmentsByPin", new object[] {
                        request});
            return ((SearchShipmentsByPinRs)(results[0]));
        }
        
        public void searchShipmentsByPinAsync(SearchShipmentsByPinRq request) {
            this.searchShipmentsByPinAsync(request, null);
        }
        
        public void searchShipmentsByPinAsync(SearchShipmentsByPinRq request, object userState) {
            if ((this.searchShipmentsByPinOperationCompleted == null)) {
                this.searchShipmentsByPinOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchShipmentsByPinOperationCompleted);
            }
            this.InvokeAsync("searchShipmentsByPin", new object[] {
                        request}, this.searchShipmentsByPinOperationCompleted, userState);
        }
        
        private void OnsearchShipmentsByPinOperationCompleted(object arg) {
            if ((this.searchShipmentsByPinCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchShipmentsByPinCompleted(this, new searchShipmentsByPinCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchShipmentsByDeliveryName", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchShipmentsByDeliveryNameRs searchShipmentsByDeliveryName([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchShipmentsByDeliveryNameRq request) {
            object[] results = this.Invoke("searchShipmentsByDeliveryName", new object[] {
                        request});
            return ((SearchShipmentsByDeliveryNameRs)(results[0]));
        }
        
        public void searchShipmentsByDeliveryNameAsync(SearchShipmentsByDeliveryNameRq request) {
            this.searchShipmentsByDeliveryNameAsync(request, null);
        }
        
        public void searchShipmentsByDeliveryNameAsync(SearchShipmentsByDeliveryNameRq request, object userState) {
            if ((this.searchShipmentsByDeliveryNameOperationCompleted == null)) {
                this.searchShipmentsByDeliveryNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchShipmentsByDeliveryNameOperationCompleted);
            }
            this.InvokeAsync("searchShipmentsByDeliveryName", new object[] {
                        request}, this.searchShipmentsByDeliveryNameOperationCompleted, userState);
        }
        
        private void OnsearchShipmentsByDeliveryNameOperationCompleted(object arg) {
            if ((this.searchShipmentsByDeliveryNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchShipmentsByDeliveryNameCompleted(this, new searchShipmentsByDeliveryNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:endOfDayBySIN", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public EndOfDayBySINRs endOfDayBySIN([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] EndOfDayBySINRq request) {
            object[] results = this.Invoke("endOfDayBySIN", new object[] {
                        request});
            return ((EndOfDayBySINRs)(results[0]));
        }
        
        public void endOfDayBySINAsync(EndOfDayBySINRq request) {
            this.endOfDayBySINAsync(request, null);
        }
        
        public void endOfDayBySINAsync(EndOfDayBySINRq request, object userState) {
            if ((this.endOfDayBySINOperationCompleted == null)) {
                this.endOfDayBySINOperationCompleted = new System.Threading.SendOrPostCallback(this.OnendOfDayBySINOperationCompleted);
            }
            this.InvokeAsync("endOfDayBySIN", new object[] {
                        request}, this.endOfDayBySINOperationCompleted, userState);
        }
        
        private void OnendOfDayBySINOperationCompleted(object arg) {
            if ((this.endOfDayBySINCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.endOfDayBySINCompleted(this, new endOfDayBySINCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchAddressBookByPostalCode", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchAddressBookByPostalCodeRs searchAddressBookByPostalCode([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchAddressBookByPostalCodeRq request) {
            object[] results = this.Invoke("searchAddressBookByPostalCode", new object[] {
                        request});
            return ((SearchAddressBookByPostalCodeRs)(results[0]));
        }
        
        public void searchAddressBookByPostalCodeAsync(SearchAddressBookByPostalCodeRq request) {
            this.searchAddressBookByPostalCodeAsync(request, null);
        }
        
        public void searchAddressBookByPostalCodeAsync(SearchAddressBookByPostalCodeRq request, object userState) {
            if ((this.searchAddressBookByPostalCodeOperationCompleted == null)) {
                this.searchAddressBookByPostalCodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchAddressBookByPostalCodeOperationCompleted);
            }
            this.InvokeAsync("searchAddressBookByPostalCode", new object[] {
                        request}, this.searchAddressBookByPostalCodeOperationCompleted, userState);
        }
        
        private void OnsearchAddressBookByPostalCodeOperationCompleted(object arg) {
            if ((this.searchAddressBookByPostalCodeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchAddressBookByPostalCodeCompleted(this, new searchAddressBookByPostalCodeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:deleteAddressBook", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public DeleteAddressBookRs deleteAddressBook([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] DeleteAddressBookRq request) {
            object[] results = this.Invoke("deleteAddressBook", new object[] {
                        request});
            return ((DeleteAddressBookRs)(results[0]));
        }
        
        public void deleteAddressBookAsync(DeleteAddressBookRq request) {
            this.deleteAddressBookAsync(request, null);
        }
        
        public void deleteAddressBookAsync(DeleteAddressBookRq request, object userState) {
            if ((this.deleteAddressBookOperationCompleted == null)) {
                this.deleteAddressBookOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteAddressBookOperationCompleted);
            }
            this.InvokeAsync("deleteAddressBook", new object[] {
                        request}, this.deleteAddressBookOperationCompleted, userState);
        }
        
        private void OndeleteAddressBookOperationCompleted(object arg) {
            if ((this.deleteAddressBookCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteAddressBookCompleted(this, new deleteAddressBookCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:processShipment", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public ProcessShipmentRs processShipment([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] ProcessShipmentRq request) {
            object[] results = this.Invoke("processShipment", new object[] {
                        request});
            return ((ProcessShipmentRs)(results[0]));
        }
        
        public void processShipmentAsync(ProcessShipmentRq request) {
            this.processShipmentAsync(request, null);
        }
        
        public void processShipmentAsync(ProcessShipmentRq request, object userState) {
            if ((this.processShipmentOperationCompleted == null)) {
                this.processShipmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnprocessShipmentOperationCompleted);
            }
            this.InvokeAsync("processShipment", new object[] {
                        request}, this.processShipmentOperationCompleted, userState);
        }
        
        private void OnprocessShipmentOperationCompleted(object arg) {
            if ((this.processShipmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.processShipmentCompleted(this, new processShipmentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:voidShipment", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public VoidShipmentRs voidShipment([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] VoidShipmentRq request) {
            object[] results = this.Invoke("voidShipment", new object[] {
                        request});
            return ((VoidShipmentRs)(results[0]));
        }
        
        public void voidShipmentAsync(VoidShipmentRq request) {
            this.voidShipmentAsync(request, null);
        }
        
        public void voidShipmentAsync(VoidShipmentRq request, object userState) {
            if ((this.voidShipmentOperationCompleted == null)) {
                this.voidShipmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnvoidShipmentOperationCompleted);
            }
            this.InvokeAsync("voidShipment", new object[] {
                        request}, this.voidShipmentOperationCompleted, userState);
        }
        
        private void OnvoidShipmentOperationCompleted(object arg) {
            if ((this.voidShipmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.voidShipmentCompleted(this, new voidShipmentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getManifest", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetManifestRs getManifest([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetManifestRq request) {
            object[] results = this.Invoke("getManifest", new object[] {
                        request});
            return ((GetManifestRs)(results[0]));
        }
        
        public void getManifestAsync(GetManifestRq request) {
            this.getManifestAsync(request, null);
        }
        
        public void getManifestAsync(GetManifestRq request, object userState) {
            if ((this.getManifestOperationCompleted == null)) {
                this.getManifestOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetManifestOperationCompleted);
            }
            this.InvokeAsync("getManifest", new object[] {
                        request}, this.getManifestOperationCompleted, userState);
        }
        
        private void OngetManifestOperationCompleted(object arg) {
            if ((this.getManifestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getManifestCompleted(this, new getManifestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:endOfDayByBulkId", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public EndOfDayByBulkIdRs endOfDayByBulkId([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] EndOfDayByBulkIdRq request) {
            object[] results = this.Invoke("endOfDayByBulkId", new object[] {
                        request});
            return ((EndOfDayByBulkIdRs)(results[0]));
        }
        
        public void endOfDayByBulkIdAsync(EndOfDayByBulkIdRq request) {
            this.endOfDayByBulkIdAsync(request, null);
        }
        
        public void endOfDayByBulkIdAsync(EndOfDayByBulkIdRq request, object userState) {
            if ((this.endOfDayByBulkIdOperationCompleted == null)) {
                this.endOfDayByBulkIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnendOfDayByBulkIdOperationCompleted);
            }
            this.InvokeAsync("endOfDayByBulkId", new object[] {
                        request}, this.endOfDayByBulkIdOperationCompleted, userState);
        }
        
        private void OnendOfDayByBulkIdOperationCompleted(object arg) {
            if ((this.endOfDayByBulkIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.endOfDayByBulkIdCompleted(this, new endOfDayByBulkIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchShipmentsByDeliveryAddressId", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchShipmentsByDeliveryAddressIdRs searchShipmentsByDeliveryAddressId([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchShipmentsByDeliveryAddressIdRq request) {
            object[] results = this.Invoke("searchShipmentsByDeliveryAddressId", new object[] {
                        request});
            return ((SearchShipmentsByDeliveryAddressIdRs)(results[0]));
        }
        
        public void searchShipmentsByDeliveryAddressIdAsync(SearchShipmentsByDeliveryAddressIdRq request) {
            this.searchShipmentsByDeliveryAddressIdAsync(request, null);
        }
        
        public void searchShipmentsByDeliveryAddressIdAsync(SearchShipmentsByDeliveryAddressIdRq request, object userState) {
            if ((this.searchShipmentsByDeliveryAddressIdOperationCompleted == null)) {
                this.searchShipmentsByDeliveryAddressIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchShipmentsByDeliveryAddressIdOperationCompleted);
            }
            this.InvokeAsync("searchShipmentsByDeliveryAddressId", new object[] {
                        request}, this.searchShipmentsByDeliveryAddressIdOperationCompleted, userState);
        }
        
        private void OnsearchShipmentsByDeliveryAddressIdOperationCompleted(object arg) {
            if ((this.searchShipmentsByDeliveryAddressIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchShipmentsByDeliveryAddressIdCompleted(this, new searchShipmentsByDeliveryAddressIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getLabelsAdvancedV2", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetLabelsAdvancedV2Rs getLabelsAdvancedV2([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetLabelsAdvancedV2Rq request) {
            object[] results = this.Invoke("getLabelsAdvancedV2", new object[] {
                        request});
            return ((GetLabelsAdvancedV2Rs)(results[0]));
        }
        
        public void getLabelsAdvancedV2Async(GetLabelsAdvancedV2Rq request) {
            this.getLabelsAdvancedV2Async(request, null);
        }
        
        public void getLabelsAdvancedV2Async(GetLabelsAdvancedV2Rq request, object userState) {
            if ((this.getLabelsAdvancedV2OperationCompleted == null)) {
                this.getLabelsAdvancedV2OperationCompleted = new System.Threading.SendOrPostCallback(this.OngetLabelsAdvancedV2OperationCompleted);
            }
            this.InvokeAsync("getLabelsAdvancedV2", new object[] {
                        request}, this.getLabelsAdvancedV2OperationCompleted, userState);
        }
        
        private void OngetLabelsAdvancedV2OperationCompleted(object arg) {
            if ((this.getLabelsAdvancedV2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLabelsAdvancedV2Completed(this, new getLabelsAdvancedV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchShipmentsByShippingDate", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchShipmentsByShippingDateRs searchShipmentsByShippingDate([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchShipmentsByShippingDateRq request) {
            object[] results = this.Invoke("searchShipmentsByShippingDate", new object[] {
                        request});
            return ((SearchShipmentsByShippingDateRs)(results[0]));
        }
        
        public void searchShipmentsByShippingDateAsync(SearchShipmentsByShippingDateRq request) {
            this.searchShipmentsByShippingDateAsync(request, null);
        }
        
        public void searchShipmentsByShippingDateAsync(SearchShipmentsByShippingDateRq request, object userState) {
            if ((this.searchShipmentsByShippingDateOperationCompleted == null)) {
                this.searchShipmentsByShippingDateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchShipmentsByShippingDateOperationCompleted);
            }
            this.InvokeAsync("searchShipmentsByShippingDate", new object[] {
                        request}, this.searchShipmentsByShippingDateOperationCompleted, userState);
        }
        
        private void OnsearchShipmentsByShippingDateOperationCompleted(object arg) {
            if ((this.searchShipmentsByShippingDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchShipmentsByShippingDateCompleted(this, new searchShipmentsByShippingDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getShipmentsAfterDay", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetShipmentsAfterDayRs getShipmentsAfterDay([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetShipmentsAfterDayRq request) {
            object[] results = this.Invoke("getShipmentsAfterDay", new object[] {
                        request});
            return ((GetShipmentsAfterDayRs)(results[0]));
        }
        
        public void getShipmentsAfterDayAsync(GetShipmentsAfterDayRq request) {
            this.getShipmentsAfterDayAsync(request, null);
        }
        
        public void getShipmentsAfterDayAsync(GetShipmentsAfterDayRq request, object userState) {
            if ((this.getShipmentsAfterDayOperationCompleted == null)) {
                this.getShipmentsAfterDayOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetShipmentsAfterDayOperationCompleted);
            }
            this.InvokeAsync("getShipmentsAfterDay", new object[] {
                        request}, this.getShipmentsAfterDayOperationCompleted, userState);
        }
        
        private void OngetShipmentsAfterDayOperationCompleted(object arg) {
            if ((this.getShipmentsAfterDayCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getShipmentsAfterDayCompleted(this, new getShipmentsAfterDayCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchAddressBookByReference", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchAddressBookByReferenceRs searchAddressBookByReference([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchAddressBookByReferenceRq request) {
            object[] results = this.Invoke("searchAddressBookByReference", new object[] {
                        request});
            return ((SearchAddressBookByReferenceRs)(results[0]));
        }
        
        public void searchAddressBookByReferenceAsync(SearchAddressBookByReferenceRq request) {
            this.searchAddressBookByReferenceAsync(request, null);
        }
        
        public void searchAddressBookByReferenceAsync(SearchAddressBookByReferenceRq request, object userState) {
            if ((this.searchAddressBookByReferenceOperationCompleted == null)) {
                this.searchAddressBookByReferenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchAddressBookByReferenceOperationCompleted);
            }
            this.InvokeAsync("searchAddressBookByReference", new object[] {
                        request}, this.searchAddressBookByReferenceOperationCompleted, userState);
        }
        
        private void OnsearchAddressBookByReferenceOperationCompleted(object arg) {
            if ((this.searchAddressBookByReferenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchAddressBookByReferenceCompleted(this, new searchAddressBookByReferenceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:saveAddressBook", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SaveAddressBookRs saveAddressBook([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SaveAddressBookRq request) {
            object[] results = this.Invoke("saveAddressBook", new object[] {
                        request});
            return ((SaveAddressBookRs)(results[0]));
        }
        
        public void saveAddressBookAsync(SaveAddressBookRq request) {
            this.saveAddressBookAsync(request, null);
        }
        
        public void saveAddressBookAsync(SaveAddressBookRq request, object userState) {
            if ((this.saveAddressBookOperationCompleted == null)) {
                this.saveAddressBookOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsaveAddressBookOperationCompleted);
            }
            this.InvokeAsync("saveAddressBook", new object[] {
                        request}, this.saveAddressBookOperationCompleted, userState);
        }
        
        private void OnsaveAddressBookOperationCompleted(object arg) {
            if ((this.saveAddressBookCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.saveAddressBookCompleted(this, new saveAddressBookCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:endOfDayById", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public EndOfDayByIdRs endOfDayById([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] EndOfDayByIdRq request) {
            object[] results = this.Invoke("endOfDayById", new object[] {
                        request});
            return ((EndOfDayByIdRs)(results[0]));
        }
        
        public void endOfDayByIdAsync(EndOfDayByIdRq request) {
            this.endOfDayByIdAsync(request, null);
        }
        
        public void endOfDayByIdAsync(EndOfDayByIdRq request, object userState) {
            if ((this.endOfDayByIdOperationCompleted == null)) {
                this.endOfDayByIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnendOfDayByIdOperationCompleted);
            }
            this.InvokeAsync("endOfDayById", new object[] {
                        request}, this.endOfDayByIdOperationCompleted, userState);
        }
        
        private void OnendOfDayByIdOperationCompleted(object arg) {
            if ((this.endOfDayByIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.endOfDayByIdCompleted(this, new endOfDayByIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getVersion", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetVersionRs getVersion() {
            object[] results = this.Invoke("getVersion", new object[0]);
            return ((GetVersionRs)(results[0]));
        }
        
        public void getVersionAsync() {
            this.getVersionAsync(null);
        }
        
        public void getVersionAsync(object userState) {
            if ((this.getVersionOperationCompleted == null)) {
                this.getVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetVersionOperationCompleted);
            }
            this.InvokeAsync("getVersion", new object[0], this.getVersionOperationCompleted, userState);
        }
        
        private void OngetVersionOperationCompleted(object arg) {
            if ((this.getVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getVersionCompleted(this, new getVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchAddressBookByName", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchAddressBookByNameRs searchAddressBookByName([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchAddressBookByNameRq request) {
            object[] results = this.Invoke("searchAddressBookByName", new object[] {
                        request});
            return ((SearchAddressBookByNameRs)(results[0]));
        }
        
        public void searchAddressBookByNameAsync(SearchAddressBookByNameRq request) {
            this.searchAddressBookByNameAsync(request, null);
        }
        
        public void searchAddressBookByNameAsync(SearchAddressBookByNameRq request, object userState) {
            if ((this.searchAddressBookByNameOperationCompleted == null)) {
                this.searchAddressBookByNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchAddressBookByNameOperationCompleted);
            }
            this.InvokeAsync("searchAddressBookByName", new object[] {
                        request}, this.searchAddressBookByNameOperationCompleted, userState);
        }
        
        private void OnsearchAddressBookByNameOperationCompleted(object arg) {
            if ((this.searchAddressBookByNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchAddressBookByNameCompleted(this, new searchAddressBookByNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getLabels", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetLabelsRs getLabels([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetLabelsRq request) {
            object[] results = this.Invoke("getLabels", new object[] {
                        request});
            return ((GetLabelsRs)(results[0]));
        }
        
        public void getLabelsAsync(GetLabelsRq request) {
            this.getLabelsAsync(request, null);
        }
        
        public void getLabelsAsync(GetLabelsRq request, object userState) {
            if ((this.getLabelsOperationCompleted == null)) {
                this.getLabelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetLabelsOperationCompleted);
            }
            this.InvokeAsync("getLabels", new object[] {
                        request}, this.getLabelsOperationCompleted, userState);
        }
        
        private void OngetLabelsOperationCompleted(object arg) {
            if ((this.getLabelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLabelsCompleted(this, new getLabelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchShipmentsByManifestNum", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchShipmentsByManifestNumRs searchShipmentsByManifestNum([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchShipmentsByManifestNumRq request) {
            object[] results = this.Invoke("searchShipmentsByManifestNum", new object[] {
                        request});
            return ((SearchShipmentsByManifestNumRs)(results[0]));
        }
        
        public void searchShipmentsByManifestNumAsync(SearchShipmentsByManifestNumRq request) {
            this.searchShipmentsByManifestNumAsync(request, null);
        }
        
        public void searchShipmentsByManifestNumAsync(SearchShipmentsByManifestNumRq request, object userState) {
            if ((this.searchShipmentsByManifestNumOperationCompleted == null)) {
                this.searchShipmentsByManifestNumOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchShipmentsByManifestNumOperationCompleted);
            }
            this.InvokeAsync("searchShipmentsByManifestNum", new object[] {
                        request}, this.searchShipmentsByManifestNumOperationCompleted, userState);
        }
        
        private void OnsearchShipmentsByManifestNumOperationCompleted(object arg) {
            if ((this.searchShipmentsByManifestNumCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchShipmentsByManifestNumCompleted(this, new searchShipmentsByManifestNumCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getLabelsAdvanced", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public GetLabelsAdvancedRs getLabelsAdvanced([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] GetLabelsAdvancedRq request) {
            object[] results = this.Invoke("getLabelsAdvanced", new object[] {
                        request});
            return ((GetLabelsAdvancedRs)(results[0]));
        }
        
        public void getLabelsAdvancedAsync(GetLabelsAdvancedRq request) {
            this.getLabelsAdvancedAsync(request, null);
        }
        
        public void getLabelsAdvancedAsync(GetLabelsAdvancedRq request, object userState) {
            if ((this.getLabelsAdvancedOperationCompleted == null)) {
                this.getLabelsAdvancedOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetLabelsAdvancedOperationCompleted);
            }
            this.InvokeAsync("getLabelsAdvanced", new object[] {
                        request}, this.getLabelsAdvancedOperationCompleted, userState);
        }
        
        private void OngetLabelsAdvancedOperationCompleted(object arg) {
            if ((this.getLabelsAdvancedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLabelsAdvancedCompleted(this, new getLabelsAdvancedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchAddressBookByCity", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchAddressBookByCityRs searchAddressBookByCity([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchAddressBookByCityRq request) {
            object[] results = this.Invoke("searchAddressBookByCity", new object[] {
                        request});
            return ((SearchAddressBookByCityRs)(results[0]));
        }
        
        public void searchAddressBookByCityAsync(SearchAddressBookByCityRq request) {
            this.searchAddressBookByCityAsync(request, null);
        }
        
        public void searchAddressBookByCityAsync(SearchAddressBookByCityRq request, object userState) {
            if ((this.searchAddressBookByCityOperationCompleted == null)) {
                this.searchAddressBookByCityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchAddressBookByCityOperationCompleted);
            }
            this.InvokeAsync("searchAddressBookByCity", new object[] {
                        request}, this.searchAddressBookByCityOperationCompleted, userState);
        }
        
        private void OnsearchAddressBookByCityOperationCompleted(object arg) {
            if ((this.searchAddressBookByCityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchAddressBookByCityCompleted(this, new searchAddressBookByCityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchAddressBookByPhone", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchAddressBookByPhoneRs searchAddressBookByPhone([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchAddressBookByPhoneRq request) {
            object[] results = this.Invoke("searchAddressBookByPhone", new object[] {
                        request});
            return ((SearchAddressBookByPhoneRs)(results[0]));
        }
        
        public void searchAddressBookByPhoneAsync(SearchAddressBookByPhoneRq request) {
            this.searchAddressBookByPhoneAsync(request, null);
        }
        
        public void searchAddressBookByPhoneAsync(SearchAddressBookByPhoneRq request, object userState) {
            if ((this.searchAddressBookByPhoneOperationCompleted == null)) {
                this.searchAddressBookByPhoneOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchAddressBookByPhoneOperationCompleted);
            }
            this.InvokeAsync("searchAddressBookByPhone", new object[] {
                        request}, this.searchAddressBookByPhoneOperationCompleted, userState);
        }
        
        private void OnsearchAddressBookByPhoneOperationCompleted(object arg) {
            if ((this.searchAddressBookByPhoneCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchAddressBookByPhoneCompleted(this, new searchAddressBookByPhoneCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchAddressBookByAddressId", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchAddressBookByAddressIdRs searchAddressBookByAddressId([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchAddressBookByAddressIdRq request) {
            object[] results = this.Invoke("searchAddressBookByAddressId", new object[] {
                        request});
            return ((SearchAddressBookByAddressIdRs)(results[0]));
        }
        
        public void searchAddressBookByAddressIdAsync(SearchAddressBookByAddressIdRq request) {
            this.searchAddressBookByAddressIdAsync(request, null);
        }
        
        public void searchAddressBookByAddressIdAsync(SearchAddressBookByAddressIdRq request, object userState) {
            if ((this.searchAddressBookByAddressIdOperationCompleted == null)) {
                this.searchAddressBookByAddressIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchAddressBookByAddressIdOperationCompleted);
            }
            this.InvokeAsync("searchAddressBookByAddressId", new object[] {
                        request}, this.searchAddressBookByAddressIdOperationCompleted, userState);
        }
        
        private void OnsearchAddressBookByAddressIdOperationCompleted(object arg) {
            if ((this.searchAddressBookByAddressIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchAddressBookByAddressIdCompleted(this, new searchAddressBookByAddressIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchShipmentsByReference", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchShipmentsByReferenceRs searchShipmentsByReference([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchShipmentsByReferenceRq request) {
            object[] results = this.Invoke("searchShipmentsByReference", new object[] {
                        request});
            return ((SearchShipmentsByReferenceRs)(results[0]));
        }
        
        public void searchShipmentsByReferenceAsync(SearchShipmentsByReferenceRq request) {
            this.searchShipmentsByReferenceAsync(request, null);
        }
        
        public void searchShipmentsByReferenceAsync(SearchShipmentsByReferenceRq request, object userState) {
            if ((this.searchShipmentsByReferenceOperationCompleted == null)) {
                this.searchShipmentsByReferenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchShipmentsByReferenceOperationCompleted);
            }
            this.InvokeAsync("searchShipmentsByReference", new object[] {
                        request}, this.searchShipmentsByReferenceOperationCompleted, userState);
        }
        
        private void OnsearchShipmentsByReferenceOperationCompleted(object arg) {
            if ((this.searchShipmentsByReferenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchShipmentsByReferenceCompleted(this, new searchShipmentsByReferenceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:searchAddressBookByProvince", RequestNamespace="http://ws.business.uss.transforce.ca", ResponseNamespace="http://ws.business.uss.transforce.ca", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", IsNullable=true)]
        public SearchAddressBookByProvinceRs searchAddressBookByProvince([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SearchAddressBookByProvinceRq request) {
            object[] results = this.Invoke("searchAddressBookByProvince", new object[] {
                        request});
            return ((SearchAddressBookByProvinceRs)(results[0]));
        }
        
        public void searchAddressBookByProvinceAsync(SearchAddressBookByProvinceRq request) {
            this.searchAddressBookByProvinceAsync(request, null);
        }
        
        public void searchAddressBookByProvinceAsync(SearchAddressBookByProvinceRq request, object userState) {
            if ((this.searchAddressBookByProvinceOperationCompleted == null)) {
                this.searchAddressBookByProvinceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsearchAddressBookByProvinceOperationCompleted);
            }
            this.InvokeAsync("searchAddressBookByProvince", new object[] {
                        request}, this.searchAddressBookByProvinceOperationCompleted, userState);
        }
        
        private void OnsearchAddressBookByProvinceOperationCompleted(object arg) {
            if ((this.searchAddressBookByProvinceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.searchAddressBookByProvinceCompleted(this, new searchAddressBookByProvinceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
