namespace TalvaTo
{
    public static class StringTools
    {
        public static bool NullOrEmpty(this string Text)
        {
            return string.IsNullOrEmpty(Text);
        }

        /// <summary>
        /// The element at Index, or Default when the array is null or too short.
        /// </summary>
        public static T TryGet<T>(this T[] Array, int Index, T Default = default(T))
        {
            if (Array == null || Index < 0 || Index >= Array.Length) return Default;
            return Array[Index];
        }
    }
}
