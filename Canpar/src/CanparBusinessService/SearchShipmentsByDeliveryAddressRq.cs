using System.Diagnostics;

namespace Canpar.CanparBusinessService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ws.dto.canshipws.canpar.com/xsd")]
    public class SearchShipmentsByDeliveryAddressRq
    {
        private string address_lineField;
        private System.Nullable<System.DateTime> from_shipping_dateField;
        private bool from_shipping_dateFieldSpecified;
        private int page_numField;
        private bool page_numFieldSpecified;
        private string passwordField;
        private string shipper_numField;
        private System.Nullable<System.DateTime> to_shipping_dateField;
        private bool to_shipping_dateFieldSpecified;
        private string user_idField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string address_line
        {
            get { return address_lineField; }
            set { address_lineField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public System.Nullable<System.DateTime> from_shipping_date
        {
            get { return from_shipping_dateField; }
            set { from_shipping_dateField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool from_shipping_dateSpecified
        {
            get { return from_shipping_dateFieldSpecified; }
            set { from_shipping_dateFieldSpecified = value; }
        }

        /// <remarks/>
        public int page_num
        {
            get { return page_numField; }
            set { page_numField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool page_numSpecified
        {
            get { return page_numFieldSpecified; }
            set { page_numFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string password
        {
            get { return passwordField; }
            set { passwordField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string shipper_num
        {
            get { return shipper_numField; }
            set { shipper_numField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public System.Nullable<System.DateTime> to_shipping_date
        {
            get { return to_shipping_dateField; }
            set { to_shipping_dateField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool to_shipping_dateSpecified
        {
            get { return to_shipping_dateFieldSpecified; }
            set { to_shipping_dateFieldSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string user_id
        {
            get { return user_idField; }
            set { user_idField = value; }
        }
    }
}
