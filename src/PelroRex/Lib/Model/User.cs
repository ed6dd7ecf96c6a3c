/*
 * Represents a user: profile fields, the linked toy's characters and pet, an avatar, and lists of
 * family trees, album characters, profiles and two friend groups with their limits. Each init
 * overload fills a different slice from its JSON type; init(UserJson) fills profile data and then
 * calls init(ToyUserJson) on its toy part, so the toy data decides characters, pet and trees.
 * resetToy and resetChara return the toy side to its empty state, and nickname picks the name
 * shown from the user type.
 */
using System.Collections.Generic;

namespace PelroRex.Lib.Model
{
    //キャラ情報
    public class User
    {
        //プロフィールデータ
        protected int mid;
        protected string mname;//BNID　固有名称登録
		protected string mtoyname;//toy固有名称登録
		public int bnid;
		public int lineid;
		public UserKind ukind;
		public UserType utype;
		public int bplace;
		public TamaPet pet;
        public TamaChara chara1;
		public TamaChara chara2;
		public TamaAvatar avatar;

        //検索者のデータ
		public int deathCount;
		public int maxFamilyTrees;
		public List<FamilyTree> ftrees;
		public int maxCharaAlbums;
		public List<TamaChara> calbums;
		public int maxProfiles;
		public List<User> profiles;
		public int maxFriends1;
		public int maxFriends2;
		public List<User> friends1;
		public List<User> friends2;
		public int linkToyId;
		public byte[] binVisit;
		public string toyKey;
		public string code;
        /// <summary>
        /// じしゅさんIDのGUI表示用
        /// </summary>
        public string GuiCode {
            get {
                // A null code throws on Length here, so code must be set before this is read.
                // Codes of any other length are returned unchanged, so only seven-character codes
                // get the hyphen.
                if (code.Length != 7) {
                    return code;
                }
                return code.Insert(3, "-");
            }
        }

