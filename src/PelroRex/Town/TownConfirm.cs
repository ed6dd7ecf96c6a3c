/*
 * Yes/no confirmation panel with one child per confirm id. Every enable hides all children and
 * resets the stored id, and view shows objs[confirmId-1] for ids from 1 upward. Yes and no are
 * both reported to the handler as the "move" dialog, with true or false.
 */
using UnityEngine;

using PelroRex.Lib;

namespace PelroRex.Town {
    public class TownConfirm : MonoBehaviour {
        [SerializeField]
        private TownEventHandler handler;
        [SerializeField]
        private GameObject[] objs;

        private int mconfirmid;

        private void Awake() {
            minit();
        }

        void OnEnable() {
            minit();
        }

        private void minit() {
            mconfirmid = 0;
            foreach(var obj in objs) {
                obj.SetActive(false);
            }
        }

        public void view(int confirmId) {
            if(confirmId < 1) {
                return;
            }

            mconfirmid = confirmId;
            objs[mconfirmid-1].SetActive(true);
        }

        public void tapButton(string label) {
            ManagerObject.instance.sound.playSe(11);

            if(label == "yes") {
                handler.OnDialogReturn("move", true);
            }
            else if(label == "no") {
                handler.OnDialogReturn("move", false);
            }
        }
    }
}
