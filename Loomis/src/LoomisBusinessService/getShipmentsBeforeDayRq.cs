namespace Loomis.LoomisBusinessService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.business.uss.transforce.ca/xsd")]
    public class GetShipmentsBeforeDayRq {
        
        private string beforeField;
        
        private string passwordField;
        
        private string shipper_numField;
        
        private string user_idField;

        public GetShipmentsBeforeDayRq() {
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string before {
            get {
                return this.beforeField;
            }
            set {
                this.beforeField = value;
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
        public string shipper_num {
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
