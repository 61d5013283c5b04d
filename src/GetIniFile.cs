using System;
using System.Collections.Generic;
using System.IO;

namespace TalviVel
{
    /// <summary>
    /// Reads an INI file, UTF-8 or UTF-16 with a byte order mark. Sections and keys match whatever
    /// their case, and lines starting with ';' are comments. A missing file, section or key gives
    /// the default.
    /// </summary>
    public class GetIniFile : IDisposable
    {
        protected List<string> Lines = new List<string>();

        public GetIniFile(string path)
        {
            if (File.Exists(path))
            {
                Lines.AddRange(File.ReadAllLines(path));
            }
        }

        public string GetStrValue(string section, string key, string defaultValue)
        {
            int sectionEnd;
            int index = FindKey(section, key, out sectionEnd);
            if (index < 0)
            {
                return defaultValue;
            }
            return Lines[index].Substring(Lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// A value that is not a number gives the default.
        /// </summary>
        public int GetIntValue(string section, string key, int defaultValue)
        {
            int value;
            if (int.TryParse(GetStrValue(section, key, string.Empty), out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the line of the first key of that name in the section, or -1. sectionEnd is the
        /// section's last header or key line, or -1 when the section is missing.
        /// </summary>
        protected int FindKey(string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < Lines.Count; i++)
            {
                string line = Lines[i].Trim();
                if (line.StartsWith("[") && line.IndexOf(']') > 0)
                {
                    inSection = string.Equals(line.Substring(1, line.IndexOf(']') - 1).Trim(), section, StringComparison.OrdinalIgnoreCase);
                }
                else if (!inSection || line.StartsWith(";") || line.IndexOf('=') < 0)
                {
                    continue;
                }
                else if (string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
                if (inSection)
                {
                    sectionEnd = i;
                }
            }
            return -1;
        }

        public void Dispose()
        {
            Lines.Clear();
        }
    }
}
