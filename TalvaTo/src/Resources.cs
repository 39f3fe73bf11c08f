/*
 * Helpers for embedded resources in an Assembly. One looks up a manifest resource name ignoring
 * case and opens it. The other reads that resource as text and turns a missing name into an
 * exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TalvaTo
{
    public static class Resources
    {
        /// <summary>
        /// Opens the embedded resource whose name matches ResourceName ignoring case; null when
        /// there is none.
        /// </summary>
        public static Stream GetManifestResourceStream_CaseInsensitive(this Assembly Assembly, string ResourceName)
        {
            // When several names differ only in case, FirstOrDefault takes the first one
            // GetManifestResourceNames lists.
            string name = Assembly.GetManifestResourceNames().FirstOrDefault(X => X.Equals(ResourceName, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : Assembly.GetManifestResourceStream(name);
        }

        public static string ResourceFileToString(this Assembly Assembly, string ResourceName)
        {
            using (Stream stream = GetManifestResourceStream_CaseInsensitive(Assembly, ResourceName))
            {
                if (stream == null) throw new FileNotFoundException($"Resource not found: {ResourceName}");
                // StreamReader's default encoding is UTF-8, with byte-order-mark detection.
                using (StreamReader reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }
}
