/*
 * Parses date strings by trying the general culture-aware formats first and then falling back to a
 * compact eight-digit year-month-day form.
 */
using System;

namespace TalvaTo
{
	public static class DateTimeTools
	{
		public static bool TryParseDateString(string DateString, out DateTime Date)
		{
			Date = DateTime.MinValue;
			// If the general parse fails, the exact "yyyyMMdd" pattern is tried with en-US rules;
			// when both fail, Date is left at DateTime.MinValue and false is returned.
			if (DateTime.TryParse(DateString, out Date)) return true;
			else if (DateTime.TryParseExact(DateString, "yyyyMMdd", new System.Globalization.CultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out Date)) return true;
			else return false;
		}

		/// <summary>
		/// The date the string holds (as TryParseDateString reads it), or Default.
		/// </summary>
		public static DateTime ParseDateString(string DateString, DateTime Default)
		{
			// Default comes back whenever both parse attempts fail, null input included.
			return TryParseDateString(DateString, out DateTime Date) ? Date : Default;
		}
	}
}
