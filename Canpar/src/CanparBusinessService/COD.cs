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
    [XmlTypeAttribute(Namespace="http://dto.canshipws.canpar.com/xsd")]
    public partial class COD {
        
        private float amount_1Field;
        
        private bool amount_1FieldSpecified;
        
        /// <remarks/>
        public float amount_1 {
            get {
                return this.amount_1Field;
            }
            set {
                this.amount_1Field = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool amount_1Specified {
            get {
                return this.amount_1FieldSpecified;
            }
            set {
                this.amount_1FieldSpecified = value;
            }
        }
    }
}
