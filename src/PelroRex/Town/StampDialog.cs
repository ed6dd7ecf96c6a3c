/*
 * Stamp picker dialog. Each time it is enabled, it reads the area from the app setting and sets
 * which of the two area buttons can be pressed. The area buttons change marea, and tapStamp sends
 * a StampData with the tapped id and the current area to the handler. Erase and close are also
 * passed on to the handler.
 */
using UnityEngine;
using UnityEngine.UI;

using PelroRex.Lib;
using PelroRex.Lib.Model;

namespace PelroRex.Town {
    public class StampDialog : MonoBehaviour {
        [SerializeField]
        private TownEventHandler handler;
        [SerializeField]
        private GameObject[] buttons;

        private int marea;

        void Awake() {
            marea = 0;
        }

        void OnEnable() {
            marea = ManagerObject.instance.app.enabledStampArea;
            btnupdate();
        }

        private void btnupdate() {
            // Area 1 leaves only buttons[0] pressable; any other value leaves only buttons[1]
            // pressable.
            if(marea == 1) {
                buttons[0].GetComponent<Button>().interactable = true;
                buttons[1].GetComponent<Button>().interactable = false;
            }
            else {
                buttons[0].GetComponent<Button>().interactable = false;
                buttons[1].GetComponent<Button>().interactable = true;
            }
        }

        public void tapStamp(int id) {
            StampData stamp = new StampData();
            stamp.sId = id;
            stamp.area = marea;

            handler.OnStampPut(stamp);
        }

        public void tapButton(string label) {
            ManagerObject.instance.sound.playSe(11);
            switch(label) {
                //削除
                case "erase":
                    handler.OnStampCancel();
                    break;

                //範囲変更
                case "lookfriend":
                    // An area change affects only stamps put afterwards, and the app setting
                    // replaces it at the next enable.
                    marea = 1;
                    btnupdate();
                    break;

                case "lookall":
                    marea = 0;
                    btnupdate();
                    break;

                //close
                case "close":
                    handler.OnDialogReturn("stamp", true);
                    break;
            }
        }
    }
}
