namespace Loomis.LoomisBusinessService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.business.uss.transforce.ca/xsd")]
    public class SearchShipmentsByReferenceRs {
        
        private string errorField;
        
        private Shipment[] shipmentField;

        public SearchShipmentsByReferenceRs() {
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

        [System.Xml.Serialization.XmlElementAttribute("shipment", IsNullable=true)]
        public Shipment[] shipment {
            get {
                return this.shipmentField;
            }
            set {
                this.shipmentField = value;
            }
        }
    }
}
