/*
 * Reads the first received parameter as a string kind. init runs both at Awake and on every
 * enable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Events;

namespace PelroRex.ToyLink {
	public class View4 : MonoBehaviour, IReceiver {

		[SerializeField] private GameObject btn1;

		private void Awake() {
			init ();
		}

		public void receive (params object[] parameter){
			string kind = parameter[0] as string;
			if (kind == "error") {
			}
		}

		private void init () {
		}

		private void Start () {
		}	

		
		private void Update () {
		}	

		private void OnEnable () {
			init ();
		}

		private void OnDisable () {
		}


	}
}
