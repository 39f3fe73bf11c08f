using System;
using System.Text;

namespace TalvaTo
{
	public static class Base64
	{
		/// <summary>
		/// Decode a Base64-encoded byte array.
		/// </summary>
		/// <param name="Base64String">String containing the characters of the Base64-encoded byte array.</param>
		/// <returns>Returns the byte array created by decoding Base64-encoded bytes.</returns>
		public static byte[] Decode(string Base64String)
		{
			// Invalid or null input is reported on the console and yields null rather than an
			// exception, so callers must check for null.
			try {
				byte[] urlDecodeBytes = System.Convert.FromBase64String(Base64String);
				return urlDecodeBytes;
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Decodes Base64 text into the UTF-8 string it encodes; null when it is not Base64.
		/// </summary>
		public static string DecodeToString(this string Base64String)
		{
			byte[] bytes = Decode(Base64String);
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}

		/// <summary>
		/// Encodes a byte array with Base64-encoding.
		/// </summary>
		/// <param name="DataToEncode">Input byte[] which contains the data to encode.</param>
		/// <returns>Returns a string containing the Base64-encoded output.</returns>
		public static string Encode(byte[] DataToEncode)
		{
			// Null input throws ArgumentNullException.
			return System.Convert.ToBase64String(DataToEncode);
		}

		/// <summary>
		/// Encodes a string with Base64-encoding, converting the string into an ASCII byte array before encoding.
		/// Returns the result as a string.
		/// </summary>
		/// <param name="StringToEncode">String of data to encode.</param>
		/// <returns>Returns a string containing the Base64-encoded output of the string.</returns>
		public static string Encode(string StringToEncode)
		{
			// ASCII turns each non-ASCII character into '?', so DecodeToString cannot give such
			// text back.
			byte[] stringBytes = System.Text.Encoding.ASCII.GetBytes(StringToEncode);
			return Encode(stringBytes);
		}
	}
}
