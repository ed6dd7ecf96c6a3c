/*
 * Runs the town scene. It enters the town through the server, or takes entry data handed in
 * through receive, and places the local player and other users with random offsets. NPCs fill the
 * free slots up to TOWN_MAX. Server action lists add or remove users, attach stamps and queue
 * notifications, and after each list the NPC count is topped up again. Static event subscriptions
 * route dialog open and close requests to the windows array. The scene stays hidden under cover
 * until the player character is ready.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using PelroRex.Lib.View;

namespace PelroRex.Town {
	public class TownMain : MonoBehaviour, IReceiver, IReadyable, ITownEventHandler {

		ManagerObject manager;
		public GameObject cover;
		public GameObject[] windows;
		public Entity_NpcList npclist;
		public TownUser tplayer;
		public CameraBehaviour cb;
		public GameObject StampPrefab;
		public GameObject TownUserPrefab;
		public GameObject TownUserParent;
		/// <summary>
		/// Total number of slots shared by users and NPCs. Each user that arrives replaces one NPC.
		/// </summary>
		private const int TOWN_MAX = 40;
		public Notification notifiy;

		/// <summary>
		/// Other users in the town, keyed "cast" plus castId. Action 2 and action 3 look entries up
		/// by that key.
		/// </summary>
		protected Dictionary<string, GameObject> casts;
		/// <summary>
		/// NPC objects in the order they were created. Arrivals remove entries from the end.
		/// </summary>
		protected List<GameObject> npcList;
		/// <summary>
		/// Cache of NPC data built from npclist. The entry for NPC id n sits at index n-1.
		/// </summary>
		private List<UserJson> npcjsons;
		private object mparam;
		private bool mready;

		/// <summary>
		/// Pending MoveTown request. It is sent only after the move confirmation returns true.
		/// </summary>
		private GameCall mCallMove;
		public static bool openPartyFlag = false;

		private void Awake() {
			Debug.Log("TownMain:Awake", this);
			mparam = null;
			mCallMove = null;
			// The cover stays up until readychara sees the player character ready.
			cover.SetActive(true);
			casts = new Dictionary<string, GameObject>();
			npcList = new List<GameObject>();
			npcjsons = new List<UserJson>();
			mready = false;
			manager = ManagerObject.instance;
		}

		public void OnMoveTown(int cast_id, int user_id){
			print("OnMoveTown:"+cast_id+","+user_id);
			// cast_id only goes into the log. The request carries just user_id.
			mCallMove = new GameCall("MoveTown",new object[]{user_id});
			OnCallDialog("move");
		}

		private void movedTown(bool success, object data){
			print("movedTown:"+success+","+data);
			if(success){
				// On success the reply is handed to the Town view as its single parameter. receive
				// then stores it, and Start uses it in place of a new EnterTown call.
				ManagerObject.instance.view.change("Town",new object[]{data});
			}else{
				// On failure data is used as a dialog label, so only labels handled by
				// OnCallDialog show anything.
				OnCallDialog((string)data);
			}
		}

		public void OnGetActions(List<TownActionData> list){
			print ("OnGetActions:" + list.Count);
			for(int i=0; i<list.Count; i++){
				// Action 1 adds a user. Random.Range with integer bounds returns -30 to 29 for x,
				// while z is a float from -4 to -2. The last NPC is then destroyed, which keeps
				// the total within TOWN_MAX.
				if(list[i].actionId == 1){
					// new
					User user = (User)list[i].data;
					user.ukind = UserKind.ANOTHER;
					float rx = UnityEngine.Random.Range(-30,30);
					float rz = UnityEngine.Random.Range(-4f, -2f);
					GameObject newuser = createtownuser(user, "User", list[i].castId, rx,rz);
					casts.Add("cast"+list[i].castId, newuser);
					// npc remove
					GameObject npc = npcList[npcList.Count-1];
					npcList.RemoveAt(npcList.Count-1);
					Destroy(npc);

				}else if(list[i].actionId == 2){
					// exit
					print("act2:cast="+list[i].castId);
					string label = "cast"+list[i].castId;
					// An exit for a cast that is not present is ignored. The slot it frees is
					// refilled by the NPC top-up below.
					if(casts.ContainsKey(label)){
						GameObject removeuser = casts[label];
						User user = removeuser.GetComponent<TownUser>().user;
						casts.Remove(label);
						Destroy(removeuser);
					}
				}else if(list[i].actionId == 3){
					// mark
					string label = "cast"+list[i].castId;
					if(casts.ContainsKey(label)){
						setstamp(casts[label], (StampData)list[i].data);
					}
				}else if(list[i].actionId == 5){
					notifiy.AddAction(list[i].actionId, list[i].castId, (User)list[i].data);
				}
			}
			// The NPC top-up runs after the whole list has been handled. For example, with 12
			// casts and 25 NPCs, min is 28, so NPCs with ids 26, 27 and 28 are started. Each
			// coroutine adds its object before its first yield.
			int min = TOWN_MAX - casts.Count;
			if(min < 0){
				min = 0;
			}
			for (int i=npcList.Count; i<min; i++) {
				StartCoroutine(createnpc(i+1));
			}
		}

		private void setstamp(GameObject target, StampData stamp){
			// Stamp ids outside 1 to 14 are ignored.
			if (stamp.sId<1 || stamp.sId>14) {
				return;
			}
			GameObject tchara = target.GetComponent<TownUser> ().charaAct.gameObject;

			GameObject ss = Instantiate(StampPrefab, new Vector3(0, 2, 0), Quaternion.identity) as GameObject;
			ss.name = "Stamp";
			ss.GetComponent<StampAct> ().init (target, stamp);
			// SetParent with worldPositionStays false keeps (0,2,0) as a local offset, so the
			// stamp sits above the character and follows it.
			ss.transform.SetParent(tchara.transform, false);
		}

		public bool ready(){
			return mready;
		}

		public void receive(params object[] parameter) {
			print ("TownMain:receive");
			if (parameter != null) {
				if (parameter.Length > 0) {
					// Only the first parameter is kept. Start reads it, so receive must be called
					// before Start.
					mparam = parameter [0];
				}
			}
		}

		/// <summary>
		/// The handlers are static events. Removing them in OnDisable stops calls into a disabled
		/// or destroyed town.
		/// </summary>
		private void OnEnable(){
			GameEventHandler.OnUserUpdateEvent += onUserUpdate;
			TownEventHandler.OnCallDialogEvent += OnCallDialog;
			TownEventHandler.OnDialogReturnEvent += OnDialogReturn;
			TownEventHandler.OnStampPutEvent += OnStampPut;
			TownEventHandler.OnStampCancelEvent += OnStampCancel;
		}
		private void OnDisable(){
			GameEventHandler.OnUserUpdateEvent -= onUserUpdate;
			TownEventHandler.OnDialogReturnEvent -= OnDialogReturn;
			TownEventHandler.OnCallDialogEvent -= OnCallDialog;
			TownEventHandler.OnStampPutEvent -= OnStampPut;
			TownEventHandler.OnStampCancelEvent -= OnStampCancel;
		}

		/// <summary>
		/// Windows by index: 0 notifications, 3 stamps, 4 move confirmation, 5 alerts. An unknown
		/// label closes window 4.
		/// </summary>
		private void OnDialogReturn(string label, bool ret){
			switch(label){
			case "stamp":
				windows [3].SetActive (false);
				break;
			case "notify":
				windows [0].SetActive (false);
				break;
			case "move":
				windows [4].SetActive (false);
				if(ret){
					// The listener is attached only on confirmation, so a cancelled move sends
					// nothing and movedTown is not called.
					mCallMove.AddListener(movedTown);
					manager.connect.send(mCallMove);
				}
				break;
			case "alert":
				windows [5].SetActive (false);
				break;
			default:
				windows [4].SetActive (false);
				break;
			}
		}

		private void OnCallDialog(string label){
			switch(label){
			case "stamp":
				windows [3].SetActive (true);
				break;
			case "notify":
				windows [0].SetActive (true);
				List<NotificationData> list = notifiy.GetList();
				windows[0].GetComponent<NotifyList>().view(this.gameObject, list);
				break;
			case "move":
				windows [4].SetActive (true);
				windows[4].GetComponent<TownConfirm>().view(1);
				break;
			case "nofriend":
				windows [5].SetActive (true);
				windows[5].GetComponent<TownAlert>().view(1);
				break;
			case "townmax":
				windows [5].SetActive (true);
				windows[5].GetComponent<TownAlert>().view(2);
				break;
			case "dontinparty":
				windows [5].SetActive (true);
				windows[5].GetComponent<TownAlert>().view(3);
				break;
			case "dontopenparty":
				windows [5].SetActive (true);
				windows[5].GetComponent<TownAlert>().view(4);
				break;
			}
		}

		private void OnStampPut(StampData stamp){
			setstamp (tplayer.gameObject, stamp); 
			GameCall call = new GameCall("PutStamp", new object[]{stamp});
			manager.connect.send (call);
			// The stamp window is closed 0.1 seconds later through the same "stamp" path as a user
			// close.
			StartCoroutine(autoclose("stamp"));
		}
		private void OnStampCancel(){
			ExecuteEvents.Execute<IStamper>(tplayer.gameObject, null, (x,y)=>x.OnStampDelete() );
			windows [3].SetActive (false);
		}

		private IEnumerator autoclose(string label){
			yield return new WaitForSeconds(0.1f);
			OnDialogReturn (label, true);
		}

		void Start () {
			// mparam holds data of the shape EnterTown returns, so both paths end in mentertown.
			if (mparam != null) {
				mentertown (true, mparam);
			} else {
				GameCall acall = new GameCall("EnterTown", new object[]{gameObject});
				acall.AddListener(mentertown);
				manager.connect.send(acall);
			}
		}

		private void mentertown(bool success, object data){
			// data is an object array: [0] is the list of present users and [1] is a status
			// string. Any status other than "0" sets the shared static openPartyFlag.
			object[] objs = (object[])data;
			List<TownActionData> list = (List<TownActionData>)objs [0];
			string status = (string)objs [1];

			if (status != "0") {
				openPartyFlag = true;
			} else {
				openPartyFlag = false;
			}

			// tplayer is initialised before readychara starts polling its GetReady.
			tplayer.init (manager.player);
			for (int i=0; i<list.Count; i++) {
				User user = (User)list[i].data;
				user.ukind = UserKind.ANOTHER;

				// random pos
				float rx = UnityEngine.Random.Range(-30,30);
				float rz = UnityEngine.Random.Range(-4f, -2f);

				// The object name uses user.id, while the casts key uses castId.
				GameObject newuser = createtownuser(user, "User", user.id, rx,rz);
				casts.Add("cast"+list[i].castId, newuser);
			}
			// With 10 users present, max is 30, and NPC ids 1 to 30 are created.
			int max = TOWN_MAX - casts.Count;
			if(max < 0){
				max = 0;
			}

			for (int i=0; i<max; i++) {
				StartCoroutine(createnpc(i+1));
			}
			StartCoroutine("readychara");
		}

		private IEnumerator createnpc(int id){
			int index = id - 1;
			int max = TOWN_MAX - casts.Count;
			if(max < 0){
				max = 0;
			}
			// When the cache is too short, the missing entry is appended. This works because ids
			// arrive in ascending order from 1, so the new entry lands at index.
			if (npcjsons.Count < id) {
				createnpcjson (index);
			}
			User npc = new User(npcjsons[index].uid);
			npc.ukind = UserKind.NPC;
			npc.init (npcjsons[index]);

			// The spread uses integer arithmetic, and the free slot count is read when each NPC is
			// created. With max 30, index 0 gives -48, index 1 gives -45 (96/30 = 3) and index 15
			// gives 0.
			float rx = -48 + index*96/max;
			float rz = UnityEngine.Random.Range(-3f, 0f);

			GameObject npcobj = createtownuser(npc, "Npc", id, rx,rz);
			npcList.Add(npcobj);
			yield return null;
		}

		/// <summary>
		/// Builds an NPC's data from row j of the first sheet. The second character and the pet are
		/// filled only when their base id or pid is above 0.
		/// </summary>
		private void createnpcjson(int j){
			UserJson u;
			u = new UserJson();
			u.uid = (int)npclist.sheets[0].list[j].uid;
			u.uname = npclist.sheets[0].list[j].uname;
			u.uplace = (int)npclist.sheets[0].list[j].birthplace;
			u.utype = (int)UserType.MIX2;
			u.avatar.sex = (int)npclist.sheets[0].list[j].asex;
			u.avatar.body = (int)npclist.sheets[0].list[j].abase;
			u.avatar.face = (int)npclist.sheets[0].list[j].aface;
			u.avatar.hair = (int)npclist.sheets[0].list[j].ahair;
			u.avatar.tops = (int)npclist.sheets[0].list[j].atops;
			u.avatar.bottoms = (int)npclist.sheets[0].list[j].abottoms;

			u.toyuser.nickname = npclist.sheets[0].list[j].uname;
			// The integer overload excludes the upper bound, so death is 1 to 9.
			u.toyuser.death = UnityEngine.Random.Range(1,10);
			u.toyuser.enabledChara1 = ((int)npclist.sheets[0].list[j].c1base > 0) ? true : false;
			u.toyuser.enabledChara2 = ((int)npclist.sheets[0].list[j].c2base > 0) ? true : false;
			u.toyuser.enabledPet = ((int)npclist.sheets[0].list[j].pid > 0) ? true : false;

			u.toyuser.chara1.version = 30;
			u.toyuser.chara1.id = (int)npclist.sheets[0].list[j].c1base;
			u.toyuser.chara1.name = npclist.sheets[0].list[j].c1name;
			u.toyuser.chara1.sex = (int)npclist.sheets[0].list[j].c1sex;
			u.toyuser.chara1.grow = TamaChara.GetGrow(u.toyuser.chara1.id);
			u.toyuser.chara1.age = 1;
			u.toyuser.chara1.we = npclist.sheets[0].list[j].wend;
			u.toyuser.chara1.ws = "";
			u.toyuser.chara1.bm = 1;
			u.toyuser.chara1.bd = 1;
			u.toyuser.chara1.gene = 1;
			// twins on the first character mirrors whether a second character exists.
			u.toyuser.chara1.twins = u.toyuser.enabledChara2;
			u.toyuser.chara1.parts = new List<int>(){(int)npclist.sheets[0].list[j].c1base,(int)npclist.sheets[0].list[j].c1face,(int)npclist.sheets[0].list[j].c1head,(int)npclist.sheets[0].list[j].c1body};
			u.toyuser.chara1.palettes = new List<int>(){(int)npclist.sheets[0].list[j].c1color1,(int)npclist.sheets[0].list[j].c1color2,(int)npclist.sheets[0].list[j].c1color3};
			u.toyuser.chara1.accesory = 0;
			u.toyuser.chara1.pver = 0;

			if (u.toyuser.enabledChara2 == true) {
				u.toyuser.chara2.version = 30;
				u.toyuser.chara2.id = (int)npclist.sheets[0].list[j].c2base;
				u.toyuser.chara2.name = npclist.sheets[0].list[j].c2name;
				u.toyuser.chara2.sex = (int)npclist.sheets[0].list[j].c2sex;
				u.toyuser.chara2.grow = TamaChara.GetGrow(u.toyuser.chara1.id);
				u.toyuser.chara2.age = 1;
				u.toyuser.chara2.we = "";
				u.toyuser.chara2.ws = "";
				u.toyuser.chara2.bm = 1;
				u.toyuser.chara2.bd = 1;
				u.toyuser.chara2.gene = 1;
				u.toyuser.chara2.twins = true;
				u.toyuser.chara2.parts = new List<int>(){(int)npclist.sheets[0].list[j].c2base,(int)npclist.sheets[0].list[j].c2face,(int)npclist.sheets[0].list[j].c2head,(int)npclist.sheets[0].list[j].c2body};
				u.toyuser.chara2.palettes = new List<int>(){(int)npclist.sheets[0].list[j].c2color1,(int)npclist.sheets[0].list[j].c2color2,(int)npclist.sheets[0].list[j].c2color3};
				u.toyuser.chara2.accesory = 0;
				u.toyuser.chara2.pver = 0;
			}

			if (u.toyuser.enabledPet == true) {
				u.toyuser.pet.id = (int)npclist.sheets[0].list[j].pid;
				u.toyuser.pet.parts = new List<int>(){(int)npclist.sheets[0].list[j].pid,(int)npclist.sheets[0].list[j].pid};
				u.toyuser.pet.palettes = new List<int>(){(int)npclist.sheets[0].list[j].pcolor};
			}

			npcjsons.Add (u);
		}

		private IEnumerator readychara(){
			// Polls once per frame until the player character reports ready.
			while (true) {
				yield return null;
				if (tplayer.GetReady()) {
					break;
				}
			}
			yield return new WaitForSeconds(0.5f);
			cover.SetActive(false);
			ManagerObject.instance.sound.playBgm (5, true);
			yield return new WaitForSeconds(0.1f);
			// For MIX users the CheckMixTimer result is checked. A false result switches to Home.
			if (ManagerObject.instance.player.utype == UserType.MIX) {
				GameCall call = new GameCall ("CheckMixTimer", new object[]{false});
				call.AddListener((success, data) => {
					if(!(bool)data){
						ManagerObject.instance.view.change("Home",new object[]{});
					}
				});
				yield return manager.connect.send(call);
			}
			// ready() returns true only after the cover is gone and any timer check has been sent.
			mready = true;
		}

		private GameObject createtownuser(User user, string label, int index, float rx, float rz){
			GameObject newTownUser = Instantiate(TownUserPrefab, new Vector3(rx, 0, rz), Quaternion.identity) as GameObject;
			newTownUser.name = label+index;
			newTownUser.GetComponent<TownUser>().init(user);
			// worldPositionStays false keeps (rx, 0, rz) as the position relative to
			// TownUserParent.
			newTownUser.transform.SetParent (TownUserParent.transform, false);
			return newTownUser;
		}

		public void clickButton(string label){
			if (label == "party") {
				cb.autoEnterParty ();
			} else {
				OnCallDialog (label);
			}
		}

		public void chageScene(string label){
			manager.sound.playSe(11);
			// Sends ExitTown with the chosen label. No listener is attached here.
			GameCall call = new GameCall("ExitTown",new object[]{label});
			manager.connect.send(call);
		}

		private void onUserUpdate(){
			print ("Town:onUserUpdate");
		}




	}
}
