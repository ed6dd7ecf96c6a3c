using System.Collections.Generic;
using PelroRex.Lib.Model;
using PelroRex.Lib.Utils;
using Xunit;

namespace Tests
{
    public class SavedDataTests : Fixture
    {
        [Fact]
        public void ToyListRoundTrips()
        {
            var toys = new List<ToyData> { new ToyData { id = 1, uuid = "AA:BB", title = "たまご" }, new ToyData { id = 2, uuid = "CC", title = "x" } };
            Assert.Equal(toys, PlayerPrefsUtils.Deserialize<List<ToyData>>(PlayerPrefsUtils.Serialize(toys)));
            string url = PlayerPrefsUtils.SerializeBase64url(toys);
            Assert.DoesNotContain("=", url);
            Assert.Equal(toys, PlayerPrefsUtils.DeserializeBase64url<List<ToyData>>(url));

            PlayerPrefsUtils.SetObject("app", new ToyData { id = 3, uuid = "u" });
            UnityEngine.PlayerPrefs.Save();
            UnityEngine.PlayerPrefs.Reload();
            Assert.Equal("u", PlayerPrefsUtils.GetObject<ToyData>("app").uuid);
        }
    }
}
