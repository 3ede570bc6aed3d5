using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using appupdater.remoting;
using appupdatercore.controllers;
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
        public void LegacyOneStringFormRunsAsTheOptionsItTranslatesTo()
        {
            // "c;<build>" becomes "-c <build>".
            Assert.Equal(1, ProgramTests.RunUpdater("\"c;pmx-game-100\"", server: _server));
        }

        [Fact]
        public void TrayRunWithNothingToUpdateEndsQuietly()
        {
            Assert.Equal(0, ProgramTests.RunUpdater("-d pmx-viewer-300 -n Viewer -p none", server: _server));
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

    public class IpcServerTests : IClassFixture<UpdateServerFixture>
    {
        private readonly UpdateServerFixture _server;

        public IpcServerTests(UpdateServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void DownloadThroughTheChannelUnpacksACheckedZipAndQuitEndsTheServer()
        {
            string folder = Path.Combine(_server.Root, "modules");
            string url = "http://127.0.0.1:8731/billboards/pmx-game-100-billboard1.zip";
            string hash;
            using (var sha = System.Security.Cryptography.SHA256.Create())
                hash = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(_server.Www("billboards/pmx-game-100-billboard1.zip")))).Replace("-", "");
            using (Process server = ProgramTests.StartUpdater("-ipc", _server))
            {
                ChannelServices.RegisterChannel(new IpcClientChannel(), false);
                var remote = (IRemoteDownload)Activator.GetObject(typeof(IRemoteDownload),
                    "ipc://" + ApplicationController.IpcChannelName + "/" + ApplicationController.IpcObjectUri);
                for (int i = 0; i < 50 && !server.HasExited; i++)
                {
                    try { if (remote.IsAlive()) break; }
                    catch (RemotingException) { Thread.Sleep(200); }
                }

                Assert.Equal(-26, remote.Download("wrong", url, folder, "00"));
                Assert.False(Directory.Exists(folder) && Directory.GetFiles(folder).Length > 0);
                Assert.Equal(1, remote.Download("board", url, folder, hash));
                Assert.True(File.Exists(Path.Combine(folder, "billboard.html")));
                Assert.False(File.Exists(Path.Combine(folder, "board.zip")));

                // The server ends inside the call, so the caller may see the connection close.
                try { remote.Quit(); } catch (RemotingException) { }
                Assert.True(server.WaitForExit(10000));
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
