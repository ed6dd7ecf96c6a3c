/*
 * Declares peripheral operations as coroutines: scan, visit, backhome and kekkon. Each returns an
 * IEnumerator for the caller to run and reports a success flag and an untyped object through its
 * callback, so the caller must cast the result.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace PelroRex.Lib.Net {

    public interface IBLEConnecter {

        /// <summary>
        /// ペリフェラルを検索する
        /// </summary>
        IEnumerator scan(UnityAction<bool, object> callback);

        /// <summary>
        /// おとずれる
        /// </summary>
        IEnumerator visit(string uuid, UnityAction<bool, object> callback);

        /// <summary>
        /// 接続の解除
        /// </summary>
        IEnumerator backhome(string uuid, Texture2D avatarTex, UnityAction<bool, object> callback);

        /// <summary>
        /// Kekkon
        /// </summary>
        IEnumerator kekkon(string uuid, int csex, int bkind, int pkind, byte[] visitData, byte[] charaData, Texture2D avatarTex, UnityAction<bool, object> callback);
    }
}
