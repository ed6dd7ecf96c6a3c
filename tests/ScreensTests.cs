using System;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ScreensTests : ServerFixture
    {
        [Fact]
        public void AchievementsListAndClose()
        {
            StartToHome();
            Do("change Achieves", "wait 3");
            Assert.False(Active("AchievementListWindow"));

            Player player = ManagerObject.instance.player;
            player.profiles.Add(new User(5));
            player.friends2.Add(new User(6));
            Do("change Achieves", "wait 3");
            Assert.True(Active("AchievementListWindow"));
            Assert.Equal("はじめての ともだち", GameObject.Find("AchievementListElement1").GetComponentInChildren<Text>().text);
            Assert.Equal(Color.white, GameObject.Find("AchievementListElement1").GetComponent<Image>().color);
            Assert.Equal(Color.clear, GameObject.Find("AchievementListElement2").GetComponent<Image>().color);
            Do("click WindowClose", "wait 3");
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SettingHelpPages()
        {
            StartToHome();
            Do("change Setting", "wait 3");
            WebViewObject web = null;
            foreach (int page in new[] { 1, 2, 3, 4 })
            {
                Do("click HelpButton" + page, "wait 1");
                web = GameObject.Find("WebView").GetComponent<WebViewObject>();
                Assert.Equal(new[] { page }, Array.FindAll(new[] { 1, 2, 3, 4 }, t => Active("HelpTitle" + t)));
                if (page < 4) { Do("click HelpClose"); }
            }
            Assert.StartsWith(ManagerObject.instance.webUrl + "terms.html?f=Android&id=", web.url);
            Assert.Contains("terms.html", web.text);

            Assert.Contains("Application.OpenURL: https://example.org/contact", Logged(() => web.CallFromJS("https://example.org/contact")));
            Do("click HelpClose");
            Assert.False(Active("SettingHelp"));
        }
    }
}
