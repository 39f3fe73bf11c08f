/*
 * ShipDir always returns an empty string; the class holds nothing else.
 */
namespace TalvaTo
{
    public class Clippership
    {
        public static string ShipDir()
        {
            string RetVal = "";

            return RetVal;
        }

    }
}
