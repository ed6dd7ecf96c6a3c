/*
 * Runs the toy-link flow as a set of screens held in views: changeview(id) shows views[id-1] as
 * the main screen, while views[12], views[13] and views[14] are overlays for confirmations,
 * messages and help. clickbutton either opens an overlay or calls selectcommand, which sends a
 * GameCall through ManagerObject.instance.connect and hands the reply to one of the m-prefixed
 * callbacks, and those callbacks pick the next screen. Three integers track the main screen, the
 * open confirmation kind and the open message, and retrycmd remembers the last retryable request.
 */
using UnityEngine;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using UnityEngine.UI;
using DG.Tweening;

namespace PelroRex.ToyLink {
    public class ToyLinkMain : MonoBehaviour, IReceiver {
  
	    public GameEventHandler handler;
	    /// <summary>
	    /// Needs at least 15 entries: indices 0 to 11 are main screens 1 to 12, followed by the
	    /// three overlays.
	    /// </summary>
	    [SerializeField]private GameObject[] views = null;

        /// <summary>
        /// Peripheral data from the last successful gettoy reply, sent with the following
        /// BLEGetChara request.
        /// </summary>
        private PeripheralJson mperijson;

        //変数
        private object[] mparam = null;

		/// <summary>
		/// Id of the main screen shown, 0 until the first changeview; clickbutton ignores input
		/// while it is 0.
		/// </summary>
		private int state{
			set{mstate = value;}
			get{return mstate;}
		}
        private int mstate;
		/// <summary>
		/// Confirmation kind shown by View13, 99 while the help panel is open, 0 when none is open.
		/// </summary>
		private int kstate {
			set{mkstate = value;}
			get{return mkstate;}
		}
        private int mkstate;
        /// <summary>
        /// Message id shown by View14, 0 when none is open.
        /// </summary>
        private int estate{
            set{mestate = value;}
            get{return mestate;}
        }
        private int mestate;
       
        /// <summary>
        /// Command that clickRetry resends; gettoy, getchara and returntoy set it and clear it only
        /// when their reply succeeds, so it survives failures.
        /// </summary>
        private string retrycmd;
        /// <summary>
        /// Pass string read from View12 and sent with PassIn.
        /// </summary>
        private string mpass;

        public void receive(params object[] parameter) {
            mparam = parameter;
		}

        /// <summary>
        ///　画面初期化
        /// </summary>
        private void Awake(){
			// Hides every screen and overlay so that Start decides what appears first.
			state = 0;
            retrycmd = null;
            foreach(GameObject v in views) {
                v.SetActive(false);
            }
        }

        /// <summary>
        /// Subscribing here and removing in OnDisable keeps the static event from reaching a
        /// disabled instance.
        /// </summary>
        private void OnEnable() {
            ToyLinkEventHandler.OnToyListActionEvent += OnToyListAction;
        }
        private void OnDisable() {
            ToyLinkEventHandler.OnToyListActionEvent -= OnToyListAction;
        }

        private void OnToyListAction(string cmd, ToyData data) {
            // Only deletion is handled: it opens confirmation 4 with the toy title, and a yes
            // there runs deletetoy.
            if(cmd == "delete") {
                addview(4, data.title);
            }
        }

        /// <summary>
        /// 開始
        /// </summary>
        private void Start () {
            if(mparam == null) {
                mparam = new object[0];
            }
            viewtop();

            // Shows help unless bit 0b10 is set: checkedHelp 3 gives 3 & 2 = 2 and skips it, while
            // 1 gives 0 and shows it.
            if((ManagerObject.instance.app.checkedHelp & 0b10) != 0b10) {
                addhelpview();
            }
		}
        private void viewtop() {
            // MIX2 users start on screen 2, all others on screen 1.
            if(ManagerObject.instance.player.utype == UserType.MIX2) {
                changeview(2);
            } else {
                changeview(1);
            }
        }

        //更新
        void Update () {
		
		}

        //画面切り替え
        private void changeview(int vid, params object[] options) {
            // Resets both overlay states and hides every view, overlays included, so no dialog
            // outlives a screen change; vid 0 leaves nothing visible.
            estate = 0;
            kstate = 0;
            state = vid; 
            foreach(GameObject v in views) {
                v.SetActive(false);
            }
            if(vid > 0) {
                views[vid - 1].SetActive(true);
            }
        }

