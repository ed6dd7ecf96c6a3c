/*
 * Shows the message for a 1-based kind. Kind 3 gets btns[1], and every other kind gets btns[0].
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib.Model;

namespace PelroRex.ToyLink {
	public class View14 : MonoBehaviour {

		[SerializeField] private GameObject[] texts;
		[SerializeField] private GameObject[] btns;

		private void Awake() {
			cleanView ();
		}

		private void cleanView(){
			foreach(GameObject obj in texts){
				obj.SetActive (false);
			}
			foreach(GameObject obj in btns){
				obj.SetActive (false);
			}
		}

		private void OnEnable () {
			cleanView ();
		}	

		public void init(int kind){
			texts [kind-1].SetActive (true);
			if (kind == 3) {
				btns [0].SetActive (false);
				btns [1].SetActive (true);
			} else {
				btns [0].SetActive (true);
				btns [1].SetActive (false);
			}
		}



	}
}
