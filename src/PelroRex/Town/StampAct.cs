/*
 * Shows a stamp sprite for five seconds on behalf of a target. init plays a sound, tells the
 * target's IStamper handler that this object is its new stamp, then picks the sprite. counttime
 * waits five seconds, tells the target the stamp has ended and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using PelroRex.Lib;
using PelroRex.Lib.Model;

namespace PelroRex.Town {
    public class StampAct : MonoBehaviour {
        [SerializeField]
        private Sprite[] stampsps;
        [SerializeField]
        private SpriteRenderer stamprender;

        private GameObject mtarget;

        void Start() {
            
        }

        public void init(GameObject target, StampData data) {
            ManagerObject.instance.sound.playSe(11);

            mtarget = target;
            ExecuteEvents.Execute<IStamper>(mtarget, null, (reciever, eventData) => reciever.OnStampStart(gameObject));

            // sId counts from 1, so sId 1 shows stampsps[0]; 0 or an id above the array length
            // shows no sprite, but the timer still runs.
            if(data.sId < 1 || data.sId > stampsps.Length) {
                Debug.LogWarning("stamp id failed");
                stamprender.sprite = null;
            }
            else {
                stamprender.sprite = stampsps[data.sId-1];
            }

            StartCoroutine(counttime());
        }

        IEnumerator counttime() {
            yield return new WaitForSeconds(5);

            ExecuteEvents.Execute<IStamper>(mtarget, null, (reciever, eventData) => reciever.OnStampEnd());
            Destroy(gameObject);
        }

        void Update() {

        }
    }
}
