using System.IO;
using System.Linq;
using BLEFramework.Unity;
using PelroRex.Lib.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class SampleTests : ServerFixture
    {
        public SampleTests() { SimulatedToy.Reset(); }

        [Fact]
        public void BleSampleScansConnectsSpeaksAndReads()
        {
            SceneManager.Load("BLESample");
            Do("wait 1");
            Assert.Equal("BleFramework initialization: SUCCESS", Text("Info Message"));
            string row = SimulatedToy.Name + "&" + SimulatedToy.Address;
            string log = Logged(() =>
            {
                Do("click Search Button", "wait 2");
                Assert.Equal(row, Text("Device Title"));
                Do("click " + row, "wait 1");
            });
            Assert.Equal("Device did connect.", Text("Info Message"));
            // The row neither starts the framework again nor connects a second time.
            Assert.DoesNotContain("Exception", log);
            Assert.Single(log.Split('\n'), l => l.Contains("Calling connect peripheral"));

            Do("type InputField 5", "click PlaySpeech Button", "type InputField", "click PlaySpeech Button");
            Assert.Equal(new byte[] { 1, 4 }, SimulatedToy.sent[SimulatedToy.sent.Count - 2]);
            Assert.Equal(new byte[] { 1, 0 }, SimulatedToy.sent.Last());
            Do("click ReadData Button", "wait 1");
            Assert.Equal(new byte[] { 0x81 }, SimulatedToy.sent.Last());
            Assert.Equal(SimulatedToy.Name, Text("Upload Message"));

            Directory.CreateDirectory(dataPath);
            File.WriteAllBytes(Path.Combine(dataPath, "firmware.bin"), new byte[] { 1, 2, 3 });
            Do("click File Button", "wait 1", "click EEPROM Button", "wait 2");
            Assert.Equal(Path.Combine(dataPath, "firmware.bin"), Text("File Path"));
            Assert.Equal("EEPROM update: done", Text("Status Message"));
            Assert.Equal("100%", Text("Progress Message"));
        }

        [Fact]
        public void TestSceneChangesTheCharacter()
        {
            SceneManager.Load("Test");
            Do("wait 5");
            string log = Logged(() => Do("type CharaInput 1,20,21,22,23,1,2,3,0,30", "click ChangeChara", "wait 2", "type CharaInput 1,20,20,20,23,1,2,3,0,30", "click ChangeChara", "wait 2", "type CharaInput 1,2", "click ChangeChara"));
            Assert.Contains("GetTexture2D:chara/tg18/c0020,tg18_b0020_01", log);
            Assert.Contains("GetTexture2D:chara/tg18/c0021,tg18_m0021_01", log);
            // The same b, m and a, not a pure pair for its sex: the m part is 15.
            Assert.Contains("GetTexture2D:chara/tg18/c0015,tg18_m0015_01", log);
            Assert.True(GameObject.Find("TestChara").GetComponent<CharaBehaviour>().ready);
            // Fewer than ten values: the error is logged and the character stays.
            Assert.Contains("IndexOutOfRangeException", log);
        }
    }
}
