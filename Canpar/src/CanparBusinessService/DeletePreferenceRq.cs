using System.Diagnostics;

namespace Canpar.CanparBusinessService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ws.dto.canshipws.canpar.com/xsd")]
    public class DeletePreferenceRq
    {
        private string passwordField;
        private string preference_shipper_numField;
        private string preference_user_idField;
        private string user_idField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string password
        {
            get { return passwordField; }
            set { passwordField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string preference_shipper_num
        {
            get { return preference_shipper_numField; }
            set { preference_shipper_numField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string preference_user_id
        {
            get { return preference_user_idField; }
            set { preference_user_idField = value; }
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
