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
    public partial class ChangePasswordRq {
        
        private string new_passwordField;
        
        private string passwordField;
        
        private string user_idField;
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public string new_password {
            get {
                return this.new_passwordField;
            }
            set {
                this.new_passwordField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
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
