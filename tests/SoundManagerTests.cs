using System.Collections.Generic;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Sounds;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Tests
{
    public class SoundManagerTests : Fixture
    {
        readonly SoundManager sound;
        readonly AudioMixer mixer = new AudioMixer(), sub = new AudioMixer();

        static AudioClip Clip(string name, float length = 2f) { return new AudioClip { name = name, length = length }; }

        public SoundManagerTests()
        {
            ManagerObject.instance.app.enabledSound = true;
            ManagerObject.instance.app.seVolume = 3;
            ManagerObject.instance.app.bgmVolume = 5;
            GameObject go = new GameObject("Sound");
            sound = go.AddComponent<SoundManager>();
            sound.se_source = go.AddComponent<AudioSource>();
            sound.bgm_source = go.AddComponent<AudioSource>();
            sound.jin_source = go.AddComponent<AudioSource>();
            sound.prisetSe = new List<AudioClip> { Clip("se01"), Clip("se12") };
            sound.prisetBgm = new List<AudioClip> { Clip("bgm01"), Clip("bgm02"), Clip("bgm03", 1f) };
            Set(sound, "mixer", mixer);
            Set(sound, "mixer_sub", sub);
            Set(sound, "snapshots", new[] { new AudioMixerSnapshot(), new AudioMixerSnapshot() });
            sound.init();
        }

        static float Get(AudioMixer m, string name) { float v; m.GetFloat(name, out v); return v; }

        [Fact]
        public void VolumesFollowTheAppSettings()
        {
            Assert.Equal(0f, Get(mixer, "MasterVolume"));
            Assert.Equal(-16f, Get(mixer, "SeVolume"), 3);
            Assert.Equal(2f, Get(mixer, "BgmVolume"), 3);

            ManagerObject.instance.app.enabledSound = false;
            ManagerObject.instance.app.seVolume = 0;
            new GameObject("events").AddComponent<GameEventHandler>().OnAppUpdate();
            Assert.Equal(-80f, Get(mixer, "MasterVolume"));
            Assert.Equal(-40f, Get(mixer, "SeVolume"));
        }

        [Fact]
        public void SeBgmJingleAndStop()
        {
            sound.playSe(1);
            sound.playSe(12);
            sound.playSe(5);
            Assert.Equal(new[] { "se01", "se12" }, sound.se_source.played.ConvertAll(c => c.name));

            sound.playBgm(1);
            sound.playBgm(1);
            Assert.Single(sound.bgm_source.played);
            sound.playBgm(2, false);
            Assert.Equal("bgm02", sound.bgm_source.clip.name);
            Assert.False(sound.bgm_source.loop);

            sound.playJingle(3);
            sound.playJingle(1);
            Assert.Equal(new[] { "bgm03" }, sound.jin_source.played.ConvertAll(c => c.name));
            Assert.Equal(new[] { 0f, 1f }, sub.weights);
            Simulator.Run(1.5f);
            Assert.Equal(new[] { 1f, 0f }, sub.weights);
            sound.playJingle(1);
            Assert.Equal("bgm01", sound.jin_source.clip.name);

            sound.stopBgm();
            Assert.False(sound.bgm_source.isPlaying);
            Assert.False(sound.jin_source.isPlaying);
            sound.playBgm(2);
            Assert.True(sound.bgm_source.isPlaying);
        }
    }
}
