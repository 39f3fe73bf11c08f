namespace TalvaTo
{
    public static class XML
    {
        public static string GetXmlFromObject(object Object)
        {
            return XmlLinq.ObjectToXElement(Object).ToString();
        }
    }
}
