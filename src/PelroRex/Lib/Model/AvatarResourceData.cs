using UnityEngine;
using System.Collections.Generic;

namespace PelroRex.Lib.Model {
	/// <summary>
	/// アバター仮面データ
	/// </summary>
	public struct AvatarResourceData {
		/// <summary>
		/// Key(体,上着,下着,顔型,髪型,性別)
		/// </summary>
		public Dictionary<string, Sprite> parts;
		/// <summary>
		/// ID(性(reserve),身体(35),髪(30),顔(8),上着(30),下着(16),性格,変装,M2返品,TAからもらう,能力(5))
		/// </summary>
		public List<List<List<int>>> idlist;
		/// <summary>
		/// Level(顔型,髪型,体型,上着,下着)
		/// </summary>
		public List<List<int>> tlevels;
		/// <summary>
		/// Level(顔型,髪型,体型,上着,下着)
		/// </summary>
		public List<List<int>> blevels;
	}
}
