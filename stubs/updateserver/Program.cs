// Stand-in for the update server, used to run appupdater on this machine.
// updateserver.exe [--port N] [--root DIR] [--sample DIR] [--no-generate] [--chunk-delay MS]
//                  [--proxy PORT USER:PASSWORD]   (also a proxy in front of it that answers 407
//                  to requests without those credentials; the server then also answers under this
//                  machine's host name, which clients send through a proxy)
// updateserver.exe --register | --unregister [--sample DIR]
using System;
using System.IO;
using System.Threading;

namespace UpdateServerStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = StubUpdateServer.DefaultPort;
            int chunkDelay = 0;
            string root = null;
            string sampleDir = null;
            bool generate = true;
            string mode = "serve";
            int proxyPort = 0;
            string[] proxyCredentials = null;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--port":
                            port = int.Parse(args[++i]);
                            break;
                        case "--root":
                            root = args[++i];
                            break;
                        case "--sample":
                            sampleDir = args[++i];
                            break;
                        case "--chunk-delay":
                            chunkDelay = int.Parse(args[++i]);
                            break;
                        case "--proxy":
                            proxyPort = int.Parse(args[++i]);
                            proxyCredentials = args[++i].Split(new[] { ':' }, 2);
                            break;
                        case "--no-generate":
                            generate = false;
                            break;
                        case "--register":
                        case "--unregister":
                            mode = args[i];
                            break;
                        default:
                            throw new ArgumentException("unknown option " + args[i]);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("updateserver: " + e.Message);
                Console.Error.WriteLine("usage: updateserver.exe [--port N] [--root DIR] [--sample DIR] [--no-generate] [--chunk-delay MS] [--proxy PORT USER:PASSWORD]");
                Console.Error.WriteLine("       updateserver.exe --register | --unregister [--sample DIR]");
                return 2;
            }

            string stubs = StubUpdateServer.FindStubsDir();
            if (stubs == null && (sampleDir == null || root == null))
            {
                Console.Error.WriteLine("updateserver: no stubs/sample/apps.xml above " + AppDomain.CurrentDomain.BaseDirectory + "; give --sample and --root");
                return 2;
            }
            sampleDir = sampleDir ?? Path.Combine(stubs, "sample");
            root = root ?? Path.Combine(stubs, "www");

            if (mode == "--register")
            {
                StubUpdateServer.Register(sampleDir);
                Console.WriteLine("updateserver: registered the sample apps of " + sampleDir + " under HKLM\\" + SampleInstaller.Installer.InstallInfoKey);
                return 0;
            }
            if (mode == "--unregister")
            {
                StubUpdateServer.Unregister(sampleDir);
                Console.WriteLine("updateserver: unregistered the sample apps of " + sampleDir);
                return 0;
            }

            if (generate)
            {
                StubUpdateServer.Generate(sampleDir, root, port);
                Console.WriteLine("updateserver: generated " + root + " from " + sampleDir);
            }
            using (StubProxy proxy = new StubProxy())
            using (StubUpdateServer server = new StubUpdateServer())
            {
                if (proxyPort != 0)
                {
                    proxy.Start(proxyPort, port, proxyCredentials[0], proxyCredentials[1]);
                    Console.WriteLine("updateserver: proxy at 127.0.0.1:" + proxyPort + " (user " + proxyCredentials[0] + ")");
                    server.HostName = System.Net.Dns.GetHostName();
                }
                server.ChunkDelayMs = chunkDelay;
                server.Log = Console.Out;
                server.Start(root, port);
                Console.WriteLine("updateserver: serving " + root + " at http://127.0.0.1:" + port + "/ (Ctrl+C to stop)");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
