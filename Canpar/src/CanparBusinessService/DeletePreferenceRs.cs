using System.Diagnostics;

namespace Canpar.CanparBusinessService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3062.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ws.dto.canshipws.canpar.com/xsd")]
    public class DeletePreferenceRs
    {
        private string errorField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string error
        {
            get { return errorField; }
            set { errorField = value; }
        }
    }
}
