using System.Net;
using System.Windows.Forms;
using appupdater.controllers;
using appupdater.skins;
using appupdater.statepanels;
using appupdatercore.controllers;
using appupdatercore.utility;
using UpdateServerStub;
using Xunit;

namespace appupdater.Tests
{
    public class ProxyTests : IClassFixture<UpdateServerFixture>
    {
        [Fact]
        public void ProxyAnswer407IsNoticedAndTheGivenCredentialsGetThrough()
        {
            IWebProxy saved = WebRequest.DefaultWebProxy;
            using (var proxy = new StubProxy())
            {
                proxy.Start(8732, StubUpdateServer.DefaultPort, "alice", "secret");
                try
                {
                    WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:8732");
                    // A loopback address never goes through a proxy, so the server is named otherwise.
                    string url = "http://updates.invalid:8731/ping.txt";
                    DownloadController.Instance.ProxyAuthenticationRequired = false;

                    Assert.Null(DownloadController.Instance.DownloadSmallFiles(url));
                    Assert.True(DownloadController.Instance.ProxyAuthenticationRequired);

                    WebRequest.DefaultWebProxy.Credentials = new NetworkCredential("alice", "secret");
                    Assert.Equal("ok", DownloadController.Instance.DownloadSmallFiles(url).Trim());
                }
                finally
                {
                    WebRequest.DefaultWebProxy = saved;
                }
            }
        }

        [Fact]
        public void ProxyPasswordAloneIsTakenWithoutTheUserNamePlaceholder()
        {
            var credentials = (string[])ProgramTests.RunInOwnDomain(TypePasswordAlone);
            Assert.Equal("secret", credentials[1]);
            Assert.True(string.IsNullOrEmpty(credentials[0]));
        }

        private static void TypePasswordAlone()
        {
            CommandLineManager clm = new CommandLineManager();
            CommandLineHelper.InitCommandLineManager(clm);
            ApplicationController.Initialize(Properties.Settings.Default, clm);
            var skin = new LegacySkin();
            skin.Init(new Form());
            var panel = new UserCredentialsPromptStatePanel();
            panel.Initialize(null, skin);

            // The user types only the password; the user name box keeps its placeholder label.
            ((TextBox)panel.Controls.Find("PasswordBox", true)[0]).Text = "secret";
            System.AppDomain.CurrentDomain.SetData("result", new[] { ApplicationController.Instance.UsernameForDefaultProxy,
                                                                     ApplicationController.Instance.PasswordForDefaultProxy });
        }
    }
}
