/*
 * Drives the toy-link screen through scripted UI steps against a simulated toy. It then checks the
 * player, the stored toy list and the frames the toy received, whose byte 76 holds the op.
 * FrameTests skips the UI and raises the BLE plug-in's events by hand, so BLEReadChild's handling
 * of each message is checked alone. SimulatedToy is static, so each constructor resets it, and its
 * silent field picks the stage at which the toy stops answering.
 */
using System.Collections.Generic;
using System.Linq;
using BLEFramework.Unity;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Net;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ToyLinkTests : ServerFixture
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a reset toy and an
        /// empty list of received frames.
        /// </summary>
        public ToyLinkTests() { SimulatedToy.Reset(); }

        Player player { get { return ManagerObject.instance.player; } }

        void ToToyLink()
        {
            StartToHome();
            Do("change ToyLink", "wait 3");
        }

        /// <summary>
        /// Calls the toy, starts the exchange, confirms the dialog a toy not yet in the list
        /// raises, then waits for the read to finish.
        /// </summary>
        void GetToy() { Do("click CallMix2", "click Tsushin", "wait 5", "click DialogYes", "wait 20"); }

        [Fact]
        public void HelpStaysClosedOnceTicked()
        {
            ToToyLink();
            Assert.True(Active("HelpClose"));
            Do("click HelpCheck", "click HelpClose");
            // Ticking the box before closing stores 2 under "CheckedHep", and that keeps the help
            // closed on the next visit.
            Assert.Equal(2, PlayerPrefs.GetInt("CheckedHep"));
            Do("change Home", "wait 3", "change ToyLink", "wait 3");
            Assert.False(Active("HelpClose"));
        }

        [Fact]
        public void GetToyReadsTheVisit()
        {
            ToToyLink();
            Do("click HelpClose");
            GetToy();
            Assert.True(Active("View5"));
            Assert.Equal(UserType.MIX2, player.utype);
            Assert.Equal(24, player.chara1.id);
            Assert.Equal(31, player.chara2.id);
            Assert.Single(player.ftrees);
            Assert.Single(player.calbums);
            ToyData toy = Assert.Single(ManagerObject.instance.app.toys);
            Assert.Equal("とい\nの\nみみ\nもも", toy.title);
            Assert.Equal(SimulatedToy.Address, toy.uuid);
            // The toy got exactly two frames, both with op 0x14, the op of the visit start and
            // visit frames.
            Assert.Equal(new byte[] { 0x14, 0x14 }, SimulatedToy.received.Select(f => f[76]));

            // The same toy again: no confirm, read at once.
            Do("click Close5", "wait 3", "change ToyLink", "wait 3", "click Relink", "click Tsushin", "wait 25");
            Assert.True(Active("View5"));
            Assert.Single(ManagerObject.instance.app.toys);

            // DebugPanel2's kekkon sends a wedding to the linked toy.
            Do("click DebugButton", "click Tab2", "type CommandInput call kekkon", "click ExecButton", "wait 20", "click DebugButton");
            byte[] wedding = SimulatedToy.received.Last();
            Assert.Equal(0x16, wedding[76]);
            // The wedding frame's length is 39332 plus 12 plus the size of a 54x72 bitmap plus the
            // two checksum bytes.
            Assert.Equal(39332 + 12 + PelroRex.Lib.Utils.ByteManagement.GetTamagoBmpBytes(new Texture2D(54, 72)).Length + 2, wedding.Length);
            // visit_hutago1's gene pattern 3 gives a fixed child gene.
            int[] gene = new int[8];
            PelroRex.Lib.Utils.GeneManagement.getChildGene(3, ref gene);
            Assert.Equal(gene.Select(g => (byte)g), wedding.Skip(165).Take(8));

            // Going home: the avatar goes to the toy, the player is a guest again.
            Do("click Close5", "wait 3", "change ToyLink", "wait 3", "click ReturnMix2", "click DialogYes", "click ReturnYes", "wait 20");
            Assert.True(Active("View6"));
            Assert.Equal(UserType.GEST, player.utype);
            byte[] back = SimulatedToy.received.Last();
            Assert.Equal(0x15, back[76]);
            Assert.Equal(54, back[94]);

        }

        [Fact]
        public void FullToyListAndDelete()
        {
            var toys = new List<ToyData>();
            // Three stored toys with other addresses are saved before the screen opens, so calling
            // a new toy shows Message3 instead of linking.
            for (int i = 1; i <= 3; i++) { toys.Add(new ToyData { id = i, uuid = "other" + i, title = "toy" + i }); }
            PlayerPrefs.SetString("toyList", PelroRex.Lib.Utils.PlayerPrefsUtils.Serialize(toys));
            ToToyLink();
            Do("click HelpClose", "click CallMix2", "click Tsushin", "wait 5");
            Assert.True(Active("Message3"));
            Do("click MessageCheck");
            Assert.Equal("toy3", GameObject.Find("Toy3").transform.Find("TitleText").GetComponent<UnityEngine.UI.Text>().text);
            // Picking Toy2 opens Confirm4 with its title. Confirming removes it, leaving ids 1 and
            // 3 in order.
            Do("click Toy2");
            Assert.Equal("toy2", GameObject.Find("Confirm4").transform.Find("TitleText").GetComponent<UnityEngine.UI.Text>().text);
            Do("click DialogYes", "wait 1");
            Assert.True(Active("View10"));
            Assert.Equal(new[] { 1, 3 }, ManagerObject.instance.app.toys.Select(t => t.id));
        }

        [Fact]
        public void PassInStartsTheMixTimer()
        {
            ToToyLink();
            Do("click HelpClose", "click CallMix1", "click DialogOk");
            // Four boxes of ABCD are refused with Message5. The accepted code is split into
            // four-character chunks, so box i+1 gets characters 4i to 4i+3.
            for (int i = 1; i <= 4; i++) { Do("type Pass" + i + " ABCD"); }
            Do("click PassEnter");
            Assert.True(Active("Message5"));
            Do("click MessageClose");
            string code = "あいうえおかきくけこさしすせそわ";
            for (int i = 0; i < 4; i++) { Do("type Pass" + (i + 1) + " " + code.Substring(i * 4, 4)); }
            Do("click PassEnter", "wait 5");
            Assert.True(Active("View5"));
            Assert.Equal(UserType.MIX, player.utype);
            Assert.True(Active("MixTimer"));
            Assert.InRange(GameObject.Find("MixTimer").GetComponent<PelroRex.Lib.View.MixTimer>().GetCount(), 290, 300);

            // Saying goodbye to the mix character resets it and stops the timer.
            Do("click Close5", "wait 3", "change ToyLink", "wait 3", "click ByeMix1", "click DialogOk", "wait 3");
            Assert.True(Active("View9"));
            Assert.False(Active("MixTimer"));
            Assert.Equal(UserType.GEST, player.utype);
        }

        [Fact]
        public void ToyFailuresEndAtRetry()
        {
            // A known toy: no confirm before the exchange.
            var toys = new List<ToyData> { new ToyData { id = 1, uuid = SimulatedToy.Address, title = "toy" } };
            PlayerPrefs.SetString("toyList", PelroRex.Lib.Utils.PlayerPrefsUtils.Serialize(toys));
            ToToyLink();
            Do("click HelpClose", "click CallMix2");
            // The address is already stored, so Tsushin starts the exchange at once and each stop
            // ends in View8 with no dialog in between.
            string action = "click Tsushin";
            // Where the toy stops, and the failure each stop ends in.
            string[][] stops = { new[] { "off", "bluetooth off" }, new[] { "hidden", "no peripheral answered" }, new[] { "noconnect", "connect timeout" }, new[] { "mute", "read1 timeout" } };
            foreach (string[] stop in stops)
            {
                SimulatedToy.silent = stop[0];
                Do(action, "wait 80");
                Assert.True(Active("View8"), stop[0]);
                Assert.Contains(stop[1], DebugLog());
                action = "click Retry";
            }
            SimulatedToy.silent = null;
            Do("click Retry", "wait 25");
            Assert.True(Active("View5"));
        }
    }

    /// <summary>BLEReadChild's frame rules, with the toy's messages raised as the plug-in does.</summary>
    public class FrameTests : Fixture
    {
        /// <summary>
        /// Holds the success flag and the data or message that ReadStart's callback passes.
        /// </summary>
        object[] answer;
        BLEReadChild child;

        public FrameTests()
        {
            SimulatedToy.Reset();
            // "noconnect" keeps the toy from connecting on its own, so each test raises Connected
            // itself or lets the connect time out.
            SimulatedToy.silent = "noconnect";
            child = new GameObject("blethread").AddComponent<BLEReadChild>();
            child.ReadStart(0, 1, null, (ok, data) => answer = new[] { ok, data });
            Simulator.Run(0.1f);
        }

        static byte[] B(params int[] b) { return b.Select(x => (byte)x).ToArray(); }

        /// <summary>
        /// Raises each message as the plug-in's Received event and lets 0.1 seconds pass, so the
        /// child handles it before the next one arrives.
        /// </summary>
        void Toy(params byte[][] messages)
        {
            foreach (byte[] m in messages)
            {
                BLEControllerEventHandler.Received(m);
                Simulator.Run(0.1f);
            }
        }

        /// <summary>
        /// One exchange is a second of time, the toy's f0 0c, another second, then the reply
        /// messages in order.
        /// </summary>
        void Exchange(params byte[][] reply)
        {
            Simulator.Run(1);
            Toy(B(0xf0, 0x0c));
            Simulator.Run(1);
            Toy(reply);
        }

        [Fact]
        public void ReadsTheAnswerUpToItsLength()
        {
            BLEControllerEventHandler.Connected();
            // The header f0 0d 2 0 announces 2 bytes, so 0 and 0x14 are taken and 9 9 is left
            // over. The second exchange announces 3 and takes 1, 2 and 3 from its messages,
            // dropping 4 and 5. The callback reports that second answer.
            Exchange(B(0xf0, 0x0d, 2, 0), B(0, 0x14), B(9, 9), B(0xf0, 0x4d), B(0xf0, 0x0c));
            Exchange(B(0xf0, 0x0d, 3, 0), B(1, 2), B(3), B(4, 5), B(0xf0, 0x4d), B(0xf0, 0x0c));
            Simulator.Run(0.1f);
            Assert.Equal(new object[] { true, B(1, 2, 3) }, answer);
        }

        [Fact]
        public void FailuresEndTheExchange()
        {
            BLEControllerEventHandler.Connected();
            Exchange(B(0xf0, 0x0d, 1, 0), B(0xff), B(0xf0, 0x4d), B(0xf0, 0x0c));
            Simulator.Run(0.1f);
            Assert.Equal(new object[] { false, "ansdata is FF" }, answer);

            answer = null;
            child = new GameObject("blethread").AddComponent<BLEReadChild>();
            child.ReadStart(0, 1, null, (ok, data) => answer = new[] { ok, data });
            Simulator.Run(0.1f);
            BLEControllerEventHandler.Connected();
            Simulator.Run(1);
            // Dropping the link mid-exchange is reported as a sudden disconnect.
            BLEControllerEventHandler.Disconnected();
            Simulator.Run(0.1f);
            Assert.Equal(new object[] { false, "sudden disconnected peripheral:223" }, answer);
        }

        [Fact]
        public void NoConnectTimesOut()
        {
            // With Connected never raised, 70 seconds is enough to reach the connect timeout.
            Simulator.Run(70);
            Assert.Equal(new object[] { false, "connect timeout" }, answer);
        }
    }
}
