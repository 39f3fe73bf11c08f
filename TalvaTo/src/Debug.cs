/*
 * Holds a process-wide debug log. After EnableLogging stores a writer, LogWrite forwards text to
 * Log.Write at Debug level; before that, it does nothing.
 */
using System.IO;

namespace TalvaTo
{
    public class Debug
    {
        public static bool Enabled = false;
        public static StreamWriter SwDebug;
        public static void EnableLogging(StreamWriter SW)
        {
                SwDebug = SW;
                Enabled = true;
        }

        public static void LogWrite(string LogText, bool IncludeTimeStamp = true)
        {
            if (Enabled)
                Log.Write(SwDebug, LogText, Log.Level.Debug, IncludeTimeStamp);
        }

    }

}
