/*
 * Plays a profile scene's character animations in response to string events: "idle", "walk" and
 * "glad" switch all four character views to that animation, and "stop" does the same as "idle" but
 * also ends the walking sound loop. "walk" starts a coroutine that repeats a step sound, and "end"
 * asks the handler to remove the "Profile_exchange" scene. Awake caches each character's
 * CharaBehaviour, so PrintEvent relies on Awake having run. The second character of each pair is
 * animated only while its object is active.
 */
using System.Collections;
using UnityEngine;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using PelroRex.Lib.View;

namespace PelroRex.Profile2{
    public class EventController : MonoBehaviour {
        [SerializeField]
        private GameEventHandler handler = null;

        [SerializeField]
        private GameObject ch1_1;
        [SerializeField]
        private GameObject ch1_2;
        [SerializeField]
        private GameObject ch2_1;
        [SerializeField]
        private GameObject ch2_2;

        private CharaBehaviour chb11;
        private CharaBehaviour chb12;
        private CharaBehaviour chb21;
        private CharaBehaviour chb22;

        /// <summary>
        /// Takes an event name and runs the matching animation branch; any other string is logged
        /// and then ignored.
        /// </summary>
        public void PrintEvent(string s) {
            Debug.Log("PrintEvent: " + s + " called at: " + Time.time);
            if (s == "stop") {
                // The string form of StopCoroutine only stops coroutines started by name, which is
                // why the "walk" branch starts walkse with a string too.
                StopCoroutine("walkse");
                chb11.gotoAndPlay("idle", true);
                if (ch1_2.activeSelf) chb12.gotoAndPlay("idle", true);
                chb21.gotoAndPlay("idle", true);
                if (ch2_2.activeSelf) chb22.gotoAndPlay("idle", true);

            }
            else if (s == "idle") {
                chb11.gotoAndPlay("idle", true);
                if (ch1_2.activeSelf) chb12.gotoAndPlay("idle", true);
                chb21.gotoAndPlay("idle", true);
                if (ch2_2.activeSelf) chb22.gotoAndPlay("idle", true);
            }
            else if (s == "walk") {
                // Each "walk" event starts a new walkse loop.
                StartCoroutine("walkse");
                chb11.gotoAndPlay("walk", true);
                if (ch1_2.activeSelf) chb12.gotoAndPlay("walk", true);
                chb21.gotoAndPlay("walk", true);
                if (ch2_2.activeSelf) chb22.gotoAndPlay("walk", true);
            }
            else if (s == "glad") {
                // Plays the sound effect numbered 15 once, then switches every shown character to
                // "glad1".
                ManagerObject.instance.sound.playSe(15);
                chb11.gotoAndPlay("glad1", true);
                if (ch1_2.activeSelf) chb12.gotoAndPlay("glad1", true);
                chb21.gotoAndPlay("glad1", true);
                if (ch2_2.activeSelf) chb22.gotoAndPlay("glad1", true);
            }
            else if (s == "end") {
                handler.OnRemoveScene("Profile_exchange");
            }

        }

        private void Awake() {
            StopAllCoroutines();
            chb11 = ch1_1.gameObject.GetComponent<CharaBehaviour>();
            chb12 = ch1_2.gameObject.GetComponent<CharaBehaviour>();
            chb21 = ch2_1.gameObject.GetComponent<CharaBehaviour>();
            chb22 = ch2_2.gameObject.GetComponent<CharaBehaviour>();
        }

        /// <summary>
        /// Waits one frame before the first step sound, then plays sound effect 1 every 0.5 seconds
        /// until it is stopped by name.
        /// </summary>
        private IEnumerator walkse() {
            yield return null;
            while (true) {
                ManagerObject.instance.sound.playSe(1);
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

}
