/*
 * Implements the connection coroutines declared by ConnectManagerDriver: each takes a GameCall,
 * talks either to the toy over BLE through mblecon or to the server through iapi.exec, and answers
 * with call.Invoke(success, payload). Server requests are SendParam objects carrying a ConnectCode
 * in c plus the user id and login code. Replies are parsed with JsonUtility or MiniJSON and gated
 * by checkResult, which shows a system error on a nonzero ResultCode. State is shared through
 * ManagerObject.instance.app and .player. GetInit stores the user id and login code that later
 * requests send, and EnterTown starts the loopgettown poll that ExitTown stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using PelroRex.Lib.Model;
using PelroRex.Lib.View;
using PelroRex.Lib.Events;
using PelroRex.Lib.Utils;
using MiniJSON;

namespace PelroRex.Lib.Net {
	/*
	 * 管理通信系の処理
	 */
	public class ConnectManager : ConnectManagerDriver {
		// 認証時の通信を行うビュー
		public ViewManager viewm;
		/// <summary>
		/// Info HTML from the login reply; GetInit fills this and meihtml (the event info HTML),
		/// and GetHomeInfo hands both out later.
		/// </summary>
		protected string mihtml;
		protected string meihtml;

		// ================== Coroutine ==================

		// toy接続処理
		protected override IEnumerator BLEKekkon(GameCall call) {
			// The five parameters are, in order: pkind, the local user, its character index, the
			// partner user and the partner's character index; any other count fails at once.
			if (call.parameter.Length != 5) {
				call.Invoke(false, "parameter failed");
				yield break;
			}
			// 必要パラメータ取得
			int pkind = (int) call.parameter[0];
			User user1 = (User) call.parameter[1];
			int bkind1 = (int) call.parameter[2];
			User user2 = (User) call.parameter[3];
			int bkind2 = (int) call.parameter[4];
			string errmsg = null;
			// 接続toyのuuidを取得する
			int linkindex = ManagerObject.instance.player.linkToyId -1;
			ToyData linktoy = ManagerObject.instance.app.toys[linkindex];
			TamaChara uchara1 = user1.GetCharaAt(bkind1);
			TamaChara uchara2 = user2.GetCharaAt(bkind2);
			// 相手のアバター画像
			Texture2D avatarTex = null;
			ManagerObject.PutLog("createavatar", true);
			// The avatar and the character data sent to the toy both come from the partner, user2
			// (the character at bkind2).
			yield return createAvatarTexture(user2.avatar, (object tex)=> {
				avatarTex = (Texture2D) tex;
			});
			// 相手のキャラデータ
			ManagerObject.PutLog("createcharadata", true);
			byte[] charadata = null;
			yield return createCharaData(uchara2, (object data)=> {
				charadata = (byte[]) data;
			});
			// Only the local character's sex comes from user1; the partner's visit binary,
			// character bytes and avatar texture go with it. A failure message from kekkon is kept
			// in errmsg.
			yield return mblecon.kekkon(linktoy.uuid,uchara1.sex,pkind,bkind1,user2.binVisit,charadata,avatarTex, (bool success, object data) => {
				if (!success) {
					errmsg = (string)data;
				}
			});
			// A BLE failure is only logged; the caller gets the code 1 instead of the message,
			// while success is answered as (true, true).
			if (errmsg != null) {
				ManagerObject.PutLog(errmsg, true);
				call.Invoke(false, 1);
				yield break;
			}
			call.Invoke(true, true);
		}
		// アバター用テクスチャー作成
		private IEnumerator createAvatarTexture(TamaAvatar avatar, UnityAction<object> callback) {
			// 54*72 = 3888 pixels; each layer texture is copied by pixel index, so every layer
			// must have no more than this many pixels and the same layout.
			Color [] newpixels = new Color[54*72];
			int asex = avatar.sex;
			string [] keys = {
				avatar.hair + "_2",
				avatar.body + string.Empty,
				avatar.face + string.Empty,
				avatar.bottoms + string.Empty,
				avatar.tops + string.Empty,
				avatar.hair + "_1"
			};
			for (int a = 0; a < keys.Length; a++) {
				Sprite sprite = null;
				// Layers are fetched one after another from the avatar/sprites bundle; a missing
				// one raises system error "920" plus the layer index, e.g. "9203" for bottoms.
				yield return GetData<Sprite>("avatar/sprites",keys[a],(data)=> {
					if (data == null) {
						isysview.systemError("920"+a,"get data failed");
					} else {
						sprite = (Sprite) data;
					}
				});
				Color [] pixels = sprite.texture.GetPixels();
				int cnt = 0;
				// cnt advances on every pixel, so it always equals c; only pixels with nonzero
				// alpha are written, leaving the earlier layer visible through transparent areas.
				for (int c = 0; c < pixels.Length; c++) {
					if (pixels[c].a != 0f) {
						newpixels[cnt] = pixels[c];
					}
					cnt++;
				}
			}
			// Point filtering keeps the small pixel art sharp when scaled; Apply uploads the
			// pixels before the texture goes to the callback.
			Texture2D texture = new Texture2D(54,72,TextureFormat.ARGB32,false);
			texture.filterMode = FilterMode.Point;
			texture.SetPixels(newpixels);
			texture.Apply();
			callback(texture);
		}

		// キャラデータ作成
		private IEnumerator createCharaData(TamaChara chara, UnityAction<object> callback) {
			byte[] cdata = new byte[32768];
			string abkey = "chara/bin/00_start";
			string assetkey ="00CharSet_Offset_Tbl";
			int offset = 0;
			// Row a is the part (chara.parts[a]) and column b the asset kind (Offset, Tbl, Char);
			// e.g. part 1's Tbl asset lands at byte 484. BlockCopy throws if an asset would run
			// past the end of the block.
			int [,] offsets = new int[,]{{16,256,1024},{72,484,14416},{148,488,21248},{192,500,29184}};
			TextAsset tasset = null;
			byte[] buffer = null;
			// 開始パック
			yield return GetData<TextAsset>(abkey, assetkey,(data)=> {
				if (data == null) {
					isysview.systemError("9100","get data failed");
				} else {
					tasset = (TextAsset) data;
				}
			});
			buffer = tasset.bytes;
			Buffer.BlockCopy(buffer,0,cdata,offset,buffer.Length);
			// offset only places the start pack; the part assets use the table, not this running
			// offset.
			offset += buffer.Length;
			// キャラ顔
			string [] fids = { "Offset", "Tbl", "Char" };
			string [] eids = { "B", "M", "A", "K" };
			for (int a = 0; a < 4; a++) {
				// Worked example: part number 12 at a = 0 gives bundle "chara/bin/c0012" and asset
				// keys "01c0012_Offset_B", "05c0012_Tbl_B" and "09c0012_Char_B"; a = 1 uses
				// prefixes 02, 06, 10 and suffix M.
				string pid = string.Format("{0:0000}",chara.parts[a]);
				abkey = "chara/bin/c"+pid;
				Debug.Log("abkey="+abkey);
				string [] ppids = { string.Format("{0:00}",a+1), string.Format("{0:00}",a+5), string.Format("{0:00}",a+9) };
				for (int b = 0; b < 3; b++) {
					assetkey = ppids[b] +"c"+pid +"_"+fids[b]+"_"+eids[a];
					Debug.Log("assetkey="+assetkey);
					Debug.Log("offset="+offsets[a,b]);
					yield return GetData<TextAsset>(abkey, assetkey, (data)=> {
						if (data == null) {
							// The error code carries both loop indexes, e.g. "9112" for part 1,
							// asset 2.
							isysview.systemError("91"+a+""+b,"get data failed");
						} else {
							tasset = (TextAsset) data;
						}
					});
					buffer = tasset.bytes;
					Buffer.BlockCopy(buffer,0,cdata,offsets[a,b],buffer.Length);
				}
			}
			callback(cdata);
		}

		// toy受け取り処理
		protected override IEnumerator BLEGetToy(GameCall call) {
			string errmsg = null;
			List<PeripheralJson> periJsons = null;
			yield return mblecon.scan((bool success,object data)=> {
				if (!success) {
					errmsg = (string) data;
				} else {
					periJsons = (List<PeripheralJson>) data;
				}
			});
			if (errmsg != null) {
				call.Invoke(false, errmsg);
				yield break;
			}
			// A successful scan that returns no list is a failure too, as is an empty list.
			if (periJsons == null) {
				call.Invoke(false, "return data failed");
				yield break;
			}
			if (periJsons.Count == 0) {
				call.Invoke(false, "no find toy");
				yield break;
			}
			// 新規toy接続かどうかの判定を行う
			bool newflag = true;
			// The loop does not stop at a match; any match clears newflag.
			for (int a = 0; a < ManagerObject.instance.app.toys.Count; a++) {
				if (ManagerObject.instance.app.toys[a].uuid == periJsons[0].uuid) {
					newflag = false;
				}
			}
			// At most three toys are kept: a new toy is refused with "maxtoy" once three are
			// stored, while a known toy can still reconnect.
			if (newflag && ManagerObject.instance.app.toys.Count >= 3) {
				call.Invoke(false, "maxtoy");
				yield break;
			}
			// 検索したtoyの一つ目を返す仕様となっている
			PeripheralJson json = periJsons[0];
			call.Invoke(true, new object[] { newflag, json });
		}

		// 来訪データ受け取り処理
		protected override IEnumerator BLEGetChara(GameCall call) {
			PeripheralJson perijson = (PeripheralJson) call.parameter[0];
			string errmsg = null;
			byte [] bindata = null;
			yield return mblecon.visit(perijson.uuid,(bool success, object data)=> {
				if (!success) {
					errmsg = (string) data;
				} else {
					bindata = (byte[]) data;
				}
			});
			if (errmsg != null) {
				call.Invoke(false, errmsg);
				yield break;
			}
			if (bindata == null) {
				call.Invoke(false, "get data failed");
				yield break;
			}
			// toyレベル
			SendParam param = new SendParam();
			// The raw visit bytes are sent base64url-encoded in d, with kind BASE.
			param.c = (int) ConnectCode.c43;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.k = (int) UserKind.BASE;
			param.d = ByteManagement.Bin2Base64url(bindata);
			string getjson = null;
			// iapi.exec calls back with (ok, body); on failure it shows system error "9" and
			// getjson stays null.
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			UpdateProfileJson uucjson = JsonUtility.FromJson<UpdateProfileJson>(getjson);
			if (!checkResult(param.c,uucjson.ResultCode)) {
				yield break;
			}
			if (uucjson.ResultDetail != 0) {
				isysview.systemError(param.c,0,uucjson.ResultDetail);
				yield break;
			}
			// 家庭ツリー
			param = new SendParam();
			param.c = (int) ConnectCode.c46;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			UpdateVisitJson uvjson = JsonUtility.FromJson<UpdateVisitJson>(getjson);
			if (!checkResult(param.c,uvjson.ResultCode)) {
				yield break;
			}
			// CharaData is decoded in the toy user format and replaces the player's data; the
			// profile fields come from the earlier c43 reply, not this one.
			ToyUserJson tujson = ByteManagement.GetToyUserJson(uvjson.CharaData);
			ManagerObject.instance.player.init(tujson);
			ManagerObject.PutLog("updated user type:MIX2",true);
			ManagerObject.instance.player.utype = UserType.MIX2;
			User user = ManagerObject.instance.player;
			uinitprofile(uucjson.UserCode,uucjson.ProfileAddressCode,uucjson.ProfileAvatarData,ref user);
			ManagerObject.PutLog("uname:"+tujson.nickname+",c1name="+tujson.chara1.name+",c2name="+tujson.chara2.name,true);
			// toy情報保存
			List<ToyData> toyList = ManagerObject.instance.app.toys;
			int index = -1;
			// Finds the stored entry for this toy; without a break the last match wins.
			for (int a = 0; a < toyList.Count; a++) {
				if (toyList[a].uuid == perijson.uuid) {
					index = a;
				}
			}
			ToyData toydata;
			if (index < 0) {
				toydata = new ToyData();
				// The title puts the trimmed nickname, "の" and the first character's name on
				// separate lines, e.g. "N\nの\nC1", plus a line for the second character when it is
				// enabled.
				toydata.title = tujson.nickname.Trim()+"\nの\n"+tujson.chara1.name.Trim();
				if (tujson.enabledChara2) {
					toydata.title += "\n"+ tujson.chara2.name.Trim();
				}
				// Ids are one-based: with two toys stored, the new toy gets id 3 and linkToyId 3,
				// which BLEKekkon turns back into index 2.
				toydata.id = toyList.Count +1;
				toydata.uuid = perijson.uuid;
				ManagerObject.instance.app.toys.Add(toydata);
				// 新規接続・・・toyリストの数値をtoyドアに使用する
				ManagerObject.instance.player.linkToyId = toydata.id;
			} else {
				toydata = ManagerObject.instance.app.toys[index];
				toydata.title = tujson.nickname.Trim()+"\nの\n"+tujson.chara1.name.Trim();
				if (tujson.enabledChara2) {
					toydata.title += "\n"+ tujson.chara2.name.Trim();
				}
				// Writing toydata back keeps the change whether ToyData is a class or a struct.
				ManagerObject.instance.app.toys[index] = toydata;
				// 再接続・・・toyリストの数値＋1を引いた数値をtoyドアに使用する
				ManagerObject.instance.player.linkToyId = index+1;
			}
			ManagerObject.PutLog("toy["+toydata.id+"] title="+toydata.title,true);
			// savetoy runs before the two follow-up requests, so their failure cannot keep it from
			// running.
			savetoy();
			// ファミリーツリー取得
			yield return getfamilytree();
			// 親子アルバム取得
			yield return getcharaalbum();
			call.Invoke(true,true);
		}
		// ファミリーツリー取得
		private IEnumerator getfamilytree() {
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c21;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.k = (int) UserKind.BASE;
			param.i = "0";
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
			if (!checkResult(dictionary)) {
				yield break;
			}
			// ResultDetail is read through GetIntFJ, which takes it as a number or a numeric
			// string.
			int detailcode = GetIntFJ(dictionary, "ResultDetail");
			if (detailcode != 0) {
				isysview.systemError(param.c,0,detailcode);
				yield break;
			}
			List<FamilyTree> flist = new List<FamilyTree>();
			if (dictionary["FamilyTree"] is Dictionary<string, object>) {
				var growthList = (Dictionary<string, object>)dictionary["FamilyTree"];
				foreach(var key in growthList.Keys) {
					var growthData = (Dictionary<string, object>)growthList[key];
					FamilyTree ftree = new FamilyTree();
					ftree.init(growthData);
					flist.Add(ftree);
				}
			}
			ManagerObject.instance.player.ftrees = flist;
		}
		// 親子アルバム取得
		private IEnumerator getcharaalbum() {
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c20;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.k = (int) UserKind.BASE;
			param.i = "0";
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
			if (!checkResult(dictionary)) {
				yield break;
			}
			int detailcode = GetIntFJ(dictionary, "ResultDetail");
			if (detailcode != 0) {
				isysview.systemError(param.c,0,detailcode);
				yield break;
			}
			List<TamaChara> alist = new List<TamaChara>();
			if (dictionary["GrowthList"] is Dictionary<string, object>) {
				var growthList = (Dictionary<string, object>)dictionary["GrowthList"];
				foreach(var key in growthList.Keys) {
					var growthData = (Dictionary<string, object>)growthList[key];
					ToyUserJson tuser = ByteManagement.GetToyUserJson((string)growthData["toy_ble"]);
					TamaChara chara = new TamaChara(tuser.chara1.id);
					chara.init(tuser.chara1);
					alist.Add(chara);
				}
			}
			ManagerObject.instance.player.calbums = alist;
		}

		// 広場情報取得
		protected override IEnumerator GetRoomInfo(GameCall call) {
			int bflag = 0;
			// The flag is used only when exactly one parameter is given; otherwise it stays 0.
			if (call.parameter != null && call.parameter.Length == 1) {
				bflag = (int) call.parameter[0];
			}
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c15;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.g = ManagerObject.instance.player.chara1.sex;
			param.f = bflag;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			PartyEntryJson resjson = JsonUtility.FromJson<PartyEntryJson>(getjson);
			if (!checkResult(param.c,resjson.ResultCode)) {
				yield break;
			}
			if (resjson.ResultDetail != 0) {
				isysview.systemError(param.c,0,resjson.ResultDetail);
				yield break;
			}
			// Started as its own coroutine and not awaited, so whoever waits on GetRoomInfo
			// resumes before the party is known.
			base.StartCoroutine(checkentry(call));
		}
		// 広場入場チェック
		private IEnumerator checkentry(GameCall call) {
			while (true) {
				yield return new WaitForSeconds(1f);
				SendParam param = new SendParam();
				param.c = (int) ConnectCode.c16;
				param.u = ManagerObject.instance.app.userId;
				param.z = ManagerObject.instance.app.loginCode;
				string getjson = null;
				yield return iapi.exec(param,(bool ret, string res)=> {
					if (ret) {
						getjson = res;
					} else {
						isysview.systemError("9", res);
					}
				});
				Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
				Debug.Log(getjson);
				if (!checkResult(dictionary)) {
					yield break;
				}
				int detailcode = GetIntFJ(dictionary, "ResultDetail");
				if (detailcode != 0) {
					isysview.systemError(param.c,0,detailcode);
					yield break;
				}
				int wtime = GetIntFJ(dictionary, "WaitTime");
				if (wtime == 0) {
					// MiniJSON returns JSON objects as Dictionary<string, object>, so
					// PartyMemberList must be an object here, not an array.
					var members = (Dictionary<string, object>)dictionary["PartyMemberList"];
					PartyData pdata = new PartyData();
					pdata.roomId = 1;
					pdata.eventId = 0;
					pdata.playerIndex = 0;
					pdata.members = new List<PartyMember>();
					for (int c =0; c < 8; c++) {
						pdata.members.Add(new PartyMember());
					}
					// mc and fc are the next free male and female slots, starting at 0 and 4.
					int mc = 0, fc = 4;
					foreach(var key in members.Keys) {
						var member = (Dictionary<string, object>)members[key];
						PartyMember pmember = new PartyMember();
						int userid = GetIntFJ(member, "party_uid");
						// For the local player the shared player object itself goes into the slot,
						// and playerIndex is the slot it is about to take; e.g. with one male
						// already placed, a male player gets index 1.
						if (ManagerObject.instance.player.id == userid) {
							pmember.user = ManagerObject.instance.player;
							if (pmember.user.chara1.sex == 0) {
								pdata.playerIndex = mc;
							} else {
								pdata.playerIndex = fc;
							}
							if (pmember.user.utype == UserType.MIX2) {
								pmember.canMarried = true;
							}
						} else {
							pmember.user = new User(userid);
							pmember.user.utype = (UserType)GetIntFJ(member, "party_user_kind");
							if (pmember.user.utype == UserType.MIX2) {
								pmember.canMarried = true;
							}
						}
						pmember.ch_sex = GetIntFJ(member,"party_gender");
						pmember.index = GetIntFJ(member,"party_twins_flag");
						// uinitchara then overwrites the user's characters, including chara1,
						// whose sex picks the slot below and replaces the server's party_gender.
						pmember.toyKey = (string)member["party_toy_key"];
						// 詳細準備
						uinitchara(pmember.toyKey,(string)member["party_chara_data"],ref pmember.user);
						// sex に関しては、利用者の顔データを見るようにする
						if (pmember.user.chara1.sex == 0) {
							pmember.ch_sex = 0;
							pdata.members[mc++] = pmember;
						} else {
							pmember.ch_sex = 1;
							pdata.members[fc++] = pmember;
						}
					}
					// とりあえずOS内のNPCを利用する
					int cnt = 0;
					// Empty male slots get NPCs npc01–npc05 (Range(1,6) yields 1 to 5) and female
					// slots npc06–npc10; rlist is shared, so no NPC appears twice. E.g. mc = 2
					// fills slots 2 and 3 with two different keys such as "visitnpc/npc04".
					List<int> rlist = new List<int>();
					// 男
					for (int c = mc; c < 4; c++) {
						int rid = 0;
						do {
							rid = UnityEngine.Random.Range(1,6);
						} while (rlist.Contains(rid));
						rlist.Add(rid);
						string key = string.Format("visitnpc/npc{0:00}",rid);
						ManagerObject.PutLog("pm set npc:"+key,true);
						TextAsset tasset = Resources.Load<TextAsset>(key);
						ToyUserJson tuser = ByteManagement.GetToyUserJson(tasset.bytes);
						PartyMember pmember = new PartyMember();
						// NPC user ids are 90000 plus a counter for male slots and 91000 plus a
						// counter for female slots, so they differ within one party.
						pmember.user = new User(90000+ cnt);
						pmember.user.init(tuser);
						pmember.user.ukind = UserKind.NPC;
						pmember.user.utype = UserType.MIX2;
						pmember.ch_sex = 0;
						pmember.canMarried = true;
						pdata.members[c] = pmember;
						cnt++;
					}
					cnt = 0;
					// 女
					for (int c = fc; c < 8; c++) {
						int rid = 0;
						do {
							rid = UnityEngine.Random.Range(6,11);
						} while (rlist.Contains(rid));
						rlist.Add(rid);
						string key = string.Format("visitnpc/npc{0:00}",rid);
						ManagerObject.PutLog("pm set npc:"+key,true);
						TextAsset tasset = Resources.Load<TextAsset>(key);
						ToyUserJson tuser = ByteManagement.GetToyUserJson(tasset.bytes);
						PartyMember pmember = new PartyMember();
						pmember.user = new User(91000+ cnt);
						pmember.user.init(tuser);
						pmember.user.ukind = UserKind.NPC;
						pmember.user.utype = UserType.MIX2;
						pmember.ch_sex = 1;
						pmember.canMarried = true;
						pdata.members[c] = pmember;
						cnt++;
					}
					call.Invoke(true, pdata);
					yield break;
				}
			}
		}
		// 整数値取得の補正
		private int GetIntFJ(Dictionary<string, object> dictionary, string key) {
			if (dictionary[key] is string) {
				return int.Parse((string)dictionary[key]);
			} else {
				return (int) (long) dictionary[key];
			}
		}

		// ここまでがログイン時

		// ============================================

		// ここから通常親子時

		// toy返却処理
		protected override IEnumerator BLEReturnToy(GameCall call) {
			// 選択されているtoyのuuidを取得する
			int index = ManagerObject.instance.player.linkToyId -1;
			int cnt = ManagerObject.instance.app.toys.Count;
			if (index < 0) {
				Debug.LogError("link toy id none",this);
			} else if (cnt <= index) {
				Debug.LogError("toy list count("+cnt+") <= index("+index+")",this);
			}
			// Sends the player's own avatar to the linked toy (backhome), then clears the app-side
			// character data on the server through resetcharadata.
			string uuid = ManagerObject.instance.app.toys[index].uuid;
			string errmsg = null;
			Texture2D avatarTex = null;
			User user = ManagerObject.instance.player;
			// アバター文字列取得
			yield return createAvatarTexture(user.avatar,(object tex)=> {
				avatarTex = (Texture2D) tex;
			});
			yield return mblecon.backhome(uuid,avatarTex,(bool success, object data)=> {
				if (!success) {
					errmsg = (string)data;
				}
			});
			if (errmsg != null) {
				call.Invoke(false,errmsg);
				yield break;
			}
			// chara1 and chara2 are read before resetcharadata, which calls player.resetToy and
			// reloads the profile, so the caller gets the characters the player had before the
			// reset.
			TamaChara chara1 = ManagerObject.instance.player.chara1;
			TamaChara chara2 = ManagerObject.instance.player.chara2;
			// アプリ側のキャラ情報を削除する
			yield return resetcharadata();
			call.Invoke(true,new object[]{chara1,chara2});
		}
		// マッチングモードの終了
		protected override IEnumerator ResetToy(GameCall call) {
			// The level-2 wait screen brackets the reset; call is answered before it is hidden.
			if (viewm != null) {
				yield return viewm.viewWait(2,true);
			}
			// アプリ側のキャラ情報を削除する
			yield return resetcharadata();
			// The mix timer started by PassIn is stopped only while active, and its object is
			// hidden in either case.
			if (mixTimer.gameObject.activeSelf) {
				mixTimer.stopCount();
			}
			mixTimer.gameObject.SetActive(false);
			call.Invoke(true);
			if (viewm != null) {
				yield return viewm.viewWait(2,false);
			}
		}
		/// <summary>
		/// Has the server (c44) store an empty character payload with kind GEST, then marks the
		/// player GEST, resets its toy data and reloads the profile from the reply. Used when a toy
		/// is returned, when the match mode ends, when the mix timer runs out, at login and when
		/// coming home from Marriage.
		/// </summary>
		private IEnumerator resetcharadata() {
			// toyレベル
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c44;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.k = (int) UserType.GEST;
			param.d = string.Empty;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			UpdateProfileJson uucjson = JsonUtility.FromJson<UpdateProfileJson>(getjson);
			if (!checkResult(param.c,uucjson.ResultCode)) {
				yield break;
			}
			if (uucjson.ResultDetail != 0) {
				isysview.systemError(param.c,0,uucjson.ResultDetail);
				yield break;
			}
			ManagerObject.PutLog("updated user type:GEST",true);
			ManagerObject.instance.player.utype = UserType.GEST;
			ManagerObject.PutLog("reset toy",true);
			ManagerObject.instance.player.resetToy();
			User user = ManagerObject.instance.player;
			uinitprofile(uucjson.UserCode,uucjson.ProfileAddressCode,uucjson.ProfileAvatarData,ref user);
		}
		// 交換暦語句返却
		protected override IEnumerator PassIn(GameCall call) {
			// Checks a pass phrase, asks the server for the matching mixed character (c36) and, on
			// a match, makes it the player's chara1 as a MIX user, saves it and starts the mix
			// timer. A mismatch is answered with "passward missmatch"; characters outside the
			// allowed set fail before any request.
			if (viewm != null) {
				yield return viewm.viewWait(2,true);
			}
			// Waits one frame after the wait screen is requested.
			yield return null;
			string passcode = (string) call.parameter[0];
			int comp;
			// パス入力文字が漢字が際どい
			string ids = "２３４５６７８９ＡＢＣＤＥＦＧＨＪＫＬＭＮＰＱＲＳＴＵＶＷＸＹＺあいうえおかきくけこさしすせそた"+
			"ちつてとなにぬねのはひふほまみむめもやゆよらるれろわをんアイウエオカキクケコサスセタチテトナニヌネノハヒフホマ"+
			"ミムメモヤユヨラルレロワヲガギグゲゴザズゼダドバビ";
			// Each character must appear in ids; an empty passcode passes this loop and is sent as
			// is.
			for (int a = 0; a < passcode.Length; a++) {
				comp = ids.IndexOf(passcode.Substring(a,1));
				if (comp < 0) {
					call.Invoke(false,"passward failed character");
					if (viewm != null) {
						yield return viewm.viewWait(2,false);
					}
					yield break;
				}
			}
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c36;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.w = passcode;
			param.p = 0;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			PassInResultJson pinjson = JsonUtility.FromJson<PassInResultJson>(getjson);
			if (!checkResult(param.c,pinjson.ResultCode)) {
				yield break;
			}
			if (pinjson.ResultDetail != 0) {
				call.Invoke(false, "passward missmatch");
			} else {
				ManagerObject.instance.player.utype = UserType.MIX;
				CharaJson cjson = new CharaJson();
				// MixChara.ver maps to a character version: 0→10, 1→15, 2→17, 4→20, 8→21, any
				// other value→10. E.g. ver 4 gives version 20.
				int csex = pinjson.MixChara.ver;
				if (csex == 0) {
					cjson.version = 10;
				} else if (csex == 1) {
					cjson.version = 15;
				} else if (csex == 2) {
					cjson.version = 17;
				} else if (csex == 4) {
					cjson.version = 20;
				} else if (csex == 8) {
					cjson.version = 21;
				} else {
					cjson.version = 10;
				}
				// @base is both the character id and the first part, and grow is derived from it.
				cjson.id = pinjson.MixChara.@base;
				cjson.name = ByteManagement.GetTamagoMoji(pinjson.MixChara.chara_name);
				cjson.grow = ByteManagement.GetCharaGrow(pinjson.MixChara.@base);
				cjson.sex = pinjson.MixChara.gender;
				// 6b変更　head ⇒ head + eye
				cjson.parts = new List<int> {
					pinjson.MixChara.@base,
					pinjson.MixChara.eye,
					pinjson.MixChara.head,
					pinjson.MixChara.body
				};
				int pc2id = 0;
				// The second palette depends on the head colour id for this version and id: when
				// it is 1 the slot repeats pallet2, otherwise pallet1; e.g. pallet1 = 3, pallet2 =
				// 7 and cid 1 give {3, 7, 7}.
				int cid = CharaManagement.getHeadColorId(cjson.version,cjson.id);
				if (cid == 1) {
					pc2id = pinjson.MixChara.pallet2;
				} else {
					pc2id= pinjson.MixChara.pallet1;
				}
				cjson.palettes = new List<int> {
					pinjson.MixChara.pallet1,
					pc2id,
					pinjson.MixChara.pallet2
				};
				ManagerObject.instance.player.chara1 = new TamaChara(cjson.id);
				ManagerObject.instance.player.chara1.init(cjson);
				// ここでもキャラ情報保存処理を行う
				yield return savecharadata(UserType.MIX);
				if (mixTimer != null) {
					mixTimer.gameObject.SetActive(true);
					// CountStart(300) starts the countdown that CheckMixTimer checks; once it
					// reaches zero there, the character is reset to GEST.
					mixTimer.CountStart(300);
				}
				call.Invoke(true);
			}
			if (viewm != null) {
				yield return viewm.viewWait(2,false);
			}
		}
		// キャラ情報保存
		private IEnumerator savecharadata(UserType type) {
			yield return new WaitForSeconds(1f);
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c44;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.k = (int) type;
			User user = ManagerObject.instance.player;
			SaveCharaJson scjson = new SaveCharaJson();
			if (user.chara1 != null && !user.chara1.isGest) {
				scjson.enabledChara1 = true;
				scjson.chara1 = user.chara1.toJson();
			}
			if (user.chara2 != null && !user.chara2.isGest) {
				scjson.enabledChara2 = true;
				scjson.chara2 = user.chara2.toJson();
			}
			if (user.pet != null) {
				scjson.enabledPet = true;
				scjson.pet = user.pet.toJson();
			}
			string savestr = PlayerPrefsUtils.SerializeBase64url<SaveCharaJson>(scjson);
			param.d = savestr;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			UpdateProfileJson uucjson = JsonUtility.FromJson<UpdateProfileJson>(getjson);
			if (!checkResult(param.c,uucjson.ResultCode)) {
				yield break;
			}
			if (uucjson.ResultDetail != 0) {
				isysview.systemError(param.c,0,uucjson.ResultDetail);
				yield break;
			}
			ManagerObject.PutLog("updated user kind:"+type,true);
			User refuser = ManagerObject.instance.player;
			uinitprofile(uucjson.UserCode,uucjson.ProfileAddressCode,uucjson.ProfileAvatarData,ref refuser);
		}

		// ---------------------------------
		// 以下に広場到着後の処理

		/**
		 * c確認をする
		 */
		private bool checkResult(Dictionary<string, object> dictionary) {
			// This overload unboxes c and ResultCode as long, so unlike GetIntFJ it needs both as
			// JSON numbers; a string value throws InvalidCastException.
			return checkResult(
				(int) (long) dictionary["c"],
				(int) (long) dictionary["ResultCode"]
			);
		}
		/// <summary>
		/// ResultCode 0 is success; any other value shows a system error for request c and returns
		/// false, and the caller then stops.
		/// </summary>
		private bool checkResult(int c, int result) {
			bool retValue = false;
			if (result != 0) {
				isysview.systemError(c,result);
			} else {
				retValue = true;
			}
			return retValue;
		}
		// タウンモードへ進入処理
		protected override IEnumerator EnterTown(GameCall call) {
			// Stores the GameObject that will receive town events, loads the town (c13) and
			// answers with [entrance actions, PartyAsset], after starting loopgettown, which polls
			// while that target is set.
			mTownEventTarget = (GameObject) call.parameter[0];
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c13;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
			ManagerObject.PutLog("ResultCode:"+dictionary["ResultCode"]+",PartyAsset:"+dictionary["PartyAsset"],true);
			if (!checkResult(dictionary)) {
				yield break;
			}
			List<TownActionData> adlist = new List<TownActionData>();
			if (dictionary["CastList"] is Dictionary<string, object>) {
				var actions = (Dictionary<string, object>)dictionary["CastList"];
				setcastlist(actions,ref adlist);
			}
			string partyAsset = (string)dictionary["PartyAsset"];
			// debugCode is a bit mask: when the TOWNASSET bit is set, the asset name becomes
			// "debug".
			if ((ManagerObject.instance.app.debugCode & (int)DebugFlag.TOWNASSET) == (int)DebugFlag.TOWNASSET) {
				partyAsset = "debug";
			}
			// Started by name so ExitTown can stop it with StopCoroutine("loopgettown"); Unity
			// stops a coroutine by name only if it was started by name.
			base.StartCoroutine("loopgettown");
			call.Invoke(true,new object[]{adlist,partyAsset});
		}
		/// <summary>
		/// Adds one TownActionData per cast entry of kind ENTRANCE, with castId from cast_id and a
		/// User built from the entry as data; other kinds are skipped.
		/// </summary>
		private void setcastlist(Dictionary<string, object> castList, ref List<TownActionData> list) {
			foreach (string key in castList.Keys) {
				Dictionary<string, object> cdata = (Dictionary<string, object>)castList[key];
				ManagerObject.PutLog("cast_id="+cdata["cast_id"]+",cast_kind="+cdata["cast_kind"]+",cast_uid="+cdata["cast_uid"]+",cast_user_kind="+cdata["cast_user_kind"],true);
				int kind = GetIntFJ(cdata, "cast_kind");
				// 21a create目的取得になるのでここでは入門者登場以外除外としておく
				if (kind != (int)EventType.ENTRANCE) {
					continue;
				}
				TownActionData tadata = new TownActionData();
				tadata.castId = GetIntFJ(cdata, "cast_id");
				tadata.actionId = kind;
				settownuser(cdata,ref tadata);
				list.Add(tadata);
			}
		}
		// スタンプデータを送る（スタンプを押した人が送る）
		protected override IEnumerator PutStamp(GameCall call) {
			// After a 0.2 s delay, sends the stamp with the StampData serialised to base64url in
			// d.
			yield return new WaitForSeconds(0.2f);
			StampData sdata = (StampData) call.parameter[0];
			string savestr = PlayerPrefsUtils.SerializeBase64url<StampData>(sdata);
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c14;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			// On c14 the action in a selects the operation: "0" polls events, "1" moves, "2" exits
			// and "3" sends a stamp.
			param.a = "3";
			param.d = savestr;
			param.o = 0;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9",res);
				}
			});
			Debug.Log(getjson);
			Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
			if (!checkResult(dictionary)) {
				yield break;
			}
			call.Invoke(true);
		}
		/// <summary>
		/// Builds a User from cast_uid and cast_user_kind and fills its characters from
		/// cast_toy_key and cast_data; the kind is set first because uinitchara picks its decoder
		/// from it.
		/// </summary>
		private void settownuser(Dictionary<string, object> cdata,ref TownActionData tadata) {
			User user = new User(GetIntFJ(cdata,"cast_uid"));
			user.utype = (UserType)GetIntFJ(cdata,"cast_user_kind");
			uinitchara((string)cdata["cast_toy_key"],(string)cdata["cast_data"],ref user);
			tadata.data = user;
		}
		// タウンの場合
		protected override IEnumerator ViewTownProfile(GameCall call) {
			// Opens the Profile_town view for a user at the given depth, first fetching address
			// and avatar (c47) when the user has no avatar yet. For MIX2 users the toy key goes in
			// i, for others "0".
			if (viewm != null) {
				yield return viewm.viewWait(2,true);
			}
			User user = (User)call.parameter[0];
			int depth = (int) call.parameter[1];
			// すでに詳細データがある場合はそのまま実行する
			if (user.avatar != null) {
				ManagerObject.instance.view.add("Profile_town",new object[]{user,depth});
			} else {
				SendParam param = new SendParam();
				param.c = (int) ConnectCode.c47;
				param.u = ManagerObject.instance.app.userId;
				param.z = ManagerObject.instance.app.loginCode;
				param.o = user.id;
				param.k = (int)user.utype;
				param.i = user.utype == UserType.MIX2 ? user.toyKey : "0";
				string getjson = null;
				yield return iapi.exec(param,(bool ret, string res)=> {
					if (ret) {
						getjson = res;
					} else {
						isysview.systemError("9", res);
					}
				});
				Debug.Log(getjson);
				TownProfileJson pjson = JsonUtility.FromJson<TownProfileJson>(getjson);
				if (!checkResult(param.c,pjson.ResultCode)) {
					yield break;
				}
				// The user code comes from the user itself; c47 supplies only address and avatar.
				uinitprofile(user.code,pjson.ProfileAddressCode,pjson.ProfileAvatarData,ref user);
				ManagerObject.instance.view.add("Profile_town",new object[]{user,depth});
			}
		}
		/// <summary>
		/// Both overloads decode base64url cast_data into StampData and store it as the action
		/// data; one reads it from a MiniJSON object, the other from a CastListData.
		/// </summary>
		private void setstampdata(Dictionary<string, object> cdata,ref TownActionData tadata) {
			StampData sdata = PlayerPrefsUtils.DeserializeBase64url<StampData>((string)cdata["cast_data"]);
			tadata.data = sdata;
		}
		private void setstampdata(CastListData clist, ref TownActionData tadata) {
			StampData sdata = PlayerPrefsUtils.DeserializeBase64url<StampData>(clist.cast_data);
			tadata.data = sdata;
		}
		protected override IEnumerator MoveTown(GameCall call) {
			// Moves to another user's town (c14 action "1" with the user id in o), collects its
			// entrance actions, then reloads the town with c13 for PartyAsset. ERR_FRIEND shows a
			// system error, while ERR_FRIEND2 and ERR_FRIEND3 are answered as "nofriend" and
			// "townmax".
			if (viewm != null) {
				yield return viewm.viewWait(2,true);
			}
			int user_id = (int)call.parameter[0];
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c14;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.a = "1";
			param.d = string.Empty;
			param.o = user_id;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
			if (!checkResult(dictionary)) {
				yield break;
			}
			int dnum = GetIntFJ(dictionary,"ResultDetail");
			if (dnum == (int)ResultDetail.ERR_FRIEND) {
				isysview.systemError(param.c,0,dnum);
				yield break;
			} else if (dnum == (int)ResultDetail.ERR_FRIEND2) {
				call.Invoke(false,"nofriend");
				if (viewm != null) {
					yield return viewm.viewWait(2,false);
				}
				yield break;
			} else if ( dnum == (int)ResultDetail.ERR_FRIEND3) {
				call.Invoke(false,"townmax");
				if (viewm != null) {
					yield return viewm.viewWait(2,false);
				}
				yield break;
			}
			List<TownActionData> adlist = new List<TownActionData>();
			if (dictionary["CastList"] is Dictionary<string, object>) {
				var actions = (Dictionary<string, object>)dictionary["CastList"];
				setcastlist(actions, ref adlist);
			}
			// 移動処理の場合は情報量が少ないのでタウンのデータをチェックし直す
			param = new SendParam();
			param.c = (int) ConnectCode.c13;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			TownCheckApiJson tcajson = JsonUtility.FromJson<TownCheckApiJson>(getjson);
			if (!checkResult(param.c,tcajson.ResultCode)) {
				yield break;
			}
			call.Invoke(true,new object[]{adlist,tcajson.PartyAsset});
			if (viewm != null) {
				yield return viewm.viewWait(2,false);
			}
		}
		// タウンモードから退出するイベント
		protected override IEnumerator ExitTown(GameCall call) {
			// Leaves the town (c14 action "2"), stops the event poll, clears the event target and
			// switches to the view label given as the only parameter; call itself is not invoked.
			if (viewm != null) {
				yield return viewm.viewWait(1,true);
			}
			string chlabel = (string)call.parameter[0];
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c14;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.a = "2";
			param.d = string.Empty;
			param.o = 0;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
			if (!checkResult(dictionary)) {
				yield break;
			}
			// The poll is stopped only after the server accepts the exit; on an error it keeps
			// running.
			base.StopCoroutine("loopgettown");
			mTownEventTarget = null;
			ManagerObject.instance.view.change(chlabel);
		}
		// イベント更新処理
		protected IEnumerator loopgettown() {
			while (true) {
				yield return new WaitForSeconds(5f);
				if (mTownEventTarget != null) {
					// 詳細イベント取得
					SendParam param = new SendParam();
					param.c = (int) ConnectCode.c14;
					param.u = ManagerObject.instance.app.userId;
					param.z = ManagerObject.instance.app.loginCode;
					param.a = "0";
					param.d = string.Empty;
					param.o = 0;
					string getjson = null;
					yield return iapi.exec(param,(bool ret, string res)=> {
						if (ret) {
							getjson = res;
						} else {
							isysview.systemError("9", res);
						}
					});
					Debug.Log(getjson);
					Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
					if (!checkResult(dictionary)) {
						yield break;
					}
					// 戻されたデータをまとめて行動を起こす
					if (dictionary["CastList"] is Dictionary<string, object>) {
						List<TownActionData> adlist = new List<TownActionData>();
						var actions = (Dictionary<string, object>)dictionary["CastList"];
						foreach(var k in actions.Keys) {
							var cdata = (Dictionary<string, object>)actions[k];
							TownActionData tadata = new TownActionData();
							// Here castId comes from cast_uid, whereas setcastlist takes cast_id.
							tadata.castId = GetIntFJ(cdata,"cast_uid");
							tadata.actionId = GetIntFJ(cdata,"cast_kind");
							// ENTRANCE, EV_ARRIVE and EV_ARRLEAVE carry a user and STAMP carries
							// StampData; other kinds are still added, with data left unset.
							if (tadata.actionId == (int) EventType.ENTRANCE) {
								settownuser(cdata,ref tadata);
							} else if (tadata.actionId == (int) EventType.EV_ARRIVE) {
								settownuser(cdata,ref tadata);
							} else if (tadata.actionId == (int) EventType.STAMP) {
								setstampdata(cdata, ref tadata);
							} else if (tadata.actionId == (int) EventType.EV_ARRLEAVE) {
								settownuser(cdata,ref tadata);
							}
							adlist.Add(tadata);
						}
						// ExecuteEvents.Execute calls OnGetActions on each component of the target
						// that implements ITownEventHandler, with no event data.
						ExecuteEvents.Execute<ITownEventHandler>(mTownEventTarget, null, (reciever,eventData)=>
							reciever.OnGetActions(adlist)
						);
					}
				}
			}
		}
		// 応答処理
		protected override IEnumerator ReplyFriend(GameCall call)  {
			// Accepts (c25) or declines (c26) the request identified by aid. Failure codes passed
			// to call: 0 for a wrong parameter count, 1 for the friend limit, 3 when already
			// registered, 9 for an unknown ResultDetail; ResultDetail 1 shows a system error
			// instead.
			if (call.parameter.Length != 2) {
				call.Invoke(false,0);
				yield break;
			}
			FriendData.ApplyUser applyuser = (FriendData.ApplyUser)call.parameter[0];
			bool ans = (bool)call.parameter[1];
			// 有効友達数（toyのみ）
			// 1デフォは（20）
			if (ans && ManagerObject.instance.player.friends1.Count >= ManagerObject.instance.player.maxFriends1) {
				// Accepting is refused with 1 once friends1 holds maxFriends1 entries; declining
				// is not limited.
				call.Invoke(false,1);
				yield break;
			}
			SendParam param = new SendParam();
			param.c = ans ? (int) ConnectCode.c25 : (int) ConnectCode.c26;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.n = applyuser.aid;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			ResultDetailJson retjson = JsonUtility.FromJson<ResultDetailJson>(getjson);
			if (!checkResult(param.c,retjson.ResultCode)) {
				yield break;
			}
			if (retjson.ResultDetail == 0) {
				// On success GetFriendInfo reloads the lists and answers this same call with the
				// new FriendData.
				yield return GetFriendInfo(call);
			} else if (retjson.ResultDetail == 2) {
				call.Invoke(false,3);	// すでに登録されています
			} else if (retjson.ResultDetail == 1) {
				isysview.systemError(param.c,0,retjson.ResultDetail);
			} else {
				call.Invoke(false,9);
			}
		}
		// 申請処理
		protected override IEnumerator ApplyFriend(GameCall call) {
			// Sends a friend request (c23); ResultDetail 0 or 1 counts as success, 4 is answered
			// as 3 (already registered), anything else as 9. The friends1 limit is checked first,
			// as in ReplyFriend.
			if (call.parameter.Length != 1) {
				call.Invoke(false,0);
				yield break;
			}
			User tuser = (User)call.parameter[0];
			// 有効友達数（toyのみ）
			// 1デフォは（20）
			if (ManagerObject.instance.player.friends1.Count >= ManagerObject.instance.player.maxFriends1) {
				call.Invoke(false,1);
				yield break;
			}
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c23;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.o = tuser.id;
			param.k = (int)tuser.utype;
			// For MIX2 users the toy key is sent along with id and kind; other users send "0".
			param.i = tuser.utype == UserType.MIX2 ? tuser.toyKey : "0";
			Debug.Log("c23param:"+param.o+","+param.k+","+param.i);
			Debug.Log(tuser.createLog());
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			ResultDetailJson retjson = JsonUtility.FromJson<ResultDetailJson>(getjson);
			if (!checkResult(param.c,retjson.ResultCode)) {
				yield break;
			}
			if (retjson.ResultDetail == 0 || retjson.ResultDetail == 1) {
				call.Invoke(true);
			} else if (retjson.ResultDetail == 4) {
				call.Invoke(false,3);	// すでに登録されています
			} else {
				call.Invoke(false,9);
			}
		}
		// 解除処理
		protected override IEnumerator DeleteFriend(GameCall call) {
			// Removes a friend by fid (c27); on success the friend lists are reloaded and
			// returned, ResultDetail 1 is answered as 8, and other codes show a system error.
			if (call.parameter.Length != 1) {
				call.Invoke(false,0);
				yield break;
			}
			Friend tuser = (Friend)call.parameter[0];
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c27;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.n = tuser.fid;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			Debug.Log(getjson);
			ResultDetailJson retjson = JsonUtility.FromJson<ResultDetailJson>(getjson);
			if (!checkResult(param.c,retjson.ResultCode)) {
				yield break;
			}
			if (retjson.ResultDetail == 0) {
				yield return GetFriendInfo(call);
			} else if (retjson.ResultDetail == 1) {
				call.Invoke(false,8);
			} else {
				isysview.systemError(param.c,0,retjson.ResultDetail);
			}
		}
		// 友達申請取得
		protected override IEnumerator SearchFriend(GameCall call) {
			// Looks up users by a search code (c28). The code must be non-empty (else 1) and use
			// only characters from the check string below (else 2).
			if (call.parameter.Length != 1) {
				call.Invoke(false,0);
				yield break;
			}
			string scode = (string)call.parameter[0];
			if (scode == null || scode == string.Empty) {
				call.Invoke(false,1);
				yield break;
			}
			int sc;
			for (int a = 0; a < scode.Length; a++) {
				sc = "234678ABCEHKLMNRTVWXYZ".IndexOf(scode.Substring(a,1));
				if (sc < 0) {
					call.Invoke(false,2);
					yield break;
				}
			}
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c28;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.m = scode;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ManagerObject.PutLog(getjson,true);
			FriendSearchJson fsjson = JsonUtility.FromJson<FriendSearchJson>(getjson);
			Debug.Log(fsjson.FriendSearchList);
			// fsjson.ResultDetailは1がデータなしだが、お互い送りあうころがあるので0が返ることもある
			if (!checkResult(param.c,fsjson.ResultCode)) {
				yield break;
			}
			List<User> ulist = new List<User>();
			// Each result becomes a User with profile and characters; uid and user_kind arrive as
			// strings and are parsed, so a non-numeric value throws. The result has no place code,
			// so "0" is passed.
			foreach(FriendSearchJson.ListItem item in fsjson.FriendSearchList) {
				string ucode = item.user_code;
				int uid = int.Parse(item.uid);
				int ukind = int.Parse(item.user_kind);
				string avatar = item.avatar_data;
				string toykey = item.toy_key;
				string chara = item.chara_data;
				User user = new User(uid);
				user.utype = (UserType)ukind;
				uinitprofile(ucode,"0",avatar,ref user);
				uinitchara(toykey,chara,ref user);
				ulist.Add(user);
			}
			call.Invoke(true,ulist);
		}
		// 友情情報取得
		protected override IEnumerator GetFriendInfo(GameCall call) {
			// Loads app friends, toy friends and pending applications (c24) into a FriendData; a
			// list whose field is not a JSON object stays empty.
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c24;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ManagerObject.PutLog(getjson,true);
			Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
			if (!checkResult(dictionary)) {
				yield break;
			}
			FriendData fdata = new FriendData();
			fdata.appfriends = new List<Friend>();
			fdata.toyfriends = new List<Friend>();
			fdata.applys = new List<FriendData.ApplyUser>();
			// アプリ登録者
			if (dictionary["FriendAppList"] is Dictionary<string, object>) {
				var flist = (Dictionary<string, object>)dictionary["FriendAppList"];
				createflist<Friend>(0,flist,ref fdata.appfriends);
			}
			// toy登録者
			if (dictionary["FriendToyList"] is Dictionary<string, object>) {
				var flist = (Dictionary<string, object>)dictionary["FriendToyList"];
				createflist<Friend>(0,flist,ref fdata.toyfriends);
			}
			// 申請者
			if (dictionary["AppApplyList"] is Dictionary<string, object>) {
				var flist = (Dictionary<string, object>)dictionary["AppApplyList"];
				createflist<FriendData.ApplyUser>(1,flist,ref fdata.applys);
			}
			// The friend limits count toy friends in friends1 and app friends in friends2.
			ManagerObject.instance.player.friends1 = new List<User>(fdata.toyfriends);
			ManagerObject.instance.player.friends2 = new List<User>(fdata.appfriends);
			call.Invoke(true,fdata);
		}
		/// <summary>
		/// Fills a user's characters from an encoded string whose format depends on utype: MIX2
		/// users carry toy user data decoded by ByteManagement with the toy key added, all others a
		/// base64url SaveCharaJson. A null string leaves the user as it is; a decoding exception is
		/// logged and the user is filled from testtujson or testscjson instead.
		/// </summary>
		private void uinitchara(string toykey, string chastr, ref User user) {
			if (user.utype == UserType.MIX2) {
				// unityの場合は値を再チェックしないようにする
				try {
					if (chastr != null) {
						ToyUserJson tjson = ByteManagement.GetToyUserJson(chastr);
						tjson.toyKey = toykey;
						user.init(tjson);
					}
				} catch(Exception ex) {
					Debug.LogWarning(ex);
					ToyUserJson tjson = testtujson();
					tjson.toyKey = toykey;
					user.init(tjson);
				}
			} else {
				// unityの場合は値を再チェックしないようにする
				try {
					if (chastr != null) {
						SaveCharaJson scjson = PlayerPrefsUtils.DeserializeBase64url<SaveCharaJson>(chastr);
						user.init(scjson);
					}
				} catch(Exception ex) {
					Debug.LogWarning(ex);
					SaveCharaJson scjson = testscjson();
					user.init(scjson);
				}
			}
		}
		/// <summary>
		/// Parses the place code and a comma-separated avatar string ordered sex, body, face, hair,
		/// tops, bottoms; e.g. "1,1101,1201,1301,1401,1508" gives sex 1, body 1101 and bottoms
		/// 1508. The place must be numeric and the avatar must have at least six numeric fields, or
		/// parsing or indexing throws.
		/// </summary>
		private void uinitprofile(string ucode,string bplace,string avastr,ref User user) {
			ProfileJson pjson = new ProfileJson();
			string [] avatar = avastr.Split(',');
			pjson.ucode = ucode;
			pjson.uplace = int.Parse(bplace);
			pjson.avatar.sex = int.Parse(avatar[0]);
			pjson.avatar.body = int.Parse(avatar[1]);
			pjson.avatar.face = int.Parse(avatar[2]);
			pjson.avatar.hair = int.Parse(avatar[3]);
			pjson.avatar.tops = int.Parse(avatar[4]);
			pjson.avatar.bottoms = int.Parse(avatar[5]);
			user.init(pjson);
		}
		// ここはアプリ登録者、toy登録者、申請者の3パターンで使用している
		private void createflist<T>(int mode,Dictionary<string, object> friends,ref List<T> list) {
			// mode 0 reads friend_* keys and builds Friend objects; mode 1 reads apply_* keys and
			// builds an ApplyUser with aid from friend_id. T must match the mode, since the item
			// is cast through object to T and a mismatch throws InvalidCastException.
			foreach (string key in friends.Keys) {
				var finfo = (Dictionary<string, object>)friends[key];
				int fid = GetIntFJ(finfo,"friend_id");
				int fuid,fukind;
				string toykey;
				if (mode == 0) {
					fuid = GetIntFJ(finfo,"friend_uid");
					fukind = GetIntFJ(finfo,"friend_user_kind");
					toykey = (string)finfo["friend_toy_key"];
				} else {
					fuid = GetIntFJ(finfo,"apply_uid");
					fukind = GetIntFJ(finfo,"apply_user_kind");
					toykey = (string)finfo["apply_toy_key"];
				}
				string avatastr = (string)finfo["avatar_data"];
				string chastr = (string)finfo["chara_data"];
				User user;
				// A Friend and an ApplyUser are both created each pass; only the one for the mode
				// is filled and added.
				Friend friend = new Friend(fuid,fid);
				FriendData.ApplyUser auser = new FriendData.ApplyUser();
				if (mode == 0) {
					user = friend;
				} else {
					auser.aid = fid;
					auser.user = new User(fuid);
					user = auser.user;
				}
				// Kind is set before uinitchara, which picks its decoder from it; the entries
				// carry no user code, so an empty code and place "0" go to uinitprofile.
				user.utype = (UserType)fukind;
				// 親の顔情報
				uinitprofile(string.Empty,"0",avatastr,ref user);
				uinitchara(toykey,chastr,ref user);
				if (mode == 0) {
					list.Add((T)(object)friend);
				} else {
					list.Add((T) (object) auser);
				}
			}
		}
		/**
		 * タウンパパママ設定
		 *
		 * @param int pe 0:ON 1:OFF
		 * @param int pf 0:ON 1:OFF
		 * @param int ps 0:OFF 1:ON
		 *      
		 */
		protected override IEnumerator SetPapaMama(GameCall call) {
			if (viewm != null) {
				yield return viewm.viewWait(2,true);
			}
			if (call.parameter.Length != 3) {
				call.Invoke(false, "failed parameter. format:[int,int,int].");
				if (viewm != null) {
					yield return viewm.viewWait(2,false);
				}
				yield break;
			}
			int pe = (int)call.parameter[0];
			int pf = (int)call.parameter[1];
			int ps = (int)call.parameter[2];
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c31;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			// Each flag is sent inverted: 0 becomes 1 and anything else 0, e.g. pe = 0, pf = 1, ps
			// = 1 sends e = 1, f = 0, s = 0. After success the app flags are set from the raw
			// values: the two bool flags are true only when pe or pf is 1, and enabledStampArea
			// takes ps as is.
			param.e = pe == 0 ? 1 : 0;
			param.f = pf == 0 ? 1 : 0;
			param.s = ps == 0 ? 1 : 0;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ManagerObject.PutLog(getjson,true);
			ResultJson rjson = JsonUtility.FromJson<ResultJson>(getjson);
			if (!checkResult(param.c,rjson.ResultCode)) {
				yield break;
			}
			ManagerObject.instance.app.enabledSearchTarget = (pe == 1) ? true : false;
			ManagerObject.instance.app.enabledViewSearchFriend = (pf == 1) ? true : false;
			ManagerObject.instance.app.enabledStampArea = ps;
			// The caller gets back the three values it passed, not the inverted ones.
			call.Invoke(true, new int[]{ pe, pf, ps });
			if (viewm != null) {
				yield return viewm.viewWait(2,false);
			}
		}

		/**
		 * デフォルトキャラを探して保存
		 */
		protected override IEnumerator SaveRandomChara(GameCall call) {
			// After a 0.1 s delay, makes the given character chara1 and saves it with type GEST.
			yield return new WaitForSeconds(0.1f);
			if (viewm != null) {
				yield return viewm.viewWait(1,true);
			}
			ManagerObject.instance.player.chara1 = (TamaChara) call.parameter[0];
			yield return savecharadata(UserType.GEST);
			call.Invoke(true);
		}

		/**
		 * Initialize明示時の初期データ表示
		 *
		 * @param GameCall イベント
		 */
		protected IEnumerator GetInit(GameCall call) {
			// Logs in (c11) with a user id and two strings from the parameters, then loads parent
			// settings (c30) and the profile (c46) and resets app-side character data when needed.
			// Answers (true, 1) when AppVersion differs from app.build, before any login data is
			// stored, and (true, 0) at the end.
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c11;
			param.u = (int)call.parameter[0];
			param.v = (string)call.parameter[1];
			param.q = (string)call.parameter[2];
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ManagerObject.PutLog("login response received", true);
			LoginJson ljson = JsonUtility.FromJson<LoginJson>(getjson);
			if (!checkResult(param.c,ljson.ResultCode)) {
				yield break;
			}
			// The HTML texts are stored even when the version check below fails.
			mihtml = ljson.InfoHtml;
			meihtml = ljson.EventInfoHtml;
			if (ljson.AppVersion != ManagerObject.instance.app.build) {
				call.Invoke(true,1);
				yield break;
			}
			// ログインコード・ユーザーIDはapp共有領域
			ManagerObject.instance.app.loginCode = ljson.LoginCode;
			ManagerObject.instance.app.userId = ljson.UserId;
			ManagerObject.instance.app.keycode = ljson.AppCode;
			// customerNo is the 16 characters after the first dot, e.g. "ab.0123456789012345"
			// gives "0123456789012345"; with no dot IndexOf returns -1 and the first 16 characters
			// are taken, and a shorter string throws.
			int a = ljson.AppCode.IndexOf(".");
			ManagerObject.instance.app.customerNo = ljson.AppCode.Substring(a+1,16);
			// app切り替え後ユーザーが切り替わることがあるのでPlayerPref保存しておく
			PlayerPrefs.SetInt("UserId",ManagerObject.instance.app.userId);
			PlayerPrefs.SetString("AppKey",ManagerObject.instance.app.keycode);
			// ユーザー情報としても保持しておく
			PlayerPrefs.SetInt("MasterVolume",ManagerObject.instance.app.enabledSound ? 1 : 0);
			// Sound settings are written along with UserId and AppKey, and Save flushes them
			// together.
			PlayerPrefs.SetInt("SeVolume",ManagerObject.instance.app.seVolume);
			PlayerPrefs.SetInt("BgmVolume",ManagerObject.instance.app.bgmVolume);
			PlayerPrefs.Save();
			// ユーザーデータ保持の為、ユーザー情報を作り直す
			ManagerObject.instance.player = new Player(ManagerObject.instance.app.userId);
			// The player was just replaced by a new Player for this user id, dropping data loaded
			// before; its kind comes from the login reply.
			ManagerObject.instance.player.utype = (UserType)ljson.UserKind;
			/* ここからは追加情報の取得
			   profileのapiが想像以上に重いので、他のapiと統合 */
			param = new SendParam();
			param.c = (int) ConnectCode.c30;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ManagerObject.PutLog(getjson,true);
			ParentJson parentjson = JsonUtility.FromJson<ParentJson>(getjson);
			if (!checkResult(param.c,parentjson.ResultCode)) {
				yield break;
			}
			// Each parental setting is enabled when the server value is 0.
			ManagerObject.instance.app.enabledSearchTarget = (parentjson.ParentExcluded == 0);
			ManagerObject.instance.app.enabledViewSearchFriend = (parentjson.ParentSearch == 0);
			ManagerObject.instance.app.enabledStampArea = (parentjson.ParentStamp == 0) ? 1 : 0;
			// アバター情報取得
			param = new SendParam();
			param.c = (int) ConnectCode.c46;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ProfileApiJson pajson = JsonUtility.FromJson<ProfileApiJson>(getjson);
			if (!checkResult(param.c,pajson.ResultCode)) {
				yield break;
			}
			ProfileJson pjson = new ProfileJson();
			pjson.ucode = pajson.UserCode;
			// An unregistered user gets a fixed default avatar and place 0; otherwise address and
			// avatar are parsed as in uinitprofile.
			if (pajson.ResultDetail == (int)ResultDetail.ERR_NO_REGISTER_USER3 ||
			pajson.ResultDetail == (int)ResultDetail.ERR_NO_REGISTER_USER) {
				// アバターデータを作成する必要がある
				pjson.uplace = 0;
				pjson.avatar.sex = 1;
				pjson.avatar.body = 1101;
				pjson.avatar.face = 1201;
				pjson.avatar.hair = 1301;
				pjson.avatar.tops = 1401;
				pjson.avatar.bottoms = 1508;
			} else {
				pjson.uplace = int.Parse(pajson.ProfileAddressCode);
				string [] avatar = pajson.ProfileAvatarData.Split(',');
				pjson.avatar.sex = int.Parse(avatar[0]);
				pjson.avatar.body = int.Parse(avatar[1]);
				pjson.avatar.face = int.Parse(avatar[2]);
				pjson.avatar.hair = int.Parse(avatar[3]);
				pjson.avatar.tops = int.Parse(avatar[4]);
				pjson.avatar.bottoms = int.Parse(avatar[5]);
			}
			ManagerObject.instance.player.init(pjson);
			// カエルラの場合
			// MIX2の場合(gestならそのままgestとして表示する）
			if (ManagerObject.instance.player.utype != UserType.GEST || pajson.CharaData != string.Empty) {
				// The reset is skipped only for a GEST user with empty CharaData, so a successful
				// run leaves the player as GEST.
				yield return resetcharadata();
			}
			call.Invoke(true,0);
		}
		/// <summary>
		/// Saves a new place code from 0 to 48 with the current avatar through saveprofile and
		/// answers with player.bplace; a wrong count or range is answered with a format message.
		/// </summary>
		protected override IEnumerator SetBPlace(GameCall call) {
			if (viewm != null) {
				yield return viewm.viewWait(2,true);
			}
			if (call.parameter.Length != 1) {
				call.Invoke(false,"failed parameter. format:[0-48]");
				if (viewm != null) {
					yield return viewm.viewWait(2,false);
				}
				yield break;
			}
			int bplace = (int)call.parameter[0];
			if (bplace < 0 || bplace > 48) {
				call.Invoke(false,"failed parameter. format:[0-48]");
				if (viewm != null) {
					yield return viewm.viewWait(2,false);
				}
				yield break;
			}
			yield return StartCoroutine(saveprofile(ManagerObject.instance.player.avatar,bplace));
			call.Invoke(true,ManagerObject.instance.player.bplace);
			if (viewm != null) {
				yield return viewm.viewWait(2,false);
			}
		}
		// アバター変更
		protected override IEnumerator SetAvatar(GameCall call) {
			// Saves a new avatar with the current place code and answers with player.avatar.
			if (viewm != null) {
				yield return viewm.viewWait(2,true);
			}
			if (call.parameter.Length != 1) {
				call.Invoke(false,"failed parameter. format:[TamaAvatar]");
				yield break;
			}
			TamaAvatar avatar = (TamaAvatar)call.parameter[0];
			if (avatar == null) {
				call.Invoke(false,"failed parameter. format:[TamaAvatar]");
				yield break;
			}
			yield return StartCoroutine(saveprofile(avatar,ManagerObject.instance.player.bplace));
			call.Invoke(true,ManagerObject.instance.player.avatar);
			if (viewm != null) {
				yield return viewm.viewWait(2,false);
			}
		}
		/// <summary>
		/// Sends place code and avatar string (c45) and updates the player only after the server
		/// accepts them.
		/// </summary>
		private IEnumerator saveprofile(TamaAvatar avatar,int bplace) {
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c45;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.b = bplace;
			param.a = avatar.GetString();
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ManagerObject.PutLog(getjson,true);
			ResultJson resjson = JsonUtility.FromJson<ResultJson>(getjson);
			if (!checkResult(param.c,resjson.ResultCode)) {
				yield break;
			}
			ManagerObject.instance.player.bplace = bplace;
			ManagerObject.instance.player.avatar = avatar;
		}
		/**
		 * 結婚広場終了時の親子データを送信する
		 */
		protected override IEnumerator GetRoomResult(GameCall call) {
			// Parameters are the room id, an AskData array with at least two entries and the
			// member list. The two answers are sent as "uid,r,uid,r", r being 1 when result is 1
			// and 2 otherwise; e.g. uids 101 and 205 with results 1 and 0 give "101,1,205,2".
			AskData [] asks = (AskData[]) call.parameter[1];
			string pstr = string.Empty;
			for (int a = 0; a < 2; a++) {
				if (a > 0) {
					pstr += ",";
				}
				pstr +=  asks[a].askUid + ",";
				if (asks[a].result == 1) {
					pstr += "1";
				} else {
					pstr += "2";
				}
			}
			ManagerObject.PutLog("anddata:"+pstr,true);
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c17;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			param.d = pstr;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ManagerObject.PutLog(getjson,true);
			ResultDetailJson resjson = JsonUtility.FromJson<ResultDetailJson>(getjson);
			if (!checkResult(param.c,resjson.ResultCode)) {
				yield break;
			}
			if (resjson.ResultDetail != 0) {
				isysview.systemError(param.c,0,resjson.ResultDetail);
				yield break;
			}
			// LovePointGainingCheckApi
			yield return StartCoroutine("checkresult", call);
			// checkresult was started by name and awaited; stopping it by name afterwards ends it
			// if it still runs.
			StopCoroutine("checkresult");
		}
		// 結婚広場の結果を取得する
		private IEnumerator checkresult(GameCall call) {
			// Polls c18 once a second until WaitTime is 0, then pairs male slots (0–3) with female
			// slots (4–7) from the love points in PartyCountList and answers with PartyResultData.
			// The members must be the eight slots in the order checkentry built.
			while (true) {
				yield return new WaitForSeconds(1f);
				SendParam param = new SendParam();
				param.c = (int) ConnectCode.c18;
				param.u = ManagerObject.instance.app.userId;
				param.z = ManagerObject.instance.app.loginCode;
				string getjson = null;
				yield return iapi.exec(param,(bool ret, string res)=> {
					if (ret) {
						getjson = res;
					} else {
						isysview.systemError("9", res);
					}
				});
				ManagerObject.PutLog(getjson,true);
				Dictionary<string, object> dictionary= (Dictionary<string, object>)Json.Deserialize(getjson);
				if (!checkResult(dictionary)) {
					yield break;
				}
				int detail = GetIntFJ(dictionary,"ResultDetail");
				if (detail != 0) {
					isysview.systemError(param.c,0,detail);
					yield break;
				}
				int wtime = GetIntFJ(dictionary,"WaitTime");
				if (wtime == 0) {
					var results = (Dictionary<string, object>)dictionary["PartyCountList"];
					PartyResultData data = new PartyResultData();
					data.roomId = (int)call.parameter[0];
					// 儀式の為、いざとなったらdataに利用するのは削除してもよい
					data.members = (List<PartyMember>) call.parameter[2];
					data.ansList = new List<PartyResultData.AnsData>();
					List<List<int>> loves = new List<List<int>>();
					List<int> checks = new List<int>();
					Dictionary<string, List<int>> entrys = new Dictionary<string, List<int>>();
					// ペア判定（会話できるペアはexistにTrue)
					List<bool> exists = new List<bool>();
					List<int> ids = new List<int>();
					foreach(PartyMember pm in data.members) {
						ids.Add(pm.user.id);
					}
					// resultsの情報は、id == globalの情報
					// 縦ID（星を受け取る側）
					for (int a = 0; a < 8; a++) {
						bool check = true;
						// loves[a][b] holds the points member b gave member a, read from
						// results[id of a][id of b]; missing entries and a == b count as 0.
						string pa = string.Empty+ids[a];
						Dictionary<string, object> lovesdata = null;
						if (results.ContainsKey(pa)) {
							lovesdata = (Dictionary<string, object>)results[pa];
						}
						loves.Add(new List<int>());
						// 横ID（星を送る側）
						for (int b = 0; b < 8; b++) {
							string pb = string.Empty+ids[b];
							int point = 0;
							// 自分自身以外の数値を入れる
							if (a != b && lovesdata != null && lovesdata.ContainsKey(pb)) {
								point = GetIntFJ(lovesdata,pb);
							}
							loves[a].Add(point);
							if (check) {
								check = (point == 0);
							}
						}
						// NPCペア防止”まとも”制度
						if (data.members[a].user.ukind != UserKind.NPC && check) {
							// exists[a] is false only for a non-NPC member who received no points;
							// such a member is skipped in every pairing below.
							exists.Add(false);
						} else {
							exists.Add(true);
						}
						ManagerObject.PutLog("loves:"+a+":"+listput<int>(loves[a]),true);
					}
					ManagerObject.PutLog("exists:"+listput<bool>(exists),true);
					// 会話ペア抽出
					for (int a = 0; a < 4; a++) {
						// max is taken over the whole row, but only female slots 4–7 equal to it
						// are candidates, and ties are broken at random; e.g. loves[0] =
						// {0,0,0,0,5,9,9,2} gives candidates 5 and 6.
						int max = loves[a].Max();
						// 会話ペア調査
						List<int> maxies = new List<int>();
						for (int b = 4; b < 8; b++) {
							if (loves[a][b] == max) {
								maxies.Add(b);
							}
						}
						ManagerObject.PutLog("maxies:"+listput<int>(maxies),true);
						int cid = maxies[UnityEngine.Random.Range(0,maxies.Count)];
						checks.Add(cid);
						string ca = string.Empty+ids[cid];
						// entrys groups, by the chosen female's user id, the male slots that chose
						// her.
						if (entrys.ContainsKey(ca) == false) {
							entrys.Add(ca,new List<int>());
						}
						entrys[ca].Add(a);
					}
					ManagerObject.PutLog("checks:"+listput<int>(checks),true);
					bool [] endflags = new bool[4];
					// Males who chose the same female are handled together once, under the lowest
					// slot; endflags skips the others.
					for (int a = 0; a < 4; a++) {
						if (endflags[a]) {
							continue;
						}
						int fid = checks[a];
						string fa = string.Empty+ids[fid];
						// mmembers lists the other males in the group, so its length is the group
						// size minus one.
						int [] mmembers = new int[entrys[fa].Count-1];
						List<LovePointData> sortlist = new List<LovePointData>();
						int cnt = 0;
						for (int b = 0; b < entrys[fa].Count; b++) {
							int mm = entrys[fa][b];
							if (mm != a) {
								mmembers[cnt++] = mm;
							}
							LovePointData mlp = new LovePointData();
							mlp.mc = mm;
							// Each point is 40 plus the points exchanged both ways; e.g.
							// loves[1][5] = 20 and loves[5][1] = 10 give 70 for male 1.
							mlp.point = 40 + loves[mm][fid] + loves[fid][mm];
							sortlist.Add(mlp);
							endflags[mm] = true;
						}
						for (int b = 0; b < sortlist.Count; b++) {
							ManagerObject.PutLog("endpp:"+sortlist[b].mc+","+sortlist[b].point,true);
						}
						// 再会話ポイント算出
						var list = sortlist.OrderByDescending(x=>x.point);
						// adopt stays -1 when no candidate passes; OrderByDescending is stable, so
						// equal points keep slot order.
						int adopt = -1;
						// ポイントが高い人から会話成功処理
						foreach (LovePointData lp in list) {
							ManagerObject.PutLog("checl:"+lp.mc+","+lp.point+",mc_e="+exists[lp.mc]+",fc_e="+exists[fid],true);
							if (!exists[lp.mc] || !exists[fid]) {
								continue;
							}
							// Random.Range(1,101) gives 1..100, so a point of 100 or more always
							// wins. The first success in descending order is kept. -1 means no
							// match.
							if (UnityEngine.Random.Range(1,101) <= lp.point) {
								adopt = lp.mc;
								break;
							}
						}
						// One AnsData per group: the first male slot, the female slot, the other
						// males and the adopted male or -1.
						ManagerObject.PutLog("---\nans:"+a+","+fid+","+mmembers.Length+","+adopt,true);
						PartyResultData.AnsData ansdata = new PartyResultData.AnsData(a,fid,mmembers,adopt);
						data.ansList.Add(ansdata);
					}
					call.Invoke(true, data);
					yield break;
				}
			}
		}
		/// <summary>
		/// Loads home data (c12), gives the player an avatar if missing, clears character data
		/// depending on the previous screen and answers with the HTML texts kept from GetInit; the
		/// c12 reply is used only for its ResultCode.
		/// </summary>
		protected override IEnumerator GetHomeInfo(GameCall call) {
			SendParam param = new SendParam();
			param.c = (int) ConnectCode.c12;
			param.u = ManagerObject.instance.app.userId;
			param.z = ManagerObject.instance.app.loginCode;
			string getjson = null;
			yield return iapi.exec(param,(bool ret, string res)=> {
				if (ret) {
					getjson = res;
				} else {
					isysview.systemError("9", res);
				}
			});
			ManagerObject.PutLog(getjson,true);
			HomeJson hmdata = JsonUtility.FromJson<HomeJson>(getjson);
			if (!checkResult(param.c,hmdata.ResultCode)) {
				yield break;
			}
			// Without an avatar the player gets a fixed default (sex 1, bottoms 8, other parts 1)
			// and place 0.
			if (ManagerObject.instance.player.avatar == null) {
				ProfileJson pjson1 = new ProfileJson();
				pjson1.uplace = 0;
				pjson1.avatar.sex = 1;
				pjson1.avatar.body = 1;
				pjson1.avatar.hair = 1;
				pjson1.avatar.face = 1;
				pjson1.avatar.tops = 1;
				pjson1.avatar.bottoms = 8;
				ManagerObject.instance.player.init(pjson1);
			}
			string prevlabel = viewm.GetBackLabel();
			ManagerObject.PutLog("home prevlabel:"+prevlabel,true);
			// Coming from Town as GEST clears characters locally only; coming from Marriage resets
			// them on the server through resetcharadata.
			if ((prevlabel == "Town" && ManagerObject.instance.player.utype == UserType.GEST)) {
				ManagerObject.instance.player.resetChara();
			} else if (prevlabel == "Marriage") {
				yield return resetcharadata();
			}
			HomeInfoData data = new HomeInfoData();
			data.infoHtml = mihtml;
			data.eventInfoHtml = meihtml;
			call.Invoke(true,data);
		}
		/// <summary>
		/// When the mix timer is active and has run out, hides it, resets the characters and
		/// answers (true, false); in every other case it answers (true, true).
		/// </summary>
		protected override IEnumerator CheckMixTimer(GameCall call) {
			if (mixTimer != null && mixTimer.gameObject.activeSelf && mixTimer.GetCount() <= 0) {
				mixTimer.gameObject.SetActive(false);
				yield return resetcharadata();
				call.Invoke(true,false);
			} else {
				call.Invoke(true,true);
			}
		}

		// list枠のデバッグログ用共通処理
		static string listput<T>(List<T> data) {
			// Joins items with a trailing space for the log, e.g. {1, 2} gives "1 2 "; an empty
			// list gives an empty string.
			string str = string.Empty;
			foreach (var item in data) {
				str += item + " ";
			}
			return str;
		}
	}
}
