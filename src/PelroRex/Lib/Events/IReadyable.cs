/*
 * Event-system handler interface that lets callers poll whether an object is ready.
 */
using UnityEngine.EventSystems;

namespace PelroRex.Lib.Events
{
	public interface IReadyable : IEventSystemHandler
	{
		/// <summary>
		/// 応答遅延オブジェクトの判定
		/// </summary>
		/// <returns>準備完了時true</returns>
		bool ready ();
	}
}
