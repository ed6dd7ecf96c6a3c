/*
 * Plays a two-step mask scale tween and then locks the camera. tamatikonpush grows Mask to 0.3
 * over 2.5 s, waits 1.2 s, and shrinks it to zero over 1 s with InExpo easing. At the end, about
 * 4.7 s after the call, it sets lockFlag on the CameraBehaviour taken from this object in Awake.
 * The other two methods only log.
 */
using UnityEngine;
using DG.Tweening;

namespace PelroRex.Town {
    public class town_objpush : MonoBehaviour {
        public GameObject Mask;			// フェードアウト用マスク
        private CameraBehaviour mcamb;

        void Awake() {
            mcamb = gameObject.GetComponent<CameraBehaviour>();
        }

        public void tamatikonpush() {
            Debug.Log("town_objpush:tamatikonpush");

            var sc = new Vector3(0.3f, 0.3f, 0.3f);
            Mask.transform.DOScale(sc, 2.5f).OnComplete(() => {
                Mask.transform.DOScale(Vector3.zero, 1f).SetDelay(1.2f).SetEase(Ease.InExpo).OnComplete(() => {
                    mcamb.lockFlag = true;

                    Debug.Log("change machicon");
                });
            });
        }

        public void chpush(int Number) {
            Debug.Log("town_objpush:chpush");
        }

        public void tmatikonmaskend() {
            Debug.Log("town_objpush:tmatikonmaskend");
        }
    }
}
