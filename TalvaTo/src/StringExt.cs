/*
 * Left returns at most the first Length characters, so 'abcdef'.Left(3) is 'abc'; shorter text
 * comes back whole.
 */
namespace TalvaTo
{
    public static class StringExt
    {
        public static string Left(this string Text, int Length)
        {
            if (Text.Length > Length)
                return Text.Substring(0, Length);
            else
                return Text;
        }

    }
}
