namespace Canpar.CanparBusinessService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dto.canshipws.canpar.com/xsd")]
    public class Shipment {
        
        private string airport_codeField;

        private float billed_weightField;

        private bool billed_weightFieldSpecified;

        private string billed_weight_unitField;

        private float cod_chargeField;

        private bool cod_chargeFieldSpecified;

        private string cod_typeField;

        private bool collectField;

        private bool collectFieldSpecified;

        private float collect_chargeField;

        private bool collect_chargeFieldSpecified;

        private string collect_shipper_numField;

        private string consolidation_typeField;

        private bool cosField;

        private bool cosFieldSpecified;

        private float cos_chargeField;

        private bool cos_chargeFieldSpecified;

        private Address delivery_addressField;

        private string descriptionField;

        private bool dgField;

        private bool dgFieldSpecified;

        private float dg_chargeField;

        private bool dg_chargeFieldSpecified;

        private string dimention_unitField;

        private float dv_chargeField;

        private bool dv_chargeFieldSpecified;

        private float ea_chargeField;

        private bool ea_chargeFieldSpecified;

        private sbyte ea_zoneField;

        private bool ea_zoneFieldSpecified;

        private System.Nullable<System.DateTime> estimated_delivery_dateField;

        private bool estimated_delivery_dateFieldSpecified;

        private float freight_chargeField;

        private bool freight_chargeFieldSpecified;

        private float fuel_surchargeField;

        private bool fuel_surchargeFieldSpecified;

        private float handlingField;

        private bool handlingFieldSpecified;

        private string handling_typeField;

        private int idField;

        private bool idFieldSpecified;

        private System.Nullable<System.DateTime> inserted_onField;

        private bool inserted_onFieldSpecified;

        private string instructionField;

        private float lg_chargeField;

        private bool lg_chargeFieldSpecified;

        private string manifest_numField;

        private bool nsrField;

        private bool nsrFieldSpecified;

        private string order_idField;

        private float over_size_chargeField;

        private bool over_size_chargeFieldSpecified;

        private float over_weight_chargeField;

        private bool over_weight_chargeFieldSpecified;

        private Package[] packagesField;

        private Address pickup_addressField;

        private string premiumField;

        private float premium_chargeField;

        private bool premium_chargeFieldSpecified;

        private Proforma proformaField;

        private float ra_chargeField;

        private bool ra_chargeFieldSpecified;

        private string reported_weight_unitField;

        private float rural_chargeField;

        private bool rural_chargeFieldSpecified;

        private bool send_email_to_deliveryField;

        private bool send_email_to_deliveryFieldSpecified;

        private bool send_email_to_pickupField;

        private bool send_email_to_pickupFieldSpecified;

        private string service_typeField;

        private string shipment_statusField;

        private string shipper_numField;

        private System.Nullable<System.DateTime> shipping_dateField;

        private bool shipping_dateFieldSpecified;

        private float subtotalField;

        private bool subtotalFieldSpecified;

        private float subtotal_with_handlingField;

        private bool subtotal_with_handlingFieldSpecified;

        private float tax_charge_1Field;

        private bool tax_charge_1FieldSpecified;

        private float tax_charge_2Field;

        private bool tax_charge_2FieldSpecified;

        private string tax_code_1Field;

        private string tax_code_2Field;

        private float totalField;

        private bool totalFieldSpecified;

        private float total_with_handlingField;

        private bool total_with_handlingFieldSpecified;

        private sbyte transit_timeField;

        private bool transit_timeFieldSpecified;

        private bool transit_time_guaranteedField;

        private bool transit_time_guaranteedFieldSpecified;

        private System.Nullable<System.DateTime> updated_onField;

        private bool updated_onFieldSpecified;

        private string user_idField;

        private bool voidedField;

        private bool voidedFieldSpecified;

        private float xc_chargeField;

        private bool xc_chargeFieldSpecified;

        private sbyte zoneField;

        private bool zoneFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string airport_code {
            get {
                return this.airport_codeField;
            }
            set {
                this.airport_codeField = value;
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
        public string billed_weight_unit {
            get {
                return this.billed_weight_unitField;
            }
            set {
                this.billed_weight_unitField = value;
            }
        }

        /// <remarks/>
        public float cod_charge {
            get {
                return this.cod_chargeField;
            }
            set {
                this.cod_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cod_chargeSpecified {
            get {
                return this.cod_chargeFieldSpecified;
            }
            set {
                this.cod_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string cod_type {
            get {
                return this.cod_typeField;
            }
            set {
                this.cod_typeField = value;
            }
        }

        /// <remarks/>
        public bool collect {
            get {
                return this.collectField;
            }
            set {
                this.collectField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool collectSpecified {
            get {
                return this.collectFieldSpecified;
            }
            set {
                this.collectFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float collect_charge {
            get {
                return this.collect_chargeField;
            }
            set {
                this.collect_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool collect_chargeSpecified {
            get {
                return this.collect_chargeFieldSpecified;
            }
            set {
                this.collect_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string collect_shipper_num {
            get {
                return this.collect_shipper_numField;
            }
            set {
                this.collect_shipper_numField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string consolidation_type {
            get {
                return this.consolidation_typeField;
            }
            set {
                this.consolidation_typeField = value;
            }
        }

        /// <remarks/>
        public bool cos {
            get {
                return this.cosField;
            }
            set {
                this.cosField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cosSpecified {
            get {
                return this.cosFieldSpecified;
            }
            set {
                this.cosFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float cos_charge {
            get {
                return this.cos_chargeField;
            }
            set {
                this.cos_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cos_chargeSpecified {
            get {
                return this.cos_chargeFieldSpecified;
            }
            set {
                this.cos_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Address delivery_address {
            get {
                return this.delivery_addressField;
            }
            set {
                this.delivery_addressField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public bool dg {
            get {
                return this.dgField;
            }
            set {
                this.dgField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dgSpecified {
            get {
                return this.dgFieldSpecified;
            }
            set {
                this.dgFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float dg_charge {
            get {
                return this.dg_chargeField;
            }
            set {
                this.dg_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dg_chargeSpecified {
            get {
                return this.dg_chargeFieldSpecified;
            }
            set {
                this.dg_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string dimention_unit {
            get {
                return this.dimention_unitField;
            }
            set {
                this.dimention_unitField = value;
            }
        }

        /// <remarks/>
        public float dv_charge {
            get {
                return this.dv_chargeField;
            }
            set {
                this.dv_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dv_chargeSpecified {
            get {
                return this.dv_chargeFieldSpecified;
            }
            set {
                this.dv_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float ea_charge {
            get {
                return this.ea_chargeField;
            }
            set {
                this.ea_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ea_chargeSpecified {
            get {
                return this.ea_chargeFieldSpecified;
            }
            set {
                this.ea_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public sbyte ea_zone {
            get {
                return this.ea_zoneField;
            }
            set {
                this.ea_zoneField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ea_zoneSpecified {
            get {
                return this.ea_zoneFieldSpecified;
            }
            set {
                this.ea_zoneFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> estimated_delivery_date {
            get {
                return this.estimated_delivery_dateField;
            }
            set {
                this.estimated_delivery_dateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool estimated_delivery_dateSpecified {
            get {
                return this.estimated_delivery_dateFieldSpecified;
            }
            set {
                this.estimated_delivery_dateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float freight_charge {
            get {
                return this.freight_chargeField;
            }
            set {
                this.freight_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool freight_chargeSpecified {
            get {
                return this.freight_chargeFieldSpecified;
            }
            set {
                this.freight_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float fuel_surcharge {
            get {
                return this.fuel_surchargeField;
            }
            set {
                this.fuel_surchargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fuel_surchargeSpecified {
            get {
                return this.fuel_surchargeFieldSpecified;
            }
            set {
                this.fuel_surchargeFieldSpecified = value;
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
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool handlingSpecified {
            get {
                return this.handlingFieldSpecified;
            }
            set {
                this.handlingFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string handling_type {
            get {
                return this.handling_typeField;
            }
            set {
                this.handling_typeField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string instruction {
            get {
                return this.instructionField;
            }
            set {
                this.instructionField = value;
            }
        }

        /// <remarks/>
        public float lg_charge {
            get {
                return this.lg_chargeField;
            }
            set {
                this.lg_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lg_chargeSpecified {
            get {
                return this.lg_chargeFieldSpecified;
            }
            set {
                this.lg_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string manifest_num {
            get {
                return this.manifest_numField;
            }
            set {
                this.manifest_numField = value;
            }
        }

        /// <remarks/>
        public bool nsr {
            get {
                return this.nsrField;
            }
            set {
                this.nsrField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nsrSpecified {
            get {
                return this.nsrFieldSpecified;
            }
            set {
                this.nsrFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string order_id {
            get {
                return this.order_idField;
            }
            set {
                this.order_idField = value;
            }
        }

        /// <remarks/>
        public float over_size_charge {
            get {
                return this.over_size_chargeField;
            }
            set {
                this.over_size_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool over_size_chargeSpecified {
            get {
                return this.over_size_chargeFieldSpecified;
            }
            set {
                this.over_size_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float over_weight_charge {
            get {
                return this.over_weight_chargeField;
            }
            set {
                this.over_weight_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool over_weight_chargeSpecified {
            get {
                return this.over_weight_chargeFieldSpecified;
            }
            set {
                this.over_weight_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("packages", IsNullable=true)]
        public Package[] packages {
            get {
                return this.packagesField;
            }
            set {
                this.packagesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Address pickup_address {
            get {
                return this.pickup_addressField;
            }
            set {
                this.pickup_addressField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string premium {
            get {
                return this.premiumField;
            }
            set {
                this.premiumField = value;
            }
        }

        /// <remarks/>
        public float premium_charge {
            get {
                return this.premium_chargeField;
            }
            set {
                this.premium_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool premium_chargeSpecified {
            get {
                return this.premium_chargeFieldSpecified;
            }
            set {
                this.premium_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Proforma proforma {
            get {
                return this.proformaField;
            }
            set {
                this.proformaField = value;
            }
        }

        /// <remarks/>
        public float ra_charge {
            get {
                return this.ra_chargeField;
            }
            set {
                this.ra_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ra_chargeSpecified {
            get {
                return this.ra_chargeFieldSpecified;
            }
            set {
                this.ra_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string reported_weight_unit {
            get {
                return this.reported_weight_unitField;
            }
            set {
                this.reported_weight_unitField = value;
            }
        }

        /// <remarks/>
        public float rural_charge {
            get {
                return this.rural_chargeField;
            }
            set {
                this.rural_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rural_chargeSpecified {
            get {
                return this.rural_chargeFieldSpecified;
            }
            set {
                this.rural_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool send_email_to_delivery {
            get {
                return this.send_email_to_deliveryField;
            }
            set {
                this.send_email_to_deliveryField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool send_email_to_deliverySpecified {
            get {
                return this.send_email_to_deliveryFieldSpecified;
            }
            set {
                this.send_email_to_deliveryFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool send_email_to_pickup {
            get {
                return this.send_email_to_pickupField;
            }
            set {
                this.send_email_to_pickupField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool send_email_to_pickupSpecified {
            get {
                return this.send_email_to_pickupFieldSpecified;
            }
            set {
                this.send_email_to_pickupFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string service_type {
            get {
                return this.service_typeField;
            }
            set {
                this.service_typeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string shipment_status {
            get {
                return this.shipment_statusField;
            }
            set {
                this.shipment_statusField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string shipper_num {
            get {
                return this.shipper_numField;
            }
            set {
                this.shipper_numField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> shipping_date {
            get {
                return this.shipping_dateField;
            }
            set {
                this.shipping_dateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool shipping_dateSpecified {
            get {
                return this.shipping_dateFieldSpecified;
            }
            set {
                this.shipping_dateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float subtotal {
            get {
                return this.subtotalField;
            }
            set {
                this.subtotalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool subtotalSpecified {
            get {
                return this.subtotalFieldSpecified;
            }
            set {
                this.subtotalFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float subtotal_with_handling {
            get {
                return this.subtotal_with_handlingField;
            }
            set {
                this.subtotal_with_handlingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool subtotal_with_handlingSpecified {
            get {
                return this.subtotal_with_handlingFieldSpecified;
            }
            set {
                this.subtotal_with_handlingFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float tax_charge_1 {
            get {
                return this.tax_charge_1Field;
            }
            set {
                this.tax_charge_1Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tax_charge_1Specified {
            get {
                return this.tax_charge_1FieldSpecified;
            }
            set {
                this.tax_charge_1FieldSpecified = value;
            }
        }

        /// <remarks/>
        public float tax_charge_2 {
            get {
                return this.tax_charge_2Field;
            }
            set {
                this.tax_charge_2Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tax_charge_2Specified {
            get {
                return this.tax_charge_2FieldSpecified;
            }
            set {
                this.tax_charge_2FieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tax_code_1 {
            get {
                return this.tax_code_1Field;
            }
            set {
                this.tax_code_1Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tax_code_2 {
            get {
                return this.tax_code_2Field;
            }
            set {
                this.tax_code_2Field = value;
            }
        }

        /// <remarks/>
        public float total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totalSpecified {
            get {
                return this.totalFieldSpecified;
            }
            set {
                this.totalFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float total_with_handling {
            get {
                return this.total_with_handlingField;
            }
            set {
                this.total_with_handlingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool total_with_handlingSpecified {
            get {
                return this.total_with_handlingFieldSpecified;
            }
            set {
                this.total_with_handlingFieldSpecified = value;
            }
        }

        /// <remarks/>
        public sbyte transit_time {
            get {
                return this.transit_timeField;
            }
            set {
                this.transit_timeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool transit_timeSpecified {
            get {
                return this.transit_timeFieldSpecified;
            }
            set {
                this.transit_timeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool transit_time_guaranteed {
            get {
                return this.transit_time_guaranteedField;
            }
            set {
                this.transit_time_guaranteedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool transit_time_guaranteedSpecified {
            get {
                return this.transit_time_guaranteedFieldSpecified;
            }
            set {
                this.transit_time_guaranteedFieldSpecified = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string user_id {
            get {
                return this.user_idField;
            }
            set {
                this.user_idField = value;
            }
        }

        /// <remarks/>
        public bool voided {
            get {
                return this.voidedField;
            }
            set {
                this.voidedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool voidedSpecified {
            get {
                return this.voidedFieldSpecified;
            }
            set {
                this.voidedFieldSpecified = value;
            }
        }

        /// <remarks/>
        public float xc_charge {
            get {
                return this.xc_chargeField;
            }
            set {
                this.xc_chargeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool xc_chargeSpecified {
            get {
                return this.xc_chargeFieldSpecified;
            }
            set {
                this.xc_chargeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public sbyte zone {
            get {
                return this.zoneField;
            }
            set {
                this.zoneField = value;
            }
        }

        /// <remarks/>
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
