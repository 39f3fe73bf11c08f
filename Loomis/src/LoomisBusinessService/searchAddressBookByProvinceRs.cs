namespace Loomis.LoomisBusinessService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.business.uss.transforce.ca/xsd")]
    public class SearchAddressBookByProvinceRs {
        
        private AddressBook[] addressField;
        
        private string errorField;

        public SearchAddressBookByProvinceRs() {
        }

        [System.Xml.Serialization.XmlElementAttribute("address", IsNullable=true)]
        public AddressBook[] address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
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
