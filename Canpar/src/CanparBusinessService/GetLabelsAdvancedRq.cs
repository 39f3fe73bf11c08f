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
    public partial class GetLabelsAdvancedRq {
        
        private bool horizontalField;
        
        private bool horizontalFieldSpecified;
        
        private int idField;
        
        private bool idFieldSpecified;
        
        private string passwordField;
        
        private bool thermalField;
        
        private bool thermalFieldSpecified;
        
        private string user_idField;
        
        /// <remarks/>
        public bool horizontal {
            get {
                return this.horizontalField;
            }
            set {
                this.horizontalField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool horizontalSpecified {
            get {
                return this.horizontalFieldSpecified;
            }
            set {
                this.horizontalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool idSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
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
        public bool thermal {
            get {
                return this.thermalField;
            }
            set {
                this.thermalField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool thermalSpecified {
            get {
                return this.thermalFieldSpecified;
            }
            set {
                this.thermalFieldSpecified = value;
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
