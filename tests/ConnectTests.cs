/*
 * Checks sign-in and the asset list against the game server. The first test signs in from the
 * register scene, reads back what was stored in the app data, PlayerPrefs and the player, and then
 * signs in again with the saved key. The second runs ConnectManager.init as a coroutine and lets
 * the simulator run until it ends. It then compares the new-asset list before and after one audio
 * clip is loaded through GetAudioClip.
 */
using System.Collections.Generic;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Net;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ConnectTests : ServerFixture
    {
        GameObject ErrorScreen() { return GameObject.Find("Register").transform.Find("SystemError").gameObject; }

        [Fact]
        public void SignInStoresLoginAndProfile()
        {
            StartRegister();
            object[] answer = SignIn();
            Assert.Equal(new object[] { true, 0 }, answer);
            AppData app = ManagerObject.instance.app;
            Assert.True(app.userId > 0);
            Assert.NotEmpty(app.loginCode);
            // Fixed lengths and defaults that sign-in must produce: a 16-character customer
            // number, a 7-character player code, SE volume 3 and avatar body 1101.
            Assert.Equal(16, app.customerNo.Length);
            Assert.Equal(app.userId, PlayerPrefs.GetInt("UserId"));
            Assert.Equal(app.keycode, PlayerPrefs.GetString("AppKey"));
            Assert.Equal(3, PlayerPrefs.GetInt("SeVolume"));
            Player player = ManagerObject.instance.player;
            Assert.Equal(app.userId, player.id);
            Assert.Equal(7, player.code.Length);
            Assert.Equal(1101, player.avatar.body);
            Assert.False(ErrorScreen().activeSelf);

            // The saved key signs the same user in again.
            int id = app.userId;
            Assert.Equal(new object[] { true, 0 }, SignIn());
            Assert.Equal(id, ManagerObject.instance.app.userId);
        }

        [Fact]
        public void AssetListThenCached()
        {
            StartRegister();
            SignIn();
            ConnectManager cm = GameObject.Find("Register").GetComponent<ConnectManager>();
            bool done = false;
            // init is a coroutine, so it is started on the manager. RunUntil advances the
            // simulator until done is set, with 30 as its limit.
            cm.StartCoroutine(Load(cm, () => done = true));
            Simulator.RunUntil(() => done, 30);
            Dictionary<string, string[]> fresh = cm.getNewAssets();
            Assert.Contains("audio/se/se11", fresh.Keys);
            Assert.Equal("se11", fresh["audio/se/se11"][0]);
            Assert.True(cm.getNewSize() > 0);
            Assert.Contains(cm.getSeAssetNames(), a => a[0] == "audio/se/se11");
            Assert.Contains(cm.getBgmAssetNames(), a => a[0] == "audio/bgm/bgm01");

            object[] clip = Send("GetAudioClip", "audio/se/se11", "se11");
            Assert.Equal(true, clip[0]);
            Assert.Equal("se11", ((AudioClip)clip[1]).name);
            // Once loaded, se11 no longer counts among the new assets.
            Assert.DoesNotContain("audio/se/se11", cm.getNewAssets().Keys);
        }

        /// <summary>
        /// Wraps init so the test learns when it ends: done runs only after init's coroutine has
        /// finished.
        /// </summary>
        static System.Collections.IEnumerator Load(ConnectManager cm, System.Action done)
        {
            yield return cm.init();
            done();
        }
    }
}
