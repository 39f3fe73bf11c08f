namespace Loomis.LoomisBusinessService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dto.uss.transforce.ca/xsd")]
    public class AddressBookReference {
        
        private int idField;
        
        private bool idFieldSpecified;
        
        private System.Nullable<System.DateTime> inserted_onField;
        
        private bool inserted_onFieldSpecified;
        
        private string referenceField;
        
        private string reference_typeField;
        
        private System.Nullable<System.DateTime> updated_onField;
        
        private bool updated_onFieldSpecified;

        public AddressBookReference() {
        }

        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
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
        public string reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string reference_type {
            get {
                return this.reference_typeField;
            }
            set {
                this.reference_typeField = value;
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
