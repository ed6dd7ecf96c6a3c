using UnityEngine.EventSystems;

namespace PelroRex.Lib.Events
{
	//外部データ参照用
	public interface IReceiver : IEventSystemHandler
	{
		/// <summary>
		/// 受け取る
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		void receive (params object[] parameter);
	}
}
