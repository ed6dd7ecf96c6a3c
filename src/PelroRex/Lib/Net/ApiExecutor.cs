/*
 * Runs one game-server API call as a coroutine: SendParam is flattened into a POST form, and the
 * callback gets a success flag plus either the error text or the raw response body.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using PelroRex.Lib.Model;

namespace PelroRex.Lib.Net {

    /**
     * ゲームサーバーのAPI実行
     */
    public class ApiExecutor : MonoBehaviour, IApiExecutable {

        /** SendParamの全項目とAPIキーをapiUrlへPOSTする */
        public IEnumerator exec(SendParam param, UnityAction<bool, string> callback) {
            WWWForm form = new WWWForm();
            // Each non-null public field is sent under its own field name, so fields added to
            // SendParam need no change here.
            foreach (FieldInfo f in typeof(SendParam).GetFields()) {
                object v = f.GetValue(param);
                if (v != null) {
                    form.AddField(f.Name, v.ToString());
                }
            }
            form.AddField("key", ManagerObject.instance.apiKey);
            // The request is disposed only after the callback has returned.
            using (UnityWebRequest www = UnityWebRequest.Post(ManagerObject.instance.apiUrl, form)) {
                yield return www.SendWebRequest();
                if (www.error != null) {
                    callback(false, www.error);
                } else {
                    callback(true, www.downloadHandler.text);
                }
            }
        }
    }
}
