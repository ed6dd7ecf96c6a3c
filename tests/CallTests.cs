/*
 * Runs the game's calls end to end against a running server, one test per area: friends, parental
 * settings and home, the password that makes a mix character, towns, party rooms, and profiles
 * with achievements. Each test signs a player in with Ready, then issues calls with Send, whose
 * answer is checked as an [ok, payload] array. Post makes raw requests as other users, giving a
 * command number under "c", a user id under "u" and that user's login code under "z". Checks read
 * both these answers and the client's own state on ManagerObject.instance, and Simulator.Run
 * advances the simulator where a call needs time to finish.
 */
using System.Collections.Generic;
using System.Linq;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CallTests : ServerFixture
    {
        /// <summary>
        /// Read through ManagerObject.instance on every use rather than stored, so it always
        /// follows the player the manager holds at the moment of the check.
        /// </summary>
        Player player { get { return ManagerObject.instance.player; } }



        /// <summary>
        /// Every test opens with this: the register scene first, then a signed-in player.
        /// </summary>
        void Ready()
        {
            StartRegister();
            SignIn();
        }

        /// <summary>
        /// The test sees that a call ended in a system error when this object is active.
        /// GameObject.Find returns only active objects, so the screen, inactive after a normal
        /// sign-in, is reached through the Register object's transform instead.
        /// </summary>
        GameObject ErrorScreen() { return GameObject.Find("Register").transform.Find("SystemError").gameObject; }

        [Fact]
        public void FriendsSearchApplyReplyDelete()
        {
            Ready();
            var b = Other();
            // Two failed searches, each with its own code, come before the search by B's own code,
            // which must find exactly B.
            Assert.Equal(new object[] { false, 1 }, Send("SearchFriend", ""));
            Assert.Equal(new object[] { false, 2 }, Send("SearchFriend", "abc"));
            object[] found = Send("SearchFriend", b.code);
            User buser = Assert.Single((List<User>)found[1]);
            Assert.Equal(b.id, buser.id);

            Assert.Equal(new object[] { true, null }, Send("ApplyFriend", buser));
            // Acting as B: command 24 lists B's pending requests, which hold only the player's.
            // Command 25 accepts that request by its friend_id, so the player's second request to
            // B fails with code 3.
            var requests = (Dictionary<string, object>)Post("c", 24, "u", b.id, "z", b.z)["AppApplyList"];
            long aid = (long)((Dictionary<string, object>)requests.Values.Single())["friend_id"];
            Post("c", 25, "u", b.id, "z", b.z, "n", aid);
            Assert.Equal(new object[] { false, 3 }, Send("ApplyFriend", buser));

            // The accepted request shows up on both sides: in the server's friend list and in the
            // player's own friends2.
            var friends = (FriendData)Send("GetFriendInfo")[1];
            Friend friend = Assert.Single(friends.appfriends);
            Assert.Equal(b.id, friend.id);
            Assert.Single(player.friends2);

            // A request from another user, refused, then one accepted.
            var c = Other();
            // C's request to the player is command 23 with the player's id under "o". A refusal
            // empties applys, and the second request, once accepted, makes two friends: B and C.
            Post("c", 23, "u", c.id, "z", c.z, "o", player.id);
            var data = (FriendData)Send("GetFriendInfo")[1];
            Assert.Empty(((FriendData)Send("ReplyFriend", data.applys[0], false)[1]).applys);
            Post("c", 23, "u", c.id, "z", c.z, "o", player.id);
            data = (FriendData)Send("GetFriendInfo")[1];
            Assert.Equal(2, ((FriendData)Send("ReplyFriend", data.applys[0], true)[1]).appfriends.Count);

            // Deleting B leaves C alone; deleting B a second time fails with code 8.
            Assert.Single(((FriendData)Send("DeleteFriend", friend)[1]).appfriends);
            Assert.Equal(new object[] { false, 8 }, Send("DeleteFriend", friend));

            // With player.maxFriends1 set to 0, the request to B fails with code 1.
            player.maxFriends1 = 0;
            Assert.Equal(new object[] { false, 1 }, Send("ApplyFriend", buser));
        }

        [Fact]
        public void SettingsAndHome()
        {
            Ready();
            // Two values are refused. Three are accepted and echoed back, and they set the app's
            // two flags. The server's command 30 then reports ParentExcluded as 0L, a long because
            // the JSON reader returns whole numbers as long.
            Assert.Equal(false, Send("SetPapaMama", 1, 0)[0]);
            Assert.Equal(new object[] { true, new[] { 1, 0, 1 } }, Send("SetPapaMama", 1, 0, 1));
            Assert.True(ManagerObject.instance.app.enabledSearchTarget);
            Assert.False(ManagerObject.instance.app.enabledViewSearchFriend);
            Assert.Equal(0L, Post("c", 30, "u", player.id, "z", ManagerObject.instance.app.loginCode)["ParentExcluded"]);

            // 49 is refused and 13 accepted. The server's profile (command 46) gives the place
            // back as the string "13".
            Assert.Equal(false, Send("SetBPlace", 49)[0]);
            Assert.Equal(new object[] { true, 13 }, Send("SetBPlace", 13));
            TamaAvatar avatar = new TamaAvatar();
            avatar.init(new AvatarJson { sex = 2, body = 2101, face = 2201, hair = 2301, tops = 2401, bottoms = 2501 });
            Assert.Equal(true, Send("SetAvatar", avatar)[0]);
            var profile = Post("c", 46, "u", player.id, "z", ManagerObject.instance.app.loginCode);
            Assert.Equal("13", profile["ProfileAddressCode"]);
            // The avatar is stored as a comma list in the order sex, body, face, hair, tops,
            // bottoms, the same values passed to init above.
            Assert.Equal("2,2101,2201,2301,2401,2501", profile["ProfileAvatarData"]);

            // The home page's HTML must carry the player's own code.
            var home = (HomeInfoData)Send("GetHomeInfo")[1];
            Assert.Contains(player.code, home.infoHtml);
        }

        /// <summary>
        /// Builds a 16-character password. The given places are padded with zeros to 15 indexes
        /// into PassChars, and a check character t[sum % t.Length] is appended. For example,
        /// Code(2, 2, 3, 4, 5, 6, 1, 3) sums to 26 and ends with t[26 % t.Length]. More than 15
        /// places make the Repeat count negative and throw, and every place must be below t.Length.
        /// </summary>
        static string Code(params int[] places)
        {
            string t = GameServer.Server.PassChars;
            int[] p = places.Concat(Enumerable.Repeat(0, 15 - places.Length)).ToArray();
            return new string(p.Select(i => t[i]).ToArray()) + t[p.Sum() % t.Length];
        }

        [Fact]
        public void PassInMakesAMixCharacter()
        {
            Ready();
            // A short string is refused with the character message before any checksum is looked
            // at.
            Assert.Equal(new object[] { false, "passward failed character" }, Send("PassIn", "abc"));
            string code = Code(2, 2, 3, 4, 5, 6, 1, 3);
            // The same 15 characters with a wrong last character fail as a mismatch.
            Assert.Equal(new object[] { false, "passward missmatch" }, Send("PassIn", code.Substring(0, 15) + code[0]));
            Assert.Equal(new object[] { true, null }, Send("PassIn", code));
            // The accepted code becomes the player's chara1 and makes the player a MIX user, with
            // the MixTimer object shown.
            TamaChara chara = player.chara1;
            Assert.Equal(18, chara.id);
            Assert.Equal(new[] { 18, 18, 19, 20 }, chara.parts);
            Assert.Equal(20, chara.version);
            Assert.Equal(1, chara.sex);
            Assert.Equal(new[] { 5, 5, 6 }, chara.colors);
            Assert.Equal(UserType.MIX, player.utype);
            Assert.True(GameObject.Find("MixTimer").activeSelf);

            // The ver flag picks the version; a head of colour 1 takes the second palette.
            Send("PassIn", Code(15, 0, 0, 0, 5, 6, 0, 2));
            // The success of these two later PassIn calls is not checked, only their effect on
            // chara1.
            Assert.Equal(17, player.chara1.version);
            Assert.Equal(new[] { 5, 6, 6 }, player.chara1.colors);
            Send("PassIn", Code(0, 0, 0, 0, 0, 0, 0, 4));
            Assert.Equal(21, player.chara1.version);
        }

        [Fact]
        public void TownEnterStampMoveAndExit()
        {
            Ready();
            var b = Other();
            Post("c", 13, "u", b.id, "z", b.z);
            // The player enters a town with no actions in it and a name starting with "party".
            object[] entered = (object[])Send("EnterTown", (GameObject)null)[1];
            Assert.Empty((List<TownActionData>)entered[0]);
            Assert.StartsWith("party", (string)entered[1]);
            Send("PutStamp", new StampData { sId = 2, time = 3, area = 1 });

            // B is no friend: a system error.
            Send("MoveTown", b.id);
            // The error screen is hidden again so the next check starts from a clean state.
            Assert.True(ErrorScreen().activeSelf);
            ErrorScreen().SetActive(false);
            // B asks to be friends with the player, and the player accepts.
            Post("c", 23, "u", b.id, "z", b.z, "o", player.id);
            Send("ReplyFriend", ((FriendData)Send("GetFriendInfo")[1]).applys[0], true);
            Post("c", 14, "u", b.id, "z", b.z, "a", 2);
            // Even as friends, the move fails with "nofriend" after B's command 14 with a = 2. It
            // succeeds once B has posted command 13 again, and the only cast then is B.
            Assert.Equal(new object[] { false, "nofriend" }, Send("MoveTown", b.id));
            Post("c", 13, "u", b.id, "z", b.z);
            object[] moved = (object[])Send("MoveTown", b.id)[1];
            TownActionData cast = Assert.Single((List<TownActionData>)moved[0]);
            Assert.Equal(b.id, ((User)cast.data).id);
            // B's command 14 with a = 0 returns a CastList, which must hold an event of cast_kind
            // 1 after the move.
            var events = (Dictionary<string, object>)Post("c", 14, "u", b.id, "z", b.z, "a", 0)["CastList"];
            Assert.Contains(events.Values, e => (long)((Dictionary<string, object>)e)["cast_kind"] == 1);

            Send("ExitTown", "Home");
            // The exit gets two simulated seconds before B reads its list again, which must now
            // hold a cast_kind 2 event.
            Simulator.Run(2);
            events = (Dictionary<string, object>)Post("c", 14, "u", b.id, "z", b.z, "a", 0)["CastList"];
            Assert.Contains(events.Values, e => (long)((Dictionary<string, object>)e)["cast_kind"] == 2);

            // A full town refuses the move.
            for (int i = 1; i < GameServer.Server.TownMax; i++)
            {
                // Each new user asks B (command 23), and B reads and accepts the request (commands
                // 24 and 25) as above. The user then posts command 14 with a = 1 and B's id under
                // "o". After TownMax - 1 such users, the player's move is refused with "townmax".
                var x = Other();
                Post("c", 23, "u", x.id, "z", x.z, "o", b.id);
                var list = (Dictionary<string, object>)Post("c", 24, "u", b.id, "z", b.z)["AppApplyList"];
                Post("c", 25, "u", b.id, "z", b.z, "n", ((Dictionary<string, object>)list.Values.Single())["friend_id"]);
                Post("c", 14, "u", x.id, "z", x.z, "a", 1, "o", b.id);
            }
            Assert.Equal(new object[] { false, "townmax" }, Send("MoveTown", b.id));
        }

        [Fact]
        public void PartyRoomSeatsAndPairs()
        {
            Ready();
            var b = ToyUser();
            foreach (int answer in new[] { 1, 2 })
            {
                // Each round starts a fresh room from B's command 15. The player has seat 0 and B
                // seat 4, seats 1 to 3 hold characters of sex 0, and seats 5 to 7 are NPCs.
                Post("c", 15, "u", b.id, "z", b.z, "g", 1, "f", 0);
                PartyData room = (PartyData)Send("GetRoomInfo")[1];
                Assert.Equal(8, room.members.Count);
                Assert.Equal(player, room.members[0].user);
                Assert.Equal(b.id, room.members[4].user.id);
                Assert.All(room.members.Skip(1).Take(3), m => Assert.Equal(0, m.user.chara1.sex));
                Assert.All(room.members.Skip(5), m => Assert.Equal(UserKind.NPC, m.user.ukind));

                // B's answer as a comma list: the player's id, then the loop's answer, then 91000
                // and 2. With answer 1, B gives the player a star; with answer 2, it does not.
                Post("c", 17, "u", b.id, "z", b.z, "d", player.id + "," + answer + ",91000,2");
                // The player's own picks: B at seat 4 with result 1, and the NPC at seat 5 with
                // result 0.
                AskData[] asks = { new AskData { askIndex = 4, askUid = b.id, result = 1 }, new AskData { askIndex = 5, askUid = room.members[5].user.id, result = 0 } };
                // A draw in which a rival of the player's pair passes its roll as well.
                UnityEngine.Random.InitState(2);
                // Seeding just before the call makes the draw the same on every run, so the second
                // round's outcome is fixed.
                PartyResultData result = (PartyResultData)Send("GetRoomResult", 1, asks, room.members)[1];
                // The pair entry that starts at the player's seat, 0.
                PartyResultData.AnsData mine = result.ansList.Single(a => a.firstIndex == 0);
                if (answer == 1)
                {
                    Assert.Equal(4, mine.targetIndex);
                    // Stars both ways make 100, the most there is: the pair always talks.
                    Assert.Equal(0, mine.successIndex);
                }
                else
                {
                    // Nobody gave the player a star: the player's seat stays out.
                    Assert.NotEqual(0, mine.successIndex);
                }
            }

            // The seat poll refused (the login code no longer holds): the error screen.
            ManagerObject.instance.connect.send(new PelroRex.Lib.Events.GameCall("GetRoomInfo"));
            // The call goes through connect directly instead of Send. Half a second lets it get
            // under way before the login code is changed, and the two further seconds give the
            // refused poll time to show the error screen.
            Simulator.Run(0.5f);
            ManagerObject.instance.app.loginCode = "refused";
            Simulator.Run(2);
            Assert.True(ErrorScreen().activeSelf);
        }

        [Fact]
        public void ProfilesProposeAndAchieves()
        {
            Ready();
            // Before any exchange there are no achievements: success with a null payload.
            Assert.Equal(new object[] { true, null }, Send("GetAchieves"));
            TestUser other = new TestUser(2, UserKind.ANOTHER, UserType.MIX2, 1, 17, 0, 0, 1);
            int before = other.profiles.Count;
            Assert.Equal(true, Send("ExchangeProfile", player, other)[0]);
            Assert.True(player.containsProfiles(2));
            Assert.True(other.containsProfiles(player.id));
            // A second exchange adds nothing: the player keeps one profile, and the other user has
            // gained exactly one in all.
            Assert.Equal(true, Send("ExchangeProfile", player, other)[0]);
            Assert.Single(player.profiles);
            Assert.Equal(before + 1, other.profiles.Count);

            TestUser third = new TestUser(3, UserKind.ANOTHER, UserType.BNID, 0, 16, 0, 0, 1);
            // Updating with a user not yet exchanged with fails, and it adds nothing to the
            // player.
            Assert.Equal(false, Send("UpdateProfile", player, third)[0]);
            Assert.False(player.containsProfiles(3));
            // Capping third's maxProfiles at its current count leaves no room, so the exchange
            // fails on that side too.
            third.maxProfiles = third.profiles.Count;
            Assert.Equal(false, Send("ExchangeProfile", player, third)[0]);
            Assert.False(third.containsProfiles(player.id));

            // After the exchanges there is exactly one achievement, aid 5.
            AchieveData achieve = Assert.Single((AchieveData[])Send("GetAchieves")[1]);
            Assert.Equal(5, achieve.aid);

            // The propose check answers true for the user profiles were exchanged with and false
            // for one they were not.
            Assert.Equal(new object[] { true, true }, Send("GetPropose", player, 0, other, 0));
            Assert.Equal(new object[] { true, false }, Send("GetPropose", player, 0, third, 0));
        }
    }
}
