// Small working replacement for the two web APIs the program calls, which can't be had here: the
// preset catalogue (under /preset, checking the bearer key the server was started with) and the
// program's own message/feedback API (under /api). Data is kept in data.json in the data folder,
// uploaded pictures beside it. Listens on 127.0.0.1 only.
//     dotnet run --project stubs/Server -- PORT DATA_FOLDER KEY
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace LocalServer
{
    /// <summary>
    /// Serves HTTP requests on a background thread and routes each one by the first path segment,
    /// reloading Data from the folder for every request and saving it again after each change:
    /// views, downloads, imports and feedback. Picture requests under preset are answered without
    /// any Authorization header. Every other request needs one, and preset calls need it to equal
    /// the bearer key the server was started with. An ApiError is sent as a JSON error with status
    /// 200, and any other exception as a JSON error with status 500. Catalogue listings come in
    /// pages of PageSize items, counted from the offset p, with hasNext reporting whether more
    /// remain.
    /// </summary>
    public class ApiServer
    {
        const int PageSize = 10;
        static readonly string[] Types = { "Toy", "Position", "Action", "Rule", "Regulation" };

        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        readonly string key;

        /// <summary>The port listened on (a free one when started with port 0).</summary>
        public int Port { get; }

        /// <summary>An error reply of the APIs: {"error":{"code","message"}}, sent with status 200 as
        /// the app reads it from a loaded reply (an HTTP error status takes its failure path).</summary>
        class ApiError : Exception
        {
            public readonly int code;
            public ApiError(int code, string message) : base(message) { this.code = code; }
        }

        ApiServer(int port, string folder, string key) {
            Port = port;
            this.folder = folder;
            this.key = key;
        }

        public static void Main(string[] args) {
            if (args.Length < 3) {
                Console.Error.WriteLine("usage: Server PORT DATA_FOLDER KEY");
                Environment.Exit(2);
            }
            var server = Start(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("Serving http://127.0.0.1:" + server.Port + "/preset and /api from " + Path.GetFullPath(args[1]));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts serving in the background; port 0 takes a free loopback port.</summary>
        public static ApiServer Start(int port, string folder, string key) {
            if (port == 0) {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Directory.CreateDirectory(folder);
            var server = new ApiServer(port, folder, key);
            server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.listener.Start();
            new Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }

        public void Stop() {
            listener.Close();
        }

        void Loop() {
            while (listener.IsListening) {
                HttpListenerContext ctx;
                try {
                    ctx = listener.GetContext();
                } catch (Exception) {
                    return;
                }
                try {
                    Handle(ctx);
                } catch (ApiError e) {
                    SendJson(ctx, 200, new { error = new { e.code, message = e.Message } });
                } catch (Exception e) {
                    SendJson(ctx, 500, new { error = new { code = 500, message = e.Message } });
                }
            }
        }

        void Handle(HttpListenerContext ctx) {
            var request = ctx.Request;
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            string endpoint = path.Length > 1 ? path[1] : "";
            Data data = Data.Load(folder);
            if (path[0] == "preset" && path.Length == 3 && (endpoint == "image" || endpoint == "thumb")) {
                SendPicture(ctx, data, endpoint == "image", path[2]);
                return;
            }
            string auth = request.Headers["Authorization"];
            if (string.IsNullOrEmpty(auth)) throw new ApiError(948, "Missing token");
            object reply;
            if (path[0] == "preset") {
                if (auth != "Bearer " + key) throw new ApiError(20, "Invalid token");
                reply = Preset(endpoint, request, data);
            } else if (path[0] == "api") {
                reply = Own(endpoint, request, data);
            } else {
                throw new ApiError(100, "Invalid API call");
            }
            SendJson(ctx, 200, reply);
        }

        // ---- preset catalogue ------------------------------------------------------------------

        object Preset(string endpoint, HttpListenerRequest request, Data data) {
            var query = request.QueryString;
            switch (endpoint) {
                case "check":
                    return Status(0, "OK");
                case "categories":
                    string type = TypeOf(query["type"]);
                    return new { data = data.categories.Where(c => c.type == type).Select(c => new { c.id, c.name }) };
                case "item":
                    Data.Item item = FindItem(data, query["id"]);
                    item.views++;
                    data.Save(folder);
                    return Shown(item, request);
                case "import":
                    return Import(request, data);
                case "new":
                case "search":
                    return Page(data, request, items => items.OrderByDescending(i => i.id));
                case "popular":
                    return Page(data, request, items => items.OrderByDescending(i => i.views + i.downloads).ThenByDescending(i => i.id));
                case "mostviews":
                    return Page(data, request, items => items.OrderByDescending(i => i.views).ThenByDescending(i => i.id));
                case "mostdownloads":
                    return Page(data, request, items => items.OrderByDescending(i => i.downloads).ThenByDescending(i => i.id));
                case "featured":
                    return Page(data, request, items => items.Where(i => i.featured).OrderByDescending(i => i.id));
                default:
                    throw new ApiError(100, "Invalid API call");
            }
        }

        /// <summary>One page of a type's items from offset p: in category cat when given, matching q in
        /// name or description when given, in the given order.</summary>
        object Page(Data data, HttpListenerRequest request, Func<IEnumerable<Data.Item>, IEnumerable<Data.Item>> order) {
            var query = request.QueryString;
            string type = TypeOf(query["type"]);
            int.TryParse(query["p"], out int offset);
            int.TryParse(query["cat"], out int category);
            string words = query["q"] ?? "";
            var items = data.items.Where(i => i.type == type && (category == 0 || i.category == category)
                && (i.name.Contains(words, StringComparison.OrdinalIgnoreCase) || i.description.Contains(words, StringComparison.OrdinalIgnoreCase)));
            var ordered = order(items).ToList();
            return new {
                data = ordered.Skip(Math.Max(0, offset)).Take(PageSize).Select(i => Shown(i, request)),
                hasNext = offset + PageSize < ordered.Count,
            };
        }

        object Import(HttpListenerRequest request, Data data) {
            if (request.HttpMethod != "POST") throw new ApiError(100, "Invalid API call");
            var form = ReadForm(request);
            string name = Text(form, "name");
            if (name.Length == 0) throw new ApiError(100, "Missing name");
            var item = new Data.Item {
                id = data.items.Select(i => i.id).DefaultIfEmpty(0).Max() + 1,
                type = TypeOf(Text(form, "type")),
                name = name,
                description = Text(form, "description"),
                karma = Number(form, "karma"),
                actioncount = Number(form, "actioncount"),
                actiontype = Text(form, "actiontype"),
                goodkarma = Number(form, "goodkarma"),
                badkarma = Number(form, "badkarma"),
            };
            if (form.TryGetValue("image", out byte[] picture) && picture.Length > 0) {
                item.picture = item.id + ".jpg";
                File.WriteAllBytes(Path.Combine(folder, item.picture), picture);
            }
            data.items.Add(item);
            data.Save(folder);
            return new { status = new { item.id, code = 0, message = "OK" } };
        }

        /// <summary>An item as the program reads it (DBItem), with absolute picture addresses.</summary>
        static object Shown(Data.Item i, HttpListenerRequest request) {
            string pictures = "http://" + request.Url.Authority + "/preset/";
            return new {
                i.id, i.name, i.description,
                image = pictures + "image/" + i.id,
                thumbnail = pictures + "thumb/" + i.id,
                i.karma, i.actioncount, i.actiontype, i.goodkarma, i.badkarma,
            };
        }

        /// <summary>An item's stored picture (a grey placeholder when it was shared without one); the
        /// full picture, which only the download dialog asks for, counts as a download.</summary>
        void SendPicture(HttpListenerContext ctx, Data data, bool full, string id) {
            Data.Item item = FindItem(data, id);
            string file = Path.Combine(folder, item.picture);
            bool stored = item.picture.Length > 0 && File.Exists(file);
            if (full) {
                item.downloads++;
                data.Save(folder);
            }
            Send(ctx, 200, stored ? "image/jpeg" : "image/bmp", stored ? File.ReadAllBytes(file) : Placeholder());
        }

        static byte[] Placeholder() {
            const int size = 8, header = 54;
            var bmp = new byte[header + size * size * 3];
            void Put(int at, int value) { BitConverter.GetBytes(value).CopyTo(bmp, at); }
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            Put(2, bmp.Length);
            Put(10, header);
            Put(14, 40);
            Put(18, size);
            Put(22, size);
            bmp[26] = 1;
            bmp[28] = 24;
            for (int i = header; i < bmp.Length; i++) bmp[i] = 128;
            return bmp;
        }

        static Data.Item FindItem(Data data, string id) {
            int.TryParse(id, out int wanted);
            return data.items.FirstOrDefault(i => i.id == wanted) ?? throw new ApiError(100, "No such item");
        }

        static string TypeOf(string type) {
            if (Array.IndexOf(Types, type) < 0) throw new ApiError(100, "Invalid type");
            return type;
        }

        // ---- the program's own API -------------------------------------------------------------

        object Own(string endpoint, HttpListenerRequest request, Data data) {
            int.TryParse(request.QueryString["id"], out int id);
            switch (endpoint) {
                case "motd":
                    // The newest message after the last one the program closed.
                    Data.Motd motd = data.motds.Where(m => m.id > id).OrderByDescending(m => m.id).FirstOrDefault();
                    if (motd == null) return Status(1, "No message");
                    return new { status = new { code = 0, message = "OK" }, motd = new { motd.id, motd.title, motd.message } };
                case "response":
                    Data.Reply reply = data.replies.FirstOrDefault(r => r.id == id);
                    return reply == null ? Status(1, "No response") : Status(0, reply.message);
                case "feedback":
                    if (request.HttpMethod != "POST") throw new ApiError(100, "Invalid API call");
                    var form = ReadForm(request);
                    string message = Text(form, "msg");
                    if (message.Trim().Length == 0) throw new ApiError(1337, "Missing message");
                    var sent = new Data.Feedback {
                        id = data.feedback.Select(f => f.id).DefaultIfEmpty(0).Max() + 1,
                        mail = Text(form, "mail"),
                        msg = message,
                        date = DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                    };
                    data.feedback.Add(sent);
                    data.Save(folder);
                    return new { status = new { sent.id, code = 0, message = "OK" } };
                default:
                    throw new ApiError(100, "Invalid API call");
            }
        }

        // ---- helpers ---------------------------------------------------------------------------

        static object Status(int code, string message) {
            return new { status = new { code, message } };
        }

        /// <summary>The posted fields by name: an urlencoded form or a multipart one with files.</summary>
        static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request) {
            byte[] body;
            using (var copy = new MemoryStream()) {
                request.InputStream.CopyTo(copy);
                body = copy.ToArray();
            }
            var form = new Dictionary<string, byte[]>();
            Match boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)");
            if (!boundary.Success) {
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries)) {
                    string[] kv = pair.Split('=', 2);
                    form[WebUtility.UrlDecode(kv[0])] = Encoding.UTF8.GetBytes(WebUtility.UrlDecode(kv.Length > 1 ? kv[1] : ""));
                }
                return form;
            }
            byte[] marker = Encoding.ASCII.GetBytes("\r\n--" + boundary.Groups[1].Value);
            byte[] gap = Encoding.ASCII.GetBytes("\r\n\r\n");
            // Each part: "--boundary\r\n" headers "\r\n\r\n" data "\r\n--boundary"; the leading CRLF is
            // added in front so the first marker matches like the others.
            body = Encoding.ASCII.GetBytes("\r\n").Concat(body).ToArray();
            int at = IndexOf(body, marker, 0);
            while (at >= 0) {
                int headers = at + marker.Length + 2;
                int next = IndexOf(body, marker, headers);
                int data = IndexOf(body, gap, headers);
                if (next < 0 || data < 0 || data > next) break;
                string head = Encoding.UTF8.GetString(body, headers, data - headers);
                form[Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value] = body[(data + gap.Length)..next];
                at = next;
            }
            return form;
        }

        static int IndexOf(byte[] data, byte[] part, int from) {
            for (int i = from; i <= data.Length - part.Length; i++) {
                if (data.AsSpan(i, part.Length).SequenceEqual(part)) return i;
            }
            return -1;
        }

        static string Text(Dictionary<string, byte[]> form, string name) {
            return form.TryGetValue(name, out byte[] value) ? Encoding.UTF8.GetString(value) : "";
        }

        static int Number(Dictionary<string, byte[]> form, string name) {
            int.TryParse(Text(form, name), out int value);
            return value;
        }

        static void SendJson(HttpListenerContext ctx, int status, object body) {
            Send(ctx, status, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(body));
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] body) {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
