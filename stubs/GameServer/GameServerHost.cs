// Stand-in for the game's servers: the web API (HTTP), the lobby ("master") SmartFox server and the
// game SmartFox server, all on 127.0.0.1. The HTTP side takes the form field `Data` (the request
// JSON, encrypted by the project's own Encrypt) and answers the same way; it also serves blank
// pictures under /content/ (and the Facebook stand-in's /fb/picture/). The SmartFox side is one TCP port for both lobby and game (SfsServer).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    public class GameServerHost
    {
        public readonly State State = new State();
        public int HttpPort { get; private set; }
        public int SfsPort { get; private set; }
        TcpListener http;
        SfsServer sfs;
        WebApi web;
        volatile bool running;

        /// <summary>Starts listening (0 = a free port) and returns the ports taken.</summary>
        public (int http, int sfs) Start(int httpPort = 0, int sfsPort = 0)
        {
            http = new TcpListener(IPAddress.Loopback, httpPort);
            http.Start();
            HttpPort = ((IPEndPoint)http.LocalEndpoint).Port;
            sfs = new SfsServer(State);
            SfsPort = sfs.Start(sfsPort);
            web = new WebApi(State, this);
            running = true;
            new Thread(AcceptHttp) { IsBackground = true, Name = "standin-http" }.Start();
            return (HttpPort, SfsPort);
        }

        public void Stop()
        {
            running = false;
            try { http?.Stop(); } catch { }
            sfs?.Stop();
        }

        public SfsServer Sfs => sfs;

        void AcceptHttp()
        {
            while (running)
            {
                TcpClient c;
                try { c = http.AcceptTcpClient(); } catch { return; }
                Task.Run(() => { try { Serve(c); } catch (Exception e) { Console.Error.WriteLine("http: " + e.Message); } finally { c.Close(); } });
            }
        }

        void Serve(TcpClient c)
        {
            var s = c.GetStream();
            var head = new StringBuilder();
            // Reads the head byte by byte up to the blank line, then the body by Content-Length.
            int b, n = 0;
            while ((b = s.ReadByte()) >= 0)
            {
                head.Append((char)b);
                n = b == '\n' ? n + 1 : (b == '\r' ? n : 0);
                if (n == 2) break;
            }
            var lines = head.ToString().Split("\r\n");
            var first = lines[0].Split(' ');
            if (first.Length < 2) return;
            int length = 0; string type = "";
            foreach (var l in lines)
            {
                int i = l.IndexOf(':');
                if (i < 0) continue;
                var k = l.Substring(0, i).Trim().ToLowerInvariant(); var v = l.Substring(i + 1).Trim();
                if (k == "content-length") length = int.Parse(v);
                if (k == "content-type") type = v;
            }
            var body = new byte[length];
            for (int read = 0; read < length;)
            {
                int r = s.Read(body, read, length - read);
                if (r <= 0) break;
                read += r;
            }
            string path = first[1], query = "";
            int q = path.IndexOf('?');
            if (q >= 0) { query = path.Substring(q + 1); path = path.Substring(0, q); }

            byte[] reply; string replyType = "text/plain; charset=utf-8"; int status = 200;
            if (path.StartsWith("/content/") || path.StartsWith("/fb/picture/"))
            {
                reply = BlankPng; replyType = "image/png";
            }
            else if (path.StartsWith("/pay"))
            {
                // Third-party payment page: a plain page that takes no payment.
                reply = Encoding.UTF8.GetBytes("<html><body>Payment is not available.</body></html>");
                replyType = "text/html";
            }
            else
            {
                string data = FormField(Encoding.UTF8.GetString(body), type, "Data") ?? FormField(query, "", "Data");
                if (data == null) { status = 400; reply = Encoding.UTF8.GetBytes("no Data"); }
                else reply = Encoding.UTF8.GetBytes(Encrypt.EncryptAES(web.Handle(Encrypt.DecryptAES(data))));
            }
            var h = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {(status == 200 ? "OK" : "Bad Request")}\r\nContent-Type: {replyType}\r\nContent-Length: {reply.Length}\r\nConnection: close\r\n\r\n");
            s.Write(h, 0, h.Length);
            s.Write(reply, 0, reply.Length);
        }

        /// <summary>Reads a field of an url-encoded or multipart form.</summary>
        static string FormField(string body, string type, string name)
        {
            if (type.StartsWith("multipart/form-data"))
            {
                var boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
                foreach (var part in body.Split(boundary))
                {
                    int h = part.IndexOf("\r\n\r\n");
                    if (h < 0 || !part.Substring(0, h).Contains("name=\"" + name + "\"")) continue;
                    var v = part.Substring(h + 4);
                    return v.EndsWith("\r\n") ? v.Substring(0, v.Length - 2) : v;
                }
                return null;
            }
            foreach (var kv in body.Split('&'))
            {
                int i = kv.IndexOf('=');
                if (i > 0 && Uri.UnescapeDataString(kv.Substring(0, i)) == name)
                    return Uri.UnescapeDataString(kv.Substring(i + 1)); // base64 holds no spaces: a '+' stays '+'
            }
            return null;
        }

        // A 1x1 white PNG: the blank picture for every profile photo.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
    }
}
