using UnityEngine.Events;
using System.Collections;
using PelroRex.Lib.Model;

namespace PelroRex.Lib.Net {

    /**
     * 実行クラスのインターフェイス
     */
    public interface IApiExecutable {
        /**
         * 初期情報取得
         */
        IEnumerator exec(SendParam param, UnityAction<bool, string> callback);

    }
}
