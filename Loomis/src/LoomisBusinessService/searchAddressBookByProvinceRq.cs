namespace Loomis.LoomisBusinessService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.business.uss.transforce.ca/xsd")]
    public class SearchAddressBookByProvinceRq {
        
        private int page_numField;
        
        private bool page_numFieldSpecified;
        
        private string passwordField;
        
        private string provinceField;
        
        private string[] shipper_numField;
        
        private string user_idField;

        public SearchAddressBookByProvinceRq() {
        }

        public int page_num {
            get {
                return this.page_numField;
            }
            set {
                this.page_numField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool page_numSpecified {
            get {
                return this.page_numFieldSpecified;
            }
            set {
                this.page_numFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string province {
            get {
                return this.provinceField;
            }
            set {
                this.provinceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shipper_num", IsNullable=true)]
        public string[] shipper_num {
            get {
                return this.shipper_numField;
            }
            set {
                this.shipper_numField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string user_id {
            get {
                return this.user_idField;
            }
            set {
                this.user_idField = value;
            }
        }
    }
}
