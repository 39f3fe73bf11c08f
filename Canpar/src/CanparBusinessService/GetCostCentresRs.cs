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
    public partial class GetCostCentresRs {
        
        private CostCentre[] cost_centreField;
        
        private string errorField;
        
        /// <remarks/>
        [XmlElementAttribute("cost_centre", IsNullable=true)]
        public CostCentre[] cost_centre {
            get {
                return this.cost_centreField;
            }
            set {
                this.cost_centreField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public string error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
    }

    [GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://dto.canshipws.canpar.com/xsd")]
    public partial class CostCentre {
        
        private string descriptionField;
        
        private string divisionField;
        
        private float handlingField;
        
        private bool handlingFieldSpecified;
        
        private string handling_typeField;
        
        private System.Nullable<System.DateTime> inserted_onField;
        
        private bool inserted_onFieldSpecified;
        
        private string shipper_numField;
        
        private System.Nullable<System.DateTime> updated_onField;
        
        private bool updated_onFieldSpecified;
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public string division {
            get {
                return this.divisionField;
            }
            set {
                this.divisionField = value;
            }
        }
        
        /// <remarks/>
        public float handling {
            get {
                return this.handlingField;
            }
            set {
                this.handlingField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool handlingSpecified {
            get {
                return this.handlingFieldSpecified;
            }
            set {
                this.handlingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public string handling_type {
            get {
                return this.handling_typeField;
            }
            set {
                this.handling_typeField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> inserted_on {
            get {
                return this.inserted_onField;
            }
            set {
                this.inserted_onField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool inserted_onSpecified {
            get {
                return this.inserted_onFieldSpecified;
            }
            set {
                this.inserted_onFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public string shipper_num {
            get {
                return this.shipper_numField;
            }
            set {
                this.shipper_numField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> updated_on {
            get {
                return this.updated_onField;
            }
            set {
                this.updated_onField = value;
            }
        }
        
        /// <remarks/>
        [XmlIgnoreAttribute()]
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
