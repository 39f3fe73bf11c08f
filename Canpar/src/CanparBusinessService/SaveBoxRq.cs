using System.Diagnostics;

namespace Canpar.CanparBusinessService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ws.dto.canshipws.canpar.com/xsd")]
    public class SaveBoxRq
    {
        private Box boxField;
        private string passwordField;
        private string user_idField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public Box box
        {
            get { return boxField; }
            set { boxField = value; }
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
        public string user_id
        {
            get { return user_idField; }
            set { user_idField = value; }
        }
    }
}
