/*
 * Shows btn1 for MIX users and btn2 for everyone else. The choice is made again on every enable,
 * so a change of user type takes effect the next time the view opens.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Events;

namespace PelroRex.ToyLink {
	public class View1 : MonoBehaviour {

		[SerializeField] private GameObject btn1;
		[SerializeField] private GameObject btn2;

		private void Awake() {
			btn1.SetActive(false);
			btn2.SetActive(false);
		}

		private void Start () {
		}

		private void OnEnable () {

			if (ManagerObject.instance.player.utype == UserType.MIX) {
				btn1.SetActive(true);
				btn2.SetActive(false);
			}else{
				btn1.SetActive(false);
				btn2.SetActive(true);
			}
		}	
		
		private void Update () {
		}



	}
}
