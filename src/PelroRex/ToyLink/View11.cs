/*
 * Lists the app's toys. Each toy uses one slot in toys and hides the matching placeholder in
 * spaces, while unused slots keep their placeholders. A touch on a slot remembers its index for
 * GetDeleteIndex and raises a "delete" action through the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Events;

namespace PelroRex.ToyLink {
	public class View11 : MonoBehaviour {

		[SerializeField] private ToyLinkEventHandler handler;
		[SerializeField] private GameObject[] toys;
		[SerializeField] private GameObject[] spaces;
		private bool mready;
		private int mdeleindex;

		private void Awake() {
			mdeleindex = 0;
			mready = false;
		}

		private void Start () {
		}


		public void touchToy(int index){
			// The sound plays even while the list is not ready. Touches before viewlist has run
			// are otherwise ignored.
			ManagerObject.instance.sound.playSe (11);
			if (!mready) {
				return;
			}
			mdeleindex = index;
			handler.OnToyListAction ("delete", ManagerObject.instance.app.toys[index]);
		}	

		private void OnEnable() {
			// minit resets every slot to its placeholder first, so toys removed since the last
			// view are no longer shown.
			minit ();
			viewlist ();

		}
		public int GetDeleteIndex(){
			return mdeleindex;
		}

		private void minit () {
			mready = false;
			foreach(GameObject obj in toys){
				obj.SetActive (false);
			}
			foreach(GameObject obj in spaces){
				obj.SetActive (true);
			}
		}

		private void mgettoylist (bool success, object data) {
			if (success) {
				viewlist ();
			} else {
				Debug.LogError((string)data,this);
			}
		}
	
		private void viewlist () {
			mready = true;
			for (int i = 0; i < ManagerObject.instance.app.toys.Count; i++) {
				ToyData obj = ManagerObject.instance.app.toys [i];
				toys [i].SetActive (true);
				spaces [i].SetActive (false);
				toys[i].transform.Find("TitleText").GetComponent<Text> ().text = obj.title;
			}
		}


		private void OnDisable () {
		}	
		
		private void Update () {
		}



	}
}
