// Stand-in for the update server, used to run appupdater on this machine.
// Serves a folder over HTTP on 127.0.0.1, reading each file from disk per request.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;

namespace UpdateServerStub
{
    public sealed class StubUpdateServer : IDisposable
    {
        public const int DefaultPort = 8731;

        private HttpListener m_listener;
        private string m_root;

        /// <summary>
        /// Milliseconds to wait before answering each chunks/ request, to watch a download.
        /// </summary>
        public int ChunkDelayMs { get; set; }

        /// <summary>
        /// A second name to answer under, when set (with --proxy: this machine's host name, which,
        /// unlike 127.0.0.1, a client sends through its proxy).
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// Gets one line per request when set.
        /// </summary>
        public TextWriter Log { get; set; }

        public static void Generate(string sampleDir, string root)
        {
            Generator.Generate(sampleDir, root, DefaultPort);
        }

        public static void Generate(string sampleDir, string root, int port)
        {
            Generator.Generate(sampleDir, root, port);
        }

        /// <summary>
        /// Installs every sample app at its current build (InstallInfo key, record, app exe).
        /// </summary>
        public static void Register(string sampleDir)
        {
            XmlElement sample;
            foreach (XmlElement app in Generator.LoadApps(sampleDir, out sample))
            {
                SampleInstaller.Installer.Install(null, app.GetAttribute("build"), app.GetAttribute("name"),
                    InstallDir(app), typeof(SampleInstaller.Installer).Assembly.Location);
            }
        }

        /// <summary>
        /// Removes every sample app, at its current and its update build.
        /// </summary>
        public static void Unregister(string sampleDir)
        {
            XmlElement sample;
            foreach (XmlElement app in Generator.LoadApps(sampleDir, out sample))
            {
                SampleInstaller.Installer.Uninstall(app.GetAttribute("build"), InstallDir(app));
                if (app.GetAttribute("updateTo") != "")
                {
                    SampleInstaller.Installer.Uninstall(app.GetAttribute("updateTo"), InstallDir(app));
                }
            }
        }

        /// <summary>
        /// The stubs folder: the nearest folder above this assembly holding sample/apps.xml.
        /// </summary>
        public static string FindStubsDir()
        {
            string dir = Path.GetDirectoryName(typeof(StubUpdateServer).Assembly.Location);
            while (dir != null && !File.Exists(Path.Combine(dir, "sample", "apps.xml")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        public void Start(string root, int port)
        {
            m_root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            m_listener = new HttpListener();
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            if (HostName != null)
                m_listener.Prefixes.Add("http://" + HostName + ":" + port + "/");
            m_listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start(m_listener);
        }

        public void Stop()
        {
            if (m_listener != null)
            {
                m_listener.Close();
                m_listener = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve(object listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = ((HttpListener)listener).GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(Respond, context);
            }
        }

        private void Respond(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            HttpListenerResponse response = context.Response;
            string name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            byte[] body = null;
            try
            {
                string path = Path.GetFullPath(Path.Combine(m_root, name));
                if (path.StartsWith(m_root, StringComparison.Ordinal) && File.Exists(path))
                {
                    body = File.ReadAllBytes(path);
                }
            }
            catch (Exception)
            {
                body = null;
            }

            try
            {
                if (body == null)
                {
                    response.StatusCode = 404;
                    body = new byte[0];
                }
                else
                {
                    if (name.StartsWith("chunks/", StringComparison.Ordinal) && ChunkDelayMs > 0)
                    {
                        Thread.Sleep(ChunkDelayMs);
                    }
                    response.ContentType = ContentType(name);
                }
                response.ContentLength64 = body.Length;
                if (context.Request.HttpMethod != "HEAD")
                {
                    response.OutputStream.Write(body, 0, body.Length);
                }
                response.Close();
            }
            catch (Exception)
            {
                response.Abort();
            }
            TextWriter log = Log;
            if (log != null)
            {
                log.WriteLine(context.Request.HttpMethod + " /" + name + " " + response.StatusCode + " " + body.Length);
            }
        }

        private static string ContentType(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".xml":
                    return "text/xml; charset=utf-8";
                case ".html":
                    return "text/html; charset=utf-8";
                case ".txt":
                    return "text/plain; charset=utf-8";
                case ".zip":
                    return "application/zip";
                default:
                    return "application/octet-stream";
            }
        }

        private static string InstallDir(XmlElement app)
        {
            string dir = app.GetAttribute("installDir");
            return dir == "" ? SampleInstaller.Installer.DefaultInstallDir : dir;
        }
    }
}
