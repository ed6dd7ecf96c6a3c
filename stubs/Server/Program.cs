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
        public string toyKey = "0";
        public int parentExcluded, parentSearch, parentStamp;
        public readonly List<string> visits = new List<string>();
        // まち: いる町の持ち主（0 = いない）と、次のポーリングで渡す出来事
        public int town;
        public readonly List<Dictionary<string, object>> events = new List<Dictionary<string, object>>();
        // ぱーてぃ
        public int polls;
        public string answers;
    }

    public class Room
    {
        public readonly List<User> members = new List<User>();
        public readonly Dictionary<int, int> gender = new Dictionary<int, int>();
        public readonly Dictionary<int, int> twins = new Dictionary<int, int>();
        public bool closed;
    }

    public class Server
    {
        public const int TownMax = 40;
        // ともだちコードの文字
        const string CodeChars = "234678ABCEHKLMNRTVWXYZ";
        // あいことばの文字（PassInの表）
        public const string PassChars = "２３４５６７８９ＡＢＣＤＥＦＧＨＪＫＬＭＮＰＱＲＳＴＵＶＷＸＹＺあいうえおかきくけこさしすせそた" +
            "ちつてとなにぬねのはひふほまみむめもやゆよらるれろわをんアイウエオカキクケコサスセタチテトナニヌネノハヒフホマ" +
            "ミムメモヤユヨラルレロワヲガギグゲゴザズゼダドバビ";

        public string build = "1";
        public readonly string prefix;
        readonly HttpListener listener = new HttpListener();
        readonly object store = new object();
        readonly Dictionary<int, User> users = new Dictionary<int, User>();
        // ともだち: id -> (uid, uid); 申請: id -> (from, to)
        readonly Dictionary<int, int[]> friends = new Dictionary<int, int[]>();
        readonly Dictionary<int, int[]> applies = new Dictionary<int, int[]>();
        readonly List<Room> rooms = new List<Room>();
        int nextId = 10001, nextLink = 1;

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

        static Dictionary<string, object> Fields(params object[] pairs)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2) { d[(string)pairs[i]] = pairs[i + 1]; }
            return d;
        }

        static string Json(int c, int result, params object[] pairs)
        {
            var d = Fields(pairs);
            d["c"] = c;
            d["ResultCode"] = result;
            d["ServerDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (!d.ContainsKey("ResultDetail")) { d["ResultDetail"] = 0; }
            return JsonSerializer.Serialize(d);
        }

        // 一覧は id をキーにしたオブジェクト（空なら空の配列）
        static object Keyed(IEnumerable<Dictionary<string, object>> items)
        {
            var d = new Dictionary<string, object>();
            int i = 0;
            foreach (var item in items) { d[(i++).ToString()] = item; }
            return d.Count > 0 ? d : (object)new object[0];
        }

        static string Nullable(string s) { return string.IsNullOrEmpty(s) ? null : s; }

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
            User other;
            switch (c)
            {
                case 12:
                    return Json(c, 0, "SearchFlag", user.parentSearch);
                case 13:
                    if (user.town == 0) { Enter(user, user.id); }
                    return Json(c, 0, "CastList", Keyed(Casts(user)), "PartyAsset", "party" + (user.town % 3 + 1));
                case 14:
                    return Town(c, user, form);
                case 15:
                    return Entry(c, user, Int(form, "g"), Int(form, "f"));
                case 16:
                    return Seats(c, user);
                case 17:
                    user.answers = Str(form, "d");
                    return Json(c, 0);
                case 18:
                    return Points(c, user);
                case 20:
                    return Json(c, 0, "GrowthList", Keyed(user.visits.Select(v => Fields("toy_ble", v))));
                case 21:
                    return Json(c, 0, "FamilyTree", Keyed(Trees(user)));
                case 23:
                    return Apply(c, user, Int(form, "o"));
                case 24:
                    return Json(c, 0,
                        "FriendAppList", Keyed(Friends(user).Where(f => f.Value.kind != 4).Select(f => Card("friend", f.Key, f.Value))),
                        "FriendToyList", Keyed(Friends(user).Where(f => f.Value.kind == 4).Select(f => Card("friend", f.Key, f.Value))),
                        "AppApplyList", Keyed(applies.Where(a => a.Value[1] == user.id).Select(a => Card("apply", a.Key, users[a.Value[0]]))));
                case 25:
                case 26:
                    return Reply(c, user, Int(form, "n"));
                case 27:
                    if (!friends.TryGetValue(Int(form, "n"), out int[] pair) || !pair.Contains(user.id)) { return Json(c, 0, "ResultDetail", 1); }
                    friends.Remove(Int(form, "n"));
                    return Json(c, 0);
                case 28:
                    var found = users.Values.Where(x => x.code == Str(form, "m") && x.id != user.id && x.parentExcluded == 0).Select(x => new
                    {
                        user_code = x.code, uid = x.id.ToString(), user_kind = x.kind.ToString(), toy_key = x.toyKey, avatar_data = x.avatar, chara_data = Nullable(x.charaData)
                    }).ToList();
                    return Json(c, 0, "ResultDetail", found.Count == 0 ? 1 : 0, "FriendSearchList", found);
                case 30:
                    return Json(c, 0, "ParentExcluded", user.parentExcluded, "ParentSearch", user.parentSearch, "ParentStamp", user.parentStamp);
                case 31:
                    user.parentExcluded = Int(form, "e");
                    user.parentSearch = Int(form, "f");
                    user.parentStamp = Int(form, "s");
                    return Json(c, 0);
                case 36:
                    return PassIn(c, Str(form, "w"));
                case 43:
                    user.kind = 4;
                    user.charaData = Str(form, "d");
                    user.visits.Add(user.charaData);
                    user.toyKey = Hash(user.charaData).Substring(0, 8);
                    return Profile(c, user);
                case 44:
                    user.kind = Int(form, "k");
                    user.charaData = Str(form, "d");
                    if (user.kind != 4) { user.toyKey = "0"; }
                    return Profile(c, user);
                case 45:
                    user.place = Int(form, "b");
                    user.avatar = Str(form, "a");
                    user.registered = true;
                    return Json(c, 0);
                case 46:
                    return Json(c, 0, "ResultDetail", user.registered ? 0 : 101, "UserCode", user.code, "CharaData", user.charaData,
                        "ProfileAvatarData", user.avatar, "ProfileAddressCode", user.place.ToString());
                case 47:
                    if (!users.TryGetValue(Int(form, "o"), out other)) { return Json(c, 0, "ResultDetail", 1); }
                    return Json(c, 0, "UserID", other.id, "UserKind", other.kind, "UserToyKey", other.toyKey, "UserCode", other.code,
                        "CharaData", other.charaData, "CharaToyKey", other.toyKey, "ProfileAvatarData", other.avatar, "ProfileAddressCode", other.place.ToString());
                default:
                    return Json(c, 9);
            }
        }

        string Profile(int c, User user)
        {
            return Json(c, 0, "UserCode", user.code, "ProfileAvatarData", user.avatar, "ProfileAddressCode", user.place.ToString());
        }

        string Login(Dictionary<string, string> form)
        {
            string key = Str(form, "q");
            User user;
            if (key == string.Empty)
            {
                user = new User { id = nextId++ };
                // 7文字のコード（ともだちコードの文字だけ）
                string h = Hash("code" + user.id);
                user.code = new string(Enumerable.Range(0, 7).Select(i => CodeChars[Convert.ToInt32(h.Substring(i * 2, 2), 16) % CodeChars.Length]).ToArray());
                user.appKey = user.id + "." + Hash(user.id + "key").Substring(0, 16);
                users[user.id] = user;
            }
            else
            {
                user = users.Values.FirstOrDefault(x => x.appKey == key && x.id == Int(form, "u"));
                if (user == null) { return Json(11, 2); }
            }
            user.loginCode = Hash(user.appKey + DateTime.Now.Ticks).Substring(0, 12);
            return Json(11, 0,
                "UserId", user.id, "UserKind", user.kind, "AppCode", user.appKey, "AppVersion", build, "TermsCount", 1, "AssetVersion", "1",
                "LoginCode", user.loginCode, "InfoHtml", "<p>お知らせ: ようこそ " + user.code + "</p>", "EventInfoHtml", "<p>イベント情報</p>");
        }

        // ================== まち ==================

        Dictionary<string, object> Cast(int kind, User who, string data = null)
        {
            return Fields("cast_id", who.id, "cast_kind", kind, "cast_uid", who.id, "cast_user_kind", who.kind,
                "cast_data", data ?? Nullable(who.charaData), "cast_toy_key", who.toyKey);
        }

        IEnumerable<Dictionary<string, object>> Casts(User user)
        {
            return users.Values.Where(x => x.town == user.town && x != user).Select(x => Cast(1, x)).ToList();
        }

        void Tell(int town, User except, Dictionary<string, object> ev)
        {
            foreach (User x in users.Values.Where(x => x.town == town && x != except)) { x.events.Add(ev); }
        }

        void Enter(User user, int town)
        {
            user.town = town;
            Tell(town, user, Cast(1, user));
            // ともだちに「来た」を知らせる
            foreach (User f in Friends(user).Select(f => f.Value).Where(f => f.town != 0 && f.town != town)) { f.events.Add(Cast(5, user)); }
        }

        void Leave(User user)
        {
            if (user.town == 0) { return; }
            Tell(user.town, user, Cast(2, user));
            foreach (User f in Friends(user).Select(f => f.Value).Where(f => f.town != 0)) { f.events.Add(Cast(4, user)); }
            user.town = 0;
        }

        string Town(int c, User user, Dictionary<string, string> form)
        {
            switch (Str(form, "a"))
            {
                case "1":
                    User target;
                    if (!users.TryGetValue(Int(form, "o"), out target) || !Friends(user).Any(f => f.Value == target)) { return Json(c, 0, "ResultDetail", 201); }
                    if (target.town == 0) { return Json(c, 0, "ResultDetail", 202); }
                    if (target.town != user.town && users.Values.Count(x => x.town == target.town) >= TownMax) { return Json(c, 0, "ResultDetail", 203); }
                    Leave(user);
                    Enter(user, target.town);
                    user.events.Clear();
                    return Json(c, 0, "CastList", Keyed(Casts(user)));
                case "2":
                    Leave(user);
                    user.events.Clear();
                    return Json(c, 0);
                case "3":
                    Tell(user.town, user, Cast(3, user, Str(form, "d")));
                    return Json(c, 0);
                default:
                    var list = user.events.ToList();
                    user.events.Clear();
                    return Json(c, 0, "CastList", Keyed(list));
            }
        }

        // ================== ともだち ==================

        IEnumerable<KeyValuePair<int, User>> Friends(User user)
        {
            return friends.Where(f => f.Value.Contains(user.id)).Select(f => new KeyValuePair<int, User>(f.Key, users[f.Value[0] == user.id ? f.Value[1] : f.Value[0]])).ToList();
        }

        Dictionary<string, object> Card(string prefix, int id, User x)
        {
            return Fields("friend_id", id, prefix + "_uid", x.id, prefix + "_user_kind", x.kind, prefix + "_toy_key", x.toyKey,
                "avatar_data", x.avatar, "chara_data", Nullable(x.charaData));
        }

        // ResultDetail: 0 sent, 1 already asked, 4 already friends, 9 not possible
        string Apply(int c, User user, int to)
        {
            if (!users.ContainsKey(to) || to == user.id) { return Json(c, 0, "ResultDetail", 9); }
            if (Friends(user).Any(f => f.Value.id == to)) { return Json(c, 0, "ResultDetail", 4); }
            if (applies.Values.Any(a => a.Contains(user.id) && a.Contains(to))) { return Json(c, 0, "ResultDetail", 1); }
            applies[nextLink++] = new[] { user.id, to };
            return Json(c, 0);
        }

        // ResultDetail: 0 done, 1 no such request, 2 already friends
        string Reply(int c, User user, int aid)
        {
            if (!applies.TryGetValue(aid, out int[] a) || a[1] != user.id) { return Json(c, 0, "ResultDetail", 1); }
            applies.Remove(aid);
            if (c == 26) { return Json(c, 0); }
            if (Friends(user).Any(f => f.Value.id == a[0])) { return Json(c, 0, "ResultDetail", 2); }
            friends[nextLink++] = a;
            return Json(c, 0);
        }

        // ================== おもちゃ ==================

        IEnumerable<Dictionary<string, object>> Trees(User user)
        {
            // おもちゃごとに1本: 来訪の回数が世代
            return user.visits.Select(v => Base64url(v)).GroupBy(b => Convert.ToHexString(b, 0, 8)).Select((g, i) => Fields(
                "family_id", i + 1, "dead_cnt", 0, "gen_cnt", g.Count(), "gender", (int)g.Last()[BitConverter.ToUInt32(g.Last(), 208) + 12],
                "marriage_flag", "0", "twins_flag", g.Last().Length > 131 && g.Last()[131] == 1 ? "1" : "0", "death_flag", "0",
                "tree_data", user.visits.Last(v => Convert.ToHexString(Base64url(v), 0, 8) == g.Key))).ToList();
        }

        static byte[] Base64url(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
        }

        /// <summary>
        /// A pass code is sixteen characters of the pass table; the last is the check character
        /// (the sum of the others' places, modulo the table's size). The character is read from the
        /// first eight places; the next four name it in the toy's character codes.
        /// </summary>
        string PassIn(int c, string code)
        {
            int[] p = code.Select(ch => PassChars.IndexOf(ch)).ToArray();
            if (p.Length != 16 || p.Contains(-1) || p.Take(15).Sum() % PassChars.Length != p[15])
            {
                return Json(c, 0, "ResultDetail", 1);
            }
            byte[] name = new byte[8];
            for (int i = 0; i < 4; i++) { name[i * 2] = 0x04; name[i * 2 + 1] = (byte)(1 + p[8 + i] % 47); }
            return Json(c, 0, "MixChara", Fields(
                "base", 16 + p[0] % 28, "eye", 16 + p[1] % 28, "head", 16 + p[2] % 28, "body", 16 + p[3] % 28,
                "pallet1", p[4] % 12, "pallet2", p[5] % 12, "gender", p[6] % 2, "ver", new[] { 0, 1, 2, 4, 8 }[p[7] % 5],
                "chara_name", Convert.ToBase64String(name).TrimEnd('=').Replace('+', '-').Replace('/', '_'), "gp_passwd", code));
        }

        // ================== ぱーてぃ ==================

        Room RoomOf(User user) { return rooms.LastOrDefault(r => r.members.Contains(user)); }

        // 開いている部屋に入る（男女それぞれ4席まで）
        string Entry(int c, User user, int gender, int twins)
        {
            Room old = RoomOf(user);
            if (old != null) { old.members.Remove(user); }
            Room room = rooms.LastOrDefault(r => !r.closed && r.gender.Count(g => g.Value == gender && r.members.Any(m => m.id == g.Key)) < 4);
            if (room == null) { room = new Room(); rooms.Add(room); }
            room.members.Add(user);
            room.gender[user.id] = gender;
            room.twins[user.id] = twins;
            user.polls = 0;
            user.answers = null;
            return Json(c, 0, "WaitTime", 3);
        }

        // 3回目のポーリングで部屋を閉めて席を知らせる
        string Seats(int c, User user)
        {
            Room room = RoomOf(user);
            if (room == null) { return Json(c, 0, "ResultDetail", 1, "WaitTime", 0); }
            user.polls++;
            if (!room.closed && user.polls < 3) { return Json(c, 0, "WaitTime", 3 - user.polls); }
            room.closed = true;
            return Json(c, 0, "WaitTime", 0, "PartyMemberList", Keyed(room.members.Select(m => Fields(
                "party_uid", m.id, "party_user_kind", m.kind, "party_gender", room.gender[m.id], "party_twins_flag", room.twins[m.id],
                "party_toy_key", m.toyKey, "party_chara_data", Nullable(m.charaData)))));
        }

        // みんなが答えたら、受け取った側 -> 送った側 -> ポイント（はい: 30）
        string Points(int c, User user)
        {
            Room room = RoomOf(user);
            if (room == null) { return Json(c, 0, "ResultDetail", 1, "WaitTime", 0); }
            if (room.members.Any(m => m.answers == null)) { return Json(c, 0, "WaitTime", 1); }
            var counts = new Dictionary<string, object>();
            foreach (User m in room.members)
            {
                string[] a = m.answers.Split(',');
                for (int i = 0; i + 1 < a.Length; i += 2)
                {
                    if (!counts.ContainsKey(a[i])) { counts[a[i]] = new Dictionary<string, object>(); }
                    ((Dictionary<string, object>)counts[a[i]])[m.id.ToString()] = a[i + 1] == "1" ? 30 : 0;
                }
            }
            return Json(c, 0, "WaitTime", 0, "PartyCountList", counts);
        }
    }
}
