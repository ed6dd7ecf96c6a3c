using UnityEngine;
using System;

namespace PelroRex.Lib.Model {
	/// <summary>
	/// アバターJSON
	/// </summary>
	[Serializable]
	public struct AvatarJson {
		/// <summary>
		/// 性別
		/// </summary>
		public int sex;
		/// <summary>
		/// 身体
		/// </summary>
		public int body;
		/// <summary>
		/// 髪
		/// </summary>
		public int hair;
		/// <summary>
		/// 顔
		/// </summary>
		public int face;
		/// <summary>
		/// 上着
		/// </summary>
		public int tops;
		/// <summary>
		/// 下着
		/// </summary>
		public int bottoms;
	}
}
