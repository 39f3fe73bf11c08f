using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace TalvaTo
{
    /// <summary>
    /// Fills "{{xpath}}" placeholders with the value the XPath selects in an XElement; a path
    /// that selects nothing leaves an empty string.
    /// </summary>
    public class Template
    {
        private static readonly Regex Placeholder = new Regex(@"\{\{(.+?)\}\}");

        public string Process(string Text, XElement Data)
        {
            if (Text == null) return null;
            return Placeholder.Replace(Text, M => Data.ReadXPath(M.Groups[1].Value.Trim(), ""));
        }
    }
}
