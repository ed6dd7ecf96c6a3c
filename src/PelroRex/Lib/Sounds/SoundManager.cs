/*
 * Plays sound effects, looping background music and one-off jingles through three AudioSources
 * routed into audio mixers. init fills name-to-clip tables from the inspector preset lists and
 * applies the volume settings; loadAssets then fetches more clips through the connect manager, one
 * request at a time, skipping keys already known. Volumes follow ManagerObject.app and are
 * reapplied whenever the app-update event fires while this component is enabled. Play methods turn
 * numeric ids into keys such as "se05" or "bgm12", and two id fields track what is playing so a
 * repeated BGM request is ignored and jingles do not overlap. init has to run before any play call
 * or loadAssets, because the tables are null until then.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using PelroRex.Lib.Events;

namespace PelroRex.Lib.Sounds
{
    public class SoundManager : MonoBehaviour, ISoundPlayer
    {
        public delegate void functionType();

        // AUDIO MIXER
        [SerializeField] AudioMixer mixer;
        /// <summary>
        /// Mixer whose snapshots are blended when a jingle starts and again when it ends.
        /// </summary>
        [SerializeField] AudioMixer mixer_sub;

        // AUDIO SOURCE
        public AudioSource se_source;
        public AudioSource bgm_source; // loop,[low|decure]
        public AudioSource jin_source; // one, [low|decure]

        // インレクタで取得しておく
        public List<AudioClip> prisetSe;
        /// <summary>
        /// init keys these clips by their asset names, so names must be unique within each list:
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public List<AudioClip> prisetBgm;

        // 再生ID
        private int mbgmid;
        /// <summary>
        /// 0 means nothing is playing; otherwise each field holds the id last passed to playBgm or
        /// playJingle.
        /// </summary>
        private int mjinmid;

        // 翻訳
        private Dictionary<string, AudioClip> seclips;
        /// <summary>
        /// The BGM table also serves jingles, since both build "bgm" keys.
        /// </summary>
        private Dictionary<string, AudioClip> bgmclips;

        // SNAP SHOP
        [SerializeField] private AudioMixerSnapshot[] snapshots;


        /// <summary>
        /// Awake only resets state; the clip tables stay null until init runs.
        /// </summary>
        void Awake()
        {
            mbgmid = 0;
            mjinmid = 0;
            seclips = null;
            bgmclips = null;
        }

        public void init() {

            // 初期化
            mbgmid = 0;
            mjinmid = 0;
            seclips = new Dictionary<string, AudioClip>();
            bgmclips = new Dictionary<string, AudioClip>();

            foreach(AudioClip clip in prisetSe)
            {
                seclips.Add(clip.name, clip);
            }

            foreach (AudioClip clip in prisetBgm)
            {
                bgmclips.Add(clip.name, clip);
            }

            // Applies the saved volumes at once instead of waiting for the next app-update event.
            onAppUpdate();
        }

        void OnEnable()
        {
            // Subscribing only while enabled, and removing the handler in OnDisable, keeps the
            // static event from calling a disabled or destroyed manager.
            GameEventHandler.OnAppUpdateEvent += onAppUpdate;
        }

        void OnDisable()
        {
            GameEventHandler.OnAppUpdateEvent -= onAppUpdate;
        }

        private void onAppUpdate()
        {
            float value = (ManagerObject.instance.app.enabledSound) ? 1.0f : 0.0f;
            // Sound off gives -80 dB on the master channel and sound on gives 0 dB.
            mixer.SetFloat("MasterVolume", Mathf.Lerp(-80.0f, 0.0f, value));
            // The integer step is divided by 5.0f, and Mathf.Lerp clamps its factor to 0..1. For
            // SE, step 3 gives -40 + 0.6 × 40 = -16 dB. For BGM, step 3 gives -40 + 0.6 × 42 =
            // -14.8 dB, and step 5 gives +2 dB. Any step above 5 behaves like 5.
            mixer.SetFloat("SeVolume", Mathf.Lerp(-40.0f, 0.0f, ManagerObject.instance.app.seVolume / 5.0f));
            mixer.SetFloat("BgmVolume", Mathf.Lerp(-40.0f, 2.0f, ManagerObject.instance.app.bgmVolume / 5.0f));
            Debug.Log("Sound Volume init:" + ManagerObject.instance.app.seVolume + "," + ManagerObject.instance.app.bgmVolume);
        }
 
        public Coroutine loadAssets(List<string[]> selist, List<string[]> bgmlist)
        {
            // Returning the Coroutine lets the caller yield until every clip is loaded.
            return StartCoroutine(mload(selist, bgmlist));
        }

        private IEnumerator mload(List<string[]> selist, List<string[]> bgmlist)
        {
            foreach (string[] seinf in selist)
            {
                // audio/se/285
                string str = seinf[0];
                // Only the path's last segment is used as the key, lowercase letters and digits
                // only, for example "audio/se/285" gives "285".
                string pattern = @"^audio/se/([a-z0-9]+)$";

                Match match = Regex.Match(str, pattern);
                // 一致した場合、キャプチャグループから値を取得
                string assetKey = match.Groups[1].Value;
                
                // Keys already present, from the presets or an earlier load, are not requested
                // again.
                if (seclips.ContainsKey(assetKey))
                {
                    continue;
                }
                
                AudioClip seclip = null;
                GameCall call = new GameCall("GetAudioClip",new object[] { "audio/se/" + assetKey, assetKey });
                // The `as` cast leaves the clip null when the result is not an AudioClip, and a
                // null clip is never added.
                call.AddListener((bool success, object data) =>
                {
                    seclip = data as AudioClip;
                });

                // Waiting for each request to finish before starting the next makes clips load one
                // after another.
                yield return ManagerObject.instance.connect.send(call);

                if (seclip != null)
                {
                    seclips.Add(assetKey, seclip);
                }
            }

            foreach (string[] bgminf in bgmlist)
            {
                // audio/bgm/101
                string str = bgminf[0];
                string pattern = @"^audio/bgm/([a-z0-9]+)$";

                Match match = Regex.Match(str, pattern);
                // 一致した場合、キャプチャグループから値を取得
                string assetKey = match.Groups[1].Value;
                
                if (bgmclips.ContainsKey(assetKey))
                {
                    continue;
                }

                AudioClip bgmclip = null;
                GameCall call = new GameCall("GetAudioClip", new object[] { "audio/bgm/" + assetKey, assetKey });
                call.AddListener((bool success, object data) =>
                {
                    bgmclip = data as AudioClip;
                });
                
                yield return ManagerObject.instance.connect.send(call);

                if (bgmclip != null)
                {
                    bgmclips.Add(assetKey, bgmclip);
                }
            }

            // Reapplies the mixer volumes once all clips are loaded.
            onAppUpdate();

            // The half-second pause runs before the coroutine ends, so callers yielding on it wait
            // that much longer.
            yield return new WaitForSeconds(0.5f);
        }

        public void playSe(int id)
        {
            if (id <= 0) { return; }
            if(se_source == null) { return; }

            // Ids below 10 get a leading zero: 5 becomes "se05", 12 becomes "se12" and 123 becomes
            // "se123".
            string k = (id < 10) ? "se0" + id : "se" + id;

            if (!seclips.ContainsKey(k))
            {
                return;
            }

            // PlayOneShot lets overlapping effects share one source without cutting each other
            // off.
            se_source.PlayOneShot(seclips[k]);
        }

        public void playJingle(int id)
        {
            if (id <= 0) { return; }
            if (jin_source == null) { return; }
            // While a jingle plays, new jingle requests are dropped rather than queued.
            if (mjinmid > 0) { return; }

            string k = (id < 10) ? "bgm0" + id : "bgm" + id;
            if (!bgmclips.ContainsKey(k))
            {
                return;
            }

            // Set before playback starts, and cleared by the Checking callback once the source
            // stops.
            mjinmid = id;

            jin_source.clip = bgmclips[k];
            jin_source.loop = false;
            jin_source.Play();


            //subの効果
            mixer_sub.TransitionToSnapshots(snapshots, new float[] { 0f, 1.0f }, 1);

            StartCoroutine(Checking( (ret) => {

                mjinmid = 0;

                mixer_sub.TransitionToSnapshots(snapshots, new float[] { 1.0f, 0f }, 2);
            }));
        }

        /// <summary>
        /// Polls once per frame until the jingle source stops, whether it ends on its own or
        /// through stopBgm, then calls back once and exits.
        /// </summary>
        IEnumerator Checking(UnityAction<bool> callback)
        {
            while (true)
            {
                yield return null;
                if (!jin_source.isPlaying)
                {
                    callback(true);
                    break;
                }
            }
        }

        public void playBgm(int id, bool loop = true)
        {
            if (id <= 0) { return; }
            if (bgm_source == null) { return; }
            // Asking again for the id already recorded leaves the music untouched, so it does not
            // restart.
            if (mbgmid == id) { return; }

            string k = (id < 10) ? "bgm0" + id : "bgm" + id;
            if (!bgmclips.ContainsKey(k))
            {
                return;
            }

            // 古いのを止める
            if (mbgmid >= 0)
            {
                bgm_source.Stop();
            }

            // 新しいのを設定
            mbgmid = id;

            // The recorded id stays set after a non-looping clip ends, so the same id is ignored
            // until stopBgm runs or another id plays.
            bgm_source.clip = bgmclips[k];
            bgm_source.loop = loop;
            bgm_source.Play();
        }

        public void stopBgm()
        {
            // Resetting the ids to 0 lets the same BGM play again and lets a new jingle start;
            // stopping the jingle also makes Checking restore the first snapshot on the next
            // frame.
            if (mbgmid > 0)
            {
                mbgmid = 0;
                bgm_source.Stop();
            }

            if(mjinmid > 0)
            {
                mjinmid = 0;
                jin_source.Stop();
            }
        }
    }
}
