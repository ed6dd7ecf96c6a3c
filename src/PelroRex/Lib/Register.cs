/*
 * Builds the app-wide ManagerObject once per process. The first Register to wake keeps itself as
 * the shared instance, fills ManagerObject with app identity, server-derived URLs, its own manager
 * components and settings read from PlayerPrefs, and survives scene loads. Any later Register
 * destroys its own GameObject, so setup happens only once.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroRex.Lib.View;
using PelroRex.Lib.Net;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.Events;
using PelroRex.Lib.Utils;
using PelroRex.Lib.Model;

namespace PelroRex.Lib
{
    /// <summary>
    /// Order -1 runs this Awake ahead of scripts on the default order 0, so they find ManagerObject
    /// already filled when their Awake runs.
    /// </summary>
    [DefaultExecutionOrder(-1)]
    public class Register : MonoBehaviour
    {
        /// <summary>
        /// Scene object whose IDebugger component init stores; init reads it without a null check,
        /// so it has to be assigned in the inspector.
        /// </summary>
        [SerializeField] GameObject debugobject = null;

        /// <summary>
        /// Static, so a Register loaded with a later scene can tell that one is already running.
        /// </summary>
        protected static Register instance;

        void Awake()
        {
            Debug.Log("Register.Awake");
                        
            // Only the first Register survives; DontDestroyOnLoad keeps its GameObject, and with
            // it the View, Connect and Sound components init fetched, alive across scene loads.
            if (instance == null)
            {
                instance = this;
                instance.init();
                DontDestroyOnLoad(gameObject);
            }
            else
            { // 既に存在しています
                // Destroying the whole GameObject also removes its duplicate manager components.
                Destroy(gameObject);
            }
        }

        //==================================================
        // 初期化
        //==================================================

        public void init()
        {
            // アプリ用オブジェクト作成
            if (ManagerObject.instance == null)
            {
                // An existing ManagerObject, for example one created by TestRegister, is reused
                // and its fields are overwritten below.
                ManagerObject.instance = new ManagerObject();
            }

            // APPデータ初期化
            ManagerObject.instance.app.debugCode = 0;
            ManagerObject.instance.app.build = "1";

            // ストア版のでデバッグモードは動かさない
            ManagerObject.instance.app.version = Application.version;
            // A debug code above zero tags the version string, for example "1.2" becomes "1.2.d".
            if (ManagerObject.instance.app.debugCode > 0)
            {
                ManagerObject.instance.app.version += ".d";
            }

            // The server's base address is a setting (GAME_SERVER), with the shipped address as
            // its default.
            string selectServer = System.Environment.GetEnvironmentVariable("GAME_SERVER") ?? "https://appserver.example/";
            ManagerObject.instance.app.package = "com.example.toyapp";
            ManagerObject.instance.app.appId = "android";

            // Each URL is the base plus a fixed path with no separator added, so the base has to
            // end in "/".
            string abURL = selectServer + "asset/v1/Android/";
            ManagerObject.instance.abUrl = abURL;

            ManagerObject.instance.webUrl = selectServer + "page/";
            
            string apiURL = selectServer + "api/meets.php";
            ManagerObject.instance.apiUrl = apiURL;
            
            string apiKEY = "YOUR_API_KEY";
            ManagerObject.instance.apiKey = apiKEY;

            // APP機能準備
            ManagerObject.instance.view = gameObject.GetComponent<ViewManager>();
            // GetComponent returns null when the component is missing, and that null is stored as
            // is.
            ManagerObject.instance.connect = gameObject.GetComponent<ConnectManager>();
            ManagerObject.instance.sound = gameObject.GetComponent<SoundManager>();
            ManagerObject.instance.debug = debugobject.GetComponent<IDebugger>();
            
            // 各種設定で必要な情報取得
            ManagerObject.instance.app.userId = PlayerPrefs.GetInt("UserId", 0);
            // With nothing saved, as on first launch, the user id is 0 and the key is empty.
            ManagerObject.instance.app.keycode = PlayerPrefs.GetString("AppKey", string.Empty);
                        
            // 保存されてるバイナリー設定取得
            int ensound = PlayerPrefs.GetInt("MasterVolume", 1);
            // Stored as an int because PlayerPrefs has no bool; only 1 counts as enabled, and the
            // default 1 turns sound on at first launch.
            ManagerObject.instance.app.enabledSound = (ensound == 1) ? true : false;

            // ボリューム調整
            ManagerObject.instance.app.seVolume = PlayerPrefs.GetInt("SeVolume", 3);
            // Volumes are steps that SoundManager divides by 5, so the default 3 sits 60% along
            // its decibel range.
            ManagerObject.instance.app.bgmVolume = PlayerPrefs.GetInt("BgmVolume", 3);

            // チェック履歴取得
            ManagerObject.instance.app.checkedHelp = PlayerPrefs.GetInt("CheckedHep", 0);

            // The toy list is kept as one serialized string; a missing or empty string gives an
            // empty list instead of deserializing.
            string toylist = PlayerPrefs.GetString("toyList", null);
            if (toylist != null && toylist != string.Empty)
            {
                ManagerObject.instance.app.toys = PlayerPrefsUtils.Deserialize<List<ToyData>>(toylist);
            }
            else
            {
                ManagerObject.instance.app.toys = new List<ToyData>();
            }
        }
    }
}
