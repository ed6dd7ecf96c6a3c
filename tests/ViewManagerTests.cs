/*
 * Runs ViewManager against four stub scenes A to D, each built as one object carrying Screen,
 * which logs what it receives and reports a settable readiness. The tests change, add, delete and
 * go back between scenes. They check the active scene, the history, the parameters each screen
 * gets, the loading cover and the system error screen. The constructor fills the manager's private
 * objects through the fixture's Set before init.
 */
using System.Collections.Generic;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.View;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class ViewManagerTests : Fixture
    {
        /// <summary>
        /// receive logs the object name with "Main" turned into a colon, followed by the
        /// parameters, so "AMain" given 1 and "x" logs "A:1,x".
        /// </summary>
        public class Screen : MonoBehaviour, IReceiver, IReadyable
        {
            /// <summary>
            /// Both fields are static and shared by every screen, so the constructor resets them
            /// for each test.
            /// </summary>
            public static readonly List<string> received = new List<string>();
            public static bool isReady = true;
            public void receive(params object[] parameter) { received.Add(gameObject.name.Replace("Main", ":") + string.Join(",", parameter)); }
            public bool ready() { return isReady; }
        }

        readonly ViewManager view;
        readonly GameObject loading1, loading2, syserr;

        public ViewManagerTests()
        {
            Screen.received.Clear();
            Screen.isReady = true;
            foreach (string label in new[] { "A", "B", "C", "D" })
            {
                SceneManager.Register(label, () => new GameObject(label + "Main", typeof(Screen)));
            }
            GameObject register = new GameObject("Register");
            // Kept across scene loads; the first test later finds it still present after several
            // changes.
            Object.DontDestroyOnLoad(register);
            loading1 = new GameObject("loading1");
            loading2 = new GameObject("loading2");
            syserr = new GameObject("syserr");
            view = register.AddComponent<ViewManager>();
            Set(view, "loading1", loading1);
            Set(view, "loading2", loading2);
            Set(view, "syserr", syserr);
            view.init();
            ManagerObject.instance.view = view;
        }

        static string Active() { return SceneManager.GetActiveScene().name; }

        [Fact]
        public void ChangeAddDeleteAndBack()
        {
            view.change("A", 1, "x");
            Simulator.Run(2);
            Assert.Equal("A", Active());
            Assert.Equal(new[] { "A:1,x" }, Screen.received);
            Assert.False(loading1.activeSelf);

            view.change("B");
            Simulator.Run(2);
            view.change("C", 3);
            Simulator.Run(2);
            // After A, B and C the history holds three entries, with B to go back to.
            Assert.Equal("B", view.GetBackLabel());
            Assert.Equal(3, view.numHistoryLength);

            view.add("D", 4);
            Simulator.Run(2);
            // An added scene loads beside the active one, which stays C, and adding D again keeps
            // the count at 2.
            Assert.Equal(2, SceneManager.sceneCount);
            Assert.Equal("C", Active());
            Assert.Equal("D:4", Screen.received[Screen.received.Count - 1]);
            view.add("D");
            Simulator.Run(2);
            Assert.Equal(2, SceneManager.sceneCount);

            view.delete("D");
            Simulator.Run(2);
            Assert.Equal(1, SceneManager.sceneCount);
            Assert.False(SceneManager.GetSceneByName("D").IsValid());

            view.back();
            Simulator.Run(2);
            Assert.Equal("B", Active());
            Assert.Equal(2, view.numHistoryLength);
            view.back();
            Simulator.Run(2);
            Assert.Equal("A", Active());
            // Going back to A hands it its first parameters again.
            Assert.Equal("A:1,x", Screen.received[Screen.received.Count - 1]);
            Assert.NotNull(GameObject.Find("Register"));
        }

        [Fact]
        public void ChangeWaitsForTheSceneToBeReady()
        {
            // While the scene is not ready, A loads but loading1 stays shown and a second change
            // waits. Once ready, the cover hides and B follows.
            Screen.isReady = false;
            view.change("A");
            Simulator.Run(3);
            Assert.Equal("A", Active());
            Assert.True(loading1.activeSelf);
            view.change("B");
            Simulator.Run(3);
            Assert.Equal("A", Active());

            Screen.isReady = true;
            Simulator.Run(3);
            Assert.False(loading1.activeSelf);
            Assert.Equal("B", Active());
        }

        [Fact]
        public void SystemErrorsPickTheirScreen()
        {
            Text message = new GameObject("message").AddComponent<Text>();
            GameObject[] logos = { new GameObject("l0"), new GameObject("l1"), new GameObject("l2") };
            SystemErrorBehaviour err = syserr.AddComponent<SystemErrorBehaviour>();
            Set(err, "logos", logos);
            Set(err, "message", message);

            // The code triple picks the logo. With debugCode set, logo 0 shows and the message
            // lists the codes.
            view.systemError(12, 5, 1);
            Assert.True(syserr.activeSelf);
            Assert.True(logos[1].activeSelf);

            view.systemError(12, 3, 4);
            Assert.True(logos[2].activeSelf);
            Assert.False(logos[0].activeSelf);

            ManagerObject.instance.app.debugCode = 1;
            view.systemError(12, 3, 4);
            Assert.True(logos[0].activeSelf);
            Assert.Equal("error code : 12-3-4\napi result detail error", message.text);
        }
    }
}
