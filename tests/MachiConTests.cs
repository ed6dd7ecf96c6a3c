using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MachiConTests : Fixture
    {
        static int Count(string trigger)
        {
            return Enumerable.Range(1, 4).SelectMany(i => new[] { "Guest" + i + "m", "Guest" + i + "w" })
                .Sum(n => { GameObject.Find(n).GetComponent<Animator>().triggerCounts.TryGetValue(trigger, out int c); return c; });
        }

        [Fact]
        public void ShowRunsToItsEnd()
        {
            PelroRex.Lib.ManagerObject.instance = null;
            Example.Scenes.RegisterAll();
            UnityEngine.Random.InitState(1);
            SceneManager.Load("MachiCon");
            Simulator.Run(5);
            Assert.True(GameObject.Find("CurtainCloth").activeSelf);
            Assert.True(GameObject.Find("CountRing").GetComponent<Image>().fillAmount < 1);
            Simulator.Run(8);
            Assert.Equal("count0", GameObject.Find("CountNumber").GetComponent<Image>().sprite.name);
            Assert.Null(GameObject.Find("CurtainCloth"));

            // Eight introductions, then the consultation and three phases.
            Simulator.Run(55);
            Assert.Equal(4, Count("walk_l"));
            Assert.Equal(12, Count("walk_r"));
            Assert.True(Simulator.RunUntil(() => GameObject.Find("PhaseCount") != null && GameObject.Find("PhaseCount").GetComponent<Image>().sprite.name == "phasecount2", 120));

            // The confessions: one fails (cry), two succeed (the couples), then the closing. The
            // fourth man is one of them: a woman may pick any of the four.
            Assert.True(Simulator.RunUntil(() => GameObject.Find("Closing") != null, 200));
            Assert.Equal(1, Count("cry"));
            Assert.Equal(10, Count("fun"));
            Assert.True(GameObject.Find("Guest4m").GetComponent<Animator>().triggerCounts.ContainsKey("fun"));
        }
    }
}
