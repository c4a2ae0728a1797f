// Stands in for the game's server (not part of this repo): remote config (OGRemote), cross-sell
// config and its ad images (OGCrossSell), geo-IP country lookup (OGGeoip) and the analytics upload
// (AnalyticsAutoDB). Written from the game's calls; it listens on 127.0.0.1 only and answers from
// the plain files of its data folder (stubs/OGServer/data, copied to OGServerData/).
// Routes, relative to http://127.0.0.1:<port>:
//   POST /api/config        form key, environment -> config XML, or "Error: ..."
//   GET  /images/<name>     a cross-sell image (a blank PNG)
//   GET  /geoip/country/me  the caller's country: {"country":{"iso_code","geoname_id","names"}}
//   POST /api/analytics     the body appended to analytics.log
// Usage: OGServer [--port N]; in-process: OGServer.Server.Start(port, dataDir, logPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace OGServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5055;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
            }
            using Server server = Server.Start(port, null, null);
            Console.WriteLine("[OGServer] listening on " + server.BaseUrl + " data=" + server.DataDir);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public sealed class Server : IDisposable
    {
        /// <summary>The data files copied next to the server's assembly.</summary>
        public static string DefaultDataDir => Path.Combine(AppContext.BaseDirectory, "OGServerData");

        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port;
        public string DataDir { get; }
        public string LogPath { get; }

        private readonly HttpListener listener = new HttpListener();
        private readonly object logLock = new object();

        private Server(int port, string dataDir, string logPath)
        {
            Port = port;
            DataDir = Path.GetFullPath(dataDir ?? DefaultDataDir);
            LogPath = logPath ?? Path.Combine(DataDir, "analytics.log");
            listener.Prefixes.Add(BaseUrl + "/");
        }

        /// <summary>Starts serving in the background. Port 0 picks a free port.</summary>
        public static Server Start(int port, string dataDir = null, string logPath = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var server = new Server(port, dataDir, logPath);
            server.listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        public void Stop()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        public void Dispose() => Stop();

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            int status;
            string type = "text/plain; charset=utf-8";
            byte[] body;
            try
            {
                string path = req.Url.AbsolutePath;
                if (req.HttpMethod == "POST" && path == "/api/config")
                    (status, type, body) = Config(req);
                else if (req.HttpMethod == "POST" && path == "/api/analytics")
                    (status, body) = Analytics(req);
                else if (req.HttpMethod == "GET" && path == "/geoip/country/me")
                    (status, type, body) = Geoip(req);
                else if (req.HttpMethod == "GET" && path.StartsWith("/images/"))
                    (status, type, body) = Image(Uri.UnescapeDataString(path.Substring("/images/".Length)));
                else
                    (status, body) = (404, Text("Error: not found"));
            }
            catch (Exception e)
            {
                (status, body) = (500, Text("Error: " + e.Message));
            }
            Console.WriteLine("[OGServer] " + req.HttpMethod + " " + req.Url.AbsolutePath + " -> " + status);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        private static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);

        private static string ReadBody(HttpListenerRequest req)
        {
            using var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8);
            return reader.ReadToEnd();
        }

        /// <summary>Fields of an application/x-www-form-urlencoded body.</summary>
        private static Dictionary<string, string> Form(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                string v = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
            }
            return form;
        }

        /// <summary>Rows of a tab-separated data file, skipping blank lines and '#' comments.</summary>
        private IEnumerable<string[]> Table(string file) =>
            File.ReadAllLines(Path.Combine(DataDir, file))
                .Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split('\t').Select(c => c.Trim()).ToArray());

        private (int, string, byte[]) Config(HttpListenerRequest req)
        {
            Dictionary<string, string> form = Form(ReadBody(req));
            form.TryGetValue("key", out string key);
            form.TryGetValue("environment", out string environment);
            string[] row = Table("configs.tsv").FirstOrDefault(r => r.Length >= 3 && r[0] == key && r[1] == environment);
            if (row == null)
                return (200, "text/plain", Text("Error: config [ " + key + " / " + environment + " ] not found"));
            string xml = File.ReadAllText(Path.Combine(DataDir, row[2])).Replace("{BASE}", BaseUrl);
            return (200, "text/xml; charset=utf-8", Text(xml));
        }

        private (int, byte[]) Analytics(HttpListenerRequest req)
        {
            string data = ReadBody(req);
            if (data.Length == 0)
                return (400, Text("Error: empty body"));
            lock (logLock)
            {
                File.AppendAllText(LogPath, "=== " + DateTime.UtcNow.ToString("u") + " " +
                    req.RemoteEndPoint.Address + " " + Encoding.UTF8.GetByteCount(data) + "\n" + data + "\n");
            }
            return (200, Text("OK"));
        }

        private static readonly string[] NameKeys = { "en", "ja", "es", "zh-CN", "de", "fr", "pt-BR", "ru" };

        private (int, string, byte[]) Geoip(HttpListenerRequest req)
        {
            string ip = req.RemoteEndPoint.Address.ToString();
            List<string[]> rows = Table("geoip.tsv").Where(r => r.Length >= 3 + NameKeys.Length).ToList();
            string[] row = rows.FirstOrDefault(r => r[0] == ip) ?? rows.FirstOrDefault(r => r[0] == "*");
            if (row == null)
                return (404, "application/json", Text("{\"error\":\"not found\"}"));
            var names = new Dictionary<string, string>();
            for (int i = 0; i < NameKeys.Length; i++) names[NameKeys[i]] = row[3 + i];
            var answer = new { country = new { iso_code = row[1], geoname_id = row[2], names } };
            return (200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(answer));
        }

        private (int, string, byte[]) Image(string name)
        {
            if (name.EndsWith(".png"))
                return (200, "image/png", BlankPng());
            return (404, "text/plain", Text("Error: not found"));
        }

        /// <summary>A valid 1x1 grey PNG (signature, IHDR, zlib IDAT, IEND).</summary>
        private static byte[] BlankPng()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 0, 0, 0, 0 }); // 1x1, 8-bit greyscale
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
                z.Write(new byte[] { 0, 200 }); // filter byte 0, one grey pixel
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BigEndian((uint)data.Length));
            s.Write(typed);
            s.Write(BigEndian(Crc32(typed)));
        }

        private static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