		/// <summary>
		/// mtoyname and toyKey are left null; a new user is an NPC guest holding guest character 0
		/// and no second character, pet or avatar.
		/// </summary>
		public User(int id){
			mid = id;
			mname = string.Empty;
			code = string.Empty;
			chara1 = new TamaChara(0);
			chara2 = null;
			avatar = null;
			pet = null;
			ukind = UserKind.NPC;
			utype = UserType.GEST;
			bplace = 0;
			deathCount = 0;
			maxFamilyTrees = 99;
			maxCharaAlbums = 10;
			maxProfiles = 10;
			maxFriends1 = 10;
			maxFriends2 = 20;
			ftrees = new List<FamilyTree>();
			calbums = new List<TamaChara>();
			profiles = new List<User>();
			friends1 = new List<User>();
			friends2 = new List<User>();
			linkToyId = 0;
			binVisit = null;
		}
		public int id
		{
			get{ return mid;}
		}
        public string nickname
        {
            get
            {
                // MIX2 users show the toy name, BNID and LINE users their own name, and every
                // other type a fixed guest label.
                if (utype == UserType.MIX2)
                {
                    return mtoyname;
                }
                else if (utype == UserType.BNID || utype == UserType.LINE)
                {
                    return mname;
                }
                return "ゲストユーザー";
            }
        }
 		//初期化
		public void init(ToyUserJson data){
			mtoyname = data.nickname;
			deathCount = data.death;
			toyKey = data.toyKey;
			// chara1 is rebuilt from the given id even when enabledChara1 is false; the flag only
			// decides whether the rest of the JSON is applied, so a disabled slot keeps
			// constructor defaults for that id.
			chara1 = new TamaChara (data.chara1.id);
			if (data.enabledChara1) {
				chara1.init (data.chara1);
			}
			if (data.enabledChara2) {
				chara2 = new TamaChara (data.chara2.id);
                chara2.init(data.chara2);
			} else {
				chara2 = null;
			}
			if (data.enabledPet) {
                pet = new TamaPet(data.pet.id);
                pet.init(data.pet);
			} else {
				pet = null;
			}

			// Trees are replaced, not merged, and a null list leaves an empty one.
			ftrees = new List<FamilyTree>();
			if (data.ftrees != null) {
				foreach (var json in data.ftrees) {
					FamilyTree tree = new FamilyTree ();
					tree.init (json);
					ftrees.Add (tree);
				}
			}
            binVisit = data.binData;
		}
        //初期化Json
        public void init(SaveCharaJson data){
            // Same character and pet rules as the toy overload, but names, trees and visit bytes
            // are left alone.
            chara1 = new TamaChara(data.chara1.id);
            if (data.enabledChara1)
            {
                chara1.init(data.chara1);
            }
            if (data.enabledChara2)
            {
                chara2 = new TamaChara(data.chara2.id);
                chara2.init(data.chara2);
            }
            else
            {
                chara2 = null;
            }
            if (data.enabledPet)
            {
                pet = new TamaPet(data.pet.id);
                pet.init(data.pet);
            }
            else
            {
                pet = null;
            }

		}
		/// <summary>
		/// Only place, code and avatar change, and the avatar is always a new object.
		/// </summary>
		public void init(ProfileJson data){
			bplace = data.uplace;
			code = data.ucode;
			avatar = new TamaAvatar (0);
			avatar.init (data.avatar);
		}
        //初期化Json
        public void init(UserJson data){
			mname = data.uname;
			code = data.ucode;
			bplace = data.uplace;
            // The number is cast to UserType as is; a value with no matching member keeps its
            // number.
            utype = (UserType)data.utype;
            avatar = new TamaAvatar(0);
            avatar.init(data.avatar);

			calbums = new List<TamaChara>();
			if(data.calbums != null){
				foreach (var json in data.calbums) {
					TamaChara c = new TamaChara (json.id);
					c.init (json);
					calbums.Add (c);
				}
			}
			// Profiles and friend lists are emptied on every load, and the toy data applied last
			// then replaces characters, pet, trees and visit bytes.
			profiles = new List<User>();
			friends1 = new List<User>();
			friends2 = new List<User>();
			init (data.toyuser);
		}
		/// <summary>
		/// Searches both friend lists in turn, skipping a null list; a match in either returns
		/// true.
		/// </summary>
		public bool containsFriends(int uid){
			if (friends1 != null) {
				foreach (User u in friends1) {
					if (u.id == uid) {
						return true;
					}
				}
			}
			if (friends2 != null) {
				foreach (User u in friends2) {
					if (u.id == uid) {
						return true;
					}
				}
			}
			return false;
		}
		public bool containsProfiles(int uid){
			if (profiles != null) {
				foreach (User u in profiles) {
					if (u.id == uid) {
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Clears only toy-linked state; name, code, avatar, kind, type, place and toyKey are kept.
		/// </summary>
		public void resetToy(){
			mtoyname = string.Empty;
			deathCount = 0;
			linkToyId = 0;
			binVisit = null;
			profiles = new List<User>();
			ftrees = new List<FamilyTree>();
			calbums = new List<TamaChara>();
			friends1 = new List<User>();
			friends2 = new List<User>();
			resetChara();
		}
		public void resetChara(){
			// A fresh character 0 is a guest, matching a newly constructed user.
			chara1 = new TamaChara (0);
			chara2 = null;
			pet = null;
		}
		public TamaChara GetCharaAt(int index){
			// Any index above zero returns chara2, which may be null, while zero and negative
			// indexes return chara1.
			if (index > 0) {
				return chara2;
			}
			return chara1;
		}
		//ログ
		public string createLog()
		{
			string data = string.Empty;
			data += "id:" + mid;
			data += ",bnid:" + bnid;
			data += ",lineid:" + lineid;
			data += ",name:" + mname;
			data += ",kind:" + ukind;
			data += ",type:" + utype;
			data += ",toyname:" + mtoyname;
			data += ",linktoyid:" + linkToyId;
			data += ",toykey:" + toyKey;
			data += ",code:" + code;
			data += ",bplace:" + bplace;
			data += ",avatar:";
			// With no avatar the line ends at "avatar:" with nothing after it.
			if (avatar != null) {
				data += avatar.GetString ();
			}
			data += "\n";
			return data;
		}

	}
}
