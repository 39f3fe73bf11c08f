namespace TalvaTo
{
    public static class XML
    {
        public static string GetXmlFromObject(this object Object)
        {
            return XmlLinq.ObjectToXElement(Object).ToString();
        }
    }
}
