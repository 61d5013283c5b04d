using System.IO;

namespace TalviVel
{
    /// <summary>
    /// Changes keys of an INI file and writes it back, keeping every other section and key as read.
    /// </summary>
    public class SetInifile : GetIniFile
    {
        private string path;

        public SetInifile(string path) : base(path)
        {
            this.path = path;
        }

        /// <summary>
        /// Replaces the key's value, or adds the key, and the section when it is missing.
        /// </summary>
        public void SetStrValue(string section, string key, string value)
        {
            int sectionEnd;
            int index = FindKey(section, key, out sectionEnd);
            if (index >= 0)
            {
                Lines[index] = key + "=" + value;
            }
            else if (sectionEnd >= 0)
            {
                Lines.Insert(sectionEnd + 1, key + "=" + value);
            }
            else
            {
                Lines.Add("[" + section + "]");
                Lines.Add(key + "=" + value);
            }
        }

        /// <summary>
        /// Writes the file, creating it when missing.
        /// </summary>
        public void UpdateFile()
        {
            File.WriteAllLines(path, Lines);
        }
    }
}
