using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TalvaTo
{
    /// <summary>
    /// Managed reader and writer of ini files: "[Section]" lines, "Key=Value" lines and ";"
    /// comments. Section and key names match case-insensitively. Size is the buffer size the
    /// caller allows, so a value or name list is cut to Size - 1 characters.
    /// </summary>
    public static class Ini
    {
        public static string Read(this string IniFile, string Section, string Key, string Default = null, int Size = 2048)
        {
            string value = Default;
            foreach (var entry in Entries(IniFile, Section))
            {
                if (entry.Key.Equals(Key, StringComparison.OrdinalIgnoreCase))
                {
                    value = entry.Value;
                    break;
                }
            }
            if (value != null && Size > 0 && value.Length > Size - 1) value = value.Substring(0, Size - 1);
            return value;
        }

        /// <summary>
        /// Reads the key and, when it is missing, writes Default to the file and returns it.
        /// </summary>
        public static string ReadAndInit(this string IniFile, string Section, string Key, string Default = "", int Size = 2048)
        {
            string value = Read(IniFile, Section, Key, null, Size);
            if (value != null) return value;
            Write(IniFile, Section, Key, Default);
            return Default;
        }

        /// <summary>
        /// A null Value removes the key; a null Key removes the whole section. The file and the
        /// section are created when missing.
        /// </summary>
        public static void Write(this string IniFile, string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(IniFile) ? File.ReadAllLines(IniFile).ToList() : new List<string>();
            int start = lines.FindIndex(X => SectionName(X) != null && SectionName(X).Equals(Section, StringComparison.OrdinalIgnoreCase));
            int end = start < 0 ? -1 : lines.FindIndex(start + 1, X => SectionName(X) != null);
            if (end < 0) end = lines.Count;

            if (Key == null)
            {
                if (start >= 0) lines.RemoveRange(start, end - start);
            }
            else
            {
                if (start < 0 && Value == null) return;
                if (start < 0)
                {
                    lines.Add($"[{Section}]");
                    start = lines.Count - 1;
                    end = lines.Count;
                }
                int keyLine = -1;
                for (int i = start + 1; i < end && keyLine < 0; i++)
                    if (KeyName(lines[i]) != null && KeyName(lines[i]).Equals(Key, StringComparison.OrdinalIgnoreCase)) keyLine = i;

                if (Value == null)
                {
                    if (keyLine >= 0) lines.RemoveAt(keyLine);
                }
                else if (keyLine >= 0)
                    lines[keyLine] = $"{Key}={Value}";
                else
                {
                    // After the last non-blank line of the section.
                    int insertAt = end;
                    while (insertAt > start + 1 && lines[insertAt - 1].Trim().Length == 0) insertAt--;
                    lines.Insert(insertAt, $"{Key}={Value}");
                }
            }
            File.WriteAllLines(IniFile, lines);
        }

        /// <summary>
        /// Section names in file order, or null when the file does not exist.
        /// </summary>
        public static string[] GetSections(this string IniFile, int Size = 32767)
        {
            if (!File.Exists(IniFile)) return null;
            return Fit(File.ReadAllLines(IniFile).Select(SectionName).Where(X => X != null), Size);
        }

        public static string GetSectionsAsString(this string IniFile, string Separator = ";")
        {
            return string.Join(Separator, GetSections(IniFile) ?? new string[0]);
        }

        /// <summary>
        /// Key names of the section in file order; empty when the file or section is missing.
        /// </summary>
        public static string[] GetKeys(this string IniFile, string Section, int Size = 32767)
        {
            return Fit(Entries(IniFile, Section).Select(X => X.Key), Size);
        }

        public static List<string> GetKeysList(this string IniFile, string Section)
        {
            return GetKeys(IniFile, Section).ToList();
        }

        private static IEnumerable<KeyValuePair<string, string>> Entries(string IniFile, string Section)
        {
            if (!File.Exists(IniFile)) yield break;
            bool inSection = false;
            foreach (string line in File.ReadAllLines(IniFile))
            {
                string section = SectionName(line);
                if (section != null)
                    inSection = section.Equals(Section, StringComparison.OrdinalIgnoreCase);
                else if (inSection && KeyName(line) != null)
                {
                    string value = line.Substring(line.IndexOf('=') + 1).Trim();
                    if (value.Length > 1 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                        value = value.Substring(1, value.Length - 2);
                    yield return new KeyValuePair<string, string>(KeyName(line), value);
                }
            }
        }

        private static string SectionName(string Line)
        {
            Line = Line.Trim();
            if (Line.StartsWith("[") && Line.EndsWith("]")) return Line.Substring(1, Line.Length - 2).Trim();
            return null;
        }

        private static string KeyName(string Line)
        {
            string trimmed = Line.Trim();
            if (trimmed.StartsWith(";") || trimmed.StartsWith("#") || !trimmed.Contains("=")) return null;
            return trimmed.Substring(0, trimmed.IndexOf('=')).Trim();
        }

        /// <summary>
        /// Keeps the names that fit a buffer of Size characters, each name ended by a null.
        /// </summary>
        private static string[] Fit(IEnumerable<string> Names, int Size)
        {
            var result = new List<string>();
            int used = 0;
            foreach (string name in Names)
            {
                used += name.Length + 1;
                if (used > Size - 1) break;
                result.Add(name);
            }
            return result.ToArray();
        }
    }
}
