using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using PelroRex.Lib.Model;
using PelroRex.Lib.View;
using PelroRex.Lib.Events;
using PelroRex.Lib.Utils;
using MiniJSON;

namespace PelroRex.Lib.Net {
	/*
	 * 通信系の土台：呼び出しラベルと同名の処理を起動し、アセットの取得を受け持つ
	 */
	public class ConnectManagerDriver : MonoBehaviour, IConnector {
		[SerializeField] protected MixTimer mixTimer;
		protected IApiExecutable iapi;
		protected ISystemViewer isysview;
		protected IBLEConnecter mblecon;
		protected GameObject mTownEventTarget;

		// アセット一覧 [path, name, crc, hash, size(KB)]
		private List<string[]> massets = new List<string[]>();
		private AvatarResourceData? mavatar;

		private void Awake() {
			iapi = GetComponent<IApiExecutable>();
			isysview = GetComponent<ISystemViewer>();
			mblecon = GetComponent<IBLEConnecter>();
		}

		/// <summary>
		/// Starts the handler named by the call's label with the call; callers may yield on the
		/// returned Coroutine.
		/// </summary>
		public Coroutine send(GameCall call) {
			Debug.Log("ConnectManager.send:" + call.method + ":" + call.paramToString());
			return StartCoroutine(call.method, call);
		}

		// ================== アセット ==================

		/// <summary>
		/// Fetches the server's list of bundles (assets.json under abUrl).
		/// </summary>
		public IEnumerator init() {
			massets = new List<string[]>();
			using (UnityWebRequest www = UnityWebRequest.Get(ManagerObject.instance.abUrl + "assets.json")) {
				yield return www.SendWebRequest();
				if (www.error != null) {
					isysview.systemError("9", www.error);
					yield break;
				}
				var dictionary = (Dictionary<string, object>)Json.Deserialize(www.downloadHandler.text);
				foreach (var item in (List<object>)dictionary["assets"]) {
					var asset = (Dictionary<string, object>)item;
					massets.Add(new string[] { (string)asset["path"], (string)asset["name"], asset["crc"].ToString(), (string)asset["hash"], asset["size"].ToString() });
				}
			}
		}

		private static CachedAssetBundle cached(string[] asset) {
			return new CachedAssetBundle(asset[0], Hash128.Parse(asset[3]));
		}

		/// <summary>
		/// Bundles not yet cached: key the bundle path, value its name, CRC and hash.
		/// </summary>
		public Dictionary<string, string[]> getNewAssets() {
			Dictionary<string, string[]> list = new Dictionary<string, string[]>();
			foreach (string[] asset in massets) {
				if (!Caching.IsVersionCached(cached(asset))) {
					list.Add(asset[0], new string[] { asset[1], asset[2], asset[3] });
				}
			}
			return list;
		}

		/// <summary>
		/// Size of the bundles not yet cached, in KB.
		/// </summary>
		public int getNewSize() {
			int size = 0;
			foreach (string[] asset in massets) {
				if (!Caching.IsVersionCached(cached(asset))) {
					size += int.Parse(asset[4]);
				}
			}
			return size;
		}

		public List<string[]> getSeAssetNames() {
			return massets.FindAll(asset => asset[0].StartsWith("audio/se/"));
		}

		public List<string[]> getBgmAssetNames() {
			return massets.FindAll(asset => asset[0].StartsWith("audio/bgm/"));
		}

		/// <summary>
		/// Loads the avatar parts that AvatarBehaviour asks for: the id lists from avatarlist and
		/// each part's sprite from the avatar/sprites bundle (hair in two layers, _1 and _2).
		/// </summary>
		public IEnumerator preload() {
			AvatarResourceData data = JsonUtility.FromJson<AvatarResourceData>(((TextAsset)Resources.Load("avatarlist")).text);
			data.parts = new Dictionary<string, Sprite>();
			foreach (var sexlist in data.idlist) {
				for (int p = 0; p < sexlist.Count; p++) {
					foreach (int id in sexlist[p]) {
						string [] keys = (p == 2) ? new string[] { id + "_1", id + "_2" } : new string[] { id + string.Empty };
						foreach (string key in keys) {
							yield return GetData<Sprite>("avatar/sprites", key, (sp) => {
								data.parts[key] = (Sprite)sp;
							});
						}
					}
				}
			}
			mavatar = data;
		}

