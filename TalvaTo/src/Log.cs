using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace TalvaTo
{
	public class Log
	{
		/// <summary>
		/// Declared in increasing verbosity.
		/// </summary>
		public enum Level { None, Fatal, Error, Info, Warn, Debug, All };
		public static void Write(StreamWriter swLog, string sLogText, Log.Level LogLevel = Log.Level.Debug, bool IncludeTimestamp = true)
		{
			// Local time to the millisecond. The writer is not flushed here.
			if (IncludeTimestamp) sLogText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + sLogText;
			swLog.WriteLine(sLogText);
		}//end Write(StreamWriter swLog, string sLogText, Log.Level LogLevel = Log.Level.Debug, bool IncludeTimestamp = true)

		public static void WriteSqlCommand(StreamWriter SWLog, SqlCommand SqlCmd)
		{
			Log.Write(SWLog, SqlCmd.CommandText, Log.Level.Debug);
			foreach (SqlParameter Param in SqlCmd.Parameters) Log.Write(SWLog, "\t" + Param.ParameterName + "=" + Param.Value.ToString(), Log.Level.Debug, false);
		}//end WriteSqlCommand(StreamWriter SWLog, SqlCommand SqlCmd)

		/// <summary>
		/// Logs only the row the reader is on, so Read must already have returned true.
		/// </summary>
		public static void WriteSqlRecordSet(StreamWriter SWLog, SqlDataReader SqlDR)
		{
			Log.Write(SWLog, "Results:", Log.Level.Debug);
			for (int i = 0; i < SqlDR.FieldCount; i++) Log.Write(SWLog, "\t" + SqlDR.GetName(i) + "=" + SqlDR.GetValue(i).ToString(), Log.Level.Debug, false);
		}//end WriteSqlRecordSet(StreamWriter SWLog, SqlCommand SqlCmd)

	}//end class Log
}//end namespace
