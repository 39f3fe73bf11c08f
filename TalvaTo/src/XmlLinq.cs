/*
 * Extension helpers that read and write child values of LINQ to XML elements, falling back to a
 * default when a child or XPath match is missing. Most of them catch every exception and return
 * the fallback, so a malformed XPath looks the same as an absent node. XPathLiteral quotes a value
 * for use inside an XPath expression, and ObjectToXElement turns an object into XML through
 * XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;

namespace TalvaTo
{
    public static class XmlLinq
    {
        
        /// <summary>
        /// Given an XElement and an XML child element name, If it exists, return the value. 
        /// If it doesn't exist, return the Default (or blank).
        /// </summary>
        public static string ReadXElement(this XElement Element, string ElementName, string Default = "")
        {
            string retval = Default;

            try
            {
                // Matches on local name only, so a namespaced child still matches. No match gives
                // null and .Value throws, while two or more matches make SingleOrDefault throw;
                // either way, Default is returned.
                retval = Element.Elements().Where(x => x.Name.LocalName == ElementName).SingleOrDefault().Value;
            }
            catch
            {
                // On exception, no need to do nothing as the variable is already preset.
            }

            return retval;
        }
        public static string ReadXPath(this XElement xElement, string xPath, string Default = "")
        {
            string sResult;
            try
            {
                // A path that begins with '/', this element's own name and '/' is passed to
                // ReplaceFirst together with './' before evaluation against xElement.
                if (xPath.StartsWith(string.Format("/{0}/", xElement.Name.LocalName))) xPath = xPath.ReplaceFirst(string.Format("/{0}/", xElement.Name.LocalName), "./");
                // XPathEvaluate returns an object. A number, string or boolean result makes the
                // cast give null, so First throws; an empty node set also makes First throw. Both
                // cases end in Default.
                IEnumerable<object> oResult = xElement.XPathEvaluate(xPath) as IEnumerable<object>;

                // Only the first node is used, and text or other node kinds give Default.
                if (oResult.First() is XElement)
                    sResult = ((XElement)oResult.First()).Value;
                else if (oResult.First() is XAttribute)
                    sResult = ((XAttribute)oResult.First()).Value;
                else
                    sResult = Default;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                sResult = Default;
            }
            return sResult;
        }

        /// <summary>
        /// Evaluates the same way as ReadXPath but reports success through the return value; Result
        /// stays null on every false return.
        /// </summary>
        public static bool TryReadXPath(this XElement xElement, string xPath, out string Result )
        {
            Result = null;

            try
            {
                if (xPath.StartsWith(string.Format("/{0}/", xElement.Name.LocalName))) xPath = xPath.ReplaceFirst(string.Format("/{0}/", xElement.Name.LocalName), "./");
                IEnumerable<object> oResult = xElement.XPathEvaluate(xPath) as IEnumerable<object>;

                if (oResult.First() is XElement)
                    Result = ((XElement)oResult.First()).Value;
                else if (oResult.First() is XAttribute)
                    Result = ((XAttribute)oResult.First()).Value;
                else 
                    return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Not an extension method. XPathSelectElement returns null when nothing matches, so .Value
        /// throws and Default is used. Each step is logged through Debug.LogWrite, which writes
        /// only after Debug.EnableLogging.
        /// </summary>
        public static string XReadXPath(XElement XElement, string XPath, string Default = "")
        {
            Debug.LogWrite("ReadXPath(" + XElement.Name.LocalName + ", " + XPath + ", " + Default + ") start.");
            string rVal = Default;

            try
            {
                rVal = XElement.XPathSelectElement(XPath).Value;
                Debug.LogWrite("XPath found.");
            }
            catch
            {
                rVal = Default;
                Debug.LogWrite("XPath not found.");
            }

            Debug.LogWrite("ReadXPath() done: " + rVal);
            return rVal;
        }
        public static string TryGetElementValue(this XElement XElement, XName ElementName, string DefaultValue = null)
        {
            return XElement.GetElementValueOrDefault(ElementName, DefaultValue);
        }
        public static string GetElementValueOrDefault(this XElement XElement, XName ElementName, string DefaultValue = null)
        {
            try
            {
                // Element needs the full XName, namespace included, unlike ReadXElement's
                // local-name match. A missing child gives null, .Value throws, and DefaultValue is
                // returned.
                return XElement.Element(ElementName).Value;
            }
            catch
            {
                return DefaultValue;
            }
        }
        /// <summary>
        /// The child's value converted to the type of DefaultValue (invariant culture), or
        /// DefaultValue when the child is missing or does not convert.
        /// </summary>
        public static T GetElementValueOrDefault<T>(this XElement XElement, XName ElementName, T DefaultValue)
        {
            try
            {
                // T comes from DefaultValue. '42' with default 0 gives 42, while '3.5' with
                // default 0 fails to convert to int and returns 0.
                return (T)Convert.ChangeType(XElement.Element(ElementName).Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return DefaultValue;
            }
        }
        /// <summary>
        /// Sets the child's value, or adds the child when it is missing. A value that is an element
        /// is added beside the child's other elements, so RATES can hold both ACTUAL and LIST.
        /// </summary>
        public static void SetOrAddElementValue(this XElement XElement, XName ElementName, object DefaultValue = null)
        {
            try
            {
                // An existing child has its content replaced by a non-element value; an element
                // value is appended to that child instead.
                if (DefaultValue is XElement) XElement.Element(ElementName).Add(DefaultValue);
                else XElement.Element(ElementName).ReplaceNodes(DefaultValue);
            }
            catch
            {
                // A missing child makes Element return null, so the calls above throw and this
                // line adds a child holding DefaultValue. A null value gives an empty child.
                XElement.Add(new XElement(ElementName, DefaultValue));
            }
        }
        public static XElement ObjectToXElement(Object Object)
        {
            XElement Element = null;
            using (var stringWriter = new StringWriter())
            {
                // Serializes with the object's runtime type, and a null Object throws here.
                var serializer = new XmlSerializer(Object.GetType());
                serializer.Serialize(stringWriter, Object);
                Element = XElement.Parse(stringWriter.ToString());
            }

            return Element;
        }




        /// <summary>Builds an XPath string literal for the given value.</summary>
        public static string XPathLiteral(string Value)
        {
            Value = Value ?? "";
            // Prefers single quotes, then double quotes. When both kinds occur, it splits on the
            // apostrophes into concat, so It's "x" becomes concat('It',"'",'s "x"'). A null value
            // becomes ''.
            if (!Value.Contains("'")) return "'" + Value + "'";
            if (!Value.Contains("\"")) return "\"" + Value + "\"";
            return "concat('" + Value.Replace("'", "',\"'\",'") + "')";
        }
    }
}
