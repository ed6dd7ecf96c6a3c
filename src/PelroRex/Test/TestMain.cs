/*
 * Test scene that calls the connection, sound and view components directly instead of going
 * through normal screens. Start runs as a coroutine. It brings up the connection manager and the
 * sound banks in order, builds a fixed test user into the shared player, then sets up avatar,
 * character, pet, gotchi, item and reward views and sends two server calls. Button handlers then
 * rebuild or animate those views from input-field text or random values. Parameters passed to
 * receive before Start are kept in mparam, and a default pair is used when none arrive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using UnityEngine.EventSystems;
using PelroRex.Lib.Model;
using PelroRex.Lib.Net;
using PelroRex.Lib.View;
using UnityEngine.UI;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.Utils;

namespace PelroRex.Test
{
	/*
     * サーバー系を直叩きするテスト
     */
	public class TestMain: MonoBehaviour, IReceiver
	{
		[SerializeField]
		private GameObject register;
		public Image[] thumbs;
		public GameObject charaimg;
		public GameObject avatarimg;
		public GameObject petimg;
		public GameObject chara;
		public GameObject gotchiview;
		public GameObject itemview;
		public GameObject rewardview;
		public GameObject avatar;
		public GameObject pet;
		public GameObject waitPanel;
		public InputField idin1;
		public InputField idin2;
		public InputField idin3;
		/// <summary>
		/// Filled by receive; Start uses it only to check whether parameters arrived, and puts in a
		/// default array when it is still null.
		/// </summary>
		private object[] mparam;
		private AssetBundle bundle;

		public TestMain()
		{
		}

		// Use this for initialization
		void Awake()
		{
			Debug.Log ("Test.Awake");
			// Centres the wait panel so it covers the screen while Start is still loading; Start
			// moves it away once the player is built.
			waitPanel.transform.position = new Vector3(0, 0, 0);
		}

		public void receive(params object[] parameter)
		{
			Debug.Log ("Test.receive");
			mparam = parameter;
		}

		void OnEnable()
		{
			// The subscription is paired with the removal in OnDisable, so a disabled or destroyed
			// tester no longer gets user-update callbacks.
			GameEventHandler.OnUserUpdateEvent += onUserUpdate;
		}

		void OnDisable()
		{
			GameEventHandler.OnUserUpdateEvent -= onUserUpdate;
		}

		public void changechara()
		{
			CharaBehaviour cb = chara.GetComponent<CharaBehaviour> ();
			// idin1 must hold at least ten comma-separated integers; fewer throws
			// IndexOutOfRangeException and a non-number throws FormatException. For example,
			// "0,16,16,16,16,0,3,0,16055,1" gives sex 0, grow from GetCharaGrow(16), parts
			// [16,16,16,16], palettes [0,3,0], accesory 16055 and version 1.
			string[] vals = idin1.text.Split (',');
			CharaJson chara1;
			chara1 = new CharaJson ();
			chara1.sex = int.Parse (vals [0]);
			// The second field is used twice: it sets grow through GetCharaGrow and is also the
			// first parts entry.
			chara1.grow = ByteManagement.GetCharaGrow (int.Parse (vals [1]));
			var c = new List<int> ();
			c.Add (int.Parse (vals [1]));
			c.Add (int.Parse (vals [2]));
			c.Add (int.Parse (vals [3]));
			c.Add (int.Parse (vals [4]));
			chara1.parts = c;
			c = new List<int> ();
			c.Add (int.Parse (vals [5]));
			c.Add (int.Parse (vals [6]));
			c.Add (int.Parse (vals [7]));
			chara1.palettes = c;
			chara1.accesory = int.Parse(vals[8]);
			chara1.version = int.Parse(vals[9]);
			TamaChara tama = new TamaChara (1);
			tama.init (chara1);
			cb.init (tama);
		}

		public void playjingle(int id)
		{
			ManagerObject.instance.sound.playJingle (id);
		}

		public void playse(int id)
		{
			ManagerObject.instance.sound.playSe (id);
		}

		public void changepet()
		{
			PetBehaviour pb = pet.GetComponent<PetBehaviour> ();
			pb.init (new TamaPet (int.Parse (idin3.text)));
		}

		public void changePetLabel(string label)
		{
			PetBehaviour pb = pet.GetComponent<PetBehaviour> ();
			pb.gotoAndPlay (label, true);
		}

		public void payindexes()
		{
		}

		public void changeLabel(string label)
		{
			CharaBehaviour cb = chara.GetComponent<CharaBehaviour> ();
			cb.gotoAndPlay (label, true);
		}

		public void changeavatar()
		{
			ManagerObject.instance.sound.playSe (1);
			AvatarBehaviour ab = avatar.GetComponent<AvatarBehaviour> ();
			int sex;
			int body;
			int hair;
			int face;
			int top;
			int bottom;
			// Random.Range with int arguments excludes the upper bound, so sex and face are 1–2,
			// body is 1–3, and hair, top and bottom are 1–4.
			sex = UnityEngine.Random.Range (1, 3);
			body = UnityEngine.Random.Range (1, 4);
			hair = UnityEngine.Random.Range (1, 5);
			face = UnityEngine.Random.Range (1, 3);
			top = UnityEngine.Random.Range (1, 5);
			bottom = UnityEngine.Random.Range (1, 5);
			// change takes face before hair, which is a different order from the one the values
			// are drawn in above.
			ab.change (sex, body, face, hair, top, bottom);
		}


		public void playpause(int index)
		{
			CharaBehaviour cb = chara.GetComponent<CharaBehaviour> ();
			// Any positive index plays the character; 0 or a negative index stops it.
			if (index > 0) {
				cb.play (true);
			}
			else {
				cb.stop ();
			}
		}

		private void onUserUpdate()
		{
			Debug.Log ("Test.onUserUpdate");
		}

		IEnumerator Start()
		{
			Debug.Log ("Test.Start");
			/*
         * 接続先の情報、バリューの取得
         */
			ConnectManagerDriver cm = register.GetComponent<ConnectManagerDriver> ();
			// Each yield waits for the previous step to finish. The asset-name lists are read only
			// after cm.init, and preload runs only after the sound banks are loaded.
			yield return cm.init ();
			List<string[]> bank1 = cm.getSeAssetNames();
			List<string[]> bank2 = cm.getBgmAssetNames();
			SoundManager scm = register.GetComponent<SoundManager> ();
			scm.init ();
			yield return scm.loadAssets (bank1, bank2);
			yield return cm.preload ();
			/*
         * 前準備
         */
			if (mparam == null) {
				// This default applies only when receive was not called before Start.
				mparam = new object[]{ "test",  123 };
			}

			UserJson user = new UserJson ();
			user.uname = "ぷれいやぁ";
			user.uplace = 1;
			user.avatar.sex = 1;
			user.avatar.body = 1101;
			user.avatar.hair = 1301;
			user.avatar.face = 1201;
			user.avatar.tops = 1401;
			user.avatar.bottoms = 1508;

			user.toyuser.enabledChara1 = true;
			user.toyuser.chara1.id = 16;
			user.toyuser.chara1.name = "きゃら１";
			user.toyuser.chara1.grow = 4;
			user.toyuser.chara1.sex = 0;
			var c = new List<int> ();
			c.Add (16);
			c.Add (16);
			c.Add (16);
			c.Add (16);
			user.toyuser.chara1.parts = c;
			c = new List<int> ();
			c.Add (0);
			c.Add (3);
			c.Add (0);
			user.toyuser.chara1.palettes = c;
			user.toyuser.chara1.accesory = 16055;

			user.toyuser.enabledChara2 = false;
			user.toyuser.chara2.id = 18;
			user.toyuser.chara2.name = "きゃら２";
			user.toyuser.chara2.grow = 4;
			user.toyuser.chara2.sex = 0;
			c = new List<int> ();
			c.Add (18);
			c.Add (18);
			c.Add (18);
			c.Add (18);
			user.toyuser.chara2.parts = c;
			c = new List<int> ();
			c.Add (1);
			c.Add (1);
			c.Add (1);
			user.toyuser.chara2.palettes = c;

			user.toyuser.enabledPet = true;
			user.toyuser.pet.id = 701;
			c = new List<int> ();
			c.Add (701);
			c.Add (701);
			user.toyuser.pet.parts = c;
			c = new List<int> ();
			c.Add (6);
			user.toyuser.pet.palettes = c;

			// The player must be set on ManagerObject before the views and calls below, which read
			// ManagerObject.instance.player.
			ManagerObject.instance.player = new Player (1);
			ManagerObject.instance.player.init (user);
			// view表示の都合でここで
			waitPanel.transform.position = new Vector3(0, 900, 0);
			/*
         * オーディオ
         */
			ManagerObject.instance.sound.playBgm (1, true);
			/*
         * テストはここから
         */
			AvatarBehaviour a1;
			AvatarBehaviour a2;

			a1 = avatar.GetComponent<AvatarBehaviour>();
			a1.init(new TamaAvatar(0));

			a2 = avatarimg.GetComponent<AvatarBehaviour>();
			a2.init(new TamaAvatar(0));

			CharaBehaviour b1 = charaimg.GetComponent<CharaBehaviour>();
			// Characters and pets are initialised as coroutines and awaited before
			// gotoAndPlay/gotoAndStop, so the animation labels are only used once init has
			// finished.
			yield return b1.init(new TamaChara(16));
			b1.gotoAndStop("walk", 1);

			CharaBehaviour b2 = chara.GetComponent<CharaBehaviour>();
			TamaChara ch5 = new TamaChara(16);
			// The accessory is set after construction, so it replaces whatever TamaChara(16) set
			// for this one instance.
			ch5.accessory = 16067;
			yield return b2.init(ch5);
			b2.gotoAndPlay ("walk", true);

			PetBehaviour c1 = pet.GetComponent<PetBehaviour>();
			yield return c1.init(new TamaPet(700));
			c1.gotoAndPlay ("walk", true);
			PetBehaviour c2 = petimg.GetComponent<PetBehaviour>();
			yield return c2.init(new TamaPet(700));
			c2.gotoAndPlay ("glad1", true);

			GotchiBehaviour gb = gotchiview.GetComponent<GotchiBehaviour> ();
			ItemBehaviour ib = itemview.GetComponent<ItemBehaviour> ();
			RewardBehaviour rb = rewardview.GetComponent<RewardBehaviour> ();

			gb.init (900);

			ItemData id = new ItemData();
			id.iid = 1;
			id.title = "てすとあいてむ";
			ib.init (id);

			RewardData rd = new RewardData ();
			rd.kind = 0;
			rd.gpt = 12349;
			rb.init (rd);

			// きせかえ情報　みんなの
			GameCall gc = new GameCall ("GetAvatarInfo", ManagerObject.instance.player.id);
			gc.AddListener ((bool success, object data) => {
				if (success) {
					AvatarInfoData aid = (AvatarInfoData)data;
					// The listener runs only on success and picks three thumbnails by their string
					// keys.
					thumbs [0].sprite = aid.thumbs ["1101"];
					thumbs [1].sprite = aid.thumbs ["2401"];
					thumbs [2].sprite = aid.thumbs ["1501"];
				}
			});
			ManagerObject.instance.connect.send (gc);

			// "as TextAsset" yields null if the resource is missing, and visit.bytes below then
			// throws NullReferenceException.
			TextAsset visit = Resources.Load ("visit_hutago1") as TextAsset;
			User player = ManagerObject.instance.player;
			// linkToyId is set on the shared player before it is passed to the BLEKekkon call
			// below.
			player.linkToyId = 1;

			TestUser user2 = new TestUser (1, UserKind.ANOTHER, UserType.MIX2, 1, 17, 17, 0, 1);
			user2.binVisit = visit.bytes;
			GameCall kekkon = new GameCall ("BLEKekkon", 0, player, 0, user2, 0);
			kekkon.AddListener ((bool success, object data) => {
				Debug.Log(success + "," + data);

			});
			ManagerObject.instance.connect.send (kekkon);

			Debug.Log ("player name = " + ManagerObject.instance.player.nickname);
		}

		void Destroy()
		{
			Debug.Log ("Test.Destroy");
		}
	}
}
