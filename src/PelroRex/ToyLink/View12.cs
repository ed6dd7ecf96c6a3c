/*
 * Collects a pass from several input fields, each cut to 4 characters, joined in array order. The
 * clear button is enabled once anything is typed, and the confirm button once the joined pass has
 * at least 16 characters.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Events;

namespace PelroRex.ToyLink {
	public class View12 : MonoBehaviour {

		[SerializeField] private InputField[] inputs;
		[SerializeField] private Button[] btns;
		private string minputpass;

		private void Awake() {
			minputpass = string.Empty;
            foreach (InputField input in inputs) {
                input.text = string.Empty;
            }
            foreach (Button btn in btns) {
                btn.interactable = false;
            }
        }

		#region ONCLICK
        public void touchInput () {
            inputs[0].ActivateInputField();
        }

        /// <summary>
        /// Empties all fields and the stored pass, refocuses the first field and disables the clear
        /// button.
        /// </summary>
        public void touchFirst () {
            foreach (InputField input in inputs) {
                input.text = string.Empty;
            }

            minputpass = string.Empty;
            inputs[0].ActivateInputField();
            btns[0].interactable = false;
        }
        #endregion

        #region SCRIPT
		public string getPass (){
			return minputpass;
		}

        private void OnEnable() {

		}

		private void OnDisable () {
		}

        public void InputUpdate () {
            // Rebuilt from scratch on each edit. For example, with four fields "1234", "5678",
            // "9012" and "3456", the pass has 16 characters and btns[1] is enabled.
            minputpass = string.Empty;
            foreach (InputField input in inputs) {
                if (input.text.Length > 4) {
                    input.text = input.text.Substring(0, 4);
                }
                minputpass += input.text;
            }

            if (minputpass.Length > 0) {
                // クリアボタン
                btns[0].interactable = true;
            } else {
                btns[0].interactable = false;
            }

            if (minputpass.Length >= 16) {
                //決定ボタン
                btns[1].interactable = true;
            } else {
                btns[1].interactable = false;
            }
        }
        #endregion
    }
}
