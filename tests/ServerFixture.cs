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
