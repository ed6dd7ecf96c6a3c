/*
 * Alert panel holding one child per alert id. All children are hidden on awake and on every
 * enable. view shows objs[alertId-1], so ids start at 1 and ids below 1 are ignored. Close reports
 * "alert" to the handler.
 */
using UnityEngine;

using PelroRex.Lib;

namespace PelroRex.Town {
    public class TownAlert : MonoBehaviour {
        [SerializeField]
        private TownEventHandler handler;
        [SerializeField]
        private GameObject[] objs;

        private void Awake() {
            minit();
        }

        //表示しないままロストすれば非アクティブにはならない
        void OnEnable() {
            minit();
        }

        private void minit() {
            foreach(var obj in objs) {
                obj.SetActive(false);
            }
        }

        public void view(int alertId) {
            if(alertId < 1) {
                return;
            }

            objs[alertId-1].SetActive(true);
        }

        public void tapButton(string label) {
            ManagerObject.instance.sound.playSe(11);

            if(label == "close") {
                handler.OnDialogReturn("alert", true);
            }
        }
    }
}
