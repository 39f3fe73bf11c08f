namespace TalvaTo
{
    public static class StringTools
    {
        public static bool NullOrEmpty(this string Text)
        {
            return string.IsNullOrEmpty(Text);
        }

        /// <summary>
        /// Text cut to MaxLength characters for logging: the head, the Ellipsis ("..." by default),
        /// the last TailLength characters when TailLength is above 0, and with ShowLength the full
        /// length. Text no longer than MaxLength comes back whole.
        /// </summary>
        public static string Abbreviate(this string Text, int MaxLength, int TailLength = -1, string Ellipsis = null, bool ShowLength = false)
        {
            if (Text == null || Text.Length <= MaxLength) return Text;
            string tail = TailLength > 0 ? Text.Substring(Text.Length - System.Math.Min(TailLength, Text.Length)) : "";
            return Text.Substring(0, MaxLength) + (Ellipsis ?? "...") + tail + (ShowLength ? $" ({Text.Length} characters)" : "");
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
