/*
 * Tests GetIniFile and SetInifile against real files in a temporary folder. xUnit builds a new
 * instance of this class for each test and disposes it afterwards, so each test gets a fresh empty
 * folder. The tests cover lookups that fall back to defaults, case-insensitive matching, skipped
 * comment lines, UTF-16 input and a write-then-read round trip.
 */
using System;
using System.IO;
using System.Text;
using TalviVel;
using Xunit;

namespace DraveRia.Tests
{
    public class IniFileTests : IDisposable
    {
        /// <summary>
        /// The "N" format is 32 hex digits without hyphens, so tests that run at the same time or
        /// one after another never share a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DraveRia.Tests." + Guid.NewGuid().ToString("N"));

        public IniFileTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes every file a test wrote into the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MissingFileGivesTheDefaults()
        {
            using (GetIniFile ini = new GetIniFile(Path.Combine(folder, "setting.ini")))
            {
                Assert.Equal("none", ini.GetStrValue("Gmail", "Account", "none"));
                Assert.Equal(30, ini.GetIntValue("Company", "Height", 30));
            }
        }

        [Fact]
        public void LookupsIgnoreCaseAndSkipCommentsInUtf16()
        {
            string path = Path.Combine(folder, "TChinese.lng");
            // Encoding.Unicode writes a byte order mark. The Login under [Other] is not matched
            // because that section is not the one asked for, and the ";Login" line is skipped as a
            // comment. The padded "  LOGIN =  " line matches once its key and its value are
            // trimmed.
            File.WriteAllText(path, "[Other]\nLogin=wrong\n[language]\n;Login=comment\n  LOGIN =  登入 \n", Encoding.Unicode);
            using (GetIniFile ini = new GetIniFile(path))
            {
                Assert.Equal("登入", ini.GetStrValue("Language", "Login", "Login"));
                Assert.Equal("Logout", ini.GetStrValue("Language", "Logout", "Logout"));
            }
        }

        [Fact]
        public void ValueThatIsNotANumberGivesIntDefault()
        {
            string path = Path.Combine(folder, "Position.ini");
            // "abc" fails int.TryParse, so Height gives the default 30. GetStrValue trims " 120 ",
            // so Width gives 120 and not its default 113.
            File.WriteAllText(path, "[Company]\nHeight=abc\nWidth= 120 \n");
            using (GetIniFile ini = new GetIniFile(path))
            {
                Assert.Equal(30, ini.GetIntValue("Company", "Height", 30));
                Assert.Equal(120, ini.GetIntValue("Company", "Width", 113));
            }
        }

        [Fact]
        public void SavingTheAccountListKeepsOtherKeysAndAddsMissingSection()
        {
            string path = Path.Combine(folder, "setting.ini");
            File.WriteAllText(path, "; saved by the program\n[Other]\nKey=1\n\n[Last]\nName=x\n");
            SetInifile set = new SetInifile(path);
            // [Gmail] is not in the file, so this call appends the header and the key at the end.
            set.SetStrValue("Gmail", "Account", "a");
            // This call differs only in case, so FindKey finds the line added just above and
            // replaces it, leaving one Account key with the value "a,b".
            set.SetStrValue("gmail", "account", "a,b");
            // The blank line after Key=1 has no '=', so sectionEnd stays on Key=1 and Added is
            // inserted directly after it, still inside [Other].
            set.SetStrValue("Other", "Added", "2");
            set.UpdateFile();
            using (GetIniFile ini = new GetIniFile(path))
            {
                Assert.Equal("a,b", ini.GetStrValue("Gmail", "Account", ""));
                Assert.Equal("1", ini.GetStrValue("Other", "Key", ""));
                Assert.Equal("2", ini.GetStrValue("Other", "Added", ""));
                Assert.Equal("x", ini.GetStrValue("Last", "Name", ""));
            }
            // The comment line before the first section is kept, and still comes first.
            Assert.StartsWith("; saved by the program", File.ReadAllText(path));

            string created = Path.Combine(folder, "new.ini");
            // The file does not exist, so the list of lines starts empty and UpdateFile creates
            // the file.
            set = new SetInifile(created);
            set.SetStrValue("Gmail", "Account", "c");
            set.UpdateFile();
            Assert.Equal("c", new GetIniFile(created).GetStrValue("Gmail", "Account", ""));
        }
    }
}
