/*
 * Builds an avatar from layered sprites. init copies sex and five part ids from a TamaAvatar and
 * starts a coroutine. While no sprite table is held yet, it requests avatar resources through
 * ManagerObject's connection. The sprite table, per-sex id lists and top/bottom levels go into
 * static fields shared by every instance. mupdate draws six layers from the ids, and every change
 * and ch method edits the ids and then redraws. The level tables decide whether the current top
 * allows a bottom, and generateData turns the current state back into a TamaAvatar.
 */
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelroRex.Lib.View
{

	/// <summary>
	/// アバターのスプライトを生成して表示するクラス.
	/// </summary>
	public class AvatarBehaviour : BaseBehaviour
	{
		const int ID_BODY = 1;
		const int ID_FACE = 2;
		const int ID_HAIR = 3;
		const int ID_TOPS = 4;
		const int ID_BOTTOMS = 5;

		const int ID_FEMALE = 1;
		const int ID_MALE = 2;

		int msex;
		/// <summary>
		/// Part ids in the order body, face, hair, tops, bottoms; chParts and chPartsAt index this
		/// array by kind minus 1.
		/// </summary>
		int[] mpIds;

        static Dictionary<string, Sprite> mspa;

		/// <summary>
		/// midlist[sex-1][kind-1] lists the selectable ids of one part kind for one sex. mtlevels
		/// and mblevels are indexed by sex, then by position in the tops or bottoms list.
		/// </summary>
		static List<List<List<int>>> midlist;
		static List<List<int>> mtlevels;
		static List<List<int>> mblevels;

		public int sex
		{
			get
			{
				return msex;
			}
		}
		public int body
		{
			get
			{
				return mpIds[0];
			}
		}
		public int face
		{
			get
			{
				return mpIds[1];
			}
		}
		public int hair
		{
			get
			{
				return mpIds[2];
			}
		}
		public int tops
		{
			get
			{
				return mpIds[3];
			}
		}
		public int bottoms
		{
			get
			{
				return mpIds[4];
			}
		}

		public Coroutine init(TamaAvatar avatar)
		{
			msex = avatar.sex;
			mpIds = new int[5];
			mpIds[0] = avatar.body;
			mpIds[1] = avatar.face;
			mpIds[2] = avatar.hair;
			mpIds[3] = avatar.tops;
			mpIds[4] = avatar.bottoms;

			return StartCoroutine(_init());
		}

		protected IEnumerator _init()
		{
			if(mspa == null)
			{
				AvatarResourceData? tempdata = null;
				GameCall call = new GameCall("GetAvatarResource");
				call.AddListener((bool success, object data) => {
					// Using 'as' with a nullable type gives null when the reply data is of another
					// type, so tempdata then stays without a value and nothing is stored.
					tempdata = data as AvatarResourceData?;
				});

				yield return ManagerObject.instance.connect.send(call);

				if(tempdata.HasValue)
				{
					var data = tempdata.Value;

					mspa = data.parts;
					midlist = data.idlist;
					mtlevels = data.tlevels;
					mblevels = data.blevels;
				}
			}

			mupdate();
			// mready is set only after the first set of sprites has been applied.
			mready = true;
		}

		private void mupdate()
		{
			// Hair uses two sprite keys, on layer 0 and layer 5, with body, face, bottoms and tops
			// between them. For example, hair 12 uses "12_2" and "12_1".
			string[] fa = {
				hair + "_2",
				body + "",
				face + "",
				bottoms + "",
				tops + "",
				hair + "_1"
			};

			// A bottom that the current top does not allow gets no sprite on layer 3.
			if(!enabledBottoms(tops, bottoms))
			{
				fa[3] = null;
			}

			// A missing sprite key only warns and clears that layer, so one bad id blanks one part
			// without stopping the redraw.
			for(int i = 0; i < fa.Length; ++i)
			{
				if(fa[i] != null)
				{
					Sprite sp;
					mspa.TryGetValue(fa[i], out sp);
					if(sp != null)
					{
						SetLayer(i, sp);
					} else {
						Debug.LogWarning ("atlas not sprite:" + fa[i], this);
						SetLayer(i, null);
					}
				} else {
					SetLayer(i, null);
				}
			}
		}

		public void change(int sex, int body, int face, int hair, int top, int bottom)
		{
			// Zero or negative arguments keep the current value. For example, change(0,0,0,5,0,0)
			// alters only the hair.
			if (sex > 0)
			{
				msex = sex;
			}
			if(body > 0)
			{
				mpIds[0] = body;
			}
			if(face > 0)
			{
				mpIds[1] = face;
			}
			if(hair > 0)
			{
				mpIds[2] = hair;
			}
			if(top > 0)
			{
				mpIds[3] = top;
			}
			if(bottom > 0)
			{
				mpIds[4] = bottom;
			}

			mupdate();
		}

		public TamaAvatar generateData()
		{
			var avatar = new TamaAvatar(0);
			AvatarJson data;
			data = new AvatarJson();
			data.sex = msex;
			data.body = mpIds[0];
			data.face = mpIds[1];
			data.hair = mpIds[2];
			data.tops = mpIds[3];
			data.bottoms = mpIds[4];

			avatar.init(data);

			return avatar;
		}

		/// <summary>
		/// 下あれが使用可能かどうか.
		/// </summary>
		/// <returns><c>true</c>, if bottoms was enableded, <c>false</c> otherwise.</returns>
		/// <param name="bottomsId">Bottoms identifier.</param>
		public bool enabledBottoms(int bottomsId)
		{
			return enabledBottoms (tops, bottomsId);
		}

		/// <summary>
		/// 下あれが使用可能かどうか.
		/// </summary>
		/// <returns><c>true</c>, if bottoms was enableded, <c>false</c> otherwise.</returns>
		/// <param name="topsId">Tops identifier.</param>
		/// <param name="bottomsId">Bottoms identifier.</param>
		public bool enabledBottoms(int topsId, int bottomsId)
		{
			// An unknown id logs a warning and passes -1 on, which enabledBottomsAt treats as
			// allowed.
			var tindex = midlist [msex - 1] [3].IndexOf (topsId);
			if (tindex < 0) {
				Debug.LogWarning ("tindex not found:" + topsId, this);
			}
				
			var bindex = midlist [msex - 1] [4].IndexOf (bottomsId);
			if (bindex < 0) {
				Debug.LogWarning ("bindex not found:" + bottomsId, this);
			}
				
			return enabledBottomsAt (tindex, bindex);
		}
		public bool enabledBottomsAt(int bottomsIndex)
		{
			var tindex = midlist[msex - 1][3].IndexOf(tops);

			return enabledBottomsAt (tindex, bottomsIndex);
		}
		public bool enabledBottomsAt(int topsIndex, int bottomsIndex)
		{
			if (topsIndex < 0 || bottomsIndex < 0) {
				Debug.LogError ("enabledBottomsAt parameter index >= 0", this);
				return true;
			}

			int level = mtlevels [msex - 1] [topsIndex];
			// Top level 2 rules out every bottom, and level 1 rules out only bottoms of level 1.
			// For example, a level-1 top with a level-0 bottom returns true.
			if (level == 2 || (level == 1 && mblevels [msex - 1] [bottomsIndex] == 1))
			{
				return false;
			}

			return true;
		}
		public bool[] enabledBottomsAll()
		{
			var tindex = midlist[msex - 1][3].IndexOf(tops);
			// Returns one flag per bottom in the current sex's list, in list order, all judged
			// against the current top.
			bool[] pa = new bool[midlist[msex - 1][4].Count];
			for(int i = 0; i < pa.Length; ++i)
			{
				pa [i] = enabledBottomsAt (tindex, i);
			}
			return pa;
		}

		public void chSex(int sex)
		{
			msex = sex;

			mpIds[0] = midlist[msex - 1][0][0];	// 性別切り替えする場合は初期値に戻す
			mpIds[1] = midlist[msex - 1][1][0];
			mpIds[2] = midlist[msex - 1][2][0];
			mpIds[3] = midlist[msex - 1][3][0];
			// Sex 1 takes index 7 here, so its bottoms list needs at least eight ids.
			if(msex == 1)
			{
				mpIds[4] = midlist[msex - 1][4][7];	// 女ボトムはスカートを初期値に
			} else {
				mpIds[4] = midlist[msex - 1][4][0];
			}
			mupdate();
		}
		public void chPartsAt(int kind, int index)
		{
			// kind runs from 1 to 5 (body to bottoms) and index is a position in that sex's list.
			// For example, chPartsAt(4, 0) picks the first tops id; chParts takes the id itself.
			mpIds[kind - 1] = midlist[msex - 1][kind - 1][index];

			mupdate();
		}

		public void chParts(int kind, int id)
		{
			mpIds[kind - 1] = id;

			mupdate();
		}

		public void chBody(int id)
		{
			mpIds[0] = id;

			mupdate();
		}

		public void chFace(int id)
		{
			mpIds[1] = id;

			mupdate();
		}
		public void chHair(int id)
		{
			mpIds[2] = id;

			mupdate();
		}

		public void chTops(int id)
		{
			mpIds[3] = id;

			mupdate();
		}

		public void chBottoms(int id)
		{
			mpIds[4] = id;

			mupdate();
		}
		private string zero2ume(int id)
		{
			// Pads single digits, so 7 gives "07" and 12 gives "12".
			if(id < 10)
			{
				//埋め
				return "0" + id;
			}
			return "" + id;
		}
	}
}
