/*
 * Drives the title screen as one Start coroutine. It initialises the sound and view managers,
 * waits for a tap, asks the game server for start-up data and downloads any new asset bundles
 * after the user confirms. It then loads sounds, preloads avatars and switches to Home. The waits
 * poll flags set by clickview, clickbutton or a GameCall listener. Views are shown through
 * viewmanage coroutines, which index views by a ViewKind value minus one and record the last view
 * in mvid; clickbutton reads mvid to decide what "yes" means.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.Net;

namespace PelroRex.Title
{

	/// <summary>
	/// タイトル画面
	/// </summary>
	public class TitleMain : MonoBehaviour,ITitleEventHandler
	{
		[SerializeField]
    private GameObject[] views;

		/// <summary>
		/// Gates set by the button handlers and polled by Start: terms accepted, start tapped and
		/// download confirmed.
		/// </summary>
		private bool mkiyakuFlag;
		private bool minitFlag;
		private bool mCheckNewFileFlag;
		/// <summary>
		/// ViewKind value of the view most recently changed, added or removed by viewmanage.
		/// </summary>
		private int mvid;

		//--------------------------------------------------------------------------------
		// Awake
		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			minitFlag = false;
			mkiyakuFlag = false;
			mCheckNewFileFlag = false;
		}

    //--------------------------------------------------------------------------------
    // OnCompleteLoad
    /// <summary>
    /// ロード完了
    /// </summary>
    public void OnCompleteLoad()
    {
      Debug.Log("OnCompleteLoad");
    }

    //--------------------------------------------------------------------------------
    // Start
    //

    IEnumerator Start()
    {
      // Expects a GameObject named Register carrying SoundManager, ViewManager and ConnectManager.
      GameObject register = GameObject.Find("Register");

      SoundManager sm = register.GetComponent<SoundManager>();
      sm.init();
      Lib.View.ViewManager vm = register.GetComponent<Lib.View.ViewManager>();
      vm.init();
      yield return new WaitForSeconds(0.1f);

      // 規約
      mkiyakuFlag = true;
      while (!mkiyakuFlag) yield return new WaitForSeconds(0.2f);

      // たっぷすたーと
      minitFlag = false;
      changeview((int)ViewKind.TAPSTART);
      Lib.ManagerObject.instance.sound.playBgm(1, true);
      while (!minitFlag) yield return new WaitForSeconds(0.2f);

      // ろでぃんぐかめん
      changeview((int)ViewKind.LOADING);

      //ゲームサーバーと通信を行い、今回配信するデータリストを受けとる
      bool minited = false;
      int initerr = 0;
      Lib.Events.GameCall call = new Lib.Events.GameCall("GetInit",
          Lib.ManagerObject.instance.app.userId,
          Lib.ManagerObject.instance.app.version,
          Lib.ManagerObject.instance.app.keycode
      );
      // The listener stores the reported success and casts the data to an int error flag. The
      // polling below ends only once success is true.
      call.AddListener((success, data) =>
      {
        minited = success;   // 初期化終了
        initerr = (int)data; // エラーの有無
      });
      Lib.ManagerObject.instance.connect.send(call);

      while (!minited) {
        yield return new WaitForSeconds(1.0f);
      }

      // An error flag of 1 overlays the no-connection view and ends start-up here; that view's
      // "yes" button opens the app's store page.
      if (initerr == 1)
      {
        addview((int)ViewKind.NO_CONNECT_3G);
        yield break;
      }

      // 新規アセットのロード
	    ConnectManager cm = register.GetComponent<ConnectManager>();
	    yield return cm.init();
      // newasset
      Dictionary<string,string[]> newassets = cm.getNewAssets();
      // se
      List<string[]> seassets = cm.getSeAssetNames();
      // bgm
      List<string[]> bgmassets = cm.getBgmAssetNames();

      Lib.ManagerObject.PutLog("newasset=" + newassets.Count, true);

      yield return new WaitForSeconds(1.0f);
      if (newassets.Count > 0)
      {
        int maxsize = cm.getNewSize();
        //差分検知
        mCheckNewFileFlag = false;
        changeview(((int)ViewKind.DL_COMFIRM),maxsize);
        while (!mCheckNewFileFlag) yield return new WaitForSeconds(0.2f);

        // アセット受信画面
        if (newassets.Count > 0)
        {
          changeview((int)ViewKind.FILE_DL,maxsize);
          yield return new WaitForSeconds(0.2f);

          // Each asset is worth 100/N percent, and each frame adds the change in downloadProgress
          // times that share. Example: 4 assets give 25 each, so a download going from 0 to 0.4
          // adds 10, and all finished downloads total 100.
          float count = 100.0f / (newassets.Count);
          float progress = 0;
          float fcnt = 1;
          float prevcnt=0;
          // The views index is ViewKind minus one, so the array order must match the enum starting
          // at 1.
          views[(int)ViewKind.FILE_DL - 1].GetComponent<View3>().setProgress(progress);

          foreach (string key in newassets.Keys)
          {
            string[] newasset = newassets[key];
            string naUrl = Lib.ManagerObject.instance.abUrl + key;
            // Each entry holds the name at 0, the CRC at 1 and the hash string at 2. The key is
            // appended to the bundle base URL and names the cache entry.
            Hash128 naHash = Hash128.Parse(newasset[2]);
            uint nacrc = uint.Parse(newasset[1]);

            CachedAssetBundle cab = new CachedAssetBundle(key, naHash);
            using var uwr = UnityWebRequestAssetBundle.GetAssetBundle(naUrl, cab, nacrc);

            Lib.ManagerObject.PutLog("downloading:" + newasset[0]+","+newasset[2] +"...",false);
            uwr.SendWebRequest();

            // Reset for each asset so the first frame counts from 0.
            prevcnt = 0.0f;
            while (!uwr.isDone) {
              progress += count * (uwr.downloadProgress-prevcnt);
              views[(int)ViewKind.FILE_DL-1].GetComponent<View3>().setProgress(progress);
              prevcnt = uwr.downloadProgress;
              yield return null;
            }

            // Any download error hands off to the view manager's systemError with code "9" and
            // stops start-up.
            if (uwr.error != null) {
              vm.systemError("9", uwr.error);
              yield break;
            }

            // Adds the final step between the last polled progress and completion.
            progress += count * (uwr.downloadProgress-prevcnt);
            views[(int)ViewKind.FILE_DL - 1].GetComponent<View3>().setProgress(progress);

            Lib.ManagerObject.PutLog("done(" + fcnt + "/" + newassets.Count + ")",true);
            fcnt++;
            yield return null;
          }
        }


        yield return new WaitForSeconds(1.0f);
        Lib.ManagerObject.PutLog("newasset load complete", true);
        changeview((int)ViewKind.LOADING);
      }

      yield return new WaitForSeconds(0.2f);
      Lib.ManagerObject.PutLog("sound manager init", true);
      //アセットバンドルの初期化
      yield return sm.loadAssets(seassets, bgmassets);

      yield return new WaitForSeconds(0.2f);
      Lib.ManagerObject.PutLog("avatar preload", true);
      // Sound assets load before the avatar preload, and both complete before the scene changes.
      yield return cm.preload();

      yield return new WaitForSeconds(0.2f);

      Debug.Log("init end");

			// ホーム画面に変更する
      Lib.ManagerObject.instance.view.change("Home");

    }

		// Update
		void Update()
		{
		}



		//--------------------------------------------------------------------------------
		// onclick...
		/// <summary>
		/// くりっくびゅー
		/// </summary>
		public void clickview()
		{
			Lib.ManagerObject.instance.sound.playSe (11);
			// Releases the tap-start wait in Start.
			minitFlag = true;
		}

		/// <summary>
		/// くりっくぼたん
		/// </summary>
		/// <param name="label">ボタンのラベル</param>
		public void clickbutton(string label)
		{
			Lib.ManagerObject.instance.sound.playSe (11);
      switch(label){
        case "no":
          Application.Quit();
          break;
        case "yes":
          // "yes" depends on the last view shown. On the no-connection view it opens the app's
          // store listing; on the download confirmation it releases the download wait and hides
          // the dialog. Other views ignore it.
          if(mvid == (int)ViewKind.NO_CONNECT_3G){
            Application.OpenURL("market://details?id="+Lib.ManagerObject.instance.app.package+"&hl=ja");
          }else if(mvid == (int)ViewKind.DL_COMFIRM){
            mCheckNewFileFlag = true;
            removeview((int)ViewKind.DL_COMFIRM);
          }
          break;
        case "doui":
          mkiyakuFlag = true;
          removeview((int)ViewKind.EULA);
          break;
      }
		}

    /// <summary>
    /// 即時切り替え
    /// </summary>
    /// <param name="vid">びゅぅばんごぅ</param>
    /// <param name="options">おぷしょんりすと</param>
    private void initview(int vid,params object[] options)
		{
      // Same as changeview but with no delay.
      StartCoroutine(viewmanage("change",vid, 0f,options));
		}

    /// <summary>
    /// 切り替え
    /// </summary>
    /// <param name="vid">びゅぅばんごぅ</param>
    /// <param name="options">おぷしょんりすと</param>
    private void changeview(int vid,params object[] options)
		{
      StartCoroutine(viewmanage("change",vid, 0.2f, options));
		}

    /// <summary>
    /// ついか
    /// </summary>
    /// <param name="vid">びゅぅばんごぅ</param>
    /// <param name="options">おぷしょんりすと</param>
    private void addview(int vid, params object[] options)
    {
      StartCoroutine(viewmanage("add",vid, 0.2f, options));
    }

    /// <summary>
    /// けす
    /// </summary>
    /// <param name="vid">びゅぅばんごぅ</param>
    private void removeview(int vid)
		{
      StartCoroutine(viewmanage("remove", vid, 0.2f));
		}

    /// <summary>
    /// 画面管理
    /// </summary>
    /// <param name="kind">種類</param>
    /// <param name="id">あいでぃ</param>
    /// <param name="wait">待ち時間</param>
    /// <param name="options">おぷしょん</param>
    /// <returns>コルーチン</returns>
    private IEnumerator viewmanage(string kind, int id, float wait, params object[] options)
    {
      Debug.Log("viewmanage:" + kind + "," + id + "," + options);
      // The delay runs before anything changes, so mvid and the views update only after wait
      // seconds.
      yield return new WaitForSeconds(wait);

      mvid = id;
      switch (kind)
      {
        case "change":
          // Change hides every view and shows one. For the download and confirmation views it
          // passes options[0] as the size in KB, which must be an int.
          foreach (var obj in views)
          {
            obj.SetActive(false);
          }
          views[id - 1].SetActive(true);
          if (id == (int)ViewKind.FILE_DL)
          {
            (views[id - 1].GetComponent<View3>()).init((int)options[0]);
          }
          else if (id == (int)ViewKind.DL_COMFIRM)
          {
            (views[id - 1].GetComponent<View7>()).init((int)options[0]);
          }
          break;
        case "add":
          // Add shows the view on top of its siblings without hiding the others.
          views[id - 1].SetActive(true);
          views[id - 1].transform.SetAsLastSibling();
          break;
        case "remove":
          views[id - 1].SetActive(false);
          break;
        // Unknown kinds change no view, but mvid has already been set.
        default:
          yield break;
      }
    }
  }

}