		/// <summary>
		/// Loads an asset from the bundle under abUrl (the cached copy when the list's version is
		/// cached); the callback gets null on failure.
		/// </summary>
		protected IEnumerator GetData<T>(string bundleKey, string assetKey, UnityAction<object> callback) where T : Object {
			string[] asset = massets.Find(a => a[0] == bundleKey);
			CachedAssetBundle cab = (asset != null) ? cached(asset) : new CachedAssetBundle(bundleKey, new Hash128());
			using (UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(ManagerObject.instance.abUrl + bundleKey, cab, 0)) {
				yield return www.SendWebRequest();
				AssetBundle bundle = (www.error == null) ? DownloadHandlerAssetBundle.GetContent(www) : null;
				if (bundle == null) {
					Debug.LogWarning("GetData failed:" + bundleKey + "/" + assetKey + ":" + www.error);
					callback(null);
					yield break;
				}
				callback(bundle.LoadAsset<T>(assetKey));
			}
		}

		private IEnumerator load<T>(GameCall call) where T : Object {
			object asset = null;
			yield return GetData<T>((string)call.parameter[0], (string)call.parameter[1], (data) => {
				asset = data;
			});
			call.Invoke(asset != null, asset);
		}

		protected IEnumerator GetAudioClip(GameCall call) { return load<AudioClip>(call); }
		protected IEnumerator GetTexture2D(GameCall call) { return load<Texture2D>(call); }
		protected IEnumerator GetTextAsset(GameCall call) { return load<TextAsset>(call); }
		protected IEnumerator GetSprite(GameCall call) { return load<Sprite>(call); }

		protected IEnumerator GetAvatarResource(GameCall call) {
			if (!mavatar.HasValue) {
				yield return preload();
			}
			call.Invoke(true, mavatar);
		}

		protected IEnumerator GetAvatarInfo(GameCall call) {
			if (!mavatar.HasValue) {
				yield return preload();
			}
			AvatarInfoData data = new AvatarInfoData();
			data.idlist = mavatar.Value.idlist;
			data.thumbs = new Dictionary<string, Sprite>();
			foreach (var sexlist in data.idlist) {
				foreach (var ids in sexlist) {
					foreach (int id in ids) {
						yield return GetData<Sprite>("avatar/thumbs", id + string.Empty, (sp) => {
							data.thumbs[id + string.Empty] = (Sprite)sp;
						});
					}
				}
			}
			call.Invoke(true, data);
		}

		// ================== 実績・プロフィール ==================

		/// <summary>
		/// The achievements (Resources achieves) the player has reached: each counts friends (kind
		/// 1), family trees (2), album characters (3) or profiles (4). Null when none is reached.
		/// </summary>
		protected IEnumerator GetAchieves(GameCall call) {
			Player player = ManagerObject.instance.player;
			int[] counts = { 0, player.friends1.Count + player.friends2.Count, player.ftrees.Count, player.calbums.Count, player.profiles.Count };
			List<AchieveData> list = new List<AchieveData>();
			var dictionary = (Dictionary<string, object>)Json.Deserialize(((TextAsset)Resources.Load("achieves")).text);
			foreach (var item in (List<object>)dictionary["achieves"]) {
				var achieve = (Dictionary<string, object>)item;
				int akind = (int)(long)achieve["akind"];
				if (counts[akind] >= (long)achieve["count"]) {
					AchieveData data = new AchieveData();
					data.aid = (int)(long)achieve["aid"];
					data.akind = akind;
					data.atitle = (string)achieve["atitle"];
					data.reward.kind = 2;
					data.reward.gpt = (int)(long)achieve["gpt"];
					list.Add(data);
				}
			}
			call.Invoke(true, list.Count > 0 ? list.ToArray() : null);
			yield break;
		}

		/// <summary>
		/// Each user keeps the other's profile: a profile already kept is replaced, a new one is
		/// added while there is room (maxProfiles). False when either had no room.
		/// </summary>
		protected IEnumerator ExchangeProfile(GameCall call) {
			return keepprofiles(call, true);
		}

		/// <summary>
		/// Replaces the profiles the two users already keep of each other; false when neither kept one.
		/// </summary>
		protected IEnumerator UpdateProfile(GameCall call) {
			return keepprofiles(call, false);
		}

		private IEnumerator keepprofiles(GameCall call, bool add) {
			User user1 = (User)call.parameter[0];
			User user2 = (User)call.parameter[1];
			bool kept1 = keepprofile(user1, user2, add);
			bool kept2 = keepprofile(user2, user1, add);
			call.Invoke(add ? kept1 && kept2 : kept1 || kept2);
			yield break;
		}