        private void addhelpview() {
            // 99 matches none of the kstate checks in clickbutton.
            kstate = 99;
            views[14].SetActive(true);
        }
        //チェックマーク切り替え
        public void checkedhelpview(bool checkf) {
            ManagerObject.instance.sound.playSe(11);
            // Clearing uses XOR to flip bit 0b10, so checkedHelp 3 becomes 1.
            if(checkf)
                ManagerObject.instance.app.checkedHelp |= 0b10;
            else
                ManagerObject.instance.app.checkedHelp = ManagerObject.instance.app.checkedHelp ^ 0b10;
        }
        //ヘルプ削除
        public void removehelpview() {
            ManagerObject.instance.sound.playSe(11);
            kstate = 0;
            views[14].SetActive(false);
            Debug.Log("save helpf:" + ManagerObject.instance.app.checkedHelp);
            // The whole checkedHelp value is persisted only here, so the checkbox choice is stored
            // once help is closed.
            PlayerPrefs.SetInt("CheckedHep", ManagerObject.instance.app.checkedHelp);
            PlayerPrefs.Save();
        }

        //確認画面作成
        private void addview(int kid, params object[] parameter) {
			// Overlays the confirmation panel on the current screen without changing state.
			kstate = kid;
            views[12].SetActive(true);
            views[12].GetComponent<View13>().init(kid, parameter);
		}
        //確認画面削除
        private void removeview() {
            kstate = 0;
            views[12].SetActive(false);
        }
        //メッセージ画面作成
        private void adderr(int eid) {
            // Overlays the message panel and leaves state unchanged.
            estate = eid;
            views[13].SetActive(true);
            views[13].GetComponent<View14>().init(eid);
        }
        //メッセージ画面削除
        private void removeerr() {
            estate = 0;
            views[13].SetActive(false);
        }
        //閉じるボタンクリック
        public void clickClose(){
            ManagerObject.instance.sound.playSe(17);
            // On screen 12, close only removes the message overlay; on any other screen it leaves
            // for Home.
            if(state == 12) {
                removeerr();
            } else {
                ManagerObject.instance.view.change("Home");
            }
        }
        //リトライ
        public void clickRetry() {
            ManagerObject.instance.sound.playSe(11);
            if(retrycmd != null) {
                selectcommand(retrycmd);
            }
        }
        //戻るボタンクリック
        public void clickBack() {
            ManagerObject.instance.sound.playSe(17);
            // Screens 0 and 1 have nothing to go back to; screen 2 reaches default and reloads
            // itself through viewtop.
            if(state <= 1) {
                return;
            }
            switch(state) {
            case 11:
            case 4:
                changeview(3);
                break;
            case 10:
                changeview(11);
                break;
            case 8:
                // A failure screen reached from a toy or character fetch returns to screen 3; any
                // other failure returns to the top.
                if(retrycmd == "gettoy" || retrycmd == "getchara") {
                    changeview(3);
                } else {
                    viewtop();
                }
                break;
            default:
                viewtop();
                break;
            }
        }
        
        //TOP画面ボタンクリック
        public void clickbutton(string label) {
            ManagerObject.instance.sound.playSe(11);

            if(state == 0) {
                return;
            }
            switch(label) {
            // changeview must come first because it hides overlays and clears kstate, so the
            // reverse order would lose confirmation 7.
            case "callmix1":
                changeview(12);
                addview(7);
                break;
            case "byemix1":
                addview(5);
                break;
            case "callmix2":
                changeview(3);
                break;
            case "tkakunin":
                changeview(11);
                break;
            case "tsushin":
                selectcommand("gettoy");
                break;
            case "ptouroku":
                mpass = views[11].GetComponent<View12>().getPass();
                // Requires exactly 48 UTF-8 bytes: 48 ASCII characters pass, 47 show message 5,
                // and each multi-byte character counts as several bytes.
                if(System.Text.Encoding.UTF8.GetByteCount(mpass) == 48) {
                    selectcommand("passin");
                } else {
                    adderr(5);
                }
                break;
            case "returnmix2":
                addview(2);
                break;
            case "resetmix2":
                addview(3);
                break;
            //確認画面
            case "yes":
                // kstate picks the action, and kinds 3 and 5 both reset. Confirmation 2 moves to
                // screen 7, which clears kstate, so the next yes there reaches the state 7 branch
                // and sends returntoy.
                if(kstate == 2) {
                    changeview(7);
                } else if(kstate == 3) {
                    selectcommand("resettoy");
                } else if(kstate == 5) {
                    selectcommand("resettoy");
                } else if(kstate == 4) {
                    selectcommand("deletetoy");
                } else if(kstate == 8) {
                    selectcommand("getchara");
                } else if(state == 7) {
                    selectcommand("returntoy");
                } else {
                    removeview();
                }
                break;
            case "check":
                // Only message 3, raised when gettoy reports maxtoy, moves on to screen 11.
                if(estate == 3) {
                    changeview(11);
                }
                break;
            case "no":
                // Declining confirmation 8 from mgettoy goes back to screen 3.
                if(kstate == 8) {
                    changeview(3);
                }else {
                    removeview();
                }
                break;
            default:
                break;
            }
        }

