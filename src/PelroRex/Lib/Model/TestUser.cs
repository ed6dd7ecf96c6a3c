/*
 * Builds the local test user from plain ids: one or two characters, an optional pet, a default
 * avatar and preset limits, plus users 901 and 902 built from JSON for the profile and friend
 * lists. Unlike the friend version, it sets each character's version from the user type.
 */
using System.Collections.Generic;

namespace PelroRex.Lib.Model
{
    public class TestUser : User
    {
		public TestUser(int id,UserKind kind,UserType type,int sex,int cid1,int cid2,int pid,int aid):base(id){
			mname = "user" + id;
			mtoyname = "てすとゆーざー" + id;
			//たまごっち1
			chara1 = new TamaChara (cid1);
			CharaJson cjson1 = new CharaJson ();//てすと
            // Put in the data, so it survives init.
            cjson1.version = type == UserType.MIX ? 10 : 30;
            cjson1.sex = sex;
			cjson1.name = "たまごっち１";
			cjson1.parts = new List<int>() { cid1, cid1, cid1, cid1 };
			cjson1.palettes = new List<int> () { 1, 2, 5 };
			// init copies the version along with the rest, so with type MIX chara1 ends at version
			// 10 and with any other type at 30, never the constructor's 34.
			chara1.init (cjson1);
			//たまごっち2
			if(cid2 > 0){
				// Only a cid2 above zero creates a second character; otherwise chara2 stays null
				// from the base constructor.
				chara2 = new TamaChara (cid2);
				CharaJson cjson2 = new CharaJson ();//てすと
                cjson2.version = type == UserType.MIX ? 10 : 30;
                cjson2.sex = sex;
				cjson2.name = "たまごっち２";
				cjson2.parts = new List<int>() { cid2, cid2, cid2, cid2 };
				cjson2.palettes = new List<int> () { 0, 1, 2 };
				chara2.init (cjson2);
			}
			//ペット
            if(pid > 0){
                pet = new TamaPet(pid);
				PetJson petj = new PetJson ();//てすと
				petj.parts = new List<int>() { pid, pid };
				petj.palettes = new List<int> () { 7 };
				pet.init (petj);
            }

			//アバター
			avatar = new TamaAvatar (0);
			AvatarJson avatarj = new AvatarJson ();//てすと
			avatarj.sex = 1;
			// These codes equal the TamaAvatar defaults, so init leaves the look as a new avatar
			// would have it.
			avatarj.body = 1101;
			avatarj.face = 1201;
			avatarj.hair = 1301;
			avatarj.tops = 1401;
			avatarj.bottoms = 1508;
			avatar.init (avatarj);
			//パラメータ
			ukind = kind;
			utype = type;
			// The four limits repeat the base values, while bplace and deathCount become 1 instead
			// of 0.
			bplace = 1;
			deathCount = 1;
			maxCharaAlbums = 10;
			maxProfiles = 10;
			maxFriends1 = 10;
			maxFriends2 = 20;

			//プロフィール,フレンド用テストユーザー
			User uf1 = new User (901);
			User uf2 = new User (902);
			UserJson ujson1 = new UserJson ();
			UserJson ujson2 = new UserJson ();//てすと
			ujson1 = new UserJson ();
			ujson1.uname = "user1";
			ujson1.uplace = 1;
			ujson1.toyuser.enabledChara1 = true;
            // The friend users get the same type-based version, so their characters match the test
            // user's.
            ujson1.toyuser.chara1.version = type == UserType.MIX ? 10 : 30;
			ujson1.toyuser.chara1.id = 16;
			ujson1.toyuser.chara1.sex = 1;
			ujson1.toyuser.chara1.parts = new List<int>() { 17, 17, 17, 17 };
			ujson1.toyuser.chara1.palettes = new List<int> () { 1, 2, 3 };
			ujson1.avatar.sex = 1;
			ujson1.avatar.body = 1;
			ujson1.avatar.hair = 1;
			ujson1.avatar.face = 1;
			ujson1.avatar.tops = 1;
			ujson1.avatar.bottoms = 1;

			ujson2 = new UserJson ();
			ujson2.uname = "user2";
			ujson2.uplace = 2;
			ujson2.toyuser.enabledChara1 = true;
            ujson2.toyuser.chara1.version = type == UserType.MIX ? 10 : 30;
            ujson2.toyuser.chara1.id = 18;
			ujson2.toyuser.chara1.sex = 0;
			ujson2.toyuser.chara1.parts = new List<int>() { 18, 18, 18, 18 };
			ujson2.toyuser.chara1.palettes = new List<int> () { 5, 6, 7};
			ujson2.avatar.sex = 0;
			ujson2.avatar.body = 2;
			ujson2.avatar.hair = 2;
			ujson2.avatar.face = 2;
			ujson2.avatar.tops = 2;
			ujson2.avatar.bottoms = 2;

			uf1.init (ujson1);
			// After these calls, 901 is found by both containsProfiles and containsFriends through
			// friends1, and 902 through profiles and friends2.
			uf2.init (ujson2);
			//ファミリーツリー
			ftrees = new List<FamilyTree> (){ new FamilyTree() };
			//アルバム
			calbums = new List<TamaChara> (){ new TamaChara (16) };
			//プロフィール
			profiles =  new List<User>(){ uf1,uf2 };
			//フレンド一児登録者
			friends1 = new List<User>(){ uf1 };
			//フレンド二児登録者
			friends2 = new List<User>(){ uf2 };

		}
    }
}
