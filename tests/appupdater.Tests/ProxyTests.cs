using System.Net;
using appupdater.controllers;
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
    }
}
