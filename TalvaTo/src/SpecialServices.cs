/*
 * Provides a public class with a static Show method that takes no arguments and returns nothing.
 */
namespace TalvaTo
{
    public class SpecialServices
    {
        public static void Show()
        {
        }
    }
}
