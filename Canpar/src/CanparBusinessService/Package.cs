using System;
using System.Xml.Serialization;
using System.Web.Services;

namespace Canpar.CanparBusinessService
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dto.canshipws.canpar.com/xsd")]
public partial class Package {
    
    private string alternative_referenceField;
    
    private string barcodeField;
    
    private float billed_weightField;
    
    private bool billed_weightFieldSpecified;
    
    private COD codField;
    
    private string cost_centreField;
    
    private float declared_valueField;
    
    private bool declared_valueFieldSpecified;
    
    private float dim_weightField;
    
    private bool dim_weightFieldSpecified;
    
    private bool dim_weight_flagField;
    
    private bool dim_weight_flagFieldSpecified;
    
    private float heightField;
    
    private bool heightFieldSpecified;
    
    private int idField;
    
    private bool idFieldSpecified;
    
    private System.Nullable<System.DateTime> inserted_onField;
    
    private bool inserted_onFieldSpecified;
    
    private float lengthField;
    
    private bool lengthFieldSpecified;
    
    private bool lgField;
    
    private bool lgFieldSpecified;
    
    private bool min_weight_flagField;
    
    private bool min_weight_flagFieldSpecified;
    
    private bool over_sizeField;
    
    private bool over_sizeFieldSpecified;
    
    private bool over_weightField;
    
    private bool over_weightFieldSpecified;
    
    private int package_numField;
    
    private bool package_numFieldSpecified;
    
    private long package_referenceField;
    
    private bool package_referenceFieldSpecified;
    
    private string referenceField;
    
    private float reported_weightField;
    
    private bool reported_weightFieldSpecified;
    
    private string store_numField;
    
    private System.Nullable<System.DateTime> updated_onField;
    
    private bool updated_onFieldSpecified;
    
    private float widthField;
    
    private bool widthFieldSpecified;
    
    private bool xcField;
    
    private bool xcFieldSpecified;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string alternative_reference {
        get {
            return this.alternative_referenceField;
        }
        set {
            this.alternative_referenceField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string barcode {
        get {
            return this.barcodeField;
        }
        set {
            this.barcodeField = value;
        }
    }
    
    /// <remarks/>
    public float billed_weight {
        get {
            return this.billed_weightField;
        }
        set {
            this.billed_weightField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool billed_weightSpecified {
        get {
            return this.billed_weightFieldSpecified;
        }
        set {
            this.billed_weightFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public COD cod {
        get {
            return this.codField;
        }
        set {
            this.codField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string cost_centre {
        get {
            return this.cost_centreField;
        }
        set {
            this.cost_centreField = value;
        }
    }
    
    /// <remarks/>
    public float declared_value {
        get {
            return this.declared_valueField;
        }
        set {
            this.declared_valueField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool declared_valueSpecified {
        get {
            return this.declared_valueFieldSpecified;
        }
        set {
            this.declared_valueFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float dim_weight {
        get {
            return this.dim_weightField;
        }
        set {
            this.dim_weightField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool dim_weightSpecified {
        get {
            return this.dim_weightFieldSpecified;
        }
        set {
            this.dim_weightFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public bool dim_weight_flag {
        get {
            return this.dim_weight_flagField;
        }
        set {
            this.dim_weight_flagField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool dim_weight_flagSpecified {
        get {
            return this.dim_weight_flagFieldSpecified;
        }
        set {
            this.dim_weight_flagFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float height {
        get {
            return this.heightField;
        }
        set {
            this.heightField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool heightSpecified {
        get {
            return this.heightFieldSpecified;
        }
        set {
            this.heightFieldSpecified = value;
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
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool idSpecified {
        get {
            return this.idFieldSpecified;
        }
        set {
            this.idFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public System.Nullable<System.DateTime> inserted_on {
        get {
            return this.inserted_onField;
        }
        set {
            this.inserted_onField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool inserted_onSpecified {
        get {
            return this.inserted_onFieldSpecified;
        }
        set {
            this.inserted_onFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public float length {
        get {
            return this.lengthField;
        }
        set {
            this.lengthField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool lengthSpecified {
        get {
            return this.lengthFieldSpecified;
        }
        set {
            this.lengthFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public bool lg {
        get {
            return this.lgField;
        }
        set {
            this.lgField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool lgSpecified {
        get {
            return this.lgFieldSpecified;
        }
        set {
            this.lgFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public bool min_weight_flag {
        get {
            return this.min_weight_flagField;
        }
        set {
            this.min_weight_flagField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool min_weight_flagSpecified {
        get {
            return this.min_weight_flagFieldSpecified;
        }
        set {
            this.min_weight_flagFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public bool over_size {
        get {
            return this.over_sizeField;
        }
        set {
            this.over_sizeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool over_sizeSpecified {
        get {
            return this.over_sizeFieldSpecified;
        }
        set {
            this.over_sizeFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public bool over_weight {
        get {
            return this.over_weightField;
        }
        set {
            this.over_weightField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool over_weightSpecified {
        get {
            return this.over_weightFieldSpecified;
        }
        set {
            this.over_weightFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public int package_num {
        get {
            return this.package_numField;
        }
        set {
            this.package_numField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool package_numSpecified {
        get {
            return this.package_numFieldSpecified;
        }
        set {
            this.package_numFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public long package_reference {
        get {
            return this.package_referenceField;
        }
        set {
            this.package_referenceField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool package_referenceSpecified {
        get {
            return this.package_referenceFieldSpecified;
        }
        set {
            this.package_referenceFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string reference {
        get {
            return this.referenceField;
        }
        set {
            this.referenceField = value;
        }
    }
    
    /// <remarks/>
    public float reported_weight {
        get {
            return this.reported_weightField;
        }
        set {
            this.reported_weightField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool reported_weightSpecified {
        get {
            return this.reported_weightFieldSpecified;
        }
        set {
            this.reported_weightFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public string store_num {
        get {
            return this.store_numField;
        }
        set {
            this.store_numField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public System.Nullable<System.DateTime> updated_on {
        get {
            return this.updated_onField;
        }
        set {
            this.updated_onField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool updated_onSpecified {
        get {
            return this.updated_onFieldSpecified;
        }
        set {
            this.updated_onFieldSpecified = value;
        }
    }

    
    /// <remarks/>
    public float width {
        get {
            return this.widthField;
        }
        set {
            this.widthField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool widthSpecified {
        get {
            return this.widthFieldSpecified;
        }
        set {
            this.widthFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public bool xc {
        get {
            return this.xcField;
        }
        set {
            this.xcField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool xcSpecified {
        get {
            return this.xcFieldSpecified;
        }
        set {
            this.xcFieldSpecified = value;
        }
    }
}
}
