// Stand-in for a proxy that demands credentials, used to run appupdater's -proxy on this machine.
// Listens on 127.0.0.1, answers 407 to any request without the Basic credentials it was started
// with, and forwards the others (GET http://any-host/path) to the stub update server on
// 127.0.0.1, whatever host they name. The framework never sends requests for a loopback address
// through a proxy, so a client reaches it with a non-loopback name such as this machine's host name.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UpdateServerStub
{
    public sealed class StubProxy : IDisposable
    {
        private TcpListener m_listener;
        private string m_expected;
        private int m_serverPort;

        public void Start(int port, int serverPort, string user, string password)
        {
            m_serverPort = serverPort;
            m_expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
                }
            }
            catch (SocketException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string[] lines = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    string[] requestLine = lines[0].Split(' ');
                    StringBuilder head = new StringBuilder();
                    bool authorized = false;
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int colon = lines[i].IndexOf(':');
                        string name = lines[i].Substring(0, colon).Trim();
                        string value = lines[i].Substring(colon + 1).Trim();
                        if (name.Equals("Proxy-Authorization", StringComparison.OrdinalIgnoreCase))
                            authorized = value == m_expected;
                        else if (!name.StartsWith("Proxy-", StringComparison.OrdinalIgnoreCase) && !name.Equals("Connection", StringComparison.OrdinalIgnoreCase)
                                 && !name.Equals("Host", StringComparison.OrdinalIgnoreCase))
                            head.Append(lines[i]).Append("\r\n");
                    }
                    if (!authorized)
                    {
                        Write(stream, "HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"stub proxy\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        return;
                    }
                    Uri target = new Uri(requestLine[1]);
                    using (TcpClient server = new TcpClient("127.0.0.1", m_serverPort))
                    using (NetworkStream upstream = server.GetStream())
                    {
                        Write(upstream, requestLine[0] + " " + target.PathAndQuery + " " + requestLine[2] + "\r\nHost: 127.0.0.1:" + m_serverPort + "\r\n" + head + "Connection: close\r\n\r\n");
                        upstream.CopyTo(stream);
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("proxy: " + e.Message);
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1)
            {
                head.Append((char)b);
                if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
                    break;
            }
            return head.ToString();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Stop()
        {
            if (m_listener != null)
                m_listener.Stop();
            m_listener = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
