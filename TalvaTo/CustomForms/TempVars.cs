using System.Xml.Linq;

namespace TalvaTo.CustomForms
{
    /// <summary>
    /// One slot of scratch values. A struct, so an array of them is usable as soon as it is
    /// created, and its fields can be passed as out arguments.
    /// </summary>
    public struct TempVars
    {
        public int Int;
        public string Str;
        public decimal Dec;
        public XElement Xml;
        public object Obj;
        public bool Bool;
    }
}
