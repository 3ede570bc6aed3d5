using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using appupdater.skins;
using appupdatercore.utility;
using Xunit;

namespace appupdater.Tests
{
    /// <summary>
    /// Each skin, named in the settings beside a copy of the built updater, shows every screen of
    /// an automated update in a visible window: search, update list, download, install.
    /// </summary>
    public class SkinTests : IClassFixture<UpdateServerFixture>
    {
        private readonly UpdateServerFixture _server;

        public SkinTests(UpdateServerFixture server)
        {
            _server = server;
        }

        [Theory]
        [InlineData("LegacySkin")]
        [InlineData("EvritraSkin")]
        [InlineData("NeonSkin")]
        [InlineData("TorritixSkin")]
        public void SkinShowsEveryScreenOfAnUpdate(string skin)
        {
            string dir = Path.Combine(_server.Root, skin);
            string bin = System.AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(dir, file.Substring(bin.Length).TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string settings = Path.Combine(dir, "settings_appupdater.xml");
            File.WriteAllText(settings, Regex.Replace(File.ReadAllText(settings),
                "name=\"skin.class\" value=\"[^\"]*\"", "name=\"skin.class\" value=\"" + skin + "\""));

            System.Environment.SetEnvironmentVariable("SAMPLE_INSTALLER_FAIL", "1");     // leaves the update pending
            try
            {
                // A skin that throws stops the run at an error message box.
                Assert.Equal(1, ProgramTests.RunUpdater("-s -d pmx-game-100 -n Game -p none -auto", 90000, _server, dir));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("SAMPLE_INSTALLER_FAIL", null);
            }
            string log = File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "appupdater", "logs"))[0]);
            Assert.DoesNotContain("skin.class", log);
            Assert.DoesNotContain("xception", log);
        }

        [Fact]
        public void MissingCustomFontFileLeavesTheInstalledFamily()
        {
            Assert.Equal("DejaVu Serif", ProgramTests.RunInOwnDomain(InitWithMissingCustomFont));
        }

        private static void InitWithMissingCustomFont()
        {
            // The settings of this domain only.
            var keys = (Dictionary<string, string>)typeof(P5IManager).GetField("keys", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(P5IManager.Instance);
            keys["use.custom.font"] = "true";
            keys["skin.custom.font.header"] = "missing.ttf";
            keys["skin.fonts.header"] = "DejaVu Serif";
            var skin = new LegacySkin();
            skin.Init(new Form());
            System.AppDomain.CurrentDomain.SetData("result", skin.TitleFont.FontFamily.Name);
        }
    }
}
