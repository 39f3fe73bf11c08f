using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace TalvaTo
{
    public static class XML
    {
        public static string GetXmlFromObject(this object Object)
        {
            // A settings set (a dictionary) gives one element per key, holding its value's text.
            if (Object is IDictionary<string, object> Set)
                return new XElement(Object.GetType().Name, Set.Where(x => x.Value != null).Select(x => new XElement(XmlConvert.EncodeLocalName(x.Key), x.Value.ToString()))).ToString();
            return XmlLinq.ObjectToXElement(Object).ToString();
        }
    }
}
