using UnityEngine;

namespace PelroRex.Lib.Model {
	/// <summary>
	/// でかけるゲットデータ
	/// </summary>
	public struct AskData {
		public int askIndex;
		/// <summary>
		/// Struct: assignment copies, so changing result on a copy leaves the original.
		/// </summary>
		public int askUid;
		/// <summary>
		/// ひとしらせ状態 1:まだ 2:見る 3:もらう
		/// </summary>
		public int result;
	}
}
