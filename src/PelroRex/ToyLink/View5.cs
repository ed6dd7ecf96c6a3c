/*
 * Shows one or two characters. Enabling hides both, init always shows the first, and the second
 * appears only when it is not null.
 */
using UnityEngine;
using PelroRex.Lib.View;
using PelroRex.Lib.Model;

namespace PelroRex.ToyLink {
	public class View5 : MonoBehaviour {

		[SerializeField] private CharaBehaviour chara1;
		[SerializeField] private CharaBehaviour chara2;

		private void Awake() {
		}

		private void Start () {
		}	

		public void init(User user){
			init (user.chara1, user.chara2);
		}

		public void init(TamaChara c1, TamaChara c2) {
			chara1.gameObject.SetActive(true);
			chara1.init (c1);

			if (c2 != null) {
				chara2.gameObject.SetActive(true);
				chara2.init (c2);
			}
		}

		private void OnEnable () {
			chara1.gameObject.SetActive(false);
			chara2.gameObject.SetActive(false);

		}	
		
		private void Update () {
		}



	}
}
