using UnityEngine.EventSystems;

namespace PelroRex.Title {

    /**
     * タイトルのイベントハンドラー
     */
    public interface ITitleEventHandler : IEventSystemHandler {
        /**
         * 読み込み完了時
         */
        void OnCompleteLoad();
    }
}
