/*
 * Relays town UI actions to subscribers: each public method raises the matching static event and
 * does nothing when nobody has subscribed. Because the events are static, every instance in the
 * scene reaches the same subscribers, so any handler reference a dialog holds will do. Dialog
 * results carry a label naming the dialog, such as "stamp", "alert" or "move", together with a
 * bool.
 */
using UnityEngine;
using UnityEngine.UI;

using PelroRex.Lib;
using PelroRex.Lib.Model;

namespace PelroRex.Town {
    public class TownEventHandler : MonoBehaviour {
        //イベントを登録するデリゲート
        public delegate void OnCharaClickEventDelegate(GameObject obj);
        public delegate void OnStampPutEventDelegate(StampData stamp);
        public delegate void OnStampCancelEventDelegate();
        public delegate void OnDialogReturnEventDelegate(string label, bool ret);
        public delegate void OnCallDialogEventDelegate(string label);
        
        /// <summary>キャラクリック時のアクションイベント</summary>
        public static event OnCharaClickEventDelegate OnCharaClickEvent;
        public static event OnStampPutEventDelegate OnStampPutEvent;
        public static event OnStampCancelEventDelegate OnStampCancelEvent;
        public static event OnDialogReturnEventDelegate OnDialogReturnEvent;
        public static event OnCallDialogEventDelegate OnCallDialogEvent;

        public void OnCharaClick(GameObject obj) {
            if(OnCharaClickEvent != null) OnCharaClickEvent(obj);
        }

        /// <summary>
        /// In the dialogs shown, ret is true for close and yes, and false only for the confirm
        /// dialog's no.
        /// </summary>
        public void OnDialogReturn(string label, bool ret) {
            if(OnDialogReturnEvent != null) OnDialogReturnEvent(label, ret);
        }

        public void OnCallDialog(string label) {
            if(OnCallDialogEvent != null) OnCallDialogEvent(label);
        }

        public void OnStampPut(StampData stamp) {
            if(OnStampPutEvent != null) OnStampPutEvent(stamp);
        }

        public void OnStampCancel() {
            if(OnStampCancelEvent != null) OnStampCancelEvent();
        }
    }
}
