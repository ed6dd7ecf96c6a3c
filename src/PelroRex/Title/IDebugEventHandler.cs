using UnityEngine.EventSystems;

namespace PelroRex.Title {
    
    /**
     * デバッグイベントのインターフェース
     */
    public interface IDebugEventHandler : IEventSystemHandler {
       /**
         * 結果
         */
        void OnApiresult(string result);
    }
}
