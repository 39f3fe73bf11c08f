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
    public partial class ProcessShipmentResult {
        
        private string[] errorsField;
        
        private string[] messagesField;
        
        private Shipment shipmentField;
        
        /// <remarks/>
        [XmlElementAttribute("errors", IsNullable=true)]
        public string[] errors {
            get {
                return this.errorsField;
            }
            set {
                this.errorsField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute("messages", IsNullable=true)]
        public string[] messages {
            get {
                return this.messagesField;
            }
            set {
                this.messagesField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public Shipment shipment {
            get {
                return this.shipmentField;
            }
            set {
                this.shipmentField = value;
            }
        }
    }
}
