using System.IO;
using Xunit;

namespace appupdater.Tests
{
    /// <summary>
    /// The updater's command-line jobs against the stub update server, run as users run them.
    /// </summary>
    public class UpdateJobTests : IClassFixture<UpdateServerFixture>
    {
        private readonly UpdateServerFixture _server;

        public UpdateJobTests(UpdateServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void SilentCheckReportsUpdateFoundOrNoneByExitCode()
        {
            Assert.Equal(1, ProgramTests.RunUpdater("-c pmx-game-100", server: _server));
            Assert.Equal(0, ProgramTests.RunUpdater("-c pmx-viewer-300", server: _server));
            Assert.Equal(0, ProgramTests.RunUpdater("-c not-a-known-build", server: _server));
        }

        [Fact]
        public void MasterRecordWithAlteredContentIsRefused()
        {
            string master = _server.Www("master.xml");
            File.WriteAllText(master, File.ReadAllText(master).Replace("pmx-viewer-300", "pmx-viewer-301"));
            try
            {
                Assert.Equal(-6, (sbyte)ProgramTests.RunUpdater("-c pmx-game-100", server: _server));
            }
            finally
            {
                _server.Generate();
            }
        }

        [Fact]
        public void FailingRuleGivesItsErrorCode()
        {
            File.WriteAllText("/tmp/appupdater-rule-fail", "");
            try
            {
                Assert.Equal(-29, (sbyte)ProgramTests.RunUpdater("-c pmx-game-100", server: _server));
            }
            finally
            {
                File.Delete("/tmp/appupdater-rule-fail");
            }
        }

        [Fact]
        public void RuleZipWithAWrongHashIsRefusedUnrun()
        {
            File.AppendAllText(_server.Www("rules/pmx-game-100-rule1.zip"), "x");
            try
            {
                Assert.Equal(-18, (sbyte)ProgramTests.RunUpdater("-c pmx-game-100", server: _server));
            }
            finally
            {
                _server.Generate();
            }
        }

        [Fact]
        public void AutomatedUpdateDownloadsAndInstallsWithoutAClick()
        {
            Assert.Equal(0, ProgramTests.RunUpdater("-d pmx-tools-200 -n Tools -p none -auto -archive", 120000, _server));
            Assert.True(File.Exists(Path.Combine(_server.Root, "home", "pmx-tools-210", "InstalledApplicationRecord.xml")));
            Assert.Equal(File.ReadAllBytes(_server.Www("installers/setup-pmx-tools-210.exe")),
                         File.ReadAllBytes(Path.Combine(_server.Root, "config", "Update", "Archive", "setup-pmx-tools-210.exe", "setup-pmx-tools-210.exe")));
        }

        [Fact]
        public void FailingInstallerEndsWithTheUpdateStillPending()
        {
            System.Environment.SetEnvironmentVariable("SAMPLE_INSTALLER_FAIL", "1");
            try
            {
                Assert.Equal(1, ProgramTests.RunUpdater("-d pmx-game-100 -n Game -p none -auto", 120000, _server));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("SAMPLE_INSTALLER_FAIL", null);
            }
        }
    }

    public class NoServerTests
    {
        [Fact]
        public void SilentCheckWithoutTheServerReportsNoInternet()
        {
            Assert.Equal(-1, (sbyte)ProgramTests.RunUpdater("-c pmx-game-100"));
        }
    }
}
