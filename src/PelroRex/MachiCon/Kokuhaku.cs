using UnityEngine;

namespace PelroRex.MachiCon
{
	public class Kokuhaku: MonoBehaviour {
		public GameObject controller;
		private Macicon_controller Macicon;

		// Use this for initialization
		void Start() {
			Macicon = controller.GetComponent<Macicon_controller> ();
			gameObject.SetActive (false);
		}

		// Update is called once per frame
		void Update() {}

		public void kokuhaku_start () {
			gameObject.SetActive (true);

		}
		/// <summary>
		/// Forwards to Macicon.kokuhaku only if controller carried a Macicon_controller when Start
		/// ran.
		/// </summary>
		public void kokuhaku_end () {
			if (Macicon != null) {
				Macicon.kokuhaku();
			}

		}

	}
}
