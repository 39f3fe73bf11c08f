using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Canpar.CanparBusinessService {
    
    
    [GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://ws.dto.canshipws.canpar.com/xsd")]
    public partial class SearchAddressBookByCostCentreRs {
        
        private AddressBook[] addressField;
        
        private string errorField;
        
        /// <remarks/>
        [XmlElementAttribute("address", IsNullable=true)]
        public AddressBook[] address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public string error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
    }
}
