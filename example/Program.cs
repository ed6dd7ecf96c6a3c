// The example host: does what Unity does for this project and no more. It builds the scenes,
// runs frames in simulated time and reads one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        const string Help = "commands: click <object> | type <object> <text> | wait <seconds> | show | tap <object> | tap <x> <y> | drag <x1> <y1> <x2> <y2> | change <Scene> | back | call <Label> [args] | quit";
        static object last;

        public static void Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Scenes.RegisterAll();
            // With a scene name, that scene plays alone with its TestRegister object, as the editor does.
            SceneManager.Load(args.Length > 0 ? args[0] : "Title");
            Console.WriteLine(Help);

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) { lines.Add(line); }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!Application.isQuitting)
            {
                if (lines.TryTake(out string line))
                {
                    if (!Command(line.Trim())) { break; }
                }
                else if (lines.IsCompleted) { break; }
                else
                {
                    Simulator.Frame();
                    Thread.Sleep((int)(Simulator.step * 1000));
                }
            }
        }

        /// <summary>Runs one command; false ends the host.</summary>
        public static bool Command(string line)
        {
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) { return true; }
            try
            {
                switch (words[0])
                {
                    case "quit": return false;
                    case "wait": Simulator.Run(float.Parse(words[1])); break;
                    case "show": Console.Write(Show()); break;
                    case "click": Click(Find(line.Substring(6).Trim())); break;
                    case "type": Type(Find(words[1]), words.Length > 2 ? words[2] : string.Empty); break;
                    case "tap": Press(Point(line.Substring(4).Trim())); break;
                    case "drag":
                        float[] xy = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(float.Parse).ToArray();
                        Vector3 from = new Vector3(xy[0], xy[1]), to = new Vector3(xy[2], xy[3]);
                        Press(Enumerable.Range(0, 11).Select(i => Vector3.Lerp(from, to, i / 10f)).ToArray());
                        break;
                    case "change": ManagerObject.instance.view.change(words[1]); break;
                    case "back": ManagerObject.instance.view.back(); break;
                    case "call": Call(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                    default: Console.WriteLine(Help); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("? " + e.Message + "\n" + Help);
            }
            return true;
        }

        /// <summary>
        /// Sends a GameCall through the connector and prints the reply. Args: numbers, words,
        /// true/false, null, player, user:N, friend:N or request:N from the previous reply, seats
        /// (the previous reply's party members), avatar:sex,body,face,hair,tops,bottoms and
        /// asks:uid,result,uid,result.
        /// </summary>
        static void Call(string[] words)
        {
            object[] args = words.Skip(2).Select(Arg).ToArray();
            GameCall call = new GameCall(words[1], args);
            call.AddListener((ok, data) =>
            {
                last = data;
                Console.WriteLine("reply " + words[1] + " " + ok + ": " + Describe(data, 0));
            });
            ManagerObject.instance.connect.send(call);
        }

        static object Arg(string word)
        {
            int n;
            string[] pick = word.Split(':');
            if (int.TryParse(word, out n)) { return n; }
            if (word == "true" || word == "false") { return word == "true"; }
            if (word == "null") { return null; }
            if (word == "player") { return ManagerObject.instance.player; }
            if (word == "seats") { return ((PartyData)last).members; }
            if (pick[0] == "avatar" && pick.Length == 2)
            {
                TamaAvatar avatar = new TamaAvatar();
                avatar.init(pick[1]);
                return avatar;
            }
            if (pick[0] == "asks" && pick.Length == 2)
            {
                int[] v = pick[1].Split(',').Select(int.Parse).ToArray();
                return new[] { new AskData { askUid = v[0], result = v[1] }, new AskData { askUid = v[2], result = v[3] } };
            }
            if (pick.Length == 2 && int.TryParse(pick[1], out n))
            {
                FriendData? friends = last as FriendData?;
                switch (pick[0])
                {
                    case "user": return Users(last)[n];
                    case "friend": return friends.Value.appfriends.Concat(friends.Value.toyfriends).ElementAt(n);
                    case "request": return friends.Value.applys[n];
                }
            }
            return word;
        }

        /// <summary>The users in a reply: a user list, town actions, friend data or party seats.</summary>
        static List<User> Users(object reply)
        {
            if (reply is IEnumerable<User> users) { return users.ToList(); }
            if (reply is object[] parts) { return parts.SelectMany(Users).ToList(); }
            if (reply is List<TownActionData> actions) { return actions.Select(a => a.data).OfType<User>().ToList(); }
            if (reply is FriendData f) { return f.appfriends.Concat(f.toyfriends).Concat(f.applys.Select(a => a.user)).ToList(); }
            if (reply is PartyData p) { return p.members.Select(m => m.user).ToList(); }
            return new List<User>();
        }

        static string Describe(object o, int depth)
        {
            string pad = "\n" + new string(' ', depth * 2 + 2);
            switch (o)
            {
                case null: return "null";
                case string str: return str;
                case User u: return "user " + u.id + " " + u.code + " " + u.nickname + " " + u.utype + " chara " + (u.chara1 == null ? "-" : u.chara1.id + "/" + u.chara1.sex) + (u.chara2 == null ? "" : " " + u.chara2.id);
                case TamaChara c: return "chara " + c.id + " " + c.cname + " sex " + c.sex + " parts " + string.Join(",", c.parts) + " palettes " + string.Join(",", c.colors);
                case System.Collections.IEnumerable list:
                    int i = 0;
                    return "[" + string.Concat(list.Cast<object>().Select(x => pad + (i++) + ": " + Describe(x, depth + 1))) + "]";
            }
            Type t = o.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 3) { return o.ToString(); }
            return "{" + string.Concat(t.GetFields().Select(f => pad + f.Name + " = " + Describe(f.GetValue(o), depth + 1))) + "}";
        }

        static GameObject Find(string name)
        {
            GameObject go = Simulator.Roots().SelectMany(r => All(r.transform)).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            if (go == null) { throw new ArgumentException("no active object " + name); }
            return go;
        }

        static System.Collections.Generic.IEnumerable<GameObject> All(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform c in t) { foreach (GameObject g in All(c)) { yield return g; } }
        }

        static void Click(GameObject go)
        {
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            if (button != null)
            {
                if (!button.enabled) { Console.WriteLine(go.name + " is disabled"); }
                else if (button.interactable) { button.onClick.Invoke(); } else { Console.WriteLine(go.name + " is not interactable"); }
            }
            else if (toggle != null) { toggle.isOn = !toggle.isOn; }
            else if (!ExecuteEvents.Execute<IPointerClickHandler>(go, null, (h, d) => h.OnPointerClick(new PointerEventData(null)))) { Console.WriteLine(go.name + " takes no click"); }
        }

        /// <summary>A screen point: "x y", or the screen point of an object (of its box collider, if it or a child has one).</summary>
        static Vector3 Point(string at)
        {
            string[] xy = at.Split(' ');
            if (xy.Length == 2 && float.TryParse(xy[0], out float x) && float.TryParse(xy[1], out float y)) { return new Vector3(x, y); }
            GameObject go = Find(at);
            BoxCollider box = go.GetComponentInChildren<BoxCollider>();
            return Camera.main.WorldToScreenPoint(box != null ? box.transform.position + box.center : go.transform.position);
        }

        /// <summary>Presses the mouse at the first point, moves it through the others a frame each, and lets go.</summary>
        static void Press(params Vector3[] points)
        {
            Input.mousePosition = points[0];
            Input.buttons[0] = Input.down[0] = true;
            Simulator.Frame();
            Input.down[0] = false;
            foreach (Vector3 p in points.Skip(1))
            {
                Input.mousePosition = p;
                Simulator.Frame();
            }
            Input.buttons[0] = false;
            Input.up[0] = true;
            Simulator.Frame();
            Input.up[0] = false;
        }

        static void Type(GameObject go, string text)
        {
            InputField input = go.GetComponent<InputField>();
            if (input == null) { throw new ArgumentException(go.name + " is no input field"); }
            input.text = text;
            input.onEndEdit.Invoke(text);
        }

        /// <summary>The active objects of the loaded scenes, with their texts and states.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < SceneManager.sceneCount; i++) { sb.Append("[" + SceneManager.GetSceneAt(i).name + "] "); }
            sb.AppendLine();
            foreach (GameObject root in Simulator.Roots()) { Show(sb, root.transform, 0); }
            return sb.ToString();
        }

        static void Show(StringBuilder sb, Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) { return; }
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            Text text = t.GetComponent<Text>();
            if (text != null && text.text != string.Empty) { sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"'); }
            InputField input = t.GetComponent<InputField>();
            if (input != null) { sb.Append(" [").Append(input.text).Append(']'); }
            Button button = t.GetComponent<Button>();
            if (button != null) { sb.Append(button.interactable ? " (button)" : " (button, off)"); }
            Toggle toggle = t.GetComponent<Toggle>();
            if (toggle != null) { sb.Append(toggle.isOn ? " (on)" : " (off)"); }
            Image image = t.GetComponent<Image>();
            if (image != null && image.sprite != null) { sb.Append(" <").Append(image.sprite.name).Append('>'); }
            if (image != null && image.fillAmount < 1f) { sb.Append(" fill ").Append(image.fillAmount.ToString("0.00")); }
            sb.AppendLine();
            foreach (Transform c in t) { Show(sb, c, depth + 1); }
        }
    }
}
