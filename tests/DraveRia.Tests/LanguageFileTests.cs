/*
 * Collects every literal key passed to GetLanuageString in the src folder. It then checks that
 * each language listed in Language/Lang.ini, except English, has a .lng file whose [Language]
 * section gives each key a non-empty value.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using TalviVel;
using Xunit;

namespace DraveRia.Tests
{
    public class LanguageFileTests
    {
        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so src is found two
        /// folders up from it whatever the working directory is.
        /// </summary>
        private static string Src([CallerFilePath] string testFile = "")
        {
            return Path.Combine(Path.GetDirectoryName(testFile), "..", "..", "src");
        }

        [Fact]
        public void EveryListedLanguageHasEveryCaptionTheCodeAsksFor()
        {
            List<string> keys = new List<string>();
            foreach (string file in Directory.GetFiles(Src(), "*.cs"))
            {
                // Only calls whose first argument is a string literal are matched, so a key passed
                // in a variable is not collected.
                foreach (Match match in Regex.Matches(File.ReadAllText(file), "GetLanuageString\\(\\s*\"([^\"]+)\""))
                {
                    keys.Add(match.Groups[1].Value);
                }
            }
            // This fails when the regex found nothing, for example if src was resolved to the
            // wrong folder.
            Assert.Contains("Version", keys);

            GetIniFile list = new GetIniFile(Path.Combine(Src(), "Language", "Lang.ini"));
            int count = list.GetIntValue("List", "Count", 1);
            // A missing Lang.ini gives the default 1, so that case fails here.
            Assert.True(count > 1);
            for (int i = 0; i < count; i++)
            {
                string language = list.GetStrValue("List", (i + 1).ToString(), "English");
                // A missing numbered entry also falls back to "English" and is skipped.
                if (language == "English")
                {
                    continue;
                }
                string path = Path.Combine(Src(), "Language", language + ".lng");
                Assert.True(File.Exists(path), language + ".lng is missing");
                GetIniFile lng = new GetIniFile(path);
                foreach (string key in keys)
                {
                    // An empty default makes a missing key and an empty value fail alike.
                    Assert.True(lng.GetStrValue("Language", key, "") != "", key + " is missing from " + language + ".lng");
                }
            }
        }
    }
}
