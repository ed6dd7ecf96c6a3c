// The engine's part for this project: a builder for each scene the code loads, making the objects
// the scene's scripts reference, adding the project's components, setting their serialized fields
// and wiring the buttons to the script methods they call.
using System.Collections.Generic;
using PelroRex.Lib;
using PelroRex.Lib.Net;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.View;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static class Scenes
    {
        /// <summary>Registers every scene's builder; Title first (build index 0).</summary>
        public static void RegisterAll()
        {
            SceneManager.Register("Title", () => RegisterObject());
        }

        static GameObject LoadingCover(string name, GameObject parent)
        {
            GameObject cover = Obj(name, parent, false);
            ApplitchBehaviour applitch = Add<ApplitchBehaviour>("Applitch", cover);
            GameObject[] clips = new GameObject[4];
            string[] labels = { "idle", "walk", "jump", "guide" };
            for (int i = 0; i < clips.Length; i++) { clips[i] = Obj(labels[i], applitch.gameObject, false); }
            Set(applitch, "mcList", clips);
            Set(cover.AddComponent<LoadingBehaviour>(), "applitch", applitch);
            return cover;
        }

        static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

        /// <summary>
        /// The object named Register, tagged GameController, holding the app's managers: Register,
        /// ViewManager with its loading covers and error screen, ConnectManager, the API client and
        /// SoundManager.
        /// </summary>
        public static GameObject RegisterObject()
        {
            GameObject reg = Obj("Register");
            reg.tag = "GameController";
            GameObject syserr = Obj("SystemError", reg, false);
            SystemErrorBehaviour err = syserr.AddComponent<SystemErrorBehaviour>();
            Set(err, "logos", new[] { Obj("ErrorLogo", syserr), Obj("NoConnectLogo", syserr), Obj("MaintenanceLogo", syserr) });
            Set(err, "message", Text("ErrorMessage", syserr));
            Button("RebootButton", syserr, err.clickReboot);

            ViewManager vm = reg.AddComponent<ViewManager>();
            Set(vm, "loading1", LoadingCover("Loading1", reg));
            Set(vm, "loading2", LoadingCover("Loading2", reg));
            Set(vm, "syserr", syserr);

            MixTimer timer = Add<MixTimer>("MixTimer", reg, false);
            timer.minCount = Image("MinCount", timer.gameObject).gameObject;
            timer.minList = Sprites("min", 6);
            ConnectManager cm = reg.AddComponent<ConnectManager>();
            cm.viewm = vm;
            Set(cm, "mixTimer", timer);
            reg.AddComponent<ApiExecutor>();

            SoundManager sm = reg.AddComponent<SoundManager>();
            Set(sm, "mixer", new AudioMixer { name = "Master" });
            Set(sm, "mixer_sub", new AudioMixer { name = "Sub" });
            Set(sm, "snapshots", new[] { new AudioMixerSnapshot { name = "Normal" }, new AudioMixerSnapshot { name = "Jingle" } });
            sm.se_source = Add<AudioSource>("SeSource", reg);
            sm.bgm_source = Add<AudioSource>("BgmSource", reg);
            sm.jin_source = Add<AudioSource>("JingleSource", reg);
            sm.prisetSe = new List<AudioClip> { Clip("se11", 0.3f) };
            sm.prisetBgm = new List<AudioClip> { Clip("bgm01", 60f) };

            reg.AddComponent<Register>();
            return reg;
        }
    }
}
