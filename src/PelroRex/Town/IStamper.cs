using UnityEngine.EventSystems;
using UnityEngine;

namespace PelroRex.Town {

    /** まちのスタンプイベントコールバック */
    public interface IStamper : IEventSystemHandler {

        /** スタンプ設置開始 */
        void OnStampStart(GameObject stamp);

        /** スタンプを外すとき */
        void OnStampDelete();

        /** スタンプ設置終了 */
        void OnStampEnd();
    }
}
