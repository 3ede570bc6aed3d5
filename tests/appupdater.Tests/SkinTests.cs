using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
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

            var start = new ProcessStartInfo("mono", "appupdater.exe -s -d pmx-game-100 -n Game -p none -auto")
            {
                UseShellExecute = false,
                WorkingDirectory = dir
            };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(_server.Root, "registry");
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");
            start.EnvironmentVariables["TMPDIR"] = dir;     // the log goes to <TMPDIR>/appupdater/logs
            start.EnvironmentVariables["SAMPLE_INSTALLER_FAIL"] = "1";     // leaves the update pending
            using (Process process = Process.Start(start))
            {
                // A skin that throws stops the run at an error message box.
                bool exited = process.WaitForExit(90000);
                if (!exited)
                    process.Kill();
                Assert.True(exited);
                Assert.Equal(1, process.ExitCode);
            }
            string log = File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "appupdater", "logs"))[0]);
            Assert.DoesNotContain("skin.class", log);
            Assert.DoesNotContain("xception", log);
        }
    }
}
