using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Canpar.CanparRatingService {
    
    
    [GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://ws.dto.canshipws.canpar.com/xsd")]
    public partial class RateShipmentRq {
        
        private bool apply_association_discountField;
        
        private bool apply_association_discountFieldSpecified;
        
        private bool apply_individual_discountField;
        
        private bool apply_individual_discountFieldSpecified;
        
        private bool apply_invoice_discountField;
        
        private bool apply_invoice_discountFieldSpecified;
        
        private string passwordField;
        
        private Shipment shipmentField;
        
        private string user_idField;
        
        /// <remarks/>
        public bool apply_association_discount {
            get {
                return this.apply_association_discountField;
            }
            set {
                this.apply_association_discountField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool apply_association_discountSpecified {
            get {
                return this.apply_association_discountFieldSpecified;
            }
            set {
                this.apply_association_discountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool apply_individual_discount {
            get {
                return this.apply_individual_discountField;
            }
            set {
                this.apply_individual_discountField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool apply_individual_discountSpecified {
            get {
                return this.apply_individual_discountFieldSpecified;
            }
            set {
                this.apply_individual_discountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool apply_invoice_discount {
            get {
                return this.apply_invoice_discountField;
            }
            set {
                this.apply_invoice_discountField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool apply_invoice_discountSpecified {
            get {
                return this.apply_invoice_discountFieldSpecified;
            }
            set {
                this.apply_invoice_discountFieldSpecified = value;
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
        public Shipment shipment {
            get {
                return this.shipmentField;
            }
            set {
                this.shipmentField = value;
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
