using System;
using System.IO;
using System.Reflection;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using appupdater.controllers;
using appupdater.utility;
using appupdatercore.controllers;
using appupdatercore.models;
using appupdatercore.utility;
using Xunit;

namespace appupdater.Tests
{
    /// <summary>
    /// The chunked download of one build, driven as ApplicationController.DownloadUpdates drives it.
    /// </summary>
    public class DownloadTests : IClassFixture<UpdateServerFixture>
    {
        private readonly UpdateServerFixture _server;

        public DownloadTests(UpdateServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ValidChunksOnDiskAreKeptABadOneIsFetchedAgainAndProgressEndsAtTheFileSize()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_server.Root, "config"));
            CommandLineManager clm = new CommandLineManager();
            CommandLineHelper.InitCommandLineManager(clm);
            ApplicationController.Initialize(Properties.Settings.Default, clm);
            PatchManager pm = new PatchManager();
            pm.LoadApplicationUpdateFromString(File.ReadAllText(_server.Www("records/pmx-tools-200.xml")));
            Application_Data ad = pm.Find("pmx-tools-200");
            BuildIdentifier build = new BuildIdentifier("Tools", "pmx-tools-200", "none") { Signature = ad.hash, LocalAppData = ad };

            // Chunk 1 is already on disk and valid, chunk 2 is on disk but damaged.
            string folder = DownloadController.Instance.DownloadFolderPath(ad);
            string kept = Path.Combine(folder, "setup-pmx-tools-210.exe.001");
            File.Copy(_server.Www("chunks/setup-pmx-tools-210.exe.001"), kept);
            DateTime keptTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(kept, keptTime);
            File.WriteAllText(Path.Combine(folder, "setup-pmx-tools-210.exe.002"), "damaged");

            long downloaded = 0;
            int percent = 0;
            // As in the program, the download runs on a UI thread, which gets its events in order.
            Thread ui = new Thread(delegate()
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                DownloadController.Instance.UIBuildManager.AddBuildID(build);
                DownloadController.Instance.UIBuildManager.DownloadCompleteEvent += delegate { Application.ExitThread(); };
                ChunkFileManager manager = new ChunkFileManager(build);
                downloaded = build.m_FileChunkSizeAlreadyDownloaded;
                manager.TotalDownloadProgressEvent += delegate(DownloadProgressData data)
                {
                    downloaded += data.deltaDownloaded;
                    percent = data.percentageComplete;
                };
                manager.DownloadFileAsync("", build.ExtractFileNameFromURL, build.Signature);
                Application.Run();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();

            Assert.True(ui.Join(60000));
            Assert.Equal(File.ReadAllBytes(_server.Www("installers/setup-pmx-tools-210.exe")),
                         File.ReadAllBytes(Path.Combine(folder, "setup-pmx-tools-210.exe")));
            Assert.Equal(keptTime, File.GetLastWriteTimeUtc(kept));
            Assert.Equal(ad.file_size, downloaded);
            Assert.Equal(100, percent);
        }

        [Fact]
        public void ProgressOfABuildRecordWithoutAFileSizeIsZeroPercent()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_server.Root, "config"));
            PatchManager pm = new PatchManager();
            pm.LoadApplicationUpdateFromString(File.ReadAllText(_server.Www("records/pmx-game-100.xml")));
            Application_Data ad = pm.Find("pmx-game-100");
            ad.file_size = 0;
            ChunkFileManager manager = new ChunkFileManager(new BuildIdentifier("Game", "pmx-game-100", "none") { LocalAppData = ad });
            DownloadProgressData data = new DownloadProgressData { deltaDownloaded = 16384 };
            // The handler every chunk download reports its progress to.
            typeof(ChunkFileManager).GetMethod("m_dlf_DownloadProgressEvent", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager, new object[] { data });
            Assert.Equal(0, data.percentageComplete);
        }

        [Fact]
        public void BadSignatureScanCountsAChunkNeverWrittenAsBad()
        {
            DownloadLargeFileCacheManager cache = new DownloadLargeFileCacheManager();
            Chunk_Info ci = new Chunk_Info { hash = "00", suffix_number = "001", IsValid = true };
            DownloadLargeFile dlf = new DownloadLargeFile();
            dlf.DownloadFileAsync("", "never-written.exe.001", ci.hash, _server.Root + "/", ci);     // no URL: nothing is written
            cache.Add(dlf, ci);
            Assert.Single(cache.FindBadSignatures());
            Assert.False(ci.IsValid);
        }

        [Fact]
        public void ZipSentChunkedOrCompressedAsAskedDownloadsAsTheFile()
        {
            byte[] zip = File.ReadAllBytes(_server.Www("billboards/pmx-game-100-billboard1.zip"));
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            ThreadPool.QueueUserWorkItem(delegate
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }     // closed
                    string accepted = context.Request.Headers["Accept-Encoding"] ?? "";
                    if (context.Request.Url.AbsolutePath == "/gzip" && accepted.Contains("gzip"))
                    {
                        MemoryStream packed = new MemoryStream();
                        using (GZipStream gzip = new GZipStream(packed, CompressionMode.Compress))
                            gzip.Write(zip, 0, zip.Length);
                        byte[] body = packed.ToArray();
                        context.Response.AddHeader("Content-Encoding", "gzip");
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.SendChunked = true;
                        context.Response.OutputStream.Write(zip, 0, zip.Length);
                    }
                    context.Response.Close();
                }
            });
            try
            {
                Assert.Equal(zip, DownloadController.Instance.DownloadZipfile(url + "chunked"));
                Assert.Equal(zip, DownloadController.Instance.DownloadZipfile(url + "gzip"));
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
