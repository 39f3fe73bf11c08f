namespace Loomis.LoomisBusinessService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dto.uss.transforce.ca/xsd")]
    public class AddressBook {
        
        private string address_idField;
        
        private string address_line_1Field;
        
        private string address_line_2Field;
        
        private string address_line_3Field;
        
        private string attentionField;
        
        private string cityField;
        
        private string countryField;
        
        private string courierField;
        
        private string default_serviceField;
        
        private string emailField;
        
        private string extensionField;
        
        private System.Nullable<System.DateTime> inserted_onField;
        
        private bool inserted_onFieldSpecified;
        
        private string nameField;
        
        private string phoneField;
        
        private string postal_codeField;
        
        private string provinceField;
        
        private AddressBookReference[] referencesField;
        
        private bool residentialField;
        
        private bool residentialFieldSpecified;
        
        private bool send_emailField;
        
        private bool send_emailFieldSpecified;
        
        private string shipper_numField;
        
        private System.Nullable<System.DateTime> updated_onField;
        
        private bool updated_onFieldSpecified;

        public AddressBook() {
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string address_id {
            get {
                return this.address_idField;
            }
            set {
                this.address_idField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string address_line_1 {
            get {
                return this.address_line_1Field;
            }
            set {
                this.address_line_1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string address_line_2 {
            get {
                return this.address_line_2Field;
            }
            set {
                this.address_line_2Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string address_line_3 {
            get {
                return this.address_line_3Field;
            }
            set {
                this.address_line_3Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string attention {
            get {
                return this.attentionField;
            }
            set {
                this.attentionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string city {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string courier {
            get {
                return this.courierField;
            }
            set {
                this.courierField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string default_service {
            get {
                return this.default_serviceField;
            }
            set {
                this.default_serviceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> inserted_on {
            get {
                return this.inserted_onField;
            }
            set {
                this.inserted_onField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inserted_onSpecified {
            get {
                return this.inserted_onFieldSpecified;
            }
            set {
                this.inserted_onFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string postal_code {
            get {
                return this.postal_codeField;
            }
            set {
                this.postal_codeField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("references", IsNullable=true)]
        public AddressBookReference[] references {
            get {
                return this.referencesField;
            }
            set {
                this.referencesField = value;
            }
        }

        public bool residential {
            get {
                return this.residentialField;
            }
            set {
                this.residentialField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool residentialSpecified {
            get {
                return this.residentialFieldSpecified;
            }
            set {
                this.residentialFieldSpecified = value;
            }
        }

        public bool send_email {
            get {
                return this.send_emailField;
            }
            set {
                this.send_emailField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool send_emailSpecified {
            get {
                return this.send_emailFieldSpecified;
            }
            set {
                this.send_emailFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string shipper_num {
            get {
                return this.shipper_numField;
            }
            set {
                this.shipper_numField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> updated_on {
            get {
                return this.updated_onField;
            }
            set {
                this.updated_onField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool updated_onSpecified {
            get {
                return this.updated_onFieldSpecified;
            }
            set {
                this.updated_onFieldSpecified = value;
            }
        }
    }
}
