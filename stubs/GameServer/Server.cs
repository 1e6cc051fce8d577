// Stand-in for the game's server: serves the level files and answers the analytics posts of User.cs over plain HTTP/1.1 on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server
    {
        private TcpListener listener;
        private string levelsDir;
        private int lastId;

        public int Port { get; private set; }

        // Port 0 takes any free port; returns the bound port.
        public int Start(int port, string levelsDir)
        {
            this.levelsDir = levelsDir;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
            return Port;
        }

        public void Stop()
        {
            listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Handle(client));
            }
        }

        private void Handle(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                // Request line and headers, up to the blank line.
                MemoryStream head = new MemoryStream();
                int b;
                while ((b = stream.ReadByte()) != -1)
                {
                    head.WriteByte((byte)b);
                    long n = head.Length;
                    if (n >= 4 && head.GetBuffer()[n - 4] == '\r' && head.GetBuffer()[n - 3] == '\n'
                        && head.GetBuffer()[n - 2] == '\r' && head.GetBuffer()[n - 1] == '\n')
                        break;
                }
                string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
                string[] requestLine = lines[0].Split(' ');
                if (requestLine.Length < 3)
                    return;
                string method = requestLine[0];
                string target = requestLine[1];

                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 1; i < lines.Length; i++)
                {
                    int colon = lines[i].IndexOf(':');
                    if (colon > 0)
                        headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }

                byte[] body = new byte[0];
                string length;
                if (headers.TryGetValue("Content-Length", out length))
                {
                    body = new byte[int.Parse(length)];
                    int read = 0;
                    while (read < body.Length)
                    {
                        int got = stream.Read(body, read, body.Length - read);
                        if (got == 0)
                            break;
                        read += got;
                    }
                }

                // Absolute form (through a proxy) or origin form.
                string path = target;
                if (path.StartsWith("http://") || path.StartsWith("https://"))
                {
                    int slash = path.IndexOf('/', path.IndexOf("//") + 2);
                    path = slash < 0 ? "/" : path.Substring(slash);
                }
                string query = "";
                int q = path.IndexOf('?');
                if (q >= 0)
                {
                    query = path.Substring(q + 1);
                    path = path.Substring(0, q);
                }

                string contentType;
                headers.TryGetValue("Content-Type", out contentType);
                Respond(stream, Answer(method, path, query, contentType, body));
            }
        }

        private byte[] Answer(string method, string path, string query, string contentType, byte[] body)
        {
            const string levelPrefix = "/level_editor/levels/";
            if (path.StartsWith(levelPrefix) && path.EndsWith(".txt"))
            {
                string name = path.Substring(levelPrefix.Length, path.Length - levelPrefix.Length - 4);
                int level;
                string file = Path.Combine(levelsDir, name + ".txt");
                bool found = int.TryParse(name, out level) && File.Exists(file);
                Console.WriteLine(method + " " + path + (found ? " 200" : " 404"));
                return found ? File.ReadAllBytes(file) : null;
            }
            if (path.StartsWith("/test/test/") && path.EndsWith(".php"))
            {
                List<string> fields = new List<string>();
                if (query != "")
                    fields.AddRange(ParseUrlEncoded(query));
                if (contentType != null && contentType.StartsWith("multipart/form-data"))
                    fields.AddRange(ParseMultipart(contentType, body));
                else if (body.Length > 0)
                    fields.AddRange(ParseUrlEncoded(Encoding.UTF8.GetString(body)));
                Console.WriteLine(method + " " + path + (fields.Count > 0 ? " " + string.Join(" ", fields) : ""));
                // reg.php: a saved id comes back as it is; id 0 gets the next id of this run.
                if (path == "/test/test/reg.php")
                {
                    string id = fields.Find(f => f.StartsWith("id=")).Substring(3);
                    return Encoding.UTF8.GetBytes(id == "0" ? Interlocked.Increment(ref lastId).ToString() : id);
                }
                return new byte[0];
            }
            Console.WriteLine(method + " " + path + " 404");
            return null;
        }

        private static List<string> ParseUrlEncoded(string text)
        {
            List<string> fields = new List<string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                fields.Add(WebUtility.UrlDecode(key) + "=" + WebUtility.UrlDecode(value));
            }
            return fields;
        }

        // Each part: headers naming the field (name="..."), a blank line, the value.
        private static List<string> ParseMultipart(string contentType, byte[] body)
        {
            List<string> fields = new List<string>();
            string boundary = contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            foreach (string part in Encoding.UTF8.GetString(body).Split("--" + boundary))
            {
                int split = part.IndexOf("\r\n\r\n");
                int name = part.IndexOf("name=");
                if (split < 0 || name < 0 || name > split)
                    continue;
                string rest = part.Substring(name + 5).TrimStart('"');
                string key = rest.Substring(0, rest.IndexOfAny(new[] { '"', ';', '\r' }));
                string value = part.Substring(split + 4);
                if (value.EndsWith("\r\n"))
                    value = value.Substring(0, value.Length - 2);
                fields.Add(key + "=" + value);
            }
            return fields;
        }

        // A null body answers 404 Not Found.
        private static void Respond(Stream stream, byte[] body)
        {
            string status = body == null ? "404 Not Found" : "200 OK";
            if (body == null)
                body = Encoding.ASCII.GetBytes("Not Found");
            string head = "HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
