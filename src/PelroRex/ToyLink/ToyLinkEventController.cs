/*
 * Animation event receiver for one or two characters. "idle" loops the idle clip, and "glad" plays
 * a sound and stops on glad1. The second character follows only when its object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib;
using PelroRex.Lib.View;

namespace PelroRex.ToyLink {
	public class ToyLinkEventController : MonoBehaviour {

		[SerializeField] private GameObject ch1_1;
		[SerializeField] private GameObject ch1_2;

		CharaBehaviour chb11;
		CharaBehaviour chb12;


		public void PrintEvent(string s) {
			Debug.Log ("PrintEvent: " + s + " called at: " + Time.time);
			if (s == "idle") {
				chb11.gotoAndPlay("idle",true);
				if(ch1_2.activeSelf){
					chb12.gotoAndPlay("idle",true);
				}
			} else if (s == "glad") {
				ManagerObject.instance.sound.playSe (15);
				chb11.gotoAndStop ("glad1");
				if(ch1_2.activeSelf){
					chb12.gotoAndStop ("glad1");
				}
			}
		}

		/// <summary>
		/// Both components are cached once, so the character objects must exist at Awake.
		/// </summary>
		void Awake () {
			chb11 = ch1_1.gameObject.GetComponent<CharaBehaviour> ();
			chb12 = ch1_2.gameObject.GetComponent<CharaBehaviour> ();
		}

	}
}