		private static bool keepprofile(User owner, User user, bool add) {
			int index = owner.profiles.FindIndex(u => u.id == user.id);
			if (index >= 0) {
				owner.profiles[index] = user;
				return true;
			}
			if (add && owner.profiles.Count < owner.maxProfiles) {
				owner.profiles.Add(user);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The answer to a proposal (player, its chara index, user, its chara index): yes when the
		/// user can marry (a toy user, MIX2, as at the party) and the two characters' sexes differ.
		/// </summary>
		protected IEnumerator GetPropose(GameCall call) {
			User user1 = (User)call.parameter[0];
			User user2 = (User)call.parameter[2];
			TamaChara chara1 = user1.GetCharaAt((int)call.parameter[1]);
			TamaChara chara2 = user2.GetCharaAt((int)call.parameter[3]);
			bool answer = user2.utype == UserType.MIX2 && chara1 != null && chara2 != null && chara1.sex != chara2.sex;
			call.Invoke(true, answer);
			yield break;
		}

		// ================== おもちゃ ==================

		/// <summary>
		/// Removes the toy at the list index from app.toys and saves the list.
		/// </summary>
		protected IEnumerator DeleteToy(GameCall call) {
			int nid = (int)call.parameter[0];
			ManagerObject.instance.app.toys.RemoveAt(nid);
			savetoy();
			call.Invoke(true);
			yield break;
		}

		/// <summary>
		/// Saves app.toys under "toyList" as Register reads it back.
		/// </summary>
		protected void savetoy() {
			PlayerPrefs.SetString("toyList", PlayerPrefsUtils.Serialize(ManagerObject.instance.app.toys));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The local sample visit (Resources visit_hutago1), used when a user's toy data can't be read.
		/// </summary>
		protected ToyUserJson testtujson() {
			return ByteManagement.GetToyUserJson(((TextAsset)Resources.Load("visit_hutago1")).bytes);
		}

		/// <summary>
		/// The local sample characters, used when a user's saved characters can't be read.
		/// </summary>
		protected SaveCharaJson testscjson() {
			ToyUserJson tjson = testtujson();
			SaveCharaJson scjson = new SaveCharaJson();
			scjson.enabledChara1 = tjson.enabledChara1;
			scjson.enabledChara2 = tjson.enabledChara2;
			scjson.enabledPet = tjson.enabledPet;
			scjson.chara1 = tjson.chara1;
			scjson.chara2 = tjson.chara2;
			scjson.pet = tjson.pet;
			return scjson;
		}

		// ================== 各処理（ConnectManagerで実装） ==================

		private IEnumerator none(GameCall call) {
			Debug.Log("ConnectManagerDriver." + call.method + ":" + call.paramToString());
			yield break;
		}

		protected virtual IEnumerator BLEKekkon(GameCall call) { return none(call); }
		protected virtual IEnumerator BLEGetToy(GameCall call) { return none(call); }
		protected virtual IEnumerator BLEGetChara(GameCall call) { return none(call); }
		protected virtual IEnumerator GetRoomInfo(GameCall call) { return none(call); }
		protected virtual IEnumerator BLEReturnToy(GameCall call) { return none(call); }
		protected virtual IEnumerator ResetToy(GameCall call) { return none(call); }
		protected virtual IEnumerator PassIn(GameCall call) { return none(call); }
		protected virtual IEnumerator EnterTown(GameCall call) { return none(call); }
		protected virtual IEnumerator PutStamp(GameCall call) { return none(call); }
		protected virtual IEnumerator ViewTownProfile(GameCall call) { return none(call); }
		protected virtual IEnumerator MoveTown(GameCall call) { return none(call); }
		protected virtual IEnumerator ExitTown(GameCall call) { return none(call); }
		protected virtual IEnumerator ReplyFriend(GameCall call) { return none(call); }
		protected virtual IEnumerator ApplyFriend(GameCall call) { return none(call); }
		protected virtual IEnumerator DeleteFriend(GameCall call) { return none(call); }
		protected virtual IEnumerator SearchFriend(GameCall call) { return none(call); }
		protected virtual IEnumerator GetFriendInfo(GameCall call) { return none(call); }
		protected virtual IEnumerator SetPapaMama(GameCall call) { return none(call); }
		protected virtual IEnumerator SaveRandomChara(GameCall call) { return none(call); }
		protected virtual IEnumerator SetBPlace(GameCall call) { return none(call); }
		protected virtual IEnumerator SetAvatar(GameCall call) { return none(call); }
		protected virtual IEnumerator GetRoomResult(GameCall call) { return none(call); }
		protected virtual IEnumerator GetHomeInfo(GameCall call) { return none(call); }
		protected virtual IEnumerator CheckMixTimer(GameCall call) { return none(call); }
	}
}
