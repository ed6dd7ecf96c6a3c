/*
 * Sets up ManagerObject so a scene can run on its own. If no ManagerObject exists yet, it fetches
 * the view, connect and sound components by interface from its own GameObject, sets fixed app
 * settings, points asset loading at StreamingAssets, builds a sample player from a hand-filled
 * UserJson, and keeps itself across scene loads. If ManagerObject already exists, for example
 * because Register ran, it destroys itself and the existing setup stays in use.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroRex.Lib.Net;
using PelroRex.Lib.View;
using PelroRex.Lib.Events;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.Model;

namespace PelroRex.Lib
{
    /// <summary>
    /// Runs before default-order scripts, like Register, so they see the filled ManagerObject.
    /// </summary>
    [DefaultExecutionOrder(-1)]
    public class TestRegister : MonoBehaviour
    {
        void Awake()
        {
            Debug.Log("TestRegister:Awake");

            // 外から設定を参照するために必要
            if (ManagerObject.instance == null)
            {
                Debug.Log("TestRegister:ManagerObject instance new");
                ManagerObject.instance = new ManagerObject();

                // インレクター取得
                ManagerObject.instance.view = gameObject.GetComponent<IViewer>();
                ManagerObject.instance.connect = gameObject.GetComponent<IConnector>();
                ManagerObject.instance.sound = gameObject.GetComponent<ISoundPlayer>();

                // 基本情報
                ManagerObject.instance.app.version = "single local test version";

                // 基本ボリューム
                ManagerObject.instance.app.enabledSound = true;
                // These volumes are assigned again below, so the final values are SE 3 and BGM 3.
                ManagerObject.instance.app.seVolume = 5;
                ManagerObject.instance.app.bgmVolume = 3;

                // ローカルで実行
                ManagerObject.instance.abUrl = Application.streamingAssetsPath + "/";
                ManagerObject.instance.app.keycode = string.Empty;
                // Set before the Player is created below, because its constructor takes this id.
                ManagerObject.instance.app.userId = 10001;

                // 基本設定
                ManagerObject.instance.app.enabledSound = true;
                ManagerObject.instance.app.seVolume = 3;
                ManagerObject.instance.app.bgmVolume = 3;
                
                // 検索可能の設定
                ManagerObject.instance.app.enabledSearchTarget = true;
                ManagerObject.instance.app.enabledViewSearchFriend = true;
                ManagerObject.instance.app.enabledStampArea = 1;
                ManagerObject.instance.app.checkedHelp = 0;

                ManagerObject.instance.app.toys = new List<ToyData>();

                ManagerObject.instance.player = new Player(ManagerObject.instance.app.userId);
                UserJson json = new UserJson();
                json.uname = "ぷれいやぁ";
                json.uplace = 1;
                json.ucode = string.Empty;
                // The enum is cast because utype is stored as an int.
                json.utype = (int)UserType.MIX2;

                // The nested avatar and toyuser objects are assigned into directly, so this relies
                // on new UserJson() creating them.
                json.avatar.sex = 1;
                json.avatar.body = 1101;
                json.avatar.face = 1201;
                json.avatar.hair = 1301;
                json.avatar.tops = 1401;
                json.avatar.bottoms = 1508;

                json.toyuser.nickname = "といねーむ";
                
                json.toyuser.enabledChara1 = true;
                json.toyuser.chara1.version = 30;
                json.toyuser.chara1.id = 16;
                json.toyuser.chara1.name = "きゃら１";
                json.toyuser.chara1.grow = 4;
                json.toyuser.chara1.sex = 0;
                json.toyuser.chara1.gest = false;
                // みんな同じパーツを使う
                json.toyuser.chara1.parts = new List<int>()
                {
                    16, 16, 16, 16
                };

                // みんな同じパレットを使う
                json.toyuser.chara1.palettes = new List<int>()
                {
                    0,3,0
                };

                json.toyuser.chara1.accesory = 10020;


                // The second character is filled in but disabled.
                json.toyuser.enabledChara2 = false;
                json.toyuser.chara2.version = 30;
                json.toyuser.chara2.id = 18;
                json.toyuser.chara2.name = "きゃら２";
                json.toyuser.chara2.grow = 4;
                json.toyuser.chara2.sex = 0;
                // みんな同じパーツを使う
                json.toyuser.chara2.parts = new List<int>()
                {
                    18, 18, 18, 18
                };

                // みんな同じパレットを使う
                json.toyuser.chara2.palettes = new List<int>()
                {
                    1,1,1
                };

                json.toyuser.enabledPet = true;
                json.toyuser.pet.id = 701;
                json.toyuser.pet.parts = new List<int>()
                {
                    701, 702
                };

                json.toyuser.pet.palettes = new List<int>()
                {
                    6
                };

                // init runs last, so the player sees every field set above.
                ManagerObject.instance.player.init(json);

                // 消えないオブジェクトにする
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Debug.Log("TestRegister:ManagerObject instance done");
                // Destroy only takes effect at the end of the frame, so the return ends Awake
                // right away.
                Destroy(gameObject);
                return;
            }
        }
    }
}
