/*
 * Re-raises BLE results and toy list actions from instance methods as static events. The null
 * checks skip raising when nobody has subscribed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PelroRex.Lib.Model;
using PelroRex.Lib.Events;

namespace PelroRex.ToyLink {
	public class ToyLinkEventHandler : MonoBehaviour {

		public delegate void OnBLEResultEventDelegate(int cmd);
		public static event OnBLEResultEventDelegate OnBLEResultEvent;

		public delegate void OnToyListActionEventDelegate(string cmd, ToyData data);
		public static event OnToyListActionEventDelegate OnToyListActionEvent;

		public void OnBLEResult(int cmd) {
			if (OnBLEResultEvent != null) {
				OnBLEResultEvent (cmd);
			}
		}

		public void OnToyListAction (string cmd, ToyData data) {
			if (OnToyListActionEvent != null) {
				OnToyListActionEvent (cmd,data);
			}
		}
	}
}
