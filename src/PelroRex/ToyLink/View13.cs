/*
 * Shows one message chosen by a 1-based kind, with its button. Kinds 2, 3 and 8 use btns[0]. Kind
 * 4 also shows a text from the parameters, and all other kinds use btns[1].
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib.Model;

namespace PelroRex.ToyLink {
	public class View13 : MonoBehaviour {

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

		public void init(int kind, object[] parameter){
			texts [kind-1].SetActive (true);
			switch(kind){
			case 2:
			case 3:
			case 8:
				btns [0].SetActive (true);
				break;
			case 4:
				btns [0].SetActive (true);
				// A null message becomes empty. Newlines become full-width spaces so the title
				// stays on one line.
				string msg = (string)parameter[0];
				if (msg == null) {
					msg = string.Empty;
				}
				texts [3].transform.Find ("TitleText").GetComponent<Text> ().text = msg.Replace("\n","　");
				break;
			default:
				btns[1].SetActive(true);
				break;
			}
		}



	}
}