        private void selectcommand(string label) {
            // Each case sends a GameCall through connect with its reply callback. Retryable cases
            // also record retrycmd and switch to screen 4 while waiting, while passin, resettoy
            // and deletetoy keep the current screen.
            switch(label) {
            case "gettoy":
                retrycmd = "gettoy";
                changeview(4);
                GameCall emg = new GameCall("BLEGetToy");
                emg.AddListener(mgettoy);
                ManagerObject.instance.connect.send(emg);
                break;
            case "getchara":
                retrycmd = "getchara";
                changeview(4);
                emg = new GameCall("BLEGetChara", new object[] { mperijson });
                emg.AddListener(mgetchara);
                ManagerObject.instance.connect.send(emg);
                break;
            case "passin":
                emg = new GameCall("PassIn", new object[] { mpass } );
                emg.AddListener(mpassin);
                ManagerObject.instance.connect.send(emg);
                break;
            case "returntoy":
                retrycmd = "returntoy";
                changeview(4);
                emg = new GameCall("BLEReturnToy");
                emg.AddListener(mreturntoy);
                ManagerObject.instance.connect.send(emg);
                break;
            case "resettoy":
                emg = new GameCall("ResetToy");
                emg.AddListener(mresettoy);
                ManagerObject.instance.connect.send(emg);
                break;
            case "deletetoy":
                // Index of the toy picked on screen 11's View11.
                int nid = views[10].GetComponent<View11>().GetDeleteIndex();
                emg = new GameCall("DeleteToy",new object[] { nid });
                emg.AddListener(mdeltoy);
                ManagerObject.instance.connect.send(emg);
                break;
            default:
                break;
            }
        }
        //応答処理
        private void mgetchara(bool success, object data) {
            // Failure shows screen 8 and keeps retrycmd so Retry resends; success shows the player
            // on screen 5.
            if(!success) {
                ManagerObject.PutLog("mgetchara" + data, true);
                changeview(8);
            } else {
                changeview(5);
                views[4].GetComponent<View5>().init(ManagerObject.instance.player);
                retrycmd = null;
            }
        }
        private void mdeltoy(bool success, object data) {
            if(!success) {
                // Failure is only logged, leaving the current screen and overlays as they are.
                Debug.LogError("mdeltoy" + data);
            } else {
                changeview(10);
            }
        }
        private void mpassin(bool success, object data) {
            if(!success) {
                Debug.Log("mpassin:" + data);
                // Failure shows message 4 over the current screen.
                adderr(4);
            } else {
                changeview(5);
                views[4].GetComponent<View5>().init(ManagerObject.instance.player);
            }
        }
        private void mreturntoy(bool success, object data) {
            if(!success) {
                Debug.Log("mreturntoy" + data);
                changeview(8);
            } else {
                changeview(6);
                // Success data is expected as an object array holding two TamaChara values.
                object[] ndata = (object[])data;
                views[5].GetComponent<View5>().init((TamaChara)ndata[0], (TamaChara)ndata[1]);
                retrycmd = null;
            }
        }
        private void mresettoy(bool success, object data) {
            if(!success) {
                Debug.LogError("mresettoy" + data);
            } else {
                changeview(9);
            }
        }
        private void mgettoy(bool success, object data) {
            if(!success) {
                ManagerObject.PutLog("mgettoy:" + data, true);
                // Failure data is cast to string: maxtoy opens message 3, and any other reason
                // shows screen 8 with retrycmd still set to gettoy.
                if((string)data == "maxtoy") {
                    adderr(3);
                } else {
                    changeview(8);
                }
            } else {
                retrycmd = null;
                // Success data holds a bool at index 0 and the PeripheralJson at index 1; true
                // asks confirmation 8 first, and false fetches the character at once.
                object[] ndata = (object[])data;
                mperijson = (PeripheralJson)ndata[1];
                if((bool)ndata[0]) {
                    addview(8);
                } else {
                    selectcommand("getchara");
                }
            }
        }
    }
}
