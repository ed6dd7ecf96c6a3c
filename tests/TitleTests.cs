using System.Linq;
using Example;
using PelroRex.Lib;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TitleTests : ServerFixture
    {
        void Start()
        {
            SceneManager.Load("Title");
            Do("wait 1");
        }

        [Fact]
        public void StartUpDownloadsAndGoesHome()
        {
            Start();
            Assert.Equal("Version.1.0.0", Text("VersionText"));
            Do("click TapStart", "wait 5");
            Assert.StartsWith("ファイルサイズ： ", Text("SizeText"));
            // The figure on the download view walking left from its first frame keeps its height.
            GameObject.Find("TitleCanvas").transform.Find("View3").GetComponent<Download>().speed = -0.05f;
            Do("click ConfirmYes", "wait 1");
            Assert.True(Active("View3"));
            Assert.Equal(new Vector3(2, 1, 1), GameObject.Find("DownloadChara").transform.localScale);
            Do("wait 15");
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            Assert.Equal("bgm01", GameObject.Find("BgmSource").GetComponent<AudioSource>().clip.name);
            Assert.Contains("newasset load complete", DebugLog());
            // Home's notice window opens to its width in the scene, then shows its text.
            Assert.Equal(600, ((RectTransform)GameObject.Find("InfoWindow").transform).sizeDelta.x);
            Assert.True(Active("InfoNoticeText"));

            // A new run finds the bundles cached and goes straight on.
            Simulator.Reset();
            ManagerObject.instance = null;
            Example.Scenes.RegisterAll();
            Start();
            Do("click TapStart", "wait 8");
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void OtherBuildStopsAtNoConnection()
        {
            server.build = "9";
            Start();
            Do("click TapStart", "wait 5");
            Assert.True(Active("NoConnectNo"));
            Do("wait 10");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Do("click NoConnectNo");
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void RefusedLoginShowsErrorAndReboots()
        {
            PlayerPrefs.SetInt("UserId", 5);
            PlayerPrefs.SetString("AppKey", "5.never-issued");
            Start();
            Do("click TapStart", "wait 5");
            Assert.True(Active("MaintenanceLogo"));
            Do("click RebootButton", "wait 1");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Single(GameObject.FindGameObjectsWithTag("GameController"));
            Assert.True(Active("TapStart"));
            Assert.False(Active("SystemError"));
            // The new Title starts from the kept Register and asks again.
            Do("click TapStart", "wait 5");
            Assert.True(Active("MaintenanceLogo"));
        }

        [Fact]
        public void UnreachableServerShowsTheErrorScreenAlone()
        {
            server.Stop();
            Start();
            Do("click TapStart", "wait 5");
            Assert.True(Active("SystemError"));
            Assert.False(Active("NoConnectYes"));
        }

        [Fact]
        public void FailedDownloadShowsTheErrorScreen()
        {
            Start();
            Do("click TapStart", "wait 5");
            server.Stop();
            Do("click ConfirmYes", "wait 15");
            Assert.True(Active("SystemError"));
            Assert.DoesNotContain("done(1/", DebugLog());
        }

        [Fact]
        public void DebugCommands()
        {
            Start();
            Do("click TapStart", "wait 5", "click ConfirmYes", "wait 15", "click DebugButton", "click Tab2");
            string Run(string command)
            {
                Do("type CommandInput " + command, "click ExecButton", "wait 1");
                return Text("CommandLog");
            }
            Assert.Equal("sound play se 11\ncommand complete.", Run("splay -s 11"));
            Assert.Equal("debug code set 3\ncommand complete.", Run("dcset 3"));
            Assert.Equal(3, ManagerObject.instance.app.debugCode);
            string api = Run("api 46");
            Assert.StartsWith("exec api c46\nsuccess:True\n{", api);
            Assert.Contains("\"ResultCode\":0", api);
            Assert.Equal("exec api c99\nfailed:\ncommand complete.", Run("api 99"));
            Assert.Equal("sound play ", Run("splay -s"));
            Run("set chara 1 1,20,21,22,23,1,2,3,0");
            Assert.Equal(new[] { 20, 21, 22, 23 }, ManagerObject.instance.player.chara1.parts);
            Assert.Equal("set chara\ncommand failed\ncommand complete.", Run("set chara 1"));

            Do("click Tab3");
            Assert.StartsWith("app:1.0.0\nappcode=" + ManagerObject.instance.app.keycode, Text("StatusText"));
            Do("click CopyButton");
            Assert.Equal(Text("StatusText"), GUIUtility.systemCopyBuffer);
        }
    }
}
