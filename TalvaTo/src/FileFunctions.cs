/*
 * Static, stateless helpers for free file names, folder timestamps, keeping paths inside folders,
 * cleaning names, packing version numbers, hashing and copying streams. Version_ToString reverses
 * Version_ToULong only when the latter used its default group maximum of 65535, because the
 * decoder always works in base 65536.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace TalvaTo
{
    public static class FileFunctions
    {
        /// <summary>
        /// Ge tthe next available filename that does not already exist in the specified path
        /// </summary>
        /// <param name="FileFullPath">Existing file to use as the base name and extension</param>
        /// <returns>Full path and filename</returns>
        public static string GetNextFileName(string FileFullPath, bool ReturnFullPath = true, bool IncludeExtension = true)
        {
            // Splits the path into folder, base name and extension and defers to the five-argument
            // overload. For example, a path to report.txt makes it try report.txt, then
            // report(1).txt, and so on in that folder.
            return GetNextFileName(Path.GetDirectoryName(FileFullPath),
                Path.GetFileNameWithoutExtension(FileFullPath), Path.GetExtension(FileFullPath), ReturnFullPath, IncludeExtension);
        }

        /// <summary>
        /// Scans only the folder itself, not subfolders, comparing last-write times. It returns
        /// null when nothing matches the mask.
        /// </summary>
        public static DateTime? GetOldestFileTime(string Directory, string Mask = "*.*")
        {
            DateTime? tOldestFileTime = null;

            foreach (string f in System.IO.Directory.GetFiles(Directory, Mask))
            {
                DateTime tTimestamp = File.GetLastWriteTime(f);
                if (tOldestFileTime == null)
                    tOldestFileTime = tTimestamp;
                else
                {
                    if (tTimestamp < tOldestFileTime)
                        tOldestFileTime = tTimestamp;
                }
            }

            return tOldestFileTime;
        }

        /// <summary>
        /// Mirrors GetOldestFileTime but keeps the latest last-write time, and gives null when
        /// nothing matches.
        /// </summary>
        public static DateTime? GetNewestFileTime(string Directory, string Mask = "*.*")
        {
            DateTime? tNewestFileTime = null;

            foreach (string f in System.IO.Directory.GetFiles(Directory, Mask))
            {
                DateTime tTimestamp = File.GetLastWriteTime(f);
                if (tNewestFileTime == null)
                    tNewestFileTime = tTimestamp;
                else
                {
                    if (tTimestamp > tNewestFileTime)
                        tNewestFileTime = tTimestamp;
                }
            }

            return tNewestFileTime;
        }

        /// <summary>
        /// Ge tthe next available filename that does not already exist in the specified path
        /// </summary>
        /// <param name="Path">Directory path</param>
        /// <param name="FilenameOnly">Filename without extension</param>
        /// <param name="Extension">Extension used for file</param>
        /// <returns>Full path and filename</returns>
        public static string GetNextFileName(string Path, string FilenameOnly, string Extension, bool ReturnFullPath = true, bool IncludeExtension = true)
        {
            // An extension without a leading dot gets one, so 'txt' and '.txt' behave the same. An
            // empty extension becomes '.', and a null one throws.
            if (!Extension.StartsWith("."))
                Extension = "." + Extension;

            int i = 0;
            string suffix = "";
            // Tries the plain name first, then (1), (2) and so on until no file exists. If
            // report.txt and report(1).txt are present, the suffix ends as (2).
            while (File.Exists(System.IO.Path.Combine(Path, FilenameOnly + suffix + Extension)))
            {
                suffix = "(" + (++i).ToString().Trim() + ")";
            }

            string rVal = FilenameOnly + suffix;
            if (IncludeExtension)
                rVal += Extension;

            // The two flags only shape the returned text; the existence check above always used
            // the folder and the extension.
            if (ReturnFullPath)
                rVal = System.IO.Path.Combine(Path, rVal);
            
            return rVal;

        }

        /// <summary>
        /// Returns FileFullPath when, once "." and ".." are resolved, it is one of the folders or lies inside one
        /// (empty folders are skipped); any other path throws.
        /// </summary>
        public static string KeepInFolder(string FileFullPath, params string[] Folders)
        {
            // Both sides are resolved with GetFullPath and end in exactly one separator, so a
            // folder matches itself and what lies under it, but not a sibling sharing its prefix.
            // A folder named Data accepts Data and files under it, but not Data2.
            string fullPath = Path.GetFullPath(FileFullPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Folders = Folders.Where(F => !string.IsNullOrEmpty(F)).ToArray();
            // The prefix comparison ignores case. If no non-empty folder is given, Any is false
            // and every path throws.
            if (!Folders.Any(F => fullPath.StartsWith(Path.GetFullPath(F).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))
                throw new UnauthorizedAccessException($"\"{FileFullPath}\" is outside the folders {string.Join(", ", Folders)}.");
            // Returns the argument as given, not the resolved full path.
            return FileFullPath;
        }

        // Use this extension method
        public static string ToValidFilename(this string Filename, string ReplaceString = "_")
        {
            // Replaces each character the platform forbids in file names, so a/b.txt becomes
            // a_b.txt; an empty ReplaceString simply removes them.
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                Filename = Filename.Replace(c.ToString(), ReplaceString);
            }

            return Filename;
        }

        public static ulong Version_ToULong(string FileVersion, object VersionMax = null)
        {
            Console.WriteLine("FileVersion_ToULong(" + FileVersion + ")");
            // Rules:
            // 1. A maximum of 4 groups, including the major version VersionMax ^ 3 = Major
            // 2. Major version has a maximum number, based on VersionMax ^ 2 = Minor
            // 3. Minor version has a maximum number, based on VersionMax ^ 1 = Build
            // 4. Build has a maximum number, based on VerisonMax ^ 0 = Revision

            // Parse version into groups
            string[] versions = FileVersion.Split(".".ToCharArray());

            // Get version max length to parse
            ulong lFileVersion;
            UInt16 version_max = 65535;
            // VersionMax may be any object whose text parses as UInt16. If parsing fails, TryParse
            // leaves version_max at 0, every group clamps to 0, and the result is 0.
            if (VersionMax != null) UInt16.TryParse(VersionMax.ToString(), out version_max);

            // Ensure each version is no larger than the max
            for (int i = 0; i < versions.Length; i++)
                versions[i] = Math.Min(ulong.Parse(versions[i]), (ulong)version_max).ToString();


            // Convert to an integer
            lFileVersion = UInt16.Parse(versions[0]) * Convert.ToUInt64(Math.Pow(version_max + 1, 3));
            // Missing groups add nothing, and groups after the fourth are clamped but never added.
            if (versions.Length > 1) lFileVersion += UInt16.Parse(versions[1]) * Convert.ToUInt64(Math.Pow(version_max + 1, 2));
            if (versions.Length > 2) lFileVersion += UInt16.Parse(versions[2]) * Convert.ToUInt64(Math.Pow(version_max + 1, 1));
            if (versions.Length > 3) lFileVersion += UInt16.Parse(versions[3]) * Convert.ToUInt64(Math.Pow(version_max + 1, 0));

            return lFileVersion;
        }

        /// <summary>
        /// Peels 16-bit groups off the low end, revision first, and prepends each one. A group is
        /// printed only when Format has an entry at its index, so the default three-entry format
        /// drops the revision and 281483566841860 becomes 1.2.3. Each entry is a numeric format
        /// string, so '00' prints 1 as 01.
        /// </summary>
        public static string Version_ToString(ulong FileVersion_ULong, string Format = "0.0.0")
        {
            string[] format = Format.Split(".".ToCharArray());

            UInt16 version;
            string rVal = "";
            for (int i=3; i >= 0; i--)
            {
                // Four rounds consume all 64 bits, so every group fits in a UInt16.
                version = Convert.ToUInt16(FileVersion_ULong % 65536);
                FileVersion_ULong -= version;
                FileVersion_ULong /= 65536;

                if (format.Count() > i)
                {
                    if (rVal.Length > 0) rVal = "." + rVal;
                    rVal = version.ToString(format[i]) + rVal;
                }
            }

            return rVal;
        }

        public enum HashType { MD5, SHA1 }

        /// <summary>
        /// Any value other than MD5 selects SHA-1.
        /// </summary>
        public static string Generate_Hash(string Filename, HashType Hashtype = HashType.SHA1, bool UseBase64 = false)
        {
            if (Hashtype == HashType.MD5)
                return MD5_Hash(Filename, UseBase64);
            else
                return SHA1_Hash(Filename, UseBase64);
        }

        /// <summary>
        /// Hashes the file's whole contents. The hex form is 40 uppercase characters with no
        /// separators, and the Base64 form is 28 characters.
        /// </summary>
        public static string SHA1_Hash(string filename, bool UseBase64 = false)
        {
            using (SHA1 sha = SHA1.Create())
            {
                using (FileStream fileStream = File.OpenRead(filename))
                {
                    byte[] hash = sha.ComputeHash(fileStream);
                    if (UseBase64)
                        return Convert.ToBase64String(hash);

                    var encHash = BitConverter.ToString(hash);
                    return encHash.Replace("-", "");
                }
            }
        }

        /// <summary>
        /// Gives the same output forms as SHA1_Hash, but as 32 uppercase hex characters or 24
        /// Base64 characters.
        /// </summary>
        public static string MD5_Hash(string filename, bool UseBase64 = false)
        {
            using (MD5 md5 = MD5.Create())
            {
                using (FileStream fileStream = File.OpenRead(filename))
                {
                    byte[] hash = md5.ComputeHash(fileStream);
                    if (UseBase64)
                        return Convert.ToBase64String(hash);

                    return BitConverter.ToString(hash).Replace("-", "");
                }
            }
        }
        /// <summary>
        /// Hashes the whole array; a null array makes ComputeHash throw.
        /// </summary>
        public static string MD5_Hash(byte[] Buffer, bool UseBase64 = false)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Buffer);
                if (UseBase64)
                    return Convert.ToBase64String(hash);

                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        /// <summary>
        /// Copies s.Length bytes one ReadByte at a time from the stream's current position, so a
        /// full copy needs a stream that reports Length and sits at position 0. The default
        /// FileMode.Create replaces an existing file.
        /// </summary>
        public static void WriteToFile(this Stream s, string FileName, FileMode fileMode = FileMode.Create)
        {
            FileStream outFile = new FileStream(FileName, fileMode);
            for (int i = 0; i < s.Length; i++)
                outFile.WriteByte((byte)s.ReadByte());
            outFile.Close();
        }

    }


}
