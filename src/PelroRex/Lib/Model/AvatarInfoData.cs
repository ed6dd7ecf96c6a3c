using UnityEngine;
using System.Collections.Generic;

namespace PelroRex.Lib.Model {
	/// <summary>
	/// アバター情報データ
	/// </summary>
	public struct AvatarInfoData {
		/// <summary>
		/// Key(体,上着,下着,顔型,髪型,+フラッグ)
		/// </summary>
		public Dictionary<string, Sprite> thumbs;
		/// <summary>
		/// ID(性別(reserve),身体(35),髪(30),顔(8),上着(30),下着(5しか和名ない),性格(参照用), 変装, M2返品, TAからもらう, 能力)
		/// </summary>
		public List<List<List<int>>> idlist;
    }
}
