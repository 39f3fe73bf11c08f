using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;
using System.Drawing;

namespace TalvaTo
{
	/// <summary>
	/// Static helpers. Several are extension methods on string and Assembly.
	/// </summary>
	public static class Misc
	{
		public const StringComparison CaseInsensitive = StringComparison.OrdinalIgnoreCase;
		public static readonly StringComparer CaseInsensitive2 = StringComparer.OrdinalIgnoreCase;

		/// <summary>
		/// Adds one AssemblyResolve handler for each embedded resource ending in ".dll", matched
		/// case-insensitively. Each handler answers only requests whose simple name matches its
		/// resource and loads it once. Resource names come from the given assembly, but the
		/// bytes are read from the executing assembly.
		/// </summary>
		public static void ResolveEmbeddedDlls(this Assembly assembly)
		{
			foreach (string DllName in assembly.GetManifestResourceNames().Where(X => Path.GetExtension(X).Equals(".dll", StringComparison.CurrentCultureIgnoreCase)))
			{
				Console.WriteLine(DllName);
				Assembly Loaded = null;
				AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
				{
					if (!NamesAssembly(DllName, args)) return null;
					if (Loaded != null) return Loaded;
					Console.WriteLine("Resolving assemby {0}...", DllName);
					using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DllName))
					{
						byte[] assemblyData = new byte[stream.Length];
						stream.Read(assemblyData, 0, assemblyData.Length);
						Console.WriteLine("Done.");
						Loaded = Assembly.Load(assemblyData);
						return Loaded;
					}
				};
			}
		}//end ResolveEmbeddedDlls(Assembly embeddedDll)

		/// <summary>
		/// The handler answers only requests whose simple name matches this resource. It must be
		/// registered before the runtime first fails to find the assembly.
		/// </summary>
		public static void EmbedDll(string DllName)
		{
			AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
			{
				if (!NamesAssembly(DllName, args)) return null;
				using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DllName))
				{
					byte[] assemblyData = new byte[stream.Length];
					stream.Read(assemblyData, 0, assemblyData.Length);
					return Assembly.Load(assemblyData);
				}
			};
		}//end EmbedDll(string DllName)

		/// <summary>
		/// True when the resource is the requested assembly's "name.dll", alone or after a namespace
		/// prefix, matched case-insensitively.
		/// </summary>
		internal static bool NamesAssembly(string DllName, ResolveEventArgs args)
		{
			string Wanted = new AssemblyName(args.Name).Name + ".dll";
			return DllName.Equals(Wanted, StringComparison.OrdinalIgnoreCase) || DllName.EndsWith("." + Wanted, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The last two characters are the state. The rest, trimmed and with one trailing comma
		/// removed, is the city: "Springfield, IL " gives ["Springfield", "IL"]. Input shorter than
		/// two characters after trimming throws ArgumentOutOfRangeException.
		/// </summary>
		public static string[] SplitCityState(string CityStateString)
		{
			string[] CityState = new string[2];
			CityStateString = CityStateString.Trim();
			CityState[1] = CityStateString.Substring(CityStateString.Length - 2);
			CityState[0] = CityStateString.Substring(0, CityStateString.Length - 2).Trim();
			if (CityState[0].EndsWith(",")) CityState[0] = CityState[0].Substring(0, CityState[0].Length - 1).Trim();
			return CityState;
		}//end SplitCityState(string CityStateString)

		/// <summary>
		/// Extension is passed without the dot. If "out.txt" and "out(1).txt" both exist, this
		/// returns the path for "out(2).txt".
		/// </summary>
		public static string GetNextFileName(string Path, string Filename, string Extension)
		{
			int i = 0;
			string strParam = "";
			while (File.Exists(Path + "\\" + Filename + strParam + "." + Extension))
				strParam = "(" + (i += 1).ToString().Trim() + ")";
			return System.IO.Path.Combine(Path, Filename + strParam + "." + Extension);
		}//end GetNextFileName()

		/// <summary>
		/// Shorter text is returned whole. A negative MaxLength throws.
		/// </summary>
		public static string Truncate(this string Text, int MaxLength)
		{
			return Text.Substring(0, Math.Min(Text.Length, MaxLength));
		}//end Truncate(this string Text, int MaxLength)

		public static string CondenseSpaces(this string Text)
		{
			while(Text.Contains("  ")) Text = Text.Replace("  ", " ");
			return Text;
		}//end CondenseSpaces(this string Text)

		public static void LogSqlCommand(StreamWriter SWLog, SqlCommand SqlCmd)
		{
			Log.Write(SWLog, SqlCmd.CommandText, Log.Level.Debug);
			// Parameter lines skip the timestamp so they sit under the command text. A parameter
			// whose Value is null throws; DBNull.Value prints as empty.
			foreach (SqlParameter Param in SqlCmd.Parameters) Log.Write(SWLog, "\t" + Param.ParameterName + "=" + Param.Value.ToString(), Log.Level.Debug, false);
		}//end LogSqlCommand(StreamWriter SWLog, SqlCommand SqlCmd)

		public enum WindowsOSType {Desktop, Server, Both};
		/// <summary>Returns a descriptive Windows OS versoin name based on the OS version number</summary>
		/// <param name="WindowsVersionNumber">The OS Version number as a string</param>
		/// <param name="OSType">An enumerated type indicating whether to return the short name for a desktop, server (ex. Windows Server instead of Windows 7), or a slash delineated combined name.</param>
		/// <returns>A string containing the version name (such as "Windows 7").  If the name is unknown, "Unknown Windows version [x.x]" is returned where x.x is the given version parameter.</returns>
		public static string GetWindowsVersion(string WindowsVersionNumber, WindowsOSType OSType = WindowsOSType.Desktop)
		{
			ulong VersionNumber = FileFunctions.Version_ToULong(WindowsVersionNumber);
			bool ServerAlreadyAdded = false;
			// Each range includes its lower version and excludes the next minor version.
			if (VersionNumber >= FileFunctions.Version_ToULong("10.0") && VersionNumber < FileFunctions.Version_ToULong("10.1"))
				switch (OSType)
				{
					case WindowsOSType.Both: return "Windows 10 / Server 2016";
					case WindowsOSType.Server: return "Windows Server 2016";
					default: return "Windows 10";
				}
			else if (VersionNumber >= FileFunctions.Version_ToULong("6.3") && VersionNumber < FileFunctions.Version_ToULong("6.4"))
				switch (OSType)
				{
					case WindowsOSType.Both: return "Windows 8.1 / Server 2012R2";
					case WindowsOSType.Server: return "Windows Server 2012R2";
					default: return "Windows 8.1";
				}
			else if (VersionNumber >= FileFunctions.Version_ToULong("6.2") && VersionNumber < FileFunctions.Version_ToULong("6.3"))
				switch (OSType)
				{
					case WindowsOSType.Both: return "Windows 8 / Server 2012";
					case WindowsOSType.Server: return "Windows Server 2012";
					default: return "Windows 8";
				}
			else if (VersionNumber >= FileFunctions.Version_ToULong("6.1") && VersionNumber < FileFunctions.Version_ToULong("6.2"))
				switch (OSType)
				{
					case WindowsOSType.Both: return "Windows 7 / Server 2008R2";
					case WindowsOSType.Server: return "Windows Server 2008R2";
					default: return "Windows 7";
				}
			else if (VersionNumber >= FileFunctions.Version_ToULong("6.0") && VersionNumber < FileFunctions.Version_ToULong("6.1"))
				switch (OSType)
				{
					case WindowsOSType.Both: return "Windows Vista / Server 2008";
					case WindowsOSType.Server: return "Windows Server 2008";
					default: return "Windows Vista";
				}
			else if (VersionNumber >= FileFunctions.Version_ToULong("5.2") && VersionNumber < FileFunctions.Version_ToULong("5.3"))
				switch (OSType)
				{
					case WindowsOSType.Both: return "Windows XP / Server 2013";
					case WindowsOSType.Server: return "Windows Server 2013";
					default: return "Windows XP";
				}
			else if (VersionNumber >= FileFunctions.Version_ToULong("5.1") && VersionNumber < FileFunctions.Version_ToULong("5.2")) return "Windows XP";
			else if (VersionNumber >= FileFunctions.Version_ToULong("5.0") && VersionNumber < FileFunctions.Version_ToULong("5.1")) return "Windows 2000";
			else return "Unknown Windows version [" + WindowsVersionNumber + "]";
		}//end GetWindowsVersion(int OSVersionNumber)

		///<summary>Converts a hexidecimal color string ("#FFFFFF") to a .NET color</summary>
		public static Color GetColorFromString(string sColor)
		{
			if (sColor.StartsWith("#"))
			{
				// Alpha is forced to FF by prefixing, so "#336699" becomes opaque 0xFF336699. Six
				// hex digits are expected. Strings without "#" go to Color.FromName, which does
				// not throw on unknown names.
				return Color.FromArgb(int.Parse("FF" + sColor.Substring(1), System.Globalization.NumberStyles.HexNumber));
			}
			else
				return Color.FromName(sColor);
		}//end GetColorFromString(string sColor)

		public static string DigitsOnly(this string sText)
		{
			// \d also matches non-ASCII Unicode decimal digits.
			System.Text.RegularExpressions.Regex Rgx = new System.Text.RegularExpressions.Regex(@"[^\d]");
			return Rgx.Replace(sText, "");
		}//end DigitsOnly(string sText)

		/// <summary>
		/// Ordered selections of length distinct items: [1,2,3] with length 2 gives six sequences.
		/// Items are excluded by Equals, so repeated values never appear together. length must be
		/// at least 1, because lower values never reach the base case.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> GetPermutations<T>(IEnumerable<T> list, int length)
		{
			if (length == 1) return list.Select(t => new T[] { t });
			return GetPermutations(list, length - 1).SelectMany(t => list.Where(e => !t.Contains(e)), (t1, t2) => t1.Concat(new T[] { t2 }));
		}//end GetPermutations<T>(IEnumerable<T> list, int length)

		public static string ReplaceFirst(this string text, string search, string replace)
		{
			// IndexOf(string) compares culture-sensitively. An empty search matches at 0, so
			// replace is prepended.
			int pos = text.IndexOf(search);
			if (pos < 0)
			{
				return text;
			}
			return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
		}//end ReplaceFirst(this string text, string search, string replace)

	}//end class Misc
}//end namespace
