using System;
using System.Net;
using System.Net.Sockets;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>The server stand-in on a free port, and the Register object joined to it.</summary>
    public abstract class ServerFixture : Fixture
    {
        protected readonly GameServer.Server server;

        protected ServerFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new GameServer.Server(port);
            server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER", server.prefix);
            ManagerObject.instance = null;
            Example.Scenes.RegisterAll();
        }

        public override void Dispose()
        {
            server.Stop();
            base.Dispose();
        }

        /// <summary>Starts the program as the example does (the Register object of Title).</summary>
        protected void StartRegister()
        {
            SceneManager.Register("RegisterOnly", () => Example.Scenes.RegisterObject());
            SceneManager.Load("RegisterOnly");
            ManagerObject.instance.view = GameObject.Find("Register").GetComponent<PelroRex.Lib.View.ViewManager>();
            ((PelroRex.Lib.View.ViewManager)ManagerObject.instance.view).init();
        }

        protected object[] SignIn()
        {
            PelroRex.Lib.Model.AppData app = ManagerObject.instance.app;
            return Send("GetInit", app.userId, app.version, app.keycode);
        }

        /// <summary>Posts to the server as another user's app would; the answer as MiniJSON reads it.</summary>
        protected System.Collections.Generic.Dictionary<string, object> Post(params object[] fields)
        {
            var form = new System.Collections.Generic.Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2) { form[(string)fields[i]] = fields[i + 1].ToString(); }
            using (var client = new System.Net.Http.HttpClient())
            {
                string text = client.PostAsync(server.prefix + "api/meets.php", new System.Net.Http.FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
                return (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(text);
            }
        }

        /// <summary>Another user, signed in: id, login code and user code.</summary>
        protected (int id, string z, string code) Other()
        {
            var login = Post("c", 11, "u", 0, "q", "");
            int id = (int)(long)login["UserId"];
            string z = (string)login["LoginCode"];
            return (id, z, (string)Post("c", 46, "u", id, "z", z)["UserCode"]);
        }

        /// <summary>Another user whose characters come from a toy (MIX2): the sample visit.</summary>
        protected (int id, string z, string code) ToyUser()
        {
            var b = Other();
            string visit = PelroRex.Lib.Utils.ByteManagement.Bin2Base64url(((TextAsset)Resources.Load("visit_hutago1")).bytes);
            Post("c", 44, "u", b.id, "z", b.z, "k", 4, "d", visit);
            return b;
        }

        /// <summary>Runs the example's commands, as a player types them.</summary>
        protected static void Do(params string[] commands)
        {
            foreach (string c in commands) { Example.Program.Command(c); }
        }

        /// <summary>What the program prints to the console while it runs.</summary>
        protected static string Logged(Action run)
        {
            System.IO.TextWriter console = Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            Console.SetOut(log);
            try { run(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        protected static bool Active(string name) { return GameObject.Find(name) != null; }

        protected static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

        /// <summary>What the debug window's log panel holds.</summary>
        protected static string DebugLog() { return ((PelroRex.Title.DebugBehaviour)ManagerObject.instance.debug).panels[0].GetComponent<PelroRex.Title.DebugPanel1>().getLog(); }

        /// <summary>Title's start-up to Home, as the example runs it.</summary>
        protected void StartToHome()
        {
            SceneManager.Load("Title");
            Do("wait 1", "click TapStart", "wait 5", "click ConfirmYes", "wait 15");
        }

        /// <summary>Sends a call and runs frames until it answers; null when it never does.</summary>
        protected object[] Send(string label, params object[] args)
        {
            object[] answer = null;
            GameCall call = new GameCall(label, args);
            call.AddListener((ok, data) => answer = new[] { ok, data });
            ManagerObject.instance.connect.send(call);
            Simulator.RunUntil(() => answer != null, 30);
            return answer;
        }
    }
}
