using PelroRex.Lib;
using PelroRex.Lib.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class ProfileTests : ServerFixture
    {
        Player player { get { return ManagerObject.instance.player; } }

        void OpenProfile(string code)
        {
            Do("call SearchFriend " + code, "wait 1", "call ViewTownProfile user:0 2", "wait 3");
        }

        [Fact]
        public void ProfileExchangeAndProposal()
        {
            StartToHome();
            var b = ToyUser();
            // Tops that this app's avatar list lacks: the avatar is drawn without them.
            Post("c", 45, "u", b.id, "z", b.z, "b", 13, "a", "1,1101,1201,1301,1404,1501");
            OpenProfile(b.code);
            Assert.True(SceneManager.GetSceneByName("Profile_town").IsValid());
            Assert.Equal("たまご", Text("UserName"));
            Assert.Equal("あい と うえ", Text("CharaNames"));
            Assert.True(GameObject.Find("ProfileAvatar").GetComponent<PelroRex.Lib.View.AvatarBehaviour>().ready);

            Do("click ProfileExchange", "wait 3");
            Assert.Equal("プロフィールを こうかん しました", Text("EndText"));
            Do("wait 6");
            Assert.False(SceneManager.GetSceneByName("Profile_exchange").IsValid());
            Assert.True(player.containsProfiles(b.id));

            // A toy user of the other sex says yes: Marriage.
            Do("click ProfilePropose", "wait 3");
            Assert.Equal("Propose", SceneManager.GetActiveScene().name);
            Do("wait 6");
            Assert.Equal("Marriage", SceneManager.GetActiveScene().name);

            // Of the same sex: MarriageDate.
            OpenProfile(b.code);
            player.chara1.sex = 1;
            Do("click ProfilePropose", "wait 10");
            Assert.Equal("MarriageDate", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ExchangePlayedAloneUpdates()
        {
            SceneManager.Load("Profile_exchange");
            Do("wait 1");
            Assert.Equal("プロフィールを こうしん しました", Text("EndText"));
            Assert.Equal(2f, GameObject.Find("ExchangeCamera").GetComponent<Camera>().depth);
        }
    }
}
