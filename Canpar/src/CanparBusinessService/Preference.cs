using System.Diagnostics;

namespace Canpar.CanparBusinessService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dto.canshipws.canpar.com/xsd")]
    public class Preference
    {
        private string additional_manifest_typeField;
        private Address alternative_pickup_addressField;
        private string alternative_referenceField;
        private string alternative_reference_labelField;
        private string barcode_sourceField;
        private Address broker_addressField;
        private string business_numField;
        private bool cod_allowedField;
        private bool cod_allowedFieldSpecified;
        private bool collect_allowedField;
        private bool collect_allowedFieldSpecified;
        private string collect_shipper_numField;
        private bool consolidate_proformaField;
        private bool consolidate_proformaFieldSpecified;
        private bool cos_allowedField;
        private bool cos_allowedFieldSpecified;
        private string cost_centreField;
        private string default_cod_typeField;
        private float default_handlingField;
        private bool default_handlingFieldSpecified;
        private string default_handling_typeField;
        private bool default_nsrField;
        private bool default_nsrFieldSpecified;
        private int default_piecesField;
        private bool default_piecesFieldSpecified;
        private bool default_print_return_tagField;
        private bool default_print_return_tagFieldSpecified;
        private bool default_proforma_printField;
        private bool default_proforma_printFieldSpecified;
        private float default_weightField;
        private bool default_weightFieldSpecified;
        private bool dg_allowedField;
        private bool dg_allowedFieldSpecified;
        private string dimensionsField;
        private bool ground_allowedField;
        private bool ground_allowedFieldSpecified;
        private System.Nullable<System.DateTime> inserted_onField;
        private bool inserted_onFieldSpecified;
        private string instructionField;
        private bool international_allowedField;
        private bool international_allowedFieldSpecified;
        private bool lock_piecesField;
        private bool lock_piecesFieldSpecified;
        private bool lock_weightField;
        private bool lock_weightFieldSpecified;
        private string manifest_emailField;
        private sbyte manifest_num_of_copiesField;
        private bool manifest_num_of_copiesFieldSpecified;
        private bool noon_allowedField;
        private bool noon_allowedFieldSpecified;
        private bool nsr_allowedField;
        private bool nsr_allowedFieldSpecified;
        private bool overnight_allowedField;
        private bool overnight_allowedFieldSpecified;
        private bool overnight_letter_allowedField;
        private bool overnight_letter_allowedFieldSpecified;
        private bool overnight_pak_allowedField;
        private bool overnight_pak_allowedFieldSpecified;
        private string permit_numField;
        private bool print_chargesField;
        private bool print_chargesFieldSpecified;
        private bool print_delivery_phoneField;
        private bool print_delivery_phoneFieldSpecified;
        private bool print_pickup_phoneField;
        private bool print_pickup_phoneFieldSpecified;
        private bool print_proformaField;
        private bool print_proformaFieldSpecified;
        private string proforma_inputField;
        private sbyte proforma_num_of_copiesField;
        private bool proforma_num_of_copiesFieldSpecified;
        private string referenceField;
        private bool return_tag_allowedField;
        private bool return_tag_allowedFieldSpecified;
        private bool saturday_allowedField;
        private bool saturday_allowedFieldSpecified;
        private bool select_allowedField;
        private bool select_allowedFieldSpecified;
        private bool select_letter_allowedField;
        private bool select_letter_allowedFieldSpecified;
        private bool select_pak_allowedField;
        private bool select_pak_allowedFieldSpecified;
        private bool select_usa_allowedField;
        private bool select_usa_allowedFieldSpecified;
        private bool select_usa_letter_allowedField;
        private bool select_usa_letter_allowedFieldSpecified;
        private bool select_usa_pak_allowedField;
        private bool select_usa_pak_allowedFieldSpecified;
        private bool send_email_to_pickupField;
        private bool send_email_to_pickupFieldSpecified;
        private string service_selectorField;
        private string shipper_numField;
        private bool ten_am_allowedField;
        private bool ten_am_allowedFieldSpecified;
        private System.Nullable<System.DateTime> updated_onField;
        private bool updated_onFieldSpecified;
        private bool usa_allowedField;
        private bool usa_allowedFieldSpecified;
        private bool use_alternative_pickup_addressField;
        private bool use_alternative_pickup_addressFieldSpecified;
        private string user_idField;
        private string xcField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string additional_manifest_type
        {
            get { return additional_manifest_typeField; }
            set { additional_manifest_typeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public Address alternative_pickup_address
        {
            get { return alternative_pickup_addressField; }
            set { alternative_pickup_addressField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string alternative_reference
        {
            get { return alternative_referenceField; }
            set { alternative_referenceField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string alternative_reference_label
        {
            get { return alternative_reference_labelField; }
            set { alternative_reference_labelField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string barcode_source
        {
            get { return barcode_sourceField; }
            set { barcode_sourceField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public Address broker_address
        {
            get { return broker_addressField; }
            set { broker_addressField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string business_num
        {
            get { return business_numField; }
            set { business_numField = value; }
        }

        /// <remarks/>
        public bool cod_allowed
        {
            get { return cod_allowedField; }
            set { cod_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cod_allowedSpecified
        {
            get { return cod_allowedFieldSpecified; }
            set { cod_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool collect_allowed
        {
            get { return collect_allowedField; }
            set { collect_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool collect_allowedSpecified
        {
            get { return collect_allowedFieldSpecified; }
            set { collect_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string collect_shipper_num
        {
            get { return collect_shipper_numField; }
            set { collect_shipper_numField = value; }
        }

        /// <remarks/>
        public bool consolidate_proforma
        {
            get { return consolidate_proformaField; }
            set { consolidate_proformaField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool consolidate_proformaSpecified
        {
            get { return consolidate_proformaFieldSpecified; }
            set { consolidate_proformaFieldSpecified = value; }
        }

        /// <remarks/>
        public bool cos_allowed
        {
            get { return cos_allowedField; }
            set { cos_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cos_allowedSpecified
        {
            get { return cos_allowedFieldSpecified; }
            set { cos_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string cost_centre
        {
            get { return cost_centreField; }
            set { cost_centreField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string default_cod_type
        {
            get { return default_cod_typeField; }
            set { default_cod_typeField = value; }
        }

        /// <remarks/>
        public float default_handling
        {
            get { return default_handlingField; }
            set { default_handlingField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool default_handlingSpecified
        {
            get { return default_handlingFieldSpecified; }
            set { default_handlingFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string default_handling_type
        {
            get { return default_handling_typeField; }
            set { default_handling_typeField = value; }
        }

        /// <remarks/>
        public bool default_nsr
        {
            get { return default_nsrField; }
            set { default_nsrField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool default_nsrSpecified
        {
            get { return default_nsrFieldSpecified; }
            set { default_nsrFieldSpecified = value; }
        }

        /// <remarks/>
        public int default_pieces
        {
            get { return default_piecesField; }
            set { default_piecesField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool default_piecesSpecified
        {
            get { return default_piecesFieldSpecified; }
            set { default_piecesFieldSpecified = value; }
        }

        /// <remarks/>
        public bool default_print_return_tag
        {
            get { return default_print_return_tagField; }
            set { default_print_return_tagField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool default_print_return_tagSpecified
        {
            get { return default_print_return_tagFieldSpecified; }
            set { default_print_return_tagFieldSpecified = value; }
        }

        /// <remarks/>
        public bool default_proforma_print
        {
            get { return default_proforma_printField; }
            set { default_proforma_printField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool default_proforma_printSpecified
        {
            get { return default_proforma_printFieldSpecified; }
            set { default_proforma_printFieldSpecified = value; }
        }

        /// <remarks/>
        public float default_weight
        {
            get { return default_weightField; }
            set { default_weightField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool default_weightSpecified
        {
            get { return default_weightFieldSpecified; }
            set { default_weightFieldSpecified = value; }
        }

        /// <remarks/>
        public bool dg_allowed
        {
            get { return dg_allowedField; }
            set { dg_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dg_allowedSpecified
        {
            get { return dg_allowedFieldSpecified; }
            set { dg_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string dimensions
        {
            get { return dimensionsField; }
            set { dimensionsField = value; }
        }

        /// <remarks/>
        public bool ground_allowed
        {
            get { return ground_allowedField; }
            set { ground_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ground_allowedSpecified
        {
            get { return ground_allowedFieldSpecified; }
            set { ground_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public System.Nullable<System.DateTime> inserted_on
        {
            get { return inserted_onField; }
            set { inserted_onField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inserted_onSpecified
        {
            get { return inserted_onFieldSpecified; }
            set { inserted_onFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string instruction
        {
            get { return instructionField; }
            set { instructionField = value; }
        }

        /// <remarks/>
        public bool international_allowed
        {
            get { return international_allowedField; }
            set { international_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool international_allowedSpecified
        {
            get { return international_allowedFieldSpecified; }
            set { international_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool lock_pieces
        {
            get { return lock_piecesField; }
            set { lock_piecesField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lock_piecesSpecified
        {
            get { return lock_piecesFieldSpecified; }
            set { lock_piecesFieldSpecified = value; }
        }

        /// <remarks/>
        public bool lock_weight
        {
            get { return lock_weightField; }
            set { lock_weightField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lock_weightSpecified
        {
            get { return lock_weightFieldSpecified; }
            set { lock_weightFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string manifest_email
        {
            get { return manifest_emailField; }
            set { manifest_emailField = value; }
        }

        /// <remarks/>
        public sbyte manifest_num_of_copies
        {
            get { return manifest_num_of_copiesField; }
            set { manifest_num_of_copiesField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool manifest_num_of_copiesSpecified
        {
            get { return manifest_num_of_copiesFieldSpecified; }
            set { manifest_num_of_copiesFieldSpecified = value; }
        }

        /// <remarks/>
        public bool noon_allowed
        {
            get { return noon_allowedField; }
            set { noon_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool noon_allowedSpecified
        {
            get { return noon_allowedFieldSpecified; }
            set { noon_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool nsr_allowed
        {
            get { return nsr_allowedField; }
            set { nsr_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nsr_allowedSpecified
        {
            get { return nsr_allowedFieldSpecified; }
            set { nsr_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool overnight_allowed
        {
            get { return overnight_allowedField; }
            set { overnight_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool overnight_allowedSpecified
        {
            get { return overnight_allowedFieldSpecified; }
            set { overnight_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool overnight_letter_allowed
        {
            get { return overnight_letter_allowedField; }
            set { overnight_letter_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool overnight_letter_allowedSpecified
        {
            get { return overnight_letter_allowedFieldSpecified; }
            set { overnight_letter_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool overnight_pak_allowed
        {
            get { return overnight_pak_allowedField; }
            set { overnight_pak_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool overnight_pak_allowedSpecified
        {
            get { return overnight_pak_allowedFieldSpecified; }
            set { overnight_pak_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string permit_num
        {
            get { return permit_numField; }
            set { permit_numField = value; }
        }

        /// <remarks/>
        public bool print_charges
        {
            get { return print_chargesField; }
            set { print_chargesField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool print_chargesSpecified
        {
            get { return print_chargesFieldSpecified; }
            set { print_chargesFieldSpecified = value; }
        }

        /// <remarks/>
        public bool print_delivery_phone
        {
            get { return print_delivery_phoneField; }
            set { print_delivery_phoneField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool print_delivery_phoneSpecified
        {
            get { return print_delivery_phoneFieldSpecified; }
            set { print_delivery_phoneFieldSpecified = value; }
        }

        /// <remarks/>
        public bool print_pickup_phone
        {
            get { return print_pickup_phoneField; }
            set { print_pickup_phoneField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool print_pickup_phoneSpecified
        {
            get { return print_pickup_phoneFieldSpecified; }
            set { print_pickup_phoneFieldSpecified = value; }
        }

        /// <remarks/>
        public bool print_proforma
        {
            get { return print_proformaField; }
            set { print_proformaField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool print_proformaSpecified
        {
            get { return print_proformaFieldSpecified; }
            set { print_proformaFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string proforma_input
        {
            get { return proforma_inputField; }
            set { proforma_inputField = value; }
        }

        /// <remarks/>
        public sbyte proforma_num_of_copies
        {
            get { return proforma_num_of_copiesField; }
            set { proforma_num_of_copiesField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool proforma_num_of_copiesSpecified
        {
            get { return proforma_num_of_copiesFieldSpecified; }
            set { proforma_num_of_copiesFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string reference
        {
            get { return referenceField; }
            set { referenceField = value; }
        }

        /// <remarks/>
        public bool return_tag_allowed
        {
            get { return return_tag_allowedField; }
            set { return_tag_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool return_tag_allowedSpecified
        {
            get { return return_tag_allowedFieldSpecified; }
            set { return_tag_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool saturday_allowed
        {
            get { return saturday_allowedField; }
            set { saturday_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool saturday_allowedSpecified
        {
            get { return saturday_allowedFieldSpecified; }
            set { saturday_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool select_allowed
        {
            get { return select_allowedField; }
            set { select_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool select_allowedSpecified
        {
            get { return select_allowedFieldSpecified; }
            set { select_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool select_letter_allowed
        {
            get { return select_letter_allowedField; }
            set { select_letter_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool select_letter_allowedSpecified
        {
            get { return select_letter_allowedFieldSpecified; }
            set { select_letter_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool select_pak_allowed
        {
            get { return select_pak_allowedField; }
            set { select_pak_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool select_pak_allowedSpecified
        {
            get { return select_pak_allowedFieldSpecified; }
            set { select_pak_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool select_usa_allowed
        {
            get { return select_usa_allowedField; }
            set { select_usa_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool select_usa_allowedSpecified
        {
            get { return select_usa_allowedFieldSpecified; }
            set { select_usa_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool select_usa_letter_allowed
        {
            get { return select_usa_letter_allowedField; }
            set { select_usa_letter_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool select_usa_letter_allowedSpecified
        {
            get { return select_usa_letter_allowedFieldSpecified; }
            set { select_usa_letter_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool select_usa_pak_allowed
        {
            get { return select_usa_pak_allowedField; }
            set { select_usa_pak_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool select_usa_pak_allowedSpecified
        {
            get { return select_usa_pak_allowedFieldSpecified; }
            set { select_usa_pak_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool send_email_to_pickup
        {
            get { return send_email_to_pickupField; }
            set { send_email_to_pickupField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool send_email_to_pickupSpecified
        {
            get { return send_email_to_pickupFieldSpecified; }
            set { send_email_to_pickupFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string service_selector
        {
            get { return service_selectorField; }
            set { service_selectorField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string shipper_num
        {
            get { return shipper_numField; }
            set { shipper_numField = value; }
        }

        /// <remarks/>
        public bool ten_am_allowed
        {
            get { return ten_am_allowedField; }
            set { ten_am_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ten_am_allowedSpecified
        {
            get { return ten_am_allowedFieldSpecified; }
            set { ten_am_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public System.Nullable<System.DateTime> updated_on
        {
            get { return updated_onField; }
            set { updated_onField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool updated_onSpecified
        {
            get { return updated_onFieldSpecified; }
            set { updated_onFieldSpecified = value; }
        }

        /// <remarks/>
        public bool usa_allowed
        {
            get { return usa_allowedField; }
            set { usa_allowedField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool usa_allowedSpecified
        {
            get { return usa_allowedFieldSpecified; }
            set { usa_allowedFieldSpecified = value; }
        }

        /// <remarks/>
        public bool use_alternative_pickup_address
        {
            get { return use_alternative_pickup_addressField; }
            set { use_alternative_pickup_addressField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool use_alternative_pickup_addressSpecified
        {
            get { return use_alternative_pickup_addressFieldSpecified; }
            set { use_alternative_pickup_addressFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string user_id
        {
            get { return user_idField; }
            set { user_idField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string xc
        {
            get { return xcField; }
            set { xcField = value; }
        }

    }
}
