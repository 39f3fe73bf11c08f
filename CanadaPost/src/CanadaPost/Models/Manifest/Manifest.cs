#pragma warning disable 1591

namespace CanadaPost.Models.Manifest
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.canadapost.ca/ws/manifest-v8")]
    [System.Xml.Serialization.XmlRootAttribute("manifest-details", Namespace="http://www.canadapost.ca/ws/manifest-v8", IsNullable=false)]
    public class ManifestDetailsType
    {
        private string ponumberField;

        private string finalshippingpointField;

        private string shippingpointnameField;

        private string shippingpointidField;

        private bool cpcpickupindicatorField;

        private bool cpcpickupindicatorFieldSpecified;

        private string mailedbycustomerField;

        private string mailedonbehalfofField;

        private string paidbycustomerField;

        private string customerrefField;

        private System.DateTime manifestdateField;

        private string manifesttimeField;

        private string contractidField;

        private string methodofpaymentField;

        private ManifestDetailsTypeCcreceiptdetails ccreceiptdetailsField;

        private ManifestDetailsTypeSupplieraccountreceiptdetails supplieraccountreceiptdetailsField;

        private ManifestPricingInfoType manifestpricinginfoField;

        private ManifestAddressType manifestaddressField;

        public ManifestDetailsType()
        {
            this.cpcpickupindicatorField = true;
        }

        [System.Xml.Serialization.XmlElementAttribute("po-number")]
        public string ponumber
        {
            get {
                return this.ponumberField;
            }
            set {
                this.ponumberField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("final-shipping-point")]
        public string finalshippingpoint
        {
            get {
                return this.finalshippingpointField;
            }
            set {
                this.finalshippingpointField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shipping-point-name", DataType="normalizedString")]
        public string shippingpointname
        {
            get {
                return this.shippingpointnameField;
            }
            set {
                this.shippingpointnameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shipping-point-id", DataType="normalizedString")]
        public string shippingpointid
        {
            get {
                return this.shippingpointidField;
            }
            set {
                this.shippingpointidField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("cpc-pickup-indicator")]
        public bool cpcpickupindicator
        {
            get {
                return this.cpcpickupindicatorField;
            }
            set {
                this.cpcpickupindicatorField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool cpcpickupindicatorSpecified
        {
            get {
                return this.cpcpickupindicatorFieldSpecified;
            }
            set {
                this.cpcpickupindicatorFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("mailed-by-customer")]
        public string mailedbycustomer
        {
            get {
                return this.mailedbycustomerField;
            }
            set {
                this.mailedbycustomerField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("mailed-on-behalf-of")]
        public string mailedonbehalfof
        {
            get {
                return this.mailedonbehalfofField;
            }
            set {
                this.mailedonbehalfofField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("paid-by-customer")]
        public string paidbycustomer
        {
            get {
                return this.paidbycustomerField;
            }
            set {
                this.paidbycustomerField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customer-ref", DataType="normalizedString")]
        public string customerref
        {
            get {
                return this.customerrefField;
            }
            set {
                this.customerrefField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("manifest-date", DataType="date")]
        public System.DateTime manifestdate
        {
            get {
                return this.manifestdateField;
            }
            set {
                this.manifestdateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("manifest-time", DataType="normalizedString")]
        public string manifesttime
        {
            get {
                return this.manifesttimeField;
            }
            set {
                this.manifesttimeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("contract-id")]
        public string contractid
        {
            get {
                return this.contractidField;
            }
            set {
                this.contractidField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("method-of-payment", DataType="normalizedString")]
        public string methodofpayment
        {
            get {
                return this.methodofpaymentField;
            }
            set {
                this.methodofpaymentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("cc-receipt-details")]
        public ManifestDetailsTypeCcreceiptdetails ccreceiptdetails
        {
            get {
                return this.ccreceiptdetailsField;
            }
            set {
                this.ccreceiptdetailsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("supplier-account-receipt-details")]
        public ManifestDetailsTypeSupplieraccountreceiptdetails supplieraccountreceiptdetails
        {
            get {
                return this.supplieraccountreceiptdetailsField;
            }
            set {
                this.supplieraccountreceiptdetailsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("manifest-pricing-info")]
        public ManifestPricingInfoType manifestpricinginfo
        {
            get {
                return this.manifestpricinginfoField;
            }
            set {
                this.manifestpricinginfoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("manifest-address")]
        public ManifestAddressType manifestaddress
        {
            get {
                return this.manifestaddressField;
            }
            set {
                this.manifestaddressField = value;
            }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.canadapost.ca/ws/manifest-v8")]
    public class ManifestDetailsTypeCcreceiptdetails
    {
        private string merchantnameField;

        private string merchanturlField;

        private string nameoncardField;

        private string authcodeField;

        private System.DateTime authtimestampField;

        private CcType cardtypeField;

        private string currencyField;

        private string transactiontypeField;

        [System.Xml.Serialization.XmlElementAttribute("merchant-name", DataType="normalizedString")]
        public string merchantname
        {
            get {
                return this.merchantnameField;
            }
            set {
                this.merchantnameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("merchant-url", DataType="normalizedString")]
        public string merchanturl
        {
            get {
                return this.merchanturlField;
            }
            set {
                this.merchanturlField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("name-on-card", DataType="normalizedString")]
        public string nameoncard
        {
            get {
                return this.nameoncardField;
            }
            set {
                this.nameoncardField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("auth-code", DataType="normalizedString")]
        public string authcode
        {
            get {
                return this.authcodeField;
            }
            set {
                this.authcodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("auth-timestamp")]
        public System.DateTime authtimestamp
        {
            get {
                return this.authtimestampField;
            }
            set {
                this.authtimestampField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("card-type")]
        public CcType cardtype
        {
            get {
                return this.cardtypeField;
            }
            set {
                this.cardtypeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString")]
        public string currency
        {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("transaction-type", DataType="normalizedString")]
        public string transactiontype
        {
            get {
                return this.transactiontypeField;
            }
            set {
                this.transactiontypeField = value;
            }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.canadapost.ca/ws/manifest-v8")]
    public class ManifestDetailsTypeSupplieraccountreceiptdetails
    {
        private string merchantnameField;

        private string merchanturlField;

        private string authcodeField;

        private System.DateTime authtimestampField;

        private string supplieridField;

        private string currencyField;

        private string transactiontypeField;

        [System.Xml.Serialization.XmlElementAttribute("merchant-name", DataType="normalizedString")]
        public string merchantname
        {
            get {
                return this.merchantnameField;
            }
            set {
                this.merchantnameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("merchant-url", DataType="normalizedString")]
        public string merchanturl
        {
            get {
                return this.merchanturlField;
            }
            set {
                this.merchanturlField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("auth-code", DataType="normalizedString")]
        public string authcode
        {
            get {
                return this.authcodeField;
            }
            set {
                this.authcodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("auth-timestamp")]
        public System.DateTime authtimestamp
        {
            get {
                return this.authtimestampField;
            }
            set {
                this.authtimestampField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("supplier-id", DataType="normalizedString")]
        public string supplierid
        {
            get {
                return this.supplieridField;
            }
            set {
                this.supplieridField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString")]
        public string currency
        {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("transaction-type", DataType="normalizedString")]
        public string transactiontype
        {
            get {
                return this.transactiontypeField;
            }
            set {
                this.transactiontypeField = value;
            }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.canadapost.ca/ws/manifest-v8")]
    public class ManifestPricingInfoType
    {
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.canadapost.ca/ws/manifest-v8")]
    public class ManifestAddressType
    {
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.canadapost.ca/ws/manifest-v8")]
    public enum CcType
    {
        VIS,

        MC,

        AME,
    }
}

#pragma warning restore 1591
