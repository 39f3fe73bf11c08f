namespace Loomis.LoomisBusinessService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dto.uss.transforce.ca/xsd")]
    public class Shipment {
        
        private System.Nullable<decimal> billed_weightField;
        
        private bool billed_weightFieldSpecified;
        
        private string billed_weight_unitField;
        
        private string collect_shipper_numField;
        
        private string consolidation_typeField;
        
        private string courierField;
        
        private string delivery_address_idField;
        
        private string delivery_address_line_1Field;
        
        private string delivery_address_line_2Field;
        
        private string delivery_address_line_3Field;
        
        private string delivery_cityField;
        
        private string delivery_countryField;
        
        private string delivery_emailField;
        
        private string delivery_extensionField;
        
        private string delivery_nameField;
        
        private string delivery_phoneField;
        
        private string delivery_postal_codeField;
        
        private string delivery_provinceField;
        
        private bool delivery_residentialField;
        
        private bool delivery_residentialFieldSpecified;
        
        private string dimension_unitField;
        
        private string estimated_delivery_dateField;
        
        private System.Nullable<decimal> freight_chargeField;
        
        private bool freight_chargeFieldSpecified;
        
        private System.Nullable<decimal> fuel_surchargeField;
        
        private bool fuel_surchargeFieldSpecified;
        
        private int idField;
        
        private bool idFieldSpecified;
        
        private System.Nullable<System.DateTime> inserted_onField;
        
        private bool inserted_onFieldSpecified;
        
        private string manifest_numField;
        
        private Package[] packagesField;
        
        private string pickup_address_line_1Field;
        
        private string pickup_address_line_2Field;
        
        private string pickup_address_line_3Field;
        
        private string pickup_cityField;
        
        private string pickup_emailField;
        
        private string pickup_extensionField;
        
        private string pickup_nameField;
        
        private string pickup_phoneField;
        
        private string pickup_postal_codeField;
        
        private string pickup_provinceField;
        
        private Proforma proformaField;
        
        private string reported_weight_unitField;
        
        private string service_typeField;
        
        private ShipmentInfoNum[] shipment_info_numField;
        
        private ShipmentInfoStr[] shipment_info_strField;
        
        private string shipment_statusField;
        
        private string shipper_numField;
        
        private string shipping_dateField;
        
        private System.Nullable<decimal> tax_charge_1Field;
        
        private bool tax_charge_1FieldSpecified;
        
        private System.Nullable<decimal> tax_charge_2Field;
        
        private bool tax_charge_2FieldSpecified;
        
        private string tax_code_1Field;
        
        private string tax_code_2Field;
        
        private sbyte transit_timeField;
        
        private bool transit_timeFieldSpecified;
        
        private bool transit_time_guaranteedField;
        
        private bool transit_time_guaranteedFieldSpecified;
        
        private System.Nullable<System.DateTime> updated_onField;
        
        private bool updated_onFieldSpecified;
        
        private string user_idField;
        
        private bool voidedField;
        
        private bool voidedFieldSpecified;
        
        private sbyte zoneField;
        
        private bool zoneFieldSpecified;

        public Shipment() {
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> billed_weight {
            get {
                return this.billed_weightField;
            }
            set {
                this.billed_weightField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool billed_weightSpecified {
            get {
                return this.billed_weightFieldSpecified;
            }
            set {
                this.billed_weightFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string billed_weight_unit {
            get {
                return this.billed_weight_unitField;
            }
            set {
                this.billed_weight_unitField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string collect_shipper_num {
            get {
                return this.collect_shipper_numField;
            }
            set {
                this.collect_shipper_numField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string consolidation_type {
            get {
                return this.consolidation_typeField;
            }
            set {
                this.consolidation_typeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string courier {
            get {
                return this.courierField;
            }
            set {
                this.courierField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_address_id {
            get {
                return this.delivery_address_idField;
            }
            set {
                this.delivery_address_idField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_address_line_1 {
            get {
                return this.delivery_address_line_1Field;
            }
            set {
                this.delivery_address_line_1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_address_line_2 {
            get {
                return this.delivery_address_line_2Field;
            }
            set {
                this.delivery_address_line_2Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_address_line_3 {
            get {
                return this.delivery_address_line_3Field;
            }
            set {
                this.delivery_address_line_3Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_city {
            get {
                return this.delivery_cityField;
            }
            set {
                this.delivery_cityField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_country {
            get {
                return this.delivery_countryField;
            }
            set {
                this.delivery_countryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_email {
            get {
                return this.delivery_emailField;
            }
            set {
                this.delivery_emailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_extension {
            get {
                return this.delivery_extensionField;
            }
            set {
                this.delivery_extensionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_name {
            get {
                return this.delivery_nameField;
            }
            set {
                this.delivery_nameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_phone {
            get {
                return this.delivery_phoneField;
            }
            set {
                this.delivery_phoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_postal_code {
            get {
                return this.delivery_postal_codeField;
            }
            set {
                this.delivery_postal_codeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string delivery_province {
            get {
                return this.delivery_provinceField;
            }
            set {
                this.delivery_provinceField = value;
            }
        }

        public bool delivery_residential {
            get {
                return this.delivery_residentialField;
            }
            set {
                this.delivery_residentialField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool delivery_residentialSpecified {
            get {
                return this.delivery_residentialFieldSpecified;
            }
            set {
                this.delivery_residentialFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string dimension_unit {
            get {
                return this.dimension_unitField;
            }
            set {
                this.dimension_unitField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string estimated_delivery_date {
            get {
                return this.estimated_delivery_dateField;
            }
            set {
                this.estimated_delivery_dateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> freight_charge {
            get {
                return this.freight_chargeField;
            }
            set {
                this.freight_chargeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool freight_chargeSpecified {
            get {
                return this.freight_chargeFieldSpecified;
            }
            set {
                this.freight_chargeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> fuel_surcharge {
            get {
                return this.fuel_surchargeField;
            }
            set {
                this.fuel_surchargeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fuel_surchargeSpecified {
            get {
                return this.fuel_surchargeFieldSpecified;
            }
            set {
                this.fuel_surchargeFieldSpecified = value;
            }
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
        public string manifest_num {
            get {
                return this.manifest_numField;
            }
            set {
                this.manifest_numField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("packages", IsNullable=true)]
        public Package[] packages {
            get {
                return this.packagesField;
            }
            set {
                this.packagesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_address_line_1 {
            get {
                return this.pickup_address_line_1Field;
            }
            set {
                this.pickup_address_line_1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_address_line_2 {
            get {
                return this.pickup_address_line_2Field;
            }
            set {
                this.pickup_address_line_2Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_address_line_3 {
            get {
                return this.pickup_address_line_3Field;
            }
            set {
                this.pickup_address_line_3Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_city {
            get {
                return this.pickup_cityField;
            }
            set {
                this.pickup_cityField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_email {
            get {
                return this.pickup_emailField;
            }
            set {
                this.pickup_emailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_extension {
            get {
                return this.pickup_extensionField;
            }
            set {
                this.pickup_extensionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_name {
            get {
                return this.pickup_nameField;
            }
            set {
                this.pickup_nameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_phone {
            get {
                return this.pickup_phoneField;
            }
            set {
                this.pickup_phoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_postal_code {
            get {
                return this.pickup_postal_codeField;
            }
            set {
                this.pickup_postal_codeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string pickup_province {
            get {
                return this.pickup_provinceField;
            }
            set {
                this.pickup_provinceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Proforma proforma {
            get {
                return this.proformaField;
            }
            set {
                this.proformaField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string reported_weight_unit {
            get {
                return this.reported_weight_unitField;
            }
            set {
                this.reported_weight_unitField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string service_type {
            get {
                return this.service_typeField;
            }
            set {
                this.service_typeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shipment_info_num", IsNullable=true)]
        public ShipmentInfoNum[] shipment_info_num {
            get {
                return this.shipment_info_numField;
            }
            set {
                this.shipment_info_numField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shipment_info_str", IsNullable=true)]
        public ShipmentInfoStr[] shipment_info_str {
            get {
                return this.shipment_info_strField;
            }
            set {
                this.shipment_info_strField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string shipment_status {
            get {
                return this.shipment_statusField;
            }
            set {
                this.shipment_statusField = value;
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
        public string shipping_date {
            get {
                return this.shipping_dateField;
            }
            set {
                this.shipping_dateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> tax_charge_1 {
            get {
                return this.tax_charge_1Field;
            }
            set {
                this.tax_charge_1Field = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tax_charge_1Specified {
            get {
                return this.tax_charge_1FieldSpecified;
            }
            set {
                this.tax_charge_1FieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> tax_charge_2 {
            get {
                return this.tax_charge_2Field;
            }
            set {
                this.tax_charge_2Field = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tax_charge_2Specified {
            get {
                return this.tax_charge_2FieldSpecified;
            }
            set {
                this.tax_charge_2FieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tax_code_1 {
            get {
                return this.tax_code_1Field;
            }
            set {
                this.tax_code_1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tax_code_2 {
            get {
                return this.tax_code_2Field;
            }
            set {
                this.tax_code_2Field = value;
            }
        }

        public sbyte transit_time {
            get {
                return this.transit_timeField;
            }
            set {
                this.transit_timeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool transit_timeSpecified {
            get {
                return this.transit_timeFieldSpecified;
            }
            set {
                this.transit_timeFieldSpecified = value;
            }
        }

        public bool transit_time_guaranteed {
            get {
                return this.transit_time_guaranteedField;
            }
            set {
                this.transit_time_guaranteedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool transit_time_guaranteedSpecified {
            get {
                return this.transit_time_guaranteedFieldSpecified;
            }
            set {
                this.transit_time_guaranteedFieldSpecified = value;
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

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string user_id {
            get {
                return this.user_idField;
            }
            set {
                this.user_idField = value;
            }
        }

        public bool voided {
            get {
                return this.voidedField;
            }
            set {
                this.voidedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool voidedSpecified {
            get {
                return this.voidedFieldSpecified;
            }
            set {
                this.voidedFieldSpecified = value;
            }
        }

        public sbyte zone {
            get {
                return this.zoneField;
            }
            set {
                this.zoneField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool zoneSpecified {
            get {
                return this.zoneFieldSpecified;
            }
            set {
                this.zoneFieldSpecified = value;
            }
        }
    }
}
