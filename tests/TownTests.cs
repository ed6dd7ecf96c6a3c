using System.Collections.Generic;
using System.Linq;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Utils;
using PelroRex.Town;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class TownTests : ServerFixture
    {
        Player player { get { return ManagerObject.instance.player; } }
        string z { get { return ManagerObject.instance.app.loginCode; } }

        int Figures() { return GameObject.Find("TownUsers").transform.childCount; }

        /// <summary>Another user who is the player's friend.</summary>
        (int id, string z, string code) Friend()
        {
            var b = Other();
            Post("c", 23, "u", b.id, "z", b.z, "o", player.id);
            var list = (Dictionary<string, object>)Post("c", 24, "u", player.id, "z", z)["AppApplyList"];
            Post("c", 25, "u", player.id, "z", z, "n", ((Dictionary<string, object>)list.Values.Single())["friend_id"]);
            return b;
        }

        void ToTown()
        {
            StartToHome();
            Do("change Town", "wait 8");
        }

        [Fact]
        public void VisitorsStampsExitsAndNotices()
        {
            ToTown();
            Assert.False(Active("Cover"));
            Assert.Equal(40, Figures());
            var b = Friend();
            Post("c", 13, "u", b.id, "z", b.z);
            Post("c", 14, "u", b.id, "z", b.z, "a", 1, "o", player.id);
            Do("wait 6");
            Assert.Equal(40, Figures());
            Assert.True(Active("User" + b.id));
            Assert.Equal(39, GameObject.Find("TownUsers").transform.Cast<Transform>().Count(t => t.GetComponent<TownUser>().user.ukind == UserKind.NPC));

            foreach (int id in new[] { 15, 4 }) { Post("c", 14, "u", b.id, "z", b.z, "a", 3, "d", PlayerPrefsUtils.SerializeBase64url(new StampData { sId = id })); }
            Do("wait 6");
            GameObject stamp = GameObject.Find("User" + b.id).transform.Find("Charas/Stamp").gameObject;
            Assert.Equal("stamp3", stamp.GetComponent<SpriteRenderer>().sprite.name);
            Do("wait 6");
            Assert.False(Active("Stamp"));

            Post("c", 14, "u", b.id, "z", b.z, "a", 2);
            Do("wait 6");
            Assert.False(Active("User" + b.id));
            Assert.Equal(40, Figures());

            // A friend arriving in another town: a notice for 3 s, kept in the notify list.
            Post("c", 13, "u", b.id, "z", b.z);
            Do("wait 5");
            Assert.EndsWith("が\nみーつパーク に きたよ！", Text("Fukidashi"));
            Do("wait 4");
            Assert.Equal("", GameObject.Find("Notification").GetComponent<PelroRex.Town.Notification>().Fukidashi.text);
            Do("click NotifyButton");
            Assert.True(Active("InfoItem1"));

            // More than thirty queued at once: the oldest go, and the notices go on.
            PelroRex.Town.Notification notices = GameObject.Find("Notification").GetComponent<PelroRex.Town.Notification>();
            for (int i = 0; i < 35; i++) { notices.AddAction(1, 0, player); }
            Do("wait 5");
            Assert.NotEqual("", notices.Fukidashi.text);

            // Moving there: confirm, then Town again with that town's casts.
            Do("click InfoMove", "click MoveNo");
            Assert.False(Active("MoveYes"));
            Do("click NotifyButton", "click InfoMove", "click MoveYes", "wait 10");
            Assert.Equal("Town", SceneManager.GetActiveScene().name);
            Assert.True(Active("User" + b.id));

            // b leaves town: a move there is refused with the alert.
            Post("c", 14, "u", b.id, "z", b.z, "a", 2);
            GameObject.Find("TownCanvas").GetComponent<TownMain>().OnMoveTown(0, b.id);
            Do("click MoveYes", "wait 2");
            Assert.True(Active("Alert1"));
        }

        [Fact]
        public void StampDialogPartyHouseAndExit()
        {
            ToTown();
            // The button of the area chosen is off: friends first, then all.
            Do("click StampButton", "click LookAll");
            Assert.False(GameObject.Find("LookAll").GetComponent<UnityEngine.UI.Button>().interactable);
            Do("click LookFriend");
            Assert.True(GameObject.Find("LookAll").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(GameObject.Find("LookFriend").GetComponent<UnityEngine.UI.Button>().interactable);
            Do("click LookAll", "click Stamp3", "wait 1");
            Assert.False(Active("Window4"));
            Assert.Equal("stamp2", GameObject.Find("Player").transform.Find("PlayerCharas/Stamp").GetComponent<SpriteRenderer>().sprite.name);
            Do("click StampButton", "click StampErase", "wait 1");
            Assert.False(Active("Stamp"));

            // A guest character is not grown: the party house is closed to it.
            Do("click PartyButton", "wait 8");
            Assert.True(Active("Alert3"));
            Do("click AlertClose");
            player.chara1 = new TamaChara(20);
            Do("tap PartyHouse", "wait 12");
            Assert.Equal("MachiCon", SceneManager.GetActiveScene().name);

            Do("change Town", "wait 8", "click HomeButton", "wait 3");
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TapsAndDragsInTheWorld()
        {
            // A grown character: its face has a sprite, drawn while it stands in view.
            StartToHome();
            Do("click DebugButton", "click Tab2", "type CommandInput set chara 1 1,20,21,22,23,1,2,3,30", "click ExecButton", "click DebugButton", "change Town", "wait 8");
            Assert.False(Active("ArrowL") || Active("ArrowR"));
            Do("tap Npc20", "wait 10");
            Assert.True(Active("ProfileClose"));
            Do("click ProfileClose", "wait 3");
            Assert.False(Active("ProfileClose"));
            Transform me = GameObject.Find("PlayerCharas").transform;
            float at = me.position.x;
            Do("tap 600 400", "wait 3");
            Assert.True(me.position.x > at + 1);
            Do("tap Player", "wait 1");
            Assert.True(Active("Window4"));
            Do("click StampClose");

            // Dragging to the left pans to the right.
            Transform cam = Camera.main.transform;
            float x = cam.position.x;
            Do("drag 600 600 100 600", "wait 1");
            Assert.True(cam.position.x > x);
            Do("drag 600 600 100 600", "wait 1", "drag 600 600 100 600", "wait 1");
            Assert.True(Active("ArrowL"));
            Do("click Tamatikon", "wait 6");
            Assert.True(cam.GetComponent<CameraBehaviour>().lockFlag);
        }

        [Fact]
        public void MixCharacterPastItsTimerGoesHome()
        {
            StartToHome();
            Assert.Equal(true, Send("PassIn", "あいうえおかきくけこさしすせそわ")[0]);
            Do("change Town", "wait 10");
            Assert.Equal("Town", SceneManager.GetActiveScene().name);
            Do("change Home", "wait 300", "change Town", "wait 10");
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            Assert.Equal(UserType.GEST, player.utype);
        }

        [Fact]
        public void GuestGateSavesTheCharacter()
        {
            StartToHome();
            Do("change GestGate", "wait 2");
            Do("click GateNo", "wait 2", "click GateYes", "wait 8");
            Assert.Equal("Town", SceneManager.GetActiveScene().name);
            Assert.Equal(4, player.chara1.grow);
            Assert.InRange(player.chara1.id, 16, 43);
            var saved = Post("c", 46, "u", player.id, "z", z);
            Assert.NotEqual("", saved["CharaData"]);
        }
    }
}
