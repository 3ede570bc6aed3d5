using System;
using System.IO;
using UpdateServerStub;

namespace appupdater.Tests
{
    /// <summary>
    /// The stub update server on the port the shipped settings name, serving freshly generated
    /// sample data, plus a private registry, sample home and download folder for the updater.
    /// </summary>
    public sealed class UpdateServerFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "appupdater-tests-" + Guid.NewGuid().ToString("N"));
        private readonly StubUpdateServer _server = new StubUpdateServer();

        public UpdateServerFixture()
        {
            Generate();
            _server.Start(Path.Combine(Root, "www"), StubUpdateServer.DefaultPort);
        }

        public string SampleDir
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "stubs", "sample", "apps.xml")))
                    dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "stubs", "sample");
            }
        }

        public void Generate()
        {
            StubUpdateServer.Generate(SampleDir, Path.Combine(Root, "www"));
        }

        public string Www(string relative)
        {
            return Path.Combine(Root, "www", relative);
        }

        public void Stop()
        {
            _server.Stop();
        }

        public void Dispose()
        {
            _server.Stop();
            Directory.Delete(Root, true);
        }
    }
}
