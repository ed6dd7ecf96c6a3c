// Stand-in for the game's server: a console program on 127.0.0.1 that answers each API code the
// client sends with the JSON that ConnectManager reads, computed from the request and a small
// in-memory store, and serves the asset list, placeholder bundles and placeholder pages.
// Usage: GameServer <port> [--build <app build>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            Server server = new Server(port);
            for (int i = 1; i < args.Length - 1; i++)
            {
                if (args[i] == "--build") { server.build = args[i + 1]; }
            }
            server.Start();
            Console.WriteLine("server on " + server.prefix + " build " + server.build);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public class User
    {
        public int id;
        public string code, appKey, loginCode;
        public int kind;
        public bool registered;
        public int place;
        public string avatar = "1,1101,1201,1301,1401,1508";
        public string charaData = string.Empty;
        public int parentExcluded, parentSearch, parentStamp;
    }

    public class Server
    {
        public string build = "1";
        public readonly string prefix;
        readonly HttpListener listener = new HttpListener();
        readonly object store = new object();
        readonly Dictionary<int, User> users = new Dictionary<int, User>();
        int nextId = 10001;

        // 配信するバンドル: path, size(KB)
        static readonly string[][] bundles = {
            new[] { "audio/se/se01", "8" }, new[] { "audio/se/se11", "8" }, new[] { "audio/se/se15", "8" }, new[] { "audio/se/se17", "8" },
            new[] { "audio/bgm/bgm01", "240" }, new[] { "audio/bgm/bgm05", "240" },
            new[] { "avatar/sprites", "120" }, new[] { "avatar/thumbs", "60" },
        };

        public Server(int port)
        {
            prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        void Serve(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            string type = "application/json";
            byte[] body;
            try
            {
                if (path.EndsWith("/api/meets.php"))
                {
                    Dictionary<string, string> form = ReadForm(ctx.Request);
                    string res;
                    lock (store) { res = Api(form); }
                    body = Encoding.UTF8.GetBytes(res);
                }
                else if (path.Contains("/asset/") && path.EndsWith("/assets.json"))
                {
                    body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new
                    {
                        assets = bundles.Select(b => new { path = b[0], name = b[0].Substring(b[0].LastIndexOf('/') + 1), crc = 0, hash = Hash(b[0]), size = int.Parse(b[1]) })
                    }));
                }
                else if (path.Contains("/asset/"))
                {
                    type = "application/octet-stream";
                    body = Encoding.UTF8.GetBytes("placeholder bundle " + path);
                }
                else if (path.Contains("/page/"))
                {
                    type = "text/html; charset=utf-8";
                    body = Encoding.UTF8.GetBytes("<html><body><h1>" + WebUtility.HtmlEncode(path.Substring(path.IndexOf("/page/") + 6)) + "</h1></body></html>");
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ctx.Response.StatusCode = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        static string Hash(string s)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            var form = new Dictionary<string, string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                string k = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
                form[k] = i < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(i + 1));
            }
            return form;
        }

        static int Int(Dictionary<string, string> form, string key)
        {
            int v;
            return form.TryGetValue(key, out string s) && int.TryParse(s, out v) ? v : 0;
        }

        static string Str(Dictionary<string, string> form, string key) { return form.TryGetValue(key, out string s) ? s : string.Empty; }

        static string Json(int c, int result, object fields = null)
        {
            var d = new Dictionary<string, object> { { "c", c }, { "ResultCode", result }, { "ServerDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } };
            if (fields != null)
            {
                foreach (var p in fields.GetType().GetProperties()) { d[p.Name] = p.GetValue(fields); }
            }
            return JsonSerializer.Serialize(d);
        }

        // ResultCode: 0 success, 2 app key refused, 3 not logged in, 9 unknown code
        string Api(Dictionary<string, string> form)
        {
            int c = Int(form, "c");
            if (c == 11) { return Login(form); }
            User user;
            if (!users.TryGetValue(Int(form, "u"), out user) || user.loginCode != Str(form, "z"))
            {
                return Json(c, 3);
            }
            switch (c)
            {
                case 30:
                    return Json(c, 0, new { ParentExcluded = user.parentExcluded, ParentSearch = user.parentSearch, ParentStamp = user.parentStamp });
                case 46:
                    return Json(c, 0, new
                    {
                        ResultDetail = user.registered ? 0 : 101,
                        UserCode = user.code,
                        CharaData = user.charaData,
                        ProfileAvatarData = user.avatar,
                        ProfileAddressCode = user.place.ToString(),
                    });
                case 44:
                    user.kind = Int(form, "k");
                    user.charaData = Str(form, "d");
                    return Profile(c, user);
                default:
                    return Json(c, 9);
            }
        }

        string Profile(int c, User user)
        {
            return Json(c, 0, new { ResultDetail = 0, UserCode = user.code, ProfileAvatarData = user.avatar, ProfileAddressCode = user.place.ToString() });
        }

        string Login(Dictionary<string, string> form)
        {
            string key = Str(form, "q");
            User user;
            if (key == string.Empty)
            {
                user = new User { id = nextId++ };
                user.code = (1000000 + user.id * 7919 % 9000000).ToString();
                user.appKey = user.id + "." + Hash(user.id + "key").Substring(0, 16);
                users[user.id] = user;
            }
            else
            {
                user = users.Values.FirstOrDefault(x => x.appKey == key && x.id == Int(form, "u"));
                if (user == null) { return Json(11, 2); }
            }
            user.loginCode = Hash(user.appKey + DateTime.Now.Ticks).Substring(0, 12);
            return Json(11, 0, new
            {
                UserId = user.id,
                UserKind = user.kind,
                AppCode = user.appKey,
                AppVersion = build,
                TermsCount = 1,
                AssetVersion = "1",
                LoginCode = user.loginCode,
                InfoHtml = "<p>お知らせ: ようこそ " + user.code + "</p>",
                EventInfoHtml = "<p>イベント情報</p>",
            });
        }
    }
}
