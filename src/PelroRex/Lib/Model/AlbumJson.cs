using UnityEngine;
using System;

namespace PelroRex.Lib.Model {
	/// <summary>
	/// アルバムjson
	/// </summary>
	[Serializable]
	public struct AlbumJson {
		//キャラ
		public CharaJson[] charas;
	}
}
